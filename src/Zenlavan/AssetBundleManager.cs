using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zenlavan
{
	/// <summary>
	/// Keeps the loaded asset bundles by file, so a bundle is loaded once while it lives
	/// </summary>
	public class AssetBundleManager : SingletonGO<AssetBundleManager>
	{
		// When on, bundles opened only to take a prefab are released right after
		public bool EnabledAutoRelease { get; set; }

		private Dictionary<string, AssetBundleHandle> _handles = new Dictionary<string, AssetBundleHandle>();
		private HashSet<string> _loading = new HashSet<string>();

		public bool IsLoaded( string path )
		{
			AssetBundleHandle handle;
			return _handles.TryGetValue( path, out handle ) && !handle.IsDestroyed;
		}

		/// <summary>
		/// Ends with the AssetBundleHandle of the file, or null when it can't be loaded
		/// </summary>
		public EnhancedEnumerator LoadAssetBundle( string bundleId, string path )
		{
			return _LoadAssetBundle( bundleId, path ).AsEnhanced();
		}

		private IEnumerator _LoadAssetBundle( string bundleId, string path )
		{
			// A load of the same file already running is waited for and shared
			while( _loading.Contains( path ) ) yield return null;
			AssetBundleHandle handle;
			if( !_handles.TryGetValue( path, out handle ) || handle.IsDestroyed )
			{
				_loading.Add( path );
				AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync( path );
				while( !request.isDone ) yield return null;
				_loading.Remove( path );
				handle = request.assetBundle != null ? new AssetBundleHandle( bundleId, request.assetBundle ) : null;
				if( handle != null ) _handles[path] = handle;
				else DebugLog.PrintWarningZenlavan( "AssetBundle not loaded: {0}", path );
			}
			else
			{
				// A bundle already loaded comes back in the next frame too, as a load from file does
				yield return null;
			}
			yield return new EndEnumerator( handle );
		}

		public void Remove( AssetBundleHandle handle )
		{
			foreach( KeyValuePair<string, AssetBundleHandle> pair in _handles )
			{
				if( pair.Value == handle )
				{
					_handles.Remove( pair.Key );
					return;
				}
			}
		}
	}
}
