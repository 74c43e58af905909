/*
 * Master data access for parts. PartData is the server payload whose partList becomes the records,
 * each PartInfo keyed by its id. GetPartList copies the first loaded data set into a new array,
 * and GetPartInfo scans such an array for a map and part pair, so a caller can fetch the list once
 * and search it many times.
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
	/// パート(章・イベント)のマスターデータアクセス
	/// </summary>
	public class Part : MasterDataAccess<Part.PartData>
	{
		/// <summary>
		/// パート情報
		/// </summary>
		[Serializable]
		public class PartInfo : MasterDataRecord
		{
			public override object PrimaryKey	{ get{ return id; } }	// 主キー

			public int		id;				// レコードの固有id
			public int		mapId;			// マップID
			public int		partId;			// パートID
			public string	name;			// パート名
			public int		type;			// 0:ストーリー 1:イベント 2,3:上演クエスト
			public int		eventType;		// イベントの種類
			public int		week;			// 開催曜日(QuestGO.WEEK_TBLの添え字、0は制限なし)
			public bool		isLock;			// ロックされているか
			public string	optionParam;	// 特殊パラメータ(JSON:OptionParam)
		}

		/// <summary>
		/// optionParamの中身
		/// </summary>
		public class OptionParam
		{
			public string	text;			// サブタイトル
		}

		/// <summary>
		/// サーバーから返ってくる管理用情報を含んだパートデータ
		/// </summary>
		[Serializable]
		public class PartData : MasterDataBase
		{
			public int			partNum;		// パート件数
			public PartInfo[]	partList;		// パートリスト
			public PartData() : base(){}
			public PartData( SerializationInfo info, StreamingContext context ) : base( info, context ){}
			/// <summary>
			/// A null list counts as zero records, so an empty payload yields no records instead of
			/// throwing.
			/// </summary>
			public override int RecordCount() { return partList != null ? partList.Length : 0; }		// レコード数を取得
			public override MasterDataRecord[] GetRecords() { return partList; }						// レコードを取得
		}

		protected override ProxyType useProxyType { get { return ProxyType.None; } }			// プロキシの種類

		/// <summary>
		/// データリスト取得
		/// </summary>
		public PartInfo[] GetPartList()
		{
			// Only the first loaded data set is read.
			DataInfo dataInfo = _masterDataList[0] as DataInfo;
			PartInfo[] retList = new PartInfo[dataInfo.Count];
			// The array is sized to the data set's Count and filled in the order the dictionary
			// yields its values.
			dataInfo.dictionary.Values.CopyTo( retList, 0 );
			return retList;
		}

		/// <summary>
		/// リストからマップとパートが合致する情報を拾う。無ければnull
		/// </summary>
		public static PartInfo GetPartInfo( PartInfo[] list, int mapId, int partId )
		{
			// A linear scan returning the first match, so if two records share a map and part the
			// later one is never returned.
			foreach( PartInfo value in list ){
				if( value.mapId == mapId && value.partId == partId ) return value;
			}
			return null;
		}
	}
}
