/*
 * Logs each collision's first contact normal and draws it green for four seconds.
 */
using UnityEngine;

public class CheckNormalOnCollision : MonoBehaviour {
	
	void OnCollisionEnter(Collision c){
		Debug.DrawLine(c.contacts[0].point, c.contacts[0].point + c.contacts[0].normal, Color.green, 4);
		Debug.Log(c.contacts[0].normal);
	}
}
