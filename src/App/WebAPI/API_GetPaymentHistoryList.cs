using Zenlavan;
using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Response;

namespace App.WebAPI
{

	/// <summary>
	/// 購入履歴を一覧を取得する.
	/// source=1：ソシャゲ内リアルマネー購入履歴
	/// source=2：ソシャゲ内SNSポイント購入履歴
	/// source=3：製品版一本・プロトタイプ1一本購入履歴
	/// </summary>
	public class API_GetPaymentHistoryList : API_Base<API_GetPaymentHistoryList.ResultData>
	{
		//-----------------------------------------
		#region 独自定義
		//-----------------------------------------
		/// <summary>
		/// 履歴の種類 (type)
		/// </summary>
		public enum ApiType
		{
			STONE = 1,		// 購入履歴
			STONE_USE,		// 使用履歴
		}

		/// <summary>
		/// レスポンスデータリスト
		/// </summary>
		public class ResultList
		{
			/// <summary>
			/// 履歴id
			/// </summary>
			public int					id;
			/// <summary>
			/// 受け取った金額
			/// </summary>
			public int					price;
			/// <summary>
			/// 商品数
			/// </summary>
			public int					itemQuantity;
			/// <summary>
			/// 商品名
			/// </summary>
			public string				name;
			/// <summary>
			/// 画像ファイル名
			/// </summary>
			public string				imageName;
			/// <summary>
			/// 購入した数
			/// </summary>
			public int					purchasePoint;
			/// <summary>
			/// 購入日時
			/// </summary>
			public DateTimePHP			createDate;
		}

		/// <summary>
		/// 戻り値.
		/// </summary>
		[System.Serializable]
		public class ResultData
		{
			/// <summary>
			/// One entry per purchase record. createDate uses the PHP date wrapper from the
			/// response library.
			/// </summary>
			public ResultList[]			dataList;
		}

		/// <summary>
		/// エラー
		/// </summary>
		public struct ERR
		{
			/// <summary>
			/// データ未入力
			/// </summary>
			public const int			_ERR00		= 270000;
			/// <summary>
			/// データが存在しない
			/// </summary>
			public const int			_ERR01		= 270001;
		}
		//-----------------------------------------
		#endregion
		//-----------------------------------------

		private int		mSendType;

		/// <summary>
		/// The parameterless constructor leaves the type as 0 and sets no callbacks.
		/// </summary>
		public API_GetPaymentHistoryList()
		{
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public API_GetPaymentHistoryList(int sendType, System.Action<string, int, ResultData> cbComplete, System.Func<string, int, EnhancedEnumerator> cbError)
		{
			mSendType	= sendType;
			this.OnComplete = cbComplete;
			this.OnError = cbError;
		}

		public override string APIName
		{
			get { 
				return "GetPaymentHistoryList"; 
			}
		}

		protected override void setRequestParam (APIRequest request)
		{
			base.setRequestParam (request);
			// The value is sent as given. Nothing here checks that it is 1, 2 or 3.
			request.SetParam ("type", mSendType);
		}
	}
}
