/*
 * Runs one API call as a coroutine driven from Execute: it picks a JSON file proxy, a script proxy
 * or a server connection by proxy type, then runs the response notification, repeating both while
 * Retry is set, and finally runs the completion callback. NowStatus moves through Accept, Started,
 * Connect, Response and Finished, or ends at Cancel, and WaitForFinish polls it. The static
 * IsResponseProcessingSection flag is raised around every notification and callback call, and
 * around each later step of any enumerator they return.
 */
using System;
using System.Collections;

namespace Zenlavan.WebAPI
{
	/// <summary>
	/// 1 回の API 呼び出し: 接続を選んで通信し、レスポンス通知、完了コールバックまでを行う
	/// </summary>
	public class APIContext
	{
		/// <summary>
		/// 状態
		/// </summary>
		public enum Status
		{
			Idle = 0,
			Accept,		// 受付済み (キュー待ち)
			Started,	// 実行開始
			Connect,	// 通信中
			Response,	// レスポンス処理中
			Finished,	// 完了
			Cancel,		// キャンセル
		}

		/// <summary>
		/// レスポンス通知、完了コールバックの処理中か (その間のキュー登録は即時実行になる)
		/// </summary>
		public static bool IsResponseProcessingSection { get; private set; }

		private Func<APIResponse, object> _completeCallback;
		private ProxyType _proxyType;
		private bool _isRetry;
		private bool _isCancel;

		public Status NowStatus { get; private set; }
		public APIRequest Request { get; private set; }
		public APIResponse Response { get; private set; }
		public string ResultInfo { get { return Response != null ? Response.result_info : null; } }
		public int ResultCode { get { return Response != null ? Response.result_code : 0; } }

		public APIContext( APIRequest request, Func<APIResponse, object> completeCallback, ProxyType proxyType )
		{
			Request = request;
			_completeCallback = completeCallback;
			_proxyType = proxyType;
			NowStatus = Status.Accept;
		}

		/// <summary>
		/// 実行する。返す列挙子を毎フレーム進める (APICallInterface.Update)
		/// </summary>
		public EnhancedEnumerator Execute()
		{
			NowStatus = Status.Started;
			return execute().AsEnhanced();
		}

		/// <summary>
		/// レスポンス処理中に呼ぶと、完了コールバックの代わりに同じリクエストをもう一度送る
		/// </summary>
		public void Retry()
		{
			_isRetry = true;
		}

		/// <summary>
		/// キャンセルする。通信中なら通信の終わりで止まる
		/// </summary>
		public void Cancel( bool isCancel )
		{
			_isCancel = isCancel;
			// Only a context still waiting in the queue is marked cancelled at once; a running one
			// sees _isCancel at its next check and ends as Cancel, so WaitForFinish returns
			// whatever Response it had by then.
			if( isCancel && NowStatus == Status.Accept ) NowStatus = Status.Cancel;
		}

		/// <summary>
		/// 完了を待つ。最後の Current はレスポンス
		/// </summary>
		public EnhancedEnumerator WaitForFinish()
		{
			return waitForFinish().AsEnhanced();
		}

		private IEnumerator waitForFinish()
		{
			while( NowStatus != Status.Finished && NowStatus != Status.Cancel ){
				yield return null;
			}
			yield return new EndEnumerator( Response );
		}

		private IEnumerator execute()
		{
			EnhancedEnumerator e;
			do {
				// Cleared on each pass, so a Retry set during the connection or the notification
				// repeats the request once more; one set in the completion callback has no effect.
				_isRetry = false;
				if( _isCancel ) break;
				NowStatus = Status.Connect;

				// 接続先: PriorityJson は JSON ファイルを先に読み、無ければサーバ
				Response = null;
				if( _proxyType == ProxyType.PriorityJson ){
					e = new APIProxy_JsonFile().StartConnect( this );
					while( e.MoveNext() ) yield return e.Current;
					Response = e.Current as APIResponse;
				}
				// A null response also covers the case where the JSON proxy was not used, so every
				// other proxy type goes straight to the connection.
				if( Response == null || Response.jsonNotFound ){
					IAPIConnection connection = ( _proxyType == ProxyType.Script ) ? (IAPIConnection)new App.WebAPI.APIProxy_Script() : new APIConnection();
					e = connection.StartConnect( this );
					while( e.MoveNext() ) yield return e.Current;
					Response = e.Current as APIResponse;
					( connection as IDisposable ).Dispose();
				}
				if( _isCancel ) break;

				// レスポンス通知: リクエストの通知先、null ならデフォルトの通知
				NowStatus = Status.Response;
				// A request with no notification of its own, or one whose notification returns
				// null, falls back to the default handler.
				e = ( Request != null ) ? inSection( () => Request.CallResponseNotification( this ) ) : null;
				var notification = APICallInterface.GetDefaultResponseNotification();
				if( e == null && notification != null ){
					e = inSection( () => notification.ResponseNotifyHandler( Request != null ? Request.APIName : null, this ) );
				}
				while( e != null && moveNext( e ) ) yield return e.Current;
			} while( _isRetry );

			if( _isCancel ){
				NowStatus = Status.Cancel;
				yield break;
			}

			// 完了コールバック: 列挙子を返したら最後まで進める
			var ret = ( _completeCallback != null ) ? inSection( () => _completeCallback( Response ) ) : null;
			e = ret as EnhancedEnumerator;
			if( e == null && ret is IEnumerator ) e = ( ret as IEnumerator ).AsEnhanced();
			while( e != null && moveNext( e ) ) yield return e.Current;
			NowStatus = Status.Finished;
		}

		private static T inSection<T>( Func<T> func )
		{
			// Restoring the earlier value rather than false keeps the flag up when sections nest,
			// and the finally block lowers it even when func throws.
			var prev = IsResponseProcessingSection;
			IsResponseProcessingSection = true;
			try {
				return func();
			} finally {
				IsResponseProcessingSection = prev;
			}
		}

		private static bool moveNext( EnhancedEnumerator e )
		{
			return inSection( () => e.MoveNext() );
		}
	}
}
