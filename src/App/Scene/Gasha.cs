/*
 * Runs the gacha screen as a sub-scene of Home. It fetches the gacha list, groups the entries by
 * group id into carousel pages, and lets the player page through banners, confirm a draw and pay
 * for it. A draw calls the draw API, then refreshes the list and user data. It matches the drawn
 * cards to newly owned cards, plays SpriteStudio animations in stages, and then shows a result
 * grid and any character-unlock dialogs. Progress is held in mStatus, while a static group and
 * step request decides which page Top opens on. Invoke polls wait for demo loading or idle APIs,
 * and a shared button lock with timed release keeps taps from overlapping.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using App.WebAPI;
using Zenlavan;
using UDPlayer = App.UserData.GetUserData;

namespace App.Scene
{
    /// <summary>
    /// Scene object that owns all gacha data, UI and demo playback. The SceneBase hooks StartScene,
    /// UpdateScene, EndSubSceneNotify and DestroyScene drive it. Timed steps are scheduled with
    /// MonoBehaviour.Invoke by method name, so the methods waitGashaButtonLockReleaseExec,
    /// execGasha_Wait, backScene_Wait, gashaTutorialEndCheck, onBtnEvent_GachaResult_Return_Exec
    /// and uiEndDetails must keep their names for their delayed calls to reach them.
    /// </summary>
    public class Gasha : SceneBase
    {
        //-----------------------------------------------
        // .Static.

        // 手動指定ガシャページ
        private static int mReqGashaGroupId	= -1;
		/// <summary>
		/// Step gacha id of the request. GetGroupId2Page uses it only when no page has the
		/// requested group id.
		/// </summary>
		private static int mReqGashaStepId	= -1;

        //-----------------------------------------------
        // .Define.
        private readonly static string GASHA_BUNDLE = "ui/menu/gasha.assetbundle";
        /// <summary>
        /// Bundle with the demo camera prefab, one prefab for each eGashaDemoType name, and the
        /// card bill prefab that uiSetup loads into each card reveal.
        /// </summary>
        private readonly static string GASHA_BUNDLE_DEMO = "ui/gasha_demo.assetbundle";

        /// <summary>
        /// Prefix of the page-pointer children in the carousel template. uiSetup appends 1 and 2 to
        /// find two pointers and measure their spacing.
        /// </summary>
        private readonly static string Name_UI_NowGashaPagePointer = "UI_Parts_Carousel_Child_0";

        /// <summary>
        /// Result grid slot names are this prefix plus a two-digit index from 00 to 10, so a
        /// complete grid has eleven slots.
        /// </summary>
        private readonly static string Name_UI_GashaResultOne = "UI_Parts_Card_New_Child_";

        /// <summary>
        /// Bundle path for a banner texture. {0} is the banner image name that setSettingData
        /// copies from the home banner data, filled in by GashaTitleReader.ReadTexture.
        /// </summary>
        private readonly static string UI_TITLE_BUNDLE_NAME = "textures/banner/gasha/{0}.assetbundle";

        //-----------------------------------------------
        // .Public Enum.
        public enum eStep
        {
            /// <summary>
            /// ChangeData marks a page rebuild in progress, and Running marks the steady state.
            /// UpdateScene polls banner loading on Top only while Running.
            /// </summary>
            Init = 0,
            ChangeData,
            Running,
        }
        /// <summary>
        /// Screen phase. setStatus runs the entry work for a phase, and uiUpdate chooses which
        /// roots are visible in each phase.
        /// </summary>
        public enum eStatus
        {
            Initial = 0,
            Top,
            Production,
            Result,
        }
        /// <summary>
        /// Actions routed through execButtonEvent so that every one of them goes through the same
        /// button lock.
        /// </summary>
        public enum eBtnEvent
        {
            GashaOneButton = 0,
            GachaTwo_OnceButton,
            GachaTwo_MoreButton,
            GachaResult_MoreButton,
            Gacha_ArrowL,
            Gacha_ArrowR,
            Gacha_Detail,
            Gacha_Tokutei,
            Gacha_Swip,
        }

        /// <summary>
        /// Runs the entry work for aSt only when the status changes or aInitial forces it. The new
        /// status is recorded in either case. Forcing is how Top is rebuilt while already on Top,
        /// as uiUpdate_GashaNextPage and the out-of-term error path do.
        /// </summary>
        public void setStatus(eStatus aSt,bool aInitial = false)
        {
            if((mStatus != aSt)
                || (aInitial == true))
            {
                switch(aSt)
                {
                case eStatus.Initial:
                    break;
                case eStatus.Top:
                    // Entering Top locks buttons and schedules their release after
                    // waitLockButtonFrame seconds. A tap landing right after the page appears
                    // therefore cannot start a draw or another page change.
                    mBtnEventLock = true;
                    gashaButtonLockRelease(waitLockButtonFrame);

                    // チュートリアル.
                    if(isGashaTutorial())
                    {
                        // In the tutorial the request keeps its group but loses any step id,
                        // because SetRequestGasha defaults aStepId to -1. The tutorial page is
                        // then chosen by group alone.
                        SetRequestGasha(mReqGashaGroupId);
                        // チュートリアルマネージャへ通知.
                        SingletonGO<TutorialManager>.Instance.StartOutGame(TutorialManager.OUT_NAME.Tutorial_006);
                    }

                    // Resolves mNowGashaNo from the static request. Callers run uiUpdate
                    // afterwards to draw the chosen page.
                    uiUpdate_GashaInitial();
                    break;
                case eStatus.Production:
                    break;
                case eStatus.Result:
                    // Fills the result grid before the caller's uiUpdate makes the result root
                    // visible, so the grid is complete when it appears.
                    uiUpdate_GashaResult();

                    // チュートリアル.
                    if(mTutorialGashaResult)
                    {
                        // Cleared before notifying, so the tutorial result step starts only once
                        // per tutorial draw.
                        mTutorialGashaResult = false;
                        SingletonGO<TutorialManager>.Instance.StartOutGame(TutorialManager.OUT_NAME.Tutorial_007);
                    }
                    break;
                }
            }
            // Stored even when nothing changed, so repeating a call with the same status does no
            // entry work but keeps the value.
            mStatus = aSt;
        }
        //-----------------------------------------------
		protected eStep	mStep = eStep.Init;

		/// <summary>
		/// Starts as Initial. StartScene moves to Top once the gacha list has arrived and the
		/// canvas prefab has loaded.
		/// </summary>
		protected eStatus mStatus = eStatus.Initial;
        //-----------------------------------------------
        protected int mTutorialGashaGroupId = -1;

        // チュートリアル中ガシャフラグ.
        protected bool mTutorialGashaResult = false;
        /// <summary>
        /// mTutorialGashaFlagExec is true from a tutorial draw's completion until
        /// gashaTutorialEndCheck finds the tutorial manager idle. While it is set, the result
        /// return buttons are ignored, demo clicks do not stop a demo, and the card-reveal finish
        /// action does nothing. mTutorialGashaResult requests the tutorial result step on entering
        /// Result.
        /// </summary>
        protected bool mTutorialGashaFlagExec = false;

        //-----------------------------------------------
        // .Development

        /// <summary>
        /// (Dbg) 料金エラーを無効にする.
        /// </summary>
        public bool mDbg_CostError = false;

        /// <summary>
        /// (Dbg) チュートリアルを有効にする.
        /// </summary>
        public bool mDbg_Tutorial = false;
        //-----------------------------------------------
        /// <summary>
        /// (Ctrl)
        /// </summary>
        public bool mLockReturn = false;
        
        //-----------------------------------------------
        // .Gacha CallBack.
        private System.Action<GameObject, string, System.Action<GameObject>> FindAction = (GameObject aObj, string aStr, System.Action<GameObject> aAct)=>{
            // Both finders do nothing when the root is null, the path is empty, nothing is found
            // or no callback is given, so every UI lookup tolerates a missing part. FindAction
            // resolves the path with Transform.FindChild relative to aObj.
            if((aObj != null) && (string.IsNullOrEmpty(aStr) == false))
            {
                Transform aTr = aObj.transform.FindChild(aStr);
                if((aTr != null) && (aAct != null)) aAct(aTr.gameObject);
            }
        };
        private System.Action<GameObject, string, System.Action<GameObject>> FindActionDirect = (GameObject aObj, string aStr, System.Action<GameObject> aAct)=>{
            // Same contract as FindAction, but the lookup is delegated to Utility.FindTransform.
            if((aObj != null) && (string.IsNullOrEmpty(aStr) == false))
            {
                Transform aTr = Utility.FindTransform(aObj, aStr);
                if((aTr != null) && (aAct != null)) aAct(aTr.gameObject);
            }
        };
        //-----------------------------------------------
        public API_GachaMain.ResultData mResultData = null;
        //-----------------------------------------------
        private List<GashaData> mGashaDataList = new List<GashaData>();
        // .Gacha Page
        protected int mNowGashaNo = 0;
        /// <summary>
        /// One carousel page: the server entries for one group id, held in a once slot and a more
        /// slot, plus the banner image name that setSettingData attaches.
        /// </summary>
        public class GashaData
        {
            public API_GetGachaList.GachaInfo mOnceGacha = null;
            public API_GetGachaList.GachaInfo mMoreGacha = null;
            public string mTopPagebanner = string.Empty;

            /// <summary>
            /// Representative entry of the page, preferring the once slot. The id properties below
            /// read from it and give -1 when both slots are empty.
            /// </summary>
            public API_GetGachaList.GachaInfo mInfo
            {
                get
                {
                    if(this.mOnceGacha != null) return this.mOnceGacha;
                    if(this.mMoreGacha != null) return this.mMoreGacha;
                    return null;
                }
            }

            /// <summary>
            /// Example: a page with only a more entry of group 12 reports groupId 12. An empty page
            /// reports -1 for all three ids.
            /// </summary>
            public int groupId { get { return (this.mInfo != null)?(this.mInfo.groupId):(-1); } }
            public int gachaId { get { return (this.mInfo != null)?(this.mInfo.gachaId):(-1); } }
			public int stepId { get { return (this.mInfo != null)?(this.mInfo.stepGachaId):(-1); } }

            /// <summary>
            /// Which slots are filled. uiUpdate_GashaButton uses it to decide whether any button
            /// layout is shown.
            /// </summary>
            public enum gachaDataType
            {
                non = 0,
                onceOnly,
                moreOnly,
                normal,
            }
            /// <summary>
            /// Example: only mMoreGacha set gives moreOnly, and both set gives normal.
            /// </summary>
            public gachaDataType GetDataType()
            {
                if((mOnceGacha == null) && (mMoreGacha == null)) return gachaDataType.non;
                if((mOnceGacha != null) && (mMoreGacha == null)) return gachaDataType.onceOnly;
                if((mOnceGacha == null) && (mMoreGacha != null)) return gachaDataType.moreOnly;
                return gachaDataType.normal;
            }

            /// <summary>
            /// Files one server entry into a slot and returns false only for null. A later entry
            /// for an already filled once or more slot replaces the old one, with only a warning
            /// log.
            /// </summary>
            public bool SetSettingData(API_GetGachaList.GachaInfo aSetting)
            {
                if(aSetting == null) return false;

                // Entries of type 1 are kept as a pair ordered by index, parsed as long, with the
                // higher index in mMoreGacha. Example: index 3 arrives and goes to more. Then 5
                // arrives; 3 < 5, so 3 moves to once and 5 to more. Had 2 arrived instead, 2 would
                // have gone to once. A non-numeric index makes long.Parse throw.
                if(aSetting.type == 1)
                {
                    // 一回引くと複数引ける 特殊ガシャのため、必ず2種類で保存する.
                    if(mMoreGacha != null)
                    {
                        if(long.Parse(mMoreGacha.index) < long.Parse(aSetting.index))
                        {
                            this.mOnceGacha = this.mMoreGacha;
                            this.mMoreGacha = aSetting;
                        }
                        else
                        {
                            this.mOnceGacha = aSetting;
                        }
                    }
                    else
                    {
                        this.mMoreGacha = aSetting;
                    }
                }
                else if(aSetting.isOnceGasha() == true)
                {
                    // 1回引いたらそれっきり.
                    if(mOnceGacha != null) AppDbg.Debug.LogWarning(" GashaData Override [Once] : ( GroupId: " + groupId + " ) : ( Index: " + this.mOnceGacha.index + " > " + aSetting.index + " )");
                    this.mOnceGacha = aSetting;
                }
                else
                {
                    // 同じガシャを複数回引ける.
                    if(this.mMoreGacha != null) AppDbg.Debug.LogWarning(" GashaData Override [More] : ( GroupId: " + groupId + " ) : ( Index: " + this.mMoreGacha.index + " > " + aSetting.index + " )");
                    this.mMoreGacha = aSetting;
                }
                return true;
            }
        }
        private List<GashaData> getGashaDataList() { return this.mGashaDataList; }

        /// <summary>
        /// Page count, or 0 when the list is missing.
        /// </summary>
        public int mGashaMax
        {
            get
            {
                if(this.mGashaDataList == null) return 0;
                return this.mGashaDataList.Count;
            }
        }
        /// <summary>
        /// Null whenever mNowGashaNo lies outside the page list, for example while the list is
        /// empty.
        /// </summary>
        public GashaData mNowGashaData
        {
            get
            {
                return this.getPage2GashaData(this.mNowGashaNo);
            }
        }
        /// <summary>
        /// Entry drawn by the left button of the two-button layout.
        /// </summary>
        public API_GetGachaList.GachaInfo mNowGashaOnceInfo
        {
            get
            {
                GashaData aData = this.mNowGashaData;
                if(aData != null) return aData.mOnceGacha;
                return null;
            }
        }
        /// <summary>
        /// Entry drawn by the right button of the two-button layout.
        /// </summary>
        public API_GetGachaList.GachaInfo mNowGashaMoreInfo
        {
            get
            {
                GashaData aData = this.mNowGashaData;
                if(aData != null) return aData.mMoreGacha;
                return null;
            }
        }
        /// <summary>
        /// Representative entry of the current page. The single button and the detail URL use it.
        /// </summary>
        public API_GetGachaList.GachaInfo mNowGashaSingleInfo
        {
            get
            {
                GashaData aData = this.mNowGashaData;
                if(aData != null) return aData.mInfo;
                return null;
            }
        }

        /// <summary>
        /// Sets the static request that uiUpdate_GashaInitial reads the next time Top is entered.
        /// Because it is public and static, it can be set before the scene exists to choose the
        /// page it opens on.
        /// </summary>
        public static void SetRequestGasha(int aGroupId, int aStepId = -1)
        {
            mReqGashaGroupId = aGroupId;
            mReqGashaStepId = aStepId;
        }
        /// <summary>
        /// Maps a request to a page index. The first page whose group id matches wins. Failing
        /// that, the first step-gacha page whose step id matches wins. Otherwise the result is 0.
        /// Example: pages with groups 10, 20 and 30 and a request for 20 give page 1. A request for
        /// 99 with no step match gives 0.
        /// </summary>
        protected int GetGroupId2Page(int aGroupId, int aStepId = -1)
        {
            if(this.mGashaDataList == null) return 0;

            for(int i=0;i < this.mGashaDataList.Count;i++)
            {
                if((this.mGashaDataList[i] != null) && (this.mGashaDataList[i].groupId == aGroupId))
                {
                    return i;
                }
            }

			// グループで見つからなければステップガシャを探す
			for(int i=0;i < this.mGashaDataList.Count;i++)
            {
				// The second pass considers only pages whose representative entry is a step gacha.
				if(this.mGashaDataList[i].mInfo.isStepGasha())
				{
					if((this.mGashaDataList[i] != null) && (this.mGashaDataList[i].stepId == aStepId))
					{
						return i;
					}
				}
            }

            return 0;
        }
        /// <summary>
        /// Bounds-checked page access that returns null, instead of throwing, for a negative or too
        /// large page.
        /// </summary>
        protected GashaData getPage2GashaData(int aPage)
        {
            if(this.mGashaDataList == null) return null;
            if((aPage < 0) || (aPage >= this.mGashaDataList.Count)) return null;

            return this.mGashaDataList[aPage];
        }

        /// <summary>
        /// Rebuilds every page from a list response. Entries that share a group id merge into one
        /// GashaData, and pages keep the order in which each group first appears. A null response
        /// or list leaves no pages. Always returns true.
        /// </summary>
        protected bool setSettingData(API_GetGachaList.ResultData aResult)
        {
            // Cleared first so that pages from an earlier response never mix with the new ones.
            this.mGashaDataList.Clear();

            if(aResult != null)
            {
                if(aResult.dataList != null)
                {
                    foreach(API_GetGachaList.GachaInfo aData in aResult.dataList)
                    {
                        API_GetGachaList.GachaInfo aInfo = aData;
                        // Linear search over the pages built so far, matching on the
                        // representative entry's group id.
                        GashaData aFind = this.mGashaDataList.Find(
                            (GashaData aFind2)=>{
                                if(aFind2.mInfo != null)
                                {
                                    return (aFind2.mInfo.groupId == aInfo.groupId) ? (true) : (false);
                                }
                                return false;
                            });
                        if(aFind != null)
                        {
                            // 発見したので、追加登録.
                            aFind.SetSettingData(aInfo);
                        }
                        else
                        {
                            // データ登録.
                            GashaData aGashaData = new GashaData();
                            aGashaData.SetSettingData(aInfo);

                            this.mGashaDataList.Add(aGashaData);
                        }
                    }
                }
            }

            // 各データにバナーの情報を付加.
            if(SingletonGO<HomeBannerManager>.Instance)
            {
                // Banners come from the home banner manager's gacha category. A page takes the
                // first banner whose GroupType equals its group id or, for a step gacha, whose
                // Order equals its step id. Pages without a match keep an empty banner name, which
                // uiCheck_TopPageRead skips.
                List<API_GetBannerInfoData.DataList> aBnInfoList = SingletonGO<HomeBannerManager>.Instance.GetCategoryList(API_GetBannerInfoData.eCategory.Gasha);
                foreach(GashaData aGashaData in this.mGashaDataList)
                {
                    foreach(API_GetBannerInfoData.DataList aBnInfo in aBnInfoList)
                    {
                        if(aGashaData.groupId == aBnInfo.GroupType)
                        {
                            aGashaData.mTopPagebanner = aBnInfo.Image;
                            break;
                        }
						else if(aGashaData.mInfo.isStepGasha())
						{
							if(aGashaData.stepId == aBnInfo.Order)
							{
								aGashaData.mTopPagebanner = aBnInfo.Image;
								break;
							}
						}
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Client-side check that the player can pay. Null info fails, the debug flag forces a
        /// failure, and a cost below 1 always passes. Otherwise friend points, total paid points or
        /// rrk points are compared with the cost. Event point and item costs always fail here.
        /// Example: a cost of 300 against friendPoint 250 fails.
        /// </summary>
        protected bool isExecGashaCost(API_GetGachaList.GachaInfo aSetting)
        {
            if(aSetting == null) return false;
            if(mDbg_CostError) return false;// < Dbg

            if(aSetting.cost < 1) return true;

            API_GetGachaList.eCostType aType = aSetting.getCostType();
            switch (aType)
            {
            case API_GetGachaList.eCostType.FriendPoint:
                {
                    UDPlayer aPl = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData;
                    if(aPl.friendPoint >= aSetting.cost) return true;
                }
                break;
            case API_GetGachaList.eCostType.PayingPoint:{
                    UDPlayer aPl = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData;
                    // Paid currency is compared against getTotalPoint rather than against a single
                    // stored balance.
                    if(aPl.getTotalPoint() >= aSetting.cost) return true;
                }
                break;
            case API_GetGachaList.eCostType.EventPoint:
                // 情報がない.
                return false;
            case API_GetGachaList.eCostType.RRKPoint:
                {
                    UDPlayer aPl = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData;
                    if(aPl.rrkPoint >= aSetting.cost) return true;
                }
                break;
            case API_GetGachaList.eCostType.Item:
                // 情報がない.
                return false;
            }
            return false;
        }

        //-----------------------------------------------
        //-----------------------------------------------
        //-----------------------------------------------
        // Gacha Demo
        private List<int> mGashaRateList = new List<int>();
        /// <summary>
        /// Makes demoRateCheck read the weights once per scene instance; later calls return at
        /// once.
        /// </summary>
        private bool mGashaRateSet = false;
        /// <summary>
        /// Fills mGashaRateList with five weights. Entries 0 to 2 weight the three openings when a
        /// 5-star card was drawn, and entries 3 and 4 weight the two openings when the best card is
        /// 4-star. A localized text of exactly five comma-separated integers replaces the defaults.
        /// int.Parse throws on a malformed value.
        /// </summary>
        protected void demoRateCheck()
        {
            if(mGashaRateSet == true) return;

            int aExp = 5;
            this.mGashaRateList.Clear();
            string aRate = getText("Gasha_DemoRate");
            if(string.IsNullOrEmpty(aRate) == false)
            {
                string[] aRates = aRate.Split(',');
                // Any other count, including a missing or empty text, falls through to the
                // built-in weights.
                if(aRates.Length == aExp)
                {
                    // 取得できた.
                    foreach(string aR in aRates)
                    {
                        mGashaRateList.Add(int.Parse(aR));
                    }
                    mGashaRateSet = true; // ガシャレート設定済.
                    return;
                }
            }

            // Default weights: 10, 30 and 60 for the 5-star case, then 30 and 70 for the 4-star
            // case.
            mGashaRateList.Add(10);
            mGashaRateList.Add(30);
            mGashaRateList.Add(60);
            mGashaRateList.Add(30);
            mGashaRateList.Add(70);
            mGashaRateSet = true; // ガシャレート設定済.
        }
        /// <summary>
        /// Integer Random.Range, so max itself is never returned.
        /// </summary>
        private int getRandom(int min ,int max)
        {
            return UnityEngine.Random.Range(min,max);
        }
        /// <summary>
        /// Picks the opening animation from the drawn cards. It also refills mGashaDemoCardList and
        /// resets the reveal counter. With no card of rarity 4 or more the result is
        /// anime4_Control. With one, a weighted roll chooses, and it may still pick a lesser
        /// opening. Null result data returns anime4_Control and leaves the card list untouched.
        /// </summary>
        protected eGashaDemoType dataDemoInitial()
        {
            if (this.mResultData == null) return eGashaDemoType.anime4_Control;

            eGashaDemoType aDemoId = eGashaDemoType.anime4_Control;

            mGashaDemoCardList.Clear();
            mGashaDemoCardCount = 0;
            if(this.mResultData != null)
            {
                if(this.mResultData.gachaResult != null)
                {
                    foreach(API_GachaMain.GachaResult aData in this.mResultData.gachaResult)
                    {
                        // Rareチェック.
                        int aRare = Present.GetRare(aData.category, aData.cardId);
                        // A 5-star card always selects the 5-star branch. The 4-star check below
                        // only upgrades from anime4, so a later 4-star card cannot downgrade an
                        // earlier 5-star choice.
                        if(aRare >= 5)
                        {
                            aDemoId = eGashaDemoType.anime1_Control;
                        }
                        if(aRare >= 4)
                        {
                            if(aDemoId == eGashaDemoType.anime4_Control)
                            {
                                aDemoId = eGashaDemoType.anime2_Control;
                            }
                        }

                        // Cards are queued in server order, which is the order execGashaCardDemo
                        // reveals them.
                        mGashaDemoCardList.Add(aData);
                    }

                    // Weights are loaded only now, after the cards are known to need them.
                    demoRateCheck();

                    switch(aDemoId)
                    {
                    default:
                        break;

                    case eGashaDemoType.anime1_Control:
                        {// ⭐⭐⭐⭐⭐/⭐4/⭐5. 
                            // Weighted pick over entries 0 to 2, which map to anime1, anime2 and
                            // anime4 in enum order. With the defaults MAX is 100 and the roll
                            // comes from Random.Range(0, 99), so it is 0 to 98. Below 10 gives
                            // anime1, below 40 gives anime2, and the rest give anime4. The running
                            // sum reaches MAX, which exceeds every roll, so one branch is always
                            // taken.
                            int MAX = (mGashaRateList[0] + mGashaRateList[1] + mGashaRateList[2]);
                            int aRoll = getRandom(0, (MAX - 1));

                            int aWork = 0;
                            for(int i=0;i < 3;i++)
                            {
                                aWork += mGashaRateList[(0 + i)];
                                if(aWork > aRoll)
                                {
                                    // Adding i to anime1_Control relies on anime1, anime2 and
                                    // anime4 being consecutive enum values.
                                    aDemoId = (eGashaDemoType)(eGashaDemoType.anime1_Control + i);
                                    break;
                                }
                            }
                        }
                        break;

                    case eGashaDemoType.anime2_Control:
                        {// ⭐⭐⭐⭐/⭐4. 
                            // Same scheme over entries 3 and 4. With the defaults 30 and 70, a
                            // roll below 30 keeps anime2 and anything higher gives anime4, the
                            // value after anime2.
                            int MAX = (mGashaRateList[3] + mGashaRateList[4]);
                            int aRoll = getRandom(0, (MAX - 1));

                            int aWork = 0;
                            for(int i=0;i < 2;i++)
                            {
                                aWork += mGashaRateList[(3 + i)];
                                if(aWork > aRoll)
                                {
                                    aDemoId = (eGashaDemoType)(eGashaDemoType.anime2_Control + i);
                                    break;
                                }
                            }
                        }
                        break;

                    case eGashaDemoType.anime4_Control:
                        break;
                    }
                }
            }
            return aDemoId;
        }

        /// <summary>
        /// もう一度引けるかのチェック
        /// </summary>
        public bool isCanNextGasha()
        {
            // Decides whether the result screen offers the draw-again button, checked against the
            // gacha list fetched after the draw. Returns false when no draw has been recorded.
            if(this.mLastGashaInfo == null) return false;

            // For a step gacha, the page with the same step gacha id is found, and mLastGashaInfo
            // is replaced with that page's current entry. The draw-again button, its cost and the
            // next draw then use the refreshed entry.
            if(this.mLastGashaInfo.isStepGasha())
            {
                // ステップガシャを確認.
                GashaData aFind
                    = this.mGashaDataList.Find((GashaData aFind2)=>{
                            if(aFind2.mInfo != null)
                            {
								if(!aFind2.mInfo.isStepGasha()) return false;
                                return (aFind2.mInfo.stepGachaId == this.mLastGashaInfo.stepGachaId) ? true : false;
                            }
                            return false;
                        });
                if(aFind == null) return false;

                mLastGashaInfo = aFind.mInfo;
            }
            else
            {
                // 複数回を確認.
                GashaData aFind
                    = this.mGashaDataList.Find((GashaData aFind2)=>{
                            if(aFind2.mInfo != null)
                            {
                                // For other gachas, the previous entry must still exist in the
                                // matching slot, compared by gacha id: the more slot when it
                                // dispensed more than one card, otherwise the once slot. Example:
                                // a 10-card draw of gacha 7 passes only if some page's mMoreGacha
                                // has gacha id 7.
                                if(mLastGashaInfo.dischargeNumber > 1)
                                {// 複数回.
                                    if(aFind2.mMoreGacha != null)
                                    {
                                        return (aFind2.mMoreGacha.gachaId == this.mLastGashaInfo.gachaId) ? true : false;
                                    }
                                }
                                else
                                {// 一回.
                                    if(aFind2.mOnceGacha != null)
                                    {
                                        return (aFind2.mOnceGacha.gachaId == this.mLastGashaInfo.gachaId) ? true : false;
                                    }
                                }

                                return false;
                            }
                            return false;
                        });
                if(aFind == null) return false;
            }

            return true;
        }

        /// <summary>
        /// True while the gacha tutorial step is not cleared, or always while the debug flag is
        /// set. It turns on the automatic draw, skips the confirmation and turns off the swipe
        /// position check.
        /// </summary>
        public bool isGashaTutorial()
        {
            if(mDbg_Tutorial == true) return true; // < Dbg
            return SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.GASHA_CLEAR) == false;
        }

        //-----------------------------------------------
        //-----------------------------------------------
        //-----------------------------------------------
        //-----------------------------------------------
        //-----------------------------------------------
        #region Button.Event.
        //-----------------------------------------------
        // .Btn.Event.
        public void onBtnEvent_Swaip(CmnSwipe.eDirection aH, CmnSwipe.eDirection aV, Vector3 aEndPos)
        {
            Present.dbgLog(" [Btn] : onBtnEvent_Swaip");
            // Only the horizontal direction matters, and only on Top. A left swipe acts as the
            // right arrow and a right swipe as the left arrow, both through the shared button
            // lock.
            switch(aH)
            {
            default:
                break;
            case CmnSwipe.eDirection.Left:
                if(mStatus == eStatus.Top)
                {
                    onBtnEvent_Gacha_ArrowR();
                }
                break;
            case CmnSwipe.eDirection.Right:
                if(mStatus == eStatus.Top)
                {
                    onBtnEvent_Gacha_ArrowL();
                }
                break;
            }
        }

        /// <summary>
        /// Unity button handlers. Each only forwards to execButtonEvent, so the lock and sounds are
        /// applied in one place.
        /// </summary>
        public void onBtnEvent_GachaOneButton()
        {
            execButtonEvent(eBtnEvent.GashaOneButton);
        }
        public void onBtnEvent_GachaTwo_OnceButton()
        {
            execButtonEvent(eBtnEvent.GachaTwo_OnceButton);
        }
        public void onBtnEvent_GachaTwo_MoreButton()
        {
            execButtonEvent(eBtnEvent.GachaTwo_MoreButton);
        }
        /// <summary>
        /// Has the signature UIManager.SetButtonEvent expects; uiSetup registers it for the
        /// result's draw-again button. It returns null.
        /// </summary>
        private System.Object onBtnEvent_GachaResult_MoreButton(GameObject target, System.Object cbParam)
        {
            execButtonEvent(eBtnEvent.GachaResult_MoreButton);
            return null;
        }
        public void onBtnEvent_Gacha_ArrowL()
        {
            execButtonEvent(eBtnEvent.Gacha_ArrowL);
        }
        public void onBtnEvent_Gacha_ArrowR()
        {
            execButtonEvent(eBtnEvent.Gacha_ArrowR);
        }
        public void onBtnEvent_Gacha_Detail()
        {
            Present.dbgLog(" [Btn] : onBtnEvent_Gacha_Detail");
            execButtonEvent(eBtnEvent.Gacha_Detail);
        }
        public void onBtnEvent_Gacha_Tokutei()
        {
            Present.dbgLog(" [Btn] : onBtnEvent_Gacha_Tokutei");
            execButtonEvent(eBtnEvent.Gacha_Tokutei);
        }

        /// <summary>
        /// Leaves the result screen for Top. It is ignored while a tutorial draw is finishing. The
        /// page is rebuilt inside ChangeData so UpdateScene skips banner polling meanwhile, and the
        /// rebuild is forced after a step gacha because its page data may have changed. mLockReturn
        /// is cleared on every path except the tutorial early return.
        /// </summary>
        public void onBtnEvent_GachaResult_Return_Exec()
        {
            if(mTutorialGashaFlagExec)
            {
                return;
            }

            if(mStatus == eStatus.Result)
            {
                // Hides any tutorial overlay the result step may have shown before Top is redrawn.
                SingletonGO<TutorialManager>.Instance.DispOffOutGame();

                this.mStep = eStep.ChangeData;

                this.setStatus(eStatus.Top);
                SoundPlayer.CANCEL();
                uiUpdate(this.mLastGashaInfo != null && this.mLastGashaInfo.isStepGasha());

                // ページスワイプを有効に.
                setSwaipEnabled(true);

                this.mStep = eStep.Running;
            }

            mLockReturn = false;
        }

        /// <summary>
        /// Delays the return by 0.3 seconds. mLockReturn keeps repeated taps from queuing more than
        /// one delayed call until that call clears it.
        /// </summary>
        private System.Object onBtnEvent_GachaResult_Return(GameObject target, System.Object cbParam)
        {
            if(mTutorialGashaFlagExec)
            {
                return null;
            }

            if(!mLockReturn)
            {
                // 少し待ってから戻る
                Invoke("onBtnEvent_GachaResult_Return_Exec",0.3f);
                mLockReturn = true;
            }
            return null;
        }

        //-----------------------------------------------
        /// <summary>
        /// ボタンロック用.
        /// </summary>
        protected bool mBtnEventLock = false;

        //-----------------------------------------------
        protected void execButtonEvent(eBtnEvent aType)
        {
            // Central handler. An event is dropped while mBtnEventLock is set. Otherwise the lock
            // is taken and its release scheduled after 0.5 seconds before acting, so two quick
            // taps act once. Other code also sets the lock, such as setStatus on Top and the
            // unlock dialogs.
            if(isButtonEventLock() == true)
            {
                Present.dbgLog(" [execButtonEvent] : Lock > {0} ", aType.ToString());
                return;// Lock.
            }
            mBtnEventLock = true;
            gashaButtonLockRelease(0.5f);

            LocalizedTextMapper aTxtMap = Singleton<LocalizeManager>.GetInstance().TextMapper;

            switch(aType)
            {
            // Arrows move one page with wrap-around; see uiUpdate_GashaNextPage.
            case eBtnEvent.Gacha_ArrowL:
                SoundPlayer.OK();
                uiUpdate_GashaNextPage(false);
                break;
            case eBtnEvent.Gacha_ArrowR:
                SoundPlayer.OK();
                uiUpdate_GashaNextPage(true);
                break;
            case eBtnEvent.Gacha_Tokutei:
                // １.ウインドウ表示.
                {
                    SoundPlayer.OK();
                    // The web view reports only its Closed callback. Swipe stays off until
                    // onClosedInfomationDialog turns it back on.
                    DialogBase aVS = CmnDialogUtil.CreateWebview(onClosedInfomationDialog
                        ,MenuDefine.GetSpecifiedLawURL()
                        , aTxtMap.GetText("10.WebView_Title_SpecifiedLaw"));
                    aVS.SetCallbackFilter(1 << (int)DialogBase.CallbackType.Closed);
                    aVS.StartDisplay();
                }
                // ２.スワイプを無効.
                setSwaipEnabled(false);
                SoundPlayer.OK();
                break;
            case eBtnEvent.Gacha_Detail:
                {
                    // Detail URL is the base gacha info URL followed by the current page's
                    // webviewSpaceId.
                    string aURL = (MenuDefine.GetGashaInfoBaseURL()
                                    + mNowGashaSingleInfo.webviewSpaceId);
                    AppDbg.Debug.Log("[ Gacha Detail Url] => " + aURL);
                    DialogBase aVS = CmnDialogUtil.CreateWebview(onClosedInfomationDialog
                        ,aURL
                        , aTxtMap.GetText("10.WebView_Title_GashaInfo"));
                    aVS.SetCallbackFilter(1 << (int)DialogBase.CallbackType.Closed);
                    aVS.StartDisplay();
                }
                // ２.スワイプを無効.
                setSwaipEnabled(false);
                SoundPlayer.OK();
                break;
            // In the two-button layout the left button draws the page's once entry and the right
            // one its more entry. The single button draws the representative entry.
            case eBtnEvent.GachaTwo_MoreButton:
                SoundPlayer.OK();
                gashaPreliminaryCheck(mNowGashaMoreInfo);
                break;
            case eBtnEvent.GachaTwo_OnceButton:
                SoundPlayer.OK();
                gashaPreliminaryCheck(mNowGashaOnceInfo);
                break;
            case eBtnEvent.GashaOneButton:
                SoundPlayer.OK();
                gashaPreliminaryCheck(mNowGashaSingleInfo);
                break;

            // リザルト内の「もう一度回す」ボタン
            case eBtnEvent.GachaResult_MoreButton:
                // Draws the entry recorded by the previous draw. isCanNextGasha may already have
                // replaced it with the refreshed step entry.
                SoundPlayer.OK();
                gashaPreliminaryCheck(mLastGashaInfo);
                break;
            }
        }

        //-----------------------------------------------
        protected bool isButtonEventLock()
        {
            return mBtnEventLock;
        }
        /// <summary>
        /// Target of the Invoke by name in gashaButtonLockRelease.
        /// </summary>
        protected void waitGashaButtonLockReleaseExec()
        {
            mBtnEventLock = false;
        }
        protected void gashaButtonLockRelease(float aWaitSec)
        {
            // A wait of exactly 0 releases at once. Any other wait releases later through Invoke,
            // so when several releases are pending, the earliest one frees the lock before the
            // later ones are due.
            if(aWaitSec == 0.0f)
            {
                mBtnEventLock = false;
                return;
            }
            Invoke("waitGashaButtonLockReleaseExec", aWaitSec);
        }
        #endregion.

        //-----------------------------------------------
        // .Button Event.
        private System.Object onClosedInfomationDialog(DialogBase instance, DialogBase.CallbackType status, System.Object[] cbParam)
        {
            // Only the Closed callback turns swipe back on, and setSwaipEnabled turns it on only
            // while on Top.
            if (status == DialogBase.CallbackType.Closed)
            {
                setSwaipEnabled(true);
            }
            return null;
        }

        /// <summary>
        /// ガシャ直前のチェック.
        /// </summary>
        public void gashaPreliminaryCheck(API_GetGachaList.GachaInfo aInfo)
        {
            // Null info does nothing. Otherwise the entry is recorded as the last draw before any
            // dialog opens, because the result screen and draw-again read it. The method then
            // either draws at once in the tutorial or asks for confirmation.
            if(aInfo == null) return;

            mLastGashaInfo = aInfo;

            // << ガシャCallBack >>
            System.Action actCancel = ()=>{
                SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);
                SoundPlayer.CANCEL();
                setSwaipEnabled(true);
            };
            // Opens the shop sub-scene. When it ends, EndSubSceneNotify refreshes the balance
            // display.
            System.Action actGoShop = ()=>{
                SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);
                SoundPlayer.OK();
                Present.dbgLog(" Gasha >>>>>>> Shop !!!");
                EntrySubScene<ShopMain>((object)"Out", null);
            };
            // Second dialog for a shortfall in paid currency, offering the shop. The No answer
            // behaves like cancel.
            System.Action actCheckShop = ()=>{
                SoundPlayer.CANCEL();
                SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);
                SingletonGO<CommonWindow>.Instance.SetUp(getText("Gasha_ExecCostErrorTitle")
                                                        ,getText("Gasha_ExecCostError2Shop" , aInfo.getCostName())
                                                        ,getText("Gasha_No")
                                                        ,getText("Gasha_Yes")
                                                        ,()=>{ actCancel(); }
                                                        ,()=>{ actGoShop(); }
                                                        ,true
                                                        ,false
                                                        ,true
                                                        ,true);
            };
            // The cost check runs only after confirmation, so the balance is read at the moment of
            // drawing. On success the draw starts by gacha id. Otherwise an error dialog appears,
            // whose OK leads to the shop offer for paid currency and to a plain cancel for any
            // other cost type.
            System.Action actExec = ()=>{
                SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);
                SoundPlayer.OK();
                if(isExecGashaCost(aInfo) == true)
                {
                    execGasha(aInfo.gachaId);
                }
                else
                {
                    System.Action okAction = actCancel;
                    switch(aInfo.getCostType())
                    {
                    default:
                        okAction = actCancel;
                        break;
                    case API_GetGachaList.eCostType.PayingPoint:
                        okAction = actCheckShop;
                        break;
                    }

                    SingletonGO<CommonWindow>.Instance.SetUp(getText("Gasha_ExecCostErrorTitle")
                                                            ,getText("Gasha_ExecCostError" , aInfo.getCostName())
                                                            ,getText("Gasha_Ok")
                                                            ,()=>{ okAction(); }
                                                            ,true
                                                            ,false
                                                            ,true
                                                            ,true);
                }
            };
            // << ガシャCallBack >>

            if(isGashaTutorial() == true)
            {
                // チュートリアル中自動実行.
                actExec();
                // チュートリアルマネージャへ通知.
                SingletonGO<TutorialManager>.Instance.DispOffOutGame();
            }
            else
            {
                // Free entries use their own confirmation text. The text gets the name, cost name,
                // cost and dispensed count as format arguments.
                string aExp = (aInfo.cost < 1) ? ("Gasha_ExecInfoFree") : ("Gasha_ExecInfo");

                SingletonGO<CommonWindow>.Instance.SetUp(getText("Gasha_ExecTitle")
                    ,getText(aExp ,aInfo.name , aInfo.getCostName() , aInfo.cost , aInfo.dischargeNumber)
                    ,getText("Gasha_No")
                    ,getText("Gasha_Yes")
                    ,()=>{ actCancel(); }
                    ,()=>{ actExec(); }
                    ,true
                    ,false
                    ,true
                    ,true);
                // ページスワイプを無効に.
                setSwaipEnabled(false);
            }
        }
        //-----------------------------------------------

        //-----------------------------------------------
        // .DataFlow.

        // 遅延実行用
        private int mWaitGashaId = -1;

        /// <summary>
        /// Polls every 0.5 seconds until every demo prefab is loaded and ready, then starts the
        /// draw stored in mWaitGashaId.
        /// </summary>
        public void execGasha_Wait()
        {
            if (isStandbyDemoDic())
            {
                Present.dbgLog(" Call >> execGasha");
                execGasha(mWaitGashaId);
            }
            else
            {
                Present.dbgLog(" Call >> >> execGasha_Wait");
                Invoke("execGasha_Wait", 0.5f);
            }
        }

        /// <summary>
        /// Starts a draw. The loading indicator stays up until execGashaApiAftter ends it after the
        /// demo starts. Long-press details on result cards are turned off here and turned on again
        /// on the result screen. If the demo prefabs are not ready, the draw id is stored and
        /// retried by execGasha_Wait.
        /// </summary>
        public void execGasha(int aGasyaId)
        {
            // ガシャの引いた時ローディングを起動
            LocalSystem<NowLoading>.Instance.StartLoading_S();

            isDetailDisp = false;

            if (!isStandbyDemoDic())
            {
                // 演出の準備ができていないので待たせる
                mWaitGashaId = aGasyaId;
                Present.dbgLog(" Call >> execGasha_Wait");
                Invoke("execGasha_Wait", 0.5f);
                return;
            }

            // UserDataアップデート.
            CoroutineManager.Serializer aSeri = CoroutineManager.BeginSerializer();
            // The chain runs the draw API, then, only when a result arrived, a fresh gacha list,
            // then execGashaApiAftter. AccessSerializer_GachaMain clears mResultData first, so a
            // failed draw leaves it null and nothing after the draw runs.
            aSeri.Add(
                CoroutineManager.Coroutine(()=>{
                    return AccessSerializer_GachaMain(aSeri, aGasyaId);
                }
                , (object dummy)=>{
                    if(this.mResultData != null)
                    {
                        // Gasha Main is End.
                        AppDbg.Debug.Log("[GachaMain] is End");

                        CoroutineManager.Serializer aSeri2 = CoroutineManager.BeginSerializer();
                        // ガシャ情報リクエスト.
                        aSeri2.Add(
                            CoroutineManager.Coroutine(()=>{
                                // The list is fetched again so that isCanNextGasha and the next
                                // Top page see the state after this draw.
                                return AccessSerializer_GachaList(aSeri);
                            }
                            , (object dummy2)=>{
                                // UserDataアップデート完了.
                                AppDbg.Debug.Log("[GachaList] is End");

                                execGashaApiAftter();
                        
                                return null;
                            })
                        );
                        aSeri2.AsStart();
                    }
                    return null;
                })
            );
            aSeri.AsStart();
        }        

        /// <summary>
        /// Calls itself again every 0.1 seconds while the tutorial manager has an API call running.
        /// It then clears mTutorialGashaFlagExec and reports the tutorial completion event to the
        /// Adjust SDK.
        /// </summary>
        public void gashaTutorialEndCheck()
        {
            // チュートリアルマネージャがビジーならば終了まで待つ.
            if(SingletonGO<TutorialManager>.Instance.IsCallApi)
            {
                Invoke("gashaTutorialEndCheck", 0.1f);
                return;
            }
            mTutorialGashaFlagExec = false;
            // チュートリアル終了処理
            global::com.adjust.sdk.Adjust.SetTutorialEvent();
            Present.dbgLog(" [gashaTutorialEndCheck] End Of Tutorial ");
        }

        /// <summary>
        /// Opening animation played by execGashaApiAftter_APart2.
        /// </summary>
        public eGashaDemoType mDemoAPart2;

        /// <summary>
        /// Plays mDemoAPart2 through playDemo, with a custom start that plays from its start label.
        /// A click sets mDemoStop unless an API wait or a tutorial draw is in progress. The end
        /// action calls whatever mGashaDemoClickAction holds at that moment.
        /// </summary>
        public void execGashaApiAftter_APart2()
        {
            System.Action aEnterAction = new System.Action(
                ()=>{
                    this.mGashaDemoClickAction = ()=>{
                        if((! mDemoApiWait) && (mTutorialGashaFlagExec == false)) mDemoStop = true;// demo停止
                    };

                    bool aDemoSet = playDemo(mDemoAPart2,  ()=>{
                            this.mGashaDemoClickAction();
                        }, -1, (Script_SpriteStudio_Root aCmp)=>{
                            if(aCmp)
                            {
                                aCmp.AnimationPlay(
                                        -1,
                                        -1,
                                        0,
                                        0.0f,
                                        Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
                                        getGashaAPartLabel(mDemoAPart2,false),
                                        0,
                                        string.Empty
                                        ,int.MaxValue);
                            }
                        }
                    );
                });
            aEnterAction();
        }

        /// <summary>
        /// Second half of a draw, after the draw and list APIs. A tutorial draw marks the gacha
        /// tutorial cleared, schedules the end check and flags the tutorial result. User data is
        /// then refreshed with flag 5u. After that the drawn cards are matched, the BGM switched,
        /// Production entered and the demo started.
        /// </summary>
        public void execGashaApiAftter()
        {
            AppDbg.Debug.Log("[execGashaApiAftter] Call");

            // <<< チュートリアルなら最初のガシャから当たったことにする.
            if(isGashaTutorial() == true)
            {
                SingletonGO<TutorialManager>.Instance.SetGashaClear(); // クリア.
                Invoke("gashaTutorialEndCheck", 0.1f);
                mTutorialGashaFlagExec = true;
                mTutorialGashaResult = true;
            }
            // <<<

            mDemoApiWait = true;
            SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(5u);// UP
            CoroutineManager.Serializer aSeri = CoroutineManager.BeginSerializer();
            aSeri.Add(
                CoroutineManager.Coroutine(()=>{
                    // User data must be current before matching, because the matched CardData come
                    // from the refreshed card list.
                    return SingletonGO<UserDataManager>.Instance.GetDataSerializer(aSeri, 5u, false);
                }
                , (object dummy2)=>{
                    //---------------------
                    // リザルトページ.から戻っても取得しているカードが生成されるのを防止
                    int aResultLen = this.mResultData.gachaResult.Length;
                    // Each drawn card is matched to the newest owned card with the same id and
                    // category at level 1 and 0 exp, taken from a list sorted by index, highest
                    // first. Each match is removed from the list, so two identical draws get two
                    // different owned cards. Example: indices 12 and 15 both match; 15 is taken
                    // and 12 is left for the next identical draw.
                    List<CardData> aAllCardList = CardParamUtil.GetCardListAll();
                    aAllCardList.Sort(new Comparison<CardData>(
                                (CardData a , CardData b)=>
                                {
                                    return b.index - a.index ;
                                }));
                    this.mResultCardDataList.Clear();
                    foreach(API_GachaMain.GachaResult aData in this.mResultData.gachaResult)
                    {
                        if(aData == null) continue;

                    foreach(var aCard in aAllCardList)
                        {
                            // 未取得扱のカードを取得
                            if((aData.cardId == aCard.cardId) && (aData.category == aCard.category) && (aCard.level == 1) && (aCard.exp == 0))
                            {
                                // The removal inside the foreach is followed at once by break, so
                                // the enumeration never continues after the list changed.
                                aAllCardList.Remove(aCard);
                                this.mResultCardDataList.Add(aCard);
                            break;
                            }
                        }
                    }
                    //---------------------

                    // 演出再生:
                    SingletonGO<AppSoundManager>.GetInstance().StopBGM();
                    SingletonGO<AppSoundManager>.GetInstance().PlayBGM("BGM_BATTLE_EXBOSS");
                    // Production hides the gacha, result and banner roots, the footer and the Home
                    // canvases.
                    this.setStatus(eStatus.Production);
                    uiUpdate();

                    // < ここからガシャ演出 >
                    startDemo();

                    // ガシャの引いた時ローディングを終了
                    LocalSystem<NowLoading>.Instance.EndLoading_S();

                    mDemoApiWait = false;
                    return null;
                })
            );
            aSeri.AsStart();

            // The click action is set to do nothing until the first demo stage ends and
            // startDemo's end action installs one.
            this.mGashaDemoClickAction = ()=>{};

            // Stage 1 is the opening up to its stop label. startDemo passes this value to
            // playDemoStep.
            this.mDemoStep = 1;
        }

        /// <summary>
        /// Plays the opening in two stages. Stage 1 runs from _start to the chosen opening's stop
        /// label, and when it ends it installs a click action. The next click starts stage 2, from
        /// the start label to _end, after which the card reveal begins. A click during stage 2 ends
        /// it early through mDemoStop. Nothing plays when the draw returned no cards.
        /// </summary>
        private void startDemo()
        {
            bool aPlayEnd = false;
            if(this.mResultData != null)
            {
                if(this.mResultData.gachaResult.Length > 0)
                {

                // State (Demo) 分岐判定. ==>
                //      ５レアが入っている.
                //      ４レアが入っている.
                //      ５レアも４レアも入っていない.
                eGashaDemoType aDemo = dataDemoInitial();

                    aPlayEnd = playDemoStep(aDemo, new System.Action(()=>
                    {
                        mGashaDemoClickAction = ()=>
                        {
                            // The mDemoStep check lets only the first click start stage 2. Later
                            // clicks reach the stop action installed just below.
                            if(this.mDemoStep == 1)
                            {
                                mDemoStep = 2;
                                playDemoStep(aDemo, ()=>{
                                    // << カードが出現する演出.
                                    execGashaCardDemo();
                                        },-1
                                        , mDemoStep
                                        );

                                this.mGashaDemoClickAction = ()=>{
                                    // The stop applies only when no API wait is pending and no
                                    // tutorial draw is finishing. The stage end then still runs
                                    // its end action, so the reveal follows.
                                    if((! mDemoApiWait) && (mTutorialGashaFlagExec == false)) mDemoStop = true;// demo停止
                                };
                            }
                        };
                    }),-1,this.mDemoStep);
                }
            }//< if(this.mResultData != null)
        }

        /// <summary>
        /// Card bill component of the card being revealed, replaced for each card.
        /// </summary>
        private UIPartsBillChild mEventCmp = null;

        /// <summary>
        /// Reveals the drawn cards one at a time. Each card's animation ends by calling this method
        /// again, which advances mGashaDemoCardCount. A click during the reveal runs the finish
        /// action and skips the remaining cards. When every card has been shown, the finish action
        /// runs directly.
        /// </summary>
        public void execGashaCardDemo()
        {
            Present.dbgLog(" [execGashaCardDemo] >> {0} / {1} " , mGashaDemoCardCount , mGashaDemoCardList.Count);

            // The finish action hides the demo, restores the home BGM and enters Result. It does
            // nothing while mTutorialGashaFlagExec is set.
            this.mGashaDemoClickAction = ()=>{
                if(mTutorialGashaFlagExec == false)
                {
                    // チュートリアル中は強制プレイしている為処理は行わない.
                    // ガシャのカード出現演出が終わったので、OFFする.
                    offDemo();

                    // カジノBGM:
                    SingletonGO<AppSoundManager>.GetInstance().StopBGM();
                    // ｶｼﾞﾉBGMからﾎｰﾑBGMは戻す.
                    if(mHome) mHome.PlayHomeBGM();
                    this.setStatus(eStatus.Result);
                    uiUpdate();
                }
            };

            if(mGashaDemoCardCount >= mGashaDemoCardList.Count)
            {
                // もう演出するカードがないので終了.
                this.mGashaDemoClickAction();
                return;
            }
            API_GachaMain.GachaResult aInfo = mGashaDemoCardList[mGashaDemoCardCount];

            // Demo Anime Select
            eGashaDemoType aAnim = eGashaDemoType.card_get_01_Control;
            // Rarity 5 or more uses card_get_03, exactly 4 uses card_get_02, and anything lower
            // uses card_get_01. Example: a rarity 3 card plays card_get_01_Control.
            int aRare = Present.GetRare(aInfo.category, aInfo.cardId);
            if(aRare >= 5)
            {
                aAnim = eGashaDemoType.card_get_03_Control;
            }
            else if(aRare == 4)
            {
                aAnim = eGashaDemoType.card_get_02_Control;
            }
            else
            {
                aAnim = eGashaDemoType.card_get_01_Control;
            }

            // The new flag reaches the first AnimationPlay argument through playDemoInfo: 1 for a
            // new card, 0 otherwise.
            int aNewIcon = aInfo.newFlag ? 1 : 0;

            GameObject aParent =
                playDemoInfo(aAnim , ()=>{execGashaCardDemo();} , aNewIcon);
            // The counter advances only when playDemoInfo returned an object, meaning the
            // animation actually started.
            if(aParent)
            {
                string aPrefabPath = getGashaCardPath(aAnim) + "/UI_Parts_Bill_Child";
                FindActionDirect(aParent,"UI_Parts_Bill_Child",(GameObject aFind)=>{
                        // The bill child that uiSetup loaded into each card reveal is filled with
                        // the drawn card's category and id, and its button is disabled.
                        mEventCmp = new UIPartsBillChild(aFind.transform);

                        CardData aResult = new CardData();
                        aResult.category = aInfo.category;
                        aResult.cardId = aInfo.cardId;

                        mEventCmp.SetDetail(aResult);
                        mEventCmp.SetButtonEnabled(false);
                        // Rarity 5 or more plays the high-rarity opening sound, anything lower the
                        // low-rarity one.
                        if(aRare >= 5)SoundPlayer.SE("Gasya_Open_HR");else SoundPlayer.SE("Gasya_Open_LR");// SE.
                 });

                mGashaDemoCardCount++;
            }
        }

		/// <summary>
		/// Instance shortcut for the static GetText.
		/// </summary>
		public string getText(string aKey, params object[] args)
		{
            return GetText(aKey, args);
		}
		/// <summary>
		/// Looks up a localized text under the 1300. prefix and formats it with args. The text
		/// mapper is fetched on first use and cached in the static mTextMap. A missing or empty
		/// text gives an empty string. Example: GetText("Gasha_Ok") reads the key 1300.Gasha_Ok.
		/// </summary>
		public static string GetText(string aKey, params object[] args)
		{
			string aStr = string.Empty;

			if(mTextMap == null)
			{
				mTextMap = Singleton<LocalizeManager>.GetInstance().TextMapper;
			}

			if(mTextMap != null)
			{
				aStr = mTextMap.GetText("1300." + aKey);
			}

			if((! string.IsNullOrEmpty(aStr)) && aStr != string.Empty)
			{
				return string.Format(aStr, args);
			}
			return string.Empty;
		}

        /// <summary>
        /// Static cache shared by every instance, set on the first GetText call.
        /// </summary>
        public static LocalizedTextMapper mTextMap;
        //-----------------------------------------------
        #region Update.

        private bool isParentButtonCheck(GameObject aThis, int count)
        {
            // Walks from the hit object up through its parents and returns true on the first
            // object with a Button. It checks count objects, the object itself included. Example:
            // count 3 checks the object, its parent and its grandparent.
            GameObject aObj = aThis;
            for (int i = 0; i < count; i++)
            {
                if(aObj == null)
                {
                    return false;
                }
                Button aComponent = aObj.GetComponent<Button>();
                if(aComponent)
                {
                    // ボタンコンポーネントを発見
                    return true;
                }

                aObj = (aObj.transform.parent != null)?((aObj.transform.parent.gameObject)):(null);
            }
            // カウント内にボタンコンポーネントを発見できなかった
            return false;
        }

        /// <summary>
        /// Handed to CmnSwipe as its position check. It raycasts all UI at aPos and returns false
        /// during the tutorial, or when any hit is within two levels below a Button. Otherwise it
        /// returns true.
        /// </summary>
        private bool checkClickPos(Vector3 aPos)
        {
            PointerEventData aPointerEventData = new PointerEventData( EventSystem.current );
            aPointerEventData.position = aPos;
            List<RaycastResult> aRaycastResultList = new List<RaycastResult>();
            EventSystem.current.RaycastAll( aPointerEventData, aRaycastResultList );

            if(isGashaTutorial())
            {
                // チュートリアル中の場合は共通の挙動をキャンセルする.
                return false;
            }

            foreach(RaycastResult aHitObj in aRaycastResultList)
            {
                if(isParentButtonCheck(aHitObj.gameObject, 3))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Disabling always applies. Enabling applies only on Top, so a dialog closing on another
        /// screen does not turn swipe back on. Does nothing before uiSetup has added the component.
        /// </summary>
        public void setSwaipEnabled(bool enable)
        {
            if(this.mCmpSwaip == null) return;

            if(enable == true)
            {
                if(this.mStatus == eStatus.Top)
                {
                    this.mCmpSwaip.enabled = enable;
                }
            }
            else
            {
                this.mCmpSwaip.enabled = enable;
            }
        }

        #endregion.
        //-----------------------------------------------
        //-----------------------------------------------
        //-----------------------------------------------
        #region Main.

        //-----------------------------------------------
        // .(Mono) / Core.
        protected override void StartScene()
        {
            // The start chain fades out, fetches the gacha list, loads the canvas under the parent
            // of UIRootMain, wires it up, enters Top and fades in. It then marks Running and makes
            // Home interactable. Top is entered after the list call, so uiUpdate_GashaInitial can
            // find the requested page.
            gameObject.name = "Gasha";

            SingletonGO<BatchManager>.Instance.IsBatchGasha = false;
            mHome = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>(false);
            // Home's back button is routed to OnBackButton while this scene is open.
            mHome.SetBackBtnHandler(OnBackButton);

            // ユーザーデータ更新フラグオン
            SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(1u);

            // Sprite loader shared by every GashaTitleReader. DestroyScene clears it.
            this.mSpriteLoadSys = new ActionSystemUI.ActionUI_SpriteLoadSystem();
            //-------------------------------------------------------------------
            CoroutineManager.Serializer aSeri = CoroutineManager.BeginSerializer();
            aSeri = aSeri.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true));
            aSeri = AccessSerializer_GachaList(aSeri);
            aSeri
                .Add(
                    CoroutineManager.Coroutine(()=>{
                        return ResourceLoader.LoadPrefab(GASHA_BUNDLE
                                ,"UI_Canvas_Gasha"
                                ,SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent
                                ,true);
                    }
                    ,(object obj)=>{
                        // uiSetup must run before setStatus, because entering Top and uiUpdate use
                        // the parts it finds.
                        uiSetup(obj as GameObject);
                        this.setStatus(eStatus.Top);
                        uiUpdate();
                        return null;
                    })
                )
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false)
                    ,(object dummy)=>
                    {
                        // Running turns on banner polling in UpdateScene.
                        this.mStep = eStep.Running;
                        //-----------------------------------------------

                        Home aHome = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>(false);
                        if(aHome)
                        {
                            aHome.SetInteractableHomeAll(true);
                        }

                        SingletonGO<TutorialManager>.Instance.DispOffOutGame();

                        return null;
                    }
                );
            aSeri.AsStart();
        }

        /// <summary>
        /// When the shop closes, refreshes the balance display of the visible screen: the result's
        /// own panel for the last drawn entry, or the Top panel for the current page. A destroy
        /// notification with no sub-scene exits this scene.
        /// </summary>
        protected override void EndSubSceneNotify(
            SceneBase endScene,
            SceneBase.EndStatus endStatus,
            System.Object resultParam)
        {
            if((endScene != null) && (endScene is ShopMain))
            {
                if(this.mStatus == Gasha.eStatus.Result)
                {
                    uiUpdate_GashaHaveCost(this.mLastGashaInfo , this.mResult.ObjHaveCost);
                }
                else
                {
                    uiUpdate_GashaHaveCost(null , null);
                }
            }

            if(endStatus != SceneBase.EndStatus.Destroy) return;
            if(endScene != null) return;

            if(resultParam == null)
            {
                Exit( null );
                return;
            }

            Exit(null);
        }

		/// <summary>
		/// Runs Exit as a step of a serializer named EndScene instead of inline.
		/// </summary>
		private void EndScene(object resultParam)
		{
			CoroutineManager.Serializer aSeri = CoroutineManager.BeginSerializer();
			aSeri
			.Add(
				new System.Func<object>(()=>{
					Exit(resultParam);
					return null;
				})
			);
			aSeri.AsStart("EndScene");
		}

        /// <summary>
        /// Ends the out-game tutorial and destroys the canvas, the demo camera and the sprite
        /// loader's data.
        /// </summary>
        protected override void DestroyScene()
        {
            SingletonGO<TutorialManager>.Instance.EndOutGame();

            // コンポーネントデストロイ.
            GameObject.Destroy(mCanvasRoot);
            mCanvasRoot = null;
            if(this.mSpriteLoadSys != null) this.mSpriteLoadSys.ClearSpriteLoadSystem();
            this.mSpriteLoadSys = null;
            if(mSSCam)
            {
                GameObject.Destroy(mSSCam);mSSCam = null;
            }
        }

        /// <summary>
        /// Fades out and in, then destroys this component once the fade-in has finished.
        /// </summary>
        public void backScene()
        {
            SingletonGO<TutorialManager>.Instance.DispOffOutGame();

            CoroutineManager.Serializer aSeri = CoroutineManager.BeginSerializer();
            aSeri
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false)
                    ,(object dummy)=>
                    {
                        GameObject.Destroy(this);
                        return null;
                    }
                );
            aSeri.AsStart("DestroyScene : gasya");
        }

        /// <summary>
        /// Polls every 0.5 seconds until the demo prefabs are ready. It then hides the loading
        /// indicator that RequestCurrentDestroy showed and goes back.
        /// </summary>
        public void backScene_Wait()
        {
            if (isStandbyDemoDic())
            {
                LocalSystem<NowLoading>.Instance.EndLoading_S();
                Present.dbgLog(" Call >> backScene");
                backScene();
            }
            else
            {
                Present.dbgLog(" Call >> >> backScene_Wait");
                Invoke("backScene_Wait", 0.5f);
            }
        }

        /// <summary>
        /// Back handling by phase. On Initial or Top the scene leaves, first waiting for demo
        /// loading. In Production the current demo stage is stopped through mDemoStop. In Result it
        /// returns to Top. Always returns true.
        /// </summary>
        public override bool RequestCurrentDestroy()
        {
            switch(this.mStatus)
            {
            case eStatus.Initial:
            case eStatus.Top:
                if(false == isStandbyDemoDic())
                {
                    LocalSystem<NowLoading>.Instance.StartLoading_S();
                    Present.dbgLog(" Call >> >> backScene_Wait");
                    Invoke("backScene_Wait", 0.5f);
                }
                else
                {
                    backScene();
                }
                break;
            case eStatus.Production:
                // ガシャ演出再生中は戻るボタン押下で演出を終了
                mDemoStop = true;
                break;
            case eStatus.Result:
                // リザルト画面時は戻るボタンでTOPに戻る
                onBtnEvent_GachaResult_Return_Exec();
                break;
            }
            return true;
        }

        /// <summary>
        /// Home's back button handler. Returns true on Initial, and on Production after running the
        /// current demo click action, which advances or skips the demo. Top and Result return null.
        /// </summary>
        private System.Object OnBackButton(GameObject target, System.Object[] cbParams )
        {
            switch (this.mStatus)
            {
            case eStatus.Initial:
                return true;
            case eStatus.Top:
                break;
            case eStatus.Production:
                // デモ演出のスキップ実行
                if (this.mGashaDemoClickAction != null)
                {
                    this.mGashaDemoClickAction();
                }
                return true;
            case eStatus.Result:
                break;
            }

            return null;
        }
        //-----------------------------------------------
        // .Mono.
        //-----------------------------------------------

        protected void OnDemoClick()
        {
            // Listener of the demo hit button. It runs the current click action only when the left
            // mouse button is released in the same frame.
            AppDbg.Debug.Log("OnDemoClick");
            if (Input.GetKeyUp(KeyCode.Mouse0))
            {
                if (this.mGashaDemoClickAction != null)
                {
                    this.mGashaDemoClickAction();
                }
            }
        }

        protected override void UpdateScene()
        {
            // Each frame, on Top while Running, advances banner loading and fading for the current
            // page. In Production it checks whether the playing demo stage has ended.
            base.UpdateScene();
            switch(this.mStatus)
            {
            case eStatus.Initial:
                break;
            case eStatus.Top:
                if(this.mStep == eStep.Running)
                {
                    this.uiCheck_TopPageRead(mNowGashaNo);
                }
                break;
            case eStatus.Production:
                {
                    isDemoEndCheck();
                }
                break;
            case eStatus.Result:
                break;
            }
        }
        /// <summary>
        /// Opening stage: 1 for the part up to the stop label, 2 for the part after the click.
        /// </summary>
        private int mDemoStep = 0;

        //-----------------------------------------------
        private Zenlavan.EnhancedEnumerator ApiCallError_GachaMain(string result_info, int result_code)
        {
            // Draw API error handler. It ends the loading indicator. Code 121000 shows the
            // out-of-term text, and its OK refetches the list and force-rebuilds Top. That code
            // returns EnhancedEnumerator.NOP(); any other code returns null.
            LocalSystem<NowLoading>.Instance.EndLoading_S();

            string aErrorKey = string.Empty;
            switch(result_code)
            {
            case 121000:
                aErrorKey = "Gasha_OutOfTerm";
                break;
            }
            if(string.IsNullOrEmpty(aErrorKey) ==false)
            {
                SingletonGO<CommonWindow>.Instance.SetUp(
                    null,
                    getText(aErrorKey),
                    getText("Gasha_Ok"),
                    ()=>{
                        SoundPlayer.OK();
                        CoroutineManager.Serializer aSeri = CoroutineManager.BeginSerializer();
                        aSeri = AccessSerializer_GachaList(aSeri);
                        aSeri.Add(
                            CoroutineManager.Coroutine(()=>{
                                // Rebuilt inside ChangeData and forced, since the fresh list may
                                // have fewer pages.
                                this.mStep = eStep.ChangeData;
                                this.setStatus(eStatus.Top , true);
                                this.uiUpdate(true);
                                this.mStep = eStep.Running;
                                return null;
                            }
                            ));
                        aSeri.AsStart();
                    }
                    ,true
                    ,false
                    ,true
                    ,true);

                return Zenlavan.EnhancedEnumerator.NOP();
            }

            return null;
        }
        //-----------------------------------------------
        public CoroutineManager.Serializer AccessSerializer_GachaMain(CoroutineManager.Serializer serializer, int aGashaId)
        {
            // Cleared before the call so that execGasha's completion check sees null when no
            // result arrives.
            this.mResultData = null;

            // The API object is created now, but its coroutine runs only when the serializer
            // reaches this step.
            API_GachaMain aAPI = new API_GachaMain(
                    this.ApiCallComplete_GachaMain
                    , this.ApiCallError_GachaMain
                    , aGashaId
                        );
            return
                serializer.Add(
                    CoroutineManager.Coroutine(()=>{
                        return aAPI.CallCoroutine();
                    }));
        }
        private void ApiCallComplete_GachaMain(string result_info, int result_code, API_GachaMain.ResultData result)
        {
            // Kept for execGasha's completion check, execGashaApiAftter, the demo and the result
            // screen.
            this.mResultData = result;
            this.ApiCallAfter_GachaMain();
        }
        private void ApiCallAfter_GachaMain()
        {
        }

        //-----------------------------------------------

        //-----------------------------------------------
        private Zenlavan.EnhancedEnumerator ApiCallError_GetGachaList(string result_info, int result_code)
        {
            return null;
        }
        //-----------------------------------------------
        public CoroutineManager.Serializer AccessSerializer_GachaList(CoroutineManager.Serializer serializer)
        {
            // Shared by StartScene, the draw chain and the error retry. The completion handler
            // rebuilds every page.
            API_GetGachaList aAPI = new API_GetGachaList(
                    this.ApiCallComplete_GetGachaList
                    , this.ApiCallError_GetGachaList
                        );
            return
                serializer.Add(
                    CoroutineManager.Coroutine(()=>{
                        return aAPI.CallCoroutine();
                    }));
        }
        private void ApiCallComplete_GetGachaList(string result_info, int result_code, API_GetGachaList.ResultData result)
        {
            // Rebuilding replaces every GashaData, so mNowGashaNo may point at a different group
            // until Top is entered again.
            setSettingData(result);
            this.ApiCallAfter_GetGachaList();
        }
        private void ApiCallAfter_GetGachaList()
        {
        }
        //-----------------------------------------------
        //-----------------------------------------------
        //-----------------------------------------------

        #region UI Function.

        public class GashaButtonPartsNames
        {
            public string button;
            public string cost;
            public string costText;
            public string costIcon;
            public string count;
        }
        /// <summary>
        /// Indexed by eButtonSide: entry 0 names the left parts and entry 1 the right ones, all
        /// relative to mObjBtnTwo. The left side shows the once entry and the right side the more
        /// entry.
        /// </summary>
        public GashaButtonPartsNames[] buttonPartsNames = new GashaButtonPartsNames[2]
        {
            new GashaButtonPartsNames(){
                button = "UI_Parts_Btn_OK_Child_L",
                cost = "Cost_L",
                costText = "Cost_L/Text",
                costIcon = "Cost_L/Icon",
                count = "UI_Parts_Btn_OK_Child_L/Pos/Text"
            },
            new GashaButtonPartsNames(){
                button = "UI_Parts_Btn_OK_Child_R",
                cost = "Cost_R",
                costText = "Cost_R/Text",
                costIcon = "Cost_R/Icon",
                count = "UI_Parts_Btn_OK_Child_R/Pos/Text"
            }
        };

        #region Ui_Comp.
        /// <summary>
        /// Root of the loaded gacha canvas. uiSetup finds the other parts beneath it.
        /// </summary>
        private GameObject mCanvasRoot = null;
        private GameObject mObjGashaRoot = null;
        private GameObject mObjResultRoot = null;
        private GameObject mObjArrowRoot = null;
        private GameObject mObjBannerRoot = null;

        private GameObject mObjKakinNum = null;
        private Text mTextKakinNum = null;

        private GameObject mObjBtnOne = null;
        private GameObject mObjBtnTwo = null;
        private GameObject mObjBtnDetail = null;
        private GameObject mObjHaveCost = null;

        /// <summary>
        /// mObjCarouselSrc is the hidden template. mObjCarouselDis is the visible clone whose
        /// children are rebuilt as page pointers.
        /// </summary>
        private GameObject mObjCarouselSrc = null;
        private GameObject mObjCarouselDis = null;

        // Swipe カスタム
        private CmnSwipe mCmpSwaip = null;

        // 演出 カスタム
        private GameObject mSSCam = null;
        /// <summary>
        /// mSSCamView parents every demo prefab. mSSCamHit is the button that receives demo clicks
        /// and is shown only while a demo plays.
        /// </summary>
        private GameObject mSSCamView = null;
        private GameObject mSSCamHit = null;
        #endregion.

        #region Ui_Content.
        /// <summary>
        /// Template pointers and their spacing. 40 is used when either template is missing.
        /// pagePointerList holds one clone per page.
        /// </summary>
        private class GashaPagePointer
        {
            public GameObject srcPagePointer = null;
            public GameObject srcPagePointer2 = null;
            public float srcPagePointerDis = 40.0f;
            public List<GameObject> pagePointerList = new List<GameObject>();
        }
        private GashaPagePointer mPage = new GashaPagePointer();

        /// <summary>
        /// Result screen parts. listObject holds the grid slots in index order.
        /// </summary>
        private class GashaResult
        {
            public Text textMoreCost = null;
            public Text textTitle = null;
            public GameObject ObjMoreCost = null;
            public GameObject ObjBtnMore = null;
            public GameObject ObjBtnReturn = null;
            public GameObject ObjHaveCost = null;
            public List<GameObject> listObject = new List<GameObject>();
        }
        private GashaResult mResult = new GashaResult();
        #endregion.

        /// <summary>
        /// Wires the loaded canvas. It adds the swipe component, finds each part and hooks its
        /// button, and prepares the banner copy root, result slots and carousel clone. It then
        /// starts loading the demo camera and demo prefabs in the background. Returns false only
        /// for a null root; missing parts are skipped.
        /// </summary>
        public bool uiSetup(GameObject aRoot)
        {
            this.mCanvasRoot = aRoot;
            if(this.mCanvasRoot == null) return false;

            // The swipe callback, 30.0f and checkClickPos are passed to CmnSwipe.Initial.
            this.mCmpSwaip = this.mCanvasRoot.AddComponent<CmnSwipe>();
            if(this.mCmpSwaip)
            {
                this.mCmpSwaip.Initial((CmnSwipe.eDirection aH, CmnSwipe.eDirection aV, Vector3 aEndPos)=> {
                                                    onBtnEvent_Swaip(aH, aV, aEndPos);
                                  }
                                , 30.0f
                                , null
                                , checkClickPos);
            }

            // The banner template stays hidden. uiUpdate_CreateGashaNowPage places per-page copies
            // under TopImageRoot, a sibling given the template's position, scale and size.
            FindAction(this.mCanvasRoot,"BG_Banner/Banner",(GameObject aFind)=>{
                this.mObjBannerSrc = aFind;
                this.mObjBannerSrc.SetActive(false);

                this.mObjBannerCopyRoot = new GameObject();
                this.mObjBannerCopyRoot.name = "TopImageRoot";
                this.mObjBannerCopyRoot.transform.SetParent(this.mObjBannerSrc.transform.parent);

                RectTransform aRectSrc = this.mObjBannerSrc.GetComponent<RectTransform>();
                RectTransform aRectCpy = this.mObjBannerCopyRoot.AddComponent<RectTransform>();
                if((aRectSrc != null) && (aRectCpy != null))
                {
                    aRectCpy.localPosition = aRectSrc.localPosition;
                    aRectCpy.localScale    = aRectSrc.localScale   ;
                    aRectCpy.sizeDelta     = aRectSrc.sizeDelta    ;
                }
                });

            FindAction(this.mCanvasRoot , "UI_Layout_Gasha/Content /Hikenseki/Count/Text_Count",(GameObject aFind)=>{
                this.mObjKakinNum = aFind;
                this.mTextKakinNum = aFind.GetComponent<Text>();
                });

            FindAction(this.mCanvasRoot,"UI_Layout_Gasha/Content /Btn_One",(GameObject aFind)=>{
                this.mObjBtnOne = aFind;
                FindAction(mObjBtnOne,"UI_Parts_Btn_OK_Child",(GameObject aFind2)=>{
                    Button aButton = aFind2.GetComponent<Button>();
                    if(aButton)
                    {
                        aButton.onClick.AddListener(() => {
                            onBtnEvent_GachaOneButton();
                        });
                    }
                    });
                });

            FindAction(this.mCanvasRoot,"UI_Layout_Gasha/Content /Btn_Two",(GameObject aFind)=>{
                this.mObjBtnTwo = aFind;
                FindAction(mObjBtnTwo,"UI_Parts_Btn_OK_Child_L",(GameObject aFind2)=>{
                    Button aButton = aFind2.GetComponent<Button>();
                    if(aButton)
                    {
                        aButton.onClick.AddListener(() => {
                            onBtnEvent_GachaTwo_OnceButton();
                        });
                    }
                    });
                FindAction(mObjBtnTwo,"UI_Parts_Btn_OK_Child_R",(GameObject aFind2)=>{
                    Button aButton = aFind2.GetComponent<Button>();
                    if(aButton)
                    {
                        aButton.onClick.AddListener(() => {
                            onBtnEvent_GachaTwo_MoreButton();
                        });
                    }
                    });
                });

            FindAction(this.mCanvasRoot,"UI_Layout_Gasha/Content /Hikenseki",(GameObject aFind)=>{
                this.mObjHaveCost = aFind;
                });

            FindAction(this.mCanvasRoot,"UI_Layout_Gasha/Content /Btn_Detail",(GameObject aFind)=>{
                this.mObjBtnDetail = aFind;
                });

            FindAction(this.mCanvasRoot,"UI_Layout_Gasha/Content " , (GameObject aFind)=>{
                this.mObjGashaRoot = aFind;
                });

            FindAction(this.mCanvasRoot,"UI_Layout_Gasha/Content_Result" , (GameObject aFind)=>{
                this.mObjResultRoot = aFind;
                });
            FindAction(this.mCanvasRoot,"BG_Banner" , (GameObject aFind)=>{
                this.mObjBannerRoot = aFind;
                });

            mResult.listObject.Clear();
            if(this.mObjResultRoot)
            {
                // Indices 0 to 10 give the names _00 through _10. A missing slot is left out of
                // the list, so later slots move down one place.
                for(int i=0;i <= 10;i++)
                {
                    string aStr = Name_UI_GashaResultOne + string.Format("{0:00}" , i);
                    FindAction(this.mObjResultRoot,"Gride/" + aStr, (GameObject aFind)=>{
                        mResult.listObject.Add(aFind);
                        });
                }
                FindAction(this.mObjResultRoot,"Btn_Result/UI_Parts_Btn_Result_L",(GameObject aFind)=>{
                    this.mResult.ObjBtnMore = aFind;
                    Button aButton = aFind.GetComponent<Button>();
                    if(aButton != null)
                    {// もう一度ガチャを回すボタン
                        // Result buttons go through UIManager.SetButtonEvent rather than onClick,
                        // which is why their handlers take a GameObject and an object.
                        SingletonGO<UIManager>.GetInstance().SetButtonEvent(
                            UIManager.LibraryType.uGUI,
                            aButton.gameObject,
                            onBtnEvent_GachaResult_MoreButton,
                            null,
                            null);
                    }
                    });
                FindAction(this.mObjResultRoot,"Btn_Result/Cost_L",(GameObject aFind)=>{
                        this.mResult.ObjMoreCost = aFind;
                        this.mResult.textMoreCost = aFind.GetComponentInChildren<Text>();
                    });
                FindAction(this.mObjResultRoot,"Btn_Result/UI_Parts_Btn_Result_R",(GameObject aFind)=>{
                        this.mResult.ObjBtnReturn = aFind;

                        Button aButton = aFind.GetComponent<Button>();
                        if(aButton != null)
                        {// 戻る
                            SingletonGO<UIManager>.GetInstance().SetButtonEvent(
                                UIManager.LibraryType.uGUI,
                                aButton.gameObject,
                                onBtnEvent_GachaResult_Return,
                                null,
                                null);
                        }
                        Transform aTr = Utility.FindTransform(aFind, "Norma_Point");
                        if(aTr != null)
                        {
                            // Norma_Point's image becomes a raycast target, so pointer raycasts
                            // can hit it.
                            var rayTarget = aTr.gameObject.GetComponent<Image>();
                            rayTarget.raycastTarget = true;
                        }
                    });
                FindAction(this.mObjResultRoot,"Hikenseki" , (GameObject aFind)=>{
                    this.mResult.ObjHaveCost = aFind;
                    });
                FindAction(this.mObjResultRoot,"Label/Text" , (GameObject aFind)=>{
                        this.mResult.textTitle = aFind.GetComponent<Text>();
                    });
            }

            FindAction(this.mCanvasRoot,"UI_Layout_Gasha/Content /Carousel",(GameObject aFind)=>{
                    this.mObjCarouselSrc = aFind;
                    this.mObjCarouselSrc.SetActive(false);
                    // The visible carousel is a clone placed beside the template at the same
                    // position and scale. The template is used only as the source of pointer
                    // copies.
                    this.mObjCarouselDis = MonoBehaviour.Instantiate(this.mObjCarouselSrc) as GameObject;
                    if(this.mObjCarouselDis)
                    {
                        this.mObjCarouselDis.transform.localPosition = this.mObjCarouselSrc.transform.localPosition;
                        this.mObjCarouselDis.transform.SetParent(this.mObjCarouselSrc.transform.parent);
                        RectTransform aD = this.mObjCarouselDis.GetComponent<RectTransform>();
                        RectTransform aS = this.mObjCarouselSrc.GetComponent<RectTransform>();
                        if((aS != null) && (aD != null))
                        {
                            aD.localPosition = aS.localPosition;
                            aD.localScale    = aS.localScale   ;
                        }
                    }
                    this.mObjCarouselDis.SetActive(true);

                    FindAction(this.mObjCarouselSrc,Name_UI_NowGashaPagePointer + "1",(GameObject aFind_1)=>{
                        mPage.srcPagePointer = aFind_1;
                        });
                    FindAction(this.mObjCarouselSrc,Name_UI_NowGashaPagePointer + "2",(GameObject aFind_2)=>{
                        mPage.srcPagePointer2 = aFind_2;
                        });
                    if((mPage.srcPagePointer != null)
                        && (mPage.srcPagePointer2 != null))
                    {
                        // Pointer spacing is the absolute x distance between the template's first
                        // two pointers.
                        mPage.srcPagePointerDis = mPage.srcPagePointer.transform.localPosition.x - mPage.srcPagePointer2.transform.localPosition.x;
                        mPage.srcPagePointerDis = Mathf.Abs(mPage.srcPagePointerDis);
                    }
                    });

            FindAction(this.mCanvasRoot,"UI_Layout_Gasha/Content /Arrow", (GameObject aFind)=>{
                this.mObjArrowRoot = aFind;
                FindAction(this.mObjArrowRoot ,"Arrow_L/Btn_Arrow" , (GameObject aFind2)=>{
                    Button aButton = aFind2.GetComponent<Button>();
                    if(aButton)
                    {
                        aButton.onClick.AddListener(()=>{
                            onBtnEvent_Gacha_ArrowL();
                        });
                    }
                    });
                FindAction(this.mObjArrowRoot ,"Arrow_R/Btn_Arrow" , (GameObject aFind2)=>{
                    Button aButton = aFind2.GetComponent<Button>();
                    if(aButton)
                    {
                        aButton.onClick.AddListener(()=>{
                            onBtnEvent_Gacha_ArrowR();
                        });
                    }
                    });
                });

            FindAction(this.mCanvasRoot,"UI_Layout_Gasha/Content /Btn_Detail/UI_Parts_Btn_OK_Child", (GameObject aFind)=>{
                Button aButton = aFind.GetComponent<Button>();
                if(aButton)
                {
                    aButton.onClick.AddListener(()=>{
                        onBtnEvent_Gacha_Detail();
                        });
                }
                });

            FindAction(this.mCanvasRoot,"UI_Layout_Gasha/Content /Btn_Tokutei/UI_Parts_Btn_OK_Child", (GameObject aFind)=>{
                Button aButton = aFind.GetComponent<Button>();
                if(aButton)
                {
                    aButton.onClick.AddListener(()=>{
                        onBtnEvent_Gacha_Tokutei();
                        });
                }
                });

            // Gasha Demo.
            CoroutineManager.Serializer aSeri = CoroutineManager.BeginSerializer();
            // The demo loading chain loads the camera prefab first. Once View is found, it loads
            // each eGashaDemoType as a prefab of the same name. isStandbyDemoDic, and through it
            // draws and leaving Top, wait until this finishes.
            aSeri.Add(
                    CoroutineManager.Coroutine(()=>{
                        return ResourceLoader.LoadPrefab(GASHA_BUNDLE_DEMO
                                ,"Camera2D Pixel (720p)"
                                ,this.mCanvasRoot.transform.parent
                                ,true);
                    }
                    ,(object obj)=>{
                        mSSCam = obj as GameObject;
                        Transform aTr = Utility.FindTransform(mSSCam, "hit");
                        if(aTr != null)
                        {
                            mSSCamHit = aTr.gameObject;
                            Button aBt = aTr.GetComponent<Button>();
                            // The hit button starts hidden. playDemoInfoCustom shows it while a
                            // demo plays.
                            aBt.onClick.AddListener(this.OnDemoClick);
                            mSSCamHit.SetActive(false);
                        }
                        RectTransform hit_canvas = null;
                        aTr = Utility.FindTransform(mSSCam, "hit_canvas");
                        if(aTr != null)
                        {
                            hit_canvas = aTr.gameObject.GetComponent<RectTransform>();
                        }

                        FindActionDirect(this.mSSCam,"View",(GameObject aFind2)=>{
                            this.mSSCamView = aFind2;

                            CoroutineManager.Serializer aSeri2 = CoroutineManager.BeginSerializer();
                            // Casting 0 to count-1 to eGashaDemoType needs the enum to stay
                            // numbered from 0 without gaps. Each name must also match a prefab in
                            // the demo bundle.
                            int aLen = System.Enum.GetNames(typeof(eGashaDemoType)).Length;
                            for(int i=0;i < aLen;i++)
                            {
                                // Copied into a per-iteration local so each lambda loads its own
                                // demo.
                                eGashaDemoType aDemo = (eGashaDemoType)i;
                                aSeri2.Add(
                                        CoroutineManager.Coroutine(()=>{
                                            Present.dbgLog("Gasha Demo : Read >> {0}" , aDemo.ToString());
                                            return ResourceLoader.LoadPrefab(GASHA_BUNDLE_DEMO
                                                    ,aDemo.ToString()
                                                    ,this.mSSCamView.transform
                                                    ,true);
                                        }
                                        ,(object obj2)=>{
                                            GameObject aFind3 = obj2 as GameObject;
                                            if(aFind3 != null)
                                            {
                                                // Registered under the object's name, which must
                                                // equal the enum name for later lookups to find it.
                                                setDemoDic(aFind3);

                                                string aCardPath = string.Empty;
                                                // Card reveal prefabs also get the card bill prefab,
                                                // loaded under card_scale when present and otherwise
                                                // under the card node. execGashaCardDemo later fills
                                                // it.
                                                switch(aFind3.name)
                                                    {
                                                    case "card_get_01_Control":
                                                        aCardPath = getGashaCardPath(eGashaDemoType.card_get_01_Control);
                                                        break;
                                                    case "card_get_02_Control":
                                                        aCardPath = getGashaCardPath(eGashaDemoType.card_get_02_Control);
                                                        break;
                                                    case "card_get_03_Control":
                                                        aCardPath = getGashaCardPath(eGashaDemoType.card_get_03_Control);
                                                        break;
                                                    default:
                                                        break;
                                                }

                                                if(string.IsNullOrEmpty(aCardPath) == false)
                                                {
                                                    FindAction(aFind3,aCardPath,(GameObject aFind)=>{
                                                        GameObject aTarget = aFind;
                                                            Transform aScaleTr = Utility.FindTransform(aFind, "card_scale");
                                                            if(aScaleTr != null)
                                                            {
                                                                aTarget = aScaleTr.gameObject;

                                                                ECC_RectScale aEcc = aScaleTr.gameObject.GetComponent<ECC_RectScale>();
                                                                // The ECC_RectScale on card_scale is given the hit
                                                                // canvas rect.
                                                                aEcc.ref_rect = hit_canvas;
                                                            }

                                                        CoroutineManager.Serializer aSeri3 = CoroutineManager.BeginSerializer();
                                                        aSeri3.Add(
                                                                ResourceLoader.LoadPrefab(GASHA_BUNDLE_DEMO
                                                                    , "UI_Parts_Bill_Child"
                                                                    , aTarget.transform
                                                                    , true)
                                                                ,(object dummy)=>
                                                                {
                                                                    return null;
                                                                }
                                                                );
                                                        aSeri3.AsStart();
                                                        });
                                                }
                                            }
                                            return null;
                                        })
                                        );
                            }
                            aSeri2.AsStart();
                        });

                        return null;
                    })
                    );

            aSeri.AsStart();
            return true;
        }

        /// <summary>
        /// Path of the card node inside a card reveal prefab. It is empty for the openings.
        /// </summary>
        public string getGashaCardPath(eGashaDemoType aId)
        {
            string ret = string.Empty;
            switch(aId)
            {
            case eGashaDemoType.card_get_01_Control:
                ret = "card_get_01/card";
                break;
            case eGashaDemoType.card_get_02_Control:
                ret = "card_get_02/card";
                break;
            case eGashaDemoType.card_get_03_Control:
                ret = "card_get_03/card";
                break;
            default:
                break;
            }
            return ret;
        }
        /// <summary>
        /// Start or stop label of an opening, empty for card reveals. Example: anime2 with
        /// aStopLabel true gives gasya_anime2_stop.
        /// </summary>
        public string getGashaAPartLabel(eGashaDemoType aId, bool aStopLabel = true)
        {
            string ret = string.Empty;
            switch(aId)
            {
            case eGashaDemoType.anime1_Control:
                ret = (aStopLabel) ? ("gasya_anime1_stop") : ("gasya_anime1_start");
                break;
            case eGashaDemoType.anime2_Control:
                ret = (aStopLabel) ? ("gasya_anime2_stop") : ("gasya_anime2_start");
                break;
            case eGashaDemoType.anime4_Control:
                ret = (aStopLabel) ? ("gasya_anime4_stop") : ("gasya_anime4_start");
                break;
            default:
                break;
            }
            return ret;
        }

        /// <summary>
        /// Shows the roots for the current phase. force matters only on Top, where it rebuilds the
        /// pointers and banner copies. Any other phase value falls into the Initial layout.
        /// </summary>
        public bool uiUpdate(bool force = false)
        {
            // Home's main canvases are hidden only during Production.
            bool aEtcF = true;// UIRootMainとUIRootMainBgも同時?

            switch (this.mStatus) 
            {
            default:
            case eStatus.Initial:
                if (this.mObjGashaRoot)
                {
                    this.mObjGashaRoot.SetActive(false);
                }
                if (this.mObjResultRoot)
                {
                    this.mObjResultRoot.SetActive(false);
                }
                if (this.mObjBannerRoot)
                {
                    this.mObjBannerRoot.SetActive(true);
                }
                if (this.mObjBannerCopyRoot)
                {
                    this.mObjBannerCopyRoot.SetActive(false);
                }
                break;
            case eStatus.Top:
                {
                    if (this.mObjGashaRoot)
                    {
                        this.mObjGashaRoot.SetActive(true);
                    }
                    if (this.mObjResultRoot)
                    {
                        this.mObjResultRoot.SetActive(false);
                    }
                    if (this.mObjBannerRoot)
                    {
                        this.mObjBannerRoot.SetActive(true);
                    }
                    if (this.mObjBannerCopyRoot)
                    {
                        this.mObjBannerCopyRoot.SetActive(true);
                    }

                    if (this.mHome)
                    {
                        this.mHome.SetFooterDisp(true);
                    }

                    this.uiUpdate_Gasha(force);

                }
                break;
            case eStatus.Production:
                {
                    if (this.mObjGashaRoot)
                    {
                        this.mObjGashaRoot.SetActive(false);
                    }
                    if (this.mObjResultRoot)
                    {
                        this.mObjResultRoot.SetActive(false);
                    }
                    if (this.mObjBannerRoot)
                    {
                        this.mObjBannerRoot.SetActive(false);
                    }
                    if (this.mObjBannerCopyRoot)
                    {
                        this.mObjBannerCopyRoot.SetActive(false);
                    }
                    if (this.mHome)
                    {
                        this.mHome.SetFooterDisp(false);
                    }

                    aEtcF = false;
                }
                break;
            case eStatus.Result:
                {
                    if (this.mObjGashaRoot)
                    {
                        this.mObjGashaRoot.SetActive(false);
                    }
                    if (this.mObjResultRoot)
                    {
                        this.mObjResultRoot.SetActive(true);
                    }
                    if (this.mObjBannerRoot)
                    {
                        this.mObjBannerRoot.SetActive(true);
                    }
                    if (this.mObjBannerCopyRoot)
                    {
                        this.mObjBannerCopyRoot.SetActive(false);
                    }

                    if(this.mHome)
                    {
                        this.mHome.SetFooterDisp(true);
                    }

                    // ガチャ結果画面で詳細表示を有効に
                    isDetailDisp = true;
                }
                break;
            }
            this.uiEtcDisp(aEtcF);
            return true;
        }
        /// <summary>
        /// Shows or hides UI_Canvas_Home_Bg and UI_Canvas_Home under the parent of UIRootMain.
        /// </summary>
        public void uiEtcDisp(bool aFlag)
        {
            Transform aTr = SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent;
            if(aTr == null) return;

            FindAction(aTr.gameObject , "UI_Canvas_Home_Bg" , (GameObject aFind)=>{
                 aFind.SetActive(aFlag);
                  });

            FindAction(aTr.gameObject , "UI_Canvas_Home" , (GameObject aFind)=>{
                 aFind.SetActive(aFlag);
                  });
        }
        /// <summary>
        /// Rebuilds one page pointer and one banner copy per page. It skips the rebuild when the
        /// pointer count already equals the page count and force is false.
        /// </summary>
        public void uiUpdate_CreateGashaNowPage(bool force)
        {
            if(mObjCarouselSrc == null) return;

            // ガシャの個数とページポインタの出現数が合致していたらスルー.
            if((this.mPage.pagePointerList.Count == this.mGashaMax) && (force == false)) return;

            // 残っていたら全部破壊.
            if(this.mObjCarouselDis != null)
            {
                // Old pointers and banner copies are destroyed. GameObject.Destroy takes effect at
                // the end of the frame.
                foreach(Transform aTr in this.mObjCarouselDis.transform)
                {
                    if(aTr != null)
                    {
                        GameObject.Destroy(aTr.gameObject);
                    }
                }
            }
            if(this.mObjBannerCopyRoot != null)
            {
                foreach(Transform aTr in this.mObjBannerCopyRoot.transform)
                {
                    if(aTr != null)
                    {
                        GameObject.Destroy(aTr.gameObject);
                    }
                }
            }
            this.mPage.pagePointerList.Clear();
            // Readers are recreated with the pointers, so each banner is read again after a
            // rebuild.
            mGashaTitleReaderList.Clear();

            if(this.mPage.srcPagePointer != null)
            {
                for(int i=0;i < this.mGashaMax;i++)
                {
                    if(mObjBannerSrc && mObjBannerCopyRoot)
                    {
                        var aTmpBanner = GameObject.Instantiate(mObjBannerSrc) as GameObject;
                        aTmpBanner.transform.SetParent(mObjBannerCopyRoot.transform);
                        // Banner copies are named by page index, so uiCheck_TopPageRead can find
                        // them by aNo.ToString().
                        aTmpBanner.name = i.ToString();
                    }

                    GameObject aObj = GameObject.Instantiate(this.mPage.srcPagePointer);
                    if(aObj == null) continue;

                    aObj.gameObject.transform.SetParent(this.mObjCarouselDis.gameObject.transform);

                    RectTransform aObjR = aObj.GetComponent<RectTransform>();
                    RectTransform aSrcR = this.mPage.srcPagePointer.GetComponent<RectTransform>();
                    if((aObjR == null) || (aSrcR == null)) continue;

                    // Pointers are centred on 0. With 3 pages and spacing 40 the first x is
                    // -(2*40)/2 = -40, giving -40, 0 and 40.
                    aObjR.localPosition = new Vector3((-((mGashaMax-1)*mPage.srcPagePointerDis)/2.0f) + (i*mPage.srcPagePointerDis),
                            aSrcR.localPosition.y,
                            aSrcR.localPosition.z);

                    aObjR.localScale    = aSrcR.localScale   ;

                    aObj.name = "Pointer_" + i;

                    // ページポイントは Animator を削除する.
                    Animator aAnim = aObj.GetComponent<Animator>();
                    // Copies lose the template's Animator, so their colour is left to
                    // uiUpdate_GashaNowPage.
                    if(aAnim)
                    {
                        GameObject.Destroy(aAnim);
                        aAnim = null;
                    }
                    mPage.pagePointerList.Add(aObj);

                    // ガシャタイトル読み込み用ResProperty.
                    this.mGashaTitleReaderList.Add(new GashaTitleReader());

                    aObj.SetActive(true);
                }
            }
        }

        /// <summary>
        /// 表示中のPageCarouselに必要なデータを登録する.
        /// </summary>
        public void uiUpdate_GashaNowPage()
        {
            // The current page's pointer is opaque white and the others are half transparent.
            for(int i=0;i < this.mPage.pagePointerList.Count;i++)
            {
                if(this.mPage.pagePointerList[i] != null)
                {
                    this.mPage.pagePointerList[i].SetActive(true);
                    Image aImg = this.mPage.pagePointerList[i].GetComponent<Image>();
                    if(aImg)
                    {
                        aImg.color 
                            = new Color(
                                Color.white.r,
                                Color.white.g,
                                Color.white.b,
                                ((i==this.mNowGashaNo) ? 1.0f : 0.5f));
                    }
                }
            }
        }

        /// <summary>
        /// Single-entry pages reuse the two-button layout. gashaButtonSetting hides the side whose
        /// entry is missing.
        /// </summary>
        public bool uiUpdate_OneButton()
        {
            return uiUpdate_TwoButton();
        }
        public bool uiUpdate_TwoButton()
        {
            GashaData aData = this.mNowGashaData;
            if(aData == null) return false;

            if(this.mObjBtnTwo == null) return false;
            this.mObjBtnTwo.SetActive(true);

            // コスト設定.
            gashaButtonSetting(eButtonSide.LEFT , aData.mOnceGacha);
            gashaButtonSetting(eButtonSide.RIGHT , aData.mMoreGacha);
            return true;
        }
        /// <summary>
        /// Hides both layouts first, then shows the two-button layout for any page with at least
        /// one entry. An empty page shows no buttons.
        /// </summary>
        public bool uiUpdate_GashaButton()
        {
            GashaData aData = this.mNowGashaData;
            if(aData == null) return false;

            if(this.mObjBtnOne != null) this.mObjBtnOne.SetActive(false);
            if(this.mObjBtnTwo != null) this.mObjBtnTwo.SetActive(false);
            switch(aData.GetDataType())
            {
            default:
            case GashaData.gachaDataType.non:
                break;
            case GashaData.gachaDataType.normal:
                this.uiUpdate_TwoButton();
                break;
            case GashaData.gachaDataType.onceOnly:
            case GashaData.gachaDataType.moreOnly:
                this.uiUpdate_OneButton();
                break;
            }
            return true;
        }

        public enum eButtonSide
        {
            LEFT,
            RIGHT,
        }
        /// <summary>
        /// Fills one side of the two-button layout, and a null entry hides every part of that side.
        /// Otherwise the cost text shows the localized cost name and amount. The icon is shown only
        /// when the entry provides a sprite, and the count text shows the dispensed number.
        /// </summary>
        private void gashaButtonSetting(eButtonSide side, API_GetGachaList.GachaInfo info)
        {
            var partsNames = buttonPartsNames[(int)side];
            FindAction(mObjBtnTwo , partsNames.button , (GameObject aFind)=>{
                    aFind.SetActive((info == null) ? false : true);
                });
            FindAction(mObjBtnTwo , partsNames.cost , (GameObject aFind)=>{
                    aFind.SetActive((info == null) ? false : true);
                });
            FindAction(mObjBtnTwo , partsNames.costText , (GameObject aFind)=>{
                    aFind.SetActive((info == null) ? false : true);
                    if(info != null)
                    {
                        Text aText = aFind.GetComponent<Text>();
                        if(aText)
                        {
                            string aLoc = getText("Gasha_NeedCostName",info.getCostName());
                            aText.text = getText("Gasha_ButtonCost" , aLoc ,info.cost);
                        }
                    }
                    });
            FindAction(mObjBtnTwo , partsNames.costIcon , (GameObject aFind)=>{
                    aFind.SetActive((info == null) ? false : true);
                    if(info != null)
                    {
                        Image aImage = aFind.GetComponent<Image>();
                        if(aImage)
                        {
                            Sprite aSprite = info.getCostIcon();
                            if(aSprite != null)
                            {
                                aImage.sprite = aSprite;
                            }

                            aFind.SetActive((aSprite == null) ? false : true);
                        }
                    }
                    });
            FindAction(mObjBtnTwo , partsNames.count , (GameObject aFind)=>{
                    aFind.SetActive((info == null) ? false : true);
                    if(info != null)
                    {
                        Text aText = aFind.GetComponent<Text>();
                        if(aText)
                        {
                            aText.text = getText("Gasha_ButtonCount" ,info.dischargeNumber);
                        }
                    }
                    });
        }

        /// <summary>
        /// Shows the player's balance for an entry's cost type. It defaults to the current page's
        /// representative entry and the Top panel, and returns without change when there is no
        /// entry. The result screen passes the last drawn entry and its own panel.
        /// </summary>
        public void uiUpdate_GashaHaveCost
            (API_GetGachaList.GachaInfo aInfo = null , GameObject aRoot = null)
        {
            API_GetGachaList.GachaInfo aTarget = aInfo;
            if(aInfo == null) 
            {
                aTarget = this.mNowGashaData.mInfo;
            }
            if(aTarget == null) return;

            if(aRoot == null) 
            {
                aRoot = mObjHaveCost;
            }

            FindAction(
                    aRoot
                    , "Text"
                    , (GameObject aFind)=>{
                        Text aText = aFind.GetComponent<Text>();
                        if(aText)
                        {
                            aText.text = getText("Gasha_HaveCountName" , aTarget.getCostName());
                        }
                    });
            FindAction(
                    aRoot
                    , "Count/Text_Count"
                    , (GameObject aFind)=>{
			            Text aText = aFind.GetComponent<Text>();
			            if(aText)
			            {
				            aText.text = getText("Gasha_HaveCount" , aTarget.getHaveCost());
			            }
                    });
            FindAction(
                    aRoot
                    , "Count/Icon"
                    , (GameObject aFind)=>{
			            Image aImage = aFind.GetComponent<Image>();
			            if(aImage)
			            {
                            Sprite aSprite = aTarget.getCostIcon();
                            if(aSprite != null)
                            {
                                aImage.sprite = aSprite;
                            }

                            aFind.SetActive((aSprite == null) ? false : true);
			            }
                    });
        }

        /// <summary>
        /// Moves one page forward or back with wrap-around. It sets the static request and
        /// force-enters Top, which resolves the page again in uiUpdate_GashaInitial. Mathf.Repeat
        /// does the wrap: with 3 pages, -1 becomes 2 and 3 becomes 0. The button lock is released
        /// after waitLockButtonFrame.
        /// </summary>
        public bool uiUpdate_GashaNextPage(bool add)
        {
            int aNext = this.mNowGashaNo + (add?(1):(-1));
            aNext = (int)Mathf.Repeat(aNext,mGashaMax - Mathf.Epsilon);
            GashaData aData  = this.getPage2GashaData(aNext);
            if(aData != null)
            {
                // 呼び出し先にガチャ情報を登録して、Topから新規に飛んでW読みする.
                SetRequestGasha(aData.groupId, aData.stepId);
            }
            this.setStatus(eStatus.Top , true);
            this.uiUpdate();

            gashaButtonLockRelease(waitLockButtonFrame);

            return true;
        }
		/// <summary>
		/// Seconds, not frames, because it is passed to gashaButtonLockRelease, which uses Invoke.
		/// </summary>
		public float waitLockButtonFrame = 0.4f;
        /// <summary>
        /// Selects the page for the static request and writes that page's ids back into the
        /// request. A later rebuild of Top, such as returning from the result, then opens the same
        /// page.
        /// </summary>
        public bool uiUpdate_GashaInitial()
        {
            this.mNowGashaNo = GetGroupId2Page(mReqGashaGroupId, mReqGashaStepId);
            GashaData aData  = this.mNowGashaData;
            if(aData == null) return false;

            // 「リトライボタン」を派生したときに今の開いているページのガシャを再リクエストするように登録.
            SetRequestGasha(aData.groupId, aData.stepId);

            return true;
        }

        /// <summary>
        /// Draws Top for the current page: arrows only with more than one page, then pointers,
        /// buttons and balance. With no valid current page it returns false and changes nothing.
        /// </summary>
        public bool uiUpdate_Gasha(bool force = false)
        {
            GashaData aData  = this.mNowGashaData;
            if(aData == null) return false;

            if(this.mObjArrowRoot != null)
            {
                // 矢印 アクティブ設定.
                this.mObjArrowRoot.SetActive((this.mGashaMax > 1) ? true : false);
            }

            // ページポインタの出現数を管理するメソッド.
            this.uiUpdate_CreateGashaNowPage(force);

            // 現状のガシャの状況を表示.
            this.uiUpdate_GashaNowPage();

            // ボタン配置.
            this.uiUpdate_GashaButton();

            // 【回す】の所
            this.uiUpdate_GashaHaveCost();

            return true;
        }

        // -----------------------------------------------------------------------
        protected class GashaDemoOne
        {
            /// <summary>
            /// mCmp stays null until isStandbyDemoDic finds the SpriteStudio root on the first
            /// child.
            /// </summary>
            public GameObject mObj = null;
            public Script_SpriteStudio_Root mCmp = null;
        }
        // -----------------------------------------------------------------------
        protected bool isPlayDemo()
        {
            return mDemoPlayFlag;
        }
        /// <summary>
        /// Registers a loaded demo prefab, hidden, under its object name. A duplicate name is
        /// ignored and returns false.
        /// </summary>
        protected bool setDemoDic(GameObject aObj)
        {
            if(aObj == null) return false;
            if(this.mDemoDic == null) return false;

            if(this.mDemoDic.ContainsKey(aObj.name) == true) return false;
            GashaDemoOne aOne = new GashaDemoOne();
            aOne.mObj = aObj;
            aOne.mCmp = null;
            aObj.SetActive(false);

            this.mDemoDic.Add(aObj.name , aOne);
            return true;
        }
        /// <summary>
        /// 中身が使えるか(AnimationStop()の準備ができたか)?
        /// </summary>
        protected bool isStandbyDemoDic()
        {
            // True only when every eGashaDemoType has a registered prefab with a SpriteStudio root
            // on its first child. The first time a root is found, its animation is stopped, so a
            // demo does not play as soon as it loads. Draws, leaving Top and demo playback all
            // wait on this.
            int aLen = System.Enum.GetNames(typeof(eGashaDemoType)).Length;
            for(int i=0;i < aLen;i++)
            {
                eGashaDemoType aDemo = (eGashaDemoType)i;
                if(mDemoDic.ContainsKey(aDemo.ToString()) == true)
                {
                    GashaDemoOne aOne = this.mDemoDic[aDemo.ToString()];
                    if(aOne.mCmp == null)
                    {
                        // AnimationStop()が呼べるように SpriteStudioRoot の取得.
                        Transform aTr = aOne.mObj.transform.GetChild(0);
                        if(aTr == null) return false;
                        aOne.mCmp = aTr.GetComponent<Script_SpriteStudio_Root>();
                        if(aOne.mCmp == null) return false;
                        aOne.mCmp.AnimationStop();
                        mDemoDic[aDemo.ToString()] = aOne;
                    }
                }
                else return false;
            }

            return true;
        }

        //-----------------------------------------------
        private Dictionary<string , GashaDemoOne> mDemoDic = new Dictionary<string, GashaDemoOne>();
        public enum eGashaDemoType
        {
            anime1_Control,
            anime2_Control,
            anime4_Control,
            //未所持表示
            card_get_01_Control, // [ ]/[★4] //シャラシャラ
            card_get_02_Control, // [ ]/[★4] //ダダン
            card_get_03_Control, // [ ]/[★5] //ドカーン
        }

        private bool mDemoApiWait = false;
        private bool mDemoStop = false;
        private bool mDemoPlayFlag = false;
        private eGashaDemoType mDemoPlayType = eGashaDemoType.anime1_Control;
        private System.Action mDemoEndAction = null;
        private Script_SpriteStudio_Root mDemoSSCmp = null;
        private GameObject mDemoObject = null;

        /// <summary>
        /// Called each frame in Production. A stop request halts the animation. Once the animation
        /// is no longer playing, the play flag clears and the end action runs once.
        /// </summary>
        protected void isDemoEndCheck()
        {
            if(isPlayDemo() == false) return;
            if(this.mDemoSSCmp == null) return;

            if(this.mDemoStop == true)
            {
                // 強制停止！
                this.mDemoSSCmp.AnimationStop();
            }

            if(this.mDemoSSCmp.AnimationCheckPlay() == true)
            {
                // Not End.
                return; // <走行中.
            }

            // Cleared before the end action runs, because that action may start the next demo and
            // playDemoInfoCustom refuses while the flag is set.
            mDemoPlayFlag = false;
            if (this.mDemoEndAction != null)
            {
                this.mDemoEndAction();
            }
        }

        //-----------------------------------------------
        protected bool offDemo()
        {
            // Hides the hit button and every registered demo. Returns false as soon as an entry
            // has no object.
            mDemoPlayFlag = false;
            mSSCamHit.SetActive(false);// Hit OFF.

            int aLen = System.Enum.GetNames(typeof(eGashaDemoType)).Length;
            for(int i=0;i < aLen;i++)
            {
                eGashaDemoType aDemo = (eGashaDemoType)i;
                if(mDemoDic.ContainsKey(aDemo.ToString()) == true)
                {
                    GashaDemoOne aOne = this.mDemoDic[aDemo.ToString()];
                    if(aOne.mObj == null) return false;
                    aOne.mObj.SetActive(false);
                }
            }

            return true;
        }

        //-----------------------------------------------
        protected  GameObject playDemoInfo(eGashaDemoType aDemoNo, System.Action aAction, int aNo = -1)
        {
            // Step 0 start with no custom play; aNo becomes the first AnimationPlay argument.
            return playDemoInfoCustom(aDemoNo, aAction, aNo, null);
        }

        /// <summary>
        /// Starts one demo and returns its object. It returns null when a demo is still playing,
        /// hiding fails, the type is not registered or its root is not ready. Step 0 plays with aNo
        /// or runs aCustom, step 1 plays _start to the stop label, and step 2 plays the start label
        /// to _end. It records the end action and resets mDemoStop, so an old stop request does not
        /// carry over.
        /// </summary>
        protected  GameObject playDemoInfoCustom(
            eGashaDemoType aDemoNo, 
            System.Action aAction, 
            int aNo = -1,
            System.Action<Script_SpriteStudio_Root> aCustom = null,
            int step = 0
            )
        {
            if(this.isPlayDemo() == true) return null; // 再生中!
            if(this.offDemo() == false) return null; // 失敗.

            if(this.mDemoDic.ContainsKey(aDemoNo.ToString()) == true)
            {
                GashaDemoOne aOne = this.mDemoDic[aDemoNo.ToString()];
                if(aOne.mCmp == null) return null;
                if(aOne.mObj == null) return null;

                mSSCamHit.SetActive(true);// Hit.
                aOne.mObj.SetActive(true);
				Script_SpriteStudio_Root aRoot = aOne.mCmp;

                switch (step)
                {
                    case 0:
		                if(aCustom == null)
		                {
                            aRoot.AnimationPlay(aNo,
                                    1,
                                    0,
                                    0.0f,
                                    Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
                                    string.Empty,
                                    int.MinValue,
                                    string.Empty,
                                    int.MaxValue);
		                }
		                else
		                {
			                aCustom(aRoot);
		                }
                        break;

                    case 1:
                        aRoot.AnimationPlay(-1,
                                1,
                                -1,
                                0.0f,
                                Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
                                "_start",
                                int.MinValue,
                                getGashaAPartLabel(aDemoNo, true),
                                int.MaxValue);
                        break;

                    case 2:
                        aRoot.AnimationPlay(-1,
                                1,
                                -1,
                                0.0f,
                                Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
                                getGashaAPartLabel(aDemoNo, false),
                                int.MinValue,
                                "_end",
                                int.MaxValue);
                        break;
                }

                mDemoPlayFlag = true;
                mDemoStop = false;
                mDemoPlayType = aDemoNo;
                mDemoEndAction = aAction;
                mDemoSSCmp = aRoot;
                mDemoObject = aOne.mObj;
                return mDemoObject;
            }
            return null;
        }

        /// <summary>
        /// True when the demo started; used by execGashaApiAftter_APart2.
        /// </summary>
        protected bool playDemo(eGashaDemoType aDemoNo,  System.Action aAction, int aNo = -1, System.Action<Script_SpriteStudio_Root> aCustom = null)
        {
            // カード取得判定へ.
            return (playDemoInfoCustom(aDemoNo, aAction, aNo, aCustom) != null) ? true : false;
        }
        /// <summary>
        /// True when the stage started; used by startDemo for stages 1 and 2.
        /// </summary>
        protected bool playDemoStep(eGashaDemoType aDemoNo,  System.Action aAction, int aNo = -1, int step = 0)
        {
            // カード取得判定へ.
            return (playDemoInfoCustom(aDemoNo, aAction, aNo, null, step) != null) ? true : false;
        }
        #endregion.
        
        //-----------------------------------------------
        #region 詳細情報の表示状態を戻さないとHome画面に配置したキャラの情報とガシャ結果に表示されるキャラの情報に整合性がなくなるのでフォロー
        //-----------------------------------------------
        public void uiEndDetails()
        {
            // Runs 0.3 seconds after a card detail closes and hides the Home character object.
            if (m_HomeScene == null)
            {
                m_HomeScene = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>(false);
            }
            if(m_HomeScene)
            {
                m_HomeScene.ChrObj.SetActive(false);
            }
        }

        #endregion
        //-----------------------------------------------
        public Home m_HomeScene = null;

        #region Result.

        // 詳細ダイアログの表示状態を管理する
        private bool isDetailDisp = true;

        // ガシャで取得したカード
        private List<CardData> mResultCardDataList = new List<CardData>();

        /// <summary>
        /// Builds the result screen from mResultCardDataList. It clears the grid and fills one slot
        /// per matched card, sets the title and queues unlocked characters. It shows the balance,
        /// and the draw-again button when allowed, then starts the first unlock dialog.
        /// </summary>
        protected void uiUpdate_GashaResult()
        {
            AppDbg.Debug.Log("[uiUpdate_GashaResult]");

            // ガシャ結果表示オブジェクトのクリア.
            foreach(var item in this.mResult.listObject)
            {
                if(item != null)
                {
                    // Before a slot's old controller is destroyed, its card is passed to the card
                    // manager's gacha mark list.
                    UICardController aTarget = item.GetComponent<UICardController>();
                    if(aTarget != null)
                    {
                        // 図鑑設定.->　データが設定 -> 図鑑の初期化.
                        SingletonGO<UIPartsCardChild.CardABManager>.GetInstance().AddMarkedCardFromGasha(aTarget.ui.cardData);

                        // カード削除
                        GameObject.Destroy(aTarget);
                        aTarget = null;
                    }

                    item.SetActive(false);
                }
            }

            int aCountNum = 0;
            if(this.mResultCardDataList != null)
            {
                foreach(var item in this.mResultCardDataList)
                {
                    GameObject aObject = null;

                    // At most as many cards as there are slots are shown, eleven with a complete
                    // grid. Extra cards are skipped.
                    if (this.mResult.listObject.Count <= aCountNum) break;
                    aObject = this.mResult.listObject[aCountNum];

                    if(aObject)
                    {
                        UICardController aTarget = aObject.GetComponent<UICardController>();
                        if(aTarget != null)
                        {
                            GameObject.Destroy(aTarget);
                            aTarget = null;
                        }

                        CardData aData = item;
                        UICardController aCtrl = aObject.AddComponent<UICardController>();
                        aCtrl.Init(aObject.transform);
                        aCtrl.ui.SetUsedFromGasha(true);
                        aCtrl.ui.SetDetail(aData);
                        // Hidden on creation and shown one frame later through
                        // FreeUtil.WaitOneTime.
                        aCtrl.ui.SetHide(true);

                        UIButtonCtrl aBtnCtrl = aObject.GetComponent<UIButtonCtrl>();
                        if(aBtnCtrl != null)
                        {
                            GameObject.Destroy(aBtnCtrl);
                            aBtnCtrl = null;
                        }
                        aBtnCtrl = aObject.AddComponent<UIButtonCtrl>();
                        if(aBtnCtrl)
                        {
                            aBtnCtrl.onLongPress.RemoveAllListeners();
                            aBtnCtrl.onLongPress.AddListener(()=>{
                                // isDetailDisp is false from the start of a draw until the result
                                // screen appears, so long presses in that time do nothing.
                                if (!isDetailDisp)
                                {
                                    return;
                                }

                                CardDetails.SceneEntryParam aDetailParam = new CardDetails.SceneEntryParam();
                                aDetailParam.mode = CardDetails.eDetailMode.OWNED;
                                aDetailParam.cardData = aData;
								// Locking a card in the detail view updates this result's CardData
								// and redraws the slot.
								aDetailParam.UpdateLockCallBack = (int id, bool locked) =>
								{
									// ロックのアップデート.
									if(aData != null)
									{
										aData.locked = (locked) ? 1 : 0;
									}
									
									// Lock を更新.
									if(aCtrl != null)
									{
										aCtrl.ui.SetDetail(aData);
									}
								};
                                // Sorted one above the gacha canvas so the detail view draws on
                                // top.
                                aDetailParam.canvasSortingOrder = mCanvasRoot.GetComponent<Canvas>().sortingOrder + 1;
                                CardDetails aCmp = EntrySubScene<CardDetails>(aDetailParam);
                                aCmp.SetEndCallBack(()=>{
                                    Invoke("uiEndDetails" , 0.3f);
                                });
                            });
                        }

                        aObject.SetActive(true);

                        // 1フレーム待ってから表示.
                        FreeUtil.WaitOneTime(()=>{
                                aObject.GetComponent<UICardController>().ui.SetHide(false);
                            }).AsStart();
                    }
                    aCountNum++;
                }
            }

            if(this.mResult.textTitle != null)
            {
                this.mResult.textTitle.text = getText("Gasha_ResultTitle");
            }

            if(mResultData != null && mResultData.unlockCharaIds != null)
            {
                // A new queue is made for each result. When unlockCharaIds is null, the previous
                // queue is kept.
                mUnlockedCharaIds = new Queue<int>();
                for(int i = 0 ; i < mResultData.unlockCharaIds.Length ; i++)
                {
                    mUnlockedCharaIds.Enqueue(mResultData.unlockCharaIds[i]);
                }
            }

            uiUpdate_GashaHaveCost(this.mLastGashaInfo, this.mResult.ObjHaveCost);

            // Also replaces mLastGashaInfo for step gachas, before the cost text below reads it.
            bool aCanNextGasha = isCanNextGasha();
            if(aCanNextGasha)
            {
                if(this.mResult.textMoreCost)
                {
                    string aLoc = getText("Gasha_NeedCostName",mLastGashaInfo.getCostName());
                        this.mResult.textMoreCost.text = getText("Gasha_ButtonCost" , aLoc ,mLastGashaInfo.cost);
                }
                if(this.mResult.ObjBtnMore)
                {
                    this.mResult.ObjBtnMore.SetActive(true);

                    FindAction(mResult.ObjBtnMore,"Pos/Normal",(GameObject aFind)=>
                            {
                                var rayTarget = aFind.GetComponent<Image>();
                                if(rayTarget != null)
                                {
                                    rayTarget.raycastTarget = true;
                                }
                            });
                }
                if(this.mResult.ObjMoreCost)
                {
                    FindAction(this.mResult.ObjMoreCost, "Icon",(GameObject aFind)=>{
                        aFind.SetActive((mLastGashaInfo == null) ? false : true);
                        if(mLastGashaInfo != null)
                        {
                            Image aImage = aFind.GetComponent<Image>();
                            if(aImage)
                            {
                                Sprite aSprite = mLastGashaInfo.getCostIcon();
                                if(aSprite != null)
                                {
                                    aImage.sprite = aSprite;
                                }
                                aFind.SetActive((aSprite == null) ? false : true);
                            }
                        }
                        });

                    this.mResult.ObjMoreCost.SetActive(true);
                }
            }
            else
            {
                if(this.mResult.ObjBtnMore)
                {
                    this.mResult.ObjBtnMore.SetActive(false);
                }
                if(this.mResult.ObjMoreCost)
                {
                    this.mResult.ObjMoreCost.SetActive(false);
                }
            }
            if(this.mResult.ObjBtnReturn)
            {
                this.mResult.ObjBtnReturn.SetActive(true);
                FindAction(mResult.ObjBtnReturn,"Pos/Normal",(GameObject aFind)=>
                        {
                            var rayTarget = aFind.GetComponent<Image>();
                            if(rayTarget != null)
                            {
                                rayTarget.raycastTarget = true;
                            }
                        });
            }

			// キャラ開放演出ダイアログ.
            if(mUnlockedCharaIds != null && mUnlockedCharaIds.Count > 0)
            {
                // One unlock dialog at a time, and each closing dequeues the next. The button lock
                // and footer stay off until the queue is empty.
                CmnDialogUtil.CreateCharacterUnlockDialog(new CharaData() { charaId = mUnlockedCharaIds.Dequeue() , level = 1 }, onClosedCharacterUnlockDialog);
                
                // 開放演出中に他操作をさせないようにする
                this.mBtnEventLock = true;

                this.mHome.SetInteractableFooterMenu(false);
            }
        }
        /// <summary>
        /// Chains the next unlock dialog. When none remain, it releases the lock, turns the footer
        /// back on and refreshes user data flag 2u behind the loading indicator. Callbacks other
        /// than Closed are ignored.
        /// </summary>
        private System.Object onClosedCharacterUnlockDialog(DialogBase instance, DialogBase.CallbackType status, System.Object[] cbParam)
        {
            if(status != DialogBase.CallbackType.Closed)
            {
                return null;
            }

            // 背景透過のダイアログを使用しているため、
            // 順次処理をするため引続きキャラクター開放演出関連の処理にすすみます.
            if (this.mUnlockedCharaIds != null && mUnlockedCharaIds.Count > 0)
            {
                CharaData aData = new CharaData();
                aData.charaId = mUnlockedCharaIds.Dequeue();
                aData.level = 1;
                Canvas aCanvas = this.mCanvasRoot.GetComponent<Canvas>();

                CmnDialogUtil.CreateCharacterUnlockDialog(aData, onClosedCharacterUnlockDialog);
            }
            else
            {
                gashaButtonLockRelease(waitLockButtonFrame);

                this.mHome.SetInteractableFooterMenu(true);

                // キャラ情報を更新
                // ポスターで使用するキャラ情報が、非同期処理の場合別処理として
                // 通信するためここに処理を追加
                LocalSystem<NowLoading>.Instance.StartLoading_S();
                SingletonGO<UserDataManager>.Instance.GetDataSerializer(2u, true)
                    .Add(new System.Func<object>(() => {
                        LocalSystem<NowLoading>.Instance.EndLoading_S();
                        return null;
                    }))
                    .AsStart("Gasha.GetCharaUserDataAll");
            }
            return null;
        }

        #endregion
        //-----------------------------------------------
        //-----------------------------------------------
        #endregion.
        // Title / Read.

        public class GashaTitleReader
        {
            /// <summary>
            /// Per-page banner loader. ReadTexture starts a load once, setTexture assigns the
            /// sprite when the load is done, and addColorRate fades the image.
            /// </summary>
            private ActionSystemUI.ActionUI_SpriteLoadSystem.LoadCheck mTexLoad = null;
            private ActionSystemUI.ActionUI_SpriteLoadSystem mLoadSys = null;
            private bool mLoadSet = false;
            private bool mSetTexture = false;

            private string mName = null;
            private string mNameBundle = null;
            private GameObject mObjPic = null;
            private Image mImgPic = null;
            /// <summary>
            /// Fails when the object is null or has no Image. On success the object is activated.
            /// </summary>
            public bool setObject(GameObject aPic)
            {
                this.mObjPic = aPic;
                if(this.mObjPic == null) return false;

                this.mImgPic = this.mObjPic.GetComponent<Image>();
                if(this.mImgPic == null) return false;

                this.mObjPic.SetActive(true);
                return true;
            }

            /// <summary>
            /// Starts loading the named banner from its bundle, once per reader. The image starts
            /// fully transparent, so it can fade in after the sprite is set.
            /// </summary>
            public bool ReadTexture(string aStrTexName, ActionSystemUI.ActionUI_SpriteLoadSystem aLoadSys, GameObject aPic)
            {
                if(this.mLoadSet == true) return false;
                if(this.setObject(aPic) == false) return false;
                if(this.mTexLoad == null)
                {
                    this.mTexLoad = new ActionSystemUI.ActionUI_SpriteLoadSystem.LoadCheck();
                }
                this.mName = aStrTexName;
                this.mNameBundle = string.Format(UI_TITLE_BUNDLE_NAME , this.mName);
                // isDoneRead counts the load as done once this flag is no longer true, so it is
                // set true before the load system receives it.
                this.mTexLoad.isLoadDone = true ;// ロード決め打ち.
                this.mLoadSys = aLoadSys;
                this.mLoadSys.LoadSupportIcon(this.mName , this.mNameBundle , this.mTexLoad);

                this.mImgPic.color = new Color(1.0f,1.0f,1.0f,0.0f);
                this.mObjPic.SetActive(true);

                this.mLoadSet = true;
                return true;
            }
            /// <summary>
            /// 呼ばれているかチェック.
            /// </summary>
            public bool isEntryRead()
            {
                // True from a successful ReadTexture until setTexture finds the image gone.
                return this.mLoadSet;
            }
            /// <summary>
            /// 読み終えているかチェック.
            /// </summary>
            public bool isDoneRead()
            {
                // False before any load was requested.
                if(this.mTexLoad != null)
                {
                    return (this.mTexLoad.isLoadDone != true);
                }
                return false;
            }
            /// <summary>
            /// Textureセット済みか？
            /// </summary>
            public bool isSetTexture()
            {
                return this.mSetTexture;
            }
            /// <summary>
            /// Textureセットする.
            /// </summary>
            public bool setTexture()
            {
                // Needs a load that was started and has finished. If the image is gone, mLoadSet
                // resets so the next uiCheck_TopPageRead requests the load again. The sprite is
                // taken by name from the load system's icon dictionary, and the reader counts as
                // set even when the name is absent.
                if(this.mImgPic == null)
                {
                    this.mLoadSet = false;
                    return false;
                }

                if((this.isEntryRead() == false)
                    || (this.isDoneRead() == false))
                {
                    return false;
                }

                if(this.mLoadSys.m_PanelIconDic.ContainsKey(this.mName))
                {
                    this.mImgPic.sprite
                        = this.mLoadSys.m_PanelIconDic[this.mName];
                }

                mSetTexture = true;
                return true;
            }
            
            /// <summary>
            /// 透明度を加算する.
            /// </summary>
            public void addColorRate(float aRate)
            {
                // Adds aRate to alpha, clamped to 0..1, and resets the picture's local position to
                // zero and its scale to one on every call. Example: at 0.1 per frame an image goes
                // from transparent to opaque in 10 frames.
                if(this.mImgPic)
                {
                    var aC = this.mImgPic.color;
                    aC.a = Mathf.Clamp((aC.a + aRate),0.0f,1.0f);
                    this.mImgPic.color = aC;
                }

                if(this.mObjPic)
                {
                    RectTransform aR
                        = this.mObjPic.GetComponent<RectTransform>();
                    if(aR)
                    {
                        aR.transform.localPosition
                            = this.mObjPic.transform.localPosition
                            = new Vector3(0.0f,0.0f,0.0f);
                        aR.transform.localScale
                            = this.mObjPic.transform.localScale
                            = new Vector3(1.0f,1.0f,1.0f);
                    }
                }
            }
        }
        /// <summary>
        /// One reader per page, rebuilt together with the page pointers.
        /// </summary>
        private List<GashaTitleReader> mGashaTitleReaderList = new List<GashaTitleReader>();
        /// <summary>
        ///  読んでいく.
        /// </summary>
        public void uiCheck_TopPageRead(int aNo)
        {
            // Runs every frame on Top. It requests the current page's banner on the first visit
            // and sets it once loaded. It then fades the current banner in by 0.1 per frame once
            // its load is done, and every other banner out by 0.1.
            if(this.mGashaTitleReaderList == null) return;
            if(this.mGashaTitleReaderList.Count <= aNo) return;

            // 現在呼びたいページ.
            GashaData aReqFind = this.getPage2GashaData(aNo);
            if(aReqFind == null) return;// Req.

            // リードプロパティ取得.
            GashaTitleReader read = this.mGashaTitleReaderList[aNo];
            if(read == null) return;

            // Stays false when the page has no banner name or its load is unfinished. In that case
            // every banner fades out.
            bool aActFlag = false;

            string bnName = aReqFind.mTopPagebanner;
            if(string.IsNullOrEmpty(bnName) == false)
            {
                // TestTexture Set.
                if(read.isEntryRead() == false)
                {
                    Present.dbgLog(" [TopPage TextureRead (Req)] >> {0}" , bnName);
                    if(this.mObjBannerCopyRoot)
                    {
                        this.FindAction(this.mObjBannerCopyRoot
                                , aNo.ToString()
                                , (GameObject aFind)=>
                                {
                                    // The banner copy named by the page index is the image the
                                    // reader fills.
                                    read.ReadTexture(bnName, mSpriteLoadSys, aFind);
                                });
                    }
                }
                else
                {// 読み込み済み、遷移先の表示更新可能.

                    // 読み込み終了とデータバインド.
                    if(read.isDoneRead() == true)
                    {
                        if(read.isSetTexture() == false)
                        {
                            Present.dbgLog(" [TopPage TextureReadReq (Done -> Set) ] >> {0}",bnName);
                            read.setTexture();
                        }
                        aActFlag = true;
                    }
                }
            }

            for(int i=0;i < this.mGashaTitleReaderList.Count;i++)
            {
                GashaTitleReader item = this.mGashaTitleReaderList[i];
                if(item == null) continue;

                if((i == aNo) && (aActFlag == true))
                {
                    item.addColorRate(0.1f);
                }
                else
                {
                    item.addColorRate(-0.1f);
                }
            }
        }
        //-----------------------------------------------
        //-----------------------------------------------
        private API_GetGachaList.GachaInfo mLastGashaInfo = null;

        //-----------------------------------------------
		//-----------------------------------------------
        private List<API_GachaMain.GachaResult> mGashaDemoCardList = new List<API_GachaMain.GachaResult>();

        /// <summary>
        /// Index of the next card to reveal in mGashaDemoCardList. dataDemoInitial resets it.
        /// </summary>
        private int mGashaDemoCardCount = 0;

        /// <summary>
        /// What a demo click, or the back button in Production, does right now. Each demo stage
        /// replaces it.
        /// </summary>
        private System.Action mGashaDemoClickAction = null;

        //----------------------------------------------
        private GameObject mObjBannerSrc = null;
        /// <summary>
        /// TopImageRoot, parent of the per-page banner copies. It is shown only on Top.
        /// </summary>
        private GameObject mObjBannerCopyRoot = null;
        
        //----------------------------------------------
        private Queue<int> mUnlockedCharaIds = null;
        //----------------------------------------------
        private ActionSystemUI.ActionUI_SpriteLoadSystem mSpriteLoadSys = null; 
        //-----------------------------------------------
        public Home mHome = null;
    }
}
