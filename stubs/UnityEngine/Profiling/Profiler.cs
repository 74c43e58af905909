// Stands in for the Unity engine: UnityEngine.Profiling.Profiler, which a file names with 'using' only.
namespace UnityEngine.Profiling
{
	public sealed class Profiler
	{
	}
}
