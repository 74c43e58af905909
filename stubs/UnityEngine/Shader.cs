// Stands in for the Unity engine: UnityEngine.Shader. There are no shader assets: Find gives a blank one of that name.
namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}

		public static void SetGlobalColor(string propertyName, Color color)
		{
		}
	}
}
