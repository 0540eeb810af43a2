/*
 * Drives one projectile that sits under a weapon until fired. OnShootProjectile does one of four
 * things: it resolves a close shot at once, stores a lobbed target for OnShootGrenade, diverts the
 * shot to the walk plane, or detaches the projectile through OnShootPhysics. Impacts come back as
 * OnHasHit, which builds damage with CreateHitData, applies direct or radial damage, broadcasts
 * effects and ends in OnResetProjectile. OnResetProjectile restores the parent and local pose
 * captured in Awake. currentWeaponData is copied from the weapons manager on each shot and read by
 * later handlers, so they depend on a shot having been fired. All coordination goes through named
 * SendMessage and BroadcastMessage calls.
 */
using System;
using UnityEngine;
using DALTETEC.Math;
public class Projectile : MonoBehaviour {
	private WeaponsManager weaponsManager;
	protected WeaponsManager.WeaponData currentWeaponData;
	protected AS2_GameManager gameManager;
	protected PlayerCombatLogic combatLogic;
	
	public Projectile.ProjectileTypes type;
	
	protected Transform parentWeaponTr;
	protected GameObject ammoMdl;
	
	protected Vector3 shootDir;
	
	protected Vector3 originalPosition;
	protected Quaternion originalRotation;
	protected Vector3 originalScale;
	
	protected Vector3 ammoOriginalScale;
	
	protected MovelistManager movelistManager;
	protected Character playerChar;
	protected TrailRenderer trail;
	protected CameraShakeManager cameraShakeManager;
	
	/// <summary>
	/// Time the projectile left the weapon, or -1 while it is not flying. CreateHitData treats a
	/// negative value as no shotgun falloff, and Update only times the grenade fuse while it is
	/// positive.
	/// </summary>
	protected float flyingStartTime = -1;
	/// <summary>
	/// When positive, Update disables the trail once master time passes it and then sets it back to
	/// -1.
	/// </summary>
	protected float trailResetTime = -1;
	
	/// <summary>
	/// Cleared by OnHasHit so a mine ignores further OnNotifyHit calls, and set again by the next
	/// OnShootProjectile.
	/// </summary>
	protected bool alive = true;
	
	/// <summary>
	/// Aim point stored by OnShootProjectile for grenades, mines and molotovs; null means
	/// OnShootGrenade has nothing to launch.
	/// </summary>
	protected Vector3? grenadeTarget;
	
	private PlayerInputs playerInputs;

	public ParticleSystem smokeFx;
	
	public enum ProjectileTypes { Rocket, Shot, Grenade };
	
	void OnAttachedToPlayer(){
		if(trail!=null)
			trail.time = 0f;
		// Hides the ammo model while it rests on the weapon; zero trail time drops any leftover
		// trail.
		ammoMdl.active = false;
	}
	
	/// <summary>
	/// The ammo scale is set from the scale saved in Awake, so repeated calls do not compound it.
	/// The trail widths are multiplied in place, so each level 2 or 3 call grows them further.
	/// Levels outside 1 to 3 change nothing.
	/// </summary>
	void ScaleWeaponBasedOnLevel(int level){
		switch(level){
			case 1:
				ammoMdl.transform.localScale = ammoOriginalScale * 0.98f;
				trail.startWidth *= 1f;
				trail.endWidth *= 1f;
				break;
			case 2:
				ammoMdl.transform.localScale = ammoOriginalScale * 1.2f;
				trail.startWidth *= 1.2f;
				trail.endWidth *= 1.2f;
				break;
			case 3:
				ammoMdl.transform.localScale = ammoOriginalScale * 1.3f;
				trail.startWidth *= 1.5f;
				trail.endWidth *= 1.5f;
				break;
		}
	}
	
	void OnShootGrenade(){
		// A launch needs a stored target and the projectile still parented to the weapon;
		// OnShootPhysics unparents it, so a second launch mid-flight is ignored.
		if(grenadeTarget==null || transform.parent==null){
			return;
 		}
		flyingStartTime = TimeManager.Instance.MasterSource.TotalTime;
		// The stored target point itself is handed to the physics component as its shoot argument.
		gameObject.SendMessage("OnShootPhysics",grenadeTarget);
		ammoMdl.active = true;
		trail.time = 0.5f;
		LevelRoot.Instance.BroadcastMessage("OnConfirmShoot", currentWeaponData.weaponType);
	}
	
	void OnShootProjectile(Vector3 targetPos){
		currentWeaponData = weaponsManager.CurrentWeaponData;
		alive = true;
		
		if(currentWeaponData.weaponType == WeaponsManager.WeaponTypes.Grenades ||
				currentWeaponData.weaponType == WeaponsManager.WeaponTypes.Mines ||
				currentWeaponData.weaponType == WeaponsManager.WeaponTypes.Molotov){
			// Lobbed weapons only store the aim point, with z capped at 3.2 (a target at z 5
			// becomes 3.2); the launch happens later in OnShootGrenade.
			targetPos.z = Mathf.Min(targetPos.z, 3.2f);
			grenadeTarget = targetPos;
			return;
		}
		
		if(currentWeaponData.weaponType == WeaponsManager.WeaponTypes.AlienBlaster){
			float scale = weaponsManager.LastAlienBlasterScale;
			// The charge scale grows the model and the blast. At scale 0.5 the model is (0.545,
			// 0.91, 1.145), the radius is 0.6 + 2 = 2.6 and the push is 2.5.
			ammoMdl.transform.localScale = new Vector3((0.2f + scale*0.69f), (0.5f + scale*0.82f), (0.8f + scale*0.69f));
			currentWeaponData.radius = 0.6f + scale * 4f;
			currentWeaponData.pushForce = scale * 5f;
			Debug.Log("radius is" + currentWeaponData.radius + "push" + currentWeaponData.pushForce);
		}
		
		// If the combat logic judges the target close, the shot is resolved here without any
		// physics launch and the projectile stays on the weapon.
		bool isClose = combatLogic.CheckCloseShot(CreateHitData());
		if(isClose){
			
			LevelRoot.Instance.BroadcastMessage("OnConfirmShoot", currentWeaponData.weaponType);
			// A close shotgun shot broadcasts the confirmation three times in total from this
			// projectile.
			if(currentWeaponData.weaponType == WeaponsManager.WeaponTypes.Shotgun){
				LevelRoot.Instance.BroadcastMessage("OnConfirmShoot", currentWeaponData.weaponType);
				LevelRoot.Instance.BroadcastMessage("OnConfirmShoot", currentWeaponData.weaponType);
			}
			if(currentWeaponData.weaponType == WeaponsManager.WeaponTypes.Bazooka || IsBigBlaster()){
				// Close explosive shots apply radial damage at a point half a unit ahead of the
				// projectile and 0.35 below it.
				playerChar.PlayerCheckRadialDamage(transform.position + transform.forward*0.5f - transform.up*0.35f, currentWeaponData.radius, CreateHitData(), false);
				LevelRoot.Instance.BroadcastMessage("OnExplosion", transform.position);
			}
			return;
		}
		
		shootDir = (targetPos - transform.position).normalized;
		// Probes 12 units along the aim line to learn whether it crosses the shooting plane and
		// whether an enemy is struck above height 2.6.
		RaycastHit[] hits = Physics.RaycastAll(transform.position,shootDir,12);
		bool hasHitPlane = false;
		bool hasHitEnemy = false;
		bool containsVisiblePoint = false;
		Vector3 nearPlanePoint = Vector3.zero;
		
		for(int i=0;i<hits.Length;i++){
			string nm = hits[i].collider.name;
			if(nm.Contains("ShootingPlane")){
				containsVisiblePoint = true;
				nearPlanePoint = hits[i].point;
			}
			if(nm.Contains("Enemy")){
				if(hits[i].point.y > 2.6f){
					hasHitEnemy = true;
				}
			}
		}
		
		// When both are found, the aim is raised by 0.6 and the direction is recomputed.
		if(containsVisiblePoint && hasHitEnemy){
			targetPos += new Vector3(0,0.6f,0);
			shootDir = (targetPos - transform.position).normalized;
		}
		
		// A plane crossing with no high enemy hit is treated as a walk order, not a shot, unless a
		// keyboard walk request is active or the weapon is the alien blaster. In that case the
		// point is sent upward and nothing fires.
		hasHitPlane = containsVisiblePoint && !hasHitEnemy && !playerInputs.KeyBoardWalkRequest && !(currentWeaponData.weaponType == WeaponsManager.WeaponTypes.AlienBlaster);
		if(hasHitPlane) {
			gameObject.SendMessageUpwards("OnWouldShotAtWalkPlane",nearPlanePoint);
			return;
		}
		// The physics launch comes first, then the confirmation, then the flight start time used
		// for shotgun falloff, then the trail, smoke, camera shake and ammo model are shown.
		gameObject.SendMessage("OnShootPhysics",shootDir);
		
		LevelRoot.Instance.BroadcastMessage("OnConfirmShoot", currentWeaponData.weaponType);
		flyingStartTime = TimeManager.Instance.MasterSource.TotalTime;
		trail.time = 0.25f;
		trail.enabled = true;
		if(smokeFx != null){
			smokeFx.gameObject.active = true;
			smokeFx.Play();
		}
		cameraShakeManager.SendMessage("OnCameraFixedShake", CameraShakeManager.ShakeType.Shotgun);
		
		transform.LookAt(targetPos);
		ammoMdl.active = true;
	}
	
	/// <summary>
	/// Builds hit data from the standard weapon move, overriding damage and push with the current
	/// weapon's values. Shotgun damage falls off after 0.175 s of flight as damage minus 90 times
	/// flight time squared, floored at 5: a base of 40 after 0.5 s gives 40 - 22.5 = 17.5. The
	/// movelist manager is fetched lazily if OnLevelStarted has not set it.
	/// </summary>
	MovelistManager.HitData CreateHitData(){
		MovelistManager.HitData moveHitData = new MovelistManager.HitData();
		MovelistManager.Movement move = new MovelistManager.Movement();
		if(movelistManager==null){
			movelistManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<MovelistManager>();
			
		}
		move.moveData = movelistManager.GetMoveData(MovelistManager.MoveTypes.StandardWeapon);
		
		float time = TimeManager.Instance.MasterSource.TotalTime;
		
		if(currentWeaponData.weaponType == WeaponsManager.WeaponTypes.Shotgun){
			float diff = time - flyingStartTime;
			if(diff < 0.175f || flyingStartTime < 0)
				move.moveData.damage = currentWeaponData.damage;
			else
				move.moveData.damage = Math.Max(5f, currentWeaponData.damage - (diff*diff)*90f);
		}else{
			move.moveData.damage = currentWeaponData.damage;
		}
		
		move.moveData.hitPushForce = currentWeaponData.pushForce;
		
		moveHitData.moveData = move.moveData;
		
		moveHitData.hitByWho = playerChar;
		moveHitData.whoWasHit = null;
		moveHitData.hitDirection = transform.forward;
		moveHitData.weaponType = currentWeaponData.weaponType;
		moveHitData.hitPos = transform.position;
		return moveHitData;
	}
	
	void OutOfBoundaries(){
		OnResetProjectile();
	}
	
	/// <summary>
	/// Returns the projectile to the weapon in its saved local pose and makes the body kinematic.
	/// Clearing flyingStartTime stops the grenade fuse, and clearing grenadeTarget blocks a
	/// repeated OnShootGrenade.
	/// </summary>
	void OnResetProjectile(){
		ammoMdl.active = false;
		
		transform.parent = parentWeaponTr;
		transform.localPosition = originalPosition;
		transform.localRotation = originalRotation;
		transform.localScale = originalScale;
		
		float time = TimeManager.Instance.MasterSource.TotalTime + 0.05f;
		if(trail!=null)
			trail.time = 0f;
		if(smokeFx!=null)
			smokeFx.Stop();
		flyingStartTime = -1;
		rigidbody.isKinematic = true;
		grenadeTarget = null;
	}
	
	/// <summary>
	/// Only mines react to being hit; they detonate with an empty raycast hit, which the mine
	/// branch of OnHasHit never reads.
	/// </summary>
	void OnNotifyHit(MovelistManager.HitData hitData){
		if(!alive || currentWeaponData==null){
			return;
		}
		if(currentWeaponData.weaponType == WeaponsManager.WeaponTypes.Mines){
			OnHasHit(new RaycastHit());
		}
	}
	
	/// <summary>
	/// Mines and grenades detonate on touching any collider whose name contains Enemy.
	/// </summary>
	void OnCollisionEnter(Collision collision){
		if(currentWeaponData.weaponType == WeaponsManager.WeaponTypes.Mines
				|| currentWeaponData.weaponType == WeaponsManager.WeaponTypes.Grenades){
			if(collision.transform.name.Contains("Enemy")){
				OnHasHit(new RaycastHit());
			}
		}
	}
	
	/// <summary>
	/// Damages nearby colliders named shootable, skipping enemies, players and this projectile's
	/// own collider. The search sphere uses the weapon radius, while the falloff uses the radius
	/// argument. Beyond a fifth of the radius, damage drops linearly to half at the edge: radius 5,
	/// damage 100 and distance 3 give 100 - 3*50/5 = 70. Names containing Mines count as 1.5 times
	/// farther away.
	/// </summary>
	void CheckExplosionOnStuff(Vector3 hitPos, float radius, MovelistManager.HitData hitData){
		Collider[] characters = Physics.OverlapSphere(hitPos, currentWeaponData.radius);
		float originalDmg = hitData.moveData.damage;
		foreach(Collider ch in characters){
			if(ch.name.Contains("Enemy") || ch.name.Contains("Player") || ch==collider)
				continue;
			if(ch.name.Contains("shootable")){
				
				float dist = (ch.transform.position - hitPos).magnitude;
				if(ch.name.Contains("Mines")){
					dist *= 1.5f;
				}
				if(dist > radius*0.2f){
					hitData.moveData.damage = originalDmg - ((dist)*(originalDmg*0.5f)/radius);
				}else{
					hitData.moveData.damage = originalDmg;
				}
				if(dist < radius)
					ch.SendMessage("OnNotifyHit",hitData);
			}
		}
	}
	
	/// <summary>
	/// The blaster counts as big once the model is wider than 0.6, which by OnShootProjectile's
	/// formula means a charge scale above about 0.58.
	/// </summary>
	protected bool IsBigBlaster(){
		return currentWeaponData.weaponType == WeaponsManager.WeaponTypes.AlienBlaster && ammoMdl.transform.localScale.x > 0.6f;
	}
	
	/// <summary>
	/// Hides the ammo, marks the projectile spent and resolves the impact by weapon type; every
	/// branch ends in OnResetProjectile.
	/// </summary>
	void OnHasHit(RaycastHit hit){
		ammoMdl.active = false;
		alive = false;
		
		MovelistManager.HitData hitData = CreateHitData();
		
		if(currentWeaponData.weaponType == WeaponsManager.WeaponTypes.AlienBlaster){
			// Alien blaster damage scales with model width: at width 0.545 the multiplier is -0.65
			// + 2.89, about 2.24.
			hitData.moveData.damage = hitData.moveData.damage*(-0.65f + ammoMdl.transform.localScale.x*5.3f);
		}
		if(currentWeaponData.weaponType == WeaponsManager.WeaponTypes.Bazooka || IsBigBlaster()){
			Vector3 center;
			// Explosions centre on the struck enemy or mine itself rather than on the contact
			// point.
			if(hit.collider.name.Contains("Enemy") || hit.collider.name.Contains("Mine")){
				center = hit.collider.transform.position;
			}else
			{
				center = hit.point;
			}
			LevelRoot.Instance.BroadcastMessage("OnExplosion", center);
			gameObject.SendMessage("ProjectileExploded",SendMessageOptions.DontRequireReceiver);
			playerChar.PlayerCheckRadialDamage(center, currentWeaponData.radius, hitData, false);
			// The reset runs before CheckExplosionOnStuff, which works from the centre passed in,
			// so moving the projectile back does not shift the blast.
			OnResetProjectile();
			
			CheckExplosionOnStuff(center, currentWeaponData.radius, hitData);
			return;
		}
		if(currentWeaponData.weaponType == WeaponsManager.WeaponTypes.Grenades ||
				currentWeaponData.weaponType == WeaponsManager.WeaponTypes.Mines){
			LevelRoot.Instance.BroadcastMessage("OnExplosion", transform.position);
			Vector3 center = transform.position;
			CheckExplosionOnStuff(center, currentWeaponData.radius, hitData);
			playerChar.PlayerCheckRadialDamage(center, currentWeaponData.radius, hitData, false);
			OnResetProjectile();
			return;
		}
		// Hit boxes forward the hit to their parent object and count toward accuracy. Any other
		// collider receives the hit directly, plus a frost or generic impact effect.
		if(hit.collider.name.Contains("EnemyHitBox")){
			if(gameManager == null){
				gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();
			}
			gameManager.SendMessage("OnAccuracyShootHit");
			hit.collider.transform.parent.SendMessage("OnNotifyHit",hitData,SendMessageOptions.DontRequireReceiver);
		}else{
			
			hit.collider.gameObject.SendMessage("OnNotifyHit",hitData,SendMessageOptions.DontRequireReceiver);
			if(currentWeaponData.weaponType == WeaponsManager.WeaponTypes.FrostCannon){
				LevelRoot.Instance.BroadcastMessage("OnFrozenHitEffect", transform.position);
			}else{
				LevelRoot.Instance.BroadcastMessage("OnObjectHitEffect", transform.position);
			}
		}
		OnResetProjectile();
	}
	
	/// <summary>
	/// Caches the player, input, combat, camera shake and weapons manager by tag, and records the
	/// parent and local pose that OnResetProjectile restores.
	/// </summary>
	void Awake(){
		playerChar = GameObject.FindGameObjectWithTag("Player").GetComponent<Character>();
		playerInputs = playerChar.GetComponent<PlayerInputs>();
		combatLogic = playerChar.GetComponent<PlayerCombatLogic>();
		cameraShakeManager = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShakeManager>();
		weaponsManager = GameObject.FindGameObjectWithTag("WeaponsManager").GetComponent<WeaponsManager>();
		parentWeaponTr = transform.parent;
		// The ammo model is the first child whose name does not contain Smoke.
		for(int i=0;i<=transform.GetChildCount();i++){
			Transform t = transform.GetChild(i);
			if(!t.name.Contains("Smoke")){
				ammoMdl = t.gameObject;
				break;
			}
		}
		
		ammoMdl.active = false;
		
		originalPosition = transform.localPosition;
		originalRotation = transform.localRotation;
		originalScale = transform.localScale;
		
		ammoOriginalScale = ammoMdl.transform.localScale;
		
		trail = (TrailRenderer)gameObject.GetComponent(typeof(TrailRenderer));
	}
	
	/// <summary>
	/// Re-fetches the managers when the level starts; CreateHitData and OnHasHit also fetch them
	/// lazily if this has not run.
	/// </summary>
	void OnLevelStarted(){
		movelistManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<MovelistManager>();
		gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();
		
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		float time = TimeManager.Instance.MasterSource.TotalTime;
		
		if(time > trailResetTime && trailResetTime>0){
			trail.enabled = false;
			trailResetTime = -1f;
		}
		
		if(currentWeaponData==null){
			return;
		}
		// Grenades detonate 2.65 seconds after launch even without contact; clearing the start
		// time first keeps this from firing twice.
		if(currentWeaponData.weaponType == WeaponsManager.WeaponTypes.Grenades &&
				flyingStartTime > 0 && time - flyingStartTime>2.65f){
			flyingStartTime = -1;
			SendMessage("OnHasHit",new RaycastHit());
		}
	}
}
