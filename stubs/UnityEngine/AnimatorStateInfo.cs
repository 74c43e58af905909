// Stands in for the Unity engine: UnityEngine.AnimatorStateInfo, of a state that has played through, or of one that
// plays for the length that its controller gives (see Animator).
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		readonly int m_full, m_short;
		readonly float m_time, m_length;

		internal AnimatorStateInfo(string fullPath, float normalizedTime = 1.01f, float length = 1f)
		{
			m_full = Animator.Hash(fullPath);
			m_short = Animator.Hash(fullPath.Substring(fullPath.LastIndexOf('.') + 1));
			m_time = normalizedTime;
			m_length = length;
		}

		public int fullPathHash { get { return m_full; } }
		public int shortNameHash { get { return m_short; } }
		public float normalizedTime { get { return m_time; } }
		public float length { get { return m_length; } }

		public bool IsName(string name)
		{
			int h = Animator.StringToHash(name);
			return h == m_full || h == m_short;
		}
	}
}
