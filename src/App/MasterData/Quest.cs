/*
 * Master data access for quests. QuestData is the server payload whose questList becomes the
 * records, each keyed by its id. The stored values may be SecureValue wrappers, so GetQuestList
 * unwraps each into a plain QuestInfo array. GetQuestInfoFromID rebuilds that array on every call
 * and scans it for a map, part, quest and difficulty.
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
	/// クエストのマスターデータアクセス
	/// </summary>
	public class Quest : MasterDataAccess<Quest.QuestData>
	{
		/// <summary>
		/// クエスト情報
		/// </summary>
		[Serializable]
		public class QuestInfo : MasterDataRecord
		{
			public override object PrimaryKey	{ get{ return id; } }	// 主キー

			public int		id;					// レコードの固有id
			public int		mapId;				// マップID
			public int		partId;				// パートID
			public int		questId;			// クエストID(パート内)
			public int		isHard;				// ハードか：false = 0, true = 1
			public int		index;				// 冒険シーケンス番号(0は冒険なし)
			public int		questOrder;			// 表示順
			public string	name;				// クエスト名
			public string	optionParam;		// 特殊パラメータ(JSON)
			public string	dropList;			// ドロップ表の名前(LocalParamのquest_drop_info)
			public int		evaluationTime;		// 評価基準：時間
			public int		evaluationCombo;	// 評価基準：コンボ
			public int		evaluationDamage;	// 評価基準：ダメージ
		}

		/// <summary>
		/// サーバーから返ってくる管理用情報を含んだクエストデータ
		/// </summary>
		[Serializable]
		public class QuestData : MasterDataBase
		{
			public int			questNum;		// クエスト件数
			public QuestInfo[]	questList;		// クエストリスト
			public QuestData() : base(){}
			public QuestData( SerializationInfo info, StreamingContext context ) : base( info, context ){}
			/// <summary>
			/// A null list counts as zero records.
			/// </summary>
			public override int RecordCount() { return questList != null ? questList.Length : 0; }		// レコード数を取得
			public override MasterDataRecord[] GetRecords() { return questList; }						// レコードを取得
		}

		protected override ProxyType useProxyType { get { return ProxyType.None; } }			// プロキシの種類

		/// <summary>
		/// データリスト取得(レコードはSecureValueに包まれている)
		/// </summary>
		public QuestInfo[] GetQuestList()
		{
			DataInfo dataInfo = _masterDataList[0] as DataInfo;
			QuestInfo[] retList = new QuestInfo[dataInfo.Count];
			// The running index fills the array in the dictionary's value order, unwrapping each
			// value on the way.
			int index = 0;
			foreach( object value in dataInfo.dictionary.Values ){
				retList[index++] = unwrap( value );
			}
			return retList;
		}

		/// <summary>
		/// マップ・パート・クエスト・難易度で検索。無ければnull
		/// </summary>
		public QuestInfo GetQuestInfoFromID( int mapId, int partId, int questId, int isHard )
		{
			// Each call copies and unwraps the whole table before searching it.
			foreach( QuestInfo info in GetQuestList() ){
				// isHard is compared as an int, 0 for normal and 1 for hard, so one quest id has a
				// separate record per difficulty; the first match is returned.
				if( info.mapId == mapId && info.partId == partId && info.questId == questId && info.isHard == isHard ) return info;
			}
			return null;
		}

		static QuestInfo unwrap( object value )
		{
			SecureValue<QuestInfo> secure = value as SecureValue<QuestInfo>;
			// A SecureValue gives its Value, a plain QuestInfo is returned as it is, and any other
			// value gives null.
			return secure != null ? secure.Value : value as QuestInfo;
		}
	}
}
