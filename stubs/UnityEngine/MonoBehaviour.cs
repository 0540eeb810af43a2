// Stand-in for the Unity engine (UnityEngine): MonoBehaviour and coroutines, written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			EngineLoop.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineLoop.coroutines)
			{
				if (c.owner == this) c.done = true;
			}
		}	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal object waitingFor;
		internal float resumeAt;
		internal bool done;
		internal int steppedFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal void Step()
		{
			steppedFrame = Time.frameCount;
			try
			{
				if (!routine.MoveNext())
				{
					done = true;
					return;
				}
			}
			catch (Exception e)
			{
				done = true;
				Debug.LogException(e);
				return;
			}
			waitingFor = routine.Current;
			if (waitingFor is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)waitingFor).seconds;
		}

		// whether it waits for the end of the frame (true) or for the pass after Update (false)
		internal bool Ready(bool endOfFrame)
		{
			if (done || steppedFrame == Time.frameCount && !(endOfFrame && waitingFor is WaitForEndOfFrame)) return false;
			if (waitingFor is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (waitingFor is WaitForSeconds) return Time.time >= resumeAt;
			if (waitingFor is Coroutine) return ((Coroutine)waitingFor).done;
			if (waitingFor is AsyncOperation) return ((AsyncOperation)waitingFor).isDone;
			return true;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		internal float loaded;
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1 : Mathf.Min(loaded, 0.9f); } }
	}

	// A web request: there is no network here, so it is done at once and only logged.
	public sealed class WWW : AsyncOperation
	{
		/// <summary>
		/// postData is ignored and nothing is sent or received, unlike Unity's WWW, which makes the
		/// request (a POST when postData is given) and finishes later.
		/// </summary>
		public WWW(string url, byte[] postData)
		{
			Debug.Log("WWW " + url + " (no network)");
			done = true;
		}
	}
}
