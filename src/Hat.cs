/*
 * Drives a hat worn by a character. For non-player hats, a heavy hit from a human player detaches
 * the hat. It then starts a ballistic fall, spinning and sliding along the hit's horizontal
 * direction. At ground height it snaps to the ground, resets and reports itself free to
 * HatManager. When the wearer finishes death blinking, the hat is detached and reported free at
 * once, without falling.
 */
using UnityEngine;

public class Hat : MonoBehaviour {

	/// <summary>
	/// In units per second squared; with the 6.5 starting speed the hat rises for about 0.55 s (6.5
	/// / 11.81) before it descends.
	/// </summary>
	const float verticalAcceleration = -11.81f;
    const float verticalStartingSpeed = 6.5f;

    const float horizontalSpeed = 1.6f;
	const float angularSpeed = -5f;
    
    /// <summary>
    /// Height that ends a fall; the hat is snapped exactly to this y.
    /// </summary>
    const float stopFallPosition = -0.5f;

	public Character.CharacterClasses characterType;

	protected bool isFalling;
    protected float elapsedTime;
    protected float verticalFallPosition;
    
    protected Vector3 horizontalMoveDirection = Vector3.zero;
    protected Vector3 horizontalFallPosition = Vector3.zero;

    void Awake() {
        Reset();
    }

    /// <summary>
    /// Clears all fall state, so a hat reused from the pool starts idle.
    /// </summary>
    void Reset() {
        isFalling = false;
        horizontalMoveDirection = Vector3.zero;
        elapsedTime = 0f;
        horizontalFallPosition = Vector3.zero;
        verticalFallPosition = 0f;
    }

    void Update () {
		if (isFalling) {
			UpdateFall();
		}
	}

    protected void UpdateFall() {
        // Ground is checked before moving, so the frame that first dips below ground height only
        // snaps and stops.
        if (IsOnGround()) {
            StopFall();
        } else {
            ContinueFall();
        }
    }

    protected bool IsOnGround() {
        return transform.position.y <= stopFallPosition;
    } 

    protected void StopFall() {
        transform.position = new Vector3(transform.position.x, stopFallPosition, transform.position.z);
        Reset();
        NotifyAvailability();
    }
	
    protected void NotifyAvailability() {
        HatManager.Instance.SendMessage("HatOnGround", this.gameObject);
    }

	protected void ContinueFall() {
        UpdateTime();
		Spin();
        MoveHorizontally();
        MoveVertically();
	}

    protected void UpdateTime() {
        // Uses the master time source's delta instead of Unity's frame time, so fall speed follows
        // that source.
        elapsedTime += TimeManager.Instance.MasterSource.DeltaTime;
    }

    protected void Spin() {
        transform.RotateAroundLocal(transform.right, TimeManager.Instance.MasterSource.DeltaTime * angularSpeed);
    }

    protected void MoveHorizontally() {
        Vector3 horizontalPos = GetNewHorizontalPos();
        transform.position = new Vector3(horizontalPos.x, transform.position.y, horizontalPos.z);
    }

    protected Vector3 GetNewHorizontalPos() {
        // Recomputed from the fall start and total elapsed time rather than summed each frame;
        // after 0.5 s the hat is 0.8 units (1.6 × 0.5) from its start.
        return horizontalFallPosition + horizontalMoveDirection * horizontalSpeed * elapsedTime;
    }

    protected void MoveVertically() {
        // Example: starting at y = 1, after 0.5 s y = 1 + 3.25 − 1.476 = 2.774.
        float verticalPos = verticalFallPosition 
            + verticalStartingSpeed * elapsedTime 
            + (verticalAcceleration/2) * elapsedTime * elapsedTime;
        transform.position = new Vector3(transform.position.x,verticalPos,transform.position.z);
    }

	protected void OnHit (MovelistManager.HitData hitData) {
		// Hats of the Player class never react to hits.
		if (characterType != Character.CharacterClasses.Player) {
            EnemyHitAction(hitData);
		}
	}

    protected void EnemyHitAction(MovelistManager.HitData hitData) {
        // All three must hold: a heavy hit animation, a known hitter, and that hitter being a
        // human player.
        if (
            hitData.moveData.hitAnimType == MovelistManager.HitAnimationTypes.Heavy 
            && hitData.hitByWho != null
            && hitData.hitByWho.IsHumanPlayer
            ) 
        {
            FlyAway(hitData.hitDirection);
        }
    }

    protected void FlyAway(Vector3 direction) { 
		transform.parent = null;
        StartFall(direction);
    }

    /// <summary>
    /// Detaches and hands the hat back at once, with no fall.
    /// </summary>
    protected void DeadCharacterFinishedBlinking(GameObject go) {
        transform.parent = null;
        NotifyAvailability();
    }

    protected void StartFall(Vector3 horizontalDirection) {
        // The y component is zeroed because MoveHorizontally takes only x and z from this term.
        horizontalFallPosition = new Vector3(transform.position.x, 0, transform.position.z);
        verticalFallPosition = transform.position.y;
        horizontalMoveDirection = NormalizedVectorOnHorizontalPlane(horizontalDirection);
        isFalling = true;
    }

    protected Vector3 NormalizedVectorOnHorizontalPlane(Vector3 inputVec) {
        // A direction with no horizontal part normalizes to zero, so the hat then falls straight
        // down.
        Vector3 projectionToHorizontalPlane = new Vector3(inputVec.x, 0, inputVec.z);
        return Vector3.Normalize(projectionToHorizontalPlane);
    }
}
