using UObject = UnityEngine.Object;

namespace Zenlavan
{
	/// <summary>
	/// An asset taken from a bundle, with the handle of that bundle
	/// </summary>
	public class AssetBundleAssetObject
	{
		public AssetBundleAssetObject( UObject asset, AssetBundleHandleBase handle )
		{
			Asset = asset;
			Handle = handle;
		}

		public UObject Asset { get; private set; }
		public AssetBundleHandleBase Handle { get; private set; }
	}
}
