/*
 * Builds the battle action buttons and routes their presses to the player's virtual pad. Each
 * BattleButton wraps one button object whose parts are found by child paths, and its eBUTTON_TYPE
 * value indexes both mBattleButton and mAttackPush on the owning ActionUI_ActButton. InitDisp sets
 * a button's icons, cool-down gauge and interactable state from the current character's skill
 * data. KenkiGaugeButton runs a three-state gauge machine that UpdateKenkiBtn advances and that
 * fires a release on button-up. The ActionUI_ActButton helpers reset or disable buttons by index,
 * and ActionUI_SpriteLoadSystem loads icon textures from asset bundles into shared name-keyed
 * caches, reporting completion through LoadCheck flags.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

using App;
using Zenlavan;

public partial class ActionSystemUI
{
    //アクションボタン
    public partial class ActionUI_ActButton : ActionUI_Base
    {

        //バトルボタン
        public class BattleButton
        {
            /// <summary>
            /// Each value is used as an array index into mBattleButton and mAttackPush, and loops
            /// below rely on ATK_NORMAL to ATK_SKILL_EX being 0 to 4, with GUARD and KENKI after
            /// them.
            /// </summary>
            public enum eBUTTON_TYPE
            {
                //通常
                ATK_NORMAL = 0,
                //スキル１
                ATK_SKILL_00,
                //スキル２
                ATK_SKILL_01,
                //スキル３
                ATK_SKILL_02,
                //スキル（EX）
                ATK_SKILL_EX,
                //ガード
                GUARD,
                //拳気解放
                KENKI,

                /// <summary>
                /// NUM is 7, the count of the kinds listed above it.
                /// </summary>
                NUM,
            }

            /// <summary>
            /// Cleared by DisableBattleBtn and read by CheckEnableBattleBtn; the constructor sets
            /// it true.
            /// </summary>
            public bool					mbUpdateEnable = true; //更新可能か

            public GameObject			mObj;	//ボタン自体
            public UIButton				mBtn;

            public GameObject			mFullEffA;
            public TweenScale			mFullEffATwnScale;
            public TweenAlpha			mFullEffATwnAlpha;
            public GameObject			mFullEffB;
            public TweenScale			mFullEffBTwnScale;
            public TweenAlpha			mFullEffBTwnAlpha;

            public GameObject			mSkillEff;

            public UISprite				mCoolCircleIn;  //クールタイム用UI（内円）
            public UISprite				mCoolCircleOut; //クールタイム用UI（外円）
            public UISprite				mMark;          //ボタンマーク
            public UISprite				mMarkEff;       //ボタンマークエフェクト
            public UILabel				mCoolTimeCount;

            public bool					mbStartCoolTime;
            public bool					mbSkillUsable;
            public float				mCoolTimeMax;
            /// <summary>
            /// Together with mReleaseBtnTime, this lets CheckButtonPush keep reporting a press for
            /// a while after release.
            /// </summary>
            public bool					mButtonPush;	//ボタンを押しているか
            public float				mReleaseBtnTime;

            public GameObject			mCoolTimeObj;
            public UnityEngine.UI.Text	mCoolTimeText;

            public static readonly float BTN_REL_TIME = 2.0f;		//ボタン判定が無くなる時間

            public UnityEngine.UI.Image mImageBaseCool;			//クールタイム用ゲージ

            public Animator				mAnimator;

            public UnityEngine.UI.Button mButton;
            public eBUTTON_TYPE			mButtonType;
            /// <summary>
            /// Up to three status values tied to the skill on this button; InitDisp fills unused
            /// slots with -1, and InitActBtn skips any button where this is still null.
            /// </summary>
            public ChrDefine.eKENGEKI_STATUS[] mEnterState;

            protected UnityEngine.UI.Image _topImage;
            private UnityEngine.UI.Image _iconImage;

            /// <summary>
            /// Child objects are looked up by fixed paths, so the prefab must contain
            /// Ef_Cool/Count/Base/Text_Num, Top and Top/Icon, and every type except GUARD also
            /// needs Base_Cool; a missing child makes FindChild return null and the following
            /// .gameObject or GetComponent call throw.
            /// </summary>
            public BattleButton(GameObject obj, eBUTTON_TYPE buttonType)
            {
                mObj = obj;
                mbUpdateEnable = true;

                mbStartCoolTime = false;
                mCoolTimeMax = 0;
                mButtonType = buttonType;

                mAnimator = obj.GetComponent<Animator>();

                mButton = obj.GetComponent<UnityEngine.UI.Button>();
                GameObject textObj = obj.transform.FindChild("Ef_Cool/Count/Base/Text_Num").gameObject;
                mCoolTimeText = textObj.GetComponent<UnityEngine.UI.Text>();

                _topImage = obj.transform.FindChild("Top").GetComponent<UnityEngine.UI.Image>();
                _iconImage = obj.transform.FindChild("Top/Icon").GetComponent<UnityEngine.UI.Image>();

                //ガードボタン以外なら
                if (buttonType != eBUTTON_TYPE.GUARD)
                {
                    // The guard button has no cool-down gauge, so mImageBaseCool stays null for
                    // GUARD and any code that touches mImageBaseCool must not run for it.
                    textObj = (obj.transform.FindChild("Base_Cool")).gameObject;
                    mImageBaseCool = textObj.GetComponentInChildren<UnityEngine.UI.Image>();
                }
            }//BattleButton

            /// <summary>
            /// Always returns null. The pressed flag in mAttackPush is set before the interactable
            /// check, so a press on a disabled button is still recorded but sends no pad input.
            /// Attack types map to pad buttons: normal to A, skills 00/01/02 to C/D/E, EX to B,
            /// kenki to F; GUARD has no case and sends nothing.
            /// </summary>
            public virtual object OnButtonClick(ActionUI_ActButton actbutton, object[] param)
            {
                // If the player's character slot is empty, the method returns before recording the
                // press.
                CharacterCore core = App.LocalSystem<ActionSystem>.Instance.GetChrCoreList()[CharacterSystem.mPlayerNo];
                if (core == null)
                {
                    return null;
                }

                PadCore pad = core.mPad;

                //ボタンを押している状態にする
                actbutton.mAttackPush[(int)mButtonType] = true;
                
                if (!mButton.interactable) return null;
                
                switch (mButtonType)
                {
                    case eBUTTON_TYPE.ATK_NORMAL:
                        pad.PushAttackAButton(true);
                        break;

                    case eBUTTON_TYPE.ATK_SKILL_00:
                        pad.PushAttackCButton(true);
                        break;

                    case eBUTTON_TYPE.ATK_SKILL_01:
                        pad.PushAttackDButton(true);
                        break;

                    case eBUTTON_TYPE.ATK_SKILL_02:
                        pad.PushAttackEButton(true);
                        break;

                    case eBUTTON_TYPE.ATK_SKILL_EX:
                        pad.PushAttackBButton(true);
                        break;

                    case eBUTTON_TYPE.KENKI:
                        pad.PushAttackFButton(true);
                        break;
                }

                return null;

            }//

            /// <summary>
            /// Clears only the pressed flag; pad buttons pushed in OnButtonClick are not released
            /// here.
            /// </summary>
            public virtual object OnButtonUp(ActionUI_ActButton actbutton, object[] param)
            {

                actbutton.mAttackPush[(int)mButtonType] = false;

                return null;
            }

            /// <summary>
            /// The base enter and leave handlers do nothing; KenkiGaugeButton overrides them.
            /// </summary>
            public virtual object OnButtonEnter(ActionUI_ActButton actbutton, object[] param)
            {

                return null;
            }

            public virtual object OnButtonLeave(ActionUI_ActButton actbutton, object[] param)
            {

                return null;
            }

            public void SetDownButton()
            {
                mButtonPush = true;
            }

            /// <summary>
            /// Starts the release window: CheckButtonPush keeps returning true while
            /// mReleaseBtnTime stays above zero.
            /// </summary>
            public void SetUpButton()
            {
                mButtonPush = false;
                mReleaseBtnTime = BTN_REL_TIME;
            }

            /// <summary>
            /// このボタンは押されているか？
            /// </summary>
            public bool CheckButtonPush()
            {
                // A press only counts while the player's character exists and checkBurst(true)
                // returns true; otherwise the result is false whatever the button state.
                CharacterCore core = App.LocalSystem<ActionSystem>.Instance.GetChrCoreList()[CharacterSystem.mPlayerNo];
                if (core != null)
                {
                    //バースト状態でないなら
                    if (core.checkBurst(true) == false)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                //ボタンを押している、または、ボタンを押してからしばらくなら判定がある
                if (mButtonPush == false &&
                    mReleaseBtnTime <= 0)
                {
                    return false;
                }

                return true;
            }//CheckButtonPush

            /// <summary>
            /// ボタン状態の初期化（全ボタン）
            /// </summary>
            public void InitDisp(bool bInitInteractable = true)
            {
                // Uses GetCurrentPlayerChr rather than indexing GetChrCoreList by mPlayerNo as the
                // click handlers do; with no current character nothing is changed.
                CharacterCore core = App.LocalSystem<ActionSystem>.Instance.GetCurrentPlayerChr();
                if (core == null)
                {
                    return;
                }

                switch (mButtonType)
                {
                    // Normal attack and GUARD keep whatever display they already have.
                    case eBUTTON_TYPE.ATK_NORMAL:
                        break;

                    case eBUTTON_TYPE.ATK_SKILL_00:
                    case eBUTTON_TYPE.ATK_SKILL_01:
                    case eBUTTON_TYPE.ATK_SKILL_02:
                        mObj.SetActive(true);
                        // index picks the skill slot: ATK_SKILL_00 reads mSpatkInfoList[0],
                        // ATK_SKILL_01 slot 1, ATK_SKILL_02 slot 2.
                        int index = 0;
                        switch (mButtonType)
                        {
                            case eBUTTON_TYPE.ATK_SKILL_00:
                                index = 0;
                                break;
                            case eBUTTON_TYPE.ATK_SKILL_01:
                                index = 1;
                                break;
                            case eBUTTON_TYPE.ATK_SKILL_02:
                                index = 2;
                                break;
                        }
                        
                        // A missing list, a list shorter than index + 1, or a null entry all take
                        // the greyed-out branch below.
                        if (core.mSpatkInfoList != null &&
                            core.mSpatkInfoList.Length > index &&
                            core.mSpatkInfoList[index] != null)
                        {
                            ActionSystemParameter.SkillCardData data = core.mSpatkInfoList[index];

                            if (data.mInState != null)
                            {
                                int stateNum = data.mInState.Length;

                                // mEnterState is created once and reused; every slot is reset to
                                // -1 so states from an earlier character do not linger, then the
                                // first mInState.Length slots are copied, which needs mInState to
                                // hold at most three entries. If mInState is null, mEnterState
                                // keeps its previous contents.
                                int maxNum = 3;
                                if(mEnterState == null)
                                    mEnterState = new ChrDefine.eKENGEKI_STATUS[maxNum];
                                for (int i = 0; i < maxNum; i++)
                                {
                                    mEnterState[i] = (ChrDefine.eKENGEKI_STATUS)(-1);
                                }

                                for (int i = 0; i < stateNum; i++)
                                {
                                    
                                    mEnterState[i] = data.mInState[i];
                                }
                            }


                            App.LocalSystem<ActionSystem>.Instance.ActSysUI.setActBtnInImage(_topImage, data.mInState);
                            App.LocalSystem<ActionSystem>.Instance.ActSysUI.setActBtnOutImage(_iconImage, data.mOutState);

                            // Maps the slot to the button id used by the character's cool timer:
                            // 00 to C, 01 to O3, 02 to O4; the NORMAL and EX cases cannot be
                            // reached inside this branch.
                            ChrDefine.eButton btn = ChrDefine.eButton.A;
                            switch (mButtonType)
                            {
                                case eBUTTON_TYPE.ATK_NORMAL:
                                    btn = ChrDefine.eButton.A;
                                    break;

                                case eBUTTON_TYPE.ATK_SKILL_00:
                                    btn = ChrDefine.eButton.C;
                                    break;

                                case eBUTTON_TYPE.ATK_SKILL_01:
                                    btn = ChrDefine.eButton.O3;
                                    break;

                                case eBUTTON_TYPE.ATK_SKILL_02:
                                    btn = ChrDefine.eButton.O4;
                                    break;

                                case eBUTTON_TYPE.ATK_SKILL_EX:
                                    btn = ChrDefine.eButton.B;
                                    break;
                            }

                            // Any timer returned for this button id disables the button; only a
                            // null result enables it.
                            if (core.mStatus.checkCoolTimer(btn) != null)
                            {
                                mButton.interactable = false;
                            }
                            else
                            {
                                mButton.interactable = true;
                            }

                            mImageBaseCool.enabled = false;
                            mImageBaseCool.gameObject.SetActive(false);
                            mImageBaseCool.fillAmount = 0f;
                            // Both bools are cleared before the trigger fires so only
                            // Base_Cool_OFF drives the animator; the same reset pattern is used
                            // wherever the cool overlay is toggled.
                            mAnimator.SetBool("Base_Cool_ON", false);
                            mAnimator.SetBool("Base_Cool_OFF", false);
                            mAnimator.SetTrigger("Base_Cool_OFF");
                        }
                        //ボタンに情報がなかったら、暗くしておく
                        else
                        {
                            SpriteManager spriteMan = SingletonGO<SpriteManager>.Instance;
                            UISpriteList spList = spriteMan.GetData(SpriteManager.SPRITE_TYPE.ICON_TRICK_BG);
                            // Empty slot: dark background and a numbered dark icon, e.g.
                            // ATK_SKILL_01 gives index 1 and the name UI_battle_btn_ac_bl_2_icon;
                            // the button is then disabled with the cool gauge shown full.
                            _topImage.sprite = spList.Get("UI_battle_btn_ac_tr_bl_t");

                            spriteMan = SingletonGO<SpriteManager>.Instance;
                            spList = spriteMan.GetData(SpriteManager.SPRITE_TYPE.ICON_TRICK_STATUS);
                            _iconImage.sprite = spList.Get(string.Format("UI_battle_btn_ac_bl_{0}_icon", index + 1));

                            mButton.interactable = false;
                            mImageBaseCool.enabled = true;
                            mImageBaseCool.gameObject.SetActive(true);
                            mImageBaseCool.fillAmount = 1f;
                            mAnimator.SetBool("Base_Cool_ON", false);
                            mAnimator.SetBool("Base_Cool_OFF", false);
                            mAnimator.SetTrigger("Base_Cool_ON");
                        }
                        break;

                    case eBUTTON_TYPE.ATK_SKILL_EX:
                        // Unlike the numbered skills, the EX button object is only activated when
                        // EX skill data exists, and only its icon image is set from that data.
                        if (core.mExSkillInfo != null)
                        {
                            mObj.SetActive(true);

                            ActionSystemParameter.SkillCardData data = core.mExSkillInfo;

                            if (data.mInState != null)
                            {
                                int stateNum = data.mInState.Length;

                                int maxNum = 3;
                                if(mEnterState == null)
                                    mEnterState = new ChrDefine.eKENGEKI_STATUS[maxNum];
                                for (int i = 0; i < maxNum; i++)
                                {
                                    mEnterState[i] = (ChrDefine.eKENGEKI_STATUS)(-1);
                                }

                                for (int i = 0; i < stateNum; i++)
                                {
                                    mEnterState[i] = data.mInState[i];
                                }
                            }
                            App.LocalSystem<ActionSystem>.Instance.ActSysUI.setActBtnOutImage(_iconImage, data.mOutState);

                            // EX cool-down is tracked under button B.
                            ChrDefine.eButton btn = ChrDefine.eButton.B; ;

                            if (core.mStatus.checkCoolTimer(btn) != null)
                            {
                                mButton.interactable = false;
                            }
                            else
                            {
                                mButton.interactable = true;
                            }
                            mImageBaseCool.enabled = false;
                            mImageBaseCool.gameObject.SetActive(false);
                            mImageBaseCool.fillAmount = 0f;
                            mAnimator.SetBool("Base_Cool_ON", false);
                            mAnimator.SetBool("Base_Cool_OFF", false);
                            mAnimator.SetTrigger("Base_Cool_OFF");
                        }
                        else
                        {
                            SpriteManager spriteMan = SingletonGO<SpriteManager>.Instance;
                            UISpriteList spList = spriteMan.GetData(SpriteManager.SPRITE_TYPE.ICON_TRICK_STATUS);
                            _iconImage.sprite = spList.Get("UI_battle_btn_ac_bl_Sp_icon");

                            mButton.interactable = false;
                            mImageBaseCool.enabled = true;
                            mImageBaseCool.gameObject.SetActive(true);
                            mImageBaseCool.fillAmount = 1f;
                            mAnimator.SetBool("Base_Cool_ON", false);
                            mAnimator.SetBool("Base_Cool_OFF", false);
                            mAnimator.SetTrigger("Base_Cool_ON");
                        }
                        break;

                    case eBUTTON_TYPE.GUARD:
                        break;

                    case eBUTTON_TYPE.KENKI:
                        // Gauge fill is skill points over max skill points clamped to 0..1; e.g.
                        // 100 of 100 gives 1 and enables the button, while any ratio below 1
                        // disables it.
                        float sprite_width = core.mStatus.mSkillPoint / core.mStatus.mMaxSkillPoint;
                        sprite_width = Mathf.Clamp(sprite_width, 0f, 1f);
                        if (_topImage != null) {
                            _topImage.fillAmount = sprite_width;
                        }

                        if( sprite_width >= 1 ) {
                            mButton.interactable = true;
                        } else {
                            mButton.interactable = false;
                        }
                        break;
                }

            }//InitDisp

        }//BattleButton

        //拳気ボタン
        public class KenkiGaugeButton : BattleButton
        {

            /// <summary>
            /// STORE fills the gauge, FULL waits with the button enabled, and OPEN follows a
            /// release until the character's release ends; UpdateGauge moves between them.
            /// </summary>
            public enum eKENKI_STATE
            {
                STORE = 0,
                FULL,
                OPEN,
                NUM
            }
            /// <summary>
            /// Public so InitKenkiBtn can reset it; it starts as STORE, the enum's zero value.
            /// </summary>
            public eKENKI_STATE state;

            public KenkiGaugeButton(UnityEngine.GameObject obj, eBUTTON_TYPE buttonType)
                : base(obj, buttonType)
            {
                // The gauge starts empty; the KENKI case of InitDisp or UpdateGauge sets the real
                // fill.
                if (_topImage != null)
                {
                    _topImage.fillAmount = 0;
                }
            }

            /// <summary>
            /// Skips the base handler when disabled, so a press on a disabled kenki button is not
            /// recorded in mAttackPush, unlike the other buttons.
            /// </summary>
            public override object OnButtonClick(ActionUI_ActButton actbutton, object[] param)
            {
                if (!mButton.interactable) return null;

                return base.OnButtonClick(actbutton, param);
            }

            /// <summary>
            /// The release fires on button-up, not on click. Each check below returns early:
            /// disabled button, not in the BATTLE step, no character, character flagged ADV, kenki
            /// release blocked by its animation flag, or a skill cut-in playing.
            /// </summary>
            public override object OnButtonUp(ActionUI_ActButton actbutton, object[] param)
            {
                if (!mButton.interactable) return null;

                if (App.LocalSystem<ActionSystem>.Instance.GSTEP != ActionSystem.GStep.BATTLE)
                    return null;

                //現在プレイヤーのチャクラ（拳気解放ボタンを押された）
                int currentMemberID = App.LocalSystem<ActionSystem>.Instance.getTeam1PCurrentMemberID();
                // The character is taken from team 1's current member rather than from the player
                // index that BattleButton uses.
                CharacterCore chrChakra = App.LocalSystem<CharacterSystem>.Instance.Team1P_List[currentMemberID];
                if (chrChakra == null)
                {
                    return null;
                }

                if (Utility.tstFLAG(chrChakra.mChrF, (uint)ChrDefine.eFLAG.ADV) == true)
                {
                    return null;
                }

                if (mButtonType == eBUTTON_TYPE.KENKI)
                {
                    if (Utility.tstFLAG(chrChakra.mAnmF, (uint)ChrDefine.eANMFLAG.KENKI_DISABLE) == true)
                    {
                        //拳気解放が利用出来ないのなら無視
                        return null;
                    }
                }

                //スキルカットイン再生中であれば、ボタン反応しない
                if (App.LocalSystem<ActionSystem>.Instance != null && mButtonType == eBUTTON_TYPE.KENKI
                    && App.LocalSystem<ActionSystem>.Instance.mSkillCutinPlayer.mbPlay == true)
                {
                    return null;
                }

                // The pressed flag is cleared only after every check has passed, so a rejected
                // release leaves mAttackPush set.
                base.OnButtonUp(actbutton, param);
				
                if ( chrChakra != null )
                {	
                    // Starts the release with its cut-in and sound, then moves to OPEN and
                    // disables the button so it cannot fire again until UpdateGauge returns to
                    // STORE and the gauge refills to FULL.
                    chrChakra.startKenkiRelease(true);
                    App.LocalSystem<ActionSystem>.Instance.ActSysUI.mCutInKenki.CutInStart(chrChakra);
                    App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Kenki_Release");
                                    
                    //選択したキャラの拳気解放
                    state = eKENKI_STATE.OPEN;
                    mAnimator.SetTrigger("Kenki_GO");
                    mButton.interactable = false;
                    
                }
                return null;
            }

            /// <summary>
            /// Checks interactable only; returns null either way.
            /// </summary>
            public override object OnButtonEnter(ActionUI_ActButton actbutton, object[] param)
            {
                if (!mButton.interactable) return null;

                return null;
            }

            public override object OnButtonLeave(ActionUI_ActButton actbutton, object[] param)
            {
                if (!mButton.interactable) return null;

                return null;
            }

            /// <summary>
            /// ゲージの更新
            /// </summary>
            public void UpdateGauge()
            {				
                //現在プレイヤーのチャクラ（拳気状態を取得したいから）
                int currentMemberID = App.LocalSystem<ActionSystem>.Instance.getTeam1PCurrentMemberID();
                // With no character in the current member slot, the state is left unchanged.
                CharacterCore chrChakra = App.LocalSystem<CharacterSystem>.Instance.Team1P_List[currentMemberID];
                if (chrChakra == null)
                {
                    return;
                }

                float sprite_width = 1.0f;

                // In STORE the fill follows the ratio until it reaches 1, which switches to FULL,
                // plays the max sound and enables the button; in FULL a drop below 1 returns to
                // STORE and disables it; in OPEN the fill keeps tracking and the state returns to
                // STORE once tstKenkiRelease is false, so the gauge must refill to 1 before the
                // button enables again.
                switch (state)
                {
                    case eKENKI_STATE.STORE:
                        sprite_width = chrChakra.mStatus.mSkillPoint / chrChakra.mStatus.mMaxSkillPoint;
                        sprite_width = Mathf.Clamp(sprite_width, 0f, 1f);
                        _topImage.fillAmount = sprite_width;
                        if (sprite_width >= 1f)
                        {
                            state = eKENKI_STATE.FULL;
                            App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Kenki_Max");
                            _topImage.fillAmount = 1f;
                            mButton.interactable = true;
                            mAnimator.SetTrigger("Kenki_ON");
                        }
                        break;

                    case eKENKI_STATE.FULL:
                        sprite_width = chrChakra.mStatus.mSkillPoint / chrChakra.mStatus.mMaxSkillPoint;
                        sprite_width = Mathf.Clamp(sprite_width, 0f, 1f);
                        // FULL leaves the fill image untouched while the ratio stays at 1.
                        if (sprite_width < 1f)
                        {
                            state = eKENKI_STATE.STORE;
                            _topImage.fillAmount = sprite_width;
                            mButton.interactable = false;
                            mAnimator.SetTrigger("Kenki_OFF");
                        }
                        break;

                    case eKENKI_STATE.OPEN:
                        sprite_width = chrChakra.mStatus.mSkillPoint / chrChakra.mStatus.mMaxSkillPoint;
                        sprite_width = Mathf.Clamp(sprite_width, 0f, 1f);
                        _topImage.fillAmount = sprite_width;

                        if (chrChakra.tstKenkiRelease() == false)
                        {
                            state = eKENKI_STATE.STORE;
                            mButton.interactable = false;
                            mAnimator.SetTrigger("Kenki_OFF");
                        }
                        break;
                }
            }//UpdateGauge

        }//KenkiGaugeButton

        //-------------------------------

        public void DisableBattleBtn(int btnNo)
        {

            // btnNo must be a valid mBattleButton index and must not be GUARD, whose
            // mImageBaseCool is null. The button is shown as fully cooling and disabled, and
            // clearing mbUpdateEnable is what CheckEnableBattleBtn reports.
            BattleButton btn = mBattleButton[btnNo];
            if (btn == null)
            {
                return;
            }

            btn.mImageBaseCool.enabled = true;
            btn.mImageBaseCool.gameObject.SetActive(true);
            btn.mImageBaseCool.fillAmount = 1;
            btn.mButton.interactable = false;
            btn.mAnimator.SetBool("Base_Cool_ON", false);
            btn.mAnimator.SetBool("Base_Cool_OFF", false);
            btn.mAnimator.SetTrigger("Base_Cool_ON");

            btn.mbUpdateEnable = false;
        }//DisableBattleBtn

        /// <summary>
        /// Returns false for an empty slot as well as for a button disabled by DisableBattleBtn.
        /// </summary>
        public bool CheckEnableBattleBtn(int btnNo)
        {
            BattleButton btn = mBattleButton[btnNo];
            if (btn == null)
            {
                return false;
            }

            //有効なら
            if (btn.mbUpdateEnable == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Plays the burst animation on the GUARD button.
        /// </summary>
        public void ReqBurstOnAnim()
        {
            BattleButton btn = mBattleButton[(int)BattleButton.eBUTTON_TYPE.GUARD];
            btn.mAnimator.SetTrigger("Hageki_GO");
        }

        /// <summary>
        /// Both kenki helpers cast the KENKI slot to KenkiGaugeButton, so that slot must hold one
        /// or the cast throws.
        /// </summary>
        public void UpdateKenkiBtn()
        {
            ((KenkiGaugeButton)mBattleButton[(int)BattleButton.eBUTTON_TYPE.KENKI]).UpdateGauge();
        }

        /// <summary>
        /// Resets only the state field; the fill image and interactable flag are left as they are.
        /// </summary>
        public void InitKenkiBtn()
        {
            ((KenkiGaugeButton)mBattleButton[(int)BattleButton.eBUTTON_TYPE.KENKI]).state = KenkiGaugeButton.eKENKI_STATE.STORE;
        }

        /// <summary>
        /// Only buttons whose mEnterState was filled by InitDisp are reset: each is sent to
        /// Stae_Hide unless it is already there, and any running cool-down is ended with
        /// CoolTime_OUT, the gauge hidden and the button enabled.
        /// </summary>
        public void InitActBtn()
        {
            for (int i = 0; i < mBattleButton.Length; i++)
            {
                BattleButton btn = mBattleButton[i];
                if (btn == null)
                {
                    continue;
                }
                if (btn.mEnterState == null)
                {
                    continue;
                }

                
                // Animator layer index 2 must exist on each button; the state is matched by the
                // full-path hash of layer name plus state name.
                AnimatorStateInfo aniStateInfo = btn.mAnimator.GetCurrentAnimatorStateInfo(2);
                if( aniStateInfo.fullPathHash != Animator.StringToHash("Ef_State.Stae_Hide") ) {
                    btn.mAnimator.SetTrigger("Stae_Hide");                    
                }
                if ( btn.mbStartCoolTime == true )
                {
                    btn.mAnimator.SetTrigger("CoolTime_OUT");
                    btn.mbStartCoolTime = false;
                    btn.mImageBaseCool.enabled = false;
                    btn.mImageBaseCool.gameObject.SetActive(false);
                    btn.mButton.interactable = true;
                }
            }


            // The guard button is reset separately: Hageki_OFF is set and pending Hageki_ON and
            // Hageki_GO triggers are cleared so they do not fire later.
            BattleButton burst_btn = mBattleButton[(int)BattleButton.eBUTTON_TYPE.GUARD];            
            burst_btn.mAnimator.SetTrigger("Hageki_OFF");
            burst_btn.mAnimator.ResetTrigger("Hageki_ON");
            burst_btn.mAnimator.ResetTrigger("Hageki_GO");
        }

        public void ChrChangeActBtnSetting()
        {
            // Re-runs InitDisp only for indices 1 to 4, the three skill slots and EX; the normal,
            // guard and kenki buttons are left alone.
            for (int i = (int)BattleButton.eBUTTON_TYPE.ATK_SKILL_00; i <= (int)BattleButton.eBUTTON_TYPE.ATK_SKILL_EX; i++)
            {
                mBattleButton[i].InitDisp(false);
            }
        }//ChrChangeActBtnSetting
        
        
        public void OnApplicationPauseRelease(){
            
            // Indices 0 to 4 cover ATK_NORMAL through ATK_SKILL_EX and clear their pressed flags;
            // KENKI is not released here, and GUARD is handled below.
            for( int i = 0; i < 5; ++i ) {
                if( mBattleButton != null && mBattleButton[i] != null ) {
                    mBattleButton[i].OnButtonUp( this, null );          
                }
            }
            
            mGuardPush = false;
            
            if( mBattleButton != null && mBattleButton[(int)BattleButton.eBUTTON_TYPE.GUARD] != null ) {
                // SetUpButton starts the release window, so CheckButtonPush can still report the
                // guard as pressed until mReleaseBtnTime drops to zero.
                mBattleButton[(int)BattleButton.eBUTTON_TYPE.GUARD].SetUpButton();
            }
        }


	}//ActionUI_ActButton

	//スプライトの非同期ロード
	[System.Serializable]
	public class ActionUI_SpriteLoadSystem {

		/// <summary>
		/// Bundle handles and created sprites, both keyed by icon name; the first entry for a name
		/// is kept, and later loads of that name do not replace it.
		/// </summary>
		public Dictionary<string, AssetBundleHandleBase> m_PanelIconBundleDic = new Dictionary<string, AssetBundleHandleBase>();
		public Dictionary<string, UnityEngine.Sprite> m_PanelIconDic = new Dictionary<string, UnityEngine.Sprite>();

		//ロード経過確認用
		public class LoadCheck {
			/// <summary>
			/// Despite the name, true means a load is still pending; each completion branch in
			/// LoadSupportIcon, success or failure, sets it false, and callers wait while it is
			/// true.
			/// </summary>
			public bool isLoadDone = true;
		}

		public ActionUI_SpriteLoadSystem() {
			ClearSpriteLoadSystem();
		}

		/// <summary>
		/// Removes the cached entries only; nothing here unloads the bundles or destroys the
		/// sprites.
		/// </summary>
		public void ClearSpriteLoadSystem() {
            m_PanelIconBundleDic.Clear();
			m_PanelIconDic.Clear();
		}


		/// <summary>
		/// Runs two serial steps: load the bundle at bundlePath and cache its handle under
		/// iconName, then load a Texture2D named iconName from the cached handle and wrap it in a
		/// sprite. A step returning Break stops the sequence, while null lets it continue. The
		/// method returns before loading finishes, so checkLoad is the only completion signal.
		/// </summary>
		public void LoadSupportIcon(string iconName, string bundlePath, LoadCheck checkLoad) {

			CoroutineExtensions.AsStart(CoroutineManager.BeginSerializer()
			.Add(
				ResourceLoader.LoadAssetBundlePPF( bundlePath ),
				(handle) =>
				{
					AssetBundleHandleBase objectHandle = handle as AssetBundleHandleBase;
					if (objectHandle == null)
					{
						checkLoad.isLoadDone = false;
						return new CoroutineManager.Break(null);
					}
					else {
						// If a handle for iconName is already cached, the new handle is not stored
						// and the next step loads from the older one.
						if (!m_PanelIconBundleDic.ContainsKey(iconName)) {
                            m_PanelIconBundleDic.Add(iconName, objectHandle);
						}
						return null;
					}
				}
			)
			.Add(
				CoroutineManager.Coroutine(
					() => { return m_PanelIconBundleDic[iconName].LoadAsset<Texture2D>(iconName); },
					(asset) =>
					{
						AssetBundleAssetObject objectAsset = asset as AssetBundleAssetObject;
						if (objectAsset == null)
						{
							checkLoad.isLoadDone = false;
							return new CoroutineManager.Break(null);
						}
						else {

							Texture2D tex = objectAsset.Asset as Texture2D;

							//ロードに失敗したときは初期化して残しておく
							if(null == tex ){
								checkLoad.isLoadDone = false;
								return new CoroutineManager.Break(null);
							}
							// The sprite covers the whole texture, with its pivot at the
							// bottom-left corner (Vector2.zero).
							UnityEngine.Sprite sprite = UnityEngine.Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
							if (!m_PanelIconDic.ContainsKey(iconName))
							{
								m_PanelIconDic.Add(iconName, sprite);
							}
							// Success also sets the flag false, which waiting callers treat as
							// finished.
							checkLoad.isLoadDone = false;
							return null;
						}
					}
				),
				null
			)
			,"LoadChrIcon", null, null, false
			);
		}
	}

}
