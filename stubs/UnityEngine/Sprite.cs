// Stands in for the Unity engine: UnityEngine.Sprite.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite s = new Sprite();
			if (texture != null)
				s.name = texture.name;
			return s;
		}
	}
}
