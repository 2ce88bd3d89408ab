using UnityEngine;
using Xunit;

/// <summary>ParentConstraint and PointConstraint: a follower finds its driver by name a frame later.</summary>
public class ConstraintTests : World
{
	static T Follower<T>(string driverName, bool keepOffset) where T : MonoBehaviour
	{
		GameObject go = new GameObject("Follower");
		go.transform.position = new Vector3(1, 2, 3);
		T constraint = go.AddComponent<T>();
		Editor.Set(constraint, "m_driverName", driverName);
		Editor.Set(constraint, "m_keepInitialOffset", keepOffset);
		return constraint;
	}

	[Fact]
	public void ParentConstraintMatchesTheDriverOnTheChosenAxes()
	{
		ParentConstraint follower = Follower<ParentConstraint>("Driver", false);
		Editor.Set(follower, "m_transferRotY", true);
		GameObject driver = new GameObject("Driver");
		driver.transform.position = new Vector3(10, 0, 0);
		driver.transform.rotation = Quaternion.Euler(30, 45, 10);

		Engine.RunFrame();
		Assert.Equal(new Vector3(1, 2, 3), follower.transform.position);

		Engine.RunFrame();
		Assert.Equal(new Vector3(10, 0, 0), follower.transform.position);
		Assert.Equal(Quaternion.Euler(0, 45, 0), follower.transform.rotation);
	}

	[Fact]
	public void PointConstraintKeepsItsInitialOffset()
	{
		PointConstraint follower = Follower<PointConstraint>("Driver", true);
		Transform driver = new GameObject("Driver").transform;
		follower.transform.rotation = Quaternion.Euler(0, 90, 0);

		Engine.RunFrames(2);
		driver.position = new Vector3(5, 0, 0);
		driver.rotation = Quaternion.Euler(0, 90, 0);
		Engine.RunFrame();

		Assert.Equal(new Vector3(6, 2, 3), follower.transform.position);
		Assert.Equal(Quaternion.Euler(0, 90, 0), follower.transform.rotation);
	}
}
