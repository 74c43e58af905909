/*
 * Holds Inspector-set mode-change settings, a cancel gauge cost and two throw-escape cancel
 * timings in a serializable Substance bundle reached through mSubstance.
 */
using UnityEngine;

[System.Serializable]
public class CmnAnimParams : MonoBehaviour
{
    [System.Serializable]
    public class Substance
    {
        [Header("キャンセルモードチェンジ消費ゲージ量")]
        public float mModeChangeCancelNeedGauge;

        /// <summary>
        /// The four AnimParam entries start as new instances, so they are non-null even before
        /// Unity fills them.
        /// </summary>
        [Header("モードチェンジアニメ設定")]
        public ChrParam.AnimParam mModeChangeAnim = new ChrParam.AnimParam();

        [Header("キャンセルモードチェンジアニメ設定")]
        public ChrParam.AnimParam mCModeChangeAnim = new ChrParam.AnimParam();

        [Header("空中モードチェンジアニメ設定")]
        public ChrParam.AnimParam mAirModeChangeAnim = new ChrParam.AnimParam();

        [Header("キャンセル空中モードチェンジアニメ設定")]
        public ChrParam.AnimParam mCAirModeChangeAnim = new ChrParam.AnimParam();

        [Header("投げ抜けキャンセルタイミング(-1で無効)")]
        public float mTdownEscCancel = -1;

        [Header("投げ抜けられキャンセルタイミング(-1で無効)")]
        public float mThrowEscCancel = -1;
    }

    public Substance mSubstance;
}
