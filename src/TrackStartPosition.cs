/*
 * Marks a track's start pose with editor gizmos: a cross with 2-unit arms whose forward half is
 * red to show the facing direction, and a translucent sphere when selected.
 */
using UnityEngine;

public class TrackStartPosition : MonoBehaviour
{
    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(transform.position - transform.right * 2.0f, transform.position + transform.right * 2.0f);
        Gizmos.DrawLine(transform.position - transform.up * 2.0f, transform.position + transform.up * 2.0f);
        Gizmos.DrawLine(transform.position - transform.forward * 2.0f, transform.position);
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position + transform.forward * 2.0f, transform.position);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0.0f, 1.0f, 1.0f, 0.45f);
        Gizmos.DrawSphere(transform.position, 1.0f);
    }
}
