/*
 * Calls the server's "InitializeFriend" endpoint with only the base request parameters. The result
 * type has no fields, so completion only signals success. Its error codes have the same values as
 * API_InitGame.ERR.
 */
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	/// <summary>
	/// フレンド初期化.
	/// </summary>
	public class API_InitFriend : API_Base<API_InitFriend.ResultData>
	{
		/// <summary>
		/// This constructor leaves OnComplete unset.
		/// </summary>
		public API_InitFriend()
		{
		}
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public API_InitFriend(System.Action<string, int, ResultData> cbComplete)
		{
			// Only the completion callback is set; OnError is not assigned.
			this.OnComplete = cbComplete;
		}

		public override string APIName
		{
			// The server endpoint name, which differs from the class name.
			get { return "InitializeFriend"; }
		}

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);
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
		}

		/// <summary>
		/// エラー
		/// </summary>
		public struct ERR
		{
			/// <summary>
			/// 世界観ID未登録エラー
			/// </summary>
			public const int	_ERR00		= 122000;
			/// <summary>
			/// 世界観ID不正エラー
			/// </summary>
			public const int	_ERR01		= 122001;
			/// <summary>
			/// 不完全なカスタマイズを行うとした
			/// </summary>
			public const int	_ERR02		= 122002;
		}
		//-----------------------------------------
		#endregion
		//-----------------------------------------
	}
}
