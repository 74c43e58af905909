// Stands in for the Unity engine: UnityEngine.GUILayout. Nothing is drawn.
namespace UnityEngine
{
	public class GUILayout
	{
		public static void Label(string text)
		{
		}

		public static void Space(float pixels)
		{
		}
	}
}
