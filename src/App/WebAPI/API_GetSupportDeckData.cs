/*
 * Fetches the player's SP co-op deck as a list of SupportDeckSlot entries. The request sends no
 * parameters beyond the base ones. callPreprocess sets a flag on the shared default error handler
 * when that handler is a DefaultNetworkErrorHandler.
 */
using Zenlavan;
using Zenlavan.WebAPI;
using System.Collections.Generic;
using UnityEngine;

namespace App.WebAPI
{
	/// <summary>
	/// SP共闘デッキ情報.
	/// </summary>
	public class SupportDeckSlot
	{
		/// <summary>
		/// Starts as an empty string, so a slot the response leaves unset still has a non-null
		/// category.
		/// </summary>
		public string	category = string.Empty;	// カテゴリー
		public int		cardId;						// EXスロットID
	}

	/// <summary>
	/// SP共闘デッキ情報取得クラス.
	/// </summary>
	public class API_GetSupportDeckData : API_Base<API_GetSupportDeckData.ResultData>
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public API_GetSupportDeckData(	System.Action<string, int, ResultData> cbComplete, System.Func<string,int,EnhancedEnumerator> cbError = null)
		{
			// cbError is optional and defaults to null.
			this.OnComplete 		= cbComplete;
			this.OnError			= cbError;
		}

		public override string APIName
		{
			get { return "GetSupportDeckData"; }
		}

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);
		}

		protected override void callPreprocess()
		{
			if(APICallInterface.GetDefaultResponseNotification() is DefaultNetworkErrorHandler)
			{
				DefaultNetworkErrorHandler d = APICallInterface.GetDefaultResponseNotification() as DefaultNetworkErrorHandler;

				if (d != null)
				{
					// The flag is set on a shared object returned by a static accessor, so it
					// stays set after this request.
					d.IsNormalBack = true;
				}
			}
		}

		//-----------------------------------------
		#region 独自定義
		//-----------------------------------------
		/// <summary>
		/// 戻り値.
		/// </summary>
		[System.Serializable]
		public class ResultData
		{
			public List<SupportDeckSlot>	dataList;
		}
		//-----------------------------------------
		#endregion
		//-----------------------------------------
	}
}
