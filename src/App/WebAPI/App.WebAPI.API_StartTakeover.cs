/*
 * Starts an account takeover through "StartTakeover" and reads back a uid, a code and an
 * expiration time. A code is sent only when one was given, and "invalid_old_code" is listed in
 * exclusionResultInfo so that API_Base.isSucceeded treats it as success.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	public class API_StartTakeover : API_Base<API_StartTakeover.ResultData>
	{
		/// <summary>
		/// Leaves new_code null, so the request carries only the common parameters.
		/// </summary>
		public API_StartTakeover()
		{
		}

		public API_StartTakeover( string code, System.Action<string, int, ResultData> cbComplete, System.Func<string, int, EnhancedEnumerator> cbError )
		{
			this.new_code = code;
			this.OnComplete = cbComplete;
			this.OnError = cbError;
		}

		protected string new_code;

		public override string APIName { get { return "StartTakeover"; } }

        static readonly string[] exclusionList = new string[] { "invalid_old_code" };

		protected override void setRequestParam( APIRequest request )
		{
			base.setRequestParam( request );
			// A null or empty code leaves the "code" parameter out completely rather than sending
			// it empty.
			if ( ! string.IsNullOrEmpty( new_code ) ) {
				request.SetParam( "code", new_code );
			}
		}

        protected override string[] exclusionResultInfo
        {
            get
            {
                // A response with result_info "invalid_old_code" takes the success path in
                // ResponseNotifyHandler instead of reaching OnError.
                return exclusionList;
            }
        }

		[Serializable]
		public class ResultData
		{
			public string uid;
			public string code;
			public DateTimePHP expiration;
		}
	}
}
