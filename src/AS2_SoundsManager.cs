/*
 * Plays the game's sound effects, jingles and in-game music in response to gameplay messages, and
 * fades the music volume over time. Awake creates all the AudioSources. Some are dedicated to one
 * job each. Seven form a shared pool for general sounds, and four sit on their own GameObjects so
 * that explosion sounds can be placed at a world position. Each play request takes an idle source
 * and hands it to SoundsManager.Instance. Update drives the music fades and the boss-entrance
 * sequence that BossFinalEntering starts: fade the music out, play the entrance clip once, then
 * fade the music back in.
 */
using UnityEngine;

public class AS2_SoundsManager : MonoBehaviour
{
	public AudioClip bonusMoney;
	public AudioClip bonusEnergy;
	public AudioClip bonusSpawned;
	public AudioClip gemSpawned;
	public AudioClip hurryUp;
	public AudioClip energyLow;
	public AudioClip specialReady;
	public AudioClip posJingle;
	public AudioClip negJingle;
	public AudioClip ready;
	public AudioClip go;
	public AudioClip ingameMusic;
	/// <summary>
	/// One of these clips is picked at random each time the pianist's health changes.
	/// </summary>
	public AudioClip[] pianistHit;
	public AudioClip finalHit;
	public AudioClip enteringBoss;
	public AudioClip bats;
	public AudioClip explosion;
	public AudioClip gemExplosion;
	public AudioClip[] cannon;
	public AudioClip[] explosions;
	public AudioClip whistleBomb;
	public AudioClip teleportClip;

	/// <summary>
	/// Each of these sources is created once in Awake on this GameObject and reused for a single
	/// kind of sound.
	/// </summary>
	protected AudioSource musicSource;
	protected AudioSource ambientSource;
	protected AudioSource jingleSource;
	protected AudioSource bonusSource;
	protected AudioSource animationsSource;
	protected AudioSource bossEnteringSource;
	protected AudioSource bonusSpawnedSource;
	protected AudioSource teleportSource;
	
	/// <summary>
	/// Pool searched in order by FreeAudioSource. If every source is playing, the requested sound
	/// is dropped rather than queued.
	/// </summary>
	protected AudioSource[] gameSoundsSources;
	/// <summary>
	/// Separate GameObjects, so that each effect source can be moved to the position of the event
	/// it plays.
	/// </summary>
	protected GameObject[] effectSounds;
	protected AudioSource[] effectSources;

	protected float fadeSource;
	protected float fadeTarget;
	protected float bgStartPitch;

	protected float loudTimer;
	protected float loudInterval;

	protected bool ingameSoundsEnabled;
	protected AS2_Interface fkInterface;
	protected AS2_GameManager gameManager;
	protected GameObject playerRef;

	protected bool fadeIntro;
	/// <summary>
	/// At most one fade runs at a time, because FadeOutMusic and FadeInMusic each clear the other
	/// flag.
	/// </summary>
	protected bool fadeOutMusic;
	protected bool fadeInMusic;
	protected float volumeToReach;
	/// <summary>
	/// Level the music returns to after OnReset, PlayIngameMusic and the boss sequence.
	/// FadeOutMusic overwrites it with the volume at the moment the fade starts.
	/// </summary>
	protected float initialMusicVolume;

	protected bool fadeOutSuperRunAnimation;
	
	protected bool bossEntering;
	/// <summary>
	/// Makes the entrance clip play only once per boss entrance. OnReset clears it.
	/// </summary>
	protected bool bossEnteringPlayed;

	protected int gameSourcesNumber = 7;
	protected int effectSoundsNum = 4;

	protected float fadeStartTime = -1f;

	protected bool firstTime = true;


	void OnLevelStarted()
	{
		playerRef = GameObject.FindGameObjectWithTag("Player");
	}

	
	void HalfWayPassed()
	{
		// Easy difficulty plays the energy bonus clip and every other difficulty plays the money
		// bonus clip.
		if(gameManager.CurrentDifficult == AS2_GameManager.GameDifficults.Easy)
		{
			PlayGeneralGameSound(GeneralGameSounds.bonus_energy);
		}
		else
		{
			PlayGeneralGameSound(GeneralGameSounds.bonus_money);
		}
	}

	void OnInterfacePlayPressed()
	{
		PlayGeneralGameSound(GeneralGameSounds.ready);
	}

	// OnExplosion
	void OnExplosion(Vector3 expPos)
	{
		EffectData eData = new EffectData(expPos, EffectType.explosion);
		PlayEffectSound(eData);
	}

	// OnBonusSpawned
	void OnBonusSpawned(Vector3 pos)
	{
		// play the bonus jingle
		PlayBonusSpawned(pos);
	}

	// OnGemSpawned
	void OnGemSpawned(Vector3 pos)
	{
		PlayGemSpawned(pos);
	}

	// Boss Final Management Messages
	
	void BossFinalEntering()
	{
		bossEntering = true;

		PlayGeneralGameSound(GeneralGameSounds.bats);

		// Fading to zero is what lets Update begin the boss sequence, since that sequence waits
		// for the music volume to reach 0.
		FadeOutMusic(0f);
	}

	// Final Boss Management Messages

	// OnStartFinalScene
	void OnStartFinalScene()
	{
		PlayGeneralGameSound(GeneralGameSounds.final_hit);

		// Ends the level the same way as a win: fades the music and plays the positive jingle.
		OnFinished();
	}
	

	// OnPianistHealthChanged
	void OnPianistHealthChanged()
	{
		// The music stops outright instead of fading, and stays off until OnPianistIdle restarts
		// it through PlayIngameMusic.
		musicSource.Stop();

		AudioSource feSrc = FreeAudioSource(gameSoundsSources);
		if(feSrc != null)
		{
			feSrc.clip = pianistHit[Random.Range(0, pianistHit.Length)];
			SoundsManager.Instance.PlaySource(feSrc);
		}
	}


	// OnPianistIdle
	void OnPianistIdle()
	{
		PlayIngameMusic();
	}


	void CheatMusicVolumeOff()
	{
		musicSource.volume = 0f;
	}

	void OnReset()
	{
		// Puts back the music level and the fixed levels of the other sources. Any fade still
		// running continues from here.
		musicSource.volume = initialMusicVolume;
		ambientSource.volume = 0.35f;
		bonusSource.volume = 0.7f;
		jingleSource.volume = 0.55f;
		bossEnteringPlayed = false;
	}

	void FadeOutMusic(float _volumeToReach)
	{
		// Saving the current volume lets a later fade-in return to exactly this level.
		initialMusicVolume = musicSource.volume;
		volumeToReach = _volumeToReach;
		fadeOutMusic = true;
		fadeInMusic = false;
	}

	void FadeInMusic(float _volumeToReach)
	{
		// Any value above 1 means "go back to the saved level". For example, FadeInMusic(2) fades
		// up to initialMusicVolume.
		volumeToReach = _volumeToReach > 1f ? initialMusicVolume : _volumeToReach;
		fadeInMusic = true;
		fadeOutMusic = false;
	}

	void PlayBossEntering()
	{
		bossEnteringSource.clip = enteringBoss;
		SoundsManager.Instance.PlaySource(bossEnteringSource);
	}

	void OnBonusHit(int idx)
	{

	}

	void OnFinished()
	{
		FadeOutMusic(0f);
		PlayPosJingle();
	}

	void OnTimeout()
	{
		FadeOutMusic(0f);
		PlayNegJingle();
	}

	void PlayBonusSpawned(Vector3 pos)
	{
		float pXPos = playerRef.transform.position.x;
		float bXPos = pos.x;
		
		bonusSpawnedSource.clip = bonusSpawned;
		// pan offset
		float pOffset = (bXPos - pXPos)*0.08f;
		pOffset = Mathf.Clamp(pOffset, -1f, 1f);
		bonusSpawnedSource.pan = pOffset;
		SoundsManager.Instance.PlaySource(bonusSpawnedSource);
	}
	
	void OnTeleportFX(Vector3 pos)
	{
		//  PlayTeleport
		AudioSource tpSource = teleportSource;
		// Uses the dedicated teleport source unless it is busy, then falls back to the pool. If
		// the pool is full too, no sound plays.
		if(tpSource.isPlaying)
		{
			tpSource = FreeAudioSource(gameSoundsSources);
		}
		
		if(tpSource != null)
		{
			tpSource.clip = teleportClip;
			
			float pXPos = playerRef.transform.position.x;
			float bXPos = pos.x;
			
			// pan offset
			float pOffset = (bXPos - pXPos)*0.08f;
			pOffset = Mathf.Clamp(pOffset, -1f, 1f);
			tpSource.pan = pOffset;
			
			SoundsManager.Instance.PlaySource(tpSource);
		}
	}

	void PlayGemSpawned(Vector3 pos)
	{
		float pXPos = playerRef.transform.position.x;
		float bXPos = pos.x;
		
		// Gem and bonus spawns share one source, so a later spawn reassigns its clip and pan.
		bonusSpawnedSource.clip = gemSpawned;
		// pan offset
		float pOffset = (bXPos - pXPos)*0.08f;
		pOffset = Mathf.Clamp(pOffset, -1f, 1f);
		bonusSpawnedSource.pan = pOffset;
		SoundsManager.Instance.PlaySource(bonusSpawnedSource);
	}

	/// <summary>
	/// Returns the first source in array order that is not playing, or null when all are busy.
	/// </summary>
	public AudioSource FreeAudioSource(AudioSource[] sources)
	{
		for(int i = 0; i < sources.Length; ++i)
		{
			if(! sources[i].isPlaying)
				return sources[i];
		}
		return null;
	}


	void PlayPosJingle()
	{
		jingleSource.clip = posJingle;
		SoundsManager.Instance.PlaySource(jingleSource);
	}

	void PlayNegJingle()
	{
		// Fades the music itself, so every caller of the negative jingle also silences the music.
		FadeOutMusic(0f);

		jingleSource.clip = negJingle;
		SoundsManager.Instance.PlaySource(jingleSource);
	}

	void PlayGameSound(AudioClip gameClip)
	{
		AudioSource feSrc = FreeAudioSource(gameSoundsSources);
		if(feSrc != null)
		{
			feSrc.clip = gameClip;
			SoundsManager.Instance.PlaySource(feSrc);
		}
	}

	void PlayGeneralGameSound(GeneralGameSounds soundType)
	{
		// The clip is chosen only after a free source is found. With a full pool the request is
		// ignored.
		AudioSource feSrc = FreeAudioSource(gameSoundsSources);
		if(feSrc != null)
		{
			switch(soundType)
			{
			case GeneralGameSounds.hurry_up: 
				feSrc.clip = hurryUp;
				break;
			case GeneralGameSounds.special_ready:
				feSrc.clip = specialReady;
				break;
			case GeneralGameSounds.ready:
				feSrc.clip = ready;
				break;
			case GeneralGameSounds.go:
				feSrc.clip = go;
				break;
			case GeneralGameSounds.final_hit:
				feSrc.clip = finalHit;
				break;
			case GeneralGameSounds.bats:
				feSrc.clip = bats;
				break;
			case GeneralGameSounds.cannon:
				feSrc.clip = cannon[Random.Range(0, cannon.Length)];
				break;
			case GeneralGameSounds.whistle_bomb:
				feSrc.clip = whistleBomb;
				break;
			case GeneralGameSounds.explosion:
				feSrc.clip = explosion;
				break;
			case GeneralGameSounds.energy_low:
				feSrc.clip = energyLow;
				break;
			case GeneralGameSounds.bonus_spawned:
				feSrc.clip = bonusSpawned;
				break;
			case GeneralGameSounds.bonus_energy:
				feSrc.clip = bonusEnergy;
				break;
			case GeneralGameSounds.bonus_money:
				feSrc.clip = bonusMoney;
				break;
			}
			SoundsManager.Instance.PlaySource(feSrc);
		}
	}


	public enum EffectType
	{
		explosion = 0,
		gemExplosion,
	};

	/// <summary>
	/// Bundles a position and an effect type into one value passed to PlayEffectSound.
	/// </summary>
	public class EffectData
	{
		public Vector3 pos3D;
		public EffectType eType;
		
		public EffectData(Vector3 p, EffectType et)
		{
			pos3D = p;
			eType = et;
		}
	};

	public enum GeneralGameSounds
	{
		hurry_up = 0,
		ready,
		go,
		special_ready,
		final_hit,
		bats,
		cannon,
		whistle_bomb,
		explosion,
		energy_low,
		bonus_spawned,
		bonus_energy,
		bonus_money,
	};

	// OnGemExplosion
	void OnGemExplosion(Vector3 pos)
	{
		EffectData eData = new EffectData(pos, EffectType.gemExplosion);
		PlayEffectSound(eData);
	}

	void PlayEffectSound(EffectData eData)
	{
		AudioSource feSrc = GetUnusedEffectSource();
		
		if(feSrc != null)
		{
			switch(eData.eType)
			{
			case EffectType.explosion:
				// Moves the effect source's GameObject to the event position before it plays.
				feSrc.gameObject.transform.position = eData.pos3D;
				// Picks a clip index from 0–999 reduced modulo the array length. With 3 clips, a
				// roll of 998 selects index 2.
				feSrc.clip = explosions[Random.Range(0, 1000) % explosions.Length];
				break;
			case EffectType.gemExplosion:
				feSrc.gameObject.transform.position = eData.pos3D;
				feSrc.clip = gemExplosion;
				break;
			}
			SoundsManager.Instance.PlaySource(feSrc);
		}
	}

	AudioSource GetUnusedEffectSource()
	{
		foreach(AudioSource eSrc in effectSources)
		{
			if(! eSrc.isPlaying)
			{
				return eSrc;
			}
		}
		return null;
	}

	void StopWhistleBombSound()
	{
		// look at the game sources which are playing the bomb sound
		foreach(AudioSource s in gameSoundsSources)
		{
			// Checks the clip, not whether it is playing, so every pool source still holding the
			// whistle clip gets stopped.
			if(s.clip == whistleBomb)
			{
				s.Stop();
			}
		}
	}

	void StopAllSources() 
	{
		// jingleSource, bonusSource and the effect sources are not stopped here.
		musicSource.Stop();
		animationsSource.Stop();
		ambientSource.Stop();
		bossEnteringSource.Stop();
		bonusSpawnedSource.Stop();
		teleportSource.Stop();

		foreach(AudioSource s in gameSoundsSources)
		{
			s.Stop();
		}
	}

	void StopAmbientSounds() 
	{
		ambientSource.Stop();
	}

	void PlayIngameMusic()
	{
		// Registers the clip with SoundsManager and restarts the music at the saved level,
		// looping.
		SoundsManager.Instance.musicClip = ingameMusic;
		musicSource.volume = initialMusicVolume;
		musicSource.loop = true;
		musicSource.clip = ingameMusic;
		SoundsManager.Instance.PlayMusicSource(musicSource);
	}

	void Awake()
	{		
		// Must run before any message handler, because every play method uses these sources.
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.volume = 1f;
		musicSource.playOnAwake = false;
		musicSource.loop = true;

		ambientSource = gameObject.AddComponent<AudioSource>();
		ambientSource.playOnAwake = false;
		ambientSource.loop = true;
		ambientSource.volume = 0.7f;

		animationsSource = gameObject.AddComponent<AudioSource>();
		animationsSource.volume = 0.7f;
		animationsSource.playOnAwake = false;
		animationsSource.loop = false;

		bonusSource = gameObject.AddComponent<AudioSource>();
		bonusSource.volume = 0.7f;
		bonusSource.playOnAwake = false;
		bonusSource.loop = false;

		bonusSpawnedSource = gameObject.AddComponent<AudioSource>();
		bonusSpawnedSource.volume = 0.7f;
		bonusSpawnedSource.playOnAwake = false;
		bonusSpawnedSource.loop = false;

		bossEnteringSource = gameObject.AddComponent<AudioSource>();
		bossEnteringSource.volume = 0.7f;
		bossEnteringSource.playOnAwake = false;
		bossEnteringSource.loop = false;

		teleportSource = gameObject.AddComponent<AudioSource>();
		teleportSource.volume = 0.7f;
		teleportSource.playOnAwake = false;
		teleportSource.loop = false;

		jingleSource = gameObject.AddComponent<AudioSource>();
		jingleSource.volume = 0.7f;
		jingleSource.playOnAwake = false;
		jingleSource.loop = false;	

		loudTimer = -1f;
		loudInterval = 20f;

		// Fills the general pool with gameSourcesNumber sources, 7 by default.
		gameSoundsSources = new AudioSource[gameSourcesNumber];
		for(int i = 0; i < gameSoundsSources.Length; ++i)
		{
			gameSoundsSources[i] = gameObject.AddComponent<AudioSource>();
			gameSoundsSources[i].playOnAwake = false;
			gameSoundsSources[i].volume = 1f;
			gameSoundsSources[i].loop = false;
		}

		// Effect sounds 3d
		effectSounds = new GameObject[effectSoundsNum];
		effectSources = new AudioSource[effectSoundsNum];
		for(int i = 0; i < effectSoundsNum; ++i)
		{
			// Creates new scene-root objects, not children of this one, so they keep the positions
			// assigned in PlayEffectSound.
			effectSounds[i] = new GameObject();
			effectSounds[i].name = "EffectSound" + i;
			
			effectSources[i] = effectSounds[i].AddComponent<AudioSource>();
			effectSources[i].volume = 1f;
			effectSources[i].playOnAwake = false;
			effectSources[i].loop = false;
			effectSources[i].minDistance = 3f;
			effectSources[i].maxDistance = 100f;
		}

		fadeInMusic = false;
		fadeOutMusic = false;
		initialMusicVolume = musicSource.volume;
		// The restore level for the music starts at 0.65, even though the music source itself
		// starts at volume 1.
		initialMusicVolume = 0.65f;
		volumeToReach = 0f;
	}

	// enableIngameSounds
	void EnableIngameSounds(bool state)
	{
		ingameSoundsEnabled = state;
	}

	void FadeIntro()
	{
		fadeIntro = true;
	}

	void Start()
	{
		gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();
		fkInterface = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AS2_Interface>();
		playerRef = GameObject.FindGameObjectWithTag("Player");
	}

	void Update()
	{
		// Uses the master time source, so fades follow that source's DeltaTime.
		float appTime = TimeManager.Instance.MasterSource.TotalTime;
		float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;

		if(fadeOutMusic)
		{
			// Changes the volume by 1.5 per second. Fading from 0.65 to 0 takes about 0.43
			// seconds. Unlike the fade-in, the fade-out does not snap to its target.
			musicSource.volume -= deltaTime * 1.5f;

			if(musicSource.volume <= volumeToReach)
			{
				fadeOutMusic = false;
			}
		}

		if(fadeInMusic)
		{
			musicSource.volume += deltaTime * 1.5f;

			if(musicSource.volume >= volumeToReach)
			{
				fadeInMusic = false;
				musicSource.volume = volumeToReach;
			}
		}

		// Boss sequence: once the music is silent, play the entrance clip once. When that clip has
		// finished, fade the music back in and end the sequence.
		if(bossEntering && musicSource.volume <= 0f)
		{
			 // play the boss entering sound
			 if(! bossEnteringPlayed && ! bossEnteringSource.isPlaying)
			 {
			 	PlayBossEntering();
				bossEnteringPlayed = true;
			 }

			 if(bossEnteringPlayed && ! bossEnteringSource.isPlaying)
			 {
			 	FadeInMusic(initialMusicVolume);
			 	bossEntering = false;
			 }
		}
	}

	void ResetTimer()
	{
		loudTimer = -1f;
	}
}
