/*
 * Loads and serves the card special-attack master table. While building the lookup table,
 * _createDataInfo first fixes up each CardExatkInfo: it copies baseData.cardId into cardId and
 * turns the skill's comma-separated inEnemyStatus text and its single outEnemyStatus text into
 * eKENGEKI_STATUS values. It then hands the records to setDataInfoDictionary, passes along every
 * step that yields, and ends with the finished DataInfo. The getters read that table, so they see
 * the copied cardId and the parsed states.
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
    public class CardExatk : Zenlavan.MasterDataAccess<CardExatk.CardExatkData>
    {
        public CardExatk()
        {
        }


        /// <summary>
        /// マスターデータからリスト情報に加工
        /// </summary>
        protected override IEnumerator _createDataInfo(MasterDataBase masterData, Func<object[], object, EnhancedEnumerator> secureFunc, object funcArg)
        {
			var data = masterData as CardExatkData;
			if(data == null)
			{
				yield return new EndEnumerator( null );
			}
			foreach(var info in data.cardExatkList)
			{
				// The lookups below match on cardId, so this copy has to run before the records go
				// into the dictionary.
				info.cardId = info.baseData.cardId;
				if(info.skillData.inEnemyStatus != null)
				{
					// Example: "A,B" splits into two entries and gives a two-element inState
					// array, each entry parsed in order. An empty string splits into one empty
					// entry, and the IsNullOrEmpty check keeps that entry from being parsed,
					// leaving inState untouched.
					string[] states = info.skillData.inEnemyStatus.Split(',');
					if(states.Length > 0 && !string.IsNullOrEmpty(info.skillData.inEnemyStatus))
					{
                        info.skillData.inState = new ChrDefine.eKENGEKI_STATUS[states.Length];
                        for (int i = 0; i < states.Length; ++i )
						{
							info.skillData.inState[i] = MyRefretion.parseEnum<ChrDefine.eKENGEKI_STATUS>(states[i]);
						}
					}
				}
				// A null or empty outEnemyStatus leaves outState as it was; otherwise the whole
				// text is parsed as one name, with no splitting.
				if(!string.IsNullOrEmpty(info.skillData.outEnemyStatus))
				{
					info.skillData.outState = MyRefretion.parseEnum<ChrDefine.eKENGEKI_STATUS>(info.skillData.outEnemyStatus);
				}
			}
            DataInfo newInfo = new DataInfo();
            newInfo.version = masterData.version;
            // Pre-sizes the dictionary to RecordCount, which is 0 when cardExatkList is null.
            newInfo.dictionary = new Dictionary<object, object>(masterData.RecordCount());
            var recordList = masterData.GetRecords();
            EnhancedEnumerator e = setDataInfoDictionary(newInfo.dictionary, recordList, secureFunc, funcArg);
            // Re-yields every step from setDataInfoDictionary, so the caller driving this
            // enumerator runs the whole fill before the final EndEnumerator carrying newInfo.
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
        /// カードの必殺技一覧取得
        /// </summary>
        public CardExatkInfo[] GetCardExatkList()
        {
            var info = _masterDataList[(int)useProxyType] as DataInfo;
            var dictionary = info.dictionary;
            CardExatkInfo[] retArray = new CardExatkInfo[info.Count];
            int index = 0;
            foreach (object key in dictionary.Keys)
            {
                retArray[index++] = dictionary[key] as CardExatkInfo;
            }
            return retArray;
        }

        /// <summary>
        /// カードの必殺技情報取得
        /// </summary>
        public CardExatkInfo GetExAtkInfoFromID(int cardID)
        {
            var info = _masterDataList[ (int)useProxyType ] as DataInfo;
            var dictionary = info.dictionary;
            CardExatkInfo retInfo = null;
            // Scans every key and returns the first record whose copied cardId equals cardID, or
            // null.
            foreach( object key in dictionary.Keys )
            {
                var testInfo = dictionary[key] as CardExatkInfo;
                if( testInfo.cardId == cardID )
                {
                    retInfo = testInfo;
                    break;
                }
            }
            return retInfo;
        }

        public CardExatkInfo GetExAtkInfoFromIDNew(int cardID)
        {
            // A cardID of 0 gets a new placeholder with empty baseData and skillData instead of a
            // scan, so callers can read its fields without a null check. The placeholder is not
            // added to the table, and its cardId stays 0.
            if (cardID == 0)
            {
                return new CardExatkInfo()
                {
                    baseData = new CardBase.baseCardDataInfo(),
                    skillData = new skillDataInfo(),
                };
            }
            return GetExAtkInfoFromID(cardID);
        }

        /// <summary>
        /// カード必殺技マスタ情報 必殺技情報
        /// </summary>
        [Serializable]
        public class skillDataInfo
        {
            public int category;                //割当区分
            public int cardId;                  //☆0入手時のカードマスターのID
            public string skillName;            //必殺技名
            public int skillCategory;           //スキルカテゴリ                          オーバリドスキル判定時に使用
            public string animName;             //モーション名                             スキルを押下してから実行されるアニメーション名
            public string inEnemyStatus;        //該当状態を持ってる場合に効果
            public string outEnemyStatus;       //状態変化                         //吹き出しで表示される名前
            public int outStatusPower;          //状態変化レベル
            public string setCharaIds;          //発動しているカードが所持しているCharaID 対象なら発動  ほかのミニゲームで記載されてる内容と同じになるようにする
            public int atkMin;                  //攻撃力
            public int atkMax;                  //攻撃力
            public int criticalMin;             //クリティカル
            public int criticalMax;             //クリティカル
            public int gaugeMin;                //ゲージ倍率
            public int gaugeMax;                //ゲージ倍率
            public float damageCutMin;          //被弾軽減
            public float damageCutMax;          //被弾軽減
            /// <summary>
            /// Filled only by _createDataInfo from inEnemyStatus, and not touched when that text is
            /// null or empty.
            /// </summary>
            public ChrDefine.eKENGEKI_STATUS[] inState;
            /// <summary>
            /// Parsed from outEnemyStatus in _createDataInfo; as a value type it keeps its prior
            /// value, the enum's default on a new instance, when that text is empty.
            /// </summary>
            public ChrDefine.eKENGEKI_STATUS outState;
        }

        /// <summary>
        /// カード必殺技マスタ情報
        /// </summary>
		[Serializable]
        public class CardExatkInfo : CardBase.CardInfoBase
        {
            public skillDataInfo skillData;
        }

        /// <summary>
        /// カード必殺技マスタデータ管理配列
        /// </summary>
		[Serializable]
        public class CardExatkData : MasterDataBase
        {
            public int cardExatkNum = 0;
            public CardExatkInfo[] cardExatkList = null;

            public CardExatkData()
            {

            }

            public CardExatkData(SerializationInfo info, StreamingContext context) :
            base(info, context)
            {

            }

            public override int RecordCount()
            {
                // Reports 0 for a null list, and that count also sizes the dictionary built in
                // _createDataInfo.
                return cardExatkList != null ? cardExatkList.Length : 0;
            }

            public override MasterDataRecord[] GetRecords()
            {
                return cardExatkList;
            }
        }
    }
}
