// Stand-in for UnityEngine.Time: frame time driven by the host's frame step.
namespace UnityEngine
{
	public static class Time
	{
		static float s_timeScale = 1f;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup { get; internal set; }
		internal static int frameCount;
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = value < 0f ? 0f : value; } }

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			// Advances by the frame step here, not by wall-clock time as in Unity.
			realtimeSinceStartup += dt;
			deltaTime = dt * s_timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = 0f;
			frameCount = 0; s_timeScale = 1f; fixedDeltaTime = 0.02f;
		}
	}
}
