/*
 * Schedules enemy spawns for one level. When the level starts, OnLevelStarted builds a hard-coded
 * list of WaveItem entries chosen by the game manager's difficulty, and appends extra Teleporter
 * entries when the loaded scene is level_6. It then starts a coroutine that waits for the end of
 * the frame, calls StartSpawning on the NPCsManager, runs a first spawn pass and sets
 * firstEnemySpawned. From then on, Update repeats the pass every frame while the game manager
 * reports no game over. Each pass hands every due entry to NPCsManager.SpawnNpc and removes it
 * once a Character comes back, so between level starts levelWave only shrinks. CheckIsLast
 * combines what is left of that list with the manager's active NPCs to decide whether the level is
 * cleared, and OnNotifyDeath counts non-player deaths in killCount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Relies on two collaborators: an NPCsManager fetched from this same GameObject in Awake, and an
/// AS2_GameManager found by tag in OnLevelStarted. OnLevelStarted has to run before LevelWaveCount,
/// CheckIsLast or any spawn pass is used, because it is the only place that assigns levelWave and
/// gameManager.
/// </summary>
public class NPCsWaves : MonoBehaviour {

	// [protected] NPCsManager
	// Object for manage npc's
	protected NPCsManager npcsManager;

	// [protected] killCount
	// Counter for player kills
	protected int killCount;

	// [protected] levelWave :
	// List for all npc spawn data
	protected List<WaveItem> levelWave;

	// [protected] nextCheckSpawnTime
	// Counter for npc spawn
	protected float nextCheckSpawnTime;

	/// <summary>
	/// Null until OnLevelStarted finds it through the GameManagers tag. It supplies
	/// StartGameplayTime, GameOverType and CurrentDifficult, which decide when entries are due,
	/// whether Update keeps spawning, and which list is built.
	/// </summary>
	protected AS2_GameManager gameManager;

	/// <summary>
	/// Gate for Update. It stays false from Awake until SpawnFirstEnemies has finished its first
	/// pass, so per-frame spawning cannot begin before OnLevelStarted has built levelWave and found
	/// gameManager.
	/// </summary>
	protected bool firstEnemySpawned;

	/// <summary>
	/// Spawns every npc of the level wave whose spawn time has come
	/// </summary>
	/// <param name="time">Time.</param>
	protected void CheckSpawnNpc (float time)
	{

		// Spawn times are measured on the master clock from the game manager's StartGameplayTime,
		// read fresh here. The time argument plays no part in deciding what is due; it only feeds
		// the retry value written after a failed spawn.
		float msTime = TimeManager.Instance.MasterSource.TotalTime;

		// Without a game manager there is no start time to measure against, so the pass ends
		// without spawning anything. Because gameManager is assigned in the same method that
		// builds levelWave, this also keeps the list from being read before it exists.
		if( gameManager == null )
		{
			return;
		}

		//This prevents pre-spawning zombies before stgart gameplay
		float timePassedAfterGameStart = msTime - gameManager.StartGameplayTime;

		// Checks if npc's has to be spawn
		for (int i = levelWave.Count - 1; i >= 0; i--) 
		{

			// The loop walks from the last index down because RemoveAt(i) shifts every later item
			// one place left; those shifted items have already been visited, so none is skipped.
			// It also means entries that fall due together are tried in reverse list order, so
			// level_6 Teleporters, appended last, are tried before the base entries.
			bool haveToSpawn = false;

			//If spawn time was not set par will spawn immediately
			if( levelWave[i].timeToSpawn < 0.0f )
			{
				// Any negative timeToSpawn, as in the -1.0f entries, is due on the very first
				// pass, including the one in SpawnFirstEnemies, whatever StartGameplayTime holds.
				// These entries form the opening group in every difficulty.
				haveToSpawn = true;
			}
			else{
				// A timed entry needs both the elapsed time to reach its timeToSpawn, compared
				// with >=, and a positive StartGameplayTime. For example, StartGameplayTime 10 and
				// a clock of 26 give 16 elapsed, so a marker1Time entry at 15 is due while one at
				// 15 + 2 = 17 waits. While StartGameplayTime is still 0 or below, the elapsed
				// value is the raw clock and could already exceed small times such as 0.2, so the
				// second test is what holds these entries back.
				haveToSpawn = ( timePassedAfterGameStart >= levelWave[i].timeToSpawn) && gameManager.StartGameplayTime > 0.0f ;
			}

			// SpawnNpc receives a copy of the struct entry. A non-null Character removes the
			// entry, which is what lets LevelWaveCount and CheckIsLast read an empty list as
			// nothing left to spawn. A null result leaves the entry at its index, so every later
			// pass considers it again until a spawn succeeds, and records nextCheckSpawnTime as
			// time + 1, for example 42 for a call at 41.
			if ( haveToSpawn ) 
			{
				// Tries to spawn a new zombie
				Character ch = npcsManager.SpawnNpc (levelWave [i]);

				// If a zombie was spawn remove it from the list
				if (ch != null)
					levelWave.RemoveAt (i);
				else
					// If was not able to spawn a zombie try again in one seconds
					nextCheckSpawnTime = time + 1;
			}
		}
	}


	/// <summary>
	/// Pre : Da chiamare nella schermata di gameOver
	/// Ritorna la condizione di completamento del livello
	/// </summary>
	/// <returns>The is last.</returns>
	public bool CheckIsLast ()
	{
		// level is complete if all zombies are DEAD
		// and there isn't any next zombie to spawn
		// in all other cases False
		if (levelWave.Count > 0)
			return false;

		// Reached only when no entries remain to spawn; from here the result depends only on the
		// manager's ActiveNpcs collection.
		int livingZombies = 0;
		// An empty ActiveNpcs collection leaves the count at zero, so the level reads as complete
		// as soon as the pending list is also empty.
		foreach (Character c in npcsManager.ActiveNpcs) {
			// An NPC keeps the level open only if it is alive, is not of the Girl class and is not
			// grabbing a girl. A living enemy that is holding a girl therefore does not block
			// completion, and no Girl-class character does, dead or alive.
			if (!c.IsDead && c.characterClass != Character.CharacterClasses.Girl && !c.IsGrabbingAGirl)
				++livingZombies;
		}

		// True only when both the pending list and this count are empty. For example, two living
		// Runners that are not grabbing a girl give 2 and false, while one dead Zombie plus one
		// living Girl gives 0 and true.
		return 0 == livingZombies;
	}

		
	/// <summary>
	/// LevelWaveCount ----> tells how many items we have in levelWave
	/// </summary>
	/// <value>The number of level waves.</value>
	public int LevelWaveCount
	{
		// Reads levelWave directly, so it is only meaningful once OnLevelStarted has assigned the
		// list; before that the field is null and reading Count throws a NullReferenceException.
		get
		{
			// Falls by one for each successful spawn and includes any level_6 Teleporter entries.
			// Entries whose spawn failed are still counted.
			return levelWave.Count;
		}
	}

	/// <summary>
	/// GetComponent searches only this GameObject, so the NPCsManager must sit on the same object
	/// as this component. The spawn pass and CheckIsLast both reach into npcsManager without a null
	/// test.
	/// </summary>
	private void Awake () {
		npcsManager = gameObject.GetComponent<NPCsManager>();
		// Keeps Update from polling the spawn list until SpawnFirstEnemies has run its first pass.
		firstEnemySpawned = false;
	}

	/// <summary>
	/// Polls spawning every frame once the first pass is done. The &amp;&amp; short-circuits, so
	/// gameManager is only read after firstEnemySpawned is true, and that flag is set only by the
	/// coroutine OnLevelStarted starts after assigning gameManager.
	/// </summary>
	private void Update () {
		// Passed to CheckSpawnNpc as its time argument, which it uses only for the retry value
		// after a failed spawn.
		float msTime = TimeManager.Instance.MasterSource.TotalTime;

		// Spawning stops as soon as the game manager reports any game-over type other than None.
		// Entries still pending stay in levelWave, so CheckIsLast, described as a game-over-screen
		// call, sees the list exactly as it was left.
		if (firstEnemySpawned && gameManager.GameOverType == AS2_GameManager.GameOverTypes.None)
			CheckSpawnNpc(msTime);
	}

	/// <summary>
	/// Started at the end of OnLevelStarted. The steps run in a fixed order: wait, tell the manager
	/// to start spawning, run one pass, and only then raise the flag, so Update's passes always
	/// follow this first one.
	/// </summary>
	private IEnumerator SpawnFirstEnemies () {
		// Suspends until the end of the current frame, after that frame's Update calls and
		// rendering, so nothing below runs in the same step as OnLevelStarted.
		yield return new WaitForEndOfFrame();

		// Called before the first CheckSpawnNpc, so the manager has been told to start before
		// SpawnNpc is first asked for a character.
		npcsManager.StartSpawning();
		// This pass releases the negative-time entries at once; timed entries still wait for a
		// positive StartGameplayTime and enough elapsed time.
		CheckSpawnNpc(TimeManager.Instance.MasterSource.TotalTime);
		// Raised only after the first pass, so from the next frame on Update takes over the
		// passes.
		firstEnemySpawned = true;
	}

	// enumerazioni e struti utilizzate nel ciclo di gioco
	// che controllano la sequenza degli zobie da spawnare
	public enum AiSpawnPos
	{	World,
		/// <summary>
		/// World is member 0, so a default-constructed WaveItem has spawnPos World. The lists built
		/// in OnLevelStarted pass only E, W, S, SW and SE.
		/// </summary>
		E,
		W,
		S,
		SW,
		SE,
		Door,
		Fake
	}

	/// <summary>
	/// Every entry built in OnLevelStarted passes Wall. None, as member 0, is the target of a
	/// default-constructed WaveItem.
	/// </summary>
	public enum AiTarget
	{
		None,
		Player,
		Wall,
		Girl,
		CatchCloser,
		CloserAi,
		Pianist,
		RandomAi
	}

	public enum AiItemAction
	{ None,
		Catch,
		PutInHand,
	}

	/// <summary>
	/// A mutable struct, so indexing levelWave returns a copy. Assigning to a field through the
	/// indexer, such as levelWave[i].timeToSpawn, does not compile; changing an entry means storing
	/// a whole new WaveItem back at its index. timeToSpawn uses the master clock's units measured
	/// from StartGameplayTime, and any negative value means spawn on the first pass.
	/// </summary>
	public struct WaveItem
	{
		/// <summary>
		/// The character class passed on to SpawnNpc. The lists here use Zombie, Runner, Exploder,
		/// Shielder, BigZombie, Thrower and Teleporter; Girl, which CheckIsLast treats specially,
		/// does not appear in them.
		/// </summary>
		public Character.CharacterClasses clazz;
		public AiSpawnPos spawnPos;
		/// <summary>
		/// Every entry carries one of two positions, (-10, 0, -2.2) or (0.5, 0, -7.2), next to its
		/// spawnPos. This class only stores the value for SpawnNpc and never reads it itself.
		/// </summary>
		public Vector3 pos;
		public AiTarget target;
		/// <summary>
		/// Compared with &gt;=, so an entry at exactly 15 is due on the first pass where 15 or more
		/// has elapsed.
		/// </summary>
		public float timeToSpawn;

		/// <summary>
		/// Assigns all five fields in parameter order. A struct constructor has to assign every
		/// field before returning, so any field added to WaveItem needs an assignment here. Every
		/// list entry below passes its arguments in this same order: class, spawn side, position,
		/// target, time.
		/// </summary>
		public WaveItem(Character.CharacterClasses _clazz, AiSpawnPos _spawnPos, Vector3 _pos, AiTarget _target , float _timeToSpawn)
		{
			clazz = _clazz;
			spawnPos = _spawnPos;
			pos = _pos;
			target = _target;
			timeToSpawn = _timeToSpawn;
		}
	}

	/// <summary>
	/// Pre : Questo è da chiamarsi al START del LIVELLO.
	/// Prepara il ciclo di livello con le tempistiche dei nemici:
	/// inserisce nella struttura dati della classe NPCsWaves
	/// l'evento successione di spawn degli zombie del dato livello
	/// </summary>
	private void OnLevelStarted () {
		// Zeroes the counter that OnNotifyDeath increments, so killCount covers only deaths since
		// this level start.
		killCount = 0;
		// -1 stands for no failed spawn recorded yet; CheckSpawnNpc writes time + 1 here after
		// each null SpawnNpc result.
		nextCheckSpawnTime = -1;

		// Requires a GameObject tagged Interface that carries an AS2_Interface.
		// FindGameObjectWithTag returns null when no object has the tag, and chaining GetComponent
		// on that throws before the spawn list is built.
		AS2_Interface localInterface = GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>();
		// Needs the same kind of tagged object. This assignment is what later lets CheckSpawnNpc
		// pass its null guard, and it has to come before the switch, which reads CurrentDifficult
		// from it.
		gameManager = GameObject.FindGameObjectWithTag ("GameManagers").GetComponent<AS2_GameManager>();

		// Adds the level waves data depending by chosen level... schema di attacco dei mostri
		int _level = (localInterface.PlayerData == null) ? 0 : localInterface.PlayerData.GetCurrentLevel();

		// Default first-wave time of 15 used by Easy and Medium. Hard and Expert reassign it to
		// 14, which moves all their marker1Time-based entries one unit earlier; for example,
		// marker1Time + 4 becomes 18 instead of 19.
		float marker1Time = 15.0f;

		int pick = UnityEngine.Random.Range(0, 1000) % 2;

		// stiamo lavorando con la struttura NPCsWaves
		// al livello 6 compare una nuova schema di gioco con gli teletrasportatori
		bool isLevelSix = Application.loadedLevelName == "level_6";
		// Every case assigns a new list, replacing whatever an earlier level start left. A
		// difficulty value with no case falls to default and gets an empty list. Entries need not
		// be in time order, because every pass tests each entry.
		switch (gameManager.CurrentDifficult)
		{
		// On Easy, marker1Time stays 15 and the five markers below are 32, 48, 74, 90 and 118.
		// Each is added directly to an offset to give an absolute time from StartGameplayTime; for
		// example, marker4DeltaTime + 2 is 76.
		case AS2_GameManager.GameDifficults.Easy:

			// These markers are declared in this section, but a switch block is one scope, so the
			// Medium, Hard and Expert sections reuse the same declarations. Each of those sections
			// must assign them again, since only one section runs per call. Removing or moving
			// this section would leave the other sections without the declarations.
			float marker2DeltaTime = 32;
			// Entries add +0 to +8 to this marker, so on Easy that group falls between 48 and 56.
			float marker35DeltaTime = 48;
			// Combined with +0 to +5 in the Easy list, giving times from 74 to 79.
			float marker4DeltaTime = 74;
			// Combined with +0 to +12 in the Easy list, giving times from 90 to 102.
			float marker5DeltaTime = 90;
			// Easy's last group runs from 118 - 5 = 113 for the Exploder up to 118 + 4 = 122 for
			// the last Zombie, the latest base entry on Easy.
			float marker6DeltaTime = 118 ;

			// The Easy list opens with -1 entries and a few small positive times (0.2, 1, 2), then
			// groups keyed to each marker. For example, the Exploder at marker2DeltaTime is due
			// once 32 has elapsed, while the Runner at marker2DeltaTime + 5 waits for 37.
			levelWave = new List<WaveItem>(){
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, 0.2f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time + 4.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time + 4.0f),

			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.SE, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime + 5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 0.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall,  marker4DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker4DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall,  marker4DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 4.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +6.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +6.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 10.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 10.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 11.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 11.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +11.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +11.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +12.0f),
			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime - 5.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 3.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 4.0f)

			};
			
			// Level 6 adds teleporters to the waves
			if (isLevelSix) {
				// Appended after the base list, so when a Teleporter falls due in the same pass as
				// base entries it is tried first. This one uses a fixed time of 4 rather than a
				// marker, so it does not move if the markers change.
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SW, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, 4.0f));
				// 32 + 5 = 37, the same time as Easy's Runner at marker2DeltaTime + 5.
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.S, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker2DeltaTime + 5.0f));
				// 90 + 10 = 100, together with the two SW Zombies at the same time.
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SW, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker5DeltaTime + 10.0f));
				// 118 + 2 = 120, the last Teleporter on Easy; the base list still runs on to 122.
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SW, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker6DeltaTime + 2.0f));
			}
			break;

		// Medium keeps marker1Time at 15. Its markers match Easy's or are one or two units
		// earlier: 32, 47, 73, 89 and 116.
		case AS2_GameManager.GameDifficults.Medium:

			
			// Must be assigned again here: the declaration in the Easy section gives the variable
			// scope, but no value when this section is the one that runs.
			marker2DeltaTime = 32;
			marker35DeltaTime = 47;
			marker4DeltaTime = 73;
			marker5DeltaTime = 89;
			// Two units earlier than Easy's 118, so Medium's Exploder at marker6DeltaTime - 2 is
			// due at 114.
			marker6DeltaTime = 116 ;

			// Medium opens with a Shielder and a Runner among its -1 entries and adds a BigZombie
			// at marker4DeltaTime + 1 = 74. Its last entries fall at 116 + 3 = 119.
			levelWave = new List<WaveItem>(){
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, 0.2f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, 0.6f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time + 4.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time + 4.0f),

			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.SE, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime + 5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 0.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.BigZombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall,  marker4DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker4DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall,  marker4DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall,  marker4DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 4.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +6.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +6.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime + 10.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 10.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 11.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 11.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +11.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +11.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +11.0f),
			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime - 2.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 3.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 3.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 3.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 3.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 3.0f)

			};

			// On level_6, Medium appends five Teleporters at 4, 37, 74, 99 and 118.
			if (isLevelSix) {
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SW, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, 4.0f));
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.S, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker2DeltaTime + 5.0f));
				// 73 + 1 = 74, the same time as the BigZombie, so in that pass this Teleporter is
				// tried before it.
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SW, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker4DeltaTime + 1.0f));
				// 89 + 10 = 99.
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SW, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker5DeltaTime + 10.0f));
				// 116 + 2 = 118, Medium's latest Teleporter; base entries still run to 119.
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SW, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker6DeltaTime + 2.0f));
			}

			break;
			
		// Hard and Expert use one shared set of values, each earlier than Medium's: 14, 30, 46,
		// 72, 88 and 114.
		case AS2_GameManager.GameDifficults.Hard:

			// Overrides the 15 set before the switch, so every marker1Time entry in this list is
			// due one unit earlier than on Easy or Medium.
			marker1Time = 14.0f;
			marker2DeltaTime = 30;
			marker35DeltaTime = 46;
			marker4DeltaTime = 72;
			marker5DeltaTime = 88;
			// Two units earlier than Medium, so the Exploder at marker6DeltaTime - 2 is due at
			// 112.
			marker6DeltaTime = 114 ;

			// Hard adds early Runners and a Shielder at 0.6, a Thrower at marker4DeltaTime = 72,
			// and a tail that ends at marker6DeltaTime + 5.5 = 119.5.
			levelWave = new List<WaveItem>(){
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, 0.2f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, 0.6f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, 1.2f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time + 4.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time + 4.0f),

			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.SE, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime + 4),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime + 5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 0.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.BigZombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Thrower, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall,  marker4DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker4DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall,  marker4DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall,  marker4DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 4.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +6.0f),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +6.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 10.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 10.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 11.0f),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 11.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +11.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +11.0f),
			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime - 2.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 3.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 3.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 3.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 3.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 3.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 4.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 4.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 5.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 5.5f)

			};

			// On level_6, Hard appends eight Teleporters at 4, 14, 35, 46, 47, 73, 98 and 116.
			if (isLevelSix) {
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SW, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, 4.0f));
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.W, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker1Time));
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.S, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker2DeltaTime + 5.0f));
				// 46 + 0 = 46, the same time as the Exploder at marker35DeltaTime + 0.
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.E, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker35DeltaTime + 0.0f));
				// 46 + 1 = 47, the same time as the BigZombie and several Zombies at
				// marker35DeltaTime + 1.
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.E, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker35DeltaTime + 1.0f));
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SW, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker4DeltaTime + 1.0f));
				// 88 + 10 = 98.
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SW, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker5DeltaTime + 10.0f));
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SW, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker6DeltaTime + 2.0f));
			}
			break;

		// Expert uses the same marker values as Hard but a different list, with a tail that runs
		// to marker6DeltaTime + 7.5 = 121.5.
		case AS2_GameManager.GameDifficults.Expert:
			
			// Assigned again even though the values match Hard's, because Hard's section never
			// runs when Expert is selected.
			marker1Time = 14.0f;
			marker2DeltaTime = 30;
			marker35DeltaTime = 46;
			marker4DeltaTime = 72;
			marker5DeltaTime = 88;
			marker6DeltaTime = 114 ;

			// The Expert tail is not sorted: the last entry, at +6.5, follows one at +7.5. List
			// position only decides which of several due entries is tried first, with later
			// positions tried first.
			levelWave = new List<WaveItem>(){
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, 0.2f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, 0.6f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, -1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, 1.2f),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.SE, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, 1.2f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.W, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time + 4.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time + 4.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker1Time + 4.5f),
			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.SE, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime + 4),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker2DeltaTime + 5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 0.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.BigZombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.E, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker35DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker35DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Thrower, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker4DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall,  marker4DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.SW, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall, marker4DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall,  marker4DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.E, new Vector3(-10.0f, 0,  -2.2f ), AiTarget.Wall,  marker4DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker4DeltaTime +5.0f),
			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 4.0f),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 4.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +6.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +6.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +8.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 10.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 10.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 11.0f),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker5DeltaTime + 11.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +11.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +11.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker5DeltaTime +11.0f),
			new WaveItem(Character.CharacterClasses.Exploder, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime - 2.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.Shielder, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 1.0f),
			new WaveItem(Character.CharacterClasses.BigZombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 2.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 3.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 3.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 3.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 3.0f),
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 3.0f),
			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.S, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 4.0f),

			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 4.0f),
				
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall, marker6DeltaTime + 5.0f),

			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +5.0f),

			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 5.5f),

			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +5.5f),
				
			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime +5.5f),

			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 6.0f),

			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.W, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 6.5f),

			new WaveItem(Character.CharacterClasses.Runner, AiSpawnPos.SE, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 7.5f),

			new WaveItem(Character.CharacterClasses.Zombie, AiSpawnPos.SW, new Vector3(0.5f,  0,  -7.2f ), AiTarget.Wall,  marker6DeltaTime + 6.5f),

			};// FINE ARRAY


			// Level 6 adds teleporters to the waves
			if (isLevelSix) {
				// On level_6, Expert appends twelve Teleporters at 4, 14, 35, 46, 47, 73, 98, 92,
				// 116, 116, 120.5 and 125.
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SW, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, 4.0f));
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.W, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker1Time));
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.S, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker2DeltaTime + 5.0f));
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.E, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker35DeltaTime + 0.0f));
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.E, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker35DeltaTime + 1.0f));
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SW, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker4DeltaTime + 1.0f));
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SW, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker5DeltaTime + 10.0f));
				// 88 + 4 = 92. It is listed after the 98 entry, which is harmless because every
				// pass tests every entry.
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SE, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker5DeltaTime + 4.0f));
				// This one and the next both fall at 114 + 2 = 116, so they become due in the same
				// pass and differ only in spawnPos.
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SW, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker6DeltaTime + 2.0f));
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.S, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker6DeltaTime + 2.0f));
				// 114 + 6.5 = 120.5.
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SE, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker6DeltaTime + 6.5f));
				// At 114 + 11 = 125, this is the latest time in any list. On Expert level_6, the
				// list cannot empty, and CheckIsLast cannot return true, before 125 has elapsed.
				levelWave.Add(new WaveItem(Character.CharacterClasses.Teleporter, AiSpawnPos.SE, new Vector3(0.5f, 0, -7.2f ), AiTarget.Wall, marker6DeltaTime + 11.0f));
			}
			break;

		default:
			// Without a matching difficulty, this class spawns nothing and adds no level_6
			// Teleporters. CheckIsLast then depends only on the manager's active NPCs.
			levelWave = new List<WaveItem>();
			break;
		}
		// Started last, after every branch has assigned levelWave, because the coroutine's first
		// pass and the flag it raises both rely on the list existing.
		StartCoroutine( SpawnFirstEnemies() );

	}

	// OnNotifyDeath
	// Called on every npc death:
	// counts the kills of the non-human characters
	/// <summary>
	/// notifies a death, if it's not the player it increase the counter
	/// </summary>
	/// <param name="whoIsDead">Who is dead.</param>
	private void OnNotifyDeath (Character whoIsDead) {
		// A human player's death returns before the counter changes. Every other death adds one,
		// including Girl-class characters that CheckIsLast ignores.
		if (whoIsDead.IsHumanPlayer)
			return;

		float msTime = TimeManager.Instance.MasterSource.TotalTime;

		// Only OnLevelStarted resets this, so it accumulates over the whole level. For example,
		// three enemy deaths and one player death leave it at 3.
		killCount++;
	}
}
