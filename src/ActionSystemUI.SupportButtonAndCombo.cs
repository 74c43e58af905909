/*
 * Builds and refreshes three parts of the battle HUD: up to three support-card buttons, a
 * four-digit combo counter, and a second four-digit counter wired to its own layout node. Support
 * buttons turn taps into virtual pad presses on the player's CharacterCore. Each frame they read
 * the bullet counts and cooldown timers of that core, then update the count text, the grey overlay
 * and whether the button can be pressed. The combo counter splits the player's combo number into
 * digits and drives one Animator per digit by reading its current state. It triggers fade-in,
 * "MAX" flashes when a digit rolls over, resets, and fade-out. All parts reach game state through
 * App.LocalSystem<ActionSystem>.Instance and index the core list with CharacterSystem.mPlayerNo.
 * Each class's Update does nothing until mInit is set, so setup must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenlavan;
using UnityEngine.UI;
using UnityEngine.EventSystems;

///----------------------------------------------------------
/// <summary>
/// アクション画面のUI
/// </summary>
///-----------------------------------------------------------
public partial class ActionSystemUI
{
    
    ///----------------------------------------------------------
    /// <summary>
    /// アクション画面ボタンUIクラス
    /// </summary>
    ///-----------------------------------------------------------
    public partial class ActionUI_SupportCardButton : ActionUI_Base
    {
        /// <summary>
        /// Holds the widgets and per-button cooldown state for one support-card button; instances
        /// live in mSupportButton, indexed by on-screen position.
        /// </summary>
        public class SupportButton
        {
            /// <summary>
            /// Reads the Animator and Button from obj itself and four widgets under "Offset"; each
            /// of those children must exist, because .gameObject is read on every FindChild result
            /// without a null check.
            /// </summary>
            public SupportButton(GameObject obj, CharacterCore.eSupportCategory spType)
            {
                // No cooldown has been seen yet; UpdateSupportBtn sets mbStartCoolTime on the
                // first frame a cooldown timer appears.
                mbStartCoolTime = false;
                mCoolTimeMax = 0;
                mbUpdateEnable = true;

                mSupportType = spType;
                mAnimator = obj.GetComponent<Animator>();
                mButton = obj.GetComponent<Button>();

                GameObject child = obj.transform.FindChild("Offset/Chara").gameObject;
                mImageChara = child.GetComponentInChildren<Image>();

                child = obj.transform.FindChild("Offset/Icon").gameObject;
                mImageIcon = child.GetComponentInChildren<Image>();

                child = obj.transform.FindChild("Offset/Base_Cool").gameObject;
                mImageBaseCool = child.GetComponentInChildren<Image>();

                child = obj.transform.FindChild("Offset/Count").gameObject;
                mCount = child.GetComponentInChildren<Text>();
            }
            
            //! ボタン押したときの処理 
            public object OnButtonClick(GameObject target, object[] param)
            {
                // The PointerClick listener comes from an EventTrigger rather than from
                // Button.onClick, so this check is what blocks taps while the button is greyed
                // out.
                if (!mButton.interactable) return null;
                // Taps are also dropped while a cut-in is playing.
                if (App.LocalSystem<ActionSystem>.Instance.ActSysUI.mCutInExName.CheckCutInUpdate()) return null;

                CharacterCore core = App.LocalSystem<ActionSystem>.Instance.GetChrCoreList()[CharacterSystem.mPlayerNo];

                if (core == null) return null;

                var pad = core.mPad;

                // NORMAL00 presses pad button G, NORMAL01 presses H and FRIEND presses I; any
                // other category does nothing. The result is always null.
                switch (mSupportType)
                {
                    case CharacterCore.eSupportCategory.NORMAL00:
                        pad.PushAttackGButton(true);
                        break;
                    case CharacterCore.eSupportCategory.NORMAL01:
                        pad.PushAttackHButton(true);
                        break;
                    case CharacterCore.eSupportCategory.FRIEND:
                        pad.PushAttackIButton(true);
                        break;
                    default: break;
                }
                return null;
            }

            /// <summary>
            /// mbStartCoolTime is true from the frame a cooldown timer is first seen until the
            /// frame it is gone; mCoolTimeMax stores that timer's mTime when it starts.
            /// </summary>
            public CharacterCore.eSupportCategory mSupportType = CharacterCore.eSupportCategory.NONE;
            public bool mbStartCoolTime;
            public float mCoolTimeMax;

            //表示用
            /// ゲージのカウント
            public Text mCount;
            //　キャラのアイコン
            public Image mImageChara;
            //　サポートカードのアイコン
            public Image mImageIcon;
            //　背景ゲージ
            public Image mImageBaseCool;
            public Animator mAnimator;
            public Button mButton;

            /// <summary>
            /// mSupportNum caches the bullet count shown in mCount; UpdateSupportBtn compares it
            /// with the card data to notice that a bullet was spent. mbUpdateEnable is cleared by
            /// DisableSupportBtn so the per-frame update leaves the button alone.
            /// </summary>
            public int chrType;
            public int iconType;
            public int mSupportNum;
            public bool mbUpdateEnable = true;


            //! バフ効果名とicon名の対応表
            static Dictionary<string, int> bam = new Dictionary<string, int>
            {
                {"NONE"      ,-1},  // 無効

            };

            /// <summary>
            /// Fills the button from card slot listNo: the character sprite, the support icon and
            /// the starting bullet count.
            /// </summary>
            public void InitDisp(ActionUI_SupportCardButton root, string idString, int listNo)
            {

                string texName;

                CharacterCore.eSupportCategory type = mSupportType;

                // The character sprite is replaced only if the formatted texture name is already
                // in the root's panel icon dictionary; otherwise the sprite authored in the prefab
                // stays.
                texName = string.Format(UI_CHR_TEX_NAME, idString);
                if (root.mSpriteLoadSys.m_PanelIconDic.ContainsKey(texName))
                {
                    mImageChara.sprite = root.mSpriteLoadSys.m_PanelIconDic[texName];
                }

                // buffId strings "0" to "4" each select one fixed sprite from the battle sprite
                // list; any other value leaves mImageIcon as authored.
                switch (App.LocalSystem<ActionSystem>.Instance.ActSysUI.getCardSupport(listNo).baseData.buffId)
                {
                    case "0":
                        mImageIcon.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get("UI_BattleIcon_16_6");
                        break;
                    case "1":
                        mImageIcon.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get("UI_BattleIcon_16_7");
                        break;
                    case "2":
                        mImageIcon.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get("UI_BattleIcon_16_8");
                        break;
                    case "3":
                        mImageIcon.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get("UI_BattleIcon_16_9");
                        break;
                    case "4":
                        mImageIcon.sprite = App.LocalSystem<ActionSystem>.Instance.ActSysUI.mUISpriteListBattle.Get("UI_BattleIcon_16_10");
                        break;

                }

                // Seeds the cached count from the card data so the first UpdateSupportBtn pass
                // starts from the real bullet number.
                mSupportNum = App.LocalSystem<ActionSystem>.Instance.ActSysUI.getSupportCardData(listNo).mBulletNum;
                mCount.text = mSupportNum.ToString();

            }
        }
        
        /// <summary>
        /// Builds the support buttons from the battle layout, attaches click listeners and hides
        /// the buttons that have no card.
        /// </summary>
        public void SetUiSupportCardBtn(GameObject uiBattleBtn)
        {
            //スキル用のボタン初期化
            mSupportButton = new SupportButton[3];

            // The three-slot array is allocated before this early return, so UpdateSupportBtn can
            // still loop over it safely; its entries stay null and are skipped.
            if (uiBattleBtn == null) return;
            mUiSupportBtn = uiBattleBtn.transform.FindChild("UI_Layout_Battle/Null_Btn_Support").gameObject;

            string buttonPathName;
            Transform obj = null;

            // 空情報を省いたリスト作成
            List<int> workList = new List<int>();
            // Keeps only the slot indices 0–2 whose card id string is not empty; for example, with
            // slot 1 empty, workList becomes {0, 2}.
            for (int i = 0; i < 3; i++)
            {
                string tempCardIdString = App.LocalSystem<ActionSystem>.Instance.ActSysUI.getCardNoString(i);
                if (tempCardIdString.Equals(string.Empty)) continue;
                workList.Add(i);
            }


            //　表示用スキルボタン初期化
            
            for (int i = 0; i < workList.Count; i++)
            {
                // Buttons are filled left to right by position, not by slot: with workList {0, 2},
                // Button_Support1 shows slot 0 and Button_Support2 shows slot 2, and
                // mSupportButton[1] belongs to slot 2.
                buttonPathName = "Button_Support" + (i + 1).ToString();
                //検索するときはゲームオブジェクト自身の名前を含める
                obj = mUiSupportBtn.transform.FindChild(buttonPathName);
                string idString = App.LocalSystem<ActionSystem>.Instance.ActSysUI.getCardNoString(workList[i]);
                if (obj != null)
                {
                    // The slot index is cast straight to eSupportCategory, so slots 0–2 are read
                    // as that enum's underlying values, which decides which pad button
                    // OnButtonClick presses.
                    mSupportButton[i] = new SupportButton(obj.gameObject, (CharacterCore.eSupportCategory)workList[i]);
                    mSupportButton[i].InitDisp(this, idString, workList[i]);

                    // Each call adds a new EventTrigger component to the button object and gives
                    // it a fresh trigger list holding one PointerClick entry.
                    var eventTrigger = obj.gameObject.AddComponent<EventTrigger>();
                    eventTrigger.triggers = new List<EventTrigger.Entry>();
                    // PointerClick
                    var entry = new EventTrigger.Entry();
                    entry.eventID = EventTriggerType.PointerClick;
                    // The lambda captures this per-iteration local rather than mSupportButton[i];
                    // the for-loop variable i is shared across iterations, so capturing it would
                    // point every listener at its final value.
                    SupportButton tmpsp;
                    tmpsp = mSupportButton[i];
                    entry.callback.AddListener((x) => { tmpsp.OnButtonClick(null,null); });
                    eventTrigger.triggers.Add(entry);
                    // The offset is applied by display position i, matching the array index used
                    // above.
                    App.LocalSystem<ActionSystem>.Instance.ActSysUI.setConfigButtonOffset(obj.gameObject,i);

                }
            }

            // Hides unused buttons counting down from the highest number; for example, with a
            // maximum of 3 and two filled slots, one pass hides Button_Support3. Each of those
            // button objects must exist, because obj is used without a null check.
            if (workList.Count < TEX_CHR_LOAD_MAX)
            {
                for(int i=0; i < TEX_CHR_LOAD_MAX - workList.Count; i++)
                {
                    buttonPathName = "Button_Support" + (TEX_CHR_LOAD_MAX - i).ToString();

                    //検索するときはゲームオブジェクト自身の名前を含める
                    obj = mUiSupportBtn.transform.FindChild(buttonPathName);
                    obj.gameObject.SetActive(false);
                }
            }

            //キャンセル用に追加
            App.LocalSystem<ActionSystem>.Instance.mBattleUI.Add(mUiSupportBtn);
        }
        
        /// <summary>
        /// Refreshes the support buttons every frame once mInit is set.
        /// </summary>
        public override void Update()
        {
            if (!mInit) return;
            UpdateSupportBtn();
        }
        
        /// <summary>
        /// For each live button: applies a pending continue refresh, skips buttons with no bullets,
        /// then follows the cooldown timer of the matching pad button. When a timer first appears,
        /// it plays "Pressed" and locks the button; when the timer disappears, it unlocks it.
        /// </summary>
        public void UpdateSupportBtn()
        {
            // The core is read once per pass and shared by every button below.
            CharacterCore core = App.LocalSystem<ActionSystem>.Instance.GetChrCoreList()[CharacterSystem.mPlayerNo];

            //さぽーと情報の表示更新
            for (int i = 0; i < mSupportButton.Length; ++i)
            {
                SupportButton button = mSupportButton[i];
                if (button == null)
                    continue;

                // Buttons switched off with DisableSupportBtn are skipped before the continue
                // refresh, so they stay greyed even after RequestContinue.
                if (!button.mbUpdateEnable)
                    continue;
                // Continue refresh: clears the overlay, unlocks the button and reloads its bullet
                // count from the support control. This runs only on the pass where mbCntinue is
                // set.
                if (mbCntinue)
                {
                    button.mImageBaseCool.enabled = false;
                    button.mImageBaseCool.gameObject.SetActive(false);
                    button.mButton.interactable = true;

                    var sp = core.getSupportCtrl(mSupportButton[i].mSupportType);
                    button.mSupportNum = sp.mCardData.mBulletNum;
                    button.mCount.text = button.mSupportNum.ToString();
                }
                // 弾数が０発
                if (button.mSupportNum == 0)
                {

                    // A button with zero cached bullets is not checked against cooldown timers, so
                    // it stays greyed and locked until a continue refresh reloads its count.
                    continue;
                }

                // The O6 default is always overwritten by the switch below, because unknown
                // categories leave the loop iteration through the default continue.
                ChrDefine.eButton eButton = ChrDefine.eButton.O6;
                switch (mSupportButton[i].mSupportType)
                {
                    case CharacterCore.eSupportCategory.NORMAL00: eButton = ChrDefine.eButton.O6; break;
                    case CharacterCore.eSupportCategory.NORMAL01: eButton = ChrDefine.eButton.O7; break;
                    case CharacterCore.eSupportCategory.FRIEND: eButton = ChrDefine.eButton.O8; break;
                    default: continue;
                }

                // A non-null timer means this pad button is cooling down; a null timer means it is
                // ready.
                if (core.mStatus.checkSupportCoolTimer(eButton) != null)
                {
                    // Acts only on the first frame of a cooldown, so "Pressed" fires once per use
                    // rather than every frame.
                    if (!button.mbStartCoolTime)
                    {
                        button.mCoolTimeMax = core.mStatus.checkSupportCoolTimer(eButton).mTime;
                     
                        button.mbStartCoolTime = true;
                        // 一旦バレットが減る時はリチャージが開始されていない
                        if (button.mSupportNum != core.getSupportCtrl(mSupportButton[i].mSupportType).mCardData.mBulletNum)
                        {
                            // The cached count differs only when a bullet was spent; for example,
                            // a cache of 2 and card data of 1 updates the text to 1, and a drop to
                            // 0 greys the button out for good.
                            var sp = core.getSupportCtrl(mSupportButton[i].mSupportType);
                            button.mSupportNum = sp.mCardData.mBulletNum;
                            button.mCount.text = button.mSupportNum.ToString();

                            // 弾数がゼロならグレーにしておく
                            if (button.mSupportNum == 0)
                            {
                                button.mImageBaseCool.enabled = true;
                                button.mImageBaseCool.gameObject.SetActive(true);
                                button.mButton.interactable = false;
                            }
                        }

                        // ボタン押した時のアニメーション
                        button.mAnimator.SetTrigger("Pressed");
                        // The button stays locked for the whole cooldown, whatever the bullet
                        // count is.
                        button.mButton.interactable = false;
                    }

                }
                else
                {

                    // End of cooldown: the button unlocks exactly once, on the frame the timer
                    // disappears.
                    if (button.mbStartCoolTime)
                    {
                        button.mbStartCoolTime = false;
                        button.mButton.interactable = true;
                        continue;
                       // リチャージ終了
                    }
                }
            }
            // The continue flag is cleared after one full pass, so its reset is applied a single
            // time.
            mbCntinue = false;
        }
        
        /// <summary>
        /// Sets the continue flag and runs the refresh at once instead of waiting for the next
        /// Update; this direct call also skips the mInit check.
        /// </summary>
        public void RequestContinue()
        {
            mbCntinue = true;
            UpdateSupportBtn();
        }
        
        /// <summary>
        /// btnNo is a display position (0–2) into mSupportButton, not a card slot; a value outside
        /// that range throws IndexOutOfRangeException. Restores the button and lets
        /// UpdateSupportBtn manage it again.
        /// </summary>
        public void EableSupportBtn(int btnNo)
        {
            SupportButton button = mSupportButton[btnNo];
            if (button == null) return;

            // 押せるようにする
            button.mImageBaseCool.enabled = false;
            button.mImageBaseCool.gameObject.SetActive(false);
            // A fillAmount of 0 leaves the cooldown overlay empty.
            button.mImageBaseCool.fillAmount = 0;
            button.mButton.interactable = true;
            button.mbUpdateEnable = true;
        }

        /// <summary>
        /// Locks the button with a full overlay (fillAmount 1) and removes it from per-frame
        /// updates until EableSupportBtn is called.
        /// </summary>
        public void DisableSupportBtn(int btnNo)
        {
            SupportButton button = mSupportButton[btnNo];
            if (button == null) return;

            // 押せなくする
            button.mImageBaseCool.enabled = true;
            button.mImageBaseCool.gameObject.SetActive(true);
            button.mImageBaseCool.fillAmount = 1;
            button.mButton.interactable = false;
            button.mbUpdateEnable = false;
        }

    }
        
    ///----------------------------------------------------------
    /// <summary>
    /// アクション画面コンボ表示クラス
    /// </summary>
    ///-----------------------------------------------------------
    [Serializable]
    public class ActionUI_ComboDisp : ActionUI_Base
    {
        /// <summary>
        /// Sets the number of displayed digits, and therefore the size of mComboMaxTime, with one
        /// timer per digit.
        /// </summary>
        public static readonly int NUM_DIGITS = 4;
            
        /// <summary>
        /// The time in seconds that a digit's MAX flash is held before a Reset may be triggered; it
        /// is counted down with Time.deltaTime.
        /// </summary>
        public static readonly float MAX_COOL_TIME = 1.0f;

        


        //コンボ
        public GameObject mUiComboRoot;
        /// <summary>
        /// The announcement label and the digit animators: _00 is the ones digit, _01 tens, _02
        /// hundreds and _03 thousands, with matching Text fields.
        /// </summary>
        public Animator mAnnAnimator;
        public Animator mNumAnimator_00;
        public Animator mNumAnimator_01;
        public Animator mNumAnimator_02;
        public Animator mNumAnimator_03;
        public Text mNumText_00;
        public Text mNumText_01;
        public Text mNumText_02;
        public Text mNumText_03;

        //　 表示コンボ用
        public int mDispComboNum;

        //通常時間加算用
        public float[] mComboMaxTime = new float[NUM_DIGITS];

        /// <summary>
        /// Starts uninitialised with cleared timers and a displayed value of 0.
        /// </summary>
        public ActionUI_ComboDisp()
        {
            mInit = false;
            for(int i=0; i < NUM_DIGITS; ++i)
            {
                mComboMaxTime[i] = 0.0f;
            }
            mDispComboNum = 0;
        }
        
        /// <summary>
        /// Yields once per wait until mObj is assigned, then wires the layout and sets mInit, which
        /// gates Update.
        /// </summary>
        protected override IEnumerator CoroutineSetupData()
        {
            var wait = new EndEnumerator(null);
            while(mObj == null)
            {
                yield return wait;
            }

            SetUiComboDisp(mObj);
            mInit = true;
        }
        
        /// <summary>
        /// Finds the combo layout and its four digit nodes under rootObj; every named child must
        /// exist, because each FindChild result is dereferenced directly.
        /// </summary>
        public void SetUiComboDisp(GameObject rootObj)
        {
            //レイアウトのメモリ領域を確保
            mUiComboRoot = rootObj.transform.FindChild("UI_Layout_Battle/Null_Combo").gameObject;

            mAnnAnimator = mUiComboRoot.transform.FindChild("Text_Ann").gameObject.GetComponent<Animator>();
            mNumAnimator_00 = mUiComboRoot.transform.FindChild("Text_Num0001").gameObject.GetComponent<Animator>();
            mNumAnimator_01 = mUiComboRoot.transform.FindChild("Text_Num0010").gameObject.GetComponent<Animator>();
            mNumAnimator_02 = mUiComboRoot.transform.FindChild("Text_Num03").gameObject.GetComponent<Animator>();
            mNumAnimator_03 = mUiComboRoot.transform.FindChild("Text_Num04").gameObject.GetComponent<Animator>();
            mNumText_00 = mNumAnimator_00.transform.FindChild("Text_Num").gameObject.GetComponent<Text>();
            mNumText_01 = mNumAnimator_01.transform.FindChild("Text_Num").gameObject.GetComponent<Text>();
            mNumText_02 = mNumAnimator_02.transform.FindChild("Text_Num").gameObject.GetComponent<Text>();
            mNumText_03 = mNumAnimator_03.transform.FindChild("Text_Num").gameObject.GetComponent<Text>();



            // Clears the displayed value so the first real combo is compared against 0.
            InitParam();
        }

        // パラメータの初期化
        public void InitParam()
        {
            mDispComboNum = 0;
        }

        /// <summary>
        /// Runs the combo display every frame once setup has finished.
        /// </summary>
        public override void Update()
        {
            if (!mInit) return;
            UpdateBattleComboDisp();
        }
        
        /// <summary>
        /// Compares the player's current combo with the value shown last frame. It triggers the
        /// animations for showing, rolling over or hiding, then writes each digit's text.
        /// </summary>
        public void UpdateBattleComboDisp()
        {
            int playerNo = CharacterSystem.mPlayerNo;
            var core = (CharacterCore)App.LocalSystem<ActionSystem>.Instance.GetChrCoreList()[playerNo];

            // Animator情報の取得
            AnimatorStateInfo animStateInfo_Annon = mAnnAnimator.GetCurrentAnimatorStateInfo(0);
            AnimatorStateInfo animStateInfo_Num00 = mNumAnimator_00.GetCurrentAnimatorStateInfo(0);
            AnimatorStateInfo animStateInfo_Num01 = mNumAnimator_01.GetCurrentAnimatorStateInfo(0);
            AnimatorStateInfo animStateInfo_Num02 = mNumAnimator_02.GetCurrentAnimatorStateInfo(0);
            AnimatorStateInfo animStateInfo_Num03 = mNumAnimator_03.GetCurrentAnimatorStateInfo(0);

            // コンボメッセージがOUT一定以下ならばカウントを進めない処理
            if (animStateInfo_Annon.fullPathHash == Animator.StringToHash("Base Layer.Fade_OUT") && 1.0f > animStateInfo_Annon.normalizedTime) return;

            // The early return above freezes everything, timers and mDispComboNum included, until
            // the label's fade-out finishes.
            var w_value = core.PlayerCombo;

            //! 残留タイマーの処理
            for (int i = 0; i < NUM_DIGITS; i++)
            {
                // Counts each digit's MAX hold timer down, stopping at zero.
                this.mComboMaxTime[i] -= Time.deltaTime;
                if (this.mComboMaxTime[i] < 0)
                    this.mComboMaxTime[i] = 0;
            }

            //==================================================================
            //! コンボ数の各桁がゼロかどうか判別するフラグ
            //==================================================================
            bool flagDigit00 = false;
            // Only the ones value is reduced with % here; the others are whole quotients until
            // later. For 1234: ones 4, tens 123, hundreds 12, thousands 1.
            bool flagDigit01 = false;
            bool flagDigit02 = false;
            bool flagDigit03 = false;
            int _digit00 = w_value % 10;             //1桁目
            int _digit01 = (w_value / 10);         //2桁目
            int _digit02 = (w_value / 100);       //3桁目
            int _digit03 = (w_value / 1000);      //4桁目

            // flagDigit00 tests the ones digit itself, so it is false for 20, while the other
            // flags are true whenever the number reaches that many digits.
            if (_digit00 > 0)   flagDigit00 = true;
            if (_digit01 > 0)   flagDigit01 = true;
            if (_digit02 > 0)   flagDigit02 = true;
            if (_digit03 > 0)   flagDigit03 = true;

            // The counter is shown only from a combo of 2; a combo of 0 or 1 takes the fade-out
            // branch.
            if (w_value >= 2)
            {
                // Each show trigger fires only from the Hide state, so it is set once and not
                // again on every frame.
                if (animStateInfo_Annon.fullPathHash == Animator.StringToHash("Base Layer.Hide"))
                {
                    mAnnAnimator.SetTrigger("Fade_IN");
                }
                if (flagDigit00 && animStateInfo_Num00.fullPathHash == Animator.StringToHash("Base Layer.Hide"))
                {
                    mNumAnimator_00.SetTrigger("Normal");
                }
                if (flagDigit01 && animStateInfo_Num01.fullPathHash == Animator.StringToHash("Base Layer.Hide"))
                {
                    mNumAnimator_01.SetTrigger("Normal");
                }
                if (flagDigit02 && animStateInfo_Num02.fullPathHash == Animator.StringToHash("Base Layer.Hide"))
                {
                    mNumAnimator_02.SetTrigger("Normal");
                }
                if (flagDigit03 && animStateInfo_Num03.fullPathHash == Animator.StringToHash("Base Layer.Hide"))
                {
                    mNumAnimator_03.SetTrigger("Normal");
                }

                //! 以前、表示している数字の各桁
                int _recordDigit00 = mDispComboNum % 10;             //1桁目
                // Because whole quotients are compared, a rise that crosses a digit boundary is
                // caught by the highest digit that changed. For example, 99→100 flashes hundreds,
                // tens and ones; 109→110 flashes tens and ones; 105→106 flashes only ones. A
                // falling combo triggers nothing.
                int _recordDigit01 = mDispComboNum / 10;         //2桁目
                int _recordDigit02 = mDispComboNum / 100;       //3桁目
                int _recordDigit03 = mDispComboNum / 1000;      //4桁目

                // Max演出を行う処理
                if (_digit03 > _recordDigit03)
                {
                    mNumAnimator_03.SetTrigger("MAX");
                    mComboMaxTime[3] = MAX_COOL_TIME;
                    mNumAnimator_02.SetTrigger("MAX");
                    mComboMaxTime[2] = MAX_COOL_TIME;
                    mNumAnimator_01.SetTrigger("MAX");
                    mComboMaxTime[1] = MAX_COOL_TIME;
                    mNumAnimator_00.SetTrigger("MAX");
                    mComboMaxTime[0] = MAX_COOL_TIME;
                }
                else if (_digit02 > _recordDigit02)
                {
                    mNumAnimator_02.SetTrigger("MAX");
                    mComboMaxTime[2] = MAX_COOL_TIME;
                    mNumAnimator_01.SetTrigger("MAX");
                    mComboMaxTime[1] = MAX_COOL_TIME;
                    mNumAnimator_00.SetTrigger("MAX");
                    mComboMaxTime[0] = MAX_COOL_TIME;
                }
                else if (_digit01 > _recordDigit01)
                {
                    mNumAnimator_01.SetTrigger("MAX");
                    mComboMaxTime[1] = MAX_COOL_TIME;
                    mNumAnimator_00.SetTrigger("MAX");
                    mComboMaxTime[0] = MAX_COOL_TIME;
                }
                else if (_digit00 > _recordDigit00)
                {
                    mNumAnimator_00.SetTrigger("MAX");
                    mComboMaxTime[0] = MAX_COOL_TIME;
                }

                // MAX演出完了後の表示リセット
                if (mComboMaxTime[0] <= 0 && animStateInfo_Num00.fullPathHash == Animator.StringToHash("Base Layer.MAX") && animStateInfo_Num00.normalizedTime > 1.0f)
                {
                    // A digit resets only after its hold timer has expired and its MAX clip has
                    // played past its end (normalizedTime > 1).
                    mNumAnimator_00.SetTrigger("Reset");
                }
                if (mComboMaxTime[1] <= 0 && animStateInfo_Num01.fullPathHash == Animator.StringToHash("Base Layer.MAX") && animStateInfo_Num01.normalizedTime > 1.0f)
                {
                    mNumAnimator_01.SetTrigger("Reset");
                }
                if (mComboMaxTime[2] <= 0 && animStateInfo_Num02.fullPathHash == Animator.StringToHash("Base Layer.MAX") && animStateInfo_Num02.normalizedTime > 1.0f)
                {
                    mNumAnimator_02.SetTrigger("Reset");
                }
                if (mComboMaxTime[3] <= 0 && animStateInfo_Num03.fullPathHash == Animator.StringToHash("Base Layer.MAX") && animStateInfo_Num03.normalizedTime > 1.0f)
                {
                    mNumAnimator_03.SetTrigger("Reset");
                }

                // The quotients are reduced to single digits only now, after the rollover
                // comparisons above needed them whole; 1234 becomes 4, 3, 2, 1.
                _digit01 %= 10;
                _digit02 %= 10;
                _digit03 %= 10;
                mNumText_00.text = _digit00.ToString();
                mNumText_01.text = _digit01.ToString();
                mNumText_02.text = _digit02.ToString();
                mNumText_03.text = _digit03.ToString();

            }
                // 指定回数以下ならば、非表示状態にしておく。
            else
            {
                // Fade-out is triggered only for animators that are neither fading out nor hidden,
                // so each trigger is set once per hide.
                if (animStateInfo_Annon.fullPathHash != Animator.StringToHash("Base Layer.Fade_OUT") && animStateInfo_Annon.fullPathHash != Animator.StringToHash("Base Layer.Hide"))
                {
                    mAnnAnimator.SetTrigger("Fade_OUT");
                }
                if (animStateInfo_Num00.fullPathHash != Animator.StringToHash("Base Layer.Fade_OUT") && animStateInfo_Num00.fullPathHash != Animator.StringToHash("Base Layer.Hide"))
                {
                    mNumAnimator_00.SetTrigger("Fade_OUT");
                }
                if (animStateInfo_Num01.fullPathHash != Animator.StringToHash("Base Layer.Fade_OUT") && animStateInfo_Num01.fullPathHash != Animator.StringToHash("Base Layer.Hide"))
                {
                    mNumAnimator_01.SetTrigger("Fade_OUT");
                }
                if (animStateInfo_Num02.fullPathHash != Animator.StringToHash("Base Layer.Fade_OUT") && animStateInfo_Num02.fullPathHash != Animator.StringToHash("Base Layer.Hide"))
                {
                    mNumAnimator_02.SetTrigger("Fade_OUT");
                }
                if (animStateInfo_Num03.fullPathHash != Animator.StringToHash("Base Layer.Fade_OUT") && animStateInfo_Num03.fullPathHash != Animator.StringToHash("Base Layer.Hide"))
                {
                    mNumAnimator_03.SetTrigger("Fade_OUT");
                }

            }

            // 表示用コンボ数の更新
            mDispComboNum = w_value;
        }
    }

    
    ///----------------------------------------------------------
    /// <summary>
    /// アクション画面系研撃チェーンカウント表示クラス
    /// </summary>
    ///-----------------------------------------------------------
    [Serializable]
    public partial class ActionUI_KengekiChainCountDisp : ActionUI_Base
    {
        /// <summary>
        /// Uses the same digit count and MAX hold time as the combo display.
        /// </summary>
        public static readonly int NUM_DIGITS = 4;

        public static readonly float MAX_COOL_TIME = 1.0f;




        //コンボ
        public GameObject mUiComboRoot;
        /// <summary>
        /// Label and digit animators and texts, in the same ones-to-thousands order as the combo
        /// display.
        /// </summary>
        public Animator mAnnAnimator;
        public Animator mNumAnimator_00;
        public Animator mNumAnimator_01;
        public Animator mNumAnimator_02;
        public Animator mNumAnimator_03;
        public Text mNumText_00;
        public Text mNumText_01;
        public Text mNumText_02;
        public Text mNumText_03;

        //　 表示コンボ用
        public int mDispKengekiChainNum;

        //通常時間加算用
        public float[] mKengekiChainCountMaxTime = new float[NUM_DIGITS];

        /// <summary>
        /// Starts uninitialised with cleared timers and a displayed value of 0.
        /// </summary>
        public ActionUI_KengekiChainCountDisp()
        {
            mInit = false;
            for (int i = 0; i < NUM_DIGITS; ++i)
            {
                mKengekiChainCountMaxTime[i] = 0.0f;
            }
            mDispKengekiChainNum = 0;
        }

        /// <summary>
        /// Waits each frame for mObj, then wires the layout and sets mInit.
        /// </summary>
        protected override IEnumerator CoroutineSetupData()
        {
            var wait = new EndEnumerator(null);
            while (mObj == null)
            {
                yield return wait;
            }

            SetUiKengekiChainCountDisp(mObj);
            mInit = true;
        }

        /// <summary>
        /// Binds to the "Null_Combo_Geki" layout node with the same child names the combo display
        /// uses; every child must exist.
        /// </summary>
        public void SetUiKengekiChainCountDisp(GameObject rootObj)
        {
            //レイアウトのメモリ領域を確保
            mUiComboRoot = rootObj.transform.FindChild("UI_Layout_Battle/Null_Combo_Geki").gameObject;

            mAnnAnimator = mUiComboRoot.transform.FindChild("Text_Ann").gameObject.GetComponent<Animator>();
            mNumAnimator_00 = mUiComboRoot.transform.FindChild("Text_Num0001").gameObject.GetComponent<Animator>();
            mNumAnimator_01 = mUiComboRoot.transform.FindChild("Text_Num0010").gameObject.GetComponent<Animator>();
            mNumAnimator_02 = mUiComboRoot.transform.FindChild("Text_Num03").gameObject.GetComponent<Animator>();
            mNumAnimator_03 = mUiComboRoot.transform.FindChild("Text_Num04").gameObject.GetComponent<Animator>();
            mNumText_00 = mNumAnimator_00.transform.FindChild("Text_Num").gameObject.GetComponent<Text>();
            mNumText_01 = mNumAnimator_01.transform.FindChild("Text_Num").gameObject.GetComponent<Text>();
            mNumText_02 = mNumAnimator_02.transform.FindChild("Text_Num").gameObject.GetComponent<Text>();
            mNumText_03 = mNumAnimator_03.transform.FindChild("Text_Num").gameObject.GetComponent<Text>();



            // Clears the displayed value so the next comparison starts from 0.
            InitParam();
        }

        // パラメータの初期化
        public void InitParam()
        {
            mDispKengekiChainNum = 0;
        }

        /// <summary>
        /// Does nothing until setup has set mInit, then runs UpdateBattleKengekiChainCountDisp
        /// every frame.
        /// </summary>
        public override void Update()
        {
            if (!mInit) return;
            UpdateBattleKengekiChainCountDisp();
        }
    }
}
