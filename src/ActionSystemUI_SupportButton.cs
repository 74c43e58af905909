/*
 * Sets up the support card buttons once their card icon textures have loaded. Init starts
 * CoroutineSetupData, asks ActSysUI for up to three card strings, and starts one LoadSupportIcon
 * per non-empty string through the shared sprite load system. The mTexLoad flags link the two: the
 * coroutine waits until the button object exists and every flag has turned false, then calls
 * SetUiSupportCardBtn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using App;
using Zenlavan;

public partial class ActionSystemUI
{
    //サポートカードボタン
    [System.Serializable]
    public partial class ActionUI_SupportCardButton : ActionUI_Base
    {
        /// <summary>
        /// A card string s gives the bundle textures/Card_Icon/Card_s_i.assetbundle and the texture
        /// name Card_s_i.
        /// </summary>
        private static readonly string UI_CHR_BUNDLE_NAME = "textures/Card_Icon/Card_{0}_i.assetbundle";
        private static readonly string UI_CHR_TEX_NAME = "Card_{0}_i";

        //スプライト非同期ロードパラメータ
        private static readonly int TEX_LOAD_MAX = 3;
        /// <summary>
        /// Must not exceed TEX_LOAD_MAX, the length of mTexLoad, since Init indexes mTexLoad from
        /// this count.
        /// </summary>
        private static readonly int TEX_CHR_LOAD_MAX = 3;
        public ActionUI_SpriteLoadSystem.LoadCheck[] mTexLoad;
        public ActionUI_SpriteLoadSystem mSpriteLoadSys;

        //ボタンのロード管理変数
        private bool mbCntinue;
        public GameObject mUiSupportBtn;

        //ボタンの状態が入るバッファ
        SupportButton[] mSupportButton;

        public ActionUI_SupportCardButton()
        {
            mInit = false;
            mTexLoad = new ActionUI_SpriteLoadSystem.LoadCheck[TEX_LOAD_MAX];
            for (int i = 0; i < TEX_LOAD_MAX; i++)
            {
                mTexLoad[i] = new ActionUI_SpriteLoadSystem.LoadCheck();
                mTexLoad[i].isLoadDone = true;
            }
        }

        //初期化
        public override void Init()
        {
            if (mInit)
            {
                return;
            }

            // Without a CoroutineManager instance no setup coroutine starts, so
            // SetUiSupportCardBtn is not called from here.
            if (SingletonGO<CoroutineManager>.IsInstance == true)
            {
                SingletonGO<CoroutineManager>.Instance.StartCoroutine(CoroutineSetupData());
            }

            //スプライト管理システムのインスタンス化
            mSpriteLoadSys = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mSpriteLoadSystem;

            List<int> loadList = new List<int>();
            for (int i = 0; i < TEX_CHR_LOAD_MAX; i++)
            {
                string chrAssetName = App.LocalSystem<ActionSystem>.Instance.ActSysUI.getCardNoString(i);
                if (chrAssetName.Equals(string.Empty) == true)
                {
                    continue;
                }
                loadList.Add(i);
            }

            for (int i = 0; i < loadList.Count; i++)
            {
                string chrAssetName = App.LocalSystem<ActionSystem>.Instance.ActSysUI.getCardNoString(loadList[i]);
                string bundlepath = string.Format(UI_CHR_BUNDLE_NAME, chrAssetName);
                string name = string.Format(UI_CHR_TEX_NAME, chrAssetName);
                // Flags are assigned in load order, not by slot: with slot 0 empty and slots 1 and
                // 2 set, the loads use mTexLoad[0] and [1], and the loop below marks mTexLoad[2]
                // finished.
                mSpriteLoadSys.LoadSupportIcon(name, bundlepath, mTexLoad[i]);
            }

            if (loadList.Count < TEX_CHR_LOAD_MAX)
            {
                for (int i = 0; i < (TEX_CHR_LOAD_MAX - loadList.Count); i++)
                {
                    mTexLoad[TEX_CHR_LOAD_MAX - i - 1].isLoadDone = false;
                }
            }
        }

        //データ初期化処理
        protected override IEnumerator CoroutineSetupData()
        {
            // Polls by yielding the same wait object until mObj is set and each flag has turned
            // false.
            EndEnumerator wait = new EndEnumerator(null);
            while (mObj == null)
            {
                yield return wait;
            }
            for (int i = 0; i < TEX_LOAD_MAX; i++)
            {
                while (mTexLoad[i].isLoadDone == true)
                {
                    yield return wait;
                }
            }
            SetUiSupportCardBtn(mObj);

            mInit = true;
        }
    }//ActionUI_SupportCardButton
}//ActionSystemUI
