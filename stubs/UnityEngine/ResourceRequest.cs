// Stands in for the Unity engine: UnityEngine.ResourceRequest, done in the next frame.
namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		Object m_asset;

		internal ResourceRequest(Object asset) : base(op => true)
		{
			m_asset = asset;
		}

		public Object asset
		{
			get { return m_asset; }
		}
	}
}
