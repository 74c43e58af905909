/*
 * Runs group downloads through the DownloadPackFileManager singleton and serves the downloaded
 * files from LibraryCaches by group and file id. A setup registers a GroupProgress for the group,
 * then answers the downloader's notifications by turning per-file byte counts into group totals
 * for the caller's IPackFileProgress. Reads go through a per-group byte cache: the first read of a
 * file id loads it from disk and later reads return the same array. Each finished setup clears its
 * group's cache, so reads after a download see the new files; every notification answer ends true.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Zenlavan
{
	/// <summary>
	/// Pack groups: downloads a group's files from outside (through DownloadPackFileManager)
	/// into &lt;lib&gt;/&lt;group&gt;/ and reads them back by file id, keeping what was read per group
	/// </summary>
	public class PackFileManager : Singleton<PackFileManager>, ISingleton, DownloadPackFileManager.IDownloadNotification
	{
		/// <summary>
		/// Progress of a group's setup
		/// </summary>
		public interface IPackFileProgress
		{
			void ProgressStartUpdate( string group, List<DownloadPackFileManager.DownloadFileData> filelist );
			// Downloaded bytes of the group
			void ProgressUpdate( string group, int current, int total );
			// Downloaded files of the group
			void ProgressFileUpdate( string group, int current, int total );
			void ProgressUnfileUpdate( string group, DownloadPackFileManager.UnfileProgressType type, long current, long total );
		}

		private class GroupProgress
		{
			public IPackFileProgress progress;
			/// <summary>
			/// Last byte count reported for each file name, so each new report adds only its
			/// difference to currentBytes.
			/// </summary>
			public Dictionary<string, long> fileBytes = new Dictionary<string, long>();
			public long currentBytes;
			public long totalBytes;
			public int fileCount;
			public int fileDone;
		}

		private Dictionary<string, GroupProgress> _progress = new Dictionary<string, GroupProgress>();
		/// <summary>
		/// Group, then file id, to the bytes read; callers share these arrays with the cache.
		/// </summary>
		private Dictionary<string, Dictionary<string, byte[]>> _caches = new Dictionary<string, Dictionary<string, byte[]>>();

		/// <summary>
		/// Downloads the group's files that are missing or changed; ends with true when complete.
		/// DownloadPackFileManager.LoadStatus tells the outcome.
		/// </summary>
		public EnhancedEnumerator LoadSetupFromOuter( string group, string url, string versionUrl, string fileListName, IPackFileProgress progress, PackLoaderOption packLoaderOption = null )
		{
			return _LoadSetupFromOuter( group, url, versionUrl, fileListName, progress, packLoaderOption ).AsEnhanced();
		}

		private IEnumerator _LoadSetupFromOuter( string group, string url, string versionUrl, string fileListName, IPackFileProgress progress, PackLoaderOption packLoaderOption )
		{
			DownloadPackFileManager downloader = SingletonGO<DownloadPackFileManager>.GetInstance();
			GroupProgress groupProgress = new GroupProgress();
			groupProgress.progress = progress;
			// Replaces any earlier progress of the group, so notifications for it go to this
			// setup's callback from now on.
			_progress[group] = groupProgress;

			// One load runs at a time; a running one is waited for
			while( !downloader.LoadURL( group, url, versionUrl, fileListName, this, packLoaderOption ) )
			{
				yield return null;
			}
			// Waits while the status is LOADING; any other status ends the wait.
			while( downloader.LoadStatus == DownloadPackFileManager.LoadStatusType.LOADING )
			{
				yield return null;
			}
			// The group's cache is dropped whether the load completed or not.
			ClearCacheGroup( group );
			yield return new EndEnumerator( downloader.LoadStatus == DownloadPackFileManager.LoadStatusType.COMPLETED );
		}

		/// <summary>
		/// Ends with the bytes of the group's file fileId, or null when there is none
		/// </summary>
		public EnhancedEnumerator GetDataFromFileId( string group, string fileId )
		{
			return _GetDataFromFileId( group, fileId ).AsEnhanced();
		}

		private IEnumerator _GetDataFromFileId( string group, string fileId )
		{
			Dictionary<string, byte[]> cache;
			byte[] data = null;
			// A cache hit returns without touching the disk; files that could not be read are
			// never cached, so each later request tries the disk again.
			if( _caches.TryGetValue( group, out cache ) && cache.TryGetValue( fileId, out data ) )
			{
				yield return new EndEnumerator( data );
				yield break;
			}

			// The file is looked for at <lib>/<group>/<fileId>, and the handle is disposed once
			// the read has finished.
			using( FileHandle file = FileManager.CreateHandle( FileManager.DataPath.LibraryCaches, Path.Combine( group, fileId ), false ) )
			{
				if( file != null && file.Exists )
				{
					EnhancedEnumerator coroutine = IOUtility.OpenReadCloseFileAsync( file );
					while( coroutine.MoveNext() ) yield return coroutine.Current;
					data = coroutine.Current as byte[];
				}
			}
			if( data != null )
			{
				// cache is null only when the group had no entry, as TryGetValue sets it to null
				// on a miss.
				if( cache == null ) _caches[group] = cache = new Dictionary<string, byte[]>();
				cache[fileId] = data;
			}
			yield return new EndEnumerator( data );
		}

		// Drops what was read of the group
		public void ClearCacheGroup( string group )
		{
			_caches.Remove( group );
		}

		#region IDownloadNotification

		EnhancedEnumerator DownloadPackFileManager.IDownloadNotification.NotificationStartDownload( string group, List<DownloadPackFileManager.DownloadFileData> filelist )
		{
			GroupProgress p = getProgress( group );
			p.fileBytes.Clear();
			p.currentBytes = 0;
			p.totalBytes = 0;
			// The group total is the sum of the listed sizes, for example 300 and 700 give 1000.
			foreach( DownloadPackFileManager.DownloadFileData filedata in filelist ) p.totalBytes += filedata.Size;
			p.fileCount = filelist.Count;
			p.fileDone = 0;
			if( p.progress != null ) p.progress.ProgressStartUpdate( group, filelist );
			return result( true );
		}

		EnhancedEnumerator DownloadPackFileManager.IDownloadNotification.NotificationProgress( string group, DownloadPackFileManager.DownloadFileData filedata, int current )
		{
			GroupProgress p = getProgress( group );
			long last;
			p.fileBytes.TryGetValue( filedata.Name, out last );
			p.fileBytes[filedata.Name] = current;
			// Reports are taken as running counts per file: file A reporting 200 and then 500
			// raises the group count by 200 and then by 300.
			p.currentBytes += current - last;
			// The long totals are narrowed to int for the callback.
			if( p.progress != null ) p.progress.ProgressUpdate( group, (int)p.currentBytes, (int)p.totalBytes );
			return result( true );
		}

		EnhancedEnumerator DownloadPackFileManager.IDownloadNotification.NotificationFileProgress( string group, DownloadPackFileManager.DownloadFileData filedata )
		{
			GroupProgress p = getProgress( group );
			// Counts notifications, not distinct files, so a file reported twice is counted twice.
			++p.fileDone;
			if( p.progress != null ) p.progress.ProgressFileUpdate( group, p.fileDone, p.fileCount );
			return result( true );
		}

		EnhancedEnumerator DownloadPackFileManager.IDownloadNotification.NotificationUnfileProgress( string group, DownloadPackFileManager.UnfileProgressType type, long current, long total )
		{
			GroupProgress p = getProgress( group );
			if( p.progress != null ) p.progress.ProgressUnfileUpdate( group, type, current, total );
			return result( true );
		}

		EnhancedEnumerator DownloadPackFileManager.IDownloadNotification.NotificationCompleteDownload( string group, DownloadPackFileManager.DownloadFileData filedata, bool error )
		{
			// Per-file completion and errors are not tracked; the notification is only answered
			// true.
			return result( true );
		}

		EnhancedEnumerator DownloadPackFileManager.IDownloadNotification.NotificationComplete( string group, List<DownloadPackFileManager.DownloadFileData> filelist, PackLoaderOption packLoaderOption )
		{
			return result( true );
		}

		#endregion

		private GroupProgress getProgress( string group )
		{
			GroupProgress p;
			// A group that was not set up here gets an entry with no callback, so its
			// notifications are counted but passed to no one.
			if( !_progress.TryGetValue( group, out p ) ) _progress[group] = p = new GroupProgress();
			return p;
		}

		/// <summary>
		/// Notifications are answered with an enumerator whose one value is the given result.
		/// </summary>
		private static EnhancedEnumerator result( bool value )
		{
			return _result( value ).AsEnhanced();
		}

		private static IEnumerator _result( bool value )
		{
			yield return new EndEnumerator( value );
		}
	}
}
