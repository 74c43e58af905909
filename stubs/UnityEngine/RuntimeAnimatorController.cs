// Stands in for the Unity engine: UnityEngine.RuntimeAnimatorController. There are no clips.
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips
		{
			get { return new AnimationClip[0]; }
		}
	}
}
