// The player: the game's scenes, its frames and the input lines of the README.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using pumpkin.display;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Holds no game state of its own apart from the writer: the game lives in the static
	/// EngineLoop and the scene objects, which the constructor resets through EngineLoop.Reset.
	/// </summary>
	public class GamePlayer
	{
		/// <summary>
		/// Each EngineLoop.Frame gets this fixed step, not the wall-clock time, so 30 frames make
		/// one second of game time.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		readonly TextWriter output;

		public GamePlayer(string prefsFile, TextWriter output)
		{
			this.output = output;
			// The level builder is set before the boot scene loads, and one frame runs before any
			// input line is read.
			EngineLoop.Reset(prefsFile);
			EngineLoop.LevelBuilder = Scenes.BuildLevel;
			EngineLoop.LoadScene(Scenes.BuildBoot);
			Frame();
		}

		public void Frame()
		{
			EngineLoop.Frame(FrameTime);
		}

		public void Wait(float seconds)
		{
			// Rounds to the nearest whole frame, ties to even: wait 1 gives 30 frames, wait 0.05
			// is 1.5 frames and gives 2, wait 0.01 gives none, and a negative time gives none.
			for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--) Frame();
		}

		// One input line, then one frame. False when the line ends the run.
		public bool Execute(string line)
		{
			// Extra spaces and tabs between words are ignored; a blank line returns true without
			// running a frame.
			string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return true;
			KeyCode key;
			float x, y;
			switch (words[0])
			{
			case "quit":
				return false;
			case "wait":
				// A malformed argument falls through the break to the unknown-line message;
				// numbers use the invariant culture, so "0.5" parses whatever the system locale.
				// wait runs its own frames and no extra one.
				if (words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
				{
					Wait(x);
					return true;
				}
				break;
			case "click":
				if (words.Length == 2)
				{
					// A missed click is reported but still costs a frame.
					if (!Stage.Click(words[1])) output.WriteLine("click: no visible clip named " + words[1]);
					Frame();
					return true;
				}
				break;
			case "key":
				// Key names match KeyCode members case-insensitively; the key is held for one
				// frame and released for the next, so this line takes two frames.
				if (words.Length == 2 && Enum.TryParse(words[1], true, out key))
				{
					EngineLoop.SetKey(key, true);
					Frame();
					EngineLoop.SetKey(key, false);
					Frame();
					return true;
				}
				break;
			case "mouse":
				if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
					&& float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
				{
					EngineLoop.SetMousePosition(x, y);
					Frame();
					return true;
				}
				break;
			case "down":
			case "up":
				// The word count is not checked here, so trailing words after down or up are
				// ignored.
				EngineLoop.SetMouseButton(words[0] == "down");
				Frame();
				return true;
			case "screen":
				// The description shows the state before this line's frame runs.
				output.Write(Screen());
				Frame();
				return true;
			}
			// Unrecognised or malformed lines are echoed trimmed and still advance one frame.
			output.WriteLine("unknown line: " + line.Trim());
			Frame();
			return true;
		}

		static Stage Stage
		{
			// The overlay camera behaviour that Scenes.BuildBoot puts on the UICamera holds the
			// stage.
			get { return MovieClipOverlayCameraBehaviour.instance.stage; }
		}

		// What is on screen: the visible stage tree, each active character with its screen point and health, each active
		// gem and bonus crate with its screen point, then the clips playing now.
		public string Screen()
		{
			StringWriter w = new StringWriter();
			w.WriteLine(Stage.Describe());
			Camera camera = Camera.main;
			foreach (Character c in EngineLoop.FindAll<Character>())
			{
				HealthManager health = c.GetComponent<HealthManager>();
				// A character without a HealthManager shows health 0; F0 rounds health to a whole
				// number.
				w.WriteLine(string.Format(CultureInfo.InvariantCulture, "character {0} {1}{2} health {3:F0}", c.name, c.characterClass, At(camera, c.transform), health == null ? 0 : health.HealthValue));
			}
			foreach (Gem g in EngineLoop.FindAll<Gem>())
			{
				if (g.IsActive) w.WriteLine("gem " + g.name + At(camera, g.transform));
			}
			foreach (Bonus b in EngineLoop.FindAll<Bonus>())
			{
				if (b.IsActive) w.WriteLine("crate " + b.name + At(camera, b.transform));
			}
			// Distinct lists a clip once even when several sources play it.
			List<string> sounds = EngineLoop.FindAll<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).Distinct().ToList();
			w.WriteLine("sounds: " + (sounds.Count == 0 ? "none" : string.Join(", ", sounds)));
			return w.ToString();
		}

		static string At(Camera camera, Transform t)
		{
			// Without a main camera the position part is left out.
			if (camera == null) return "";
			// Screen pixels, rounded by F0; the depth in z is dropped.
			Vector3 p = camera.WorldToScreenPoint(t.position);
			return string.Format(CultureInfo.InvariantCulture, " at {0:F0} {1:F0}", p.x, p.y);
		}
	}
}
