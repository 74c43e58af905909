/*
 * Drives several small battle HUD widgets nested in ActionSystemUI: a chained-hit counter with
 * animated digits, a gauge form of the same count, an enemy-defeat counter, item-box and coin
 * counts, a countdown timer, screen-edge enemy arrows, a floating virtual pad and a parts-hit
 * holder. Most widgets share one setup pattern: a coroutine waits until mObj is assigned, binds
 * child objects by fixed paths under UI_Layout_Battle, and only then sets mInit, which the Update
 * overrides check before doing anything. The polling widgets read the ActionSystem singleton each
 * frame, usually the player's CharacterCore chosen by CharacterSystem.mPlayerNo. They turn changes
 * into Animator triggers only after checking the current state's hash, so a trigger isn't set
 * again every frame. The remaining widgets receive values from outside through SetDisp,
 * SetBattleTimer and the counter setters, and the virtual pad also writes its changes back into
 * the player's swipe data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Zenlavan;


/// <summary>
/// アクションシステムの各UIを処理する
/// </summary>
public partial class ActionSystemUI
{

    //====================================================================================
    //
    // 撃撃の連打数
    //
    //====================================================================================
    public partial class ActionUI_KengekiChainCountDisp : ActionUI_Base
    {
        //--------------------------------------------------------------------------
        /**
        *  バトル攻撃の連打数表示のアップデート.
        */
        public void UpdateBattleKengekiChainCountDisp()
        {
            // Reads the player's chained-hit count on each call and drives five animators:
            // mAnnAnimator for the label and one for each digit, from ones to thousands. The
            // player's core is looked up again on every call, so a change of mPlayerNo takes
            // effect on the next update.
            int chrNo = CharacterSystem.mPlayerNo;
            ActionSystem actSys = App.LocalSystem<ActionSystem>.Instance;
            CharacterCore core = actSys.GetChrCoreList()[chrNo];
            // All five animator states are sampled once here, so a trigger set later in this call
            // doesn't change the checks below until the next call.
            UnityEngine.AnimatorStateInfo stateInfo = mAnnAnimator.GetCurrentAnimatorStateInfo(0);
            UnityEngine.AnimatorStateInfo stateInfo_00 = mNumAnimator_00.GetCurrentAnimatorStateInfo(0);
            UnityEngine.AnimatorStateInfo stateInfo_01 = mNumAnimator_01.GetCurrentAnimatorStateInfo(0);
            UnityEngine.AnimatorStateInfo stateInfo_02 = mNumAnimator_02.GetCurrentAnimatorStateInfo(0);
            UnityEngine.AnimatorStateInfo stateInfo_03 = mNumAnimator_03.GetCurrentAnimatorStateInfo(0);

            // While the label's Fade_OUT clip is still running (normalized time under 1), the
            // whole update is skipped. This includes the hold-timer countdown and the store into
            // mDispKengekiChainNum at the end, so the next comparison is made against the count
            // from before the fade began.
            if (stateInfo.fullPathHash == Animator.StringToHash("Base Layer.Fade_OUT") &&
                stateInfo.normalizedTime < 1.0f)
            {
                return;
            }

            int num = core.mKengekiChainCount;
            // Only four digits exist, so the count is capped at 9999. A count that stays above
            // that shows 9999 and triggers no further MAX effects.
            if (num > 9999) {
                num = 9999;
            }

            // Each digit's MAX hold time counts down by the frame time and stops at zero. A digit
            // may leave its MAX state only after its timer has reached zero.
            for (int i = 0; i < NUM_DIGITS; i++) {
                mKengekiChainCountMaxTime[i] -= Time.deltaTime;
                if (mKengekiChainCountMaxTime[i] < 0) {
                    mKengekiChainCountMaxTime[i] = 0;
                }
            }


            // 桁数の取得
            bool isSet_01 = false;
            bool isSet_10 = false;
            bool isSet_100 = false;
            bool isSet_1000 = false;
            // Here val_10, val_100 and val_1000 are whole quotients, not single digits, so the
            // comparison with the previous count below catches every rollover. For 1234 they are
            // 123, 12 and 1. isSet_01 holds only when the ones digit is nonzero, while each higher
            // flag holds once the count reaches that power of ten.
            int val_01 = num % 10;
            int val_10 = num / 10;
            int val_100 = num / 100;
            int val_1000 = num / 1000;
            if (val_01 > 0) {
                isSet_01 = true;
            }
            if (val_10 > 0) {
                isSet_10 = true;
            }
            if (val_100 > 0) {
                isSet_100 = true;
            }
            if (val_1000 > 0) {
                isSet_1000 = true;
            }

            // 表示する
            int disp_check = 1;     // 表示基準値
            // Any count of at least 1 shows the counter; a count of zero or less fades it out.
            if (num >= disp_check)
            {
                // 撃撃の文字表示
                if (stateInfo.fullPathHash == Animator.StringToHash("Base Layer.Hide"))
                { 
                    // Fade_IN is set only from the Hide state, so calling this every frame doesn't
                    // queue the trigger again while the label is already fading in or shown.
                    mAnnAnimator.SetTrigger("Fade_IN");
                }

                // 01桁目
                if (isSet_01)
                {
                    // アニメーション
                    if (stateInfo_00.fullPathHash == Animator.StringToHash("Base Layer.Hide"))
                    { 
                        // A digit leaves Hide through Normal only when its flag is set, so a
                        // three-digit count never brings up the thousands slot.
                        mNumAnimator_00.SetTrigger("Normal");
                    }
                }

                // 10桁目
                if (isSet_10)
                {
                    // アニメーション
                    if (stateInfo_01.fullPathHash == Animator.StringToHash("Base Layer.Hide"))
                    { 
                        mNumAnimator_01.SetTrigger("Normal");
                    }
                }

                // 100桁目
                if (isSet_100)
                {
                    // アニメーション
                    if (stateInfo_02.fullPathHash == Animator.StringToHash("Base Layer.Hide"))
                    { 
                        mNumAnimator_02.SetTrigger("Normal");
                    }
                }

                // 1000の桁
                if (isSet_1000)
                {
                    // アニメーション
                    if (stateInfo_03.fullPathHash == Animator.StringToHash("Base Layer.Hide"))
                    { 
                        mNumAnimator_03.SetTrigger("Normal");
                    }
                }



                // 01桁目
                int old_01 = mDispKengekiChainNum % 10;
                int old_10 = mDispKengekiChainNum / 10;
                int old_100 = mDispKengekiChainNum / 100;
                int old_1000 = mDispKengekiChainNum / 1000;

                // Only the highest power of ten whose quotient grew fires, and it sets MAX with a
                // fresh hold time on that digit and on every lower one. Going from 199 to 200
                // raises the hundreds quotient from 1 to 2, so the hundreds, tens and ones all
                // flash. Going from 12 to 13 changes only the ones. A falling count fires nothing.
                if (val_1000 > old_1000)
                {
                    mNumAnimator_03.SetTrigger("MAX");
                    mKengekiChainCountMaxTime[3] = MAX_COOL_TIME;
                    mNumAnimator_02.SetTrigger("MAX");
                    mKengekiChainCountMaxTime[2] = MAX_COOL_TIME;
                    mNumAnimator_01.SetTrigger("MAX");
                    mKengekiChainCountMaxTime[1] = MAX_COOL_TIME;
                    mNumAnimator_00.SetTrigger("MAX");
                    mKengekiChainCountMaxTime[0] = MAX_COOL_TIME;
                }
                else if (val_100 > old_100)
                {
                    mNumAnimator_02.SetTrigger("MAX");
                    mKengekiChainCountMaxTime[2] = MAX_COOL_TIME;
                    mNumAnimator_01.SetTrigger("MAX");
                    mKengekiChainCountMaxTime[1] = MAX_COOL_TIME;
                    mNumAnimator_00.SetTrigger("MAX");
                    mKengekiChainCountMaxTime[0] = MAX_COOL_TIME;
                }
                else if (val_10 > old_10)
                {
                    mNumAnimator_01.SetTrigger("MAX");
                    mKengekiChainCountMaxTime[1] = MAX_COOL_TIME;
                    mNumAnimator_00.SetTrigger("MAX");
                    mKengekiChainCountMaxTime[0] = MAX_COOL_TIME;
                }
                else if (val_01 > old_01)
                {
                    // MAXに
                    mNumAnimator_00.SetTrigger("MAX");
                    mKengekiChainCountMaxTime[0] = MAX_COOL_TIME;
                }

                // A digit returns from MAX through Reset only when its hold time has run out and
                // its MAX clip has also passed its end (normalized time above 1). Either condition
                // alone is not enough.
                if (mKengekiChainCountMaxTime[0] <= 0 &&
                    stateInfo_00.fullPathHash == Animator.StringToHash("Base Layer.MAX") &&
                    stateInfo_00.normalizedTime > 1.0f)
                {
                    mNumAnimator_00.SetTrigger("Reset");
                }
                if (mKengekiChainCountMaxTime[1] <= 0 &&
                    stateInfo_01.fullPathHash == Animator.StringToHash("Base Layer.MAX") &&
                    stateInfo_01.normalizedTime  > 1.0f)
                {
                    mNumAnimator_01.SetTrigger("Reset");
                }
                if (mKengekiChainCountMaxTime[2] <= 0 &&
                    stateInfo_02.fullPathHash == Animator.StringToHash("Base Layer.MAX") &&
                    stateInfo_02.normalizedTime > 1.0f)
                {
                    mNumAnimator_02.SetTrigger("Reset");
                }
                if (mKengekiChainCountMaxTime[3] <= 0 &&
                    stateInfo_03.fullPathHash == Animator.StringToHash("Base Layer.MAX") &&
                    stateInfo_03.normalizedTime  > 1.0f)
                {
                    mNumAnimator_03.SetTrigger("Reset");
                }

                // The quotients are reduced to single digits for display; for 1234, the values
                // 123, 12 and 1 become 3, 2 and 1.
                val_10 = val_10 % 10;
                val_100 = val_100 % 10;
                val_1000 = val_1000 % 10;

                // The text of all four slots is rewritten on every shown frame, including slots
                // whose animator is still hidden.
                mNumText_00.text = val_01.ToString();
                mNumText_01.text = val_10.ToString();
                mNumText_02.text = val_100.ToString();
                mNumText_03.text = val_1000.ToString();
            }
            else
            {
                // 表示しない
                if (stateInfo.fullPathHash != Animator.StringToHash("Base Layer.Fade_OUT") &&
                    stateInfo.fullPathHash != Animator.StringToHash("Base Layer.Hide"))
                { 
                    // Each animator gets Fade_OUT only when it is neither fading out nor hidden,
                    // so repeated calls with a zero count set the trigger once per hide. The shown
                    // count below is still updated while hidden.
                    mAnnAnimator.SetTrigger("Fade_OUT");
                }
                if (stateInfo_00.fullPathHash != Animator.StringToHash("Base Layer.Fade_OUT") &&
                    stateInfo_00.fullPathHash != Animator.StringToHash("Base Layer.Hide"))
                { 
                    mNumAnimator_00.SetTrigger("Fade_OUT");
                }
                if (stateInfo_01.fullPathHash != Animator.StringToHash("Base Layer.Fade_OUT") &&
                    stateInfo_01.fullPathHash != Animator.StringToHash("Base Layer.Hide"))
                { 
                    mNumAnimator_01.SetTrigger("Fade_OUT");
                }
                if (stateInfo_02.fullPathHash != Animator.StringToHash("Base Layer.Fade_OUT") &&
                    stateInfo_02.fullPathHash != Animator.StringToHash("Base Layer.Hide"))
                { 
                    mNumAnimator_02.SetTrigger("Fade_OUT");
                }
                if (stateInfo_03.fullPathHash != Animator.StringToHash("Base Layer.Fade_OUT") &&
                    stateInfo_03.fullPathHash != Animator.StringToHash("Base Layer.Hide"))
                { 
                    mNumAnimator_03.SetTrigger("Fade_OUT");
                }
            }
            
            // 表示していた数の更新
            mDispKengekiChainNum = num;
        }
    };

    //====================================================================================
    //
    // 撃撃の連打数(ゲージ Type)
    //
    //====================================================================================
    [System.SerializableAttribute]    
    public class ActionUI_KengekiChainDamageRate : ActionUI_Base
    {
        /// <summary>
        /// Root of the gauge, found at UI_Layout_Battle/Null_Magnification. Its Animator drives the
        /// fade, and its Text_Num_00 and Text_Num_0 children hold the whole part and the tenths.
        /// </summary>
        public GameObject mUiComboRoot;

        public UnityEngine.Animator mAnnAnimator;
        public UnityEngine.UI.Text mNumText_00;
        public UnityEngine.UI.Text mNumText_01;

        /// <summary>
        /// Count from the previous update that got past the fade-out check; InitParam sets it back
        /// to 0.
        /// </summary>
        public int mDispKengekiChainNum = 0;

        /// <summary>
        /// mInit starts false, so Update does nothing until the setup coroutine has bound the UI.
        /// </summary>
        public ActionUI_KengekiChainDamageRate()
        {
            mInit = false;
            mDispKengekiChainNum = 0;
        }

        public static readonly int NUM_DIGITS = 4;                                  /// 撃撃の連打数の桁数
        public static readonly float MAX_COOL_TIME = 1.0f;                          /// クールタイム


        //--------------------------------------------------------------------------
        /**
        *  コルーチンセットアップ.
        */
        override protected IEnumerator CoroutineSetupData()
        {
            // Yields an EndEnumerator on each pass until mObj is assigned, because the child
            // lookups need it. mInit is set only after binding, so Update never reaches unbound
            // fields.
            EndEnumerator wait = new EndEnumerator();
            while (mObj == null) {
                yield return wait;
            }

            SetUiKengekiChainCountDisp(mObj);
            mInit = true;
            yield break;
        }

        //--------------------------------------------------------------------------
        /**
        *  セットアップ.
        */
        public void SetUiKengekiChainCountDisp(GameObject rootObj)
        {
            // Children are found by fixed paths. FindChild returns null for a path that doesn't
            // exist, so a renamed node makes the .gameObject access throw here.
            mUiComboRoot = rootObj.transform.FindChild("UI_Layout_Battle/Null_Magnification").gameObject;
            mAnnAnimator = (UnityEngine.Animator)mUiComboRoot.GetComponent<Animator>();
            mNumText_00 = (UnityEngine.UI.Text)mUiComboRoot.transform.FindChild("Text_Num_0").gameObject.GetComponent<UnityEngine.UI.Text>();
            mNumText_01 = (UnityEngine.UI.Text)mUiComboRoot.transform.FindChild("Text_Num_00").gameObject.GetComponent<UnityEngine.UI.Text>();

            InitParam();
        }

        //--------------------------------------------------------------------------
        /**
        *  初期化.
        */
        public void InitParam()
        {
            mDispKengekiChainNum = 0;
        }

        //--------------------------------------------------------------------------
        /**
        *  Update.
        */
        override public void Update()
        {	
            // Update does nothing until setup has finished.
            if (!mInit) {
                return;
            }

            UpdateBattleKengekiChainCountDisp();
        }

        //--------------------------------------------------------------------------
        /**
        *  バトル攻撃の連打数表示のアップデート.
        */
        public void UpdateBattleKengekiChainCountDisp()
        {
            // Uses the same player count as the digit counter, but shows it as a gauge value in
            // two text fields instead of four animated digits.
            int chrNo = CharacterSystem.mPlayerNo;
            ActionSystem actSys = App.LocalSystem<ActionSystem>.Instance;
            CharacterCore core = actSys.GetChrCoreList()[chrNo];
            UnityEngine.AnimatorStateInfo stateInfo = mAnnAnimator.GetCurrentAnimatorStateInfo(0);

            // The frame is skipped while the fade-out clip is still running, so the fade isn't
            // interrupted.
            if (stateInfo.fullPathHash == Animator.StringToHash("Base Layer.Fade_OUT") &&
                stateInfo.normalizedTime < 1.0f)
            {
                return;
            }

            int num = core.mKengekiChainCount;
            // The cap comes from mKengekiChainBonusMax: multiplied by 10, rounded, minus 10. A
            // value of 2.5 gives a cap of 25 - 10 = 15. A value of 1.0 gives 0, which holds the
            // count at 0 and keeps the gauge hidden.
            int MaxBaseNum = Mathf.RoundToInt( (actSys.mGameParameter.mKengekiChainBonusMax * 10) ) - 10;
            if (num > MaxBaseNum)
            {
                num = MaxBaseNum;
            }

            // The count is split into tenths and a whole part offset by 1. A count of 3 gives 1
            // and 3, and a count of 15 gives 2 and 5. At the cap, the two fields therefore read
            // back the parameter, 2.5 in the example above.
            int val_01 = num % 10;
            int val_10 = (num / 10) + 1;

            // 表示する
            int disp_check = 1;     // 表示基準値
            if (num >= disp_check)
            {
                // 撃撃の文字表示
                if (stateInfo.fullPathHash == Animator.StringToHash("Base Layer.Hide"))
                { 
                    mAnnAnimator.SetTrigger("Fade_IN");
                }

                // Both values are plain digit strings with no braces, so string.Format returns
                // them unchanged.
                mNumText_00.text = string.Format(val_01.ToString());
                mNumText_01.text = string.Format(val_10.ToString());
            }
            else
            {
                // 表示しない
                if (stateInfo.fullPathHash != Animator.StringToHash("Base Layer.Fade_OUT") &&
                    stateInfo.fullPathHash != Animator.StringToHash("Base Layer.Hide"))
                { 
                    // Fade_OUT is set once per hide and skipped while the gauge is already fading
                    // out or hidden.
                    mAnnAnimator.SetTrigger("Fade_OUT");
                }
            }

            // 表示していた数の更新
            mDispKengekiChainNum = num;
        }
    };

    //====================================================================================
    //
    // エネミーカウンター
    //
    //====================================================================================
    [System.SerializableAttribute]    
    public class ActionUI_EnemyCounter : ActionUI_Base
    {
        /// <summary>
        /// Root of the defeat counter at UI_Layout_Battle/Enemy_Counter. Its Animator uses an
        /// In_Out layer with IN, OUT and Hide states.
        /// </summary>
        public GameObject mUiEnemyCounterRoot;

        public UnityEngine.Animator mRootAnimator;
        /// <summary>
        /// Each digit's Animator and Text come from the same child object: Text_Num01 for the ones
        /// and Text_Num10 for the tens.
        /// </summary>
        public UnityEngine.Animator mNumAnimator_00;
        public UnityEngine.Animator mNumAnimator_01;
        public UnityEngine.UI.Text mNumText_00;
        public UnityEngine.UI.Text mNumText_01;
        /// <summary>
        /// Shows the target as "/N"; it is written only at the moment the counter fades in.
        /// </summary>
        public UnityEngine.UI.Text mNumText_Right;

        /// <summary>
        /// Defeat count from the previous update that got past the fade-out check. It is used to
        /// detect a rise in either digit.
        /// </summary>
        public int mDispDestoryNum = 0;
        /// <summary>
        /// Changed only through SetDisp; while it is false, Update fades the counter out.
        /// </summary>
        public bool mDispEnemyCount = false;
        /// <summary>
        /// Records whether the digits were last switched to red, so Color_Red and Color_Yellow fire
        /// only when the count crosses the threshold, not on every frame.
        /// </summary>
        public bool mTextColorChange = false;

        public ActionUI_EnemyCounter()
        {
            mInit = false;
            mDispDestoryNum = 0;
            mDispEnemyCount = false;
            mTextColorChange = false;
        }

        /// <summary>
        /// Divisor for the red threshold: the last tenth of the target, by integer division, turns
        /// the digits red.
        /// </summary>
        public static readonly int COLOR_CHANGE_RATE = 10;        /// 赤色に代わる境界値


        //--------------------------------------------------------------------------
        /**
        *  コルーチンセットアップ.
        */
        override protected IEnumerator CoroutineSetupData()
        {
            EndEnumerator wait = new EndEnumerator();
            while (mObj == null) {
                yield return wait;
            }

            // Binding happens only after mObj exists, and mInit is set after it, so Update never
            // reads unbound animators.
            SetUiEnemyCounter(mObj);
            mInit = true;
            yield break;
        }

        //--------------------------------------------------------------------------
        /**
        *  セットアップ.
        */
        public void SetUiEnemyCounter(GameObject rootObj)
        {
            mUiEnemyCounterRoot = rootObj.transform.FindChild("UI_Layout_Battle/Enemy_Counter").gameObject;
            mRootAnimator = (UnityEngine.Animator)mUiEnemyCounterRoot.GetComponent<Animator>();
            mNumAnimator_00 = (UnityEngine.Animator)mUiEnemyCounterRoot.transform.FindChild("Count/Text_Num01").gameObject.GetComponent<Animator>();
            mNumAnimator_01 = (UnityEngine.Animator)mUiEnemyCounterRoot.transform.FindChild("Count/Text_Num10").gameObject.GetComponent<Animator>();
            mNumText_00 = (UnityEngine.UI.Text)mUiEnemyCounterRoot.transform.FindChild("Count/Text_Num01").gameObject.GetComponent<UnityEngine.UI.Text>();
            mNumText_01 = (UnityEngine.UI.Text)mUiEnemyCounterRoot.transform.FindChild("Count/Text_Num10").gameObject.GetComponent<UnityEngine.UI.Text>();

            mNumText_Right = (UnityEngine.UI.Text)mUiEnemyCounterRoot.transform.FindChild("Count/Text_Parameter").gameObject.GetComponent<UnityEngine.UI.Text>();

            InitParam();
        }

        //--------------------------------------------------------------------------
        /**
        *  初期化.
        */
        public void InitParam()
        {
            mDispDestoryNum = 0;
            mDispEnemyCount = false;
            mTextColorChange = false;
        }

        //--------------------------------------------------------------------------
        /**
        *  Update.
        */
        override public void Update()
        {	
            if (!mInit) {
                return;
            }

            UpdateBattleEnemyCounter();
        }

        //--------------------------------------------------------------------------
        /**
        *  バトルエネミーカウンターのアップデート.
        */
        public void UpdateBattleEnemyCounter()
        {
            int chrNo = CharacterSystem.mPlayerNo;
            ActionSystem actSys = App.LocalSystem<ActionSystem>.Instance;
            // The current defeat count and the target both come from the ActionSystem's smash-mode
            // parameters.
            SmashModeParameter smash = actSys.mSmashModeParameter;
            CharacterCore core = actSys.GetChrCoreList()[chrNo];
            UnityEngine.AnimatorStateInfo rootStateInfo = mRootAnimator.GetCurrentAnimatorStateInfo(0);
            UnityEngine.AnimatorStateInfo stateInfo_00 = mNumAnimator_00.GetCurrentAnimatorStateInfo(0);
            UnityEngine.AnimatorStateInfo stateInfo_01 = mNumAnimator_01.GetCurrentAnimatorStateInfo(0);

            // While the root's OUT clip is still running, nothing is updated, so mDispDestoryNum
            // keeps its old value through the fade.
            if (rootStateInfo.fullPathHash == Animator.StringToHash("In_Out.OUT") &&
                rootStateInfo.normalizedTime < 1.0f)
            {
                return;
            }

            int num = smash.DestroyCount;
            int dispNum = smash.mSubstance.ClearDestroyCount;

            // 桁数の取得
            int val_01 = num % 10;
            // val_10 is the whole quotient, not a digit, so a count of 123 writes 12 into the tens
            // text.
            int val_10 = num / 10;

            // 表示する
            if (mDispEnemyCount)
            {
                 //残り撃破数表示の表示
                if (rootStateInfo.fullPathHash == Animator.StringToHash("In_Out.Hide"))
                {
                    // The "/N" text is set only when fading in from Hide. A target that changes
                    // while the counter is shown isn't reflected until the counter hides and
                    // appears again.
                    mRootAnimator.SetTrigger("IN");
                    mNumText_Right.text = string.Format("/{0}", dispNum);
                }

                // Example: a target of 50 gives 50 / 10 = 5 and a threshold of 45, so any count of
                // 45 or more is red. A target under 10 gives 0 here, so red starts only when the
                // count reaches the target itself.
                int colorChangeVal = dispNum / COLOR_CHANGE_RATE;           // 色が代わる境界値
                int changeColorNum = dispNum - colorChangeVal;              // 切り替わる場所

                // 文字の色を代える
                if (!mTextColorChange)
                {
                    if (num >= changeColorNum)
                    {
                        // 赤色に代える
                        mTextColorChange = true;
                        mNumAnimator_00.SetTrigger("Color_Red");
                        mNumAnimator_01.SetTrigger("Color_Red");
                    }
                }
                else
                {
                    // Falling back below the threshold restores yellow once and clears the flag.
                    if (num < changeColorNum)
                    {
                        // 黄色に代える
                        mTextColorChange = false;
                        mNumAnimator_00.SetTrigger("Color_Yellow");
                        mNumAnimator_01.SetTrigger("Color_Yellow");
                    }
                }

                // 01桁目
                int old_01 = mDispDestoryNum % 10;
                int old_10 = mDispDestoryNum / 10;

                // Unlike the hit counter, only one digit animates. A tens rollover such as 19 to
                // 20 plays Count on the tens digit alone; otherwise a rise in the ones digit plays
                // it on the ones.
                if (val_10 > old_10)
                {
                    mNumAnimator_01.SetTrigger("Count");
                }
                else if (val_01 > old_01)
                {
                    mNumAnimator_00.SetTrigger("Count");
                }

                mNumText_00.text = val_01.ToString();
                mNumText_01.text = val_10.ToString();
            }
            else
            {
                // 表示しない
                if (rootStateInfo.fullPathHash != Animator.StringToHash("In_Out.OUT") &&
                    rootStateInfo.fullPathHash != Animator.StringToHash("In_Out.Hide"))
                { 
                    // OUT fires once per hide and is skipped while the counter is already leaving
                    // or hidden. mDispDestoryNum is still updated below while hidden, so defeats
                    // made during that time play no Count when the counter reappears.
                    mRootAnimator.SetTrigger("OUT");
                }
            }
            
            // 表示していた数の更新
            mDispDestoryNum = num;
        }

        //--------------------------------------------------------------------------
        /**
        *  表示ON/OFF.
        */
        public void SetDisp(bool set)
        {
            // Only records the flag; the show or hide takes effect on the next Update.
            mDispEnemyCount = set;
        }
    };


    //====================================================================================
    //
    // ドロップ数表示 
    //
    //====================================================================================
    [System.SerializableAttribute]    
    public class ActionUI_DropCount : ActionUI_Base
    {
        /// <summary>
        /// Both containers and their Text_Num children are bound only in SetUiDropCounter. SetDisp,
        /// SetBoxCount and SetMoneyCount use these fields directly, so they need setup to have
        /// finished first.
        /// </summary>
        private UnityEngine.GameObject boxObj;
        private UnityEngine.GameObject moneyObj;
        private UnityEngine.UI.Text    boxText;
        private UnityEngine.UI.Text    moneyText;

        public ActionUI_DropCount()
        {
            mInit = false;
        }
        
        //--------------------------------------------------------------------------
        /**
        *  コルーチンセットアップ.
        */
        override protected IEnumerator CoroutineSetupData()
        {
            EndEnumerator wait = new EndEnumerator();
            while (mObj == null) {
                yield return wait;
            }

            // This class has no Update override of its own. After setup, values arrive only
            // through the setters below.
            SetUiDropCounter(mObj);
            mInit = true;
            yield break;
        }

        //--------------------------------------------------------------------------
        /**
        *  セットアップ.
        */
        public void SetUiDropCounter(GameObject rootObj)
        {
            boxObj   = rootObj.transform.FindChild("UI_Layout_Battle/ItemBox").gameObject;
            moneyObj = rootObj.transform.FindChild("UI_Layout_Battle/Coin").gameObject;
            
            boxText   = rootObj.transform.FindChild("UI_Layout_Battle/ItemBox/Text_Num").gameObject.GetComponent<UnityEngine.UI.Text>();
            moneyText = rootObj.transform.FindChild("UI_Layout_Battle/Coin/Text_Num").gameObject.GetComponent<UnityEngine.UI.Text>();

        }
        //--------------------------------------------------------------------------
        /**
        *  表示ON/OFF.
        */
        public void SetDisp(bool disp)
        {
            // Shows or hides the item-box and coin groups together.
            boxObj.SetActive(disp);
            moneyObj.SetActive(disp);
        }

        //--------------------------------------------------------------------------
        /**
        *  宝箱カウンター.
        */
        public void SetBoxCount(int box)
        {
            // Writes the number as given, with no clamp or formatting.
            boxText.text = box.ToString();
        }

        //--------------------------------------------------------------------------
        /**
        *  Coinカウンター.
        */
        public void SetMoneyCount(int moeny)
        {
            moneyText.text = moeny.ToString();
        }


    };

    //====================================================================================
    //
    // タイマー
    //
    //====================================================================================
    [System.SerializableAttribute]    
    public class ActionUI_BattleTimer : ActionUI_Base
    {
        private UnityEngine.UI.Text    mNumText;
        /// <summary>
        /// Last value passed to SetBattleTimer. UpdateBattleTimer compares it with mOldTime to
        /// notice a change between frames.
        /// </summary>
        private int mTime;
        /// <summary>
        /// Value of mTime at the end of the previous UpdateBattleTimer.
        /// </summary>
        private int mOldTime;
        private UnityEngine.Animator mAnimator;
        private UnityEngine.Animator mAnimatorTxt;
        /// <summary>
        /// True once mTime has been 10 or less and the Color trigger has been sent; cleared when
        /// the time goes back above 10.
        /// </summary>
        private bool mbTimUp = false;
        /// <summary>
        /// Once SetInfinite sets it, Update stops running the warning logic; nothing in this class
        /// clears it.
        /// </summary>
        private bool mbInfinite = false;
    
        public ActionUI_BattleTimer()
        {
            mInit = false;
            mbTimUp = false;
            mbInfinite = false;
        }
        
        //--------------------------------------------------------------------------
        /**
        *  コルーチンセットアップ.
        */
        override protected IEnumerator CoroutineSetupData()
        {
            EndEnumerator wait = new EndEnumerator();
            while (mObj == null) {
                yield return wait;
            }

            SetUiBattleTimer(mObj);
            mInit = true;
            yield break;
        }

        //--------------------------------------------------------------------------
        /**
        *  セットアップ.
        */
        public void SetUiBattleTimer(GameObject rootObj)
        {
            // Clears the warning state. The Animator and Text are looked up only when their nodes
            // exist.
            mbTimUp = false;

            Transform obj = rootObj.transform.FindChild("UI_Layout_Battle/Time");
            if (obj)
            	mAnimator = obj.GetComponent<UnityEngine.Animator>();
            obj = rootObj.transform.FindChild("UI_Layout_Battle/Time/Text_Num");
            if (obj)
            {
                mNumText = obj.GetComponent<UnityEngine.UI.Text>();
                mAnimatorTxt = obj.GetComponent<UnityEngine.Animator>();
            }
        }

        override public void Update()
        {	
            if (!mInit) {
                return;
            }
            // An infinite timer skips the warning logic entirely.
            if( mbInfinite )
                return;

            UpdateBattleTimer();
        }

        public void UpdateBattleTimer()
        {
            // At 10 or below, Danger_ON fires on each update in which the value changed since the
            // previous one, and Color fires once on entering the range. Example: going 11, 10, 9
            // fires Color at 10 and Danger_ON at both 10 and 9.
            if( mTime <= 10 )
            {
                if( mTime != mOldTime )
                {
                    mAnimatorTxt.SetTrigger("Danger_ON");
                }
                if( !mbTimUp )
                {
                    mAnimator.SetTrigger("Color");
                    mbTimUp = true;
                }
            }
            // Back above 10, NormalColor fires once and the warning state is cleared.
            if( mTime > 10 )
            {
                if( mbTimUp )
                {
                    mAnimator.SetTrigger("NormalColor");
                    mbTimUp = false;
                }
            }
            mOldTime = mTime;
        }


        //--------------------------------------------------------------------------
        public void SetBattleTimer(int time)
        {
            // The countdown sound plays only when the warning state is already set and the new
            // value is lower than the stored one. Because mbTimUp is set in UpdateBattleTimer, the
            // step into 10 is silent, and the step from 10 to 9 is the first one with sound,
            // provided an update ran between the two calls.
            if( mbTimUp && mTime > time )
            {
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Count");
            }

            // The text is rewritten only when the value changes.
            if( mTime != time )
            {
                mTime = time;
                mNumText.text = time.ToString();
            }
        }
        
        /// <summary>
        /// Stops Update from running the warning logic and shows ∞ instead of a number. A later
        /// SetBattleTimer call with a different value still overwrites the text.
        /// </summary>
        public void SetInfinite()
        {
            mbInfinite = true;
            mNumText.text = "∞";
        }

        public bool IsInfinite()
        {
            return mbInfinite;
        }
    };

    //====================================================================================
    //
    // 敵検知画面端に矢印
    //
    //====================================================================================
    [System.SerializableAttribute]    
    public class ActionUI_EnemyArrow : ActionUI_Base
    {
        /// <summary>
        /// Index of each screen-edge arrow in Search and SearchImage; MAX is the count of arrows,
        /// 4.
        /// </summary>
        public enum SERCH_DIR
        {
            TOP = 0,            // 上
            UNDER,              // 下
            LEFT,               // 左
            RIGHT,              // 右
            MAX,
        }

        /// <summary>
        /// Number of image slots per arrow; SetDisp always colours exactly this many.
        /// </summary>
        private const int IMAGE_MAX = 2;
        private GameObject[] Search = new GameObject[(int)SERCH_DIR.MAX];
        /// <summary>
        /// Images found under each arrow, indexed as [direction, slot].
        /// </summary>
        private UnityEngine.UI.Image[,]    SearchImage = new UnityEngine.UI.Image[(int)SERCH_DIR.MAX,IMAGE_MAX];


        // 矢印の色
        private UnityEngine.Color normal_color = new UnityEngine.Color(1.0f,1.0f,1.0f,1.0f);
        /// <summary>
        /// Tint for a rare target; normal_color is opaque white.
        /// </summary>
        private UnityEngine.Color rare_color = new UnityEngine.Color(1.0f, 0.0f, 0.0f, 1.0f);
        public ActionUI_EnemyArrow()
        {
            mInit = false;
        }
        
        //--------------------------------------------------------------------------
        /**
        *  コルーチンセットアップ.
        */
        override protected IEnumerator CoroutineSetupData()
        {
            EndEnumerator wait = new EndEnumerator();
            while (mObj == null) {
                yield return wait;
            }

            // Binds the four arrow objects and their images, then sets mInit.
            SetUiBattleTimer(mObj);
            mInit = true;
            yield break;
        }

        //--------------------------------------------------------------------------
        /**
        *  セットアップ.
        */
        public void SetUiBattleTimer(GameObject rootObj)
        {
            // Each direction's object is found by a fixed path under Enemy_Search.
            Search[(int)SERCH_DIR.TOP]   = rootObj.transform.FindChild("UI_Layout_Battle/Enemy_Search/Search_Top").gameObject;
            Search[(int)SERCH_DIR.UNDER] = rootObj.transform.FindChild("UI_Layout_Battle/Enemy_Search/Search_Under").gameObject;
            Search[(int)SERCH_DIR.LEFT]  = rootObj.transform.FindChild("UI_Layout_Battle/Enemy_Search/Search_Left").gameObject;
            Search[(int)SERCH_DIR.RIGHT] = rootObj.transform.FindChild("UI_Layout_Battle/Enemy_Search/Search_Right").gameObject;
            
            for (int i = 0; i < (int)SERCH_DIR.MAX; i++ )
            {
                UnityEngine.UI.Image[] obj;
                
                // Images are collected before SetAllDispOFF below hides the arrows, because
                // GetComponentsInChildren skips inactive objects by default. The arrow's own
                // Image, if it has one, is included.
                obj = Search[i].GetComponentsInChildren<UnityEngine.UI.Image>();

                for (int j = 0; j < obj.Length; j++)
                {
                    SearchImage[i, j] = obj[j];
                }

            }
            // Every arrow starts hidden.
            SetAllDispOFF();
        }


        //--------------------------------------------------------------------------
        /**
        *  表示ON/OFF.
        */
        public void SetDisp(SERCH_DIR dir,bool isDisp,bool isRare)
        {
            // SetActive is called only when the state actually changes.
            if (Search[(int)dir].activeSelf != isDisp)
            {
                Search[(int)dir].SetActive(isDisp);
            }


            // 色を変更
            if (isDisp)
            {
                // The colour is applied again on every call that shows the arrow, so a target that
                // switches between rare and normal is picked up without hiding the arrow first.
                for (int i = 0; i < IMAGE_MAX; i++)
                {
                    if (isRare)
                    {
                        SearchImage[(int)dir,i].color = rare_color;
                    }
                    else
                    {
                        SearchImage[(int)dir, i].color = normal_color;
                    }
                }
            }
        }

        // 全部OFFに
        public void SetAllDispOFF()
        {
            // Hides all four arrows and leaves their colours as they were.
            for (int i = 0; i < (int)SERCH_DIR.MAX; i++ )
            {
                Search[i].SetActive(false);
            }
        }
    };

    //====================================================================================
    //
    // 仮想パッド
    //
    //====================================================================================
    [System.SerializableAttribute]    
    public class ActionUI_VirtualPad : ActionUI_Base
    {
        /// <summary>
        /// Pad root at UI_Layout_Battle/Pad, its Window child, which receives the touches, and the
        /// Touch_Pad knob inside that window.
        /// </summary>
        public GameObject mUiVirtualPadRoot;
        public GameObject mUiVirtualPadBody;
        public GameObject mUiVirtualPadWindow;

        public UnityEngine.Animator mAnimator;
        /// <summary>
        /// RectTransform of the knob. Its local position is the knob's offset within Window.
        /// </summary>
        public UnityEngine.RectTransform mRectTransform;

        /// <summary>
        /// True between a pointer-down and a pointer-up on Window.
        /// </summary>
        public bool mButtonPush = false;
        /// <summary>
        /// Set to BTN_REL_TIME on release and counted down in Update. CheckVirtualPadMove still
        /// reports movement while it is above zero.
        /// </summary>
        public float mReleaseBtnTime = 0f;
        /// <summary>
        /// Distance the knob moves back toward the origin on each update after the lever is
        /// released.
        /// </summary>
        public static readonly float PAD_RETURN_POW = 6.0f;
        /// <summary>
        /// Grace value after release, counted down by Time.deltaTime times the app's fps. At an fps
        /// of 60 with a 1/60 s frame, each update removes 1, so 2.0 lasts two updates.
        /// </summary>
        public static readonly float BTN_REL_TIME = 2.0f;

        public ActionUI_VirtualPad()
        {
            mInit = false;
            mButtonPush = false;
            mReleaseBtnTime = 0.0f;
        }
        //--------------------------------------------------------------------------
        /**
        *  コルーチンセットアップ.
        */
        override protected IEnumerator CoroutineSetupData()
        {
            EndEnumerator wait = new EndEnumerator();
            while (mObj == null) {
                yield return wait;
            }

            SetupUI(mObj);
            mInit = true;
            yield break;
        }

        //--------------------------------------------------------------------------
        /**
        *  セットアップ.
        */
        public void SetupUI(GameObject rootObj)
        {
            mUiVirtualPadRoot = rootObj.transform.FindChild("UI_Layout_Battle/Pad").gameObject;
            mUiVirtualPadBody = mUiVirtualPadRoot.transform.FindChild("Window/Touch_Pad").gameObject;
            mUiVirtualPadWindow = mUiVirtualPadRoot.transform.FindChild("Window").gameObject;

            mAnimator = mUiVirtualPadRoot.GetComponent<UnityEngine.Animator>();
            mRectTransform = mUiVirtualPadBody.GetComponent<RectTransform>();

            // Adds an EventTrigger to Window and gives it a fresh trigger list, so pointer-down
            // and pointer-up on the window drive mButtonPush and the release timer.
            EventTrigger trigger = mUiVirtualPadWindow.AddComponent<EventTrigger>();
            trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();

            var pointerDownTrigger = new EventTrigger.Entry();
            pointerDownTrigger.eventID = EventTriggerType.PointerDown;
            pointerDownTrigger.callback.AddListener((x) => {
                SetDownVirtualPadButton();
            });
            trigger.triggers.Add(pointerDownTrigger);

            var pointerUpTrigger = new EventTrigger.Entry();
            pointerUpTrigger.eventID = EventTriggerType.PointerUp;
            pointerUpTrigger.callback.AddListener((x) => {
                SetUpVirtualPadButton();
            });
            trigger.triggers.Add(pointerUpTrigger);

            // 設定縮尺の設定
            App.LocalSystem<ActionSystem>.Instance.ActSysUI.setConfigButtonOffset( mUiVirtualPadWindow, (int)GameConfig.ConfigBtnSize.PAD_BASE);

            InitParam();
        }

        //--------------------------------------------------------------------------
        /**
        *  初期化.
        */
        public void InitParam()
        {
            mButtonPush = false;
            mReleaseBtnTime = 0f;

        }

        //--------------------------------------------------------------------------
        /**
        *  Update.
        */
        override public void Update()
        {	
            if (!mInit) {
                return;
            }

            UpdateBattleVirtualPad();
        }

        //--------------------------------------------------------------------------
        /**
        *  バトル仮想パッドのアップデート.
        */
        public void UpdateBattleVirtualPad()
        {
            int chrNo = CharacterSystem.mPlayerNo;
            ActionSystem actSys = App.LocalSystem<ActionSystem>.Instance;
            CharacterCore core = actSys.GetChrCoreList()[chrNo];
            UnityEngine.AnimatorStateInfo rootStateInfo = mAnimator.GetCurrentAnimatorStateInfo(0);

            // While the pad is pressed, it fades in from Hide. Once released, it fades out only if
            // it is in Fade_IN, and the release timer counts down to zero.
            if (mButtonPush)
            {
                // 更新
                if (rootStateInfo.fullPathHash == Animator.StringToHash("Base Layer.Hide"))
                {
                    mAnimator.SetTrigger("Fade_IN");
                }
            }
            else
            {
                mReleaseBtnTime -= (Time.deltaTime * App.LocalSystem<AppSystem>.Instance.fps);

                if (mReleaseBtnTime <= 0f)
                {
                    mReleaseBtnTime = 0f;
                }
                if( rootStateInfo.fullPathHash == Animator.StringToHash("Base Layer.Fade_IN") )
                { 
                    mAnimator.SetTrigger("Fade_OUT");
                }
            }

            // The knob follows the first swipe only when the lever is moving and Utility.tstFLAG
            // reports false for 16u on mChrF; otherwise the knob springs back.
            if (core.mInput.mLeverMove && !Utility.tstFLAG(core.mChrF, 16u)) {
                float POS_LIMIT = 30.0f;
                UnityEngine.Vector2 pos = core.mPad.mSwipeWork[0].mDeltaPos;
                float size = pos.magnitude;
                // The offset keeps the swipe's direction, and its length is the smaller of 30 and
                // the swipe length truncated to a whole number. A delta of (40,0) puts the knob at
                // (30,0), a delta of (3,4) at (3,4), and a zero delta leaves it at the origin.
                if(POS_LIMIT> (long)size)
                {
                    POS_LIMIT = (long)size;
                }
                UnityEngine.Vector3 padPos = Vector3.zero;
                pos = pos.normalized;
                padPos.x = ( pos.x * POS_LIMIT );
                padPos.y = ( pos.y * POS_LIMIT );
                mRectTransform.transform.localPosition = padPos;
                
                PadCore.SwipeWork pad;
                // The anchor update returns a modified SwipeWork, which is written back so that
                // later reads of mSwipeWork[0] see the moved start point.
                pad = UpdateVirtualPadAnchor( core.mPad.mSwipeWork[0] );
                core.mPad.mSwipeWork[0] = pad;
            }
            else {
                UnityEngine.Vector3 padPos = mRectTransform.transform.localPosition;
                float fSqrLength = padPos.sqrMagnitude;
                // The knob steps back toward the origin by PAD_RETURN_POW and snaps to zero once
                // within that distance. From (20,0) it goes to 14, then 8, then 2, which is
                // snapped to 0.
                if (fSqrLength > float.Epsilon) {
                    // 徐々に戻す
                    UnityEngine.Vector3 norm = padPos.normalized;
                    padPos -= norm * PAD_RETURN_POW;
                    mRectTransform.transform.localPosition = padPos;

                    // ある程度近くなったら消す
                    float fDifStart = mRectTransform.localPosition.sqrMagnitude;
                    if (fDifStart < PAD_RETURN_POW*PAD_RETURN_POW) {
                        mRectTransform.transform.localPosition = Vector3.zero;
                    }
                }
                else {
                    mRectTransform.transform.localPosition = Vector3.zero;
                }
            }
        }

        /// <summary>
        /// Places the whole pad where the swipe started and drags that start toward the current
        /// touch once the swipe grows long. It returns the updated SwipeWork for the caller to
        /// store.
        /// </summary>
        public PadCore.SwipeWork UpdateVirtualPadAnchor( PadCore.SwipeWork aInfo )
        {
            // Without an Animator reference nothing changes, and the input is returned as it came
            // in.
            if( mAnimator )
            {
                // 固定表示の初期化
                Transform ancherTrans = mAnimator.transform.FindChild("Window");
                // Window's anchored position is forced to zero, so the pad's placement comes only
                // from the root's local position set below.
                if(ancherTrans)
                {
                    RectTransform rectTrans = ancherTrans.GetComponent<RectTransform>();
                    if(rectTrans)
                    {
                        rectTrans.anchoredPosition = new Vector2(0,0);
                    }
                }

                // 仮想パッドの移動の反転を求める
                Vector2 startPos = aInfo.mStartPos;             // 最初の位置
                // Converts the start point into an offset from the screen centre, then multiplies
                // it by screenSizeAdjust. On a 1000 by 800 screen, a start at (600,500) becomes
                // (100,100) before that factor.
                Vector3 pos = new Vector3( startPos.x, startPos.y, 0 );
                pos.x -= Screen.width/2;
                pos.y -= Screen.height/2;
                pos.z = 0;
                pos *= App.LocalSystem<AppSystem>.Instance.screenSizeAdjust;

                // スケールを求める
                float scale = 1.0f;
                // The scale of the pad root's grandparent is divided out on each axis, giving the
                // offset in that parent's unscaled units. The smaller of its x and y scales then
                // scales the move threshold.
                Transform parentTrans = mAnimator.transform.parent.transform.parent;
                if(parentTrans)
                {
                    RectTransform rectParentTrans = parentTrans.GetComponent<RectTransform>();
                    if(rectParentTrans)
                    {
                        float scaleX = ( 1.0f / rectParentTrans.localScale.x );
                        float scaleY = ( 1.0f / rectParentTrans.localScale.y );
                        pos.x *= scaleX;
                        pos.y *= scaleY;
                        scale = rectParentTrans.localScale.x;
                        if( scale > rectParentTrans.localScale.y )
                        {
                            scale = rectParentTrans.localScale.y;
                        }
                    }
                }

                // 配置変換に必要な設定値等
                float moveVal = (float)GameConfig.ConfigMoveVal.PAD_MOVE_BIG * scale;   //　移動値
                // Once the swipe's delta is longer than PAD_MOVE_BIG times that scale, the start
                // point moves up to 20 units toward the current touch on each call. MoveTowards
                // never moves past the target.
                float beforeLength = 20f;   // 移動させる間の距離

                float length = aInfo.mDeltaPos.magnitude;
                if (length > moveVal)
                {
                    // 指定のサイズ空いたら動かす
                    aInfo.mStartPos = Vector2.MoveTowards( aInfo.mStartPos, aInfo.mNowPos, beforeLength );
                }

                // The root is moved only when the swipe reports mMove. The position comes from the
                // start point before this call's MoveTowards, so the pad trails the moved start by
                // one update.
                if (aInfo.mMove == true)
                { 
                    // 位置の更新
                    mAnimator.transform.transform.localPosition = pos;
                }
            }

            return aInfo;
        }


        //--------------------------------------------------------------------------
        /**
        *  ボタンを押す.
        */
        public void SetDownVirtualPadButton()
        {
            // Called by the pointer-down listener on Window.
            mButtonPush = true;
        }
        //--------------------------------------------------------------------------
        /**
        *  ボタンを離す.
        */
        public void SetUpVirtualPadButton()
        {
            // Called by the pointer-up listener; starts the release grace period.
            mButtonPush = false;
            mReleaseBtnTime = BTN_REL_TIME;
        }


        //--------------------------------------------------------------------------
        /**
        *  仮想パッドの状態を確認.
        */
        public bool CheckVirtualPadMove()
        {
            // Returns true while the pad is pressed or while the release value is still above
            // zero. It returns false only once both have ended.
            if (!mButtonPush &&
               (mReleaseBtnTime <= 0f))
            {
                return false;
            }
            return true;
        }
    };

    //====================================================================================
    //
    // ピンポイントヒット数表示
    //
    //====================================================================================
    [System.SerializableAttribute]    
    public partial class ActionUI_PartsHit : ActionUI_Base
    {
        public GameObject mBasePartsHit;

        // HP : ATTR
        private int[,] AttrTypeData = new int[4,4]
        {
            {0, 0, 0, 0},
            {0, 0, 1, 2},
            {0, 2, 0, 1},
            {0, 1, 2, 0}
        };

        // UIコンポーネントリスト
        private List<PartsHitBody> mPartsHitUIObjList = new List<PartsHitBody>();
        /// <summary>
        /// mInit starts false, and the list of PartsHitBody entries starts empty.
        /// </summary>
        public ActionUI_PartsHit()
        {
            mInit = false;
            mPartsHitUIObjList.Clear();
        }
    };
}
