/*
 * Sends a friend request to another user. Unlike the classes that always end the loading display
 * on error, this one takes a caller-supplied errorBack action. It keeps that action in the
 * OnErrorBack property, and callPreprocess copies it onto the shared default error handler. The
 * response contains strings that describe why the request was rejected.
 */
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	/// <summary>
	/// フレンド申請.
	/// </summary>
	public class API_RequestFriend : API_Base<API_RequestFriend.ResultData>
	{
		private string mGameuserId;
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public API_RequestFriend(string gameuserId, System.Action<string, int, ResultData> cbComplete, System.Func<string,int,EnhancedEnumerator> cbError, System.Action errorBack)
		{
			mGameuserId = gameuserId;
			OnComplete = cbComplete;
			OnError = cbError;
			// errorBack may be null, in which case null is what callPreprocess passes to the
			// handler.
			OnErrorBack	= errorBack;
		}

		public override string APIName
		{
			get { return "RequestFriend"; }
		}

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);
			request.SetParam("gameuser_id", mGameuserId);
		}
		
		protected override void callPreprocess()
		{
			if(APICallInterface.GetDefaultResponseNotification() is DefaultNetworkErrorHandler)
			{
				DefaultNetworkErrorHandler d = APICallInterface.GetDefaultResponseNotification() as DefaultNetworkErrorHandler;
				
				
				if (d != null)
				{
					d.IsNormalBack = true;
					// The value read here is the property's value when callPreprocess runs, so a
					// change made after construction still takes effect. A null here clears any
					// action left on the shared handler by an earlier request.
					d.OnErrorBack = OnErrorBack;
				}
			}
		}
		/// <summary>
		/// エラー時の追加処理. 
		/// <para> 通常はNULLですが、動的にエラー処理を書き換えたい場合このフィールドに代入してください. </para>
		/// </summary>
		public System.Action OnErrorBack {
			// Auto-property; the constructor sets it from errorBack.
			get;
			set;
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
			public string max_value;
			public string max_value_target;
			public string invalid_param;
		}
		//-----------------------------------------
		#endregion
		//-----------------------------------------
	}


}
