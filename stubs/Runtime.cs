// Stand-in for Unity's runtime services: Time, Input, Screen, Application, Debug, PlayerPrefs and
// Resources. Own code written from the scripts' calls and Unity's public manual; the host and the
// tests set the time, the input and the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static float s_time, s_deltaTime = Engine.FrameTime;
		internal static bool inFixedStep;
		public static float time { get { return s_time; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : s_deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>Game time too: the host runs the frames as fast as the machine goes.</summary>
		public static float realtimeSinceStartup { get { return s_time; } }
		public static float timeScale { get; set; } = 1f;
		internal static void Reset() { s_time = 0f; s_deltaTime = Engine.FrameTime; fixedDeltaTime = 0.02f; timeScale = 1f; inFixedStep = false; }
		/// <summary>
		/// dt goes in as given, so timeScale changes neither time nor deltaTime here, unlike Unity,
		/// which scales both by it.
		/// </summary>
		internal static void Advance(float dt) { s_deltaTime = dt; s_time += dt; }
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	/// <summary>Input for the next frame, set by the host or a test.</summary>
	public static class Input
	{
		static Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		static HashSet<string> s_buttonsDown = new HashSet<string>();
		static bool[] s_mouseHeld = new bool[3], s_mouseDown = new bool[3], s_mouseUp = new bool[3];

		public static Vector3 mousePosition { get; set; }
		public static float GetAxis(string name) { float v; return s_axes.TryGetValue(name, out v) ? v : 0f; }
		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
		public static bool GetButtonDown(string name) { return s_buttonsDown.Contains(name); }
		public static bool GetMouseButtonDown(int b) { return s_mouseDown[b]; }
		public static bool GetMouseButtonUp(int b) { return s_mouseUp[b]; }

		// host and tests
		public static void SetAxis(string name, float value) { s_axes[name] = value; }
		public static void PressKey(KeyCode key) { s_keysDown.Add(key); }
		public static void PressButton(string name) { s_buttonsDown.Add(name); }
		public static void SetMouseButton(int b, bool down)
		{
			// A press or release is latched until EndFrame clears it, so a press and a release set
			// in the same frame are both reported.
			if (down && !s_mouseHeld[b]) s_mouseDown[b] = true;
			if (!down && s_mouseHeld[b]) s_mouseUp[b] = true;
			s_mouseHeld[b] = down;
		}
		internal static void EndFrame()
		{
			s_keysDown.Clear(); s_buttonsDown.Clear();
			for (int i = 0; i < 3; i++) s_mouseDown[i] = s_mouseUp[i] = false;
		}
		internal static void Reset() { s_axes.Clear(); EndFrame(); s_mouseHeld = new bool[3]; mousePosition = Vector3.zero; }
	}

	public static class Screen
	{
		public static int width { get; set; }
		public static int height { get; set; }
		/// <summary>Each start is on a portrait phone screen.</summary>
		internal static void Reset() { width = 1080; height = 1920; }
	}

	public static class Application
	{
		public static string dataPath { get; set; } = ".";
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; }
		/// <summary>Ends the loop after the current frame.</summary>
		public static void Quit() { Engine.s_quitRequested = true; }
		public static event LogCallback logMessageReceived;
		internal static void ResetLog() { logMessageReceived = null; }
		internal static void RaiseLog(string condition, LogType type)
		{
			LogCallback handlers = logMessageReceived;
			if (handlers != null) handlers(condition, Environment.StackTrace, type);
		}
		/// <summary>No renderer here: writes a blank PNG of the screen size times the factor.</summary>
		public static void CaptureScreenshot(string path) { CaptureScreenshot(path, 1); }
		public static void CaptureScreenshot(string path, int superSize)
		{
			int f = Math.Max(1, superSize);
			Texture2D tex = new Texture2D(Screen.width * f, Screen.height * f);
			string full = Path.IsPathRooted(path) ? path : Path.Combine(dataPath, path);
			File.WriteAllBytes(full, tex.EncodeToPNG());
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }
	public delegate void LogCallback(string condition, string stackTrace, LogType type);

	/// <summary>Prints each message and hands it to Application.logMessageReceived.</summary>
	public static class Debug
	{
		static void Write(string level, object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(level + text);
			Application.RaiseLog(text, type);
		}
		public static void Log(object message) { Write("", message, LogType.Log); }
		/// <summary>
		/// The context object is ignored here. Unity uses it to select that object in the editor
		/// when the message is clicked.
		/// </summary>
		public static void Log(object message, Object context) { Write("", message, LogType.Log); }
		public static void LogWarning(object message) { Write("Warning: ", message, LogType.Warning); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message, LogType.Warning); }
		public static void LogError(object message) { Write("Error: ", message, LogType.Error); }
		public static void LogError(object message, Object context) { Write("Error: ", message, LogType.Error); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { Write("Error: ", string.Format(format, args), LogType.Error); }
		public static void LogException(Exception e) { Write("Exception: ", e, LogType.Exception); }
		public static void LogException(Exception e, Object context) { Write("Exception: ", e, LogType.Exception); }
		/// <summary>
		/// Draws nothing, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	/// <summary>Kept in a file in the data folder: read at first use, written on change.</summary>
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.txt";
		static Dictionary<string, string> s_values;

		static string FilePath { get { return Path.Combine(Application.dataPath, FileName); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_values == null)
				{
					s_values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) s_values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
				}
				return s_values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else b.Append(s[i]);
			}
			return b.ToString();
		}

		internal static void Reset() { s_values = null; }

		public static void Save()
		{
			if (s_values == null) return;
			Directory.CreateDirectory(Application.dataPath);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in s_values) lines.Add(Escape(p.Key) + "\t" + Escape(p.Value));
			File.WriteAllLines(FilePath, lines);
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			string v; float f;
			return Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : defaultValue;
		}
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	/// <summary>Text assets from Resources/ beside the program; prefabs the host registered.</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			if (type == typeof(TextAsset))
			{
				string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
				foreach (string ext in new[] { ".txt", ".json", ".csv", ".xml", ".bytes" })
				{
					string file = Path.Combine(dir, path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
				}
				return null;
			}
			GameObject prefab = Engine.Prefab(path);
			if (prefab == null) return null;
			// A request for any other type gets the prefab's component of that type, or the result
			// of GetComponent when there is none.
			if (type == typeof(GameObject) || type == typeof(Object)) return prefab;
			return prefab.GetComponent(type);
		}
	}
}
