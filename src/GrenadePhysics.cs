using UnityEngine;


public class GrenadePhysics : MonoBehaviour {

	public Transform startAnchorTr;
	
	protected int bounces = 0;
	
	// Use this for initialization
	void Awake () {
	
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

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
	    // calculate starting speeds for xz and y.
		// Physics are kinda fake, but it's still good enough for a game
	    float t = timeToTarget;
	    float v0y = y / t + 0.5f * Physics.gravity.magnitude * t;
	    // no drag is modelled, so the horizontal speed stays constant
	    float v0xz = xz / t;
	    // create result vector for calculated starting speeds
	    Vector3 result = toTargetXZ.normalized;        // get direction of xz but with magnitude 1
	    result *=  v0xz;    // set magnitude of xz to v0xz (starting speed in xz plane)
	    result.y = v0y;                // set y to v0y (starting speed of y plane)

	    // return result
	    return result;
	}	
	
	
	private void OnCollisionEnter( Collision collision ) {

		// every collision is passed on as GrenadeBounce; a missing receiver is allowed
		gameObject.SendMessage( "GrenadeBounce", SendMessageOptions.DontRequireReceiver );
				
	}
	
	private void OnGrenadeGroundHit() {

		// a ground hit halves the horizontal speed and turns the vertical around at 75%: -4
		// becomes 3
		rigidbody.velocity = new Vector3( rigidbody.velocity.x*0.5f, rigidbody.velocity.y*-0.75f, rigidbody.velocity.z*0.5f );
		
		bounces++;
		// the third ground hit freezes the grenade in place
		if( bounces>2 ) {
			
			// we stop the grenade
			rigidbody.useGravity = false;
			rigidbody.velocity = Vector3.zero;			
			
			rigidbody.isKinematic = true;
			
		}
		
	}	
	
	
	private void OnShootPhysics( Vector3 targetPos ) {
		
		// the grenade always aims at the plane y = 0
		targetPos.y *= 0;
		
		bounces = 0;
		
		// detached so that it flies in world space from the anchor
		gameObject.transform.parent = null;
		gameObject.transform.position = startAnchorTr.position;
		
		rigidbody.isKinematic = false;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		
		float toTarget = (targetPos-transform.position).magnitude;
		// flight time grows with distance: 10 units take 1.45 s
		float timeToTarget = 0.9f + toTarget*0.055f;
		
		rigidbody.useGravity = true;
		Vector3 speed = calculateBestThrowSpeed( transform.position, targetPos, timeToTarget );
		// velocity was zeroed just above, so VelocityChange leaves exactly the computed speed,
		// whatever the mass
		rigidbody.AddForce( speed, ForceMode.VelocityChange );
		
	}	
	
	
	/// <summary>
	/// stops the grenade and its gravity; whether it is kinematic is left as it was
	/// </summary>
	private void OnSetupNewShot() {
		
		rigidbody.useGravity = false;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;		
	}

	
}
