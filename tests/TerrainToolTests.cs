/*
 * Builds terrain objects from a generated height map and checks two terrain tools on them.
 * LowPolyTerrain must replace the terrain with a faceted mesh child on the Ground layer and switch
 * off the terrain and its collider. It colours faces from the splat map, or darkens them beside
 * colliders, and rebuilds only when heights change. After one frame, DiscreteEnvironment must fill
 * each grid cell with a box scaled to the cell, its level snapped to steps of 2.5 and kept near
 * the terrain height.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The terrain tools: LowPolyTerrain and DiscreteEnvironment, each on a terrain object as the
/// editor would set it up.</summary>
public class TerrainToolTests : World
{
	/// <summary>A terrain object: its own collider (switched off by LowPolyTerrain) and a height map of
	/// resolution² samples rising along x by rise (0..1 of the height).</summary>
	static Terrain MakeTerrain(string name, int resolution, Vector3 size, float rise)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<BoxCollider>();
		Terrain terrain = go.AddComponent<Terrain>();
		terrain.terrainData = new TerrainData { heightmapResolution = resolution, size = size };
		float[,] heights = new float[resolution, resolution];
		for (int z = 0; z < resolution; z++)
			for (int x = 0; x < resolution; x++) heights[z, x] = rise * x / (resolution - 1);
		terrain.terrainData.SetHeights(0, 0, heights);
		return terrain;
	}

	[Fact]
	public void LowPolyTerrainBuildsAFacetedMeshColouredFromTheSplatMap()
	{
		Terrain terrain = MakeTerrain("Hill", 129, new Vector3(256, 4, 256), 0.5f);
		TerrainData data = terrain.terrainData;
		Texture2D splat = new Texture2D(2, 1);
		splat.SetPixels(new[] { Color.red, Color.green });
		// The first splat texture is red on its left half and green on its right. Faces over the
		// lowest quarter of x must come out red and those over the highest quarter green, and the
		// middle is not checked.
		data.alphamapTextures = new[] { splat, new Texture2D(2, 1) };
		LowPolyTerrain lowPoly = terrain.gameObject.AddComponent<LowPolyTerrain>();

		// A true result means a new mesh was built, and the log must say so.
		string log = Editor.Printed(() => Assert.True(lowPoly.UpdateMesh(true)));

		Assert.Contains("Mesh generated", log);
		Transform child = terrain.transform.Find("Hill_LowPoly");
		Assert.Equal(LayerMask.NameToLayer("Ground"), child.gameObject.layer);
		Mesh mesh = lowPoly.LowPolyMesh;
		Assert.Same(mesh, child.GetComponent<MeshCollider>().sharedMesh);
		Assert.Same(mesh, child.GetComponent<MeshFilter>().sharedMesh);
		Assert.False(terrain.enabled);
		Assert.False(terrain.GetComponent<BoxCollider>().enabled);
		// 129 samples over 256 m on the default 5 m grid: 51 x 51 points, 50 x 50 quads, two
		// triangles each, every corner its own vertex
		Vector3[] v = mesh.vertices;
		Vector3[] n = mesh.normals;
		Color[] colors = mesh.colors;
		Assert.Equal(50 * 50 * 6, v.Length);
		// Triangles index the vertices in order, from 0 to the last.
		Assert.Equal(Enumerable.Range(0, v.Length).ToArray(), mesh.triangles);
		for (int i = 0; i < v.Length; i += 3)
		{
			Assert.True(n[i].y > 0.5f && n[i] == n[i + 1] && n[i] == n[i + 2], "one flat upward normal a face");
			// Each corner must lie on the terrain surface to three decimals, sampled at its x and
			// z as fractions of the 256 m size.
			for (int k = i; k < i + 3; k++) Assert.Equal(data.GetInterpolatedHeight(v[k].x / 256, v[k].z / 256), v[k].y, 3);
			float centreX = (v[i].x + v[i + 1].x + v[i + 2].x) / 3f;
			if (centreX < 64f) Assert.Equal(Color.red, colors[i]);
			if (centreX > 192f) Assert.Equal(Color.green, colors[i]);
			Assert.True(colors[i] == colors[i + 1] && colors[i] == colors[i + 2]);
		}

		// unchanged: nothing is built again; a changed height is seen
		log = Editor.Printed(() => Assert.False(lowPoly.UpdateMesh(true)));
		Assert.DoesNotContain("Mesh generated", log);
		Assert.Equal(v, mesh.vertices);
		// Raising a single height sample to 0.9 must be enough to make the next update rebuild.
		data.SetHeights(4, 4, new float[,] { { 0.9f } });
		Assert.True(lowPoly.UpdateMesh(true));
	}

	[Fact]
	public void LowPolyTerrainDarkensVerticesBesideAnOccluder()
	{
		Terrain terrain = MakeTerrain("Flat", 9, new Vector3(16, 4, 16), 0f);
		LowPolyTerrain lowPoly = terrain.gameObject.AddComponent<LowPolyTerrain>();
		Editor.Set(lowPoly, "m_gridWidth", 2f);
		Editor.Set(lowPoly, "m_vertexColorMode", LowPolyTerrain.VertexColorMode.AmbientOcclusion);
		Editor.Set(lowPoly, "m_ambientGradient", new Gradient());
		// The occlusion test sees only the Default layer, where the rock's collider lies.
		Editor.Set(lowPoly, "m_aoCollisionLayerMask", (LayerMask)LayerMask.GetMask("Default"));
		GameObject rock = new GameObject("Rock");
		rock.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		// The rock is a 2 m box centred at x 2, z 2, resting on the flat ground at height 0.
		rock.transform.position = new Vector3(2, 1, 2);

		Assert.True(lowPoly.UpdateMesh(false));

		Vector3[] v = lowPoly.LowPolyMesh.vertices;
		Color[] colors = lowPoly.LowPolyMesh.colors;
		// near starts at 1 and takes the darkest red within 1.5 m of the rock's centre; far starts
		// at 0 and takes the brightest red beyond 12 m.
		float near = 1f, far = 0f;
		for (int i = 0; i < v.Length; i++)
		{
			float distance = new Vector2(v[i].x - 2, v[i].z - 2).magnitude;
			if (distance < 1.5f) near = Mathf.Min(near, colors[i].r);
			if (distance > 12f) far = Mathf.Max(far, colors[i].r);
		}
		Assert.True(near < 0.5f, "beside the rock: " + near);
		Assert.True(far > 0.99f, "in the open: " + far);
	}

	[Fact]
	public void DiscreteEnvironmentPutsBoxesOnQuantizedHeights()
	{
		// 33 samples over 32 m: 8 x 8 cells of 4 m; heights rise 3.25 m a cell along x
		Terrain terrain = MakeTerrain("Terrain", 33, new Vector3(32, 26, 32), 1f);
		terrain.gameObject.AddComponent<DiscreteEnvironment>();

		Engine.RunFrame();

		// Each cell holds a clone of a Cube template, and the template itself must be gone from
		// the scene.
		GameObject[] boxes = Engine.SceneObjects().Where(g => g.name == "Cube(Clone)").ToArray();
		Assert.Equal(64, boxes.Length);
		Assert.DoesNotContain(Engine.SceneObjects(), g => g.name == "Cube");
		foreach (GameObject box in boxes)
		{
			Vector3 p = box.transform.position;
			Assert.Null(box.GetComponent<Collider>());
			Assert.Equal(new Vector3(4, 3.25f, 4), box.transform.localScale);
			// The box position plus 0.75 of its height gives the level. It must be a multiple of
			// 2.5 within half a step (1.25) of the terrain height. For example, p.y 2.5625 gives
			// 2.5625 + 2.4375 = 5.
			float level = p.y + 0.75f * 3.25f;
			Assert.Equal(Mathf.Round(level / 2.5f) * 2.5f, level, 3);
			Assert.True(Mathf.Abs(level - terrain.SampleHeight(p)) <= 1.25f + 1e-3f);
		}
		// Eight distinct x positions means one column of boxes for each 4 m cell along x.
		Assert.Equal(8, boxes.Select(b => b.transform.position.x).Distinct().Count());
	}
}
