/*
 * Per-frame upkeep for a CharacterCore. counterUpdate ticks the character's timers down to zero,
 * combines cooldown buffs into the rate for the skill cooldown timers, runs or clears the status
 * timers depending on whether the character is dead, and ramps the damage gravity rate.
 * EffectUpdate keeps mBuffEftList, the looping status effects on the character, in step with
 * mStatus.mBuffList; it shows loops by a fixed priority and destroys any loop whose buff is gone.
 * BuffTrigerEffGenerate plays a one-shot effect and sound when a buff is applied. checkTakeon uses
 * the vertical speed and isFloor to decide whether the character has landed or is airborne, and
 * updates the jump and progress flags. Every effect is taken from the EffectSystem's shared
 * Substance when one exists for the name, and otherwise from this character's own mCmnAnimDirects.
 */
using UnityEngine;
using System.Collections.Generic;

//********************************************
//CharactorCore.Update処理分割クラス
//********************************************

public partial class CharacterCore : MonoBehaviour
{
    //反映先カウント更新
    private void counterUpdate()
    {
        // Elapsed time in frame units: DeltaTime multiplied by the app fps, so at 30 fps a 1/30 s
        // step gives 1.0. Most timers below count down by this amount.
        float fDt = DeltaTime * App.LocalSystem<AppSystem>.Instance.fps;

        // Each countdown runs only while it is positive and is clamped at zero, so an overshoot
        // never leaves a negative remainder. For example, 0.4 left minus a 1.0 step ends at 0, not
        // -0.6. Zero therefore means expired.
        if (mNDmgTimer > 0.0f)
        {
            mNDmgTimer -= fDt;
            if (mNDmgTimer < 0.0f) mNDmgTimer = 0.0f;
        }

        // Same clamped countdown as the timer above.
        if (mNTDownTimer > 0.0f)
        {
            mNTDownTimer -= fDt;
            if (mNTDownTimer < 0.0f) mNTDownTimer = 0.0f;
        }

        if (mNCliffTimer > 0.0f)
        {
            mNCliffTimer -= fDt;
            if (mNCliffTimer < 0.0f) mNCliffTimer = 0.0f;
        }

        // Unlike its neighbours, this timer scales DeltaTime by THROWFLOAT_LIMITHEIGHT instead of
        // by fps, so it runs on a different unit from fDt. Use that same unit wherever it is set.
        if (mBothSideGuardTimer > 0.0f)
        {
            mBothSideGuardTimer -= DeltaTime * THROWFLOAT_LIMITHEIGHT;
            if (mBothSideGuardTimer < 0.0f) mBothSideGuardTimer = 0.0f;
        }

        // Same clamped countdown in fDt units.
        if (mNAdvGTimer > 0.0f)
        {
            mNAdvGTimer -= fDt;
            if (mNAdvGTimer < 0.0f) mNAdvGTimer = 0.0f;
        }

        // mbDmgAir is only ever set here and never cleared in this method. Once the character is
        // seen jumping it stays true until other code resets it.
        if ((mPrgF & (uint)CoreProgFlag.CPF_JUMPING) != 0) mbDmgAir = true;

        // While CAF_ATOKU is set, mDmgTime grows every call, and mDmgAirTime grows only after
        // mbDmgAir has been raised. Both use the THROWFLOAT_LIMITHEIGHT scale rather than fDt.
        if ((mAnmF & (uint)CoreAnmFlag.CAF_ATOKU) != 0)
        {
            mDmgTime += DeltaTime * THROWFLOAT_LIMITHEIGHT;
            if (mbDmgAir) mDmgAirTime += DeltaTime * THROWFLOAT_LIMITHEIGHT;
        }

        // mJCancelOrder uses the same clamped countdown as the timers above.
        if (mJCancelOrder > 0.0f)
        {
            mJCancelOrder -= fDt;
            if (mJCancelOrder < 0.0f) mJCancelOrder = 0.0f;
        }

        // mHitTimer has no positive check: it is decremented on every call and then clamped, so it
        // stays at 0 once expired.
        mHitTimer -= fDt;
        if (mHitTimer < 0.0f) mHitTimer = 0.0f;

        // Base amount the skill cooldown timers advance this frame, before the cooldown buffs
        // below adjust it.
        float fAfdt = App.LocalSystem<AppSystem>.Instance.AppFrame * THROWFLOAT_LIMITHEIGHT;
        int nCurU = 0;

        //ここからバフ関連
        nCurU = 0;
        // nCurU and nCurD start at 0 and sum flat coefficients. nCurUP and nCurDOWN start at 100,
        // so with no percentage buffs the max and min searches below leave them at 100.
        int nCurD = 0;
        int nCurUP = 100;
        int nCurDOWN = 100;

        //アップバフ　減算値
        CheckBuff(ChrParam.BuffElement.eBuffType.CT_UP, -1, this, null, null, true, true);
        // Each loop reads mStatus.mBuffDrawer as the CheckBuff call just before it leaves it, so
        // every CheckBuff call must stay directly ahead of its own loop. Coefficients are
        // truncated to int before summing, so 12.7 and 5.2 add up to 17.
        for (int idx = 0; idx < mStatus.mBuffDrawer.Count; idx += 1)
        {
            nCurU += (int)mStatus.mBuffDrawer[idx].mBuffCoeff;
        }
        //ダウンバフ　減算値
        CheckBuff(ChrParam.BuffElement.eBuffType.CT_DOWN, -1, this, null, null, true, true);
        // Flat cooldown-down coefficients are summed the same way into nCurD.
        for (int idx = 0; idx < mStatus.mBuffDrawer.Count; idx += 1)
        {
            nCurD += (int)mStatus.mBuffDrawer[idx].mBuffCoeff;
        }
        //アップバフ　最大値
        CheckBuff(ChrParam.BuffElement.eBuffType.CT_UP_PER, -1, this, null, null, true, true);
        // Percentage ups do not stack: only the largest coefficient is kept, and only if it is
        // above 100. For example, 120 and 150 give 150, while a lone 80 leaves 100.
        for (int idx = 0; idx < mStatus.mBuffDrawer.Count; idx += 1)
        {
            if (nCurUP < (int)mStatus.mBuffDrawer[idx].mBuffCoeff)
            {
                nCurUP = (int)mStatus.mBuffDrawer[idx].mBuffCoeff;
            }
        }
        //ダウンバフ　最小値
        CheckBuff(ChrParam.BuffElement.eBuffType.CT_DOWN_PER, -1, this, null, null, true, true);
        // Percentage downs keep only the smallest coefficient below 100. For example, 90 and 70
        // give 70, while a lone 110 leaves 100.
        for (int idx = 0; idx < mStatus.mBuffDrawer.Count; idx += 1)
        {
            if (nCurDOWN > (int)mStatus.mBuffDrawer[idx].mBuffCoeff)
            {
                nCurDOWN = (int)mStatus.mBuffDrawer[idx].mBuffCoeff;
            }
        }

        // getResultBuffValue folds the four totals into the base advance. The result replaces
        // fAfdt, which from here on is passed only to updateCoolTimer; the ailment, general and
        // support timers still use the unbuffed fDt.
        float fTmpCurRate = getResultBuffValue(fAfdt, nCurU, nCurD, nCurUP, nCurDOWN, false);

        fAfdt = fTmpCurRate;

        //クールタイム関連
        if (!isDead())
        {
            // The Kenki release is updated only while the character is alive and no cut-in camera
            // is playing. When updateSkillPointKenki returns false, the release is ended here.
            if (tstKenkiRelease() && !App.LocalSystem<ActionSystem>.Instance.mbCutinCamPlay)
            {
                if( mStatus.updateSkillPointKenki(fDt, this) )
                {
                }
                else
                {
                    endKenkiRelease();
                }
            }
        }

        // UpdateBuff runs only when the action system reports a time-slow rate above zero for
        // index -1. At a rate of 0, buffs are not updated this frame.
        if (App.LocalSystem<ActionSystem>.Instance.getTimeSlowRate(-1) > 0.0f)
        {
            UpdateBuff();
        }

        // Living characters advance their ailment, general, cooldown and support cooldown timers,
        // and the cooldown timer also receives the current animation number (NONE when there is no
        // current animation). For dead characters, the ailment, general and cooldown timers are
        // destroyed instead.
        if (!isDead())
        {
            mStatus.updateAilmentTimer(fDt);
            mStatus.updateGeneralTimer(fDt);
            mStatus.updateCoolTimer(fAfdt, (int)((mCurrentAnim != null) ? mCurrentAnim.getAnimNo() : AnimBase.eANIMNO.NONE));
            mStatus.updateSupportCoolTimer(fDt);
        }
        else
        {
            mStatus.destroyAilmentTimer();
            mStatus.destroyGeneralTimer();
            mStatus.destroyCoolTimer();
        }


        //ダメージ重力関連
        if ((mAnmF & (uint)CoreAnmFlag.CAF_ATOKU) != 0)
        {
            //ダメージ中
            float fLimit = 10000.0f;
            // The damage frame counter stops growing once it reaches 10000 and is not advanced
            // while a cut-in camera plays. It counts in the same frame units as fDt.
            if (mDmgGravityFrame < fLimit)
            {
            	if ( !App.LocalSystem<ActionSystem>.Instance.mbCutinCamPlay)
            	{
					mDmgGravityFrame += DeltaTime * App.LocalSystem<AppSystem>.Instance.fps;
				}
            }

            float fStart = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mDmgGravity.mDmgGravityStartFrame;
            // Past the configured start frame, the gravity rate drops by mDmgGravityAddRate on
            // every call, without time scaling, for as long as the damage state lasts. For
            // example, with start 10 and add rate 0.5, the first call with the counter above 10
            // gives -0.5 and the next gives -1.0.
            if (mDmgGravityFrame > fStart)
            {
                float fRateCof = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mDmgGravity.mDmgGravityAddRate;
                mDmgGravityRate -= fRateCof;
            }
        }
        else
        {
            //ダメージ中じゃない
            mDmgGravityFrame = 0.0f;
            // Leaving the damage state resets both the counter and the rate, so the next damage
            // starts the ramp from zero.
            mDmgGravityRate = 0.0f;
        }
    }

    //エフェクト関連
    private void EffectUpdate()
    {
        // Only buff loop effects are maintained here.
        EffectUpdateBuff();
    }

    //バフループ
    private void EffectUpdateBuff()
    {
        //要望
        ChrParam.BuffElement curBuff = null;
        // First pass: for each non-passive buff, decide whether it should take over a displayed
        // loop effect.
        for (int bIdx = 0; bIdx < mStatus.mBuffList.Count; bIdx += 1)
        {
            curBuff = mStatus.mBuffList[bIdx];
            if (curBuff.mIsPassiveBuff)
            {
                continue;
            }

            bool bRefreshLoop = false;
            BuffEffect pDel = null; //置き換え

            bool bOveride = false;
            // When loops already exist, this buff gets an effect only if CheckBuffLoopEffOveride
            // says it outranks one of them, and that loop becomes pDel. If no loop is outranked,
            // bOveride ends false and nothing is spawned for this buff.
            if (mBuffEftList != null && mBuffEftList.Count > 0)
            {
                foreach (BuffEffect eBuff in mBuffEftList)
                {
                    bOveride = CheckBuffLoopEffOveride(eBuff.mType, curBuff.mBuffType);
                    if (bOveride)
                    {
                        pDel = eBuff;
                        bRefreshLoop = true;
                        break;
                    }
                }
            }
            else
            {
                // With nothing shown yet, bRefreshLoop stays false, so the effect is appended
                // rather than swapped.
                bOveride = true;
            }

            //出現
            if (bOveride)
            {
                // The switch below leaves eff null for any buff type that has no loop effect, so
                // such buffs never add an entry.
                if (!bRefreshLoop || pDel != null)
                {
                    GameObject eff = null;
                    switch (curBuff.mBuffType)
                    {
                        //リジェネ
                        case ChrParam.BuffElement.eBuffType.RIJENE:
                            CmnAnimDirects.Substance substance1 = null;
                            // Prefer the EffectSystem's shared Substance, looked up by the
                            // effect's name. Fall back to this character's own mCmnAnimDirects
                            // entry when the system or the lookup yields null. Every case below
                            // follows this pattern.
                            if (App.LocalSystem<EffectSystem>.Instance != null)
                            {
                                substance1 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffRegeneLoop.Name);
                            }

                            if (substance1 != null)
                            {
                                eff = requestEftFromParam(substance1.mEftBuffRegeneLoop);
                            }
                            else
                            {
                                eff = requestEftFromParam(mCmnAnimDirects.mEftBuffRegeneLoop);
                            }
                            break;

                        //ポイズン
                        case ChrParam.BuffElement.eBuffType.POISON:
                            CmnAnimDirects.Substance substance2 = null;
                            if (App.LocalSystem<EffectSystem>.Instance != null)
                            {
                                substance2 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffPoisonLoop.Name);
                            }

                            if (substance2 != null)
                            {
                                eff = requestEftFromParam(substance2.mEftBuffPoisonLoop);
                            }
                            else
                            {
                                eff = requestEftFromParam(mCmnAnimDirects.mEftBuffPoisonLoop);
                            }
                            break;

                        //バーン
                        case ChrParam.BuffElement.eBuffType.BURN:
                            CmnAnimDirects.Substance substance3 = null;
                            if (App.LocalSystem<EffectSystem>.Instance != null)
                            {
                                substance3 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffBurnLoop.Name);
                            }

                            if (substance3 != null)
                            {
                                eff = requestEftFromParam(substance3.mEftBuffBurnLoop);
                            }
                            else
                            {
                                eff = requestEftFromParam(mCmnAnimDirects.mEftBuffBurnLoop);
                            }
                            break;

                        //スタン
                        case ChrParam.BuffElement.eBuffType.FAINT:
                            CmnAnimDirects.Substance substance4 = null;
                            if (App.LocalSystem<EffectSystem>.Instance != null)
                            {
                                substance4 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffStunLoop.Name);
                            }

                            if (substance4 != null)
                            {
                                eff = requestEftFromParam(substance4.mEftBuffStunLoop);
                            }
                            else
                            {
                                eff = requestEftFromParam(mCmnAnimDirects.mEftBuffStunLoop);
                            }
                            break;

                        //必殺技Seal
                        case ChrParam.BuffElement.eBuffType.SEAL_SPATK:
                            CmnAnimDirects.Substance substance5 = null;
                            if (App.LocalSystem<EffectSystem>.Instance != null)
                            {
                                substance5 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffSealSpatkLoop.Name);
                            }

                            if (substance5 != null)
                            {
                                eff = requestEftFromParam(substance5.mEftBuffSealSpatkLoop);
                            }
                            else
                            {
                                eff = requestEftFromParam(mCmnAnimDirects.mEftBuffSealSpatkLoop);
                            }
                            break;

                        //サポートSeal
                        case ChrParam.BuffElement.eBuffType.SEAL_SUPPORT:
                            CmnAnimDirects.Substance substance6 = null;
                            if (App.LocalSystem<EffectSystem>.Instance != null)
                            {
                                substance6 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffSealSupportLoop.Name);
                            }

                            if (substance6 != null)
                            {
                                eff = requestEftFromParam(substance6.mEftBuffSealSupportLoop);
                            }
                            else
                            {
                                eff = requestEftFromParam(mCmnAnimDirects.mEftBuffSealSupportLoop);
                            }
                            break;
                    }

                    // On a takeover, the outranked loop is destroyed and removed before the new
                    // one is added, so one loop replaces another. For example, with a regen loop
                    // shown, a poison buff destroys it and adds the poison loop.
                    if (bRefreshLoop)
                    {
                        //置き換えデータ削除
                        if (pDel != null)
                        {
                            Destroy(pDel.mEft);
                            pDel.mEft = null;
                            mBuffEftList.Remove(pDel);
                        }

                        //新データ作成
                        if (eff != null)
                        {
                            mBuffEftList.Add(new BuffEffect(curBuff.mBuffType, eff));
                        }
                    }
                    else
                    {
                        // The list is created on the first loop effect. An entry is added only
                        // when an effect object was actually spawned, so entries added here always
                        // hold a non-null mEft.
                        if (mBuffEftList == null)
                        {
                            mBuffEftList = new List<BuffEffect>();
                        }
                        if (eff != null)
                        {
                            mBuffEftList.Add(new BuffEffect(curBuff.mBuffType, eff));
                        }
                    }
                }
            }
        }

        //バフクリア分削除
        if (mBuffEftList != null)
        {
            // Second pass: loops whose type no longer matches any non-passive buff are gathered
            // into a separate list and removed afterwards, because removing from mBuffEftList
            // inside its own foreach would throw. Once the shown loop is cleared, the next call
            // finds the list empty and shows a remaining buff. For example, when stun ends while
            // poison lasts, the poison loop appears one call later.
            List<BuffEffect> deleteEffectList = null;
            foreach (BuffEffect eBuff in mBuffEftList)
            {
                bool bLive = false;
                for (int bIdx = 0; bIdx < mStatus.mBuffList.Count; bIdx += 1)
                {
                    curBuff = mStatus.mBuffList[bIdx];
                    if (curBuff.mIsPassiveBuff)
                    {
                        continue;
                    }

                    if (eBuff.mType == curBuff.mBuffType)
                    {
                        bLive = true;
                        break;
                    }
                }
                if (!bLive)
                {
                    if (deleteEffectList == null)
                    {
                        deleteEffectList = new List<BuffEffect>();
                    }
                    deleteEffectList.Add(eBuff);
                }
            }

            if (deleteEffectList != null)
            {
                foreach (BuffEffect eBuff in deleteEffectList)
                {
                    // Each removed loop's GameObject is destroyed and its reference nulled before
                    // the entry leaves the list.
                    Destroy(eBuff.mEft);
                    eBuff.mEft = null;
                    mBuffEftList.Remove(eBuff);
                }
            }
        }
    }

    //バフループ描画設定（自己バフスキル変更時）
    public void DispSetBuffLoopEft(bool disp)
    {
        // Shows or hides every tracked loop effect without destroying it, so EffectUpdateBuff
        // keeps managing the same objects. A null list makes this a no-op.
        if (mBuffEftList != null)
        {
            if (disp)
            {
                for (int eIdx = 0; eIdx < mBuffEftList.Count; eIdx += 1)
                {
                    // Entries are added in EffectUpdateBuff only with a spawned effect, so mEft is
                    // expected to be set here.
                    mBuffEftList[eIdx].mEft.SetActive(true);
                }
            }
            else
            {
                for (int eIdx = 0; eIdx < mBuffEftList.Count; eIdx += 1)
                {
                    mBuffEftList[eIdx].mEft.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Returns true when checkBuffType outranks the loop currently shown as nowBuffType. The
    /// ranking, highest first, is FAINT, then POISON and BURN, then SEAL_SPATK and SEAL_SUPPORT,
    /// then RIJENE. Equal ranks never replace each other (BURN does not replace POISON), and FAINT
    /// is never replaced.
    /// </summary>
    private bool CheckBuffLoopEffOveride(ChrParam.BuffElement.eBuffType nowBuffType, ChrParam.BuffElement.eBuffType checkBuffType)
    {
        if (nowBuffType == ChrParam.BuffElement.eBuffType.FAINT)
        {
            return false;
        }
        else if (nowBuffType == ChrParam.BuffElement.eBuffType.POISON
             || nowBuffType == ChrParam.BuffElement.eBuffType.BURN)
        {
            if (checkBuffType == ChrParam.BuffElement.eBuffType.FAINT)
            {
                return true;
            }
        }
        else if (nowBuffType == ChrParam.BuffElement.eBuffType.SEAL_SPATK 
            || nowBuffType == ChrParam.BuffElement.eBuffType.SEAL_SUPPORT)
        {
            if (checkBuffType == ChrParam.BuffElement.eBuffType.FAINT
                || checkBuffType == ChrParam.BuffElement.eBuffType.POISON
                || checkBuffType == ChrParam.BuffElement.eBuffType.BURN)
            {
                return true;
            }
        }
        else if (nowBuffType == ChrParam.BuffElement.eBuffType.RIJENE)
        {
            if (checkBuffType == ChrParam.BuffElement.eBuffType.FAINT
                || checkBuffType == ChrParam.BuffElement.eBuffType.POISON
                || checkBuffType == ChrParam.BuffElement.eBuffType.BURN
                || checkBuffType == ChrParam.BuffElement.eBuffType.SEAL_SPATK
                || checkBuffType == ChrParam.BuffElement.eBuffType.SEAL_SUPPORT)
            {
                return true;
            }
        }
        // Any other shown type, or a checkBuffType that does not outrank it, leaves the current
        // loop in place.
        return false;
    }

	//バトル開始時のバフも調整
	public void BuffTrigerEffGenerate(ChrParam.BuffElement.eBuffType buffType)
    {
        // A character under forced retreat gets no trigger effect or sound.
        if (Utility.tstFLAG(mChrF, CChrComInfo.CHRF_FORCED_RETREAT))
        {
            return;
        }

        // Plays a one-shot effect and a sound for the applied buff type. The spawned object is not
        // kept, unlike the loop effects in mBuffEftList. Percentage and flat variants share one
        // effect, and each group uses the Substance lookup with a fallback to mCmnAnimDirects.
        switch (buffType)
        {
            case ChrParam.BuffElement.eBuffType.ATK_UP:
            case ChrParam.BuffElement.eBuffType.CRI_UP:
            case ChrParam.BuffElement.eBuffType.ATK_UP_PER:
            case ChrParam.BuffElement.eBuffType.CRI_UP_PER:
                CmnAnimDirects.Substance substance1 = null;
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance1 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffAtkUp.Name);
                }

                if (substance1 != null)
                {
                    requestEftFromParam(substance1.mEftBuffAtkUp);
                }
                else
                {
                    requestEftFromParam(mCmnAnimDirects.mEftBuffAtkUp);
                }
                // Up groups play the buff sound, down groups the debuff sound, and recovery groups
                // the heal sound.
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Eft_Buff");

                break;

            case ChrParam.BuffElement.eBuffType.DEF_UP:
            case ChrParam.BuffElement.eBuffType.DEF_UP_PER:
                CmnAnimDirects.Substance substance2 = null;
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance2 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffDefUp.Name);
                }

                if (substance2 != null)
                {
                    requestEftFromParam(substance2.mEftBuffDefUp);
                }
                else
                {
                    requestEftFromParam(mCmnAnimDirects.mEftBuffDefUp);
                }
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Eft_Buff");

                break;

            case ChrParam.BuffElement.eBuffType.MOV_UP:
            case ChrParam.BuffElement.eBuffType.GAU_UP:
            case ChrParam.BuffElement.eBuffType.REL_TIME_UP:
            case ChrParam.BuffElement.eBuffType.MOV_UP_PER:
            case ChrParam.BuffElement.eBuffType.GAU_UP_PER:
            case ChrParam.BuffElement.eBuffType.REL_TIME_UP_PER:
                CmnAnimDirects.Substance substance3 = null;
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance3 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffSpdUpMove.Name);
                }

                if (substance3 != null)
                {
                    requestEftFromParam(substance3.mEftBuffSpdUpMove);
                }
                else
                {
                    requestEftFromParam(mCmnAnimDirects.mEftBuffSpdUpMove);
                }
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Eft_Buff");

                break;

            case ChrParam.BuffElement.eBuffType.CT_UP:
            case ChrParam.BuffElement.eBuffType.CT_UP_PER:
                CmnAnimDirects.Substance substance4 = null;
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance4 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffCtUp.Name);
                }

                if (substance4 != null)
                {
                    requestEftFromParam(substance4.mEftBuffCtUp);
                }
                else
                {
                    requestEftFromParam(mCmnAnimDirects.mEftBuffCtUp);
                }
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Eft_Buff");

                break;

            case ChrParam.BuffElement.eBuffType.ATK_DOWN:
            case ChrParam.BuffElement.eBuffType.CRI_DOWN:
            case ChrParam.BuffElement.eBuffType.ATK_DOWN_PER:
            case ChrParam.BuffElement.eBuffType.CRI_DOWN_PER:
            // INVALID_SUPERARMOR is grouped with the attack-down debuffs and shares their effect
            // and sound.
            case ChrParam.BuffElement.eBuffType.INVALID_SUPERARMOR:
                CmnAnimDirects.Substance substance5 = null;
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance5 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffAtkDown.Name);
                }

                if (substance5 != null)
                {
                    requestEftFromParam(substance5.mEftBuffAtkDown);
                }
                else
                {
                    requestEftFromParam(mCmnAnimDirects.mEftBuffAtkDown);
                }
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Eft_DeBuff");

                break;

            case ChrParam.BuffElement.eBuffType.DEF_DOWN:
            case ChrParam.BuffElement.eBuffType.DEF_DOWN_PER:
                CmnAnimDirects.Substance substance6 = null;
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance6 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffDefDown.Name);
                }

                if (substance6 != null)
                {
                    requestEftFromParam(substance6.mEftBuffDefDown);
                }
                else
                {
                    requestEftFromParam(mCmnAnimDirects.mEftBuffDefDown);
                }
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Eft_DeBuff");

                break;

            case ChrParam.BuffElement.eBuffType.MOV_DOWN:
            case ChrParam.BuffElement.eBuffType.GAU_DOWN:
            case ChrParam.BuffElement.eBuffType.REL_TIME_DOWN:
            case ChrParam.BuffElement.eBuffType.MOV_DOWN_PER:
            case ChrParam.BuffElement.eBuffType.GAU_DOWN_PER:
            case ChrParam.BuffElement.eBuffType.REL_TIME_DOWN_PER:
                CmnAnimDirects.Substance substance7 = null;
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance7 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffSpdDownMove.Name);
                }

                if (substance7 != null)
                {
                    requestEftFromParam(substance7.mEftBuffSpdDownMove);
                }
                else
                {
                    requestEftFromParam(mCmnAnimDirects.mEftBuffSpdDownMove);
                }
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Eft_DeBuff");

                break;

            case ChrParam.BuffElement.eBuffType.CT_DOWN:
            case ChrParam.BuffElement.eBuffType.CT_DOWN_PER:
                CmnAnimDirects.Substance substance8 = null;
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance8 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffCtDown.Name);
                }

                if (substance8 != null)
                {
                    requestEftFromParam(substance8.mEftBuffCtDown);
                }
                else
                {
                    requestEftFromParam(mCmnAnimDirects.mEftBuffCtDown);
                }
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Eft_DeBuff");

                break;

            case ChrParam.BuffElement.eBuffType.HP_RECOVERY:
            case ChrParam.BuffElement.eBuffType.REVIVAL:
                CmnAnimDirects.Substance substance9 = null;
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance9 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffLifeRecovery.Name);
                }

                if (substance9 != null)
                {
                    requestEftFromParam(substance9.mEftBuffLifeRecovery);
                }
                else
                {
                    requestEftFromParam(mCmnAnimDirects.mEftBuffLifeRecovery);
                }
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Eft_Heal");

                break;

            case ChrParam.BuffElement.eBuffType.GAUGE_RECOVERY:
                CmnAnimDirects.Substance substance10 = null;
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance10 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffSpRecovery.Name);
                }

                if (substance10 != null)
                {
                    requestEftFromParam(substance10.mEftBuffSpRecovery);
                }
                else
                {
                    requestEftFromParam(mCmnAnimDirects.mEftBuffSpRecovery);
                }
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Eft_Heal");

                break;

            case ChrParam.BuffElement.eBuffType.FAINT_RECOVERY:
            case ChrParam.BuffElement.eBuffType.SPATK_RECOVERY:
            case ChrParam.BuffElement.eBuffType.SUPPORT_RECOVERY:
                CmnAnimDirects.Substance substance11 = null;
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance11 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffFaintSealRecovery.Name);
                }

                if (substance11 != null)
                {
                    requestEftFromParam(substance11.mEftBuffFaintSealRecovery);
                }
                else
                {
                    requestEftFromParam(mCmnAnimDirects.mEftBuffFaintSealRecovery);
                }
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Eft_Heal");

                break;

            case ChrParam.BuffElement.eBuffType.RIJENE:
                CmnAnimDirects.Substance substance12 = null;
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance12 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffRegene.Name);
                }

                if (substance12 != null)
                {
                    requestEftFromParam(substance12.mEftBuffRegene);
                }
                else
                {
                    requestEftFromParam(mCmnAnimDirects.mEftBuffRegene);
                }
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Eft_Heal");

                break;

            // Stun plays only its sound here. Its visual comes from the stun loop that
            // EffectUpdateBuff spawns.
            case ChrParam.BuffElement.eBuffType.FAINT:
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Eft_Stun");
                break;

            //要望
            case ChrParam.BuffElement.eBuffType.POISON:
                CmnAnimDirects.Substance substance13 = null;
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance13 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffPoison.Name);
                }

                if (substance13 != null)
                {
                    requestEftFromParam(substance13.mEftBuffPoison);
                }
                else
                {
                    requestEftFromParam(mCmnAnimDirects.mEftBuffPoison);
                }
                // Poison and burn each have their own sound, unlike the grouped debuffs.
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Eft_Poison");
                break;
            //要望
            case ChrParam.BuffElement.eBuffType.BURN:
                CmnAnimDirects.Substance substance14 = null;
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance14 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffBurn.Name);
                }

                if (substance14 != null)
                {
                    requestEftFromParam(substance14.mEftBuffBurn);
                }
                else
                {
                    requestEftFromParam(mCmnAnimDirects.mEftBuffBurn);
                }
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Eft_Burn");
                break;
            case ChrParam.BuffElement.eBuffType.SEAL_SPATK:
                CmnAnimDirects.Substance substance15 = null;
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance15 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffSealSpatk.Name);
                }

                if (substance15 != null)
                {
                    requestEftFromParam(substance15.mEftBuffSealSpatk);
                }
                else
                {
                    requestEftFromParam(mCmnAnimDirects.mEftBuffSealSpatk);
                }
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Eft_DeBuff");

                break;

            case ChrParam.BuffElement.eBuffType.SEAL_SUPPORT:
                CmnAnimDirects.Substance substance16 = null;
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance16 = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(mCmnAnimDirects.mEftBuffSealSupport.Name);
                }

                if (substance16 != null)
                {
                    requestEftFromParam(substance16.mEftBuffSealSupport);
                }
                else
                {
                    requestEftFromParam(mCmnAnimDirects.mEftBuffSealSupport);
                }
                App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Eft_DeBuff");

                break;
            // Any type not listed produces neither an effect nor a sound.
            default:
                break;
        }
    }

    //チャージ状態の管理
    public void ChargedDispControl()
    {
        //プレファブ管理のみに移管
    }

    /// <summary>
    /// Stores the requested stiffness mode, clears the previous result, and loads the landing
    /// stiffness duration from the jump parameters. The long-jump value is used only in LONG fight
    /// distance mode.
    /// </summary>
    public void setTakeOnStiff(ChrDefine.eSTIFF nMode)
    {
        mStiffWait = nMode;
        mStiffWaitRes = ChrDefine.eSTIFF.NONE;

        if(FightDistMode == eFightDistMode.LONG)
        {
            mStiffTakeOn = mStatus.Param.mJumpParam.mLongJumpStiff;
        }
        else
        {
            mStiffTakeOn = mStatus.Param.mJumpParam.mJumpStiff;
        }
    }

    public void setTakeOnStiffTime(float stiff_time)
    {
        // Values of -1 or less are ignored and leave mStiffTakeOn unchanged. For example, -1 keeps
        // the current stiffness, while 0 sets it to 0.
        if (stiff_time <= -1.0f) return;

        mStiffTakeOn = stiff_time;
    }

    public bool checkFly()
    {
        bool bChange = false;
        return bChange;
    }

    //ためた瞬間
    public bool isHoldEft()
    {
        // Returns true once either attack's hold counter reaches a third of its configured hold
        // frame. A hold frame of 0 or less disables that attack's check. For example, with
        // mAttackAHoldFrame 30 the threshold is 10, so a hold of 10 or more returns true.
        bool bHold = false;

        //Aはエフェクトと溜まったタイミング
        if (mStatus.mAttackAHold >= (mStatus.Param.mChargeParam.mAttackAHoldFrame / 3.0f) && mStatus.Param.mChargeParam.mAttackAHoldFrame > 0.0f)
        {
            bHold = true;
        }

        //Bはエフェクトと溜まったタイミング
        if (mStatus.mAttackBHold >= (mStatus.Param.mChargeParam.mAttackBHoldFrame / 3.0f) && mStatus.Param.mChargeParam.mAttackBHoldFrame > 0.0f)
        {
            bHold = true;
        }

        return bHold;
    }

    //接地判定
    void checkTakeon()
    {
        // Landing checks are skipped while the position is being saved, during the DEMO animation,
        // and while CEF_MOVE_STOP is set, so jump flags stay as they are in those states.
        if (isSavePosition)
        {
            return;
        }

        if (mAnmNoTakeon == (int)AnimBase.eANIMNO.DEMO)
        {
            return;
        }

        //DOWN値も加味する。
        if ((mEtcF & (uint)CoreEtcFlag.CEF_MOVE_STOP) != 0)
        {
            //何もしない
            return;
        }

        // The character's own vertical speed plus the other vertical speed is what gets tested
        // against the floor.
        float afY = this.mYSpd + mOtherYSpd;
        float dY = 0.0f;
        bool bLand = this.isFloor(afY, ref dY);

        if (bLand)
        {
            //着地演出中
            mEtcF |= (uint)CoreEtcFlag.CEF_LAND_EFFECT;

            // The landing effect flag follows floor contact alone. The jump state resets only when
            // the character has not risen since mPosOld, is moving down (or, while CAF_ATOKU is
            // set, has near-zero speed), and CPF_JUMPING is set. Touching the floor without
            // jumping changes nothing else.
            Vector3 pos = this.transform.position;
            if (pos.y <= mPosOld.y)
            {
                if (afY < 0.0f
                    || (((mAnmF & (uint)CoreAnmFlag.CAF_ATOKU) != 0) && afY < 0.0001f))
                {
                    if ((mPrgF & (uint)CoreProgFlag.CPF_JUMPING) != 0)
                    {
                        // If the jump carried horizontal speed, it is merged into the inertia
                        // motion so the character keeps moving in the jump direction after
                        // landing.
                        if (Mathf.Abs(this.mJSpd) > 0.0001f)
                        {//ジャンプにキー入れがあったとき再度着地するまでの横速度は着地した方にキー入れがあるように変化
                            // With no inertia speed, the jump direction and speed are copied and a
                            // deceleration of a tenth of the speed is applied. For example, mJSpd
                            // 2 gives mISpd 2 and mIAcl -0.2.
                            if (Mathf.Abs(this.mISpd) < 0.0001f)
                            {
                                this.mIDir = mJDir;
                                this.mISpd = mJSpd;
                                this.mIAcl = -this.mJSpd * 0.1f;
                            }
                            else
                            {
                                // When the inertia and jump directions differ by less than
                                // 0.5235988, the speeds add; otherwise the jump speed is
                                // subtracted. For example, mISpd 1 and mJSpd 3 in differing
                                // directions give -2.
                                if (Mathf.Abs(this.mIDir - this.mJDir) < 0.5235988f)
                                {
                                    this.mISpd += mJSpd;
                                }
                                else
                                {
                                    this.mISpd -= mJSpd;
                                }
                                // The acceleration is then forced to oppose the sign of the speed,
                                // or set to zero when the speed is near zero. In the example
                                // above, an mIAcl of -0.1 flips to 0.1 against a speed of -2.
                                if (mISpd > 0.0001f && mIAcl > 0.0001f)
                                {
                                    mIAcl *= -1.0f;
                                }
                                else if (mISpd < -0.0001f && mIAcl < -0.0001f)
                                {
                                    mIAcl *= -1.0f;
                                }
                                else if (Mathf.Abs(mISpd) < 0.0001f)
                                {
                                    mIAcl = 0.0f;
                                }
                            }
                        }
                        // Landing clears all vertical motion, marks the character as on the ground
                        // and drops the jump-related progress flags, so the next frame starts
                        // grounded.
                        mJSpd = mYSpd = mYAcl = mvInfluence.y = 0.0f;
                        mOtherYSpd = mOtherYAcl = 0.0f;
                        mPrgF |= (uint)CoreProgFlag.CPF_TAKEON;
                        mPrgF &= ~(uint)(CoreProgFlag.CPF_JUMPING | CoreProgFlag.CPF_JUMP_ORDER | CoreProgFlag.CPF_VIBS_STICK);
 
                        mEtcF &= ~(uint)CoreEtcFlag.CEF_JUMP_EFFECT;
                        // Each landing also raises CEF2_BUFF_INIT_FLG and clears the jump effect
                        // flag.
                        mEt2F |= (uint)CoreEt2Flag.CEF2_BUFF_INIT_FLG;

                        //ジャンプ本数再装填
                        mJumpCount = 0;
                        // Jump and air dash counts return to zero and the air-related flags are
                        // reset, so the full set of air actions is available again.
                        mAirDashCount = 0;
                        mbThroughJump = true;
                        mbWallThrough = false;
                        mbFly = false;

                        // The air play state and the special attack command are cleared, and
                        // CEF2_JUMPRENDO is dropped on landing.
                        this.resetAirPlay();

                        //必殺技関連
                        this.mCmdSPAtk.clear();
                        mEt2F &= ~(uint)CoreEt2Flag.CEF2_JUMPRENDO;
                    }
                }
            }
        }
        else
        {
            //着地演出中
            mEtcF &= ~(uint)CoreEtcFlag.CEF_LAND_EFFECT;

            // Off the floor the character is airborne: the land effect and jump end flags are
            // cleared, CPF_JUMPING is set and CPF_FALLING is cleared on every such call.
            mAnmF &= ~(uint)CoreAnmFlag.CAF_JUMP_END;

            //ジャンプしてますねフラグ
            mPrgF |= (uint)CoreProgFlag.CPF_JUMPING;

            //上に上がる？
            mPrgF &= ~(uint)CoreProgFlag.CPF_FALLING;

            // CPF_DESCENDING is set only when the character has not risen since mPosOld and its
            // combined vertical speed is below 0.0001. Rising, or an upward speed, clears it.
            if (this.transform.position.y <= mPosOld.y && afY < 0.0001)
            {
                mPrgF |= (uint)CoreProgFlag.CPF_DESCENDING;
            }
            else
            {
                mPrgF &= ~(uint)CoreProgFlag.CPF_DESCENDING;
            }
        }

    }

}
