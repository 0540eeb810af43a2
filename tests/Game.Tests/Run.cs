// A run of the game through the host, as a player plays it: input lines, the log and the screen.
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Host;
using pumpkin.display;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Holds Console.Out and the UI culture, both process-wide, and gives them back on Dispose; two
	/// runs must not overlap, hence the assembly turns off parallel tests.
	/// </summary>
	public sealed class Run : IDisposable
	{
		readonly StringWriter log = new StringWriter();
		/// <summary>
		/// Field initializers run before the constructor body, so these keep the values from before
		/// this run changes them.
		/// </summary>
		readonly TextWriter console = Console.Out;
		readonly CultureInfo systemCulture = CultureInfo.CurrentUICulture;
		readonly string language;
		public readonly string Folder;
		public GamePlayer Player;

		// a new player, or one whose saved progress is in folder; the system's language is Italian unless said
		public Run(string folder = null, string language = "it-IT")
		{
			this.language = language;
			CultureInfo.CurrentUICulture = new CultureInfo(language);
			// The list of played sounds is static and would otherwise still hold the sounds of the
			// run before.
			AudioSource.played.Clear();
			Folder = folder ?? Directory.CreateTempSubdirectory("as2-").FullName;
			Console.SetOut(log);
			Player = new GamePlayer(Path.Combine(Folder, "PlayerPrefs.txt"), log);
		}

		// a returning player whose saved progress holds these PlayerPrefs ("key value", as PlayerPersistentData.Save writes them)
		public static Run Returning(params string[] prefs)
		{
			string folder = Directory.CreateTempSubdirectory("as2-").FullName;
			// Every space becomes a tab, so each pref holds exactly one space, between key and
			// value: "ts 250000" is written "ts\t250000".
			File.WriteAllLines(Path.Combine(folder, "PlayerPrefs.txt"), Array.ConvertAll(prefs, p => p.Replace(' ', '\t')));
			return new Run(folder);
		}

		// the input lines, one a line
		public Run Do(params string[] lines)
		{
			foreach (string line in lines) Player.Execute(line);
			return this;
		}

		public string Screen { get { return Player.Screen(); } }

		public string Log { get { return log.ToString(); } }

		// the uniSWF stage the interface draws on
		public Stage Stage { get { return MovieClipOverlayCameraBehaviour.instance.stage; } }

		public T Find<T>(string tag) where T : Component
		{
			return GameObject.FindGameObjectWithTag(tag).GetComponent<T>();
		}

		// a shot at the zombie nearest the player on screen, aimed a little under its screen point (its head):
		// false when no zombie shows
		public bool ShootNearestZombie()
		{
			string screen = Screen;
			Match player = Regex.Match(screen, @"character Player Player at (-?\d+) (-?\d+)");
			// With no player line the distances are taken from 400 300, the middle of the 800 by
			// 600 screen the loop keeps to.
			float px = player.Success ? float.Parse(player.Groups[1].Value) : 400, py = player.Success ? float.Parse(player.Groups[2].Value) : 300;
			float best = float.MaxValue, bx = 0, by = 0;
			foreach (Match m in Regex.Matches(screen, @"character Enemy_\d+ \w+ at (-?\d+) (-?\d+) health (\d+)"))
			{
				float x = float.Parse(m.Groups[1].Value), y = float.Parse(m.Groups[2].Value);
				if (m.Groups[3].Value == "0" || x < 0 || x > 800 || y < 0 || y > 600) continue;
				// Distance along x plus distance along y: a zombie at 410 320 is 30 from a player
				// at 400 300.
				float d = Math.Abs(x - px) + Math.Abs(y - py);
				if (d < best) { best = d; bx = x; by = y + 15; }
			}
			if (best == float.MaxValue) return false;
			Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", bx, by), "down", "up");
			return true;
		}

		// shoots the nearest zombie again and again while the in-game page is up, for at most seconds of game time
		public void Fight(float seconds)
		{
			AS2_Interface ui = Find<AS2_Interface>("Interface");
			float end = TimeManager.Instance.MasterSource.TotalTime + seconds;
			// When no zombie shows, the wait moves game time on; nothing else in the loop would
			// move TotalTime then.
			while (ui.State == AS2_Interface.IngamePage && TimeManager.Instance.MasterSource.TotalTime < end)
			{
				if (!ShootNearestZombie()) Do("wait 0.1");
			}
		}

		// the host again, on the same saved progress
		public Run Restart()
		{
			// Disposed first, so the new run captures the real console and culture, not this run's
			// log.
			Dispose();
			return new Run(Folder, language);
		}

		public void Dispose()
		{
			Console.SetOut(console);
			CultureInfo.CurrentUICulture = systemCulture;
		}
	}
}
