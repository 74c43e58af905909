using Zenlavan;
using Zenlavan.WebAPI;
using UnityEngine;

namespace App.WebAPI
{

	/// <summary>
	/// プレゼント一覧取得API.
	/// </summary>
	public class API_GetPresentList : API_Base<API_GetPresentList.ResultData>
	{
		//-----------------------------------------
		#region 独自定義
		//-----------------------------------------
		public class Reward
		{
			public int category;
			public int itemId;
			public int count;
		}
		
		/// <summary>
		/// データのリスト
		/// </summary>
		public class DataList
		{
			public string				index;		//	内部管理用id
			/// <summary>
			/// The type codes in this comment are the only mapping given for the field.
			/// </summary>
			public int					type;		//	identity	internal data type (0:Whale Gift, 1:Token Gift, 2:Force Gemmed Gift, 3:Gift,  4:Award)
			public int					presentCategory;	//	プレゼントカテゴリ
			public string				param;		//	添付パラメータ
			public int					received;	//	受取済み
			public DateTimePHP			receiveDate;	//	受取日
			public DateTimePHP			receiveLimitDate;	//	受け取り期限
			public Reward[]				present;	//	プレゼント内容
		}
		
		/// <summary>
		/// 戻り値.
		/// </summary>
		[System.Serializable]
		public class ResultData
		{
			/// <summary>
			/// One entry per present. The received and receiveLimitDate fields decide whether it
			/// can still be claimed.
			/// </summary>
			public DataList[]		dataList;
		}
		
		/// <summary>
		/// エラー.
		/// </summary>
		public struct ERR
		{
			/// <summary>
			/// データが一件も該当しなかった
			/// </summary>
			public const int _ERR00 = 130000;
			/// <summary>
			/// 受取期限終了
			/// </summary>
			public const int _ERR01 = 130001;
			/// <summary>
			/// 取得済み
			/// </summary>
			public const int _ERR02 = 130002;
		}
		//-----------------------------------------
		#endregion
		//-----------------------------------------

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public API_GetPresentList(	System.Action<string, int, ResultData> cbComplete, System.Func<string,int,EnhancedEnumerator> cbError)
		{
			this.OnComplete 		= cbComplete;
			this.OnError			= cbError;
		}

		public override string APIName
		{
			get { return "GetPresentList"; }
		}

		/// <summary>
		/// No extra parameters are sent, so the whole list for the user is returned.
		/// </summary>
		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);
		}
	}
}
