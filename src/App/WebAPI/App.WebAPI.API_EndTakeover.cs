/*
 * Finishes an account takeover through "EndTakeover" by sending a uid and code, and reads back a
 * gameuserId. It overrides exclusionResultInfo so that six takeover-specific result_info values
 * count as success in API_Base.isSucceeded rather than going down the error path.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	public class API_EndTakeover : API_Base<API_EndTakeover.ResultData>
	{
		public API_EndTakeover()
		{
		}

		/// <summary>
		/// No error callback is set, so OnError stays null and ErrorResponseNotifyHandler returns
		/// null for any failure.
		/// </summary>
		public API_EndTakeover( System.Action<string, int, ResultData> callback )
		{
			this.OnComplete = callback;
		}

		protected string uid;
		protected string code;

		public void SetUIDAndCode( string uid, string code )
		{
			this.uid = uid;
			this.code = code;
		}

		public override string APIName { get { return "EndTakeover"; } }

        /// <summary>
        /// Static, so every instance returns the same array.
        /// </summary>
        static readonly string[] exclusionList = new string[] { "same_user", "miss_lock_to", "miss_lock_from", "miss_lock_code", "expiration", "not_found" };

		protected override void setRequestParam( APIRequest request )
		{
			base.setRequestParam( request );
			request.SetParam( "uid", uid );
			request.SetParam( "code", code );
		}

        protected override string[] exclusionResultInfo
        {
            get
            {
                // For example result_info "expiration" makes isSucceeded return true, so
                // ResponseNotifyHandler returns a no-op enumerator.
                return exclusionList;
            }
        }

		[Serializable]
		public class ResultData
		{
			public string gameuserId;
		}
	}
}
