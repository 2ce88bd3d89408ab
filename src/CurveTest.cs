/*
 * Runs in edit mode too: on enable it packs the six slider values into a LocomotionParameter and
 * copies the four curves that Locomotion3DCurves builds from it into the public fields for
 * inspection.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CurveTest : MonoBehaviour {

	public AnimationCurve curveSteer;
	public AnimationCurve curveAcceleration;
	public AnimationCurve curveBraking;
	public AnimationCurve curveSlideDrag;
	[Range(0,1)] public float speed;
	[Range(0,1)] public float acceleration;
	[Range(0,1)] public float braking;
	[Range(0,1)] public float grip;
	[Range(0,1)] public float handling;
	[Range(0,1)] public float weight;

	void OnEnable(){

		RefreshCurve();
	}

	public void RefreshCurve(){
		// Handling comes before grip here, matching the constructor's parameter order rather than
		// the field order above.
		LocomotionParameter param = new LocomotionParameter (speed, acceleration, braking, handling, grip, weight); 
		Locomotion3DCurves curves = new Locomotion3DCurves(param);
		this.curveSteer = curves.InputScaleSteer;
		this.curveAcceleration = curves.InputScaleAcceleration;
		this.curveBraking = curves.InputScaleBrake;
		this.curveSlideDrag = curves.SlideDragBasedOnSpeed;
	}
}
