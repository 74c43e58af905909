/*
 * Wraps the GetEventRewardInfo web call for one map and part. The two ids are stored by the
 * constructor and sent as "map_id" and "part_id". The reply nests the event's id, its point total
 * and three reward lists under dataList. callPreprocess lets a network error end the NowLoading
 * indicator through the default error handler.
 */
using System;
using System.Collections.Generic;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	public class API_GetEventRewardInfo : API_Base<API_GetEventRewardInfo.EventRewardList>
	{
		public API_GetEventRewardInfo(int mapId, int partId, Action<string, int, EventRewardList> cbComplete, Func<string, int, EnhancedEnumerator> cbError)
		{
			_mapId = mapId;
			_partId = partId;

			this.OnComplete = cbComplete;
			this.OnError = cbError;
		}

		override public string APIName
		{
			get
			{
				return "GetEventRewardInfo";
			}
		}
		
		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);		
			// The part id is sent right after the map id, as ints.
			request.SetParam("map_id", _mapId);
			request.SetParam("part_id", _partId);
		}
		
		protected override void callPreprocess()
		{
			var listener = APICallInterface.GetDefaultResponseNotification();
			
			if (listener != null)
			{
				var handler = listener as DefaultNetworkErrorHandler;
				
				if (handler != null)
				{
					handler.IsNormalBack = true;
					handler.OnErrorBack = LocalSystem<NowLoading>.Instance.EndLoading_S;
				}
			}
		}
		
		private int _mapId;
		private int _partId;
		
		[Serializable]
		public class EventRewardList
		{
			public EventRewardBase dataList;
		}
		
		/// <summary>
		/// Total and exchange rewards share the EventRewardData shape. Ranking rewards use
		/// RankingRewardData instead, which groups several RewardData items per entry.
		/// </summary>
		public class EventRewardBase
		{
			public int eventId;
			public int eventPoint;
			public List<EventRewardData> totalRewardList;
			public List<EventRewardData> exchangeRewardList;
			public List<RankingRewardData> rankingRewardList;
		}
		
		/// <summary>
		/// Each entry gives a reward id, a needPoint threshold, the item as a category and itemId
		/// pair, a count and remainingNum.
		/// </summary>
		public class EventRewardData
		{
			public int rewardId;
			public int needPoint;
			public int category;
			public int itemId;
			public int count;
			public int remainingNum;
		}

		public class RewardData
		{
			public int category;
			public int itemId;
			public int count;
		}
		
		/// <summary>
		/// rangeMax and rangeMin bound the entry. Every item in rewardList belongs to that one
		/// range.
		/// </summary>
		public class RankingRewardData
		{
			public int rewardId;
			public int rangeMax;
			public int rangeMin;
			public List<RewardData> rewardList;
		}
	}
}
