/*
 * Handles web API responses by their result_info string. A script module can take over; otherwise
 * known codes lead to a login and retry, a dialog that reboots to the start scene, or a retry
 * window. Each dialog coroutine shows CommonWindow and polls every frame until a button sets a
 * flag. It then either re-sends the original request through context.Retry or ends, and the final
 * EndEnumerator carries whether a retry happened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenlavan;
using WebAPI = Zenlavan.WebAPI;


namespace App
{
	 public class DefaultNetworkErrorHandler : Zenlavan.ScriptBehaviour
		, Zenlavan.WebAPI.IAPIResponseNotification
	{
		/// <summary>
		/// When true, the retry window's back button only closes the window and the window stays
		/// cancelable; the flag is cleared after the window ends without a retry.
		/// </summary>
		private bool mIsNormalBack = false;

		/// <summary>
		/// エラー時にリトライボタンを押した場合
		/// 通常とは違うリトライ処理を実行したい場合に
		/// 使用する関数です
		/// </summary>
		private Action m_OnErrorBack = null;
		/// <summary>
		/// Invoked once after the retry window ends without a retry, then reset to null.
		/// </summary>
		public Action OnErrorBack
		{
			get {
				return this.m_OnErrorBack;
			} set {
				this.m_OnErrorBack = value;
			}
		}


		public bool IsNormalBack
		{
			get {
				return this.mIsNormalBack;
			} set {
				this.mIsNormalBack = value;
			}
		}


		virtual public EnhancedEnumerator ResponseNotifyHandler(string apiName, Zenlavan.WebAPI.APIContext context)
		{

			var	scriptModule = _scriptModuleContext.ScriptModule;
			System.Object	result = null;
			// A script function named ResponseNotifyHandler takes precedence, but its result is
			// used only when it is an enumerator; a null or other return falls through to the
			// built-in handling.
			if (scriptModule != null && scriptModule.FunctionExists("ResponseNotifyHandler")) {
				result = scriptModule.Call(Query_GetScriptFunctionName("ResponseNotifyHandler"), false, apiName, context);
				if (result is EnhancedEnumerator) {
					return result as EnhancedEnumerator;
				} else if (result is IEnumerator) {
					return (result as IEnumerator).AsEnhanced();
				}
			}

			return this.responseNotifyHandler(apiName, context);
		} // ResponseNotifyHandler ()


		protected EnhancedEnumerator responseNotifyHandler(string apiName, Zenlavan.WebAPI.APIContext context)
		{
		// Goto API Error handled
			var	resInfo = (context != null && context.Response != null) ? context.Response.result_info : null;
			// With no context, response or result_info there is nothing to handle, and null is
			// returned.
			if (resInfo == null) {
				return null;
			}

			EnhancedEnumerator	result = null;
			switch(resInfo) {
			// An empty result_info means success; for two list APIs it also raises BatchManager
			// flags.
			case ""://OK

				if(apiName.Equals("GetQuestList")){
					SingletonGO<BatchManager>.Instance.IsBatchQuest = true;
				}else if(apiName.Equals("GetGachaList")){
					SingletonGO<BatchManager>.Instance.IsBatchGasha = true;
				}
				break;
			case "same_version":
				break;
			case "account_lock":
				result = this.DisplayBackToTitleDialog(4, "Login_AccountLock", null, context);
				break;
			case "invalid_session":
			case "invalid_session_key":
				// Inside a battle the session is refreshed with Relogin; elsewhere, or with no
				// scene manager, a full Login is sent. Either way the original request is retried
				// only if that call succeeds.
				if ( SceneManager.GetInstance() != null )
				{
					var	scene = Zenlavan.SceneManager.Instance.RootScene;
					var	ss    = scene.GetSubScene<App.Scene.Battle>();
					if(ss)
					{
						result = this._relogin (context);
					}else{
						result = this._login   (context);
					}
				}else{
					result = this._login   (context);
				}
				break;

			case "invalid_ip":
				result = this._relogin (context);
				break;
			case "maintenance":
				result = this.DisplayMaintenanceDialog(context);
				break;
			case "app_end":
				result = this.DisplayAppEndDialog(context);
				break;
			case "invalid_version":
				result = this.DisplayBackToTitleDialog(6, "Network_InvalidResource", null, context);
				break;
			default:
			// その他であれば
				result = this.displayBackRetryWindow("6.Network_Unknown", context);
				break;
			}
			return result;
		} // responseNotifyHandler ()


	// タイトルへ戻ってもらうダイアログ
		public EnhancedEnumerator DisplayBackToTitleDialog(int category, string textId, string addText, Zenlavan.WebAPI.APIContext context)
		{
			return this._displayBackToTitleDialog(category, textId, addText, context)
				.AsEnhanced();
		} // DisplayBackToTitleDialog ()


		protected virtual IEnumerator _displayBackToTitleDialog(int category, string textId, string addText, Zenlavan.WebAPI.APIContext context)
		{
			bool retry = false;
			bool isEnd = false;
			var	locMap  = LocalizeManager.GetInstance().TextMapper;

		// 表示：本文
			string	top    = string.IsNullOrEmpty(textId) ? string.Empty : string.Format(locMap.GetText(category, textId), addText);
			string	btntext = locMap.GetText(6, "Network_Title");
			CommonWindow.Instance.SetUp (null, top,  btntext, () => {
				SoundPlayer.OK ();
				isEnd = true;
				if (this.mIsNormalBack) {
					CommonWindow.Instance.SetCloseCallBack (null);
				}
			}, true, false, true, true);
			CommonWindow.Instance.SetCancelable (false);
			CommonWindow.Instance.SortCanvas (200);

			// Polls once per frame until the button sets isEnd; Reboot then reloads the start
			// scene, and the coroutine ends with retry still false.
			do {
				yield return null;
			} while(!isEnd);

			App.AppInterface.Reboot();

			yield return new EndEnumerator (retry);
		} // _displayBackToTitleDialog ()



	// エラー時の再試行確認用ウインドウ
		protected EnhancedEnumerator displayBackRetryWindow(string textId, Zenlavan.WebAPI.APIContext context)
		{
			return this._displayBackRetryWindow(textId, context)
				.AsEnhanced();
		} // displayBackRetryWindow ()


		protected virtual IEnumerator _displayBackRetryWindow(string textId, Zenlavan.WebAPI.APIContext context)
		{
			bool retry = false;
			bool isEnd = false;
			var locMap = LocalizeManager.GetInstance().TextMapper;

		// 表示：本文
			string top = string.Empty;
			// A non-zero code is added on a second line, so 503 gives the text followed by a line
			// "Error Code : 503".
			if( context.ResultCode != 0 ){

				top = locMap.GetText(textId) + "\n"+string.Format("Error Code : {0}",context.ResultCode.ToString());

			}else{

				top = locMap.GetText(textId);

			}

			string	left   = locMap.GetText("6.Network_Title");
			// The left button reads Back instead of Title when mIsNormalBack is set.
			if (this.mIsNormalBack) {
				left = locMap.GetText("6.Network_Back");
			}
			string	right  = locMap.GetText("6.Network_Retry");

			CommonWindow.Instance.SetUp (null, top, left, right, () => {
			// 戻る ( タイトル画面へ戻る処理、End処理などへ繋げる )
				SoundPlayer.OK();
				retry = false;
				isEnd = true;

					// A normal back only closes the window; otherwise the app reboots and the flag
					// is cleared.
					if (this.mIsNormalBack) {
						CommonWindow.Instance.SetCloseCallBack (null);
					} else {
						App.AppInterface.Reboot();
						this.mIsNormalBack = false;
					}
			}, () => {
			// リトライ ( API再実行など )
				SoundPlayer.OK();                
                retry = true;
				isEnd = true;
				CommonWindow.Instance.SetCloseCallBack (null);
			}, true, false, true, true);
			if (!this.mIsNormalBack) {
				CommonWindow.Instance.SetCancelable (false);
			}
			CommonWindow.Instance.SortCanvas (200);

			do {
				yield return null;
			} while(!isEnd);

			// Retry re-sends the original request; otherwise the back flag is reset and
			// OnErrorBack runs once.
			if (retry) {
				context.Retry();
			} else {
				this.mIsNormalBack = false;
				if (null != this.m_OnErrorBack) {
					this.m_OnErrorBack();
					this.m_OnErrorBack = null;
				}
			}

			yield return new EndEnumerator (retry);
		} // _displayBackRetryWindow ()


	// メンテナンス用
		public EnhancedEnumerator DisplayMaintenanceDialog(Zenlavan.WebAPI.APIContext context)
		{
			return this._DisplayMaintenanceDialog(context)
				.AsEnhanced();
		} // DisplayMaintenanceDialog ()


		protected virtual IEnumerator _DisplayMaintenanceDialog(Zenlavan.WebAPI.APIContext context)
		{
			bool retry = false;
			bool isEnd = false;
			bool IsMaintenanceRetry = false;
			var locMap = LocalizeManager.GetInstance().TextMapper;

		// 表示：本文
			string top  = locMap.GetText("6.Network_Maintenance");
			string btn  = locMap.GetText("6.Network_Title");
			string btn2 = locMap.GetText("6.Network_Retry");

		// シーン取得
			if( Zenlavan.SceneManager.GetInstance() != null )
			{
				var	scene = Zenlavan.SceneManager.Instance.RootScene;
				var	battle    = scene.GetSubScene<App.Scene.Battle>();
				// The maintenance window offers a retry button only during a battle; the title
				// button reboots in both layouts.
				if(battle != null) {
					IsMaintenanceRetry = true;
				}
			}

			if (!IsMaintenanceRetry) {
				CommonWindow.Instance.SetUp (null, top, btn, () => {
					SoundPlayer.OK();
					App.AppInterface.Reboot();
				}, true, false, true, true);
			}
			else {
				CommonWindow.Instance.SetUp (null, top, btn, btn2, () => {
					SoundPlayer.OK();
					App.AppInterface.Reboot();
				}, () => {
					SoundPlayer.OK();
					retry = true;
					isEnd = true;
				}, true, false, true, true);
			}

			CommonWindow.Instance.SetCancelable (false);
			CommonWindow.Instance.SortCanvas (200);

			do {
				yield return null;
			} while(!isEnd);

			// retry can only be set by the battle layout's retry button.
			if (retry) {
				context.Retry ();
			}

			yield return new EndEnumerator (retry);
		} // _DisplayMaintenanceDialog ()



	// アプリ終了用
		public EnhancedEnumerator DisplayAppEndDialog(Zenlavan.WebAPI.APIContext context)
		{
			return this._DisplayAppEndDialog (context)
				.AsEnhanced();
		} // DisplayAppEndDialog ()


		protected virtual IEnumerator _DisplayAppEndDialog(Zenlavan.WebAPI.APIContext context)
		{
			bool retry = false;
			bool isEnd = false;
			var locMap = LocalizeManager.GetInstance().TextMapper;

		// 表示：本文
			string top  = locMap.GetText("6.Network_APP_END");
			string btn  = locMap.GetText("6.Network_Title");
			string btn2 = locMap.GetText("6.Network_Retry");

			CommonWindow.Instance.SetUp (null, top, btn, () => {
					SoundPlayer.OK();
					App.AppInterface.Reboot();
				}, true, false, true, true);
			CommonWindow.Instance.SetCancelable (false);
			CommonWindow.Instance.SortCanvas (200);

			do {
				yield return null;
			} while(!isEnd);

			if (retry) {
				context.Retry ();
			}

			yield return new EndEnumerator (retry);
		} // _DisplayAppEndDialog ()




		// ログインWebAPI（クッキー無効時用)
		protected EnhancedEnumerator _login(Zenlavan.WebAPI.APIContext context)
		{
			var	login = new Zenlavan.WebAPI.Request.Login(true);
			return Zenlavan.WebAPI.APICallInterface.RequestCoroutine(login, (res) => {
				// The original request is retried only when the login response reports success
				// with an empty result_info; otherwise nothing more is done here.
				if( string.Empty == res.result_info )
				{
					context.Retry();
				}
				return null;
			});
		}  // _login ()

		// 再起動API（フォアグラウンド復帰時)
		protected EnhancedEnumerator _relogin(Zenlavan.WebAPI.APIContext context)
		{
			var	relogin = new Zenlavan.WebAPI.Request.Relogin();
			return Zenlavan.WebAPI.APICallInterface.RequestCoroutine(relogin, (res) => {
				// Same flow as _login but with a Relogin request; used for invalid IP and for
				// invalid sessions during a battle.
				if( string.Empty == res.result_info )
				{
					context.Retry();
				}
				return null;
			});
		}  // _relogin ()
	} // class DefaultNetworkErrorHandler
}
