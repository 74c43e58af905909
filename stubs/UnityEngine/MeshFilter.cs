// Stands in for the Unity engine: UnityEngine.MeshFilter.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh mesh;
	}
}
