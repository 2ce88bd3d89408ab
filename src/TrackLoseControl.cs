/*
 * Trigger zone drawn red that makes the bike's locomotion lose control when the bike enters under
 * the base class's conditions.
 */
using UnityEngine;

public class TrackLoseControl : BikeTrigger {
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
		m_collider.isTrigger = true;
	}

	public override void OnBikeEnter(bool isCollision){
		Game.Instance.player.locomotion.OnLoseControl ();
	}
}
