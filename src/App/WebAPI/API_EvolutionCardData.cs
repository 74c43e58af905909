/*
 * Wraps the EvolutionCardData web call. The constructor keeps a base id and the completion and
 * error callbacks. setRequestParam adds that id after the base parameters, and the reply fills
 * ResultData with one EvolutionInfo. The callPreprocess hook sets up the default network error
 * handler so that a failed call ends the NowLoading indicator.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	public class API_EvolutionCardData : API_Base<API_EvolutionCardData.ResultData>
	{
		public API_EvolutionCardData (int baseId, Action<string, int, ResultData> cbComplete, Func<string, int, EnhancedEnumerator> cbError)
		{
			this.OnComplete = cbComplete;
			this.OnError = cbError;
			mBaseId = baseId;
		}

		override public string APIName
		{
			get
			{
				return "EvolutionCardData";
			}
		}
		
		protected override void setRequestParam (APIRequest request)
		{
			// Base parameters come first. The stored id is then added as text under the key "id".
			base.setRequestParam(request);
			
			request.SetParam("id", mBaseId.ToString()); 
		}
		
		protected override void callPreprocess ()
		{
			// The default listener may be null or some other notification type. Only a
			// DefaultNetworkErrorHandler is changed; in every other case nothing is set.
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
	
		private int mBaseId;
		
		[Serializable]
		public class ResultData
		{
			public EvolutionInfo dataList;
		}
		
		public class EvolutionInfo
		{
			public int id;
			public int category;
			public int orgCardId;
			public int evoCardId;
		}
		
		/// <summary>
		/// Numeric result codes for this call, kept as named constants so callers compare by name
		/// and not by raw number.
		/// </summary>
		public struct ERR
		{
			public const int _ERR00 = 170012;
			public const int _ERR01 = 170017;
			public const int _ERR02 = 170018;
			public const int _ERR03 = 170019;
			public const int _ERR04 = 170020;
			public const int _ERR05 = 170021;
			public const int _ERR06 = 170022;
		}
	}
}
