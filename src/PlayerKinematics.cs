/*
 * Moves the CharacterController for the human player or an NPC. FixedUpdate takes the Character's
 * velocity and adds a launch push-back and a sideways separation nudge. It also advances NPC
 * climbing and dead falling, then forces the height, clamps the human to the platform and makes
 * the camera FSM update. Update turns the body: the human faces PlayerInputs.LookAtPos, or the
 * input direction while attacking, and an NPC faces its AI direction. Start picks which of the two
 * sources is read, and climbHeight and currentHeight carry NPC height between the climb, fall and
 * spawn messages.
 */
using UnityEngine;

[RequireComponent(typeof (CharacterController))]
[AddComponentMenu("Player/Kinematics")]
public class PlayerKinematics : MonoBehaviour
{
 	public float jumpHeight = 1.0f;
	public bool  cheatStartPosition = true;
	public Vector3 velocity = Vector3.zero;
	public float separationWeight = 0.0f;
	
	protected FiniteStateMachine cameraFsm;
	protected CharacterController controller;
    protected PlayerCombatLogic combatLogic;
	protected AS2_CameraManager cameraManager;
	protected PlayerInputs inputs;
	protected NPC_AI_Behaviour npcAIBehaviour;
	protected Vector3 platformBottomLeftPos = Vector3.zero;
	protected Vector3 platformTopRightPos = Vector3.zero;
    protected Character character;
    protected bool isTimeout = false;
    protected bool isFinished = false;
	
	protected bool inWaterpostSequence;
	/// <summary>
	/// -1 until OnStartClimb or OnNewSpawn sets it to the NPC ground height.
	/// </summary>
	protected float climbHeight = -1.0f;
	protected float groundPositionForNPCs;
	protected float currentHeight;
	protected float lastCollisionTime = -1.0f;
	private Vector3 wantedDirection = Vector3.zero;
	
	void Awake()
    {
        cameraFsm			= GameObject.FindGameObjectWithTag("MainCamera").GetComponent<FiniteStateMachine>();
		cameraManager		= GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AS2_CameraManager>();
        controller          = gameObject.GetComponent<CharacterController>();
        combatLogic         = gameObject.GetComponent<PlayerCombatLogic>();
        character           = gameObject.GetComponent<Character>();

		PlayerPlatform pp = GameObject.FindGameObjectWithTag("PlayerPlatform").GetComponent<PlayerPlatform>();
		platformBottomLeftPos = pp.bottomLeftRef.position;
		platformTopRightPos = pp.topRightRef.position;
	}

	void Start()
	{
		// Snaps to y = 0 before announcing OnPlayerOnGround.
		transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
		LevelRoot.Instance.BroadcastMessage("OnPlayerOnGround");
		
		if (character.IsHumanPlayer)
			inputs = gameObject.GetComponent<PlayerInputs>();
		else // !isHuman
			npcAIBehaviour = gameObject.GetComponent<NPC_AI_Behaviour>();
	}
	
	void OnDisable()
	{
		inWaterpostSequence = false;
	}
	
	void OnStartClimb()
	{
		climbHeight = groundPositionForNPCs;
	}
	
	void OnEndClimb()
	{
		currentHeight = 3.85f;
	}

	void FixedUpdate()
	{
        float deltaTime = Time.fixedDeltaTime;

        if (character.IsDeadBlinking)
            return;

        float totalTime = TimeManager.Instance.MasterSource.TotalTime;

		// A launched character is pushed straight backward at 2 units per second when forced and
		// 5.9 otherwise.
		if (character.IsLaunched)
        {
            float desiredLaunchVelocity;

            if (character.IsForcedLaunched)
                desiredLaunchVelocity = 2.0f;
            else
                desiredLaunchVelocity = 5.9f;

			Vector3 backVelocity = -transform.forward;
            character.ForcedVelocity = backVelocity * desiredLaunchVelocity;
		}

		velocity = character.CharacterVelocity;
        // Only the sign of the weight matters: the nudge is 0.5 units per second along
        // Cross(forward, up), which is the character's left in Unity. A negative weight gives the
        // right.
        if (Mathf.Abs(separationWeight) > 0.0f)
			velocity += Vector3.Cross(transform.forward, Vector3.up) * Mathf.Sign(separationWeight) * 0.5f;

		if (character.IsClimbing && !character.IsDead && !character.IsFrozen)
		{
			// Height rises by ClimbSpeed per second. OnEndClimb is broadcast on every fixed step
			// at or above 3.85 while climbing, and the body creeps forward at 0.11 × ClimbSpeed.
			climbHeight += deltaTime * character.ClimbSpeed;
			if (climbHeight >= 3.85f)
			{
				// End climb signal
				gameObject.BroadcastMessage("OnEndClimb");
			}
			
			currentHeight = Mathf.Min(climbHeight, 3.85f);
			transform.position = transform.position + transform.forward.normalized * character.ClimbSpeed * 0.11f * deltaTime;
		}
		
		// A dead character falls at 5 units per second. Reaching the ground pins the height there,
		// so the splat is broadcast once.
		if (character.IsDead && climbHeight > groundPositionForNPCs && character.ShouldFall)
		{
			climbHeight -= deltaTime * 5.0f;
			currentHeight = climbHeight;
			character.IsFalling = true;
			
			if (climbHeight <= groundPositionForNPCs)
			{
				climbHeight = groundPositionForNPCs;
				LevelRoot.Instance.BroadcastMessage("OnNPCSplatGround", character);
			}
		}
		else
			character.IsFalling = false;

		Vector3 motion = velocity * deltaTime;
		controller.Move(motion);

		float newPositionY;
		// The human always stands at 3.85. An NPC uses currentHeight, except a dead exploder or a
		// dead frozen one, which is sent to -10.
		if (character.IsHumanPlayer)
			newPositionY = 3.85f;
		else // !isHuman
		{
			newPositionY = currentHeight;
			if (character.characterClass == Character.CharacterClasses.Exploder || character.IsDeadFrozen)
				if (character.IsDead)
					newPositionY = -10.0f;
		}

		float newPositionX;
		float newPositionZ;
		if (character.IsHumanPlayer)
		{
			newPositionX = Mathf.Clamp(transform.position.x, platformBottomLeftPos.x, platformTopRightPos.x);
			newPositionZ = Mathf.Clamp(transform.position.z, platformBottomLeftPos.z, platformTopRightPos.z);
		}
		else // !isHuman
		{
			newPositionX = transform.position.x;
			newPositionZ = transform.position.z;
		}

		transform.position = new Vector3(newPositionX, newPositionY, newPositionZ);
		
		cameraFsm.ForceUpdate();
	}

    void OnNpcSeparation(float _separationWeight)
    {
        separationWeight = _separationWeight;
    }
	
	void Update()
	{
        if (character.IsGrabbed)
            return;

		float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;

		Vector3 wantedDir;
		if (character.IsHumanPlayer)
		{
			wantedDir = inputs.LookAtPos - transform.position;

			if (character.IsAttacking)
			{
				//For NPCs this means player is also on a push or knock back state
                wantedDir = new Vector3( inputs.Direction.x, 0.0f, inputs.Direction.z);
			}

			wantedDir.y = 0.0f;
			wantedDir.Normalize();
			
			// RotateTowards takes radians here, so the human turns at most 10 radians per second.
			wantedDirection = Vector3.RotateTowards(transform.forward, wantedDir, 10.0f * deltaTime, 0.0f);
		}
		else // !isHuman
		{
			wantedDir = new Vector3(npcAIBehaviour.Direction.x, 0.0f, npcAIBehaviour.Direction.z);
			wantedDirection = wantedDir;
		}
			
		// Skips LookAt for a zero direction, which would otherwise target the character's own
		// position.
		if (Vector3.Dot(wantedDir, wantedDir) > float.Epsilon)
			transform.LookAt(transform.position + wantedDirection, Vector3.up);
	}

	void OnFinished()
	{
        isFinished = true;
        velocity = Vector3.zero;
        transform.LookAt(transform.position + new Vector3(0.0f, 0.0f, 1.0f));

		isFinished = false;
        isTimeout = false;
	}

	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		float totalTime = TimeManager.Instance.MasterSource.TotalTime;
		// Hits are ignored for 0.25 s after the last handled one. The check against zero lets the
		// first hit through.
		if ((totalTime - lastCollisionTime) < 0.25f &&
			lastCollisionTime > 0 ) //STATIC COLLIDER, DUE TO THE LOW VELOCITY
			return;

		lastCollisionTime = totalTime;

		if (character.IsHumanPlayer)
		{
		}
		else
		{
			if (hit.collider.name.Contains("PlatformMdl"))
				gameObject.BroadcastMessage("HasHitWall");
				
			if (hit.collider.name.Contains("Mine") && hit.collider.transform.parent == null)
				hit.collider.SendMessageUpwards("OnHasHit", new RaycastHit());
				
		}
	}
    /// <summary>
    /// A timeout reuses OnFinished, which stops the character and faces it along +Z.
    /// </summary>
    void OnTimeout()
    {
        isTimeout = true;
        OnFinished();
    }

	void OnInitSession()
	{
		SetReset();
	}
	
	void SetReset()
	{
        cheatStartPosition = false;

        velocity = new Vector3(0.0f, 0.0f, 1.0f);
		separationWeight = 0.0f;
	}
	
	void OnNewSpawn()
	{
		velocity = new Vector3(0.0f, 0.0f, 1.0f);
		separationWeight = 0.0f;
		
		currentHeight = groundPositionForNPCs;
		climbHeight = groundPositionForNPCs;
	}

	void OnReset()
    {
        isTimeout = false;
        isFinished = false;
    }
}
