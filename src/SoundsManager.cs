using System.Collections.Generic;
using UnityEngine;

// The sound switches of the game (on GameManagers): sources play through it only while their switch is on,
// and switching off stops what it started.
public class SoundsManager : MonoBehaviour
{
	protected static SoundsManager instance;

	protected bool soundsActive = true;
	protected bool musicActive = true;
	protected AudioClip currentMusicClip;
	protected List<AudioSource> soundSources = new List<AudioSource>();
	protected List<AudioSource> musicSources = new List<AudioSource>();

	public static SoundsManager Instance { get { return instance; } }

	public bool SoundsActive
	{
		get { return soundsActive; }
		set
		{
			soundsActive = value;
			if (!soundsActive)
				StopSources(soundSources);
		}
	}

	/// <summary>
	/// Turning music on restarts only the first stopped source playing the current music clip.
	/// </summary>
	public bool MusicActive
	{
		get { return musicActive; }
		set
		{
			musicActive = value;
			if (!musicActive)
			{
				StopSources(musicSources);
				return;
			}
			// the background music starts again
			foreach (AudioSource source in musicSources)
			{
				if (source != null && source.clip == currentMusicClip && !source.isPlaying)
				{
					source.Play();
					break;
				}
			}
		}
	}

	// the clip of the background music now
	public AudioClip musicClip
	{
		set { currentMusicClip = value; }
	}

	public void PlaySource(AudioSource source)
	{
		// While sounds are off, the source is neither played nor remembered, so a later switch-off
		// cannot stop it.
		if (!soundsActive)
			return;
		Remember(soundSources, source);
		source.Play();
	}

	public void PlayMusicSource(AudioSource source)
	{
		// Music sources are remembered even while music is off, so they can resume later.
		Remember(musicSources, source);
		if (musicActive)
			source.Play();
	}

	protected void Remember(List<AudioSource> sources, AudioSource source)
	{
		// Drops destroyed sources and keeps each source once.
		sources.RemoveAll(s => s == null);
		if (!sources.Contains(source))
			sources.Add(source);
	}

	protected void StopSources(List<AudioSource> sources)
	{
		foreach (AudioSource source in sources)
		{
			if (source != null)
				source.Stop();
		}
	}

	void Awake()
	{
		// The last one to wake becomes the instance. Instance is null before any Awake.
		instance = this;
	}
}
