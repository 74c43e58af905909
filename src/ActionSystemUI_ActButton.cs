/*
 * Connects the on-screen battle buttons to the player character's virtual pad and keeps their
 * cooldown, state and burst overlays in step with the game. SetUiBattleBtn finds up to seven
 * button objects under a fixed child path and wraps each in a BattleButton, or a KenkiGaugeButton
 * for slot 6. It also attaches EventTrigger entries so that pointer enter or down counts as a
 * press and pointer up or exit counts as a release. Update runs each frame only during the BATTLE
 * step. It clears the pad, pushes at most one pad button from mGuardPush or mAttackPush, then
 * calls UpdateBattleBtn and UpdateKenkiBtn to refresh the visuals. EableBattleBtn lifts a button's
 * cooldown lock by hand.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

public partial class ActionSystemUI
{
    public partial class ActionUI_ActButton : ActionUI_Base
    {
        //Generate Action

        public void SetUiBattleBtn(GameObject uiBattleBtn)
        {
            // The array is allocated before the null check, so CheckBurstInput and UpdateBattleBtn
            // find a non-null array even without a UI root. Any slot whose child object is not
            // found stays null.
            mBattleButton = new BattleButton[7];
            if(uiBattleBtn == null){
                return;
            }

            // Every button except the second guard object is looked up beneath this node. The
            // guard's event object is found under uiBattleBtn directly.
            mUiBattleBtn = uiBattleBtn.transform.FindChild("UI_Layout_Battle/Null_Btn_Action").gameObject;
            // One press flag per slot, indexed like mBattleButton. Update reads indexes 0 to 4 and
            // 6; the guard in slot 5 uses mGuardPush instead.
            mAttackPush = new bool[7];

            Transform posTrans;

            posTrans = mUiBattleBtn.transform.FindChild("Button_AT");
            if(posTrans != null){
                // Slot 0 is the normal attack. Update maps it to pad button A, and UpdateBattleBtn
                // maps it to cooldown key A.
                mBattleButton[0] = new BattleButton(posTrans.gameObject, BattleButton.eBUTTON_TYPE.ATK_NORMAL);
                mBattleButton[0].InitDisp(true);

                // The second argument is the slot index. The guard passes 5 for both of its
                // objects, and the kenki button passes 10 rather than 6.
                App.LocalSystem<ActionSystem>.Instance.ActSysUI.setConfigButtonOffset(posTrans.gameObject,0);

                {
                    // Enter and Down both call OnButtonClick, so sliding a finger onto the button
                    // presses it; Up and Exit both call OnButtonUp, so sliding off releases it.
                    // Each lambda reads mBattleButton[0] when the event fires, not when it is
                    // registered. The trigger list is replaced, so these four entries are the only
                    // ones on the new component.
                    EventTrigger trigger  = posTrans.gameObject.AddComponent<EventTrigger>();
                    trigger.triggers = new List<EventTrigger.Entry>();

                    EventTrigger.Entry entry = new EventTrigger.Entry();
                    entry.eventID = EventTriggerType.PointerEnter;
                    entry.callback.AddListener((x) => { mBattleButton[0].OnButtonClick(this, null); });
                    trigger.triggers.Add(entry);

                    entry = new EventTrigger.Entry();
                    entry.eventID = EventTriggerType.PointerDown;
                    entry.callback.AddListener((x) => { mBattleButton[0].OnButtonClick(this, null); });
                    trigger.triggers.Add(entry);

                    entry = new EventTrigger.Entry();
                    entry.eventID = EventTriggerType.PointerUp;
                    entry.callback.AddListener((x) => { mBattleButton[0].OnButtonUp(this, null); });
                    trigger.triggers.Add(entry);

                    entry = new EventTrigger.Entry();
                    entry.eventID = EventTriggerType.PointerExit;
                    entry.callback.AddListener((x) => { mBattleButton[0].OnButtonUp(this, null); });
                    trigger.triggers.Add(entry);
                }
            }

            posTrans = mUiBattleBtn.transform.FindChild("Button_TR1");
            if(posTrans != null){
                // Slot 1 is skill 00. It is pushed as pad button C and its cooldown key is C. It
                // uses the same four-entry trigger pattern as slot 0.
                mBattleButton[1] = new BattleButton(posTrans.gameObject, BattleButton.eBUTTON_TYPE.ATK_SKILL_00);
                mBattleButton[1].InitDisp(true);

                EventTrigger trigger  = posTrans.gameObject.AddComponent<EventTrigger>();
                trigger.triggers = new List<EventTrigger.Entry>();
                App.LocalSystem<ActionSystem>.Instance.ActSysUI.setConfigButtonOffset(posTrans.gameObject,1);

                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerEnter;
                entry.callback.AddListener((x) => { mBattleButton[1].OnButtonClick(this, null); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback.AddListener((x) => { mBattleButton[1].OnButtonClick(this, null); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerUp;
                entry.callback.AddListener((x) => { mBattleButton[1].OnButtonUp(this, null); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerExit;
                entry.callback.AddListener((x) => { mBattleButton[1].OnButtonUp(this, null); });
                trigger.triggers.Add(entry);
            }

            posTrans = mUiBattleBtn.transform.FindChild("Button_TR2");
            if(posTrans != null){
                // Slot 2 is skill 01. It is pushed as pad button D but its cooldown is read under
                // key O3.
                mBattleButton[2] = new BattleButton(posTrans.gameObject, BattleButton.eBUTTON_TYPE.ATK_SKILL_01);
                mBattleButton[2].InitDisp(true);

                EventTrigger trigger  = posTrans.gameObject.AddComponent<EventTrigger>();
                trigger.triggers = new List<EventTrigger.Entry>();

                App.LocalSystem<ActionSystem>.Instance.ActSysUI.setConfigButtonOffset(posTrans.gameObject,2);

                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerEnter;
                entry.callback.AddListener((x) => { mBattleButton[2].OnButtonClick(this, null); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback.AddListener((x) => { mBattleButton[2].OnButtonClick(this, null); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerUp;
                entry.callback.AddListener((x) => { mBattleButton[2].OnButtonUp(this, null); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerExit;
                entry.callback.AddListener((x) => { mBattleButton[2].OnButtonUp(this, null); });
                trigger.triggers.Add(entry);
            }

            posTrans = mUiBattleBtn.transform.FindChild("Button_TR3");
            if(posTrans != null){
                // Slot 3 is skill 02. It is pushed as pad button E but its cooldown is read under
                // key O4.
                mBattleButton[3] = new BattleButton(posTrans.gameObject, BattleButton.eBUTTON_TYPE.ATK_SKILL_02);
                mBattleButton[3].InitDisp(true);

                EventTrigger trigger  = posTrans.gameObject.AddComponent<EventTrigger>();
                trigger.triggers = new List<EventTrigger.Entry>();

                App.LocalSystem<ActionSystem>.Instance.ActSysUI.setConfigButtonOffset(posTrans.gameObject,3);

                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerEnter;
                entry.callback.AddListener((x) => { mBattleButton[3].OnButtonClick(this, null); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback.AddListener((x) => { mBattleButton[3].OnButtonClick(this, null); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerUp;
                entry.callback.AddListener((x) => { mBattleButton[3].OnButtonUp(this, null); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerExit;
                entry.callback.AddListener((x) => { mBattleButton[3].OnButtonUp(this, null); });
                trigger.triggers.Add(entry);
            }

            posTrans = mUiBattleBtn.transform.FindChild("Button_SP");
            if(posTrans != null){
                // Slot 4 is the EX skill. It is pushed as pad button B and its cooldown key is B.
                mBattleButton[4] = new BattleButton(posTrans.gameObject, BattleButton.eBUTTON_TYPE.ATK_SKILL_EX);
                mBattleButton[4].InitDisp(true);

                EventTrigger trigger  = posTrans.gameObject.AddComponent<EventTrigger>();
                trigger.triggers = new List<EventTrigger.Entry>();
                App.LocalSystem<ActionSystem>.Instance.ActSysUI.setConfigButtonOffset(posTrans.gameObject,4);

                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerEnter;
                entry.callback.AddListener((x) => { mBattleButton[4].OnButtonClick(this, null); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback.AddListener((x) => { mBattleButton[4].OnButtonClick(this, null); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerUp;
                entry.callback.AddListener((x) => { mBattleButton[4].OnButtonUp(this, null); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerExit;
                entry.callback.AddListener((x) => { mBattleButton[4].OnButtonUp(this, null); });
                trigger.triggers.Add(entry);
            }

            
            // The guard needs two objects. The BattleButton that shows its state wraps Button_DE
            // under mUiBattleBtn, while pointer events come from a separate Button_DE under
            // UI_Layout_Battle_DE. If either one is missing, slot 5 stays null.
            posTrans = mUiBattleBtn.transform.FindChild("Button_DE");

            Transform posTrans2;
            posTrans2 = uiBattleBtn.transform.FindChild("UI_Layout_Battle_DE/Button_DE");

            if(posTrans != null && posTrans2 != null){
                mBattleButton[5] = new BattleButton(posTrans.gameObject,BattleButton.eBUTTON_TYPE.GUARD);
                mBattleButton[5].InitDisp(true);

                // Guard events go through SetDownGuardButton and SetUpGuardButton rather than
                // OnButtonClick. Those set mGuardPush, which Update checks before any attack flag.
                EventTrigger trigger  = posTrans2.gameObject.AddComponent<EventTrigger>();
                trigger.triggers = new List<EventTrigger.Entry>();

                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerEnter;
                entry.callback.AddListener((x) => { SetDownGuardButton(); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback.AddListener((x) => { SetDownGuardButton(); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerUp;
                entry.callback.AddListener((x) => { SetUpGuardButton(); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerExit;
                entry.callback.AddListener((x) => { SetUpGuardButton(); });
                trigger.triggers.Add(entry);

                App.LocalSystem<ActionSystem>.Instance.ActSysUI.setConfigButtonOffset(posTrans.gameObject,5);
                App.LocalSystem<ActionSystem>.Instance.ActSysUI.setConfigButtonOffset(posTrans2.gameObject,5);
            }

            posTrans = mUiBattleBtn.transform.FindChild("Button_KK");
            if(posTrans != null){

                // Slot 6 is stored as the base type, so every call to its own InitDisp,
                // OnButtonEnter and OnButtonLeave casts back to KenkiGaugeButton.
                mBattleButton[6] = new KenkiGaugeButton(posTrans.gameObject, BattleButton.eBUTTON_TYPE.KENKI);
                ((KenkiGaugeButton)mBattleButton[6]).InitDisp(true);

                EventTrigger trigger  = posTrans.gameObject.AddComponent<EventTrigger>();
                trigger.triggers = new List<EventTrigger.Entry>();
                App.LocalSystem<ActionSystem>.Instance.ActSysUI.setConfigButtonOffset(posTrans.gameObject,10);

                // Unlike the other buttons, enter and exit call separate OnButtonEnter and
                // OnButtonLeave handlers. Down and Up still call OnButtonClick and OnButtonUp.
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerEnter;
                entry.callback.AddListener((x) => { ((KenkiGaugeButton)mBattleButton[6]).OnButtonEnter(this, null); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback.AddListener((x) => { ((KenkiGaugeButton)mBattleButton[6]).OnButtonClick(this, null); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerUp;
                entry.callback.AddListener((x) => { ((KenkiGaugeButton)mBattleButton[6]).OnButtonUp(this, null); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerExit;
                entry.callback.AddListener((x) => { ((KenkiGaugeButton)mBattleButton[6]).OnButtonLeave(this, null); });
                trigger.triggers.Add(entry);
            }           

            // Adds the action-button node to the mBattleUI list held by the ActionSystem instance.
            App.LocalSystem<ActionSystem>.Instance.mBattleUI.Add(mUiBattleBtn);
        }


		/// <summary>
		/// Returns early, with no input and no visual refresh, until mInit is true and the game
		/// step is BATTLE. The player core is the entry at CharacterSystem.mPlayerNo in the core
		/// list.
		/// </summary>
		public override void Update()
        {
            if(mInit == false){
                return;
            }

            if(App.LocalSystem<ActionSystem>.Instance.GSTEP != ActionSystem.GStep.BATTLE){
                return;
            }
            
            var mPCore = App.LocalSystem<ActionSystem>.Instance.GetChrCoreList()[CharacterSystem.mPlayerNo];
            
            if(mPCore == null){
                return;
            }

        // While tstFLAG reports 16u set in the player's mChrF, the pad is left untouched and the
        // buttons are not refreshed this frame.
        if(Utility.tstFLAG(mPCore.mChrF, 16u)){
                return;
            }

            var mPad = mPCore.mPad;
            // Clearing pad input every frame means a button stays pushed only while its flag keeps
            // being true. The else-if chain pushes at most one button per frame, in the order
            // guard, 0, 1, 2, 3, 4, 6. For example, with guard and slot 0 both held, only the
            // guard is pushed.
            mPad.initInputParam(false);

            if(mGuardPush == true){
                mPad.PushGuardButton(true);
            }else if(mAttackPush[0] == true && mBattleButton[0].mButton.interactable){
                mPad.PushAttackAButton(true);
            }else if(mAttackPush[1] == true && mBattleButton[1].mButton.interactable){
                mPad.PushAttackCButton(true);
            }else if(mAttackPush[2] == true && mBattleButton[2].mButton.interactable){
                mPad.PushAttackDButton(true);
            }else if(mAttackPush[3] == true && mBattleButton[3].mButton.interactable){
                mPad.PushAttackEButton(true);
            }else if(mAttackPush[4] == true && mBattleButton[4].mButton.interactable){
                mPad.PushAttackBButton(true);
            }else if(mAttackPush[6] == true && mBattleButton[6].mButton.interactable){
                mPad.PushAttackFButton(true);
            }

            // Visuals are refreshed after input is applied. UpdateBattleBtn handles slots 0 to 5,
            // and the kenki button is refreshed separately.
            UpdateBattleBtn();
            UpdateKenkiBtn();
        }
           
        /// <summary>
        /// Called from the guard's Enter and Down events. The flag holds the guard pushed in Update
        /// until SetUpGuardButton clears it.
        /// </summary>
        public void SetDownGuardButton()
        {
            mGuardPush = true;
            mBattleButton[5].SetDownButton();
        }

        /// <summary>
        /// Called from the guard's Up and Exit events. It releases the guard on the next Update.
        /// </summary>
        public void SetUpGuardButton()
        {
            mGuardPush = false;
            mBattleButton[5].SetUpButton();
        }

        /// <summary>
        /// Returns slot 5's CheckButtonPush result. It returns false only when SetUiBattleBtn has
        /// not yet created the array.
        /// </summary>
        public bool CheckBurstInput()
        {
            if(mBattleButton != null){
                return mBattleButton[5].CheckButtonPush();
            }

            return false;
        }

        /// <summary>
        /// Runs three passes: cooldown display for slots 0 to 4, a state overlay on animator layer
        /// 2 for buttons that have mEnterState, and the burst effect on the guard button's layer 4.
        /// </summary>
        public void UpdateBattleBtn()
        {

            CharacterCore mPCore = App.LocalSystem<ActionSystem>.Instance.GetChrCoreList()[CharacterSystem.mPlayerNo];

            for(int i = 0; i < mBattleButton.Length; i++){
                BattleButton tbt = mBattleButton[i];
                

                if(tbt == null){
                    continue;
                }

                // A button with mbUpdateEnable false is left out of cooldown handling.
                // EableBattleBtn sets the flag back to true.
                if(!tbt.mbUpdateEnable){
                    continue;
                }
                
                // Maps each slot to its cooldown key. Slots 5 and 6 fall to default and skip the
                // cooldown code.
                ChrDefine.eButton mBtn = ChrDefine.eButton.A;

                switch(i){
                    case 0:
                        mBtn = ChrDefine.eButton.A;
                    break;

                    case 1:
                        mBtn = ChrDefine.eButton.C;
                    break;

                    case 2:
                        mBtn = ChrDefine.eButton.O3;
                    break;

                    case 3:
                        mBtn = ChrDefine.eButton.O4;
                    break;

                    case 4:
                        mBtn = ChrDefine.eButton.B;
                    break;

                    default:
                        continue;
                }

                // On the first frame a timer is found, mbStartCoolTime is false. The remaining
                // time is then stored as mCoolTimeMax, CoolTime_IN plays, the overlay is shown and
                // the button is disabled. The flag makes this run once per cooldown, not every
                // frame.
                if(mPCore.mStatus.checkCoolTimer(mBtn) != null){
                    if(tbt.mbStartCoolTime == false){
                        tbt.mCoolTimeMax = mPCore.mStatus.checkCoolTimer(mBtn).mTime;
                        tbt.mbStartCoolTime = true;
                        tbt.mAnimator.SetTrigger("CoolTime_IN");
                        tbt.mImageBaseCool.enabled = true;
                        tbt.mImageBaseCool.gameObject.SetActive(true);
                        tbt.mButton.interactable = false;
                    }

                    float mCoolTime = mPCore.mStatus.checkCoolTimer(mBtn).mTime;
                    // The remaining time is treated as frames, divided by fps and rounded up to
                    // whole seconds. With fps 30, a value of 45 gives 1.5 and shows 2. A value
                    // that rounds to 0 is forced to 1, so the text never shows 0.
                    int mSec = Mathf.CeilToInt(mCoolTime / App.LocalSystem<AppSystem>.Instance.fps);

                    if(mSec == 0){
                        mSec = 1;
                    }

                    // The fill goes from 1 at the start toward 0. For example, a max of 90 and a
                    // remaining time of 45 gives 0.5.
                    tbt.mImageBaseCool.fillAmount = mCoolTime / tbt.mCoolTimeMax;
                    tbt.mCoolTimeText.text = mSec.ToString();
                }
                else{
                    // Once the timer is gone, the cooldown is undone exactly once: CoolTime_OUT
                    // plays, the overlay is hidden and the button becomes interactable again.
                    if(tbt.mbStartCoolTime == true){
                        tbt.mAnimator.SetTrigger("CoolTime_OUT");
                        
                        tbt.mbStartCoolTime = false;
                        tbt.mImageBaseCool.enabled = false;
                        tbt.mImageBaseCool.gameObject.SetActive(false);
                        tbt.mButton.interactable = true;
                    }
                }
            
            }



            // With both a lock-on target and a target core, each button shows its layer-2 overlay
            // when the target's mKengekiStatus matches any entry in its mEnterState.
            if(mPCore.mLockonTarget != null && mPCore.mTargetChrCore != null){
            
                ChrDefine.eKENGEKI_STATUS mKs = mPCore.mTargetChrCore.mKengekiStatus;
                
                for(int i = 0; i < mBattleButton.Length; i++){
                    BattleButton tbt = mBattleButton[i];
                    if(tbt == null){
                        continue;
                    }
                    
                    if(tbt.mEnterState == null){
                        continue;
                    }
                    
                    AnimatorStateInfo anmSInfo =  tbt.mAnimator.GetCurrentAnimatorStateInfo(2);

                    bool bEntry = false;
                    for(int j = 0; j < tbt.mEnterState.Length; j++){
                        ChrDefine.eKENGEKI_STATUS mKstate = tbt.mEnterState[j];
                        
                        if(mKs == mKstate){
                            bEntry = true;
                            break;
                        }
                    }

                    // A match is cancelled when tstFLAG reports 262144u in the target's mAnmF, or
                    // when the button is not interactable, for example during a cooldown.
                    if(Utility.tstFLAG(mPCore.mTargetChrCore.mAnmF, 262144u))
                    {
                        bEntry = false;
                    }
                    else if(tbt.mButton.interactable == false)
                    {
                        bEntry = false;
                    }


                    if(bEntry == true){
                        // A trigger is set only when layer 2 is not already in the target state,
                        // so it is not queued again every frame. The Stae_ names must match the
                        // animator exactly.
                        if(anmSInfo.fullPathHash != Animator.StringToHash("Ef_State.Stae_Display")){
                            tbt.mAnimator.SetTrigger("Stae_Display");
                        }
                    }
                    else{
                        if(anmSInfo.fullPathHash != Animator.StringToHash("Ef_State.Stae_Hide")){
                            tbt.mAnimator.SetTrigger("Stae_Hide");
                        }
                    }


                }
            }
            else{
                // With no lock-on, every button that has mEnterState is sent to the hide state.
                for(int i = 0; i < mBattleButton.Length; i++){
                    BattleButton tbt = mBattleButton[i];
                    if(tbt == null){
                        continue;
                    }
                    
                    if(tbt.mEnterState == null){
                        continue;
                    }

                    AnimatorStateInfo anmSInfo =  tbt.mAnimator.GetCurrentAnimatorStateInfo(2);
                    
                    if(anmSInfo.fullPathHash != Animator.StringToHash("Ef_State.Stae_Hide")){
                        tbt.mAnimator.SetTrigger("Stae_Hide");
                    }
                }
            }

            //ハゲキボタン更新
            if(mPCore != null)
            {
                // The burst pass runs only while tstFLAG reports 2u in the player's mEnableF. It
                // reads layer 4 of the guard button in slot 5.
                if(Utility.tstFLAG(mPCore.mEnableF, 2u)){
                    BattleButton tbt = mBattleButton[5];

                    AnimatorStateInfo anmSInfo =  tbt.mAnimator.GetCurrentAnimatorStateInfo(4);
                    bool bBurstEnable = true;

                    //ハゲキ条件不足
                    if(!mPCore.checkBurst(true))
                    {
                        bBurstEnable = false;
                    }

                    if(bBurstEnable)
                    {
                        //Disable状態であれば、ハゲキ待機を表示
                        if(anmSInfo.fullPathHash == Animator.StringToHash("Ef_Hageki.OFF") && anmSInfo.normalizedTime > 0.01f)
                        {
                            tbt.mAnimator.SetTrigger("Hageki_ON");
                            tbt.mAnimator.ResetTrigger("Hageki_OFF");
                        }
                    }
                    else
                    {
                        //Enable状態で、Update条件がこわれたら、Disable待機
                        if(anmSInfo.fullPathHash == Animator.StringToHash("Ef_Hageki.UI_Battle_Btn_Hagei_ON") && anmSInfo.normalizedTime > 0.01f)
                        {
                            // When burst is not possible and the ON state is showing, the button
                            // goes to OFF and any pending ON is dropped.
                            tbt.mAnimator.SetTrigger("Hageki_OFF");
                            tbt.mAnimator.ResetTrigger("Hageki_ON");
                        }
                        //演出中だった場合、強制中断
                        else if(anmSInfo.fullPathHash == Animator.StringToHash("Ef_Hageki.UI_Battle_Ef_Hageki_GO") && anmSInfo.normalizedTime > 1.0f)
                        {
                            // If the GO effect is playing, it is cut short only after
                            // normalizedTime passes 1.0, which is after its first full play. GO is
                            // reset too, so it does not fire again.
                            tbt.mAnimator.SetTrigger("Hageki_OFF");
                            tbt.mAnimator.ResetTrigger("Hageki_ON");
                            tbt.mAnimator.ResetTrigger("Hageki_GO");
                        }
                    }
                }
            }
        }

        //ボタンロック関連
        public void EableBattleBtn(int btnNo)
        {
            // Unlocks slot btnNo at once. It hides the cooldown overlay, empties the fill and
            // makes the button interactable. It also clears both cooldown bools before firing the
            // Base_Cool_OFF trigger, and re-enables cooldown handling in UpdateBattleBtn. A null
            // slot is ignored.
            BattleButton tbt = mBattleButton[btnNo];

            if(tbt == null){
                return;
            }

            tbt.mImageBaseCool.enabled = false;
            tbt.mImageBaseCool.gameObject.SetActive(false);
            tbt.mImageBaseCool.fillAmount = 0.0f;
            tbt.mButton.interactable = true;

            tbt.mAnimator.SetBool("Base_Cool_ON",false);
            tbt.mAnimator.SetBool("Base_Cool_OFF",false);
            tbt.mAnimator.SetTrigger("Base_Cool_OFF");

            tbt.mbUpdateEnable = true;
        }
    }
}
