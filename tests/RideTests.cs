/*
 * Rides the first track through the menus and checks input modes, jumping and what follows the
 * bike. Each control mode is picked in the Input menu, and the pointer is dragged left during a
 * ride. The sign of the heading change must then match the mode. After two seconds of riding, the
 * camera offset, HUD arrow, touch image, dust and time text must follow the bike.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RideTests : SceneTest
{
	/// <summary>Heading change after riding with the pointer dragged left of where it went down.</summary>
	float TurnWhenDraggingLeft(string mode)
	{
		Do("tap Ride", "tap Back", "tap Input", "tap " + mode, "tap Back", "tap Levels", "tap 1. Meadow");
		Assert.Equal(mode, ((InputUI)Game.Instance.gameInput).InputMode.ToString());
		Do("press AccelerateButton", "wait 0.5", "drag SteerField -300 0", "wait 1");
		Assert.True(Player.transform.position.z > 5f, "rides forward");
		float heading = Player.transform.eulerAngles.y;
		// eulerAngles.y lies in 0..360, so a turn of 10° to the left reads 350 and is mapped to
		// -10.
		return heading > 180f ? heading - 360f : heading;
	}

	[Theory]
	[InlineData("Constant", 1f)]
	[InlineData("ConstantInverse", -1f)]
	[InlineData("DragTouchCentered", -1f)]
	[InlineData("DragBikeCentered", -1f)]
	public void EveryModeAcceleratesAndSteers(string mode, float direction)
	{
		// A leftward drag must change the heading by more than +1° under Constant and by less than
		// -1° under the other three modes.
		Assert.True(TurnWhenDraggingLeft(mode) * direction > 1f);
	}

	[Fact]
	public void DoubleTapJumps()
	{
		Ride();
		Do("press AccelerateButton", "wait 1");
		// Two quick taps on the steer field must log the jump, and the bike must then rise.
		Assert.Contains("Locomotion3D: Jump!", Do("tap SteerField", "tap SteerField"));
		Do("wait 0.1");
		Assert.True(Player.transform.position.y > 0.01f);
	}

	[Fact]
	public void CameraArrowTouchDustAndClockFollowTheRide()
	{
		Ride();
		Do("press AccelerateButton", "drag SteerField 0 300", "wait 2");
		Transform bike = Player.transform;
		Transform cam = GameObject.Find("Main Camera").transform;
		Assert.True(bike.position.z > 10f);
		Assert.InRange(cam.position.z - bike.position.z, -12f, 0f);
		Assert.InRange(cam.position.y - bike.position.y, 10f, 20f);
		Assert.True(GameObject.Find("HudArrow").GetComponentInChildren<Renderer>().enabled);
		Assert.True(GameObject.Find("TouchImage").GetComponent<Image>().enabled);
		ParticleSystem dust = bike.Find("Dust").GetComponent<ParticleSystem>();
		Assert.True(dust.emissionRate > 0f);
		Assert.NotEqual(Color.magenta, dust.startColor);
		Assert.Matches(@"Text TimeText: Time: \d+\.\d\d \| Best: 999\.00", Show());
	}
}
