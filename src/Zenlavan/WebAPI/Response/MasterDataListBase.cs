/*
 * Holds a list of encrypted master-data entries and decodes them one after another into a new
 * array of the same length and order. Both DecodeAll forms forward each entry's yields to the
 * caller and store the decoded object, or null, in each slot. They end with an EndEnumerator
 * holding the array; a null list gives an empty array.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Security.Cryptography;


namespace Zenlavan.WebAPI.Response
{
	/// <summary>
	/// api実行診断クラス
	/// </summary>
	[Serializable]
	public class MasterDataListBase : SerializationBase
	{
		/// <summary>
		/// リストの数
		/// </summary>
		public int dataNum;

		/// <summary>
		/// LitJsonはインターフェイスからのパースをサポートしていない
		/// 派生クラスで個別のリスト名を定義すること
		/// </summary>
		public ListedMasterDataBase[] dataList; // たまにnullで出力される

		/// <summary>
		/// C#でJSONパースするためだけのコンストラクタ
		/// </summary>
		public MasterDataListBase() {}

		/// <summary>
		/// JSONパース時に使うAPI
		/// </summary>
		[SLua.DoNotToLua]
		public MasterDataListBase( SerializationInfo si, StreamingContext ctx ) : base( si, ctx ) {}

		[SLua.DoNotToLua]
		public EnhancedEnumerator DecodeAll<TMasterData>() where TMasterData : MasterDataBase
		{
			return this._DecodeAll<TMasterData>().AsEnhanced();
		}
		protected IEnumerator _DecodeAll<TMasterData>() where TMasterData : MasterDataBase
		{
			TMasterData[] dataArray = new TMasterData[ dataList != null ? dataList.Length : 0 ];
			if( dataList != null ){
				for( int i = 0; i < dataList.Length; ++i ){
					EnhancedEnumerator getMasterData = dataList[i].Decode<TMasterData>();
					if( getMasterData != null ){
						while( getMasterData.MoveNext() ){ yield return getMasterData.Current; }
						// An entry that fails to decode leaves null in its slot instead of
						// stopping the loop.
						dataArray[i] = getMasterData.Current as TMasterData;
					}else{
						dataArray[i] = null;
					}
				}
			}
			yield return new EndEnumerator( dataArray );
		}
		public EnhancedEnumerator DecodeAll( Type type )
		{
			return _DecodeAll( type ).AsEnhanced();
		}
		protected IEnumerator _DecodeAll( Type type )
		{
			// The generic form relies on its type constraint, so only this Type form checks the
			// type at runtime.
			if( type == null || !type.IsSubclassOf( typeof( MasterDataBase ) ) ){
				DebugLog.PrintErrorZenlavan( "`{0}` is not inherit from `MasterDataBase` class", ( type != null ? type.Name : "(null)" ) );
				yield break;
			}

			// The slots are typed MasterDataBase here, so callers cast each element to the
			// requested type.
			MasterDataBase[] dataArray = new MasterDataBase[ dataList != null ? dataList.Length : 0 ];
			if( dataList != null ){
				for( int i = 0; i < dataList.Length; ++i ){
					EnhancedEnumerator getMasterData = dataList[i].Decode( type );
					if( getMasterData != null ){
						while( getMasterData.MoveNext() ){ yield return getMasterData.Current; }
						dataArray[i] = getMasterData.Current as MasterDataBase;
					}else{
						dataArray[i] = null;
					}
				}
			}
			yield return new EndEnumerator( dataArray );
		}
	}
}
