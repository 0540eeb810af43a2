/*
 * Plays an object's sound effects through two AudioSources it adds to its own GameObject in Start.
 * One source carries launch, crash, hit, grab, landing, ricochet and explosion clips, and the
 * other carries freezing and ice explosion. Each handler picks a clip and hands the source to
 * SoundsManager to play. Every sound is skipped while an interface was found and its state is
 * anything other than the in-game page.
 */
using UnityEngine;

public class ObjectSounds : MonoBehaviour
{
	public AudioClip	launch;
	public AudioClip	crash;
	public AudioClip	hit;
	public AudioClip	grabbed;
    public AudioClip landing;
	
	public AudioClip	freezing;
	public AudioClip	ice_explosion;
	public AudioClip[]	explosion;
	public AudioClip[]	ricochet;
	
	protected AudioSource objSource;
	protected AudioSource explosionSource;
	protected AS2_Interface interfaces;
	
	public enum ObjectSoundsType {
		Launch,
		Crash,
		Hit,
		Grabbed,
        Landing,
		IceExplosion,
		Explosion,
		Ricochet,
		Freezing
	}
	
	
	
	
	/////////////////////////////////////////////////////
	// EVENTS

	private void OnExitGame()
	{
		objSource.Stop();
		explosionSource.Stop();
	} 
	
	private void Freezing()
	{
		// Freezing uses the second source, so assigning its clip does not replace a clip still
		// sounding on the first.
		if( interfaces != null && interfaces.State != AS2_Interface.IngamePage )
			return;
			
		explosionSource.clip = freezing;
		SoundsManager.Instance.PlaySource(explosionSource);
	}
	
	private void OnCrashed()
	{
		PlayObjectSound(ObjectSoundsType.Crash);
	}
	
	private void OnNotifyGrabbed(Character _grabbedBy )
	{
		PlayObjectSound(ObjectSoundsType.Grabbed);
	}
	
	private void OnLaunched(Vector3 launchDir)
	{
		PlayObjectSound(ObjectSounds.ObjectSoundsType.Launch);
	}

    private void OnResetShakePos()
    {
		PlayObjectSound(ObjectSounds.ObjectSoundsType.Landing);
    }
	
	private void OnNotifyHit(MovelistManager.HitData hitData )
	{
		// A hit clip is used when one is set; otherwise a random ricochet plays, and with neither
		// nothing sounds.
		if( hit != null )
			PlayObjectSound(ObjectSoundsType.Hit);
		else if( ricochet.Length > 0 )
			PlayObjectSound(ObjectSoundsType.Ricochet);
	}
	
	private void Exploding()
	{
		PlayObjectSound(ObjectSoundsType.Explosion);
	}
	
	private void IceExploding()
	{
		if( interfaces != null && interfaces.State != AS2_Interface.IngamePage )
			return;
			
		explosionSource.clip = ice_explosion;
		SoundsManager.Instance.PlaySource(explosionSource);
	}
	
	
	
	
	///////////////////////////////////////////////////////////
	// Methods
	
	
	private void PlayObjectSound( ObjectSoundsType objSndType )
	{
		if( interfaces != null && interfaces.State != AS2_Interface.IngamePage )
			return;
			
		bool playSnd = true;
		switch( objSndType )
		{
			case ObjectSoundsType.Launch:
				objSource.clip = launch;
				break;
			case ObjectSoundsType.Crash:
				objSource.clip = crash;
				break;
			case ObjectSoundsType.Hit:
				// The hit is skipped while the first source is still playing, so it never cuts off
				// a crash or another clip in progress.
				playSnd = !objSource.isPlaying;	// if the crash sound is too loud and drown out some other fx
				if( playSnd )
					objSource.clip = hit;
				break;
			case ObjectSoundsType.Grabbed:
				objSource.clip = grabbed;
				break;
			case ObjectSoundsType.Ricochet:
				// Random.Range(0,1000) gives 0 to 999, and the modulo maps that to a valid index;
				// with three clips, 998 becomes index 2.
				objSource.clip = ricochet[Random.Range(0,1000) % ricochet.Length];
				break;
			case ObjectSoundsType.Explosion:
				objSource.clip = explosion[Random.Range(0,1000) % explosion.Length];
				break;
            case ObjectSoundsType.Landing:
                objSource.clip = landing;
                break;
		}
		if( playSnd )
			SoundsManager.Instance.PlaySource(objSource);
	}
	
	
	
	/////////////////////////////////////////////////////
	// MonoBehaviour implementation
	
	private void Start ()
	{
		// Both sources start idle, play once without looping and fade linearly with distance; a
		// clip is assigned to a source right before each play.
		objSource = gameObject.AddComponent<AudioSource>();
		objSource.playOnAwake = false;
		objSource.volume = 1.0f;
		objSource.loop = false;
		objSource.rolloffMode = AudioRolloffMode.Linear;
		
		explosionSource = gameObject.AddComponent<AudioSource>();
		explosionSource.playOnAwake = false;
		explosionSource.volume = 1.0f;
		explosionSource.loop = false;
		explosionSource.rolloffMode = AudioRolloffMode.Linear;
		
		interfaces = GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>();
	}
}
