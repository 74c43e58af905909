/*
 * Drives the home screen's footer bar. Awake registers the footer with the UIManager, finds its
 * buttons and animators by child path, and wires their click handlers. The selected tab is kept in
 * mButtonType. Each tab handler does nothing if its tab is already selected; otherwise it plays
 * Select on its own animator and Select_Hide on the others, slides the footer out, and asks the
 * Home scene to show the matching menu. When a shortcut menu is open over another scene, the
 * switch is deferred: the screen fades to black, the sub scene is removed, and WaitShortCutMove
 * waits until Home is current again before finishing. SetHomeScene has to run before the footer is
 * used, because every handler except Back uses m_HomeScene without a null check.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Zenlavan;
using App.Scene;


namespace App
{
    /// <summary>
    /// One instance sits on the footer prefab and stays bound to a single Home scene set through
    /// SetHomeScene.
    /// </summary>
    public class HomeFooterMenu : MonoBehaviour
    {
        /// <summary>
        /// 現在のボタンのタイプ
        /// </summary>
        private BUTTON_TYPE mButtonType = BUTTON_TYPE.HOME;

        /// <summary>
        /// 子の親となる用のオブジェクト
        /// </summary>
        private UIPartsRoot m_UIPartsRoot;
        /// <summary>
        /// ボタン用のフラグ
        /// </summary>
        private bool m_IsInteractable = false;


        /// <summary>
        /// Home用シーン
        /// アニメーションが終わったとき用。
        /// </summary>
        Home m_HomeScene;

        /// <summary>
        /// ボタン用のオブジェクト
        /// </summary>
        Button mHomeButton;
        /// <summary>
        /// Tab buttons. Each stays null if its path is missing under the footer, and Awake then
        /// adds no listener for it.
        /// </summary>
        Button mQuestButton;
        Button mVsButton;
        Button mDojoButton;
        Button mGashaButton;
        Button mBackButton;
        /// <summary>
        /// Found at Button_Menu. Its click toggles the footer in or out, depending on the current
        /// scene and on whether Home reports a shortcut menu as shown.
        /// </summary>
        Button mMneuButton;
        /// <summary>
        /// Canvas
        /// </summary>
        Canvas mCanvas;

        /// <summary>
        /// フッターオブジェクトの変数
        /// </summary>
        Animator mFooterAimator;
        /// <summary>
        /// Per-tab animators that receive the Select and Select_Hide triggers. The Quest and Gasha
        /// batch animators sit on UI_Parts_Circle_Child under those tabs and are driven only by
        /// SetBatch.
        /// </summary>
        Animator mHomeAnimator;
        Animator mQuestAnimator;
        Animator mQuestBatchAnimator;
        Animator mVsAnimator;
        Animator mDojoAnimator;
        Animator mGashaAnimator;
        Animator mGashaBatchAnimator;
        /// <summary>
        /// Set to true by the Quest, Dojo and Gasha handlers just before a deferred switch starts
        /// WaitShortCutMove.
        /// </summary>
        public bool IsShortCutMove = false;
        /// <summary>
        /// Image at Raycast_Target. SetRayCast toggles whether it receives UI raycasts.
        /// </summary>
        Image mRaycastTarget;

        public bool IsInteractable
        {
            get
            {
                return m_IsInteractable;
            }
        }

        /// <summary>
        /// HomeSceneをセットする
        /// </summary>
        /// <param name="home"></param>
        public void SetHomeScene(Home home)
        {
            // OnChangeMenu returns early while this is null. The other handlers read it directly.
            m_HomeScene = home;
        }

        /// <summary>
        /// フッターのアニメーター
        /// </summary>
        public Animator FooterAimator
        {
            get
            {
                return mFooterAimator;
            }
        }


        /// <summary>
        /// Canvas, footer animator, Raycast_Target, Back and Menu are fetched without null checks,
        /// so the prefab has to contain them. The tab buttons are checked one by one.
        /// </summary>
        void Awake()
        {
            UIManager uiMan = SingletonGO<UIManager>.GetInstance(true);
            // Every lookup below goes through this root. The as cast yields null if AddObject
            // returns something other than a UIPartsRoot.
            m_UIPartsRoot = uiMan.AddObject("HomeFooterMenu", gameObject, typeof(UIPartsRoot)) as UIPartsRoot;

            mCanvas = m_UIPartsRoot.GetComponent<Canvas>() as Canvas;

            mFooterAimator = m_UIPartsRoot.FindChild("UI_Layout_Footer").GetComponent<Animator>() as Animator;
            mRaycastTarget = m_UIPartsRoot.FindChild("Raycast_Target").GetComponent<Image>() as Image;

            //戻るボタンの設定
            mBackButton = m_UIPartsRoot.FindChild("Button_Back").GetComponent<Button>() as Button;
            // Presses are ignored while the loading screen is active or a fade is running, so a
            // press mid-transition cannot start a second menu change. Otherwise the Back button's
            // own GameObject is passed to OnChangeMenu.
            mBackButton.onClick.AddListener(
                () => {

                    if (LocalSystem<NowLoading>.Instance.IsActive())
                    {
                        return;
                    }

                    if (LocalSystem<FadeCtrl>.Instance.isFade())
                    {
                        return;
                    }

                    OnChangeMenu(mBackButton.gameObject, null);
                });


            //メニューボタン設定
            //ここは本来は「スフィアメニューに戻る」ボタンです
            mMneuButton = m_UIPartsRoot.FindChild("Button_Menu").GetComponent<Button>() as Button;
            // The Menu button uses the same loading and fade guards as Back. It slides the footer
            // out only when another scene is current and Home reports a shortcut menu as shown. In
            // every other case it slides the footer in.
            mMneuButton.onClick.AddListener(
                () => {

                    if (LocalSystem<NowLoading>.Instance.IsActive())
                    {
                        return;
                    }

                    if (LocalSystem<FadeCtrl>.Instance.isFade())
                    {
                        return;
                    }

                    //現在表示中のシーンがパーティ編成の時は特別処理
                    if (Singleton<SceneManager>.GetInstance(true).CurrentScene != m_HomeScene)
                    {
                        //パーティ編成画面でHomeボタンを押下した場合＋短期間に連打を繰り返した場合はアウトしない
                        if (m_HomeScene.IsMenuShortCutIn())
                        {
                            // A shortcut menu is already shown over another scene, so the footer
                            // leaves.
                            OutFooterMenu();
                        }//メニュー表示中ならin
                        else
                        {
                            InFooterMenu();
                        }
                    }
                    else
                    {
                        InFooterMenu();
                    }


                    // The OK sound plays only after the guards pass and the footer has been
                    // toggled.
                    SoundPlayer.OK();
                    // IsMenuShortCutIn is read again here. When it is true, Home's raycasts are
                    // disabled and the menu list is hidden; when it is false, the list is shown.
                    if (m_HomeScene.IsMenuShortCutIn())
                    {//メニュー表示中ならout

                        // 操作できないように
                        m_HomeScene.SetRaycast(false);
                    }
                    m_HomeScene.MenuListSetDisp(!m_HomeScene.IsMenuShortCutIn());
                }
            );


            
            
            //ボタン作成
            mHomeButton = m_UIPartsRoot.FindComponent<Button>("UI_Layout_Footer/Button_All/Button_Home");
            // The null check lets a prefab without this tab still load. The matching animator is
            // fetched whether or not the button was found.
            if (null != mHomeButton)
            {
                mHomeButton.onClick.AddListener(OnChangeFooterMenuHome);
            }
            mHomeAnimator = m_UIPartsRoot.FindComponent<Animator>("UI_Layout_Footer/Button_All/Button_Home");


            mQuestButton = m_UIPartsRoot.FindComponent<Button>("UI_Layout_Footer/Button_All/Button_Quest");
            if (null != mQuestButton)
            {
                mQuestButton.onClick.AddListener(OnChangeFooterMenuQuest);
            }
            mQuestAnimator = m_UIPartsRoot.FindComponent<Animator>("UI_Layout_Footer/Button_All/Button_Quest");
            // Child animator under the Quest tab. Only SetBatch uses it, and SetBatch tests it for
            // null first.
            mQuestBatchAnimator = m_UIPartsRoot.FindComponent<Animator>("UI_Layout_Footer/Button_All/Button_Quest/UI_Parts_Circle_Child");

            mVsButton = m_UIPartsRoot.FindComponent<Button>("UI_Layout_Footer/Button_All/Button_Competition");
            if (null != mVsButton)
            {
                mVsButton.onClick.AddListener(OnChangeFooterMenuHome);
            }
            mVsAnimator = m_UIPartsRoot.FindComponent<Animator>("UI_Layout_Footer/Button_All/Button_Competition");


            mDojoButton = m_UIPartsRoot.FindComponent<Button>("UI_Layout_Footer/Button_All/Button_Dojo");
            if (null != mDojoButton)
            {
                mDojoButton.onClick.AddListener(OnChangeFooterMenuDojo);
            }
            mDojoAnimator = m_UIPartsRoot.FindComponent<Animator>("UI_Layout_Footer/Button_All/Button_Dojo");


            mGashaButton = m_UIPartsRoot.FindComponent<Button>("UI_Layout_Footer/Button_All/Button_Gasya");
            if (null != mGashaButton)
            {
                mGashaButton.onClick.AddListener(OnChangeFooterMenuGasha);
            }
            mGashaAnimator = m_UIPartsRoot.FindComponent<Animator>("UI_Layout_Footer/Button_All/Button_Gasya");
            // Same child lookup as the Quest one, for the Gasha tab.
            mGashaBatchAnimator = m_UIPartsRoot.FindComponent<Animator>("UI_Layout_Footer/Button_All/Button_Gasya/UI_Parts_Circle_Child");
            // Starts with the Home tab highlighted, matching the initial HOME value of
            // mButtonType.
            SetFooterHomeColor();
        }
        /// <summary>
        /// 戻るボタンと同じ処理を呼ぶ
        /// </summary>
        public void OnBackButton()
        {
            // Lets other code take the same path as pressing Back, but without the loading and
            // fade guards that the click listener applies.
            OnChangeMenu(mBackButton.gameObject, null);
        }

        /// <summary>
        /// 現在のメニューを閉じる
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        object OnChangeMenu(GameObject target, object[] cbParams)
        {

            // Both early returns also skip the BACK sound, so nothing plays if no Home scene is
            // set or target is null. Every path returns null.
            if (null == m_HomeScene)
            {
                return null;
            }

            if (null == target)
            {
                return null;
            }

            SoundPlayer.BACK();

            // 操作できないように
            if (m_HomeScene.IsMenuShortCutIn())
            {
                // Home stops taking raycasts while a shortcut menu is being closed, so no further
                // input arrives mid-transition.
                m_HomeScene.SetRaycast(false);
            }

            // When Home itself is current, Home handles the change for the menu named after target
            // (Button_Back for the Back button). When another scene is on top, either the shortcut
            // menu is closed and the footer slid out, or that scene is asked to destroy itself.
            if (Singleton<SceneManager>.GetInstance(true).CurrentScene == m_HomeScene)
            {
                m_HomeScene.ChangeMenu(target.name, null, target, false);
            } else {
                //パーティ編成を通して表示（ショートカットしていないときにサブで表示されているシーンの判断）
                if (m_HomeScene.IsMenuShortCutIn())
                {
                    m_HomeScene.MenuListSetDisp(false);

                    OutFooterMenu();

                } else {
                    Singleton<SceneManager>.GetInstance(true).CurrentScene.RequestCurrentDestroy();
                }
            }

            return null;
        }

        /// <summary>
        /// ホームボタンの色変更(Update用)
        /// </summary>
        public void SetFooterHomeColor()
        {
            // Triggers Select on the Home animator only. It neither changes mButtonType nor hides
            // the other tabs.
            mHomeAnimator.SetTrigger("Select");
        }

        /// <summary>
        /// ホームボタンの色変更
        /// </summary>
        void OnChangeFooterMenuHome()
        {
            // Pressing the already selected tab does nothing, not even a sound. With no shortcut
            // menu open, the only effects are the highlight change and the footer sliding out.
            // Unlike the other tabs, Home interaction is not disabled.
            if (mButtonType != BUTTON_TYPE.HOME)
            {
                SoundPlayer.OK();
                mButtonType = BUTTON_TYPE.HOME;
                OffAllButtonColor(mButtonType);
                mHomeAnimator.SetTrigger("Select");
                OutFooterMenu();
                //パーティ編成を通して表示（ショートカットしていないときにサブで表示されているシーンの判断）
                if (m_HomeScene.IsMenuShortCutIn())
                {
                    m_HomeScene.MenuListSetDisp(false);
                    //フェードにBlack入った後に処理をさせたい
                    SingletonGO<CoroutineManager>.GetInstance(true).StartCO("FadeToBlack",
                        LocalSystem<FadeCtrl>.Instance.FadeToBlack(true).AsEnhanced(null, null), (object arg)=>{

                            // If a party edit instance exists, its OutSceneCallAPI runs first and
                            // the removal happens in its completion callback. Otherwise the same
                            // removal runs at once below.
                            EditParty edit = EditParty.GetInstance();
                            if (edit != null)
                            {
                                // シーン終了主を送信
                                // 返却でパーティーが登録された実装になっているが
                                // 空でも送られる
                                edit.OutSceneCallAPI(() =>
                                {
                                    // WaitShortCutMove receives mButtonType as it is when this
                                    // callback runs, not as it was when the button was pressed.
                                    m_HomeScene.wrappedRemoveSubScene();
                                    m_HomeScene.DispOffMenuTitle();

                                    //isチェンジしてからの動き
                                    SingletonGO<CoroutineManager>.GetInstance(true).StartCO("WaitShortCutMove",
                                     WaitShortCutMove(mButtonType).AsEnhanced((System.Func<object, object>)null, (System.Func<object, object>)null), null, null);

                                    return;
                                });

                                // Returning here keeps the removal from running a second time. It
                                // happens only inside the OutSceneCallAPI callback.
                                return null;
                            }

                            m_HomeScene.wrappedRemoveSubScene();
                            m_HomeScene.DispOffMenuTitle();

                            //isチェンジしてからの動き
                            SingletonGO<CoroutineManager>.GetInstance(true).StartCO("WaitShortCutMove",
                             WaitShortCutMove(mButtonType).AsEnhanced((System.Func<object, object>)null, (System.Func<object, object>)null), null, null);

                            return null;
                        }, null);
                    return;
                }

            }
        }

        /// <summary>
        /// Questボタンの色変更
        /// </summary>
        public void OnChangeFooterMenuQuest()
        {
            // Unlike Home, this also disables all Home interaction before switching. Without an
            // open shortcut menu, or when Home is already current, it goes straight to
            // QuestCategory. Only a shortcut shown over another scene takes the deferred fade
            // path.
            if (mButtonType != BUTTON_TYPE.QUEST)
            {
                SoundPlayer.OK();
                mButtonType = BUTTON_TYPE.QUEST;
                OffAllButtonColor(mButtonType);
                mQuestAnimator.SetTrigger("Select");
                OutFooterMenu();
                m_HomeScene.SetInteractableHomeAll(false);
                //パーティ編成を通して表示（ショートカットしていないときにサブで表示されているシーンの判断）
                if (m_HomeScene.IsMenuShortCutIn())
                {
                    m_HomeScene.MenuListSetDisp(false);
                    //現在表示中のシーンがパーティ編成の時は特別処理
                    if (Singleton<SceneManager>.GetInstance(true).CurrentScene != m_HomeScene)
                    {
                        //フェードにBlack入った後に処理をさせたい
                        SingletonGO<CoroutineManager>.GetInstance(true).StartCO("FadeToBlack",
                            LocalSystem<FadeCtrl>.Instance.FadeToBlack(true).AsEnhanced(null, null), (object arg) =>
                        {
                            // This runs only after the fade to black. The sub scene and menu title
                            // are removed, and then the coroutine opens QuestCategory once Home
                            // becomes current.
                            m_HomeScene.wrappedRemoveSubScene();
                            m_HomeScene.DispOffMenuTitle();

                            //isチェンジしてからの動き
                            IsShortCutMove = true;
                            SingletonGO<CoroutineManager>.GetInstance(true).StartCO("WaitShortCutMove",
                             WaitShortCutMove(mButtonType).AsEnhanced((System.Func<object, object>)null, (System.Func<object, object>)null), null, null);

                            return null;
                        }, null);
                        // Returning skips the direct OnChangeFooterMenu call below, because
                        // WaitShortCutMove makes that call later.
                        return;
                    }

                }

                m_HomeScene.OnChangeFooterMenu<QuestCategory>();
            }
        }
        /// <summary>
        /// Dojoボタンの色変更
        /// </summary>
        void OnChangeFooterMenuDojo()
        {
            // Same flow as the Quest handler, ending in the Dojo menu.
            if (mButtonType != BUTTON_TYPE.DOJO)
            {
                SoundPlayer.OK();
                mButtonType = BUTTON_TYPE.DOJO;
                OffAllButtonColor(mButtonType);
                mDojoAnimator.SetTrigger("Select");
                OutFooterMenu();
                m_HomeScene.SetInteractableHomeAll(false);
                //パーティ編成を通して表示（ショートカットしていないときにサブで表示されているシーンの判断）
                if (m_HomeScene.IsMenuShortCutIn())
                {
                    m_HomeScene.MenuListSetDisp(false);
                    //現在表示中のシーンがパーティ編成の時は特別処理
                    if (Singleton<SceneManager>.GetInstance(true).CurrentScene != m_HomeScene)
                    {
                        //フェードにBlack入った後に処理をさせたい
                        SingletonGO<CoroutineManager>.GetInstance(true).StartCO("FadeToBlack",
                            LocalSystem<FadeCtrl>.Instance.FadeToBlack(true).AsEnhanced(null, null), (object arg) =>
                            {
                                m_HomeScene.wrappedRemoveSubScene();
                                m_HomeScene.DispOffMenuTitle();

                                //isチェンジしてからの動き
                                IsShortCutMove = true;
                                SingletonGO<CoroutineManager>.GetInstance(true).StartCO("WaitShortCutMove",
                                 WaitShortCutMove(mButtonType).AsEnhanced((System.Func<object, object>)null, (System.Func<object, object>)null), null, null);
                                return null;
                            }, null);
                        return;
                    }
                }

                m_HomeScene.OnChangeFooterMenu<Dojo>();
            }
        }
        /// <summary>
        /// Gashaボタンの色変更
        /// </summary>
        public void OnChangeFooterMenuGasha()
        {
            // Same flow as the Quest handler, ending in the Gasha menu.
            if (mButtonType != BUTTON_TYPE.GASHA)
            {
                SoundPlayer.OK();
                mButtonType = BUTTON_TYPE.GASHA;
                OffAllButtonColor(mButtonType);
                mGashaAnimator.SetTrigger("Select");
                OutFooterMenu();
                m_HomeScene.SetInteractableHomeAll(false);
                //パーティ編成を通して表示（ショートカットしていないときにサブで表示されているシーンの判断）
                if (m_HomeScene.IsMenuShortCutIn())
                {
                    m_HomeScene.MenuListSetDisp(false);
                    //現在表示中のシーンがパーティ編成の時は特別処理
                    if (Singleton<SceneManager>.GetInstance(true).CurrentScene != m_HomeScene)
                    {
                        //フェードにBlack入った後に処理をさせたい
                        SingletonGO<CoroutineManager>.GetInstance(true).StartCO("FadeToBlack",
                            LocalSystem<FadeCtrl>.Instance.FadeToBlack(true).AsEnhanced(null, null), (object arg) =>
                            {
                                m_HomeScene.wrappedRemoveSubScene();
                                m_HomeScene.DispOffMenuTitle();

                                //isチェンジしてからの動き
                                IsShortCutMove = true;
                                SingletonGO<CoroutineManager>.GetInstance(true).StartCO("WaitShortCutMove",
                                 WaitShortCutMove(mButtonType).AsEnhanced((System.Func<object, object>)null, (System.Func<object, object>)null), null, null);
                                return null;
                            }, null);
                        return;
                    }
                }
                m_HomeScene.OnChangeFooterMenu<Gasha>();
            }
        }
        /// <summary>
        /// Marks Quest as selected and slides the footer out. It plays no sound, leaves Home
        /// interaction alone, and does not ask Home to change menu.
        /// </summary>
        public void SetQuest()
        {
            if (mButtonType != BUTTON_TYPE.QUEST)
            {
                mButtonType = BUTTON_TYPE.QUEST;
                OffAllButtonColor(mButtonType);
                mQuestAnimator.SetTrigger("Select");
                OutFooterMenu();
            }
        }

        /// <summary>
        /// 選択以外のボタンの色を無効にする
        /// </summary>
        /// <param name="type">対象外ボタンタイプ</param>
        public void OffAllButtonColor(BUTTON_TYPE type)
        {
            // Hides the highlight on every tab except type, VS included. The selected tab's own
            // Select trigger is left for the caller.
            if (type != BUTTON_TYPE.HOME)
            {
                mHomeAnimator.SetTrigger("Select_Hide");
            }
            if (type != BUTTON_TYPE.QUEST)
            {
                mQuestAnimator.SetTrigger("Select_Hide");
            }
            if (type != BUTTON_TYPE.DOJO)
            {
                mDojoAnimator.SetTrigger("Select_Hide");
            }
            if (type != BUTTON_TYPE.VS)
            {
                mVsAnimator.SetTrigger("Select_Hide");
            }
            if (type != BUTTON_TYPE.GASHA)
            {
                mGashaAnimator.SetTrigger("Select_Hide");
            }
        }

        /// <summary>
        /// フッターアニメーションのオープン
        /// </summary>
        public void OpenFooterAnimator()
        {
            // Does nothing if the footer is already in its Default or IN state, so repeated calls
            // do not replay the slide-in. Otherwise it slides in, resets the selection to Home,
            // and reactivates Home's character object unless the scene is closing.
            if (mFooterAimator)
            {
                AnimatorStateInfo info = mFooterAimator.GetCurrentAnimatorStateInfo(0);

                // fullPathHash is compared with hashes of layer-qualified state names, so these
                // strings must match the controller's layer and state names exactly.
                if (info.fullPathHash == Animator.StringToHash("Base Layer.Default") ||
                    info.fullPathHash == Animator.StringToHash("Base Layer.IN"))
                {
                    return;
                }

                // Both triggers are reset first, so a pending OUT left from an earlier call cannot
                // fire after IN.
                mFooterAimator.ResetTrigger("IN");
                mFooterAimator.ResetTrigger("OUT");
                mFooterAimator.SetTrigger("IN");


                mButtonType = BUTTON_TYPE.HOME;
                OffAllButtonColor(BUTTON_TYPE.HOME);
                mHomeAnimator.SetTrigger("Select");

                if (null != m_HomeScene && !m_HomeScene.IsCloseScene && m_HomeScene.ChrObj)
                {
                    m_HomeScene.ChrObj.SetActive(true);
                }
            }
        }

        /// <summary>
        /// フッターアニメーションを表示
        /// </summary>
        public void InFooterMenu()
        {
            // Unlike OpenFooterAnimator, this slides in whatever the current state is and leaves
            // the tab selection alone.
            if (mFooterAimator)
            {
                mFooterAimator.ResetTrigger("IN");
                mFooterAimator.ResetTrigger("OUT");
                mFooterAimator.SetTrigger("IN");
            }
        }

        public void OutFooterMenu()
        {
            // Resets both triggers before setting OUT, for the same reason as in InFooterMenu.
            mFooterAimator.ResetTrigger("IN");
            mFooterAimator.ResetTrigger("OUT");
            mFooterAimator.SetTrigger("OUT");
        }

        /// <summary>
        /// フッターの表示・非表示
        /// </summary>
        /// <param name="flag"></param>
        public void SetDisp(bool flag)
        {
            // Hides by disabling the Canvas, so the footer's GameObject and animators stay active
            // while it is not drawn.
            if (flag)
            {
                mCanvas.enabled = true;
            }
            else
            {
                mCanvas.enabled = false;
            }
        }
        /// <summary>
        /// フッターの表示フラグ
        /// </summary>
        /// <returns></returns>
        public bool IsDisp()
        {
            return mCanvas.enabled;
        }

        /// <summary>
        /// フッターを操作できるか
        /// </summary>
        /// <param name="flag"></param>
        public void SetInteractableMenu(bool flag)
        {
            // Affects only the Menu button. The tabs and Back keep their current state.
            mMneuButton.interactable = flag;
        }

        /// <summary>
        /// フッターを操作できるか
        /// </summary>
        /// <param name="flag"></param>
        public void SetInteractableAll(bool flag)
        {
            mHomeButton.interactable = flag;
            mQuestButton.interactable = flag;
            mDojoButton.interactable = flag;
            mGashaButton.interactable = flag;
            mBackButton.interactable = flag;
            mMneuButton.interactable = flag;
        }

        /// <summary>
        /// ホームシーンに処理が戻るのを待つだけのメソッド
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator WaitShortCutMove(BUTTON_TYPE type)
        {
            // Polls once per frame until Home is current again, then finishes the deferred switch.
            // HOME only fades in, while QUEST, DOJO and GASHA open their menu. A VS value ends
            // without any action.
            while (Singleton<SceneManager>.Instance.CurrentScene != m_HomeScene)
            {
                yield return null;
            }
            if (type == BUTTON_TYPE.HOME)
            {
                LocalSystem<FadeCtrl>.Instance.FadeIn();
            } else if(type == BUTTON_TYPE.QUEST)
            {
                m_HomeScene.OnChangeFooterMenu<QuestCategory>();
            }else if (type == BUTTON_TYPE.DOJO)
            {
                m_HomeScene.OnChangeFooterMenu<Dojo>();
            } else if (type == BUTTON_TYPE.GASHA)
            {
                m_HomeScene.OnChangeFooterMenu<Gasha>();
            }

        }

        /// <summary>
        /// For QUEST or GASHA, a true flag fires Display and a false flag fires Hide on that tab's
        /// child animator. A missing animator is skipped, and other types are ignored.
        /// </summary>
        public void SetBatch(BUTTON_TYPE type, bool flag)
        {
            if(type == BUTTON_TYPE.QUEST)
            {
                if (flag)
                {
                    if (mQuestBatchAnimator)
                    {
                        mQuestBatchAnimator.ResetTrigger("Display");
                        mQuestBatchAnimator.SetTrigger("Display");
                    }
                }
                else
                {
                    if (mQuestBatchAnimator)
                    {
                        mQuestBatchAnimator.ResetTrigger("Hide");
                        mQuestBatchAnimator.SetTrigger("Hide");
                    }
                }
            }
            else if (type == BUTTON_TYPE.GASHA)
            {
                if (flag)
                {
                    if (mGashaBatchAnimator)
                    {
                        mGashaBatchAnimator.ResetTrigger("Display");
                        mGashaBatchAnimator.SetTrigger("Display");
                    }
                }
                else
                {
                    if (mGashaBatchAnimator)
                    {
                        mGashaBatchAnimator.ResetTrigger("Hide");
                        mGashaBatchAnimator.SetTrigger("Hide");
                    }
                }
            }
        }

        public void SetRayCast(bool flag)
        {
            mRaycastTarget.raycastTarget = flag;
        }

        /// <summary>
        /// This class only compares these values for equality and never uses their numeric order.
        /// </summary>
        public enum BUTTON_TYPE
        {
            HOME,
            QUEST,
            DOJO,
            VS,
            GASHA
        }
    }
}
