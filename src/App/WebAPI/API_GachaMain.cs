/*
 * Requests gacha top-page data for one gacha id. The reply is parsed into ResultData: drawn card
 * results with a new flag, extra item rewards with counts, and unlocked character ids.
 */
namespace App.WebAPI
{
    using System;
    using UnityEngine;

    /// <summary>
    /// ガチャトップページ情報
    /// </summary>
    public class API_GachaMain : API_Base<API_GachaMain.ResultData>
    {
        /// <summary>パラメータ</summary>
        public Send mSendParam = new Send();

        /// <summary>
        /// Stores the success and error callbacks and fills mSendParam, with discharge_number fixed
        /// at 1.
        /// </summary>
        public API_GachaMain(Action<string, int, ResultData> cbComplete, Func<string, int, Zenlavan.EnhancedEnumerator> cbError, int gachaId)
        {
            this.OnComplete = cbComplete;
            this.OnError = cbError;

            this.mSendParam.gacha_id = gachaId;
            this.mSendParam.discharge_number = 1;
        }

        public override string APIName { get { return "GachaMain"; } }

        /// <summary>
        /// Adds only gacha_id from mSendParam to the base request parameters.
        /// </summary>
        protected override void setRequestParam(Zenlavan.WebAPI.APIRequest request)
        {
            base.setRequestParam(request);
            request.SetParam("gacha_id", mSendParam.gacha_id);
        }

        public class GachaResult
        {
            public int category;
            public int cardId;
            public bool newFlag;
        }

        public class ExtraResult
        {
            public int category;
            public int itemId;
            public int count;
        }

        [Serializable]
        public class ResultData
        {
            public GachaResult[] gachaResult;
            public ExtraResult[] extraResult;
            public int[] unlockCharaIds;
        }

        public class Send
        {
            public int gacha_id;
            public int discharge_number;
        }

        public struct ERR
        {
            /// <summary>ガチャ期限切れ</summary>
            public const int _ERR_OUT_OF_TERM = 121000;
        }
    }
}
