/*
 * Starts Unity asset-bundle loads and unused-asset unloading as coroutine-style enumerators, each
 * wrapped by AsEnhanced. Every public method funnels into an iterator that enters the shared
 * _semaphore, starts the Unity AsyncOperation, yields it, and leaves the semaphore when iteration
 * ends, so all loads and unloads pass through one guard.
 */
using UnityEngine;
using System.Collections;

namespace Zenlavan {
public class ResourceUtility
{
	/// <summary>
	/// Shared by the unload path and every load path, and constructed with a count of int.MaxValue.
	/// </summary>
	private static Semaphore _semaphore = new Semaphore (int.MaxValue);
	
	public static EnhancedEnumerator SafeUnloadUnusedAssets()
	{
		return _SafeUnloadUnusedAssets ().AsEnhanced ();
	}
	
		private static IEnumerator _SafeUnloadUnusedAssets()
	{
		// The entry is held across the yield and released only when the enumerator finishes or is
		// disposed.
		using (_semaphore.AutoEntry ()) {
			AsyncOperation async = Resources.UnloadUnusedAssets ();
			yield return async;
		}
	}
	
	/// <summary>
	/// Each overload only chooses which AssetBundle call the lambda makes; the lambda captures
	/// assetBundle and name and runs later, inside the guarded section.
	/// </summary>
	public static EnhancedEnumerator SafeLoadAssetAsync (AssetBundle assetBundle, string name)
	{
		return safeLoadAssetCommonAsync<AssetBundleRequest> (() => assetBundle.LoadAssetAsync (name));
	}
	
	public static EnhancedEnumerator SafeLoadAssetAsync<T> (AssetBundle assetBundle, string name)
	{
		return safeLoadAssetCommonAsync<AssetBundleRequest> (() => assetBundle.LoadAssetAsync<T> (name));
	}
	
	public static EnhancedEnumerator SafeLoadAssetAsync (AssetBundle assetBundle, string name, System.Type type)
	{
		return safeLoadAssetCommonAsync<AssetBundleRequest> (() => assetBundle.LoadAssetAsync (name, type));
	}
	
	public static EnhancedEnumerator SafeLoadAssetWithSubAssetsAsync (AssetBundle assetBundle, string name)
	{
		return safeLoadAssetCommonAsync<AssetBundleRequest> (() => assetBundle.LoadAssetWithSubAssetsAsync (name));
	}
	
	public static EnhancedEnumerator SafeLoadAssetWithSubAssetsAsync<T> (AssetBundle assetBundle, string name)
	{
		return safeLoadAssetCommonAsync<AssetBundleRequest> (() => assetBundle.LoadAssetWithSubAssetsAsync<T> (name));
	}
	
	public static EnhancedEnumerator SafeLoadAssetWithSubAssetsAsync (AssetBundle assetBundle, string name, System.Type type)
	{
		return safeLoadAssetCommonAsync<AssetBundleRequest> (() => assetBundle.LoadAssetWithSubAssetsAsync (name, type));
	}
	
	public static EnhancedEnumerator SafeLoadAllAssetsAsync (AssetBundle assetBundle)
	{
		return safeLoadAssetCommonAsync<AssetBundleRequest> (() => assetBundle.LoadAllAssetsAsync ());
	}
	
	public static EnhancedEnumerator SafeLoadAllAssetsAsync<T> (AssetBundle assetBundle)
	{
		return safeLoadAssetCommonAsync<AssetBundleRequest> (() => assetBundle.LoadAllAssetsAsync<T> ());
	}
	
	public static EnhancedEnumerator SafeLoadAllAssetsAsync (AssetBundle assetBundle, System.Type type)
	{
		return safeLoadAssetCommonAsync<AssetBundleRequest> (() => assetBundle.LoadAllAssetsAsync (type));
	}
		
	private static EnhancedEnumerator safeLoadAssetCommonAsync<T> (System.Func<T> func) where T : AsyncOperation
	{
		return _safeLoadAssetCommonAsync (func).AsEnhanced ();
	}
	
	/// <summary>
	/// Being an iterator, nothing here runs until the first MoveNext, so func is called only after
	/// the semaphore entry and the Unity request starts inside it.
	/// </summary>
	private static IEnumerator _safeLoadAssetCommonAsync<T> (System.Func<T> func) where T : AsyncOperation
	{
		using (_semaphore.AutoEntry ()) {
			var request = func ();
			yield return request;
		}
	}
}
}
