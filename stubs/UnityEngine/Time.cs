// Stand-in for UnityEngine.Time: the clock, advanced by the frame loop (Engine.Frame); timeScale scales deltaTime and time.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			deltaTime = smoothDeltaTime = time = realtimeSinceStartup = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt * timeScale;
			smoothDeltaTime = frameCount == 1 ? deltaTime : smoothDeltaTime + (deltaTime - smoothDeltaTime) * 0.2f;
			time += deltaTime;
			// This advances only by frame steps, while Unity reads the real clock even within a
			// frame.
			realtimeSinceStartup += dt;
		}
	}
}
