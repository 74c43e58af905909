/*
 * Sends a nickname to the "CheckNickname" API along with the common parameters and expects an
 * empty result. Before the call it registers its own OnErrorBack with the default network error
 * handler.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	public class API_CheckNickname : API_Base<API_CheckNickname.ResultData>
	{
		public API_CheckNickname()
		{
		}

		/// <summary>
		/// The errorBack stored here is the one callPreprocess later hands to the default network
		/// error handler.
		/// </summary>
		public API_CheckNickname( System.Action<string, int, ResultData> callback, System.Func<string, int, EnhancedEnumerator> cbError, Action errorBack )
		{
			this.OnComplete = callback;
			this.OnError = cbError;
			this.OnErrorBack = errorBack;
		}

		protected string send_name;
		/// <summary>
		/// Must be called before the request is built, or "nickname" is sent as null.
		/// </summary>
		public void SetNickname( string sname )
		{
			this.send_name = sname;
		}

		public override string APIName { get { return "CheckNickname"; } }

		protected override void setRequestParam( APIRequest request )
		{
			base.setRequestParam( request );

			request.SetParam( "nickname" , send_name );
		}

        // 成功失敗関係なく呼ばれるので。
        protected override void callPreprocess()
        {
            var handler = APICallInterface.GetDefaultResponseNotification();
            if (handler != null)
            {
                var di = handler as DefaultNetworkErrorHandler;

                if (di != null)
                {
                    // Sets IsNormalBack to true and passes on this call's OnErrorBack;
                    // API_Base.apiCompleteProcess sets IsNormalBack back to false.
                    di.IsNormalBack = true;
                    di.OnErrorBack = OnErrorBack;
                }
            }
        }
        public System.Action OnErrorBack { get; set; }

		[Serializable]
		public class ResultData
		{
		}
	}
}
