/*
 * Wraps a loaded AssetBundle and loads assets from it, synchronously or through a coroutine, each
 * returned as an AssetBundleAssetObject that carries this handle. Unloading releases the bundle,
 * clears the reference so that IsDestroyed becomes true, and removes the handle from
 * AssetBundleManager. After that, both load paths return null without touching the bundle.
 */
using System.Collections;
using UnityEngine;
using UObject = UnityEngine.Object;

namespace Zenlavan
{
	/// <summary>
	/// Handle over an engine AssetBundle
	/// </summary>
	public class AssetBundleHandle : AssetBundleHandleBase
	{
		private AssetBundle _bundle;

		public AssetBundleHandle( string bundleId, AssetBundle bundle )
		{
			BundleId = bundleId;
			_bundle = bundle;
		}

		public override bool IsDestroyed { get { return _bundle == null; } }

		public override AssetBundleAssetObject LoadAsset<T>( string name )
		{
			T asset = IsDestroyed ? null : _bundle.LoadAsset<T>( name );
			return asset != null ? new AssetBundleAssetObject( asset, this ) : null;
		}

		public override EnhancedEnumerator LoadAssetAsync<T>( string name )
		{
			return _LoadAssetAsync<T>( name ).AsEnhanced();
		}

		private IEnumerator _LoadAssetAsync<T>( string name ) where T : UObject
		{
			UObject asset = null;
			if( !IsDestroyed )
			{
				AssetBundleRequest request = _bundle.LoadAssetAsync<T>( name );
				while( !request.isDone ) yield return null;
				asset = request.asset;
			}
			// The result is handed back by yielding an EndEnumerator, which holds null when the
			// asset is missing or the handle was already destroyed.
			yield return new EndEnumerator( asset != null ? new AssetBundleAssetObject( asset, this ) : null );
		}

		public override void UnloadAssets( bool unloadAllLoadedObjects = false )
		{
			// A second call does nothing because _bundle is already null.
			if( IsDestroyed ) return;
			_bundle.Unload( unloadAllLoadedObjects );
			_bundle = null;
			if( AssetBundleManager.IsInstance ) AssetBundleManager.Instance.Remove( this );
		}
	}
}
