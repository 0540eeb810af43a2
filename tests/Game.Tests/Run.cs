// A run of the game through the host, as a player plays it: input lines, the log and the screen.
using System;
using System.Globalization;
using System.IO;
using Host;
using pumpkin.display;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public sealed class Run : IDisposable
	{
		readonly StringWriter log = new StringWriter();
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
			AudioSource.played.Clear();
			Folder = folder ?? Directory.CreateTempSubdirectory("as2-").FullName;
			Console.SetOut(log);
			Player = new GamePlayer(Path.Combine(Folder, "PlayerPrefs.txt"), log);
		}

		// a returning player whose saved progress holds these PlayerPrefs ("key value", as PlayerPersistentData.Save writes them)
		public static Run Returning(params string[] prefs)
		{
			string folder = Directory.CreateTempSubdirectory("as2-").FullName;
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

		// the host again, on the same saved progress
		public Run Restart()
		{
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
