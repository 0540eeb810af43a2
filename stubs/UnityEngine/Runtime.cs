// Stand-in for the Unity engine (UnityEngine): the player loop that the host drives (EngineLoop), and Time, Input,
// Screen, Application, PlayerPrefs and Debug, written from the game's calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	// What the Unity player does each frame. The host calls LoadScene, Frame and the input setters.
	public static class EngineLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static bool loadingScene;
		static float fixedAccumulator;
		internal static string pendingLevel;
		internal static AsyncOperation pendingOperation;

		// Builds a level when the game asks Application.LoadLevelAsync; set by the host.
		public static Action<string> LevelBuilder;

		// Everything goes; time starts again. PlayerPrefs are read from the given file.
		public static void Reset(string prefsFile)
		{
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			pendingLevel = null;
			pendingOperation = null;
			fixedAccumulator = 0;
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			Application.loadedLevelName = "";
			PlayerPrefs.Open(prefsFile);
		}

		// Runs build as a scene load: Awake and OnEnable come once the whole scene exists, as in Unity.
		public static void LoadScene(Action build)
		{
			int first = behaviours.Count;
			loadingScene = true;
			try
			{
				build();
			}
			finally
			{
				loadingScene = false;
			}
			foreach (MonoBehaviour mb in behaviours.GetRange(first, behaviours.Count - first))
			{
				if (!mb.destroyed && mb.gameObject.activeInHierarchy) Awaken(mb);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is Collider) Physics.colliders.Add((Collider)c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			behaviours.Add(mb);
			if (!loadingScene && mb.gameObject.activeInHierarchy) Awaken(mb);
		}

		static void Awaken(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Messages.Call(mb, "Awake");
			}
			if (mb.enabledFlag && !mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnEnable");
		}

		// root's hierarchy changed its activity; before holds what was active until now
		internal static void ActivationChanged(GameObject root, List<GameObject> before)
		{
			if (loadingScene) return;
			List<GameObject> after = root.Hierarchy(true);
			foreach (GameObject g in before)
			{
				if (after.Contains(g)) continue;
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || !mb.awoken) continue;
					if (mb.enabledFlag) Messages.Call(mb, "OnDisable");
					mb.StopAllCoroutines();
				}
			}
			foreach (GameObject g in after)
			{
				if (before.Contains(g)) continue;
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed && g.activeInHierarchy) Awaken(mb);
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float when)
		{
			toDestroy.Add(new KeyValuePair<Object, float>(obj, when));
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.enabledFlag && mb.gameObject.activeInHierarchy;
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (Runs(mb) && mb.started) Messages.Call(mb, message);
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)) c.done = true;
				if (c.Ready(endOfFrame)) c.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}

		// One frame of dt seconds: Start, FixedUpdate and physics, Update, coroutines, animation, LateUpdate, OnGUI,
		// end-of-frame coroutines, sounds, then what was destroyed goes.
		public static void Frame(float dt)
		{
			Time.BeginFrame(dt);
			if (pendingLevel != null)
			{
				// a level takes half a second to load
				pendingOperation.loaded += dt / 0.5f;
				if (pendingOperation.loaded >= 1)
				{
					string level = pendingLevel;
					pendingLevel = null;
					Application.loadedLevelName = level;
					foreach (GameObject g in objects.ToArray())
					{
						if (g.transform.parent == null && !g.persistent) g.DestroyNow();
					}
					if (LevelBuilder != null) LoadScene(() => LevelBuilder(level));
					pendingOperation.done = true;
				}
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (Runs(mb) && !mb.started)
				{
					mb.started = true;
					Messages.Call(mb, "Start");
				}
			}
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				Each("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Each("Update");
			ResumeCoroutines(false);
			Animation.StepAll(Time.deltaTime);
			Each("LateUpdate");
			// OnGUI is called once a frame with no GUI events, whereas Unity calls it several
			// times a frame, once for layout and once for each input or repaint event.
			Each("OnGUI");
			ResumeCoroutines(true);
			AudioSource.StepAll(Time.deltaTime);
			foreach (KeyValuePair<Object, float> d in toDestroy.ToArray())
			{
				if (d.Value > Time.time) continue;
				toDestroy.Remove(d);
				if (d.Key) d.Key.DestroyNow();
			}
			behaviours.RemoveAll(mb => mb.destroyed);
			Input.EndFrame();
		}

		// The host's input: keys, mouse position and the left button.
		public static void SetKey(KeyCode key, bool down) { Input.Set(key, down); }
		public static void SetMousePosition(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }
		public static void SetMouseButton(bool down) { Input.SetMouse(down); }

		// The active objects of the scene that hold a T, for the host's screen line.
		public static List<T> FindAll<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject g in objects)
			{
				if (g.activeInHierarchy) list.AddRange(g.GetComponents<T>());
			}
			return list;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float fixedTime { get; internal set; }
		public static float timeScale = 1;
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Reset()
		{
			deltaTime = time = fixedTime = realtimeSinceStartup = 0;
			frameCount = 0;
			timeScale = 1;
		}

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		UpArrow, DownArrow, RightArrow, LeftArrow
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
		static bool mouseHeld, mousePressed, mouseReleased;

		public static Vector3 mousePosition { get; internal set; }

		internal static void Reset()
		{
			held.Clear();
			pressed.Clear();
			released.Clear();
			mouseHeld = mousePressed = mouseReleased = false;
			mousePosition = Vector3.zero;
		}

		internal static void Set(KeyCode key, bool down)
		{
			if (down && held.Add(key)) pressed.Add(key);
			if (!down && held.Remove(key)) released.Add(key);
		}

		internal static void SetMouse(bool down)
		{
			if (down && !mouseHeld) mousePressed = true;
			if (!down && mouseHeld) mouseReleased = true;
			mouseHeld = down;
		}

		internal static void EndFrame()
		{
			pressed.Clear();
			released.Clear();
			mousePressed = mouseReleased = false;
		}

		// "a", "1", "space": the names Unity gives keys
		static KeyCode Named(string name)
		{
			if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
			KeyCode k;
			// A name that is not a KeyCode member gives KeyCode.None, so GetKeyDown(string) is
			// false for it, whereas Unity throws an ArgumentException for an unknown key name;
			// Unity's names with spaces, such as "left shift", do not parse here.
			return Enum.TryParse(name, true, out k) ? k : KeyCode.None;
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
		public static bool GetKeyDown(string name) { return pressed.Contains(Named(name)); }

		/// <summary>
		/// Only the left button (0) is tracked, so buttons 1 and 2 always read false here, whereas
		/// Unity reports the right and middle buttons too.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mousePressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseReleased; }

		public static float GetAxisRaw(string axis)
		{
			// The axes are hard-wired to the arrow keys and WASD with no joystick and no
			// smoothing, and any other axis name gives 0, whereas Unity reads axes set in its
			// Input Manager and throws an ArgumentException for a name that is not set up.
			if (axis == "Horizontal") return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0);
			if (axis == "Vertical") return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1 : 0);
			return 0;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 800 by 600 unless the host assigns them, whereas Unity reports the real size of
		/// the player window.
		/// </summary>
		public static int width = 800;
		public static int height = 600;
		public static bool showCursor = true;
	}

	public enum SystemLanguage { English, Italian, French, German, Spanish, Japanese, Czech, Unknown }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }

		// the player's language, from the system's (LANG)
		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
				case "en": return SystemLanguage.English;
				case "it": return SystemLanguage.Italian;
				case "fr": return SystemLanguage.French;
				case "de": return SystemLanguage.German;
				case "es": return SystemLanguage.Spanish;
				case "ja": return SystemLanguage.Japanese;
				case "cs": return SystemLanguage.Czech;
				default: return SystemLanguage.Unknown;
				}
			}
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			EngineLoop.pendingLevel = name;
			EngineLoop.pendingOperation = new AsyncOperation();
			return EngineLoop.pendingOperation;
		}

		public static bool CanStreamedLevelBeLoaded(string name) { return true; }
		public static float GetStreamProgressForLevel(string name) { return 1; }

		// a page's script in the browser: nothing here runs it
		public static void ExternalEval(string script) { Debug.Log("ExternalEval: " + script); }
	}

	// Kept in one file (key, type, value a line), written at each change so that progress survives a restart.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;

		internal static void Open(string path)
		{
			file = path;
			values.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
			}
		}

		public static void Save()
		{
			if (file == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(file, lines);
		}

		public static int GetInt(string key, int defaultValue)
		{
			string v;
			int i;
			return values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static void SetInt(string key, int value)
		{
			values[key] = value.ToString();
			Save();
		}

		public static void DeleteAll()
		{
			values.Clear();
			Save();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
	}
}
