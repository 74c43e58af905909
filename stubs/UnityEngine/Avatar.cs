// Stands in for the Unity engine: UnityEngine.Avatar.
namespace UnityEngine
{
	public class Avatar : Object
	{
	}
}
