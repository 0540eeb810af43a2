// Stand-in for the publisher's (Norronor) online highscore service: keeps the scores submitted in this run, one board per
// difficulty, logs a board when asked to show it, and answers each submission at once; no network.
using System.Collections.Generic;
using UnityEngine;

public class NorronorAPIManager : MonoBehaviour
{
	public class HighscoreData
	{
		public uint board;

		public string boardName;

		public HighscoreData(uint _board, string _boardName)
		{
			board = _board;
			boardName = _boardName;
		}
	}

	protected Dictionary<uint, List<int>> boards = new Dictionary<uint, List<int>>();

	// score, board (the difficulty + 1) and the board's name (the difficulty's)
	public void SaveHighscore(int score, uint board, string boardName)
	{
		if (!boards.ContainsKey(board))
		{
			boards[board] = new List<int>();
		}
		boards[board].Add(score);
		boards[board].Sort((a, b) => b.CompareTo(a));
		Debug.Log("Highscore " + score + " submitted to board " + board + " (" + boardName + ")");
		GameObject.FindGameObjectWithTag("Interface").SendMessage("ShowContinueButtons");
	}

	private void ShowHighscores(HighscoreData data)
	{
		Debug.Log("Highscores, board " + data.board + " (" + data.boardName + "):");
		List<int> scores;
		if (!boards.TryGetValue(data.board, out scores))
		{
			Debug.Log("  no scores yet");
			return;
		}
		for (int i = 0; i < scores.Count; i++)
		{
			Debug.Log("  " + (i + 1) + ". " + scores[i]);
		}
	}
}
