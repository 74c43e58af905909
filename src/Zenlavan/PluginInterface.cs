/*
 * Answers the game's platform queries from managed code. Folder paths come from Unity's
 * Application folders, digests and compression use .NET MD5, DeflateStream and ZLibStream, and
 * free space is read from the drive whose root best matches a path. The purchase section shares
 * static state: a receipt list, a list of product ids that ended in error, and a last-error flag.
 * RequestProductData fills the error list and sets the flag, which the error getters report until
 * ClearPurchaseLastError resets both.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Zenlavan
{
	/// <summary>
	/// Bridge to the native plug-in. On this player managed code does the work: paths, MD5,
	/// deflate and free space are real; notifications keep nothing; the store answers unpaid.
	/// </summary>
	public static class PluginInterface
	{
		#region Paths / system

		public static string GetFilesDirPath()
		{
			return Application.persistentDataPath;
		}

		public static string GetCacheDirPath()
		{
			return Application.temporaryCachePath;
		}

		public static string GetTmpDirPath()
		{
			// Nested under the cache folder rather than being a separate root; Path.Combine
			// inserts the platform's separator.
			return Path.Combine( Application.temporaryCachePath, "tmp" );
		}

		// Free bytes of the drive holding path, -1 if unknown
		public static long GetStorageFreeSpace( string path )
		{
			try
			{
				// Resolving a relative path against the current directory lets the prefix test
				// below compare absolute paths.
				string full = Path.GetFullPath( path );
				DriveInfo best = null;
				foreach( DriveInfo drive in DriveInfo.GetDrives() )
				{
					string root = drive.RootDirectory.FullName;
					// The longest matching root wins. For example, roots "/" and "/data" both
					// prefix "/data/app/x", and "/data" is chosen because it is longer. Drives
					// that are not ready are skipped.
					if( full.StartsWith( root ) && drive.IsReady && ( best == null || root.Length > best.RootDirectory.FullName.Length ) ) best = drive;
				}
				return best != null ? best.AvailableFreeSpace : -1;
			}
			catch( Exception )
			{
				// Any failure, such as a malformed path or drive enumeration throwing, gives -1,
				// the same answer as when no drive matches.
				return -1;
			}
		}

		public static bool IsNetworkReachable()
		{
			return true;
		}

		public static string GetAppVersion()
		{
			return Application.version;
		}

		public static void LaunchAppStore( string appId )
		{
		}

		public static void ClearShowWhenLockedFlags()
		{
		}

		// Native crash capture: uncaught managed exceptions are logged
		public static void UncaughtException()
		{
			// Each call adds one more handler, so calling this twice logs every exception twice.
			AppDomain.CurrentDomain.UnhandledException += ( sender, e ) => DebugLog.PrintErrorZenlavan( "{0}", e.ExceptionObject );
		}

		#endregion

		#region Data

		// Lower-case hex MD5 of data from offset to the end
		public static string CalcMD5( byte[] data, int offset )
		{
			byte[] hash;
			using( MD5 md5 = MD5.Create() )
			{
				// offset must lie in 0..data.Length. An offset equal to the length hashes zero
				// bytes, and a larger one makes ComputeHash throw.
				hash = md5.ComputeHash( data, offset, data.Length - offset );
			}
			StringBuilder sb = new StringBuilder( hash.Length * 2 );
			// "x2" gives two lower-case hex digits per byte, so the 16-byte digest becomes 32
			// characters.
			foreach( byte b in hash ) sb.Append( b.ToString( "x2" ) );
			return sb.ToString();
		}

		// Inflates length bytes; raw DEFLATE when noHeader, else a zlib stream. size is the expected result size.
		public static byte[] GZInflate( int size, byte[] data, int length, bool noHeader )
		{
			try
			{
				using( MemoryStream src = new MemoryStream( data, 0, length ) )
				using( Stream inflate = noHeader ? (Stream)new DeflateStream( src, CompressionMode.Decompress ) : new ZLibStream( src, CompressionMode.Decompress ) )
				using( MemoryStream dst = new MemoryStream( Math.Max( size, 0 ) ) )
				{
					inflate.CopyTo( dst );
					return dst.ToArray();
				}
			}
			catch( InvalidDataException )
			{
				// Only malformed compressed data turns into null. Other exceptions, such as a
				// length beyond the array, reach the caller.
				return null;
			}
		}

		// Raw DEFLATE of length bytes at level 0-9
		public static byte[] GZDeflate( int bufSize, byte[] data, int length, int level )
		{
			// Levels map as follows: 0 or below gives NoCompression, 1–5 give Fastest, and 6 or
			// above give Optimal, so 9 gives Optimal.
			CompressionLevel cl = level <= 0 ? CompressionLevel.NoCompression : level < 6 ? CompressionLevel.Fastest : CompressionLevel.Optimal;
			using( MemoryStream dst = new MemoryStream( bufSize ) )
			{
				// The deflate stream must be disposed before ToArray because disposing writes the
				// final block. ToArray still works on the closed MemoryStream.
				using( DeflateStream deflate = new DeflateStream( dst, cl ) )
				{
					deflate.Write( data, 0, length );
				}
				return dst.ToArray();
			}
		}

		#endregion

		#region Notification (nothing is kept)

		public static bool EnableRemoteNotification()
		{
			return false;
		}

		public static void SetupRemoteNotification()
		{
		}

		public static byte[] GetDeviceToken()
		{
			return null;
		}

		public static void ScheduleLocalNotification( AndroidNotification notification )
		{
		}

		public static void CancelLocalNotification( string key, int id )
		{
		}

		public static void CancelAllLocalNotifications( int[] ids )
		{
		}

		public static void ClearLocalNotifications()
		{
		}

		public static string GetScheduledNotificationData( string key, int id )
		{
			return string.Empty;
		}

		public static bool CheckScheduledNotification( string key, int id )
		{
			return false;
		}

		public static bool CheckReceivedNotification( string key, int id )
		{
			return false;
		}

		#endregion

		#region In-app purchase

		static readonly List<PaymentReceiptData> _receipts = new List<PaymentReceiptData>();
		static readonly List<string> _errorProducts = new List<string>();
		static bool _lastError;
		static bool _testMode;

		public static void SetupInAppPurchaseManager()
		{
		}

		public static void ReleaseInAppPurchaseManager()
		{
			_receipts.Clear();
		}

		public static bool CanMakePurchases()
		{
			return true;
		}

		public static bool IsPurchaseProcessing()
		{
			return false;
		}

		public static bool IsPaymenting()
		{
			return false;
		}

		// No store takes the payment: the purchase ends at once as an error
		public static bool RequestProductData( string productId )
		{
			// Each call appends, so repeated requests list the same id more than once. The true
			// result only means the request was taken; the outcome is read through
			// IsPurchaseLastError.
			_errorProducts.Add( productId );
			_lastError = true;
			return true;
		}

		// No store: product details can't be fetched
		public static bool RequestProductDetails( string[] productIds )
		{
			return false;
		}

		public static bool FinishTransaction( string transactionId )
		{
			// Removes every receipt carrying that id; the result is true when at least one was
			// removed.
			return 0 < _receipts.RemoveAll( r => r._transactionId == transactionId );
		}

		public static int GetTransactionCount()
		{
			return _receipts.Count;
		}

		public static string GetTransactionIds()
		{
			// Returns an empty string when there are no receipts.
			return string.Join( ",", _receipts.ConvertAll( r => r._transactionId ) );
		}

		public static int GetReceiptListSize()
		{
			return _receipts.Count;
		}

		public static string GetReceiptListAtIndex_TransactionId( int index )
		{
			// index is not checked; outside 0..count-1 the list throws
			// ArgumentOutOfRangeException.
			return _receipts[index]._transactionId;
		}

		public static string GetReceiptListAtIndex_ReceiptStr( int index )
		{
			return _receipts[index]._receiptStr;
		}

		public static bool IsPurchaseLastError()
		{
			return _lastError;
		}

		public static bool ClearPurchaseLastError()
		{
			_lastError = false;
			// The flag and the error list are reset together, so the size getter reads 0 after
			// this call.
			_errorProducts.Clear();
			return true;
		}

		public static int GetLastErrorTransactionListSize()
		{
			return _errorProducts.Count;
		}

		public static string GetLastErrorTransactionListAtIndex( int index )
		{
			return _errorProducts[index];
		}

		public static int GetLastInvalidProductListSize()
		{
			return 0;
		}

		public static string GetLastInvalidProductListAtIndex( int index )
		{
			return null;
		}

		public static bool IsPurchaseLastCancel()
		{
			return false;
		}

		public static bool ClearPurchaseLastCancel()
		{
			return true;
		}

		public static bool IsPurchaseLastDeferred()
		{
			return false;
		}

		public static bool ClearPurchaseLastDeferred()
		{
			return true;
		}

		public static bool IsPurchaseTestMode()
		{
			return _testMode;
		}

		public static void SetPurchaseTestMode( bool val )
		{
			_testMode = val;
		}

		// No store price is known
		public static int GetTestProductPrice( string productId )
		{
			return -1;
		}

		#endregion
	}
}
