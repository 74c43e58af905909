/*
 * Defines the master-data response classes. MasterDataRecord is a row with a primary key, and
 * MasterDataBase extends the encrypted payload holder with a version and a Decode coroutine.
 * Decode derives the key from version and dataSize and decrypts the payload to JSON. It then has
 * JobManager build an object of the requested subclass and copies the version onto it. An instance
 * with no payload is returned as is.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using SLua;
using PackUtility_Ver = Zenlavan.PackUtility.Version;

namespace Zenlavan.WebAPI.Response
{
	/// <summary>
	/// マスターデータの1レコード
	/// </summary>
	[Serializable]
	public abstract class MasterDataRecord : SerializationBase
	{
		public abstract object PrimaryKey{ get; }

		/// <summary>
		/// C#でJSONパースするためだけのコンストラクタ
		/// </summary>
		[DoNotToLua]
		public MasterDataRecord() {}

		/// <summary>
		/// JSONパース時に使うAPI
		/// </summary>
		[DoNotToLua]
		public MasterDataRecord( SerializationInfo si, StreamingContext ctx ) : base( si, ctx ) {}
	}

	/// <summary>
	/// API診断クラス
	/// </summary>
	[Serializable]
	public class MasterDataBase : CryptBase
	{
		/// <summary>
		/// 暗号化に使用されたバージョン（通常はクラスごとに固定）
		/// </summary>
		public static PackUtility_Ver cryptVersion = 0;

		/// <summary>
		/// バージョン。通常の文字列の他に全リスト / 全記録などの特殊な文字列が使われることがある
		/// </summary>
		public string version;

		/// <summary>
		/// C#でJSONパースするためだけのコンストラクタ
		/// </summary>
		public MasterDataBase() {}

		/// <summary>
		/// JSONパース時に使うAPI
		/// </summary>
		[DoNotToLua]
		public MasterDataBase( SerializationInfo si, StreamingContext ctx ) : base( si, ctx ) {}

		/// <summary>
		/// リストのキー
		/// </summary>
		public virtual object ListKey{
			// Every subclass that does not supply its own key shares the list key 1.
			get{ return 1; }
		}

		/// <summary>
		/// マスターデータを解凍し、マスタークラスを返す
		/// </summary>
		public EnhancedEnumerator Decode<T>() where T : MasterDataBase
		{
			return Decode( typeof( T ) );
		}
		public EnhancedEnumerator Decode( Type type )
		{
			return _Decode( type ).AsEnhanced();
		}

		protected IEnumerator _Decode( Type type )
		{
			// The type must be a strict subclass of MasterDataBase; MasterDataBase itself is
			// rejected, and the coroutine ends with no result.
			if( type == null || !type.IsSubclassOf( typeof( MasterDataBase ) ) ){
				DebugLog.PrintErrorZenlavan( "`{0}` is not inherit from `MasterDataBase` class", ( type != null ? type.Name : "(null)" ) );
				yield break;
			}

			MasterDataBase result = this;
			if( dataStream == null ){
				yield return new EndEnumerator( result );
				yield break;
			}
			// With version "12" and dataSize 4096 the key is "12 4096", so both fields must still
			// hold their received values.
			string key = string.Format( "{0} {1}", version, dataSize );
			EnhancedEnumerator decodeCoroutine = decode( key, cryptVersion );
			if( decodeCoroutine == null ){
				version = string.Empty;
				yield break;
			}
			while( decodeCoroutine.MoveNext() )
			{
				yield return decodeCoroutine.Current;
			}

			string json = decodeCoroutine.Current as string;
			// If the JSON task cannot be created, result stays as this undecoded instance.
			if( !string.IsNullOrEmpty( json ) ){
				var task = Singleton<JobManager>.GetInstance().AddCreateTaskJsonToObject( type, json );
				if( task != null ){
					while( !task.IsCompleted ){
						yield return new CriticalEnumerator();
					}
					result = task.Object as MasterDataBase;
					if( result != null ){
						result.version = version;
					}
				}
			}else{
				// Failed decryption or an MD5 mismatch lands here: version is cleared and the
				// result is null.
				version = string.Empty;
				result = null;
			}

			json = null;
			yield return new EndEnumerator( result );
		}

		/// <summary>
		/// クラスが持つMasterDataRecordが何行あるか返す（ZenlavanBrowserの表示に使用）
		/// </summary>
		public virtual int RecordCount(){ return 0; }

		/// <summary>
		/// クラスが内包するMasterDataRecord一覧を返す
		/// </summary>
		public virtual MasterDataRecord[] GetRecords(){
			return new MasterDataRecord[] {};
		}

		/// <summary>
		/// 2次元配列を持たないMasterDataなら、nullを返す
		/// </summary>
		public virtual MasterDataRecord[][] GetMultiRecords(){
			// A null here, unlike the empty array from GetRecords, marks data without
			// two-dimensional records.
			return null;
		}
	}
}
