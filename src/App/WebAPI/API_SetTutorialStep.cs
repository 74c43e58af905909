/*
 * Reports a tutorial step string to the SetTutorialStep API; the response carries no fields.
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
	public class API_SetTutorialStep : API_Base<API_SetTutorialStep.ResultData>
	{
        private string mSendStep;

        /// <summary>
        /// Leaves the step null and sets no callbacks.
        /// </summary>
        public API_SetTutorialStep()
        {
        }
		/// <summary>
		/// The step string is stored as given and sent unchanged as tutorial_step.
		/// </summary>
		public API_SetTutorialStep( string step,System.Action<string, int , ResultData> cbComplete,System.Func<string , int , EnhancedEnumerator> cbError = null )
        {
            mSendStep = step;
            OnComplete = cbComplete;
            OnError = cbError;
        }

		public override string APIName
		{
			get{ return "SetTutorialStep";}
		}

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam( request );

			request.SetParam("tutorial_step", mSendStep, false);
        }

        [Serializable]
        public class ResultData
        {
        }
	}
}
