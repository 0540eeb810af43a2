/*
 * Plays a character's sound effects and voice lines in response to gameplay events such as hits,
 * falls, deaths, weapon fire, weapon swaps and attack charges. Start adds its own AudioSource
 * components to the object: a pool of three for general effects, one each for voices, actions and
 * weapons, and a pool of three boss sources on boss characters. Event handlers pick a category,
 * the Play methods choose a clip, often a random one from an inspector-assigned array, and hand
 * the source to SoundsManager.PlaySource. Pooled sounds are dropped when every source in the pool
 * is busy, while voice, action and weapon sounds reuse one source each and overwrite its clip.
 */
using System;
using UnityEngine;

public class PlayerSounds : MonoBehaviour
{
	/// <summary>
	/// Clip arrays are filled in the inspector; most are sampled with Random.Range(0, Length),
	/// whose upper bound is exclusive, so any valid index can come out.
	/// </summary>
	public AudioClip[] grunt;

	public AudioClip[] fall;

	public AudioClip[] hit;

	public AudioClip[] death;

	public AudioClip[] block;

	public AudioClip[] swish;

	public AudioClip[] suffer;

	/// <summary>
	/// Shuffled once in Start and then played in order by PlayPlayerVoice, so each clip is heard
	/// once per cycle before any repeats.
	/// </summary>
	public AudioClip[] playerYes;

	public AudioClip change_weapon;

	public AudioClip axeHit;

	public AudioClip rage;

	public AudioClip machete;

	public AudioClip specialHit;

	public AudioClip lancioBottiglia;

	public AudioClip lancioOggetto;

	public AudioClip presaOggetto;

	public AudioClip splash;

	public AudioClip bossSpecial1;

	public AudioClip bossSpecial2;

	public AudioClip bossSpecial3;

	public AudioClip finalBossCharge;

	public AudioClip bazooka;

	public AudioClip machineGun;

	public AudioClip handGun;

	public AudioClip shotGun;

	public AudioClip throwing;

	public AudioClip flamethower;

	public AudioClip frostChannon;

	public AudioClip blasterCharge;

	public AudioClip blasterShot;

	public AudioClip[] girlCry;

	/// <summary>
	/// Master-clock time of the last suffer line; stays -1 until IngameStarted records the start
	/// time for the player.
	/// </summary>
	protected float playerSufferTimer = -1f;

	/// <summary>
	/// Master-clock seconds after which PlaySuffer plays for the player regardless of
	/// sufferSequence.
	/// </summary>
	protected float playerSufferInterval = 20f;

	protected int[] effortToPlay = new int[]
	{
		2,
		0,
		3,
		1,
		0,
		3,
		1,
		3,
		2,
		0,
		1,
		2,
		3,
		0,
		1,
		2,
		1,
		3,
		3
	};

	/// <summary>
	/// Read cyclically by PlaySuffer through sufferIndex modulo its length; a true entry lets a
	/// suffer line play on that call, a false one keeps it silent.
	/// </summary>
	protected bool[] sufferSequence = new bool[]
	{
		false,
		false,
		false,
		true,
		false,
		false,
		false,
		false,
		true,
		false,
		false,
		false,
		false,
		true,
		false,
		false,
		false,
		false,
		false,
		true,
		false,
		false,
		false,
		true,
		false,
		true,
		false,
		false
	};

	protected PlayerKinematics kinematics;

	/// <summary>
	/// Pool of three sources for PlayPlayerSound, so up to three such effects can overlap.
	/// </summary>
	protected AudioSource[] playerAudioSource;

	protected AudioSource[] bossAudioSource;

	protected AudioSource playerVoices;

	/// <summary>
	/// Pool used by PlayBossSounds; Start always allocates three slots but fills them only for boss
	/// or big-boss characters, leaving null entries otherwise.
	/// </summary>
	protected AudioSource[] BossSource;

	protected AudioSource playerActionsSource;

	protected AudioSource weaponSource;

	protected Character charRef;

	protected bool footstepPlayed;

	/// <summary>
	/// True when the object's tag is "Player"; set in Start and used to pick the player-only paths
	/// for machete, suffer timing and IngameStarted.
	/// </summary>
	protected bool isPlayer;

	protected bool playerHaveToPlaySuffer;

	protected bool fallPlayed;

	protected int effortIndex;

	protected int sufferIndex;

	/// <summary>
	/// Next index into playerYes; wraps to 0 after the last clip.
	/// </summary>
	protected int ohYesCounter;

	/// <summary>
	/// Maps a fired weapon type to its clip on the weapon source; grenades and mines share the
	/// throwing clip, and types not listed play nothing.
	/// </summary>
	private void OnConfirmShoot(WeaponsManager.WeaponTypes weaponType)
	{
		switch (weaponType)
		{
		case WeaponsManager.WeaponTypes.Bazooka:
			this.PlayWeaponSound(this.bazooka);
			break;
		case WeaponsManager.WeaponTypes.Flamethrower:
			this.PlayWeaponSound(this.flamethower);
			break;
		case WeaponsManager.WeaponTypes.Grenades:
		case WeaponsManager.WeaponTypes.Mines:
			this.PlayWeaponSound(this.throwing);
			break;
		case WeaponsManager.WeaponTypes.Pistol:
			this.PlayWeaponSound(this.handGun);
			break;
		case WeaponsManager.WeaponTypes.Shotgun:
			this.PlayWeaponSound(this.shotGun);
			break;
		case WeaponsManager.WeaponTypes.Uzi:
			this.PlayWeaponSound(this.machineGun);
			break;
		case WeaponsManager.WeaponTypes.FrostCannon:
			this.PlayWeaponSound(this.frostChannon);
			break;
		case WeaponsManager.WeaponTypes.AlienBlaster:
			this.PlayWeaponSound(this.blasterShot);
			break;
		}
	}

	private void OnStartAlienBlaster()
	{
		this.PlayWeaponSound(this.blasterCharge);
	}

	/// <summary>
	/// Values of n above 1 add an OhYes voice line before the weapon-change clip; they use separate
	/// sources, so neither takes the other's source.
	/// </summary>
	private void OnSwapWeapon(int n)
	{
		if (n > 1)
		{
			this.PlayPlayerVoice(PlayerSounds.PlayerVoicesType.OhYes);
		}
		this.PlayPlayerActions(PlayerSounds.PlayerActionsType.ChangeWeapon);
	}

	private void OnGirlHasBeenGrabbed()
	{
		if (this.charRef.IsGrabbed)
		{
			this.PlayPlayerVoice(PlayerSounds.PlayerVoicesType.GirlCry);
		}
	}

	private void OnAxeExplosion(Vector3 expPos)
	{
	}

	private void OnAttack()
	{
		if (this.isPlayer)
		{
			this.PlayPlayerSound(PlayerSounds.PlayerSoundType.Machete);
		}
	}

	/// <summary>
	/// Chooses a sound from the move currently executing: boss moves map to boss cues, the first
	/// special move plays the rage clip, and NPC punches sometimes grunt.
	/// </summary>
	private void OnAttackCharge()
	{
		bool shouldGrunt;
		MovelistManager.Movement currentMovement = this.charRef.CurrentMovement;
		switch (currentMovement.moveData.moveType)
		{
		case MovelistManager.MoveTypes.BossAxeAttack:
			this.PlayBossSounds(PlayerSounds.BossSounds.BossAxe);
			break;
		case MovelistManager.MoveTypes.BossChainAttack:
			this.PlayBossSounds(PlayerSounds.BossSounds.BossLiferHit);
			break;
		case MovelistManager.MoveTypes.BossDanceAttack:
			this.PlayBossSounds(PlayerSounds.BossSounds.SorcererStart);
			break;
		case MovelistManager.MoveTypes.BossTornadoAttack:
			this.PlayBossSounds(PlayerSounds.BossSounds.BossLiferTurn);
			break;
		case MovelistManager.MoveTypes.BossSlamAttack:
			this.PlayBossSounds(PlayerSounds.BossSounds.BossGrunt1);
			break;
		case MovelistManager.MoveTypes.BossRamAttack:
			// Each of these two calls takes its own free source from the boss pool.
			this.PlayBossSounds(PlayerSounds.BossSounds.FinalBossCharge);
			this.PlayBossSounds(PlayerSounds.BossSounds.BossGrunt2);
			break;
		default:
			if (currentMovement.moveData.moveType == MovelistManager.MoveTypes.specialMoveOne)
			{
				this.PlayPlayerSound(PlayerSounds.PlayerSoundType.Rage);
			}
			else if (currentMovement.moveData.moveType == MovelistManager.MoveTypes.NPCPunchAttack)
			{
				// Random.Range(0, 1000) yields 0 to 999, of which 334 are divisible by 3 and 143
				// by 7, so an NPC punch grunts about a third of the time against a human target
				// and about one time in seven otherwise. The AI's current target must be non-null
				// here.
				if (this.charRef.NPC_AI_Behaviour.CurrentTarget.IsHumanPlayer)
				{
					shouldGrunt = (UnityEngine.Random.Range(0, 1000) % 3 == 0);
				}
				else
				{
					shouldGrunt = (UnityEngine.Random.Range(0, 1000) % 7 == 0);
				}
				if (shouldGrunt)
				{
					this.PlayPlayerVoice(PlayerSounds.PlayerVoicesType.Grunt);
				}
			}
			break;
		}
	}

	private void OnRespawn()
	{
		this.fallPlayed = false;
	}

	private void IngameStarted()
	{
		if (this.isPlayer)
		{
			this.playerSufferTimer = TimeManager.Instance.MasterSource.TotalTime;
		}
	}

	private void OnNotifyHit(MovelistManager.HitData hitData)
	{
		this.PlayPlayerSound(PlayerSounds.PlayerSoundType.Hit);
	}

	private void SplashFxPlayed(Character c)
	{
		// Splash and death events carry a Character, so the handler first checks that it refers to
		// this object.
		if (c.gameObject == base.gameObject)
		{
			this.PlayPlayerSound(PlayerSounds.PlayerSoundType.Splash);
		}
	}

	private void OnNotifyHasHitTheGround()
	{
		this.PlayPlayerSound(PlayerSounds.PlayerSoundType.FallOnGround);
	}

	private void OnNotifyDeath(Character c)
	{
		if (c.gameObject == base.gameObject)
		{
			this.PlayPlayerVoice(PlayerSounds.PlayerVoicesType.Death);
		}
	}

	/// <summary>
	/// Public entry reached both directly and through SendMessage; RageController requests
	/// SpecialHit this way. An inactive object plays nothing.
	/// </summary>
	public void PlayPlayerSound(PlayerSounds.PlayerSoundType sound)
	{
		if (!base.gameObject.active)
		{
			return;
		}
		// Takes the first idle source of the three; when all are playing the request is dropped.
		AudioSource freeSource = this.GetFreeSource(this.playerAudioSource);
		if (freeSource != null)
		{
			switch (sound)
			{
			case PlayerSounds.PlayerSoundType.FallOnGround:
				// Only fall and swish tolerate a null array; block and hit must each hold at least
				// one clip.
				if (this.fall != null)
				{
					freeSource.clip = this.fall[UnityEngine.Random.Range(0, this.fall.Length)];
				}
				break;
			case PlayerSounds.PlayerSoundType.Hit:
			{
				// Picks by modulo rather than Range(0, Length): with 3 clips, 0..999 gives index 0
				// for 334 values and indices 1 and 2 for 333 each.
				freeSource.clip = this.hit[UnityEngine.Random.Range(0, 1000) % this.hit.Length];
				break;
			}
			case PlayerSounds.PlayerSoundType.Block:
				freeSource.clip = this.block[UnityEngine.Random.Range(0, this.block.Length)];
				break;
			case PlayerSounds.PlayerSoundType.Swish:
				if (this.swish != null)
				{
					freeSource.clip = this.swish[UnityEngine.Random.Range(0, this.swish.Length)];
				}
				break;
			case PlayerSounds.PlayerSoundType.Splash:
				freeSource.clip = this.splash;
				break;
			case PlayerSounds.PlayerSoundType.Rage:
				freeSource.clip = this.rage;
				break;
			case PlayerSounds.PlayerSoundType.Machete:
				freeSource.clip = this.machete;
				break;
			case PlayerSounds.PlayerSoundType.SpecialHit:
				Debug.Log("######################################################################################################");
				freeSource.clip = this.specialHit;
				break;
			case PlayerSounds.PlayerSoundType.AxeHit:
				freeSource.clip = this.axeHit;
				break;
			}
			SoundsManager.Instance.PlaySource(freeSource);
		}
	}

	/// <summary>
	/// All voice lines share the single playerVoices source, so a new line assigns its clip over
	/// the previous one.
	/// </summary>
	private void PlayPlayerVoice(PlayerSounds.PlayerVoicesType voiceType)
	{
		switch (voiceType)
		{
		case PlayerSounds.PlayerVoicesType.Grunt:
			this.playerVoices.clip = this.grunt[UnityEngine.Random.Range(0, this.grunt.Length)];
			SoundsManager.Instance.PlaySource(this.playerVoices);
			break;
		case PlayerSounds.PlayerVoicesType.Death:
			this.playerVoices.clip = this.death[UnityEngine.Random.Range(0, this.death.Length)];
			break;
		case PlayerSounds.PlayerVoicesType.GirlCry:
			this.playerVoices.clip = this.girlCry[UnityEngine.Random.Range(0, this.girlCry.Length)];
			break;
		case PlayerSounds.PlayerVoicesType.OhYes:
			// An empty playerYes array makes OhYes do nothing, so the counter never indexes an
			// empty array.
			if (this.playerYes.Length <= 0)
			{
				return;
			}
			// Sequential rather than random: with 3 shuffled clips the counter runs 0, 1, 2, then
			// wraps to 0.
			this.playerVoices.clip = this.playerYes[this.ohYesCounter];
			this.ohYesCounter++;
			if (this.ohYesCounter == this.playerYes.Length)
			{
				this.ohYesCounter = 0;
			}
			break;
		}
		SoundsManager.Instance.PlaySource(this.playerVoices);
	}

	/// <summary>
	/// For the player, a pain line always plays once playerSufferInterval seconds have passed since
	/// the last one; before that the next sufferSequence entry decides, and any line played
	/// restarts the timer. Other characters use only the sequence.
	/// </summary>
	private void PlaySuffer()
	{
		if (this.isPlayer)
		{
			// This branch does not advance sufferIndex; only the sequence lookups consume an
			// entry.
			if (TimeManager.Instance.MasterSource.TotalTime - this.playerSufferTimer > this.playerSufferInterval)
			{
				this.playerSufferTimer = TimeManager.Instance.MasterSource.TotalTime;
				this.playerVoices.clip = this.suffer[UnityEngine.Random.Range(0, this.suffer.Length)];
				SoundsManager.Instance.PlaySource(this.playerVoices);
			}
			else if (this.sufferSequence[this.sufferIndex++ % this.sufferSequence.Length])
			{
				this.playerSufferTimer = TimeManager.Instance.MasterSource.TotalTime;
				this.playerVoices.clip = this.suffer[UnityEngine.Random.Range(0, this.suffer.Length)];
				SoundsManager.Instance.PlaySource(this.playerVoices);
			}
		}
		else if (!this.charRef.IsGirl && !this.charRef.IsABoss && this.sufferSequence[this.sufferIndex++ % this.sufferSequence.Length])
		{
			this.playerVoices.clip = this.suffer[UnityEngine.Random.Range(0, this.suffer.Length)];
			SoundsManager.Instance.PlaySource(this.playerVoices);
		}
	}

	/// <summary>
	/// Relies on the boss pool Start builds for boss characters. Several cues share bossSpecial1 or
	/// bossSpecial2, so they differ only in which move triggers them.
	/// </summary>
	private void PlayBossSounds(PlayerSounds.BossSounds voiceType)
	{
		AudioSource freeSource = this.GetFreeSource(this.BossSource);
		if (freeSource == null)
		{
			return;
		}
		switch (voiceType)
		{
		case PlayerSounds.BossSounds.BossLiferHit:
		case PlayerSounds.BossSounds.SorcererStart:
		case PlayerSounds.BossSounds.BossGrunt1:
			freeSource.clip = this.bossSpecial1;
			break;
		case PlayerSounds.BossSounds.BossLiferTurn:
		case PlayerSounds.BossSounds.SorcererLightining:
		case PlayerSounds.BossSounds.BossGrunt2:
			freeSource.clip = this.bossSpecial2;
			break;
		case PlayerSounds.BossSounds.BossAxe:
			freeSource.clip = this.bossSpecial3;
			break;
		case PlayerSounds.BossSounds.FinalBossCharge:
			freeSource.clip = this.finalBossCharge;
			break;
		}
		SoundsManager.Instance.PlaySource(freeSource);
	}

	/// <summary>
	/// Both action kinds share playerActionsSource, so a later action clip is assigned over an
	/// earlier one.
	/// </summary>
	private void PlayPlayerActions(PlayerSounds.PlayerActionsType actionsType)
	{
		switch (actionsType)
		{
		case PlayerSounds.PlayerActionsType.ObjectTaken:
			this.playerActionsSource.clip = this.presaOggetto;
			break;
		case PlayerSounds.PlayerActionsType.ChangeWeapon:
			this.playerActionsSource.clip = this.change_weapon;
			break;
		}
		SoundsManager.Instance.PlaySource(this.playerActionsSource);
	}

	/// <summary>
	/// Every weapon clip goes to the one weapon source, overwriting whatever clip it held.
	/// </summary>
	protected void PlayWeaponSound(AudioClip weaponClip)
	{
		this.weaponSource.clip = weaponClip;
		SoundsManager.Instance.PlaySource(this.weaponSource);
	}

	/// <summary>
	/// In-place Fisher-Yates shuffle: each pass picks j in [0, i) and swaps it into the last
	/// unshuffled slot i - 1. For length 3 the first pass fills index 2 from 0..2, the second fills
	/// index 1 from 0..1. The array must be non-null.
	/// </summary>
	public static void Shuffle<T>(T[] array)
	{
		for (int i = array.Length; i > 1; i--)
		{
			int j = UnityEngine.Random.Range(0, i);
			T tmp = array[j];
			array[j] = array[i - 1];
			array[i - 1] = tmp;
		}
	}

	/// <summary>
	/// Returns the first source in array order that is not playing, or null when all are busy,
	/// which callers treat as dropping the sound.
	/// </summary>
	private AudioSource GetFreeSource(AudioSource[] sources)
	{
		foreach (AudioSource audioSource in sources)
		{
			if (!audioSource.isPlaying)
			{
				return audioSource;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds every AudioSource the Play methods use, so handlers depend on Start having run. All
	/// sources are non-looping, start silent at full volume and use linear rolloff, except the
	/// weapon source, which keeps Unity's default rolloff.
	/// </summary>
	private void Start()
	{
		this.isPlayer = (base.gameObject.tag == "Player");
		this.charRef = base.gameObject.GetComponent<Character>();
		this.playerAudioSource = new AudioSource[3];
		// A random start in sufferSequence keeps characters from sharing the same suffer rhythm.
		this.sufferIndex = UnityEngine.Random.Range(0, this.sufferSequence.Length);
		for (int i = 0; i < this.playerAudioSource.Length; i++)
		{
			this.playerAudioSource[i] = base.gameObject.AddComponent<AudioSource>();
			this.playerAudioSource[i].playOnAwake = false;
			this.playerAudioSource[i].loop = false;
			this.playerAudioSource[i].volume = 1f;
			this.playerAudioSource[i].rolloffMode = AudioRolloffMode.Linear;
		}
		this.playerVoices = base.gameObject.AddComponent<AudioSource>();
		this.playerVoices.playOnAwake = false;
		this.playerVoices.loop = false;
		this.playerVoices.volume = 1f;
		this.playerVoices.rolloffMode = AudioRolloffMode.Linear;
		this.playerActionsSource = base.gameObject.AddComponent<AudioSource>();
		this.playerActionsSource.playOnAwake = false;
		this.playerActionsSource.loop = false;
		this.playerActionsSource.volume = 1f;
		this.playerActionsSource.rolloffMode = AudioRolloffMode.Linear;
		this.weaponSource = base.gameObject.AddComponent<AudioSource>();
		this.weaponSource.playOnAwake = false;
		this.weaponSource.loop = false;
		this.weaponSource.volume = 1f;
		this.BossSource = new AudioSource[3];
		if (this.charRef.IsABoss || this.charRef.IsBigBoss)
		{
			for (int j = 0; j < this.BossSource.Length; j++)
			{
				this.BossSource[j] = base.gameObject.AddComponent<AudioSource>();
				this.BossSource[j].playOnAwake = false;
				this.BossSource[j].loop = false;
				this.BossSource[j].volume = 1f;
				this.BossSource[j].rolloffMode = AudioRolloffMode.Linear;
			}
		}
		this.kinematics = base.gameObject.GetComponent<PlayerKinematics>();
		this.ohYesCounter = 0;
		// Shuffled here once, so the OhYes order differs between instances but stays fixed for
		// this one.
		PlayerSounds.Shuffle<AudioClip>(this.playerYes);
		this.effortIndex = UnityEngine.Random.Range(0, this.effortToPlay.Length);
	}

	public enum PlayerSoundType
	{
		Hit,
		FallOnGround,
		Block,
		Swish,
		Splash,
		Rage,
		Machete,
		SpecialHit,
		AxeHit
	}

	public enum PlayerVoicesType
	{
		Grunt,
		Death,
		Suffer,
		GirlCry,
		OhYes
	}

	public enum PlayerActionsType
	{
		ObjectTaken,
		ChangeWeapon
	}

	/// <summary>
	/// Boss cue names; PlayBossSounds folds them onto four clips.
	/// </summary>
	public enum BossSounds
	{
		BossLiferHit,
		BossLiferTurn,
		SorcererStart,
		SorcererLightining,
		BossGrunt1,
		BossGrunt2,
		BossAxe,
		FinalBossCharge
	}
}
