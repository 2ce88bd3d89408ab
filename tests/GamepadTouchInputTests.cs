using UnityEngine;
using Xunit;

public class GamepadTouchInputTests : SceneTest
{
	[Fact]
	public void GamepadAxesSteerAccelerateAndJump()
	{
		InputGamepad pad = Game.Instance.gameObject.AddComponent<InputGamepad>();
		Assert.Same(pad, Game.Instance.gameInput);
		Ride();
		Do("wait 0.5");
		Assert.False(pad.InputActive());
		Do("axis Vertical 1", "wait 2");
		Assert.True(pad.InputActive());
		Assert.True(Player.locomotion.CurrentSpeed() > 5f);
		Assert.Equal(0f, Player.transform.position.x, 2);
		Do("axis Horizontal 1", "wait 1");
		Assert.InRange(Player.transform.eulerAngles.y, 5f, 90f);

		Input.PressButton("Jump");
		Assert.Contains("Locomotion3D: Jump!", Do("wait 0.1"));
		Assert.True(Player.transform.position.y > 0.2f);
		Do("axis Vertical 0", "axis Horizontal 0", "wait 1");
		Assert.False(pad.InputActive());
	}

	[Theory]
	[InlineData(InputTouch.TouchControlMode.Thumb)]
	[InlineData(InputTouch.TouchControlMode.DirectionalDrag)]
	public void MouseDragSteersAndAccelerates(InputTouch.TouchControlMode mode)
	{
		InputTouch touch = Game.Instance.gameObject.AddComponent<InputTouch>();
		Host.Scene.Set(touch, "m_thumbMode", mode);
		Assert.Same(touch, Game.Instance.gameInput);
		Ride();
		Do("wait 0.5", "press SteerField");
		Assert.True(touch.InputActive());
		Do("drag SteerField -200 -200", "wait 2");
		Assert.True(Player.locomotion.CurrentSpeed() > 2f);
		Assert.InRange(Player.transform.eulerAngles.y, 5f, 180f);

		Input.PressButton("Jump");
		Assert.Contains("Locomotion3D: Jump!", Do("wait 0.1"));
		Do("release SteerField");
		Assert.False(touch.InputActive());
	}
}
