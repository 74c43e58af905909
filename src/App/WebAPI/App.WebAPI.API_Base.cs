/*
 * Generic base for the game's web API calls: it adds the common request parameters, decides from a
 * response's result_info whether the call succeeded, and hands results to the OnComplete and
 * OnError delegates. The instance is its own request and response notification handler, so
 * ResponseNotifyHandler runs isSucceeded first and then, on failure, ErrorResponseNotifyHandler,
 * which filters out a fixed set of network and session errors before calling OnError. Subclasses
 * add their own parameters after calling base.setRequestParam, and can override
 * exclusionResultInfo so that listed result_info values count as success. apiCompleteProcess
 * resets the default network error handler's IsNormalBack flag that several subclasses set to true
 * in callPreprocess.
 */
using System.Text;
using UnityEngine;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	/// <summary>
	/// 仕様のAPIベースクラス.
	/// </summary>
	public abstract class API_Base<TResultData> : APIAccessBase<TResultData>
		, IAPIRequestNotification
		, IAPIResponseNotification
		where TResultData : class, new()
	{
		public System.Action<string, int, TResultData>			OnComplete	{ get; set; }
		public System.Func<string, int, EnhancedEnumerator>		OnError		{ get; set; }

		//============================================================
		// プロパティ
		protected override IAPIRequestNotification RequestNotification
		{
			// Returning this makes RequestNotifyHandler below serve as the request hook.
			get { return this; }
		}

		protected override IAPIResponseNotification ResponseNotification
		{
			// Returning this makes ResponseNotifyHandler below serve as the response hook.
			get { return this; }
		}

		//============================================================
		// オーバーライドメソッド

		/// <summary>APIのリクエストパラメータを設定.</summary>
		/// <remarks>パラメータは、開始スクリプト用の引数とAPIプロトコルのパラメータを一つにまとめたものです.
		///          ベースクラスは共通のパラメータ追加するだけです.</remarks>
		protected override void setRequestParam( APIRequest request )
		{
			// Each request carries app_id and kpi_platform from APIEnvironment; session_id is
			// always set to null here.
			request.SetParam( "app_id", APIEnvironment.AccountData.app_id );
			request.SetParam( "session_id", null );
			request.SetParam( "kpi_platform", APIEnvironment.KPIPlatform );
		}

        // override可能にする予定よりプロパティにしてある(´･_･`)
        protected virtual string[] exclusionResultInfo
        {
            // Null by default, so isSucceeded accepts only an empty result_info; subclasses return
            // an array of extra result_info values to be treated as success.
            get
            {
                return null;
            }
        }
		protected override bool isSucceeded( APIResponse res )
		{

			// A null response is handled like a null result_info and counts as failure.
			string result_info = (res!=null)? res.result_info: null;

            // null や 除外listに含まれない
            var exclusion = exclusionResultInfo;
            if ( result_info != null )
            {
                // An empty result_info is the success case for every subclass, whatever the
                // exclusion list holds.
                if ( result_info == string.Empty )
                {
                    return true;
                }

                if ( exclusion != null )
                {	// 除外対象
                    // Exact string match: with the list { "not_found" }, result_info "not_found"
                    // gives index 0 and success, while "Not_Found" gives -1 and failure.
                    var index = System.Array.FindIndex<string>( exclusion, (s)=>{ return s == result_info; } );
                    return ( 0 <= index );
                }
            }

			// Reached for a null result_info, or a non-empty one when no exclusion list is set.
			return false;
		}

        protected virtual string[] exclusionOnError
        {
            get{
                // A new array is built on each read; any of these result_info values skips OnError
                // in ErrorResponseNotifyHandler.
                return new string[] {
				    "invalid_session"
				    , "invalid_session_key"
				    , "invalid_ip"
                    , "invalid_state"
                    , "time_out"
                    , "network_error"
                };
            }
        }

		protected bool isOnErrorThrough( APIResponse res) {
			// Returns true when the OnError callback should be skipped: for an empty result_info
			// or one found in exclusionOnError; null gives false.
			string result_info = (res!=null)? res.result_info: null;

            // nullの場合はerrorであり。
            var exclusion = exclusionOnError;
            if ( result_info != null )
            {
                if ( result_info == string.Empty )
                {
                    return true;
                }


                if ( exclusion != null )
                {   // nullでないなら
                    // For example "time_out" is found at index 4, so the result is true and
                    // OnError is not called; "some_error" gives -1 and false.
                    var index = System.Array.FindIndex<string>( exclusion, (s)=>{ return s == result_info; } );
                    return ( 0 <= index );
                }
            }

            return false;
		}

		protected override void apiCompleteProcess( string result_info, int result_code, TResultData data )
		{
            // pre process
            var handler = APICallInterface.GetDefaultResponseNotification();
            if (handler != null)
            {
                var di = handler as DefaultNetworkErrorHandler;
                if (di != null)
                {
                    // Turns the flag back off after a subclass's callPreprocess has set it to
                    // true, so it does not carry over to the next call.
                    di.IsNormalBack = false;
                }
            }

			if ( OnComplete != null ) {

				// OnComplete is optional; with no delegate set, the result is dropped.
				OnComplete( result_info, result_code, data );
			}
		}
		
		//============================================================
		// IAPIRequestNotification
		public virtual WWWForm RequestNotifyHandler( APIRequest request, SessionData sessionData, StringBuilder outDebugLog )
		{
			// デフォルトフォームに切り替える
			return APIConnection.DefaultRequestNotifyHandler( request, sessionData, outDebugLog );
		}

		//============================================================
		// IAPIResponseNotification;

		public virtual EnhancedEnumerator ResponseNotifyHandler( string apiName, APIContext context )
		{
			// A null context is treated like a null response, which isSucceeded reports as a
			// failure.
			APIResponse res = ( context != null ? context.Response : null );
			if ( isSucceeded( res ) ) {
				// On success a no-op enumerator is returned instead of the error path.
				return EnhancedEnumerator.NOP();
			}
		
		    return ErrorResponseNotifyHandler( res );
		}

		private EnhancedEnumerator ErrorResponseNotifyHandler( APIResponse res )
		{
			// With the default list, "invalid_session" or "network_error" return null here without
			// calling OnError.
			if ( isOnErrorThrough( res ) ) {
				return null;
			}

			string result_info = ( res != null ? res.result_info : null );
			// A null result_info (for example from a null response) also returns null without
			// calling OnError.
			if ( result_info == null ) {
				return null;
			}

			EnhancedEnumerator e = null;

			if ( OnError != null ) {
				// Any other result_info, such as "some_error" with code 12, is passed on as
				// OnError("some_error", 12), and whatever that returns is handed back to the
				// caller.
				e = OnError( result_info, res.result_code );
			}

			return e;
		}

	}
}
