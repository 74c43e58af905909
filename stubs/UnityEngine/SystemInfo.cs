// Stands in for the Unity engine: UnityEngine.SystemInfo (sizes in megabytes).
namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static int systemMemorySize
		{
			get { return 4096; }
		}

		public static int graphicsMemorySize
		{
			get { return 1024; }
		}
	}
}
