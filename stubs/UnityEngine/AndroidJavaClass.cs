// Stands in for the Unity engine: UnityEngine.AndroidJavaClass, a Java class reached through the empty bridge.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
