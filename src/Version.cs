/*
 * Reads Resources/version.txt on Awake and exposes its first two dot-separated numbers as the
 * static MainVersion and SubVersion, with the full text as FullVersion. A missing or unparsable
 * file logs an error and leaves both numbers at 0.
 */
using UnityEngine;
using System;

public class Version : MonoBehaviour {
	public static int MainVersion	{ get; private set; }
	public static int SubVersion	{ get; private set; }
	public static string FullVersion{ get; private set; }
	
	#region Testing

	void Awake(){
		// force load with Awake()
		LoadAndParseVersionTxtFile();
	}

	private static bool LoadAndParseVersionTxtFile(){
		SubVersion = 0;
		MainVersion = 0;
		
		TextAsset resource = Resources.Load<TextAsset>("version");
		if(resource != null){
			
			string fullVersionString = resource.text;
			
			string[] version = fullVersionString.Split('.');
			
			int main = 0;
			int sub  = 0;
			
			// Needs at least two parts, e.g. 1.2.345 gives main 1 and sub 2; FullVersion is set
			// only when both parse.
			if(version.Length > 1 && int.TryParse(version[0], out main) && int.TryParse(version[1], out sub)){
				MainVersion = main;
				SubVersion	= sub;
				FullVersion = fullVersionString;
				return true;
			} else {
				Debug.LogError(" -> Error: Resources/version.txt could not be parsed! (using default version 0.00.####.####)");
			}
			
		} else {
			Debug.LogError(" -> Error: Resources/version.txt not found! (using default version 0.00.####.####)");
		}
		
		return false;
	}
	#endregion
}
