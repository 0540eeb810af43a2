/*
 * Plays a character's sounds through two AudioSources added in Start: npcSource for death, attack,
 * walking, explosion and big-hit clips, npcSourceHit for hits, ricochets and bomb sounds. On each
 * spawn the shared NPCSoundsSetupper assigns death, attack and walking clips, the character is
 * marked alive and a random talk delay is set. Update then replays the walking clip at random
 * intervals while the interface is on the ingame page. Death clears the schedule and the alive
 * flag, which stops attack and walking sounds.
 */
using UnityEngine;

public class NPCSounds : MonoBehaviour {
	public AudioClip death;
	public AudioClip attack;
	
	public AudioClip walking;
	
	public AudioClip explosion;
	
	public AudioClip hit;
	public AudioClip bigHit;
	
	public AudioClip[] ricochet;
	public AudioClip bombWhistle;
	public AudioClip bombGround;
	public AudioClip iceRicochet;
		
	protected AudioSource npcSource;
	protected AudioSource npcSourceHit;
	
	protected NPCSoundsSetupper soundsSetupper;
	
	protected AS2_Interface interfaces;
	
	protected Character character;
	
	/// <summary>
	/// Gates Attack and the timed walking sound; true from spawn until death.
	/// </summary>
	protected bool zombieIsAlive;
	
	/// <summary>
	/// -1 means no schedule; otherwise the time of the last walking sound.
	/// </summary>
	protected float nextTalkTimer = -1;
	/// <summary>
	/// Delay in seconds after nextTalkTimer before the next walking sound; -1 when unscheduled.
	/// </summary>
	protected float nextTalk = -1;
	
	void IngameStarted()
	{
		interfaces = GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>();
	}
	
	void OnNotifyDeath( Character ch )
	{
		if ( ch.gameObject == this.gameObject ) {
			this.nextTalkTimer = -1;
			this.nextTalk = -1;
			this.zombieIsAlive = false;
			this.PlayDeath();
			if ( ch.characterClass == Character.CharacterClasses.Exploder ) {
				this.PlayZombieExplosion();
			}
		}
	}
	
	void OnNotifyHit(MovelistManager.HitData hitData)
	{
		// CheckIsInvul chooses between a shield ricochet and a plain hit sound.
		if ( character.CheckIsInvul(hitData) ) {
			PlayShieldRicochet();
		}
		else {
			PlayHit();
		}
	}
	
	void Attack()
	{
		if ( this.zombieIsAlive ) {
			npcSource.clip = attack;
			SoundsManager.Instance.PlaySource(npcSource);
		}
	}
	void OnShowBossBomb(){
		PlayBigHit();
	}
	
	void OnNewSpawn()
	{
		interfaces = GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>();
		// Overwrites the death, attack and walking clips (and explosion for Exploders), so each
		// respawn can get different sounds.
		soundsSetupper.GetNPCSounds(this);
		zombieIsAlive = true;
		// The first walking sound comes 1 to 20 seconds after spawn; later gaps are 8 to 20
		// seconds.
		nextTalk = Random.Range(1f, 20f);
		nextTalkTimer = TimeManager.Instance.MasterSource.TotalTime;
	}
	
	void PlayHit()
	{
		npcSourceHit.clip = hit;
		SoundsManager.Instance.PlaySource(npcSourceHit);
	}
	
	void PlayShieldRicochet()
	{
		if (ricochet.Length > 0) {
			// The integer Random.Range excludes 1000, and the modulo maps it onto an index; an
			// empty array plays nothing.
			npcSourceHit.clip = ricochet[Random.Range(0,1000) % ricochet.Length];
			SoundsManager.Instance.PlaySource(npcSourceHit);
		}
	}
	
	void OnBossBombLaunch(){
		npcSourceHit.clip = bombWhistle;
		SoundsManager.Instance.PlaySource(npcSourceHit);
	}
	
	void OnBossBombGround(){
		npcSourceHit.clip = bombGround;
		SoundsManager.Instance.PlaySource(npcSourceHit);
	}
	
	void PlayDeath()
	{
		npcSource.clip = death;
		SoundsManager.Instance.PlaySource(npcSource);
	}
	
	void PlayZombieExplosion()
	{
		npcSource.clip = explosion;
		SoundsManager.Instance.PlaySource(npcSource);
	}
	
	void PlayWalking()
	{
		npcSource.clip = walking;
		SoundsManager.Instance.PlaySource(npcSource);
	}
	
	void PlayBigHit()
	{
		npcSource.clip = bigHit;
		SoundsManager.Instance.PlaySource(npcSource);
	}
	
	void Awake()
	{
		// soundsSetupper is set here, so Awake must have run before OnNewSpawn calls GetNPCSounds.
		soundsSetupper = GameObject.FindGameObjectWithTag("NPCsManager").GetComponent<NPCSoundsSetupper>();
		character = gameObject.GetComponent<Character>();
		
	}
	// Use this for initialization
	void Start () {
		// Two sources let an impact play without replacing the clip on the voice source; 5 and 100
		// are the 3D rolloff distances.
		npcSource = gameObject.AddComponent<AudioSource>();
		npcSource.volume = 1;
		npcSource.loop = false;
		npcSource.playOnAwake = false;
		npcSource.minDistance = 5;
		npcSource.maxDistance = 100;
		
		npcSourceHit = gameObject.AddComponent<AudioSource>();
		npcSourceHit.volume = 1;
		npcSourceHit.loop = false;
		npcSourceHit.playOnAwake = false;
		npcSourceHit.minDistance = 5;
		npcSourceHit.maxDistance = 100;
	}
	
	// Update is called once per frame
	void Update () {
		// interfaces stays null until IngameStarted or OnNewSpawn looks it up.
		if ( interfaces == null ) return;
		if ( interfaces.State != AS2_Interface.IngamePage) return;

		if ( this.zombieIsAlive ) {
			float time = TimeManager.Instance.MasterSource.TotalTime;
			// Example: spawn at time 10 with nextTalk 5 plays walking once time passes 15, then
			// resets the timer to now with a new 8 to 20 second delay.
			if ( this.nextTalkTimer > 0 && time - this.nextTalkTimer > this.nextTalk ) {
				this.nextTalkTimer = time;
				this.nextTalk = Random.Range(8f, 20f);
				PlayWalking();
			}
		}
	}
}
