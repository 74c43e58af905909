/*
 * Requests one section of a ranking for a map and part. The constructor stores the map, part, mode
 * and rank range together with the callbacks. setRequestParam sends those values unchanged.
 * callPreprocess configures the shared default error handler so that, on error, the loading
 * display is ended. The response is decoded into RankingBase, which holds the rank count, a list
 * of RankingData entries and the player's own rank.
 */
using Zenlavan;
using Zenlavan.WebAPI;
using System.Collections.Generic;
using UnityEngine;

namespace App.WebAPI
{
	/// <summary>
	/// ランキングクラス.
	/// </summary>
	public class RankingData
	{
		public string			gameuserId;
		public string			nickname;
		public int				rank;
		public int				point;
	}
	
	/// <summary>
	/// ランキングクラス.
	/// </summary>
	public class RankingBase
	{
		// ランキング情報
		public int				rankingNum;
		/// <summary>
		/// These entries are in whatever order the server returns them; nothing here sorts them.
		/// </summary>
		public List<RankingData>	rankingList;
		
		// ユーザーランキング
		public string				myRank;
	}

	/// <summary>
	/// ランキング取得クラス.
	/// </summary>
	public class API_GetRankingList : API_Base<API_GetRankingList.ResultData>
	{
		//-----------------------------------------
		#region 独自定義
		//-----------------------------------------
		/// <summary>
		/// データ取得モード.
		/// </summary>
		public enum eDataMode
		{
			/// <summary>
			/// The constructor takes mode as an int, so callers pass (int)eDataMode.TOP20 (0) or
			/// (int)eDataMode.AROUND10 (1).
			/// </summary>
			TOP20 = 0,
			AROUND10,
		}
		
		/// <summary>
		/// 戻り値.
		/// </summary>
		[System.Serializable]
		public class ResultData
		{
			public RankingBase		dataList;
		}
		
		/// <summary>
		/// Error.
		/// </summary>
		public struct ERR
		{
			/// <summary>
			/// エラーコード
			/// </summary>
			public const int	_ERR00		= 000000;
		}
		//-----------------------------------------
		#endregion
		//-----------------------------------------

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public API_GetRankingList(int mapId, int partId, int mode, int startRank, int endRank, System.Action<string, int, ResultData> cbComplete, System.Func<string, int, EnhancedEnumerator> cbError)
		{
			// No check is made that startRank is less than or equal to endRank; the values go to
			// the server as given.
			mMapId		= mapId;
			mPartId		= partId;
			mMode		= mode;
			mSartRank	= startRank;
			mEndRank	= endRank;
			this.OnComplete	= cbComplete;
			this.OnError	= cbError;
		}

		public override string APIName
		{
			get { return "GetRankingList"; }
		}

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);

			// The parameter names here are the ones the server reads.
			request.SetParam("map_id", mMapId);
			request.SetParam("part_id", mPartId);
			request.SetParam("mode", mMode);
			request.SetParam("start_rank", mSartRank);
			request.SetParam("end_rank", mEndRank);
		}

		protected override void callPreprocess()
		{
			if(APICallInterface.GetDefaultResponseNotification() is DefaultNetworkErrorHandler)
			{
				DefaultNetworkErrorHandler d = APICallInterface.GetDefaultResponseNotification() as DefaultNetworkErrorHandler;

				if (d != null)
				{
					// The handler comes from a static accessor, so both settings stay on that
					// shared object after this request.
					d.IsNormalBack = true;
					d.OnErrorBack = LocalSystem<NowLoading>.Instance.EndLoading_S;
				}
			}
		}

		/// <summary>
		/// Fields are written only by the constructor, which makes each instance describe exactly
		/// one request.
		/// </summary>
		private int		mMapId;
		private int		mPartId;
		private int		mMode;
		private int		mSartRank;
		private int		mEndRank;
	}
}
