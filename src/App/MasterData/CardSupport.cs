/*
 * Holds the support skill master table, where each record pairs common card data in baseData with
 * an array of ChrParam.AbilityParam. _createDataInfo copies baseData.cardId into each record's
 * cardId, then fills a DataInfo dictionary through setDataInfoDictionary. It yields that fill's
 * steps and finally an EndEnumerator carrying the result. The getters read the dictionary of the
 * first entry in _masterDataList without checking that one exists, so they must run after that
 * load.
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
	/// サポートスキルマスターデータアクセス
	/// </summary>
	[Serializable]
	public class CardSupport : MasterDataAccess<CardSupport.CardSupportData>
	{
		//==============================================================
		// ■ サブクラス
		//==============================================================

		// データ情報
		[Serializable]
		public class CardSupportInfo : CardBase.CardInfoBase
		{
			/// <summary>
			/// Ability entries of the support skill, kept as the server sends them; nothing in this
			/// class converts them.
			/// </summary>
			public ChrParam.AbilityParam[] supportData;	
		}

		/// <summary>
		/// サーバーから返ってくる管理用情報を含んだデータ
		/// </summary>
		[Serializable]
		public class CardSupportData : MasterDataBase
		{
			public int cardSupportNum;
			public CardSupportInfo[] cardSupportList;

			public CardSupportData() : base(){}
			public CardSupportData( SerializationInfo info, StreamingContext context ) : base( info, context ){}

			/// <summary>
			/// Zero when cardSupportList is null.
			/// </summary>
			public override int RecordCount() { return cardSupportList != null ? cardSupportList.Length : 0; }		// レコード数を取得
			public override MasterDataRecord[] GetRecords() { return cardSupportList; }							// レコードを取得
		}

		//==============================================================
		// ■ プロパティ
		//==============================================================
		// プロキシの種類
		protected override ProxyType useProxyType { get { return ProxyType.None; } }

		/// <summary>
		/// データリスト取得
		/// </summary>
		public CardSupportInfo[] GetCardSupportList()
		{
			DataInfo dataInfo = _masterDataList[0] as DataInfo;
			Dictionary<object,object> dictionary = dataInfo.dictionary;
			// Sized by dataInfo.Count and filled in dictionary enumeration order; a value of
			// another type becomes null through the as cast.
			CardSupportInfo[] retList = new CardSupportInfo[dataInfo.Count];
			int index = 0;
			foreach( object key in dictionary.Keys ){
				retList[index++] = dictionary[key] as CardSupportInfo;
			}
			return retList;
		}

		/// <summary>
		/// データ取得
		/// </summary>
		public CardSupportInfo GetSupportInfoFromID(int cardID)
		{
			DataInfo dataInfo = _masterDataList[0] as DataInfo;
			Dictionary<object,object> dictionary = dataInfo.dictionary;
			CardSupportInfo retInfo = null;
			// Scans every value instead of using the dictionary key and matches on the cardId set
			// in _createDataInfo; it returns the first match, or null.
			foreach (object key in dictionary.Keys)
			{
				CardSupportInfo suInfo = dictionary[key] as CardSupportInfo;
				
				if (suInfo.cardId == cardID)
				{
					retInfo = suInfo;
					break;
				}
			}
			
			return retInfo;
		}
		/// <summary>
		/// データ取得(指定されたモノが無い場合、空の値を返す)
		/// </summary>
		public CardSupportInfo GetSupportInfoFromIDNew(int cardID)
		{
			// 0の場合、新規作成
			if (cardID == 0)
			{
				// For ID 0 only baseData is allocated; supportData stays null, so callers that get
				// the blank record must still check it.
				CardSupportInfo retData = new CardSupportInfo();
				retData.baseData = new CardBase.baseCardDataInfo();
				
				return retData;
			}
			return GetSupportInfoFromID(cardID);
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
			CardSupportData cardData = masterData as CardSupportData;
			if( cardData == null )
			{
				yield return new EndEnumerator(null);
			}
			
			// cardDataの情報をちょこっとだけ作り直す(共通情報をまとめたので)
			foreach(var value in cardData.cardSupportList) {
				// Without this copy, cardId keeps its deserialized value and GetSupportInfoFromID
				// would not match the card's ID.
				value.cardId = value.baseData.cardId;
			}
			
			DataInfo info = new DataInfo();
			info.version = masterData.version;
			// Capacity is only a starting size; RecordCount gives 0 when the list is null.
			info.dictionary = new Dictionary<object,object>( masterData.RecordCount() );
			MasterDataRecord[] records = masterData.GetRecords();
			// Each step the filling enumerator yields is forwarded, so the caller drives the fill
			// before receiving the final EndEnumerator.
			EnhancedEnumerator setInfoE = setDataInfoDictionary( info.dictionary, records, secureFunc, funcArg );
			while ( setInfoE.MoveNext() ) yield return setInfoE.Current;

			// 作成したマスターデータ情報を返す
			yield return new EndEnumerator(info);
		}
	}
}
