// Stands in for the Unity engine: UnityEngine.GUISkin.
namespace UnityEngine
{
	public class GUISkin : Object
	{
	}
}
