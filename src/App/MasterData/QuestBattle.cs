/*
 * Master data access for each quest's battle settings, shared by both difficulties: one record
 * holds the stage, the clear condition and separate normal and hard ranks. GetQuestBattleList
 * copies the records into an array, GetQuestBattleInfo scans it by map, part and quest, and
 * GetRankOnly builds on that lookup to pick the rank for a difficulty.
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
	/// クエストの戦闘設定のマスターデータアクセス
	/// </summary>
	public class QuestBattle : MasterDataAccess<QuestBattle.QuestBattleData>
	{
		/// <summary>
		/// クエストの戦闘情報(難易度共通)
		/// </summary>
		[Serializable]
		public class QuestBattleInfo : MasterDataRecord
		{
			public override object PrimaryKey	{ get{ return id; } }	// 主キー

			public int		id;				// レコードの固有id
			public int		mapId;			// マップID
			public int		partId;			// パートID
			public int		questId;		// クエストID
			public int		stage;			// ステージ番号(背景)
			public int		clearType;		// クリア条件
			public int		rank;			// 強さ(ノーマル)
			public int		hardRank;		// 強さ(ハード)
		}

		/// <summary>
		/// サーバーから返ってくる管理用情報を含んだ戦闘データ
		/// </summary>
		[Serializable]
		public class QuestBattleData : MasterDataBase
		{
			public int					questBattleNum;		// 件数
			public QuestBattleInfo[]	questBattleList;	// リスト
			public QuestBattleData() : base(){}
			public QuestBattleData( SerializationInfo info, StreamingContext context ) : base( info, context ){}
			/// <summary>
			/// A null list counts as zero records.
			/// </summary>
			public override int RecordCount() { return questBattleList != null ? questBattleList.Length : 0; }	// レコード数を取得
			public override MasterDataRecord[] GetRecords() { return questBattleList; }							// レコードを取得
		}

		protected override ProxyType useProxyType { get { return ProxyType.None; } }			// プロキシの種類

		/// <summary>
		/// データリスト取得
		/// </summary>
		public QuestBattleInfo[] GetQuestBattleList()
		{
			// Only the first loaded data set is read; the array follows the dictionary's value
			// order.
			DataInfo dataInfo = _masterDataList[0] as DataInfo;
			QuestBattleInfo[] retList = new QuestBattleInfo[dataInfo.Count];
			dataInfo.dictionary.Values.CopyTo( retList, 0 );
			return retList;
		}

		/// <summary>
		/// リストからクエストの戦闘情報を拾う。無ければnull
		/// </summary>
		public static QuestBattleInfo GetQuestBattleInfo( QuestBattleInfo[] list, int mapId, int partId, int questId )
		{
			foreach( QuestBattleInfo value in list ){
				// The key has no difficulty, since one record serves both; the first match is
				// returned.
				if( value.mapId == mapId && value.partId == partId && value.questId == questId ) return value;
			}
			return null;
		}

		/// <summary>
		/// 難易度に応じた強さだけを取得。無ければ0
		/// </summary>
		public static int GetRankOnly( QuestBattleInfo[] list, int mapId, int partId, int questId, int isHard )
		{
			QuestBattleInfo info = GetQuestBattleInfo( list, mapId, partId, questId );
			// A quest with no battle record gives rank 0 rather than null.
			if( info == null ) return 0;
			// Only isHard 1 selects hardRank; 0 or any other value gives rank. With rank 5 and
			// hardRank 12, isHard 1 gives 12 and isHard 0 gives 5.
			return isHard == 1 ? info.hardRank : info.rank;
		}
	}
}
