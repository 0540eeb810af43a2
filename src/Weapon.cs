/*
 * Relays a fire request from the weapon to its projectile children and animates the weapon model.
 * OnShoot sends OnShootProjectile to one child named Projectile, or to three for the shotgun with
 * the outer two aimed sideways. OnChangeLookingDir starts a blend that Update advances toward the
 * up pose or the base pose. The model is hidden when a grenade is thrown and shown again when it
 * is attached or the next grenade is ready.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
	public ParticleSystem muzzleFx;
	public ParticleSystem shellFx;
	private WeaponsManager weaponsManager;
	protected float muzzleOriginalSize;
	private AS2_GameManager gameManager;
	protected Vector3 baseRotation,basePosition, baseScale;
	protected float lerpTime = -1;
	public Transform weaponMdl;
	public Vector3 VerticalEuler;
	public Vector3 verticalPos;
	Quaternion r0,r1;
	Vector3 p0,p1;
	
	protected int ammo;
	
	void OnConfirmShoot(){
		if(muzzleFx != null)
			muzzleFx.Play();
		if(shellFx != null)
			shellFx.Play();
	}
	
	void OnShootGrenade(){
		weaponMdl.renderer.enabled = false;
	}
	
	void OnAttachedToPlayer(){
		weaponMdl.renderer.enabled = true;
	}
	
	void OnNextGrenade(){
		weaponMdl.renderer.enabled = true;
	}

	void OnShoot(Vector3 targetPos){
		GameObject testSphere = GameObject.Find("testSphere4");
		if(testSphere != null)
			testSphere.transform.position = targetPos;
		
		int numberOfShoots = 1;
		int counter = 0;
		if(weaponsManager.CurrentWeaponData.weaponType == WeaponsManager.WeaponTypes.Shotgun){
			
			numberOfShoots = 3;
		}
		// Children are scanned from last to first. The first Projectile found keeps the aim point,
		// the second is offset to one side and the third to the other.
		for(int i = transform.childCount-1; i >= 0; i--){
			Transform child = transform.GetChild(i);
			
			if(child.name.Contains("Projectile")){
				counter ++;
				
				Vector3 dif = Vector3.zero;
				if(numberOfShoots > 1){
					Vector3 dir = targetPos - transform.position;
					dir.y = 0;
					float dist = dir.magnitude;
					// Spread grows with flat distance: a target 10 units away gives 0.045 + 2.1 =
					// 2.145 units to either side.
					float spreadOffset = 0.045f + dist*0.21f;
					
					dir.Normalize();
					switch(counter){
						case 2:
							dif = Vector3.Cross(dir, Vector3.up)*spreadOffset;
							break;
						case 3:
							dif = Vector3.Cross(dir, Vector3.up)*-spreadOffset;
							break;
					}
				}
				child.SendMessage("OnShootProjectile",targetPos + dif,SendMessageOptions.DontRequireReceiver);
				
				if(counter >= numberOfShoots)
					break;
			}
		}
	}
	
	/// <summary>
	/// The blend starts from the current pose, so a switch mid-blend continues smoothly; it is
	/// ignored while time is paused.
	/// </summary>
	void OnChangeLookingDir(bool isLookingUp){
		if(TimeManager.Instance.MasterSource.IsPaused || weaponMdl == null) return;
		r0 = weaponMdl.transform.localRotation;
		p0 = weaponMdl.transform.localPosition;
		if(isLookingUp){
			r1 = Quaternion.Euler(VerticalEuler);
			p1 = verticalPos;
		}else{
			r1 = Quaternion.Euler(baseRotation);
			p1 = basePosition;
		}
		
		lerpTime = 0;
	}
	
	// Use this for initialization
	void Awake () {
		weaponsManager = (WeaponsManager)transform.parent.gameObject.GetComponent(typeof(WeaponsManager));
		if(muzzleFx != null)
			muzzleOriginalSize = muzzleFx.startSize;
		
	}
	
	void Start () {
		gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();
		if(weaponMdl != null){
			baseRotation = weaponMdl.transform.localEulerAngles;
			basePosition = weaponMdl.transform.localPosition;
			baseScale = weaponMdl.transform.localScale;
		}
	}
	
	/// <summary>
	/// Model scale comes from the base saved in Start. The muzzle size gets the level factor and
	/// then a further 1.28, so level 2 ends at 1.16 * 1.28, about 1.48 times the original.
	/// </summary>
	void ScaleWeaponBasedOnLevel(int level){
		switch(level){
			case 1:
				weaponMdl.transform.localScale = baseScale*0.98f;
				if(muzzleFx!=null)
					muzzleFx.startSize = muzzleOriginalSize*1f;
				break;
			case 2:
				weaponMdl.transform.localScale = baseScale*1.2f;
				if(muzzleFx!=null)
					muzzleFx.startSize = muzzleOriginalSize*1.16f;
				break;
			case 3:
				weaponMdl.transform.localScale = baseScale*1.38f;
				if(muzzleFx!=null)
					muzzleFx.startSize = muzzleOriginalSize*1.28f;
				break;
		}
		if(muzzleFx!=null)
			muzzleFx.startSize *= 1.28f;
	}
	
	// Update is called once per frame
	void Update () {
		float dt = TimeManager.Instance.MasterSource.DeltaTime;
		if(lerpTime>=0 && lerpTime<1){
			// The blend takes about two thirds of a second of master time and stops once lerpTime
			// reaches 1.
			lerpTime += dt*1.5f;
			lerpTime = Mathf.Clamp01(lerpTime);
            weaponMdl.transform.localRotation = Quaternion.Slerp(r0,r1,lerpTime);
            weaponMdl.transform.localPosition = Vector3.Lerp(p0,p1,lerpTime);
		}
	}
}
