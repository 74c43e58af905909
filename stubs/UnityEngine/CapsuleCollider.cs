// Stands in for the Unity engine: UnityEngine.CapsuleCollider.
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
	}
}
