/*
 * Downloads one listed file for DownloadPackFileManager. It first takes a semaphore entry and
 * holds it until the file is done or fails, then waits out PauseDownload. It builds the path under
 * LibraryCaches with makeFilename and downloads the file there. Progress and file completion go to
 * the optional notification, whose coroutines run inline, so the download waits for them.
 */
using System.Collections;
using System.IO;

namespace Zenlavan
{
	public partial class DownloadPackFileManager
	{
		/// <summary>
		/// Downloads one listed file into the group's cache folder, at most
		/// PARALLEL_DOWNLOAD_COUNT at a time. A failure sets ErrorDownload, and files not yet
		/// started are then skipped.
		/// </summary>
		private IEnumerator downloadFile( string group, string url, string versionInfo, DownloadFileData filedata, IDownloadNotification notification )
		{
			Semaphore.AutoEntry autoEntry = null;
			{
				// The entry arrives through the callback; the loop yields until then.
				IEnumerator _coroutine = semaphore.AsEnhanced( (entry) => autoEntry = entry, 1 );
				while( _coroutine.MoveNext() )
				{
					yield return _coroutine.Current;
				}
			}

			// Leaving this block, by yield break too, disposes autoEntry.
			using( autoEntry )
			{
				while( PauseDownload )
				{
					yield return null;
				}
				// It is checked after the pause, so a failure elsewhere stops files still waiting
				// for a slot.
				if( ErrorDownload ) yield break;

				string writeFilename = FileManager.GetPathFromDataPath( FileManager.DataPath.LibraryCaches, makeFilename( group, filedata.Name ) );
				FileManager.CreateDirectory( FileManager.DataPath.LibraryCaches, Path.GetDirectoryName( writeFilename ) );
				using( WebDownload webDownload = FileManager.CreateWebDownload( url + "/" + filedata.Name + versionInfo, writeFilename ) )
				{
					// Progress is reported whenever the received count changes, the final count included
					long currentBytes = -1;
					while( true )
					{
						// IsCompleted is read before the count, so the final count is still
						// reported before the loop breaks.
						bool completed = webDownload.IsCompleted;
						long receivedBytes = webDownload.Progress_ReceivedBytes;
						if( notification != null && currentBytes != receivedBytes )
						{
							currentBytes = receivedBytes;
							EnhancedEnumerator _coroutine = notification.NotificationProgress( group, filedata, (int)currentBytes );
							while( _coroutine.MoveNext() )
							{
								yield return _coroutine.Current;
							}
						}
						if( completed ) break;
						yield return null;
					}

					if( webDownload.IsError )
					{
						DebugLog.PrintWarningZenlavan( "LoadError: {0}\n{1}", webDownload.ErrorMessage, filedata.Name );
						ErrorDownload = true;
						yield break;
					}
				}

				if( notification != null )
				{
					EnhancedEnumerator _coroutine = notification.NotificationFileProgress( group, filedata );
					while( _coroutine.MoveNext() )
					{
						yield return _coroutine.Current;
					}
				}
			}
		}
	}
}
