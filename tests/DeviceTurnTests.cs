using UnityEngine;
using Xunit;

public class DeviceTurnTests : SceneTest
{
	[Fact]
	public void CameraOffsetEffectQuadAndTouchMarkFollowTheScreen()
	{
		Transform cam = Game.Instance.followCamera.transform;
		Transform quad = cam.Find("EffectQuad");
		RectTransform touch = (RectTransform)GameObject.Find("TouchImage").transform;
		Ride();
		Do("wait 1", "press SteerField");
		Assert.Equal(new Vector3(0f, 14f, -9f), cam.position - Player.transform.position);
		Assert.True(quad.localScale.y > quad.localScale.x);
		Assert.Equal(new Vector2(540f, 960f), touch.anchoredPosition);
		Do("release SteerField");

		string log = Do("screen 1920 1080", "wait 0.5", "press SteerField");
		Assert.Contains("Orientation change...", log);
		Assert.Equal(new Vector3(0f, 9f, -7f), cam.position - Player.transform.position);
		float h = Mathf.Tan(30f * Mathf.Deg2Rad) * 2.1f;
		Assert.Equal(new Vector3(h * 1920f / 1080f, h, 1f), quad.localScale);
		Assert.Equal(new Vector2(540f, 960f), touch.anchoredPosition);

		Do("release SteerField", "screen 1080 1920", "wait 0.5");
		Assert.Equal(new Vector3(0f, 14f, -9f), cam.position - Player.transform.position);
		Assert.Equal(new Vector3(h * 1080f / 1920f, h, 1f), quad.localScale);
	}
}
