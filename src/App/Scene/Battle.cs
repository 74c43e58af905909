/*
 * Runs one battle from entry to exit. StartScene checks that the entry parameter is a
 * BattleStartParam, installs the back-button handler, records the cameras that exist before the
 * battle and calls Setup. Setup runs a serialized background coroutine that frees unused assets,
 * loads the battle scene additively, makes it active and calls SetUpBattle. SetUpBattle copies the
 * server battle data and master data onto two new GameObjects, ActionSystemParameter and
 * SmashModeParameter. The first call to MoveMainMenu, MoveQuest or MoveNextQuest starts
 * CloseScene, which fades out, unloads the scene and the registered bundles, updates tutorial
 * progress and exits to Adventure, NextBattle or Home; isCloseScene makes every later call do
 * nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace App.Scene
{
    /// <summary>
    /// バトルシーン
    /// </summary>
    [SLua.DoNotToLua]
    public class Battle : Zenlavan.SceneBase
    {
        /// <summary>
        /// The same name is used to load the battle scene additively, to look it up and activate it
        /// after loading, and to unload it in CloseScene. All of these must agree. Setup treats a
        /// scene whose looked-up name differs from this value as a failed load.
        /// </summary>
        private string m_SceneName = "action";

        /// <summary>戦闘開始時に取得していたUIカメラのリスト</summary>
        private List<Camera> m_UICameras = new List<Camera>();

        /// <summary>戦闘開始時に取得したパラメータ</summary>
        public BattleStartParam mBattleStartParam;

        /// <summary>シーンで使ったバンドルのリスト</summary>
        private List<Zenlavan.AssetBundleHandleBase> m_BundleList = new List<Zenlavan.AssetBundleHandleBase>();

        /// <summary>シーンを閉じているかどうかのフラグ</summary>
        private bool isCloseScene = false;

        /// <summary>戦闘開始時に取得したパラメータ 格納クラス</summary>
        public class BattleStartParam
        {
            /// <summary>戦闘開始パラメータ</summary>
            public App.WebAPI.API_StartBattle.SendStartQuestInfo mQuestInfo;

            /// <summary>戦闘情報</summary>
            public App.WebAPI.API_StartBattle.ResultData mBattleInfo;

            /// <summary>選択中のサポートカードの情報</summary>
            public App.WebAPI.API_GetHelperList.SupportCardData mSelectingSupportCard;

            /// <summary>選択しているクエストの情報</summary>
            public App.MasterData.Quest.QuestInfo mNextQuestInfo;

            /// <summary>冒険を終えて戻ってきたかどうか</summary>
            public bool mIsGoAdv = false;
        }

        /// <summary>バトルから次の遷移先</summary>
        public enum NextType : int
        {
            /// <summary>
            /// CloseScene reads this value only after the tutorial checks and the mIsGoAdv flag. A
            /// requested HOME, QUEST or NEXT can therefore be overridden, for example when a
            /// tutorial step is still open.
            /// </summary>
            HOME,		//ホームへ
            QUEST,	//準備室へ
            NEXT		//次の挑戦へ
        };

        /// <summary>
        /// コルーチン開始
        /// </summary>
        protected override void StartScene()
        {
            // Multi-touch is switched on for the whole application as soon as the scene starts.
            // DestroyScene does not switch it back off.
            Input.multiTouchEnabled = true;
            // 引数の解析
            mBattleStartParam = EntryParam as BattleStartParam;
            // The as-cast gives null both when no parameter was passed and when it is of another
            // type. In either case the scene logs an error and exits to Home at once, skipping the
            // loading screen, the camera capture and Setup.
            if (mBattleStartParam == null)
            {
                AppDbg.Debug.LogError("バトル情報がありません!");
                // Home is entered with null parameters, the same plain return that CloseScene uses
                // when no other destination applies.
                Exit(new Zenlavan.EntrySceneController<Home>(null, null));
                return;
            }

            // スマッシュ画面終了時にホーム画面にもどる処理
            Zenlavan.SingletonGO<Zenlavan.UIManager>.Instance.SetDefaultCancelDelegate(OnBackButton);

            // ローディング開始
            LocalSystem<NowLoading>.Instance.StartLoading();

            // UIカメラの取得
            GetUICamera();

            // アプリケーションフレームの設定
            Zenlavan.SingletonGO<AppFrame>.GetInstance().IsStopAutoClean = true;

            // セットアップ開始
            this.Setup();
        }

        /// <summary>
        /// Default cancel handler installed in StartScene. Each guard below returns early, so a
        /// back press is ignored while loading or fading, when a custom handler consumes it, or
        /// until the in-game tutorial step is cleared. Otherwise the press goes to the settings
        /// dialog, the pause button or the continue window, depending on the battle step. Every
        /// path returns null.
        /// </summary>
        private object OnBackButton(GameObject target, System.Object[] cbParams)
        {
            // ローディング中だと進まない
            if (LocalSystem<NowLoading>.Instance.IsActive())
                return null;
            // フェード中だと進まない
            if (LocalSystem<FadeCtrl>.Instance.isFade())
                return null;
            // A handler set through SetBackBtnHandler is asked first. Any non-null return from it
            // counts as consumed and ends the default handling. A null return lets the press
            // continue to the tutorial check and the battle routing below.
            if (m_BackBtnCB != null && m_BackBtnCB(target, cbParams) != null)
                return null;
            // チュートリアルで進度が足りない場合は戻れないよー
            if (!Zenlavan.SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.INGAME_CLEAR))
                return null;

            // When no battle system instance is present, the press passes every guard but changes
            // nothing.
            if (LocalSystem<ActionSystem>.Instance)
            {
                // Settings and pause handling needs both an existing pause button and the BATTLE
                // step. Any other step falls through to the CONTINUE check below.
                if (LocalSystem<ActionSystem>.Instance.ActSysUI.mPauseButton != null && LocalSystem<ActionSystem>.Instance.getStep() == ActionSystem.GStep.BATTLE)
                {
                    // 設定ダイアログが展開しているときの動き
                    if (SettingDialogCtrl.getInstance() != null && SettingDialogCtrl.getInstance().m_State != SettingDialogCtrl.State.NONE &&
                        SettingDialogCtrl.getInstance().m_State != SettingDialogCtrl.State.End)
                    {
                        // An open settings dialog, with a state that is neither NONE nor End, is
                        // closed through its own button callback with null arguments. The method
                        // returns at once so that the same press does not also toggle the pause
                        // menu.
                        SettingDialogCtrl.getInstance().onButtonCallback(null, null);
                        return null;
                    }

                    // ポーズ画面が展開しているときの動き
                    if (LocalSystem<ActionSystem>.Instance.ActSysUI.mPauseButton.GetState() == ActionSystemUI.ActionUI_PauseButton.State.DISP)
                        LocalSystem<ActionSystem>.Instance.ActSysUI.mPauseButton.OnBackButtonClick(null, null);
                    // ポーズ画面が展開していないときの動き
                    else if (LocalSystem<ActionSystem>.Instance.ActSysUI.mPauseButton.GetState() == ActionSystemUI.ActionUI_PauseButton.State.NORMAL)
                        LocalSystem<ActionSystem>.Instance.ActSysUI.mPauseButton.OnPauseButtonClick(null, null);
                }
                else if (LocalSystem<ActionSystem>.Instance.getStep() == ActionSystem.GStep.CONTINUE)
                {
                    // In the CONTINUE step a back press answers no on the continue window.
                    LocalSystem<ActionSystem>.Instance.ActSysUI.mContinueWindow.OnButtonTwoNo();
                }
            }
            return null;
        }

        /// <summary>
        /// Optional extra back-button handler, checked before the default routing in OnBackButton.
        /// Null means none is set.
        /// </summary>
        private Zenlavan.UIManager.EventCallback m_BackBtnCB = null;

        /// <summary>
        /// Only one handler is held. A new call replaces the previous one instead of chaining them.
        /// </summary>
        public void SetBackBtnHandler(Zenlavan.UIManager.EventCallback cbBack)
        {
            m_BackBtnCB = cbBack;
        }
        
        /// <summary>
        /// After clearing, back presses go straight to the default routing again.
        /// </summary>
        public void ClearBackBtnCB()
        {
            m_BackBtnCB = null;
        }

        /// <summary>
        /// 更新
        /// </summary>
        protected override void UpdateScene()
        {
        }

        /// <summary>
        /// 終了
        /// </summary>
        protected override void DestroyScene()
        {
            // Reverses the IsStopAutoClean flag that StartScene set to true, so the application
            // frame is no longer held back from automatic cleaning once the battle scene is
            // destroyed.
            Zenlavan.SingletonGO<AppFrame>.GetInstance().IsStopAutoClean = false;
        }

        /// <summary>
        /// バトルシーンのセットアップ
        /// </summary>
        public void Setup()
        {
            Zenlavan.UIManager uiMgr = Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance();

            // One serializer runs these steps in order on a background coroutine named Battle. It
            // frees unused assets, loads and activates the battle scene and builds the battle
            // parameters, loads the story tutorial dialog when it is due, loads the BattleSystem
            // prefab and hides the recorded cameras, and finally ends the out-game tutorial state.
            // Because of this order, the parameter GameObjects made by SetUpBattle already exist
            // when the BattleSystem prefab is loaded.
            Zenlavan.CoroutineExtensions.AsStartBG(
            Zenlavan.CoroutineManager.BeginSerializer()
            .Add(Zenlavan.ResourceUtility.SafeUnloadUnusedAssets())
			.Add(Zenlavan.CoroutineManager.Coroutine(()=>{
					// Additive loading keeps the scenes that are already open loaded beside the
					// battle scene. That is why the cameras recorded earlier still exist and can
					// be toggled later.
					return LoadSceneAsync(m_SceneName);
				},(obj)=>{
					// When no loaded scene has this name, GetSceneByName returns an invalid Scene,
					// and its name does not match m_SceneName. The comparison below catches that
					// case.
					UnityEngine.SceneManagement.Scene scene_obj = UnityEngine.SceneManagement.SceneManager.GetSceneByName(m_SceneName);
					// On a name mismatch the error is logged and a Break object is returned
					// instead of the null returned on success. SetActiveScene and SetUpBattle are
					// then not reached.
					if(scene_obj.name!=m_SceneName){AppDbg.Debug.LogError("シーンがロード出来ません!, {0}",m_SceneName);return new Zenlavan.CoroutineManager.Break(null);}
					// Once the battle scene is active, GameObjects created without a parent, such
					// as the two parameter objects in SetUpBattle, are placed in it. UnloadScene
					// in CloseScene therefore removes them together with the scene.
					UnityEngine.SceneManagement.SceneManager.SetActiveScene(scene_obj);
					
					// バトルの作成
					SetUpBattle();
					// A null return lets the serializer move on to the tutorial check.
					return null;
				})
				)
			.Add(Zenlavan.CoroutineManager.If(()=>{
					// The story dialog is wanted only in the window where the in-game tutorial
					// step is cleared but the story step is not. The LoadDialog call is an
					// argument, so it is evaluated while the chain is built, and If only decides
					// whether its result is run. CloseScene marks the story step cleared under the
					// same condition.
					return Zenlavan.SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.INGAME_CLEAR)&&!Zenlavan.SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.STORY_CLEAR);
				},Zenlavan.SingletonGO<TutorialManager>.Instance.LoadDialog(TutorialManager.TUTORIAL_TYPE.BATTLE_STORY)))
            .Add(Zenlavan.ResourceLoader.LoadPrefab( "Prefabs/system", "BattleSystem") , (obj)=>{
					// Runs only after the BattleSystem prefab load completes, so the earlier
					// scenes' cameras stay visible while loading and are hidden only once the
					// battle is ready.
					EnableUICamera(false);
					return null;
				}
				)
            .Add(Zenlavan.CoroutineManager.Function(()=>{
					// Runs last, after the scene, the battle parameters and the BattleSystem
					// prefab have all been set up.
					Zenlavan.SingletonGO<TutorialManager>.Instance.EndOutGame();
					AppDbg.Debug.Log("================================== End Battle Scene Load");
					return null;
				}))
            , "Battle", null , null );
        }

        /// <summary>
        /// Each of the three Move methods checks and sets isCloseScene before starting CloseScene,
        /// so the first request wins. For example, MoveQuest followed by MoveNextQuest leaves with
        /// QUEST, and the second call returns at once.
        /// </summary>
        public void MoveMainMenu()
        {
            if(isCloseScene)return;
            isCloseScene = true;
            // Everything up to the final Exit runs inside CloseScene across several frames. The
            // request itself returns immediately.
            StartCoroutine(CloseScene(NextType.HOME));
        }

        /// <summary>
        /// Exit request with QUEST. It is ignored once any exit has started.
        /// </summary>
        public void MoveQuest()
        {
            if(isCloseScene)return;
            isCloseScene = true;
            StartCoroutine(CloseScene(NextType.QUEST));
        }

        /// <summary>
        /// Exit request with NEXT. It is ignored once any exit has started.
        /// </summary>
        public void MoveNextQuest()
        {
            if(isCloseScene)return;
            isCloseScene = true;
            StartCoroutine(CloseScene(NextType.NEXT));
        }

        /// <summary>
        /// Opens the shop as a sub-scene over the running battle. It does not set isCloseScene.
        /// When the shop ends, EndSubSceneNotify refreshes the stone count and reopens the continue
        /// window.
        /// </summary>
        public void MoveShop()
        {
            EntrySubScene<ShopMain>(null, null);
        }

        void GetUICamera()
        {
            // Camera.allCameras lists only enabled cameras. A camera that is disabled at this
            // moment is not recorded, and EnableUICamera(true) will not turn it on later.
            Camera[] cameras = Camera.allCameras;

            for (int i = 0; i < cameras.Length; i++)
            {
                m_UICameras.Add(cameras[i]);
            }
        }

        void EnableUICamera(bool b)
        {
            for (int i = 0; i < m_UICameras.Count; i++)
            {
                Camera cam = m_UICameras[i];
                // A recorded camera that was destroyed after capture compares equal to null under
                // Unity's object equality and is skipped, so no missing-object exception is
                // thrown.
                if (null == cam) { continue; }
                // The whole GameObject is toggled, not just the Camera component. Any other
                // components or children on that object are switched on and off with it.
                cam.gameObject.SetActive( b );
            }
        }

        /// <summary>
        /// サブシーン終了通知
        /// </summary>
        protected override void EndSubSceneNotify(
            Zenlavan.SceneBase endScene, 
            Zenlavan.SceneBase.EndStatus endStatus, 
            System.Object resultParam)

        {
            // コンティニューをできるようにします
            if (LocalSystem<ActionSystem>.Instance && Zenlavan.SingletonGO<UserDataManager>.Instance)
            {
                // Runs whenever any sub-scene ends, whatever endStatus and resultParam hold. The
                // battle system's stone count is reset from the player's paid total points, so a
                // total changed during the sub-scene shows up in the battle. The stone count is
                // set even when the continue window below does not exist.
                LocalSystem<ActionSystem>.Instance.SetStoneNum(
                    Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.GetPaidTotalPoint());
                // The continue window opens in NORMAL mode only when both the UI object and the
                // window are present. Without a battle system or a user data manager, nothing in
                // this method runs.
                if (LocalSystem<ActionSystem>.Instance.ActSysUI != null &&
                    LocalSystem<ActionSystem>.Instance.ActSysUI.mContinueWindow != null)
                LocalSystem<ActionSystem>.Instance.ActSysUI.mContinueWindow.OpenWindow(ActionSystemUI.ActionUI_ContinueWindow.WINDOW_TYPE.NORMAL);
            }
        }

        /// <summary>
        /// スマッシュ画面を閉じる
        /// </summary>
        System.Collections.IEnumerator CloseScene(NextType type)
        {
            // The fade to black is awaited before anything is torn down, so stopping the music,
            // resetting the time scale, unloading the scene and releasing bundles all happen while
            // the screen is dark.
            yield return LocalSystem<FadeCtrl>.Instance.FadeToBlack(true).AsEnhanced();

            // サウンドの再生を停止する
            LocalSystem<AudioSystem>.Instance.StopBGM();

            // 全てのポーズを解除して
            Time.timeScale = 1.0f;

            // Any tutorial dialog, including the story dialog Setup may have loaded, is destroyed
            // before the scene is unloaded.
            Zenlavan.SingletonGO<TutorialManager>.Instance.DestroyDialog();

            // The single-frame yields between steps spread destroying the dialog, unloading the
            // scene, re-enabling the cameras and releasing bundles across separate frames instead
            // of one.
            yield return null;

            // Battleを開放する
            UnityEngine.SceneManagement.SceneManager.UnloadScene(m_SceneName);

            yield return null;

            // UIさいかい
            EnableUICamera(true);

            // The earlier scenes' cameras were re-enabled just above, after the battle scene was
            // unloaded, so the bundle release below happens with the earlier view restored behind
            // the black fade.
            yield return null;

            // Handles that are null or already destroyed are skipped. The list is cleared
            // afterwards, so each handle registered for this scene is unloaded here at most as
            // many times as it was added.
            for(int i=0;i<m_BundleList.Count;i++)
            {
                if(m_BundleList[i]==null)continue;
                if(m_BundleList[i].IsDestroyed)continue;
                m_BundleList[i].UnloadAssets();
            }
            m_BundleList.Clear();

            yield return null;
            
            // SafeUUAGC is awaited only after the bundle assets have been unloaded and the list
            // cleared.
            yield return Utility.SafeUUAGC().AsEnhanced();

            // The loading screen is started while the fade is still black, and the fade is removed
            // only once the loading animation reports finished. The player therefore sees black,
            // then the loading screen, and never the empty view in between.
            LocalSystem<NowLoading>.Instance.StartLoading();

            yield return null;

            while (!LocalSystem<NowLoading>.Instance.isEndAnim())
            {
                yield return null;
            }

            LocalSystem<FadeCtrl>.Instance.FadeOff();

            // Leaving a battle in the window between the in-game and story tutorial steps marks
            // the story step cleared. This is the same condition Setup used to show the story
            // dialog. The coroutine then waits frame by frame for as long as the tutorial manager
            // reports an API call in progress.
            if (Zenlavan.SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.INGAME_CLEAR) &&
    !Zenlavan.SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.STORY_CLEAR))
            {
                Zenlavan.SingletonGO<TutorialManager>.Instance.SetStoryClear();
                while (Zenlavan.SingletonGO<TutorialManager>.Instance.IsCallApi)
                {
                    yield return null;
                }
            }

            // The exit target is chosen in this order: tutorial steps still open, then the
            // mIsGoAdv flag, then the requested type. While the ZAKO step is open, it is marked
            // cleared, the coroutine waits for the API call to end, and the player goes to
            // Adventure with default parameters whatever type was requested.
            if (!Zenlavan.SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.ZAKO_CLEAR))
            {
                Zenlavan.SingletonGO<TutorialManager>.Instance.SetZakoClear();
                while (Zenlavan.SingletonGO<TutorialManager>.Instance.IsCallApi)
                {
                    yield return null;
                }
                Adventure.AdventureStartParam advparm = new Adventure.AdventureStartParam();
                this.Exit(new Zenlavan.EntrySceneController<Adventure>(advparm, null));
            }
            else if (!Zenlavan.SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.INGAME_CLEAR))
            {
                // With ZAKO cleared but the in-game step still open, Adventure is entered with
                // mIsTutorialBoss set, again ignoring the requested type.
                Adventure.AdventureStartParam advparm = new Adventure.AdventureStartParam();
                advparm.mIsTutorialBoss = true;
                this.Exit(new Zenlavan.EntrySceneController<Adventure>(advparm, null));
            }
            else if (this.mBattleStartParam.mIsGoAdv)
            {
                // A battle started from the adventure returns to Adventure and hands back the
                // original start parameters. QUEST sets mIsGoQuestSelect, NEXT sets
                // mIsGoNextQuest, and HOME sets neither flag.
                Adventure.AdventureStartParam advparm = new Adventure.AdventureStartParam();
                advparm.mBattleStartParam = this.mBattleStartParam;
                if (type == NextType.QUEST)
                {
                    advparm.mIsGoQuestSelect = true;
                    this.Exit(new Zenlavan.EntrySceneController<Adventure>(advparm, null));
                    yield break;
                }
                if (type == NextType.NEXT)
                {
                    advparm.mIsGoNextQuest = true;
                    this.Exit(new Zenlavan.EntrySceneController<Adventure>(advparm, null));
                    yield break;
                }
                this.Exit(new Zenlavan.EntrySceneController<Adventure>(advparm, null));
            }
            else if (type == NextType.NEXT)
            {
                /* バトル次の挑戦へ行くよー */
                NextBattle.NextBattleParam parm =
                    new NextBattle.NextBattleParam();
                // NEXT outside the adventure starts another battle directly. It reuses this
                // battle's deck, helper and selected support card, and takes the quest stored as
                // mNextQuestInfo as the new target.
                parm.mQuestInfo = this.mBattleStartParam.mNextQuestInfo;
                parm.mDdeckId = this.mBattleStartParam.mQuestInfo.deck_id;
                parm.mHelperData = this.mBattleStartParam.mQuestInfo.helper_data;
                parm.mSupportCardData = this.mBattleStartParam.mSelectingSupportCard;
                this.Exit(new Zenlavan.EntrySceneController<NextBattle>(parm, null));
            }
            else if (type == NextType.QUEST)
            {
                /* ホーム経由でクエスト選択へ戻ります */
                MoveSceneParam param = new MoveSceneParam();

                // QUEST outside the adventure returns through Home, with a scene name and a
                // parameter string built from map_id, part_id, quest_id and is_hard joined by
                // commas. For example, map 3, part 1 and quest 12 give a string beginning
                // "3,1,12," followed by the hard flag.
                param.SceneName = "App.Scene.QuestCategory";
                param.Param = string.Format("{0},{1},{2},{3}",
                    this.mBattleStartParam.mQuestInfo.map_id, this.mBattleStartParam.mQuestInfo.part_id, this.mBattleStartParam.mQuestInfo.quest_id, this.mBattleStartParam.mQuestInfo.is_hard);
                this.Exit(new Zenlavan.EntrySceneController<Home>(param, null));
                yield break;
            }
            else
            {
                /* ふつーにホームに戻ります */
                this.Exit(new Zenlavan.EntrySceneController<Home>(null, null));
            }

            yield break;
        }

        /// <summary>
        /// シーンで使ったバンドルを登録する。シーンを閉じるときに開放する。
        /// </summary>
        public void AddBundle(Zenlavan.AssetBundleHandleBase bundle)
        {
            // Null handles are dropped here. Duplicates are not checked, so a handle added twice
            // appears twice in the list CloseScene walks.
            if (bundle == null) { return; }
            m_BundleList.Add(bundle);
        }

        public void RemappingShaders(UnityEngine.SceneManagement.Scene scene)
        {

        }

		/// <summary>
		/// Wraps an additive level load as an EnhancedEnumerator so that the serializer in Setup
		/// can wait for it to finish and then run its callback.
		/// </summary>
		public Zenlavan.EnhancedEnumerator LoadSceneAsync(string sceneName)
		{
			return Zenlavan.VersionUtility.Application.LoadLevelAdditiveAsync(sceneName).AsEnhanced();
		}

        /// <summary>
        /// 戦闘の設定
        /// </summary>
        void SetUpBattle()
        {
            // Player, support card and passive settings go on this ActionSystemParameter object.
            // Stage, quest and enemy settings go on the SmashModeParameter object made further
            // down.
            GameObject paramObj = new GameObject("ActionSystemParameter");
            ActionSystemParameter actionSystemParam = paramObj.AddComponent<ActionSystemParameter>();
            actionSystemParam.mParameter = new ActionSystemParameter.Parameter();

            // プレイヤーの設定 ------------------------------------------------
            actionSystemParam.mParameter.mPlayerNum = mBattleStartParam.mBattleInfo.playerSetting.Length;
            // All four per-player arrays have length playerSetting.Length, so index count refers
            // to the same player in each. A player with no skill data leaves its SpAtk and ExAtk
            // entries null.
            actionSystemParam.mParameter.mSpAtkCardList = new ActionSystemParameter.SpAtkCardList[actionSystemParam.mParameter.mPlayerNum];
            actionSystemParam.mParameter.mExAtkCardList = new ActionSystemParameter.ExAtkCardList[actionSystemParam.mParameter.mPlayerNum];
            actionSystemParam.mParameter.mPlayerChrDataList = new ActionSystemParameter.CharacterData[actionSystemParam.mParameter.mPlayerNum];
            actionSystemParam.mParameter.mPlayerChrID = new int[actionSystemParam.mParameter.mPlayerNum];

            // プレイヤーの人数文ループ
            for (int count = 0; count < actionSystemParam.mParameter.mPlayerNum; count++)
            {
                // プレイヤーのキャラクターIDを記録
                actionSystemParam.mParameter.mPlayerChrID[count] = mBattleStartParam.mBattleInfo.playerSetting[count].status.charaId;

                // キャラクターのステータスを設定
                actionSystemParam.mParameter.mPlayerChrDataList[count] = new ActionSystemParameter.CharacterData();
                // Status values are copied field for field from the server's player status. Only
                // the support card bonus below changes any of them afterwards.
                actionSystemParam.mParameter.mPlayerChrDataList[count].mChrID = mBattleStartParam.mBattleInfo.playerSetting[count].status.charaId;
                actionSystemParam.mParameter.mPlayerChrDataList[count].mAttribute = mBattleStartParam.mBattleInfo.playerSetting[count].status.attribute;
                actionSystemParam.mParameter.mPlayerChrDataList[count].mEftAssetBundleName = mBattleStartParam.mBattleInfo.playerSetting[count].status.eftAssetBundle;
                actionSystemParam.mParameter.mPlayerChrDataList[count].mTypeId = mBattleStartParam.mBattleInfo.playerSetting[count].status.typeId;
                actionSystemParam.mParameter.mPlayerChrDataList[count].mBodyId = mBattleStartParam.mBattleInfo.playerSetting[count].status.bodyId;
                actionSystemParam.mParameter.mPlayerChrDataList[count].mParameterId = mBattleStartParam.mBattleInfo.playerSetting[count].status.paramaterId;
                actionSystemParam.mParameter.mPlayerChrDataList[count].mName = mBattleStartParam.mBattleInfo.playerSetting[count].status.name;
                actionSystemParam.mParameter.mPlayerChrDataList[count].mHp = mBattleStartParam.mBattleInfo.playerSetting[count].status.hp;
                actionSystemParam.mParameter.mPlayerChrDataList[count].mAttack = mBattleStartParam.mBattleInfo.playerSetting[count].status.attack;
                actionSystemParam.mParameter.mPlayerChrDataList[count].mDefence = mBattleStartParam.mBattleInfo.playerSetting[count].status.defence;
                actionSystemParam.mParameter.mPlayerChrDataList[count].mMove = mBattleStartParam.mBattleInfo.playerSetting[count].status.move;
                actionSystemParam.mParameter.mPlayerChrDataList[count].mCritical = mBattleStartParam.mBattleInfo.playerSetting[count].status.critical;
                actionSystemParam.mParameter.mPlayerChrDataList[count].mCombo = mBattleStartParam.mBattleInfo.playerSetting[count].status.combo;
                actionSystemParam.mParameter.mPlayerChrDataList[count].mIsBurst = mBattleStartParam.mBattleInfo.playerSetting[count].status.isBurst;
                actionSystemParam.mParameter.mPlayerChrDataList[count].mIsJustGuard = mBattleStartParam.mBattleInfo.playerSetting[count].status.isJustGuard;

                // サポートカードの装備によるステータスアップ
                if (mBattleStartParam.mSelectingSupportCard != null && mBattleStartParam.mSelectingSupportCard.equipData != null)
                {
                    // The selected card's equip bonus is added to every player, not just the
                    // first. For example, an hp of 1200 with an equip hp of 150 becomes 1350. The
                    // bonus is skipped when there is no selected card or when its equipData is
                    // null.
                    actionSystemParam.mParameter.mPlayerChrDataList[count].mHp += mBattleStartParam.mSelectingSupportCard.equipData.hp;
                    actionSystemParam.mParameter.mPlayerChrDataList[count].mAttack += mBattleStartParam.mSelectingSupportCard.equipData.attack;
                    actionSystemParam.mParameter.mPlayerChrDataList[count].mDefence += mBattleStartParam.mSelectingSupportCard.equipData.defence;
                    actionSystemParam.mParameter.mPlayerChrDataList[count].mMove += mBattleStartParam.mSelectingSupportCard.equipData.move;
                    actionSystemParam.mParameter.mPlayerChrDataList[count].mCritical += mBattleStartParam.mSelectingSupportCard.equipData.critical;
                }

                // スキルの設定
                if (mBattleStartParam.mBattleInfo.playerSetting[count].skillData.Length > 0)
                {
                    // Three special-attack slots are created however many SPATK entries the server
                    // sends. A slot with no matching entry stays null inside the list.
                    ActionSystemParameter.SkillCardData[] skillCardData = new ActionSystemParameter.SkillCardData[3];
                    actionSystemParam.mParameter.mSpAtkCardList[count] = new ActionSystemParameter.SpAtkCardList(skillCardData);

                    // 必殺を３つとりだす
                    for (int atkcount = 0; atkcount < 3; atkcount++)
                    {

                        // Each slot scans the whole skill list, so the entries do not need to
                        // arrive in slot order.
                        for (int skillcount = 0; skillcount < mBattleStartParam.mBattleInfo.playerSetting[count].skillData.Length; skillcount++)
                        {
                            // Slot atkcount takes the SPATK entry whose index equals atkcount + 1,
                            // so index 1 fills slot 0 and index 3 fills slot 2. Indexes outside 1
                            // to 3 are never placed. If two SPATK entries share an index, the
                            // later one in skillData overwrites the earlier.
                            if (mBattleStartParam.mBattleInfo.playerSetting[count].skillData[skillcount].type.Equals("SPATK") && mBattleStartParam.mBattleInfo.playerSetting[count].skillData[skillcount].index == atkcount + 1)
                            {
                                // 必殺技を入れる
                                actionSystemParam.mParameter.mSpAtkCardList[count].mSpAtkCardData[atkcount] = new ActionSystemParameter.SkillCardData();
                                // The server id is a string and becomes mIndex through int.Parse.
                                // A non-numeric or empty id throws a FormatException and stops
                                // SetUpBattle. mCardID, on the next line, is copied unchanged.
                                actionSystemParam.mParameter.mSpAtkCardList[count].mSpAtkCardData[atkcount].mIndex = int.Parse(mBattleStartParam.mBattleInfo.playerSetting[count].skillData[skillcount].id);
                                actionSystemParam.mParameter.mSpAtkCardList[count].mSpAtkCardData[atkcount].mCardID = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[skillcount].cardId;
                                actionSystemParam.mParameter.mSpAtkCardList[count].mSpAtkCardData[atkcount].mName = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[skillcount].name;
                                actionSystemParam.mParameter.mSpAtkCardList[count].mSpAtkCardData[atkcount].mComment = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[skillcount].comment;
                                actionSystemParam.mParameter.mSpAtkCardList[count].mSpAtkCardData[atkcount].mRare = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[skillcount].rare;
                                actionSystemParam.mParameter.mSpAtkCardList[count].mSpAtkCardData[atkcount].mAssetBundleName = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[skillcount].assetBundle;
                                actionSystemParam.mParameter.mSpAtkCardList[count].mSpAtkCardData[atkcount].mEffectAssetBundleName = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[skillcount].eftAssetBundle;
                                actionSystemParam.mParameter.mSpAtkCardList[count].mSpAtkCardData[atkcount].mSkillCategory = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[skillcount].skillCategory;
                                actionSystemParam.mParameter.mSpAtkCardList[count].mSpAtkCardData[atkcount].mAnimName = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[skillcount].animName;
                                actionSystemParam.mParameter.mSpAtkCardList[count].mSpAtkCardData[atkcount].mInEnemyStatus = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[skillcount].inEnemyStatus;
                                actionSystemParam.mParameter.mSpAtkCardList[count].mSpAtkCardData[atkcount].mOutEnemyStatus = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[skillcount].outEnemyStatus;
                                actionSystemParam.mParameter.mSpAtkCardList[count].mSpAtkCardData[atkcount].mOutStatusPower = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[skillcount].outStatusPower;
                                actionSystemParam.mParameter.mSpAtkCardList[count].mSpAtkCardData[atkcount].mAttack = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[skillcount].attack;
                                actionSystemParam.mParameter.mSpAtkCardList[count].mSpAtkCardData[atkcount].mCoolTimeNormal = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[skillcount].coolTimeNormal;
                                actionSystemParam.mParameter.mSpAtkCardList[count].mSpAtkCardData[atkcount].mCoolTimeRelease = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[skillcount].coolTimeRelease;
                                // CrateKengekiState is called only after every field of the card
                                // has been filled, so it works on the complete card.
                                actionSystemParam.mParameter.mSpAtkCardList[count].mSpAtkCardData[atkcount].CrateKengekiState();
                            }
                        }
                    }

                    // EXをとりだす
                    for (int atkcount = 0; atkcount < mBattleStartParam.mBattleInfo.playerSetting[count].skillData.Length; atkcount++)
                    {
                        // Each EXATK entry builds a new ExAtkCardList for this player and replaces
                        // the previous one, so only the last EXATK entry in skillData remains.
                        if (mBattleStartParam.mBattleInfo.playerSetting[count].skillData[atkcount].type.Equals("EXATK"))
                        {
                            // EX技を入れる
                            ActionSystemParameter.SkillCardData exAtkWork = new ActionSystemParameter.SkillCardData();
                            actionSystemParam.mParameter.mExAtkCardList[count] = new ActionSystemParameter.ExAtkCardList(exAtkWork);
                            // Like the special attacks, the EX card's string id is parsed into
                            // mIndex with int.Parse and throws on non-numeric text.
                            actionSystemParam.mParameter.mExAtkCardList[count].mExAtkCardData.mIndex = int.Parse(mBattleStartParam.mBattleInfo.playerSetting[count].skillData[atkcount].id);
                            actionSystemParam.mParameter.mExAtkCardList[count].mExAtkCardData.mCardID = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[atkcount].cardId;
                            actionSystemParam.mParameter.mExAtkCardList[count].mExAtkCardData.mName = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[atkcount].name;
                            actionSystemParam.mParameter.mExAtkCardList[count].mExAtkCardData.mComment = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[atkcount].comment;
                            actionSystemParam.mParameter.mExAtkCardList[count].mExAtkCardData.mRare = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[atkcount].rare;
                            actionSystemParam.mParameter.mExAtkCardList[count].mExAtkCardData.mAssetBundleName = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[atkcount].assetBundle;
                            actionSystemParam.mParameter.mExAtkCardList[count].mExAtkCardData.mEffectAssetBundleName = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[atkcount].eftAssetBundle;
                            actionSystemParam.mParameter.mExAtkCardList[count].mExAtkCardData.mSkillCategory = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[atkcount].skillCategory;
                            actionSystemParam.mParameter.mExAtkCardList[count].mExAtkCardData.mAnimName = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[atkcount].animName;
                            actionSystemParam.mParameter.mExAtkCardList[count].mExAtkCardData.mInEnemyStatus = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[atkcount].inEnemyStatus;
                            actionSystemParam.mParameter.mExAtkCardList[count].mExAtkCardData.mOutEnemyStatus = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[atkcount].outEnemyStatus;
                            actionSystemParam.mParameter.mExAtkCardList[count].mExAtkCardData.mOutStatusPower = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[atkcount].outStatusPower;
                            actionSystemParam.mParameter.mExAtkCardList[count].mExAtkCardData.mAttack = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[atkcount].attack;
                            actionSystemParam.mParameter.mExAtkCardList[count].mExAtkCardData.mCoolTimeNormal = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[atkcount].coolTimeNormal;
                            actionSystemParam.mParameter.mExAtkCardList[count].mExAtkCardData.mCoolTimeRelease = mBattleStartParam.mBattleInfo.playerSetting[count].skillData[atkcount].coolTimeRelease;
                            // As with the special attacks, CrateKengekiState runs after all EX
                            // fields are copied.
                            actionSystemParam.mParameter.mExAtkCardList[count].mExAtkCardData.CrateKengekiState();
                        }
                    }
                }
            }
            // プレイヤー関係の設定終了  ---------------------------------------

            // サポートカードの設定-------------------------------------
            // スキルカードの設定
            ActionSystemParameter.SupportCardData[] supportCardData = new ActionSystemParameter.SupportCardData[3];

            // サポートカードのIDをとったのでアドレスの設定
            for (int supportCardcount = 0; supportCardcount < 3; supportCardcount++)
            {
                // All three support slots start out as empty cards, so a slot the server data does
                // not reach is never null for later readers.
                supportCardData[supportCardcount] = new ActionSystemParameter.SupportCardData();
            }
            actionSystemParam.mParameter.mSupportCardList = new ActionSystemParameter.SupportCardList(supportCardData);

            // サポートカード３枚分とりだす
            for (int supportCardcount = 0; supportCardcount < mBattleStartParam.mBattleInfo.supportSetting.Length; supportCardcount++)
            {
                // Server support entries fill slots in order starting from 0. With two entries,
                // slots 0 and 1 are filled and slot 2 keeps its empty card until the selected-card
                // block below.
                actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mCardID = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].cardId;
                actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAssetBundleName = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].assetBundle;
                actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mEffectAssetBundleName = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].eftAssetBundle;
                actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mIconID = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].buffId;
                actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mBulletNum = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].bulletNum;
                // mBulletMax is set from the same bulletNum as mBulletNum, so every support card
                // starts with its bullets full.
                actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mBulletMax = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].bulletNum;
                // The support card id string is parsed into mIndex and throws on non-numeric text,
                // as the skill ids do.
                actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mIndex = int.Parse(mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].id);

                // The ability array is created only for a non-empty ability list. A card with no
                // abilities keeps whatever mAbilityData a new SupportCardData starts with.
                if (mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList.Length > 0)
                {
                    actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData = new ChrParam.AbilityParam[mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList.Length];
                    for (int skillcount = 0; skillcount < mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList.Length; skillcount++)
                    {
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount] = new ChrParam.AbilityParam();
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount].abilityId = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList[skillcount].abilityId;
                        // SetAbilityType receives the abilityId copied on the line above, so that
                        // copy must come first. The remaining ability fields are copied unchanged
                        // from the server entry.
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount].SetAbilityType(actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount].abilityId);
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount].type = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList[skillcount].type;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount].time = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList[skillcount].time;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount].value = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList[skillcount].value;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount].targetId = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList[skillcount].targetId;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount].radius = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList[skillcount].radius;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount].targetAttribute = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList[skillcount].targetAttribute;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount].enemyAttribute = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList[skillcount].enemyAttribute;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount].enemyCategory = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList[skillcount].enemyCategory;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount].skillCategory = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList[skillcount].skillCategory;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount].delayTime = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList[skillcount].delayTime;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount].conditionId1 = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList[skillcount].conditionId1;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount].conditionValue1 = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList[skillcount].conditionValue1;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount].conditionId2 = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList[skillcount].conditionId2;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[supportCardcount].mAbilityData[skillcount].conditionValue2 = mBattleStartParam.mBattleInfo.supportSetting[supportCardcount].abilityList[skillcount].conditionValue2;
                    }
                }
            }

            // 選択中のサポートの設定
            if (mBattleStartParam.mSelectingSupportCard != null && mBattleStartParam.mSelectingSupportCard.cardId != 0)
            {
                // A selected support card with a nonzero cardId overwrites slot 2, the third slot,
                // whatever the server list put there. Slots 0 and 1 are left as they are. With a
                // cardId of 0, or no selected card, slot 2 keeps its server or empty value.
                actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mCardID = mBattleStartParam.mSelectingSupportCard.cardId;
                actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAssetBundleName = mBattleStartParam.mSelectingSupportCard.assetBundle;
                actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mEffectAssetBundleName = mBattleStartParam.mSelectingSupportCard.eftAssetBundle;
                actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mIconID = mBattleStartParam.mSelectingSupportCard.buffId;
                actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mBulletNum = mBattleStartParam.mSelectingSupportCard.bulletNum;
                // As with the server cards, the selected card starts with its bullets full.
                actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mBulletMax = mBattleStartParam.mSelectingSupportCard.bulletNum;

                // The selected card's abilities come from a List read through Count, not from an
                // array, but each entry is copied field for field in the same way.
                if (mBattleStartParam.mSelectingSupportCard.abilityList.Count > 0)
                {
                    actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData = new ChrParam.AbilityParam[mBattleStartParam.mSelectingSupportCard.abilityList.Count];
                    for (int skillcount = 0; skillcount < mBattleStartParam.mSelectingSupportCard.abilityList.Count; skillcount++)
                    {
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount] = new ChrParam.AbilityParam();
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount].abilityId = mBattleStartParam.mSelectingSupportCard.abilityList[skillcount].abilityId;
                        // SetAbilityType again depends on abilityId having been copied just
                        // before.
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount].SetAbilityType(actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount].abilityId);
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount].type = mBattleStartParam.mSelectingSupportCard.abilityList[skillcount].type;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount].time = mBattleStartParam.mSelectingSupportCard.abilityList[skillcount].time;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount].value = mBattleStartParam.mSelectingSupportCard.abilityList[skillcount].value;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount].targetId = mBattleStartParam.mSelectingSupportCard.abilityList[skillcount].targetId;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount].radius = mBattleStartParam.mSelectingSupportCard.abilityList[skillcount].radius;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount].targetAttribute = mBattleStartParam.mSelectingSupportCard.abilityList[skillcount].targetAttribute;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount].enemyAttribute = mBattleStartParam.mSelectingSupportCard.abilityList[skillcount].enemyAttribute;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount].enemyCategory = mBattleStartParam.mSelectingSupportCard.abilityList[skillcount].enemyCategory;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount].skillCategory = mBattleStartParam.mSelectingSupportCard.abilityList[skillcount].skillCategory;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount].delayTime = mBattleStartParam.mSelectingSupportCard.abilityList[skillcount].delayTime;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount].conditionId1 = mBattleStartParam.mSelectingSupportCard.abilityList[skillcount].conditionId1;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount].conditionValue1 = mBattleStartParam.mSelectingSupportCard.abilityList[skillcount].conditionValue1;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount].conditionId2 = mBattleStartParam.mSelectingSupportCard.abilityList[skillcount].conditionId2;
                        actionSystemParam.mParameter.mSupportCardList.mSupportCardData[2].mAbilityData[skillcount].conditionValue2 = mBattleStartParam.mSelectingSupportCard.abilityList[skillcount].conditionValue2;
                    }
                }
            }


            // サポートカードの設定 終了 ------------------------------------------

            // パッシブスキルの設定 ------------------------------------------------
            if (mBattleStartParam.mBattleInfo.passiveSetting.abilityList.Length > 0)
            {
                // Passive data is created only when the passive list has entries. With an empty
                // list, mPassiveData keeps the value a new Parameter starts with.
                actionSystemParam.mParameter.mPassiveData = new ActionSystemParameter.PassiveData();
                actionSystemParam.mParameter.mPassiveData.mAbilityList = new ChrParam.AbilityParam[mBattleStartParam.mBattleInfo.passiveSetting.abilityList.Length];
                for (int skillcount = 0; skillcount < mBattleStartParam.mBattleInfo.passiveSetting.abilityList.Length; skillcount++)
                {
                    actionSystemParam.mParameter.mPassiveData.mAbilityList[skillcount] = new ChrParam.AbilityParam();
                    actionSystemParam.mParameter.mPassiveData.mAbilityList[skillcount].abilityId = mBattleStartParam.mBattleInfo.passiveSetting.abilityList[skillcount].abilityId;
                    // The id passed here is taken from the source entry and is the same value that
                    // was just copied into abilityId.
                    actionSystemParam.mParameter.mPassiveData.mAbilityList[skillcount].SetAbilityType(mBattleStartParam.mBattleInfo.passiveSetting.abilityList[skillcount].abilityId);
                    actionSystemParam.mParameter.mPassiveData.mAbilityList[skillcount].type = mBattleStartParam.mBattleInfo.passiveSetting.abilityList[skillcount].type;
                    actionSystemParam.mParameter.mPassiveData.mAbilityList[skillcount].time = mBattleStartParam.mBattleInfo.passiveSetting.abilityList[skillcount].time;
                    actionSystemParam.mParameter.mPassiveData.mAbilityList[skillcount].value = mBattleStartParam.mBattleInfo.passiveSetting.abilityList[skillcount].value;
                    actionSystemParam.mParameter.mPassiveData.mAbilityList[skillcount].targetId = mBattleStartParam.mBattleInfo.passiveSetting.abilityList[skillcount].targetId;
                    actionSystemParam.mParameter.mPassiveData.mAbilityList[skillcount].radius = mBattleStartParam.mBattleInfo.passiveSetting.abilityList[skillcount].radius;
                    actionSystemParam.mParameter.mPassiveData.mAbilityList[skillcount].targetAttribute = mBattleStartParam.mBattleInfo.passiveSetting.abilityList[skillcount].targetAttribute;
                    actionSystemParam.mParameter.mPassiveData.mAbilityList[skillcount].enemyAttribute = mBattleStartParam.mBattleInfo.passiveSetting.abilityList[skillcount].enemyAttribute;
                    actionSystemParam.mParameter.mPassiveData.mAbilityList[skillcount].enemyCategory = mBattleStartParam.mBattleInfo.passiveSetting.abilityList[skillcount].enemyCategory;
                    actionSystemParam.mParameter.mPassiveData.mAbilityList[skillcount].skillCategory = mBattleStartParam.mBattleInfo.passiveSetting.abilityList[skillcount].skillCategory;
                    actionSystemParam.mParameter.mPassiveData.mAbilityList[skillcount].delayTime = mBattleStartParam.mBattleInfo.passiveSetting.abilityList[skillcount].delayTime;
                    actionSystemParam.mParameter.mPassiveData.mAbilityList[skillcount].conditionId1 = mBattleStartParam.mBattleInfo.passiveSetting.abilityList[skillcount].conditionId1;
                    actionSystemParam.mParameter.mPassiveData.mAbilityList[skillcount].conditionValue1 = mBattleStartParam.mBattleInfo.passiveSetting.abilityList[skillcount].conditionValue1;
                    actionSystemParam.mParameter.mPassiveData.mAbilityList[skillcount].conditionId2 = mBattleStartParam.mBattleInfo.passiveSetting.abilityList[skillcount].conditionId2;
                    actionSystemParam.mParameter.mPassiveData.mAbilityList[skillcount].conditionValue2 = mBattleStartParam.mBattleInfo.passiveSetting.abilityList[skillcount].conditionValue2;
                }
            }
            // パッシブスキルの設定 ------------------------------------------------

            // スマッシュパラメータの設定 ------------------------------------------------
            GameObject smashParamObj = new GameObject("SmashModeParameter");
            // Second parameter object, also created in the active battle scene.
            SmashModeParameter smashParam = smashParamObj.AddComponent<SmashModeParameter>();

            smashParam.mSubstance = new SmashModeParameter.Substance();

            // レベルデザインのものをコピー 
            smashParam.mSubstance.QuestMode = (ActionSystem.QUEST_MODE)mBattleStartParam.mBattleInfo.battleType;
            // battleType (line above) and clearType are cast straight to ActionSystem enums. C#
            // enum casts do not check the value, so a number with no matching member is kept as it
            // is.
            smashParam.mSubstance.ClearType = (ActionSystem.CLEAR_TYPE)mBattleStartParam.mBattleInfo.clearType;
            smashParam.mSubstance.StageNo = mBattleStartParam.mBattleInfo.stage;
            smashParam.mSubstance.StageType = mBattleStartParam.mBattleInfo.stageId;
            smashParam.mSubstance.BattleTime = mBattleStartParam.mBattleInfo.time;

            // The position string must hold three comma-separated floats, for example "1.5,0,-2".
            // float.Parse uses the invariant culture, so the decimal separator is always a period
            // whatever the device locale.
            string[] playerPos = mBattleStartParam.mBattleInfo.playerPos.Split(',');
            // Each coordinate is read with float.Parse. A string with fewer than three parts
            // throws IndexOutOfRangeException, and a non-numeric part throws FormatException.
            smashParam.mSubstance.PlayerPos = new Vector3(float.Parse(playerPos[0], CultureInfo.InvariantCulture), float.Parse(playerPos[1], CultureInfo.InvariantCulture), float.Parse(playerPos[2], CultureInfo.InvariantCulture));
            // Only yaw comes from the server: the player starts rotated playerRot about the Y
            // axis, with X and Z rotation set to 0.
            smashParam.mSubstance.PlayerRotate = new Vector3(0, mBattleStartParam.mBattleInfo.playerRot, 0);

            // The enemy count, fill, maximum and rare-enemy settings are copied unchanged from the
            // server's enemySetting. SetUpBattle applies no limits or conversions to them.
            smashParam.mSubstance.ClearDestroyCount = mBattleStartParam.mBattleInfo.enemySetting.clearNum;
            smashParam.mSubstance.EnemyFillNum = mBattleStartParam.mBattleInfo.enemySetting.addNum;
            smashParam.mSubstance.EnemyMax = mBattleStartParam.mBattleInfo.enemySetting.appendNumMax;
            smashParam.mSubstance.RareAppeareNum = mBattleStartParam.mBattleInfo.enemySetting.rareKnockNum;
            smashParam.mSubstance.RareProbability = mBattleStartParam.mBattleInfo.enemySetting.rareAppendRate;
            smashParam.mSubstance.RareEscapeTime = mBattleStartParam.mBattleInfo.enemySetting.extinctionTime;
            smashParam.mSubstance.BGMName = mBattleStartParam.mBattleInfo.bgm;

            // The as-cast gives null when the object registered for the Quest type is not a Quest
            // master.
            App.MasterData.Quest questMaster = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(App.MasterData.Quest)) as App.MasterData.Quest;
            // Quest name and evaluation targets come from master data, looked up with the same
            // map, part, quest and hard keys that were sent to start the battle, not from the
            // battle response.
            App.MasterData.Quest.QuestInfo questInfo = questMaster.GetQuestInfoFromID(mBattleStartParam.mQuestInfo.map_id, mBattleStartParam.mQuestInfo.part_id, mBattleStartParam.mQuestInfo.quest_id, mBattleStartParam.mQuestInfo.is_hard);
            smashParam.mSubstance.QuestName = questInfo.name;
            smashParam.mSubstance.EvaluationTime = questInfo.evaluationTime;
            smashParam.mSubstance.EvaluationCombo = questInfo.evaluationCombo;
            smashParam.mSubstance.EvaluationDamage = questInfo.evaluationDamage;

            // The enemy master supplies each enemy's character id and name. SetUpEnemyChrData
            // takes every other stat from the server entry.
            App.MasterData.MasterEnemy masterEnemy = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(App.MasterData.MasterEnemy)) as App.MasterData.MasterEnemy;

            // BOSSor EXTRAの場合
            if (smashParam.mSubstance.QuestMode == ActionSystem.QUEST_MODE.BOSS || smashParam.mSubstance.QuestMode == ActionSystem.QUEST_MODE.EXTRA)
            {
                // BOSS and EXTRA read only the first boss entry, and any further entries are
                // ignored. An empty boss list leaves BossData unset.
                if (mBattleStartParam.mBattleInfo.enemySetting.boss.Length > 0)
                {
                    App.MasterData.MasterEnemy.EnemyInfo enemyInfo = masterEnemy.GetEnemyInfoFromID(mBattleStartParam.mBattleInfo.enemySetting.boss[0].enemyId);

                    smashParam.mSubstance.BossData = new SmashModeParameter.BossData();
                    smashParam.mSubstance.BossData.EnemyID = mBattleStartParam.mBattleInfo.enemySetting.boss[0].enemyId;
                    smashParam.mSubstance.BossData.Index = mBattleStartParam.mBattleInfo.enemySetting.boss[0].index;
                    smashParam.mSubstance.BossData.DropProbability.copper = mBattleStartParam.mBattleInfo.enemySetting.boss[0].dropRate.copper;
                    smashParam.mSubstance.BossData.DropProbability.silver = mBattleStartParam.mBattleInfo.enemySetting.boss[0].dropRate.silver;
                    smashParam.mSubstance.BossData.DropProbability.gold = mBattleStartParam.mBattleInfo.enemySetting.boss[0].dropRate.gold;
                    smashParam.mSubstance.BossData.DropProbability.rainbow = mBattleStartParam.mBattleInfo.enemySetting.boss[0].dropRate.rainbow;
                    smashParam.mSubstance.BossData.DropProbability.money = mBattleStartParam.mBattleInfo.enemySetting.boss[0].dropRate.money;
                    smashParam.mSubstance.BossData.money = mBattleStartParam.mBattleInfo.enemySetting.boss[0].dropMoney;
                    string[] bosspos = mBattleStartParam.mBattleInfo.enemySetting.bossPos.Split(',');
                    // The boss position is read in the same comma-separated three-number format as
                    // the player position, with the same exceptions on bad input.
                    smashParam.mSubstance.BossData.Pos = new Vector3(float.Parse(bosspos[0], CultureInfo.InvariantCulture), float.Parse(bosspos[1], CultureInfo.InvariantCulture), float.Parse(bosspos[2], CultureInfo.InvariantCulture));
                    // The boss is the only enemy whose skill setup receives its BossData, which
                    // lets an EXATK skill become the boss's ExSkillData. Group and rare enemies
                    // pass none, so their EXATK entries are dropped.
                    smashParam.mSubstance.BossData.ChrData = new ActionSystemParameter.CharacterData();

                    // ステータスの設定
                    SetUpEnemyChrData(smashParam.mSubstance.BossData.ChrData, mBattleStartParam.mBattleInfo.enemySetting.boss[0], enemyInfo);
                    // スキルの設定
                    SetUpEnemySkillData(smashParam.mSubstance.BossData.SkillData, mBattleStartParam.mBattleInfo.enemySetting.boss[0].skillData, smashParam.mSubstance.BossData);
                }
            }

            // NORMALorEXTRA
            if (smashParam.mSubstance.QuestMode == ActionSystem.QUEST_MODE.NORMAL || smashParam.mSubstance.QuestMode == ActionSystem.QUEST_MODE.EXTRA)
            {
                // EXTRA fills the boss as well as the groups and rare enemies. NORMAL fills only
                // groups and rare enemies, and BOSS only the boss.
                if (mBattleStartParam.mBattleInfo.enemySetting.groupData.Length > 0)
                {
                    smashParam.mSubstance.EnemyGroupDataList = new List<SmashModeParameter.EnemyGroupData>();

                    // 群団の数だけループ
                    for (int groupcount = 0; groupcount < mBattleStartParam.mBattleInfo.enemySetting.groupData.Length; groupcount++)
                    {
                        // 群団の取り出し
                        SmashModeParameter.EnemyGroupData enemyGroupData = new SmashModeParameter.EnemyGroupData();
                        string[] grouppos = mBattleStartParam.mBattleInfo.enemySetting.groupData[groupcount].pos.Split(',');
                        // Each group position is parsed like the player position. Radius and the
                        // enemy list are then set per group.
                        enemyGroupData.Pos = new Vector3(float.Parse(grouppos[0], CultureInfo.InvariantCulture), float.Parse(grouppos[1], CultureInfo.InvariantCulture), float.Parse(grouppos[2], CultureInfo.InvariantCulture));
                        enemyGroupData.Radius = mBattleStartParam.mBattleInfo.enemySetting.groupData[groupcount].radius;
                        enemyGroupData.EnemyDataList = new List<SmashModeParameter.EnemyData>();

                        // 敵キャラクターのデータ数だけループ
                        for (int enecount = 0; enecount < mBattleStartParam.mBattleInfo.enemySetting.groupData[groupcount].enemyList.Length; enecount++)
                        {
                            // 敵キャラクターのドロップ率取り出し
                            SmashModeParameter.EnemyData enmDrop = new SmashModeParameter.EnemyData();
                            enmDrop.EnemyID = mBattleStartParam.mBattleInfo.enemySetting.groupData[groupcount].enemyList[enecount].enemyId;
                            enmDrop.Index = mBattleStartParam.mBattleInfo.enemySetting.groupData[groupcount].enemyList[enecount].index;
                            enmDrop.DropProbability.copper = mBattleStartParam.mBattleInfo.enemySetting.groupData[groupcount].enemyList[enecount].dropRate.copper;
                            enmDrop.DropProbability.silver = mBattleStartParam.mBattleInfo.enemySetting.groupData[groupcount].enemyList[enecount].dropRate.silver;
                            enmDrop.DropProbability.gold = mBattleStartParam.mBattleInfo.enemySetting.groupData[groupcount].enemyList[enecount].dropRate.gold;
                            enmDrop.DropProbability.rainbow = mBattleStartParam.mBattleInfo.enemySetting.groupData[groupcount].enemyList[enecount].dropRate.rainbow;
                            enmDrop.DropProbability.money = mBattleStartParam.mBattleInfo.enemySetting.groupData[groupcount].enemyList[enecount].dropRate.money;
                            enmDrop.money = mBattleStartParam.mBattleInfo.enemySetting.groupData[groupcount].enemyList[enecount].dropMoney;
                            // enmDrop is added to the group list before its ChrData and SkillData
                            // are filled in. The list holds a reference to the same object, so the
                            // later assignments still reach it.
                            enemyGroupData.EnemyDataList.Add(enmDrop);

                            // Every group enemy is looked up in the enemy master by its server
                            // enemyId, so the same id gives the same name and character id
                            // wherever it appears.
                            App.MasterData.MasterEnemy.EnemyInfo enemyInfo = masterEnemy.GetEnemyInfoFromID(mBattleStartParam.mBattleInfo.enemySetting.groupData[groupcount].enemyList[enecount].enemyId);

                            enmDrop.ChrData = new ActionSystemParameter.CharacterData();
                            // ステータスの設定
                            SetUpEnemyChrData(enmDrop.ChrData, mBattleStartParam.mBattleInfo.enemySetting.groupData[groupcount].enemyList[enecount], enemyInfo);
                            // スキルの設定
                            SetUpEnemySkillData(enmDrop.SkillData, mBattleStartParam.mBattleInfo.enemySetting.groupData[groupcount].enemyList[enecount].skillData);
                        }

                        smashParam.mSubstance.EnemyGroupDataList.Add(enemyGroupData);
                    }
                }
            }

            // NORMALorEXTRAの場合
            if (smashParam.mSubstance.QuestMode == ActionSystem.QUEST_MODE.NORMAL || smashParam.mSubstance.QuestMode == ActionSystem.QUEST_MODE.EXTRA)
            {
                // Rare enemies form one flat list with no position or radius, kept apart from the
                // groups and filled only when the server sends at least one.
                if (mBattleStartParam.mBattleInfo.enemySetting.rare.Length > 0)
                {
                    smashParam.mSubstance.RareEnemyDataList = new List<SmashModeParameter.EnemyData>();

                    for (int rarecount = 0; rarecount < mBattleStartParam.mBattleInfo.enemySetting.rare.Length; rarecount++)
                    {
                        App.MasterData.MasterEnemy.EnemyInfo enemyInfo = masterEnemy.GetEnemyInfoFromID(mBattleStartParam.mBattleInfo.enemySetting.rare[rarecount].enemyId);

                        // 敵キャラクターのドロップ率取り出し
                        SmashModeParameter.EnemyData enmDrop = new SmashModeParameter.EnemyData();
                        enmDrop.EnemyID = mBattleStartParam.mBattleInfo.enemySetting.rare[rarecount].enemyId;
                        enmDrop.Index = mBattleStartParam.mBattleInfo.enemySetting.rare[rarecount].index;
                        enmDrop.DropProbability.copper = mBattleStartParam.mBattleInfo.enemySetting.rare[rarecount].dropRate.copper;
                        enmDrop.DropProbability.silver = mBattleStartParam.mBattleInfo.enemySetting.rare[rarecount].dropRate.silver;
                        enmDrop.DropProbability.gold = mBattleStartParam.mBattleInfo.enemySetting.rare[rarecount].dropRate.gold;
                        enmDrop.DropProbability.rainbow = mBattleStartParam.mBattleInfo.enemySetting.rare[rarecount].dropRate.rainbow;
                        enmDrop.DropProbability.money = mBattleStartParam.mBattleInfo.enemySetting.rare[rarecount].dropRate.money;
                        enmDrop.money = mBattleStartParam.mBattleInfo.enemySetting.rare[rarecount].dropMoney;
                        // As with group enemies, the entry is added before its character and skill
                        // data are filled, and those later writes still reach the listed object.
                        smashParam.mSubstance.RareEnemyDataList.Add(enmDrop);

                        enmDrop.ChrData = new ActionSystemParameter.CharacterData();
                        // ステータスの設定
                        SetUpEnemyChrData(enmDrop.ChrData, mBattleStartParam.mBattleInfo.enemySetting.rare[rarecount], enemyInfo);
                        // スキルの設定
                        SetUpEnemySkillData(enmDrop.SkillData, mBattleStartParam.mBattleInfo.enemySetting.rare[rarecount].skillData);
                    }
                }
            }

            // スマッシュパラメータの設定 ------------------------------------------------
        }

        /// <summary>
        /// APIの疎通をとるのに失敗した時のエラー
        /// </summary>
        /// <param name="result_info">戻り値の失敗の理由などの情報</param>
        /// <param name="result_code">戻り値の番号</param>
        Zenlavan.EnhancedEnumerator StartApiCBError(string result_info, int result_code)
        {
            return null;
        }

        /// <summary>
        /// 敵キャラクターの情報を代入する関数
        /// </summary>
        /// <param name="act">敵キャラクター情報</param>
        /// <param name="enemy">WebAPIから渡されてきた情報</param>
        /// <param name="mstenemy">マスターデータから渡されてきた情報</param>
        void SetUpEnemyChrData(ActionSystemParameter.CharacterData act, App.WebAPI.API_StartBattle.enemy enemy, App.MasterData.MasterEnemy.EnemyInfo mstenemy)
        {
            // Character id and name come from the enemy master entry. Attribute, asset bundle,
            // type, body, parameter id, category and the combat stats come from the server entry.
            act.mChrID = mstenemy.charaId;
            act.mAttribute = enemy.attribute;
            act.mEftAssetBundleName = enemy.eftAssetBundle;
            act.mTypeId = enemy.typeId;
            act.mBodyId = enemy.bodyId;
            act.mParameterId = enemy.paramaterId;
            act.mCategory = enemy.enemyCategory;
            act.mName = mstenemy.name;
            act.mHp = enemy.hp;
            act.mAttack = enemy.attack;
            act.mDefence = enemy.defence;
            act.mMove = enemy.move;

            // 追加分
            act.mCritical = enemy.critical;
            // Enemies get fixed values for combo, burst and just guard instead of server values:
            // combo is -1 and both flags are 0.
            act.mCombo = -1;
            act.mIsBurst = 0;
            act.mIsJustGuard = 0;
        }

        /// <summary>
        /// 敵キャラクターのスキル情報を代入する関数
        /// </summary>
        /// <param name="skill">敵キャラクターのデータ</param>
        /// <param name="skillinfo">APIから取ってきた情報</param>
        /// <param name="bossData">ボスキャラのみの必殺技設定</param>
        void SetUpEnemySkillData(ActionSystemParameter.SkillCardData[] skill, App.WebAPI.API_StartBattle.enemySkillData[] skillinfo, SmashModeParameter.BossData bossData = null)
        {
            // Splits the server skills into the first EXATK entry, used only when a boss is given,
            // and all other entries, which are packed in order from slot 0 of the caller's skill
            // array.
            App.WebAPI.API_StartBattle.enemySkillData exSkill = null;

            // A null skill list leaves the array untouched and exSkill null, so a boss passed in
            // gets no ExSkillData either.
            if (skillinfo != null)
            {
                // +Exスキルの分岐処理
                for (int count = 0; count < skillinfo.Length; count++)
                {
                    // The break keeps the first EXATK entry when there are several, unlike the
                    // player setup, where the last one wins.
                    if (skillinfo[count].type.Equals("EXATK"))
                    {
                        exSkill = skillinfo[count];
                        break;
                    }
                }

                // 基本スキルの設定--
                int skillcount = 0;
                for (int count = 0; count < skillinfo.Length; count++)
                {
                    if (!skillinfo[count].type.Equals("EXATK"))
                    {
                        // Non-EXATK entries are packed without gaps. For example, types SPATK,
                        // EXATK, SPATK land in skill[0] and skill[1]. The array is supplied by the
                        // caller and is not resized here.
                        skill[skillcount] = new ActionSystemParameter.SkillCardData();
                        // The enemy skill id is assigned to mCardID without parsing, and mIndex is
                        // not set. Player skills instead parse their id into mIndex.
                        skill[skillcount].mCardID = skillinfo[count].id;
                        skill[skillcount].mRare = skillinfo[count].rare;
                        skill[skillcount].mName = skillinfo[count].name;
                        skill[skillcount].mAssetBundleName = skillinfo[count].assetBundle;
                        skill[skillcount].mEffectAssetBundleName = skillinfo[count].eftAssetBundle;
                        skill[skillcount].mAnimName = skillinfo[count].animName;
                        skill[skillcount].mAttack = skillinfo[count].attack;
                        skill[skillcount].mCritical = skillinfo[count].critical;
                        skill[skillcount].mSkillCategory = skillinfo[count].skillCategory;
                        skill[skillcount].mInEnemyStatus = skillinfo[count].inEnemyStatus;
                        skill[skillcount].mOutEnemyStatus = skillinfo[count].outEnemyStatus;
                        skill[skillcount].mOutStatusPower = skillinfo[count].outStatusPower;
                        skill[skillcount].mDebuffType = skillinfo[count].debuffType;
                        skill[skillcount].mDebuffTime = skillinfo[count].debuffTime;
                        skill[skillcount].mDebuffValue = skillinfo[count].debuffValue;
                        // CrateKengekiState is called after every copied field of the enemy card
                        // has been set, including the debuff values that player cards do not
                        // carry.
                        skill[skillcount].CrateKengekiState();
                        skillcount++;
                    }
                }
                // ----基本スキルの設定
            }

            // ボスの場合の必殺技処理
            if (bossData != null && bossData.ExSkillData == null && exSkill != null)
            {
                // The boss EX skill is set only when bossData has no ExSkillData yet. An existing
                // one is kept, and nothing is built when no EXATK entry was found.
                bossData.ExSkillData = new ActionSystemParameter.SkillCardData();
                bossData.ExSkillData.mCardID = exSkill.id;
                bossData.ExSkillData.mRare = exSkill.rare;
                bossData.ExSkillData.mName = exSkill.name;
                bossData.ExSkillData.mAssetBundleName = exSkill.assetBundle;
                bossData.ExSkillData.mEffectAssetBundleName = exSkill.eftAssetBundle;
                bossData.ExSkillData.mAnimName = exSkill.animName;
                bossData.ExSkillData.mAttack = exSkill.attack;
                bossData.ExSkillData.mCritical = exSkill.critical;
                bossData.ExSkillData.mSkillCategory = exSkill.skillCategory;
                bossData.ExSkillData.mInEnemyStatus = exSkill.inEnemyStatus;
                bossData.ExSkillData.mOutEnemyStatus = exSkill.outEnemyStatus;
                bossData.ExSkillData.mOutStatusPower = exSkill.outStatusPower;
                bossData.ExSkillData.mDebuffType = exSkill.debuffType;
                bossData.ExSkillData.mDebuffTime = exSkill.debuffTime;
                bossData.ExSkillData.mDebuffValue = exSkill.debuffValue;
                // CrateKengekiState is called last, as for the other skill cards, once every field
                // is in place.
                bossData.ExSkillData.CrateKengekiState();
            }
        }
    }
}
