// Stand-in for the Unity engine (UnityEngine): legacy Animation with its AnimationStates by clip name, written from
// the game's calls. States advance with the frame's time; a clip that is not looping stops at its length, where it
// stays (normalizedTime 1) until it is played again after another clip or rewound. A clip the scene did not give is
// a blank placeholder of one second, so the game's clip names always answer.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default, Once, Loop, ClampForever }

	public enum AnimationBlendMode { Blend, Additive }

	public class AnimationClip : Object
	{
		public float length = 1;
		public WrapMode wrapMode = WrapMode.Default;
	}

	public class AnimationState
	{
		internal bool enabled;
		internal readonly AnimationClip clip;
		public float time;
		public float speed = 1;
		public int layer;
		public AnimationBlendMode blendMode = AnimationBlendMode.Blend;
		public WrapMode wrapMode;
		public string name;

		internal AnimationState(string name, AnimationClip clip)
		{
			this.name = name;
			this.clip = clip;
			wrapMode = clip.wrapMode;
		}

		public float length { get { return clip.length; } }
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
		public float normalizedSpeed { get { return speed / length; } set { speed = value * length; } }

		// the bones it moves: there are no bones here
		public void AddMixingTransform(Transform mix) { }

		internal void Advance(float dt)
		{
			if (!enabled) return;
			time += dt * speed;
			if (wrapMode == WrapMode.Loop)
			{
				if (time >= length) time = Mathf.Repeat(time, length);
			}
			else if (time >= length)
			{
				time = length;
				if (wrapMode != WrapMode.ClampForever) enabled = false;
			}
		}
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public WrapMode wrapMode = WrapMode.Default;
		public AnimationClip clip;

		public void AddClip(AnimationClip clip, string name)
		{
			clip.name = name;
			states[name] = new AnimationState(name, clip);
			if (clip.wrapMode == WrapMode.Default) states[name].wrapMode = wrapMode;
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s))
				{
					AnimationClip clip = new AnimationClip();
					clip.name = name;
					AddClip(clip, name);
					s = states[name];
				}
				return s;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states.Values) if (s.enabled) return true;
				return false;
			}
		}

		public bool IsPlaying(string name) { return this[name].enabled; }

		public bool Play(string name)
		{
			AnimationState s = this[name];
			foreach (AnimationState o in states.Values)
			{
				if (o != s && o.layer == s.layer && o.enabled) { o.enabled = false; o.time = 0; }
			}
			if (!s.enabled && s.time >= s.length) s.time = 0;
			s.enabled = true;
			return true;
		}

		// the default clip
		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void CrossFade(string name) { Play(name); }

		public void Rewind(string name) { this[name].time = 0; }

		public void Stop()
		{
			foreach (AnimationState s in states.Values) { s.enabled = false; s.time = 0; }
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			s.enabled = false;
			s.time = 0;
		}

		internal static void StepAll(float dt)
		{
			foreach (Animation a in EngineLoop.FindAll<Animation>())
			{
				if (!a.enabled) continue;
				foreach (AnimationState s in a.states.Values) s.Advance(dt);
			}
		}
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		// straight lines between the keys
		public float Evaluate(float t)
		{
			if (keys == null || keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (t <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					return Mathf.Lerp(a.value, b.value, (t - a.time) / (b.time - a.time));
				}
			}
			return keys[keys.Length - 1].value;
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}
}
