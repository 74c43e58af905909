// Stands in for the Unity engine: UnityEngine.Collider. There is no physics; the settings are kept.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}
}
