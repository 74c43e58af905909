// Stands in for the Unity engine: UnityEngine.BoxCollider.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
	}
}
