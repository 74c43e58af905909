/*
 * Asks the server to combine a base card with material cards through "CombineCardData" and reads
 * back a single CombineInfo. The base id and material id list passed to the constructor become
 * "base_id" and a "*"-joined "material_ids" string. Before the call it sets the default network
 * error handler so that the loading screen is always closed through NowLoading.EndLoading_S.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;
using System.Collections.Generic;

namespace App.WebAPI
{
    /// <summary>
    /// API: カード合成
    /// </summary>
    public class API_CombineCardData : API_Base<API_CombineCardData.ResultData>
    {
	    /// <summary>
	    /// Numeric result codes for this API, named only by position from 170001 to 170015.
	    /// </summary>
	    public struct ERR
	    {
	    	public const int _ERR00 = 170001;
	    	public const int _ERR01 = 170002;
	    	public const int _ERR02 = 170003;
	    	public const int _ERR03 = 170004;
	    	public const int _ERR04 = 170005;
	    	public const int _ERR05 = 170006;
	    	public const int _ERR06 = 170007;
	    	public const int _ERR07 = 170008;
	    	public const int _ERR08 = 170009;
	    	public const int _ERR09 = 170010;
	    	public const int _ERR10 = 170011;
	    	public const int _ERR11 = 170012;
	    	public const int _ERR12 = 170013;
	    	public const int _ERR13 = 170014;
	    	public const int _ERR14 = 170015;
	    }
		
        public API_CombineCardData( int baseId, List<int> materialIds, System.Action<string, int, ResultData> cbComplete, System.Func<string, int, EnhancedEnumerator> cbError )
        {
            this.OnComplete = cbComplete;
            this.OnError = cbError;
            this.mBaseId = baseId;
            // The list reference is stored as-is, so changes made to it before the request is
            // built are what get sent.
            this.mMaterialIds = materialIds;
        }

        public override string APIName { get { return "CombineCardData"; } }

        protected override void setRequestParam(APIRequest request)
        {
            base.setRequestParam(request);

            // The base id is sent as its decimal string, for example 105 becomes "105".
            request.SetParam( "base_id", mBaseId.ToString() );
            request.SetParam
            ( 
                "material_ids",
                ( mMaterialIds != null && mMaterialIds.Count > 0 )
                ? string.Join( "*", Array.ConvertAll( mMaterialIds.ToArray(), s => s.ToString() ) )
                : string.Empty
            );
        }

        //============================================================

        [Serializable]
        public class ResultData
        {
            public CombineInfo dataList;
        }

        /// <summary>
        /// One combine result, read from ResultData.dataList.
        /// </summary>
        public class CombineInfo
        {
            public string   id;
            public int      success;
            public int      addExp;
            public int      nextExp;
            public int      addLevel;
            public int      awakeCnt;
            public int      money;  // お金
            /// <summary>
            /// Ids returned by the server as deleted by the combine.
            /// </summary>
            public string[] deleteIds;
        }

        protected override void callPreprocess()
        {
            var handler = APICallInterface.GetDefaultResponseNotification();
            if (handler != null)
            {
                var di = handler as DefaultNetworkErrorHandler;
                if (di != null)
                {// 成功失敗にかかわらず、最後は、EndLoading_S()が呼ばれます。
                    // Sets IsNormalBack to true; API_Base.apiCompleteProcess sets it back to false
                    // after completion.
                    di.IsNormalBack = true;
                    di.OnErrorBack = LocalSystem<NowLoading>.Instance.EndLoading_S;
                }
            }
        }

        //============================================================
        // 送るメンバ
        int mBaseId;
        /// <summary>
        /// Only read by setRequestParam.
        /// </summary>
        List<int> mMaterialIds;
    }
}
