/*
 * Pools every Character found under this object and splits them between active and sleeping lists.
 * Spawning moves one from sleeping to active, places it at a side spawner with a random offset and
 * gives it a random wall target. Finished blinking returns it to the pool. Each frame it sends a
 * sideways separation value to active NPCs and, on Easy or Medium difficulty while the player has
 * cleavers, shows or hides a cleaver hint. Attacks are throttled by timestamps that attackers
 * report back through messages. The hint logic only runs after OnLevelStarted has found the game
 * manager and interface.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPCsManager : MonoBehaviour {
	protected 		Character[]			npcs;
	protected 		List<Character>		activeNpcs;
	protected		List<Character> 	sleepingNpcs;
	
	protected 		EntrancePositions	entrancePositionsData;
	
	protected		NPCsWaves			npcWaves;
	
	protected		AS2_GameManager		gameManager;
	protected		AS2_Interface		interfaces;
	
	protected		PlayerCombatLogic	playerCombatLogic;
	
	protected		Target				pianistTarget;
	
	/// <summary>
	/// These timestamps are set by the OnNotify message handlers below. Starting at -1 lets the
	/// first cooldown checks pass once total time is past the interval minus one.
	/// </summary>
	protected		float				lastAttackToPlayerTime = -1.0f;
	protected		float				lastAttackToPianistTime = -1.0f;
	protected		float				lastBossAttackFinishTime = -1.0f;
	protected		float				lastCleaverHintShowTime = -1.0f;
	protected		float				lastCleaverHintHideTime = -1.0f;
	
	protected		GameObject 			playerGO;
	protected		Character		 	playerChar;

	
	protected		int					startCounter;
	protected		int					girlsOut;
	public			bool				girlsExitLeft;
	protected		bool				prevGirlExitRequestLeft;
	protected		Target				prevSuggestedTarget;
	
	private			Target				girlsEscapeLeftTarget;
	private			Target				girlsEscapeRightTarget;
	
	/// <summary>
	/// Chosen at random in Start. While true, SpawnNpc swaps E with W and SE with SW.
	/// </summary>
	protected		bool				swapLeftAndRight;
	
	protected		bool				hintShown;
	
	public		Transform		WSpawner;
	public		Transform		SWSpawner;
	public		Transform		SSpawner;
	public		Transform		SESpawner;
	public		Transform		ESpawner;
	
	
	public		Target[]		WTargets;
	public		Target[]		SWTargets;
	public		Target[]		STargets;
	public		Target[]		SETargets;
	public		Target[]		ETargets;
	
	public		Target[]		SWBossTargets;
	public		Target[]		SEBossTargets;
	public		Target[]		SBossTargets;
	
	#region Properties
	public List<Character> ActiveNpcs
	{
		get{return activeNpcs;}
	}
	
	public int NumOfCharacters
	{
		get
		{
			return npcs.Length;
		}
	}
	
	public EntrancePositions EntrancePositionsData
	{
		get
		{
			return entrancePositionsData;
		}
	}
	
	public Target PianistTarget
	{
		get
		{
			return pianistTarget;
		}
		
		set
		{
			pianistTarget = value;
		}
	}
	
	public int GirlsOut
	{
		get{return girlsOut;}
	}
	#endregion Properties
	
	
	#region PublicMethods
	
	public Target GetAGirlEscapeTarget()
	{
		// The flag flips on every call, so answers alternate. The first call returns the right
		// target because the flag starts false.
		prevGirlExitRequestLeft = !prevGirlExitRequestLeft;
		
		Debug.Log("request" +prevGirlExitRequestLeft);
		if(prevGirlExitRequestLeft)
		{
			return girlsEscapeRightTarget;
		}
		else
		{
			return girlsEscapeLeftTarget;
		}
	}
	
	public Target GetAGirlTarget(Character whoIsAking)
	{
		Target target = null;
		
		List<Character> girls = new List<Character>();
		
		foreach(Character c in activeNpcs)
		{
			if(!c.IsGirl || c.IsGrabbed)
			{
				continue;
			}
			
			girls.Add(c);
		}
		
		if (girls.Count>0)
		{
			// The integer Random.Range(0,1000) gives 0 to 999, and the modulo turns it into an
			// index. For example, 3 girls and a roll of 742 pick index 1.
			target = girls[Random.Range(0,1000)%girls.Count].GetComponent<Target>();
		}
		
		return target;
	}
	
	public float ZombiesWeightOnRoof()
	{
		float weight = 0.0f;
		
		Vector3 playerPos = playerChar.transform.position;
		
		foreach(Character c in activeNpcs)
		{
			// Only living NPCs at y 1.9 or higher count as on the roof.
			if(c.IsDead ||
				c.transform.position.y < 1.9f)
			{
				continue;
			}
			
			// Adds +1 when the NPC is left of the player or level with them, since Mathf.Sign(0)
			// is 1, and -1 when it is right. The sum is then clamped to the range -4 to 4.
			weight += 1.0f * Mathf.Sign(playerPos.x - c.transform.position.x);
		}
		
		weight = Mathf.Clamp(weight,-4.0f,4.0f);
		
		return weight;
	}
	
	public bool ZombiesClimbingNearPos(Vector3 checkPos)
	{
		foreach(Character c in activeNpcs)
		{
			if(c.IsDead ||
				c.characterClass == Character.CharacterClasses.Thrower)
			{
				continue;
			}
			
			Vector3 dis = checkPos - c.transform.position;
			float mag = dis.magnitude;
			
			// Returns true as soon as any living non-thrower is within 3.25 units.
			if(mag<3.25f)
			{
				return true;
			}
		}
		
		return false;
	}
	
	void UpdateNpcSeparation()
	{
		foreach(Character npc in activeNpcs)
		{
			// NPCs in these states get a fixed separation of 0 instead of a computed value.
			if(npc.IsFrozen ||
				npc.IsDead ||
				npc.IsEntrance ||
				npc.IsHeavyHitSafe ||
				npc.IsGirl ||
				npc.IsBigBoss ||
				npc.IsClimbing)
			{				
				npc.SendMessage("OnNpcSeparation",0.0f,SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				float radius = 0.49f;
								
				Collider[] outCol = Physics.OverlapSphere(npc.transform.position, radius);
				float sep = 0.0f;
				foreach(Collider c in outCol)
				{
					// Ignores colliders by name substring, the NPC's own collider and all
					// triggers.
					if(c.name.Contains("Projectile")|| 
						c.name.Contains("Ground")||
						c.name.Contains("AIPatchBlocker")||
						c == npc.collider||
						c.name.Contains("Player") ||
						c.isTrigger)
					{
						continue;
					}
					
					Vector3 dir = c.transform.position- npc.transform.position;
					float dot = Vector3.Dot( npc.transform.right,dir);
					// Each neighbour adds sign(dot) times (1 - |dot|), where dot is its offset
					// along the NPC's right axis. A neighbour 0.3 to the right adds 0.7, and one
					// 0.3 to the left adds -0.7.
					sep +=  (1.0f-Mathf.Abs(dot))* Mathf.Sign(dot);
				}
										
			
				npc.SendMessage("OnNpcSeparation",sep,SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public void StartSpawning()
	{
		foreach(Character c in npcs)
		{
			// Deactivates every pooled character. The active and sleeping lists are left
			// unchanged.
			c.gameObject.SetActiveRecursively(false);
		}
	}
	
	//---Global managing method for attack----
	public bool CanAttackPlayer(Character whoIsAsking)
	{
		float t = TimeManager.Instance.MasterSource.TotalTime;
		
		if(whoIsAsking.IsBigBoss == true)
		{
			float tauntInterval = 2.2f;
			Debug.Log("IS ASKING BOSS" + (t - lastBossAttackFinishTime));
			// The boss waits 2.2s after its last attack finished, as reported by
			// OnNotifyBossFinishedAttack.
			return t - lastBossAttackFinishTime > tauntInterval;			
		}
		
		float attackInterval = 2.0f;
		// All other NPCs share one 2s cooldown that starts when any NPC last attacked the player.
		return t - lastAttackToPlayerTime > attackInterval;

	}
	
	public bool CanAttackPianist()
	{
		float t = TimeManager.Instance.MasterSource.TotalTime;
		float attackInterval = 2.0f;
		return t - lastAttackToPianistTime > attackInterval;
	}
	
	public int EnemiesOnPlayerCount()
	{
		int count = 0;
		foreach(Character c in activeNpcs)
		{
			if(c.IsDead || c.IsEntrance)
			{
				continue;
			}
			else if(c.NPC_AI_Behaviour.CurrentTarget != null && c.NPC_AI_Behaviour.CurrentTarget.IsHumanPlayer)
			{
				count++;
			}
		}
		
		return count;
	}
	
	public bool CanTargetPlayer(Character whoIsAsking)
	{
		if(whoIsAsking.IsBigBoss)
		{
			return true;
		}
		
		float maxAttackers = 3;
		
		int numOfEnemiesFollowingPlayer = EnemiesOnPlayerCount();
		
		// The check uses <= 3, so with three NPCs already on the player the asker still gets true
		// and becomes the fourth.
		return numOfEnemiesFollowingPlayer <= maxAttackers;
	}
		
	//-------------------------------
	
	public Character SpawnNpc(NPCsWaves.WaveItem waveItem)
	{
		
		// Returns null when the pool is empty or when no sleeping character has the needed tag.
		int count = sleepingNpcs.Count;
		
		if(count == 0)
		{
			return null;
		}
		
		
		
		// Throwers need a sleeping character tagged BossJailer, while every other class takes only
		// untagged ones.
		string tagNeeded = null;
		switch(waveItem.clazz)
		{
		case Character.CharacterClasses.Thrower:
			tagNeeded = "BossJailer";
			break;
		}
		
		int i = 0;
		if(tagNeeded != null)
		{
			for(; i < count; i++)
			{
				if(sleepingNpcs[i].gameObject.tag == tagNeeded)
				{
					break;
				}
			}
			
			if(i == count)
			{
				return null;
			}
		}
		else
		{
			//Look for one not tagged.
			for(; i < count; i++)
			{
				if("Untagged" == sleepingNpcs[i].gameObject.tag)
				{
					break;
				}
			}
			
			//If don't found one return null
			if(i == count)
			{
				return null;
			}
		}
		
		Character c = sleepingNpcs[i];
		
		// The character goes onto the active list here. OnFinishedBlinking moves it back to
		// sleeping.
		sleepingNpcs.RemoveAt(i);		
		activeNpcs.Add(c);
		
		
		//---Activate	
		c.gameObject.SetActiveRecursively(true);
		c.Setup(waveItem.clazz);
		
		c.NPC_AI_Behaviour.StartAITarget = waveItem.target;
		
		c.SendMessage("OnNewSpawn");
		
		// Mirrors the east and west sides. S and World are left as they are.
		if(swapLeftAndRight == true)
		{
			switch(waveItem.spawnPos)
			{
			case NPCsWaves.AiSpawnPos.E:
				waveItem.spawnPos = NPCsWaves.AiSpawnPos.W;
				break;
			
			case NPCsWaves.AiSpawnPos.W:
				waveItem.spawnPos = NPCsWaves.AiSpawnPos.E;
				break;
			
			case NPCsWaves.AiSpawnPos.SE:
				waveItem.spawnPos = NPCsWaves.AiSpawnPos.SW;
				break;
			
			case NPCsWaves.AiSpawnPos.SW:
				waveItem.spawnPos = NPCsWaves.AiSpawnPos.SE;
				break;
			}
		}
		
		//---Spawn
		Target []targets = ETargets;
		switch(waveItem.spawnPos)
		{
		case NPCsWaves.AiSpawnPos.E:
			c.transform.position = ESpawner.transform.position;
			targets = ETargets;
			break;
		case NPCsWaves.AiSpawnPos.W:
			c.transform.position = WSpawner.transform.position;
			targets = WTargets;
			break;
		case NPCsWaves.AiSpawnPos.SE:
			c.transform.position = SESpawner.transform.position;
			targets = SETargets;
			if(waveItem.clazz == Character.CharacterClasses.Thrower)
			{
				targets = SEBossTargets;
			}
			
			break;
		case NPCsWaves.AiSpawnPos.SW:
			c.transform.position = SWSpawner.transform.position;
			targets = SWTargets;
			if(waveItem.clazz  == Character.CharacterClasses.Thrower)
			{
				targets = SWBossTargets;
			}
			
			break;
		case NPCsWaves.AiSpawnPos.S:
			c.transform.position = SSpawner.transform.position;
			targets = STargets;
			if(waveItem.clazz == Character.CharacterClasses.Thrower)
			{
				targets = SBossTargets;
			}
			
			break;
		
		// World spawns at the wave item's own position and uses the south targets.
		case NPCsWaves.AiSpawnPos.World:
			c.transform.position = waveItem.pos;
			targets = STargets;
			break;
		}
		
		
		
		//-----
		Target target = targets[Random.Range(0,1000)%targets.Length];
		
		// Rolls again once when the target matches the previous spawn's, so repeats are rarer but
		// can still happen.
		if(target == prevSuggestedTarget)
		{
			target = targets[Random.Range(0,1000)%targets.Length];
		}
		
		prevSuggestedTarget = target;
		c.NPC_AI_Behaviour.WallTarget = target;
		c.SendMessage("OnIdle");
		
		float dir = 1.0f;
		
		if(Random.Range(0,1000)%2 == 0)
		{
			dir = -1.0f;
		}
		
		float dir2 = 1.0f;
		
		if(Random.Range(0,1000)%2 == 0)
		{
			dir2 = -1.0f;
		}
		
		
		// Each axis gets (roll % 10) times 0.4 with a random sign, so up to 3.6 units. For
		// example, a roll of 537 gives 7 × 0.4 = 2.8.
		Vector3 spawnOffset = new Vector3(Random.Range(0,1000)%10*0.4f*dir,0,Random.Range(0,1000)%10*0.4f*dir2);
		
		c.transform.position+= spawnOffset;
		
		return c;	
	}
	
	
	#endregion PublicMethods

	#region PrivateMethods
	
	public Target GetCloserWallTarget(Vector3 npcPos)
	{
		float dis = 1000000.0f;
		// Finds the nearest target in the five wall sets by squared distance. ETargets must be
		// non-empty because its first entry is the starting guess. The boss target sets are not
		// searched.
		Target tar = ETargets[0];
		
		for(int i = 0; i < ETargets.Length; i++)
		{
			float sqrDist = (npcPos - ETargets[i].transform.position).sqrMagnitude;
			if(sqrDist<dis)
			{
				dis = sqrDist;
				tar = ETargets[i];
			}
		}
		
		for(int i = 0; i < WTargets.Length; i++)
		{
			float sqrDist = (npcPos - WTargets[i].transform.position).sqrMagnitude;
			if(sqrDist<dis)
			{
				dis = sqrDist;
				tar = WTargets[i];
			}
		}
		
		for(int i = 0; i < STargets.Length; i++)
		{
			float sqrDist = (npcPos - STargets[i].transform.position).sqrMagnitude;
			if(sqrDist<dis)
			{
				dis = sqrDist;
				tar = STargets[i];
			}
		}
		
		for(int i = 0; i < SETargets.Length; i++)
		{
			float sqrDist = (npcPos - SETargets[i].transform.position).sqrMagnitude;
			if(sqrDist<dis)
			{
				dis = sqrDist;
				tar = SETargets[i];
			}
		}
				
		for(int i = 0; i < SWTargets.Length; i++)
		{
			float sqrDist = (npcPos - SWTargets[i].transform.position).sqrMagnitude;
			if(sqrDist<dis)
			{
				dis = sqrDist;
				tar = SWTargets[i];
			}
		}
		
		
		return tar;
		
	}
	
	
	private int HowManyGirlsGrabbed()
	{
		return 0;
	}
	
	private void OnExitGame()
	{
		// Hides every active NPC except the pianist. The lists are left unchanged.
		foreach(Character c in activeNpcs)
		{
			if(!c.IsPianist)
			{
				c.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	private void OnNotifyAttackPlayer()
	{
		lastAttackToPlayerTime = TimeManager.Instance.MasterSource.TotalTime;
	}
	
	private void OnNotifyAttackPianist()
	{
		lastAttackToPianistTime = TimeManager.Instance.MasterSource.TotalTime;
	}
	
	private void OnNotifyBossFinishedAttack()
	{
		lastBossAttackFinishTime = TimeManager.Instance.MasterSource.TotalTime;
	}
	
	void OnFinishedBlinking(GameObject npcGo)
	{
		// The object is activated around the broadcast so its hierarchy is live when
		// DeadCharacterFinishedBlinking is sent. It is then deactivated and returned to the
		// sleeping pool.
		npcGo.SetActiveRecursively(true);
		Character c = npcGo.GetComponent<Character>();
		
		npcGo.BroadcastMessage("DeadCharacterFinishedBlinking", npcGo, SendMessageOptions.DontRequireReceiver);
		
		npcGo.SetActiveRecursively(false);
		
		activeNpcs.Remove(c);
		sleepingNpcs.Add(c);
	}
	
	void OnAxeExplosion()
	{
		// Hides the hint and records the hide time, which starts the 2s delay before it can show
		// again.
		if(hintShown == true)
		{
			hintShown = false;
			lastCleaverHintHideTime = TimeManager.Instance.MasterSource.TotalTime;
			interfaces.SendMessage("HideCleaverThinking");
		}
	}
	
	void UpdateCleaverHint()
	{
		float t = TimeManager.Instance.MasterSource.TotalTime;
		int elementClose = 0;
		foreach(Character c in activeNpcs)
		{
			if(c.IsDead || 
				c.transform.position.y < 1.9f)
			{
				continue;
			}
			
			if(c.DistanceFromPlayer < 3.75f)
			{
				elementClose++;
			}
		}
		
		// The hint shows when two or more living roof NPCs are within 3.75 of the player, but not
		// within 2s of the last hide. It hides only when none are close and it has been more than
		// 3s since two or more were.
		if(elementClose >= 2)
		{
			lastCleaverHintShowTime = t;
			
			if(hintShown == false && t- lastCleaverHintHideTime > 2.0f)
			{
				hintShown = true;
				interfaces.SendMessage("ShowCleaverThinking");
			}
		}
		else if(t-lastCleaverHintShowTime > 3.0f && elementClose <= 0 && hintShown == true)
		{
			hintShown = false;
			lastCleaverHintHideTime = t;
			interfaces.SendMessage("HideCleaverThinking");
		}
	}
	
	private void Awake()
	{		
		// Passing true includes inactive children.
		npcs = this.gameObject.GetComponentsInChildren<Character>(true);
		activeNpcs = new List<Character>(npcs.Length);
		sleepingNpcs = new List<Character>(npcs.Length);
		
		
		playerGO = GameObject.FindGameObjectWithTag("Player");
		playerChar = playerGO.GetComponent<Character>();
		
		playerCombatLogic = playerGO.GetComponent<PlayerCombatLogic>();
		
		entrancePositionsData = new EntrancePositions();
		
		npcWaves = GetComponent<NPCsWaves>();
	}
	
	private void OnLevelStarted()
	{
		gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();
		
		interfaces = GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>();
	}
	
	private void Start() 
	{
		foreach(Character c in npcs)
		{
			sleepingNpcs.Add(c);
		}
		
		swapLeftAndRight = Random.Range(0,1000)%2 == 0;
	}
	
	private void Update() 
	{
		UpdateNpcSeparation();
		
		bool cleaverHint = false;
		
		// gameManager stays null until OnLevelStarted, so no hint is shown before then.
		if(gameManager != null)
		{
			cleaverHint = (gameManager.CurrentDifficult == AS2_GameManager.GameDifficults.Easy ||
							gameManager.CurrentDifficult == AS2_GameManager.GameDifficults.Medium) && 
							playerCombatLogic.HasCleavers;
		}

		if(cleaverHint)
		{
			UpdateCleaverHint();
		}
	}
	#endregion PrivateMethods
	
    /// <summary>
    /// This is a value type, so EntrancePositionsData hands out a copy.
    /// </summary>
    public struct EntrancePositions
    {
        public Vector3 entranceDoorCenter;
        public Vector3 entranceDoorLeft;
        public Vector3 entranceDoorRight;
        public Vector3 entranceLeft;
        public Vector3 entranceRight;
    }
    
}
