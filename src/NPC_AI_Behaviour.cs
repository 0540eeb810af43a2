/*
 * Drives one enemy NPC's AI by reacting to Unity SendMessage notifications (OnMoveTo, OnHit,
 * OnStartBlock, OnNotifyDeath and others) and by running a nested state machine, AI_FSM, once per
 * LateUpdate. The outer behaviour picks a target and a planned move in wantedMovement, then
 * schedules a decision time in nextDecisionTime. When that time arrives, TakeAIDecision either
 * keeps the NPC approaching or sends OnExecuteMovement to perform the move. AI_FSM handles
 * per-state work: steering through the navigation and steering components, turning the public
 * direction vector, multi-phase teleporting and spreading NPCs across the entrance doors. Both
 * layers share fields, and all timing uses TimeManager's master TotalTime, with -1 meaning "not
 * scheduled". Start must run before LateUpdate, because it finds the managers by tag and then
 * builds the FSM, whose constructor reads sibling components.
 */
using System;
using UnityEngine;
using DALTETEC.Core.FSM;
using DALTETEC.Core.Timeflow;

using R = MovelistManager;

/// <summary>
/// Most entry points are parameterless message handlers called by name through SendMessage or
/// BroadcastMessage, so renaming one silently stops it from being called.
/// </summary>
public class NPC_AI_Behaviour : MonoBehaviour
{
	/// <summary>
	/// Void is -1 and is registered as a real FSM state, so the values that follow start at 0 with
	/// Idle.
	/// </summary>
	public enum AIState
	{
		Void = -1,
		Idle,
		Hit,
		MoveTo,
		Climb,
		Block,
		Entrance,
		Attack
	};

    /// <summary>
    /// Both flags are exposed read-only through IsTimeout and IsFinished; Start resets isTimeout to
    /// false.
    /// </summary>
    protected bool isTimeout;
	protected bool isFinished;

	protected PlayerCombatLogic combatLogic;
    protected MovelistManager movelistManager;
	protected ObjectsManager objectsManager;
	protected NPCsManager npcsManager;

	protected Character character;

	public Target currentTarget;
	public Target myTargetRef;
	/// <summary>
	/// A one-shot target choice: ChooseNewTarget uses it once and then resets it to None.
	/// </summary>
	protected NPCsWaves.AiTarget startAITarget = NPCsWaves.AiTarget.None;
	protected Target wallTarget;
	protected NPCsWaves.AiItemAction startItemAction = NPCsWaves.AiItemAction.None;

    /// <summary>
    /// Set from the planned move's type each time the Attack state is entered.
    /// </summary>
    protected R.MoveTypes lastAttackType;

	protected AS2_GameManager gameManager;
	
	protected Target humanTargetRef;
	protected Character humanCharacterRef;

    /// <summary>
    /// The move planned for the next decision. moveData is swapped by SetupNextAttack, AimAnObject
    /// and OnNotifyHasGrabbedObject, and forcedDirection is set just before the movement is sent.
    /// </summary>
    protected R.Movement wantedMovement;
	/// <summary>
	/// Set by the HasHitWall message and cleared on entering MoveTo; for Climb moves it replaces
	/// the distance test.
	/// </summary>
	protected bool hasHitWall;
	protected bool wallHitted;

    /// <summary>
    /// When this is -1, no decision is pending. LateUpdate calls TakeAIDecision only once TotalTime
    /// reaches a value of zero or more here.
    /// </summary>
    protected float nextDecisionTime = -1;

    protected float lastExitBlockTime = -1;

	protected float lastAttackTime = -1;
	protected float lastHitTime = -1;
	public float activateTime = -1;
	/// <summary>
	/// Stamped whenever an Attack state starts with a boss tornado, dance or ram move.
	/// </summary>
	protected float lastTornadoAttack = -1;

	/// <summary>
	/// Start of the Thrower's cooldown; the -1 initial value lets the first throw happen once
	/// TotalTime exceeds 4.
	/// </summary>
	protected float lastBossBombTime = -1;

	/// <summary>
	/// Public teleport counter; HandleTeleporting starts a teleport only while it is zero or less.
	/// </summary>
	public int teleportCount = 0;

	protected AI_FSM fsm;

    /// <summary>
    /// Reads the FSM directly, so it must not be used before Start has created fsm.
    /// </summary>
    public	AIState FSMState
    {
        get { return fsm.State; }
    }

    public bool IsTimeout { get { return isTimeout; } }
	public bool IsFinished { get { return isFinished; } }
	
	public bool IsIdle()
    {
        return fsm.State == AIState.Idle;
    }

    public bool IsEntrance()
    {
        return fsm.State == AIState.Entrance;
    }

    public bool IsAttack()
    {
        return fsm.State == AIState.Attack;
    }

    public bool IsMovingTo()
    {
        return fsm.State == AIState.MoveTo;
    }
	
    /// <summary>
    /// The heading AI_FSM turns toward the wanted direction a little each frame.
    /// </summary>
    public Vector3 Direction { get { return fsm.direction; } }
	
	public Target CurrentTarget { get { return currentTarget; } set { currentTarget = value; }}
	public NPCsWaves.AiTarget StartAITarget { get { return startAITarget; } set { startAITarget = value; }}
	public Target WallTarget { get { return wallTarget; } set { wallTarget = value; }}
	public NPCsWaves.AiItemAction StartAIItemAction { get {return startItemAction;} set{ startItemAction = value; }}

	void OnNotifyHasBlocked(R.HitData hitData)
	{
		OnNotifyHit(hitData);
	}
	
	void OnNotifyHit(R.HitData hitData)
	{
	}

	/// <summary>
	/// Forces the human player as target. The attack is re-planned before OnMoveTo, so MoveTo
	/// measures range against the new move's attackStartRange.
	/// </summary>
	void TargetPlayer()
	{
        currentTarget = humanTargetRef;
         
        SetupNextAttack();
        SendMessage("OnMoveTo");
    }

    /// <summary>
    /// Called only from TakeAIDecision when there is no target. A Player or Wall start target is
    /// applied once, then startAITarget goes back to None.
    /// </summary>
    void ChooseNewTarget()
    {
        var time = TimeManager.Instance.MasterSource.TotalTime;

		if(startAITarget != NPCsWaves.AiTarget.None)
		{
			switch(startAITarget)
			{
				case NPCsWaves.AiTarget.Player:
					currentTarget = humanTargetRef;
				break;
				case NPCsWaves.AiTarget.Wall:
					currentTarget = wallTarget;
				break;
			}

			// The attack is planned before the distance update and the move request, because
			// OnMoveToExec reads its range.
			SetupNextAttack();
			startAITarget = NPCsWaves.AiTarget.None;

			character.SendMessage("UpdateDistanceFromTarget");
			if(currentTarget != null)
			{
				gameObject.SendMessage("OnMoveTo");
			}
			return;

		}

		// With no start target and a null currentTarget, only the distance is refreshed and no
		// move is requested.
		character.SendMessage("UpdateDistanceFromTarget");
		if(currentTarget != null)
		{
			gameObject.SendMessage("OnMoveTo");
		}
    }

    /// <summary>
    /// Chooses a character to attack. On pianist levels, if npcsManager allows targeting the
    /// player, a roll on Random.Range(0, 1000) picks the player about half the time (even results)
    /// and the pianist target otherwise. On other levels the player is preferred whenever allowed,
    /// and otherwise the closest NPC's Target component is used.
    /// </summary>
    void AimACharacter()
    {
        if(gameManager.IsPianistLevel)
		{
			if(UnityEngine.Random.Range(0, 1000)%2 == 0 && npcsManager.CanTargetPlayer(character))
				currentTarget = humanTargetRef;
			else
				currentTarget = npcsManager.PianistTarget;
		}
		else
		{
			if(npcsManager.CanTargetPlayer(character))
			{
				currentTarget = humanTargetRef;
			}
			else
			{
				currentTarget = combatLogic.GetCloserNPC(character).GetComponent<Target>();
			}
		}
    }

	/// <summary>
	/// Aims at the closest object and plans a grab. With none found, it falls back to a character
	/// and a normal attack plan.
	/// </summary>
	void AimAnObject()
	{
        SAB2_Object closerObject = objectsManager.GetCloserObjectForNPC(character);

        if(closerObject != null)
        {
            currentTarget = closerObject.GetComponent<Target>();
            // The grab move stays as the plan, because this branch does not call SetupNextAttack.
            wantedMovement.moveData = movelistManager.GetMoveData(R.MoveTypes.NPCGrabItem);
            // Tells Character whether the object about to be caught is a bottle.
            character.TryToCatchBottle = (closerObject.objectType == SAB2_Object.ObjectTypes.bottle);
        }
        else
        {
			UnityEngine.Debug.Log("NO OBJECTS TO AIM");
            AimACharacter();

            SetupNextAttack();
        }
	}

    /// <summary>
    /// If this NPC dies it drops its target. If its target dies, the target is cleared and a
    /// decision is scheduled for now, so TakeAIDecision calls ChooseNewTarget on the next check.
    /// </summary>
    void OnNotifyDeath(Character whoIsDead)
    {
		if(this.character == whoIsDead)
        {
            CurrentTarget = null;
        }
        else if(whoIsDead.GetComponent<Target>() == CurrentTarget)
        {
            CurrentTarget = null;
			nextDecisionTime = TimeManager.Instance.MasterSource.TotalTime;  //next frame it takes a new decision
        }
    }

	/// <summary>
	/// Acts once per scheduled time. It clears nextDecisionTime first, so nothing more happens
	/// unless a branch below or a state entry schedules it again.
	/// </summary>
	void TakeAIDecision()
	{
		if(character.IsDead || character.IsFrozen)
			return;
		
		if(gameManager.GameState == AS2_GameManager.GameStates.endLevelPlayerWins)
			return;
					
		var time = TimeManager.Instance.MasterSource.TotalTime;
		nextDecisionTime = -1;
		
		if(currentTarget == null)
		{
			ChooseNewTarget();
			return;
		}
		
		if(currentTarget != null)
		{
			// The NPC counts as too far when the distance to its target is greater than the
			// planned move's attackStartRange.
			var isTooFar = character.DistanceFromTarget > wantedMovement.moveData.attackStartRange;
			if(wantedMovement.moveData.moveType == R.MoveTypes.Climb)
			{
				// For Climb moves, being near means having touched the wall, whatever the
				// distance.
				isTooFar = !hasHitWall;
			}

            if(character.characterClass == Character.CharacterClasses.Thrower)
            {
                // Throwers attack from wherever they stand.
                isTooFar = false;
            }

			if(isTooFar)
			{
				// Re-checks next frame. Setting fsm.nextActionTime as well makes OnIdleExec send
				// OnMoveTo if the FSM is idle.
				nextDecisionTime = time; //next frame it takes a new decision
				fsm.nextActionTime = time;
				return;
			}
            else
            {

                if(character.characterClass == Character.CharacterClasses.Thrower)
                {
                    // A bomb may be thrown only after more than 5 seconds. For example, with the
                    // last throw at 10 and now 13, the gap of 3 fails and the decision is retried
                    // at 14.
                    bool isOkToThrow = (time - lastBossBombTime) > 5;



                    if(isOkToThrow)
                    {
                        lastBossBombTime = time;
                    }
                    else
                    {
                        nextDecisionTime = time + 1f;
                        return;
                    }
                    
                }
                
                // Aim the move at the target just before executing it.
                wantedMovement.forcedDirection = character.ToTargetDir;
				if(CurrentTarget.IsHumanPlayer)
				{
					// Notifies the NPCs manager before each move aimed at the human player.
					npcsManager.SendMessage("OnNotifyAttackPlayer");
				}
                gameObject.SendMessage("OnExecuteMovement", wantedMovement);
			}
		}
	}

	void Awake()
	{
		// Created in Awake so message handlers that fill moveData never see it as null.
		wantedMovement = new R.Movement();
	}

	void Start()
	{
        combatLogic = gameObject.GetComponent<PlayerCombatLogic>();
		// The object tagged GameManagers carries both MovelistManager and AS2_GameManager.
		movelistManager = (GameObject.FindGameObjectWithTag("GameManagers")).GetComponent<MovelistManager>();
		gameManager = (GameObject.FindGameObjectWithTag("GameManagers")).GetComponent<AS2_GameManager>();
		npcsManager = (GameObject.FindGameObjectWithTag("NPCsManager")).GetComponent<NPCsManager>();
		objectsManager = (GameObject.FindGameObjectWithTag("ObjectsManager")).GetComponent<ObjectsManager>();
		character = gameObject.GetComponent<Character>();

		var playerRef = GameObject.FindGameObjectWithTag("Player");
		humanTargetRef = playerRef.GetComponent<Target>();
		humanCharacterRef = playerRef.GetComponent<Character>();
		// This NPC's own Target component, exposed publicly as myTargetRef.
		myTargetRef = gameObject.GetComponent<Target>();

	    // Built last, because the AI_FSM constructor reads this component and its sibling
	    // components.
	    fsm = new AI_FSM(this);
		isTimeout = false;

        lastAttackTime = -1;
	}
	
	void LateUpdate()
	{
		// State callbacks run before the decision check. A state entered during this update that
		// sets nextDecisionTime to the current time is picked up in the same LateUpdate.
		fsm.Update();
		
		float time = TimeManager.Instance.MasterSource.TotalTime;
        float dt = TimeManager.Instance.MasterSource.DeltaTime;

		if(nextDecisionTime >= 0 && (time >= nextDecisionTime))
            TakeAIDecision();
	}
    
	void HasHitWall()
	{
	   // Received as a message; consumed by TakeAIDecision and OnMoveToExec for Climb moves.
	   hasHitWall = true;
	}

	void OnEndClimb()
	{
	    // After a climb, the NPC always turns on the player.
	    TargetPlayer();
	}
	
	/// <summary>
	/// If the NPC is still holding something it goes after a character, otherwise it looks for
	/// another object; either way it then heads for the new target.
	/// </summary>
	void OnAimedObjectLost()
	{

        if(character.IsGrabbingSomething)
        {
            AimACharacter();
        }
		else
		{
            AimAnObject();
		}
        character.SendMessage("UpdateDistanceFromTarget");
		SendMessage("OnMoveTo");
	}
	
	/// <summary>
	/// Picks the next attack from height and class. Above y = 2 the NPC is on a roof and punches.
	/// On the ground, a Thrower gets the boss bomb move and every other class gets Climb, whose
	/// reach is judged by hasHitWall instead of distance.
	/// </summary>
	void SetupNextAttack()
	{
        var time = TimeManager.Instance.MasterSource.TotalTime;

        Character.CharacterClasses myClass = character.characterClass;
        {
            if(transform.position.y > 2) // on a roof
            {
				wantedMovement.moveData = movelistManager.GetMoveData(R.MoveTypes.NPCPunchAttack);

				if(character.characterClass == Character.CharacterClasses.BigZombie)
				{
					// Big zombies reach 30% farther on roofs; for example, a start range of 2
					// becomes 2.6.
					wantedMovement.moveData.attackStartRange *= 1.3f;
					wantedMovement.moveData.range *= 1.3f;
				}
            }
            else
            {
                if(character.characterClass == Character.CharacterClasses.Thrower)
                {
                    wantedMovement.moveData = movelistManager.GetMoveData(R.MoveTypes.NPCBossBomb);
                }
				else
					wantedMovement.moveData = movelistManager.GetMoveData(R.MoveTypes.Climb);
            }
        }

		// Keeps DistanceFromTarget current for checks against the new move's range.
		character.SendMessage("UpdateDistanceFromTarget");
	}

    void OnEndBlock()
    {
        SetupNextAttack();
    }

	/// <summary>
	/// Replies at once after a block, aiming at the player instead of the current target.
	/// </summary>
	void CounterAttack()
	{
		SetupNextAttack();
		
		wantedMovement.forcedDirection = character.ToPlayerDir;
		character.SendMessage("OnExecuteMovement", wantedMovement);
	}

    /// <summary>
    /// The grab has ended the current target. Grabbing a girl character disables collision with the
    /// Wall_top collider and broadcasts OnGirlHasBeenGrabbed from the level root, without requiring
    /// any receiver.
    /// </summary>
    void OnNotifyHasGrabbed()
    {
		currentTarget = null;

        if(character.grabbedRef.IsACharacter && character.grabbedRef.CharacterRef.IsGirl)
        {
            Physics.IgnoreCollision(collider, GameObject.FindGameObjectWithTag("Wall_top").collider, true);

            LevelRoot.Instance.BroadcastMessage("OnGirlHasBeenGrabbed", SendMessageOptions.DontRequireReceiver);
        }
    }

	/// <summary>
	/// Falls back to an object when no girl target is available. SetupNextAttack runs afterwards in
	/// both cases, so its move replaces one chosen by AimAnObject.
	/// </summary>
	void SetTargetToGirl()
	{
		currentTarget = npcsManager.GetAGirlTarget(character);
		if(currentTarget == null)
		{
            AimAnObject();
		}
		
        SetupNextAttack();
        
        character.SendMessage("UpdateDistanceFromTarget");
        SendMessage("OnMoveTo");
	}
	
    /// <summary>
    /// With the target cleared, the next decision calls ChooseNewTarget while the throw move for
    /// the grabbed object's size stays planned.
    /// </summary>
    void OnNotifyHasGrabbedObject()
    {
		currentTarget = null;
        if(character.IsGrabbingBig)
        {
            wantedMovement.moveData = movelistManager.GetMoveData(R.MoveTypes.NPCThrowBigObject);
        }
        else
        {
            wantedMovement.moveData = movelistManager.GetMoveData(R.MoveTypes.NPCThrowSmallObject);
        }
    }

    void OnNotifyThrow()
    {
        SetupNextAttack();
    }

    void OnLaunchedForced()
    {
        SetupNextAttack();
    }
	
    /// <summary>
    /// Entry point to the MoveTo state. With no target it goes to Idle instead, which keeps
    /// OnMoveToEnter from seeing a null target.
    /// </summary>
    void OnMoveTo()
    {
        if(CurrentTarget == null)
        {
            SendMessage("OnIdle");
            return;
        }
		
        character.SendMessage("UpdateDistanceFromTarget");
        fsm.State = AIState.MoveTo;
    }

    void OnEntrance()
    {
        fsm.State = AIState.Entrance;
    }

    void OnIdle()
    {
		fsm.State = AIState.Idle;
    }

    void OnHit()
    {
        fsm.State = AIState.Hit;
    }

    void OnStartClimb()
    {
        fsm.State = AIState.Climb;
    }

    void OnStartBlock()
    {
        fsm.State = AIState.Block;
    }

    /// <summary>
    /// Stamped whenever the Block state exits, through OnBlockExit.
    /// </summary>
    void OnExitBlock()
    {
        lastExitBlockTime = TimeManager.Instance.MasterSource.TotalTime;
    }

    /// <summary>
    /// Big bosses re-plan their next attack as soon as a charge begins.
    /// </summary>
    void OnAttackCharge()
    {
        fsm.State = AIState.Attack;
        if(character.IsBigBoss)
        {
            SetupNextAttack();
        }
    }

    void OnStartThrow()
    {
        fsm.State = AIState.Attack;
    }

    void OnThrow()
    {
        fsm.State = AIState.Attack;
    }
    
    void OnReset()
    {
        lastAttackTime = -1;
        lastHitTime = -1;
    }
	
	/// <summary>
	/// Navigation reached its goal. An entrance walk ends in Idle, and otherwise the next waypoint
	/// is requested; OnNextWaypoint does nothing when no waypoints are active.
	/// </summary>
	void OnSteeringRequestSucceeded()
	{
		if(fsm.State == AIState.Entrance)
			fsm.State = AIState.Idle;

        fsm.OnNextWaypoint();
	}

	/// <summary>
	/// States are registered in the constructor with enter, exec and exit callbacks, and the base
	/// class runs them when State changes and on Update. Most exec callbacks turn direction toward
	/// wantedDirection with Vector3.RotateTowards, and the factor on dt sets the turn rate in
	/// radians per second.
	/// </summary>
	protected class AI_FSM : Object<AI_FSM, NPC_AI_Behaviour.AIState>
	{
		protected NPC_AI_Behaviour npcAIComp;
		protected NavigationAgentComponent navigationAgentComp;
        protected SteeringAgentComponent steeringAgentComp;
		protected BaseAnimations animComp;
        protected CharacterController characterController;
		
        protected Character humanCharacterRef;
		
		protected float stateEnterTime;
		
		protected AS2_GameManager gameManager;
		protected AS2_CameraManager cameraManager;
		protected Character character;
		/// <summary>
		/// Reset to 0 in MoveTo.
		/// </summary>
		protected float randomRange;

		protected PlayerCombatLogic combatLogic;
		/// <summary>
		/// Set to -1 on entering MoveTo, Entrance and Climb.
		/// </summary>
		protected float stuckTimer;
		
		/// <summary>
		/// Index into wayPoints, or -1 while the NPC heads straight for its target.
		/// </summary>
		protected int currentWayPoint;
		protected Vector3[] wayPoints;

		protected TeleportingManager teleportingManager;
		protected Vector3 teleportPosition;
		/// <summary>
		/// Teleport progress: 0 idle, 1 vanishing, 2 hidden and waiting to reappear.
		/// </summary>
		protected int teleportPhase;
		protected float randTeleportDist;

        public bool actionTaken;
        public bool launched;

        /// <summary>
        /// Time at which idle should turn into MoveTo; -1 disables it. TakeAIDecision sets it when
        /// the target is out of range.
        /// </summary>
        public float nextActionTime = -1;
		
		protected float lastAttackNormTime = -1;
		
		protected float teleportStartTime = -1;
		protected float nextTeleportPhaseTime = -1;
		
		/// <summary>
		/// Public heading, read through NPC_AI_Behaviour.Direction.
		/// </summary>
		public Vector3 direction;
		protected Vector3 wantedDirection;
		
		public AI_FSM(NPC_AI_Behaviour _npcAIComp)
		{
			npcAIComp = _npcAIComp;
			navigationAgentComp = npcAIComp.gameObject.GetComponent<NavigationAgentComponent>();
            steeringAgentComp = npcAIComp.gameObject.GetComponent<SteeringAgentComponent>();
			combatLogic = npcAIComp.gameObject.GetComponent<PlayerCombatLogic>();
			animComp = npcAIComp.gameObject.GetComponent<BaseAnimations>();
			character = npcAIComp.gameObject.GetComponent<Character>();
            characterController = npcAIComp.GetComponent<CharacterController>();
            humanCharacterRef = GameObject.FindGameObjectWithTag("Player").GetComponent<Character>();
			
			AddState(AIState.Void, OnVoidEnter, OnVoidExec, OnVoidExit);
			AddState(AIState.Idle, OnIdleEnter, OnIdleExec, OnIdleExit);
			AddState(AIState.Hit, OnHitEnter, OnHitExec, OnHitExit);
			AddState(AIState.MoveTo, OnMoveToEnter, OnMoveToExec, OnMoveToExit);
			AddState(AIState.Block, OnBlockEnter, OnBlockExec, OnBlockExit);
			AddState(AIState.Attack, OnAttackEnter, OnAttackExec, OnAttackExit);
			AddState(AIState.Entrance, OnEntranceEnter, OnEntranceExec, OnEntranceExit);
			AddState(AIState.Climb, OnClimbEnter, OnClimbExec, OnClimbExit);
			
			// The game manager is searched among children here, unlike the outer component's
			// GetComponent lookup.
			gameManager = (GameObject.FindGameObjectWithTag("GameManagers")).GetComponentInChildren<AS2_GameManager>();
			cameraManager = (GameObject.FindGameObjectWithTag("MainCamera")).GetComponent<AS2_CameraManager>();
			character = npcAIComp.gameObject.GetComponent<Character>();
			
			direction = npcAIComp.transform.forward;
			wantedDirection = npcAIComp.transform.forward;

			var tpManagerGO = GameObject.FindGameObjectWithTag("TeleportingManager");
			if(tpManagerGO != null)
				teleportingManager = tpManagerGO.GetComponent<TeleportingManager>();
			
			RandomizeStuff();
		}

		protected void RandomizeStuff()
		{

		}
		
		void OnVoidEnter(AI_FSM self, float time)
		{
		}
		
		void OnVoidExec(AI_FSM self, float time)
		{
			
		}

		void OnVoidExit(AI_FSM self, float time)
		{
			
		}
		
		public Animation PlayerAnim
		{
			get{return playerAnim;}
		}
		
        /// <summary>
        /// Clears the action timers.
        /// </summary>
        public void OnResetAnimFsm()
        {
            RandomizeStuff();
			nextActionTime = -1;
			lastAttackNormTime = -1;
        }
		
        public Animation playerAnim;
		
        void OnIdleEnter(AI_FSM self, float time)
        {
			// Stops navigation and keeps the current facing when going idle.
			wantedDirection = npcAIComp.transform.forward;
				
			direction = wantedDirection;
            navigationAgentComp.CancelActiveRequest();
            // Random.Range(1, 1000) gives 1 to 999, so the modulo picks 0 to 9 and the idle time
            // 0.05 to 0.14 seconds.
            float idleTime = 0.05f + ((UnityEngine.Random.Range(1, 1000)%10) * 0.01f);

            if(character.IsBigBoss)
                idleTime = 0;

            if (character.IsGrabbingSomething)
            {
                if(character.grabbedRef.IsHumanPlayer)
                {
                    // Integer Range(1, 6) yields 1 to 5, giving 0.2 to 0.6 seconds.
                    idleTime = 0.1f + UnityEngine.Random.Range(1, 6) * 0.1f;
                }
                else
                {
                    idleTime = 0;
                }
            }

            // Overrides every value chosen above, so the idle time is always zero.
            idleTime = 0;
			
            // Idle entry schedules the next decision, which is how reaching range in MoveTo leads
            // to an attack.
            npcAIComp.nextDecisionTime = TimeManager.Instance.MasterSource.TotalTime + idleTime;
            nextActionTime = -1;
        }
		
        void OnIdleExec(AI_FSM self, float time)
        {
            float curTime = TimeManager.Instance.MasterSource.TotalTime;

            {
                // With no target, the NPC faces the player, except when holding a big object,
                // where it keeps facing forward.
                if(npcAIComp.currentTarget == null && !character.IsFrozen)
                {
                    wantedDirection = (humanCharacterRef.transform.position - npcAIComp.transform.position).normalized;
                    if (character.IsGrabbingBig)
                    {
                        wantedDirection = npcAIComp.transform.forward;
                    }
                }
                else
                {
                    wantedDirection = character.ToTargetDir;
                }

                // Unfrozen throwers face the world origin on the horizontal plane.
                if((character.characterClass == Character.CharacterClasses.Thrower) && !character.IsFrozen)
                {
                    wantedDirection = Vector3.zero - npcAIComp.transform.position;
                    wantedDirection.y = 0;
                    wantedDirection.Normalize();

                }
            }

            float dt = TimeManager.Instance.MasterSource.DeltaTime;
            direction = Vector3.RotateTowards(direction, wantedDirection, dt * 10.0f, 0.0f);

			// Leaves idle for MoveTo once TakeAIDecision has asked for another approach.
			if(nextActionTime >= 0 && (curTime >= nextActionTime))
                npcAIComp.SendMessage("OnMoveTo");
        }
		
        void OnIdleExit(AI_FSM self, float time)
        {
        }
		
        /// <summary>
        /// Requires npcAIComp.currentTarget to be non-null. It resets teleport progress and the
        /// wall flag, then starts navigation toward the target.
        /// </summary>
        void OnMoveToEnter(AI_FSM self, float time)
        {
			stateEnterTime = TimeManager.Instance.MasterSource.TotalTime;
			steeringAgentComp.m_maxSpeed = character.BaseRunSpeed;
			npcAIComp.hasHitWall = false;
			
			teleportPhase = 0;
			nextTeleportPhaseTime = -1;
			randomRange = 0;
			
            // Teleport trigger distance of 8 to 11 units, in whole steps.
            randTeleportDist = 8.0f + UnityEngine.Random.Range(0, 1000) % 4;
			
            // Chasing the human player clears activateTime.
            if(npcAIComp.currentTarget.IsHumanPlayer)
                npcAIComp.activateTime = -1;
                
            npcAIComp.nextDecisionTime = -1;
			
            navigationAgentComp.MoveToGameObject(npcAIComp.currentTarget.gameObject, 1.15f);
			
            direction = npcAIComp.gameObject.transform.forward;
			
			stuckTimer = -1;
			
			//waypoints
			var distanceTarget = npcAIComp.currentTarget.transform.position - npcAIComp.transform.position;
			// Flattened so the waypoints stay at the NPC's height.
			distanceTarget.y = 0;
			currentWayPoint = -1;
			// Runners that are not chasing the player zigzag. With 4 waypoints, the points sit at
			// 20, 40, 60 and 80 percent of the way, offset alternately to each side.
			if(!npcAIComp.CurrentTarget.IsHumanPlayer && character.characterClass == Character.CharacterClasses.Runner)
			{
				// Four or five waypoints, depending on an even or odd roll.
				wayPoints = new Vector3[4+(UnityEngine.Random.Range(0,1000)%2)];
				var right = Vector3.Cross(distanceTarget, Vector3.up);
				right.Normalize();
				
				for(int iM=0; iM<wayPoints.Length; iM++)
				{
					var mult = 1f;
					// Even indices go left of the cross-product vector and odd ones go right.
					if(iM % 2 == 0) mult = -1f;
					// The side offset ranges from 1.6 to 1.84 in steps of 0.06.
					var dis = 1.6f + (UnityEngine.Random.Range(0, 1000) % 5) * (0.06f);
					wayPoints[iM] = (npcAIComp.transform.position + 
					                 ((distanceTarget / (wayPoints.Length + 1)) * (iM + 1)) +
					                 (right * dis * (mult)));
				}
				// Starts on the first waypoint. The following ones are requested through
				// OnNextWaypoint when steering reports success.
				currentWayPoint = 0;
				navigationAgentComp.CancelActiveRequest();
				navigationAgentComp.MoveToPosition(wayPoints[currentWayPoint], 0.75f);
			}
        }
		
        /// <summary>
        /// Turns toward the steering velocity and checks whether the attack can start. In range, it
        /// broadcasts OnIdle, which re-enters Idle and schedules the decision that executes the
        /// move.
        /// </summary>
        void OnMoveToExec(AI_FSM self, float time)
        {
			float dt = TimeManager.Instance.MasterSource.DeltaTime;
            float totalTime = TimeManager.Instance.MasterSource.TotalTime;

            if (character.IsFrozen)
            {
                return;
            }
			
			if(currentWayPoint >= 0)
			{
				// Waypoint travel skips the range check, so a zigzagging runner cannot stop early.
				HandleMovementOnWayPoints();
				return;
			}
			else
	        {
				if(character.characterClass == Character.CharacterClasses.Teleporter)
	                HandleTeleporting();
				
				wantedDirection = steeringAgentComp.m_wantedVelocity.normalized;
				direction = Vector3.RotateTowards(direction, wantedDirection, dt * 30.0f, 0.0f);
	        }
			
            var distTarget = character.DistanceFromTarget;
			randomRange = 0;

            var range = npcAIComp.wantedMovement.moveData.attackStartRange;
			
			var hitWall = false;
            if(npcAIComp.wantedMovement.moveData.moveType == R.MoveTypes.Climb)
            {
                hitWall = npcAIComp.hasHitWall;

				// Climbers drop their shield within 6.3 units of the target or on touching the
				// wall.
				if(distTarget < 6.3f || hitWall)
				{
					if(character.HasShield)
                    	character.BroadcastMessage("OnDropShield", SendMessageOptions.DontRequireReceiver);
				}
            }
            else
			{
				// Other moves are reachable once the distance is at most attackStartRange.
				hitWall = (distTarget <= range);
			}
			
			if(hitWall)
			{
				npcAIComp.wallHitted = true;
                // BroadcastMessage also reaches the NPC's child objects.
                npcAIComp.gameObject.transform.BroadcastMessage("OnIdle");
                return;
			}
        }
		
		public void OnNextWaypoint()
        {
			if(currentWayPoint < 0)
				return;
			
			currentWayPoint += 1;
			navigationAgentComp.CancelActiveRequest();
			// After the last waypoint, navigation returns to the target itself and direct pursuit
			// resumes.
			if(currentWayPoint >= wayPoints.Length)
			{
				navigationAgentComp.MoveToGameObject(npcAIComp.currentTarget.gameObject, 0.75f);
				currentWayPoint = -1;
			}
			else
			{
				navigationAgentComp.MoveToPosition(wayPoints[currentWayPoint], 0.75f);
			}
		}
		
		void HandleMovementOnWayPoints()
		{
			float dt = TimeManager.Instance.MasterSource.DeltaTime;
            float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			
			wantedDirection = steeringAgentComp.m_wantedVelocity.normalized;
			direction = Vector3.RotateTowards(direction, wantedDirection, dt * 11.0f, 0.0f);
		}

        /// <summary>
        /// Runs the teleport as a timed sequence. Starting at t = 10, the NPC vanishes after 0.92
        /// s, the effect plays at the destination 2 s later (about 12.92), and the NPC reappears
        /// after 1.06 s on the ground or 1.3 s on a roof.
        /// </summary>
        void HandleTeleporting()
        {
			float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			var curTpDist = randTeleportDist;
			if(character.HealtManager.healthValue < character.HealtManager.MaxHealthValue)
			{
				// A damaged teleporter starts its teleport from farther away; for example, 9
				// becomes 11.5.
				curTpDist += 2.5f;
			}
			if(teleportPhase == 0 && character.DistanceFromTarget < curTpDist && npcAIComp.teleportCount <= 0)
			{
				teleportPhase += 1;

                // The counter is raised here, so no teleport starts again while it stays above
                // zero.
                npcAIComp.teleportCount += 1;

				nextTeleportPhaseTime = totalTime + 0.92f;
				character.SendMessage("OnStartTeleporting");
				LevelRoot.Instance.BroadcastMessage("OnTeleportFX", npcAIComp.transform.position);
			}
			// A value of -1 disables this timer. Comparing with a strict > means each phase step
			// runs on the first frame after its time.
			if(totalTime > nextTeleportPhaseTime && nextTeleportPhaseTime > 0)
			{
				if(teleportPhase == 1)
				{					
					roofTeleport = false;
					// Only Hard (about 1 in 4) and Expert (about 1 in 2) can pick a roof spot;
					// other difficulties stay on the ground.
					switch(gameManager.CurrentDifficult)
					{
						case AS2_GameManager.GameDifficults.Hard:
							roofTeleport = (UnityEngine.Random.Range(0, 1000)%4) == 0;
						break;
						case AS2_GameManager.GameDifficults.Expert:
							roofTeleport = (UnityEngine.Random.Range(0, 1000)%2) == 0;
						break;
					}
					if(roofTeleport)
						teleportPosition = teleportingManager.GetARoofTeleportPosition();
					else
						teleportPosition = teleportingManager.GetATeleportPosition(npcAIComp.transform.position);
					npcAIComp.WallTarget = npcAIComp.npcsManager.GetCloserWallTarget(teleportPosition);
					npcAIComp.currentTarget = npcAIComp.WallTarget;
	
					character.SendMessage("OnTeleportHideEnergyBar");
					// Parks the character out of play while it is hidden.
					character.transform.position = new Vector3(100,-10,100);
					direction = (npcAIComp.WallTarget.transform.position - teleportPosition).normalized;
					wantedDirection = direction;
					teleportStartTime = totalTime;
					nextTeleportPhaseTime = -1;
					// Phase 2 waits for the 2-second timer below to set a reappearance time.
					teleportPhase += 1;
				}
				else
				{
					character.transform.position = teleportPosition;
					if(roofTeleport)
					{
						// Start and end climb messages are sent back to back, so a roof arrival
						// counts as a finished climb and OnEndClimb retargets the player.
						character.SendMessage("OnStartClimb");
						character.SendMessage("OnEndClimb");
						npcAIComp.wallHitted = true;
					}
					else
					{
						// Re-runs MoveTo setup toward the new wall target without leaving the
						// state; this also resets teleportPhase to 0.
						OnMoveToEnter(this, TimeManager.Instance.MasterSource.TotalTime);
					}
					
					nextTeleportPhaseTime = -1;
					character.SendMessage("OnTeleportShowEnergyBar");
					character.SendMessage("OnEndTeleporting");
				}
			}
			
			// Two seconds after hiding, the reappearance time is set and the effect plays at the
			// destination.
			if(teleportStartTime > 0 && (totalTime - teleportStartTime) > 2.0f)
			{
				teleportStartTime = -1;
				if(roofTeleport)
					nextTeleportPhaseTime = totalTime + 1.3f;
				else
					nextTeleportPhaseTime = totalTime + 1.06f;
				LevelRoot.Instance.BroadcastMessage("OnTeleportFX", teleportPosition);
			}
        }

        /// <summary>
        /// Kept as a field because the roof choice from phase 1 is needed again by the timer and by
        /// the arrival step.
        /// </summary>
        protected bool roofTeleport;

        void OnMoveToExit(AI_FSM self, float time)
        {}

        /// <summary>
        /// Stops navigation and records the hit time. While grabbed, the facing is left to
        /// OnHitExec.
        /// </summary>
        void OnHitEnter(AI_FSM self, float time)
        {
            npcAIComp.nextDecisionTime = -1;
            navigationAgentComp.CancelActiveRequest();
			direction = npcAIComp.gameObject.transform.forward;

            npcAIComp.lastHitTime = TimeManager.Instance.MasterSource.TotalTime;
			if(character.IsGrabbed)
			{
				return;
			}

			// Back and boss chain hits keep the current facing; other hits turn toward the hitter,
			// or forward when the hitter is unknown.
			if(character.LastHitData.moveData.hitAnimType == R.HitAnimationTypes.Back ||
                character.LastHitData.moveData.hitAnimType == R.HitAnimationTypes.BossChainHit)
            {
                wantedDirection = direction;
            }
			else
			{
				if(character.LastHitData.hitByWho != null)
				{
					var dirToHitter = (character.LastHitData.hitByWho.transform.position - npcAIComp.gameObject.transform.position).normalized;
					wantedDirection = dirToHitter;
				}
				else
				{
					wantedDirection = npcAIComp.gameObject.transform.forward;
				}
			}
        }
		
        void OnHitExec(AI_FSM self, float time)
        {
            float dt = TimeManager.Instance.MasterSource.DeltaTime;

			if(character.IsGrabbed)
			{
				// A grabbed NPC follows its transform instead of turning.
				direction = wantedDirection = character.transform.forward;
				return;
			}

            direction = Vector3.RotateTowards(direction, wantedDirection, dt * 40.0f, 0.0f);
        }
		
        void OnHitExit(AI_FSM self, float time)
        {
        }
		
        /// <summary>
        /// Faces the target, notifies the NPCs manager when the target is the player or a pianist,
        /// and records the attack time and type.
        /// </summary>
        void OnAttackEnter(AI_FSM self, float time)
        {
            navigationAgentComp.CancelActiveRequest();
			if(npcAIComp.currentTarget != null) wantedDirection = (npcAIComp.currentTarget.transform.position - npcAIComp.gameObject.transform.position).normalized;
			if(npcAIComp.currentTarget == null)
			{
				UnityEngine.Debug.Log("VUOTA NELLA ONATTACK");
			}
			if(npcAIComp.currentTarget != null && npcAIComp.currentTarget.IsHumanPlayer)
			{
				npcAIComp.npcsManager.SendMessage("OnNotifyAttackPlayer");    
			}
            if(npcAIComp.currentTarget != null && npcAIComp.currentTarget.IsACharacter)
            {
                if(npcAIComp.currentTarget.CharacterRef.IsPianist)
                {
                    npcAIComp.npcsManager.SendMessage("OnNotifyAttackPianist");
                }
            }
			
        	npcAIComp.lastAttackTime = TimeManager.Instance.MasterSource.TotalTime;
        	npcAIComp.lastAttackType = npcAIComp.wantedMovement.moveData.moveType;
			if(npcAIComp.wantedMovement.moveData.moveType == R.MoveTypes.BossTornadoAttack ||
               npcAIComp.wantedMovement.moveData.moveType == R.MoveTypes.BossDanceAttack ||
               npcAIComp.wantedMovement.moveData.moveType == R.MoveTypes.BossRamAttack)
			{
				npcAIComp.lastTornadoAttack = TimeManager.Instance.MasterSource.TotalTime;
			}
        }
		
        void OnAttackExec(AI_FSM self, float time)
        {
            // Boss chain and slam attacks steer during the charge itself; other moves steer only
            // while the charge is starting. Both steer during a throw.
            bool useCharge = (character.CurrentMovement.moveData.moveType == R.MoveTypes.BossChainAttack ||
                                character.CurrentMovement.moveData.moveType == R.MoveTypes.BossSlamAttack);

            bool chargeOrThrow = false;
            if(useCharge)
                chargeOrThrow = animComp.IsAttackCharge() || animComp.IsThrow();
            else
                chargeOrThrow = animComp.IsAttackChargeStart() || animComp.IsThrow();

            if(chargeOrThrow && !character.IsFrozen)
            {
                wantedDirection = character.ToTargetDir;

                var dt = TimeManager.Instance.MasterSource.DeltaTime;
                direction = Vector3.RotateTowards(direction, wantedDirection, dt * 40.0f, 0.0f);
                
                // Advances during the charge until within 1.1 units, then stops.
                if(character.DistanceFromTarget > 1.1f)
                    character.ForcedVelocity = direction * character.CurrentMovement.moveData.chargeAdvanceForce;
                else
                    character.ForcedVelocity = Vector3.zero;
            }
            else
            {
                direction = npcAIComp.gameObject.transform.forward;
                // Outside the charge or throw, it advances straight ahead with the move's normal
                // force.
                character.ForcedVelocity = direction * character.CurrentMovement.moveData.advanceForce;
            }
        }
		
        void OnAttackExit(AI_FSM self, float time)
        {
        }

        void OnBlockEnter(AI_FSM self, float time)
        {
            npcAIComp.nextDecisionTime = -1;
            navigationAgentComp.CancelActiveRequest();
			direction = npcAIComp.gameObject.transform.forward;
			
			stateEnterTime = TimeManager.Instance.MasterSource.TotalTime;
        }
		
        void OnBlockExec(AI_FSM self, float time)
        {
            float dt = TimeManager.Instance.MasterSource.DeltaTime;
            float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			
			wantedDirection = character.ToTargetDir;
            direction = Vector3.RotateTowards(direction, wantedDirection, dt * 10.0f, 0.0f);

			// The player counts as a threat while attacking or charging within 2 units of this
			// NPC.
			var targetAttackingNow = (humanCharacterRef.IsAttacking || humanCharacterRef.IsAttackingCharge) &&
										 character.DistanceFromPlayer < 2f;
            // Blocking an attackThree in the last 0.5 s while in the block loop triggers an
            // immediate counterattack.
            bool hasJustBlockedAttackThree = (totalTime - character.LastBlockedHitTime < 0.5f) && character.IsBlockLoop &&
                                       (character.LastBlockedHitData.moveData.moveType == R.MoveTypes.attackThree);
            if(hasJustBlockedAttackThree)
			{
                npcAIComp.gameObject.SendMessage("CounterAttack");
                return;
            }

			float elapsed = totalTime - stateEnterTime;
			// After more than 2 s, blocking ends unless the player is still threatening. For
			// example, entered at 5.0 and checked at 7.1 with the player idle, the block ends.
			if(elapsed > 2f && !targetAttackingNow)
			{
				npcAIComp.gameObject.SendMessage("OnEndBlock");
				return;
			}
        }
		
        void OnBlockExit(AI_FSM self, float time)
        {
            // Lets the outer component record the exit time.
            npcAIComp.SendMessage("OnExitBlock");
		}

        void OnEntranceEnter(AI_FSM self, float time)
        {
            npcAIComp.nextDecisionTime = -1;
			// Collisions with both wall colliders are disabled so the NPC can walk in;
			// OnEntranceExit restores them.
			Physics.IgnoreCollision(npcAIComp.collider, GameObject.FindGameObjectWithTag("Wall_top").collider, true);
            Physics.IgnoreCollision(npcAIComp.collider, GameObject.FindGameObjectWithTag("Wall_bottom").collider, true);
			
			var numNpcInEntrance = 0;
			// Counts other NPCs already entering so up to three arrivals use the center, left and
			// right door spots; a fourth keeps its position.
			foreach(var c in npcAIComp.npcsManager.ActiveNpcs)
			{
				if(c.IsEntrance && c != character)
				{
					numNpcInEntrance += 1;
				}
			}
			switch(numNpcInEntrance)
			{
				case 0:
					npcAIComp.transform.position = npcAIComp.npcsManager.EntrancePositionsData.entranceDoorCenter;
				break;
				case 1:
					npcAIComp.transform.position = npcAIComp.npcsManager.EntrancePositionsData.entranceDoorLeft;
				break;
				case 2:
					npcAIComp.transform.position = npcAIComp.npcsManager.EntrancePositionsData.entranceDoorRight;
				break;
			}

            // The listed boss classes override the door spot with fixed positions and walk to the
            // boss door target.
            switch(character.characterClass)
            {
                case Character.CharacterClasses.BossJailer:
                npcAIComp.transform.position = new Vector3(6.887959f, 0, 6.186124f);
                navigationAgentComp.MoveToGameObject(GameObject.Find("entranceDoor_target_boss"), 0.5f);
                break;
                case Character.CharacterClasses.BossIndian:
                npcAIComp.transform.position = new Vector3(8.966807f, 0, 4.401437f);
                navigationAgentComp.MoveToGameObject(GameObject.Find("entranceDoor_target_boss"), 0.5f);
                break;
                case Character.CharacterClasses.BossFinal:
                npcAIComp.transform.position = new Vector3(2.955048f, 0, 5.386125f);
                navigationAgentComp.MoveToGameObject(GameObject.Find("entranceDoor_target_boss"), 0.5f);
                break;
                default:
					navigationAgentComp.MoveToGameObject(GameObject.FindGameObjectWithTag("EntranceDoorTarget"), 0.5f);
                break;
            }
			
            direction = npcAIComp.gameObject.transform.forward;
			
			stuckTimer = -1;
        }
		
        void OnEntranceExec(AI_FSM self, float time)
        {
            float dt = TimeManager.Instance.MasterSource.DeltaTime;
            float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			
			wantedDirection = steeringAgentComp.m_wantedVelocity.normalized;
			direction = Vector3.RotateTowards(direction, wantedDirection, dt * 30.0f, 0.0f);
        }
		
        /// <summary>
        /// Reached when OnSteeringRequestSucceeded moves the entrance into Idle; walls collide
        /// again from here on.
        /// </summary>
        void OnEntranceExit(AI_FSM self, float time)
        {
            Debug.Log("entrance exit" + npcAIComp.name);
			Physics.IgnoreCollision(npcAIComp.collider, GameObject.FindGameObjectWithTag("Wall_top").collider, false);
            Physics.IgnoreCollision(npcAIComp.collider, GameObject.FindGameObjectWithTag("Wall_bottom").collider, false);
        }
		
        void OnClimbEnter(AI_FSM self, float time)
        {
           npcAIComp.nextDecisionTime = -1;
			
            direction = npcAIComp.gameObject.transform.forward;
			
			stuckTimer = -1;
        }
		
        /// <summary>
        /// Faces along the wall target's forward axis, so npcAIComp.WallTarget must be set while
        /// climbing.
        /// </summary>
        void OnClimbExec(AI_FSM self, float time)
        {
            float dt = TimeManager.Instance.MasterSource.DeltaTime;
            float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			
			wantedDirection = npcAIComp.WallTarget.transform.forward;
			direction = Vector3.RotateTowards(direction, wantedDirection, dt * 30.0f, 0.0f);
        }
        void OnClimbExit(AI_FSM self, float time)
        { }
	}
}
