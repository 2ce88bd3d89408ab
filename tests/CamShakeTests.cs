using UnityEngine;
using Xunit;

public class CamShakeTests : SceneTest
{
	[Fact]
	public void ShakeMovesCameraOffFollowPositionAndSettles()
	{
		Transform cam = GameObject.Find("Main Camera").transform;
		Ride();
		Do("wait 1");
		Vector3 follow = cam.position - Player.transform.position;
		cam.GetComponent<CamShake>().Shake(0.5f, 1f);
		Do("wait 0.1");
		Vector3 shaken = cam.position - Player.transform.position;
		Assert.InRange((shaken - follow).magnitude, 0.01f, 0.5f * Mathf.Sqrt(3f));
		Do("wait 0.1");
		Assert.NotEqual(shaken, cam.position - Player.transform.position);
		Do("wait 1");
		Assert.Equal(follow, cam.position - Player.transform.position);
	}
}
