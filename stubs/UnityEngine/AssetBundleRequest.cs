// Stands in for the Unity engine: UnityEngine.AssetBundleRequest, done in the next frame.
namespace UnityEngine
{
	public class AssetBundleRequest : AsyncOperation
	{
		Object[] m_assets;

		internal AssetBundleRequest(Object[] assets) : base(op => true)
		{
			m_assets = assets;
		}

		public Object asset
		{
			get { return m_assets.Length > 0 ? m_assets[0] : null; }
		}

		public Object[] allAssets
		{
			get { return m_assets; }
		}
	}
}
