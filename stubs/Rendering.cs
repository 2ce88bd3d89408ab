// Stand-in for Unity's rendering side, plain state holders (no renderer is rebuilt): Mesh (with
// real RecalculateNormals and RecalculateBounds), Material, Texture2D (pixels, bilinear reads,
// averaged mip levels), renderers, Camera (with a real perspective ScreenToWorldPoint),
// ParticleSystem, Animator, Terrain and TerrainData (a height map with real reads), Gizmos,
// RenderSettings, QualitySettings and Shader. Own code written from the scripts' calls and Unity's
// public manual.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine.Rendering
{
	public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}

namespace UnityEngine
{
	[Serializable]
	public struct BoneWeight
	{
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
		public float weight0, weight1, weight2, weight3;
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector3[] m_normals = new Vector3[0];
		Vector2[] m_uv = new Vector2[0], m_uv2 = new Vector2[0];
		Color[] m_colors = new Color[0];
		int[] m_triangles = new int[0];
		public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
		public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
		public Bounds bounds { get; set; }

		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])m_normals.Clone(); } set { m_normals = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = (Vector2[])value.Clone(); } }
		public Vector2[] uv2 { get { return (Vector2[])m_uv2.Clone(); } set { m_uv2 = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_colors.Clone(); } set { m_colors = (Color[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = (int[])value.Clone(); } }
		public int vertexCount { get { return m_vertices.Length; } }

		public void Clear()
		{
			m_vertices = new Vector3[0]; m_normals = new Vector3[0]; m_uv = new Vector2[0]; m_uv2 = new Vector2[0];
			m_colors = new Color[0]; m_triangles = new int[0]; boneWeights = new BoneWeight[0]; bounds = default(Bounds);
		}
		public void SetVertices(List<Vector3> v) { m_vertices = v.ToArray(); }
		/// <summary>
		/// The submesh argument is ignored and the list replaces the whole index array, unlike
		/// Unity, which sets the triangles of that one submesh.
		/// </summary>
		public void SetTriangles(List<int> t, int submesh) { m_triangles = t.ToArray(); }
		public void SetTriangles(int[] t, int submesh) { m_triangles = (int[])t.Clone(); }
		public void SetColors(List<Color> c) { m_colors = c.ToArray(); }
		/// <summary>
		/// Any channel other than 0 writes uv2, so channels 2 and up also land there, unlike Unity,
		/// which keeps a separate array for each UV channel.
		/// </summary>
		public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) m_uv = uvs.ToArray(); else m_uv2 = uvs.ToArray(); }
		/// <summary>Keeps the vertex order as it is; only the GPU layout would change.</summary>
		public void Optimize() { }

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0) { bounds = default(Bounds); return; }
			Bounds b = new Bounds(m_vertices[0], Vector3.zero);
			foreach (Vector3 v in m_vertices) b.Encapsulate(v);
			bounds = b;
		}

		/// <summary>Each vertex normal is the normalized sum of the face normals of its triangles.</summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_vertices.Length];
			for (int i = 0; i + 2 < m_triangles.Length; i += 3)
			{
				int a = m_triangles[i], b = m_triangles[i + 1], c = m_triangles[i + 2];
				Vector3 face = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
				n[a] += face; n[b] += face; n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_normals = n;
		}

		internal static Mesh Primitive(PrimitiveType type)
		{
			Mesh m = new Mesh { name = type.ToString() };
			if (type == PrimitiveType.Plane || type == PrimitiveType.Quad)
			{
				float s = type == PrimitiveType.Plane ? 5f : 0.5f;
				bool plane = type == PrimitiveType.Plane;
				m.vertices = plane
					? new[] { new Vector3(-s, 0, -s), new Vector3(s, 0, -s), new Vector3(-s, 0, s), new Vector3(s, 0, s) }
					: new[] { new Vector3(-s, -s, 0), new Vector3(s, -s, 0), new Vector3(-s, s, 0), new Vector3(s, s, 0) };
				m.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
				m.triangles = plane ? new[] { 0, 2, 1, 2, 3, 1 } : new[] { 0, 2, 1, 2, 3, 1 };
			}
			else
			{
				// Every type other than Plane and Quad, sphere and capsule included, gets this
				// cube, unlike Unity, which builds each shape. The cube's 8 corners are shared by
				// three faces each, so RecalculateNormals averages them into diagonal normals,
				// unlike Unity's 24-vertex cube, whose faces are flat. Corner i takes x from bit
				// 0, y from bit 1 and z from bit 2: for example, i = 5 gives (0.5, -0.5, 0.5).
				Vector3[] v = new Vector3[8];
				for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
				m.vertices = v;
				m.uv = new Vector2[8];
				m.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
			}
			m.RecalculateNormals();
			m.RecalculateBounds();
			return m;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}


	public class Texture2D : Texture
	{
		Color[] m_pixels;

		public Texture2D(int width, int height) { this.width = width; this.height = height; m_pixels = new Color[width * height]; }

		public int mipmapCount { get { int n = 1, s = Math.Max(width, height); while (s > 1) { s /= 2; n++; } return n; } }

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1);
			return m_pixels[y * width + x];
		}
		public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
		public void SetPixels(Color[] colors) { m_pixels = (Color[])colors.Clone(); }

		/// <summary>The pixels of a mip level: each level averages 2x2 pixels of the one above.</summary>
		public Color[] GetPixels(int miplevel)
		{
			Color[] level = m_pixels;
			int w = width, h = height;
			for (int l = 0; l < miplevel; l++)
			{
				int nw = Math.Max(1, w / 2), nh = Math.Max(1, h / 2);
				Color[] next = new Color[nw * nh];
				for (int y = 0; y < nh; y++)
					for (int x = 0; x < nw; x++)
					{
						Color sum = new Color(0, 0, 0, 0); int count = 0;
						for (int dy = 0; dy < 2; dy++)
							for (int dx = 0; dx < 2; dx++)
							{
								int sx = x * 2 + dx, sy = y * 2 + dy;
								if (sx < w && sy < h) { sum += level[sy * w + sx]; count++; }
							}
						next[y * nw + x] = sum / count;
					}
				level = next; w = nw; h = nh;
			}
			return (Color[])level.Clone();
		}

		/// <summary>Bilinear read at normalized coordinates, clamped at the edges.</summary>
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * width - 0.5f, y = v * height - 0.5f;
			int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
			float fx = x - x0, fy = y - y0;
			Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Color.Lerp(a, b, fy);
		}

		/// <summary>A PNG of the pixels (RGBA, 8 bits a channel).</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = m_pixels[y * width + x];
					raw.WriteByte(Byte(c.r)); raw.WriteByte(Byte(c.g)); raw.WriteByte(Byte(c.b)); raw.WriteByte(Byte(c.a));
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BigEndian(header, 0, (uint)width); BigEndian(header, 4, (uint)height);
			header[8] = 8; header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", ZLibCompress(raw.ToArray()));
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte Byte(float f) { return (byte)Mathf.Clamp(Mathf.RoundToInt(f * 255f), 0, 255); }
		static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static byte[] ZLibCompress(byte[] data)
		{
			MemoryStream ms = new MemoryStream();
			using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(data, 0, data.Length);
			return ms.ToArray();
		}
		static uint Crc(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return ~c;
		}
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4]; BigEndian(len, 0, (uint)data.Length);
			s.Write(len, 0, 4);
			byte[] body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			Array.Copy(data, 0, body, 4, data.Length);
			s.Write(body, 0, body.Length);
			byte[] crc = new byte[4]; BigEndian(crc, 0, Crc(body));
			s.Write(crc, 0, 4);
		}
	}

	public class Shader : Object
	{
		static Dictionary<string, Color> s_globalColors = new Dictionary<string, Color>();
		public static void SetGlobalColor(string name, Color color) { s_globalColors[name] = color; }
	}

	public class Material : Object
	{
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		public Material() { }
		public Material(Material source) { m_colors = new Dictionary<string, Color>(source.m_colors); m_textures = new Dictionary<string, Texture>(source.m_textures); }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string name) { Color c; return m_colors.TryGetValue(name, out c) ? c : Color.clear; }
		public void SetColor(string name, Color c) { m_colors[name] = c; }
		public Texture GetTexture(string name) { Texture t; return m_textures.TryGetValue(name, out t) ? t : null; }
		public void SetTexture(string name, Texture t) { m_textures[name] = t; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }
		public Material material
		{
			get { if (sharedMaterial != null && !m_ownMaterial) { sharedMaterial = new Material(sharedMaterial); m_ownMaterial = true; } return sharedMaterial; }
			set { sharedMaterial = value; m_ownMaterial = true; }
		}
		[NonSerialized] bool m_ownMaterial;
		public Bounds bounds { get; set; }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
		public Bounds localBounds { get; set; }
	}
	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		/// <summary>
		/// Returns the shared mesh itself, so edits through it reach every user of that mesh,
		/// unlike Unity, which makes a copy for this filter on first read.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}


	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		/// <summary>Screen pixels plus depth in front of the camera to a world point (perspective).</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
			float halfWidth = halfHeight * aspect;
			float nx = Screen.width > 0 ? p.x / Screen.width * 2f - 1f : 0f;
			float ny = Screen.height > 0 ? p.y / Screen.height * 2f - 1f : 0f;
			return transform.position + transform.rotation * new Vector3(nx * halfWidth, ny * halfHeight, p.z);
		}
	}

	public class ParticleSystem : Component
	{
		public float emissionRate { get; set; } = 10f;
		public float startSpeed { get; set; } = 5f;
		public Color startColor { get; set; } = Color.white;
		public bool isPlaying { get; private set; }
		/// <summary>How many particles were emitted in all (by Emit and bursts).</summary>
		public int emittedCount { get; private set; }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		[NonSerialized] Burst[] m_bursts = new Burst[0];

		public void Emit(int count) { if (count > 0) emittedCount += count; }
		public void Play()
		{
			isPlaying = true;
			// Each burst fires its minCount at once when Play is called and its time is ignored,
			// unlike Unity, which fires a burst when playback reaches that time.
			foreach (Burst b in m_bursts) Emit(b.minCount);
		}
		/// <summary>
		/// Empty here, so emittedCount keeps its total, unlike Unity, where Clear removes the live
		/// particles.
		/// </summary>
		public void Clear() { }

		public struct Burst
		{
			public float time; public short minCount, maxCount;
			public Burst(float time, short count) { this.time = time; minCount = maxCount = count; }
		}
		public struct EmissionModule
		{
			ParticleSystem m_system;
			internal EmissionModule(ParticleSystem system) { m_system = system; }
			/// <summary>
			/// The value lives only in this struct copy: each read of emission builds a new module
			/// with enabled false. In Unity, setting it turns emission on or off on the system.
			/// </summary>
			public bool enabled { get; set; }
			public void SetBursts(Burst[] bursts, int size) { m_system.m_bursts = new Burst[size]; Array.Copy(bursts, m_system.m_bursts, size); }
		}
	}

	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

	public class Animator : Behaviour
	{
		[NonSerialized] Dictionary<int, float> m_floats = new Dictionary<int, float>();
		[NonSerialized] Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
		public float speed { get; set; } = 1f;
		public AnimatorCullingMode cullingMode { get; set; }
		public string playing { get; private set; }
		public void Play(string state) { playing = state; }
		/// <summary>
		/// This hash differs from Unity's, so an id made here will not match one Unity gives for
		/// the same name. It fits only as long as every id comes from this method.
		/// </summary>
		public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name) h = h * 31 + c; return h; } }
		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { m_floats[id] = value; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { float v; return m_floats.TryGetValue(id, out v) ? v : 0f; }
		public void SetBool(int id, bool value) { m_bools[id] = value; }
	}

	/// <summary>A height map of heightmapResolution² samples (0..1) scaled by heightmapScale.</summary>
	public class TerrainData : Object
	{
		float[,] m_heights = new float[33, 33];
		/// <summary>
		/// Setting the resolution discards all heights and leaves a zeroed square map of that many
		/// samples. Unity rounds the value to a power of two plus one.
		/// </summary>
		public int heightmapResolution { get { return m_heights.GetLength(0); } set { m_heights = new float[value, value]; } }
		public int heightmapWidth { get { return m_heights.GetLength(1); } }
		public int heightmapHeight { get { return m_heights.GetLength(0); } }
		public Vector3 size { get; set; } = new Vector3(32, 10, 32);
		public Vector3 heightmapScale { get { return new Vector3(size.x / (heightmapResolution - 1), size.y, size.z / (heightmapResolution - 1)); } }
		public Texture2D[] alphamapTextures { get; set; } = new Texture2D[0];

		/// <summary>Heights [y, x] of a block of samples.</summary>
		public float[,] GetHeights(int xBase, int yBase, int width, int height)
		{
			float[,] r = new float[height, width];
			for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) r[y, x] = m_heights[yBase + y, xBase + x];
			return r;
		}
		public void SetHeights(int xBase, int yBase, float[,] heights)
		{
			for (int y = 0; y < heights.GetLength(0); y++) for (int x = 0; x < heights.GetLength(1); x++) m_heights[yBase + y, xBase + x] = heights[y, x];
		}
		public float GetHeight(int x, int y) { return m_heights[Mathf.Clamp(y, 0, heightmapHeight - 1), Mathf.Clamp(x, 0, heightmapWidth - 1)] * size.y; }
		/// <summary>World height at normalized coordinates, bilinear between samples.</summary>
		public float GetInterpolatedHeight(float x, float y)
		{
			float fx = Mathf.Clamp01(x) * (heightmapWidth - 1), fy = Mathf.Clamp01(y) * (heightmapHeight - 1);
			int x0 = Mathf.FloorToInt(fx), y0 = Mathf.FloorToInt(fy);
			float tx = fx - x0, ty = fy - y0;
			float a = Mathf.Lerp(GetHeight(x0, y0), GetHeight(x0 + 1, y0), tx);
			float b = Mathf.Lerp(GetHeight(x0, y0 + 1), GetHeight(x0 + 1, y0 + 1), tx);
			return Mathf.Lerp(a, b, ty);
		}
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData { get; set; }
		public float SampleHeight(Vector3 world)
		{
			Vector3 l = world - transform.position;
			return terrainData.GetInterpolatedHeight(l.x / terrainData.size.x, l.z / terrainData.size.z) + transform.position.y;
		}
	}

	/// <summary>Draws nothing: no renderer here.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawSphere(Vector3 c, float r) { }
		public static void DrawWireSphere(Vector3 c, float r) { }
		public static void DrawCube(Vector3 c, Vector3 s) { }
		public static void DrawWireCube(Vector3 c, Vector3 s) { }
		public static void DrawMesh(Mesh m, Vector3 p) { }
		public static void DrawWireMesh(Mesh m, Vector3 p) { }
		public static void DrawIcon(Vector3 p, string name) { }
	}

	public static class RenderSettings
	{
		public static Rendering.AmbientMode ambientMode { get; set; }
		public static Color ambientSkyColor { get; set; }
		public static Color ambientEquatorColor { get; set; }
		public static Color ambientGroundColor { get; set; }
		public static float ambientIntensity { get; set; } = 1f;
	}

	public static class QualitySettings
	{
		public static int level { get; private set; } = 2;
		public static void IncreaseLevel() { if (level < 5) level++; }
	}
}
