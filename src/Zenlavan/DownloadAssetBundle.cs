/*
 * Loads one asset bundle through a coroutine. _Load builds the cache path from CachesPath, group,
 * dir and filename, and downloads the file there unless a cached copy exists and the option allows
 * it. It then asks AssetBundleManager to load the bundle from that path. The Notification
 * callbacks report the start, byte progress and any error. The Result carries the handle or an
 * error text; it goes to completeCallback and is also the coroutine's end value.
 */
using System;
using System.Collections;
using System.IO;

namespace Zenlavan
{
	/// <summary>
	/// Downloads one asset bundle into a cache folder (unless cached) and loads it
	/// </summary>
	public static class DownloadAssetBundle
	{
		public enum ProgressType
		{
			Download,
		}

		public class Notification
		{
			public Notification( string url, string md5Url, string suffix, string cachesPath, DownloadResourceManager.DownloadOption option,
				Action<string> startCallback, Action<ProgressType, long, long> progressCallback, Action<string> errorCallback, PackUtility.Version version )
			{
				URL = url;
				Suffix = suffix;
				CachesPath = cachesPath;
				Option = option;
				StartCallback = startCallback;
				ProgressCallback = progressCallback;
				ErrorCallback = errorCallback;
			}

			public string URL { get; private set; }
			public string Suffix { get; private set; }
			public string CachesPath { get; private set; }
			public DownloadResourceManager.DownloadOption Option { get; private set; }
			public Action<string> StartCallback { get; private set; }
			public Action<ProgressType, long, long> ProgressCallback { get; private set; }
			public Action<string> ErrorCallback { get; private set; }
		}

		public class Result
		{
			public AssetBundleHandleBase Handle;
			public string Error;
		}

		/// <summary>
		/// Ends with the Result, which is also handed to completeCallback
		/// </summary>
		public static EnhancedEnumerator Load( string filename, string group, string dir, Notification notification, Action<Result> completeCallback = null )
		{
			return _Load( filename, group, dir, notification, completeCallback ).AsEnhanced();
		}

		private static IEnumerator _Load( string filename, string group, string dir, Notification notification, Action<Result> completeCallback )
		{
			Result result = new Result();
			string path = Path.Combine( notification.CachesPath, group, dir, filename );
			DownloadResourceManager.DownloadOption option = notification.Option;
			// Any one of NoCache, ForceDownload or UpdateCache makes an existing file download
			// again. With all three false, a present file is loaded straight from disk and no
			// start or progress callback fires.
			bool cached = File.Exists( path ) && !option.NoCache && !option.ForceDownload && !option.UpdateCache;
			if( !cached )
			{
				if( notification.StartCallback != null ) notification.StartCallback( filename );
				Directory.CreateDirectory( Path.GetDirectoryName( path ) );
				// With LoadETag the suffix is sent as a query value, so suffix 3 turns base URL
				// plus a.bundle into base/a.bundle?v=3.
				string url = notification.URL + "/" + filename + ( option.LoadETag ? "?v=" + notification.Suffix : string.Empty );
				using( WebDownload download = FileManager.CreateWebDownload( url, path ) )
				{
					while( !download.IsCompleted )
					{
						if( notification.ProgressCallback != null ) notification.ProgressCallback( ProgressType.Download, download.Progress_ReceivedBytes, download.Progress_TotalBytes );
						yield return null;
					}
					result.Error = download.ErrorMessage;
				}
			}
			// A download error skips loading; a null ErrorMessage counts as success.
			if( result.Error == null )
			{
				EnhancedEnumerator coroutine = SingletonGO<AssetBundleManager>.GetInstance().LoadAssetBundle( filename, path );
				while( coroutine.MoveNext() ) yield return coroutine.Current;
				result.Handle = coroutine.Current as AssetBundleHandleBase;
				// A load that ends with anything but an AssetBundleHandleBase becomes an error.
				if( result.Handle == null ) result.Error = "Can't load " + filename;
			}
			if( result.Error != null && notification.ErrorCallback != null ) notification.ErrorCallback( result.Error );
			if( completeCallback != null ) completeCallback( result );
			yield return new EndEnumerator( result );
		}
	}
}
