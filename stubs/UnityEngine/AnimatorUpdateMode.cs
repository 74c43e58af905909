// Stands in for the Unity engine: UnityEngine.AnimatorUpdateMode.
namespace UnityEngine
{
	public enum AnimatorUpdateMode
	{
		Normal,
		AnimatePhysics,
		UnscaledTime
	}
}
