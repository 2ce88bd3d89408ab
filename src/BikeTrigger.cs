/*
 * Base for track objects that react when the player's bike touches them, plus the Impact type that
 * describes a hit. Unity calls OnCollisionEnter or OnTriggerEnter, and both first compare the
 * other object with the player's cached instance ID. They then check the control and crash flags
 * and call the subclass's OnBikeEnter, passing true only for physical collisions, which also store
 * an Impact. Reset forwards to OnReset so subclasses can restore their collider setup, and the
 * gizmo methods draw the collider in the editor in a color each subclass chooses.
 */
using UnityEngine;

/// <summary>
/// Records where the bike hit, taken from the first contact point, and how hard.
/// </summary>
public class Impact
{
    public Vector3 position;
    public Vector2D speed;
    public float force;

    public Impact(Collision collision, Vector2D speed)
    {
        position = collision.contacts[0].point;
        this.speed = speed;
        Vector2D normal = new Vector2D(collision.contacts[0].normal);
        // Only the speed along the contact normal counts, so force works out to that component
        // squared divided by 16: a head-on hit at 16 gives v = 1 and force 16, a head-on hit at 8
        // gives force 4, and a hit sliding along the surface gives about 0.
        float v = Mathf.Abs(Vector2D.Dot(normal, speed)) * 0.0625f;
        this.force = v * v * 16.0f; // 0.0625 m/s * 16 m/s is a full head on impact.
    }
}

public abstract class BikeTrigger : MonoBehaviour
{
    [SerializeField]
	protected bool m_whenNotInControl;
    [SerializeField]
	protected bool m_whenCrashed;
    [SerializeField, HideInInspector]
    protected Collider m_collider;

	/// <summary>
	/// Filled for solid collisions and cleared for trigger entries; subclasses read it inside
	/// OnBikeEnter.
	/// </summary>
	protected Impact m_impact;

    /// <summary>
    /// Zero means the player's ID has not been looked up yet; it is fetched on the first contact
    /// rather than in Awake.
    /// </summary>
    private int m_bikeInstanceID;

    protected virtual Color GetGizmoColor()
    {
        return Color.cyan;
    }

    protected virtual string GetGizmoIconName()
    {
        return string.Empty;
    }

    void Awake()
    {
        m_bikeInstanceID = 0;

        if (m_collider == null)
            m_collider = GetComponent<Collider>();

        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    /// <summary>
    /// Unity also calls a public Reset in the editor when the component is added or reset;
    /// Track.Reset calls it on every child trigger.
    /// </summary>
    public void Reset()
    {
        OnReset();
    }

    protected virtual void OnReset()
    {
    }

    public abstract void OnBikeEnter(bool isCollision);

    public void OnCollisionEnter(Collision collision)
    {
        if(m_bikeInstanceID == 0)
        {
            m_bikeInstanceID = Game.Instance.player.transform.gameObject.GetInstanceID();
        }
            
        if(collision.collider.gameObject.GetInstanceID() == m_bikeInstanceID)
		{
            // && binds tighter than ||, so this passes when the player is in control, when
            // m_whenNotInControl is set, or when the bike is crashed and m_whenCrashed is set.
            if (Game.Instance.player.locomotion.PlayerControlled() || m_whenNotInControl || Game.Instance.player.locomotion.IsCrashed() && m_whenCrashed)
            {
                m_impact = new Impact(collision, Game.Instance.player.locomotion.CurrentSpeed2D());
                Debug.Log("Impact force: " + m_impact.force);
                OnBikeEnter(true);
            }
			// Debug lines use m_impact.speed, so they are drawn only once an impact is known.
			for(int i = 0; m_impact != null && i < collision.contacts.Length; ++i)
			{
				// Each contact gets its normal in magenta, the impact speed in cyan and a small
				// axis cross, all kept on screen for two seconds.
				ContactPoint cp = collision.contacts[i];
                Debug.DrawLine(cp.point, cp.point + cp.normal, Color.magenta, 2.0f);
                Debug.DrawLine(cp.point, cp.point + m_impact.speed, Color.cyan, 2.0f);
                Debug.DrawLine(cp.point - Vector3.up * 0.2f, cp.point + Vector3.up * 0.2f, Color.green, 2.0f);
                Debug.DrawLine(cp.point - Vector3.left * 0.2f, cp.point + Vector3.left * 0.2f, Color.red, 2.0f);
                Debug.DrawLine(cp.point - Vector3.forward * 0.2f, cp.point + Vector3.forward * 0.2f, Color.blue, 2.0f);
            }

        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (m_bikeInstanceID == 0)
        {
            m_bikeInstanceID = Game.Instance.player.transform.gameObject.GetInstanceID();
        }

        if (other.gameObject.GetInstanceID() == m_bikeInstanceID)
        {
            if (Game.Instance.player.locomotion.PlayerControlled() || m_whenNotInControl || Game.Instance.player.locomotion.IsCrashed() && m_whenCrashed )
            {
                // A trigger entry has no contact data, so no impact is kept and subclasses receive
                // isCollision false.
                m_impact = null;
                OnBikeEnter(false);
            }
        }
    }

    protected void OnDrawGizmos()
    {
        if (m_collider == null)
            m_collider = GetComponent<Collider>();

        // Unselected gizmos use 30% alpha and selected ones 50%.
        Color c = GetGizmoColor();
        c.a = 0.3f;
        Gizmos.color = c;
        // The icon goes at the world-space bounds center, placed before Gizmos.matrix switches to
        // the object's local space.
        if (m_collider != null)
            Gizmos.DrawIcon(m_collider.bounds.center, GetGizmoIconName());

        if(m_collider != null)
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            // Matching the exact type name sends collider subclasses and other shapes, such as
            // spheres, to the default unit cube, which the local matrix scales by the transform.
            switch(m_collider.GetType().Name)
            {
                case "MeshCollider":
                {
                    Gizmos.DrawWireMesh(((MeshCollider)m_collider).sharedMesh, Vector3.zero);
                    break;
                }
                case "BoxCollider":
                {
                    Gizmos.DrawWireCube(Vector3.zero, ((BoxCollider)m_collider).size);
                    break;
                }
                default:
                {
                    Gizmos.DrawWireCube(Vector3.zero, Vector3.one * 1.005f);// Slightly larger to cover geometry
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Does not look the collider up itself, so it relies on m_collider having been set by Awake or
    /// OnDrawGizmos.
    /// </summary>
    protected void OnDrawGizmosSelected()
    {
        Color c = GetGizmoColor();
        c.a = 0.5f;
        Gizmos.color = c;
        Gizmos.matrix = transform.localToWorldMatrix;
        switch(m_collider.GetType().Name)
        {
            case "MeshCollider":
            {
                Gizmos.DrawMesh(((MeshCollider)m_collider).sharedMesh, Vector3.zero);
                break;
            }
            case "BoxCollider":
            {
                Gizmos.DrawCube(Vector3.zero, ((BoxCollider)m_collider).size);
                break;
            }
            default:
            {
                Gizmos.DrawCube(Vector3.zero, Vector3.one * 1.005f);// Slightly larger to cover geometry
                break;
            }
        }
    }
}
