// Stands in for the Unity engine: UnityEngine.Rigidbody. There is no physics.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public void WakeUp()
		{
		}
	}
}
