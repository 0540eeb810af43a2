// Stand-in for uniSWF (pumpkin.tweener): tweens of display object properties, advanced each frame by
// MovieClipOverlayCameraBehaviour; written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace pumpkin.tweener
{
	public static class Tweener
	{
		public enum TransitionType
		{
			easeOutExpo
		}

		class Tween
		{
			internal object target;
			internal List<FieldInfo> fields = new List<FieldInfo>();
			internal List<float> from = new List<float>(), to = new List<float>();
			internal float time, elapsed;
			internal bool easeOutExpo;
			internal Action onComplete;
		}

		static readonly List<Tween> tweens = new List<Tween>();

		public static Hashtable Hash(params object[] keysAndValues)
		{
			Hashtable hash = new Hashtable();
			for (int i = 0; i + 1 < keysAndValues.Length; i += 2) hash[keysAndValues[i]] = keysAndValues[i + 1];
			return hash;
		}

		// "time" (seconds), "transition", "onComplete"; every other key names a property of the target and its end value
		public static void addTween(object target, Hashtable hash)
		{
			Tween tween = new Tween();
			tween.target = target;
			foreach (DictionaryEntry entry in hash)
			{
				string key = (string)entry.Key;
				if (key == "time") tween.time = Convert.ToSingle(entry.Value);
				else if (key == "transition") tween.easeOutExpo = (TransitionType)entry.Value == TransitionType.easeOutExpo;
				else if (key == "onComplete") tween.onComplete = (Action)entry.Value;
				else
				{
					FieldInfo field = target.GetType().GetField(key);
					tween.fields.Add(field);
					tween.from.Add((float)field.GetValue(target));
					tween.to.Add(Convert.ToSingle(entry.Value));
				}
			}
			tweens.Add(tween);
		}

		internal static void Update(float deltaTime)
		{
			foreach (Tween tween in tweens.ToArray())
			{
				tween.elapsed += deltaTime;
				float t = tween.time > 0 ? Mathf.Clamp01(tween.elapsed / tween.time) : 1;
				float eased = tween.easeOutExpo && t < 1 ? 1 - Mathf.Pow(2, -10 * t) : t;
				for (int i = 0; i < tween.fields.Count; i++)
				{
					tween.fields[i].SetValue(tween.target, tween.from[i] + (tween.to[i] - tween.from[i]) * eased);
				}
				if (t < 1) continue;
				tweens.Remove(tween);
				if (tween.onComplete != null) tween.onComplete();
			}
		}
	}
}
