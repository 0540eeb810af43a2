/*
 * Runs the menu audio through four sources added in Awake: looping music, clicks, jingles and a
 * looping background source. Its private Play and Stop methods are reached by name through
 * SendMessage, as the shop buttons do with PlayClick. FadeOutMusic and FadeInMusic only set flags
 * and a target. Update then moves the music volume by the frame's master delta until the target is
 * reached.
 */
using UnityEngine;

public class AS2_OffgameSoundsManager : MonoBehaviour
{
    public AudioClip click;
    public AudioClip clickUpgrade;
    public AudioClip clickWeapon;
    public AudioClip music;
    public AudioClip interfaceMusic;
    public AudioClip endGame;
    public AudioClip goOffgame;

    protected AudioSource musicSource;
    protected AudioSource logSource;
    protected AudioSource jingleSource;
    protected AudioSource bgSource;
    protected AS2_Interface interfaces;
    protected bool fadeOutMusic;
    protected bool fadeInMusic;
    /// <summary>
    /// Volume saved by the last FadeOutMusic or by Awake; FadeInMusic restores it when given a
    /// target above 1.
    /// </summary>
    protected float initialMusicVolume;
    protected float volumeToReach;

    private void PlayMusic()
    {
        // Does not restart the interface music while it is already playing, and starts it only on
        // the start, reward and negative reward pages.
        if (this.musicSource.clip != this.interfaceMusic || !this.musicSource.isPlaying)
        {
            if (this.interfaces.State == AS2_Interface.StartPage || this.interfaces.State == AS2_Interface.RewardPage || this.interfaces.State == AS2_Interface.NegRewardPage)
            {
                this.musicSource.clip = this.interfaceMusic;
                SoundsManager.Instance.musicClip = this.interfaceMusic;
                this.musicSource.volume = 1f;
                SoundsManager.Instance.PlayMusicSource(this.musicSource);
            }
        }
    }

    /// <summary>
    /// All click sounds share logSource, so each one sets the clip before handing the source to
    /// SoundsManager.
    /// </summary>
    private void PlayClick()
    {
        this.logSource.clip = this.click;
        SoundsManager.Instance.PlaySource(this.logSource);
    }

    private void PlayClickUpgrade()
    {
        this.logSource.clip = this.clickUpgrade;
        SoundsManager.Instance.PlaySource(this.logSource);
    }

    private void PlayClickWeapon()
    {
        this.logSource.clip = this.clickWeapon;
        SoundsManager.Instance.PlaySource(this.logSource);
    }

    private void PlayGoOffgame()
    {
        this.logSource.clip = this.goOffgame;
        SoundsManager.Instance.PlaySource(this.logSource);
    }

    private void PlayEndGame()
    {
        this.jingleSource.clip = this.endGame;
        SoundsManager.Instance.PlaySource(this.jingleSource);
    }

    private void StopJingleSource()
    {
        this.jingleSource.Stop();
    }

    private void StopMusic()
    {
        musicSource.Stop();
    }

    private void FadeOutMusic(float _volumeToReach)
    {
        this.initialMusicVolume = this.musicSource.volume;
        this.volumeToReach = _volumeToReach;
        this.fadeOutMusic = true;
        this.fadeInMusic = false;
    }

    private void FadeInMusic(float _volumeToReach)
    {
        // Any target above 1 means restore initialMusicVolume, e.g. 2 brings back the level saved
        // by the last fade-out.
        this.volumeToReach = ((_volumeToReach <= 1f) ? _volumeToReach : this.initialMusicVolume);
        this.fadeInMusic = true;
        this.fadeOutMusic = false;
    }

    private void Awake()
    {
        this.musicSource = base.gameObject.AddComponent<AudioSource>();
        this.musicSource.volume = 1f;
        this.musicSource.playOnAwake = false;
        this.musicSource.loop = true;
        this.bgSource = base.gameObject.AddComponent<AudioSource>();
        this.bgSource.volume = 0.7f;
        this.bgSource.playOnAwake = false;
        this.bgSource.loop = true;
        this.logSource = base.gameObject.AddComponent<AudioSource>();
        this.logSource.playOnAwake = false;
        this.logSource.volume = 1f;
        this.jingleSource = base.gameObject.AddComponent<AudioSource>();
        this.jingleSource.playOnAwake = false;
        this.jingleSource.volume = 0.7f;
        this.fadeInMusic = false;
        this.fadeOutMusic = false;
        this.initialMusicVolume = this.musicSource.volume;
        this.volumeToReach = 0f;
    }

    private void Start()
    {
        // Found by tag in Start, so PlayMusic needs an object tagged Interface to exist by then.
        this.interfaces = GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>();
    }

    // Update is called once per frame
    void Update()
    {
        if (this.fadeOutMusic)
        {
            // The volume drops one unit per second of master time, so a fade from 1 to 0 takes
            // about a second; it stops once at or below the target, where the last step left it.
            this.musicSource.volume -= TimeManager.Instance.MasterSource.DeltaTime;

            if (this.musicSource.volume <= this.volumeToReach)
            {
                this.fadeOutMusic = false;
            }
        }

        if (this.fadeInMusic)
        {
            this.musicSource.volume += TimeManager.Instance.MasterSource.DeltaTime;

            // Fade-in is clamped to the target so the volume ends exactly on it.
            if (this.musicSource.volume >= this.volumeToReach)
            {
                this.fadeInMusic = false;
                this.musicSource.volume = this.volumeToReach;
            }
        }
    }
}
