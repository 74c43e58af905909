/*
 * Holds the gacha master table and serves lookups by gacha ID. _createDataInfo builds a
 * GachaDataInfo, the nested DataInfo subclass. This lets GetGachaInfo cast the first
 * _masterDataList entry back to that type and do a direct dictionary lookup instead of a scan.
 * Both getters first check that an entry is loaded, and return null or an empty array when it is
 * not.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Zenlavan;
using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Response;

namespace App.MasterData
{
	/// <summary>
	/// ガチャのマスターデータアクセス
	/// </summary>
	public class Gacha : MasterDataAccess<Gacha.GachaData>
	{
		/// <summary>
		/// Server record for one gacha, keyed through PrimaryKey by gachaId.
		/// </summary>
		[Serializable]
		public class GachaInfo : MasterDataRecord
		{
			// 各マスターデータの「PrimaryKey」はクラス側で独自に実装してください。
			public override object PrimaryKey	{ get{ return gachaId; } }	// 主キー

			public int				baseAssetId;				// ガチャの見た目IDを指定、base_asset_id  
			public int				cost;						// 消費額
			public int				costType;					// 消費タイプ
			public string			description;				// ガチャの説明文
			public int				dischargeNumber;			// 1回消費で引ける数
			public DateTimePHP		endDate;					// ガチャ終了時間(timestamp形式) 
			public int				freeDischargeNumber;		// 無料で引ける数
			public int				gachaId;					// ガチャのindex
			public int				groupId;					// ガチャのグループID
			public int				itemId;						// 消費アイテムのindex
			public string			name;						// ガチャ名
			public int				roundLimitNum;				// 引ける回数の上限
			public string			spExpirationTime;			// SP有効期限
			public DateTimePHP		startDate;					// ガチャ開始時間(timestamp形式)
			public int				step;						// ステップ
			public int				stepGachaId;				// indexではない(ステップガチャのID) 
			public int				type;						// ガチャ種類
			public string			webviewSpaceId;				// その他詳細へのリンク
		}

		/// <summary>
		/// サーバーから返ってくる管理用情報を含んだガチャデータ
		/// </summary>
		[Serializable]
		public class GachaData : MasterDataBase
		{
			public int				gachaNum;									// ガチャ件数
			public GachaInfo[]	gachaList;									// ガチャリスト
			public GachaData() : base(){}
			public GachaData( SerializationInfo info, StreamingContext context ) : base( info, context ){}
			public override int RecordCount() { return gachaList != null ? gachaList.Length : 0; }		// レコード数を取得
			public override MasterDataRecord[] GetRecords() { return gachaList; }						// レコードを取得
		}

		public GachaInfo GetGachaInfo( int gachaId )
		{
			// With nothing loaded yet, this returns null instead of indexing an empty list.
			if( 0 >= _masterDataList.Count ) return null ; 
			
			// The as cast gives null if the entry is a plain DataInfo rather than the
			// GachaDataInfo that _createDataInfo builds.
			GachaDataInfo dataInfo = _masterDataList[0] as GachaDataInfo ;
			if( null == dataInfo ) return null ; 
			return dataInfo.GetGachaInfo( gachaId ) ; 
		}

		public GachaInfo[] GetGachaInfoList()
		{
			// Returns an empty array, not null, when nothing is loaded, so callers can iterate the
			// result directly.
			if( 0 >= _masterDataList.Count ) return new GachaInfo[]{} ; 
			
			GachaDataInfo dataInfo = _masterDataList[0] as GachaDataInfo ;
			Dictionary<object,object> dictionary = (null == dataInfo) ? null : dataInfo.dictionary ; 
			// A missing GachaDataInfo or dictionary counts as zero records and yields an empty
			// array.
			int count = (null == dictionary) ? 0 : dictionary.Count ;
			GachaInfo[] temp = new GachaInfo[count] ;
			if( 0 < count ){ 
				int index = 0;
				foreach( object key in dictionary.Keys){
					temp[index++] = dictionary[key] as GachaInfo ; 
				}
			}

			return temp ;
		}

		protected override IEnumerator _createDataInfo( MasterDataBase masterData, Func<object[], object, EnhancedEnumerator> secureFunc, object funcArg )
		{
			GachaData gachaData = masterData as GachaData ;
			if( null == gachaData ) yield return new EndEnumerator( null );

			// 管理用情報をくっつけて返す。
			MasterDataRecord[] records = masterData.GetRecords();
			GachaDataInfo info = new GachaDataInfo();
			// Sized from records.Length, so GetRecords must return a non-null array here.
			Dictionary<object,object> gachaDic = new Dictionary<object,object>( records.Length );
			info.version = masterData.version;
			info.dictionary = gachaDic ; 
			// Steps of the filling enumerator are yielded to the caller first; the final
			// EndEnumerator then carries info.
			EnhancedEnumerator setInfoE = setDataInfoDictionary( gachaDic, records, secureFunc, funcArg );
			while( setInfoE.MoveNext() ) yield return setInfoE.Current;
			yield return new EndEnumerator( info );
		}

		// プロキシの種類
		protected override ProxyType useProxyType { get { return ProxyType.None; } }

		/// <summary>
		/// DataInfo with a keyed lookup added; _createDataInfo creates this type so that the cast
		/// in the outer GetGachaInfo succeeds.
		/// </summary>
		protected class GachaDataInfo : DataInfo
		{
			public GachaInfo GetGachaInfo( int gachaId )
			{
				object ret ; 
				// The int gachaId is boxed to object, and boxed ints compare by value, so this
				// finds an entry stored under an equal int key. On a miss, ret stays null and the
				// method returns null.
				dictionary.TryGetValue( gachaId, out ret ) ; 
				return ret as GachaInfo ; 
			}
		}
	}
}
