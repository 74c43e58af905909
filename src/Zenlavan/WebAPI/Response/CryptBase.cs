/*
 * Holds an encrypted, compressed payload from a response and decodes it back to text. The decode
 * coroutine hands the work to a JobManager process-thread task. That task decodes the Base64,
 * decrypts the bytes in place with the key, GZ-inflates them to dataSize bytes and reads them as
 * UTF-8 text. It then runs an optional MD5 check on the part after the first colon. The caller
 * yields while the task runs and receives the text, or null, in an EndEnumerator.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Text;
using SLua;
using PackUtility_Ver = Zenlavan.PackUtility.Version;

namespace Zenlavan.WebAPI.Response
{
	/// <summary>
	/// API診断クラス
	/// </summary>
	[Serializable]
	public abstract class CryptBase : SerializationBase
	{
		/// <summary>
		/// 圧縮されたマスターデータのサイズ
		/// </summary>
		public int dataSize;
		/// <summary>
		/// 圧縮されたマスターデータ。Base64でエンコードされている
		/// </summary>
		public string dataStream;


		/// <summary>
		/// C#でJSONパースするためだけのコンストラクタ
		/// </summary>
		[DoNotToLua]
		public CryptBase() {}

		/// <summary>
		/// JSONパース時に使うAPI
		/// </summary>
		[DoNotToLua]
		public CryptBase( SerializationInfo si, StreamingContext ctx ) : base( si, ctx ) {}


		#region Properties

		/// <summary>
		/// Set by the background task when the digest does not match; it is never serialized and is
		/// never cleared in this class.
		/// </summary>
		[NonSerialized]
		protected bool isMD5Error;
		/// <summary>
		/// マスターデータの解凍処理以降で発生した診断エラーかどうか
		/// </summary>
		public bool IsMD5Error{ get{ return isMD5Error; } }

		#endregion

		#region Decode

		/// <summary>
		/// マスターを解凍
		/// </summary>
		protected EnhancedEnumerator decode( string key, PackUtility_Ver cryptVersion = PackUtility_Ver.Default )
		{
			return _decode( key, cryptVersion ).AsEnhanced();
		}

		protected IEnumerator _decode( string key, PackUtility_Ver cryptVersion )
		{
			// With no key or no payload, the coroutine ends without an EndEnumerator.
			if( string.IsNullOrEmpty( key ) || dataStream == null ) yield break;

			string result = null;
			TaskManager.Task task = new TaskManager.Task(
				delegate( TaskManager.Task t )
				{
					// 暗号化文字列の復号
					byte[] dataBytes = Convert.FromBase64String( dataStream );
					if( !PackUtility.CryptDataFromKey( false, dataBytes, 0, dataBytes.Length, key, true, cryptVersion ) ){
						return;
					}

					// Infrateで解凍
					byte[] writeBytes = PluginInterface.GZInflate( dataSize, dataBytes, dataBytes.Length, true );
					if( writeBytes == null || writeBytes.Length == 0 ){
						return;
					}
					string rawData = Encoding.UTF8.GetString( writeBytes );
					if( string.IsNullOrEmpty( rawData ) ){
						DebugLog.PrintErrorZenlavan( "text is null" );
						return;
					}
					writeBytes = null;

					// MD5比較
					int indexOfDelimiter = rawData.IndexOf( ':' );
					// No colon, or a colon at position 0, means there is no digest prefix, so the
					// whole text is returned unchecked.
					if( indexOfDelimiter <= 0 ){
						result = rawData;
						return;
					}
					// For abc:{"a":1} the digest is abc and the data is {"a":1}; the data's UTF-8
					// bytes are hashed and compared with the digest.
					string recvMd5 = rawData.Substring( 0, indexOfDelimiter );
					string recvData = rawData.Substring( indexOfDelimiter + 1, rawData.Length - indexOfDelimiter - 1 );
					string makeMd5 = md5Make( Encoding.UTF8.GetBytes( recvData ) );
					if( recvMd5 != makeMd5 ){
						isMD5Error = true;
						DebugLog.PrintErrorZenlavan( "MD5 error [ receive:{0}, make:{1} ]\nJSON:{2}", recvMd5, makeMd5, recvData );
						return;
					}
					result = recvData;
					return;
				}
			);

			if( !Singleton<JobManager>.GetInstance().AddProcessThreadTask( task ) ){
				yield break;
			}
			// result is written only by the task, so it is read only after IsCompleted turns true.
			while( !task.IsCompleted ){
				yield return new CriticalEnumerator();
			}
			yield return new EndEnumerator( result );
		}

		/// <summary>
		/// MD5計算を行う
		/// </summary>
		protected string md5Make( byte[] data )
		{
			return PluginInterface.CalcMD5( data, 0 );
		}
		#endregion
	}
}
