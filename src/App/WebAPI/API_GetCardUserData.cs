/*
 * Fetches card ownership data and resolves cards against master data. API_GetCardUserData requests
 * one card by id, and API_GetCardUserDataAllList requests every card. The all-list class also
 * offers static helpers that work on lists of CardData: lookup by index, rarity and skill states
 * per category, and filtering to the cards a character can equip. Each of these helpers picks a
 * master-data table by CardCategory, then reads the card's record through
 * MasterDataManager.Instance.
 */
using System;
using System.Collections.Generic;
using Zenlavan;
using Zenlavan.WebAPI;
using App.MasterData;
using static App.MasterData.CardBase;
using static App.MasterData.CardExatk;
using static App.MasterData.CardSpatk;
using static App.MasterData.CardSupport;
using static App.MasterData.Character;
using static App.MasterData.CardOrnament;

namespace App.WebAPI
{
	public class API_GetCardUserData : API_Base<API_GetCardUserData.ResultData>
	{
		/// <summary>
		/// Only a completion callback is taken, so OnError stays unassigned by this class.
		/// </summary>
		public API_GetCardUserData (int id, Action<string, int, ResultData> cbComplete)
		{
			sendID = id;
			this.OnComplete = cbComplete;
		}

		override public string APIName
		{
			get
			{
				return "GetCardUserData";
			}
		}
		
		protected override void setRequestParam (APIRequest request)
		{
			base.setRequestParam(request);
			// The id is passed as an int under the key "id".
			request.SetParam("id", sendID);
		}
		
		int sendID;
		
		[Serializable]
		public class ResultData
		{
			public CardData cardData;
		}

		public struct ERR
		{
            public const int _ERR00 = 170000; // カードが存在しない
            public const int _ERR01 = 170016; // カード召喚の種類が存在しない
		}
	}

	/// <summary>
	/// One owned card as the server reports it. category is cast to CardCategory to choose the
	/// master-data table for cardId.
	/// </summary>
	public class CardData
	{
		public int index;
		public int category;
		public int cardId;
		public int level;
		public int exp;
		public int awakeCnt;
		public int locked;

		/// <summary>
		/// Cache for mstCardInfo. It stays null until the first successful lookup.
		/// </summary>
		private CardInfoBase _mstCardInfo = null;

		public CardInfoBase mstCardInfo
		{
			get
			{
				// The lookup runs only while the cache is null. If category is none of the four
				// handled values, the result stays null and the lookup is tried again on every
				// access.
				if (_mstCardInfo == null)
				{
					switch ((CardCategory)category)
					{
						case CardCategory.EXATK: _mstCardInfo = MasterDataManager.Instance.GetAccessObject<CardExatk>().GetExAtkInfoFromIDNew(cardId); break;
						case CardCategory.SPATK: _mstCardInfo = MasterDataManager.Instance.GetAccessObject<CardSpatk>().GetSpAtkInfoFromIDNew(cardId); break;
						case CardCategory.SUPPORT: _mstCardInfo = MasterDataManager.Instance.GetAccessObject<CardSupport>().GetSupportInfoFromIDNew(cardId); break;
						case CardCategory.ORNAMENT: _mstCardInfo = MasterDataManager.Instance.GetAccessObject<CardOrnament>().GetOrnamentInfoFromIDNew(cardId); break;
					}
				}

				return _mstCardInfo;
			}
		}
	}

	public class API_GetCardUserDataAllList : API_Base<API_GetCardUserDataAllList.CardAllList>
	{
		public API_GetCardUserDataAllList (Action<string, int, CardAllList> cbComplete)
		{
			this.OnComplete = cbComplete;
		}

		override public string APIName
		{
			get
			{
				return "GetCardUserDataAll";
			}
		}
		
		protected override void setRequestParam (APIRequest request)
		{
			base.setRequestParam(request);
		}

		/// <summary>
		/// Returns baseData.rare from the category's master record. Categories other than these
		/// four return 0. The id is expected to exist, because the result is dereferenced without a
		/// null check.
		/// </summary>
		public static int GetRareFromCatregory(CardCategory category, int id)
		{
			switch (category)
			{
			case CardCategory.EXATK: return MasterDataManager.Instance.GetAccessObject<CardExatk>().GetExAtkInfoFromIDNew(id).baseData.rare;
			case CardCategory.SPATK: return MasterDataManager.Instance.GetAccessObject<CardSpatk>().GetSpAtkInfoFromIDNew(id).baseData.rare;
			case CardCategory.SUPPORT: return MasterDataManager.Instance.GetAccessObject<CardSupport>().GetSupportInfoFromIDNew(id).baseData.rare;
			case CardCategory.ORNAMENT: return MasterDataManager.Instance.GetAccessObject<CardOrnament>().GetOrnamentInfoFromIDNew(id).baseData.rare;
			}

			return 0;
		}

		/// <summary>
		/// Index 0 gives a fresh CardData with all fields zero, not null. Otherwise the first card
		/// whose index matches is returned, and no match gives null. Example: for a list with
		/// indexes 3 and 5, asking for 5 returns that card, asking for 7 returns null, and asking
		/// for 0 returns an empty card.
		/// </summary>
		public static CardData GetCardDataFromIndexNew(List<CardData> cardDataList, int index)
		{
			if (index == 0)
			{
				return new CardData();
			}

			foreach (CardData data in cardDataList)
			{
				if (data.index == index)
				{
					return data;
				}
			}

			return null;
		}

		/// <summary>
		/// Only EXATK and SPATK have skill states. Any other category, or a null inState, yields a
		/// one-element array holding WAIT. An empty array from master data is returned as it is.
		/// </summary>
		public static ChrDefine.eKENGEKI_STATUS[] GetInStateFromCategory(CardCategory category, int id)
		{
			ChrDefine.eKENGEKI_STATUS[] states = null;

			switch (category)
			{
			case CardCategory.EXATK:
				{
					states = MasterDataManager.Instance.GetAccessObject<CardExatk>().GetExAtkInfoFromIDNew(id).skillData.inState;
				}
				break;

			case CardCategory.SPATK:
				{
					states = MasterDataManager.Instance.GetAccessObject<CardSpatk>().GetSpAtkInfoFromIDNew(id).skillData.inState;
				}
				break;
			}

			return (states == null ) ? new ChrDefine.eKENGEKI_STATUS[1]{ ChrDefine.eKENGEKI_STATUS.WAIT } : states;
		}

		/// <summary>
		/// Mirrors GetInStateFromCategory for the single outState. WAIT is the default for
		/// categories without skill data.
		/// </summary>
		public static ChrDefine.eKENGEKI_STATUS GetOutStateFromCategory(CardCategory category, int id)
		{
			switch (category)
			{
			case CardCategory.EXATK:
				{
					return MasterDataManager.Instance.GetAccessObject<CardExatk>().GetExAtkInfoFromIDNew(id).skillData.outState;
				}

			case CardCategory.SPATK:
				{
					return MasterDataManager.Instance.GetAccessObject<CardSpatk>().GetSpAtkInfoFromIDNew(id).skillData.outState;
				}
			}

			return ChrDefine.eKENGEKI_STATUS.WAIT;
		}

		/// <summary>
		/// The character record is read once and its chrKind is used for every card. Matching cards
		/// keep their list order in a new list, and the input list is not changed.
		/// </summary>
		public static List<CardData> GetCanEquipCradList(List<CardData> cardDataList, int charaId)
		{
			CharacterInfo chara = MasterDataManager.Instance.GetAccessObject<Character>().GetCharacterInfoFromIDNew(charaId);

			List<CardData> canequips = new List<CardData>();

			foreach (CardData cardData in cardDataList)
			{
				if (CanEquipCard(cardData, chara.chrKind))
				{
					canequips.Add(cardData);
				}
			}

			return canequips;
		}

		/// <summary>
		/// setCharaIds is a '*'-separated list of character kinds, and each part is compared to
		/// chrKind as an exact string. Example: "3*7*12" gives true for 7 and false for 1, since
		/// "12" is not equal to "1". For support or ornament cards, or a missing record, the string
		/// stays empty and splits to [""]. No kind's text matches that, so the result is false.
		/// </summary>
		private static bool CanEquipCard(CardData cardData, int chrKind)
		{
			string setCharaIds = string.Empty;
			switch ((CardCategory)cardData.category)
			{
			case CardCategory.EXATK:
				{
					var info = MasterDataManager.Instance.GetAccessObject<CardExatk>().GetExAtkInfoFromIDNew(cardData.cardId);
					if (info != null)
					{
						setCharaIds = info.skillData.setCharaIds;
					}
				}
				break;
			case CardCategory.SPATK:
				{
					var info = MasterDataManager.Instance.GetAccessObject<CardSpatk>().GetSpAtkInfoFromIDNew(cardData.cardId);
					if (info != null)
					{
						setCharaIds = info.skillData.setCharaIds;
					}
				}
				break;
			}

			string[] charaIdStrs = setCharaIds.Split(new char[]{'*'});

			foreach (string idStr in charaIdStrs)
			{
				if (idStr == chrKind.ToString())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// dataList holds every owned card, ready for the static helpers above.
		/// </summary>
		[Serializable]
		public class CardAllList
		{
			public List<CardData> dataList;
		}

		public struct ERR
		{
            public const int _ERR00 = 170000; // カードが存在しない
            public const int _ERR01 = 170016; // カード召喚の種類が存在しない
		}
	}
}
