/*
 * Runs one pooled ground fire. Activation detaches it from its parent, moves it to the given
 * point, enables its trigger and plays the particles, and any collider whose name contains "Enemy"
 * that enters is told to start burning. Update returns it to its parent after 8.7 seconds of
 * master time. A flamethrower hit reported to it broadcasts a request for another pool near the
 * hit point.
 */
using UnityEngine;



public class FlamePool : MonoBehaviour {

	protected bool flameActive;
	public bool IsFlameActive {
		get {
			return flameActive;
		}
	}
	
	protected Transform parentTr;
	
	public ParticleSystem flamesFx;
	
	protected float flameStartTime = -1f;
	
	
	// Use this for initialization
	void Awake() {
		
		parentTr = transform.parent;
		
	}
	// Use this for initialization
	void Start () {
		
		flamesFx.Stop();
				
	}
	
	// Update is called once per frame
	void Update () {

		float t = TimeManager.Instance.MasterSource.TotalTime;

		// Set back to -1 when the timeout fires, so expiry runs only once per activation.
		if( flameStartTime>0 ) {
			
			if( t-flameStartTime>8.7f ) {
				
				flameStartTime = -1;
				DeactivateFlame();
			}
		}
		
		
	}
	
	
	private void OnActivatePool( Vector3 startPos ) {

		flameActive = true;
		collider.enabled = true;
		transform.parent = null;

		transform.position = startPos;
		
		flameStartTime = TimeManager.Instance.MasterSource.TotalTime;
		flamesFx.Play();

	}


	private void DeactivateFlame() {
		
		flameActive = false;
		collider.enabled = false;
		transform.parent = parentTr;
		
		flamesFx.Stop();
		
	}

	
	private void OnNotifyHit( MovelistManager.HitData hitData ) {
		
		if( hitData.weaponType == WeaponsManager.WeaponTypes.Flamethrower ) {
			
			// shoot another pool in the direction of the hit
			float sign = 1;
			Vector3 newPos = hitData.hitPos;
			if( Random.Range(0,1000)%2==0 ) {
				sign = -1;
			}
			
			newPos.y = 0;
			// Random.Range(0,1000)%4 gives 0 to 3 steps of 0.1, so each axis moves by up to 0.3;
			// for example, 2 with sign -1 moves x by -0.2.
			newPos.x += (Random.Range(0,1000)%4)*0.1f*sign;
			
			sign = 1;
			if( Random.Range(0,1000)%2==0 ) {
				sign = -1;
			}			
	
			newPos.z += (Random.Range(0,1000)%4)*0.1f*sign;
			
			LevelRoot.Instance.BroadcastMessage( "OnNewFlamePool", newPos );
			
		}
		
	}
	
	
	private void OnTriggerEnter( Collider other ) {
		
		if( other.name.Contains( "Enemy" ) ) {
			
			other.SendMessage( "OnStartBurning", false);
			
		}		
		
	}
	


}
