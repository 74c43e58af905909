// Stands in for the Unity engine: UnityEngine.Screen, a fixed 1280x720 screen.
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width
		{
			get { return 1280; }
		}

		public static int height
		{
			get { return 720; }
		}

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static Resolution currentResolution
		{
			get { return new Resolution { width = Screen.width, height = Screen.height }; }
		}
	}
}
