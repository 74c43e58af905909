/*
 * Holds the enemy attack technique master table, keyed by id. Each record carries status strings,
 * a self-applied effect and stat changes. Unlike the SP attack table, the status strings are kept
 * as sent, with no enum conversion here. The list and lookup getters read the dictionary of the
 * first _masterDataList entry and need it loaded first.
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
	/// 敵EAのマスターデータアクセス
	/// </summary>
	public class MasterEnemyAttack : MasterDataAccess<MasterEnemyAttack.EnemyAttackData>
	{
		/// <summary>
		/// 敵EA技情報
		/// </summary>
		[Serializable]
		public class EnemyAttackInfo : MasterDataRecord
		{
			// 各マスターデータの「PrimaryKey」はクラス側で独自に実装してください。
			public override object PrimaryKey	{ get{ return id; } }	// 主キー

			// enemy情報
			public int		id;				// 固有id
			public int		rare;			// レアリティー
			public string	name;			// 技名称
			public int		skillCategory;	// スキル種類（何に影響するのか）
			public string	assetBundle;	// アセットバンドル情報
			public string	eftAssetBundle;	// エフェクトテーブル情報
			public string	animName;		// アニメーションテーブル情報
			public string	inEnemyStatus;	// 被弾状態
			public string	outEnemyStatus;	// 加害状態（攻撃したら状態付与させたり）
			public int		outStatusPower;	// 加害時の状態効果値
			public int		debuffType;		// 自らへの状態付与
			public int		debuffTime;		// 効果時間
			public int		debuffValue;	// 効果値
			public int		attack;			// 攻撃値変動
			public int		defence;		// 防御値変動
			public int		critical;		// クリティカル率変動
		}

		/// <summary>
		/// サーバーから返ってくる管理用情報を含んだ敵EA技データ
		/// </summary>
		[Serializable]
		public class EnemyAttackData : MasterDataBase
		{
			/// <summary>
			/// RecordCount uses the array length, not this count.
			/// </summary>
			public int					enemyAttackNum;		// 敵EA技件数
			public EnemyAttackInfo[]	enemyAttackList;	// 敵EA技リスト
			public EnemyAttackData() : base(){}
			public EnemyAttackData( SerializationInfo info, StreamingContext context ) : base( info, context ){}
			public override int RecordCount() { return enemyAttackList != null ? enemyAttackList.Length : 0; }		// レコード数を取得
			public override MasterDataRecord[] GetRecords() { return enemyAttackList; }								// レコードを取得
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
		public EnemyAttackInfo[] GetEnemyAttackList()
		{
			DataInfo dataInfo = _masterDataList[0] as DataInfo;
			Dictionary<object,object> dictionary = dataInfo.dictionary;
			// Sized by dataInfo.Count and filled in dictionary enumeration order; values of
			// another type become null.
			EnemyAttackInfo[] retList = new EnemyAttackInfo[dataInfo.Count];
			int index = 0;
			foreach( object key in dictionary.Keys ){
				retList[index++] = dictionary[key] as EnemyAttackInfo;
			}
			return retList;
		}

		/// <summary>
		/// データ取得
		/// </summary>
		public EnemyAttackInfo GetEnemyAttackInfoFromID(int attackID)
		{
			DataInfo dataInfo = _masterDataList[0] as DataInfo;
			Dictionary<object,object> dictionary = dataInfo.dictionary;
			EnemyAttackInfo retInfo = null;
			// Linear scan of all values comparing id; break keeps the first match, and null comes
			// back when nothing matches or the table is empty.
			foreach (object key in dictionary.Keys)
			{
				EnemyAttackInfo enemyInfo = dictionary[key] as EnemyAttackInfo;
				
				if (enemyInfo.id == attackID)
				{
					retInfo = enemyInfo;
					break;
				}
			}
			
			return retInfo;
		}
	}
}
