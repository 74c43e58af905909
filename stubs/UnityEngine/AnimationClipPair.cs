// Stands in for the Unity engine: UnityEngine.AnimationClipPair.
namespace UnityEngine
{
	public class AnimationClipPair
	{
		public AnimationClip originalClip;
		public AnimationClip overrideClip;
	}
}
