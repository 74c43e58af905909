// Stands in for the Unity engine: UnityEngine.SphereCollider.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}
}
