/*
 * Wraps the GetMaterialUserData web call. It sends only base parameters and returns the user's
 * materials as a MaterialData array, each with id, count, type and icon name.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
    public class MaterialData
    {
        public int materialId;
        public int num;
        public int type;
        public string iconName;
    }

    public class API_GetMaterialUserData : API_Base<API_GetMaterialUserData.ResultData>
    {
        /// <summary>
        /// Leaves both callbacks unassigned.
        /// </summary>
        public API_GetMaterialUserData () : base(){}

        /// <summary>
        /// cbError is optional and defaults to null.
        /// </summary>
        public API_GetMaterialUserData (Action<string, int, ResultData> cbComplete, Func<string, int, EnhancedEnumerator> cbError = null)
        {
            this.OnComplete = cbComplete;
            this.OnError = cbError;
        }

        override public string APIName
        {
            get
            {
                return "GetMaterialUserData";
            }
        }

        protected override void setRequestParam (APIRequest request)
        {
            base.setRequestParam(request);
        }

        [Serializable]
        public class ResultData
        {
            public MaterialData[]  dataList;
        }
    }
}
