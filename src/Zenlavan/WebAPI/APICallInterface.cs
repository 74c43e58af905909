/*
 * Static scheduler for API requests, driven by Update, which must be called regularly.
 * EntryRequest puts a context on a queue that runs one at a time from its head, while Request
 * starts a context at once. Both paths add the running enumerator to _execContext; Update advances
 * each one by a step per call and removes it when it finishes. Update also keeps the
 * "ServerAccess" idle-timer disable on while anything runs and for ten seconds after. The
 * Coroutine variants wrap these and return the context's WaitForFinish enumerator.
 */
namespace Zenlavan.WebAPI
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// API通信用インターフェース
	/// </summary>
	public static class APICallInterface
	{
		private const float IDLE_TIMER_DISABLE_OFF_TIME = 10.0f;	// 無通信状態が何秒経過したら通信間隔検知を解除するか


		#region variables

		/// <summary>
		/// Only the head entry is ever examined; later entries wait until it has been dequeued.
		/// </summary>
		private static Queue<APIContext> _requestQueue = new Queue<APIContext>();						// キューに積まれたリクエスト
		private static List<EnhancedEnumerator> _execContext = new List<EnhancedEnumerator>();			// 実行中のリクエスト

		/// <summary>
		/// Seconds left before the idle-timer disable is lifted; 0 or less means it is not in
		/// force.
		/// </summary>
		private static float _execTimer = 0.0f;															// 通信実行時間

		private static IAPIResponseNotification _responseNotification = null;							// レスポンス通知デリゲート

		#endregion



		#region Public Methods

		/// <summary>
		/// 初期化
		/// </summary>
		public static void Initialize()
		{
			_execTimer = 0.0f;
			// Queued contexts are cancelled; requests already running stay in _execContext.
			ClearRequest();

			// リクエスト通知ハンドラセット
			SetDefaultRequestNotification(null);

			// レスポンス通知ハンドラセット
			SetDefaultResponseNotification(null);
		}

		/// <summary>
		/// 更新
		/// </summary>
		public static void Update()
		{
			requestQueueProc();
			updateConnectionList();
			updateIdleTimer();
		}

		/// <summary>
		/// 終了
		/// </summary>
		public static void Destruct()
		{
			_execTimer = 0.0f;
		}


		/// <summary>
		/// リクエストを投げる
		/// </summary>
		public static APIContext EntryRequest(APIRequest request, Func<APIResponse, object> completeCallback = null, ProxyType proxy = ProxyType.None)
		{
			if (APIContext.IsResponseProcessingSection) {
				// コールバック内処理中
				DebugLog.PrintWarningZenlavan("WebAPI : Current response being processed. Change to the `Request` method [ api : {0} ]", request != null ? request.APIName : "null request");
				// While a response is being handled, queueing is replaced by immediate execution,
				// so this request does not wait behind the queue.
				return Request(request, completeCallback, proxy);
			}
			var context = new APIContext(request, completeCallback, proxy);
			_requestQueue.Enqueue(context);
			return context;
		}

		/// <summary>
		/// リクエストを投げる
		/// </summary>
		public static APIContext Request(APIRequest request, Func<APIResponse, object> completeCallback = null, ProxyType proxy = ProxyType.None)
		{
			var context = new APIContext(request, completeCallback, proxy);
			_execContext.Add(context.Execute());
			return context;
		}


		/// <summary>
		/// コルーチン非同期通信する
		/// </summary>
		public static EnhancedEnumerator EntryRequestCoroutine(APIRequest request, Func<APIResponse, object> completeCallback = null, ProxyType proxy = ProxyType.None)
		{
			var context = EntryRequest(request, completeCallback, proxy);
			return context.WaitForFinish();
		}

		/// <summary>
		/// コルーチン非同期通信する
		/// </summary>
		public static EnhancedEnumerator RequestCoroutine(APIRequest request, Func<APIResponse, object> completeCallback = null, ProxyType proxy = ProxyType.None)
		{
			var context = Request(request, completeCallback, proxy);
			return context.WaitForFinish();
		}

		/// <summary>
		/// リクエストを破棄する
		/// </summary>
		public static void ClearRequest()
		{
			if (_requestQueue.Count > 0) {
				foreach (var context in _requestQueue) {
					context.Cancel(true);
				}
				_requestQueue.Clear();
			}
		}

		/// <summary>
		/// キュー内のリクエスト数を取得
		/// </summary>
		public static int GetRequestQueueCount()
		{
			return _requestQueue.Count;
		}

		/// <summary>
		/// 実行中のリクエスト数を取得
		/// </summary>
		public static int GetExecuteContextCount()
		{
			return _execContext.Count;
		}

		/// <summary>
		/// デフォルトのリクエスト通知を登録する
		/// </summary>
		/// <returns>登録前の通知</returns>
		public static IAPIRequestNotification SetDefaultRequestNotification(IAPIRequestNotification notification)
		{
			return APIConnection.SetDefaultRequestNotification(notification);
		}

		/// <summary>
		/// デフォルトのレスポンス通知を登録する
		/// </summary>
		/// <returns>登録した通知</returns>
		public static IAPIResponseNotification SetDefaultResponseNotification(IAPIResponseNotification notification)
		{
			// Unlike the request setter, this returns the handler just set, not the previous one.
			_responseNotification = notification;
			return _responseNotification;
		}

		/// <summary>
		/// デフォルトのレスポンス通知を取得する
		/// </summary>
		public static IAPIResponseNotification GetDefaultResponseNotification()
		{
			return _responseNotification;
		}
		#endregion



		#region Private Methods


		/// <summary>
		/// リクエストキューの処理
		/// </summary>
		private static void requestQueueProc()
		{
			// At most one context is handled per call: null heads are skipped in the same call,
			// but after any switch case the loop exits, so the successor of a dequeued context is
			// examined on the next Update.
			while (0 < _requestQueue.Count) {
				var context = _requestQueue.Peek();
				if (context == null) {
					_requestQueue.Dequeue();
					continue;
				}
				switch (context.NowStatus) {
					case APIContext.Status.Idle:
						_requestQueue.Dequeue();
						break;
					case APIContext.Status.Accept:
						// 通信開始
						_execContext.Add(context.Execute());
						break;
					case APIContext.Status.Started:
					case APIContext.Status.Connect:
					case APIContext.Status.Response:
						// 通信中
						break;
					case APIContext.Status.Finished:
					case APIContext.Status.Cancel:
						_requestQueue.Dequeue();
						break;
					default:
						break;
				}
				break;
			}
		}

		/// <summary>
		/// 通信リストの処理
		/// </summary>
		private static void updateConnectionList()
		{
			// Walking backwards keeps indices valid while entries are removed; each running
			// enumerator gets one MoveNext per Update.
			for (int i = _execContext.Count - 1; i >= 0; --i) {
				var context = _execContext[i];
				if (null == context) {
					_execContext.RemoveAt(i);
					continue;
				}
				if (false == context.MoveNext()) {
					// 通信が終わったら削除
					_execContext.Remove(context);
				}
			}
		}

		/// <summary>
		/// 通信間隔の更新
		/// </summary>
		private static void updateIdleTimer()
		{
			if (0 < _execContext.Count) {
				// 実行中はアイドルタイマー無効化
				if (0.0f >= _execTimer) {
					// 無効化を掛ける
					CommonUtility.IdleTimerDisabledWithId("ServerAccess", true);
				}
				_execTimer = IDLE_TIMER_DISABLE_OFF_TIME;
			} else {
				// 実行していない間は一定時間後にタイマーを有効状態に戻す
				if (0.0f < _execTimer) {
					// Example: after the last request ends, the timer counts down from 10 by frame
					// time, so at 60 frames per second the disable is lifted about 600 frames
					// later, unless a new request resets it to 10.
					_execTimer -= UnityEngine.Time.deltaTime;
					if (0.0f >= _execTimer) {
						// 無効化を解除する
						CommonUtility.IdleTimerDisabledWithId("ServerAccess", false);
					}
				}
			}
		}

		#endregion
	}
}
