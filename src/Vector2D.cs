/*
 * A serializable 2D vector on the x/z plane. It converts from Vector2 with y becoming z, and from
 * Vector3 with y dropped and set to 0 on the way back. It offers length, normalization, angle,
 * distance, lerp, arithmetic and direction constants.
 */
using UnityEngine;

// Simplification of a 2D coordinate space on the x/z-axis - Great for anything based in plane with top-down view.
[System.Serializable]
public struct Vector2D
{
	public float x,z;
 
	public Vector2D(float x, float z)
	{
		this.x = x;
		this.z = z;
	}
 
	public Vector2D(Vector2D v2D)
	{
		this.x = v2D.x;
		this.z = v2D.z;
	}
 
	public Vector2D(Vector2 v2)
	{
		this.x = v2.x;
		this.z = v2.y;
	}
 
	public Vector2D(Vector3 v3)
	{
		this.x = v3.x;
		this.z = v3.z;
	}
 
	public float magnitude { get { return Mathf.Sqrt( x*x + z*z ); } }
	/// <summary>
	/// sqrMagnitude skips the square root, so it suits length comparisons.
	/// </summary>
	public float sqrMagnitude { get { return x*x + z*z; } }
 
	public Vector2D normalized
	{
		get
		{
			Vector2D v = new Vector2D(this);
			v.Normalize();
			return v;
		}
	}
	
	/// <summary>
	/// Scales in place to length 1; a zero vector is left unchanged and a warning is logged.
	/// </summary>
	public void Normalize()
	{
		float mag = magnitude;
		if (mag > 0)
		{
			float multi = 1 / mag;
			x *= multi;
			z *= multi;
		}
		else
		{
			Debug.LogWarning("Cannot normalize zero length Vector2D");
		}
	}

	public static float Angle(Vector2D from, Vector2D to)
	{
		// The clamp keeps rounding from pushing the dot product past ±1, where Acos would return
		// NaN. A zero-length input stays zero after normalizing, so the dot is 0 and the result is
		// 90.
		return Mathf.Acos( Mathf.Clamp( Vector2D.Dot( from.normalized, to.normalized ), -1f, 1f ) ) * Mathf.Rad2Deg;
	}
	
	public static float Distance(Vector2D a, Vector2D b)
	{
		float x =  a.x - b.x;
		float z =  a.z - b.z;
	
		return Mathf.Sqrt(x*x + z*z);
	}
 
	public static float Dot(Vector2D lhs, Vector2D rhs)
	{
		return lhs.x*rhs.x + lhs.z*rhs.z;
	}


	//Lerps towards a new direction:
	public static Vector2D Lerp(Vector2D from, Vector2D to, float t)
	{
		// t is clamped to 0..1, so the result never overshoots; a t of 1.5 returns to.
		t = Mathf.Clamp01( t );

		return new Vector2D(
			from.x + (to.x - from.x) * t,
			from.z + (to.z - from.z) * t );
	}
 
	public static Vector2D forward
	{
		get { return new Vector2D(0f, 1f); }
	}
 
	public static Vector2D back
	{
		get { return new Vector2D(0f, -1f); }
	}
 
	public static Vector2D right
	{
		get { return new Vector2D(1f, 0f); }
	}
 
	public static Vector2D left
	{
		get { return new Vector2D(-1f, 0f); }
	}
 
	public override string ToString()
	{
		// Prints one decimal per component, so (1.24, -3) prints as "(1.2, -3.0)".
		return string.Format("({0}, {1})", x.ToString("0.0"), z.ToString("0.0"));
	}
 

 
	// Vector2
	public static implicit operator Vector2D(Vector2 v2)
	{
		return new Vector2D(v2);
	}
 
	public static implicit operator Vector2D(Vector3 v3)
	{
		return new Vector2D(v3);
	}
 
	public static implicit operator Vector2(Vector2D v2D)
	{
		return new Vector2(v2D.x, v2D.z);
	}
 
	public static implicit operator Vector3(Vector2D v2D)
	{
		return new Vector3(v2D.x, 0f, v2D.z);
	}
	
 
	// Addition
	public static Vector2D operator + (Vector2D a, Vector2D b)
	{
		return new Vector2D(a.x + b.x, a.z + b.z);
	}
 
	// Subtraction
	public static Vector2D operator - (Vector2D a, Vector2D b)
	{
		return new Vector2D(a.x - b.x, a.z - b.z);
	}
 
	// Component-wise multiplication
	public static Vector2D operator * (Vector2D a, Vector2D b)
	{
		// (2, 3) * (4, 5) gives (8, 15).
		return new Vector2D(a.x * b.x, a.z * b.z);
	}
 
	// Negation
	public static Vector2D operator - (Vector2D a)
	{
		return new Vector2D(-a.x, -a.z);
	}
 
	// Scaling
	public static Vector2D operator * (Vector2D a, float b)
	{
		return new Vector2D(a.x * b, a.z * b);
	}
 
	public static Vector2D operator * (float b, Vector2D a)
	{
		return new Vector2D(a.x * b, a.z * b);
	}
 
	// Adds a Vector2D onto the x/z-plane of a Vector3
	public static Vector3 operator + (Vector3 a, Vector2D b)
	{
		// Height is kept from a: (1, 5, 2) + (3, 4) gives (4, 5, 6).
		return new Vector3(a.x + b.x, a.y, a.z + b.z);
	}
}
