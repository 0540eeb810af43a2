// DALTETEC library: a source of game time. It advances by the frame time it is given, scaled by its multiplier,
// and stands still while paused.
namespace DALTETEC.Core.Timeflow
{
	public class TimeSource
	{
		protected float totalTime;
		protected float deltaTime;
		protected float timeMultiplier = 1f;
		protected int pauseCount;

		public float TotalTime { get { return totalTime; } }
		public float DeltaTime { get { return deltaTime; } }
		public bool IsPaused { get { return pauseCount > 0; } }

		public float TimeMultiplier
		{
			get { return timeMultiplier; }
			set { timeMultiplier = value; }
		}

		// pauses nest: each Pause needs its Resume (a popup over a popup)
		public void Pause()
		{
			pauseCount++;
			deltaTime = 0f;
		}

		public void Resume()
		{
			if (pauseCount > 0)
				pauseCount--;
		}

		public void Update(float frameDeltaTime)
		{
			deltaTime = IsPaused ? 0f : frameDeltaTime * timeMultiplier;
			totalTime += deltaTime;
		}
	}
}
