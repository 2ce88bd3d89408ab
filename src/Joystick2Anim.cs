/*
 * Smooths the two input axes each frame and drives the Animator's Steering and Acceleration
 * floats.
 */
using UnityEngine;

public class Joystick2Anim : MonoBehaviour {
	
	Animator m_animator;
	private float m_filteredSteer;
	private float m_filteredAcceleration;

	void Start(){
		m_animator = GetComponent<Animator>();
	}

	void Update(){

		
		// Mathf.Lerp clamps t to 1, so smoothing only applies above 100 fps; at 60 fps t is about
		// 1.67 and the raw input is used.
		m_filteredSteer = Mathf.Lerp(m_filteredSteer, Input.GetAxis("Horizontal"), 100 * Time.deltaTime);
		m_filteredAcceleration = Mathf.Lerp(m_filteredAcceleration, Input.GetAxis("Vertical"), 100 * Time.deltaTime);
		
		SetAnimParams(m_filteredSteer, m_filteredAcceleration);
	}


	private void SetAnimParams(float steering, float acceleration){

		m_animator.SetFloat("Steering", steering);
		m_animator.SetFloat("Acceleration", acceleration);
	}
}
