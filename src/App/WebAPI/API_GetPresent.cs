/*
 * Builds the request that receives presents, either one present by ID or several at once. The
 * constructor chooses the mode from aPresent. A negative value selects list mode, where
 * aPresentList is joined with '*'. Any other value is stored as a single ID. setRequestParam then
 * sends exactly one of "present_id" or "present_ids", depending on which field the constructor
 * filled. callPreprocess sets up the shared default error handler so that, on error, the loading
 * display is ended. The response carries a single DataList holding the updated user values, cards,
 * materials and unlocked character IDs.
 */
using Zenlavan;
using Zenlavan.WebAPI;
using System.Collections.Generic;
using UnityEngine;

namespace App.WebAPI
{

	/// <summary>
	/// プレゼントゲットAPI.
	/// </summary>
	public class API_GetPresent : API_Base<API_GetPresent.ResultData>
	{
		/// <summary>
		/// -1 is the "no single ID" marker that setRequestParam tests; both constructor branches
		/// leave this field consistent with that test.
		/// </summary>
		private int mPresentId = -1;
		private string mPresentList = string.Empty;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public API_GetPresent(System.Action<string, int, ResultData> cbComplete, System.Func<string,int,EnhancedEnumerator> cbError, int aPresent, System.Collections.Generic.List<int> aPresentList)
		{
			this.OnComplete	= cbComplete;
			this.OnError	= cbError;

			mPresentList = null;
			mPresentId = -1;

			// Any negative aPresent, not just -1, selects list mode; aPresentList is only read in
			// this branch.
			if(aPresent < 0)
			{
				string sSendData = string.Empty;
				bool bSeparate = false;

				// The separator goes before every element except the first, so [3, 7, 9] gives
				// "3*7*9" and an empty list gives "".
				foreach (int lInt in aPresentList)
				{
					if(bSeparate)
					{
						sSendData += "*";
					}

					bSeparate = true;
					sSendData += lInt.ToString();
				}

				mPresentList = sSendData;
			}
			else
			{
				// In single mode mPresentList keeps the null assigned above; it is never sent
				// because mPresentId is no longer -1.
				mPresentId = aPresent;
			}
		}

		public override string APIName
		{
			get { return "GetPresent"; }
		}

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);

			// A caller passing aPresent = -1 or any other negative value always reaches the list
			// branch below.
			if(mPresentId != -1)
			{
				request.SetParam("present_id", mPresentId);
			}
			else
			{
				request.SetParam("present_ids", mPresentList);
			}
		}

		protected override void callPreprocess()
		{
			if(APICallInterface.GetDefaultResponseNotification() is DefaultNetworkErrorHandler)
			{
				DefaultNetworkErrorHandler d = APICallInterface.GetDefaultResponseNotification() as DefaultNetworkErrorHandler;

				
				if (d != null)
				{
					// Unlike most of these API classes, this one sets the flag to false.
					d.IsNormalBack = false;
					// The method group is bound to the NowLoading instance that exists when
					// callPreprocess runs.
					d.OnErrorBack = LocalSystem<NowLoading>.Instance.EndLoading_S;
				}
			}
		}

		//-----------------------------------------
		#region 独自定義
		//-----------------------------------------
		/// <summary>
		/// 受け取るデータ
		/// </summary>
		public class PresentIds
		{
			public int presentId;	// プレゼントID
		}
		
		/// <summary>
		/// 受け取るデータ
		/// </summary>
		public class Userdata
		{
			public int money;		// 所持金
			public int friendPoint;	// フレンドポイント
			public int freePoint;	// 無料石
			public int rrkPoint;	// 有料石
		}
		
		/// <summary>
		/// 受け取るデータ
		/// </summary>
		public class Card
		{
			public int category;	// プレゼントカテゴリ
			public int cardId;		// カードID
		}
		
		/// <summary>
		/// 受け取るデータ
		/// </summary>
		public class material
		{
			public int materialId;
			public int count;
		}

		/// <summary>
		/// データのリスト
		/// </summary>
		public class DataList
		{
			public PresentIds[]	presentIds;		// 受け取ったプレゼントのID
			public Userdata		userdata;		// プレゼントで取得したユーザー管理データ
			public Card[]		card;			// プレゼントで取得したカードデータ
			public material[]	material;		// プレゼントで取得した素材データ
			public int[]		unlockCharaIds;	// プレゼントで取得したキャラアンロックデータのリスト
		}

		/// <summary>
		/// 戻り値.
		/// </summary>
		[System.Serializable]
		public class ResultData
		{
			/// <summary>
			/// This is one object, not an array.
			/// </summary>
			public DataList		dataList;
		}

		/// <summary>
		/// エラー.
		/// </summary>
		public struct ERR
		{
			/// <summary>
			/// 指定されたプレゼントデータなし
			/// </summary>
			public const int _ERR00 = 130001;
			/// <summary>
			/// 既に取得したプレゼント
			/// </summary>
			public const int _ERR01 = 130003;
			/// <summary>
			/// 受取期限を過ぎている
			/// </summary>
			public const int _ERR02 = 130004;
			/// <summary>
			/// ここの満員エラー時にデータが返る
			/// </summary>
			public const int _ERR09 = 130006;
			
			// カードにて
			/// <summary>
			/// 指定されたカードデータがマスターにない
			/// </summary>
			public const int _ERR03 = 131000;
			/// <summary>
			/// 既に取得した同じIDのデータ発見
			/// </summary>
			public const int _ERR04 = 131001;
			/// <summary>
			/// 最大数を超えてもらおうとしている
			/// </summary>
			public const int _ERR05 = 131002;
			/// <summary>
			/// 同じIDのデータが既に存在
			/// </summary>
			public const int _ERR10 = 131003;
			
			// 売素材にて
			/// <summary>
			/// 素材データIDが存在しない
			/// </summary>
			public const int _ERR06 = 132000;
			/// <summary>
			/// 指定された素材IDのデータ発見
			/// </summary>
			public const int _ERR07 = 132001;
			/// <summary>
			/// 購入可能数を超えている
			/// </summary>
			public const int _ERR08 = 132002;
		}
		//-----------------------------------------
		#endregion
		//-----------------------------------------
	}


}
