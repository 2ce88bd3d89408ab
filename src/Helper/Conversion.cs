/*
 * Math rotates 2D vectors by an angle in degrees, either as Unity's Vector2 or as the x/z
 * Vector2D. Misc fetches a component from a GameObject and can add it when it is absent.
 */
using UnityEngine;

namespace Helper 
{
	// Conversion utility methods
	public class Conversion
	{
	}


	public static class Math
	{
		//https://en.wikipedia.org/wiki/Rotation_matrix#Common_rotations
		//http://stackoverflow.com/questions/14607640/rotating-a-vector-in-3d-space
		//http://www.gamedev.net/page/resources/_/technical/math-and-physics/do-we-really-need-quaternions-r1199
		public static Vector2 Vector2Rotate(Vector2 input, float rotationDeg)
		{
			rotationDeg = rotationDeg * Mathf.Deg2Rad;

			var sinus = Mathf.Sin(rotationDeg);
			var cosinus = Mathf.Cos(rotationDeg);

			// Positive angles rotate counter-clockwise: (1, 0) rotated by 90 gives about (0, 1).
			Vector2 rotatedInput = new Vector2(
				input.x * cosinus - input.y * sinus,
				input.x * sinus + input.y * cosinus);

			return rotatedInput;
		}
		
		public static Vector2D Vector2Rotate(Vector2D input, float rotationDeg)
		{
			rotationDeg = rotationDeg * Mathf.Deg2Rad;

			var sinus = Mathf.Sin(rotationDeg);
			var cosinus = Mathf.Cos(rotationDeg);

			// Same rotation, with z as the second axis.
			Vector2D rotatedInput = new Vector2D(
				input.x * cosinus - input.z * sinus,
				input.x * sinus + input.z * cosinus);

			return rotatedInput;
		}
	}


	public class Misc
	{
		// Get component in target. If not found and createIfNotFound: Adds new component.
		public static T GetComponent<T>(GameObject target, bool createIfNotFound) where T : Component
		{
			T component = target.GetComponent<T>();

			// Create new trigger if not found
			if(component == null && createIfNotFound)
			{
				component = target.AddComponent<T>();
			}

			// Without createIfNotFound, the result stays null when the component is absent.
			return component;
		}
	}
}
