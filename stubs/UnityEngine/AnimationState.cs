// Stands in for the Unity engine: UnityEngine.AnimationState, kept by a legacy Animation.
namespace UnityEngine
{
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public int layer;
		public WrapMode wrapMode;

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		public static implicit operator bool(AnimationState s)
		{
			return (object)s != null;
		}
	}
}
