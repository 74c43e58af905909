/*
 * Loads and serves the card ornament master table, whose records extend CardInfoBase with an array
 * of ChrParam.AbilityParam values. _createDataInfo copies each record's baseData.cardId into
 * cardId, then fills the lookup dictionary through setDataInfoDictionary, forwarding each of its
 * steps. It finishes with an EndEnumerator carrying the new DataInfo. The getters read that table
 * from the None slot of _masterDataList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

using Zenlavan;
using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Response;

namespace App.MasterData
{
    /// <summary>
    /// マスターデータ保存クラス
    /// </summary>
    [Serializable]
    public class CardOrnament : Zenlavan.MasterDataAccess<CardOrnament.CardOrnamentData>
    {
        public CardOrnament()
        {
        }


        /// <summary>
        /// マスターデータからリスト情報に加工
        /// </summary>
        protected override IEnumerator _createDataInfo(MasterDataBase masterData, Func<object[], object, EnhancedEnumerator> secureFunc, object funcArg)
        {
			var data = masterData as CardOrnamentData;
			if(data == null)
			{
				yield return new EndEnumerator( null );
			}
			foreach(var info in data.cardOrnamentList)
			{
				// GetOrnamentInfoFromID matches on cardId, so this copy must happen before the
				// dictionary is filled; afterwards both fields hold the same value.
				info.cardId = info.baseData.cardId;
			}
            DataInfo newInfo = new DataInfo();
            newInfo.version = masterData.version;
            // Capacity comes from RecordCount, which is 0 for a null list.
            newInfo.dictionary = new Dictionary<object, object>(masterData.RecordCount());
            var recordList = masterData.GetRecords();
            EnhancedEnumerator e = setDataInfoDictionary(newInfo.dictionary, recordList, secureFunc, funcArg);
            // Passes through each intermediate step so the caller's iteration drives the whole
            // fill before it receives newInfo.
            while (e.MoveNext())
            {
                yield return e.Current;
            }
            yield return new EndEnumerator(newInfo);
        }

        /// <summary>
        /// マスターデータ取得用のプロパティ
        /// </summary>
        protected override ProxyType useProxyType
        {
            get { return ProxyType.None; }
        }


        /// <summary>
        /// カードの装飾一覧取得
        /// </summary>
        public CardOrnamentInfo[] GetCardOrnamentList()
        {
            var info = _masterDataList[(int)useProxyType] as DataInfo;
            var dictionary = info.dictionary;
            // Sized from info.Count and filled in key order.
            CardOrnamentInfo[] retArray = new CardOrnamentInfo[info.Count];
            int index = 0;
            foreach (object key in dictionary.Keys)
            {
                retArray[index++] = dictionary[key] as CardOrnamentInfo;
            }
            return retArray;
        }

        /// <summary>
        /// カードの装飾スキル情報取得
        /// </summary>
        public CardOrnamentInfo GetOrnamentInfoFromID(int cardID)
        {
            var info = _masterDataList[ (int)useProxyType ] as DataInfo;
            var dictionary = info.dictionary;
            CardOrnamentInfo retInfo = null;
            // Returns the first record whose copied cardId equals cardID, or null when none
            // matches.
            foreach( object key in dictionary.Keys )
            {
                var testInfo = dictionary[key] as CardOrnamentInfo;
                if( testInfo.cardId == cardID )
                {
                    retInfo = testInfo;
                    break;
                }
            }
            return retInfo;
        }

        public CardOrnamentInfo GetOrnamentInfoFromIDNew(int cardID)
        {
            // cardID 0 yields a fresh record with an empty baseData and a null ornamentData, and
            // that record is not stored in the table. Any other id falls through to the scan and
            // can still give null.
            if (cardID == 0)
            {
                return new CardOrnamentInfo()
                {
                    baseData = new CardBase.baseCardDataInfo(),
                };
            }
            return GetOrnamentInfoFromID(cardID);
        }

        /// <summary>
        /// カード装飾マスタ情報
        /// </summary>
		[Serializable]
        public class CardOrnamentInfo : CardBase.CardInfoBase
        {
			/// <summary>
			/// _createDataInfo leaves this as loaded, and the cardID 0 placeholder leaves it null.
			/// </summary>
			public ChrParam.AbilityParam[] ornamentData;
        }

        /// <summary>
        /// カード装飾マスタデータ管理配列
        /// </summary>
		[Serializable]
        public class CardOrnamentData : MasterDataBase
        {
            public int cardOrnamentNum = 0;
			public CardOrnamentInfo[] cardOrnamentList = null;

            public CardOrnamentData()
            {

            }

            public CardOrnamentData(SerializationInfo info, StreamingContext context) :
            base(info, context)
            {

            }

            public override int RecordCount()
            {
                // Reports 0 when the list is null.
                return cardOrnamentList != null ? cardOrnamentList.Length : 0;
            }

            public override MasterDataRecord[] GetRecords()
            {
                return cardOrnamentList;
            }
        }
    }
}
