// A run of the game through the host, as a player plays it: input lines, the log and the screen.
using System;
using System.IO;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public sealed class Run : IDisposable
	{
		readonly StringWriter log = new StringWriter();
		readonly TextWriter console = Console.Out;
		public readonly string Folder;
		public GamePlayer Player;

		// a new player, or one whose saved progress is in folder
		public Run(string folder = null)
		{
			Folder = folder ?? Directory.CreateTempSubdirectory("as2-").FullName;
			Console.SetOut(log);
			Player = new GamePlayer(Path.Combine(Folder, "PlayerPrefs.txt"), log);
		}

		// the input lines, one a line
		public Run Do(params string[] lines)
		{
			foreach (string line in lines) Player.Execute(line);
			return this;
		}

		public string Screen { get { return Player.Screen(); } }

		public string Log { get { return log.ToString(); } }

		// the host again, on the same saved progress
		public Run Restart()
		{
			Dispose();
			return new Run(Folder);
		}

		public void Dispose()
		{
			Console.SetOut(console);
		}
	}
}
