/*
 * Sells cards from the collection. The constructor keeps the list of card IDs to sell. When the
 * request is built, setRequestParam joins those IDs with '*' into "sell_card_ids". callPreprocess
 * configures the shared default error handler so that, on error, the loading display is ended. The
 * response reports the deleted card IDs and the money and paid points received.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;
using System.Collections.Generic;

namespace App.WebAPI
{
	/// <summary>
	/// コレクションからカード売却.
	/// </summary>
	public class API_SellCardData : API_Base<API_SellCardData.ResultData>
	{
		//-----------------------------------------
		#region 独自定義
		//-----------------------------------------
		/// <summary>
		/// 売却情報.
		/// </summary>
		public class SellInfo
		{
			/// <summary>
			/// IDs come back as strings, while the request sends them from ints.
			/// </summary>
			public string[] deleteIds;		// 削除されたカードのIDリスト
			public int		money;			// 売却するためにマインドを所得した
			public int		rrkPoint;		// 売却するために有料石を所得した
		}

		/// <summary>
		/// 戻り値.
		/// </summary>
		[System.Serializable]
		public class ResultData
		{
			public SellInfo	dataList;
		}

		/// <summary>
		/// エラー.
		/// </summary>
		public struct ERR
		{
			/// <summary>
			/// 指定した売却IDのカードデータが存在しない
			/// </summary>
			public const int	_ERR01		= 170023;
			/// <summary>
			/// 指定した売却IDのカードデータの所有者が、売却しようとしたユーザーと異なっている
			/// </summary>
			public const int	_ERR02		= 170024;
			/// <summary>
			/// サポート中（サポートキャラまたはEXスロット）になっている
			/// </summary>
			public const int	_ERR03		= 170025;
			/// <summary>
			/// 設定されている編成がある
			/// </summary>
			public const int	_ERR04		= 170026;
			/// <summary>
			/// 管理者が許可していないカードIDを売却しようとした
			/// </summary>
			public const int	_ERR05		= 170027;
		}
		//-----------------------------------------
		#endregion
		//-----------------------------------------

		private List<int> mSellIds = new List<int>();

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public API_SellCardData(List<int> sellIds, Action<string, int, ResultData> cbComplete, System.Func<string, int, EnhancedEnumerator> cbError)
		{
			OnComplete = cbComplete;
			OnError = cbError;
			// This replaces the initializer's empty list with the caller's list itself, so changes
			// the caller makes before the request is built are included in it.
			mSellIds = sellIds;
		}

		public override string APIName
		{
			get { return "SellCardData"; }
		}

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);
			// A null or empty list sends an empty string. Otherwise the IDs are joined in list
			// order, so [12, 40, 41] becomes "12*40*41".
			request.SetParam("sell_card_ids", (mSellIds != null && mSellIds.Count > 0 ? string.Join("*", Array.ConvertAll(mSellIds.ToArray(), s => s.ToString())) : string.Empty));
		}

		protected override void callPreprocess()
		{
			if(APICallInterface.GetDefaultResponseNotification() is DefaultNetworkErrorHandler)
			{
				DefaultNetworkErrorHandler d = APICallInterface.GetDefaultResponseNotification() as DefaultNetworkErrorHandler;
				
				
				if (d != null)
				{
					d.IsNormalBack = true;
					// The method group is bound to the NowLoading instance that exists when
					// callPreprocess runs.
					d.OnErrorBack = LocalSystem<NowLoading>.Instance.EndLoading_S;
				}
			}
		}
	}
}
