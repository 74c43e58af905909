// Stands in for the Unity engine: UnityEngine.Gradient.
namespace UnityEngine
{
	public class Gradient
	{
	}
}
