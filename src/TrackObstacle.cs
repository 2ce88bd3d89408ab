/*
 * Solid obstacle that reports a hit to the bike's locomotion.
 */
using UnityEngine;

public class TrackObstacle : BikeTrigger {
    protected override Color GetGizmoColor()
    {
        return Color.red;
    }

    protected override string GetGizmoIconName()
    {
        return "kill.png";
    }

    protected override void OnReset()
    {
        if(m_collider == null)
        {
            Debug.LogError("Nullref", this);
        }
        // A solid collider delivers OnCollisionEnter with an Impact, and setting
        // m_whenNotInControl makes the bike check pass whatever the control state.
        m_collider.isTrigger = false;
        m_whenNotInControl = true;
        m_whenCrashed = false;
    }

	public override void OnBikeEnter(bool isCollision){
		Game.Instance.player.locomotion.OnHitObstacle ();
	}
}
