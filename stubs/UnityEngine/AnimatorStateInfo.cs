// Stands in for the Unity engine: UnityEngine.AnimatorStateInfo, of a state that has played through (see Animator).
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		readonly int m_full, m_short;

		internal AnimatorStateInfo(string fullPath)
		{
			m_full = Animator.Hash(fullPath);
			m_short = Animator.Hash(fullPath.Substring(fullPath.LastIndexOf('.') + 1));
		}

		public int fullPathHash { get { return m_full; } }
		public int shortNameHash { get { return m_short; } }
		public float normalizedTime { get { return 1.01f; } }
		public float length { get { return 1f; } }

		public bool IsName(string name)
		{
			int h = Animator.StringToHash(name);
			return h == m_full || h == m_short;
		}
	}
}
