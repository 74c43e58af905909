// Stands in for the Unity engine: UnityEngine.SceneManagement.Scene.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal int m_handle;
		internal string m_name;

		public string name
		{
			get { return m_name; }
		}
	}
}
