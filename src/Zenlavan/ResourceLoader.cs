using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UObject = UnityEngine.Object;

namespace Zenlavan
{
	/// <summary>
	/// Loads prefabs and sprites from Resources and asset bundles from the downloaded pack group
	/// </summary>
	public static class ResourceLoader
	{
		// Pack group whose downloaded files hold the asset bundles
		public static string PackGroup = string.Empty;

		// File of a bundle: <lib>/<group>/<bundle name in lower case, as the engine names bundles>
		public static string GetBundlePath( string group, string bundleName )
		{
			return FileManager.GetPathFromDataPath( FileManager.DataPath.LibraryCaches, Path.Combine( group ?? PackGroup, bundleName.ToLowerInvariant() ) );
		}

		/// <summary>
		/// Ends with the AssetBundleHandleBase of the bundle, or null
		/// </summary>
		public static EnhancedEnumerator LoadAssetBundlePPF( string bundleName )
		{
			return LoadAssetBundlePPF( null, bundleName );
		}

		// group null: PackGroup
		public static EnhancedEnumerator LoadAssetBundlePPF( string group, string bundleName )
		{
			return SingletonGO<AssetBundleManager>.GetInstance().LoadAssetBundle( bundleName, GetBundlePath( group, bundleName ) );
		}

		/// <summary>
		/// Ends with a GameObject made under parent when instantiate is on (when not given: when a parent
		/// is given); otherwise with the AssetBundleAssetObject of the prefab. null when it can't be loaded.
		/// </summary>
		public static EnhancedEnumerator LoadPrefab( string bundleName, string prefabName, Transform parent = null, bool? instantiate = null )
		{
			return _LoadPrefab( bundleName, prefabName, parent, instantiate ).AsEnhanced();
		}

		// Prefab loads running on each bundle file that one of them opened: the last of them to end releases it
		private static Dictionary<string, int> s_opened = new Dictionary<string, int>();

		// Ends a load on a bundle that the loads opened; true for the last of them
		private static bool endOpened( string path )
		{
			if( --s_opened[path] > 0 ) return false;
			s_opened.Remove( path );
			return true;
		}

		private static IEnumerator _LoadPrefab( string bundleName, string prefabName, Transform parent, bool? instantiate )
		{
			AssetBundleManager manager = SingletonGO<AssetBundleManager>.GetInstance();
			string path = GetBundlePath( null, bundleName );
			int running;
			bool opened = s_opened.TryGetValue( path, out running ) || !manager.IsLoaded( path );
			if( opened ) s_opened[path] = running + 1;
			EnhancedEnumerator coroutine = LoadAssetBundlePPF( bundleName );
			while( coroutine.MoveNext() ) yield return coroutine.Current;
			AssetBundleHandleBase handle = coroutine.Current as AssetBundleHandleBase;
			if( handle == null )
			{
				if( opened ) endOpened( path );
				yield return new EndEnumerator( null );
				yield break;
			}

			coroutine = handle.LoadAssetAsync<GameObject>( prefabName );
			while( coroutine.MoveNext() ) yield return coroutine.Current;
			AssetBundleAssetObject assetObject = coroutine.Current as AssetBundleAssetObject;
			object result = assetObject;
			if( assetObject != null && ( instantiate ?? parent != null ) )
			{
				GameObject instance = UObject.Instantiate( assetObject.Asset as GameObject, parent, false );
				// The instance keeps the prefab's name, by which the scenes look it up.
				instance.name = assetObject.Asset.name;
				result = instance;
			}
			if( opened && endOpened( path ) && manager.EnabledAutoRelease ) handle.UnloadAssets( false );
			yield return new EndEnumerator( result );
		}

		/// <summary>
		/// Ends with the prefab path/name from Resources, or an instance of it under parent
		/// when instantiate is on; null when missing
		/// </summary>
		public static EnhancedEnumerator LoadPrefabFromResources( string path, string prefabName, Transform parent = null, bool instantiate = false )
		{
			return _LoadPrefabFromResources( path, prefabName, parent, instantiate ).AsEnhanced();
		}

		private static IEnumerator _LoadPrefabFromResources( string path, string prefabName, Transform parent, bool instantiate )
		{
			GameObject prefab = Resources.Load<GameObject>( path.TrimEnd( '/' ) + "/" + prefabName );
			if( prefab == null ) DebugLog.PrintWarningZenlavan( "Resources not found: {0}/{1}", path, prefabName );
			else if( instantiate ) prefab = UObject.Instantiate( prefab, parent, false );
			yield return new EndEnumerator( prefab );
		}

		// Sprite spriteName of the sprite sheet path/atlasName in Resources; null when missing
		public static Sprite LoadSpriteFromResources( string path, string atlasName, string spriteName )
		{
			foreach( Sprite sprite in Resources.LoadAll<Sprite>( path.TrimEnd( '/' ) + "/" + atlasName ) )
			{
				if( sprite.name == spriteName ) return sprite;
			}
			return null;
		}
	}
}
