/*
 * Forwards Unity's OnCollisionStay to the OnCollision callback when one is assigned.
 */
using UnityEngine;
using System;

public class CollisionDetector : MonoBehaviour {

    void OnCollisionStay(Collision c)
    {
        if(OnCollision != null)
        {
            OnCollision(c);
        }
    }

    public Action<Collision> OnCollision { get; set; }
}
