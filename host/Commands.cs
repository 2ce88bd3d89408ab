// Typed commands for the host: each turns into what a player's finger, keyboard or device would do
// (see README), then the player loop runs on. Part of the stand-in host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public class Commands
	{
		readonly TextWriter m_out;
		GameObject m_pressed;
		Vector2 m_pointer;

		public Commands(TextWriter output) { m_out = output; }

		/// <summary>Runs one command line; an unknown command or name is reported, not thrown.</summary>
		public void Run(string line)
		{
			string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return;
			string rest = line.Trim().Substring(words[0].Length).Trim();
			try
			{
				switch (words[0].ToLowerInvariant())
				{
					case "wait": Engine.RunSeconds(Number(words[1])); break;
					case "tap": Tap(rest); break;
					case "press": Press(rest); break;
					case "release": Release(rest); break;
					case "drag": Drag(string.Join(" ", words.Skip(1).Take(words.Length - 3)), Number(words[words.Length - 2]), Number(words[words.Length - 1])); break;
					case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); Engine.RunFrame(); break;
					case "axis": Input.SetAxis(words[1], Number(words[2])); Engine.RunFrame(); break;
					case "screen": Screen.width = (int)Number(words[1]); Screen.height = (int)Number(words[2]); Engine.RunFrame(); break;
					case "show": Show(); break;
					default: m_out.WriteLine("Unknown command '" + words[0] + "'"); break;
				}
			}
			catch (HostException e) { m_out.WriteLine(e.Message); }
			catch (IndexOutOfRangeException) { m_out.WriteLine("Missing value for '" + words[0] + "'"); }
			catch (FormatException) { m_out.WriteLine("Bad value in '" + line.Trim() + "'"); }
			catch (ArgumentException) { m_out.WriteLine("Bad value in '" + line.Trim() + "'"); }
		}

		class HostException : Exception { public HostException(string message) : base(message) { } }

		static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		#region finding what is on screen
		/// <summary>Active, and no CanvasGroup above it hides it.</summary>
		public static bool Visible(GameObject go)
		{
			if (!go.activeInHierarchy) return false;
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && (group.alpha <= 0f || !group.blocksRaycasts)) return false;
			}
			return true;
		}

		static IEnumerable<GameObject> VisibleObjects() { return Engine.SceneObjects().Where(Visible); }

		/// <summary>An object by name, by a path 'Row/Next', or by its label's text.</summary>
		GameObject Find(string name, Func<GameObject, bool> usable)
		{
			List<GameObject> visible = VisibleObjects().Where(usable).ToList();
			GameObject found = visible.FirstOrDefault(go => go.name == name);
			if (found == null && name.Contains("/"))
			{
				string first = name.Substring(0, name.IndexOf('/'));
				string path = name.Substring(first.Length + 1);
				foreach (GameObject go in VisibleObjects().Where(g => g.name == first))
				{
					Transform t = go.transform.Find(path);
					if (t != null && visible.Contains(t.gameObject)) { found = t.gameObject; break; }
				}
			}
			if (found == null)
				found = visible.FirstOrDefault(go => go.GetComponentsInChildren<Text>().Any(t => t.text == name));
			if (found == null) throw new HostException("Nothing to touch named '" + name + "'");
			return found;
		}

		static bool Handles<T>(GameObject go) { return go.GetComponents<MonoBehaviour>().Any(c => c is T); }
		/// <summary>As the event system does: an exception in a handler is logged and play goes on.</summary>
		static void Send<T>(GameObject go, Action<T> call)
		{
			foreach (T handler in go.GetComponents<MonoBehaviour>().OfType<T>().ToArray())
			{
				try { call(handler); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
		#endregion

		#region touches
		PointerEventData Pointer(Vector2 delta)
		{
			return new PointerEventData { position = m_pointer, delta = delta, pressPosition = m_pointer };
		}

		void Tap(string name)
		{
			GameObject go = Find(name, g => Handles<IPointerClickHandler>(g));
			m_pointer = new Vector2(Screen.width / 2f, Screen.height / 2f);
			Send<IPointerDownHandler>(go, h => h.OnPointerDown(Pointer(Vector2.zero)));
			Send<IPointerUpHandler>(go, h => h.OnPointerUp(Pointer(Vector2.zero)));
			Send<IPointerClickHandler>(go, h => h.OnPointerClick(Pointer(Vector2.zero)));
			Engine.RunFrame();
		}

		void Press(string name)
		{
			GameObject go = Find(name, g => Handles<IPointerDownHandler>(g));
			PressOn(go);
			Engine.RunFrame();
		}

		void PressOn(GameObject go)
		{
			m_pressed = go;
			m_pointer = new Vector2(Screen.width / 2f, Screen.height / 2f);
			Input.mousePosition = m_pointer;
			Input.SetMouseButton(0, true);
			Send<IInitializePotentialDragHandler>(go, h => h.OnInitializePotentialDrag(Pointer(Vector2.zero)));
			Send<IPointerDownHandler>(go, h => h.OnPointerDown(Pointer(Vector2.zero)));
		}

		void Release(string name)
		{
			GameObject go = Find(name, g => Handles<IPointerUpHandler>(g));
			Input.SetMouseButton(0, false);
			Send<IPointerUpHandler>(go, h => h.OnPointerUp(Pointer(Vector2.zero)));
			if (go == m_pressed) m_pressed = null;
			Engine.RunFrame();
		}

		/// <summary>Moves a held (or newly pressed) pointer on NAME by dx, dy pixels over a few frames.</summary>
		void Drag(string name, float dx, float dy)
		{
			GameObject go = Find(name, g => Handles<IDragHandler>(g) || Handles<IPointerDownHandler>(g));
			if (m_pressed != go)
			{
				PressOn(go);
				Send<IBeginDragHandler>(go, h => h.OnBeginDrag(Pointer(Vector2.zero)));
			}
			const int steps = 5;
			Vector2 step = new Vector2(dx / steps, dy / steps);
			for (int i = 0; i < steps; i++)
			{
				m_pointer += step;
				Input.mousePosition = m_pointer;
				Send<IDragHandler>(go, h => h.OnDrag(Pointer(step)));
				Engine.RunFrame();
			}
		}
		#endregion

		#region show
		static string F(float f) { return f.ToString("0.00", CultureInfo.InvariantCulture); }

		void Show()
		{
			m_out.WriteLine("Panels: " + string.Join(", ", Scene.Panels.Where(Visible).Select(p => p.name)));
			foreach (Text text in VisibleObjects().SelectMany(go => go.GetComponents<Text>()).Where(t => t.enabled && t.text.Length > 0))
			{
				if (text.GetComponentInParent<Button>() != null && text.text == text.transform.parent.name || text.GetComponentInParent<ProgressBar>() != null) continue;
				m_out.WriteLine("Text " + text.name + ": " + text.text.Replace("\n", " | "));
			}
			foreach (ProgressBar bar in VisibleObjects().SelectMany(go => go.GetComponents<ProgressBar>()))
				m_out.WriteLine("Meter " + bar.GetComponentInChildren<Text>().text + ": " + F(((RectTransform)bar.transform.Find("Bar")).anchorMax.x));
			m_out.WriteLine("Buttons: " + string.Join(", ", VisibleObjects().Where(g => g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null).Select(Describe)));
			Game game = Game.Instance;
			if (game != null && game.player != null && game.player.transform != null)
			{
				Transform bike = game.player.transform;
				m_out.WriteLine("Bike: position (" + F(bike.position.x) + ", " + F(bike.position.y) + ", " + F(bike.position.z) + ") heading " + F(bike.eulerAngles.y)
					+ " speed " + F(game.player.locomotion.CurrentSpeed()) + (game.player.locomotion.IsCrashed() ? " crashed" : ""));
			}
		}

		static string Describe(GameObject go)
		{
			Toggle toggle = go.GetComponent<Toggle>();
			string path = go.transform.parent != null && go.transform.parent.name.EndsWith("_partSelection") ? go.transform.parent.name + "/" + go.name : go.name;
			return toggle != null ? path + (toggle.isOn ? " [on]" : " [off]") : path;
		}
		#endregion
	}
}
