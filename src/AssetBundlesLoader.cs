using UnityEngine;

/// <summary>
/// Loads one asset of a bundle in the pack group asynchronously
/// </summary>
public class AssetBundlesLoader
{
	public class ReqFile
	{
		public AssetBundle Bundle;
		public AssetBundleRequest Request;

		public bool isDone { get { return Request.isDone; } }
		public bool isError { get { return Request.isDone && Request.asset == null; } }
	}

	/// <summary>
	/// null when the bundle can't be loaded; fromPack false takes path as the bundle file itself
	/// </summary>
	public static ReqFile LoadAsync<T>( string path, string assetName, bool fromPack ) where T : Object
	{
		AssetBundle bundle = AssetBundle.LoadFromFile( fromPack ? Zenlavan.ResourceLoader.GetBundlePath( null, path ) : path );
		if( bundle == null ) return null;
		ReqFile req = new ReqFile();
		req.Bundle = bundle;
		req.Request = bundle.LoadAssetAsync<T>( assetName );
		return req;
	}

	// Unloads the bundle; the loaded asset stays
	public static void Unload( ReqFile req )
	{
		if( req != null && req.Bundle != null ) req.Bundle.Unload( false );
	}
}
