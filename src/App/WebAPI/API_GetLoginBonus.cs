/*
 * Wraps the GetLoginBonus web call. A type is sent as a parameter, and the reply is a
 * LoginBonusInfo holding the bonus sheet, its dates, its stamp numbers, the prize array and add_
 * display strings. Like the other calls here, callPreprocess sets IsNormalBack on the default
 * handler. Unlike them, it leaves OnErrorBack as it was.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	/// <summary>
	/// One prize in the sheet. stamp ties it to a stamp number, and category, itemId and count
	/// describe the item.
	/// </summary>
	public class BonusPrize{
		public int stamp;
		public int category;
		public int itemId;
		public int count;
	}

	/// <summary>
	/// Both snake_case and camelCase field names appear. Each must match its response key as
	/// written to be filled.
	/// </summary>
	public class LoginBonusInfo{
		public string index;
		public int bonusId;
		public int sheetId;
		public string bonusName;
		public string sheetName;
		public int stamp;
		public DateTimePHP	startDate;
		public DateTimePHP	endDate;
		public BonusPrize[]	bonus_prize_list;
		public int now_stamp_number;
		public int next_stamp_number;
		public string add_assetbundle;
		public string add_prefabname;
		public string add_title;
		public string add_message;
		public string add_button;
	}

	public class API_GetLoginBonus : API_Base<API_GetLoginBonus.ResultData>
	{
		private int		mType;

		public API_GetLoginBonus(int type, Action<string, int, ResultData> cbComplete, Func<string, int, EnhancedEnumerator> cbError)
		{
			mType		= type;
			this.OnComplete	= cbComplete;
			this.OnError	= cbError;
		}

		override public string APIName
		{
			get
			{
				return "GetLoginBonus";
			}
		}

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);
			// The type goes out as an int under "type".
			request.SetParam("type", mType);
		}

		protected override void callPreprocess()
		{
			var listener = APICallInterface.GetDefaultResponseNotification();
			
			if (listener != null)
			{
				var handler = listener as DefaultNetworkErrorHandler;
				
				if (handler != null)
				{
					// Only IsNormalBack is set. OnErrorBack keeps whatever an earlier call left
					// there.
					handler.IsNormalBack = true;
				}
			}
		}

		[Serializable]
		public class ResultData
		{
			public LoginBonusInfo dataList;
		}

		public struct ERR
		{
            public const int _ERR00   = 0;        // パラメーターが不正
            public const int _ERR01   = 220001;   // プレゼント受取ずみ
            public const int _ERR02   = 220002;   // イベント期間外
            public const int _ERR03   = 220003;   // リストが無い
		}
	}
}
