/*
 * Wraps each file, hash, crypt, JSON, binary serialization and GC operation in a JobTask subclass
 * and hands it at once to ThreadManager.AddThreadPoolTask. The task's action fills the result
 * properties (IsSucceeded, Bytes, ReadSize, MD5, MD5Bytes, Object), and the optional callBack is
 * chained after the action in the same delegate, so it always sees those results. Every AddCreate
 * method returns the task object it queued, so a caller can keep it and read its results once it
 * has run. The many subclasses add no members and differ only by type.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using LitJson;

namespace Zenlavan
{
	/// <summary>
	/// Queue of file, hash, crypt and conversion jobs, each run as a task by the ThreadManager.
	/// The jobs touch no engine object. A callBack is called with the task once it has run.
	/// </summary>
	public class JobManager : Singleton<JobManager>, ISingleton
	{
		/// <summary>
		/// Managed id of the thread that last called SetupMainThreadId; it stays 0 until that call
		/// is made.
		/// </summary>
		private int _mainThreadId;

		/// <summary>
		/// A job's results; each job fills the ones it makes
		/// </summary>
		public class JobTask : TaskManager.Task
		{
			/// <summary>
			/// The action and callBack are joined into one delegate for the base Task, so the
			/// callBack runs right after the action on the same thread; if the action throws, the
			/// callBack is skipped.
			/// </summary>
			public JobTask( Action<TaskManager.Task> action, Action<TaskManager.Task> callBack )
				: base( t => { action( t ); if( callBack != null ) callBack( t ); } )
			{
			}

			/// <summary>
			/// Properties a job does not set keep their defaults; TaskJsonToObject sets only
			/// Object, for example, so its IsSucceeded stays false even when the mapping works.
			/// </summary>
			public bool IsSucceeded { get; set; }
			public byte[] Bytes { get; set; }
			public int ReadSize { get; set; }
			public string MD5 { get; set; }
			public byte[] MD5Bytes { get; set; }
			public object Object { get; set; }

			// A size of 0 hashes from offset to the end; onlyBytes leaves the MD5 text unset
			public void MakeMD5( byte[] bytes, int offset, int size, bool onlyBytes )
			{
				using( MD5 md5 = System.Security.Cryptography.MD5.Create() )
				{
					// The zero case measures from offset to the array end: a 100-byte array with
					// offset 16 and size 0 hashes 84 bytes.
					MD5Bytes = md5.ComputeHash( bytes, offset, ( size == 0 ) ? bytes.Length - offset : size );
				}
				// MD5 always yields 16 bytes, so the hex text is 32 characters.
				if( !onlyBytes ) MD5 = ToHex( MD5Bytes );
			}

			public static string ToHex( byte[] bytes )
			{
				// Two characters per byte; the "x2" format pads, so the byte 0x0A becomes "0a" and
				// the text stays lowercase.
				StringBuilder text = new StringBuilder( bytes.Length * 2 );
				foreach( byte b in bytes ) text.Append( b.ToString( "x2" ) );
				return text.ToString();
			}
		}

		public class FileTaskBase : JobTask
		{
			public FileTaskBase( Action<TaskManager.Task> action, Action<TaskManager.Task> callBack ) : base( action, callBack ) {}
		}
		public class FileTaskOpen : FileTaskBase
		{
			public FileTaskOpen( Action<TaskManager.Task> action ) : base( action, null ) {}
		}
		public class FileTaskClose : FileTaskBase
		{
			public FileTaskClose( Action<TaskManager.Task> action ) : base( action, null ) {}
		}
		public class FileTaskCloseRemove : FileTaskBase
		{
			public FileTaskCloseRemove( Action<TaskManager.Task> action ) : base( action, null ) {}
		}
		public class FileTaskRead : FileTaskBase
		{
			public FileTaskRead( Action<TaskManager.Task> action, Action<TaskManager.Task> callBack ) : base( action, callBack ) {}
		}
		public class FileTaskWrite : FileTaskBase
		{
			public FileTaskWrite( Action<TaskManager.Task> action, Action<TaskManager.Task> callBack ) : base( action, callBack ) {}
		}
		public class DataTaskMD5 : JobTask
		{
			public DataTaskMD5( Action<TaskManager.Task> action ) : base( action, null ) {}
		}
		public class DataTaskFileMD5 : JobTask
		{
			public DataTaskFileMD5( Action<TaskManager.Task> action ) : base( action, null ) {}
		}
		public class DataTaskPackCrypt : JobTask
		{
			public DataTaskPackCrypt( Action<TaskManager.Task> action ) : base( action, null ) {}
		}
		public class TaskJsonToObject : JobTask
		{
			public TaskJsonToObject( Action<TaskManager.Task> action, Action<TaskManager.Task> callBack ) : base( action, callBack ) {}
		}
		public class TaskSerializeObject : JobTask
		{
			public TaskSerializeObject( Action<TaskManager.Task> action, Action<TaskManager.Task> callBack ) : base( action, callBack ) {}
		}
		public class TaskDeserializeObject : JobTask
		{
			public TaskDeserializeObject( Action<TaskManager.Task> action, Action<TaskManager.Task> callBack ) : base( action, callBack ) {}
		}
		public class TaskGC : JobTask
		{
			public TaskGC( Action<TaskManager.Task> action ) : base( action, null ) {}
		}

		public void SetupMainThreadId()
		{
			_mainThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		/// <summary>
		/// Queues the caller's own task without wrapping or tracking it; the result is true
		/// whatever happens to the task.
		/// </summary>
		public bool AddProcessThreadTask( TaskManager.Task task )
		{
			ThreadManager.AddThreadPoolTask( task );
			return true;
		}

		public FileTaskOpen AddCreateFileTaskOpen( FileHandle handle, FileHandle.Access access )
		{
			// IsSucceeded is exactly what Open returns for the requested access.
			return add( new FileTaskOpen( t => job( t ).IsSucceeded = handle.Open( access ) ) );
		}

		public FileTaskClose AddCreateFileTaskClose( FileHandle handle )
		{
			// Close gives no result, so this job reports success whenever Close returns without
			// throwing.
			return add( new FileTaskClose( t => { handle.Close(); job( t ).IsSucceeded = true; } ) );
		}

		public FileTaskCloseRemove AddCreateFileTaskCloseRemove( FileHandle handle )
		{
			return add( new FileTaskCloseRemove( t => job( t ).IsSucceeded = handle.CloseRemove() ) );
		}

		public FileTaskRead AddCreateFileTaskRead( FileHandle handle, int size, Action<TaskManager.Task> callBack = null )
		{
			return AddCreateFileTaskReadEx( handle, size, false, 0, 0, false, null, callBack );
		}

		public FileTaskRead AddCreateFileTaskReadEx( FileHandle handle, int size, bool makeMD5, int md5Offset, int md5Size, bool md5OnlyBytes,
			byte[] buffer, Action<TaskManager.Task> callBack = null )
		{
			return add( new FileTaskRead( t =>
			{
				JobTask task = job( t );
				int readSize;
				// ReadEx reports the byte count separately in readSize, which is kept in ReadSize
				// and used for the hash length below.
				task.Bytes = handle.ReadEx( out readSize, size, buffer );
				task.ReadSize = readSize;
				// An md5Size of 0 is turned into the span from md5Offset up to readSize before
				// MakeMD5 sees it: readSize 500 with md5Offset 20 hashes 480 bytes. No hash is
				// made when nothing was read.
				if( task.Bytes != null && makeMD5 ) task.MakeMD5( task.Bytes, md5Offset, ( md5Size == 0 ) ? readSize - md5Offset : md5Size, md5OnlyBytes );
				// Success means only that ReadEx gave back an array.
				task.IsSucceeded = task.Bytes != null;
			}, callBack ) );
		}

		public FileTaskWrite AddCreateFileTaskWrite( FileHandle handle, byte[] data, int offset, int size, Action<TaskManager.Task> callBack = null )
		{
			// Any non-negative Write result, 0 included, counts as success.
			return add( new FileTaskWrite( t => job( t ).IsSucceeded = 0 <= handle.Write( data, offset, size ), callBack ) );
		}

		public DataTaskMD5 AddCreateDataTaskMD5( byte[] bytes, int offset, int size, bool onlyBytes )
		{
			// Hashing in memory reports success unconditionally; the hash text is made unless
			// onlyBytes is set.
			return add( new DataTaskMD5( t => { job( t ).MakeMD5( bytes, offset, size, onlyBytes ); job( t ).IsSucceeded = true; } ) );
		}

		public DataTaskFileMD5 AddCreateDataTaskFileMD5( FileHandle file )
		{
			return add( new DataTaskFileMD5( t =>
			{
				JobTask task = job( t );
				// Reads the whole file at the handle's FullName into memory in one call and hashes
				// all of it, without opening the handle itself.
				task.MakeMD5( File.ReadAllBytes( file.FullName ), 0, 0, false );
				task.IsSucceeded = true;
			} ) );
		}

		public DataTaskPackCrypt AddCreateDataTaskPackCrypt( bool isEncrypt, byte[] data, string key, int offset, int size, bool cryptEx,
			PackUtility.Version version )
		{
			// IsSucceeded carries CryptDataFromKey's result; the task stores no bytes of its own.
			return add( new DataTaskPackCrypt( t => job( t ).IsSucceeded = PackUtility.CryptDataFromKey( isEncrypt, data, offset, size, key, cryptEx, version ) ) );
		}

		public TaskJsonToObject AddCreateTaskJsonToObject( Type type, string json, Action<TaskManager.Task> callBack = null )
		{
			// LitJson maps the text to an instance of type; IsSucceeded is never set by this job,
			// so callers check Object instead.
			return add( new TaskJsonToObject( t => job( t ).Object = JsonMapper.ToObject( json, type ), callBack ) );
		}

		public TaskSerializeObject AddCreateTaskSerializeObject( object obj, Action<TaskManager.Task> callBack = null )
		{
			return add( new TaskSerializeObject( t =>
			{
				using( MemoryStream stream = new MemoryStream() )
				{
					// On a failed serialization Bytes stays null, which is the only sign of
					// failure this job gives.
					if( CommonUtility.BinaryFormatterSerialize( stream, obj ) ) job( t ).Bytes = stream.ToArray();
				}
			}, callBack ) );
		}

		public TaskDeserializeObject AddCreateTaskDeserializeObject( byte[] bytes, Action<TaskManager.Task> callBack = null )
		{
			return add( new TaskDeserializeObject( t =>
			{
				using( MemoryStream stream = new MemoryStream( bytes ) )
				{
					// Object takes whatever BinaryFormatterDeserialize returns from the stream
					// over bytes.
					job( t ).Object = CommonUtility.BinaryFormatterDeserialize( stream );
				}
			}, callBack ) );
		}

		// isWaitFinalizers also runs the pending finalizers and collects what they freed
		public TaskGC AddCreateTaskGC( bool isWaitFinalizers = false )
		{
			return add( new TaskGC( t =>
			{
				// A plain collection by default; with isWaitFinalizers the pending finalizers run
				// and a second Collect gathers what they released.
				GC.Collect();
				if( !isWaitFinalizers ) return;
				GC.WaitForPendingFinalizers();
				GC.Collect();
			} ) );
		}

		private static JobTask job( TaskManager.Task task )
		{
			// Every task built in this class is a JobTask, so the cast holds for them.
			return (JobTask)task;
		}

		private T add<T>( T task ) where T : TaskManager.Task
		{
			// Returning the same typed instance lets each AddCreate method hand back its concrete
			// task class without a cast.
			ThreadManager.AddThreadPoolTask( task );
			return task;
		}
	}
}
