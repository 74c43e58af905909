/*
 * Default request and response hooks for web API calls. RequestNotifyHandler builds a Unity form
 * from each request's key/value parameters. A subclass can supply values through makeParamHandler;
 * otherwise session ids are filled from the session data. ResponseNotifyHandler goes through the
 * overridable responseNotifyHandler to defaultResponseNotifyHandler, which maps the response's
 * result_info string to a success, invalid-session or invalid-session-key handler. Both session
 * handlers issue a login request and retry the original call when the login succeeds.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Zenlavan.WebAPI
{
	//!********************************************************************
	//! ネットワーク通信のデフォルト実装
	//!********************************************************************
	public class DefaultNetworkHandler : IAPIRequestNotification, IAPIResponseNotification
	{
		static Dictionary<string, int> awy;
		/// <summary>
		/// Lookup from result_info strings to case numbers, built on first use by
		/// defaultResponseNotifyHandler. It is static, so all handler instances share it.
		/// </summary>
		static Dictionary<string, int> awz;

		//!----------------------------------------------------
		//! リクエスト用通知ハンドラ
		//! @param[in] request リクエスト
		//! @param[in] sessionData セッションデータ
		//! @param[out] outDebugLog デバッグログの出力先
		//!----------------------------------------------------
		public UnityEngine.WWWForm RequestNotifyHandler(APIRequest request, SessionData sessionData, StringBuilder outDebugLog)
		{
			UnityEngine.WWWForm ret = new UnityEngine.WWWForm();
			string apiName = request.APIName;

			foreach( var param in request )
			{
				var key = param.Key;
				var value = param.Value;

				// キー名がnullでないかチェック
				if( String.IsNullOrEmpty(key) )
				{
					// A parameter with a null or empty key is logged and skipped, so it never
					// reaches the form.
					DebugLog.PrintErrorZenlavan( "WebAPI : key parameter is null or empty [ api : {0} ]", apiName );
					continue;
				}

				// A subclass value wins when makeParamHandler returns true, even if that value is
				// null. Only on false are session_id and session_id2 taken from the session data;
				// other keys keep the request's own value.
				if(!makeParamHandler( apiName, sessionData, key, out value ))
				{
					switch( key )
					{
					case "session_id":
						value = sessionData.session_id;
						break;
					case "session_id2":
						value = sessionData.session_id2;
						break;
					default:
						value = param.Value;
						break;
					}
				}

				// valueがnullならフォームに加えない
				if( value == null )
					continue;

				// Only non-null values reach the form and the debug log. For example, a session_id
				// whose session data field is null is left out entirely.
				ret.AddField( key, value );

				// デバッグログの追加
				outDebugLog.AppendFormat("{0} = {1}\n", key, value);
			}

			return ret;
		}

		//!-------------------------------------------------
		//! パラメータ自動生成ハンドラ
		//! @param apiName APIの名前
		//! @param sessionData セッションデータ
		//! @param key  パラメータの名前
		//! @param value パラメータの値
		//!-------------------------------------------------
		protected virtual bool makeParamHandler( string apiName, SessionData sessionData, string key, out string value )
		{
			// The base version supplies nothing, so every key falls back to the defaults in
			// RequestNotifyHandler.
			value = null;
			return false;
		}

		//!----------------------------------------------------
		//! レスポンス用通知ハンドラ
		//!----------------------------------------------------
		public EnhancedEnumerator ResponseNotifyHandler( string apiName, APIContext context )
		{
			// The public entry point delegates to a virtual hook, so a subclass can replace the
			// whole dispatch and still call defaultResponseNotifyHandler.
			return responseNotifyHandler(apiName, context);
		}

		//!-------------------------------------------------
		//! レスポンスの自動判断ハンドラ
		//! @param apiName APIの名前
		//! @param context APIレスポンスの情報
		//!-------------------------------------------------
		protected virtual EnhancedEnumerator responseNotifyHandler( string apiName, APIContext context )
		{
			return defaultResponseNotifyHandler(apiName, context);
		}

		//!-------------------------------------------------
		//! レスポンスの自動判断ハンドラのデフォルト実装
		//! @param apiName APIの名前
		//! @param context APIレスポンスの情報
		//!-------------------------------------------------
		protected EnhancedEnumerator defaultResponseNotifyHandler( string apiName, APIContext context )
		{
			// A null context is treated like a null response: an error is logged and null is
			// returned.
			var response = context != null ? context.Response : null;
			EnhancedEnumerator ret = null;

			// レスポンスの結果がnull
			if( response == null )
			{
				DebugLog.PrintErrorZenlavan("WebAPI : response is null [ api : {0} ]", apiName );
				return null;
			}

			var res_info = response.result_info;

			if(	res_info != null )
			{
				if( awz == null )
				{
					// An empty string means success, two strings mean session failures, and
					// "unknown" maps to 3. Case 3 only breaks out to the warning path, as does a
					// null result_info or any string not in the table.
					awz = new Dictionary<string, int>(4)
					{
						{ string.Empty,			0 },
						{ "invalid_session",	1 },
						{ "invalid_session_key",2 },
						{ "unknown",			3 }
					};
				}

				int key;

				if( awz.TryGetValue( res_info, out key ) )
				{
					switch( key )
					{
					// 成功
					case 0:
						ret = _default_Success( apiName, context );
						return ret;

					// セッション不正
					case 1:
						ret = _default_InvalidSession( apiName, context );
						return ret;

					// セッションキー不正
					case 2:
						ret = _default_InvalidSessionKey( apiName, context );
						return ret;

					// 原因不明
					case 3:
						break;
					}
				}
			}

			// Returns null in the unhandled case, so no further work is scheduled for this
			// response.
			DebugLog.PrintWarningZenlavan( "WebAPI : Unhandled result_info `{0}`", response.result_info );
			ret = null;

			return ret;
		}

		//!-------------------------------------------------
		//! デフォルト実装 : successが返ってきた
		//!-------------------------------------------------
		protected virtual EnhancedEnumerator _default_Success( string apiName, APIContext context )
		{
			// The default success handling does nothing further and returns no enumerator.
			return null;
		}

		//!-------------------------------------------------
		//! デフォルト実装 : INVALID_SESSION_ERRORが返ってきた
		//!-------------------------------------------------
		protected virtual EnhancedEnumerator _default_InvalidSession( string apiName, APIContext context )
		{
			// The login callback retries the original call only when the login's result_info is
			// empty, the same success convention as the table above. The caller receives an
			// enumerator that waits for the login to finish.
			var loginAPI = _loginRequest( 
				( res ) =>
				{
					// 初回ログインAPIの場合
					if( string.Empty == res.result_info )
					{
						context.Retry();
					}
					return null;
				}
			);
			return loginAPI.WaitForFinish();
		}

		//!-------------------------------------------------
		//! デフォルト実装 : INVALID_SESSION_KEY_ERRORが返ってきた
		//!-------------------------------------------------
		protected virtual EnhancedEnumerator _default_InvalidSessionKey( string apiName, APIContext context )
		{
			// Follows the same login-and-retry flow as the invalid-session case.
			var loginAPI = _loginRequest(
				( res ) =>
				{
					// 初回ログインAPIの場合
					if( string.Empty == res.result_info )
					{
						context.Retry();
					}
					return null;
				}
			);
			return loginAPI.WaitForFinish();
		}

		//!-------------------------------------------------
		//! デフォルト実装 : loginリクエスト
		//!-------------------------------------------------
		protected virtual APIContext _loginRequest( Func<APIResponse,object> callback )
		{
			var login = new Zenlavan.WebAPI.Request.Login(false, null, this);
			// The login is sent with ProxyType.None and the given callback.
			return APICallInterface.Request( login, callback, ProxyType.None );
		}

		protected AccountData createAccountTmpData( APIResponse response )
		{
			// Copies the account credential fields of a response into a new AccountData without
			// checking any of them.
			return new AccountData(){
				app_id = response.app_id,
				gameuser_id = response.gameuser_id,
				password = response.password,
				secret_code = response.secret_code,
				secure_token = response.secure_token,
				code = response.code,
			};
		}
	}
}
