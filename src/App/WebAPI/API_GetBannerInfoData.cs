/*
 * Fetches banner entries using only the base request parameters. The reply is parsed into
 * ResultData.dataList, with each entry carrying its category, order, image, bundle and atlas names
 * as strings or ints.
 */
using Zenlavan.WebAPI;
using System;
using UnityEngine;

namespace App.WebAPI
{
	public class API_GetBannerInfoData : API_Base<API_GetBannerInfoData.ResultData>
	{
		/// <summary>
		/// Home is 0, and the next two values follow as 1 and 2.
		/// </summary>
		public enum eCategory
		{
			Home = 0,
			Gasha,
			Gacha,
		}

		public class DataList
		{
			public string Index;
			public string Category;
			public string SubCategory;
			public int GroupType;
			public int EventId;
			public int Order;
			public string Image;
			public string State;
			public string Bundle;
			public string Atlas;
			public string Param;
		}

		[Serializable]
		public class ResultData
		{
			public DataList[] dataList;
		}

		public API_GetBannerInfoData(Action<string, int, ResultData> cbComplete, Func<string, int, Zenlavan.EnhancedEnumerator> cbError)
		{
			this.OnComplete = cbComplete;
			this.OnError = cbError;
		}

		public override string APIName { get { return "GetBannerInfoData"; } }

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);
		}
	}
}
