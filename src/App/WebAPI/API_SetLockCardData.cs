/*
 * Calls the SetLockCardData API for a single card, sending the stored index as the id field.
 * Before the call, callPreprocess sets IsNormalBack on the default response handler when that
 * handler is a DefaultNetworkErrorHandler. The response comes back as a LockInfo.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
    /// <summary>
    /// API呼び出し設定クラスのデフォルト実装.
    /// </summary>
    public class API_SetLockCardData : API_Base<API_SetLockCardData.ResultData>
    {
        int					mSelected;		// ロック操作を行うソートインデックス
		public API_SetLockCardData( int index,System.Action<string, int , ResultData> cbComplete,System.Func<string , int , EnhancedEnumerator> cbError )
		{
            OnComplete = cbComplete;
            OnError = cbError;
            mSelected = index;
		}

		public override string APIName
		{
			get{ return "SetLockCardData";}
		}

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam( request );

			// The constructor's index is the only parameter added beyond the base ones.
			request.SetParam("id", mSelected);
		}

        /// <summary>
        /// API呼出前の設定
        /// </summary>
        protected override void callPreprocess()
        {
            //API呼び出し前にエラー発生ハンドラにすり替え
            IAPIResponseNotification notification = APICallInterface.GetDefaultResponseNotification();
            // Both checks skip the flag change when no default notification is set or when it is
            // another handler type.
            if (notification != null)
            {
                DefaultNetworkErrorHandler handler = notification as DefaultNetworkErrorHandler;
                if (handler != null)
                {
                    handler.IsNormalBack = true; //APIが正常に帰ってきた上でエラー処理を行う
                }
            }
        }
            
        [Serializable]
        public class ResultData
        {
			public LockInfo dataList;					//ロックデータ
        }

        public class LockInfo
        {
			public string id;					//カードの素材ID
			public int locked;					//ロック状態 1:ON 2:OFF
        }

        public struct ERR
        {
            public const int _ERR00 = 170034;	// 状態異常なため処理できない(ロックに失敗)
        }
    }
}
