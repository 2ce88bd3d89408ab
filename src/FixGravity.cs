/*
 * Tilts global gravity at start by m_angle around the x axis while keeping magnitude 9.81; at 20
 * degrees gravity becomes about (0, -9.22, -3.36).
 */
using UnityEngine;

/// <summary>
/// Sphere Controller requires an angled gravity strength
/// </summary>
public class FixGravity : MonoBehaviour
{
    [SerializeField]
    private float m_angle = 20f;

	void Start()
    {
        float radAngle = m_angle * Mathf.Deg2Rad;

        Physics.gravity = new Vector3(0, Mathf.Cos(radAngle), Mathf.Sin(radAngle)) * -9.81f;
	}

    void OnDrawGizmosSelected()
    {
        float radAngle = m_angle * Mathf.Deg2Rad;
        var gravity = new Vector3(0, Mathf.Cos(radAngle), Mathf.Sin(radAngle)) * -9.81f;

        var pos = transform.position + Vector3.up;
        // The line points opposite to gravity.
        Gizmos.DrawLine(pos, pos - gravity);
        Gizmos.DrawSphere(pos, 0.5f);
    }
}
