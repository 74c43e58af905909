// Stands in for the Unity engine: UnityEngine.AssetBundleCreateRequest, done in the next frame.
namespace UnityEngine
{
	public class AssetBundleCreateRequest : AsyncOperation
	{
		AssetBundle m_bundle;

		internal AssetBundleCreateRequest(AssetBundle bundle) : base(op => true)
		{
			m_bundle = bundle;
		}

		public AssetBundle assetBundle
		{
			get { return m_bundle; }
		}
	}
}
