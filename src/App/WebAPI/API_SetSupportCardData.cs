/*
 * Sends the chosen support card ids to the SetSupportCardData API as one "*"-joined field and
 * receives the resulting support deck as five string fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
    /// <summary>
    /// API呼び出し設定クラスのデフォルト実装.
    /// </summary>
    public class API_SetSupportCardData : API_Base<API_SetSupportCardData.ResultData>
    {
        private List<int>		mSupportIds;

		public API_SetSupportCardData( List<int> supportIds,System.Action<string, int , ResultData> cbComplete,System.Func<string , int , EnhancedEnumerator> cbError )
		{
            OnComplete   = cbComplete;
            OnError      = cbError;
            // The list is held by reference and only read in setRequestParam, so its contents at
            // that moment are what gets sent.
            mSupportIds = supportIds;
        }

		public override string APIName
		{
			get{ return "SetSupportCardData";}
		}

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam( request );

			// A null or empty list sends an empty string; otherwise ids join in list order, so 3,
			// 7, 9 becomes "3*7*9" and a single id 4 becomes "4".
			request.SetParam("set_support_ids", (mSupportIds != null && mSupportIds.Count > 0)?string.Join("*", Array.ConvertAll(mSupportIds.ToArray(), s => s.ToString())):string.Empty, false);
        }
            
        [Serializable]
        public class ResultData
        {
			public SupportDeckCrad dataList;					//サポートデッキデータ
        }

        public class SupportDeckCrad
        {
            public string free;
            public string atk;
            public string heal;
            public string up;
            public string down;
        }

        public struct ERR
        {
            public const int _ERR00 = 170000;	// 状態異常なため処理できない
			public const int _ERR01 = 170029;   // セット数が限界
			public const int _ERR02 = 170030;   // 選択されたギフトはロックされています。
        }
    }
}
