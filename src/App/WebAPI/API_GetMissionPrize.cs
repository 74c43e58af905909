/*
 * Builds the request that claims mission rewards. The constructor stores the two callbacks and
 * joins the mission IDs into one '*'-separated string, which setRequestParam sends as
 * "mission_id". Before the call, callPreprocess sets a flag on the shared default error handler.
 * The response is decoded into ResultData, an array of category, item and count entries.
 */
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{

	/// <summary>
	/// ミッション報酬受け取り.
	/// </summary>
	public class API_GetMissionPrize : API_Base<API_GetMissionPrize.ResultData>
	{
		//-----------------------------------------
		#region 独自定義
		//-----------------------------------------
		/// <summary>
		/// レスポンスデータリスト
		/// </summary>
		public class DataList
		{
			public int	category;
			public int  itemId;
			public int	count;
		}

		/// <summary>
		/// 戻り値.
		/// </summary>
		[System.Serializable]
		public class ResultData
		{
			public DataList[] dataList;
		}

		/// <summary>
		/// エラー
		/// </summary>
		public struct ERR
		{
			/// <summary>
			/// ミッション 報酬受け取り済み
			/// </summary>
			public const int _ERR00 = 150001;
			/// <summary>
			/// ミッション 完了していない
			/// </summary>
			public const int _ERR01 = 150002;
		}
		//-----------------------------------------
		#endregion
		//-----------------------------------------

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public API_GetMissionPrize(System.Action<string, int, ResultData> cbComplete, System.Func<string, int, EnhancedEnumerator> cbError, System.Collections.Generic.List<string> aMissionList)
		{
			// A null OnError is stored as given; nothing here replaces it with a default handler.
			this.OnComplete = cbComplete;
			this.OnError = cbError;
			// This overwrites the field's string.Empty initializer, so an empty aMissionList
			// leaves the parameter null rather than "".
			mMissionList = null;
			if (0 < aMissionList.Count)
			{
				// IDs are joined in list order, for example ["m1","m2","m3"] gives "m1*m2*m3"; a
				// single ID is sent with no separator.
				mMissionList = string.Join("*", System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(aMissionList, c => { return c.ToString(); })));
			}
		}

		public override string APIName
		{
			get { return "GetMissionPrize"; }
		}

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);
			request.SetParam("mission_id", mMissionList);
		}

		private string mMissionList = string.Empty;

		protected override void callPreprocess()
		{
			// The type test guards the cast. When the default handler is some other type, no flag
			// is set.
			if (APICallInterface.GetDefaultResponseNotification() is DefaultNetworkErrorHandler)
			{
				DefaultNetworkErrorHandler d = APICallInterface.GetDefaultResponseNotification() as DefaultNetworkErrorHandler;

				if (d != null)
				{
					// The handler comes from a static accessor, so this flag stays set on that
					// shared object after this request.
					d.IsNormalBack = true;
				}
			}
		}
	}
}
