using System.Globalization;
using UnityEngine;
using Xunit;

public class BuildBikeTests : SceneTest
{
	static string F(float f) { return f.ToString("0.00", CultureInfo.InvariantCulture); }

	[Fact]
	public void NextAndPrevStepThroughPartsWrapAroundAndRebuildTheBike()
	{
		PartList frames = Database.PartLists("Frame");
		int start = frames.GetIndex(frames.GetDefault.name);

		string screen = Do("tap Frame_partSelection/Next", "show");
		string next = frames.GetByIndex((start + 1) % frames.Count).name;
		Assert.Contains("Text PartLabel: " + next, screen);
		Assert.Equal(next, Player.activeVehicleParams.GetPart(0));
		LocomotionParameter stats = Player.activeVehicleParams.NormalizedLocomotionParam;
		Assert.Contains("Meter Speed: " + F(stats.speed), screen);
		Assert.Contains("Meter Acceleration: " + F(stats.acceleration), screen);
		Assert.Contains("Meter Brakes: " + F(stats.braking), screen);
		Assert.Contains("Meter Grip: " + F(stats.grip), screen);
		Assert.Contains("Meter Handling: " + F(stats.handling), screen);

		// the merged mesh holds the rider's and every chosen part's placeholder mesh
		Transform bike = Player.transform;
		int meshes = 1;
		for (int i = 0; i < Database.PartTypeCount; i++)
			meshes += Database.PartLists(i).GetByName(Player.activeVehicleParams.GetPart(i)).prefabName.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries).Length;
		Assert.Equal(3 * meshes, bike.Find("Model/mergedMesh").GetComponent<SkinnedMeshRenderer>().sharedMesh.vertexCount);

		for (int i = 1; i < frames.Count; i++) Do("tap Frame_partSelection/Next");
		Assert.Contains("Text PartLabel: " + frames.GetDefault.name, Show());
		Assert.True(bike == null, "the old bike is replaced");

		for (int i = 0; i <= start; i++) Do("tap Frame_partSelection/Prev");
		Assert.Equal(frames.GetByIndex(frames.Count - 1).name, Player.activeVehicleParams.GetPart(0));
	}
}
