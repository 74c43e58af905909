/*
 * Sends a uid and code pair to the "CheckTakeover" API along with the common parameters and
 * expects an empty result.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	public class API_CheckTakeover : API_Base<API_CheckTakeover.ResultData>
	{
		public API_CheckTakeover()
		{
		}

		public API_CheckTakeover( System.Action<string, int, ResultData> callback, System.Func<string, int, EnhancedEnumerator> cbError )
		{
			this.OnComplete = callback;
			this.OnError = cbError;
		}

		protected string uid;
		protected string code;

		/// <summary>
		/// Both values must be set before the request is built; otherwise "uid" and "code" go out
		/// as null.
		/// </summary>
		public void SetUIDAndCode( string uid, string code )
		{
			this.uid = uid;
			this.code = code;
		}

		public override string APIName { get { return "CheckTakeover"; } }

		protected override void setRequestParam( APIRequest request )
		{
			base.setRequestParam( request );
			request.SetParam( "uid", uid );
			request.SetParam( "code", code );
		}

		[Serializable]
		public class ResultData
		{
		}
	}
}
