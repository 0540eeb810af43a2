/*
 * Tracks one level's state and the session's score, gems and shot accuracy, and drives the end of
 * a level through messages sent by the interface and the game. OnInterfacePlayPressed stamps the
 * start time and broadcasts the start messages over LevelRoot, and kills update the score the
 * Interface object shows. OnFinalSceneFinished or OnPlayerDead calls EndLevel, which shows a
 * flyer, mutes the in-game sounds and sets rewardTime; Update then sends GoToReward once the
 * master time reaches it. Most handlers use interfaceObj, which Start finds.
 */
using System.Collections;
using UnityEngine;

public class AS2_GameManager : MonoBehaviour
{
	public enum GameDifficults { Easy, Medium, Hard, Expert }

	public enum GameOverTypes { None, Finished, PlayerDead }

	public enum GameStates { Start, Running, endLevelPlayerWins }

	public int killScore = 100;			// points for each zombie killed
	public float rewardDelay = 2.5f;	// how long the end flyer shows before the reward page
	public bool isPianistLevel;

	protected GameDifficults currentDifficult = GameDifficults.Easy;
	protected GameOverTypes gameOverType = GameOverTypes.None;
	protected GameStates gameState = GameStates.Start;
	/// <summary>
	/// -1 until play is pressed; then the master time at which gameplay began.
	/// </summary>
	protected float startGameplayTime = -1;
	protected int score;
	protected int gemsTaken;
	protected int shots;
	protected int shotsHit;
	protected bool isDoubleGem;
	/// <summary>
	/// -1 means no reward page is due; a positive value is the master time at which GoToReward is
	/// sent.
	/// </summary>
	protected float rewardTime = -1;
	protected GameObject interfaceObj;

	public GameDifficults CurrentDifficult {
		get { return currentDifficult; }
		set { currentDifficult = value; }
	}

	public GameOverTypes GameOverType {
		get { return gameOverType; }
		set { gameOverType = value; }
	}

	/// <summary>
	/// True only after the player's death, not for a finished level.
	/// </summary>
	public bool GameOver {
		get { return gameOverType == GameOverTypes.PlayerDead; }
	}

	public GameStates GameState {
		get { return gameState; }
	}

	public float StartGameplayTime {
		get { return startGameplayTime; }
	}

	public int Score {
		get { return score; }
		set { score = value; }
	}

	public int GemsTaken {
		get { return gemsTaken; }
		set { gemsTaken = value; }
	}

	// percent of the shots that hit
	public int Accuracy {
		// Zero shots gives 0 instead of a division by zero. Example: 7 hits out of 9 shots gives
		// 100*7/9 = 77.8, rounded to 78; Min caps the result at 100 if more hits than shots were
		// counted.
		get { return shots == 0 ? 0 : Mathf.Min(100, Mathf.RoundToInt(100f * shotsHit / shots)); }
	}

	public bool IsDoubleGem {
		get { return isDoubleGem; }
		set { isDoubleGem = value; }
	}

	public bool IsPianistLevel {
		get { return isPianistLevel; }
	}

	// the interface starts once every object of the boot scene has started
	IEnumerator Start()
	{
		interfaceObj = GameObject.FindGameObjectWithTag("Interface");
		yield return null;
		interfaceObj.SendMessage("StartInterface");
	}

	void Update()
	{
		// Master time stands still while paused, so a pause delays the reward page.
		if (rewardTime > 0 && TimeManager.Instance.MasterSource.TotalTime >= rewardTime)
		{
			// Reset before sending, so the reward page is requested once.
			rewardTime = -1;
			interfaceObj.SendMessage("GoToReward");
		}
	}

	void OnLevelStarted_Managers(AS2_Interface.StartLevelMessage msg)
	{
		// Resets only the per-level state; score, gems and shot counts carry over until
		// NewSession.
		gameState = GameStates.Start;
		gameOverType = GameOverTypes.None;
		startGameplayTime = -1;
		LevelRoot.Instance.BroadcastMessage("OnLevelStarted", SendMessageOptions.DontRequireReceiver);
	}

	void NewSession()
	{
		score = 0;
		gemsTaken = 0;
		shots = 0;
		shotsHit = 0;
		rewardTime = -1;
		gameOverType = GameOverTypes.None;
		gameState = GameStates.Start;
		startGameplayTime = -1;
	}

	void OnInterfacePlayPressed()
	{
		startGameplayTime = TimeManager.Instance.MasterSource.TotalTime;
		gameState = GameStates.Running;
		// BroadcastMessage calls its receivers at once, so every OnInitSession handler has run
		// before any OnStartGameplay handler.
		LevelRoot.Instance.BroadcastMessage("OnInitSession", SendMessageOptions.DontRequireReceiver);
		LevelRoot.Instance.BroadcastMessage("OnStartGameplay", SendMessageOptions.DontRequireReceiver);
		LevelRoot.Instance.BroadcastMessage("EnableIngameSounds", true, SendMessageOptions.DontRequireReceiver);
	}

	void OnConfirmShoot(WeaponsManager.WeaponTypes weaponType)
	{
		shots++;
	}

	void OnAccuracyShootHit()
	{
		shotsHit++;
	}

	void OnNotifyDeath(Character whoIsDead)
	{
		// The player's own death scores nothing; it ends the level through OnPlayerDead.
		if (whoIsDead.IsHumanPlayer)
			return;

		score += killScore;
		interfaceObj.SendMessage("UpdateScore", score);
	}

	void OnGemExplosion(Vector3 pos)
	{
		gemsTaken++;
		// Gems add no points; the Interface gets the current score again.
		interfaceObj.SendMessage("UpdateScore", score);
	}

	// the level is left (the reward page, or quit from the pause popup): the game is back at its start, no reward is due
	void OnExitGame()
	{
		rewardTime = -1;
		gameState = GameStates.Start;
	}

	void OnStartFinalScene()
	{
		gameState = GameStates.endLevelPlayerWins;
	}

	// the final scene of the camera is over: the level is won
	void OnFinalSceneFinished()
	{
		EndLevel("OnFinishGood");
	}

	void OnPlayerDead(MovelistManager.HitData hitData)
	{
		EndLevel("OnFinishPlayerDead");
	}

	// the end flyer shows, then the reward page
	protected void EndLevel(string flyer)
	{
		// A second ending while a reward is pending, such as a death during the final scene, is
		// ignored.
		if (rewardTime > 0)
			return;

		interfaceObj.SendMessage(flyer);
		LevelRoot.Instance.BroadcastMessage("EnableIngameSounds", false, SendMessageOptions.DontRequireReceiver);
		// Example: with rewardDelay 2.5 at master time 40, Update sends GoToReward once the time
		// reaches 42.5.
		rewardTime = TimeManager.Instance.MasterSource.TotalTime + rewardDelay;
	}
}
