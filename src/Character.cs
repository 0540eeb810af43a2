/*
 * Drives one fighter in a brawler, which can be the human player or an NPC. Per-character state
 * covers grabbing, climbing, burning, frost, launches, shields and death, and other components
 * read it through getters. Most behaviour arrives as SendMessage/BroadcastMessage calls such as
 * OnNotifyHit, OnExecuteMovement and OnNotifyDeath, which change fields and forward messages to
 * the animation, health and level objects. Update ticks burn damage, picks the frame's velocity,
 * fires a pending delayed hit, keeps a grabbed body on its grabber's anchor, and refreshes
 * distances for NPCs. Awake caches components, OnLevelStarted finds the game managers, and Setup
 * applies class and difficulty stats, so Setup needs OnLevelStarted to have run first.
 */
using UnityEngine;

/// <summary>
/// The handlers are private and named OnSomething, so they are reached by message name through
/// SendMessage or BroadcastMessage. Renaming one silently cuts it off from its senders.
/// </summary>
public class Character : MonoBehaviour {
	//************************************************
	// FUNCTIONS AVAILABLE TO OTHERS
	//************************************************
	public bool IsFrozen { get { return isFrozen; } }
	/// <summary>
	/// Set only by OnFrostCubeDeath and cleared by Setup. OnNotifyHit reads it to choose the
	/// shatter damage path and to stop an Exploder from exploding.
	/// </summary>
	public bool IsDeadFrozen { get { return isDeadFrozen; } } // this character was frozen before death

	public HealthManager HealtManager { get { return healthManager; } }
	/// <summary>
	/// Starts true and is toggled by OnNoFallZoneEnter and OnNoFallZoneExit.
	/// </summary>
	public bool ShouldFall { get { return shouldFall; } }

	public bool HasShield { get { return hasShield; } }

	public float DistanceFromPlayer { get { return distanceToPlayer; } }
	public Vector3 ToPlayerDir { get { return toPlayerDir; } }
	public float AngleToPlayer { get { return angleToPlayer; } }

	public bool IsFalling { get { return isFalling; } set { isFalling = value; } }

	public bool CanBeGrabbed { get { return canBeGrabbed; } }
	public GrabbableItem MyGrabbableItem { get { return myGrabbableItem; } }

	public bool IsGrabbingSomething { get { return grabbedRef != null; } }
	public bool IsGrabbingAGirl { get { return grabbedRef != null && grabbedRef.IsACharacter && grabbedRef.CharacterRef.IsGirl; } }
	/// <summary>
	/// Any grabbed item whose type is not ObjectSmall counts as big, so a grabbed character counts
	/// as big as well.
	/// </summary>
	public bool IsGrabbingBig { get { return grabbedRef != null && grabbedRef.grabbableType != GrabbableItem.GrabbableTypes.ObjectSmall; } }
	public bool IsGrabbingSmall { get { return grabbedRef != null && grabbedRef.grabbableType == GrabbableItem.GrabbableTypes.ObjectSmall; } }

	public bool IsClimbing { get { return isClimbing; } }
	public bool WasClimbing { get { return wasClimbing; } }
	public bool IsGrabbed { get { return grabbedBy != null; } }

	public bool IsBigBoss { get { return isBigBoss; } }
	public bool IsShaman { get { return isShaman; } }
	public bool IsABoss { get { return isBigBoss || isShaman; } }

	/// <summary>
	/// Always false for every class.
	/// </summary>
	public bool IsPianist { get { return false; } }

	public bool IsGirl { get { return characterClass == CharacterClasses.Girl; } }

	public bool IsBlocker { get { return canBlock; } }

	public bool IsThrowing { get { return animComp.IsThrow() || animComp.IsThrowReturn(); } }
	public bool IsEntrance { get { return npcAIBehaviour.IsEntrance(); } }

	public bool IsHeavyHit { get { return animComp.IsHeavyHit(); } }
	public bool IsHeavyHitReturn { get { return animComp.IsHeavyHitReturn(); } }
	public bool IsHeavyHitSafe { get { return animComp.IsHeavyHitSafe(); } }

	public bool IsDoingSpecialMove { get { return animComp.IsSpecialMove(); } }

	public bool IsHumanPlayer { get { return characterClass == CharacterClasses.Player; } }

	public Vector3 CharacterVelocity { get { return characterVelocity; } }

	public bool IsAttacking { get { return animComp.IsAttack(); } }
	public bool IsAttackingCharge { get { return animComp.IsAttackCharge(); } }
	/// <summary>
	/// Unlike IsAttacking, this also counts the charge and return phases, so it covers the whole
	/// attack.
	/// </summary>
	public bool IsAttackingForNPC { get { return animComp.IsAttack() || animComp.IsAttackCharge() || animComp.IsAttackReturn(); } }

	public MovelistManager.Movement CurrentMovement { get { return currentMovement; } set { currentMovement = value; } }
	public MovelistManager.Movement PrevMovement { get { return prevMovement; } set { prevMovement = value; } }
	public MovelistManager.HitData LastHitData { get { return lastHitData; } }
	public MovelistManager.HitData LastBlockedHitData { get { return lastBlockedHitData; } }

	public float LastBlockedHitTime { get { return lastBlockHitTime; } }

	public bool IsBlocking { get { return animComp.IsBlocking(); } }
	public bool IsBlockLoop { get { return animComp.IsBlockLoop; } }
	public bool IsBlockHit { get { return animComp.IsBlockHit; } }

	public bool IsLaunched { get { return launched; } }
	public bool IsForcedLaunched { get { return forcedLaunched; } }

	public Vector3 ForcedVelocity { get { return forcedVelocity; } set { forcedVelocity = value; } }

	public bool IsDead { get { return isDead; } }
	public bool IsDeadBlinking { get { return isDeadBlinking; } }

	public bool IsIdle { get { return animComp.IsIdle(); } }
	public bool IsRunning { get { return animComp.IsRunning(); } }

	public float DistanceFromTarget { get { return distanceFromTarget; } }
	public Vector3 ToTargetDir { get { return toTargetDir; } }
	public float AngleToTarget { get { return angleToTarget; } }

	public bool TryToCatchBottle { get { return tryToCatchBottle; } set { tryToCatchBottle = value; } }

	public NPC_AI_Behaviour NPC_AI_Behaviour { get { return npcAIBehaviour; } }

	public bool JumpingInWaterpost { get { return jumpingInWaterpost; } }

	public float BaseRunSpeed { get { return baseRunSpeed; } }
	public float ClimbSpeed { get { return climbSpeed; } }

	/// <summary>
	/// Picks the frame's velocity from the first case that applies, in this order: blocked, forced,
	/// decelerating, then the normal source. The normal source is the input direction for the
	/// player and the steering agent's wanted velocity for NPCs. Update calls it every frame before
	/// any delayed hit is handled, so a hit applied this frame moves the character from the next
	/// frame on.
	/// </summary>
	protected void UpdateVelocity()
	{
		float currTime = TimeManager.Instance.MasterSource.TotalTime;
		float dt = TimeManager.Instance.MasterSource.DeltaTime;
		// Chain and slam attacks are left out of the deceleration below, so the boss keeps its
		// speed through the return animation instead of sliding to a stop.
		bool isChasingAttack = CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.BossChainAttack ||
			CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.BossSlamAttack;

		// The game-over stop applies only to the human player. The null check covers frames before
		// OnLevelStarted has supplied gameManager.
		bool velocityBlocked = teleporting || isFrozen || animComp.IsAttackChargeEnd () ||
			(gameManager != null && gameManager.GameOverType != AS2_GameManager.GameOverTypes.None && IsHumanPlayer);

		bool shouldDecelerate = (animComp.IsAttackReturn () && !isChasingAttack)
			|| animComp.IsGrabFailed () || animComp.IsHitReturn();

		// An attack or grab uses forcedVelocity only while the target is more than 1 unit away,
		// except for the player and for tornado and ram attacks. For example, an NPC attacking at
		// distanceFromTarget 0.8 gets no lunge and keeps its steering velocity, unless a
		// deceleration case applies. Launches, normal hits, heavy hits and block hits always use
		// the forced push.
		bool applyForcedVelocity =
			(launched || ((IsAttacking || animComp.IsGrab()) && (distanceFromTarget > 1f || IsHumanPlayer || CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.BossTornadoAttack || CurrentMovement.moveData.moveType == MovelistManager.MoveTypes.BossRamAttack))
				|| animComp.IsHit () || animComp.IsHeavyHit() || animComp.IsBlockHit)
			|| (animComp.IsAttackChargeStart() && !IsHumanPlayer && distanceFromTarget > 1f);

		if (velocityBlocked)
		{
			characterVelocity = Vector3.zero; // not moving
		}
		else if (applyForcedVelocity)
		{
			// Only the horizontal part is kept, so a forced push never moves the character
			// vertically through this velocity.
			characterVelocity = new Vector3 (forcedVelocity.x, 0f, forcedVelocity.z);
		}
		else if (shouldDecelerate)
		{
			float accel = 0.0046f;
			// The speed drops by at most accel*dt per frame. From a speed of 0.5 it takes about
			// 0.5/0.0046 ≈ 109 units of summed dt to reach zero.
			characterVelocity = Vector3.MoveTowards (characterVelocity, Vector3.zero, accel*dt);
		}
		else
		{
			if (IsHumanPlayer)
			{
				// The input direction sets the heading and the wanted velocity's length sets the
				// speed.
				characterVelocity = inputs.NewDirection * inputs.wantedVelocity.magnitude;
			}
			else
			{
				characterVelocity = steeringAgentComp.m_wantedVelocity;
			}
		}
	}

	/// <summary>
	/// Runs only while grabbedBy is set. During the grabbed-start animation it eases toward the
	/// grabber's position plus grabbedOffsetStart, at 2.8 units and 420 degrees per unit of dt.
	/// After that it snaps to the grabber's grabAnchorTr, lowered by 2 and shifted by
	/// extraOffsetAnchor. In both phases the body is turned 180 degrees to face the grabber.
	/// </summary>
	protected void UpdatePositionWhenGrabbed()
	{
		float dt = TimeManager.Instance.MasterSource.DeltaTime;

		// if grabbing anim is just started...
		if (animComp.IsGrabbedStart ()) {
			// try to reach the anchor position on the wrist joint of the player
			Vector3 targetPos = grabbedBy.transform.position + grabbedOffsetStart;
			transform.position = Vector3.MoveTowards (transform.position, targetPos, dt * 2.8f);

			Quaternion finalQuat = grabbedBy.transform.localRotation * Quaternion.Euler (0f, -180f, 0f);
			transform.localRotation = Quaternion.RotateTowards (transform.localRotation, finalQuat, dt * 420f);

			setAnchorOffset = false;

		} else {
			// otherwise simply attach to the anchor
			Vector3 prevPos = transform.position;
			// we take the world space position difference between the attacker model position and the character model position
			Vector3 anchorPosOffset = grabbedBy.grabAnchorTr.position - grabbedBy.transform.position + new Vector3 (0f, -2f, 0f) + extraOffsetAnchor;
			// we take the rotation of the anchor and applies to the attacker model rotation, the final result then is the 
			// world space position of the grab anchor
			transform.position = grabbedBy.transform.position + anchorPosOffset;
			transform.localRotation = grabbedBy.transform.localRotation * Quaternion.Euler (0f, -180f, 0f);
		}

		if (IsHumanPlayer) {
			// The held player's forced direction follows its facing, so any push it gets on
			// release uses the orientation it was held in.
			currentMovement.forcedDirection = transform.forward;
		}
	}

	/// <summary>
	/// Unlike the target distance, this keeps the vertical difference. The magnitude and the
	/// unsigned 0–180 degree angle are taken before normalizing.
	/// </summary>
	protected void UpdateDistanceFromPlayer()
	{
		toPlayerDir = humanPlayerRef.transform.position - transform.position;
		distanceToPlayer = toPlayerDir.magnitude;
		angleToPlayer = Vector3.Angle (toPlayerDir, transform.forward);

		toPlayerDir.Normalize ();
	}

	protected void UpdateDistanceFromTarget()
	{
		// Without a target the NPC reports its own forward at distance 0. A distance of 0 fails
		// the "> 1" checks in UpdateVelocity, so attacks then give no lunge.
		if (npcAIBehaviour.CurrentTarget == null) {
			toTargetDir = transform.forward;
			distanceFromTarget = 0f;
			angleToTarget = 0f;

			return;
		}

		toTargetDir = npcAIBehaviour.CurrentTarget.transform.position - transform.position;
		// Flattened so that height differences, such as climbing, do not count toward distance or
		// angle.
		toTargetDir.y = 0f;
		distanceFromTarget = toTargetDir.magnitude;
		angleToTarget = Vector3.Angle (toTargetDir, transform.forward);

		toTargetDir.Normalize ();
	}

	/// <summary>
	/// Reinitialises a character, possibly a reused one, as the given class. Runtime flags are
	/// cleared first, then class stats are set, then difficulty multipliers, then Expert health
	/// bonuses, then effect bones are rebound. Classes without a case below do not have health,
	/// scale or speeds assigned here, so the difficulty multipliers apply to whatever values they
	/// already hold. For example, a Shielder on Expert ends with 160×1.5+50 = 290 health, and a
	/// Runner on Hard runs at 2.5×1.1 = 2.75.
	/// </summary>
	public void Setup( CharacterClasses newClass )
	{
		characterClass = newClass;
		// The offset the grabbed-start phase of UpdatePositionWhenGrabbed eases toward.
		grabbedOffsetStart = new Vector3 (0.1f, -0.15f, 0f);
		isDead = false;
		forcedLaunched = false;
		grabbedRef = null;
		wasClimbing = false;
		isClimbing = false;
		IsOnGameplayField = false;
		isDeadBlinking = false;
		teleporting = false;

		// NPCs are registered with the NPC manager and get their hitbox back at base scale, which
		// undoes any enlargement from OnStartClimb.
		if (newClass != CharacterClasses.Player) {
			npcsManager.SendMessage ("SetupCharacter", gameObject);
			hitbox.enabled = true;
			hitbox.transform.localScale = baseHitBoxScale;
		}

		collider.enabled = true;
		// -1 marks "no pending hit", so a delayed hit left from before a reuse never fires.
		delayedHitTime = -1f;

		canGrabObjects = false;
		canGrabCharacters = false;
		canBeGrabbed = false;
		canBlock = false;

		// Returns at once when nothing is burning, so calling it here is harmless on a fresh
		// character.
		OnStopBurning ();

		hasShield = false;
		isFrozen = false;
		isDeadFrozen = false;

		switch (newClass) {
		case CharacterClasses.Player:
			canGrabObjects = true;
			canGrabCharacters = true;
			canBeGrabbed = true;
			canBlock = true;
			break;

		case CharacterClasses.Zombie:
			healthManager.MaxHealthValue = 160f;
			float extraScale = 0f;
			transform.localScale = new Vector3 (1.4f + extraScale, 1.4f + extraScale, 1.4f + extraScale);
			baseRunSpeed = 0.61f;
			climbSpeed = 0.69f;
			break;

		case CharacterClasses.Shielder:
			healthManager.MaxHealthValue = 160f;
			transform.localScale = new Vector3 (1.45f, 1.45f, 1.45f);
			baseRunSpeed = 0.59f;
			climbSpeed = 0.69f;
			hasShield = true;
			// Asks the level to put a shield model on this NPC. hasShield is what makes
			// CheckIsInvul block hits.
			LevelRoot.Instance.BroadcastMessage ("OnAttachShieldToNPC", this);
			break;

		case CharacterClasses.BigZombie:
			healthManager.MaxHealthValue = 1040f;
			transform.localScale = new Vector3 (2f, 2.1f, 2f);
			baseRunSpeed = 0.49f;
			climbSpeed = 0.55f;
			break;

		case CharacterClasses.Runner:
			healthManager.MaxHealthValue = 160f;
			transform.localScale = new Vector3 (1.4f, 1.5f, 1.4f);
			baseRunSpeed = 2.5f;
			climbSpeed = 1.2f;
			hitbox.transform.localScale = baseHitBoxScale * 1.1f;
			break;

		case CharacterClasses.Exploder:
			healthManager.MaxHealthValue = 270f;
			transform.localScale = new Vector3 (1.65f, 1.65f, 1.65f);
			hitbox.transform.localScale = baseHitBoxScale * 1.1f;
			baseRunSpeed = 0.5f;
			climbSpeed = 0.6f;
			break;

		case CharacterClasses.Teleporter:
			healthManager.MaxHealthValue = 240f;
			transform.localScale = new Vector3 (1.46f, 1.49f, 1.46f);
			baseRunSpeed = 0.9f;
			climbSpeed = 0.85f;
			break;

		case CharacterClasses.Thrower:
			healthManager.MaxHealthValue = 1000f;
			transform.localScale = new Vector3 (1f, 1f, 1f);
			hitbox.transform.localScale = baseHitBoxScale * 1f;
			baseRunSpeed = 1f;
			climbSpeed = 0.6f;
			// Keeps the boss bomb model hidden until OnShowBossBomb is received.
			OnHideBossBomb ();
			break;
		}

		// Easy lowers health and leaves speed unchanged, while Medium raises speed and leaves
		// health unchanged. The Expert bonuses are added after the 1.5 multiplier, so they are not
		// scaled.
		switch (gameManager.CurrentDifficult) {
		case AS2_GameManager.GameDifficults.Easy:
			healthManager.MaxHealthValue *= 0.75f;
			baseRunSpeed *= 1f;
			climbSpeed *= 1f;
			break;
		case AS2_GameManager.GameDifficults.Medium:
			baseRunSpeed *= 1.05f;
			climbSpeed *= 1.05f;
			break;
		case AS2_GameManager.GameDifficults.Hard:
			healthManager.MaxHealthValue *= 1.5f;
			baseRunSpeed *= 1.1f;
			climbSpeed *= 1.1f;
			break;
		case AS2_GameManager.GameDifficults.Expert:
			healthManager.MaxHealthValue *= 1.5f;
			baseRunSpeed *= 1.121f;
			climbSpeed *= 1.121f;

			if (newClass == CharacterClasses.Thrower || newClass == CharacterClasses.BigZombie)
				healthManager.MaxHealthValue += 140f;

			if (newClass == CharacterClasses.Exploder)
				healthManager.MaxHealthValue += 50f;

			if (newClass == CharacterClasses.Shielder)
				healthManager.MaxHealthValue += 50f;
			break;
		}

		npcAIBehaviour.teleportCount = 0;

		// The CharacterFx added in Awake is reused. Its bones are cleared first, so classes that
		// bind nothing, such as Girl, are left with null bones rather than stale ones.
		CharacterFx cfx = gameObject.GetComponent<CharacterFx> ();
		cfx.head = null;
		cfx.leftHand = null;
		cfx.rightHand = null;
		cfx.back = null;

		switch (characterClass) {
		case CharacterClasses.Girl:
			break;

		case CharacterClasses.Thrower:
			// FindChild returns null when the path does not match the model's hierarchy, which
			// leaves that bone unset.
			cfx.head = transform.FindChild ("giant_zombie/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 Head");
			cfx.leftHand = transform.FindChild ("giant_zombie/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Bip01 L Hand");
			cfx.rightHand = transform.FindChild ("giant_zombie/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand");
			cfx.back = transform.FindChild ("giant_zombie/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2");
			break;

		default:
			cfx.head = transform.FindChild ("zombie_01/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 Head");
			cfx.leftHand = transform.FindChild ("player/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Bip01 L Hand");
			cfx.rightHand = transform.FindChild ("player/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand");
			cfx.back = transform.FindChild ("player/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2");
			break;
		}
	}


	/// <summary>
	/// While this is set, UpdateVelocity holds the character still and frost hits cannot start
	/// freezing.
	/// </summary>
	void OnStartTeleporting()
	{
		teleporting = true;

		SendMessage ("OnStopBurning");
	}

	void OnEndTeleporting()
	{
		teleporting = false;
	}

	void OnDropShield()
	{
		hasShield = false;
	}

	void OnGlowShown()
	{
		IsOnGameplayField = true;
	}

	void OnShowBossBomb()
	{
		bossBombGfx.active = true;
	}

	void OnHideBossBomb()
	{
		bossBombGfx.active = false;
	}

	/// <summary>
	/// Builds a hit from the StandardWeapon move data, with the damage set to the weapon manager's
	/// burn damage and a push force of 1. The hit is credited to the human player and pushes along
	/// this character's forward. It is stamped into lastBurnDamageTime, which Update uses to space
	/// ticks more than 0.5 apart, and then goes through the full OnNotifyHit path.
	/// </summary>
	void OnBurnDamage()
	{
		MovelistManager.HitData hitData = new MovelistManager.HitData ();
		MovelistManager.Movement lastMove = new MovelistManager.Movement ();
		lastMove.moveData = movelistManager.GetMoveData (MovelistManager.MoveTypes.StandardWeapon);

		float currTime = TimeManager.Instance.MasterSource.TotalTime;

		lastMove.moveData.damage = weaponsManager.BurnDamage;
		lastMove.moveData.hitPushForce = 1f;
		hitData.moveData = lastMove.moveData;
		hitData.hitByWho = humanChar;
		hitData.whoWasHit = null;
		hitData.hitDirection = transform.forward;
		hitData.hitPos = transform.position;

		lastBurnDamageTime = currTime;

		OnNotifyHit (hitData);
	}

	/// <summary>
	/// Turns a Shielder into a Zombie so the Shielder test in CheckIsInvul no longer passes.
	/// </summary>
	void NoShieldAvailable()
	{
		hasShield = false;

		characterClass = CharacterClasses.Zombie;
	}

	void OnStartBurning( bool isDirectHit )
	{
		// The start time is refreshed on every call, including calls for the player and for
		// shielded characters. Repeated flame hits therefore keep pushing back the 6-second cutoff
		// in Update.
		burnStartTime = TimeManager.Instance.MasterSource.TotalTime;

		if (IsHumanPlayer || hasShield)
			return;
		
		if (!isBurning) {
			isBurning = true;
			burnInstance = (ParticleSystem)Instantiate (burnFX);
			burnInstance.transform.parent = transform;
			burnInstance.transform.localPosition = new Vector3 (0f, 0.5f, 0f);
			burnInstance.Play ();

			// Flamethrower hits pass true because the hit has already dealt damage. Other
			// ignitions apply one burn tick right away.
			if (!isDirectHit)
				OnBurnDamage ();
		}
	}

	void OnStopBurning()
	{
		if (!isBurning)
			return;

		isBurning = false;
		burnStartTime = -1f;

		if (burnInstance != null) {
			// The burn effect must have at least two child objects, or GetChild throws before the
			// instance is destroyed.
			Destroy (burnInstance.transform.GetChild (0).gameObject);
			Destroy (burnInstance.transform.GetChild (1).gameObject);
			Destroy (burnInstance.gameObject);
		}
	}

	/// <summary>
	/// Only the player reacts. It takes a TimeOut hit with no attacker, pushed backwards, and the
	/// TimeOut move type lets OnNotifyHit accept it even during guarded player states.
	/// </summary>
	void OnTimeout()
	{
		if(IsHumanPlayer) {
			Debug.Log ("TIME OUT QUI");
			MovelistManager.Movement hitMove = new MovelistManager.Movement ();
			hitMove.moveData = movelistManager.GetMoveData (MovelistManager.MoveTypes.TimeOut);
			MovelistManager.HitData hitData = new MovelistManager.HitData ();
			hitData.moveData = hitMove.moveData;
			hitData.hitByWho = null;
			hitData.whoWasHit = this;
			hitData.hitDirection = -transform.forward;

			gameObject.SendMessage ("OnNotifyHit", hitData);
		}
	}

	void OnStartFrost()
	{
		Debug.Log ("START FROST!");
		isFrozen = true;
	}

	void OnEndFrost()
	{
		isFrozen = false;
	}

	/// <summary>
	/// Kills a frozen character with a 1500-damage TimeOut hit. isFrozen is cleared before the hit
	/// is sent, because OnNotifyHit would otherwise hand it to the frost cube and return.
	/// isDeadFrozen is set first so the death path uses the shatter damage instead of an Exploder
	/// explosion.
	/// </summary>
	void OnFrostCubeDeath()
	{
		MovelistManager.Movement hitMove = new MovelistManager.Movement ();
		hitMove.moveData = movelistManager.GetMoveData (MovelistManager.MoveTypes.TimeOut);
		MovelistManager.HitData hitData = new MovelistManager.HitData ();
		hitData.moveData = hitMove.moveData;
		hitData.hitByWho = null;
		hitData.whoWasHit = this;
		hitData.moveData.damage = 1500f;
		hitData.hitDirection = Vector3.zero;

		isFrozen = false;
		isDeadFrozen = true;

		gameObject.SendMessage ("OnEndFrost");
		gameObject.SendMessage ("OnNotifyHit", hitData);
	}

	void OnNoFallZoneEnter()
	{
		shouldFall = false;
	}

	void OnNoFallZoneExit()
	{
		shouldFall = true;
	}

	/// <summary>
	/// Only one hit can be pending. A second call within 0.1 time units replaces the first hit and
	/// resets the timer, and Update applies the stored hit once the timer passes.
	/// </summary>
	void OnNotifyHitDelayed( MovelistManager.HitData hitData )
	{
		delayedHitTime = TimeManager.Instance.MasterSource.TotalTime + 0.1f;
		delayedHitData = hitData;
	}

	/// <summary>
	/// A shielded Shielder ignores everything except grenades, mines, bazooka, and AlienBlaster
	/// hits with a push force above 3. For example, an AlienBlaster hit with push 2 is blocked and
	/// one with push 4 gets through. isInvul, set by OnStartFinalScene, blocks every hit.
	/// </summary>
	public bool CheckIsInvul( MovelistManager.HitData hitData )
	{
		bool burnerPush = hitData.weaponType == WeaponsManager.WeaponTypes.AlienBlaster && hitData.moveData.hitPushForce > 3f;
		bool shieldInvul = characterClass == CharacterClasses.Shielder && hasShield && (hitData.weaponType != WeaponsManager.WeaponTypes.Grenades
			&& hitData.weaponType != WeaponsManager.WeaponTypes.Mines
			&& hitData.weaponType != WeaponsManager.WeaponTypes.Bazooka && !burnerPush);

		return shieldInvul || isInvul;
	}

	/// <summary>
	/// Processes one incoming hit. The order is: invulnerability, fixed damage for attackOne,
	/// frozen redirect, recording the hit, deciding whether to play a hit animation, applying
	/// health, burn and frost, handling death, and finally the animation and push chosen by hit
	/// type. alreadyDead is sampled before health changes, so the death broadcast fires only on the
	/// hit that takes health to zero or below.
	/// </summary>
	void OnNotifyHit( MovelistManager.HitData hitData )
	{
		float currTime = TimeManager.Instance.MasterSource.TotalTime;
		bool alreadyDead = healthManager.HealthValue <= 0f;

		// special stuff
		if (hitData.weaponType == WeaponsManager.WeaponTypes.Flamethrower) {
			// A flame pool is spawned only when the character is near the ground, below a height
			// of 1.
			if (transform.position.y < 1f)
			{
				LevelRoot.Instance.BroadcastMessage ("OnNewFlamePool", transform.position);
			}
		}

		// check invulnerability
		bool invulState = CheckIsInvul (hitData);

		if (invulState) {
			if (hasShield)
			{
				LevelRoot.Instance.BroadcastMessage ("OnShieldEffect", transform.position + transform.forward * 0.85f + Vector3.up * 0.8f);
			}

			return;
		}

		// attackOne damage ignores its move data and is replaced by a fixed value for each
		// difficulty, and Expert uses 180, which is less than Hard's 190.
		if (hitData.moveData.moveType == MovelistManager.MoveTypes.attackOne)
		{
			switch (gameManager.CurrentDifficult) {
			case AS2_GameManager.GameDifficults.Easy:
				hitData.moveData.damage = 100f;
				break;
			case AS2_GameManager.GameDifficults.Medium:
				hitData.moveData.damage = 140f;
				break;
			case AS2_GameManager.GameDifficults.Hard:
				hitData.moveData.damage = 190f;
				break;
			case AS2_GameManager.GameDifficults.Expert:
				hitData.moveData.damage = 180f;
				break;
			}
		}


		// handle NPC frost state
		if (isFrozen) {
			BroadcastMessage ("OnFrozenCubeHit", hitData, SendMessageOptions.DontRequireReceiver);
			return;
		}

		// memory of the last thing that happened
		MovelistManager.HitAnimationTypes prevAnim = lastHitData.moveData.hitAnimType;
		lastHitData = hitData;
		bool movementRequiringHeavyHit = hitData.moveData.hitAnimType == MovelistManager.HitAnimationTypes.Heavy;

		// check wanna manage this hit
		bool wantToManageMove;
		bool canManageMove;
		bool heavyHit = hitData.moveData.moveType == MovelistManager.MoveTypes.specialMoveOne ||
			hitData.moveData.moveType == MovelistManager.MoveTypes.specialMoveTwo;

		// && binds tighter than ||, so splat and TimeOut hits are accepted for the player no
		// matter which special or heavy state it is in.
		if (IsHumanPlayer) {
			canManageMove = !IsDoingSpecialMove && !IsHeavyHitSafe
				&& !IsGrabbed && !animComp.IsHeavyHitReturn ()
				|| hitData.moveData.moveType == MovelistManager.MoveTypes.splatOnGround || hitData.moveData.moveType == MovelistManager.MoveTypes.TimeOut;
		} else {
			if(heavyHit) {
				canManageMove = !IsHeavyHit && !IsGrabbed;
			} else {
				canManageMove = !IsHeavyHitSafe && !IsGrabbed || hitData.moveData.moveType == MovelistManager.MoveTypes.splatOnGround;
			}

			canManageMove = true;
		}

		if (!canManageMove)
			return;

		if (IsHumanPlayer) {
			bool isCharging = animComp.IsAttackCharge () || animComp.IsAttack ();
			wantToManageMove = ((!isCharging || movementRequiringHeavyHit && !IsHeavyHit && !IsDoingSpecialMove)
				&& !IsHeavyHit && !IsGrabbed);

			// just use heavy to avoid bugs
			wantToManageMove = (movementRequiringHeavyHit && !IsHeavyHit && !IsDoingSpecialMove);
		} else {
			// An NPC plays a reaction only for heavy hits, and only when it is not already in a
			// heavy hit and not climbing.
			wantToManageMove = (movementRequiringHeavyHit && !IsHeavyHit && !isClimbing);
		}

		// SendMessage runs the health handler synchronously, so the line below already sees the
		// reduced health.
		healthManager.SendMessage ("OnNotifyHitHealthBar", hitData);
		isDead = healthManager.HealthValue <= 0f;

		if (hitData.weaponType == WeaponsManager.WeaponTypes.Flamethrower) {
			SendMessage ("OnStartBurning", true);
		}

		if (!isDead && hitData.weaponType == WeaponsManager.WeaponTypes.FrostCannon) {
			if(isBurning)
				SendMessage ("OnStopBurning");

			// Frost starts only once health is at or below 70% of max, or 60% for Thrower and
			// BigZombie. For example, a 160-health Zombie starts freezing at 112 or less.
			float start = 0.7f;
			if (characterClass == CharacterClasses.Thrower || characterClass == CharacterClasses.BigZombie)
				start = 0.6f;

			if (healthManager.HealthValue <= healthManager.MaxHealthValue * start && !teleporting) {
				SendMessage ("OnStartFrost");

				LevelRoot.Instance.BroadcastMessage ("OnNewFrostEffect", this);
			}
		}

		lastHitTime = currTime;

		// first of all, if this NPC dies, we don't care
		if (isDead && !alreadyDead) {
			LevelRoot.Instance.BroadcastMessage ("OnNotifyDeath", this);
			hitData.moveData.hitAnimType = MovelistManager.HitAnimationTypes.Heavy;

			wantToManageMove = true;
		}	

		// just enqueue the hit if I can't handle it now
		if (!wantToManageMove ) {
			gameObject.BroadcastMessage("OnHitFx", hitData);
			SendMessage ("OnHitOnlyHead");

			forcedVelocity = hitData.hitDirection * hitData.moveData.hitPushForce;

			return;
		}

		currentMovement.forcedDirection = transform.forward;

		switch (hitData.moveData.hitAnimType) {
		case MovelistManager.HitAnimationTypes.LeftRight:
			forcedVelocity = hitData.hitDirection * hitData.moveData.hitPushForce;

			// If the reversed hit direction is more than 100 degrees from the player's forward,
			// the hit came from behind. For example, a hit whose direction equals the player's
			// forward gives 180 degrees, so it is played as Back, unless the previous reaction was
			// already Back.
			bool shouldManageAsOpposite = Vector3.Angle (-hitData.hitDirection, transform.forward) > 100f
				&& prevAnim != MovelistManager.HitAnimationTypes.Back
				&& IsHumanPlayer; // opposite hit!

			if (shouldManageAsOpposite) {
				hitData.moveData.hitAnimType = MovelistManager.HitAnimationTypes.Back;
				lastHitData = hitData;
			}

			// An NPC hit by another non-player character, while not a boss, has a 250-in-1000
			// chance of getting a heavy reaction. This needs hitByWho to be non-null.
			if (!IsHumanPlayer && !hitData.hitByWho.IsHumanPlayer && !isBigBoss) {
				if (Random.Range (0, 1000) % 4 == 0) {
					hitData.moveData.hitAnimType = MovelistManager.HitAnimationTypes.Heavy;
				}

				lastHitData = hitData;
			}

			gameObject.BroadcastMessage("OnHit", hitData);
			break;

		case MovelistManager.HitAnimationTypes.Heavy:
			// Heavy hits push with a force of at least 0.75, so a push of 0.3 is raised to 0.75.
			float hitPush = Mathf.Max (0.75f, hitData.moveData.hitPushForce);
			forcedVelocity = hitData.hitDirection * hitPush;
			currentMovement.forcedDirection = -hitData.hitDirection;

			// Living big bosses downgrade ordinary heavy hits to LeftRight. Only special moves one
			// and two knock them into a heavy reaction.
			if (IsBigBoss && !isDead && hitData.moveData.moveType != MovelistManager.MoveTypes.specialMoveOne
				&& hitData.moveData.moveType != MovelistManager.MoveTypes.specialMoveTwo) {
				hitData.moveData.hitAnimType = MovelistManager.HitAnimationTypes.LeftRight;
				lastHitData = hitData;
			}


			// A dying Exploder deals a share of its own max health as radial damage, and the share
			// shrinks with difficulty. For example, on Expert, 270×1.5+50 = 455 max health gives
			// 455×0.68 ≈ 309 damage within 4.5 units, and that damage includes the player. An
			// Exploder that died frozen skips the explosion.
			if (characterClass == CharacterClasses.Exploder
				&& isDead) {
				switch (gameManager.CurrentDifficult) {
				case AS2_GameManager.GameDifficults.Easy:
					hitData.moveData.damage = healthManager.MaxHealthValue * 0.9f;
					break;
				case AS2_GameManager.GameDifficults.Medium:
					hitData.moveData.damage = healthManager.MaxHealthValue * 0.85f;
					break;
				case AS2_GameManager.GameDifficults.Hard:
					hitData.moveData.damage = healthManager.MaxHealthValue * 0.75f;
					break;
				case AS2_GameManager.GameDifficults.Expert:
					hitData.moveData.damage = healthManager.MaxHealthValue * 0.68f;
					break;
				}

				gameObject.BroadcastMessage ("OnHit", hitData);
				isDead = true;

				SendMessage ("OnStopBurning");

				if (!isDeadFrozen) {
					LevelRoot.Instance.BroadcastMessage ("OnExploderExplosion", transform.position);
					PlayerCheckRadialDamage (transform.position, 4.5f, hitData, true);
				}
			}
			else {
				gameObject.BroadcastMessage ("OnHit", hitData);

				// A frozen character that dies shatters. It deals fixed damage per difficulty as
				// LeftRight hits within 3 units, with damagePlayer set to false.
				if (isDead && isDeadFrozen) {
					switch (gameManager.CurrentDifficult) {
					case AS2_GameManager.GameDifficults.Easy:
						hitData.moveData.damage = 62f;
						break;
					case AS2_GameManager.GameDifficults.Medium:
						hitData.moveData.damage = 82f;
						break;
					case AS2_GameManager.GameDifficults.Hard:
						hitData.moveData.damage = 122f;
						break;
					case AS2_GameManager.GameDifficults.Expert:
						hitData.moveData.damage = 102f;
						break;
					}

					hitData.moveData.hitAnimType = MovelistManager.HitAnimationTypes.LeftRight;

					PlayerCheckRadialDamage (transform.position, 3f, hitData, false);
				}
			}

			break;
		}
	}

	/// <summary>
	/// whoWasHit must be non-null and own a GrabbableItem, because the girl check reads the new
	/// grabbedRef.
	/// </summary>
	void OnNotifyHasGrabbed( MovelistManager.HitData hitData )
	{
		grabbedRef = hitData.whoWasHit.myGrabbableItem;

		if (IsGrabbingAGirl)
		{
			LevelRoot.Instance.BroadcastMessage ("OnGirlBeingGrabbed", grabbedRef.CharacterRef.GetComponent<Target>(), SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnNotifyHasGrabbedObject( SAB2_Object grabbedObject )
	{
		grabbedRef = grabbedObject.GetComponent<GrabbableItem> ();

		// Objects without a GrabbableItem leave grabbedRef null and are never told they were
		// grabbed.
		if (grabbedRef != null) {
			grabbedObject.SendMessage ("OnNotifyGrabbed", this);
		}
	}

	/// <summary>
	/// Pushes the blocker back by the move's blockPushForce, turns it to face the attacker and
	/// stores the time for LastBlockedHitTime. The camera shakes only when the player is involved,
	/// and hitByWho must be non-null.
	/// </summary>
	void OnNotifyHasBlocked( MovelistManager.HitData hitData )
	{
		animComp.SendMessage ("OnBlockHit");

		if (hitData.hitByWho.IsHumanPlayer || IsHumanPlayer) {
			cameraShakeManager.SendMessage ("OnCameraFixedShake", CameraShakeManager.ShakeType.BlockedPunch);
		}

		forcedVelocity = hitData.hitDirection * hitData.moveData.blockPushForce;
		currentMovement.forcedDirection = -hitData.hitDirection;

		lastBlockedHitData = hitData;

		lastBlockHitTime = TimeManager.Instance.MasterSource.TotalTime;

		gameObject.SendMessage ("OnChangeFace", FacialExpressions_Behaviour.FaceType.Angry);
	}

	/// <summary>
	/// Shakes the camera and hands the blast to PlayerCombatLogic. Boss bomb blasts pass no source
	/// character, and an Exploder blast is forced to LeftRight reactions.
	/// </summary>
	public void PlayerCheckRadialDamage( Vector3 impactPos, float radius, MovelistManager.HitData hitData, bool damagePlayer )
	{
		cameraShakeManager.SendMessage ("OnCameraFixedShake", CameraShakeManager.ShakeType.Explosion);

		Character who = this;

		if (hitData.weaponType == WeaponsManager.WeaponTypes.BossBomb)
			who = null;

		if (characterClass == CharacterClasses.Exploder) {
			hitData.moveData.hitAnimType = MovelistManager.HitAnimationTypes.LeftRight;
		}

		combatLogic.CheckRadialDamage (impactPos, radius, who, hitData, damagePlayer);
	}

	/// <summary>
	/// The hitbox grows cumulatively on every climb start until Setup restores the base scale. For
	/// example, a non-BigZombie on Hard ends up at 1.4×0.9 = 1.26 times its base size.
	/// </summary>
	void OnStartClimb()
	{
		if (characterClass == CharacterClasses.BigZombie) {
			hitbox.transform.localScale *= 1.05f;
		} else {
			hitbox.transform.localScale *= 1.4f;
		}

		if (gameManager.CurrentDifficult == AS2_GameManager.GameDifficults.Hard ||
			gameManager.CurrentDifficult == AS2_GameManager.GameDifficults.Expert)
			hitbox.transform.localScale *= 0.9f;
	}

	/// <summary>
	/// Both flags are cleared, but the hitbox scale set by OnStartClimb stays as it is.
	/// </summary>
	void OnEndClimb()
	{
		isClimbing = false;
		wasClimbing = false;
	}

	/// <summary>
	/// Every character receives this broadcast and acts only when it is the one who died. For an
	/// NPC, wasClimbing keeps the climb state at death, and if the wave manager reports it was the
	/// last NPC, the game is marked finished and the final scene begins. The player's death sets
	/// PlayerDead only if no game-over state is set yet.
	/// </summary>
	void OnNotifyDeath(Character whoIsDead) // SOMEONE died
	{
		// an NPC just died (not player)
		if (whoIsDead == this && !whoIsDead.IsHumanPlayer) {
			hitbox.enabled = false;
			wasClimbing = isClimbing;
			isClimbing = false;

			if (hasShield)
			{
				gameObject.BroadcastMessage ("OnDropShield", SendMessageOptions.DontRequireReceiver);
			}

			if (npcsManager.GetComponent<NPCsWaves>().CheckIsLast())
			{
				gameManager.GameOverType = AS2_GameManager.GameOverTypes.Finished;
				LevelRoot.Instance.BroadcastMessage ("OnSetFinalNpcTr", transform);
				LevelRoot.Instance.BroadcastMessage ("OnStartFinalScene");
			}
		}

		if (whoIsDead == this && whoIsDead.IsHumanPlayer && gameManager.GameOverType == AS2_GameManager.GameOverTypes.None) {
			gameManager.GameOverType = AS2_GameManager.GameOverTypes.PlayerDead;
			LevelRoot.Instance.BroadcastMessage ("OnPlayerDead", lastHitData);
		}
	}

	/// <summary>
	/// Makes CheckIsInvul return true, so nothing can damage this character during the final scene.
	/// </summary>
	void OnStartFinalScene()
	{
		isInvul = true;
	}

	/// <summary>
	/// Disables the collider for any character, but only NPCs start blinking.
	/// </summary>
	void OnStartDeadBlink() {
		collider.enabled = false;

		isDeadBlinking = true;

		OnStopBurning ();

		if (IsHumanPlayer)
			return;

		npcBlink.SendMessage ("StartBlinking");
	}

	/// <summary>
	/// Records the movement and starts the animation for its move type. Every move, including types
	/// with no case, then sets forcedVelocity to the normalized forcedDirection times advanceForce,
	/// and a zero direction gives no push. UpdateVelocity uses that push only in its forced states.
	/// </summary>
	void OnExecuteMovement( MovelistManager.Movement movement )
	{
		currentMovement = movement;
		float currTime = TimeManager.Instance.MasterSource.TotalTime;

		switch (movement.moveData.moveType) {
		case MovelistManager.MoveTypes.Climb:
			isClimbing = true;
			gameObject.BroadcastMessage ("OnStartClimb");
			break;

		// BOSSES ATTACKS
		case MovelistManager.MoveTypes.NPCBossBomb:
			animComp.SendMessage ("OnAttackCharge");
			break;

		case MovelistManager.MoveTypes.attackOne:
		case MovelistManager.MoveTypes.attackTwo:
		case MovelistManager.MoveTypes.attackThree:
		case MovelistManager.MoveTypes.specialMoveOne:
			// Starting an attack while holding something throws the held item backwards with a
			// forced launch and drops the reference.
			if (IsGrabbingSomething) {
				grabbedRef.SendMessage ("OnLaunchedForced", -transform.forward, SendMessageOptions.DontRequireReceiver);
				grabbedRef = null;
			}

			animComp.SendMessage ("OnAttackCharge");
			gameObject.SendMessage ("OnChangeFace", FacialExpressions_Behaviour.FaceType.Angry);
			break;

		case MovelistManager.MoveTypes.BossChainAttack:
		case MovelistManager.MoveTypes.BossTornadoAttack:
		case MovelistManager.MoveTypes.BossAxeAttack:
		case MovelistManager.MoveTypes.BossDanceAttack:
		case MovelistManager.MoveTypes.BossSlamAttack:
		case MovelistManager.MoveTypes.BossRamAttack:
			animComp.SendMessage ("OnAttackCharge");

			gameObject.SendMessage ("OnChangeFace", FacialExpressions_Behaviour.FaceType.Angry);
			break;
		
		// player punch is single hitted
		case MovelistManager.MoveTypes.NPCPunchAttack:		// NPC little punch
			// Gives 1 or 2. For example, 537 % 2 + 1 = 2 selects the "NPCPunchCharge2" set of
			// animations.
			int idRandom = Random.Range (0, 1000) % 2 + 1;

			currentMovement.moveData.chargeAnim = "NPCPunchCharge" + idRandom;
			currentMovement.moveData.attackAnim = "NPCPunchAttack" + idRandom;
			currentMovement.moveData.returnAnim = "NPCPunchReturn" + idRandom;

			animComp.SendMessage ("OnAttackCharge");
			break;

		// other stuff
		case MovelistManager.MoveTypes.block:
			animComp.SendMessage ("OnStartBlock");
			break;

		case MovelistManager.MoveTypes.grab:
		case MovelistManager.MoveTypes.NPCGrabItem:
		case MovelistManager.MoveTypes.NPCGrabAttack:
			animComp.SendMessage ("OnStartGrab");
			break;

		case MovelistManager.MoveTypes.throwAnNPC:  // throw another npc
		case MovelistManager.MoveTypes.throwSmallObject:
		case MovelistManager.MoveTypes.throwBigObject:
		case MovelistManager.MoveTypes.NPCThrowBigObject:
		case MovelistManager.MoveTypes.NPCThrowSmallObject:

			gameObject.SendMessage ("OnChangeFace", FacialExpressions_Behaviour.FaceType.Angry);

			animComp.SendMessage ("OnStartThrow");
			break;
		}

		prevMovement = movement;
		forcedVelocity = movement.forcedDirection.normalized * movement.moveData.advanceForce;
	}

	/// <summary>
	/// lastHitData starts as LeftRight, so the first opposite-side check sees a non-Back previous
	/// reaction.
	/// </summary>
	void OnReset()
	{
		grabbedRef = null;
		lastBlockedHitData = new MovelistManager.HitData ();
		lastHitData = new MovelistManager.HitData ();
		lastHitData.moveData.hitAnimType = MovelistManager.HitAnimationTypes.LeftRight;
	}

	void OnNotifyThrow()
	{
		// The reference is cleared even when nothing was held, so IsGrabbingSomething is false
		// afterwards.
		if (grabbedRef != null) {
			grabbedRef.SendMessage ("OnLaunched", transform.forward);
		}
		grabbedRef = null;
	}

	/// <summary>
	/// launched keeps UpdateVelocity in forced mode until OnNotifyHasHitTheGround clears it.
	/// </summary>
	void OnLaunched()
	{
		grabbedBy = null;
		launched = true;
		forcedLaunched = false;
	}

	/// <summary>
	/// Same as OnLaunched, but marks the launch as forced, which IsForcedLaunched reports.
	/// </summary>
	void OnLaunchedForced()
	{
		grabbedBy = null;
		launched = true;
		forcedLaunched = true;
	}

	/// <summary>
	/// A character that was last hit by a grab takes a splat hit on landing, and splat hits are
	/// always accepted by OnNotifyHit. Collision with the grabber is then restored, which needs
	/// that hit's hitByWho to be non-null.
	/// </summary>
	void OnNotifyHasHitTheGround()
	{
		launched = false;
		transform.collider.enabled = true;

		LevelRoot.Instance.BroadcastMessage ("OnStartSwinging", transform.position, SendMessageOptions.DontRequireReceiver);

		// if falling and dead, splat!
		if (lastHitData.moveData.moveType == MovelistManager.MoveTypes.grab) {
			MovelistManager.Movement splatMove = new MovelistManager.Movement ();
			splatMove.moveData = movelistManager.GetMoveData (MovelistManager.MoveTypes.splatOnGround);
			MovelistManager.HitData splatData = new MovelistManager.HitData ();
			splatData.moveData = splatMove.moveData;
			splatData.hitByWho = lastHitData.hitByWho;
			splatData.whoWasHit = this;
			splatData.hitDirection = Vector3.zero;

			OnNotifyHit( splatData );

			Physics.IgnoreCollision (transform.collider, lastHitData.hitByWho.collider, false);
		}
	}

	void OnBonusHit( int idx )
	{

	}

	//************************************************
	// FUNCTIONS NOT ACCESSIBLE TO OTHER CLASSES
	//************************************************
	void Awake()
	{
		inputs = gameObject.GetComponent<PlayerInputs> ();
		humanPlayerRef = GameObject.FindGameObjectWithTag ("Player");

		humanChar = humanPlayerRef.GetComponent<Character> ();
		animComp = gameObject.GetComponent<BaseAnimations> ();
		myGrabbableItem = gameObject.GetComponent<GrabbableItem> ();
		npcsManager = GameObject.FindGameObjectWithTag ("NPCsManager").GetComponent<NPCsManager>();
		npcAIBehaviour = gameObject.GetComponent<NPC_AI_Behaviour> ();
		steeringAgentComp = gameObject.GetComponent<SteeringAgentComponent> ();
		healthManager = gameObject.GetComponent<HealthManager> ();
		cameraShakeManager = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraShakeManager> ();
		npcBlink = gameObject.GetComponent<NPC_Blink> ();
		isBigBoss = gameObject.tag == "BossJailer" || gameObject.tag == "BossFinal" || gameObject.tag == "BossIndian";
		isShaman = gameObject.tag == "BossIndian";
		weaponsManager = GameObject.FindGameObjectWithTag ("WeaponsManager").GetComponent<WeaponsManager> ();
		combatLogic = gameObject.GetComponent<PlayerCombatLogic> ();

		// The base hitbox scale is captured once, and Setup and the climb scaling are measured
		// from it.
		if (hitbox != null)
			baseHitBoxScale = hitbox.transform.localScale;

		OnReset ();

		// add fx temporarily on all
		CharacterFx cfx = gameObject.AddComponent<CharacterFx> ();

		// Only the human player binds effect bones here. NPCs get theirs in Setup.
		if (humanPlayerRef == gameObject) {
			cfx.head = transform.FindChild ("player_AS/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 Head");
			cfx.leftHand = transform.FindChild ("player/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Bip01 L Hand");
			cfx.rightHand = transform.FindChild ("player/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand");
			cfx.back = transform.FindChild ("player/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2");
		}
	}

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// The managers are found here, not in Awake, so Setup and OnNotifyHit need this message to
	/// have arrived first.
	/// </summary>
	void OnLevelStarted() {
		movelistManager = GameObject.FindGameObjectWithTag ("GameManagers").GetComponent<MovelistManager> ();
		gameManager = GameObject.FindGameObjectWithTag ("GameManagers").GetComponent<AS2_GameManager> ();
	}
	
	// Update is called once per frame
	void Update () {
		float dt = TimeManager.Instance.MasterSource.DeltaTime;
		float totalTime = TimeManager.Instance.MasterSource.TotalTime;

		if (isBurning) {
			if (totalTime - lastBurnDamageTime > 0.5f) {
				OnBurnDamage ();
			}

			if (totalTime - burnStartTime > 6f) {
				SendMessage ("OnStopBurning", SendMessageOptions.DontRequireReceiver);
			}
		}


		UpdateVelocity ();

		// delayed hit!
		if (delayedHitTime > 0f && totalTime > delayedHitTime) {
			delayedHitTime = -1f;
			OnNotifyHit (delayedHitData);

			return;
		}

		if (IsGrabbed) {
			UpdatePositionWhenGrabbed ();
		}
			
		if (IsHumanPlayer) {
			// The player counts as moving whenever input asks for any speed. NPCs always count as
			// moving.
			isMoving = inputs.wantedVelocity.sqrMagnitude > float.Epsilon;
		} else {
			isMoving = true;
			UpdateDistanceFromPlayer ();
			UpdateDistanceFromTarget ();
		}
	}

	void OnDisable()
	{
	}

	//************************************************
	// STATES
	//************************************************
	public enum CharacterClasses {
		Player,
		Zombie,
		BigZombie,
		Runner,
		Exploder,
		Thrower,
		Shielder,
		Teleporter,
		Cowboy,
		Bandit,
		Mexican,
		BigMexican,
		Indian,
		Sudist,
		Nordist,
		Girl,
		Inmate,
		BossJailer,
		BossIndian,
		BossFinal
	}

	//************************************************
	// VARIABLES
	//************************************************
	// REFERENCES
	protected PlayerInputs inputs;
	protected BaseAnimations animComp;		// base animation helper
	protected bool canBlock = false;

	/// <summary>
	/// Set by the grab notifications and cleared by throws, attacks and OnReset.
	/// </summary>
	public GrabbableItem grabbedRef; 	// the grabbable item I'm currently holding
	/// <summary>
	/// While this is set, Update pins this character to the grabber's anchor. Launches clear it.
	/// </summary>
	public Character grabbedBy; 			// the character that is grabbing me
	public GrabbableItem myGrabbableItem;
	protected NPC_AI_Behaviour npcAIBehaviour;
	protected HealthManager healthManager;
	protected MovelistManager movelistManager;
	protected CameraShakeManager cameraShakeManager;
	protected AS2_GameManager gameManager;
	protected PlayerCombatLogic combatLogic;

	protected bool canGrabObjects = true;
	protected bool canGrabCharacters = true;
	protected bool canBeGrabbed = true;

	protected GameObject humanPlayerRef;

	protected Vector3 toPlayerDir;
	protected float distanceToPlayer;
	protected float angleToPlayer;

	protected Vector3 grabbedOffsetStart = Vector3.zero;
	protected Vector3 extraOffsetAnchor = Vector3.zero;
	protected bool setAnchorOffset = false;
	protected bool hasShield = false;

	protected bool isFrozen = false;

	public float energy = 100f;
	public float superEnergy = 0f;
	public bool isMoving = true;

	public Vector3 characterVelocity = Vector3.zero; // the computed velocity of the character from other script
	/// <summary>
	/// The push that UpdateVelocity uses while applyForcedVelocity holds. Hits, blocks and executed
	/// movements set it.
	/// </summary>
	protected Vector3 forcedVelocity = Vector3.zero; // if i launch a developer forced velocity

	public int id; 				// the current player
	protected bool tryToCatchBottle = false;

	public CharacterClasses characterClass = CharacterClasses.Player;

	protected NPCsManager npcsManager;

	protected SteeringAgentComponent steeringAgentComp;

	protected MovelistManager.Movement currentMovement;
	protected MovelistManager.Movement prevMovement;

	protected NPC_Blink npcBlink;

	protected MovelistManager.HitData lastHitData;
	protected MovelistManager.HitData lastBlockedHitData;
	protected float lastBlockHitTime = -1f;

	protected bool isBigBoss = false;
	protected bool isShaman = false;

	protected bool launched = false;
	protected bool forcedLaunched = false;
	
	public float distanceFromTarget;
	protected Vector3 toTargetDir;
	public float angleToTarget;

	public Transform hatAnchorBoneTr;
	public Transform objectAnchorBoneTr;

	protected bool isDead = false;
	protected bool isDeadFrozen = false;
	protected bool isDeadBlinking = false;

	protected bool jumpingInWaterpost = false;
	protected bool willLaunchInWaterpost = false;

	protected bool isInvul = false;

	protected float lastBossHeavyChangeTime = -1f;

	public Vector3 startPosition;
	protected bool isClimbing;

	protected float baseRunSpeed = 1.5f;
	protected float climbSpeed = 1f;

	public Collider hitbox;

	protected bool isFalling;

	protected MovelistManager.HitData delayedHitData;
	/// <summary>
	/// Greater than zero means a hit stored in delayedHitData is waiting, and -1 means none.
	/// </summary>
	protected float delayedHitTime = -1f;
	/// <summary>
	/// The hitbox scale captured in Awake, which Setup restores and class multipliers scale.
	/// </summary>
	protected Vector3 baseHitBoxScale;

	public ParticleSystem burnFX;
	protected ParticleSystem burnInstance;
	protected bool isBurning;
	protected Character humanChar;

	/// <summary>
	/// -1 means not burning. OnStartBurning refreshes it and Update measures the 6-second burn from
	/// it.
	/// </summary>
	protected float burnStartTime = -1f;
	protected float lastBurnDamageTime = -1f;

	protected bool wasClimbing = false;

	public GameObject bossBombGfx;

	protected WeaponsManager weaponsManager;

	protected bool teleporting = false;

	/// <summary>
	/// Read on the grabber by a held character to find where to attach.
	/// </summary>
	public Transform grabAnchorTr;

	protected bool shouldFall = true;

	/// <summary>
	/// Setup clears it and OnGlowShown sets it.
	/// </summary>
	protected bool IsOnGameplayField = true;

	private float lastHitTime = -1f;
}
