/*
 * Resolves melee, thrown and area hits for whichever character carries this component, and turns
 * the human player's button-press timestamps into movement orders. Each frame, and only for the
 * human player, LateUpdate checks the cleaver special, then HandleAttacks, then block and grab or
 * throw. Each accepted action is sent as an OnExecuteMovement message. When a move reaches its hit
 * point, OnCalculateAttackResult (player) or OnCalculateAttackResultNPC (AI) reads the previous
 * movement's range and angle, picks targets from NPCsManager.ActiveNpcs and sends OnNotifyHit or
 * OnNotifyHasBlocked, recording the outcome in currentHitType. movelistManager and gameManager are
 * only assigned in OnLevelStarted, so input handling and splash methods need that message first.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerCombatLogic : MonoBehaviour
{

//VARS
    //refs

    protected PlayerInputs inputs;
    protected BaseAnimations animComp;
    protected PlayerKinematics kinematics;
    protected MovelistManager movelistManager;
    protected CameraShakeManager cameraShakeManager;
	/// <summary>
	/// Assigned in OnLevelStarted; gates the special move on gameplay start time and receives the
	/// accuracy message from radial damage.
	/// </summary>
	protected AS2_GameManager gameManager;
	protected NPCsManager npcsManager;
	protected Character character;

	/// <summary>
	/// Character on the object tagged "Player", found in Awake; on the human player itself this is
	/// its own Character.
	/// </summary>
	protected Character humanPlayerRef;
	protected NPC_AI_Behaviour npcAIBehaviour;
	protected ObjectsManager objectsManager;
	protected RageController rageCtrl;
    //state


    protected bool canTurn;
    /// <summary>
    /// Count of specials used; LateUpdate increments it once per special and compares it with
    /// maxSpecials.
    /// </summary>
    protected int specialDones;
    protected Vector3 playerVelocity = Vector3.zero;
    protected Vector3 forcedVelocity = Vector3.zero;
   	/// <summary>
   	/// Reset to Miss at the start of each attack resolution; once Blocked is set in a resolution, a
   	/// later hit does not overwrite it.
   	/// </summary>
   	protected MovelistManager.HitTypes currentHitType = MovelistManager.HitTypes.Miss;
   	protected int maxSpecials=3;

//PROPERTIES

	public bool HasCleavers
	{
		// With maxSpecials at 3, this turns false after the third special (specialDones 3 < 3
		// fails).
		get { return specialDones < maxSpecials; }
	}

	public bool CanTurn
	{
		// Refreshed by UpdateCanTurn from LateUpdate, so it only changes on the human player.
		get { return canTurn; }
	}

	public Vector3 PlayerVelocity
	{
		get { return playerVelocity; }
	}

	public MovelistManager.HitTypes CurrentHitType
	{
		get { return currentHitType; }
	}
//METHODS

	public bool CheckCloseShot(MovelistManager.HitData hitData)
	{
		// First keeps NPCs at or above ground height, alive and nearer than 1.96 to the player,
		// then picks the one with the smallest angle from this forward. It sends that NPC a
		// delayed hit and reports whether one was found.
		List <Character> activeNpcs = new List<Character>();
		foreach(Character npcTemp in npcsManager.ActiveNpcs)
		{
			if(npcTemp.transform.position.y >=0 && !npcTemp.IsDead && npcTemp.DistanceFromPlayer < 1.96f)
			{
				activeNpcs.Add(npcTemp);
			}
		}
		// Starting at 90 limits the pick to the front half; an NPC at 100 degrees is never chosen.
		// Because the test is <=, an equal angle later in the list wins.
		float angle = 90.0f;
		Vector3 toNpc;
		float angleTemp;
		Character closerNpc = null;
		foreach (Character npcTemp in activeNpcs)
		{
			toNpc = npcTemp.transform.position - transform.position;
			angleTemp = Vector3.Angle(toNpc, transform.forward);
			if (angleTemp <= angle)
			{
				closerNpc = npcTemp;
				angle = angleTemp;
			}
		}
		if (closerNpc != null)
		{
			closerNpc.SendMessage("OnNotifyHitDelayed",hitData);
		}
		return (closerNpc!=null);
	}
//MESSAGES

	private void OnCalculateAttackResult()
	{
		// Resolves the human player's finished move. A single-target move grabs a bottle, or hits
		// or grabs the best NPC, or else grabs the best object. A multi-target move hits every NPC
		// inside the range and cone.
		MovelistManager.Movement prevMovement = character.PrevMovement;
		float atkAttackRange = prevMovement.moveData.range;
		float atkAngleRange = prevMovement.moveData.angle;
		
		// The single-target branch never changes this, so it stays Miss for grabs and single hits.
		currentHitType=MovelistManager.HitTypes.Miss;
		//SPECIAL BOSS MOVE
		if (prevMovement.moveData.moveType == MovelistManager.MoveTypes.specialMoveTwo)
		{
			// Finishing specialMoveTwo closes the rage animation and shakes the camera; hit
			// resolution below still runs.
			rageCtrl.SendMessage("OnRageAnimationFinished");
			cameraShakeManager.SendMessage("OnCameraFixedShake",CameraShakeManager.ShakeType.BigBossShake);
		}
		//CHECK NPC HIT
		if (!prevMovement.moveData.canHitMultipleTargets)
		{
			//GRAB AN OBJECT
			if (character.TryToCatchBottle)
			{
				// TryToCatchBottle is set by the grab branch of LateUpdate when the nearest object
				// there was a bottle.
				SAB2_Object closerObject = objectsManager.GetCloserBottle(prevMovement.moveData.range,character);
				if (closerObject != null)
				{
					gameObject.SendMessage("OnNotifyHasGrabbedObject", closerObject);
				}
			}
			else
			{
				//TRY TO GRAB A NPC
				Character closerNpc = GetCloserNPCInRange (prevMovement.moveData.range, prevMovement.moveData.angle, prevMovement.moveData);
                // The hit is always delivered first; a grab move then also tells this object it
                // now holds the NPC.
                if (closerNpc != null)
                {
					MovelistManager.HitData hitData = new MovelistManager.HitData();
					hitData.moveData = prevMovement.moveData;
					hitData.hitByWho = character;
					hitData.whoWasHit = closerNpc;
                    hitData.hitDirection = (closerNpc.transform.position - character.transform.position).normalized;
                    closerNpc.gameObject.SendMessage ("OnNotifyHit", hitData);
					//GRAB BEGGIN
                    if (prevMovement.moveData.moveType == MovelistManager.MoveTypes.grab) 
					{
						gameObject.SendMessage ("OnNotifyHasGrabbed", hitData);
					}
				} 
				else
				{
					// With no NPC in reach, the same range and angle are used to look for an
					// object to grab.
					SAB2_Object closerObject = objectsManager.GetCloserActiveObjectInRange (prevMovement.moveData.range, prevMovement.moveData.angle,character,false);
					
					if (closerObject !=null) 
					{
						gameObject.SendMessage ("OnNotifyHasGrabbedObject", closerObject);
					}
				}  
			}
		}
		else
		{
			
			// Iterates a copy, so changes to ActiveNpcs made while hits are delivered do not
			// disturb this loop.
			List <Character> activeNpcs = new List<Character>(npcsManager.ActiveNpcs);
			foreach(Character npcTemp in activeNpcs)
			{
				//DISABLED NPCS
				bool isDead = npcTemp.IsDead;

				float maxDistance = atkAttackRange;
				if(npcTemp.IsBigBoss)
				{
					// Gives bosses extra reach, for example range 1.5 becomes 1.7.
					maxDistance+=0.2f;
				}
				if( isDead || npcTemp.DistanceFromPlayer > maxDistance ) continue;
				//TARGETS
				
				//Save Hit Data
				Vector3 toNpc = (npcTemp.transform.position - character.transform.position).normalized;
				float   angleTemp = Vector3.Angle(transform.forward,toNpc);

				// An NPC closer than 0.5 is hit whatever its angle, so targets standing inside the
				// player are not missed.
				if(angleTemp <= atkAngleRange || npcTemp.DistanceFromPlayer < 0.5f)
				{
					MovelistManager.HitData hitData = new MovelistManager.HitData();
					hitData.moveData = prevMovement.moveData;
					hitData.hitByWho = character;
					hitData.whoWasHit = npcTemp;
					hitData.hitDirection = toNpc;

					//BLOCKED & HIT
					if(npcTemp.IsBlocking && !prevMovement.moveData.unblockable)
					{
						currentHitType = MovelistManager.HitTypes.Blocked;
						npcTemp.gameObject.SendMessage("OnNotifyHasBlocked",hitData);
					}
					else
					{
						//hit and block have same icon
						if(currentHitType != MovelistManager.HitTypes.Blocked)
						{
							currentHitType = MovelistManager.HitTypes.Hit;
						}
						npcTemp.gameObject.SendMessage("OnNotifyHit",hitData);
					}
					if (prevMovement.moveData.moveType == MovelistManager.MoveTypes.specialMoveOne)
					{
						// specialMoveOne stops at the first NPC that qualifies in list order,
						// which is not necessarily the nearest.
						break;
					}
				}

			}
		}
	}
	private void OnCalculateAttackResultNPC()
	{
		// Resolves an AI's finished move against its CurrentTarget, then separately against the
		// human player. With no target it returns before touching currentHitType, so the previous
		// value stays. An object target is grabbed if still idle, otherwise the aim is dropped,
		// and the method returns without checking the player.
		MovelistManager.MoveData prevMoveData = character.PrevMovement.moveData;
		float atkAttackRange = prevMoveData.range;
		float atkAngleRange = prevMoveData.angle;
		Target currentTarget = npcAIBehaviour.CurrentTarget;
		if(currentTarget==null)
		{
			return;
		}

		currentHitType=MovelistManager.HitTypes.Miss;

		if (!currentTarget.IsACharacter)
		{
			SAB2_Object target = currentTarget.GetComponent<SAB2_Object>();
			if (target==null|| target.objectState != SAB2_Object.ObjectStates.idle)
			{
				Debug.Log("ERROR TARGET IS NOT IDLE ANYMORE");
				SendMessage("OnAimedObjectLost");
			}
			else
			{
				gameObject.SendMessage("OnNotifyHasGrabbedObject", target);
			}
			return;
		}
		else
		{
			//1 CHOOSE TARGET
			if(!currentTarget.IsHumanPlayer)
			{
				// Example with range 1.0: a pianist target gives 1.17, a boss gives 1.2, and one
				// that is both gives 1.37.
				float hitRange=atkAttackRange;
				if(currentTarget.IsACharacter && currentTarget.CharacterRef.IsPianist)
				{
					hitRange*=1.17f;
				}
				if(currentTarget.CharacterRef.IsBigBoss)
				{
					hitRange+=0.2f;
				}

				// NPC-versus-NPC hits check only distance to the target, with no angle test.
				if( character.distanceFromTarget <= hitRange )
				{
					//Save Hit Data
					MovelistManager.HitData hitData = new MovelistManager.HitData();
					hitData.moveData = prevMoveData;
					hitData.hitByWho = character;
					hitData.hitDirection = character.ToTargetDir;
					hitData.whoWasHit = currentTarget.CharacterRef;
					

					//BLOCKED & HIT
					if(currentTarget.CharacterRef.IsBlocking && !prevMoveData.unblockable)
					{
						currentHitType = MovelistManager.HitTypes.Blocked;
						currentTarget.gameObject.SendMessage("OnNotifyHasBlocked",hitData);
					}
					else
					{
						currentHitType = MovelistManager.HitTypes.Hit;
						currentTarget.gameObject.SendMessage("OnNotifyHit",hitData);
						// A grab on a girl only counts if, after OnNotifyHit, she reports being
						// grabbed by this character.
						if(	hitData.moveData.moveType == MovelistManager.MoveTypes.NPCGrabAttack && currentTarget.IsACharacter && currentTarget.CharacterRef.IsGirl)
						{
							if(currentTarget.CharacterRef.IsGrabbed && currentTarget.CharacterRef.grabbedBy==character)
							{
								gameObject.SendMessage("OnNotifyHasGrabbed",hitData);
							}
							else
							{
								Debug.Log("MISSED GIRL DURING GRAB");
							}
						}
					}
				}
			}
		}
		//2 CHOOSE HUMAN PLAYER TARGET
		bool isHumanPlayerHitSafe = humanPlayerRef.IsHeavyHitSafe || humanPlayerRef.IsDoingSpecialMove;
		// This runs after the NPC-target branch, so one swing can hit both an NPC and the player.
		// The angle allowance is 1.2 times the move's angle, for example 60 becomes 72. Nothing
		// happens while the player is heavy-hit safe or doing a special, or for NPCGrabItem moves.
		if(!isHumanPlayerHitSafe && character.DistanceFromPlayer <= atkAttackRange && character.AngleToPlayer <= atkAngleRange*1.2f && prevMoveData.moveType != MovelistManager.MoveTypes.NPCGrabItem)
		{
			//Save Hit Data
			MovelistManager.HitData hitData = new MovelistManager.HitData();
			hitData.moveData = character.PrevMovement.moveData;
			hitData.hitByWho = character;
			hitData.whoWasHit = humanPlayerRef;
			hitData.hitDirection = (humanPlayerRef.transform.position - character.transform.position).normalized;
			

			//BLOCKED & HIT
			if(humanPlayerRef.IsBlocking && !hitData.moveData.unblockable)
			{
				currentHitType = MovelistManager.HitTypes.Blocked;
				humanPlayerRef.gameObject.SendMessage("OnNotifyHasBlocked",hitData);
			}
			else
			{
				//hit and block have same icon
				if(currentHitType != MovelistManager.HitTypes.Blocked)
				{
					currentHitType = MovelistManager.HitTypes.Hit;
				}
				humanPlayerRef.gameObject.SendMessage("OnNotifyHit",hitData);

				if(	hitData.moveData.moveType == MovelistManager.MoveTypes.NPCGrabAttack)
				{
					// Unlike the girl case, a grab on the player is confirmed without checking the
					// player's grabbed state.
					gameObject.SendMessage("OnNotifyHasGrabbed",hitData);
				}
			}
		}
	}
	/// <summary>
	/// Hits characters near a thrown body with the NPCSplash move, inside its range and within its
	/// angle of the body's backward direction. The human player is included unless he is the thrown
	/// one. Anyone heavy-hit safe, grabbed, or who threw the body is skipped, and hits are credited
	/// to the thrower. The objects manager is always told the landing point afterwards.
	/// </summary>
	private void CheckSplashDamage(Character thrownCharacter)
	{
		// The Movement only carries the move data looked up for the splash.
		MovelistManager.Movement splash = new MovelistManager.Movement();
		splash.moveData = movelistManager.GetMoveData(MovelistManager.MoveTypes.NPCSplash);

		List <Character> activeNpcs = new List<Character>(npcsManager.ActiveNpcs);
		if(!thrownCharacter.IsHumanPlayer)
		{
			activeNpcs.Add(humanPlayerRef);
		}


		foreach(Character npcTemp in activeNpcs)
		{
 			if(npcTemp.IsHeavyHitSafe || npcTemp.IsGrabbed || thrownCharacter.LastHitData.hitByWho==npcTemp)
			{
				continue;
			}
			Vector3 toNpc = npcTemp.transform.position - thrownCharacter.transform.position;
			float distance = toNpc.magnitude;
			toNpc.Normalize();
			//check distance
			if(distance > splash.moveData.range)
			{
				continue;
			}
			//check angle
			float   angleTemp = Vector3.Angle(-thrownCharacter.transform.forward,toNpc);

			// This test is strict, so a character exactly at the angle limit is excluded, unlike
			// the <= tests elsewhere.
			if(angleTemp < splash.moveData.angle)
			{
				MovelistManager.HitData hitData = new MovelistManager.HitData();
				hitData.moveData = splash.moveData;
				hitData.hitByWho = thrownCharacter.LastHitData.hitByWho;
				hitData.whoWasHit = npcTemp;
				// Targets are pushed along the thrown body's flight direction.
				hitData.hitDirection = thrownCharacter.ForcedVelocity.normalized;
				npcTemp.gameObject.SendMessage("OnNotifyHit",hitData);
			}

		}
		objectsManager.SendMessage("OnNotifySplashDamage",thrownCharacter.transform.position);
	}

	/// <summary>
	/// Picks the throw move data by thrower (human player or NPC) and object type (bottle or larger
	/// object). It then hits every eligible character within the object's radius of the landing
	/// point. Blocking targets block unless the move is unblockable.
	/// </summary>
	private void CheckObjectSplashDamage(SAB2_Object thrownObject)
	{
		MovelistManager.Movement splash = new MovelistManager.Movement();
		if(thrownObject.GrabbedBy.IsHumanPlayer)
		{
			if(thrownObject.objectType == SAB2_Object.ObjectTypes.bottle)
			{
				splash.moveData = movelistManager.GetMoveData(MovelistManager.MoveTypes.throwSmallObject);
			}
			else
			{
				splash.moveData = movelistManager.GetMoveData(MovelistManager.MoveTypes.throwBigObject);
			}
		}

		else
		{
			if(thrownObject.objectType == SAB2_Object.ObjectTypes.bottle)
			{
				splash.moveData = movelistManager.GetMoveData(MovelistManager.MoveTypes.NPCThrowSmallObject);
			}
			else
			{
				splash.moveData = movelistManager.GetMoveData(MovelistManager.MoveTypes.NPCThrowBigObject);
			}
		}

		
		
		List <Character> activeNpcs = new List<Character>(npcsManager.ActiveNpcs);
		if(!thrownObject.GrabbedBy.IsHumanPlayer)
		{
			activeNpcs.Add(humanPlayerRef);
		}

		Vector3 posTemp = thrownObject.transform.position;
		foreach(Character npcTemp in activeNpcs)
		{
 			if(npcTemp.IsHeavyHitSafe || npcTemp.IsGrabbed || thrownObject.GrabbedBy==npcTemp)
			{
				continue;
			}
			// Only the object's position is flattened to ground height; a target above the ground
			// therefore measures farther away.
			posTemp.y=0;
			Vector3 toNpc = npcTemp.transform.position - posTemp;
			float distance = toNpc.magnitude;
			toNpc.Normalize();
			//check distance
			float thrownObjectRadius = thrownObject.Radius; 
			float distanceFromPlayer=(npcTemp.transform.position-thrownObject.GrabbedBy.transform.position).magnitude;
			if(distanceFromPlayer<1)
			{
				// Targets within 1 unit of the thrower get a larger radius; for example, radius
				// 0.8 becomes 1.36.
				thrownObjectRadius*=1.7f;
			}
			
			if(distance > thrownObjectRadius)
			{
				continue;
			}
			MovelistManager.HitData hitData = new MovelistManager.HitData();
			hitData.moveData = splash.moveData;
			hitData.hitByWho = thrownObject.GrabbedBy;
			hitData.whoWasHit = npcTemp;
			hitData.hitDirection = thrownObject.LaunchDir;

			Debug.Log("QUI"+(npcTemp.IsBlocking)+"unblocka"+splash.moveData.moveType);
			if(npcTemp.IsBlocking && !splash.moveData.unblockable)
			{
				npcTemp.gameObject.SendMessage("OnNotifyHasBlocked",hitData);
			}
			else
			{
				npcTemp.gameObject.SendMessage("OnNotifyHit",hitData);
			}
			// Sent once per character reached, so a throw that hits three characters sends it
			// three times.
			thrownObject.SendMessage("OnNotifyHasHit");
			
		}
		// Only larger objects trigger the objects manager's splash; bottles do not.
		if (thrownObject.objectType != SAB2_Object.ObjectTypes.bottle)
		{
			objectsManager.SendMessage("OnNotifySplashDamage",thrownObject.transform.position);
		}
		
	}
	
	/// <summary>
	/// Applies an area hit around impactPos to every active NPC, and to the human player when
	/// damagePlayer is set, skipping the dead and whoMadeIt. Damage falls off with distance. The
	/// accuracy message goes out once if any target was hit and the maker was the human player.
	/// </summary>
	public void CheckRadialDamage(Vector3 impactPos, float radius,Character whoMadeIt,MovelistManager.HitData hitData,bool damagePlayer)
	{
		bool wasMadeByHP =false;
		List <Character> activeNpcs = new List<Character>(npcsManager.ActiveNpcs);
		if(damagePlayer)
		{
			activeNpcs.Add(humanPlayerRef);
		}
		MovelistManager.Movement splash = new MovelistManager.Movement();
		splash.moveData = movelistManager.GetMoveData(MovelistManager.MoveTypes.RadialSplash);
		//SET DEFAULT DAMAGE
		float defaultDamage=hitData.moveData.damage;
		foreach(Character npcTemp in activeNpcs)
		{
			//EXCLUDE DEAD AND WHO MADE IT
 			if(npcTemp.IsDead || whoMadeIt == npcTemp)
			{
				continue;
			}
			Vector3 toNpc = npcTemp.transform.position - impactPos;
			float distance = toNpc.magnitude;
			if(npcTemp.IsHumanPlayer)
			{
				if(hitData.weaponType==WeaponsManager.WeaponTypes.BossBomb)
				{
					// Stretching the player's distance shrinks his effective radius; with radius
					// 5, a BossBomb reaches him only within about 3.84, other weapons within about
					// 3.96.
					distance*=1.301f;

				}
				else
				{
					distance*=1.262f;
				}
			}
			toNpc.Normalize();
			//check distance
			if(distance <= radius)
			{
				//0,2 is the range of full damage
				if(distance > radius*0.2f)
				{
					//objectDamage is reduced more you're far from split point. damage is divided by 2 before
					hitData.moveData.damage=defaultDamage - distance*(defaultDamage*0.5f)/radius;
				}
				else
				{
					hitData.moveData.damage=defaultDamage;
				}
				
				hitData.hitDirection= toNpc;
				// whoMadeIt may be null, for example for hazards with no owner, so it is checked
				// before use.
				if(whoMadeIt != null && whoMadeIt.IsHumanPlayer)
				{
					wasMadeByHP=true;
				}
				//DO DAMAGE
				npcTemp.gameObject.SendMessage("OnNotifyHit",hitData,SendMessageOptions.DontRequireReceiver);
				
			}
			
		}
		if(wasMadeByHP)
		{
			gameManager.SendMessage("OnAccuracyShootHit");
		}
	}

    /// <summary>
    /// Tagged objects "NPCsManager", "Player" and "ObjectsManager" must exist when this runs.
    /// NPC_AI_Behaviour may be absent on the player; it is only read in the NPC result path.
    /// </summary>
    private void Awake()
    {
        inputs = gameObject.GetComponent<PlayerInputs>();
        animComp = gameObject.GetComponent<BaseAnimations>();
        kinematics = gameObject.GetComponent<PlayerKinematics>();

		npcAIBehaviour = gameObject.GetComponent<NPC_AI_Behaviour>();
		npcsManager = GameObject.FindGameObjectWithTag("NPCsManager").GetComponent<NPCsManager>();
		character = gameObject.GetComponent<Character>();
		humanPlayerRef = GameObject.FindGameObjectWithTag("Player").GetComponent<Character>();
		objectsManager =GameObject.FindGameObjectWithTag("ObjectsManager").GetComponent<ObjectsManager>();

		rageCtrl = gameObject.GetComponent<RageController>();
    }

    /// <summary>
    /// Both managers live on the object tagged "GameManagers". LateUpdate and the splash methods
    /// dereference them, so they must not run before this message arrives.
    /// </summary>
    private void OnLevelStarted()
    {
        movelistManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<MovelistManager>();
		gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();
    }


    private void Start()
    {
        cameraShakeManager = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShakeManager>();
    }



    private void UpdateCanTurn()
    {
        
        bool isLastFrameOfAttacking = animComp.IsEndOfAttack();
        // Turning is allowed while idle, running, shooting, or on the last frame of an attack.
        canTurn = animComp.IsIdle() || animComp.IsRunning() || isLastFrameOfAttacking || animComp.IsShooting();
    }

	/// <summary>
	/// Each press time counts as fresh for a short window: 0.15 s for punch, block and grab, 0.22 s
	/// for the special. For example, punch pressed at 10.00 is still a punch at 10.10 but not at
	/// 10.20. blockIsPressed uses a positive zPressTime instead, so it stays true while block is
	/// held.
	/// </summary>
	private void LateUpdate()
	{
		if(!character.IsHumanPlayer)
		{
			return;
		}
		UpdateCanTurn();
		float now = TimeManager.Instance.MasterSource.TotalTime;
		bool isPunch = now - inputs.xPressTime < 0.15f;
		bool isBlock = now - inputs.zPressTime < 0.15f;
		bool isSpecial = now - inputs.spPressTime < 0.22f;
		
		bool blockIsPressed = inputs.zPressTime > 0;
		bool isGrab = now - inputs.cPressTime < 0.15f;
		bool isGrabbing = character.IsGrabbingSomething;

		if (isSpecial)
		{
			// The special needs charges left, a started gameplay clock, more than 1 s since
			// gameplay start, and no attack already under way.
			bool can = specialDones < maxSpecials && gameManager.StartGameplayTime >0 && now - gameManager.StartGameplayTime > 1;
			bool isStarted = character.IsAttacking || character.IsAttackingCharge;
			if(can && !isStarted)
			{
				MovelistManager.Movement ord1 = new MovelistManager.Movement();
				ord1.moveData = movelistManager.GetMoveData(MovelistManager.MoveTypes.attackOne);
				ord1.forcedDirection = transform.forward;
				
				
				Character closerNpc = GetCloserNPCInRange( 1.9f, 100.0f, ord1.moveData);
				if(closerNpc != null)
				{
					// ToPlayerDir points from the NPC to the player, so negating it faces the
					// player toward the NPC.
					ord1.forcedDirection= closerNpc.ToPlayerDir * -1;
				}				
				gameObject.SendMessage("OnExecuteMovement",ord1);
				specialDones++;
				// A special consumes the frame, so no attack, block or grab is processed with it.
				return;
			}
		}

		//HIT
		if(HandleAttacks())
		{
			// An attack order also consumes the frame, skipping block and grab.
			return;
		}
		//END HIT

		//BLOCK
		if (blockIsPressed)
		{
			// Blocking may start from idle, running, a non-special charge or the end of an attack,
			// never while holding something. The block order is resent every frame the button
			// stays held and the conditions hold.
			bool canBlock = ((animComp.IsIdle() || animComp.IsRunning() || (animComp.IsAttackCharge() &&!character.IsDoingSpecialMove )|| animComp.IsEndOfAttack()) && !isGrabbing); 

			MovelistManager.Movement ord1 = new MovelistManager.Movement();
			//START BLOCK
			if (canBlock)
			{
				//start block
				ord1.moveData = movelistManager.GetMoveData(MovelistManager.MoveTypes.block);
				ord1.forcedDirection= transform.forward;
				gameObject.SendMessage("OnExecuteMovement",ord1);
			}
			//ELSE IS NOT IDLE
		}
		else if(animComp.IsBlocking())
		{
			//STOP BLOCK
			gameObject.SendMessage("OnEndBlock");
		}

		//END BLOCK
		//GRAB
		if(isGrab || isBlock || isPunch)
		{
			// Any of the three presses enters here, but a new grab needs the grab button. While
			// something is already held, any of the three presses throws it from idle or running.
			bool canGrab =((animComp.IsIdle() || animComp.IsRunning() ||animComp.IsEndOfAttack()) && !isGrabbing); 
			
			if(canGrab && isGrab) 
			{
				MovelistManager.Movement order = new MovelistManager.Movement();
				
				order.moveData=movelistManager.GetMoveData(MovelistManager.MoveTypes.grab);
				// Cleared on every grab and set again only when the nearest object is a bottle, so
				// OnCalculateAttackResult takes the bottle path just for that case.
				character.TryToCatchBottle=false;
				
				//get toforward direction
				Character closerNpc1 = GetCloserNPCInRange(1.5f, 120f, order.moveData);
				if(closerNpc1!=null)
				{
					order.forcedDirection = closerNpc1.ToPlayerDir*-1;
				}
				else
				{
					SAB2_Object closerObject = objectsManager.GetCloserActiveObjectInRange(order.moveData.range,order.moveData.angle,character,true);
					if(closerObject != null)
					{
						Debug.Log("closer object is"+closerObject.objectType);
						order.forcedDirection = (closerObject.transform.position -character.transform.position).normalized;
						character.TryToCatchBottle = closerObject.objectType == SAB2_Object.ObjectTypes.bottle;
					}
					else
					{
						order.forcedDirection=transform.forward;
					}
				}
				gameObject.SendMessage("OnExecuteMovement",order);
			}
			else if(isGrabbing)
			{
				
				if(character.IsIdle || character.IsRunning)
				{
					MovelistManager.Movement order = new MovelistManager.Movement();
					
					// A throw aims at the best NPC within 5 units and 100 degrees, otherwise an
					// object within 2 units and 30 degrees, otherwise straight ahead.
					order.moveData=movelistManager.GetMoveData(MovelistManager.MoveTypes.throwAnNPC);
	
					//get toforward direction
					Character closerNpc1 = GetCloserNPCInRange(5f,100f , order.moveData);
					if(closerNpc1!=null)
					{
						order.forcedDirection = closerNpc1.ToPlayerDir*-1;
					}
					else
					{
						SAB2_Object closerObject = objectsManager.GetCloserActiveObjectInRange(2f,30f,character,false);
						if(closerObject != null)
						{
							order.forcedDirection = (closerObject.transform.position -character.transform.position).normalized;
						}
						else
						{
							order.forcedDirection=transform.forward;
						}
					}
					gameObject.SendMessage("OnExecuteMovement",order);
				}
			}
			//ELSE IS NOT IDLE
		}
		//END GRAB
	}
	
//METHODS	
	protected Character GetCloserNPCInRange(float range, float angle, MovelistManager.MoveData moveData)
	{
	
			// Filters the active NPCs, then returns the one with the smallest angle from this
			// forward within the given angle, or null. Distance is read from each NPC's
			// DistanceFromPlayer. Girls are skipped unless the move is a grab made by an NPC, and
			// for grabs NPCs that cannot be grabbed are skipped too.
			Character closerNpc = null;
		List <Character> activeNpcs = new List<Character>();

		//CHECK GIRLS GRABBING
		bool excludeGirls = (moveData.moveType != MovelistManager.MoveTypes.grab || character.IsHumanPlayer);
		foreach(Character npcTemp in npcsManager.ActiveNpcs)
		{
			bool cannotGrabNPC = (moveData.moveType == MovelistManager.MoveTypes.grab && !npcTemp.CanBeGrabbed);
			bool isDistanceOver = npcTemp.DistanceFromPlayer > range;

			if( cannotGrabNPC || isDistanceOver || npcTemp.IsHeavyHitSafe || npcTemp.IsGrabbed || npcTemp.IsDead || npcTemp.IsPianist || ( npcTemp.IsGirl && excludeGirls))
			{
				continue;
			}
			activeNpcs.Add(npcTemp);
		}
		float closerAngle = angle;

		foreach (Character npcTemp in activeNpcs)
		{
			Vector3 toNpc = npcTemp.transform.position - transform.position;
			float angleTemp = Vector3.Angle(toNpc, transform.forward);
			if (angleTemp <= closerAngle)
			{
				closerNpc = npcTemp;
				closerAngle = angleTemp;
			}
		}
		return closerNpc;
	}

	/// <summary>
	/// Returns the nearest active NPC by horizontal distance from this object, or the human player
	/// if none remains. A Nordist looks only for Sudists and the reverse; any other class, or a
	/// dead human player, turns the class filter off.
	/// </summary>
	public Character GetCloserNPC(Character fromNpc)
	{
		Character closerNpc = null;
		List <Character> activeNpcs = new List<Character>();
		Character.CharacterClasses charClass = Character.CharacterClasses.Player;
		if(fromNpc.characterClass == Character.CharacterClasses.Nordist)
		{
			charClass = Character.CharacterClasses.Sudist;
		}
		if(fromNpc.characterClass == Character.CharacterClasses.Sudist)
		{
			charClass = Character.CharacterClasses.Nordist;
		}
		foreach(Character npcTemp in npcsManager.ActiveNpcs)
		{
			bool notEnemyClass = npcTemp.characterClass!= charClass && charClass!= Character.CharacterClasses.Player && !humanPlayerRef.IsDead;

			// && binds tighter than ||, so the grabbed-item test pairs only with IsGrabbed.
			if(npcTemp.IsGrabbed && npcTemp.myGrabbableItem == fromNpc.grabbedRef || npcTemp == fromNpc || npcTemp.IsDead || npcTemp.IsEntrance || npcTemp.IsPianist || notEnemyClass)
			{
				continue;
			}
			
			activeNpcs.Add(npcTemp);
		}
		//distance
		float closerDist =10000.0f;
		foreach (Character npcTemp in activeNpcs)
		{
			Vector3 toNpc = npcTemp.transform.position - transform.position;
			toNpc.y=0;
			float dist = toNpc.magnitude;

			if (dist < closerDist)
			{
				closerDist = dist;
				closerNpc = npcTemp;
			}
		}
		if(closerNpc==null)
		{
			Debug.Log("NO NPCS AVAILABLE");
			return humanPlayerRef;
		}
		return closerNpc;


	}

	/// <summary>
	/// Picks a random eligible NPC, excluding girls and those grabbing a girl on top of
	/// GetCloserNPC's exclusions, with no class filter, and falls back to the human player.
	/// </summary>
	public Character GetRandomNPC(Character fromNpc)
	{
		Character closerNpc = null;
		List <Character> activeNpcs = new List<Character>();
		foreach(Character npcTemp in npcsManager.ActiveNpcs)
		{
			if(npcTemp.IsGrabbed && npcTemp.myGrabbableItem == fromNpc.grabbedRef || npcTemp == fromNpc || npcTemp.IsDead || npcTemp.IsEntrance || npcTemp.IsPianist||npcTemp.IsGrabbingAGirl|npcTemp.IsGirl)
			{
				continue;
			}
			
			activeNpcs.Add(npcTemp);
		}


		if(activeNpcs.Count>0)
		{
			// The integer Random.Range excludes 1000, so values run 0 to 999; with 3 candidates
			// the modulo gives index 0 slightly more often (334 of 1000).
			closerNpc = activeNpcs[Random.Range(0, 1000)%activeNpcs.Count];
		}
		else
		{
			closerNpc=humanPlayerRef;
		}
		return closerNpc;
		
	}
	protected SAB2_Object GetCloserObjectInRange(float range, float angle, MovelistManager.MoveData moveData)
	{
		return null;
	}

	
	/// <summary>
	/// Starts or chains the human player's punch combo and returns true when an order was sent. A
	/// combo is possible in the return phase of attackOne or attackTwo once its action has
	/// happened, and then chains to attackTwo or attackThree.
	/// </summary>
	protected bool HandleAttacks()
	{
		float now = TimeManager.Instance.MasterSource.TotalTime;
		bool isPunch = now - inputs.xPressTime < 0.15f;
		bool isHeavyPunch = now - inputs.xPressTime < 0.22f;

		bool isEndOfAttack = animComp.IsAttackReturn() && animComp.ActionTaken() && (character.CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.attackOne ||character.CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.attackTwo);

		bool isCombo = isEndOfAttack;

		bool canStartAttack = (animComp.IsIdle() || animComp.IsRunning() || isCombo) && !character.IsGrabbingSomething;

		bool triggerAttack = isPunch;

		//COND -> Can execute combo
		if(isCombo == true)
		{
			//prevent automatic attack
			triggerAttack = isHeavyPunch;
		}
		//END COND
		
		if(triggerAttack && canStartAttack)
		{
			MovelistManager.Movement order = new MovelistManager.Movement();
			// Defaults to the last input direction. A fresh attack then aims at the best NPC
			// within 1.9 units and 100 degrees, otherwise an object within 1.5 units and 90
			// degrees.
			order.forcedDirection = inputs.prevDirection;
			
			if(!isCombo)
			{
				//RESET FORCED DIRECTION
				Character closerNpc = GetCloserNPCInRange( 1.9f, 100.0f, order.moveData);
				if(closerNpc != null)
				{
					order.forcedDirection= closerNpc.ToPlayerDir * -1;
				}
				else
				{
					//RESET FOR BOTTLE
					SAB2_Object closerObject =objectsManager.GetCloserActiveObjectInRange( 1.5f, 90.0f,character,false);
					if(closerObject!=null)
					{
						order.forcedDirection = (closerObject.transform.position -character.transform.position).normalized;
					}
				}
			}
			//COND -> Just executed first attack, should execute second or third
			if(isCombo == true)
			{
				MovelistManager.Movement comboTemp = character.CurrentMovement;
				if(comboTemp.moveData.moveType == MovelistManager.MoveTypes.attackOne)
				{
					order.moveData = movelistManager.GetMoveData(MovelistManager.MoveTypes.attackTwo);
				}
				//else should be combo attack two
				else
				{
					// The combo window only opens after attackOne or attackTwo, so this else
					// branch follows attackTwo.
					order.moveData = movelistManager.GetMoveData(MovelistManager.MoveTypes.attackThree);
				}
				
			}
			//COND -> Start normal combo
			else
			{
				order.moveData = movelistManager.GetMoveData(MovelistManager.MoveTypes.attackOne);
			}
			//END COND
			gameObject.SendMessage ("OnExecuteMovement", order);
			
			// Marking the press as used makes now - xPressTime at least 1, outside both windows,
			// so one press cannot start two attacks.
			inputs.xPressTime = -1;
			return true;
			
		}
		return false;
	}
}
