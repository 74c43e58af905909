// Stands in for the Unity engine: UnityEngine.AnimationClip. There are no clip assets: a clip has a name and a length
// when a controller's asset data gives them (see RuntimeAnimatorController), else none.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		readonly float m_length;

		public AnimationClip()
		{
		}

		internal AnimationClip(string name, float length)
		{
			m_name = name;
			m_length = length;
		}

		public float length
		{
			get { return m_length; }
		}

		public void SampleAnimation(GameObject go, float time)
		{
		}
	}
}
