using UnityEngine;


/// <summary>
/// Thrown boss projectile. It flies detached from its weapon, damages the player when it meets a
/// grenade collider, and then snaps back to its stored local pose.
/// </summary>
public class BossBomb : MonoBehaviour {
	
	protected Transform parentWeaponTr;
	
	protected Vector3 originalPosition;
	protected Quaternion originalRotation;
	protected Vector3 originalScale;
	
	protected Character playerChar;
	
	protected MovelistManager movelistManager;
	
	// markers
	protected Transform markerGO;
	protected AS2_GameManager gameManager;
	
	
	// Use this for initialization
	void Awake () {
	
		// remember the initial reference
		parentWeaponTr = transform.parent;
		
		originalPosition = transform.localPosition;
		originalRotation = transform.localRotation;
		originalScale = transform.localScale;
		
		
		// Needs an object tagged "Player" with a Character when Awake runs, or this line throws.
		playerChar = GameObject.FindGameObjectWithTag( "Player" ).GetComponent<Character>();
		
		// Scans children from the last one, so the last child whose name contains "Marker" wins.
		// If none matches, markerGO stays null and shooting or resetting will fail.
		for( int i=transform.childCount-1; i>=0; i-- ) {
			
			Transform child = transform.GetChild( i );
			if( child.name.Contains( "Marker" ) ) {
				markerGO = child;
				break;
			}
			
		}
		
	}
	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}


	private void OnLevelStarted() {
		
		// These references are set only when OnLevelStarted arrives, so a trigger before that has
		// no manager to use.
		movelistManager = GameObject.FindGameObjectWithTag( "GameManagers" ).GetComponent<MovelistManager>();
		gameManager = GameObject.FindGameObjectWithTag( "GameManagers" ).GetComponent<AS2_GameManager>();
		
	}


	// return the required Speed to hit the target, the timeToTarget is fixed and given by parameter
	protected Vector3 calculateBestThrowSpeed( Vector3 origin, Vector3 target, float timeToTarget ) {
		// calculate vectors
		Vector3 toTarget = target - origin;
		Vector3 toTargetXZ = toTarget;
		toTargetXZ.y = 0;
		// calculate xz and y
		float y = toTarget.y;
		float xz = toTargetXZ.magnitude;
		// calculate starting speeds for xz and y
		float t = timeToTarget;
		// Solves y = v0y*t - 0.5*g*t² for v0y. For example, y = 0, t = 2.8 and g = 9.81 give v0y ≈
		// 13.73.
		float v0y = y / t + 0.5f * Physics.gravity.magnitude * t;
		float v0xz = xz / t;
		// create result vector for calculated starting speeds
		Vector3 result = toTargetXZ.normalized;        // get direction of xz but with magnitude 1
		result *=  v0xz;    // set magnitude of xz to v0xz (starting speed in xz plane)
		result.y = v0y;                // set y to v0y (starting speed of y plane)

		return result;
	}


	private void OnTriggerEnter( Collider other ) {
		
		// Only colliders whose names contain "GrenadeCollider" set off the explosion.
		if( other.name.Contains( "GrenadeCollider" )==false ) {
			return;
		}
		
		LevelRoot.Instance.BroadcastMessage( "OnExplosion", transform.position );
		
		float explosionRadius = 1.95f;
		
		MovelistManager.HitData hitData = new MovelistManager.HitData();
		MovelistManager.Movement movement = new MovelistManager.Movement();
		movement.moveData = movelistManager.GetMoveData( MovelistManager.MoveTypes.StandardWeapon );
		
		// damage depends on the difficulty
		switch( gameManager.CurrentDifficult ) {
			case AS2_GameManager.GameDifficults.Easy:
				movement.moveData.damage = 60;
				break;
			case AS2_GameManager.GameDifficults.Medium:
				movement.moveData.damage = 60;
				break;
			case AS2_GameManager.GameDifficults.Hard:
				movement.moveData.damage = 120;
				break;
			case AS2_GameManager.GameDifficults.Expert:
				movement.moveData.damage = 120;
				break;
		}
		
		movement.moveData.hitPushForce = 2.6f;
		
		hitData.moveData = movement.moveData;
		hitData.hitByWho = null;
		hitData.whoWasHit = null;
		hitData.hitDirection = transform.forward;
		hitData.weaponType = WeaponsManager.WeaponTypes.BossBomb;
		hitData.hitPos = transform.position;
		
		playerChar.PlayerCheckRadialDamage( transform.position, explosionRadius, hitData, true );
		
		OnResetProjectile();
		
	}


	private void OnResetProjectile() {
		
		// The parent is restored first because the saved values are local to it.
		transform.parent = parentWeaponTr;
		
		transform.localPosition = originalPosition;
		transform.localRotation = originalRotation;
		transform.localScale = originalScale;
		
		rigidbody.isKinematic = true;
		
		markerGO.SendMessage( "OnResetMarker" );
		
	}


	public void OnShootBomb( Vector3 targetPos, Transform startAnchorTr ) {
		
		// The marker goes 0.15 above the target point.
		markerGO.SendMessage( "OnPlaceMarker", targetPos + new Vector3( 0, 0.15f, 0 ) );
		
		// Unparented so the bomb flies in world space rather than following the weapon.
		gameObject.transform.parent = null;
		gameObject.transform.position = startAnchorTr.position;
		
		rigidbody.isKinematic = false;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		
		float timeToTarget = 2.8f;
		
		rigidbody.useGravity = true;
		Vector3 speed = calculateBestThrowSpeed( transform.position, targetPos, timeToTarget );
		// VelocityChange ignores mass. Because velocity was zeroed above, the launch velocity is
		// exactly the computed speed.
		rigidbody.AddForce( speed, ForceMode.VelocityChange );
		
	}

}
