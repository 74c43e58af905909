/*
 * Sends the player's reply to a friend request from another user. The constructor stores the other
 * user's ID, the consent value and the callbacks, and setRequestParam sends them. callPreprocess
 * configures the shared default error handler so that, on error, the loading display is ended. The
 * response contains two strings for an invalid state and an invalid parameter.
 */
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{

	/// <summary>
	/// フレンド申請に対する返信.
	/// </summary>
	public class API_ReplyRequestFriend : API_Base<API_ReplyRequestFriend.ResultData>
	{
		private string mGameuserId;
		private int mConsent;
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public API_ReplyRequestFriend(string gameuserId, int consent, System.Action<string, int, ResultData> cbComplete, System.Func<string,int,EnhancedEnumerator> cbError)
		{
			mGameuserId = gameuserId;
			// The consent value is sent as an int; this class does not restrict it to any range.
			mConsent = consent;
			this.OnComplete = cbComplete;
			this.OnError = cbError;
		}

		public override string APIName
		{
			get { return "ReplyRequestFriend"; }
		}

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);
			request.SetParam("gameuser_id", mGameuserId);
			request.SetParam("consent", mConsent);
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
		/// 戻り値
		/// </summary>
		[System.Serializable]
		public class ResultData
		{
			public string invalid_state;
			public string invalid_param;
		}
		//-----------------------------------------
		#endregion
		//-----------------------------------------
	}
}
