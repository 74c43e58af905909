/*
 * Defines the Gacha web API call. The request adds gacha_id to the base parameters and goes
 * through the script proxy. The response is parsed into ResultList, which holds point and draw
 * counts, the drawn monsters, reward and retry data, and the next gacha's info.
 */
using UnityEngine;
using System;
using Zenlavan.WebAPI;
using static App.MasterData.Gacha;

namespace App.WebAPI
{
    public class API_Gacha : API_Base<API_Gacha.ResultList>
    {
        [Serializable]
        public class ResultData
        {
            public string uid = string.Empty;
            public uint id;
            public uint monsterId;
            public int skillIdLeader;
            public int skillIdUse;
            public uint skillLvUse;
            public int level;
            public float exp;
            public bool favorite;
            public DateTimePHP createDate;
        }

        [Serializable]
        public class ResultList
        {
            public uint point;
            public uint gachaNum;
            public ResultData[] gachaList;

            public uint gachaId;
            public string rewardTableId;
            public int[] rewardIds;
            public int discountUserCount;
            public int maxRetryCount;
            public int retryCount;

            public uint costType;

            public GachaInfo nextGachaInfo;

            public int monsterCount;
            public int exMonsterCount;

            /// <summary>
            /// Starts at -1 rather than 0 unless the response sets it.
            /// </summary>
            public int userStockCount = -1;
        }

        protected int gachaId;

        public API_Gacha() { }
        /// <summary>
        /// The callback is stored as OnComplete and receives the parsed ResultList. The
        /// parameterless constructor leaves gachaId at 0 and sets no callback.
        /// </summary>
        public API_Gacha(int gachaId, Action<string, int, ResultList> callback)
        {
            this.gachaId = gachaId;
            this.OnComplete = callback;
        }

        public override string APIName { get { return "Gacha"; } }
        protected override ProxyType ProxyType { get { return ProxyType.Script; } }

        protected override void setRequestParam(APIRequest request)
        {
            base.setRequestParam(request);
            request.SetParam("gacha_id", gachaId);
        }
    }
}
