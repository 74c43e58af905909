using UObject = UnityEngine.Object;

namespace Zenlavan
{
	/// <summary>
	/// A loaded asset bundle and the assets taken from it
	/// </summary>
	public abstract class AssetBundleHandleBase
	{
		// The bundle name the handle was loaded by
		public string BundleId { get; protected set; }

		public abstract bool IsDestroyed { get; }

		// null when the asset is missing
		public abstract AssetBundleAssetObject LoadAsset<T>( string name ) where T : UObject;

		// Ends with an AssetBundleAssetObject, or null when the asset is missing
		public abstract EnhancedEnumerator LoadAssetAsync<T>( string name ) where T : UObject;

		// Unloads the bundle; unloadAllLoadedObjects also destroys the assets taken from it
		public abstract void UnloadAssets( bool unloadAllLoadedObjects = false );
	}
}
