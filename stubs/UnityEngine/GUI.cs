// Stands in for the Unity engine: UnityEngine.GUI, immediate-mode drawing. Nothing is drawn and no button is
// pressed; the state is kept.
namespace UnityEngine
{
	public class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static GUISkin skin { get; set; }

		public static void Label(Rect position, string text)
		{
		}

		public static void Box(Rect position, string text)
		{
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
		}

		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static string TextField(Rect position, string text)
		{
			return text;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static void DragWindow(Rect position)
		{
		}
	}
}
