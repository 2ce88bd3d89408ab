/*
 * On start, saves a screenshot at double resolution into the data folder.
 */
using UnityEngine;

public class ScreenShot : MonoBehaviour {


	void Start () {	
		Application.CaptureScreenshot (Application.dataPath + "/Screenshot.png", 2);
	}
}
