// Stand-in for the Unity player loop: the scene's objects, the script messages (Awake, OnEnable,
// Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit), coroutines,
// Invoke and Destroy. Own code written from the scripts' calls and Unity's public manual.
// Engine.* members are for the host and the tests: start afresh, run frames, register prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>While set, new objects are prefab assets: they run no scripts and no lookup sees them.</summary>
		public static bool buildingAssets;
		/// <summary>While set, new scene objects wait for FinishLoading to wake, as when Unity loads a scene.</summary>
		public static bool loadingScene;
		/// <summary>
		/// Each frame advances game time by exactly this step, unlike Unity, which measures the
		/// time between frames.
		/// </summary>
		public const float FrameTime = 1f / 60f;

		static List<GameObject> s_roots = new List<GameObject>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<Object> s_toDestroy = new List<Object>();
		static List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>> s_invokes = new List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>>();
		static Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static float s_fixedTime;
		internal static bool s_quitRequested;
		public static int frameCount { get; private set; }
		public static bool quit { get; private set; }

		/// <summary>Starts afresh: empty scene, time at zero, input cleared, data kept in dataFolder.</summary>
		public static void Reset(string dataFolder)
		{
			s_roots.Clear(); s_coroutines.Clear(); s_toDestroy.Clear(); s_invokes.Clear(); s_prefabs.Clear();
			s_fixedTime = 0f; frameCount = 0; quit = false; s_quitRequested = false; buildingAssets = false; loadingScene = false;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Physics.Reset();
			Application.dataPath = dataFolder;
			Application.ResetLog();
			PlayerPrefs.Reset();
		}

		public static void RegisterPrefab(string path, GameObject prefab) { s_prefabs[path] = prefab; }
		internal static GameObject Prefab(string path) { GameObject go; return s_prefabs.TryGetValue(path, out go) ? go : null; }

		internal static void Register(GameObject go) { if (!go.m_isAsset && !s_roots.Contains(go)) s_roots.Add(go); }
		internal static void Unregister(GameObject go) { s_roots.Remove(go); }

		/// <summary>Every scene object (not assets, not destroyed), parents before children.</summary>
		public static List<GameObject> SceneObjects()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject root in s_roots.ToArray()) AddTree(root.transform, all);
			return all;
		}
		static void AddTree(Transform t, List<GameObject> all)
		{
			if (t.gameObject.m_destroyed || t.gameObject.m_isAsset) return;
			all.Add(t.gameObject);
			foreach (Transform c in t.m_children.ToArray()) AddTree(c, all);
		}

		#region messages
		internal static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> cache;
			if (!s_methods.TryGetValue(type, out cache)) s_methods[type] = cache = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (!cache.TryGetValue(name, out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsAbstract) { m = mi; break; }
				cache[name] = m;
			}
			return m;
		}

		/// <summary>Calls a message on a script; an exception is logged and the loop goes on.</summary>
		internal static object Call(Component c, string name, object arg = null)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return null;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object result = m.Invoke(c, ps.Length == 0 ? null : new[] { arg });
				// A message that returns IEnumerator is started as a coroutine whatever its name,
				// Awake included; Unity does not run Awake as a coroutine.
				if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result, null);
				return result;
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return null;
		}

		static bool Live(MonoBehaviour b) { return !b.m_destroyed && !b.gameObject.m_isAsset && !b.gameObject.m_destroyed; }

		static void Awaken(MonoBehaviour b)
		{
			if (!b.m_awoken)
			{
				b.m_awoken = true;
				Call(b, "Awake");
			}
			if (b.m_enabled && !b.m_onEnableSent && Live(b) && b.gameObject.activeInHierarchy)
			{
				b.m_onEnableSent = true;
				Call(b, "OnEnable");
			}
		}

		/// <summary>Ends scene loading: Awake and OnEnable for every script of the active scene, the
		/// given types first (the script execution order), then the others in hierarchy order.</summary>
		public static void FinishLoading(params Type[] first)
		{
			loadingScene = false;
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject root in s_roots.ToArray()) CollectBehaviours(root.transform, all, true);
			Func<MonoBehaviour, int> order = b => { int i = Array.FindIndex(first, t => t.IsInstanceOfType(b)); return i < 0 ? first.Length : i; };
			List<MonoBehaviour> sorted = new List<MonoBehaviour>();
			for (int i = 0; i <= first.Length; i++) sorted.AddRange(all.FindAll(b => order(b) == i));
			foreach (MonoBehaviour b in sorted) if (Live(b) && b.gameObject.activeInHierarchy) Awaken(b);
		}

		internal static void OnComponentAdded(Component c)
		{
			if (loadingScene) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && Live(b) && c.gameObject.activeInHierarchy) Awaken(b);
		}

		internal static void OnInstantiated(GameObject root)
		{
			if (root.activeInHierarchy) WakeTree(root);
		}

		/// <summary>Awake for every script of the active tree first, then OnEnable, as Unity wakes a
		/// copied or newly activated hierarchy.</summary>
		static void WakeTree(GameObject go)
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			CollectBehaviours(go.transform, all, true);
			foreach (MonoBehaviour b in all) if (!b.m_awoken && Live(b)) { b.m_awoken = true; Call(b, "Awake"); }
			foreach (MonoBehaviour b in all) if (Live(b) && b.gameObject.activeInHierarchy) Awaken(b);
		}

		static void CollectBehaviours(Transform t, List<MonoBehaviour> list, bool activeOnly)
		{
			if (activeOnly && !t.gameObject.m_activeSelf) return;
			foreach (Component c in t.gameObject.m_components.ToArray()) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			foreach (Transform child in t.m_children.ToArray()) CollectBehaviours(child, list, activeOnly);
		}

		internal static void OnActiveChanged(GameObject go, bool active)
		{
			if (go.m_isAsset || loadingScene) return;
			if (active)
			{
				WakeTree(go);
				return;
			}
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			CollectBehaviours(go.transform, all, true);
			foreach (MonoBehaviour b in all) SendDisable(b);
			StopOwnedCoroutines(go);
		}

		internal static void OnEnabledChanged(Behaviour c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || loadingScene || !Live(b) || !b.gameObject.activeInHierarchy) return;
			if (b.m_enabled) Awaken(b);
			else SendDisable(b);
		}

		static void SendDisable(MonoBehaviour b)
		{
			if (!b.m_onEnableSent) return;
			b.m_onEnableSent = false;
			Call(b, "OnDisable");
		}

		static List<MonoBehaviour> Running()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject root in s_roots.ToArray())
				if (!root.m_isAsset && !root.m_destroyed) CollectBehaviours(root.transform, list, true);
			list.RemoveAll(b => !b.m_enabled || !b.m_awoken || !Live(b));
			return list;
		}

		/// <summary>Sends a message to every running script, as Unity does with its own messages.</summary>
		public static void Broadcast(string message, object arg = null)
		{
			foreach (MonoBehaviour b in Running()) if (Live(b) && b.m_enabled) Call(b, message, arg);
		}
		#endregion

		#region loop
		/// <summary>Runs one frame of 1/60 s of game time.</summary>
		public static void RunFrame()
		{
			if (quit) return;
			frameCount++;
			Time.Advance(FrameTime);
			RunStarts();
			while (s_fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				s_fixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				foreach (MonoBehaviour b in Running()) if (b.m_started && Live(b) && b.m_enabled) Call(b, "FixedUpdate");
				Physics.Step();
				Time.inFixedStep = false;
			}
			RunStarts();
			foreach (MonoBehaviour b in Running()) if (b.m_started && Live(b) && b.m_enabled) Call(b, "Update");
			RunInvokes();
			RunCoroutines();
			foreach (MonoBehaviour b in Running()) if (b.m_started && Live(b) && b.m_enabled) Call(b, "LateUpdate");
			FlushDestroy();
			Input.EndFrame();
			if (s_quitRequested) Quit();
		}

		public static void RunFrames(int count) { for (int i = 0; i < count && !quit; i++) RunFrame(); }
		public static void RunSeconds(float seconds) { RunFrames(Mathf.RoundToInt(seconds / FrameTime)); }

		static void RunStarts()
		{
			foreach (MonoBehaviour b in Running())
			{
				if (b.m_started || !Live(b) || !b.m_enabled) continue;
				b.m_started = true;
				Call(b, "Start");
			}
		}

		/// <summary>Ends the loop: OnApplicationQuit to every script, then the scene unloads.</summary>
		public static void Quit()
		{
			if (quit) return;
			// Scripts get OnApplicationQuit and then OnDisable, but no OnDestroy, and no object is
			// destroyed. Unity sends OnDestroy to the scene's scripts after OnDisable when the
			// application quits.
			Broadcast("OnApplicationQuit");
			foreach (MonoBehaviour b in Running()) SendDisable(b);
			quit = true;
			PlayerPrefs.Save();
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			Coroutine co = new Coroutine { m_owner = owner, m_method = method, m_root = routine, m_startFrame = frameCount };
			co.m_stack.Push(routine);
			Step(co);
			if (!co.m_done) s_coroutines.Add(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (co.m_stack.Count > 0)
			{
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.m_done = true; return; }
				if (!more) { co.m_stack.Pop(); continue; }
				object y = top.Current;
				// Only WaitForSeconds, a Coroutine and a nested IEnumerator get their own handling
				// here. Any other yielded value waits one frame, as null does; this includes
				// WaitForFixedUpdate and WaitForEndOfFrame, which Unity resumes at the fixed step
				// or at the end of the frame.
				if (y is WaitForSeconds) co.m_waitUntil = Time.time + ((WaitForSeconds)y).m_seconds;
				else if (y is Coroutine) co.m_waitFor = (Coroutine)y;
				else if (y is IEnumerator) { co.m_stack.Push((IEnumerator)y); continue; }
				return;
			}
			co.m_done = true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				// a yield resumes on a later frame, never the frame the coroutine started in
				if (co.m_done || co.m_startFrame == frameCount) continue;
				if (!Live(co.m_owner) || !co.m_owner.gameObject.activeInHierarchy) { co.m_done = true; continue; }
				if (Time.time + 1e-5f < co.m_waitUntil) continue;
				if (co.m_waitFor != null && !co.m_waitFor.m_done) continue;
				co.m_waitFor = null;
				Step(co);
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string method, IEnumerator routine)
		{
			foreach (Coroutine co in s_coroutines)
				if (co.m_owner == owner && (method == null || co.m_method == method) && (routine == null || co.m_root == routine))
					co.m_done = true;
		}

		static void StopOwnedCoroutines(GameObject go)
		{
			foreach (Coroutine co in s_coroutines)
				if (co.m_owner.transform.IsChildOf(go.transform)) co.m_done = true;
		}

		internal static void Invoke(MonoBehaviour owner, string method, float delay)
		{
			s_invokes.Add(new KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>(Time.time + delay, new KeyValuePair<MonoBehaviour, string>(owner, method)));
		}

		static void RunInvokes()
		{
			foreach (var inv in s_invokes.ToArray())
			{
				if (Time.time + 1e-5f < inv.Key) continue;
				s_invokes.Remove(inv);
				if (Live(inv.Value.Key)) Call(inv.Value.Key, inv.Value.Value);
			}
		}
		#endregion

		#region destroy
		internal static void QueueDestroy(Object o) { if (!ReferenceEquals(o, null) && !s_toDestroy.Contains(o)) s_toDestroy.Add(o); }

		static void FlushDestroy()
		{
			while (s_toDestroy.Count > 0)
			{
				Object o = s_toDestroy[0];
				s_toDestroy.RemoveAt(0);
				DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.m_destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				List<MonoBehaviour> all = new List<MonoBehaviour>();
				CollectBehaviours(go.transform, all, false);
				foreach (MonoBehaviour b in all) SendDisable(b);
				foreach (MonoBehaviour b in all) if (b.m_awoken && Live(b)) Call(b, "OnDestroy");
				StopOwnedCoroutines(go);
				if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
				Unregister(go);
				MarkDestroyed(go.transform);
				return;
			}
			Component c = o as Component;
			if (c != null)
			{
				if (c is MonoBehaviour) { SendDisable((MonoBehaviour)c); if (((MonoBehaviour)c).m_awoken) Call(c, "OnDestroy"); }
				c.m_destroyed = true;
				c.gameObject.m_components.Remove(c);
				return;
			}
			o.m_destroyed = true;
		}

		static void MarkDestroyed(Transform t)
		{
			t.gameObject.m_destroyed = true;
			foreach (Component c in t.gameObject.m_components) c.m_destroyed = true;
			foreach (Transform child in t.m_children) MarkDestroyed(child);
		}
		#endregion
	}
}
