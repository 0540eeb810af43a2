/*
 * Drives a shield that rides on a character's anchor bone and, once knocked loose, falls along an
 * arc to a fixed ground height. FlyAway unparents the shield, and StartFall records the start
 * position and direction and sets isFalling. Update then runs UpdateFall each frame, which
 * rebuilds position from elapsed time measured on TimeManager's master source. When y reaches
 * stopFallPosition, StopFall snaps it there, clears the fall state and reparents the shield under
 * the transform it had in Awake.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
	/// <summary>
	/// Used in y = y0 + v0·t + a·t²/2; at t = 1 s this gives y0 + 6.5 − 5.905 = y0 + 0.595.
	/// </summary>
	private const float verticalAcceleration	= -11.81f;	// m/s^2
	private const float verticalStartingSpeed 	= 6.5f;		// m/s
	private const float horizontalSpeed 		= 1.6f;		// m/s
	private const float angularSpeed 			= -5.0f;	// rad/s
	/// <summary>
	/// A fall ends once world y is at or below this height.
	/// </summary>
	private const float stopFallPosition 		= -1.0f; // meters
	
	
	protected Transform shieldsManagerTr;
	
	protected Vector3 originalPosition;
	protected Quaternion originalRotation;
	protected Vector3 originalScale;
	
	public Character.CharacterClasses characterType;

	protected bool isFalling;
	
	protected float elapsedTime;
	
	protected Vector3 horizontalMoveDirection = Vector3.zero;
	protected Vector3 horizontalFallPosition = Vector3.zero;
	protected float verticalFallPosition = 0.0f;
	
	private void Reset()
	{
		isFalling = false;
		horizontalMoveDirection = Vector3.zero;
		elapsedTime = 0.0f;
		horizontalFallPosition = Vector3.zero;
		verticalFallPosition = 0.0f;
	}
	
	private void OnDropShield()
	{
		FlyAway(new Vector3(1.0f, 0.0f, 0.0f));	
	}
	
	protected void UpdateFall()
	{
		if (IsOnGround())
		{
			StopFall();	
		}
		else
		{
			ContinueFall();	
		}
	}
	
	protected bool IsOnGround()
	{
		return transform.position.y <= stopFallPosition;	
	}
	
	protected void StopFall()
	{
		transform.position = new Vector3(transform.position.x, stopFallPosition, transform.position.z);
		// Reset clears isFalling, so Update stops calling UpdateFall after landing.
		Reset();
		OnDetachShield();
	}
	
	protected void NotifyAvailability()
	{
		HatManager.Instance.SendMessage("HatOnGround", gameObject);
	}
	
	protected void ContinueFall()
	{
		// Time must advance before the position steps, since both read elapsedTime.
		UpdateTime();
		Spin();
		MoveHorizontally();
		MoveVertically();
	}
	
	protected void UpdateTime()
	{
		elapsedTime += TimeManager.Instance.MasterSource.DeltaTime;
	}
	
	protected void Spin()
	{
		transform.RotateAroundLocal(transform.right, TimeManager.Instance.MasterSource.DeltaTime*angularSpeed);
	}
	
	protected void MoveHorizontally()
	{
		Vector3 newHorizontalPos = GetNewHorizontalPos();
		transform.position = new Vector3(newHorizontalPos.x, transform.position.y, newHorizontalPos.z);
	}
	
	protected Vector3 GetNewHorizontalPos()
	{
		// Offset grows linearly; for direction (1,0,0) and t = 2 s the shield is 3.2 m along x
		// from its start point.
		return horizontalFallPosition + (horizontalMoveDirection * horizontalSpeed * elapsedTime);
	}
	
	protected void MoveVertically()
	{
		// Computed in closed form from the start values rather than summed each frame, so uneven
		// frame times do not build up error.
		float newVerticalPos = verticalFallPosition + (verticalStartingSpeed * elapsedTime) + (verticalAcceleration * 0.5f * elapsedTime*elapsedTime);
		transform.position = new Vector3(transform.position.x, newVerticalPos, transform.position.z);
	}
	
	protected void OnHit(MovelistManager.HitData hitData)
	{
		// don't do anything if it's the central character
		if (characterType != Character.CharacterClasses.Player)
		{
			// Only shields of non-Player characters react to hits.
			EnemyHitAction(hitData);
		}
	}
	
	protected void EnemyHitAction(MovelistManager.HitData hitData)
	{
		// if it's a heavy hit
		if (hitData.moveData.hitAnimType == MovelistManager.HitAnimationTypes.Heavy)
		{
			// if it comes from outside the fight
			if (hitData.hitByWho != null && hitData.hitByWho.IsHumanPlayer)
			{
				// Only heavy hits from a human player knock the shield off; all other hits are
				// ignored.
				FlyAway(hitData.hitDirection);	
			}
		}
	}
	
	protected void FlyAway(Vector3 direction)
	{
		transform.parent = null;
		StartFall(direction);
	}
	
	protected void DeadCharacterFinishedBlinking(GameObject go)
	{
		transform.parent = shieldsManagerTr;
	}
	
	protected void StartFall(Vector3 horizontalDirection)
	{
		// y is zeroed here because height is tracked on its own in verticalFallPosition.
		horizontalFallPosition = new Vector3(transform.position.x, 0.0f, transform.position.z);
		verticalFallPosition = transform.position.y;
		horizontalMoveDirection = NormalizedVectorOnHorizontalPlane(horizontalDirection);
		isFalling = true;
	}
	
	protected Vector3 NormalizedVectorOnHorizontalPlane(Vector3 inputVec)
	{
		Vector3 vectorOnXZPlane = new Vector3(inputVec.x, 0.0f, inputVec.z);
		// If the direction has no x or z part, Normalize yields zero and the shield drops straight
		// down.
		return Vector3.Normalize(vectorOnXZPlane);
	}
	
	private void OnAttachShield(Character who)
	{
		gameObject.transform.parent = who.objectAnchorBoneTr;
		// Fixed local pose relative to the anchor bone, and scale is reset to 0.5 on every attach.
		gameObject.transform.localPosition = new Vector3(-0.2331839f, -0.04616068f, 0.1014521f);
		gameObject.transform.localEulerAngles = new Vector3(301.5651f, 17.14174f, 351.4416f);
		gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
	}
	
	private void OnDetachShield()
	{
		gameObject.transform.parent = shieldsManagerTr;
	}
	
	
	// Use this for initialization
	private void Awake ()
	{
		// The parent at Awake is taken as the manager that StopFall and
		// DeadCharacterFinishedBlinking reparent to.
		shieldsManagerTr = transform.parent; 
		
		shieldsManagerTr = transform.parent;
		originalPosition = transform.localPosition;
		originalRotation = transform.localRotation;
		originalScale = transform.localScale;
		Reset();
	}
	
	// Use this for initialization
	private void Start ()
	{
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if (isFalling)
		{
			UpdateFall();	
		}
	}
}
