/*
 * Exposes the map master table, keyed by mapId, as an array, and offers a static helper that finds
 * one map in such an array. GetMapList reads the first entry of _masterDataList, so data must be
 * loaded before it is called. GetMapInfo only searches the array it is given.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Zenlavan;
using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Response;

namespace App.MasterData
{
	/// <summary>
	/// マップのマスターデータアクセス
	/// </summary>
	public class Map : MasterDataAccess<Map.MapData>
	{
		/// <summary>
		/// マップ情報
		/// </summary>
		[Serializable]
		public class MapInfo : MasterDataRecord
		{
			// 各マスターデータの「PrimaryKey」はクラス側で独自に実装してください。
			public override object PrimaryKey	{ get{ return mapId; } }	// 主キー

			// マップ情報
			public int		mapId;			// マップの固有ID(サーバから取得)
			public string	name;			// マップ名(サーバから取得)
			public int		opened;			// マップの解放状態(サーバから取得)
			public bool		isLock;			//ロックされているかどうか(サーバから取得)
			public string	optionParam;		// 特殊パラメータ(サーバから取得)
		}

		/// <summary>
		/// サーバーから返ってくる管理用情報を含んだマップデータ
		/// </summary>
		[Serializable]
		public class MapData : MasterDataBase
		{
			public int			mapNum;								// マップ件数
			public MapInfo[]	mapList;							// マップリスト
			
			public MapData() : base(){}
			public MapData( SerializationInfo info, StreamingContext context ) : base( info, context ){}
			public override int RecordCount() { return mapList != null ? mapList.Length : 0; }		// レコード数を取得
			public override MasterDataRecord[] GetRecords() { return mapList; }						// レコードを取得
		}
		
		//==============================================================
		// ■ メソッド
		//==============================================================

		public MapInfo[] GetMapList()
		{
			DataInfo dataInfo = _masterDataList[0] as DataInfo ;
			Dictionary<object,object> dictionary = dataInfo.dictionary;
			// Unlike the other tables, the length comes from dictionary.Count; any entry that is
			// not a MapInfo becomes null.
			MapInfo[] retList = new MapInfo[dictionary.Count];
			int index = 0;
			foreach( object key in dictionary.Keys ){
				retList[index++] = dictionary[key] as MapInfo;
			}
			return retList;
		}
		/// <summary>
		/// 大きなマップの中から任意のマップ情報を拾ってくる
		/// </summary>
		public static MapInfo GetMapInfo(MapInfo[] list,int mapId)
		{
			// Linear search: list must not be null, and a null element would throw on value.mapId;
			// it returns the first map with the ID, or null if there is none.
			foreach( MapInfo value in list ){
				
				// MapIDに合致したら抽出。
				if(value.mapId == mapId) {
					return value;
				}
			}
			return null ;
		}
		
		// プロキシの種類
		protected override ProxyType useProxyType { get { return ProxyType.None; } }
	}
}
