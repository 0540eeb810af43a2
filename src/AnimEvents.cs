/*
 * Helpers meant to be called from animation events: they play named particle emitters and play
 * clips on configured audio sources through SoundsManager.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimEvents : MonoBehaviour 
{
	public ParticleSystem[] emitters;
	public AudioSource[] audioSources;
	public AudioSource singleSource;
	
	public AudioClip[] audioClips;
	public AudioClip singleClip;

	void Awake()
	{
		// Forces the configured sources to one-shot playback at full volume.
		if(audioSources != null)
		{
			foreach(AudioSource src in audioSources)
			{
				src.volume = 1f;
				src.playOnAwake = false;
				src.loop = false;
			}
		}
		if(singleSource != null)
		{
			singleSource.volume = 1f;
			singleSource.loop = false;
			singleSource.playOnAwake = false;
		}
	}

	void Start() 
	{}

	public void PlayEmitter(string name)
	{
		foreach(ParticleSystem ps in emitters)
		{
			// Plays every emitter with this name, not just the first one.
			if(ps.name == name)
			{
				ps.Play();
			}
		}
	}

	public void PlayRandomClip()
	{
		if(audioSources != null)
		{
			foreach(AudioSource s in audioSources)
			{
				// Uses the first idle source only. If all are playing, nothing happens.
				if(! s.isPlaying)
				{
					// Play a free clip randomly chosen
					s.clip = audioClips[Random.Range(0, audioClips.Length)];
					SoundsManager.Instance.PlaySource(s);
					return;
				}
			}
		}
	}

	public void PlaySingleClip()
	{
		if(singleSource != null)
		{
			singleSource.clip = singleClip;
			SoundsManager.Instance.PlaySource(singleSource);
		}
	}

	public void PlaySound(int clipIndex)
	{
		// Plays the same clip on every source at once.
		foreach(AudioSource s in audioSources)
		{
			s.clip = audioClips[clipIndex];
			SoundsManager.Instance.PlaySource(s);
		}
	}

	// PlaySourceSound
	public void PlaySourceSound(string SourceClip)
	{
		// Expects "sourceIndex,clipIndex". For example, "1,3" plays audioClips[3] on
		// audioSources[1]. Empty entries are removed, so "1,,3" reads the same way.
		string[] info = SourceClip.Split(",".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
		
		int[] data = new int[info.Length];
		for(int i = 0; i < data.Length; ++i)
		{
			// An entry that fails to parse becomes 0.
			int.TryParse(info[i], out data[i]);
		}

		audioSources[data[0]].clip = audioClips[data[1]];
		SoundsManager.Instance.PlaySource(audioSources[data[0]]);
	}

	void OnReset()
	{
		foreach(ParticleSystem ps in emitters)
		{
			ps.Stop();
		}
	}
}
