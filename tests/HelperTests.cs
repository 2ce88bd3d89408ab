using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The small helper scripts, each on an object as its own lookups ask.</summary>
public class HelperTests : World
{
	[Fact]
	public void FixGravityTiltsGravityByItsAngle()
	{
		new GameObject("Sphere").AddComponent<FixGravity>();
		Engine.RunFrame();
		Assert.Equal(new Vector3(0, -9.81f * Mathf.Cos(20 * Mathf.Deg2Rad), -9.81f * Mathf.Sin(20 * Mathf.Deg2Rad)), Physics.gravity);
	}

	[Fact]
	public void TrackValuesRecordsIntoItsThreeCurves()
	{
		TrackValues values = new GameObject("Values").AddComponent<TrackValues>();
		Assert.Same(values, TrackValues.Instance);
		Engine.RunFrames(3);

		string log = Editor.Printed(() =>
		{
			for (int i = 0; i < 4; i++) TrackValues.Instance.LogValue(10 + i, i);
		});

		for (int i = 0; i < 3; i++)
			Assert.Equal(new[] { new Keyframe(Time.time, 10 + i) }, Editor.Get<AnimationCurve>(values, "m_curve" + (i + 1)).keys);
		Assert.Equal("Error: Unsupported curve index!", log.Trim());
	}

	/// <summary>A body with a rigidbody resting on a ground box, run until they have touched for two
	/// fixed steps (enter, then stay).</summary>
	static Collider Touching(GameObject body)
	{
		body.AddComponent<BoxCollider>();
		body.AddComponent<Rigidbody>();
		body.transform.position = new Vector3(0, 0.9f, 0);
		BoxCollider ground = new GameObject("Ground").AddComponent<BoxCollider>();
		ground.size = new Vector3(10, 1, 10);
		return ground;
	}

	[Fact]
	public void CollisionDetectorHandsOnTheCollision()
	{
		GameObject body = new GameObject("Body");
		Collision received = null;
		body.AddComponent<CollisionDetector>().OnCollision = c => received = c;
		Collider ground = Touching(body);

		Engine.RunFrames(2);
		Assert.Null(received);
		Engine.RunFrame();
		Assert.Same(ground, received.collider);
	}

	[Fact]
	public void CheckNormalOnCollisionLogsTheContactNormal()
	{
		GameObject body = new GameObject("Body");
		body.AddComponent<CheckNormalOnCollision>();
		Touching(body);
		Assert.Equal("(0.0, 1.0, 0.0)", Editor.Printed(() => Engine.RunFrames(3)).Trim());
	}

	[Fact]
	public void UIDragTestLogsADrag()
	{
		UIDragTest test = new GameObject("Panel").AddComponent<UIDragTest>();
		Assert.Equal("Event", Editor.Printed(() => test.Drag(new PointerEventData())).Trim());
	}

	[Fact]
	public void ScreenShotSavesADoubleSizeShotIntoTheDataFolder()
	{
		int width = Screen.width, height = Screen.height;
		Screen.width = 64; Screen.height = 32;
		try
		{
			new GameObject("Camera").AddComponent<ScreenShot>();
			Engine.RunFrame();
		}
		finally { Screen.width = width; Screen.height = height; }

		byte[] png = File.ReadAllBytes(Path.Combine(DataFolder, "Screenshot.png"));
		Assert.Equal(new byte[] { 0, 0, 0, 128, 0, 0, 0, 64 }, png[16..24]);
	}

	[Fact]
	public void Joystick2AnimPassesTheAxesToItsAnimator()
	{
		GameObject rider = new GameObject("Rider");
		Animator animator = rider.AddComponent<Animator>();
		rider.AddComponent<Joystick2Anim>();
		Input.SetAxis("Horizontal", 0.5f);
		Input.SetAxis("Vertical", -1f);

		Engine.RunFrames(2);

		Assert.Equal(0.5f, animator.GetFloat("Steering"));
		Assert.Equal(-1f, animator.GetFloat("Acceleration"));
	}
}
