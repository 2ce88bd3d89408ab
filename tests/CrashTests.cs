using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CrashTests : SceneTest
{
	GameObject Ragdoll() { return Engine.SceneObjects().Find(go => go.name == "Ragdoll(Clone)"); }

	[Fact]
	public void ObstacleHitShakesEmitsBleedsAndRestartPutsTheBikeBack()
	{
		Ride();
		string log = Do("press AccelerateButton", "wait 0.5", "drag SteerField -1000 0", "wait 2.5");
		Assert.Contains("Crash because ObstacleHit", log);
		Assert.True(Player.locomotion.IsCrashed());
		Assert.Contains("RestartButton", Show());
		Transform obstacle = Game.Instance.gameTracks.currentTrack.transform.Find("Obstacle");
		Assert.NotNull(obstacle.Find("shakeMesh"));
		Assert.True(obstacle.GetComponentInChildren<ParticleSystem>().emittedCount > 0);
		Assert.True(Ragdoll().activeSelf);
		Assert.True(Ragdoll().transform.Find("Blood").GetComponent<ParticleSystem>().emittedCount > 0);

		Do("release AccelerateButton", "release SteerField", "tap RestartButton");
		Assert.False(Player.locomotion.IsCrashed());
		Assert.False(Ragdoll().activeSelf);
		Assert.InRange(Vector3.Distance(Game.Instance.gameTracks.currentTrack.StartTransform.position, Player.transform.position), 0f, 0.1f);
		Assert.DoesNotContain("RestartButton", Show());
		// the restarted ride holds one subscription to the time events
		foreach (string name in new[] { "PlayEvent", "PauseEvent" })
		{
			Delegate handlers = (Delegate)typeof(GameTime).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Game.Instance.gameTime);
			Assert.Single(handlers.GetInvocationList(), d => d.Target is Locomotion3D);
		}
	}

	[Theory]
	[InlineData("1. Meadow", 1000f, 0f, CrashReason.ExternalTrigger)]
	[InlineData("2. Canyon", 0f, 800f, CrashReason.OutOfBounds)]
	public void LoseControlZoneAndLeavingTheGroundEndTheRide(string track, float dx, float dy, CrashReason reason)
	{
		Ride(track);
		Do("press AccelerateButton", "wait 0.5", "drag SteerField " + dx + " " + dy, "wait 3");
		Assert.True(Player.locomotion.IsCrashed());
		Assert.Equal(reason, Player.locomotion.LastCrashReason());
		Assert.True(Ragdoll().activeSelf);
	}
}
