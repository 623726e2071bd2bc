// Stand-in for Unity's Time (UnityEngine is not available here): the clock that the stand-in engine
// advances by a fixed step each frame, scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		private static float _timeScale = 1f;

		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float deltaTime { get; private set; } = StandIn.Engine.FrameStep;
		public static float unscaledDeltaTime { get; private set; } = StandIn.Engine.FrameStep;
		public static float fixedDeltaTime { get; set; } = StandIn.Engine.FrameStep;
		public static float realtimeSinceStartup => unscaledTime;
		public static int frameCount { get; private set; }
		public static bool inFixedTimeStep { get; internal set; }
		public static float timeScale { get => _timeScale; set => _timeScale = Mathf.Max(0f, value); }
		internal static float LevelLoadTime;

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * _timeScale;
			unscaledTime += step;
			time += deltaTime;
		}

		internal static void ResetClock()
		{
			time = unscaledTime = LevelLoadTime = 0f;
			frameCount = 0;
			_timeScale = 1f;
			deltaTime = unscaledDeltaTime = StandIn.Engine.FrameStep;
		}
	}
}
