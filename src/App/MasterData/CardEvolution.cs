/*
 * Wraps the card evolution master table. Each EvolutionInfo record keys on orgCardId and lists up
 * to five material id/count pairs plus a money amount. CardEvolutionData is the serialized
 * container whose list feeds RecordCount and GetRecords. The two getters read back the table held
 * in _masterDataList at the slot chosen by useProxyType.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Response;

namespace App.MasterData
{
    /// <summary>
    /// マスターデータ保存クラス
    /// </summary>
	public class CardEvolution : Zenlavan.MasterDataAccess<CardEvolution.CardEvolutionData>
	{
        public CardEvolution()
        {
        }


        /// <summary>
        /// マスターデータ取得用のプロパティ
        /// </summary>
        protected override ProxyType useProxyType
        {
			// Selects which slot of _masterDataList the getters read; this table uses the None
			// slot.
			get {return ProxyType.None;}
        }


        /// <summary>
        /// カードの進化情報一覧取得
        /// </summary>
        public EvolutionInfo[] GetCardEvolutionList()
        {
            var info = _masterDataList[(int)useProxyType] as DataInfo;
            var dictionary = info.dictionary;
            // The array is sized from info.Count and filled in dictionary key order, one entry per
            // key.
            EvolutionInfo[] retArray = new EvolutionInfo[info.Count];
            int index = 0;
            foreach (object key in dictionary.Keys)
            {
                retArray[index++] = dictionary[key] as EvolutionInfo;
            }
            return retArray;
        }

        /// <summary>
        /// カードの進化情報取得
        /// </summary>
        public EvolutionInfo GetEvolutionlInfoFromID(int orgCardId)
        {
            var info = _masterDataList[ (int)useProxyType ] as DataInfo;
			var dictionary = info.dictionary;
			EvolutionInfo retInfo = null;
			// Linear scan over every key that returns the first record whose orgCardId matches, or
			// null when none does, rather than indexing the dictionary directly.
			foreach( object key in dictionary.Keys )
			{
				var testInfo = dictionary[key] as EvolutionInfo;
				if( testInfo.orgCardId == orgCardId )
				{
					retInfo = testInfo;
					break;
				}
			}
			return retInfo;
        }
        /// <summary>
        /// カード進化マスターデータ情報
        /// </summary>
		[Serializable]
		public class EvolutionInfo : MasterDataRecord
		{
			public int category;
			public int orgCardId;
			public int evoCardId;
			public int materialId1;
			public int materialNum1;
			public int materialId2;
			public int materialNum2;
			public int materialId3;
			public int materialNum3;
			public int materialId4;
			public int materialNum4;
			public int materialId5;
			public int materialNum5;
			public int money;

			public override object PrimaryKey 
			{
				get	{ return orgCardId; }
			}
		}

        /// <summary>
        /// カード進化マスターデータ管理配列
        /// </summary>
		[Serializable]
		public class CardEvolutionData : MasterDataBase
		{
			public int cardEvolutionNum = 0;
			public EvolutionInfo[] cardEvolutionList = null;

			public CardEvolutionData() 
			{

			}

			public CardEvolutionData(SerializationInfo info, StreamingContext context) :
			base(info, context)
			{

			}

			public override int RecordCount () 
			{
				// Returns 0 when the list is null, so an unfilled container reports no records.
				return cardEvolutionList != null ? cardEvolutionList.Length : 0;		
			}

			public override MasterDataRecord[] GetRecords ()
			{
				return cardEvolutionList;
			} 
		}
	}
}
