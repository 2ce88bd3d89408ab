/*
 * Six vehicle stats that parts contribute to. A vehicle's totals start from zero through
 * ResetValues and grow through AddPartValues for each part. Setters are private, so values change
 * only through the constructors and these two methods.
 */
using UnityEngine;

public class LocomotionParameter {
	public float speed			{ get; private set; }
	public float acceleration	{ get; private set; }
	public float braking		{ get; private set; }
	public float handling		{ get; private set; }
	public float grip			{ get; private set; }
	public float weight			{ get; private set; }

	public LocomotionParameter(){
		ResetValues();
	}

	public LocomotionParameter(float speed, float acceleration, float braking, float handling, float grip, float weight){
		this.speed = speed;
		this.acceleration = acceleration;
		this.braking = braking;
		this.handling = handling;
		this.grip = grip;
		this.weight = weight;
	}

	public void ResetValues() {

        speed = 0;
        acceleration = 0;
        braking = 0;
        handling = 0;
        grip = 0;
		weight = 0;
	}
	
	/// <summary>
	/// Adds component-wise, e.g. speed 2 plus a part's 3 gives 5; otherLP must not be null.
	/// </summary>
	public void AddPartValues(LocomotionParameter otherLP){

		speed 		+= otherLP.speed;
		acceleration+= otherLP.acceleration;
		braking 	+= otherLP.braking;
		handling 	+= otherLP.handling;
		grip 		+= otherLP.grip;
		weight 		+= otherLP.weight;
	}
}
