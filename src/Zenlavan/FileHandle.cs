/*
 * Wraps one path as either a local file (a FileInfo plus a lazily opened FileStream) or, when the
 * path contains "://", a WWWResources download, and offers synchronous, job-based and
 * coroutine-style reads and writes over it. The constructor records the path and picks the
 * backing. Reads, writes, Seek and EndOfFile then share _stream, opening it on demand. The Begin*
 * methods hand work to the JobManager singleton and remember the task in _fileTask, and the *Async
 * wrappers poll such tasks, yielding CriticalEnumerator until done and ending with an
 * EndEnumerator that holds the result. After Close, Open reports NotOpened and reads return null.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Runtime.CompilerServices;

namespace Zenlavan
{
	public class FileHandle : IDisposable
	{
		public enum Access
		{
			ReadOnly = 0,
			WriteOnly,
			ReadWrite,
		}

		public enum Status
		{
			Idle = 0,
			Reading,
			Completed,
			Error,
		}

		public enum Error
		{
			None = 0,
			NotFound,
			NotOpened,
			AlreadyExists,
			CannotCreate,
			CannotEOF,
			Unknown,
			WWW,
		}

		/// <summary>
		/// An empty or null filename leaves both backings null, so later calls fail with NotOpened,
		/// null or -1. An exception from the FileInfo constructor is logged and recorded as
		/// Error.Unknown rather than thrown.
		/// </summary>
		public FileHandle( string filename )
		{
			getFileInfo( filename );
		}

		~FileHandle()
		{
			this.Dispose( false );
		}

		public void Dispose()
		{
			this.Dispose( true );
		}

		/// <summary>
		/// Both Dispose() and the finalizer land here, and the flag is not consulted, so either way
		/// Close releases the stream and the download.
		/// </summary>
		public virtual void Dispose( bool disposeManagedResources )
		{
			Close();
		}

		/// <summary>
		/// Creates an empty file only if none exists. Any open _stream is closed first, and the
		/// stream returned by FileInfo.Create is closed at once, so the handle ends with no open
		/// stream.
		/// </summary>
		public bool Create()
		{
			if ( ! checkWWWResources() )
			{
				setError( Error.WWW );
				return(false);
			}
			if ( _file == null )
			{
				setError( Error.NotOpened );
				return(false);
			}
			if ( _file.Exists )
			{
				setError( Error.AlreadyExists );
				return(false);
			}
			if ( _stream != null )
				_stream.Close();
			_stream = _file.Create();
			if ( _stream == null )
			{
				setError( Error.CannotCreate );
				return(false);
			}
			_stream.Close();
			_stream = null;
			// A fresh FileInfo is needed because FileInfo caches Exists and Length. getFileInfo
			// also resets the status and error to Idle/None, so a successful Create clears an
			// earlier error.
			return(getFileInfo( _path ));
		}

		/// <summary>
		/// Result value of ReadAsyncEx: the bytes, the MD5 as text and as bytes when one was made
		/// (null otherwise), and ReadSize. For downloads ReadSize is the full byte length.
		/// </summary>
		public class ResultReadAsyncEx
		{
			public ResultReadAsyncEx( byte[] bytes, string md5, byte[] md5Bytes, int readSize )
			{
				Bytes = bytes;
				MD5 = md5;
				MD5Bytes = md5Bytes;
				ReadSize = readSize;
			}

			public byte[] Bytes { get; protected set; }

			public string MD5 { get; protected set; }

			public byte[] MD5Bytes { get; protected set; }

			public int ReadSize { get; protected set; }
		}

		public bool Open( Access access, bool throwException = false, bool isPrintError = true )
		{
			if ( _wwwRes != null )
			{
				if ( access != Access.ReadOnly )
				{
					setError( Error.WWW );
					return(false);
				}
				return(true);
			}
			if ( _file == null )
			{
				setError( Error.NotOpened );
				return(false);
			}
			FileAccess mode;
			switch ( access )
			{
			case Access.ReadOnly:
				mode = FileAccess.Read;
				break;
			case Access.WriteOnly:
				mode = FileAccess.Write;
				break;
			case Access.ReadWrite:
				mode = FileAccess.ReadWrite;
				break;
			// Undefined enum values fall back to read access.
			default:
				mode = FileAccess.Read;
				break;
			}
			try
			{
				if ( _stream != null )
					_stream.Close();
				// Read-only opens let other readers share the file. Write opens use
				// FileInfo.Open's default sharing, which is none.
				if ( mode == FileAccess.Read )
					_stream = _file.Open( FileMode.Open, mode, FileShare.Read );
				else
					_stream = _file.Open( FileMode.Open, mode );
			}
			catch ( Exception e )
			{
				setError( Error.Unknown );
				if ( isPrintError )
					DebugLog.PrintErrorZenlavan( "FileOpen:{0}", e.ToString() );
				// With throwException the exception propagates after the error state is set and
				// logged. Otherwise false is returned.
				if ( throwException )
					throw e;
				return(false);
			}
			return(true);
		}

		public EnhancedEnumerator OpenAsync( Access access )
		{
			return _OpenAsync( access ).AsEnhanced();
		}

		/// <summary>
		/// Downloads and handles with no FileInfo gain nothing from a background job, so they take
		/// the synchronous Open result straight away. Otherwise a JobManager open task is polled
		/// until it completes, and its success flag is the final value.
		/// </summary>
		protected IEnumerator _OpenAsync( Access access )
		{
			if ( _wwwRes != null || _file == null )
			{
				yield return new EndEnumerator( Open( access ) );
				yield break;
			}
			JobManager.FileTaskOpen task = Singleton<JobManager>.GetInstance().AddCreateFileTaskOpen( this, access );
			while ( ! task.IsCompleted )
				yield return new CriticalEnumerator();
			yield return new EndEnumerator( task.IsSucceeded );
		}

		/// <summary>
		/// Each field is checked or nulled, so a second Close does nothing further. Clearing
		/// _fileTask also makes IsCompleted report true.
		/// </summary>
		public void Close()
		{
			if ( _wwwRes != null )
			{
				_wwwRes.Dispose();
				_wwwRes = null;
			}
			if ( _stream != null )
				_stream.Close();
			_stream = null;
			_file = null;
			_fileTask = null;
		}

		public EnhancedEnumerator CloseAsync()
		{
			return _CloseAsync().AsEnhanced();
		}

		/// <summary>
		/// Only a local handle with an open stream goes through a JobManager close task. Downloads
		/// and handles without a stream close synchronously. Either way the final value is null.
		/// </summary>
		protected IEnumerator _CloseAsync()
		{
			if ( _wwwRes != null || _stream == null )
				Close();
			else
			{
				JobManager.FileTaskClose task = Singleton<JobManager>.GetInstance().AddCreateFileTaskClose( this );
				while ( ! task.IsCompleted )
					yield return new CriticalEnumerator();
			}
			yield return new EndEnumerator( null );
		}

		public byte[] Read( int size = 0, bool throwException = false )
		{
			int readSize;
			return ReadEx( out readSize, size, null, throwException );
		}

		/// <summary>
		/// Reads up to size bytes from the current stream position, opening the file for reading if
		/// no stream is open. Size 0 means the whole stream length, regardless of position. For
		/// example, a 100-byte file read after Seek(40) allocates 100 bytes, but readSize comes
		/// back as at most 60, so callers must use readSize rather than the array length.
		/// </summary>
		public byte[] ReadEx( out int readSize, int size = 0, byte[] buffer = null, bool throwException = false )
		{
			readSize = 0;
			if ( ! checkWWWResources() )
				return(null);
			if ( _stream == null )
			{
				if ( _file == null )
					return(null);
				try
				{
					// A lazily opened read stream stays in _stream for later calls until Close.
					_stream = _file.OpenRead();
				}
				catch ( Exception e )
				{
					DebugLog.PrintErrorZenlavan( "FileRead:{0}", e.ToString() );
					if ( throwException )
						throw e;
					return(null);
				}
			}
			if ( size == 0 )
				size = (int)_stream.Length;
			else if ( 0 > size )
			{
				DebugLog.PrintErrorZenlavan( "Error read size:{0}", size );
				return(null);
			}
			// A supplied buffer is used only if it holds size bytes. Otherwise a new array
			// replaces it, so the returned array is not always the caller's buffer.
			if ( buffer != null )
			{
				if ( buffer.Length < size )
				{
					DebugLog.PrintZenlavan( "Buffer size isn't enough, It will be reallocate:{0}(read size {1})", buffer.Length, size );
					buffer = new byte[size];
				}
			}
			else
				buffer = new byte[size];
			try
			{
				readSize = _stream.Read( buffer, 0, size );
			}
			catch ( Exception e )
			{
				DebugLog.PrintErrorZenlavan( "FileRead:{0}", e.ToString() );
				if ( throwException )
					throw e;
				return(null);
			}
			return(buffer);
		}

		/// <summary>
		/// Writes size bytes of data starting at offset, opening the file for writing on demand.
		/// Size 0 means everything from offset to the end of data; for example, a 10-byte array at
		/// offset 4 writes 6 bytes. Returns the count written, or -1.
		/// </summary>
		public int Write( byte[] data, int offset = 0, int size = 0, bool throwException = false )
		{
			if ( ! checkWWWResources() )
				return(-1);
			if ( _stream == null )
			{
				if ( _file == null )
					return(-1);
				_stream = _file.OpenWrite();
			}
			if ( size == 0 )
				size = data.Length - offset;
			else if ( 0 > size )
			{
				DebugLog.PrintErrorZenlavan( "Error write size:{0}", size );
				return(-1);
			}
			try
			{
				_stream.Write( data, offset, size );
			}
			catch ( Exception e )
			{
				DebugLog.PrintErrorZenlavan( "FileWrite:{0}", e.ToString() );
				if ( throwException )
					throw e;
				return(-1);
			}
			return(size);
		}

		/// <summary>
		/// Queues a read and records it as _fileTask, which IsCompleted and IsAsync report on. A
		/// newer Begin* call replaces the recorded task. Downloads return null.
		/// </summary>
		public JobManager.FileTaskRead BeginRead( int size = 0, Action<TaskManager.Task> callBack = null )
		{
			if ( ! checkWWWResources() ) return(null);
			JobManager.FileTaskRead read = Singleton<JobManager>.GetInstance().AddCreateFileTaskRead( this, size, callBack );
			_fileTask = read;
			return(read);
		}

		/// <summary>
		/// Like BeginRead, but passes the MD5 options and an optional buffer through to the job.
		/// </summary>
		public JobManager.FileTaskRead BeginReadEx( int size = 0, bool makeMD5 = false, int md5Offset = 0, int md5Size = 0, bool md5OnlyBytes = false,
			byte[] buffer = null, Action<TaskManager.Task> callBack = null )
		{
			if ( ! checkWWWResources() ) return(null);
			JobManager.FileTaskRead read = Singleton<JobManager>.GetInstance().AddCreateFileTaskReadEx( this, size, makeMD5, md5Offset, md5Size, md5OnlyBytes, buffer, callBack );
			_fileTask = read;
			return(read);
		}

		public JobManager.FileTaskWrite BeginWrite( byte[] data, int offset = 0, int size = 0, Action<TaskManager.Task> callBack = null )
		{
			if ( ! checkWWWResources() ) return(null);
			JobManager.FileTaskWrite write = Singleton<JobManager>.GetInstance().AddCreateFileTaskWrite( this, data, offset, size, callBack );
			_fileTask = write;
			return(write);
		}

		/// <summary>
		/// Deletes through FileInfo without touching _stream. CloseRemove closes the stream first.
		/// </summary>
		public bool Remove()
		{
			if ( ! checkWWWResources() )
				return(false);
			if ( _file == null )
				return(false);
			DebugLog.PrintZenlavan( "<@cc_blue>FileHandle: remove file - {0}</color>", _path );
			try
			{
				_file.Delete();
			}
			catch ( Exception e )
			{
				DebugLog.PrintErrorZenlavan( "FileHandle:{0}", e.ToString() );
				return(false);
			}
			return(true);
		}

		/// <summary>
		/// Closes the stream before deleting, then clears _file. Unlike Close, it leaves _path and
		/// _fileTask as they are.
		/// </summary>
		public bool CloseRemove()
		{
			if ( ! checkWWWResources() )
				return(false);
			if ( _stream != null )
				_stream.Close();
			_stream = null;
			bool result = Remove();
			_file = null;
			return(result);
		}

		public EnhancedEnumerator CloseRemoveAsync()
		{
			return _CloseRemoveAsync().AsEnhanced();
		}

		protected IEnumerator _CloseRemoveAsync()
		{
			// The job is used only when a local stream or file exists. Otherwise the synchronous
			// CloseRemove result is returned, which is false for downloads and for handles already
			// cleared.
			if ( _wwwRes != null || ( _stream == null && _file == null ) )
			{
				yield return new EndEnumerator( CloseRemove() );
				yield break;
			}
			JobManager.FileTaskCloseRemove task = Singleton<JobManager>.GetInstance().AddCreateFileTaskCloseRemove( this );
			while ( ! task.IsCompleted )
				yield return new CriticalEnumerator();
			yield return new EndEnumerator( task.IsSucceeded );
		}

		/// <summary>
		/// Truncates the file at the current stream position rather than testing for end of file.
		/// For example, a 100-byte file positioned at 30 shrinks to 30 bytes. Returns false with no
		/// stream or on failure (Error.CannotEOF).
		/// </summary>
		public bool EndOfFile()
		{
			if ( ! checkWWWResources() )
				return(false);
			if ( _stream == null )
				return(false);
			long position = _stream.Position;
			try
			{
				_stream.SetLength( position );
			}
			catch ( Exception e )
			{
				setError( Error.CannotEOF );
				DebugLog.PrintErrorZenlavan( "FileHandle:{0}", e.ToString() );
				return(false);
			}
			return(true);
		}

		/// <summary>
		/// Moves to an absolute byte offset and returns the resulting position. Returns -1 for
		/// downloads or with no open stream, and never opens the file.
		/// </summary>
		public int Seek( int position )
		{
			if ( ! checkWWWResources() )
				return(-1);
			if ( _stream == null )
				return(-1);
			_stream.Position = position;
			return((int)_stream.Position);
		}

		/// <summary>
		/// MoveTo takes the new path as given, so a bare filename resolves against the current
		/// directory, not the old file's folder. After success FullName follows the moved FileInfo,
		/// but _path still holds the old path.
		/// </summary>
		public bool Rename( string filename )
		{
			if ( ! checkWWWResources() )
				return(false);
			if ( _file == null )
				return(false);
			DebugLog.PrintZenlavan( "FileHandle: rename file - " + _path + "</color>" );
			try
			{
				_file.MoveTo( filename );
			}
			catch ( Exception e )
			{
				DebugLog.PrintErrorZenlavan( "FileHandle:{0}", e.ToString() );
				return(false);
			}
			return(true);
		}

		/// <summary>
		/// Yields null until the download is done. For local files it ends immediately.
		/// </summary>
		public IEnumerator WWWReadAsync()
		{
			if ( null != _wwwRes )
				while ( ! _wwwRes.isDone )
					yield return null;
		}

		public EnhancedEnumerator FileReadAsync( int size = 0, Action<TaskManager.Task> callBack = null )
		{
			return _FileReadAsync( size, callBack ).AsEnhanced();
		}

		/// <summary>
		/// Ends with no value if the read could not be queued or failed. Otherwise it ends with the
		/// completed task itself, which ReadAsync looks for in Current.
		/// </summary>
		protected IEnumerator _FileReadAsync( int size, Action<TaskManager.Task> callBack )
		{
			JobManager.FileTaskRead read = BeginRead( size, callBack );
			if ( read == null ) yield break;
			while ( ! read.IsCompleted )
				yield return new CriticalEnumerator();
			if ( ! read.IsSucceeded ) yield break;
			yield return new EndEnumerator( read );
		}

		public EnhancedEnumerator FileReadAsyncEx( int size = 0, bool makeMD5 = false, int md5Offset = 0, int md5Size = 0, bool md5OnlyBytes = false,
			byte[] buffer = null, Action<TaskManager.Task> callBack = null )
		{
			return _FileReadAsyncEx( size, makeMD5, md5Offset, md5Size, md5OnlyBytes, buffer, callBack ).AsEnhanced();
		}

		protected IEnumerator _FileReadAsyncEx( int size, bool makeMD5, int md5Offset, int md5Size, bool md5OnlyBytes, byte[] buffer, Action<TaskManager.Task> callBack )
		{
			JobManager.FileTaskRead read = BeginReadEx( size, makeMD5, md5Offset, md5Size, md5OnlyBytes, buffer, callBack );
			if ( read == null ) yield break;
			while ( ! read.IsCompleted )
				yield return new CriticalEnumerator();
			if ( ! read.IsSucceeded ) yield break;
			yield return new EndEnumerator( read );
		}

		public EnhancedEnumerator ReadAsync()
		{
			return _ReadAsync().AsEnhanced();
		}

		/// <summary>
		/// Forwards each step of the inner enumerator so the caller's runner sees the same waits. A
		/// failed download ends with null, because WWWBytes is null on error.
		/// </summary>
		protected IEnumerator _ReadAsync()
		{
			if ( this.IsWWWResources )
			{
				EnhancedEnumerator wwwRead = WWWReadAsync().AsEnhanced();
				while ( wwwRead.MoveNext() )
					yield return wwwRead.Current;
				yield return new EndEnumerator( WWWBytes );
			}
			else
			{
				EnhancedEnumerator fileRead = FileReadAsync();
				while ( fileRead.MoveNext() )
					yield return fileRead.Current;
				// Anything other than a FileTaskRead left in Current ends the read with null.
				JobManager.FileTaskRead read = fileRead.Current as JobManager.FileTaskRead;
				if ( read != null )
					yield return new EndEnumerator( read.Bytes );
				else
					yield return new EndEnumerator( null );
			}
		}

		public EnhancedEnumerator ReadAsyncEx( int size = 0, bool makeMD5 = false, int md5Offset = 0, int md5Size = 0, bool md5OnlyBytes = false,
			byte[] buffer = null )
		{
			return _ReadAsyncEx( size, makeMD5, md5Offset, md5Size, md5OnlyBytes, buffer ).AsEnhanced();
		}

		/// <summary>
		/// Downloads cannot use the file read job, so a requested MD5 runs as a separate JobManager
		/// task over the downloaded bytes. A null task or a failed hash ends with null rather than
		/// a partial result. Without an MD5, Bytes may be null after a download error, with
		/// ReadSize 0.
		/// </summary>
		protected IEnumerator _ReadAsyncEx( int size, bool makeMD5, int md5Offset, int md5Size, bool md5OnlyBytes, byte[] buffer )
		{
			if ( this.IsWWWResources )
			{
				EnhancedEnumerator wwwRead = WWWReadAsync().AsEnhanced();
				while ( wwwRead.MoveNext() )
					yield return wwwRead.Current;
				byte[] bytes = WWWBytes;
				if ( makeMD5 && bytes != null )
				{
					JobManager.DataTaskMD5 md5 = Singleton<JobManager>.GetInstance().AddCreateDataTaskMD5( bytes, md5Offset, md5Size, md5OnlyBytes );
					for ( ; ; )
					{
						if ( md5 == null )
						{
							yield return new EndEnumerator( null );
							yield break;
						}
						if ( md5.IsCompleted )
							break;
						yield return new CriticalEnumerator();
					}
					if ( ! md5.IsSucceeded )
					{
						yield return new EndEnumerator( null );
						yield break;
					}
					yield return new EndEnumerator( new ResultReadAsyncEx( bytes, md5.MD5, md5.MD5Bytes, bytes.Length ) );
				}
				else
					yield return new EndEnumerator( new ResultReadAsyncEx( bytes, null, null, bytes != null ? bytes.Length : 0 ) );
			}
			else
			{
				EnhancedEnumerator fileRead = FileReadAsyncEx( size, makeMD5, md5Offset, md5Size, md5OnlyBytes, buffer );
				while ( fileRead.MoveNext() )
					yield return fileRead.Current;
				JobManager.FileTaskRead read = fileRead.Current as JobManager.FileTaskRead;
				if ( read != null )
					yield return new EndEnumerator( new ResultReadAsyncEx( read.Bytes, read.MD5, read.MD5Bytes, read.ReadSize ) );
				else
					yield return new EndEnumerator( null );
			}
		}

		public EnhancedEnumerator WriteAsync( byte[] data, int offset = 0, int size = 0, Action<TaskManager.Task> callBack = null )
		{
			return _WriteAsync( data, offset, size, callBack ).AsEnhanced();
		}

		/// <summary>
		/// Unlike the read wrappers, this always ends with a bool: false when the write could not
		/// be queued (downloads), otherwise the task's success.
		/// </summary>
		protected IEnumerator _WriteAsync( byte[] data, int offset, int size, Action<TaskManager.Task> callBack )
		{
			JobManager.FileTaskWrite task = BeginWrite( data, offset, size, callBack );
			if ( task == null ) { yield return new EndEnumerator( false ); }
			else
			{
				while ( ! task.IsCompleted )
					yield return new CriticalEnumerator();
				yield return new EndEnumerator( task.IsSucceeded );
			}
		}

		/// <summary>
		/// Reports 0 for a download error, a missing file or a cleared FileInfo.
		/// </summary>
		public int FileSize
		{
			get
			{
				if ( _wwwRes != null )
				{
					if ( ! string.IsNullOrEmpty( _wwwRes.error ) )
						return(0);
					return(_wwwRes.size);
				}
				return(_file != null ? ( _file.Exists ? (int)_file.Length : 0 ) : 0);
			}
		}

		public string FullName
		{
			get
			{
				if ( _wwwRes != null ) return(_path);
				return(_file != null ? _file.FullName : null);
			}
		}

		/// <summary>
		/// Downloads always report true, even before completion or after an error. Only local files
		/// are actually checked.
		/// </summary>
		public bool Exists
		{
			get
			{
				if ( _wwwRes != null ) return(true);
				return(_file != null ? _file.Exists : false);
			}
		}

		public FileStream Stream
		{
			get
			{ return(_stream); }
		}

		public Status NowStatus
		{
			get
			{ return(_status); }
			private set
			{ _status = value; }
		}

		public Error LastError
		{
			get
			{ return(_error); }
			private set
			{ _error = value; }
		}

		/// <summary>
		/// True once any Begin* call has recorded a task, and for every download, until Close
		/// clears them.
		/// </summary>
		public bool IsAsync
		{
			get
			{ return(_fileTask != null || null != _wwwRes); }
		}

		public byte[] WWWBytes
		{
			get
			{
				if ( _wwwRes == null ) return(null);
				if ( ! string.IsNullOrEmpty( _wwwRes.error ) ) return(null);
				return(_wwwRes.bytes);
			}
		}

		/// <summary>
		/// Handles with neither a task nor a download count as completed.
		/// </summary>
		public bool IsCompleted
		{
			get
			{
				if ( _wwwRes != null ) return(_wwwRes.isDone);
				if ( _fileTask != null ) return(_fileTask.IsCompleted);
				return(true);
			}
		}

		public bool IsWWWResources
		{
			get
			{ return(null != _wwwRes); }
		}

		/// <summary>
		/// Any path containing "://" becomes a download and everything else a local path. Status
		/// and error are reset to Idle/None on each call.
		/// </summary>
		private bool getFileInfo( string path )
		{
			if ( string.IsNullOrEmpty( path ) )
				return(false);
			this._path = path;
			NowStatus = Status.Idle;
			LastError = Error.None;
			if ( this._path.Contains( "://" ) )
				_wwwRes = new WWWResources( this._path );
			else
			{
				try
				{
					_file = new FileInfo( this._path );
				}
				catch ( Exception e )
				{
					setError( Error.Unknown );
					DebugLog.PrintErrorZenlavan( "FileHandle:{0}", e.ToString() );
					return(false);
				}
			}
			return(true);
		}

		private void setError( Error err )
		{
			NowStatus = Status.Error;
			LastError = err;
		}

		private bool checkWWWResources()
		{
			if ( _wwwRes != null )
			{
				DebugLog.PrintErrorZenlavan( "Operation not allowed(WWWResources)" );
				return(false);
			}
			return(true);
		}

		protected FileHandle.Status _status;
		protected FileHandle.Error _error;
		protected FileInfo _file;
		protected FileStream _stream;
		protected string _path;
		/// <summary>
		/// Most recent Begin* task, consulted by IsCompleted and IsAsync.
		/// </summary>
		protected JobManager.FileTaskBase _fileTask;
		/// <summary>
		/// Non-null only for a path containing "://", until Close. Most members branch on it first.
		/// </summary>
		protected WWWResources _wwwRes;
	}
}
