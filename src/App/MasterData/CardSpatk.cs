/*
 * Holds the SP attack skill master table and answers lookups by card ID. The server payload
 * arrives as CardSpatkData, and each record in cardSpatkList pairs common card data in baseData
 * with skill values in skillData. _createDataInfo first copies each record's baseData.cardId up to
 * cardId and converts the status-name strings into ChrDefine.eKENGEKI_STATUS values. It then
 * passes the records to setDataInfoDictionary. The getters read the dictionary of the first entry
 * in _masterDataList, so that entry must be built before they are called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Zenlavan;
using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Response;

namespace App.MasterData
{
	/// <summary>
	/// SP攻撃スキルマスターデータアクセス
	/// </summary>
	[Serializable]
	public class CardSpatk : MasterDataAccess<CardSpatk.CardSpatkData>
	{
		//==============================================================
		// ■ サブクラス
		//==============================================================
		// データ情報
		[Serializable]
		public class skillDataInfo
		{
			public int	category;
			public int	cardId;
			public string	skillName;
			public int	skillCategory;
			public string	animName;
			/// <summary>
			/// Comma-separated status names; _createDataInfo parses each one into an element of
			/// inState.
			/// </summary>
			public string	inEnemyStatus;
			public string	outEnemyStatus;
			public int	outStatusPower;
			public string	setCharaIds;
			public int	atkMin;
			public int	atkMax;
			public int	criticalMin;
			public int	criticalMax;
			public int	gaugeMin;
			public int	gaugeMax;
			public float	damageCutMin;
			public float	damageCutMax;
			/// <summary>
			/// Not read from the payload directly: _createDataInfo fills it from inEnemyStatus, one
			/// element per comma-separated name. When inEnemyStatus is null or empty it keeps
			/// whatever value deserialization left.
			/// </summary>
			public ChrDefine.eKENGEKI_STATUS[] inState;
			/// <summary>
			/// Set by _createDataInfo from the single name in outEnemyStatus; when that string is
			/// null or empty it keeps its default value.
			/// </summary>
			public ChrDefine.eKENGEKI_STATUS outState;
		}

		// データ情報
		[Serializable]
		public class CardSpatkInfo : CardBase.CardInfoBase
		{
			// 追加スキルデータ情報
			public skillDataInfo skillData;
		}

		/// <summary>
		/// サーバーから返ってくる管理用情報を含んだデータ
		/// </summary>
		[Serializable]
		public class CardSpatkData : MasterDataBase
		{
			/// <summary>
			/// RecordCount and GetRecords go by cardSpatkList itself, not by this count.
			/// </summary>
			public int				cardSpatkNum;
			public CardSpatkInfo[]	cardSpatkList;

			public CardSpatkData() : base()	{}
			public CardSpatkData( SerializationInfo info, StreamingContext context ) : base( info, context ){}

			/// <summary>
			/// A null list counts as zero records, and GetRecords then hands back null.
			/// </summary>
			public override int RecordCount() { return cardSpatkList != null ? cardSpatkList.Length : 0; }		// レコード数を取得
			public override MasterDataRecord[] GetRecords() { return cardSpatkList; }							// レコードを取得
		}

		//==============================================================
		// ■ プロパティ
		//==============================================================
		// プロキシの種類
		protected override ProxyType useProxyType { get { return ProxyType.None; } }

		/// <summary>
		/// データリスト取得
		/// </summary>
		public CardSpatkInfo[] GetCardSpatkList()
		{
			DataInfo dataInfo = _masterDataList[0] as DataInfo;
			Dictionary<object,object> dictionary = dataInfo.dictionary;
			// The array is sized from dataInfo.Count and filled in the dictionary's enumeration
			// order; a value that is not a CardSpatkInfo lands as null through the as cast.
			CardSpatkInfo[] retList = new CardSpatkInfo[dataInfo.Count];
			int index = 0;
			foreach( object key in dictionary.Keys ){
				retList[index++] = dictionary[key] as CardSpatkInfo;
			}
			return retList;
		}

		/// <summary>
		/// データ取得
		/// </summary>
		public CardSpatkInfo GetSpAtkInfoFromID(int cardID)
		{
			DataInfo dataInfo = _masterDataList[0] as DataInfo;
			Dictionary<object,object> dictionary = dataInfo.dictionary;
			CardSpatkInfo retInfo = null;
			// Linear scan over every value rather than a keyed lookup, comparing the cardId that
			// _createDataInfo copied from baseData; the first match wins, and null is returned
			// when none matches.
			foreach (object key in dictionary.Keys)
			{
				CardSpatkInfo spInfo = dictionary[key] as CardSpatkInfo;
				
				if (spInfo.cardId == cardID)
				{
					retInfo = spInfo;
					break;
				}
			}
			
			return retInfo;
		}

		/// <summary>
		/// データ取得(指定されたモノが無い場合、空の値を返す)
		/// </summary>
		public CardSpatkInfo GetSpAtkInfoFromIDNew(int cardID)
		{
			// 0の場合、新規作成
			if (cardID == 0)
			{
				// ID 0 gets a blank record with both baseData and skillData allocated, so callers
				// can read nested fields without null checks; any other ID goes to
				// GetSpAtkInfoFromID and can still yield null.
				CardSpatkInfo retData = new CardSpatkInfo();
				retData.baseData = new CardBase.baseCardDataInfo();
				retData.skillData = new skillDataInfo();
				
				return retData;
			}
			return GetSpAtkInfoFromID(cardID);
		}

		//==============================================================
		// ■ メソッド
		//==============================================================
		/// <summary>
		/// MasterDataAccess用のDataInfoを作る
		/// </summary>
		/// <param name="masterData">サーバーから返ってきたマスターデータ</param>
		protected override IEnumerator _createDataInfo( MasterDataBase masterData, Func<object[], object, EnhancedEnumerator> secureFunc, object funcArg )
		{
			CardSpatkData cardData = masterData as CardSpatkData;
			if( cardData == null )
			{
				yield return new EndEnumerator(null);
			}
			
			// cardDataの情報をちょこっとだけ作り直す(共通情報をまとめたので)
			foreach(var value in cardData.cardSpatkList)
			{
				// Lifts the ID out of baseData so the cardId comparisons in GetSpAtkInfoFromID can
				// find this record.
				value.cardId = value.baseData.cardId;
				
				// Card.csに近い形を目指す!!
				{
					// 敵対心状態異常
					if (value.skillData.inEnemyStatus != null)
					{
						string[] statusStrings = value.skillData.inEnemyStatus.Split(',');
						
						// Split always returns at least one element, so an empty string passes
						// this test and only the IsNullOrEmpty check below skips parsing; two
						// names joined by one comma give a two-element inState.
						if (statusStrings.Length > 0)
						{
							if (string.IsNullOrEmpty(value.skillData.inEnemyStatus) == false)
							{
								value.skillData.inState = new ChrDefine.eKENGEKI_STATUS[statusStrings.Length];
								for(int i=0; i<statusStrings.Length; ++i)
								{
									// Each piece goes to MyRefretion.parseEnum exactly as split,
									// since Split does not trim surrounding spaces.
									value.skillData.inState[i] = MyRefretion.parseEnum<ChrDefine.eKENGEKI_STATUS>(statusStrings[i]);
								}
							}
						}
					}
					
					// 打撃状態異常
					if (string.IsNullOrEmpty(value.skillData.outEnemyStatus) == false)
					{
						value.skillData.outState = MyRefretion.parseEnum<ChrDefine.eKENGEKI_STATUS>(value.skillData.outEnemyStatus);
					}
				}
			}
			
			DataInfo info = new DataInfo();
			info.version = masterData.version;
			// The capacity comes from RecordCount, which is 0 when the list is null.
			info.dictionary = new Dictionary<object,object>( masterData.RecordCount() );
			MasterDataRecord[] records = masterData.GetRecords();
			// setDataInfoDictionary runs as an enumerator, and secureFunc and funcArg go along
			// unchanged; every step it yields is forwarded, so the caller drives the fill step by
			// step before receiving the final EndEnumerator that carries info.
			EnhancedEnumerator setInfoE = setDataInfoDictionary( info.dictionary, records, secureFunc, funcArg );
			while ( setInfoE.MoveNext() ) yield return setInfoE.Current;

			// 作成したマスターデータ情報を返す
			yield return new EndEnumerator(info);
		}
	}
}
