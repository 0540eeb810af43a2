/*
 * Drives a character's legacy Animation component from gameplay messages through a state machine
 * over AnimState. The outer component receives messages such as OnRun, OnShoot, OnHit and OnReset,
 * and each one mostly just assigns a new state to the nested AnimationsFSM. The FSM is built in
 * Start and advanced once per frame from LateUpdate. Its per-state handlers play clips and poll
 * clip progress and master time. They move on by sending messages such as OnIdle or OnAttackReturn
 * back to the component, so internal transitions use the same entry points as outside events.
 * Several fields (actionTaken, launchAnimTime, stateEnterTime) are shared between states and
 * re-initialised by each state's enter handler.
 */
using System;
using UnityEngine;
using DALTETEC.Core;

[AddComponentMenu("Player/BaseAnimations")]
public class BaseAnimations : MonoBehaviour
{
	//---------------------------------------
	// Members:
	//---------------------------------------
	// Public:
	public enum AnimState {
		/// <summary>
		/// Void is registered with no-op handlers; Idle is pinned to 0 and the remaining states
		/// count up from it.
		/// </summary>
		Void = -1,
		Idle = 0,
		Run,
		Shoot,
		Climb,
		DropShield,
		AttackCharge,
		Attack,
		AttackReturn,
		Launched,
		Hit,
		HitReturn,
		HitHeavy,
		HitHeavyReturn,
		HappySad,
	}
	
	/// <summary>
	/// Passed to the FSM constructor in Start; fsm.playerAnim refers to this same component.
	/// </summary>
	public Animation playerAnimation;
	/// <summary>
	/// Used as the mixing transform of the additive HitOnlyHead clip, so that clip only moves this
	/// bone and its children.
	/// </summary>
	public Transform headTr;
	
	// Protected:
	protected bool isTimeout = false;
	protected bool isFinished = false;
	
	/// <summary>
	/// Master time of the last OnMouseRelease, read by OnShootExec. With the initial -1 the 1.95 s
	/// release condition already holds once total time passes 0.95.
	/// </summary>
	protected float mouseReleaseTime = -1.0f;
	protected float lastShootAnimTime = -1.0f;
	
	protected PlayerCombatLogic combatLogic;
	protected NPCsManager npcsManager;
	/// <summary>
	/// Looked up by tag in Start; OnShoot uses it to pick the throw animation, and OnShootExec uses
	/// it to keep Shoot alive while the alien blaster fires.
	/// </summary>
	protected WeaponsManager weaponsManager;
	
	protected Character character;
	
	/// <summary>
	/// One-shot latches for the two LaunchGrenade events in LateUpdate, cleared by OnShoot each
	/// time a thrown weapon is used.
	/// </summary>
	protected bool grenadeLaunched = false;
	protected bool nextGrenade = false;
	
	protected AnimationsFSM fsm;
	
	protected bool charWasJumpingToWaterpost;
	
	//---------------------------------------
	// Methods:
	//---------------------------------------
	// Public:
	public AnimState FSMState { get { return fsm.State; } }
	public bool IsTimeout { get { return isTimeout; } }
	
	public bool IsFinished { get { return isFinished; } }

	public bool IsIdle()
	{
		return(fsm.State == AnimState.Idle);
	}

	public bool IsShooting()
	{
		return(fsm.State == AnimState.Shoot);
	}

	public bool IsRunning()
	{
		return(fsm.State == AnimState.Run);
	}

	public bool IsSpecialMove()
	{
		// Reads character.CurrentMovement only after IsAttacking succeeds, so a movement must be
		// assigned whenever an attack state is active.
		return(IsAttacking() && (character.CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.specialMoveOne || character.CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.specialMoveTwo));
	}


	public bool IsAttackCharge()
	{
		return(fsm.State == AnimState.AttackCharge);
	}
	
	public bool IsAttackChargeStart()
	{
		// In AttackCharge, actionTaken turns true once the charge clip reaches its end, so this
		// separates the charging part from the moment of launch.
		return(fsm.State == AnimState.AttackCharge && fsm.actionTaken == false);
	}

	public bool IsAttackChargeEnd()
	{
		return(fsm.State == AnimState.AttackCharge && fsm.actionTaken == true);
	}


	public bool IsAttack()
	{
		return(fsm.State == AnimState.Attack);
	}

	public bool IsAttacking()
	{
		// Covers the whole attack sequence: charge, strike and return.
		return(fsm.State == AnimState.AttackCharge || fsm.State == AnimState.Attack || fsm.State == AnimState.AttackReturn);
	}

	public bool IsAttackReturn()
	{
		return(fsm.State == AnimState.AttackReturn);
	}

	/// <summary>
	/// Always false; none of the grab, throw, block or water queries down to IsWaterReturn has a
	/// matching AnimState.
	/// </summary>
	public bool IsGrabbedStart()
	{
		return(false);
	}

	public bool IsGrabbed()
	{
		return(false);
	}

	public bool IsThrow()
	{
		return(false);
	}

	public bool IsThrowReturn()
	{
		return(false);
	}

	public bool ActionTaken()
	{
		return(fsm.actionTaken);
	}

	public bool IsEndOfAttack()
	{
		// Uses PrevMovement's return clip. actionTaken is set in AttackReturn once the return clip
		// has been started, so this turns true only after that clip passes 30%, e.g. at
		// normalizedTime 0.31 but not 0.25.
		return(fsm.State == AnimState.AttackReturn && fsm.actionTaken == true && fsm.playerAnim[character.PrevMovement.moveData.returnAnim].normalizedTime > 0.3f);
	}

	public bool IsBlocking()
	{
		return(false);
	}

	public bool IsBlockHit { get { return(false); } }
	public bool IsBlockLoop { get { return(false); } }
	public bool IsBlockReturn { get { return(false); } }

	public bool IsGrab()
	{
		return(false);
	}

	public bool IsGrabFailed()
	{
		return(false);
	}


	public bool IsHit()
	{
		return(fsm.State == AnimState.Hit);
	}

	public bool IsHeavyHit()
	{
		return(fsm.State == AnimState.HitHeavy);
	}

	public bool IsHeavyHitReturn()
	{
		return(fsm.State == AnimState.HitHeavyReturn);
	}

	public bool IsHeavyHitSafe()
	{
		// && binds tighter than ||, so this is true for all of HitHeavy, and in HitHeavyReturn
		// only while its clip is below 60%.
		return(IsHeavyHit() || fsm.State == AnimState.HitHeavyReturn && fsm.playerAnim["HitHeavyReturn"].normalizedTime < 0.6f);
	}

	public bool IsHitReturn()
	{
		return(fsm.State == AnimState.HitReturn);
	}

	public bool IsWaterReturn()
	{
		return(false);
	}
	
	
	
	//---------------------------------------
	void Start()
	{
		// FindGameObjectWithTag returns null when no object has the tag, so a missing NPCsManager
		// or WeaponsManager object makes Start throw before it completes.
		character = gameObject.GetComponent<Character>();
		fsm = new AnimationsFSM(this, playerAnimation);
		
		npcsManager = GameObject.FindGameObjectWithTag("NPCsManager").GetComponent<NPCsManager>();
		weaponsManager = GameObject.FindGameObjectWithTag("WeaponsManager").GetComponent<WeaponsManager>();
		
		isTimeout = false;
	}
	
	void OnDisable()
	{
		// fsm is still null if the component is disabled before Start ran. The reset clears timers
		// and the launched flag but leaves the current state as it is.
		if(fsm != null)
			fsm.OnResetAnimFsm();
	}
	
	//---------------------------------------
	void Update()
	{
	}
	
	//---------------------------------------
	void LateUpdate()
	{
		// Runs the FSM first, then checks the grenade throw, which plays on top of whatever state
		// is active.
		fsm.Update();

		if(fsm.playerAnim.IsPlaying("LaunchGrenade"))
		{
			// Fires OnShootGrenade once when the throw passes 40% and OnNextGrenade once past 90%.
			// The latches stop these repeating on later frames until OnShoot starts a new throw.
			if(fsm.playerAnim["LaunchGrenade"].normalizedTime > 0.4f && grenadeLaunched == false)
			{
				gameObject.BroadcastMessage("OnShootGrenade");
				grenadeLaunched = true;
			}

			if(fsm.playerAnim["LaunchGrenade"].normalizedTime > 0.9f && nextGrenade == false)
			{
				nextGrenade = true;
				gameObject.BroadcastMessage("OnNextGrenade");
			}
		}		
	}
	
	void OnNotifyHasHitTheGround()
	{
		// Spawns a dust effect at the character's feet position through the EffectsManager's
		// PlayFx message; called by OnHitHeavyExec when a heavy hit lands.
		EffectsManager.FxParams par = new EffectsManager.FxParams(EffectsManager.FxType.Dust, gameObject.transform.position);
		GameObject.FindGameObjectWithTag("GameManagers").GetComponent<EffectsManager>().SendMessage("PlayFx", par);
	}

	void OnStartTeleporting()
	{
		fsm.State = AnimState.Idle;
	}
	
	void OnEndTeleporting()
	{
		fsm.State = AnimState.Run;
	}

	void OnStartFrost()
	{
		// Saves the current clip's speed and halts it. OnEndFrost writes the saved value back to
		// whatever clip lastPlayedAnimName names at that time.
		fsm.lastPlayedAnimPrevSpeed = fsm.playerAnim[fsm.lastPlayedAnimName].normalizedSpeed;
		fsm.playerAnim[fsm.lastPlayedAnimName].normalizedSpeed = 0;
	}

	void OnEndFrost()
	{
		fsm.playerAnim[fsm.lastPlayedAnimName].normalizedSpeed = fsm.lastPlayedAnimPrevSpeed;
	}
	void OnDropShield()
	{
		fsm.State = AnimState.DropShield;
	}
	
	void OnStartBurning()
	{
		// Swaps to the burning run clip directly, without a state change, and only for a running
		// character without a shield.
		if(fsm.State == AnimState.Run)
		{
			if(!character.HasShield)
				fsm.playerAnim.Play("RunBurning");
		}
	}
	
	void OnStopBurning()
	{
		if(fsm.State == AnimState.Run)
			fsm.State = AnimState.Run;
	}
	
	void OnRun()
	{
		fsm.State = AnimState.Run;
	}
	
	void OnMoveTo()
	{
		fsm.State = AnimState.Run;
	}
	
	void OnIdle()
	{
		fsm.State = AnimState.Idle;
	}
	
	void OnMouseRelease()
	{
		// Timestamp only; OnShootExec compares against it to decide when to drop back to Idle.
		mouseReleaseTime = TimeManager.Instance.MasterSource.TotalTime;
	}
	
	void OnShoot()
	{
		lastShootAnimTime = TimeManager.Instance.MasterSource.TotalTime;
		
		// Thrown weapons cross-fade LaunchGrenade without changing state, so the current state
		// keeps running underneath. Other weapons enter Shoot, but not while running or in any
		// attack state.
		if(weaponsManager.CurrentWeaponData.weaponType == WeaponsManager.WeaponTypes.Grenades
			|| weaponsManager.CurrentWeaponData.weaponType == WeaponsManager.WeaponTypes.Mines
			|| weaponsManager.CurrentWeaponData.weaponType == WeaponsManager.WeaponTypes.Molotov)
		{
			grenadeLaunched = false;
			nextGrenade = false;
			fsm.playerAnim.CrossFade("LaunchGrenade", 0.15f);
		}
		else
		if(fsm.State != AnimState.Run && IsAttacking() == false)
		{
			fsm.State = AnimState.Shoot;
		}
	}
	
	void OnStartAlienBlaster()
	{
		fsm.State = AnimState.Shoot;
	}
	
	void OnStartClimb()
	{
		fsm.State = AnimState.Climb;
	}
	
	void OnAttackCharge()
	{
		fsm.State = AnimState.AttackCharge;
	}
	
	void OnAttack()
	{
		fsm.State = AnimState.Attack;
	}
	
	void OnAttackReturn()
	{
		fsm.State = AnimState.AttackReturn;
	}
	
	void OnHit(MovelistManager.HitData hitData)
	{
		// Heavy hits go to HitHeavy; LeftRight, Back and BossChainHit all share the Hit state. Any
		// other type leaves the state unchanged.
		switch(hitData.moveData.hitAnimType)
		{
			case MovelistManager.HitAnimationTypes.Heavy:	fsm.State = AnimState.HitHeavy;	break;
			case MovelistManager.HitAnimationTypes.LeftRight:	fsm.State = AnimState.Hit;	break;
			case MovelistManager.HitAnimationTypes.Back:	fsm.State = AnimState.Hit;	break;
			case MovelistManager.HitAnimationTypes.BossChainHit:	fsm.State = AnimState.Hit;	break;
		}
	}
	
	void OnHitOnlyHead()
	{
		// Restarts the head flinch only if it is not under way or already past halfway. A hit at
		// 0.3 is ignored, while one at 0.7 rewinds and replays it.
		if(fsm.playerAnim["HitOnlyHead"].normalizedTime <= 0f || fsm.playerAnim["HitOnlyHead"].normalizedTime > 0.5f)
		{
			fsm.playerAnim.Rewind("HitOnlyHead");
			fsm.playerAnim.Play("HitOnlyHead");
		}
	}

	void OnHitReturn()
	{
		fsm.State = AnimState.HitReturn;
	}
	
	void OnHitHeavyReturn()
	{
		fsm.State = AnimState.HitHeavyReturn;
	}
	
	void OnFinished()
	{
		// The flag is set before the state change, so handlers triggered by entering HappySad
		// already see it.
		isFinished = true;
		fsm.State = AnimState.HappySad;
	}

	void OnPlayerHappy()
	{
		fsm.State = AnimState.HappySad;
	}
	
	void OnReset()
	{
		// Clears FSM timers and flags first, then forces Idle so the next action starts from a
		// clean state.
		isTimeout = false;
		fsm.OnResetAnimFsm();
		fsm.State = AnimState.Idle;
	}
	
	
	
	
	//----------------------------------------------------------------------------
	//----------------------------------------------------------------------------
	//----------------------------------------------------------------------------
	// FINITE STATE MACHINE:
	protected class AnimationsFSM : DALTETEC.Core.FSM.Object<AnimationsFSM, AnimState>
	{
		//---------------------------------------
		// Members:
		//---------------------------------------
		
		// Protected:
		protected BaseAnimations playerAnimComp;
		/// <summary>
		/// The sounds managers are looked up in the constructor but not used by the handlers below.
		/// </summary>
		protected AS2_OffgameSoundsManager offgameSoundsManager;
		protected AS2_SoundsManager soundsManager;
		/// <summary>
		/// Return-clip progress of the previous attackOne or attackTwo, saved on AttackReturn exit
		/// and used by the next charge to skip ahead. -1 means no combo to continue.
		/// </summary>
		protected float lastAttackNormTime = -1.0f;
		/// <summary>
		/// Throttle and deadline time for attacks; -1 means unset, and the attack checks require it
		/// to be positive or already passed.
		/// </summary>
		protected float nextActionTime = -1.0f;
		
		/// <summary>
		/// Master time a state began; OnShootExec uses it to keep Shoot for at least 0.5 s.
		/// </summary>
		protected float stateEnterTime;
		/// <summary>
		/// Absolute master time at which a delayed step fires: the strike after a charge, the
		/// special-move chain, and the start of the return clips. Each state that uses it sets it
		/// on entry.
		/// </summary>
		protected float launchAnimTime;
		
		protected AS2_GameManager gameManager;
		protected CameraShakeManager cameraShakeManager;
		protected Camera mainCamera;
		protected AS2_CameraManager cameraManager;
		protected FlyerManager _flyiers;
		
		protected Character character;
		
		protected MovelistManager movelistManager;
		
		protected PlayerSounds playerSounds;
		protected EffectsManager fxManager;
		
		protected PlayerCombatLogic combatLogic;
		
		/// <summary>
		/// Chosen at random on creation and reset, then flipped on every LeftRight hit, so
		/// consecutive hits alternate sides; OnHitReturnExec reads it to pick the matching return
		/// clip.
		/// </summary>
		protected bool leftHitAnim = false;
		
		protected int AIPunchType = 0;

		/// <summary>
		/// The clip the frost handlers pause and resume. It is updated by the enter handlers that
		/// set it, and by OnRunEnter only for NPCs.
		/// </summary>
		public string lastPlayedAnimName;
		
		/// <summary>
		/// Per-state one-shot latch whose meaning depends on the active state. The outer
		/// component's queries read it, so it is reset in each enter handler that relies on it.
		/// </summary>
		public bool actionTaken;
		/// <summary>
		/// Selects the launched variant of a heavy hit: a later ground threshold and the
		/// HitLaunchedReturn clip. It is cleared when HitHeavyReturn exits and on reset.
		/// </summary>
		public bool launched = false;
		public Animation playerAnim;

		/// <summary>
		/// Speed saved by OnStartFrost and restored by OnEndFrost.
		/// </summary>
		public float lastPlayedAnimPrevSpeed = 1.0f;
		
		//---------------------------------------
		// Methods:
		//---------------------------------------
		public AnimationsFSM(BaseAnimations _playerAnimComp, Animation _playerAnim)
		{
			// The FSM needs the owning component and its Animation before anything else, because
			// the lookups and clip setup below go through them.
			this.playerAnimComp = _playerAnimComp;
			this.playerAnim = _playerAnim;
			
			combatLogic = playerAnimComp.gameObject.GetComponent<PlayerCombatLogic>();
			// Like Start, these tag lookups throw if the tagged object is missing. The effects
			// manager is taken from the same object as the game manager.
			offgameSoundsManager = GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_OffgameSoundsManager>();
			soundsManager = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AS2_SoundsManager>();
			character = playerAnimComp.gameObject.GetComponent<Character>();
			movelistManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<MovelistManager>();
			playerSounds = playerAnimComp.gameObject.GetComponent<PlayerSounds>();
			cameraShakeManager = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShakeManager>();
			gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponentInChildren<AS2_GameManager>();
			character = _playerAnimComp.gameObject.GetComponent<Character>();
			fxManager = gameManager.GetComponent<EffectsManager>();
			
			// Seeds the first hit side before any hit can happen.
			RandomizeStuff();
	
			//---- MOVEMENT OVERRIDE STATES ----
			Function functEmpty = delegate(AnimationsFSM self, float time) { };
			
			playerAnim["Idle"].layer = 0;
			playerAnim["Idle"].speed = 0.8f;
			
			playerAnim["Run"].layer = 0;
			
			playerAnim["Shoot"].layer = 0;
			playerAnim["Shoot"].speed = 1.0f;
			
			// Base clips share layer 0 and replace each other. The head flinch sits on layer 1, is
			// additive and is masked to the head bone, so it plays over any base clip.
			playerAnim["HitOnlyHead"].layer = 1;
			Transform headBone = playerAnimComp.headTr;
			playerAnim["HitOnlyHead"].AddMixingTransform(headBone);
			playerAnim["HitOnlyHead"].blendMode = AnimationBlendMode.Additive;
			
			// Humans and NPCs configure different clip sets, and each named clip must exist on the
			// Animation for the branch taken, or the indexer yields null and the setter throws.
			if(character.IsHumanPlayer)
			{
				playerAnim["LaunchGrenade"].layer = 1;
				playerAnim["LaunchGrenade"].speed = 0.85f;
				
				playerAnim["AttackOneCharge"].layer = 0;
				playerAnim["AttackOneCharge"].speed = 1.4f;
				
				playerAnim["AttackOne"].layer = 0;
				playerAnim["AttackOne"].speed = 1.1f;
				
				playerAnim["AttackOneReturn"].layer = 0;
				playerAnim["AttackOneReturn"].speed = 1.4f;

				playerAnim["ShootHeavy"].layer = 0;
				playerAnim["ShootHeavy"].speed = 1f;				
			}
			else
			{
				playerAnim["HitOnlyHead"].speed = 1.75f;
				
				playerAnim["HitLeft"].layer = 0;
				playerAnim["HitLeft"].speed = 2.2f;
				
				playerAnim["HitLeftReturn"].layer = 0;
				playerAnim["HitLeftReturn"].speed = 2.2f;
					
				playerAnim["HitRight"].layer = 0;
				playerAnim["HitRight"].speed = 2.2f;
				
				playerAnim["HitRightReturn"].layer = 0;
				playerAnim["HitRightReturn"].speed = 2.2f;
				
				playerAnim["HitHeavy"].layer = 0;
				playerAnim["HitHeavy"].speed = 1.8f;
				
				playerAnim["HitHeavyReturn"].layer = 0;
				playerAnim["HitHeavyReturn"].speed = 1.8f;
				
				
				
				playerAnim["Climb"].layer = 0;
				playerAnim["Climb"].speed = 1.0f;
				
				playerAnim["ClimbEnd"].layer = 0;
				playerAnim["ClimbEnd"].speed = 0.88f;
				
				playerAnim["NPCPunchCharge1"].layer = 0;
				playerAnim["NPCPunchCharge1"].speed = 1f;
				
				playerAnim["NPCPunchAttack1"].layer = 0;
				playerAnim["NPCPunchAttack1"].speed = 1f;
				
				playerAnim["NPCPunchReturn1"].layer = 0;
				playerAnim["NPCPunchReturn1"].speed = 1f;
				
				playerAnim["RunFast"].layer = 0;
				playerAnim["RunExplosive"].layer = 0;
				playerAnim["RunBurning"].layer = 0;
				
				playerAnim["DropShield"].layer = 0;
				playerAnim["DropShield"].speed = 1.0f;
				
				// Only the big boss needs the bomb clips used by the NPCBossBomb move.
				if(character.IsBigBoss)
				{
					playerAnim["BombCharge"].layer = 0;
					playerAnim["BombCharge"].speed = 1.0f;
					
					playerAnim["BombAttack"].layer = 0;
					playerAnim["BombAttack"].speed = 1.0f;
					
					playerAnim["BombReturn"].layer = 0;
					playerAnim["BombReturn"].speed = 1.0f;
				}
			}
			
			// Each state registers its enter, exec and exit handlers in that order; Void does
			// nothing in all three.
			AddState(AnimState.Void, functEmpty, functEmpty, functEmpty);
			AddState(AnimState.Idle, OnIdleEnter, OnIdleExec, OnIdleExit);
			AddState(AnimState.Run, OnRunEnter, OnRunExec, OnRunExit);
			AddState(AnimState.Shoot, OnShootEnter, OnShootExec, OnShootExit);
			AddState(AnimState.Climb, OnClimbEnter, OnClimbExec, OnClimbExit);
			AddState(AnimState.AttackCharge, OnAttackChargeEnter, OnAttackChargeExec, OnAttackChargeExit);
			AddState(AnimState.Attack, OnAttackEnter, OnAttackExec, OnAttackExit);
			AddState(AnimState.AttackReturn, OnAttackReturnEnter, OnAttackReturnExec, OnAttackReturnExit);
			AddState(AnimState.Hit, OnHitEnter, OnHitExec, OnHitExit);
			AddState(AnimState.HitReturn, OnHitReturnEnter, OnHitReturnExec, OnHitReturnExit);
			AddState(AnimState.HitHeavy, OnHitHeavyEnter, OnHitHeavyExec, OnHitHeavyExit);
			AddState(AnimState.HitHeavyReturn, OnHitHeavyReturnEnter, OnHitHeavyReturnExec, OnHitHeavyReturnExit);
			AddState(AnimState.HappySad, OnHappySadEnter, OnHappySadExec, OnHappySadExit);
			AddState(AnimState.DropShield, OnDropShieldEnter, OnDropShieldExec, OnDropShieldExit);
			
			// The machine starts in Idle.
			State = AnimState.Idle;
		}
		
		/// <summary>
		/// Range(0, 100) gives 0 to 99, and the even values (50 of 100) pick the left side.
		/// </summary>
		protected void RandomizeStuff()
		{
			//Set if the hit anim is from the left or the right
			leftHitAnim = UnityEngine.Random.Range(0, 100) % 2 == 0 ? true : false;
		}
		
		public Animation PlayerAnim { get { return(playerAnim); } }
		
		/// <summary>
		/// Clears only timers, the combo progress and the launched flag. It does not change State,
		/// which is why OnReset sets Idle afterwards.
		/// </summary>
		public void OnResetAnimFsm()
		{
			RandomizeStuff();
			
			nextActionTime = -1.0f;
			lastAttackNormTime = -1.0f;
			launched = false;
		}
		
		//---------------------------------------------
		private void OnIdleEnter(AnimationsFSM self, float time)
		{
			// DontRequireReceiver lets these notifications go out even when no component on the
			// object handles them.
			playerAnimComp.gameObject.SendMessage("OnNotifyIdleEnter", SendMessageOptions.DontRequireReceiver);
			playerAnimComp.gameObject.SendMessage("OnChangeFace", FacialExpressions_Behaviour.FaceType.Normal, SendMessageOptions.DontRequireReceiver);
			//Animator
			playerAnim.CrossFade("Idle", 0.15f);
			lastPlayedAnimName = "Idle";
		}
		
		private void OnIdleExec(AnimationsFSM self, float time)
		{
			// Only human players leave Idle on their own when they start moving; NPCs leave it
			// through outside messages.
			if(character.IsHumanPlayer && character.isMoving)	
				playerAnimComp.SendMessage("OnRun");
		}
		
		private void OnIdleExit(AnimationsFSM self, float time)
		{
			
		}

		//---------------------------------------------

		private void OnRunEnter(AnimationsFSM self, float time)
		{
			//Animator
			playerAnim["Run"].speed = character.BaseRunSpeed * 1.1f;
			
			// The base Run speed is scaled from the character's run speed, e.g. BaseRunSpeed 2.0
			// gives 2.2. Runners overwrite it with 1.3 times, and BigZombie uses RunFast at 1.0
			// times. NPC classes not listed start no new clip.
			if(character.IsHumanPlayer)
			{
				playerAnim.CrossFade("Run", 0.2f);
			}
			else
			{
				switch(character.characterClass)
				{
					case Character.CharacterClasses.Zombie:		lastPlayedAnimName = "Run"; playerAnim.CrossFade(lastPlayedAnimName, 0.2f);			break;
					case Character.CharacterClasses.Shielder:	lastPlayedAnimName = "Run"; playerAnim.CrossFade(lastPlayedAnimName, 0.2f);			break;
					case Character.CharacterClasses.Thrower:	lastPlayedAnimName = "Run"; playerAnim.CrossFade(lastPlayedAnimName, 0.2f);			break;
					case Character.CharacterClasses.Teleporter:	lastPlayedAnimName = "Run"; playerAnim.CrossFade(lastPlayedAnimName, 0.2f);			break;
					case Character.CharacterClasses.Exploder:	lastPlayedAnimName = "RunExplosive"; playerAnim.CrossFade(lastPlayedAnimName, 0.2f);break;
					case Character.CharacterClasses.BigZombie:	lastPlayedAnimName = "RunFast"; playerAnim[lastPlayedAnimName].speed = character.BaseRunSpeed * 1.0f; playerAnim.CrossFade(lastPlayedAnimName, 0.2f);			break;
					case Character.CharacterClasses.Runner:	lastPlayedAnimName = "Run"; playerAnim[lastPlayedAnimName].speed = character.BaseRunSpeed * 1.3f; playerAnim.CrossFade(lastPlayedAnimName, 0.2f);			break;
				}
			}
			
			// Entering Run while frozen stops the new clip at once, so a frozen character does not
			// animate on a state change.
			if(character.IsFrozen)
				playerAnim[lastPlayedAnimName].normalizedSpeed = 0;
		}
		
		private void OnRunExec(AnimationsFSM self, float time)
		{
			// A human who stops moving goes to Shoot rather than Idle; Shoot then falls back to
			// Idle on its own timers.
			if(character.isMoving == false && character.IsHumanPlayer)
				playerAnimComp.fsm.State = AnimState.Shoot;
		}
		
		private void OnRunExit(AnimationsFSM self, float time)
		{
			
		}
		
		//---------------------------------------------
		private void OnShootEnter(AnimationsFSM self, float time)
		{
			//Animator
			playerAnim.Rewind("Shoot");
			// The rewind restarts the shoot clip from its first frame even when it was already
			// playing, then it blends in over 0.15 s.
			playerAnim.CrossFade("Shoot", 0.15f);

			stateEnterTime = TimeManager.Instance.MasterSource.TotalTime;
		}
		
		private void OnShootExec(AnimationsFSM self, float time)
		{
			float totalTime = TimeManager.Instance.MasterSource.TotalTime;

			// Returns to Idle once 1.95 s have passed since the last mouse release, the state is
			// at least 0.5 s old, and no alien blaster is firing. Example: release at 10.0 and
			// entry at 9.0 give Idle at 11.96. SendMessage is synchronous, so if the player is
			// also moving, the later OnRun wins.
			if(totalTime - playerAnimComp.mouseReleaseTime > 1.95f && totalTime - stateEnterTime > 0.5f && !playerAnimComp.weaponsManager.IsAlienBlasting())
				playerAnimComp.SendMessage("OnIdle");
			
			if(character.IsHumanPlayer && character.isMoving)	
				playerAnimComp.SendMessage("OnRun");
			
		}
		
		private void OnShootExit(AnimationsFSM self, float time)
		{
			
		}

		//---------------------------------------------
		private void OnClimbEnter(AnimationsFSM self, float time)
		{
			//Animator
			playerAnim["Climb"].speed = character.ClimbSpeed * 1.20f;
			// Climb plays at 1.2 times the character's climb speed.
			playerAnim.CrossFade("Climb", 0.1f);
			lastPlayedAnimName = "Climb";
			stateEnterTime = TimeManager.Instance.MasterSource.TotalTime;
			actionTaken = false;
			
			if(character.IsFrozen)
				playerAnim[lastPlayedAnimName].normalizedSpeed = 0;
		}
		
		private void OnClimbExec(AnimationsFSM self, float time)
		{
			float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			// Above height 3.20 the one-shot latch switches to ClimbEnd. Climb itself never leaves
			// the state, so another message must set the next one.
			if(playerAnimComp.transform.position.y > 3.20f && actionTaken == false)
			{
				actionTaken = true;
				playerAnim.CrossFade("ClimbEnd", 0.15f);
				lastPlayedAnimName = "ClimbEnd";
			}
		}
		
		private void OnClimbExit(AnimationsFSM self, float time)
		{
			
		}
		
		//---------------------------------------------
		private void OnAttackChargeEnter(AnimationsFSM self, float time)
		{
			// The big boss blends into its charge, while everyone else snaps to it with Play.
			if(character.IsBigBoss)
				playerAnim.CrossFade(character.CurrentMovement.moveData.chargeAnim, 0.2f);
			else
				playerAnim.Play(character.CurrentMovement.moveData.chargeAnim);
			
			lastPlayedAnimName = character.CurrentMovement.moveData.chargeAnim;
			
			// Combo charges start part-way through using the saved return progress. Example: 0.7
			// gives 0.1071 + 0.25 = 0.357 for attackTwo, or 0.25 for attackThree. At or below 0.35
			// the charge starts from 0.
			float normTime = 0f;
			if(character.CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.attackTwo
				|| character.CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.attackThree)
			{
				if(lastAttackNormTime <= 0.35f)
					normTime = 0f;
				else
				{
					if(character.CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.attackTwo)
						normTime = 0.1071f + lastAttackNormTime * 0.3571f;
					else
						normTime = lastAttackNormTime * 0.3571f;
				}
				playerAnim[character.CurrentMovement.moveData.chargeAnim].normalizedTime = normTime;
			}
			
			if(character.CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.BossDanceAttack)
			{
				stateEnterTime = TimeManager.Instance.MasterSource.TotalTime + 0.15f;
			}
			
			actionTaken = false;
			// Second latch for the boss bomb event, independent of the charge-end latch.
			actionTakenTwo = false;
		}
		
		protected bool actionTakenTwo;
		private void OnAttackChargeExec(AnimationsFSM self, float time)
		{
			float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			
			// Get the Boss Bomb
			if(character.CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.NPCBossBomb && playerAnim[character.CurrentMovement.moveData.chargeAnim].normalizedTime > 0.61f && actionTakenTwo == false)
			{
				actionTakenTwo = true;
				cameraShakeManager.SendMessage("OnCameraFixedShake", CameraShakeManager.ShakeType.ExplosionBig);
				playerAnimComp.SendMessage("OnShowBossBomb", SendMessageOptions.DontRequireReceiver);
				LevelRoot.Instance.BroadcastMessage("OnBossBombGround", playerAnimComp.transform.position + playerAnimComp.transform.forward * 0.9f);
			}
			
			// When the charge clip ends, the launch time is set. The delay is zero on both
			// branches, so the next check passes in the same call.
			if(playerAnim[character.CurrentMovement.moveData.chargeAnim].normalizedTime >= 1f && actionTaken == false)
			{
				actionTaken = true;
				
				float delay;
				if(character.IsHumanPlayer)
					delay = 0f;
				else
					delay = 0f;
				
				launchAnimTime = totalTime + delay;
			}
			
			// Once launched, sends the grab start for NPCGrabAttack and the strike for every other
			// move type.
			if(actionTaken && totalTime >= launchAnimTime)
			{
				if(character.CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.NPCGrabAttack)
					playerAnimComp.SendMessage("OnStartGrab");
				else
					playerAnimComp.SendMessage("OnAttack");
			}
		}
		
		private void OnAttackChargeExit(AnimationsFSM self, float time)
		{
			
		}
		
		//---------------------------------------------
		private void OnAttackEnter(AnimationsFSM self, float time)
		{
			//Animator
			playerAnim.Play(character.CurrentMovement.moveData.attackAnim);
			// Clears every timer and latch that the attack exec checks, so nothing from an earlier
			// attack carries over.
			lastPlayedAnimName = character.CurrentMovement.moveData.attackAnim;
			nextActionTime = -1.0f;
			launchAnimTime = -1.0f;
			nextCheckTime = -1.0f;
			freezeTime = -1.0f;
			actionTaken = false;
			actionTakenTwo = false;
			
			// Sound
			playerAnimComp.SendMessage("OnAttackMsg", SendMessageOptions.DontRequireReceiver);
		}
		
		/// <summary>
		/// End time of the hit-stop pause in the special move; negative means not paused.
		/// </summary>
		protected float freezeTime;
		protected float nextCheckTime;
		private void OnAttackExec(AnimationsFSM self, float time)
		{
			float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			
			// From 55% of SpecialMoveOne, the hit result is asked at most every 0.1 s and never
			// while paused. A hit at t=5.00 stops the clip until 5.08, it resumes at speed 1.8,
			// and the next check waits until after 5.10.
			if(character.CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.specialMoveOne)
			{
				if(playerAnim["SpecialMoveOne"].normalizedTime > 0.55f && totalTime > nextActionTime && freezeTime < 0f)
				{
					combatLogic.SendMessage("OnCalculateAttackResult");
					if(combatLogic.CurrentHitType == MovelistManager.HitTypes.Hit)
					{
						playerAnim["SpecialMoveOne"].speed = 0;
						freezeTime = totalTime + 0.08f;
					}
					
					nextActionTime = totalTime + 0.1f;
				}
				
				if(freezeTime > 0f && totalTime > freezeTime)
				{
					freezeTime = -1f;
					playerAnim["SpecialMoveOne"].speed = 1.8f;
				}
				
				// When the clip ends, waits 0.05 s and then chains into specialMoveTwo. The new
				// movement is set as both current and previous, with zero velocity, and the charge
				// state is entered again, so the pair runs charge, strike and return twice.
				if(playerAnim[character.CurrentMovement.moveData.attackAnim].normalizedTime >= 1)
				{
					if(launchAnimTime < 0f)
					{
						launchAnimTime = totalTime + 0.05f;
					}
					else if(totalTime > launchAnimTime)
					{
						MovelistManager.Movement move = new MovelistManager.Movement();
						move.moveData = movelistManager.GetMoveData(MovelistManager.MoveTypes.specialMoveTwo);
						move.forcedVelocity = Vector3.zero;
						character.CurrentMovement = move;
						character.PrevMovement = move;
						character.ForcedVelocity = Vector3.zero;
						playerAnimComp.SendMessage("OnAttackCharge");
					}
				}
			}
			else
			{
				MovelistManager.MoveTypes moveType = character.CurrentMovement.moveData.moveType;
				
				// Other moves go to the return state when the strike clip ends or a positive
				// deadline passes. The enter handler sets the deadline to -1, so normally only
				// clip end applies.
				if(playerAnim[character.CurrentMovement.moveData.attackAnim].normalizedTime >= 1
					|| nextActionTime > 0f && totalTime > nextActionTime)
				{
					playerAnimComp.SendMessage("OnAttackReturn");
				}
			}
		}
		
		private void OnAttackExit(AnimationsFSM self, float time)
		{
			
		}
		
		//---------------------------------------------
		private void OnAttackReturnEnter(AnimationsFSM self, float time)
		{
			float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			
			// For the tornado and ram attacks, collisions with the Player-tagged object are turned
			// back on (false means do not ignore).
			if(character.CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.BossTornadoAttack || character.CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.BossRamAttack)
				Physics.IgnoreCollision(playerAnimComp.collider, GameObject.FindGameObjectWithTag("Player").collider, false);
			
			// The hit result is computed here, at the start of the return, except for the four
			// boss moves listed, which keep whatever CurrentHitType already holds.
			if(character.CurrentMovement.moveData.moveType != MovelistManager.MoveTypes.NPCBossBomb &&
				character.CurrentMovement.moveData.moveType != MovelistManager.MoveTypes.BossChainAttack &&
				character.CurrentMovement.moveData.moveType != MovelistManager.MoveTypes.BossTornadoAttack &&
				character.CurrentMovement.moveData.moveType != MovelistManager.MoveTypes.BossRamAttack)
			{
				if(character.IsHumanPlayer)
					combatLogic.SendMessage("OnCalculateAttackResult");
				else
					combatLogic.SendMessage("OnCalculateAttackResultNPC");
			}
			
			// The result picks how long the character stays locked before the return clip starts,
			// e.g. hitLockTime 0.2 at t=3.0 starts it at 3.2. Other hit types leave launchAnimTime
			// as it was.
			switch(combatLogic.CurrentHitType)
			{
				case MovelistManager.HitTypes.Hit:
					launchAnimTime = totalTime + character.CurrentMovement.moveData.hitLockTime;
					break;
				
				case MovelistManager.HitTypes.Miss:
					launchAnimTime = totalTime + character.CurrentMovement.moveData.whiffLockTime;
					break;
				
				case MovelistManager.HitTypes.Blocked:
					launchAnimTime = totalTime + character.CurrentMovement.moveData.blockedLockTime;
					break;
			}
			
			// Throwers release the carried bomb here, unless the game is already over.
			if(character.characterClass == Character.CharacterClasses.Thrower && gameManager.GameOverType == AS2_GameManager.GameOverTypes.None)
			{
				LevelRoot.Instance.BroadcastMessage("OnBossBombLaunch", character);
				
				playerAnimComp.SendMessage("OnHideBossBomb", SendMessageOptions.DontRequireReceiver);
			}
			
			if(character.CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.attackOne)
			{
				LevelRoot.Instance.BroadcastMessage("OnAxeExplosion", playerAnimComp.transform.position + playerAnimComp.transform.forward * 0.5f);
			}
			
			// Keeps IsEndOfAttack false until the return clip actually starts.
			actionTaken = false;
		}
		
		private void OnAttackReturnExec(AnimationsFSM self, float time)
		{
			float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			
			// After the lock time, starts the return clip and marks it started for IsEndOfAttack.
			if(totalTime >= launchAnimTime)
			{
				playerAnim.Play(character.CurrentMovement.moveData.returnAnim);
				lastPlayedAnimName = character.CurrentMovement.moveData.returnAnim;
				actionTaken = true;
				
				// Sound
				playerAnimComp.SendMessage("OnAttackReturnMsg", SendMessageOptions.DontRequireReceiver);
			}
			
			if(playerAnim[character.CurrentMovement.moveData.returnAnim].normalizedTime >= 1)
			{
				playerAnimComp.SendMessage("OnIdle");
			}
		}
		
		private void OnAttackReturnExit(AnimationsFSM self, float time)
		{
			// Saves the return clip's progress for the next combo charge, but only after attackOne
			// or attackTwo; any other move clears it.
			if(character.PrevMovement.moveData.moveType == MovelistManager.MoveTypes.attackOne || character.PrevMovement.moveData.moveType == MovelistManager.MoveTypes.attackTwo)
				lastAttackNormTime = playerAnim[character.PrevMovement.moveData.returnAnim].normalizedTime;
			else
				lastAttackNormTime = -1.0f;
			
			if(character.IsBigBoss)
				LevelRoot.Instance.BroadcastMessage("OnNotifyBossFinishedAttack");
		}
		
		//---------------------------------------------
		private void OnHitEnter(AnimationsFSM self, float time)
		{
			// Back plays HitBack, and LeftRight flips the side before playing it. Other types
			// start no clip here.
			switch(character.LastHitData.moveData.hitAnimType)
			{
				case MovelistManager.HitAnimationTypes.Back:
					playerAnim.Play("HitBack");
					break;
				
				case MovelistManager.HitAnimationTypes.LeftRight:
					leftHitAnim = !leftHitAnim;
					if(leftHitAnim)
						playerAnim.Play("HitLeft");
					else
						playerAnim.Play("HitRight");
					break;
			}
		}
		
		private void OnHitExec(AnimationsFSM self, float time)
		{
			// Leaves when any of the three hit clips reaches its end.
			if(playerAnim["HitLeft"].normalizedTime >= 1f
				|| playerAnim["HitRight"].normalizedTime >= 1f
				|| playerAnim["HitBack"].normalizedTime >= 1f
				)
			{
				playerAnimComp.SendMessage("OnHitReturn");
			}
		}
		
		private void OnHitExit(AnimationsFSM self, float time)
		{
			
		}
		
		//---------------------------------------------
		private void OnHitReturnEnter(AnimationsFSM self, float time)
		{
			// Humans wait 0.14 s and return at speed 1.9 (back 1.9). NPCs wait 0.12 s and return
			// at speed 2.0 (back 2.2).
			float delay;
			float returnSpeed;
			if(character.IsHumanPlayer)
			{
				delay = 0.14f;
				returnSpeed = 1.9f;
				playerAnim["HitBackReturn"].speed = 1.9f;
			}
			else
			{
				delay = 0.12f;
				returnSpeed = 2f;
				playerAnim["HitBackReturn"].speed = 2.2f;
			}
			
			playerAnim["HitLeftReturn"].speed = returnSpeed;
			playerAnim["HitRightReturn"].speed = returnSpeed;
			
			launchAnimTime = TimeManager.Instance.MasterSource.TotalTime + delay;
			actionTaken = false;
		}
		
		private void OnHitReturnExec(AnimationsFSM self, float time)
		{
			float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			
			// After the delay, the latch starts exactly one return clip chosen by hit type and
			// side; Idle follows once any return clip has ended.
			if(actionTaken == false && totalTime > launchAnimTime)
			{ 
				switch(character.LastHitData.moveData.hitAnimType)
				{
					case MovelistManager.HitAnimationTypes.Back:
						playerAnim.Play("HitBackReturn");
						break;
					
					case MovelistManager.HitAnimationTypes.LeftRight:
						if(leftHitAnim)
							playerAnim.Play("HitLeftReturn");
						else
							playerAnim.Play("HitRightReturn");
						break;
						
					case MovelistManager.HitAnimationTypes.BossChainHit:
						playerAnim.Play("BossChainHitReturn");
						break;
				}
				actionTaken = true;
			}
			
			if(actionTaken)
			{
				if(playerAnim["HitBackReturn"].normalizedTime >= 1f 
					|| playerAnim["HitLeftReturn"].normalizedTime >= 1f 
					|| playerAnim["HitRightReturn"].normalizedTime >= 1f 
					|| playerAnim["BossChainHitReturn"].normalizedTime >= 1f 
					)
				{
					playerAnimComp.SendMessage("OnIdle");
				}
			}
		}
		
		private void OnHitReturnExit(AnimationsFSM self, float time)
		{
			
		}
		
		//---------------------------------------------
		private void OnHitHeavyEnter(AnimationsFSM self, float time)
		{
			actionTaken = false;
			nextActionTime = -1.0f;
			
			//Animator
			if(character.IsHumanPlayer)
			{
				playerAnim["HitHeavy"].speed = 1.8f;
			}
			else
			{
				// NPC heavy-hit speed is 1.7 plus 0.0 to 0.3 in steps of 0.1, so a group of NPCs
				// falls out of sync.
				playerAnim["HitHeavy"].speed = 1.7f + UnityEngine.Random.Range(0, 1000) % 4 * 0.1f;
			}
			
			playerAnim.Play("HitHeavy");
			
			lastPlayedAnimName = "HitHeavy";
		}
		
		private void OnHitHeavyExec(AnimationsFSM self, float time)
		{
			// Ground contact counts at 52% of the clip, or 77.5% when launched. While falling, it
			// counts only at height -0.5 or below, and the dust fires once.
			float normA = 0.52f;
			if(launched)
				normA = 3.1f / 4f;
			
			float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			
			bool hasTouchedTheGround = playerAnim["HitHeavy"].normalizedTime >= normA;
			if(character.IsFalling)
				hasTouchedTheGround = playerAnimComp.transform.position.y <= -0.5f;
			if(hasTouchedTheGround && actionTaken == false)
			{
				playerAnimComp.SendMessage("OnNotifyHasHitTheGround");
				
				actionTaken = true;
			}
			
			bool endAnim = playerAnim["HitHeavy"].normalizedTime >= 1f;
			
			// Leaves only after ground contact and clip end; a falling character that never gets
			// low enough stays in this state.
			if(actionTaken && endAnim)
			{
				playerAnimComp.SendMessage("OnHitHeavyReturn");
			}
		}
		
		private void OnHitHeavyExit(AnimationsFSM self, float time)
		{
			
		}
		
		//---------------------------------------------
		private void OnHitHeavyReturnEnter(AnimationsFSM self, float time)
		{
			// A dead character gets no launch time, so the exec check on a positive time never
			// starts the get-up clip. It stays down while blinking.
			if(character.IsDead)
			{
				launchAnimTime = -1f;
				character.SendMessage("OnStartDeadBlink");
			}
			else
			{
				// Get-up delay is 0.37 s plus 0 to 0.32 s in 0.08 s steps; NPC get-up speed below
				// varies from 1.7 to 2.1.
				launchAnimTime = TimeManager.Instance.MasterSource.TotalTime + 0.37f + UnityEngine.Random.Range(0, 1000) % 5 * 0.08f;
			}
			
			actionTaken = false;
			
			//Animator
			if(character.IsHumanPlayer)
			{
				playerAnim["HitHeavyReturn"].speed = 1.8f;
			}
			else
			{
				playerAnim["HitHeavyReturn"].speed = 1.7f + UnityEngine.Random.Range(0, 1000) % 5 * 0.1f;
			}
			lastPlayedAnimName = "HitHeavyReturn";
		}
		
		private void OnHitHeavyReturnExec(AnimationsFSM self, float time)
		{
			float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			
			// The get-up clip starts from exec after the delay, not on enter; the launched variant
			// is chosen from the same flag.
			if(actionTaken == false && totalTime > launchAnimTime && launchAnimTime > 0f)
			{
				if(launched)
					playerAnim.Play("HitLaunchedReturn");
				else
					playerAnim.Play("HitHeavyReturn");
				actionTaken = true;
			}
			if(launched)
			{
				if(playerAnim["HitLaunchedReturn"].normalizedTime >= 1f && actionTaken)
				{
					playerAnimComp.SendMessage("OnIdle");
				}
			}
			else
			{
				if(playerAnim["HitHeavyReturn"].normalizedTime >= 1f && actionTaken)
				{
					playerAnimComp.SendMessage("OnIdle");
				}
			}
		}
		
		private void OnHitHeavyReturnExit(AnimationsFSM self, float time)
		{
			// Launched only applies to one heavy-hit sequence.
			launched = false;
		}

		//---------------------------------------------
		private void OnDropShieldEnter(AnimationsFSM self, float time)
		{
			playerAnim.Play("DropShield");
			lastPlayedAnimName = "DropShield";
		}
		
		private void OnDropShieldExec(AnimationsFSM self, float time)
		{
			if(playerAnim["DropShield"].normalizedTime >= 1f)
			{
				// After the shield drop, OnMoveTo sends the character back into Run.
				playerAnimComp.SendMessage("OnMoveTo");
			}
		}
		
		private void OnDropShieldExit(AnimationsFSM self, float time)
		{
			
		}
		
		//---------------------------------------------
		private void OnHappySadEnter(AnimationsFSM self, float time)
		{
			// HappySad has no exec logic, so it holds the Happy clip until another message changes
			// state.
			Debug.Log("Happy sad "+playerAnimComp.name);
			playerAnim.Play("Happy");
		}
		
		private void OnHappySadExec(AnimationsFSM self, float time)
		{
			
		}
		
		private void OnHappySadExit(AnimationsFSM self, float time)
		{
			
		}
	}
}
