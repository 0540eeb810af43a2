using UnityEngine;
using DALTETEC.Core.Timeflow;

// The game's clock (on GameManagers): its master time source advances once a frame with the frame's real time;
// the game hears OnPause and OnResume when it stops and goes on.
public class TimeManager : MonoBehaviour
{
	protected static TimeManager instance;

	protected TimeSource masterSource = new TimeSource();
	protected bool wasPaused;
	protected float lastRealTime = -1f;

	public static TimeManager Instance { get { return instance; } }

	public TimeSource MasterSource { get { return masterSource; } }

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		// the game's time runs on the player's real time; Unity's own clock (physics, animations) follows it
		float now = Time.realtimeSinceStartup;
		// The first frame has no earlier real time, so it takes Unity's delta. Real time keeps
		// counting under timeScale 0, so the source is still fed time while paused.
		masterSource.Update(lastRealTime < 0f ? Time.deltaTime : now - lastRealTime);
		lastRealTime = now;
		Time.timeScale = masterSource.IsPaused ? 0f : masterSource.TimeMultiplier;
		// Broadcast only on a change.
		if (masterSource.IsPaused != wasPaused)
		{
			wasPaused = masterSource.IsPaused;
			LevelRoot.Instance.BroadcastMessage(wasPaused ? "OnPause" : "OnResume", SendMessageOptions.DontRequireReceiver);
		}
	}
}
