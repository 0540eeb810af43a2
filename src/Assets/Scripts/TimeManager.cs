using UnityEngine;
using DALTETEC.Core.Timeflow;

// The game's clock (on GameManagers): its master time source advances once a frame from Unity's frame time;
// the game hears OnPause and OnResume when it stops and goes on.
public class TimeManager : MonoBehaviour
{
	protected static TimeManager instance;

	protected TimeSource masterSource = new TimeSource();
	protected bool wasPaused;

	public static TimeManager Instance { get { return instance; } }

	public TimeSource MasterSource { get { return masterSource; } }

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		masterSource.Update(Time.deltaTime);
		if (masterSource.IsPaused != wasPaused)
		{
			wasPaused = masterSource.IsPaused;
			LevelRoot.Instance.BroadcastMessage(wasPaused ? "OnPause" : "OnResume", SendMessageOptions.DontRequireReceiver);
		}
	}
}
