// Stands in for the Unity engine: UnityEngine.AnimatorControllerParameter.
namespace UnityEngine
{
	public class AnimatorControllerParameter
	{
		public string name;
	}
}
