// Stands in for the Unity engine: UnityEngine.AnimatorOverrideController. It keeps its controller and pairs.
namespace UnityEngine
{
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		AnimationClipPair[] m_clips = new AnimationClipPair[0];

		public RuntimeAnimatorController runtimeAnimatorController;

		// A copy, as in Unity: changes reach the controller only when the array is set back.
		public AnimationClipPair[] clips
		{
			get { return System.Array.ConvertAll(m_clips, p => new AnimationClipPair { originalClip = p.originalClip, overrideClip = p.overrideClip }); }
			set { m_clips = value ?? new AnimationClipPair[0]; }
		}
	}
}
