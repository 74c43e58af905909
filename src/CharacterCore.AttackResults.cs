/*
 * Applies one landed attack from this character to a target CharacterCore (ChrT), with a shared
 * AtkWork record carried by ref through the steps. atkExecHit handles a clean hit, atkExecGuard
 * handles a guarded one and atkExecThrow handles a grab. Each of them writes flags, power, gauge
 * and effect IDs into Work and motion values onto the target. atkExecAfter then reads Work: it
 * subtracts life, grants gauge, copies Work.mDmgF and Work.mPrgFT onto the target and Work.mPrgF
 * onto this attacker, and spawns effects, so it relies on those fields already being filled.
 * checkGuardCondition reads only this character's own flags.
 */
using App;
using System;
using UnityEngine;

/// <summary>
/// プレイヤー操作可能なキャラクター.
/// </summary>
public partial class CharacterCore : MonoBehaviour
{
    //--------------------------------------------------------------------------------------------
    /// <summary>
    /// アタック変数を反映する.
    /// プレイヤーの場合のみ呼ばれる.
    /// 敵は予メイン通信で送られてくる.
    /// </summary>
    private void atkExecHit(AtkCtrl atkCtrl, ChrParam.AtkParam atkParam, ref CharacterCore ChrT, ref AtkWork Work)
    {
        //------------------------------
        // ヒット情報をセット.
        Work.mbHit	= true;

        // やられ側フラグをセット.
        Utility.orFLAG(ref Work.mPrgF, 0x00000030);

        // 攻撃側フラグをセット.
        Utility.orFLAG(ref Work.mPrgFT, 0x00000080);

        // 行動不可をクリア.
        Utility.clrFLAG(ref ChrT.mNo2F, 0x00001000);

        // エフェクトはプレイヤーのデータから.
        Work.mEft		= atkParam.EftId_H;
        // These hit-variant effect IDs are what atkExecAfter passes to reqHit, unless a guard
        // break or just guard replaces the main effect.
        Work.mEftSub	= atkParam.EftIdSub_H;

        // ヒットチャー情報.
        ChrT.mLastAttacker	= this.mUniqueId;	//!< 攻撃者IDをセット

        // Only a positive GaugeRate2 overrides the combo gauge rate; zero or a negative value
        // keeps whatever Work already held.
        if (atkCtrl.GaugeRate2 > 0.0f)
            Work.mConboGaugeRate	= atkCtrl.GaugeRate2;

        // ゲージ設定調整
        Work.mGauge	*= this.mStatus.Param.mGaugeParam.mHitGaugeRate;
        // Both multipliers come from the attacker's own gauge parameters, not the target's; for
        // example an mGauge of 10 with an mHitGaugeRate of 1.5 becomes 15.
        Work.mGaugeT*= this.mStatus.Param.mGaugeParam.mHitGaugeRateT;

        // The target's combo state is reset before culcPower runs, so the damage calculation sees
        // the reset state.
        ChrT.resetComboCount(null, true);		// 被攻撃をリセット.

        // ↑ここまで共通.
        //------------------------------
        // ダメージ.
        culcPower(atkCtrl, atkParam, ref ChrT, ref Work);

        // ここから先はゲームが使う為.

        // 通信プレイ かつ 自分の攻撃でない場合は処理を行わない
        if(GameInformation.isOnline() && this.mNet != null && ChrT.mUniqueId != CharacterSystem.mPlayerNo && !isCPU())
        {
            // Online, when this has a network object, the target is not the local player and this
            // is not a CPU, only the shared part above and culcPower run. Chance time, air, bound,
            // stiffness and damage movement are then left untouched on the target.
            return;
        }

        //
        // 一定確率でチャンスタイムになる.
        //
        if (ChrT.isChanseTime())
        {
            // The chance-time bonus goes to the attacker's gauge (this), rounded to a whole
            // number.
            Utility.orFLAG(ref ChrT.mPr2F, 0x00000010);	// チャンスタイム.
            mStatus.addSkillPointKenki(Mathf.Round(ActionSystem.Instance.mGameParameter.mKenkiGaugeAddSetting.mChanceTime), this);
        }

        // メテオモード.
        if(ChrT.mDmgSta == AtkCtrl.eDMGSTA.METEOR)
        {
            // Meteor uses fixed constants instead of the attack's air parameters, and it does not
            // touch mAirTime's save copies, which are set below for every case.
            ChrT.mAirTime		= METEOR_TIME;
            ChrT.mAirTimeOfs	= 0;
            ChrT.mAirDist		= 20.0f;
            ChrT.mAirSpeed		= METEOR_SPEED;

            // These two flags are set on the attacker itself, not on the target.
            Utility.orFLAG(ref this.mNotF, 0x00100000);
            Utility.orFLAG(ref this.mEt2F, 0x00200000);
        }else
        {
            // A launch needs bit 8192 in Work.mDmgF and a positive AirTime in the parameter list
            // for this attacker's LifeState; otherwise the else branch zeroes the air values.
            if(Utility.tstFLAG(Work.mDmgF, 8192u) && atkParam.getAtkParamList(LifeState).AirTime > 0.0f) // 浮かし.
            {
                // The air time is scaled by the target's blow-gain rate and truncated; an AirTime
                // of 30 with a rate of 1.2 gives 36.
                ChrT.mAirTime = (int)((float)atkParam.getAtkParamList(LifeState).AirTime * ChrT.mStatus.Param.mBlowGainTimeRate);//!< 空中にいる時間
                ChrT.mAirTimeOfs = (int)((float)atkParam.getAtkParamList(LifeState).AirTimeOfs * ChrT.mStatus.Param.mBlowGainTimeRate); //!< 空中にいる時間

                if(ChrT.mAirTimeOfs != 0)
                {
                    // A non-zero offset is shifted back by half the air time; with an AirTime of
                    // 36 and an offset of 12 this gives 12 - 18 = -6. A zero offset stays zero.
                    ChrT.mAirTimeOfs -= (int)(((float)ChrT.mAirTime) * 0.5f);
                }

                ChrT.mAirDist = atkParam.getAtkParamList(LifeState).AirDist * ChrT.mStatus.Param.mBlowGainDistRate;	//!< 滞空中に移動する移動量
                ChrT.mAirSpeed = atkParam.getAtkParamList(LifeState).AirSpeed * ChrT.mStatus.Param.mBlowGainSpeedRate;	//!< 滞空中の物理演算しない時の移動速度
            }else
            {
                // mAirTimeOfs is not cleared here and keeps its previous value.
                ChrT.mAirTime		= 0;
                ChrT.mAirDist		= 0.0f;
                ChrT.mAirSpeed		= 0.0f;
            }
        }

        // 保険
        ChrT.mAirTimeSave = (int)(atkParam.getAtkParamList(LifeState).AirTime * ChrT.mStatus.Param.mBlowGainTimeRate);
        // The save copies are recomputed on every hit that gets this far, with the same formulas
        // as the launch branch, even for meteor or non-launch hits.
        ChrT.mAirTimeOfsSave = (int)(atkParam.getAtkParamList(LifeState).AirTimeOfs * ChrT.mStatus.Param.mBlowGainTimeRate);

        if(ChrT.mAirTimeOfsSave != 0)
        {
            // This is the same half-air-time shift as above, applied to the saved offset.
            ChrT.mAirTimeOfsSave -= (int)(((float)ChrT.mAirTimeSave) * 0.5f);
        }
        ChrT.mAirDistSave = atkParam.getAtkParamList(LifeState).AirDist * ChrT.mStatus.Param.mBlowGainDistRate;	//!< 滞空中に移動する移動量
        ChrT.mAirSpeedSave = atkParam.getAtkParamList(LifeState).AirSpeed * ChrT.mStatus.Param.mBlowGainSpeedRate;	//!< 滞空中の物理演算しない時の移動速度

        // 空中の敵に攻撃が当たって, こちらのアニメに移動情報があるなら, こちらの移動情報を
        // 敵の挙動を変化させる パターン
        if(mNowAtk >= 0 && mNowAtk < this.mAnimParam.AirHitMoveRequestList.Count && this.mAnimParam.AirHitMoveRequestList[mNowAtk].AirHitEnable &&
            Utility.tstFLAG(mPrgF, 4u) == true && Utility.tstFLAG(ChrT.mPrgF, 4u) == true)
        {
            // This case needs mNowAtk to be a valid index into AirHitMoveRequestList with
            // AirHitEnable set, and both characters to have bit 4 in mPrgF. The attacker's own
            // forward and vertical motion is then replaced with the animation's air-hit values.
            mFSpd	= this.mAnimParam.AirHitMoveRequestList[mNowAtk].AirHitFSpd;
            mFAcl	= this.mAnimParam.AirHitMoveRequestList[mNowAtk].AirHitFAcl;
            mYSpd	= this.mAnimParam.AirHitMoveRequestList[mNowAtk].AirHitYSpd;
            // Gravity is taken from the long or normal double-jump parameters, following the
            // attacker's fight distance mode.
            if(this.FightDistMode == eFightDistMode.LONG)
                    mYAcl	= this.mStatus.Param.mJumpParam.mLongDoubleJumpMove.Gravity;
            else
                    mYAcl	= this.mStatus.Param.mJumpParam.mDoubleJumpMove.Gravity;
        }

        if(ChrT.mDmgSta == AtkCtrl.eDMGSTA.BOUND)
        {
            // The bound counter accumulates across hits rather than being overwritten.
            ChrT.mBSpd			= atkParam.getAtkParamList(LifeState).BoundSpd;
            ChrT.mBAcl			= atkParam.getAtkParamList(LifeState).BoundAcl;

            ChrT.mBoundCount += atkParam.getAtkParamList(LifeState).BoundCounter;
        }

        if(Utility.tstFLAG(atkCtrl.AtkF, 0x00100000))
        {
            // This attack flag sets the bound values even when the state is not BOUND, and it also
            // sets mWSpd and mWAcl from DmgSpd and DmgAcl.
            ChrT.mBSpd			= atkParam.getAtkParamList(LifeState).BoundSpd;
            ChrT.mBAcl			= atkParam.getAtkParamList(LifeState).BoundAcl;

            ChrT.mWSpd			= atkParam.getAtkParamList(LifeState).DmgSpd;
            ChrT.mWAcl			= atkParam.getAtkParamList(LifeState).DmgAcl;
        }

        // たたかれ硬直.
        ChrT.setDamageStiff(ChrDefine.eSTIFF.UKEMI, this, atkCtrl, atkParam, ref Work);		//!< 受身硬直
        // The four stiffness kinds are set in this order, and each call receives the same Work by
        // ref, so later calls see changes made by earlier ones.
        ChrT.setDamageStiff(ChrDefine.eSTIFF.DMG, this, atkCtrl, atkParam, ref Work);		//!< ダメージ硬直
        ChrT.setDamageStiff(ChrDefine.eSTIFF.RUSHTIME, this, atkCtrl, atkParam, ref Work);	//!< 攻撃硬直
        ChrT.setDamageStiff(ChrDefine.eSTIFF.STUN, this, atkCtrl, atkParam, ref Work);		//!< 気絶硬直

        // ダメージムーブ.
        if (ChrT.mDmgSta != AtkCtrl.eDMGSTA.NOACTION)
        {
            // A NOACTION state skips this step and leaves the target's previous mDSpd and mDAcl in
            // place. When the hit comes from behind, both values are negated.
            ChrT.mDSpd		= atkParam.getAtkParamList(LifeState).DmgSpd;
            ChrT.mDAcl		= atkParam.getAtkParamList(LifeState).DmgAcl;
            if(Work.mbDirBack)
            {
                ChrT.mDSpd *= -1.0f;
                ChrT.mDAcl *= -1.0f;
            }
        }

        // 被攻撃.
        ChrT.mAirDashCount		= 0;
        // Any hit clears the target's air dash count and air-play state.
        ChrT.resetAirPlay();

        // A launching hit forces a target in LONG fight distance mode into SHORT.
        if(ChrT.FightDistMode == eFightDistMode.LONG)
        {
            if(Utility.tstFLAG(Work.mDmgF, 8192u)) // 浮かし.
            {
                ChrT.FightDistMode = eFightDistMode.SHORT;
            }
        }    
    }

    //--------------------------------------------------------------------------------------------
    /// <summary>
    /// アタック変数を反映する(ガード).
    /// </summary>
    private void atkExecGuard(AtkCtrl atkCtrl, ChrParam.AtkParam atkParam, ref CharacterCore ChrT, ref AtkWork Work)
    {
        //------------------------------
        // ヒット情報をセット.
        // やられ側フラグをセット.
        Utility.orFLAG(ref Work.mPrgF, 0x00040040); // 262144 + 64
        // 攻撃側フラグをセット.
        Utility.orFLAG(ref Work.mPrgFT, 0x00000240);	// 512 + 64
        // 行動不可をクリア.
        Utility.clrFLAG(ref ChrT.mNo2F, 0x00001000);
        // たたかれ打撃フラグをクリア.
        Utility.clrFLAG(ref Work.mDmgF, 0x00000004);
        // エフェクトはプレイヤーのデータから.
        Work.mEft		= atkParam.EftId_G;
        // The guard-variant effect IDs are stored here. atkExecAfter swaps back to the hit IDs if
        // the target's life reaches zero while Work.mPrgF carries 0x00040000, which is set above.
        Work.mEftSub	= atkParam.EftIdSub_G;

        // On a normal guard the power is scaled down and guard stiffness and knockback are
        // applied. On a just guard, power becomes zero and none of that is applied here.
        bool wNoDamage = true;

        if (Work.mbJustGuard == true)
        {
            wNoDamage = false;
        }

        if (wNoDamage == true)
        {
            // A rate below 0.0001 is replaced by the global guard scraping rate and stored back
            // into atkParam. For example, a power of 100 with a rate of 0.2 leaves 20.
            if (atkParam.mAtkParamList.PowerGuardRate < 0.0001f)
            {
                atkParam.mAtkParamList.PowerGuardRate = ActionSystem.Instance.mGameParameter.mGuardScrapingRate;
            }
            Work.mPow *= atkParam.mAtkParamList.PowerGuardRate;
        
            // Only GUARD stiffness is applied on a guard; the hit path's UKEMI, DMG, RUSHTIME and
            // STUN calls are not made.
            ChrT.setDamageStiff(ChrDefine.eSTIFF.GUARD, this, atkCtrl, atkParam, ref Work);		// たたかれ硬直.

            // 前進速度と上の力を0にする
            ChrT.mFSpd = ChrT.mJSpd = 0.0f;

            // 共通.
            ChrT.mDSpd		= atkParam.getAtkParamList(LifeState).GuardSpd;
            // Guard knockback uses GuardSpd and GuardAcl from the parameter list for this
            // attacker's LifeState.
            ChrT.mDAcl		= atkParam.getAtkParamList(LifeState).GuardAcl;

            // ノックバックしないフラグがON.
            if(atkParam.getAtkParamList(LifeState).Flags.AtkF.NOKNOCKBACK || Work.mbJustGuard)
            {
                // This zeroes the knockback set just above.
                ChrT.mDSpd = ChrT.mDAcl = 0;
            }

            if(Work.mbDirBack)
            {
                // A guard from behind turns the target by 180 degrees and clears mbDirBack, so
                // atkExecAfter copies the turned direction as a front-facing one.
                Work.mDmgTurnDir += 180.0f;
                Work.mbDirBack = false;
            }
        }else
        {
            Work.mPow = 0;
        }

        // ゲージ設定調整
        Work.mGauge	*= this.mStatus.Param.mGaugeParam.mGuardGaugeRate;
        // Guard gauge rates replace the hit rates used in atkExecHit, and they also come from the
        // attacker's parameters.
        Work.mGaugeT*= this.mStatus.Param.mGaugeParam.mGuardGaugeRateT;

        // 被攻撃.
        ChrT.mGuardAct	        = 0;
    }


    /*
    ガードできるかどうか
    
    */
    private bool checkGuardCondition()
    {
        // A guard already in transition is accepted before any other check runs.
        if(Utility.tstFLAG(mAnmF, 0x00004000))	// ガード移行中.
        {
            return true;
        }

        // 以下の条件ならガードの道を外させる
        if(Utility.tstFLAG(mAnmF, 0xF7F7FB58))
        {
            // Under this broad animation mask, guarding is refused unless one of two exceptions
            // holds: both crouch bits are set, or the character is in an attack with no input
            // check.
            bool wGuardEscape = false;

            // しゃがみ状態でカットされないケース
            wGuardEscape = Utility.tstFLAG(mAnmF, 0x00000020) && Utility.tstFLAG(mAnmF, 0x00000040)		? true : wGuardEscape;
            // 攻撃状態でかつ、入力判定が無い攻撃
            wGuardEscape = Utility.tstFLAG(mAnmF, 0x00000100) && !Utility.tstFLAG(mNotF, 0x00004000)			? true : wGuardEscape;

            if(wGuardEscape == false)
            {
                return false;
            }
        }

        // 攻撃状態でかつ、入力判定が無い攻撃
        if(Utility.tstFLAG(mAnmF, 0x00000100) && !Utility.tstFLAG(mNotF, 0x00004000))
        {
            // The attack-without-input case returns true before the can't-guard, ability and
            // program-flag checks below, so those checks never block it.
            return true;
        }

        // ガードできない状態
        if(Utility.tstFLAG(mNotF, 0x12000200))
        {
            // These not-flags mark states where guarding is impossible.
            return false;
        }

        // ハメられてる感じがした時. 投げとかつかみ.
        if(Utility.tstFLAG(mAbility.getAblF(), 0x00000800))
        {
            // The ability flag tested here refuses the guard.
            return false;
        }

        // This refuses the guard when mPrgF lacks 0x01000000 and has the 0x00000180 bits. There is
        // one exception: mPrgF has 0x00000100, mDmgF has 0x00000800 and mDmgF lacks 0x01000000.
        if(!Utility.tstFLAG(mPrgF, 0x01000000) && 
            !(Utility.tstFLAG(mPrgF, 0x00000100) && Utility.tstFLAG(mDmgF, 0x00000800) && !Utility.tstFLAG(mDmgF, 0x01000000)) &&
            Utility.tstFLAG(mPrgF, 0x00000180))
        {
            return false;
        }

        // Any state that passes every check above can guard.
        return true;
    }

    /// <summary>
    /// アタック変数を反映する後に実行する処理.
    /// </summary>
    private void atkExecAfter(AtkCtrl Atk, ChrParam.AtkParam atkParam, ref CharacterCore ChrT, ref AtkWork Work,
                            Vector3 vPos, Vector3 vWay, bool bCritical = false)
    {
        // やられ側のキャラクターコアを攻撃した人という形で覚える
        ChrT.DmgChr = this;

        // Online, life is only reduced when the target is the local player or this attacker is a
        // CPU, and it is floored at 1. No hit UI or result totals are updated on this path.
        if (GameInformation.isOnline() && this.mNet != null)
        {
            // プレイヤーのキャラ or CPU の攻撃力にする
            if(ChrT.mUniqueId == CharacterSystem.mPlayerNo || isCPU())
            {
                // RoundToInt rounds halves to even, so a power of 12.5 removes 12 and 13.5 removes
                // 14.
                ChrT.mStatus.Life	-= Mathf.RoundToInt(Work.mPow);
                if (ChrT.mStatus.Life < 1) {ChrT.mStatus.Life = 1;}
            }
        }
        else
        {
            //------------------------------
            // 現在→新しいHPで反映
            ChrT.mStatus.Life		-= Mathf.RoundToInt(Work.mPow);

            // The hit number UI is requested only offline and only when the action UI exists.
            if (ActionSystem.Instance.ActSysUI != null)
            {
                ActionSystem.Instance.ActSysUI.mPartsHit.RequestHitUI_Start(this, ChrT, 0, Mathf.RoundToInt(Work.mPow), bCritical);
            }

            // Until the in-game tutorial step is cleared, targets with mChrF bit 0x10000000 cannot
            // drop below 1 life. Other targets, and every target after clearing, floor at 0.
            if (!Zenlavan.SingletonGO<App.TutorialManager>.Instance.ClearCheck(App.TutorialManager.TUTORIAL_STEP.INGAME_CLEAR))
            {
                if(Utility.tstFLAG(ChrT.mChrF, 0x10000000))
                {
                    if (ChrT.mStatus.Life < 1) {ChrT.mStatus.Life = 1;}
                }else
                {
                    if (ChrT.mStatus.Life < 1) 
                    {
                        ChrT.mStatus.Life = 0;
                        // A guarded blow that empties the target's life switches back to the hit
                        // effect IDs.
                        if(Utility.tstFLAG(Work.mPrgF, 0x00040000))
                        {
                            Work.mEft		= atkParam.EftId_H;
                            Work.mEftSub	= atkParam.EftIdSub_H;
                        }
                    }
                }
            }
            else
            {
                if (ChrT.mStatus.Life < 1)
                {
                    ChrT.mStatus.Life = 0;
                    if (Utility.tstFLAG(Work.mPrgF, 0x00040000))
                    {
                        Work.mEft = atkParam.EftId_H;
                        Work.mEftSub = atkParam.EftIdSub_H;
                    }
                }
            }

            // Only positive power is recorded. A target with mChrF bit 0x10000000 marks the result
            // as not damage-free; any other target adds the rounded power to the total damage.
            if (Work.mPow > 0)
            {
                switch(Utility.tstFLAG(ChrT.mChrF, 0x10000000)) {
                    case true:
                        if (App.LocalSystem<ActionSystem>.isInstance())
                            ActionSystem.Instance.SetResultInfoIsNoDamage(false);
                        break;

                    case false:
                        if (App.LocalSystem<ActionSystem>.isInstance())
                            ActionSystem.Instance.AddResultInfoTotalDamage(Mathf.RoundToInt(Work.mPow));
                        break;
                }
            }

        }

        //------------------------------
        // ゲージ処理
        if(!tstKenkiRelease())
        {
            //
            // 相手の攻撃がヒットした時（ヒット時にゲージをためる処理）
            //
            if (Utility.tstFLAG(this.mChrF, 0x10000000))
            {
                // コンボ数
                int combo = this.PlayerCombo / 5;
                // The combo count is divided with integer division, so each full 5 combos adds
                // 10%; a PlayerCombo of 23 gives 4, a ratio of 0.4, and turns an mSPAdd of 10 into
                // 14.
                float ratio = 0.1f * combo;

                // This bonus only applies when the attacker has mChrF bit 0x10000000 and is not in
                // kenki release.
                Work.mSPAdd += Work.mSPAdd * ratio;

                // ゲージを増やす
                if (mStatus.addSkillPointKenki(Mathf.Round(Work.mSPAdd), this))
                {
                }
            }
        }

        // Work.mPrgFT bit 512 is set by atkExecGuard. Without it, a target with mChrF bit
        // 0x10000000 that is not in release gains mSPAddT; with it, the target gains a fixed guard
        // or just-guard amount.
        if(!Utility.tstFLAG(Work.mPrgFT, 512u)) // 食らった時にガージを増やす
        {
            // 気力最大ならゲージは増えない
            if (Utility.tstFLAG(ChrT.mChrF, 0x10000000) && !ChrT.tstKenkiRelease() && ChrT.mStatus.addSkillPointKenki(Mathf.Round(Work.mSPAddT), this))
            {
            }
        }else if(Utility.tstFLAG(ChrT.mChrF, 0x10000000)) // ガード
        {
            // The guard amounts are credited with ChrT as the second argument, while the hit
            // amount above passes this.
            if (Work.mbJustGuard == true)
            {
                ChrT.mStatus.addSkillPointKenki(Mathf.Round(ActionSystem.Instance.mGameParameter.mKenkiGaugeAddSetting.mJustGuard), ChrT);
            } else
            {
                ChrT.mStatus.addSkillPointKenki(Mathf.Round(ActionSystem.Instance.mGameParameter.mKenkiGaugeAddSetting.mGuard), ChrT);
            }
        }

        //------------------------------
        // 被ダメージ判定用.
        // 設定があるかどうか.
        if(Work.mbDmgTurn)
        {
            // The turn-on-damage bit is added before Work.mDmgF is copied onto the target, so the
            // target receives it in this same step.
            Utility.orFLAG(ref Work.mDmgF, 0x08000000);
        }
        // The target takes whatever turn direction Work holds, including the 180-degree turn added
        // by atkExecGuard.
        ChrT.mDmgTurnDir	= Work.mDmgTurnDir;
        Utility.setFLAG(ref ChrT.mDmgF, Work.mDmgF);
        //------------------------------
        // ヒット時のみ発生するプログラムフラグ.
        // このキャラにAtkCtrlが送られてきた場合.
        if(Atk.AtkAnimNo == mCurrentAnim.getAnimNo())	Utility.setFLAG(ref mPrgF, Work.mPrgF);	// 毎回上書きする場合.
        else if(Work.mbHit)								Utility.orFLAG (ref mPrgF, 0x00000020);
        // バウンド技演出中に更にダメージを追加した場合継続する.
        if(Utility.tstFLAG(ChrT.mEtcF,0x00100000))
        {
            // If the target is in a bound performance and already carries bit 2, the bit is added
            // to Work.mPrgFT so the overwrite below keeps it.
            if(Utility.tstFLAG(ChrT.mPrgF, 0x00000002))
                Utility.orFLAG(ref Work.mPrgFT, 0x00000002);
        }
        Utility.setFLAG(ref ChrT.mPrgF, Work.mPrgFT);	// 毎回上書きする.
        Utility.clrFLAG(ref ChrT.mPr2F, 0x00000008);
        // A guard resets the hit timer, but a hit (mbHit) then sets GUARDFIRST_TIME, so mbHit wins
        // when both apply.
        if(Utility.tstFLAG(Work.mPrgFT, 0x00000040))//ガードした
        {
            ChrT.mHitTimer = 0.0f;
        }
        if(Work.mbHit)
        {
            ChrT.mHitTimer = GUARDFIRST_TIME;
            Utility.orFLAG(ref ChrT.mPrgF, 0x00000100);
            Utility.orFLAG(ref ChrT.mEtcF, 0x10000000);	// ダメージ食らったよ.
        }

        // ガードブレイク(ガードされて、気絶値が0になった場合)
        if (Work.mbJustGuard == false)
        {
            // A non-just guard with both mbKengeki and mbKengekiGuard set becomes a guard break.
            // It shows only the guard-break effect, and the main hit effect for Work.mEft is not
            // requested.
            if (Work.mbKengeki && Work.mbKengekiGuard)
            {
                //ガードブレイク
                CmnAnimDirects.Substance cmnAnimDirect = null;

                //ハイパーアーマー対応したガードブレイクエフェクトの取得
                if (EffectSystem.Instance != null)
                {
                    // The effect system's version of the guard-break direct is looked up by name
                    // first, and the target's own entry is the fallback.
                    cmnAnimDirect = EffectSystem.Instance.getCmnAnimDirect(ChrT.mCmnAnimDirects.mEftGuardBreak.Name);
                }

                if (cmnAnimDirect != null)
                {
                    ChrT.requestEftFromParam(cmnAnimDirect.mEftGuardBreak);
                }
                else
                {
                    ChrT.requestEftFromParam(ChrT.mCmnAnimDirects.mEftGuardBreak);
                }
            }
            else
            {
                // エフェクト.
                App.LocalSystem<EffectSystem>.Instance.reqHit(Work.mEft, this, ChrT, vPos, vWay, atkParam, string.Empty, true);
            }
        }
        else
        {
            // ジャストガード専用のエフェクトと音を出す
            CmnAnimDirects.Substance cmnAnimDirect = null;

            // ジャストガードエフェクトの取得
            if (EffectSystem.Instance != null)
            {
                // The just-guard effect follows the same lookup-then-fallback order, and only the
                // first sound request in the list is played.
                cmnAnimDirect = EffectSystem.Instance.getCmnAnimDirect(ChrT.mCmnAnimDirects.mEftJustGuard.Name);
            }

            if (cmnAnimDirect != null)
            {
                ChrT.requestEftFromParam(cmnAnimDirect.mEftJustGuard);

                //SEの再生
                if(ChrT.mCmnAnimDirects.mSndJustGuard.RequestList.Count > 0)
                    App.LocalSystem<AudioSystem>.Instance.PlaySE(ChrT.mCmnAnimDirects.mSndJustGuard.RequestList[0].AudioName);
            }
            else
            {
                ChrT.requestEftFromParam(ChrT.mCmnAnimDirects.mEftJustGuard);

                //SEの再生
                if (ChrT.mCmnAnimDirects.mSndJustGuard.RequestList.Count > 0)
                    App.LocalSystem<AudioSystem>.Instance.PlaySE(ChrT.mCmnAnimDirects.mSndJustGuard.RequestList[0].AudioName);
            }
        }

        // エフェクト.
        App.LocalSystem<EffectSystem>.Instance.reqHit(Work.mEftSub, this, ChrT, vPos, vWay, atkParam, string.Empty, false);

        // Bit 128 in the target's mPrgF comes from Work.mPrgFT: atkExecHit sets 0x80, and a throw
        // that deals damage sets 128. Bit 8388608 in Work.mDmgF resets the count instead of adding
        // to it.
        if(Utility.tstFLAG(ChrT.mPrgF, 128u)) // 喰らった時にカウント加算.
        {
            if(Utility.tstFLAG(Work.mDmgF, 8388608u))
            {
                ChrT.mDmgHitCount = 0;//コンボカウントリセット
            }else
            {
                ChrT.mDmgHitCount++;//コンボカウントアップ
            }
            // The hit count is capped at 9999.
            if(ChrT.mDmgHitCount > 9999)	ChrT.mDmgHitCount = 9999;

            if((App.LocalSystem<ActionSystem>.Instance.GSTEP == ActionSystem.GStep.BATTLE) &&
                !Utility.tstFLAG(Work.mDmgF, 8388608u) && !Utility.tstFLAG(ChrT.mChrF, 512u) && !Utility.tstFLAG(Atk.AtrF, 2048u))
            {
                // Combo counting happens only during the BATTLE step, excluding the reset bit, the
                // target's mChrF 512 and the attack's AtrF 2048. The last-but-one argument is true
                // when the target has mPrgF bit 4 or mAnmF bit 32.
                addComboCount(atkParam.AddCombo, Mathf.RoundToInt(Work.mPow), ChrT, (Utility.tstFLAG(ChrT.mPrgF, 4u) || Utility.tstFLAG(ChrT.mAnmF, 32u)), false);
            }
        }
        //------------------------------
        // 硬直時間を0にする or 設定する.
        if(Utility.tstFLAG(ChrT.mPrgF, 512u))
        {
            // Guard (bit 512) clears the target's damage stiffness, and otherwise a hit (bits
            // 0x180) clears its guard stiffness, so only the stiffness of the current outcome
            // remains.
            ChrT.mStiffDmg		= 0.0f;
        }else if(Utility.tstFLAG(ChrT.mPrgF, 384u))
        {
            ChrT.mStiffGuard	= 0.0f;
        }
        //------------------------------
        // Mk.2にて追加
        // 状態異常設定
        if(!Utility.tstFLAG(ChrT.mPrgF, 512u) && ChrT.mDmgMaterial != AtkCtrl.eMATERIAL.NONE )
        {
            // Ailments start only on non-guarded hits with a material, and the effect strength
            // passed is always 0.
            float Effect = 0.0f;

            ChrT.mStatus.startAilmentTimer(ChrT.mDmgMaterial, atkParam.getAtkParamList(mLifeState).MaterialFrame, Effect);
        }

        //------------------------------
        // 投げ技に行動されない
        if(!Utility.tstFLAG(Work.mDmgF, 8388608u))
        {
            // Except when Work.mDmgF has bit 8388608, any queued cancel move on the target is
            // dropped.
            ChrT.mCancelMoveOrder = null;
        }

        // ロックオン対象
        if(this.isCPU() == false && !mLockonTarget)
        {
            // A non-CPU attacker locks on to the first target it hits when it has no lock-on
            // target; Unity's object truth test also treats a destroyed object as none.
            mLockonTarget = ChrT.gameObject;
        }

        // 相手がこのインスタンスと同一でない時にリストに格納
        bool wHitChrExists = false;
        // The scan compares unique IDs, so each target is added to mHitChrCtrl at most once.
        for(int wCnt = 0 ; wCnt < mHitChrCtrl.Count ; wCnt++)
        {
            if(mHitChrCtrl[wCnt].mUniqueId == ChrT.mUniqueId)
            {
                wHitChrExists = true;
            }
        }
        if(wHitChrExists == false){	mHitChrCtrl.Add(ChrT);}
    }

    //--------------------------------------------------------------------------------------------
    /// <summary>
    /// アタック変数を反映する 投げ.
    /// </summary>
    private ATKTHROWRET atkExecThrow(AtkCtrl atk, ChrParam.AtkParam atkParam, ref CharacterCore ChrT, ref AtkWork Work)
    {
        // つかみ.
        if(!Utility.tstFLAG(atk.AtrF, 8u))
        {
            // Attacks without the grab attribute (AtrF bit 8) pass straight through to normal hit
            // handling.
            return ATKTHROWRET.THROUGH;
        }

        // ボタンを押しているかどうか.
        bool wGuard = checkGuard(atk, atkParam, ChrT, ref Work);
        // wGuard reports whether the target is guarding, and it decides below both whether the
        // throw lands and whether a strike-throw is retried.
        bool wThrow = false;

        // 自分がガード出来ない状態の時.
        if(!Utility.tstFLAG(atk.ThrF, 131072u))
        {
            // Without ThrF 131072, the throw lands only on a target that is not guarding. With it,
            // the throw lands only on a guarding target, unless setup mode (ThrF 262144 plus own
            // mAnmF 131072) cancels it.
            if(wGuard == false && isThrowEnable(ChrT, atk) == true)
            {
                wThrow = true;
            }
        }
        else
        {
            // 自分がガード出来る状態の時.
            if(wGuard == true && isThrowEnable(ChrT, atk) == true)
            {
                wThrow = true;
            }

            // セットアップモードではガードしつつ投げをすかす
            if(Utility.tstFLAG(atk.ThrF,262144u) && Utility.tstFLAG(this.mAnmF, 131072u))
            {
                wThrow = false;
            }
        }

        // Either throw-mode bit in ThrF enters this block even when wThrow is false.
        if(wThrow == true || Utility.tstFLAG(atk.ThrF, 1048576u | 524288u)) // 投げモードである.
        {
            // Both ThrowChr and mAtkChr record the target.
            ThrowChr  = ChrT;
            //------------------------------
            // ヒット情報をセット.
            mAtkChr			= ChrT;
            Work.mbHit		= true;

            // やられ側フラグをセット.
            Utility.orFLAG(ref Work.mPrgF, 0x00000030); // 48

            // 攻撃側フラグをセット.
            Utility.orFLAG(ref mEtcF, 0x00000004);

            // 投げチェックフラグ
            if(!Utility.tstFLAG(atk.ThrF, 0x00000001))
            {
                // The throw-check flag is set on both characters unless ThrF bit 1 is set.
                Utility.orFLAG(ref mEtcF, 0x00000100);
                Utility.orFLAG(ref ChrT.mEtcF, 0x00000100);
            }

            // 投げを仕掛けた時の対象者の体全体の方向を揃える
            if(Utility.tstFLAG(atk.ThrF, 0x20000000))
            {
                // The whole-body facing flag is set on both characters.
                Utility.orFLAG(ref mEt2F, 0x00000400);
                Utility.orFLAG(ref ChrT.mEt2F, 0x00000400);
            }

            // 行動不可をフラグをセット.
            if(Utility.tstFLAG(atk.ThrF, 0x00000400))
            {
                // These no-action bits are set on the attacker itself.
                Utility.orFLAG(ref mNo2F, 0x00000010); // 16 2p攻撃属性情報.
            }

            if(Utility.tstFLAG(atk.ThrF, 33554432u))
            {
                Utility.orFLAG(ref mNo2F, 0x00000200); // 512 2p攻撃属性情報.
            }

            if(Utility.tstFLAG(atk.ThrF, 268435456u)) // 自分を月にしない
            {
                Utility.orFLAG(ref mNo2F, 32768);
            }

            // エフェクトはプレイヤーのデータから.
            if(Utility.tstFLAG(atk.ThrF, 131072u))
            {
                // When ThrF 131072 is set, the guard effect IDs are used.
                Work.mEft		= atkParam.EftId_G;
                Work.mEftSub	= atkParam.EftIdSub_G;
            }

            // tstFLAG2 returns the masked bits. Unless a real throw landed or both mode bits are
            // set, the anim number for the single mode bit present is cleared to NONE before the
            // >= 0 tests below.
            if(!wThrow && Utility.tstFLAG2(atk.ThrF, 1572864u) != 1572864) // 投げモードが両方終了の場合ではない.
            {
                if(Utility.tstFLAG(atk.ThrF, 524288u))
                {
                    mTdownAnimNo = AnimBase.eANIMNO.NONE;
                }

                if(Utility.tstFLAG(atk.ThrF, 1048576u))
                {
                    mThrowAnimNo = AnimBase.eANIMNO.NONE;
                }
            }

            // This branch fills the target's damage state and returns PROCAFTER; if it is skipped,
            // control falls through to the strike-throw checks below.
            if((int)mTdownAnimNo >= 0) // TDownモードである.
            {
                //------------------------------
                // 先ほどの投げモード処理を反転させてコピー.
                ChrT.mDmgF		= 0;
                int wLifeState = 0;
                ChrParam.AtkParamList wAtkParamList = atkParam.getAtkParamList(wLifeState);
                // The TDownInfo snapshot is read from parameter list 0 and is built only when that
                // list exists.
                if(wAtkParamList != null)
                {
                    ChrT.mAirDist		= atkParam.getAtkParamList(LifeState).AirDist * ChrT.mStatus.Param.mBlowGainDistRate;	//!< 滞空中に移動する移動量
                    ChrT.mAirSpeed		= atkParam.getAtkParamList(LifeState).AirSpeed * ChrT.mStatus.Param.mBlowGainSpeedRate;	//!< 滞空中の物理演算しない時の移動速度

                    // 浮かせ技設定
                    TDownInfo wTDownInfo = new TDownInfo();
                    wTDownInfo.mDmgSta = wAtkParamList.DmgStaLand;
                    wTDownInfo.AirTime = (int)(wAtkParamList.AirTime * ChrT.mStatus.Param.mBlowGainTimeRate);
                    wTDownInfo.AirTimeOfs = (int)(wAtkParamList.AirTimeOfs * ChrT.mStatus.Param.mBlowGainTimeRate);
                    if(wTDownInfo.AirTimeOfs != 0)
                    {
                        // This is the same half-air-time shift used in atkExecHit; for example, an
                        // AirTime of 40 with an offset of 10 becomes 10 - 20 = -10.
                        wTDownInfo.AirTimeOfs -= (int)(((float)wTDownInfo.AirTime) * 0.5f);
                    }
                    wTDownInfo.AirDist = wAtkParamList.AirDist * ChrT.mStatus.Param.mBlowGainDistRate;
                    wTDownInfo.AirSpeed = wAtkParamList.AirSpeed * ChrT.mStatus.Param.mBlowGainSpeedRate;
                    wTDownInfo.BoundAcl = wAtkParamList.BoundAcl;
                    wTDownInfo.BoundCounter = wAtkParamList.BoundCounter;
                    wTDownInfo.BoundSpd = wAtkParamList.BoundSpd;
                    // Damage captures Work.mPow as it stands before the culcPower or zeroing
                    // below.
                    wTDownInfo.Damage = Work.mPow;
                    wTDownInfo.AtkParam = atkParam;
                    ChrT.tdownInfo = wTDownInfo;
                }

                // With ThrF 0x00800000 the throw deals computed damage and adds bit 128, which
                // lets atkExecAfter count the hit; otherwise the power is zeroed.
                if(Utility.tstFLAG(atk.ThrF, 0x00800000))//この技選択時は投げダメージ加算
                {
                    Utility.orFLAG(ref Work.mPrgFT, 128);
                    culcPower(atk, atkParam, ref ChrT, ref Work);
                }else
                {
                    Work.mPow		= 0;
                }

                // エフェクトを消しておく.
                if(Utility.tstFLAG(atk.ThrF, 0x00400000))
                {
                    // Both effect IDs are set to NONE, so atkExecAfter's reqHit calls receive no
                    // effect.
                    Work.mEft		= EftDefine.eEFTHIT.NONE;
                    Work.mEftSub	= EftDefine.eEFTHIT.NONE;
                }

                // setDamageParam runs after power and effects are settled, so it sees their final
                // values.
                ChrT.setDamageParam(atk, atkParam, ref Work, this); // ※全ての処理の後に実行.

                // たたかれ打撃フラグをセット.
                Utility.orFLAG(ref Work.mDmgF, 0x00000800);

                // 打撃投げ(浮かせられない).
                if(Utility.tstFLAG(atk.AtrF, 16u))
                {
                    // A strike throw (AtrF 16) adds a damage bit that atkExecHit's launch check
                    // does not use.
                    Utility.orFLAG(ref Work.mDmgF, 0x01000000);
                }

                // ガードされていた場合は打撃フラグをクリアする
                if(wGuard)
                {
                    // A guarded strike throw drops the strike bit.
                    Utility.clrFLAG(ref Work.mDmgF, 4);
                }

                    if(!Utility.tstFLAG(Work.mDmgF, 128u)) // 投げ抜けでない
                    {
                        // This sets the no-action bit that atkExecHit clears, unless Work.mDmgF
                        // has bit 128.
                        Utility.orFLAG(ref ChrT.mNo2F, 0x00001000);
                    }

                // たたかれ硬直.
                ChrT.setDamageStiff(ChrDefine.eSTIFF.UKEMI, this, atk, atkParam, ref Work);		// 受身硬直
                ChrT.setDamageStiff(ChrDefine.eSTIFF.DMG, this, atk, atkParam, ref Work);		// ダメージ硬直
                ChrT.setDamageStiff(ChrDefine.eSTIFF.RUSHTIME, this, atk, atkParam, ref Work);	// 攻撃硬直
                ChrT.setDamageStiff(ChrDefine.eSTIFF.STUN, this, atk, atkParam, ref Work);		// 気絶硬直


                // 一定確率でチャンスタイムになる
                if(ChrT.isChanseTime())
                {
                    Utility.orFLAG(ref ChrT.mPr2F, 0x00000010); // チャンスタイム.
                    mStatus.addSkillPointKenki(Mathf.Round(ActionSystem.Instance.mGameParameter.mKenkiGaugeAddSetting.mChanceTime), this);
                }

                // RUSHTIME stiffness is applied a second time, after the chance-time flag may have
                // been set.
                ChrT.setDamageStiff(ChrDefine.eSTIFF.RUSHTIME, this, atk, atkParam, ref Work);	// 攻撃硬直

                return ATKTHROWRET.PROCAFTER;
            }
        }

        if((int)mTdownAnimNo >= 0) // TDownモードである.
        {
            // 打撃投げでない
            if(!Utility.tstFLAG(atk.AtrF, 16u))
            {
                // In TDown mode, a grab that is not a strike throw stops here.
                return ATKTHROWRET.RETURN;
            }

            // 自分から投げ無敵かどうか
            if(Utility.tstFLAG(atk.ThrF, 0x08000000))
            {
                // ThrF 0x08000000 also stops processing.
                return ATKTHROWRET.RETURN;
            }

            // 自分が投げモードでも相手がガードした場合, 打撃投げが成立しないのでやり直し.
            wThrow = true;

            if(Utility.tstFLAG(atk.ThrF, 4u))
            {
                // ThrF bit 4 skips the guard test, so the attack passes through.
                wThrow = false;
            }
            if(wThrow)
            {
                // 自分がガード出来ない状態の時.
                if(!Utility.tstFLAG(atk.ThrF, 131072u))
                {
                    if(!wGuard)
                    {
                        // A non-guarding target stops processing when ThrF 131072 is absent.
                        return ATKTHROWRET.RETURN;
                    }
                }else
                {
                    // 自分がガード出来る状態の時.
                    wThrow = true;

                    // セットアップモードではガードしつつ投げをすかす
                    if( Utility.tstFLAG(atk.ThrF, 262144u) && 
                        Utility.tstFLAG(this.mAnmF, 131072))
                    {
                        wThrow = false;
                    }

                    if(wThrow && wGuard)
                    {
                        // With ThrF 131072, a guarding target stops processing unless setup mode
                        // cancelled the throw.
                        return ATKTHROWRET.RETURN;
                    }
                }
            }
        }
        // Every case not returned above passes through.
        return ATKTHROWRET.THROUGH;
    }
}
