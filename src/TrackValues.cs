/*
 * Records values over time into three inspector-visible curves, reached through a static instance
 * that the latest Awake sets; indexes 0 to 2 pick the curve.
 */
using UnityEngine;

public class TrackValues : MonoBehaviour {

	public static TrackValues Instance{get;private set;}


	void Awake(){
		Instance = this;
		m_curve1 = new AnimationCurve ();
		m_curve2 = new AnimationCurve ();
		m_curve3 = new AnimationCurve ();
	}

	public void LogValue(float value, int curve){
		// Values logged in the same frame share Time.time, so a second one for the same curve is
		// not added.
		Keyframe k = new Keyframe (Time.time, value);
		switch(curve){
		case 0:
			m_curve1.AddKey (k);
			break;
		case 1:
			m_curve2.AddKey (k);
			break;
		case 2:
			m_curve3.AddKey (k);
			break;
		default:
			Debug.LogError ("Unsupported curve index!");
			break;

		}

	}

	[SerializeField]
	AnimationCurve m_curve1;
	[SerializeField]
	AnimationCurve m_curve2;
	[SerializeField]
	AnimationCurve m_curve3;
}
