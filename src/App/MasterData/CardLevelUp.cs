/*
 * Serves the card experience table, where each LevelUpInfo ties a rarity (rareId) and a level to
 * an exp value and keys on its own id. The getters read the table stored at the None slot of
 * _masterDataList and answer by linear scan. They look up by id, by rarity and level together, or
 * return all rows of one rarity sorted by level.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Response;

namespace App.MasterData
{
    /// <summary>
    /// マスターデータ保存クラス
    /// </summary>
	public class CardLevelUp : Zenlavan.MasterDataAccess<CardLevelUp.CardLevelUpData>
	{
        public CardLevelUp()
        {
        }


        /// <summary>
        /// マスターデータ取得用のプロパティ
        /// </summary>
        protected override ProxyType useProxyType
        {
			get {return ProxyType.None;}
        }


        /// <summary>
        /// カードの経験値一覧取得
        /// </summary>
        public LevelUpInfo[] GetCardLevelUpList()
        {
            var info = _masterDataList[(int)useProxyType] as DataInfo;
            var dictionary = info.dictionary;
            // Length comes from info.Count, and entries follow dictionary key order.
            LevelUpInfo[] retArray = new LevelUpInfo[info.Count];
            int index = 0;
            foreach (object key in dictionary.Keys)
            {
                retArray[index++] = dictionary[key] as LevelUpInfo;
            }
            return retArray;
        }

        /// <summary>
        /// カードの経験値情報取得
        /// </summary>
        public LevelUpInfo GetLevelUpInfoFromID(int id)
        {
            var info = _masterDataList[ (int)useProxyType ] as DataInfo;
			var dictionary = info.dictionary;
			LevelUpInfo retInfo = null;
			// Returns the first record whose id matches, or null.
			foreach( object key in dictionary.Keys )
			{
				var testInfo = dictionary[key] as LevelUpInfo;
				if( testInfo.id == id )
				{
					retInfo = testInfo;
					break;
				}
			}
			return retInfo;
        }

		/// <summary>
		/// Collects every row whose rareId equals rarity, then sorts them by level; a rarity with
		/// no rows gives an empty list, not null.
		/// </summary>
		public List<LevelUpInfo> GetLevelUpListFromRarity(int rarity)
		{
			 var info = _masterDataList[ (int)useProxyType ] as DataInfo;
			var dictionary = info.dictionary;
			List<LevelUpInfo> retList = new List<LevelUpInfo>();
			foreach( object key in dictionary.Keys )
			{
				var testInfo = dictionary[key] as LevelUpInfo;
				if( testInfo.rareId == rarity )
				{
					retList.Add(testInfo);
				}
			}
			// Ascending by subtraction: levels 3, 1, 2 come out as 1, 2, 3.
			retList.Sort((a, b) => a.level - b.level);

			return retList;
		}

		/// <summary>
		/// Casts the eCardRare value to int and forwards, so both overloads compare against rareId
		/// the same way.
		/// </summary>
		public LevelUpInfo GetLevelUpInfoFromLevel(int level, App.Scene.CardParamUtil.eCardRare rarity) { return GetLevelUpInfoFromLevel(level, (int)rarity); }
		public LevelUpInfo GetLevelUpInfoFromLevel(int level , int rarity)
		{
            var info = _masterDataList[ (int)useProxyType ] as DataInfo;
			var dictionary = info.dictionary;
			LevelUpInfo retInfo = null;
			foreach( object key in dictionary.Keys )
			{
				var testInfo = dictionary[key] as LevelUpInfo;
				// Both rarity and level must match. The first such row wins, and null comes back
				// when none exists, for example for a level beyond the last row of that rarity.
				if( testInfo.rareId == rarity && testInfo.level == level )
				{
					retInfo = testInfo;
					break;
				}
			}
			return retInfo;
        }
        
        /// <summary>
        /// カード経験値マスターデータ情報
        /// </summary>
		[Serializable]
		public class LevelUpInfo : MasterDataRecord
		{
			public int id;
			public int rareId;
			public int level;
			public int exp;

			public override object PrimaryKey 
			{
				get	{ return id; }
			}
		}

        /// <summary>
        /// カード経験値マスターデータ管理配列
        /// </summary>
		[Serializable]
		public class CardLevelUpData : MasterDataBase
		{
			public int cardLevelUpNum = 0;
			public LevelUpInfo[] cardLevelUpList = null;

			public CardLevelUpData() 
			{

			}

			public CardLevelUpData(SerializationInfo info, StreamingContext context) :
			base(info, context)
			{

			}

			public override int RecordCount () 
			{
				// Returns 0 when the list is null.
				return cardLevelUpList != null ? cardLevelUpList.Length : 0;		
			}

			public override MasterDataRecord[] GetRecords ()
			{
				return cardLevelUpList;
			} 
		}
	}
}
