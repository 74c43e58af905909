/*
 * Wraps the GetCardSupportList web call. It sends only base parameters and returns every support
 * card as CardSupportInfo entries together with a count.
 */
using System;
using System.Collections.Generic;
using Zenlavan;
using Zenlavan.WebAPI;

using static App.MasterData.CardSupport;

namespace App.WebAPI
{
	public class API_GetCardSupportList : API_Base<API_GetCardSupportList.SupportAllList>
	{
		public API_GetCardSupportList (Action<string, int, SupportAllList> cbComplete, Func<string, int, EnhancedEnumerator> cbError)
		{
			this.OnComplete = cbComplete;
			this.OnError = cbError;
		}

		override public string APIName
		{
			get
			{
				return "GetCardSupportList";
			}
		}
		
		protected override void setRequestParam (APIRequest request)
		{
			base.setRequestParam(request);
		}

		[Serializable]
		public class SupportAllList
		{
			/// <summary>
			/// cardSupportNum arrives as a separate value. No code here checks it against the
			/// list's length.
			/// </summary>
			public List<CardSupportInfo> cardSupportList;
			public int cardSupportNum;
		}
	}
}
