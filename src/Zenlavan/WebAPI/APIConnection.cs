/*
 * Performs a single API call over Unity's WWW and turns the reply into an APIResponse.
 * Process-wide state is kept in statics: the session fields, version and privilege info, the
 * adaptive timeout, and a flag that lets only one connection run at a time. StartConnect returns
 * an enumerator that waits for that flag, builds the URL and form with startConnect, and polls the
 * WWW each step under a timeout. It then builds the result with makeResult, releases the flag and
 * calls endConnect. makeResult copies session, version and privilege data from a successful reply
 * into the statics, where the next request's form reads them.
 */
namespace Zenlavan.WebAPI
{
	using System;
	using System.Text;
	using System.Collections;
	using System.Collections.Generic;
	using LitJson;
	using UnityEngine;

	/// <summary>
	/// APIサーバと通信クラス
	/// </summary>
	public class APIConnection : IDisposable, IAPIConnection
	{
		/// <summary>
		/// 成功時レスポンスの始まりの文字列
		/// </summary>
		protected const string SUCCESS_START_STRING = "{\"result";

		/// <summary>
		/// 通信状態
		/// </summary>
		public enum Status
		{
			Idle = 0,		// 通信前
			StartWait,		// 送信開始待ち
			WaitResponse,	// 通信中
			Completed,		// 通信正常完了
			Error,			// 通信エラー
		}

		#region forceフラグ

		/// <summary>
		/// While set, the polling loop keeps running even after the WWW is done, so the request
		/// ends only through the timeout check.
		/// </summary>
		public static bool forceTimeout = false;								// 強制タイムアウトフラグ
		public static bool forceNetError = false;								// 強制ネットワークエラーフラグ
		public static bool forceInvalidVersion = false;							// 強制インバリッドバージョンエラーフラグ
		public static bool forceNotReachability = false;						// 強制：ネットワーク未接続状態エラーフラグ
		public static bool forceInvalidVersionDebug = false;					// 強制インバリッドバージョンエラー一回フラグ

		#endregion



		#region 変数
		//----------------------------
		// 静的変数
		//----------------------------
		private static bool _mutex = false;										// 排他データ

		private static float _timeoutMinSec = 60.0f;							// タイムアウト時間（秒）最小
		private static float _timeoutMaxSec = 60.0f;							// タイムアウト時間（秒）最大
		/// <summary>
		/// Current timeout, which grows by _timeoutDeltaSec after each timeout up to _timeoutMaxSec
		/// and returns to _timeoutMinSec after a quick reply.
		/// </summary>
		private static float _timeoutTime = _timeoutMinSec;							// タイムアウト時間（秒）
		private static float _timeoutDeltaSec = 0.0f;							// タイムアウト時間（秒）加算量
		private static SessionData _session = new SessionData();							// セッション情報
		private static VersionInfo _version = new VersionInfo(null);							// バージョン情報
		private static string _privilege = System.String.Empty;				// 権限情報

		private static Func<JsonData, VersionInfo>	_versionInfoHandler;			// VersionInfo作成処理デリゲート
		private static IAPIRequestNotification		_requestNotification;			// リクエスト通知デリゲート
		private static EndConnectCallback			_endConnectCallback;			// 通信完了通知デリゲート

		//----------------------------
		// プロパティ用変数
		//----------------------------
		private bool				_isExec;		// 実行中フラグ
		/// <summary>
		/// Progress of the WWW, reset to 0 when a connection starts and refreshed on each poll
		/// step.
		/// </summary>
		private float				_progress;		// 通信プログレス

		#endregion


		#region プロパティ

		public static string SessionKey						// セッションキー
		{
			get 
			{
				lock (_session) { 
					return _session.session_key; 
				}
			}
			private set
			{
				lock (_session)
				{
					// Null is stored as an empty string, and the same rule holds for the other
					// session setters.
					_session.session_key = value ?? string.Empty;
				}
			}
		}

		public static string SessionId						// セッションID
		{
			get
			{
				lock (_session) { 
					return _session.session_id; 
				}
			}
			private set
			{
				lock (_session)
				{
					_session.session_id = value ?? string.Empty;
				}
			}
		}

		public static string SessionId2						// セッションID2
		{
			get
			{
				lock (_session)
				{
					return _session.session_id2;
				}
			}
			private set
			{
				lock (_session)
				{
					_session.session_id2 = value ?? string.Empty;
				}
			}
		}

		public static SessionData Session					// セッション情報
		{
			get
			{
				lock (_session) { 
					// A clone is returned so callers cannot change the shared session through it;
					// VersionInfo below works the same way.
					return _session.Clone() as SessionData; 
				}
			}
		}

		public static VersionInfo VersionInfo				// サーバから受け取ったバージョン情報
		{
			get
			{
				lock (_version) { 
					return _version.Clone() as VersionInfo; 
				}
			}
		}

		public static string PrivilegeInfo					// サーバから受け取った権限情報
		{
			get
			{
				lock (_privilege) { 
					return _privilege; 
				}
			}
			private set
			{
				lock (_privilege) { 
					_privilege = value; 
				}
			}
		}

		public static Func<JsonData, VersionInfo>			VersionInfoHandler		// VersionInfo作成処理デリゲート登録プロパティ
		{
			get { return _versionInfoHandler; }
			set { _versionInfoHandler = value; }
		}

		public static EndConnectCallback					EndConnectCallback		// 通信完了通知デリゲート登録プロパティ
		{
			get { return _endConnectCallback; }
			set { _endConnectCallback = value; }
		}
		public float Progress			// 通信プログレス取得プロパティ
		{
			get { return _progress; }
		}
		public bool IsExec				// 実行中フラグ取得プロパティ
		{
			get { return _isExec; }
		}

		#endregion


		#region Public関数

		#region 初期化関連

		/// <summary>
		/// デフォルトのリクエスト通知を登録する
		/// </summary>
		/// <returns>登録前の通知</returns>
		public static IAPIRequestNotification SetDefaultRequestNotification(IAPIRequestNotification notification)
		{
			// The previous handler is returned so a caller can restore it later.
			IAPIRequestNotification retObj = _requestNotification;
			_requestNotification = notification;
			return retObj;
		}

		/// <summary>
		/// タイムアウトの設定を行う
		/// </summary>
		/// <param name="minSec">タイムアウト時間（秒）最小</param>
		/// <param name="maxSec">タイムアウト時間（秒）最大</param>
		/// <param name="delta">タイムアウト時間（秒）加算量</param>
		public static void SetTimeoutSetting(float minSec, float maxSec, float delta)
		{
			_timeoutMinSec = minSec;
			_timeoutMaxSec = maxSec;
			_timeoutDeltaSec = delta;
			// The current timeout restarts from the new minimum.
			_timeoutTime = minSec;
		}

		#endregion


		#region 通信関連

		/// <summary>
		/// Apiサーバーに射出します
		/// </summary>
		public EnhancedEnumerator StartConnect(APIContext context)
		{
			return execConnect(context);
		}
		#endregion


		/// <summary>
		/// デフォルト通知が使われた場合の既定処理
		/// </summary>
		public static WWWForm DefaultRequestNotifyHandler(APIRequest request, SessionData sessionData, StringBuilder outDebugLog)
		{
			var form = new WWWForm();
			var apiName = request.APIName;
			foreach (var kvp in request) {
				var key = kvp.Key;
				string val;
				// Empty keys are logged and skipped.
				if (string.IsNullOrEmpty(key)) {
					DebugLog.PrintErrorZenlavan("WebAPI : key parameter is null or empty [ api : {0} ]", apiName);
					continue;
				}
				// session_id and session_id2 take their values from the session copy, not from the
				// request.
				switch (key) {
					case "session_id":
						val = sessionData.session_id;
						break;
					case "session_id2":
						val = sessionData.session_id2;
						break;
					default:
						val = kvp.Value;
						break;
				}
				// Null values add no field at all.
				if (val == null) {
					continue;
				}
				form.AddField(key, val);
				// Session values are masked as "***" in the debug log.
				outDebugLog.AppendFormat("{0} = {1}\n", key, (key == "session_id" || key == "session_id2") ? "***" : val);
			}
			return form;
		}

		~APIConnection()
		{
			Dispose(false);
		}

		/// <summary>
		/// インスタンス破棄
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// インスタンス破棄
		/// </summary>
		public virtual void Dispose(bool disposing)
		{
		}


		/// <summary>
		/// セッションを初期化する
		/// </summary>
		public static void SetSessionId(string replaceId = "")
		{
			SessionId = replaceId;
		}

		/// <summary>
		/// セッション2を初期化する
		/// </summary>
		public static void SetSessionId2(string replaceId = "")
		{
			SessionId2 = replaceId;
		}

		/// <summary>
		/// キーを新規で設定する
		/// </summary>
		/// <param name="replaceKey">キー</param>
		public static void SetSessionKey(string replaceKey = "")
		{
			SessionKey = replaceKey;
		}
		#endregion

		#region Private関数

		/// <summary>
		/// コネクト
		/// </summary>
		protected EnhancedEnumerator execConnect(APIContext context)
		{
			return _execConnect(context).AsEnhanced();
		}

		/// <summary>
		/// コネクト
		/// </summary>
		protected virtual IEnumerator _execConnect(APIContext context)
		{
			// A missing request ends at once with "request_error", without taking the flag.
			var request = context != null ? context.Request : null;
			if (request == null) {
				DebugLog.PrintWarningZenlavan("request is null");
				yield return new EndEnumerator(new APIResponse("0", "request_error"));
				yield break;
			}

			// 排他を取る
			while (false == getMutex())
			{
				// Another connection holds the shared flag, so this one yields a step and tries
				// again until the flag is free.
				yield return null;
			}

			APIResponse response = null;
			try {
			// 接続
			var www = startConnect(request);
			if (www == null)
			{
				// startConnect returns null when no URL could be made, and the flag is released
				// before the "connect_error" result.
				releaseMutex();
				yield return new EndEnumerator(new APIResponse("0", "connect_error"));
				yield break;
			}
			_progress = 0.0f;
			bool isTimeout = false;
			// realtimeSinceStartup is not scaled by Time.timeScale, so the timeout counts real
			// seconds.
			var startTime = Time.realtimeSinceStartup;
			yield return null;						// 受付完了（Started状態）を通知するため処理を戻す

			while ((!www.isDone) || forceTimeout)	// 強制タイムアウト用のフラグ追加
            {
                // プログレス更新
                _progress = www.progress;

				// 通信中はタイムアウトをとる
				if (request.IsUseTimeout && timeoutCheck(startTime)) {
					// On timeout the WWW is disposed and nulled, and makeResult then reports
					// "time_out".
					www.Dispose();
					www = null;
					isTimeout = true;
					break;
				}

				yield return null;
			}
			// Called after both a normal finish and a timeout, so a reply within the minimum time
			// restores the minimum timeout.
			resetTimeout(startTime);

			// サーバからの応答
			var enumerator = makeResult(www, isTimeout);
			while (enumerator.MoveNext()) {
				yield return enumerator.Current;
			}

			response = enumerator.Current as APIResponse;

			// 通信解放
			www = null;
			releaseMutex();
			} finally {
				// The finally also frees the flag if the enumerator is disposed before finishing;
				// after the release above, this second call returns early because _isExec is
				// already false.
				releaseMutex();
			}

			// Reached only when the enumerator runs to the end, not when it is disposed early.
			endConnect(context, response);
			yield return new EndEnumerator(response);
		}

		/// <summary>
		/// 通信を開始する
		/// </summary>
		protected static WWW startConnect(APIRequest request)
		{
			// URL生成
			var url = makeURL(request);

			// フォーム生成
			var buf = new StringBuilder();
			WWWForm form = null;
			WWW retWWW = null;

			// URLが不正
			if (string.IsNullOrEmpty(url))
			{
				return null;
			}

			// リクエスト内容確認
			if (request == null) {
				DebugLog.PrintErrorZenlavan("WebAPI : APIRequest is null");
			} else {
				// Form builders work on a copy of the session, not on the shared one.
				var tmpSession = _session.Clone() as SessionData;
				// The form comes from the request's own handler first, then from the registered
				// default handler, and otherwise from DefaultRequestNotifyHandler.
				form = request.CallRequestNotification(tmpSession, buf);
				if (form == null) {		// リクエスト通知処理が未実装
					if (false == CommonUtility.IsNullObject(_requestNotification)) {
						form = _requestNotification.RequestNotifyHandler(request, tmpSession, buf);
					} else {	// 規定処理
						form = DefaultRequestNotifyHandler(request, tmpSession, buf);
					}
				}
			}

			// With a form, session_key is always added and the request is sent as a POST; without
			// one, a plain GET is made.
			if (form != null) {
				form.AddField("session_key", SessionKey);
				buf.Append("session_key:***");
				retWWW = new WWW(url, form);
			} else {
				retWWW = new WWW(url);
			}

			// Nothing is logged if no parameters were written.
			if (0 < buf.Length) {
				DebugLog.PrintZenlavan("WebAPI : Request `{0}`\nurl={1}\nparams:\n{2}", request.APIName, url, buf.ToString());
			}
			return retWWW;
		}


		/// <summary>
		/// 通信完了
		/// </summary>
		protected static void endConnect(APIContext context, APIResponse response)
		{
			var request = context != null ? context.Request : null;
			var apiName = request != null ? request.APIName : null;

			// 通信完了コールバック実行
			if ((_endConnectCallback != null) && (false == string.IsNullOrEmpty(apiName))) {
				_endConnectCallback(apiName, response);
			}
		}

		/// <summary>
		/// URLを作る
		/// </summary>
		protected static string makeURL(APIRequest request)
		{
			var serverURL = APIEnvironment.GetServerURL(request.Protocol);
			var url = string.Empty;

			if (string.IsNullOrEmpty(serverURL)) {
				DebugLog.PrintErrorZenlavan("WebAPI : Access URL is null or empty");
				return null;
			}


			var param = string.Empty;
			var environmentSetting = APIEnvironment.CurrentSetting;
			// The extra parameter is appended only when a setting exists, the option is enabled
			// and the parameter is non-empty.
			if ((null != environmentSetting) && (environmentSetting.EnableAppendAPIParam) && (string.IsNullOrEmpty(environmentSetting.AppendAPIParam) == false)) {
				param = "&" + environmentSetting.AppendAPIParam;
			}

			
			// Example: server URL "S", API name "login" and extra parameter "v=2" give
			// "S/?api=login&v=2".
			url = string.Format("{0}/?api={1}{2}", serverURL, request.APIName, param);
			
			return url;
		}


		/// <summary>
		/// 通信結果を作る
		/// </summary>
		protected static EnhancedEnumerator makeResult(WWW www, bool isTimeout)
		{
			return _makeResult(www, isTimeout).AsEnhanced();
		}

		/// <summary>
		/// 通信結果を作る
		/// </summary>
		private static IEnumerator _makeResult(WWW www, bool isTimeout)
		{
			APIResponse response = null;     // サーバからの応答

			// The checks run in order, and the first one that matches decides the error code; each
			// error response uses "0" as its first value.
			if (isTimeout) {
				response = new APIResponse("0", "time_out");
			}
			// クライアント側のエラー
			else if (www == null) {
				response = new APIResponse("0", "unknown");
			}
			else if (false == string.IsNullOrEmpty(www.error)) {
				response = new APIResponse("0", "network_error",  www.error);
			}
			// サーバ処理待ち
			else if (false == www.isDone) {
				response = new APIResponse("0", "not_complete", null);
			}
			// サーバーからのテキストが空
			else if (string.IsNullOrEmpty(www.text)) {
				response = new APIResponse("0", "server_error", "Text empty");
			}
			// API 接続エラー
			else if (false == www.text.StartsWith(SUCCESS_START_STRING)) {
				// A body that does not start with SUCCESS_START_STRING counts as an API exception,
				// and the body is kept as its detail.
				response = new APIResponse("0", "api_exception", www.text);
			} else {
				// 応答データの中身
				var responseTask = Singleton<JobManager>.GetInstance(true).AddCreateTaskJsonToObject(typeof(APIResponse), www.text, null);
				if (responseTask != null) {
					while (false == responseTask.IsCompleted) {
						yield return new CriticalEnumerator();
					}
					response = responseTask.Object as APIResponse;
				}

				if (response == null) {
					// A null task, or a conversion that yields no APIResponse, becomes
					// "json_error".
					response = new APIResponse("0", "json_error", www.text);
				} else {
					// 必要なデータを取得
					if (false == string.IsNullOrEmpty(response.session_key)) {
						SessionKey = response.session_key;
					}
					if (false == string.IsNullOrEmpty(response.session_id)) {
						SessionId = response.session_id;
					}
					if (false == string.IsNullOrEmpty(response.session_id2)) {
						SessionId2 = response.session_id2;
					}

					if (null != response.version_info) {
						// The registered handler is used if set, and a null result resets the
						// version to an empty VersionInfo(null).
						var	genFunc = _versionInfoHandler ?? defaultVersionInfoHandler;
						_version = genFunc(response.version_info) ?? new VersionInfo(null);
					}

					if (false == string.IsNullOrEmpty(response.privilege_info)) {
						PrivilegeInfo = response.privilege_info;
					}
				}
			}

			yield return new EndEnumerator(response);
		}


		/// <summary>
        /// 通常のバージョンのハンドラ
		/// </summary>
		private static VersionInfo defaultVersionInfoHandler(JsonData jd)
		{
            // nullチェック
			if (jd == null){
                return null;
            }
            // Arrayなら
            if (jd.IsArray) {
                // A JSON array becomes an OrthodoxVersionInfo, and anything else a plain
                // VersionInfo.
                return new OrthodoxVersionInfo(jd);
            } else {
                return new VersionInfo(jd);
            }
		}


		/// <summary>
		/// 排他を取る - 失敗時は falseを返して取得失敗
		/// </summary>
		private bool getMutex()
		{
			// _mutex is a static flag shared by all instances; _isExec marks this instance as the
			// one holding it.
			if (_mutex) {
				return false;
			}

			// 排他獲得
			_isExec = true;
			_mutex = true;

			return true;
		}

		/// <summary>
		/// 排他を開放する
		/// </summary>
		private void releaseMutex()
		{
			// 自分が使っていない場合は解放処理なし
			if (_isExec == false) {
				// An instance that never took the flag cannot clear it for the instance that holds
				// it.
				return;
			}

			_isExec = false;
			_mutex = false;
		}

		/// <summary>
		/// タイムアウトチェック
		/// </summary>
		private static bool timeoutCheck(float start)
		{
			// Example with min 10, max 30 and delta 5: a timeout at 10 s raises the limit to 15,
			// the next to 20, and once it reaches 30 it stays there.
			if ((Time.realtimeSinceStartup - start) >= _timeoutTime) {
				if (_timeoutTime < _timeoutMaxSec) {
					_timeoutTime = Mathf.Min(_timeoutTime + _timeoutDeltaSec, _timeoutMaxSec);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// タイムアウト初期化
		/// </summary>
		private static void resetTimeout(float start) {
			var time = Time.realtimeSinceStartup - start;
			// A reply taking 8 s with min 10 resets the limit to 10, while one taking 12 s leaves
			// a raised limit in place.
			if (time <= _timeoutMinSec) {
				_timeoutTime = _timeoutMinSec;
			}
		}

		#endregion
	}
}
