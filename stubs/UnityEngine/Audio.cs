// Stand-in for the Unity engine (UnityEngine): audio, written from the game's calls. Nothing is heard: a source
// plays its placeholder clip for the clip's length (one second unless the scene says otherwise), then stops,
// unless it loops.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioClip : Object
	{
		/// <summary>
		/// Settable here, with a default of 1 s; in Unity the length is read-only, from the clip's
		/// data.
		/// </summary>
		public float length = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pan;
		public bool loop;
		public bool playOnAwake = true;
		public float minDistance = 1;
		public float maxDistance = 500;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float time;
		bool playing;

		public bool isPlaying { get { return playing; } }

		// every clip started, in order, for whoever listens (the host's tests)
		public static readonly List<string> played = new List<string>();

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			time = 0;
			played.Add(clip.name);
		}

		public void Stop()
		{
			playing = false;
			time = 0;
		}

		internal static void StepAll(float dt)
		{
			foreach (AudioSource s in EngineLoop.FindAll<AudioSource>())
			{
				if (!s.playing || s.clip == null) continue;
				s.time += dt;
				if (s.time < s.clip.length) continue;
				if (s.loop) s.time = Mathf.Repeat(s.time, s.clip.length);
				else s.Stop();
			}
		}
	}
}
