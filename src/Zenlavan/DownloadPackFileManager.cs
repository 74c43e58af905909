/*
 * Downloads the files named in a remote file list into the local caches folder, skipping any whose
 * size and MD5 already match. LoadURL marks the manager as loading and starts loadProcess, which
 * repeats loadProcessOne until an attempt succeeds or the retry budget runs out, then publishes
 * the outcome through LoadStatus. Each attempt fetches an optional version string, downloads the
 * file list and checks its header, decrypts its body, parses it into a download list, checks free
 * space, runs one coroutine per file and then re-verifies every downloaded file. An optional
 * IDownloadNotification receives progress and can abort at the start, per-file and final steps. A
 * per-file MD5 cache kept beside each data file lets later checks skip hashing.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using SLua;
using Zenlavan;

namespace Zenlavan
{
	/// <summary>
	/// Download pack file manager
	/// </summary>
	public partial class DownloadPackFileManager : SingletonGO<DownloadPackFileManager>
	{
		/// <summary>
		/// File type ID
		/// </summary>
		public static readonly byte[] c_filelistHeadStr = new byte[] { 0x46, 0x4c }; // 'F'+'L'

		//-- Status
		public enum LoadStatusType
		{
			/// <summary>
			/// NONE also serves as the "no error" value of _resultLoadStatus; loadProcess treats an
			/// attempt that leaves it at NONE as a success.
			/// </summary>
			NONE = 0,
			LOADING,
			COMPLETED,
			/// <summary>
			/// The three error values are negative, while NONE, LOADING and COMPLETED are 0, 1 and
			/// 2.
			/// </summary>
			ERROR_DOWNLOAD = unchecked( (int)0xffffffff ),	// -1
			ERROR_ETC = unchecked( (int)0xfffffffe ),		// -2
			ERROR_DISKFULL = unchecked( (int)0xfffffffd ),	// -3
		}

		/// <summary>
		/// Parse file list and make download list resuult
		/// </summary>
		[DoNotToLua]
		public class ResultParseFLDL
		{
			/// <summary>
			/// Pairs the files that still need downloading with every file kept from the list after
			/// filtering; loadProcessOne hands the second list to NotificationComplete.
			/// </summary>
			public ResultParseFLDL( List<DownloadFileData> downloadList, List<DownloadFileData> allFilenameList )
			{
				this.DownloadList = downloadList;
				this.AllFilenameList = allFilenameList;
			}

			public List<DownloadFileData> DownloadList { get; protected set; }
			public List<DownloadFileData> AllFilenameList { get; protected set; }
		}
		/// <summary>
		/// Returns the field itself, so a caller holding it sees it cleared and refilled when a
		/// later load succeeds; failed attempts leave it untouched.
		/// </summary>
		public List<string> LatestDownloadList
		{
			get
			{
				return _latestDownloadList;
			}
		}
		private List<string> _latestDownloadList = new List<string>();

		// Skip flag for download failure
		private bool		_errorDownload;
		private object		_errorDownloadLO		= new object();
		/// <summary>
		/// Cleared just before the per-file downloads start, and set by checkDownloadFiles or by a
		/// per-file completion notification that does not return true; once set, the attempt ends
		/// with ERROR_DOWNLOAD. Each accessor takes its own lock, so reads and writes are
		/// serialised.
		/// </summary>
		private bool ErrorDownload
		{
			get
			{
				lock( _errorDownloadLO )
				{
					return _errorDownload;
				}
			}
			set
			{
				lock( _errorDownloadLO )
				{
					_errorDownload = value;
				}
			}
		}

		// Number of retried downloads
		private int			_downloadRetryTimes		= 3;
		private object		_downloadRetryTimesLO	= new object();
		/// <summary>
		/// Number of extra attempts loadProcess makes after the first; with the default of 3, up to
		/// four attempts run and only the last one is forced past caches.
		/// </summary>
		public int DownloadRetryTimes
		{
			get
			{
				lock( _downloadRetryTimesLO )
				{
					return _downloadRetryTimes;
				}
			}
			set
			{
				lock( _downloadRetryTimesLO )
				{
					_downloadRetryTimes = value;
				}
			}
		}

		// Current retry count
		private int			_currentDownloadRetryTimes;
		private object		_currentDownloadRetryTimesLO	= new object();
		/// <summary>
		/// Counts the retries made so far in the current load; it is reset to 0 when loadProcess
		/// starts and compared with DownloadRetryTimes both to choose forceLoad and to decide when
		/// to stop.
		/// </summary>
		public int CurrentDownloadRetryTimes
		{
			get
			{
				lock( _currentDownloadRetryTimesLO )
				{
					return _currentDownloadRetryTimes;
				}
			}
			private set
			{
				lock( _currentDownloadRetryTimesLO )
				{
					_currentDownloadRetryTimes = value;
				}
			}
		}
		/// <summary>
		/// Increments under the same lock and returns the new count, so the logged value matches
		/// the stored one.
		/// </summary>
		private int incCurrentDownloadRetryTimes()
		{
			lock( _currentDownloadRetryTimesLO )
			{
				return ++_currentDownloadRetryTimes;
			}
		}

		// Download status
		private LoadStatusType _loadStatus;
		private object		_loadStatusLO		= new object();
		/// <summary>
		/// Becomes LOADING in LoadURL, and COMPLETED or the last attempt's error code when
		/// loadProcess ends.
		/// </summary>
		public LoadStatusType LoadStatus
		{
			get
			{
				lock( _loadStatusLO )
				{
					return _loadStatus;
				}
			}
			private set
			{
				lock( _loadStatusLO )
				{
					_loadStatus = value;
				}
			}
		}
		/// <summary>
		/// Result of the latest single attempt. It is reset to NONE before each attempt and set
		/// only on the failure paths of loadProcessOne, so NONE afterwards means success. It has no
		/// lock because only the load coroutine touches it.
		/// </summary>
		private LoadStatusType _resultLoadStatus;

		/// <summary>
		/// Download notification
		/// </summary>
		public interface IDownloadNotification
		{
			/// <summary>
			/// In this class only the results of NotificationStartDownload,
			/// NotificationCompleteDownload and NotificationComplete are checked, and anything
			/// other than a final bool true counts as refusal; NotificationUnfileProgress is run to
			/// its end but its result is ignored.
			/// </summary>
			EnhancedEnumerator NotificationStartDownload( string group, List<DownloadFileData> filelist );			// Return value: true: continue, false: abort, IEnumerator: Wait for processing
			EnhancedEnumerator NotificationCompleteDownload( string group, DownloadFileData filedata, bool error );	// Return value: true: continue, false: abort, IEnumerator: Wait for processing
			EnhancedEnumerator NotificationComplete( string group, List<DownloadFileData> filelist, PackLoaderOption packLoaderOption );							// Return value: true: continue, false: abort, IEnumerator: Wait for processing
			EnhancedEnumerator NotificationProgress( string group, DownloadFileData filedata, int current );
			EnhancedEnumerator NotificationFileProgress( string group, DownloadFileData filedata );
			EnhancedEnumerator NotificationUnfileProgress( string group, UnfileProgressType type, long current, long total );
		}

		/// <summary>
		/// Unfile progress type
		/// </summary>
		public enum UnfileProgressType
		{
			/// <summary>
			/// Tells which phase a NotificationUnfileProgress call reports: bytes of the file list
			/// download, the check of existing cached files, or the verification after download.
			/// </summary>
			FileList,
			CheckFiles,
			CheckDownloadFiles,
		}

		/// <summary>
		/// Download file data
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		[DoNotToLua]
		public struct DownloadFileData
		{
			/// <summary>
			/// Size is an int byte count parsed from the file list, so a listed size above
			/// int.MaxValue fails int.TryParse and stops the parse.
			/// </summary>
			public DownloadFileData( string name, int size, string md5 )
			{
				Name = name;
				Size = size;
				MD5 = md5;
			}

			public string Name { get; private set; }
			public int Size { get; private set; }
			public string MD5 { get; private set; }
		}

		// limit of parallel download
		private const int PARALLEL_DOWNLOAD_COUNT = 10;
		// Semaphore
		private static Semaphore semaphore = new Semaphore(PARALLEL_DOWNLOAD_COUNT);
		// Disable to temporarily stop downloading
		public static bool PauseDownload { get; set; }

		/// <summary>
		/// When false, the cache is neither read nor written, so every file whose size matches is
		/// hashed again on each check; the verification after download hashes in every case.
		/// </summary>
		protected bool _enableMD5Caches = true;
		public bool EnableMD5Caches
		{
			get
			{
				return _enableMD5Caches;
			}
			set
			{
				_enableMD5Caches = value;
			}
		}

		//======================================================================
		//-- Method

		/// <summary>
		/// Start
		/// </summary>
		private void Start()
		{
		}

		/// <summary>
		/// Update
		/// </summary>
		private void Update()
		{
		}

		/// <summary>
		/// URL
		/// </summary>
		/// <param name="group"></param>
		/// <param name="url"></param>
		/// <param name="versionUrl"></param>
		/// <returns></returns>
		public bool LoadURL( string group, string url, string versionUrl, string fileListName, IDownloadNotification notification, PackLoaderOption packLoaderOption = null )
		{
			// The check and the set happen under one lock, so two calls cannot both see a
			// non-LOADING status and start two loads; the second call gets false and starts
			// nothing.
			lock( _loadStatusLO )
			{
				if( _loadStatus == LoadStatusType.LOADING) return false;
				_loadStatus = LoadStatusType.LOADING;
			}
			// Runs as a Unity coroutine on this component, so it stops if the GameObject is
			// deactivated or destroyed.
			StartCoroutine( loadProcess( group, url, versionUrl, fileListName, notification, packLoaderOption ) );

			return true;
		}

		/// <summary>
		/// Parse file list and make download list
		/// </summary>
		/// <param name="fileList"></param>
		/// <param name="filelistText"></param>
		/// <returns></returns>
		[DoNotToLua]
		public EnhancedEnumerator ParseFilelistAndMakeDownloadList( string group, string filelistText, string[] fileList, IDownloadNotification notification )
		{
			// Wraps the parser so that callers can step it and read its result from Current;
			// loadProcessOne treats anything other than a ResultParseFLDL there as an ERROR_ETC
			// failure.
			return _ParseFilelistAndMakeDownloadList( group, filelistText, fileList, notification ).AsEnhanced();
		}

		/// <summary>
		/// Parse file list and make download list
		/// You should set ErrorDownload to true if an error occurs.
		/// </summary>
		/// <param name="fileList"></param>
		/// <param name="filelistText"></param>
		/// <returns></returns>
		protected IEnumerator _ParseFilelistAndMakeDownloadList( string group, string filelistText, string[] fileList, IDownloadNotification notification )
		{
			// Filter
			Dictionary<string, int>	fileListDic = null;
			// A null fileList means no filter. With a filter, only listed names are kept, and
			// Dictionary.Add throws if fileList repeats a name.
			if( fileList != null )
			{
				fileListDic = new Dictionary<string, int>();
				foreach( string filename in fileList )
				{
					fileListDic.Add( filename, 0 );
				}
			}

			// File list
			List<DownloadFileData> filelistDatalist = new List<DownloadFileData>();
			List<DownloadFileData>	allFilenameList = new List<DownloadFileData>();

			// Each nonempty line must be exactly name,size,md5; for example, the line
			// a/b.pack,1024,h gives Name "a/b.pack", Size 1024 and MD5 "h". A wrong column count,
			// a non-numeric size, or a name that is rooted or has a ".." segment stops the whole
			// parse without a result, not just that one line.
			string[] lines = filelistText.Split( '\n' );
			long fileSizeTotal = 0;
			foreach( string line in lines )
			{
				if( line.Length == 0 ) continue;

				string[] column = line.Split( ',' );
				if( column.Length != 3 )
				{
					DebugLog.PrintWarningZenlavan( "Error Filelist ColumnSize: {0}", column.Length );
					yield break;
				}

				// A size that is not a number stops the parse with no result.
				int fileSize;
				if( !int.TryParse( column[1], out fileSize ) )
				{
					DebugLog.PrintWarningZenlavan( "Error Filelist Size: {0}", column[1] );
					yield break;
				}
				DownloadFileData filedata = new DownloadFileData( column[0], fileSize, column[2] );
				if( !isRelativeSubPath( filedata.Name ) )
				{
					DebugLog.PrintWarningZenlavan( "Error Filelist Name: {0}", filedata.Name );
					yield break;
				}

				// Check filter
				if( fileListDic != null )
				{
					if( !fileListDic.ContainsKey( filedata.Name ) ) continue;
				}

				// Both lists receive identical entries: the second is returned in the result,
				// while the first drives the checks below. fileSizeTotal sums only the kept
				// entries and is the total for CheckFiles progress.
				filelistDatalist.Add( filedata );
				allFilenameList.Add( filedata );
				fileSizeTotal += filedata.Size;
			}

			// Check downloaded DataPath/Caches
			List<DownloadFileData> downloadList = new List<DownloadFileData>();
			long fileSizeCurrent = 0;
			// For each entry, a missing file, a size mismatch, a failed hash or an MD5 mismatch
			// puts it on the download list, and a match keeps the local copy. For example, if the
			// list says 2048 bytes and the disk copy has 1500, the file is queued without hashing.
			foreach( DownloadFileData filelistData in filelistDatalist )
			{
				FileHandle file = null;

				// Check size
				{
					EnhancedEnumerator _coroutine = FileManager.OpenFileAsync( FileManager.DataPath.LibraryCaches, makeFilename( group, filelistData.Name ), FileHandle.Access.ReadOnly );
					while( _coroutine.MoveNext() )
					{
						yield return _coroutine.Current;
					}
					file = _coroutine.Current as FileHandle;
				}
				
				// A missing file is queued before the using block is entered, so there is no
				// handle to close.
				if( file == null || !file.Exists )
				{
					downloadList.Add( filelistData );
					continue;
				}

				using( file )
				{
					if( notification != null )
					{
						// Reported before this file's size is added, so the value is the listed
						// size of the files already checked. Missing files never add to it, so the
						// running count can stay below the total until the final report.
						EnhancedEnumerator _coroutine = notification.NotificationUnfileProgress( group, UnfileProgressType.CheckFiles, fileSizeCurrent, fileSizeTotal );
						while( _coroutine.MoveNext() )
						{
							yield return _coroutine.Current;
						}
					}
					int size = filelistData.Size;
					fileSizeCurrent += size;

					// The size is compared before any hashing, so a file of the wrong size costs
					// no MD5 work.
					if( file.FileSize != size )
					{
						downloadList.Add( filelistData );
					}
					else
					{
						// Read Cache
						string md5 = null;
						// A cached hash, when present, is taken as the file's MD5 without
						// rehashing, so the cache has to be rewritten whenever the file changes;
						// checkDownloadFiles does so after each verified download.
						if( _enableMD5Caches )
						{
							EnhancedEnumerator _coroutine = readMD5Cache( group, filelistData.Name );
							while( _coroutine.MoveNext() )
							{
								yield return _coroutine.Current;
							}
							md5 = _coroutine.Current as string;
						}

						// MD5
						bool md5Succeeded = true;
						byte[] makeMD5Bytes = null;
						if( string.IsNullOrEmpty( md5 ) )
						{
							// Hashing runs as a JobManager task that is polled once per frame; on
							// failure the file is queued for download, and md5Succeeded skips the
							// comparison below.
							JobManager.DataTaskFileMD5 task = Singleton<JobManager>.GetInstance( true ).AddCreateDataTaskFileMD5( file );
							while( !task.IsCompleted )
							{
								yield return null;
							}
							if( !task.IsSucceeded )
							{
								DebugLog.PrintWarningZenlavan( "Faild calc MD5 from file: {0}", filelistData.Name );
								downloadList.Add( filelistData );
								md5Succeeded = false;
							}
							else
							{
								md5 = task.MD5;
								makeMD5Bytes = task.MD5Bytes;
							}
						}

						// The comparison is an exact, case-sensitive string match. The cache is
						// written only when the hash was freshly computed (makeMD5Bytes set),
						// never when it came from the cache.
						if( md5Succeeded )
						{
							// Check MD5 sum
							if( filelistData.MD5 != md5 )
							{
								downloadList.Add( filelistData );
							}
							// Write MD5 Cache
							else if( _enableMD5Caches && makeMD5Bytes != null )
							{
								EnhancedEnumerator _coroutine = writeMD5Cache( group, filelistData.Name, makeMD5Bytes );
								while( _coroutine.MoveNext() )
								{
									yield return _coroutine.Current;
								}
							}
						}
					}

					// Close
					{
						// Closed explicitly and asynchronously before the using block disposes the
						// handle.
						EnhancedEnumerator _coroutine = file.CloseAsync();
						while( _coroutine.MoveNext() )
						{
							yield return _coroutine.Current;
						}
					}
				}
			}
			if( notification != null )
			{
				// The final report sends total over total, so the observer sees this phase finish
				// even when missing files kept the running count short.
				EnhancedEnumerator _coroutine = notification.NotificationUnfileProgress( group, UnfileProgressType.CheckFiles, fileSizeTotal, fileSizeTotal );
				while( _coroutine.MoveNext() )
				{
					yield return _coroutine.Current;
				}
			}

			// The result is wrapped in EndEnumerator; loadProcessOne reads it back from Current as
			// ResultParseFLDL.
			yield return new EndEnumerator( new ResultParseFLDL( downloadList, allFilenameList ) );
		}

		/// <summary>
		/// Check the downloaded files
		/// </summary>
		/// <param name="group"></param>
		/// <param name="downloadList"></param>
		/// <param name="notification"></param>
		/// <returns></returns>
		private IEnumerator checkDownloadFiles( string group, List<DownloadFileData> downloadList, IDownloadNotification notification )
		{
			// Caluclate total size
			int fileSizeMax = 0;
			// The total uses the actual on-disk sizes of the downloaded files, while
			// fileSizeCurrent below adds only files whose size matches the list, so the two agree
			// when all sizes match.
			long fileSizeTotal = 0;
			foreach( DownloadFileData filelistData in downloadList )
			{
				int fileSize = IOUtility.GetFileSize( FileManager.GetPathFromDataPath( FileManager.DataPath.LibraryCaches, makeFilename( group, filelistData.Name ) ) );
				fileSizeTotal += fileSize;
				fileSizeMax = Math.Max( fileSizeMax, fileSize );
			}

			// Check loaded
			long fileSizeCurrent = 0;
			// Stops at the first failing file: a missing file, a wrong size, a failed hash or an
			// MD5 mismatch sets ErrorDownload and breaks, so later files are neither checked nor
			// cached.
			foreach( DownloadFileData filelistData in downloadList )
			{
				if( notification != null )
				{
					EnhancedEnumerator _coroutine = notification.NotificationUnfileProgress( group, UnfileProgressType.CheckDownloadFiles, fileSizeCurrent, fileSizeTotal );
					while( _coroutine.MoveNext() )
					{
						yield return _coroutine.Current;
					}
				}

				// Open
				FileHandle file = null;
				{
					EnhancedEnumerator _coroutine = FileManager.OpenFileAsync( FileManager.DataPath.LibraryCaches, makeFilename( group, filelistData.Name ), FileHandle.Access.ReadOnly );
					while( _coroutine.MoveNext() )
					{
						yield return _coroutine.Current;
					}
					file = _coroutine.Current as FileHandle;
				}
				if( file == null || !file.Exists )
				{
					DebugLog.PrintWarningZenlavan( "LoadError(test open)[{0}]", filelistData.Name );
					ErrorDownload = true;
					break;
				}

				// Check size, MD5
				byte[] md5Bytes = null;
				using( file )
				{
					bool	succeeded = false;

					// Size Check
					if( file.FileSize != filelistData.Size )
					{
						DebugLog.PrintWarningZenlavan( "LoadError(test size)[{0}]", filelistData.Name );
					}
					else
					{
						fileSizeCurrent += file.FileSize;

						// MD5
						JobManager.DataTaskFileMD5 task = Singleton<JobManager>.GetInstance( true ).AddCreateDataTaskFileMD5( file );
						while( !task.IsCompleted )
						{
							yield return null;
						}
						if( !task.IsSucceeded || filelistData.MD5 != task.MD5 )
						{
							DebugLog.PrintWarningZenlavan( "LoadError(MD5)[{0}]", filelistData.Name );
						}
						else
						{
							md5Bytes = task.MD5Bytes;
							succeeded = true;
						}
					}

					// Close
					{
						// Closing happens before the failure break, so the handle is closed on
						// every path through the using block.
						EnhancedEnumerator _coroutine = file.CloseAsync();
						while( _coroutine.MoveNext() )
						{
							yield return _coroutine.Current;
						}
					}

					if( !succeeded )
					{
						ErrorDownload = true;
						break;
					}

					// Write MD5 Cache
					if( _enableMD5Caches && md5Bytes != null )
					{
						EnhancedEnumerator _coroutine = writeMD5Cache( group, filelistData.Name, md5Bytes );
						while( _coroutine.MoveNext() )
						{
							yield return _coroutine.Current;
						}
					}
				}
			}
			// Skipped on error, so no completion report is sent for this phase after a failed
			// verification.
			if( notification != null && !ErrorDownload )
			{
				EnhancedEnumerator _coroutine = notification.NotificationUnfileProgress( group, UnfileProgressType.CheckDownloadFiles, fileSizeTotal, fileSizeTotal );
				while( _coroutine.MoveNext() )
				{
					yield return _coroutine.Current;
				}
			}
		}

		/// <summary>
		/// Download one time
		/// </summary>
		private IEnumerator loadProcessOne( string group, string url, string versionUrl, string fileListName, IDownloadNotification notification, bool forceLoad, PackLoaderOption packLoaderOption )
		{
			// Suffix character string
			string suffixStr = WWW.EscapeURL( DateTime.Now.ToString() );

			// Version.txt
			string versionInfo = string.Empty;

			// suffixStr is the current time, URL-escaped and appended to the version request so
			// that each attempt makes a distinct request. The escaped version text becomes the ?v=
			// query on every later URL. If versionUrl is empty, versionInfo stays empty and
			// forceLoad has no effect.
			if( versionUrl != null && 0 < versionUrl.Length )
			{
				using( WWWResources www = FileManager.CreateWWWResources( versionUrl + "?v=" + suffixStr ) )
				{
					while( !www.isDone )
					{
						yield return null;
					}
					if( www.error != null )
					{
						DebugLog.PrintWarningZenlavan( "LoadError(Version): {0}\n{1}", www.error, url );
						_resultLoadStatus = LoadStatusType.ERROR_DOWNLOAD;
						yield break;
					}
					string versionInfoStr = WWW.EscapeURL( www.text );
					DebugLog.PrintZenlavan( "version=" + versionInfoStr );
					versionInfo = "?v=" + versionInfoStr;
				}
				// Only the last retry sets forceLoad; the time suffix then makes every URL differ
				// from those of earlier attempts.
				if( forceLoad )
				{
					// Add suffix
					versionInfo = versionInfo + "&v2=" + suffixStr;
				}
			}

			// FileList
			if( string.IsNullOrEmpty( fileListName ) )
			{
				// A missing list name is reported as a download error, so loadProcess retries it
				// like a network failure.
				DebugLog.PrintWarningZenlavan( "LoadError(Empty FileList Name)\n{0}", url );
				_resultLoadStatus = LoadStatusType.ERROR_DOWNLOAD;
				yield break;
			}

			byte[] fileListData = null;

			// For example, url "base", list "files.txt" and version "12" give
			// "base/files.txt?v=12", saved in the caches folder as group/files.txt.
			string downloadURL = url + "/" + fileListName + versionInfo;
			string writeFilename = FileManager.GetPathFromDataPath( FileManager.DataPath.LibraryCaches, makeFilename( group, fileListName ) );
			// The directory is created first because the group subfolder may not exist yet.
			FileManager.CreateDirectory( FileManager.DataPath.LibraryCaches, Path.GetDirectoryName( writeFilename ) );
			using( WebDownload webDownload = FileManager.CreateWebDownload( downloadURL, writeFilename ) )
			{
				// Wait for downloading
				// While waiting, send notifications to the download observer
				long currentBytes = -1;
				// currentBytes starts at -1, so the first report after progress appears is sent as
				// 0, and later reports send the received count. With 1000 bytes that arrive at
				// once, the loop reports 0, sees completion with 0 not equal to 1000, loops again,
				// reports 1000 and then breaks.
				while( true )
				{
					bool yieldReturn = false;
					if( notification != null && 0 < webDownload.Progress_TotalBytes && currentBytes != webDownload.Progress_ReceivedBytes )
					{
						currentBytes = 0 <= currentBytes ? webDownload.Progress_ReceivedBytes : 0;

						EnhancedEnumerator _coroutine = notification.NotificationUnfileProgress( group, UnfileProgressType.FileList, currentBytes, webDownload.Progress_TotalBytes );
						while( _coroutine.MoveNext() )
						{
							yieldReturn = true;
							yield return _coroutine.Current;
						}
					}

					// If completed, go to the next
					if( webDownload.IsCompleted )
					{
						// Completion ends the loop only when no progress is reported or the last
						// reported value equals the bytes received, so the observer always gets
						// the final count.
						if( notification == null || 0 >= webDownload.Progress_TotalBytes || currentBytes == webDownload.Progress_ReceivedBytes )
						{
							break;
						}
					}

					// Yields a frame only if the notification did not already yield, so each pass
					// waits at least one step and never more than needed.
					if( !yieldReturn ) yield return null;
				}

				// Check error
				if( webDownload.IsError )
				{
					DebugLog.PrintWarningZenlavan( "LoadError(FileList): {0}\n{1}", webDownload.ErrorMessage, downloadURL );
					_resultLoadStatus = LoadStatusType.ERROR_DOWNLOAD;
					yield break;
				}
			}

			// Read the file
			using( FileHandle file = new FileHandle( writeFilename ) )
			{
				// A download that reported no error but left no file is still an error.
				if( !file.Exists )
				{
					DebugLog.PrintWarningZenlavan( "LoadError(No found FileList)\n{0}", downloadURL );
					_resultLoadStatus = LoadStatusType.ERROR_DOWNLOAD;
					yield break;
				}

				EnhancedEnumerator _coroutine = IOUtility.OpenReadCloseFileAsync( file );
				while( _coroutine.MoveNext() )
				{
					yield return _coroutine.Current;
				}
				fileListData = _coroutine.Current as byte[];
			}
			// A failed read leaves fileListData null and ends the attempt with a download error,
			// which loadProcess retries.
			if( fileListData == null )
			{
				DebugLog.PrintWarningZenlavan( "LoadError(Read FileList)\n{0}", downloadURL );
				_resultLoadStatus = LoadStatusType.ERROR_DOWNLOAD;
				yield break;
			}

			// Check header
			if( DownloadPackFileManager.c_filelistHeadStr.Length > fileListData.Length )
			{
				// A list shorter than the header, or one whose first bytes differ from
				// c_filelistHeadStr, ends with ERROR_ETC; loadProcess retries any non-NONE result,
				// including this one.
				DebugLog.PrintWarningZenlavan( "LoadError FileList Head(size)\n{0}", downloadURL );
				_resultLoadStatus = LoadStatusType.ERROR_ETC;
				yield break;
			}
			for( int i = 0; i < DownloadPackFileManager.c_filelistHeadStr.Length; ++i )
			{
				if( fileListData[i] != DownloadPackFileManager.c_filelistHeadStr[i] )
				{
					DebugLog.PrintWarningZenlavan( "LoadError FileList Head\n{0}", downloadURL );
					_resultLoadStatus = LoadStatusType.ERROR_ETC;
					yield break;
				}
			}

			// File list data (skip header)
			// Cripto FL
			if( fileListData.Length > c_filelistHeadStr.Length )
			{
				// Only the body after the header is passed, as an offset and length into the same
				// array. A list holding just the header skips this step and parses as empty. The
				// crypt settings come from packLoaderOption, which may be null.
				JobManager.DataTaskPackCrypt task = Singleton<JobManager>.GetInstance( true ).AddCreateDataTaskPackCrypt( /*isEncrypt=*/false, fileListData, fileListName, c_filelistHeadStr.Length, fileListData.Length - c_filelistHeadStr.Length, PackLoaderOption.IsEnableCryptEx( packLoaderOption ), PackLoaderOption.GetPackVersion( packLoaderOption ) );

				// Check null just in case
				if( task == null )
				{
					_resultLoadStatus = LoadStatusType.ERROR_ETC;
					yield break;
				}

				while( !task.IsCompleted )
				{
					yield return new CriticalEnumerator();
				}
				if( !task.IsSucceeded )
				{
					_resultLoadStatus = LoadStatusType.ERROR_ETC;
					yield break;
				}
			}

			// The whole array, header included, is decoded as ASCII, and Substring then drops the
			// header characters; this lines up because ASCII maps one byte to one character.
			string dataString = Encoding.ASCII.GetString( fileListData );

			// Make a download list
			List<DownloadFileData> downloadList = null;
			List<DownloadFileData> allFilenameList = null;

			EnhancedEnumerator __coroutine = ParseFilelistAndMakeDownloadList( group, dataString.Substring( c_filelistHeadStr.Length ), null, notification );
			while( __coroutine.MoveNext() )
			{
				yield return __coroutine.Current;
			}

			// Null means the parse stopped at a bad line.
			ResultParseFLDL resultParseFLDL = __coroutine.Current as ResultParseFLDL;
			if( resultParseFLDL == null )
			{
				_resultLoadStatus = LoadStatusType.ERROR_ETC;
				yield break;
			}
			downloadList = resultParseFLDL.DownloadList;
			allFilenameList = resultParseFLDL.AllFilenameList;

			// Disk = free space check
			int totalDLSize = 0;
			// Example: files listed at 3 MiB and 2 MiB with 1 MiB already on disk give deltaSize 4
			// MiB, plus a 1 MiB margin, so 5 MiB of free space is required. A negative free-space
			// value skips the check.
			int totalFileSize = 0;
			foreach( DownloadFileData filelistData in downloadList )
			{
				totalFileSize += IOUtility.GetFileSize( FileManager.GetPathFromDataPath( FileManager.DataPath.LibraryCaches, makeFilename( group, filelistData.Name ) ) );
				totalDLSize += filelistData.Size;
			}
			long deltaSize = totalDLSize - totalFileSize;
			if( 0 < deltaSize )
			{
				deltaSize += 1024 * 1024;

				// Disk FULL
				long spaceSize = FileManager.GetStorageFreeSpace( FileManager.DataPath.LibraryCaches );
				if( 0 <= spaceSize && spaceSize < deltaSize )
				{
					// ERROR
					_resultLoadStatus = LoadStatusType.ERROR_DISKFULL;
					yield break;
				}
			}

			// Download start
			if( notification != null )
			{
				// The observer can veto the download; any reply other than true ends the attempt
				// with ERROR_ETC before anything is fetched.
				EnhancedEnumerator _coroutine = notification.NotificationStartDownload( group, downloadList );
				while( _coroutine.MoveNext() )
				{
					yield return _coroutine.Current;
				}

				bool? yieldEnd = _coroutine.Current as bool?;
				if( !(yieldEnd ?? false) )
				{
					_resultLoadStatus = LoadStatusType.ERROR_ETC;
					yield break;
				}
			}

			// Start download process
			ErrorDownload = false;
			// The error flag and the semaphore are reset before any coroutine is created, so state
			// from an earlier attempt does not carry over.
			semaphore.ResetSemaphore();

			// Create coroutine
			LinkedList<IEnumerator>	downloadCoroutines = new LinkedList<IEnumerator>();
			// One coroutine per file is created here; as C# iterators, none of them runs until it
			// is stepped below.
			foreach( DownloadFileData filelistData in downloadList )
			{
				downloadCoroutines.AddLast( downloadFile( group, url, versionInfo, filelistData, notification ) );
			}

			// Wait for the complete of all download processing.
			LinkedList<IEnumerator>	deleteCoroutines = new LinkedList<IEnumerator>();
			// Steps every coroutine once per frame. Finished ones are removed after the pass,
			// because changing a LinkedList during foreach throws InvalidOperationException.
			// Values the coroutines yield are ignored, so each advances exactly one step per
			// round.
			while( 0 < downloadCoroutines.Count )
			{
				deleteCoroutines.Clear();

				foreach( IEnumerator coroutine in downloadCoroutines )
				{
					if( !coroutine.MoveNext() )
					{
						deleteCoroutines.AddLast( coroutine );
					}
				}

				foreach( IEnumerator coroutine in deleteCoroutines )
				{
					downloadCoroutines.Remove( coroutine );
				}

				yield return null;
			}

			// Check if all files are normal
			{
				// Runs after all downloads even if ErrorDownload was already set during them.
				IEnumerator _coroutine = checkDownloadFiles( group, downloadList, notification );
				while( _coroutine.MoveNext() )
				{
					yield return _coroutine.Current;
				}
			}

			// Download complete notice
			if( notification != null )
			{
				// Every file is reported with the same attempt-wide error flag, and a reply other
				// than true sets the flag for the remaining calls as well.
				foreach( DownloadFileData filelistData in downloadList )
				{
					EnhancedEnumerator _coroutine = notification.NotificationCompleteDownload( group, filelistData, ErrorDownload );
					while( _coroutine.MoveNext() )
					{
						yield return _coroutine.Current;
					}

					bool? yieldEnd = _coroutine.Current as bool?;
					if( !(yieldEnd ?? false) )
					{
						ErrorDownload = true;
					}
				}
			}

			// Error
			if( ErrorDownload )
			{
				// Error
				_resultLoadStatus = LoadStatusType.ERROR_DOWNLOAD;
				// Download errors end the attempt before NotificationComplete is sent, and
				// loadProcess may then retry the whole list.
				yield break;
			}

			// complete notice
			if( notification != null )
			{
				// Receives allFilenameList, every file kept from the list, not only the ones
				// downloaded.
				EnhancedEnumerator _coroutine = notification.NotificationComplete( group, allFilenameList, packLoaderOption );
				while( _coroutine.MoveNext() )
				{
					yield return _coroutine.Current;
				}

				bool? yieldEnd = _coroutine.Current as bool?;
				if( !(yieldEnd ?? false) )
				{
					_resultLoadStatus = LoadStatusType.ERROR_ETC;
					yield break;
				}
			}

			// Completion
			_latestDownloadList.Clear();
			// Replaced only on full success with the names downloaded in this attempt; it is empty
			// when everything was already current.
			foreach( DownloadFileData filelistData in downloadList )
			{
				_latestDownloadList.Add( filelistData.Name );
			}
		}

		/// <summary>
		/// Download process
		/// </summary>
		private IEnumerator loadProcess( string group, string url, string versionUrl, string fileListName, IDownloadNotification notification, PackLoaderOption packLoaderOption )
		{
			// With DownloadRetryTimes 3, the attempts run with counts 0, 1 and 2 unforced and
			// count 3 forced; if that fourth attempt fails, LoadStatus takes its error. With 0, a
			// single forced attempt runs.
			CurrentDownloadRetryTimes = 0;
			while( true )
			{
				_resultLoadStatus = LoadStatusType.NONE;

				// Load one time
				yield return StartCoroutine( loadProcessOne( group, url, versionUrl, fileListName, notification, CurrentDownloadRetryTimes >= DownloadRetryTimes, packLoaderOption ) );
				// yield return on StartCoroutine waits until loadProcessOne finishes, so
				// _resultLoadStatus holds that attempt's result here.
				if( _resultLoadStatus == LoadStatusType.NONE )
				{
					LoadStatus = LoadStatusType.COMPLETED;
					break;
				}

				if( CurrentDownloadRetryTimes >= DownloadRetryTimes )
				{
					LoadStatus = _resultLoadStatus;
					break;
				}

				int times = incCurrentDownloadRetryTimes();
				DebugLog.PrintZenlavan( "Retry download {0}times/{1}", times, DownloadRetryTimes );
			}
		}

		/// <summary>
		/// Make a file path fullpath
		/// </summary>
		/// <param name="group"></param>
		/// <param name="filename"></param>
		/// <returns></returns>
		private string makeFilename( string group, string filename )
		{
			// An empty group gives the bare name; otherwise the two parts are joined with
			// Path.Combine. Names from the list pass isRelativeSubPath first, so none is rooted.
			if( string.IsNullOrEmpty( group ) ) return filename;
			return Path.Combine( group, filename );
		}

		/// <summary>
		/// Whether the name is a relative path that stays below its base folder
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private static bool isRelativeSubPath( string name )
		{
			// Examples: "a/b" and "" are accepted; "/a", "a/../b" and "..\\a" are rejected, while
			// "a/..b" is accepted because only a whole ".." segment counts.
			if( name == null ) return false;
			if( name.Length == 0 ) return true;
			if( Path.IsPathRooted( name ) ) return false;
			foreach( string part in name.Split( '/', '\\' ) )
			{
				if( part == ".." ) return false;
			}
			return true;
		}

		/// <summary>
		/// Make the MD5 cache file path
		/// </summary>
		/// <param name="group"></param>
		/// <param name="filename"></param>
		/// <returns></returns>
		private string makeMD5CacheFilename( string group, string filename )
		{
			// For example, group "g" and name "a.pack" give "g/a.pack_md5" with the platform
			// separator, beside the data file.
			return makeFilename( group, filename ) + "_md5";
		}


		/// <summary>
		/// Write MD5 cache
		/// </summary>
		/// <returns></returns>
		private EnhancedEnumerator writeMD5Cache( string group, string name, byte[] bytes )
		{
			// Ends with EndEnumerator(true) after writing, or EndEnumerator(false) if the file
			// cannot be opened; callers in this class ignore the value.
			return _writeMD5Cache( group, name, bytes ).AsEnhanced();
		}

		private IEnumerator _writeMD5Cache( string group, string name, byte[] bytes )
		{
			FileHandle file = null;

			// Open
			{
				EnhancedEnumerator _coroutine = FileManager.OpenFileAsync( FileManager.DataPath.LibraryCaches, makeMD5CacheFilename( group, name ), FileHandle.Access.WriteOnly );
				while( _coroutine.MoveNext() )
				{
					yield return _coroutine.Current;
				}
				file = _coroutine.Current as FileHandle;
			}
			if( file == null )
			{
				DebugLog.PrintWarningZenlavan( "Faild write MD5 cache: {0}", name );
				yield return new EndEnumerator( false );
				yield break;
			}

			using( file )
			{
				// Write
				JobManager.FileTaskWrite task = Singleton<JobManager>.GetInstance( true ).AddCreateFileTaskWrite( file, bytes, 0, 0, null );
				// The bytes are written from offset 0, and EndOfFile then truncates at the write
				// position, so a shorter hash cannot leave old bytes behind.
				while( !task.IsCompleted )
				{
					yield return null;
				}

				// Truncate the file at the current position
				file.EndOfFile();

				// Close
				{
					EnhancedEnumerator _coroutine = file.CloseAsync();
					while( _coroutine.MoveNext() )
					{
						yield return _coroutine.Current;
					}
				}

				yield return new EndEnumerator( true );
			}
		}

		/// <summary>
		/// Read MD5 cache
		/// </summary>
		/// <returns></returns>
		private EnhancedEnumerator readMD5Cache( string group, string name )
		{
			return _readMD5Cache( group, name ).AsEnhanced();
		}

		private IEnumerator _readMD5Cache( string group, string name )
		{
			FileHandle file = null;

			// Open
			{
				EnhancedEnumerator _coroutine = FileManager.OpenFileAsync( FileManager.DataPath.LibraryCaches, makeMD5CacheFilename( group, name ), FileHandle.Access.ReadOnly );
				while( _coroutine.MoveNext() )
				{
					yield return _coroutine.Current;
				}
				file = _coroutine.Current as FileHandle;
			}
			// A failed open, a missing file or a failed read all end with null, which the parser
			// treats as no cache and answers by hashing the file.
			if( file == null )
			{
				yield return new EndEnumerator( null );
				yield break;
			}

			using( file )
			{
				// Check if there exists
				if( !file.Exists )
				{
					yield return new EndEnumerator( null );
					yield break;
				}

				// Read
				JobManager.FileTaskRead task = Singleton<JobManager>.GetInstance( true ).AddCreateFileTaskRead( file, 0 );
				while( !task.IsCompleted )
				{
					yield return null;
				}
				if( !task.IsSucceeded )
				{
					yield return new EndEnumerator( null );
					yield break;
				}

				// MD5 character string
				StringBuilder md5Text = new StringBuilder( 35 * 2 );
				// Each byte becomes two lowercase hex digits, so bytes 0x0A, 0xFF give "0aff" and
				// a 16-byte MD5 gives 32 characters, within the builder's capacity of 70.
				foreach( byte b in task.Bytes )
				{
					md5Text.Append( b.ToString( "x2" ) );
				}

				yield return new EndEnumerator( md5Text.ToString() );
			}
		}
	}
}
