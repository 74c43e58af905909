/*
 * Wraps the GetMapPlayList web call. It sends only base parameters and returns a MapData entry per
 * listed map and part, each with a status and end date.
 */
using System;
using System.Collections.Generic;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	public class API_GetMapPlayList : API_Base<API_GetMapPlayList.MapList>
	{
		public API_GetMapPlayList(Action<string, int, MapList> cbComplete, Func<string, int, EnhancedEnumerator> cbError)
		{
			this.OnComplete = cbComplete;
			this.OnError = cbError;
		}

		override public string APIName
		{
			get
			{
				return "GetMapPlayList";
			}
		}
		
		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam(request);
		}
		
		[Serializable]
		public class MapList
		{
			public List<MapData> dataList;
		}
		
		/// <summary>
		/// One entry, identified by its type, mapId and partId.
		/// </summary>
		public class MapData
		{
			public int type;
			public int mapId;
			public int partId;
			public int status;	// 1は進んでいる。1意外は「失敗」
			public DateTimePHP endDate;
		}
	}
}
