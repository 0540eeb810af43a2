/*
 * Plays looping rain once OnSlideShow arrives, and from then on plays a random thunder clip every
 * 5 to 12 seconds of master game time. Each thunder comes with one or two short flashes of a
 * plane. Timers hold -1 while off, and Update fires each one once the clock passes it. OnExitGame
 * stops the rain and cancels future thunder.
 */
using UnityEngine;

public class RainManager : MonoBehaviour
{
	protected AudioSource	objSource;
	protected AudioSource	thunderSource;
	/// <summary>
	/// A value of -1 means unscheduled; Update checks that each timer is positive before comparing
	/// it with the clock.
	/// </summary>
	protected float nextThunderTime = -1.0f, nextStopThunderTime = -1.0f, nextFlashTime = -1.0f;
	protected int flashCounts;
	protected int maxFlashes;
	
	public AudioClip	rainClip;
	public AudioClip[]	thunderClips;
	public GameObject flashPlane;
	
	
	private void PlayThunder()
	{
		thunderSource.clip = thunderClips[Random.Range(0,1000) % thunderClips.Length];
		SoundsManager.Instance.PlaySource(thunderSource);
		
		flashPlane.SetActiveRecursively(true);	
		
		nextStopThunderTime = TimeManager.Instance.MasterSource.TotalTime + 0.18f;
		flashCounts = 0;
		// Range 0..999 modulo 2 yields 1 or 2 flashes. The first flash stays lit 0.18 seconds and
		// any later one 0.15, with 0.15 seconds of dark between them.
		maxFlashes = 1 + Random.Range(0, 1000) % 2;
	}
	
	private void OnSlideShow()
	{
		PlayRain();
	}
	
	private void OnExitGame()
	{
		// nextStopThunderTime is left alone, so a flash that is already lit still switches off.
		nextThunderTime = -1.0f;
		nextFlashTime = -1.0f;
		
		objSource.Stop();
	} 
	
	private void PlayRain()
	{
		objSource.clip = rainClip;
		SoundsManager.Instance.PlaySource(objSource);
		
		// The modulo adds 0 to 7 whole seconds, so the first thunder comes 5 to 12 seconds after
		// the rain starts.
		nextThunderTime = TimeManager.Instance.MasterSource.TotalTime + 5.0f + Random.Range(0,1000) % 8;
	}
	
	
	
	/////////////////////////////////////////////////////
	// MonoBehaviour implementation
	
	private void Awake()
	{
		objSource = gameObject.AddComponent<AudioSource>();
		objSource.playOnAwake = false;
		objSource.volume = 1.0f;
		objSource.loop = true;
		objSource.rolloffMode = AudioRolloffMode.Linear;
		
		thunderSource = gameObject.AddComponent<AudioSource>();
		thunderSource.playOnAwake = false;
		thunderSource.volume = 1.0f;
		thunderSource.loop = false;
		thunderSource.rolloffMode = AudioRolloffMode.Linear;
		
        flashPlane.SetActiveRecursively( false );
	}
	
	private void Start()
	{}
	
	private void Update() 
	{
		float now = TimeManager.Instance.MasterSource.TotalTime;
		
		if( nextThunderTime > 0.0f && now > nextThunderTime )
		{
			nextThunderTime = now + 5.0f + Random.Range(0,1000)%8;
			PlayThunder();
		}
		
		if( nextStopThunderTime > 0.0f && now > nextStopThunderTime )
		{
			flashPlane.SetActiveRecursively( false );	
			++flashCounts;
			
			if( flashCounts < maxFlashes )
				nextFlashTime = now + 0.15f;
			
			nextStopThunderTime = -1.0f;
		}
		
		if( nextFlashTime > 0.0f && now > nextFlashTime )
		{
			flashPlane.SetActiveRecursively( true );			
			nextFlashTime = -1.0f;	
			
			nextStopThunderTime = now + 0.15f;
		}
	}
}
