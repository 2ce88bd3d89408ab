/*
 * Records each child rigidbody's local pose at Awake as the default. It can later restore that
 * pose or give every body the same velocity. RagdollJoint holds one body together with its stored
 * pose, and the outer methods loop over all of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class RagdollControll : MonoBehaviour
{
    private class RagdollJoint
    {
        private Transform transform;
        private Rigidbody rigidbody;

        private Vector3 defaultPosition;
        private Quaternion defaultRotation;

        /// <summary>
        /// The local position and rotation at construction time become the default pose, so
        /// whatever pose the rigidbody has at that moment is stored.
        /// </summary>
        public RagdollJoint(Rigidbody rb)
        {
            rigidbody = rb;
            transform = rb.transform;

            defaultPosition = transform.localPosition;
            defaultRotation = transform.localRotation;
        }

        public void ResetToDefaultPose()
        {
            transform.localPosition = defaultPosition;
            transform.localRotation = defaultRotation;

            // Clears both linear and angular velocity so the restored pose starts at rest.
            ApplyVelocity(Vector3.zero);
        }

        public void ApplyVelocity(Vector3 velocity)
        {
            rigidbody.velocity = velocity;
            // Spin is always cleared, so every call replaces rotation as well as movement.
            rigidbody.angularVelocity = Vector3.zero;
        }
    }

    private List<RagdollJoint> m_ragdollJoints;

    // Use this for initialization
    void Awake ()
    {
        m_ragdollJoints = new List<RagdollJoint>();

        // Includes a rigidbody on this object itself as well as those on its children.
        Rigidbody[] rigidbodyComponents = GetComponentsInChildren<Rigidbody>();
        for (int i = 0; i < rigidbodyComponents.Length; i++)
        {
            RagdollJoint rjoint = new RagdollJoint(rigidbodyComponents[i]);
            m_ragdollJoints.Add(rjoint);
        }
    }

    public void ResetToDefaultPose()
    {
        for (int i = 0; i < m_ragdollJoints.Count; i++)
        {
            m_ragdollJoints[i].ResetToDefaultPose();
        }
    }

    public void ApplyVelocity(Vector3 velocity)
    {
        for (int i = 0; i < m_ragdollJoints.Count; i++)
        {
            m_ragdollJoints[i].ApplyVelocity(velocity);
        }
    }
}
