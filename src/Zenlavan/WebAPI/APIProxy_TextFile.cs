/*
 * Provides coroutines that read raw bytes and turn them into a string with the chosen encoding.
 * The bytes come either from a file through FileManager or from a pack group through
 * PackFileManager. Each public Load method wraps its virtual coroutine as an EnhancedEnumerator.
 * The coroutine yields null while the inner read runs, then ends with an EndEnumerator holding the
 * text, or null when no bytes came back.
 */
using System.Collections;
using System.Text;

namespace Zenlavan.WebAPI
{
	/// <summary>
	/// <para>APIプロキシ for TextFile</para>
	/// <para>ファイルからパックされたテキストデータを読み込む</para>
	/// </summary>
	public abstract class APIProxy_TextFile : APIProxyBase
	{
		/// <summary>
		/// テキストファイルのエンコーディング種別
		/// </summary>
		public enum TextEncoding
		{
			UTF8,
			UTF16
		}


		#region LoadTextFromFile

		/// <summary>
		/// FileManagerを利用してファイルから中身を文字列で返す
		/// </summary>
		public EnhancedEnumerator LoadTextFromFile( FileManager.DataPath dataPath, string filePath, TextEncoding encoding, bool? useWWW = null )
		{
			return _LoadTextFromFile( dataPath, filePath, encoding, useWWW ).AsEnhanced();
		}

		/// <summary>
		/// FileManagerを利用してファイルから中身を文字列で返す
		/// </summary>
		protected virtual IEnumerator _LoadTextFromFile( FileManager.DataPath dataPath, string filePath, TextEncoding encoding, bool? useWWW = null )
		{
			// The loop below only waits; the bytes are read from iterator.Current after MoveNext
			// returns false.
			EnhancedEnumerator iterator = loadDataFromFile( dataPath, filePath, useWWW ).AsEnhanced();
			while( iterator.MoveNext() ) yield return null;
			
			byte[] data = iterator.Current as byte[];
			if( data == null ){
				DebugLog.PrintWarningZenlavan( "APIProxy : Can't load file `{0}`", filePath );
				yield return new EndEnumerator( null );
				yield break;
			}
			
			string text = getStringFromBytes( encoding, data );
			yield return new EndEnumerator( text );
		}

		#endregion


		#region LoadTextFromPackFile

		/// <summary>
		/// パックファイルからファイルを指定しテキストで返す
		/// </summary>
		public EnhancedEnumerator LoadTextFromPackFile( string group, string fileId, TextEncoding encoding )
		{
			return _LoadTextFromPackFile( group, fileId, encoding ).AsEnhanced();
		}

		/// <summary>
		/// パックファイルからファイルを指定しテキストで返す
		/// </summary>
		protected virtual IEnumerator _LoadTextFromPackFile( string group, string fileId, TextEncoding encoding )
		{
			// Pack data is addressed by group and file id rather than by a path, so no extension
			// is involved here.
			PackFileManager pfMng = Singleton<PackFileManager>.GetInstance();
			
			EnhancedEnumerator iterator = pfMng.GetDataFromFileId( group, fileId );
			while( iterator.MoveNext() ) yield return null;
			
			byte[] data = iterator.Current as byte[];
			if( data == null ){
				DebugLog.PrintWarningZenlavan( "APIProxy : Can't load file `{0}`", fileId );
				yield return new EndEnumerator( null );
				yield break;
			}
			
			string text = getStringFromBytes( encoding, data );
			yield return new EndEnumerator( text );
		}	

		#endregion


		#region protected functions
		/// <summary>
		/// FileManagerからファイルを生成し読み込み、byte配列を返す
		/// </summary>
		protected IEnumerator loadDataFromFile( FileManager.DataPath dataPath, string filePath, bool? useWWW )
		{
			FileHandle hFile = FileManager.CreateHandle( dataPath, filePath, useWWW );
			// No handle means nothing to read, so the result is null and the caller's null check
			// logs the warning.
			if( hFile == null ){
				yield return new EndEnumerator( null );
				yield break;
			}
			
			EnhancedEnumerator iterator = IOUtility.OpenReadCloseFileAsync( hFile );
			while( iterator.MoveNext() ) yield return null;
			
			yield return new EndEnumerator( iterator.Current );
		}

		/// <summary>
		/// エンコーディング別にbyte配列から文字列を生成し返す
		/// </summary>
		protected string getStringFromBytes( TextEncoding encoding, byte[] bytes )
		{
			string ret = string.Empty;
			
			// UTF16 maps to Encoding.Unicode, which is little-endian UTF-16; any other enum value
			// leaves the empty string as the result.
			switch( encoding ){
			case TextEncoding.UTF8:
				ret = Encoding.UTF8.GetString( bytes );
				break;
			case TextEncoding.UTF16:
				ret = Encoding.Unicode.GetString( bytes );
				break;
			}
			
			return ret;
		}
		#endregion
	}
}
