// Stand-in for Unity's physics, plain: ray casts against box, sphere and mesh colliders, and after
// each fixed step trigger and collision messages for overlapping world bounds. No rigid-body
// simulation. Own code written from the scripts' calls and Unity's public manual.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126 }

	[Serializable]
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground" };
		public static int NameToLayer(string name) { return Array.IndexOf(s_names, name); }
		public static int GetMask(params string[] names) { int m = 0; foreach (string n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}

	internal struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) { return origin + direction * d; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Vector2 textureCoord { get; set; }
		public int triangleIndex { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// Velocity and angular velocity are only stored. Nothing in this stub integrates them or
		/// applies gravity, whereas Unity's simulation moves a body each fixed step.
		/// </summary>
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal virtual bool Raycast(Ray ray, float maxDistance, out RaycastHit hit) { hit = default(RaycastHit); return false; }
		internal static Bounds WorldBounds(Transform t, Vector3 center, Vector3 size)
		{
			Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(t.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return WorldBounds(transform, center, size); } }

		internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			Vector3 half = size * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1; float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < -half[i] || o[i] > half[i]) return false;
					continue;
				}
				float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
				float s = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			// t is in world units: d is the image of a unit world step
			if (axis < 0 || tmin < 0f || tmin > maxDistance) return false;
			Vector3 n = Vector3.zero;
			n[axis] = sign;
			Vector3 ls = transform.lossyScale;
			n = new Vector3(n.x / (ls.x == 0 ? 1 : ls.x), n.y / (ls.y == 0 ? 1 : ls.y), n.z / (ls.z == 0 ? 1 : ls.z));
			hit = new RaycastHit { point = ray.GetPoint(tmin), distance = tmin, normal = (transform.rotation * n).normalized, collider = this };
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * WorldRadius * 2f); } }

		internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Vector3 c = transform.TransformPoint(center);
			float r = WorldRadius;
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
			float disc = b * b - q;
			if (disc < 0f) return false;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0f || t > maxDistance) return false;
			Vector3 p = ray.GetPoint(t);
			hit = new RaycastHit { point = p, distance = t, normal = (p - c).normalized, collider = this };
			return true;
		}
	}

	/// <summary>
	/// Capsules get bounds for overlap checks, but there is no Raycast override, so ray casts never
	/// hit them here, unlike Unity. These bounds always stand the capsule along local Y, with no
	/// direction axis.
	/// </summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public override Bounds bounds { get { return WorldBounds(transform, center, new Vector3(radius * 2f, height, radius * 2f)); } }
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		public override Bounds bounds
		{
			get
			{
				if (sharedMesh == null || sharedMesh.vertexCount == 0) return new Bounds(transform.position, Vector3.zero);
				Bounds mb = sharedMesh.bounds;
				return WorldBounds(transform, mb.center, mb.size);
			}
		}

		internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			if (sharedMesh == null) return false;
			Vector3[] v = sharedMesh.vertices;
			int[] tris = sharedMesh.triangles;
			Vector2[] uv = sharedMesh.uv;
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			float best = float.PositiveInfinity; int bestTri = -1; float bu = 0, bv = 0;
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				Vector3 a = v[tris[i]], e1 = v[tris[i + 1]] - a, e2 = v[tris[i + 2]] - a;
				Vector3 p = Vector3.Cross(d, e2);
				float det = Vector3.Dot(e1, p);
				if (Math.Abs(det) < 1e-12f) continue;
				float inv = 1f / det;
				Vector3 s = o - a;
				float u = Vector3.Dot(s, p) * inv;
				if (u < 0f || u > 1f) continue;
				Vector3 q = Vector3.Cross(s, e1);
				float w = Vector3.Dot(d, q) * inv;
				if (w < 0f || u + w > 1f) continue;
				float t = Vector3.Dot(e2, q) * inv;
				if (t >= 0f && t < best) { best = t; bestTri = i / 3; bu = u; bv = w; }
			}
			if (bestTri < 0 || best > maxDistance) return false;
			int i0 = tris[bestTri * 3], i1 = tris[bestTri * 3 + 1], i2 = tris[bestTri * 3 + 2];
			Vector3 wa = transform.TransformPoint(v[i0]), wb = transform.TransformPoint(v[i1]), wc = transform.TransformPoint(v[i2]);
			Vector3 normal = Vector3.Cross(wb - wa, wc - wa).normalized;
			if (Vector3.Dot(normal, ray.direction) > 0f) normal = -normal;
			Vector2 tc = uv.Length == v.Length ? uv[i0] * (1f - bu - bv) + uv[i1] * bu + uv[i2] * bv : Vector2.zero;
			hit = new RaycastHit { point = ray.GetPoint(best), distance = best, normal = normal, collider = this, textureCoord = tc, triangleIndex = bestTri };
			return true;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		static HashSet<long> s_ignored = new HashSet<long>();
		static Dictionary<long, bool> s_touching = new Dictionary<long, bool>();

		internal static void Reset() { s_ignored.Clear(); s_touching.Clear(); gravity = new Vector3(0, -9.81f, 0); }

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore)
		{
			if (ignore) s_ignored.Add(Key(a, b)); else s_ignored.Remove(Key(a, b));
		}

		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_components)
						if (c is Collider && ((Collider)c).enabled && !c.m_destroyed) list.Add((Collider)c);
			return list;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query)
		{
			hitInfo = default(RaycastHit);
			Ray ray = new Ray(origin, direction);
			bool found = false;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.isTrigger && query == QueryTriggerInteraction.Ignore) continue;
				RaycastHit h;
				if (!c.bounds.Intersects(RayBounds(ray, maxDistance))) continue;
				if (c.Raycast(ray, maxDistance, out h) && (!found || h.distance < hitInfo.distance)) { hitInfo = h; found = true; }
			}
			return found;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(origin, direction, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
		}

		static Bounds RayBounds(Ray ray, float maxDistance)
		{
			float len = float.IsInfinity(maxDistance) ? 1e6f : maxDistance;
			Bounds b = new Bounds(ray.origin, Vector3.zero);
			b.Encapsulate(ray.GetPoint(len));
			b.extents += Vector3.one * 1e-3f;
			return b;
		}

		/// <summary>After a fixed step: trigger and collision messages for overlapping pairs.</summary>
		internal static void Step()
		{
			List<Collider> all = Colliders();
			Dictionary<long, bool> now = new Dictionary<long, bool>();
			List<KeyValuePair<Collider, Collider>> pairs = new List<KeyValuePair<Collider, Collider>>();
			Bounds[] bounds = new Bounds[all.Count];
			Rigidbody[] bodies = new Rigidbody[all.Count];
			for (int i = 0; i < all.Count; i++) { bounds[i] = all[i].bounds; bodies[i] = all[i].attachedRigidbody; }
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					if (bodies[i] == null && bodies[j] == null) continue;
					if (bodies[i] != null && bodies[i] == bodies[j]) continue;
					// Overlap is tested on axis-aligned world bounds, not on the shapes
					// themselves. Rotated boxes, spheres and meshes can touch here where Unity
					// would find no contact.
					if (!bounds[i].Intersects(bounds[j])) continue;
					long key = Key(all[i], all[j]);
					if (s_ignored.Contains(key)) continue;
					now[key] = true;
					pairs.Add(new KeyValuePair<Collider, Collider>(all[i], all[j]));
				}
			// Only OnTriggerEnter, OnCollisionEnter and OnCollisionStay are sent. Unlike Unity, no
			// OnTriggerStay, OnTriggerExit or OnCollisionExit comes when a pair keeps or stops
			// touching.
			foreach (KeyValuePair<Collider, Collider> p in pairs)
			{
				Collider a = p.Key, b = p.Value;
				bool began = !s_touching.ContainsKey(Key(a, b));
				if (a.isTrigger || b.isTrigger)
				{
					if (!began) continue;
					Send(a, "OnTriggerEnter", b);
					Send(b, "OnTriggerEnter", a);
				}
				else
				{
					string message = began ? "OnCollisionEnter" : "OnCollisionStay";
					Send(a, message, MakeCollision(a, b));
					Send(b, message, MakeCollision(b, a));
				}
			}
			s_touching = now;
		}

		static void Send(Collider target, string message, object arg)
		{
			if (target.m_destroyed || !target.gameObject.activeInHierarchy) return;
			List<GameObject> receivers = new List<GameObject> { target.gameObject };
			Rigidbody body = target.attachedRigidbody;
			if (body != null && body.gameObject != target.gameObject) receivers.Add(body.gameObject);
			foreach (GameObject go in receivers)
				foreach (Component c in go.m_components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).isActiveAndEnabled && ((MonoBehaviour)c).m_awoken) Engine.Call(c, message, arg);
		}

		/// <summary>The collision as 'self' sees it: the other collider, a contact on the overlap with
		/// a normal pointing out of the other collider's surface.</summary>
		static Collision MakeCollision(Collider self, Collider other)
		{
			// Unity reports contact points from the actual shapes. This stub always gives one
			// contact at the centre of the bounds overlap, with its normal along the axis of least
			// overlap.
			Bounds a = self.bounds, b = other.bounds;
			Vector3 min = Vector3.Max(a.min, b.min), max = Vector3.Min(a.max, b.max);
			Vector3 point = (min + max) * 0.5f;
			Vector3 overlap = max - min, dir = a.center - b.center;
			int axis = 0;
			for (int i = 1; i < 3; i++) if (overlap[i] < overlap[axis]) axis = i;
			Vector3 normal = Vector3.zero;
			normal[axis] = dir[axis] >= 0f ? 1f : -1f;
			Rigidbody ra = self.attachedRigidbody, rb = other.attachedRigidbody;
			Vector3 relative = (ra != null ? ra.velocity : Vector3.zero) - (rb != null ? rb.velocity : Vector3.zero);
			ContactPoint cp = new ContactPoint { point = point, normal = normal };
			return new Collision { collider = other, contacts = new[] { cp }, relativeVelocity = relative };
		}
	}
}
