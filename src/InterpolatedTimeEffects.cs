using System.Collections.Generic;
using UnityEngine;

// On the MainCamera: queued effects, one after the other, each taking the game's time multiplier from one value
// to another over its duration.
public class InterpolatedTimeEffects : MonoBehaviour
{
	protected class InterpEffect
	{
		public float duration;
		public float from;
		public float to;

		public InterpEffect(float _duration, float _from, float _to)
		{
			duration = _duration;
			from = _from;
			to = _to;
		}
	}

	protected Queue<InterpEffect> effects = new Queue<InterpEffect>();
	protected float effectTime;
	protected float lastRealTime;

	public void AddInterpEffect(float duration, float from, float to)
	{
		effects.Enqueue(new InterpEffect(duration, from, to));
	}

	public void RemoveAllInterpEffects()
	{
		effects.Clear();
		effectTime = 0f;
	}

	/// <summary>
	/// Frame time is measured before the early return, so time spent paused or with an empty queue
	/// never counts toward the next effect.
	/// </summary>
	void Update()
	{
		float frameTime = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;
		if (effects.Count == 0 || TimeManager.Instance.MasterSource.IsPaused)
			return;

		// counted in real time: the effects are not slowed by the multiplier they drive
		InterpEffect effect = effects.Peek();
		effectTime += frameTime;
		// A duration of zero or less jumps straight to `to`. Lerp clamps t to 0..1, so a frame
		// past the end lands exactly on `to`.
		TimeManager.Instance.MasterSource.TimeMultiplier = Mathf.Lerp(effect.from, effect.to, effect.duration > 0f ? effectTime / effect.duration : 1f);
		if (effectTime >= effect.duration)
		{
			effects.Dequeue();
			// Time past the duration is dropped; the next effect starts from zero.
			effectTime = 0f;
		}
	}
}
