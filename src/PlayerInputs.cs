/*
 * Turns mouse or keyboard input into a walk target, a shot request and a steering velocity for the
 * player. Each Update raycasts from the camera through the cursor and sorts the hits into a
 * look-at point, a ground point and any "shootable" collider under the cursor. Clicks are
 * broadcast as OnMouseClick, and a held button repeats it every 0.1 s. The click either requests a
 * shot or sets goToPosition, which Update clamps to the platform rectangle and steers toward.
 * Update then turns wantedVelocity toward newDirection, with its speed limited by the
 * angular-velocity curve and acceleration. Awake leaves input stopped until a start, init or reset
 * message clears stopInputs.
 */
using UnityEngine;

[AddComponentMenu("Player/Inputs")]
public class PlayerInputs : MonoBehaviour
{
	/// <summary>
	/// Sampled at wantedSpeed / maxVelocity, and the result scales maxAngularVelocity (degrees per
	/// second). For example, a speed of 5 with a maximum of 10 samples the curve at 0.5.
	/// </summary>
	public AnimationCurve angularVelocity;

	public float maxAngularVelocity = 90.0f;
	public float acceleration = 10.0f;
	public float maxVelocity = 10.0f;
	
	/// <summary>
	/// Its magnitude is the current speed and its direction is the current heading. Update rotates
	/// and rescales it every frame.
	/// </summary>
	public Vector3 wantedVelocity = Vector3.zero;
	protected Vector3 direction = Vector3.forward;
	protected Vector3 newDirection = Vector3.zero;
	/// <summary>
	/// Set to newDirection on every frame that is not an arrival, so the last heading can be kept
	/// once the destination is reached.
	/// </summary>
	public Vector3 prevDirection = Vector3.zero;

	protected Vector3 lastDiagonalDirection = Vector3.zero;
	/// <summary>
	/// Read only on arrival: if this time lies within 0.15 s of now, direction snaps to
	/// lastDiagonalDirection instead of turning gradually.
	/// </summary>
	protected float lastDiagonalTime = -1.0f;
	/// <summary>
	/// Stamped by OnMouseClick; while the button is held, another click fires once more than 0.1 s
	/// has passed since this time.
	/// </summary>
	protected float lastClickLoopTime = -1.0f;
	/// <summary>
	/// Updated on every paused frame, so a press within 0.1 s of the last paused frame is not
	/// broadcast as a click.
	/// </summary>
	protected float lastPauseTime = -1.0f;
	protected float lastNoInputTime = -1.0f;

    public float xPressTime = -1;
    public float zPressTime = -1;
    public float cPressTime = -1;
    public float spPressTime = -1;

	protected bool isOnGround;
	protected Vector3 clickDirection = Vector3.zero;
	/// <summary>
	/// The walk target. It is clamped to the platform rectangle before every use in Update.
	/// </summary>
	protected Vector3 goToPosition = Vector3.zero;
	/// <summary>
	/// The walking-plane point under the cursor in mouse mode. It is copied into goToPosition only
	/// when a click is on the ground.
	/// </summary>
	protected Vector3 goToPositionRef = Vector3.zero;
	protected Vector3 lookAtPos = Vector3.zero;
	
	protected PlayerKinematics playerKinematics;
    protected PlayerCombatLogic combatLogic;
	protected InputsPumpManager pumpManager;
	protected NPCsManager npcsManager;

	protected Camera cameraRef;
    protected Character character;
	protected WeaponsManager weaponsManager;
	protected bool inputsLocked = false;
	protected bool stopInputs = false;
    protected bool isTimeout = false;
    protected bool isFinished = false;
	
	protected bool lookingAtEnemy = false;
	protected float camSmoothSpeed = 0.0f;
	
	void OnGUI()
	{
	}

    /// <summary>
    /// True after a keyboard-mode click on the walking plane. While it is set,
    /// OnWouldShotAtWalkPlane does not arm wouldHitWalkPlane.
    /// </summary>
    public bool KeyBoardWalkRequest
    {
        get { return keyboardWalkRequest; }
    }

	protected bool keyboardInputs = false;
	protected RaycastHit[] rayCastHits;
	public LayerMask walkingPlane;
	protected bool isClicking = false;
	protected bool isLookingUp = false;
	protected Vector3 platformBottomLeftPos = Vector3.zero;
	protected Vector3 platformTopRightPos = Vector3.zero;
	/// <summary>
	/// A pending walk-then-shoot. When Update reports arrival, it is cleared and one OnShootRequest
	/// is sent at delayedShootPos.
	/// </summary>
	protected bool wouldHitWalkPlane = false;
	protected Vector3 delayedShootPos = Vector3.zero; 
	protected GameObject movementCircle = null; 
	
	/// <summary>
	/// Smoothed toward -5.5, 0 or 5.5 by the A and D keys in mouse mode.
	/// </summary>
	protected float camAccumulator = 0.0f;
    protected bool keyboardWalkRequest = false;

   public Vector3 NewDirection
    {
        get { return newDirection; }
    }

  

	public RaycastHit[] RayCastHits
	{
		get {return rayCastHits;}
	}

	public Vector3 LookAtPos
	{
		get {return lookAtPos;}
	}

	 public Vector3 DelayedShootPos
	 {
		 get {return delayedShootPos;}
	   }

    public Vector3 Direction
    {
        get {return direction;}
    }

	public float CamAccumulator
	{
		get {return camAccumulator;}
	}

	public float PumpValue
	{
		get {return pumpManager.PumpValue;}
	}
	
	public float PumpFrequency
	{
		get {return pumpManager.Frequency;}
	}
	
   public bool LookingAtEnemy
    {
        get { return lookingAtEnemy; }
    }
	
    public bool LookingUp
    {
        get { return isLookingUp; }
    }

	public bool KeyboardInputs
	{
		get {return keyboardInputs;}
	}

	/// <summary>
	/// Returns the last enemy or "shootable" hit in array order, otherwise the last other hit,
	/// otherwise Vector3.zero. Player, grenade, look-at and glow colliders are skipped. RaycastAll
	/// does not sort its hits by distance.
	/// </summary>
	public Vector3 FindBlasterShootPos()
	{
		Vector3 bestPos = Vector3.zero;
		Vector3 bestEnemy = Vector3.zero;
		bool hasEnemy = false;

		for (int i = 0; i < rayCastHits.Length; i++)
		{
			string colliderName = rayCastHits[i].collider.name;
			if ( colliderName.Contains("Player") ||  colliderName.Contains("GrenadeCollider") || colliderName.Contains("LookAtPlane")
				|| colliderName.Contains("GlowActivator"))
				continue;
			
			if (colliderName.Contains("shootable") || colliderName.Contains("Enemy"))
			{
				bestEnemy = rayCastHits[i].point;
				hasEnemy = true;
			}
			else
				bestPos = rayCastHits[i].point; //ground pos
		}
		
		if (hasEnemy)
			return bestEnemy;
		else
			return bestPos;
	}

	void Update()
	{
		float deltaTime			= TimeManager.Instance.MasterSource.DeltaTime;
		float totalTime			= TimeManager.Instance.MasterSource.TotalTime;
		
		// While paused, only the pause time is recorded; all other input handling is skipped.
		if (TimeManager.Instance.MasterSource.IsPaused)
		{
			lastPauseTime = totalTime;
			return;
		}

		if (stopInputs)
			return;

		if (Input.GetMouseButtonDown(0))
		{
			if (totalTime - lastPauseTime > 0.1f)
			{
				// BroadcastMessage runs the receivers at once, so OnMouseClick here still reads
				// the previous frame's rayCastHits, before the raycast below replaces them.
				gameObject.BroadcastMessage("OnMouseClick", false, SendMessageOptions.DontRequireReceiver);
            }
		}
		
		if (Input.GetMouseButtonUp(0))
			LevelRoot.Instance.BroadcastMessage("OnMouseRelease", SendMessageOptions.DontRequireReceiver);

		Ray ray = cameraRef.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
		// Casts from the camera position along the cursor ray for 100 units and keeps every hit
		// for this frame and for FindBlasterShootPos and OnMouseClick.
		rayCastHits = Physics.RaycastAll(cameraRef.transform.position, ray.direction, 100.0f); 

		lookingAtEnemy = false;
		Vector3 enemyPosition = Vector3.zero;
		
		bool prevLookingUp = isLookingUp;
		isLookingUp = false;

      
		// Later hits overwrite earlier ones. A walking-plane hit counts as looking up only in
		// mouse mode.
		for (int i = 0; i < rayCastHits.Length; i++)
		{
			string colliderName = rayCastHits[i].collider.name;

			if (colliderName.Contains("LookAtPlane"))
				lookAtPos = rayCastHits[i].point;
			else if (colliderName.Contains("WalkingPlane") && !keyboardInputs)
            {
				goToPositionRef = rayCastHits[i].point;
				isLookingUp = true;
            }
			else if (colliderName.Contains("shootable"))
			{
				lookingAtEnemy = true;
				enemyPosition = rayCastHits[i].collider.gameObject.transform.position;
			}
		}
		
		// An enemy overrides the look-at point with its transform position, and looking up then
		// means the enemy stands above y = 2.
		if (lookingAtEnemy)
		{
			lookAtPos = enemyPosition;
			isLookingUp = enemyPosition.y > 2.0f;
		}

		// Sent only on a change, so receivers see one message per transition.
		if (prevLookingUp != isLookingUp)
			gameObject.BroadcastMessage("OnChangeLookingDir", isLookingUp);

		// This is the held-click repeat; it passes true so OnMouseClick does not retarget the walk
		// or turn toward enemies.
		if (isClicking && totalTime - lastClickLoopTime > 0.1f)
			OnMouseClick(true);

		if (Input.GetKeyDown(KeyCode.Space))
			spPressTime = totalTime;

		if (!keyboardInputs)
		{
			const float smoothTime = 0.2f;
			const float maxSpeed = 10.0f;
			const float camMultiplier = 16.0f;
			
			float offsetTolerance = camMultiplier * deltaTime;
			float targetAccum = 0.0f;
			
			// D is tested last, so holding A and D together gives 5.5. A key release gives 0 only
			// when neither key is still held.
			if (Input.GetKey(KeyCode.A))
					targetAccum = -5.5f;
			
			if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.D))
					targetAccum = 0.0f;
			
			if (Input.GetKey(KeyCode.D))
					targetAccum = 5.5f;
	
			// Eases toward the target over about 0.2 s at no more than 10 units per second.
			camAccumulator = Mathf.SmoothDamp(camAccumulator, targetAccum, ref camSmoothSpeed, smoothTime, maxSpeed, deltaTime);
		}

		//CONVERT TO JOYSTICK POSITION
		bool wouldReachDestination = false;
		float wantedSpeed = wantedVelocity.magnitude;
		float inverseWantedSpeed = 1.0f;

		// A zero velocity is replaced by the unit forward vector so RotateTowards has a heading to
		// turn. inverseWantedSpeed then stays 1, while otherwise it normalizes the velocity.
		if (wantedSpeed < float.Epsilon)
			wantedVelocity = transform.forward;
		else
			inverseWantedSpeed = 1.0f / wantedSpeed;

		float angularSpeed = maxAngularVelocity;
		float accel = acceleration;
			
		if (keyboardInputs)
		{
			float keyX = Input.GetAxisRaw("Horizontal");
			float keyZ = Input.GetAxisRaw("Vertical");
			
			newDirection = new Vector3(keyX, 0, keyZ);

			// With no key pressed or inputs locked the player stops, unless a walk-then-shoot is
			// pending. In that case it steers to the clamped goToPosition until it is within 0.3
			// units. Any key press cancels the pending walk.
			wouldReachDestination = Vector3.Dot(newDirection, newDirection) < float.Epsilon || inputsLocked;
			if (wouldReachDestination)
			{
				if (wouldHitWalkPlane)
				{
					//Clamp based on the real goToPosition point
					goToPosition.x = Mathf.Clamp(goToPosition.x, platformBottomLeftPos.x, platformTopRightPos.x);
					goToPosition.z = Mathf.Clamp(goToPosition.z, platformBottomLeftPos.z, platformTopRightPos.z);
					if (movementCircle != null)
						movementCircle.transform.position = goToPosition + new Vector3(0, 0.16f, 0);

					Vector3 desiredDir =  goToPosition  - transform.position;
					desiredDir.y = 0;
					newDirection = desiredDir;

					newDirection.Normalize();
					wouldReachDestination = desiredDir.magnitude < 0.3f;
				}
			}
			else
				wouldHitWalkPlane = false;
		}
		else
		{
			//Clamp first
			goToPosition.x = Mathf.Clamp(goToPosition.x, platformBottomLeftPos.x, platformTopRightPos.x);
			goToPosition.z = Mathf.Clamp(goToPosition.z, platformBottomLeftPos.z, platformTopRightPos.z);
			if (movementCircle != null)
				movementCircle.transform.position = goToPosition + new Vector3(0, 0.16f, 0);
			
			Vector3 desiredDir =  goToPosition - transform.position;
			desiredDir.y = 0;
			newDirection = desiredDir;

			//Prevent jitters
			newDirection.Normalize();
			wouldReachDestination = desiredDir.magnitude < 0.3f;
		}
		
		// Arrival zeroes the target speed, parks the movement circle at the origin and fires any
		// pending walk-then-shoot exactly once.
		if (wouldReachDestination)
		{
			wantedVelocity = Vector3.zero;
			lastNoInputTime = totalTime;
			
			if (movementCircle != null)
			movementCircle.transform.position = new Vector3(0,0,0);
			
			if (wouldHitWalkPlane)
			{
				wouldHitWalkPlane = false;
				weaponsManager.SendMessage("OnShootRequest", delayedShootPos);
			}
		}
		else
			prevDirection = newDirection;

		bool canTurn = combatLogic.CanTurn;
		
		// When combat forbids turning, the Character's forced direction replaces input and the
		// diagonal snap is cancelled.
		if (!canTurn)
		{
			wantedVelocity = Vector3.zero;

			//Use character
			newDirection = character.CurrentMovement.forcedDirection;
			direction = Vector3.RotateTowards(direction * inverseWantedSpeed, newDirection,
				angularSpeed * angularVelocity.Evaluate(wantedSpeed / maxVelocity) * Mathf.Deg2Rad * deltaTime, 0.0f);

			prevDirection = direction;
			lastDiagonalTime = -1.0f;
		}
		
		
		// While moving, direction copies wantedVelocity from before this frame's rotation. On
		// arrival it keeps turning toward the last heading.
		if (canTurn)
		{
			if (wouldReachDestination)
			{	
				if (totalTime - lastDiagonalTime < 0.15f)
				{
					prevDirection = lastDiagonalDirection;
					direction = lastDiagonalDirection;
				}
				else
				{
					direction = Vector3.RotateTowards(direction * inverseWantedSpeed, prevDirection,
							angularSpeed * angularVelocity.Evaluate(wantedSpeed / maxVelocity) * Mathf.Deg2Rad * deltaTime, 0.0f);
				}
			}
			else 
			{
				direction = wantedVelocity;
			}
		}
			
		// The unit heading turns toward newDirection by curve-scaled degrees per second. Its speed
		// then moves toward maxVelocity, or toward 0 on arrival, by acceleration × deltaTime. For
		// example, a speed of 4 with acceleration 10 and dt 0.02 becomes 4.2.
		wantedVelocity = Vector3.RotateTowards(wantedVelocity * inverseWantedSpeed, newDirection,
				angularSpeed * angularVelocity.Evaluate(wantedSpeed / maxVelocity) * Mathf.Deg2Rad * deltaTime, 0.0f);
		wantedVelocity *= Mathf.MoveTowards(wantedSpeed, wouldReachDestination ? 0.0f : maxVelocity, accel * deltaTime);
	}
	
	/// <summary>
	/// Sets the walk target 0.1 units short of the shot point along the horizontal line from the
	/// player. The shot is armed only when no keyboard walk request is active.
	/// </summary>
	protected void OnWouldShotAtWalkPlane(Vector3 shootPos)
	{
		clickDirection = shootPos - transform.position;
		clickDirection.y = 0.0f;
		clickDirection.Normalize();
						
		goToPosition = shootPos - clickDirection * 0.1f;
        if (!keyboardWalkRequest)
		    wouldHitWalkPlane = true;
	}
	
	/// <summary>
	/// Scans the hits, skipping player and grenade colliders. The first shootable ends the scan. A
	/// walking-plane hit marks a ground click in mouse mode or becomes a walk request 0.1 units
	/// above the point in keyboard mode. Any other collider, except look-at and glow colliders,
	/// becomes the shot point unless a keyboard walk was requested.
	/// </summary>
	protected void OnMouseClick(bool isInLoop)
	{
		bool shootGround = false; 
		bool shootEnemy = false;
		isClicking = true;
		lastClickLoopTime = TimeManager.Instance.MasterSource.TotalTime;

        keyboardWalkRequest = false;
        if (rayCastHits.Length > 0)
        {
            Vector3 enemyPos = Vector3.zero;

            Vector3 bestPosition = Vector3.zero;

            for (int i = 0; i < rayCastHits.Length; i++)
            {
                string colliderName = rayCastHits[i].collider.name;
                if (colliderName.Contains("Player") || colliderName.Contains("GrenadeCollider"))
                    continue;

                Vector3 currPos = rayCastHits[i].point;

                if (colliderName.Contains("shootable"))
                {
                    shootEnemy = true;
                    enemyPos = rayCastHits[i].collider.transform.position;
					
					//Bossrecalculate: el punt clicat es el del collider probablement
					if (colliderName.Contains("Boss"))
					{
						// Aims one unit above the boss's transform position rather than at the hit
						// point.
						enemyPos += new Vector3(0, 1, 0);
					}

					delayedShootPos = enemyPos;
                    break;
                }
                else if (colliderName.Contains("WalkingPlane"))
                {
                    shootGround = true;
                    if (keyboardInputs)
                    {
                        keyboardWalkRequest = true;
                        bestPosition = currPos + new Vector3(0, 0.1f, 0);
                        shootGround = false;
                    }
                }
                else if (!colliderName.Contains("LookAtPlane") && !colliderName.Contains("GlowActivator"))
                {
                    if (!keyboardWalkRequest)
                    {
                        bestPosition = currPos;
                        delayedShootPos = bestPosition;
                    }
                }
            }

			
			// Keeps the ground flag before a repeat clears it, so a held click on the ground
			// neither moves the player nor shoots at bestPosition.
			bool isGroundShoot = shootGround;
			if (isInLoop)
				shootGround = false;
			
            if (shootGround && !shootEnemy)
            {
                bool isUSingGrenadeOrMine = (weaponsManager.CurrentWeaponData.weaponType == WeaponsManager.WeaponTypes.Grenades ||
                                            weaponsManager.CurrentWeaponData.weaponType == WeaponsManager.WeaponTypes.Mines) && !keyboardInputs;

				// Near is within 1.25 units of the left or right edge, or within 1.2 units of the
				// bottom (z) edge.
				bool isCloseToPlatformMargin = goToPositionRef.x - platformBottomLeftPos.x < 1.25f || platformTopRightPos.x - goToPositionRef.x < 1.25f ||
											   goToPositionRef.z - platformBottomLeftPos.z < 1.2f;
				
                bool isThrowingToClosePositionToPlatformMargin = isUSingGrenadeOrMine && isCloseToPlatformMargin;

                // A grenade or mine in mouse mode thrown near an edge is aimed at the ground point
                // when the NPCs manager reports climbers nearby. Otherwise the click becomes a
                // walk to that point.
                bool shouldThrowExplodableToWall = isThrowingToClosePositionToPlatformMargin && npcsManager.ZombiesClimbingNearPos(goToPositionRef);
                if (shouldThrowExplodableToWall)
                {
                    shootGround = false;
                    weaponsManager.SendMessage("OnShootRequest", goToPositionRef);
                }
                else
                {
                    goToPosition = goToPositionRef;
                    clickDirection = goToPosition - transform.position;
                    clickDirection.y = 0.0f;
                    clickDirection.Normalize();
                }
            }
            
            if (shootEnemy)
            {
                weaponsManager.SendMessage("OnShootRequest", enemyPos);
                Vector3 dir = enemyPos - transform.position;

                //Update the move direction if the enemy is not in "front".
                if (Vector3.Angle(dir, transform.forward) > 45f && enemyPos.y < 2f && !isInLoop)
                {
                    clickDirection = enemyPos - transform.position;
                    clickDirection.y = 0.0f;
                    clickDirection.Normalize();

                    goToPosition = transform.position +  transform.forward * 2.0f;
                }
            }
            else if (!shootGround && !isGroundShoot)
                weaponsManager.SendMessage("OnShootRequest", bestPosition);


		}
	}
	
	protected void OnMouseRelease()
	{
		isClicking = false;
	}

	void Awake()
	{
		playerKinematics	= gameObject.GetComponent<PlayerKinematics>();
        combatLogic			= gameObject.GetComponent<PlayerCombatLogic>();
		pumpManager			= gameObject.GetComponent<InputsPumpManager>();

        character           = gameObject.GetComponent<Character>();

        npcsManager         = GameObject.FindGameObjectWithTag("NPCsManager").GetComponent<NPCsManager>();
		weaponsManager	    = GameObject.FindGameObjectWithTag("WeaponsManager").GetComponent<WeaponsManager>();

		// Input starts stopped; OnStartGameplay, OnInitSession or OnReset enables it.
		stopInputs = true;
        
        movementCircle = GameObject.FindGameObjectWithTag("MovementCircle");

		// The platform corners are read once and used to clamp every walk target.
		PlayerPlatform pp = GameObject.FindGameObjectWithTag("PlayerPlatform").GetComponent<PlayerPlatform>();
		platformBottomLeftPos = pp.bottomLeftRef.position;
		platformTopRightPos = pp.topRightRef.position;

		cameraRef = GameObject.FindGameObjectWithTag("MainCamera").camera;
	}

	protected void OnSwapKeyboardInputs(bool useKeyboard)
	{
		keyboardInputs = useKeyboard;
	}

    void ForceStopPlayer()
    {
        // With the target on the player, mouse mode reports arrival on the next Update because the
        // distance is 0.
        goToPosition = transform.position;
    }

	void OnExitGame()
	{
		stopInputs = true;
	}

    void OnReset()
    {
		stopInputs = false;
        isTimeout = false;
        isFinished = false;
    }
	
    void OnInitSession()
    {
        stopInputs = false;
    }
	
	void OnNotifyIdleEnter()
	{
        wantedVelocity = Vector3.zero;
	}
	
	void OnStartGameplay()
	{
		stopInputs = false;
	}

    void OnSlideShow()
    {
        stopInputs = true;
    }

	void OnFinished()
	{
        isFinished = true;
        wantedVelocity = new Vector3(0.0f, 0.0f, 0.0f);
        stopInputs = true;
        isFinished = false;
        isTimeout = false;
	}
    void OnPlayerDead()
    {
        stopInputs = true;
    }
    void OnPianistIsDead()
    {
        stopInputs = true;
    }
    void OnPlayerHappy()
    {
        // Update's next LookAtPlane or enemy hit overwrites this fixed look target.
        lookAtPos = new Vector3(0,2,-10);

        Debug.Log("SETTING DIR " + direction);
    }
    void OnGirlsGameOver()
    {
        stopInputs = true;
    }
    void OnStartFinalScene()
    {
		stopInputs = true;
	}
    void OnTimeout()
    {
        stopInputs = true;
    }
}
