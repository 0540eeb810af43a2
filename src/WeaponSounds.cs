/*
 * Adds its own non-looping audio source on Awake with the weapon clip, and plays the bounce clip
 * through SoundsManager when a grenade bounces.
 */
using UnityEngine;

public class WeaponSounds : MonoBehaviour {
	public AudioClip weaponSound;
	public AudioClip[] weaponExploded;
	public AudioClip grenade_bounce;
	
	
	protected AudioSource weaponSource;
	
	
	void Awake(){
		weaponSource = gameObject.AddComponent<AudioSource>();
		
		weaponSource.volume = 0.7f;
		weaponSource.loop = false;
		weaponSource.playOnAwake = false;
		weaponSource.clip = weaponSound;
		weaponSource.minDistance = 5;
	}
	
	void OnConfirmShoot(WeaponsManager.WeaponTypes weaponType){
	}
	
	void GrenadeBounce(){
		// The bounce clip stays assigned to the source after this call.
		weaponSource.clip = grenade_bounce;
		SoundsManager.Instance.PlaySource(weaponSource);
		
	}
}
