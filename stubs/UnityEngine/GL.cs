// Stands in for the Unity engine: UnityEngine.GL, immediate-mode drawing that draws nothing.
namespace UnityEngine
{
	public sealed class GL
	{
		public const int LINES = 1;

		public static void Begin(int mode)
		{
		}

		public static void End()
		{
		}

		public static void Color(Color c)
		{
		}

		public static void Vertex3(float x, float y, float z)
		{
		}
	}
}
