/*
 * Wraps the FriendRelease web call for one other user. The constructor stores that user's game id
 * with the callbacks, and setRequestParam sends it as "gameuser_id". callPreprocess lets a network
 * error end the NowLoading indicator through the default DefaultNetworkErrorHandler.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	public class API_FriendRelease : API_Base<API_FriendRelease.ResultData>
	{
		public API_FriendRelease (string gameuserId, Action<string, int, ResultData> cbComplete, Func<string, int, EnhancedEnumerator> cbError)
		{
			this.mGameuserId = gameuserId;
			this.OnComplete = cbComplete;
			this.OnError = cbError;
		}

		override public string APIName
		{
			get
			{
				return "FriendRelease";
			}
		}
		
		protected override void setRequestParam (APIRequest request)
		{
			base.setRequestParam(request);
			
			// The id string is passed as given. This class does no null or empty check.
			request.SetParam("gameuser_id", mGameuserId);
		}
		
		protected override void callPreprocess ()
		{
			var listener = APICallInterface.GetDefaultResponseNotification();
			
			if (listener != null)
			{
				var handler = listener as DefaultNetworkErrorHandler;
				
				if (handler != null)
				{
					handler.IsNormalBack = true;
					handler.OnErrorBack = LocalSystem<NowLoading>.Instance.EndLoading_S;
				}
			}
		}
		
		private string mGameuserId;

		/// <summary>
		/// The reply has only the two string fields invalid_state and invalid_param.
		/// </summary>
		[Serializable]
		public class ResultData
		{
			public string invalid_state;
			public string invalid_param;
		}
	}
}
