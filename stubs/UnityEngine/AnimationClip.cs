// Stands in for the Unity engine: UnityEngine.AnimationClip. There are no clip assets; it has no length.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length
		{
			get { return 0f; }
		}

		public void SampleAnimation(GameObject go, float time)
		{
		}
	}
}
