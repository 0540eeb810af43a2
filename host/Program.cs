// The start of After Sunset 2: plays the Unity player's part. It builds the boot scene, runs fixed frames of 1/30 s,
// turns the input lines read from standard input into mouse and key input, and prints the log (Debug.Log) to
// standard output.
using System;
using System.IO;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			GamePlayer player = new GamePlayer(Path.Combine(Environment.CurrentDirectory, "PlayerPrefs.txt"), Console.Out);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!player.Execute(line))
					break;
			}
			return 0;
		}
	}
}
