// Stands in for the Unity engine: UnityEngine.GUIStyle.
namespace UnityEngine
{
	public class GUIStyle
	{
	}
}
