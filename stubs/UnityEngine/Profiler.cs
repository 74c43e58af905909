// Stands in for the Unity engine: the old UnityEngine.Profiler; it measures nothing (sizes are 0).
namespace UnityEngine
{
	public sealed class Profiler
	{
		public static uint usedHeapSize
		{
			get { return 0; }
		}

		public static long GetMonoUsedSize()
		{
			return 0;
		}

		public static long GetMonoHeapSize()
		{
			return 0;
		}

		public static long GetTotalAllocatedMemory()
		{
			return 0;
		}

		public static long GetTotalReservedMemory()
		{
			return 0;
		}

		public static long GetTotalUnusedReservedMemory()
		{
			return 0;
		}
	}
}
