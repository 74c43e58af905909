/*
 * Base for one typed API call. Call or CallCoroutine runs callPreprocess, builds an APIRequest
 * from APIName and the notification handlers, and lets setRequestParam fill it. It then hands the
 * request to APICallInterface, either queued (withQueue) or started at once. When the response
 * arrives, requestCompleteCallback checks isSucceeded and sends failures to requestErrorProcess.
 * Successes run requestCompleteCallbackProcess, which parses result_data into TResultData, sets
 * IsCompleted and calls apiCompleteProcess. Subclasses shape the call by overriding these hooks.
 */
namespace Zenlavan.WebAPI
{
	using LitJson;
    using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// API 通信抽象クラス
	/// </summary>
	public abstract class APIAccessBase<TResultData>
		where TResultData :class, new()
	{
		/// <summary>
		/// API 名称
		/// </summary>
		public abstract string APIName { get; }

		/// <summary>
		/// プロクシタイプ
		/// </summary>
		protected virtual ProxyType ProxyType { get { return ProxyType.None; } }

		/// <summary>
		/// リクエスト通知ハンドラ
		/// </summary>
		protected virtual IAPIRequestNotification RequestNotification { get { return null; } }

		/// <summary>
		/// レスポンス通知ハンドラ
		/// </summary>
		protected virtual IAPIResponseNotification ResponseNotification { get { return null; } }

		/// <summary>
		/// 完了しているか
		/// </summary>
		public bool IsCompleted { get; protected set; }

		/// <summary>
		/// コルーチン非同期通信を実行する
		/// </summary>
		public virtual EnhancedEnumerator CallCoroutine(bool withQueue = false)
		{
			// 通信前処理
			callPreprocess();

			// リクエスト生成
			APIRequest request = new APIRequest(APIName, null, this.RequestNotification, ResponseNotification);

			// リクエストパラメータセット
			setRequestParam(request);

			// ネット通信
			EnhancedEnumerator enumerator = null;
			// The queued variant waits behind earlier queued requests; both variants return the
			// context's WaitForFinish enumerator.
			if (withQueue == true) {
				enumerator = APICallInterface.EntryRequestCoroutine(request, requestCompleteCallback, this.ProxyType);
			} else {
				enumerator = APICallInterface.RequestCoroutine(request, requestCompleteCallback, this.ProxyType);
			}
			return enumerator;
		}

		/// <summary>
		/// 非同期通信を実行
		/// </summary>
		public virtual void Call(bool withQueue = false)
		{
			// 通信前処理
			callPreprocess();

			// リクエスト生成
			APIRequest request = new APIRequest(APIName, null, this.RequestNotification, ResponseNotification);

			// リクエストパラメータセット
			setRequestParam(request);

			// ネット通信
			if (withQueue == true) {
				APICallInterface.EntryRequest(request, requestCompleteCallback, this.ProxyType);
			} else {
				APICallInterface.Request(request, requestCompleteCallback, this.ProxyType);
			}
		}

		/// <summary>
		/// リクエストパラメータをセットする
		///		サブクラスではオーバーライドしてリクエストパラメータをセットする
		/// </summary>
		protected virtual void setRequestParam(APIRequest request)
		{
		}

		/// <summary>
		/// 正しいAPIコールだったか
		/// </summary>
		protected virtual bool isSucceeded(APIResponse res)
		{
			if (res == null) {
				return false;
			} else {
				// A null result_info is also a failure, because it does not equal the empty
				// string.
				return string.Empty == res.result_info;
			}
		}

		/// <summary>
		/// 通信前処理
		/// </summary>
		protected virtual void callPreprocess()
		{
		}


		/// <summary>
		/// 通信完了コールバック
		/// </summary>
		protected virtual object requestCompleteCallback(APIResponse res)
		{
			// 成否判定
			if (false == isSucceeded(res)) { 
				// 失敗時処理
				requestErrorProcess(res);
				// Null is returned on failure; on success the processing enumerator is returned as
				// an object for the caller of the callback to run.
				return null;
			} else { 
				// 成功時処理
				return requestCompleteCallbackProcess(res).AsEnhanced();
			}
		}


		/// <summary>
		/// エラー時処理
		/// </summary>
		protected virtual void requestErrorProcess(APIResponse res)
		{
		}


		/// <summary>
		/// API完了処理
		/// </summary>
		protected virtual void apiCompleteProcess(string result_info, int result_code, TResultData resultData)
		{
		}


		/// <summary>
		/// 通信完了時処理
		/// </summary>
		protected virtual IEnumerator requestCompleteCallbackProcess(APIResponse res)
		{
			// 通信結果取得
			if (res == null) { 
				DebugLog.PrintErrorZenlavan("Response is null [ api : {0} ]", APIName);
				requestErrorProcess(null);
				yield return new EndEnumerator(null);
				yield break;
			}

			// result_dataオブジェクトの取得
			TResultData data = null;
			// An empty or missing result_data is not an error: data stays null and the call still
			// completes.
			if (false == string.IsNullOrEmpty(res.result_data)) {
				var parser = parseResultData(res);
				while (parser.MoveNext()) {
					yield return parser.Current;
				}
				// The value left in Current once the parser ends is taken as the result, and
				// anything that is not a TResultData counts as a parse error.
				data = parser.Current as TResultData;

				if (data == null) { 
					DebugLog.PrintErrorZenlavan("Parse error [ api : {0} ]", APIName);
					requestErrorProcess(res);
					yield return new EndEnumerator(null);
					yield break;
				}
			}

			// 完了
			IsCompleted = true;
			apiCompleteProcess(res.result_info, res.result_code, data);
			yield return new EndEnumerator(data);
		}


		/// <summary>
		/// result_dataをパースする
		/// </summary>
		protected EnhancedEnumerator parseResultData(APIResponse res)
		{
			return _parseResultData(res).AsEnhanced();
		}

		/// <summary>
		/// result_dataをパースする
		///		Json 文字列を TResultData に変換する
		/// </summary>
		protected virtual IEnumerator _parseResultData(APIResponse res)
		{
			// Steps from the response's asynchronous conversion are passed through, and its final
			// Current is wrapped in an EndEnumerator as the parse result.
			var convertor = res.GetObjectAsync<TResultData>();
			while (convertor.MoveNext()) {
				yield return convertor.Current;
			}
			yield return new EndEnumerator(convertor.Current);
		}
	}
}
