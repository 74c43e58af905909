/*
 * Wraps the GetMissionInfo web call. It sends only base parameters and returns an array of
 * missions, each with progress counts, a status, an end date and a Reward array.
 */
using System;

using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	public class API_GetMissionInfo : API_Base<API_GetMissionInfo.ResultList>
	{
		public API_GetMissionInfo(Action<string, int, ResultList> cbComplete, Func<string, int, EnhancedEnumerator> cbError)
		{
			this.OnComplete = cbComplete;
			this.OnError = cbError;
		}

		override public string APIName
		{
			get 
			{
				return "GetMissionInfo";
			}
		}

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);
		}

		public class Reward
		{
			public int category;
			public int itemId;
			public int count;
		}

		/// <summary>
		/// Inside this class, DataList means this nested type and not App.WebAPI.DataList from the
		/// character data code.
		/// </summary>
		public class DataList
		{
			public string index;
			public string name;
			public string description;
			public int missionType;
			/// <summary>
			/// clearCount is the progress so far, and needClearCount is the value it is measured
			/// against.
			/// </summary>
			public int clearCount;
			public int needClearCount;
			public Reward[] present;
			public int status;
			public DateTimePHP endDate;
		}

		[Serializable]
		public class ResultList
		{
			public DataList[] dataList;
		}

		public struct ERR
		{
			public const int _ERR00 = 150000;
		}
	}
}
