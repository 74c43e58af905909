// Stands in for the Unity engine: UnityEngine.Behaviour, a component that can be enabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				bool was = isActiveAndEnabled;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && was != isActiveAndEnabled && m_go != null && m_go.live && mb.m_awoken)
					mb.Message(value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_enabled && m_go != null && m_go.activeInHierarchy; }
		}
	}
}
