/*
 * Wraps the GetFriendList web call. The reply is the friend count and an array of FriendInfo
 * records. Each record carries profile fields and a SupportCardList of five named FriendCardData
 * slots. A FriendCardData resolves its master-data record lazily from category and cardId.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;
using UnityEngine;

using App;
using App.MasterData;
using static App.MasterData.CardBase;
using static App.MasterData.CardExatk;
using static App.MasterData.CardSpatk;
using static App.MasterData.CardSupport;
using static App.MasterData.CardOrnament;

namespace App.WebAPI
{
	/// <summary>
	/// One support card shown for a friend. It has an id field, unlike CardData, which has index.
	/// </summary>
	public class FriendCardData
	{
		public int id;
		public int category;
		public int cardId;
		public int level;
		public int exp;
		public int awakeCnt;
		
		private CardInfoBase _mstCardInfo = null;
		
		public CardInfoBase mstCardInfo
		{
			get
			{
				// A cardId of 0 marks an empty slot, so no lookup is made and null is returned. A
				// category outside the four handled ones also returns null and is looked up again
				// on each access.
				if (_mstCardInfo == null && this.cardId != 0)
				{
					switch ((CardCategory)this.category)
					{
					case CardCategory.EXATK: _mstCardInfo = MasterDataManager.Instance.GetAccessObject<CardExatk>().GetExAtkInfoFromIDNew(this.cardId); break;
					case CardCategory.SPATK: _mstCardInfo = MasterDataManager.Instance.GetAccessObject<CardSpatk>().GetSpAtkInfoFromIDNew(this.cardId); break;
					case CardCategory.SUPPORT: _mstCardInfo = MasterDataManager.Instance.GetAccessObject<CardSupport>().GetSupportInfoFromIDNew(this.cardId); break;
					case CardCategory.ORNAMENT: _mstCardInfo = MasterDataManager.Instance.GetAccessObject<CardOrnament>().GetOrnamentInfoFromIDNew(this.cardId); break;
					}
				}			
				return _mstCardInfo;
			}
		}
	}
	
	/// <summary>
	/// Five fixed slots, one per named field. Any of them can hold a card whose cardId is 0.
	/// </summary>
	public class SupportCardList
	{
		public FriendCardData atk;
		public FriendCardData down;
		public FriendCardData free;
		public FriendCardData heal;
		public FriendCardData up;
	}
	
	/// <summary>
	/// One friend entry. Its support cards are reached through supportCardList.
	/// </summary>
	public class FriendInfo
	{
		public string gameuserId;
		public int status;
		public int flag;
		public int intimacy;
		public string nickname;
		public DateTimePHP lastLoginDate;
		public SupportCardList supportCardList;
	}
	
	public class API_GetFriendList : API_Base<API_GetFriendList.ResultData>
	{
		public API_GetFriendList(Action<string, int, ResultData> cbComplete, Func<string, int, EnhancedEnumerator> cbError = null)
		{
			this.OnComplete = cbComplete;
			this.OnError = cbError;
		}
		
		override public string APIName
		{
			get
			{
				return "GetFriendList";
			}
		}
		
		protected override void setRequestParam (APIRequest request)
		{
			base.setRequestParam(request);
		}

		/// <summary>
		/// friendNum arrives separately from friendList. Nothing here makes them agree.
		/// </summary>
		[Serializable]
		public class ResultData
		{
			public int friendNum;
			public FriendInfo[] friendList;
		}		
	}
}
