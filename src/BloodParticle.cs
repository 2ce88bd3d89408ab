/*
 * Emits particle bursts at the collision points of this object's rigidbodies, scaled by how hard
 * they hit. Start hooks a CollisionDetector onto every child rigidbody and sets emission rate to
 * zero, so only these bursts remain.
 */
using UnityEngine;

public class BloodParticle : MonoBehaviour
{
    [SerializeField]
    private float m_amount = 2.0f;
    [SerializeField]
    private ParticleSystem m_particleSystem;
    [SerializeField]
    private float m_mindVelocity = 2.0f;

    void Start()
    {
        CollisionDetector detector;
        Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
        for (int i = 0; i < rigidbodies.Length;i++ )
        {
            detector = rigidbodies[i].gameObject.AddComponent<CollisionDetector>();
            detector.OnCollision = OnCollisionStay;
        }

        m_particleSystem.emissionRate = 0.0f;
    }

    void OnCollisionStay(Collision c)
    {
        if (c.contacts.Length > 0)
        {
            m_particleSystem.transform.position = c.contacts[0].point;
            // Relative speed 5 with minimum 2 and amount 2 emits (5 - 2) * 2 = 6 particles.
            m_particleSystem.Emit(Mathf.RoundToInt((c.relativeVelocity.magnitude - m_mindVelocity)*m_amount));
        }
    }
}
