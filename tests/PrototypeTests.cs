/*
 * Exercises two prototype components on hand-built objects. A rider with a root, spine and head
 * skeleton gets two skinned parts, each with its own bones and bind poses. After one frame,
 * RiggedMeshCreatorTest must have merged them into a child mesh. That mesh takes its bones from
 * the rider's skeleton by name, offsets each part's triangle indices and zero-fills missing
 * channels. CurveTest is given slider values while inactive, and once activated it must hold the
 * same curve keys as Locomotion3DCurves built from those values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Prototype scripts: RiggedMeshCreatorTest and CurveTest.</summary>
public class PrototypeTests : World
{
	/// <summary>A part as an imported model: its own bones by name, a skinned mesh weighted to them.</summary>
	static SkinnedMeshRenderer Part(string name, string[] boneNames, Mesh mesh)
	{
		GameObject go = new GameObject(name);
		SkinnedMeshRenderer part = go.AddComponent<SkinnedMeshRenderer>();
		// Each bone is a new child of the part's own object, so the merge can match them to the
		// rider's skeleton only by name.
		part.bones = boneNames.Select(b => { Transform t = new GameObject(b).transform; t.parent = go.transform; return t; }).ToArray();
		part.rootBone = part.bones[0];
		part.sharedMesh = mesh;
		part.sharedMaterial = new Material { name = name };
		return part;
	}

	/// <summary>
	/// Each vertex gets one full weight on the given bone index, which counts within that part's
	/// own bone list.
	/// </summary>
	static BoneWeight[] Weights(params int[] bones) { return bones.Select(b => new BoneWeight { boneIndex0 = b, weight0 = 1f }).ToArray(); }
	static Matrix4x4 Pose(float x) { return Matrix4x4.TRS(new Vector3(x, 0, 0), Quaternion.identity, Vector3.one); }

	[Fact]
	public void RiggedMeshCreatorTestMergesItsPartsIntoOneSkinnedMesh()
	{
		GameObject rider = new GameObject("Rider");
		Animator animator = rider.AddComponent<Animator>();
		animator.cullingMode = AnimatorCullingMode.CullCompletely;
		Transform root = new GameObject("root").transform, spine = new GameObject("spine").transform, head = new GameObject("head").transform;
		root.parent = rider.transform; spine.parent = root; head.parent = spine;

		Engine.buildingAssets = true;
		Mesh body = new Mesh { vertices = new Vector3[4], triangles = new[] { 0, 1, 2, 2, 1, 3 }, uv = Enumerable.Repeat(Vector2.one, 4).ToArray() };
		body.boneWeights = Weights(0, 1, 0, 1);
		body.bindposes = new[] { Pose(1), Pose(2) };
		Mesh helmet = new Mesh { vertices = new Vector3[3], triangles = new[] { 0, 1, 2 }, colors = Enumerable.Repeat(Color.red, 3).ToArray() };
		helmet.boneWeights = Weights(0, 1, 1);
		helmet.bindposes = new[] { Pose(5), Pose(3) };
		// Helmet bone 0 is spine and bone 1 is head. In the rider's order (root, spine, head) they
		// become indices 1 and 2, which gives the 1, 2, 2 tail of the merged weights.
		SkinnedMeshRenderer[] parts = { Part("Body", new[] { "root", "spine" }, body), Part("Helmet", new[] { "spine", "head" }, helmet) };
		Engine.buildingAssets = false;
		Editor.Set(rider.AddComponent<RiggedMeshCreatorTest>(), "m_partMeshes", parts);

		Engine.RunFrame();

		SkinnedMeshRenderer merged = rider.transform.Find("mergedMesh").GetComponent<SkinnedMeshRenderer>();
		Mesh mesh = merged.sharedMesh;
		Assert.Equal(7, mesh.vertexCount);
		// The helmet's triangle 0, 1, 2 is shifted by the body's four vertices to 4, 5, 6.
		Assert.Equal(new[] { 0, 1, 2, 2, 1, 3, 4, 5, 6 }, mesh.triangles);
		// bones shared by name, taken from the rider's own skeleton; the helmet's spine reuses the body's
		Assert.Equal(new[] { root, spine, head }, merged.bones);
		Assert.Same(root, merged.rootBone);
		// Bind poses follow the merged bone list: root and spine come from the body, and head
		// comes from the helmet's second pose. The helmet's own spine pose (Pose(5)) gives way to
		// the body's Pose(2).
		Assert.Equal(new[] { Pose(1), Pose(2), Pose(3) }, mesh.bindposes);
		Assert.Equal(new[] { 0, 1, 0, 1, 1, 2, 2 }, mesh.boneWeights.Select(w => w.boneIndex0).ToArray());
		// channels that only one part has are padded with zeros for the other
		Assert.Equal(new[] { Vector2.one, Vector2.one, Vector2.one, Vector2.one, Vector2.zero, Vector2.zero, Vector2.zero }, mesh.uv);
		Assert.Equal(new[] { Color.clear, Color.clear, Color.clear, Color.clear, Color.red, Color.red, Color.red }, mesh.colors);
		Assert.Empty(mesh.uv2);
		Assert.Same(parts[0].sharedMaterial, merged.sharedMaterial);
		// The test set CullCompletely, and the creator must leave the rider's Animator on
		// AlwaysAnimate.
		Assert.Equal(AnimatorCullingMode.AlwaysAnimate, animator.cullingMode);
	}

	[Fact]
	public void CurveTestShowsTheLocomotionCurvesOfItsSliders()
	{
		GameObject go = new GameObject("Curves");
		// The sliders are set while the object is inactive, so activation is the point where the
		// component first reads them.
		go.SetActive(false);
		CurveTest preview = go.AddComponent<CurveTest>();
		preview.speed = 0.9f; preview.acceleration = 0.2f; preview.braking = 0.7f;
		preview.grip = 0.4f; preview.handling = 0.6f; preview.weight = 0.3f;

		go.SetActive(true);

		Locomotion3DCurves expected = new Locomotion3DCurves(new LocomotionParameter(speed: 0.9f, acceleration: 0.2f, braking: 0.7f, grip: 0.4f, handling: 0.6f, weight: 0.3f));
		Assert.Equal(expected.InputScaleSteer.keys, preview.curveSteer.keys);
		Assert.Equal(expected.InputScaleAcceleration.keys, preview.curveAcceleration.keys);
		Assert.Equal(expected.InputScaleBrake.keys, preview.curveBraking.keys);
		Assert.Equal(expected.SlideDragBasedOnSpeed.keys, preview.curveSlideDrag.keys);
	}
}
