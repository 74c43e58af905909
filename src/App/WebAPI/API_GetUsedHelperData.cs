/*
 * Fetches how many times helper characters were used and the points earned from that use. Only the
 * base request parameters are sent. callPreprocess sets a flag on the shared default error
 * handler. The result is a single UsedHelperInfo object rather than an array.
 */
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	/// <summary>
	/// お助けキャラ使用情報.
	/// </summary>
	public class UsedHelperInfo
	{
		public int	helperCount;	// お助けキャラの使用数
		public int	helperPoint;	// お助けキャラのポイント
	}

	/// <summary>
	/// お助けキャラ使用情報取得クラス.
	/// </summary>
	public class API_GetUsedHelperData : API_Base<API_GetUsedHelperData.ResultData>
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public API_GetUsedHelperData(	System.Action<string, int, ResultData> cbComplete, System.Func<string,int,EnhancedEnumerator> cbError)
		{
			// Both callbacks are stored as given.
			this.OnComplete 		= cbComplete;
			this.OnError			= cbError;
		}

		public override string APIName
		{
			get { return "GetUsedHelperData"; }
		}

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);
		}

		protected override void callPreprocess()
		{
			if(APICallInterface.GetDefaultResponseNotification() is DefaultNetworkErrorHandler)
			{
				DefaultNetworkErrorHandler d = APICallInterface.GetDefaultResponseNotification() as DefaultNetworkErrorHandler;

				if (d != null)
				{
					// The flag is set on a shared object returned by a static accessor, so it
					// stays set after this request.
					d.IsNormalBack = true;
				}
			}
		}

		//-----------------------------------------
		#region 独自定義
		//-----------------------------------------
		/// <summary>
		/// 戻り値.
		/// </summary>
		[System.Serializable]
		public class ResultData
		{
			/// <summary>
			/// This is one object, not a list, even though the field is named dataList.
			/// </summary>
			public UsedHelperInfo	dataList;
		}

		/// <summary>
		/// エラー
		/// </summary>
		public struct ERR
		{
			/// <summary>
			/// お助けキャラデータが見つからない
			/// </summary>
			public const int		_ERR00		= 0;
		}
		//-----------------------------------------
		#endregion
		//-----------------------------------------
	}
}
