/*
 * Looks up a user by UID. The constructor left-pads the UID with zeros to 12 characters, and
 * setRequestParam sends it as "user_uid". callPreprocess configures the shared default error
 * handler so that, on error, the loading display is ended. The matching user is returned as a
 * FriendInfo.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;
using UnityEngine;

namespace App.WebAPI
{
	/// <summary>
	/// ユーザーUIDからユーザー検索.
	/// </summary>
	public class API_SearchUserFromUid : API_Base<API_SearchUserFromUid.ResultData>
	{
		private string mUserUid;
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public API_SearchUserFromUid(string userUid, System.Action<string, int, ResultData> cbComplete, System.Func<string, int, EnhancedEnumerator> cbError)
		{
			// For example, "123" becomes "000000000123". A UID of 12 or more characters is left
			// unchanged, since PadLeft never truncates.
			mUserUid = userUid.PadLeft(12, '0');
			this.OnComplete = cbComplete;
			this.OnError = cbError;
		}

		public override string APIName
		{
			get { return "SearchUserFromUid"; }
		}

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);
			request.SetParam("user_uid", mUserUid);
		}
		
		protected override void callPreprocess()
		{
			if(APICallInterface.GetDefaultResponseNotification() is DefaultNetworkErrorHandler)
			{
				DefaultNetworkErrorHandler d = APICallInterface.GetDefaultResponseNotification() as DefaultNetworkErrorHandler;
				
				
				if (d != null)
				{
					d.IsNormalBack = true;
					// The method group is bound to the NowLoading instance that exists when
					// callPreprocess runs.
					d.OnErrorBack = LocalSystem<NowLoading>.Instance.EndLoading_S;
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
			/// <summary>
			/// ユーザ情報
			/// </summary>
			public FriendInfo dataList;
		}
		//-----------------------------------------
		#endregion
		//-----------------------------------------
	}
}
