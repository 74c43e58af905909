/*
 * Wraps the ExtendCard web call. It sends only the base parameters and reads back a ResultList
 * under dataList. Before the call, callPreprocess points the default network error handler's
 * error-back at NowLoading's EndLoading_S, when that handler is a DefaultNetworkErrorHandler.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
    public class API_ExtendCard : API_Base<API_ExtendCard.ResultData>
    {
        /// <summary>
        /// Leaves OnComplete and OnError unassigned. A caller using this form has to set them
        /// itself to receive the result or handle errors.
        /// </summary>
        public API_ExtendCard() {}

        public API_ExtendCard(Action<string, int, ResultData> cbComplete, Func<string, int, EnhancedEnumerator> cbError)
        {
            this.OnComplete = cbComplete;
            this.OnError = cbError;
        }

        override public string APIName
        {
            get
            {
                return "ExtendCard";
            }
        }

        /// <summary>
        /// No call-specific parameters: the request carries only what the base class adds.
        /// </summary>
        protected override void setRequestParam(APIRequest request)
        {
            base.setRequestParam(request);
        }

        protected override void callPreprocess()
        {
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

        /// <summary>
        /// Holds the payload found under dataList. Its fields are filled by matching names in the
        /// response, so renaming one breaks that mapping.
        /// </summary>
        public class ResultList
        {
            public int  maxCard;
            public int  usePaidPoint;
            public int  useFreePoint;
        }

        [Serializable]
        public class ResultData
        {
            public ResultList dataList;
        }
    }
}
