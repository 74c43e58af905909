/*
 * Turns a table's encoded server or file data into T, builds one DataInfo from its records through
 * setDataInfoDictionary, and makes that the table's only entry in _masterDataList. Server data is
 * kept in _cache once it has been applied; SaveToFile encodes _cache with the given converter and
 * writes it under LibraryCaches, and LoadFromFile reads that file and runs it through
 * CryptedMasterDataProcess with fromServer false, so a load from file never refills _cache.
 * FetchCache puts the file's object into _cache without applying it. Proxy responses skip decoding
 * and go straight to setData.
 */
using System;
using System.Collections;
using System.IO;
using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Response;

namespace Zenlavan
{
	/// <summary>
	/// A master data table whose server data decodes to T. It keeps the encoded data it last
	/// got from the server in a local file, so the table loads between runs.
	/// </summary>
	public abstract class MasterDataAccess<T> : MasterDataAccessBase, IMasterDataAccess, IMasterDataFileInfo where T : MasterDataBase
	{
		// Encoded data to save, or read from the file
		private object _cache;

		/// <summary>
		/// The file is named after the concrete type's full name, so each subclass keeps its own
		/// file, such as MasterData/Game.ItemMaster.bytes for a class Game.ItemMaster.
		/// </summary>
		private string filePath
		{
			get { return FileManager.GetPathFromDataPath( FileManager.DataPath.LibraryCaches, "MasterData/" + GetType().FullName + ".bytes" ); }
		}

		/// <summary>
		/// Builds the DataInfo of the decoded data; ends with it
		/// </summary>
		protected virtual IEnumerator _createDataInfo( MasterDataBase masterData, Func<object[], object, EnhancedEnumerator> secureFunc, object funcArg )
		{
			// The version is carried into the DataInfo so GetVersion can report it later.
			DataInfo info = new DataInfo();
			info.version = masterData.version;
			EnhancedEnumerator coroutine = setDataInfoDictionary( info.dictionary, masterData.GetRecords(), secureFunc, funcArg );
			while( coroutine.MoveNext() ) yield return coroutine.Current;
			yield return new EndEnumerator( info );
		}

		#region IMasterDataAccess

		public ProxyType UseProxyType { get { return useProxyType; } }

		// A single table: never a list. Empty before any data.
		public string GetVersion( out bool islist )
		{
			islist = false;
			// Only the first data info is read, since setData keeps at most one; a null version
			// also gives the empty string.
			return 0 < _masterDataList.Count && _masterDataList[0].version != null ? _masterDataList[0].version : string.Empty;
		}

		public EnhancedEnumerator CryptedMasterDataProcess( MasterDataBase masterData, bool fromServer, Func<object[], object, EnhancedEnumerator> func, object funcArg )
		{
			return _CryptedMasterDataProcess( masterData, fromServer, func, funcArg ).AsEnhanced();
		}

		private IEnumerator _CryptedMasterDataProcess( MasterDataBase masterData, bool fromServer, Func<object[], object, EnhancedEnumerator> func, object funcArg )
		{
			T data = null;
			// A null masterData skips decoding and the step ends false.
			if( masterData != null )
			{
				EnhancedEnumerator coroutine = masterData.Decode( typeof(T) );
				while( coroutine.MoveNext() ) yield return coroutine.Current;
				data = coroutine.Current as T;
			}
			// Starts false so a failed decode ends false; the bool? cast turns a non-bool end
			// value into null, which also ends false.
			bool? result = false;
			if( data != null )
			{
				EnhancedEnumerator coroutine = setData( data, func, funcArg );
				while( coroutine.MoveNext() ) yield return coroutine.Current;
				result = coroutine.Current as bool?;
			}
			// Only server data that was applied is kept for saving; a failed decode or apply
			// leaves any earlier cache in place.
			if( fromServer && ( result ?? false ) ) _cache = masterData;
			yield return new EndEnumerator( result ?? false );
		}

		// Single tables get no list (GetVersion never asks for one)
		public EnhancedEnumerator CryptedMasterDataListProcess( MasterDataListBase masterDataList, bool fromServer, Func<object[], object, EnhancedEnumerator> func, object funcArg )
		{
			// Always ends false, since a single table has no list.
			return end( false );
		}

		// Plain (JSON proxy) data of T
		public EnhancedEnumerator ProxyDataProcess( APIResponse response, Func<object[], object, EnhancedEnumerator> func, object funcArg )
		{
			return _ProxyDataProcess( response, func, funcArg ).AsEnhanced();
		}

		private IEnumerator _ProxyDataProcess( APIResponse response, Func<object[], object, EnhancedEnumerator> func, object funcArg )
		{
			// The response is mapped to T; on null the step ends false and the table's current
			// data is left untouched.
			EnhancedEnumerator coroutine = response.GetObjectAsync<T>();
			while( coroutine.MoveNext() ) yield return coroutine.Current;
			T data = coroutine.Current as T;
			if( data == null )
			{
				yield return new EndEnumerator( false );
				yield break;
			}
			coroutine = setData( data, func, funcArg );
			while( coroutine.MoveNext() ) yield return coroutine.Current;
			// Passes setData's end value, a bool, through unchanged.
			yield return new EndEnumerator( coroutine.Current );
		}

		public EnhancedEnumerator OnGetMasterData( bool updateFromAPI, bool sameVersion, bool isCompleteCB, object resultInstance )
		{
			// Nothing is left to do after the data arrives, so the step always ends true.
			return end( true );
		}

		public void Clear()
		{
			// Afterwards GetVersion returns the empty string and SaveToFile writes nothing until
			// server data is applied again.
			_masterDataList.Clear();
			_cache = null;
		}

		#endregion

		#region IMasterDataFileInfo

		public EnhancedEnumerator LoadFromFile( Func<object[], object, EnhancedEnumerator> func, object funcArg, IBinaryConverter converter )
		{
			return _LoadFromFile( func, funcArg, converter ).AsEnhanced();
		}

		private IEnumerator _LoadFromFile( Func<object[], object, EnhancedEnumerator> func, object funcArg, IBinaryConverter converter )
		{
			EnhancedEnumerator coroutine = readFile( converter );
			while( coroutine.MoveNext() ) yield return coroutine.Current;
			// A missing file or a converter result that is not a MasterDataBase ends the load
			// false.
			MasterDataBase masterData = coroutine.Current as MasterDataBase;
			if( masterData == null )
			{
				yield return new EndEnumerator( false );
				yield break;
			}
			coroutine = CryptedMasterDataProcess( masterData, false, func, funcArg );
			while( coroutine.MoveNext() ) yield return coroutine.Current;
			yield return new EndEnumerator( coroutine.Current );
		}

		public EnhancedEnumerator FetchCache( IBinaryConverter converter )
		{
			return _FetchCache( converter ).AsEnhanced();
		}

		private IEnumerator _FetchCache( IBinaryConverter converter )
		{
			EnhancedEnumerator coroutine = readFile( converter );
			while( coroutine.MoveNext() ) yield return coroutine.Current;
			// The cache is replaced even by null, so a missing file drops any cache held before.
			_cache = coroutine.Current;
			yield return new EndEnumerator( _cache != null );
		}

		public EnhancedEnumerator SaveToFile( IBinaryConverter converter )
		{
			return _SaveToFile( converter ).AsEnhanced();
		}

		private IEnumerator _SaveToFile( IBinaryConverter converter )
		{
			byte[] bytes = null;
			// With no cache nothing is encoded, the file is left as it is, and the step ends
			// false.
			if( _cache != null )
			{
				EnhancedEnumerator coroutine = converter.ObjectToBinary( _cache );
				while( coroutine.MoveNext() ) yield return coroutine.Current;
				bytes = coroutine.Current as byte[];
			}
			bool saved = false;
			if( bytes != null )
			{
				try
				{
					string path = filePath;
					// Makes the MasterData folder on the first save; an existing folder is left as
					// it is.
					Directory.CreateDirectory( Path.GetDirectoryName( path ) );
					File.WriteAllBytes( path, bytes );
					saved = true;
				}
				catch( Exception e )
				{
					// Write errors are logged as a warning and reported as a false result instead
					// of being thrown.
					DebugLog.PrintWarningZenlavan( "MasterData save: {0}", e.Message );
				}
			}
			yield return new EndEnumerator( saved );
		}

		public void FlushCache()
		{
			// Until new server data is applied, SaveToFile ends false.
			_cache = null;
		}

		#endregion

		// Makes the data info of data the table's; ends with bool success
		private EnhancedEnumerator setData( T data, Func<object[], object, EnhancedEnumerator> func, object funcArg )
		{
			return _setData( data, func, funcArg ).AsEnhanced();
		}

		private IEnumerator _setData( T data, Func<object[], object, EnhancedEnumerator> func, object funcArg )
		{
			// _createDataInfo is virtual, so a subclass can build the DataInfo in its own way.
			EnhancedEnumerator coroutine = _createDataInfo( data, func, funcArg ).AsEnhanced();
			while( coroutine.MoveNext() ) yield return coroutine.Current;
			DataInfo info = coroutine.Current as DataInfo;
			if( info != null )
			{
				// The previous data is replaced only when a new DataInfo was built; on failure the
				// table keeps what it had.
				_masterDataList.Clear();
				_masterDataList.Add( info );
			}
			yield return new EndEnumerator( info != null );
		}

		// Ends with the object of the local file, or null
		private EnhancedEnumerator readFile( IBinaryConverter converter )
		{
			return _readFile( converter ).AsEnhanced();
		}

		private IEnumerator _readFile( IBinaryConverter converter )
		{
			string path = filePath;
			object obj = null;
			if( File.Exists( path ) )
			{
				// The whole file is read at once; only the converter's decoding runs as a
				// coroutine.
				EnhancedEnumerator coroutine = converter.BinaryToObject( File.ReadAllBytes( path ) );
				while( coroutine.MoveNext() ) yield return coroutine.Current;
				obj = coroutine.Current;
			}
			yield return new EndEnumerator( obj );
		}

		/// <summary>
		/// Gives the fixed results of the steps that have nothing to process.
		/// </summary>
		private static EnhancedEnumerator end( bool value )
		{
			return _end( value ).AsEnhanced();
		}

		private static IEnumerator _end( bool value )
		{
			yield return new EndEnumerator( value );
		}
	}
}
