/*
 * Provides the enemy master table, where each EnemyInfo is keyed by enemyId and carries the IDs
 * charaId, spatkId1 to spatkId3 and exatkId alongside its stats. Both getters read the dictionary
 * of the first _masterDataList entry. That entry must be loaded before they run.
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
	/// 敵のマスターデータアクセス
	/// </summary>
	public class MasterEnemy : MasterDataAccess<MasterEnemy.EnemyData>
	{
		/// <summary>
		/// 敵情報
		/// </summary>
		[Serializable]
		public class EnemyInfo : MasterDataRecord
		{
			// 各マスターデータの「PrimaryKey」はクラス側で独自に実装してください。
			public override object PrimaryKey	{ get{ return enemyId; } }	// 主キー

			// enemy情報
			public int		enemyId;						// 固有id
			public string	name;							// 名前
			public int		attribute;						// 属性値
			public int		charaId;						// 参照しているキャラid
			public int		spatkId1;						// SP攻撃id1
			public int		spatkId2;						// SP攻撃id2
			public int		spatkId3;						// SP攻撃id3
			public int		exatkId;						// EX攻撃id
			public string	cpu;							// cpu識別子
			public int		cpuDiff;						// cpu調整値
			public int		hp;								// hp
			public int		attack;							// 攻撃力
			public int		defence;						// 防御力
			public int		move;							// 身軽さ
			public int		critical;						// 必殺率
		}

		/// <summary>
		/// サーバーから返ってくる管理用情報を含んだ敵データ
		/// </summary>
		[Serializable]
		public class EnemyData : MasterDataBase
		{
			/// <summary>
			/// RecordCount counts enemyList and does not use this field.
			/// </summary>
			public int			enemyNum;							// 敵件数
			public EnemyInfo[]	enemyList;							// 敵リスト
			public EnemyData() : base(){}
			public EnemyData( SerializationInfo info, StreamingContext context ) : base( info, context ){}
			/// <summary>
			/// A null list counts as zero.
			/// </summary>
			public override int RecordCount() { return enemyList != null ? enemyList.Length : 0; }		// レコード数を取得
			public override MasterDataRecord[] GetRecords() { return enemyList; }						// レコードを取得
		}

		//==============================================================
		// ■ プロパティ
		//==============================================================
		protected override ProxyType useProxyType { get { return ProxyType.None; } }			// プロキシの種類


		//==============================================================
		// ■ メソッド
		//==============================================================

		/// <summary>
		/// データリスト取得
		/// </summary>
		public EnemyInfo[] GetEnemyList()
		{
			DataInfo dataInfo = _masterDataList[0] as DataInfo;
			Dictionary<object,object> dictionary = dataInfo.dictionary;
			// The array length comes from dataInfo.Count, and values are placed in dictionary
			// enumeration order.
			EnemyInfo[] retList = new EnemyInfo[dataInfo.Count];
			int index = 0;
			foreach( object key in dictionary.Keys ){
				retList[index++] = dictionary[key] as EnemyInfo;
			}
			return retList;
		}
		public EnemyInfo GetEnemyInfoFromID(int enemyID)
		{
			DataInfo dataInfo = _masterDataList[0] as DataInfo;
			Dictionary<object,object> dictionary = dataInfo.dictionary;
			EnemyInfo retInfo = null;
			// Scans every value instead of indexing by key and returns the first record with the
			// ID, or null if none. A value that is not an EnemyInfo would make chrInfo null, and
			// the field read would then throw.
			foreach( object key in dictionary.Keys ){
				EnemyInfo chrInfo = dictionary[key] as EnemyInfo;
				if(chrInfo.enemyId == enemyID)
				{
					retInfo = chrInfo;
					break;
				}
			}
			return retInfo;
		}
	}
}
