/*
 * Flies a detached rigidbody projectile by hand. OnShootPhysics gives a 10% impulse and spreads
 * the other 90% of the shot as a constant force over the next frames. FixedUpdate adds reduced and
 * then full gravity plus drag, and casts a ray each step from the previous position to the current
 * one to catch anything the body passed through. A hit freezes the body and sends OnHasHit; after
 * 3 seconds OutOfBoundaries is sent instead. ContinueAfterHit and OnRebounce restart flight from
 * the velocity saved at the hit.
 */
using System;
using UnityEngine;

using DALTETEC.Math;

//+====================================================================================================================================
//	Class :			ProjectilePhysics : MonoBehaviour
//	Description :	MonoBehaviour that managers the physics drag and gravity 
//					of an RigidBody projectile, shot towards an ABSOLUTE Direction.
//====================================================================================================================================
public class ProjectilePhysics : MonoBehaviour {
	protected bool onAir;
	protected bool shotStep; //during first physic frame we doesn't apply drag
	public float gravity = 1.4f;
	protected float gravityFactor = 1.0f;
	public float drag = 0.01f;
	
	public float shootPower = 35f;
	
	protected Transform rootTr;
	
	protected Vector3 prevPos = Vector3.zero;
	
	public float predictionTime = 0.3f; // prediction time
	public int predictionSteps = 5; // prediction steps
	
	/// <summary>
	/// Number of physics frames the shot force is spread over; currentFrameForce counts them and is
	/// -1 when no shot force is active.
	/// </summary>
	protected int totFrameToAppyForce = 15;
	
	protected int currentFrameForce = -1;
	
	public Transform startAnchorTr;
	
	protected ProjectilePhysics.FutureHit lastPredictedHit;
	
	protected float shootTime = -1;
	
	protected Vector3 shootForce;
	
	protected AS2_GameManager gameManager;
	
	protected Vector3 hitVelocity;
	protected Vector3 hitAngularVelocity;
	
	protected bool rebounded = false;
	
	public bool Rebounded {
		get {
			return rebounded;
		}
	}
	
	/// <summary>
	/// Steps the same force phases as FixedUpdate forward by dt, capped at 10 fixed steps, so dt
	/// 0.3 with 0.02 s steps stops at 0.2 s. A negative frame0 means no shot force, and frame 0
	/// skips drag.
	/// </summary>
	protected void PredictPosition(Vector3 x0,Vector3 v0,int frame0,float dt,out Vector3 x1,out Vector3 v1, out int frame1){
	    x1 = x0;
	    v1 = v0;
	    frame1 = frame0;
	    int step = 0;
	    for (float t = 0.0f; t < dt && step < 10; t += Time.fixedDeltaTime, step++){
	        x1 += v1 * Time.fixedDeltaTime;
			
			if(frame1 >= 0 && frame1 <= totFrameToAppyForce){
				v1 += shootForce * Time.fixedDeltaTime;
				v1 += Vector3.down * gravity * 0.28f * Time.fixedDeltaTime;
			}else{
			    v1 += Vector3.down * gravity * gravityFactor* Time.fixedDeltaTime;
			}
			if(frame1 != 0)
		    	v1 *= Mathf.Pow(1.0f - drag, Time.fixedDeltaTime);
			if(frame1 > -1)
				frame1++;
	    }
	}
	
	/// <summary>
	/// Names of helper colliders that the flight ray ignores, so planes, boundaries and player
	/// objects never stop a projectile.
	/// </summary>
	protected bool ExcludeForProjectile(string name){
		if(name.Contains("NPCGlow") || name.Contains("PlayerWall") || name.Contains("LookAtPlane") || name.Contains("WalkingPlane") || name.Contains("PlayerGO") || name.Contains("NoFallZone") || name.Contains("ColliderBoundary")
				|| name.Contains("GrenadeCollider")){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns the nearest non-excluded hit along the segment moved this step, with ratio as the
	/// fraction of the segment: a hit 1.5 into a 6 unit segment gives 0.25. The value Normalize
	/// returns serves as the ray length, and a length below the epsilon reports no hit.
	/// </summary>
	protected bool DoRaycast(Vector3 x0, Vector3 x1, out RaycastHit validHit, out float ratio){
		DALTETECVector3 dir = (DALTETECVector3)(x1 - x0);
		float mag = dir.Normalize();
        if (mag < DALTETECMath.Epsilon)
        {
			validHit = new RaycastHit();
			ratio = 0;
			return false;
		}
        
        RaycastHit[] hits = Physics.RaycastAll(new Ray(x0,(Vector3)dir),mag);
		RaycastHit nearestHit = new RaycastHit();
		nearestHit.distance = float.MaxValue;
		bool containsVisiblePoint = false;
		foreach(RaycastHit hit in hits){
			bool isToExclude = ExcludeForProjectile(hit.collider.name);
			if(!isToExclude && hit.distance < mag && hit.distance < nearestHit.distance){
				nearestHit = hit;
				containsVisiblePoint = true;
				
			}
			
		}
		if(containsVisiblePoint){
			validHit = nearestHit;
			ratio = validHit.distance/mag;
			return true;
		}
		validHit = new RaycastHit();
		ratio = 0;
		return false;

	}
	
	void PrepareNewShot(){
		onAir = false;
		rigidbody.velocity = new Vector3(0,0,0);
		rigidbody.angularVelocity = new Vector3(0,0,0);
		rigidbody.useGravity = false;
		gravityFactor = 1;
	}
	 /// <summary>
	 /// Ignored while already flying. With power 35 along a unit direction, the impulse now is 3.5.
	 /// The remaining 31.5 becomes a per-frame force of 31.5 / (0.02 * 15) = 105 at a 0.02 fixed
	 /// step.
	 /// </summary>
	 void OnShootPhysics(Vector3 shootDir){
		if(onAir) return;
		Vector3 force = shootDir;
		force *= shootPower;
		gameObject.transform.parent = null;
		gameObject.transform.position = startAnchorTr.position;
		
		// Seeding prevPos here makes the first FixedUpdate ray start at the launch point.
		prevPos = rigidbody.position;
		rigidbody.isKinematic = false;
		onAir = true;
		
		rigidbody.AddForce(force*0.1f,ForceMode.Impulse);

		shotStep = true;
		
		shootForce = force*0.9f / (Time.fixedDeltaTime * totFrameToAppyForce);
		currentFrameForce = 0;
		
		lastPredictedHit = null;
		
		rebounded = false;
		
		shootTime = TimeManager.Instance.MasterSource.TotalTime;
	}
	
	void ContinueAfterHit(){
		onAir = true;
		rigidbody.velocity = hitVelocity;
		rigidbody.angularVelocity = hitAngularVelocity;
		lastPredictedHit = null;
	}
	
	/// <summary>
	/// Bounces once per shot. Velocity reverses at 5% with a small sideways push to a random side,
	/// and the body steps back 0.3 along its incoming path. Gravity then becomes 2.5 to 5 times
	/// stronger so the projectile drops quickly.
	/// </summary>
	void OnRebounce(){
		onAir = true;
		if(rebounded) return;
		rebounded = true;
		
		float sign = 1;
		if(UnityEngine.Random.Range(0,10000)%2 == 0)
			sign = -1;
		
		float velMul = -0.05f;
		
		Vector3 verticalOffset = (Vector3.Cross(Vector3.up, hitVelocity)) * (0.02f + UnityEngine.Random.Range(0f,0.06f)) * sign;
		
		rigidbody.velocity = hitVelocity*velMul + verticalOffset;
		rigidbody.angularVelocity = hitAngularVelocity*-0.05f;
		
		rigidbody.AddExplosionForce(150f, transform.position, (1f));

		transform.position += -hitVelocity.normalized*0.3f;
		
		//sets the gravity balance between partial plane rebounce
		gravityFactor = 2.5f + UnityEngine.Random.Range(0f,2.5f);
	}

    /// <summary>
    /// Pairs a predicted raycast hit with the time at which it is expected.
    /// </summary>
    public class FutureHit
    {
        public RaycastHit hit;
        public float time;

        public FutureHit(RaycastHit _hit, float _time)
        {
            hit = _hit;
            time = _time;
        }
    }

	/// <summary>
	/// The game manager receiving this is only set after OnLevelStarted.
	/// </summary>
	void WillHit(FutureHit futureHit){
		gameManager.SendMessage("OnWillHit",futureHit);
	}
	
	void StopPhysicsArrow(){
		onAir = false;
		rigidbody.velocity = new Vector3(0,0,0);
		rigidbody.angularVelocity = new Vector3(0,0,0);
		transform.parent = null;
	}
	// Use this for initialization
	void Awake () {
		rootTr = GameObject.Find("Root").transform;
		
	}
	
	void Start () {
	}
	
	void OnLevelStarted(){
		gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();
	}
	
	void FixedUpdate () {
		if(!onAir) return;
		
		//apply a force to simulate a gunshot
		if(currentFrameForce >= 0){
			rigidbody.AddForce(shootForce);
			currentFrameForce ++;
			if(currentFrameForce > totFrameToAppyForce)
				currentFrameForce = -1;
		}
		
		RaycastHit hit;
		float ratio;
		
		// On a hit, the velocities are saved for ContinueAfterHit and OnRebounce before the body
		// is stopped.
		if(DoRaycast(prevPos, rigidbody.position, out hit, out ratio)){
			
			onAir = false;
			lastPredictedHit = null;
			hitVelocity = rigidbody.velocity;
			hitAngularVelocity = rigidbody.angularVelocity;
			StopPhysicsArrow();
			gameObject.SendMessage("OnHasHit",hit);
		}
		float time = TimeManager.Instance.MasterSource.TotalTime;
		// The 3 second limit is checked even in a step that already reported a hit.
		if(time - shootTime > 3){
			onAir = false;
			lastPredictedHit = null;
			gameObject.SendMessage("OutOfBoundaries");
		}
		prevPos = rigidbody.position;
		
		
		// After a hit or a timeout, no gravity or drag is applied this step.
		if(!onAir) return;
		
		// While the shot force frames last, gravity is cut to 28%.
		if(currentFrameForce >= 0){
			rigidbody.AddForce(Vector3.down * gravity * 0.28f);
		}else{
			rigidbody.AddForce(Vector3.down * gravity * gravityFactor);
		}
		
		if(!shotStep )
	    	rigidbody.velocity *= Mathf.Pow(1.0f - drag, Time.fixedDeltaTime);
		else
			shotStep = false;
	}
	
	
	// Update is called once per frame
	void Update () {
		
	}
}
