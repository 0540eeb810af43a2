using UnityEngine;



/// <summary>
/// Fires the boss bombs parented under this object. Awake needs objects tagged Player and
/// PlayerPlatform to exist.
/// </summary>
public class BossBombsManager : MonoBehaviour {
	
	protected GameObject playerRef;
	
	protected Vector3 bottomLeft;
	protected Vector3 topRight;

	
	// Use this for initialization
	void Awake () {
	
		playerRef = GameObject.FindGameObjectWithTag( "Player" );

		GameObject thePlatform = GameObject.FindGameObjectWithTag("PlayerPlatform");
		bottomLeft = thePlatform.GetComponent<PlayerPlatform>().bottomLeftRef.position;
		topRight = thePlatform.GetComponent<PlayerPlatform>().topRightRef.position;
		
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	
	private void OnBossBombLaunch( Character thrower ) {
		
		Vector3 targetPos = playerRef.transform.position + new Vector3(0, 0, 0);
		
		// The aim point's z is kept at least 0.5 beyond the platform's bottom-left corner.
		targetPos.z = Mathf.Max( targetPos.z, bottomLeft.z + 0.5f );
		
		// get the first child (bomb) available, and shoot it
		for( int i=transform.childCount-1; i>=0; i-- ) {
			
			Transform child = transform.GetChild( i );
			// Children are scanned from last to first by name substring. Each call fires at most
			// one bomb, and none if no child name matches.
			if( child.name.Contains( "BossBomb" ) ) {
				
				
				child.GetComponent<BossBomb>().OnShootBomb( targetPos, thrower.objectAnchorBoneTr );
				break;
			}
			
		}
		
		
	}
	
	
	
}
