/*
 * Trigger drawn blue with a finish icon that tells the game the track is finished on any accepted
 * bike entry.
 */
using UnityEngine;

public class TrackFinishLine : BikeTrigger
{
    protected override Color GetGizmoColor()
    {
        return Color.blue;
    }

    protected override string GetGizmoIconName()
    {
        return "finish.png";
    }

    protected override void OnReset()
	{
		m_collider.isTrigger = true;
	}

	public override void OnBikeEnter (bool isCollision)
	{
		Game.Instance.OnTrackFinish ();
	}
}
