// Stands in for the Unity engine: UnityEngine.Time, advanced by the player loop in fixed steps so that runs repeat.
namespace UnityEngine
{
	public sealed class Time
	{
		static float s_delta, s_time, s_unscaled;

		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }

		public static float deltaTime
		{
			get { return s_delta * timeScale; }
		}

		public static float time
		{
			get { return s_time; }
		}

		public static float realtimeSinceStartup
		{
			get { return s_unscaled; }
		}

		internal static void Advance(float step)
		{
			frameCount++;
			s_delta = step;
			s_time += step * timeScale;
			s_unscaled += step;
		}

		internal static void Clear()
		{
			s_delta = s_time = s_unscaled = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
