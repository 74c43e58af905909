/*
 * Decides whether a character may start a special move, a combo or a cancel. It also moves the
 * character through a special-move approach, sets launch and fall motion for aerial hits, and runs
 * the per-step attack collision tests. Most decisions are bit tests through Utility.tstFLAG on the
 * mAnmF, mPrgF, mEtcF, mEt2F and mAtkCtrl flag words, for this character and for mTargetChrCore.
 * The approach runs in order: startSKillAprroach records the start position and timer,
 * execSKillAprroach is called each step until it returns true, and setSKillAprroachPos snaps the
 * character to its final spot and spawns effects. Collision checks go attack volume against attack
 * volume (atemi first, then clash priority), or attack volume against damage volume (atkExec).
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Collision;
using static ChrParam;
using App;
using AppDbg;
using Debug = App.Debug;


public partial class CharacterCore : MonoBehaviour
{
    /// <summary>
    /// 必殺技チェック
    /// </summary>
    private bool anmCheckSpatkNormal(ActionList.ActionData Data)
    {
        // A missing param is logged and treated as "not allowed", so callers never read
        // SkillApproachType or KengekiList from a null param.
        if (Data.param == null)
        {
            AppDbg.Debug.LogError("anmCheckSpatkNormal : Data.param null");
            return false;
        }
        // KENGEKI_JUMP can only veto, and otherwise falls through to true. Every other approach
        // type, when mAnmF bit 32 is set, needs the target's kengeki status to match the list.
        switch (Data.param.SkillApproachType)
        {
            case ChrDefine.eSKILL_APPROACH.KENGEKI_JUMP:
                // The jump rule applies only while mAnmF bit 32 is set and bit 1048576 is clear.
                // In any other flag state the move is allowed.
                if (Utility.tstFLAG(this.mAnmF, 32u) && !Utility.tstFLAG(this.mAnmF, 1048576u))
                {
                    // Refused when the 80u mask test on mPrgF fails or mEtcF bit 32 is set. This
                    // same pair of tests recurs in anmCheckSpatkAttack.
                    if (!Utility.tstFLAG(this.mPrgF, 80u) || Utility.tstFLAG(this.mEtcF, 32u))
                    {
                        return false;
                    }
                }
                break;

            default:
                // With mAnmF bit 32 clear there is no restriction, and the switch breaks to the
                // final return true.
                if (!Utility.tstFLAG(this.mAnmF, 32u)) break;
                // A target whose own mAnmF bit 262144 is set blocks the move outright.
                if (this.mTargetChrCore != null && Utility.tstFLAG(this.mTargetChrCore.mAnmF, 262144u)) return false;
                // Setting mAnmF bit 1048576 skips the mPrgF/mEtcF requirement. It does not skip
                // the kengeki-status match below.
                if (!Utility.tstFLAG(this.mAnmF, 1048576u))
                {
                    if (!Utility.tstFLAG(this.mPrgF, 80u) || Utility.tstFLAG(this.mEtcF, 32u)) return false;
                }
                // Only a target that is also locked on, and whose mKengekiStatus appears in
                // KengekiList, gives true. No target, no lock-on or an empty list all reach return
                // false.
                if (this.mTargetChrCore != null && this.mLockonTarget != null)
                {
                    for (int i = 0; i < Data.param.KengekiList.Count; i++)
                    {
                        if (this.mTargetChrCore.mKengekiStatus == Data.param.KengekiList[i])
                        {
                            return true;
                        }
                    }
                }
                return false;
        }
        return true;
    }


    /// <summary>
    /// 必殺技攻撃のチェック
    /// </summary>
    private bool anmCheckSpatkAttack(ActionList.ActionData Data)
    {
        // mAnmF bit 2048 is a hard precondition for every path in this check.
        if (!Utility.tstFLAG(this.mAnmF, 2048u)) return false;
        // With mAnmF bit 4096 set, the answer depends on the target's state, much like
        // anmCheckSpatkNormal. Without it, the answer comes from the action's own flags and this
        // character's program flags.
        if (Utility.tstFLAG(this.mAnmF, 4096u))
        {
            if (this.mTargetChrCore != null && this.mLockonTarget != null)
            {
                // Beyond a target and a lock-on, this path also needs a current animation and
                // mEt2F bit 33554432. Otherwise control drops to return false.
                if(this.mTargetChrCore != null &&
                    this.mCurrentAnim != null
            && Utility.tstFLAG(this.mEt2F, 33554432u))
                {
                    // Either target flag vetoes the special attack before any list match is tried.
                    if (Utility.tstFLAG(this.mTargetChrCore.mEt2F, 262144u)) return false;
                    if (Utility.tstFLAG(this.mTargetChrCore.mAnmF, 262144u)) return false;
                    // As in anmCheckSpatkNormal, mAnmF bit 1048576 bypasses the mPrgF 80u / mEtcF
                    // 32 requirement.
                    if (!Utility.tstFLAG(this.mAnmF, 1048576u))
                    {
                        if (!Utility.tstFLAG(this.mPrgF, 80u) || Utility.tstFLAG(this.mEtcF, 32u)) return false;
                    }
                    // Returns true on the first KengekiList entry equal to the target's status. A
                    // list with no match falls through to false.
                    foreach (ChrDefine.eKENGEKI_STATUS key in Data.param.KengekiList)
                    {
                        if (this.mTargetChrCore.mKengekiStatus == key)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        else
        {
            // 必殺技攻撃の発動禁止条件(ファイルタイプ指定)
            if (Data.param.Flags.SillF_CANDISABLE)
            {
                // SillF_CANDISABLE is tested before the permissive flags, so it wins when both it
                // and SillF_ATKCAN_NOHIT are set.
                return false;
            }

            // SillF_ATKCAN_NOHIT or bSame allow the attack without looking at the program flags.
            if (Data.param.Flags.SillF_ATKCAN_NOHIT || Data.param.bSame)
            {
                return true;
            }

            // プログラム側での発動禁止条件
            if (Utility.tstFLAG(this.mPrgF, 80u) && 
                !Utility.tstFLAG(this.mEtcF, 32u))
            {
                // The last permissive case is the mPrgF 80u test passing with mEtcF bit 32 clear,
                // which is the inverse of the refusal used elsewhere.
                return true;
            }
        }
        // Every other combination is refused.
        return false;
    }

    /// <summary>
    /// 連続技チェック
    /// </summary>
    private int anmCheckCombo(ref float outAnimSpeed)
    {
        // -1 tells the caller no combo was taken. Otherwise the result is the eANIMNO value of the
        // combo's animation.
        int result = -1;

        // getSuccess is called twice. A null entry or a null param both leave Success null, and
        // then the method returns -1.
        ChrParam.AtkCondition Success = this.mCmdCombo.getSuccess() != null ? this.mCmdCombo.getSuccess().param : null;

        // All five conditions must hold. There must be a success entry that isCheckDataCombo
        // accepts, and a current animation (Unity object truth test). AnimFramePass must have
        // reached ComboFrame, and the target animation must differ from the current one so it is
        // not restarted. For example, with ComboFrame 12, AnimFramePass 11 gives -1 and 12
        // proceeds. Enum.Parse throws if AnimName is not an eANIMNO member name.
        if (Success != null &&
          this.mCmdCombo.isCheckDataCombo(Success) && this.mCurrentAnim &&
          this.mCurrentAnim.AnimFramePass >= Success.ComboFrame &&
          this.mCurrentAnim.getAnimNo() != (AnimBase.eANIMNO)Enum.Parse(typeof(AnimBase.eANIMNO), Success.AnimName) )
        {
            // The name is parsed a second time to produce the int returned to the caller.
            result = (int)Enum.Parse(typeof(AnimBase.eANIMNO), Success.AnimName);
            this.mActionType = this.mCmdCombo.getSuccess().type;

            this.addAirPlay(Success.AnimName, Success.AirPlayCount);
            // The cooldown is keyed by the condition name and the first button of the first button
            // group, so Buttons and its first Button list must be non-empty.
            this.mStatus.startCoolTimer(Success.Name, Success.Buttons[0].Button[0], Success.CoolTime, result);
            // Taking a combo resets mChainCount to 0.
            mChainCount = 0;
            // outAnimSpeed is written only on success. On -1 the caller's ref value is left as it
            // was.
            outAnimSpeed = Success.AnimSpeed;
        }
        return result;
    }

    /// <summary>
    /// SPキャンセル制限
    /// </summary>
    private bool anmCheckSpatkKind(CmdList.CmdData Data)
    {
        CharacterCore atChr = this.AtkChr;
        // ATKCAN_ALWAYS short-circuits every cancel restriction below.
        if (Data.param.SkillFlags.ATKCAN_ALWAYS) return true;
        if (Data.param.SkillCancel == ChrParam.CommandCondition.eCancel.JCAN)
        {
            // Elapsed attack time is converted to whole frames. For example, TimePass 0.25 s at 60
            // fps rounds to 15.
            int outFrame = Mathf.RoundToInt(this.mAtkCtrl.TimePass * App.LocalSystem<AppSystem>.Instance.fps);
            // A jump cancel first needs mPrgF bit 16, and then a non-null AtkChr.
            if (!Utility.tstFLAG(this.mPrgF, 16u))
            {
                return false;
            }
            if (atChr == null)
            {
                return false;
            }
            // Either the attacking character's mAnmF bit 32 or this character's mPrgF bit 4 must
            // be set.
            if (!(Utility.tstFLAG(atChr.mAnmF, 32u) || Utility.tstFLAG(this.mPrgF, 4u)))
            {
                return false;
            }
            // The attacker's AtkF bit 4 must be set. A negative JCancelDelay disables the window,
            // and the current frame must be below the delay. With delay 20, frame 15 passes and
            // frame 20 returns false.
            if ((Utility.tstFLAG(atChr.mAtkCtrl.AtkF, 4u)) && (mAtkCtrl.JCancelDelay >= 0) && (outFrame < this.mAtkCtrl.JCancelDelay))
            {
                // Accepting a jump cancel also sets mPrgF bit 2048 as a side effect before
                // returning true.
                Utility.orFLAG(ref this.mPrgF, 2048u);
                return true;
            }
        }
        else if (Utility.tstFLAG(this.mAtkCtrl.AtkF, 2u))
        {
            // A cancel type other than JCAN is allowed only while this character's AtkF bit 2 is
            // set.
            return true;
        }

        // JCAN requests that fail the delay window, and other types without AtkF bit 2, end here.
        return false;
    }

    /// <summary>
    //  ｷｬﾝｾﾙﾁｪｯｸ
    /// </summary>
    private bool anmCheckCancel(CmdList.CmdData Data)
    {

        // While mAnmF bit 4096 is set and bit 1048576 is clear, SPATK2 and EXATK skills cancel
        // regardless of every later rule.
        if (Utility.tstFLAG(this.mAnmF, 4096u) && !Utility.tstFLAG(this.mAnmF, 1048576u))
        {
            ChrParam.CommandCondition.eKIMD kind = Data.param.SkillKind;
            if ((kind == ChrParam.CommandCondition.eKIMD.SPATK2) ||
                (kind == ChrParam.CommandCondition.eKIMD.EXATK))
            {
                return true;
            }
        }

        // anmCheckSameCancel returns false, so control continues to the SUPER test.
        if (this.anmCheckSameCancel(Data))
            return true;

        // SUPER cancels that were not accepted by the skill-kind test above are refused here,
        // before anmCheckSpatkKind is consulted.
        if (Data.param.SkillCancel == ChrParam.CommandCondition.eCancel.SUPER) return false;

        // All remaining cancel types are decided by the cancel-kind and timing rules.
        return this.anmCheckSpatkKind(Data);
    }

    /// <summary>
    /// Returns a constant false, so the same-cancel step in anmCheckCancel never accepts.
    /// </summary>
    private bool anmCheckSameCancel(CmdList.CmdData Data)
    {
        return false;
    }

    /// <summary>
    /// エリアルコンボの必須情報を格納
    /// </summary>
    public void anmExecAerial()
    {
        // Jump speed is cleared on every call, before any early return.
        this.mJSpd = 0;
        // A nearly zero air speed (below 0.0001) cancels the air time, so the launch branch is
        // skipped. For example, mAirTime 30 with mAirSpeed 0.00005 becomes mAirTime 0.
        if (this.mAirTime > 0)
        {
            if (Mathf.Abs(this.mAirSpeed) < 0.0001f)
            {
                this.mAirTime = 0;
            }
        }

        // In online play, a networked character that is neither the local player nor a CPU returns
        // here. It skips the physics and also the reset at the end, so its air values persist.
        if (GameInformation.isOnline())
        {
            if (this.mNet != null)
            {
                if (this.mUniqueId != CharacterSystem.mPlayerNo && !this.isCPU())
                {
                    return;
                }
            }
        }

        if (this.mAirTime > 0)
        {
            this.mDSpd = this.mDAcl = 0.0f;
            // Forward speed is the negated air distance, moving the character backward along its
            // facing.
            this.mFSpd = (this.mAirDist * -1.0f);
            this.mFAcl = 0.0f;
            this.mYSpd = this.mAirSpeed;
            // Vertical deceleration is sized from the rise time. For example, with speed 10,
            // altitude security 2, air time 20 and offset 0, the result is -(12 / 10) = -1.2. The
            // Abs and minus sign keep it at or below zero.
            this.mYAcl = -Mathf.Abs((this.mAirSpeed + this.mStatus.Param.mAltitudeSecurity) / (this.mAirTime * 0.5f + this.mAirTimeOfs));
            this.mOtherYSpd = 0.0f;
            this.mOtherYAcl = 0.0f;

            // mAnmF bit 32 at launch time is mirrored into mEtcF bit 1024.
            if (Utility.tstFLAG(this.mAnmF, 32u))
            {
                Utility.orFLAG(ref this.mEtcF, 1024u);
            }

            // mPrgF bit 4 marks the launched state. The else branch on a later call,
            // anmCheckSpatkKind and setSKillAprroachPos all read or clear it.
            Utility.orFLAG(ref this.mPrgF, 4u);
            this.mStiffWait = ChrDefine.eSTIFF.UKEMI;

            // A non-zero offset moves the apex, so the descent gets its own acceleration. f2 is
            // the time to the apex and the fall distance is mYAcl·f2²/2, spread over the remaining
            // (f1−f2) time. Example: f1 20 and offset 2 give f2 12, mYAcl -1 and a distance of
            // -72. The remaining 8 gives mAirFallAcl = -72/32 = -2.25. mEtcF bit 64 records that
            // this value applies.
            if (this.mAirTimeOfs != 0)
            {
                float f1 = this.mAirTime;
                float f2 = (float)(f1 * 0.5f + this.mAirTimeOfs);
                float fAirFallAcc = this.mYAcl * (f2 * f2) * 0.5f;
                this.mAirFallAcl = fAirFallAcc / ((f1 - f2) * (f1 - f2) * 0.5f);
                Utility.orFLAG(ref this.mEtcF, 64u);
            }
            else
            {
                // Without an offset, bit 64 is cleared so a mAirFallAcl left from an earlier
                // launch is not flagged as current.
                Utility.clrFLAG(ref this.mEtcF, 64u);
            }
        }
        else
        {
            // エリアル受付外に対してジャストモードだった場合
            if (Utility.tstFLAG(this.mPrgF, 4u))
            {
                // With mPr2F bit 1 or mAn2F bit 4, the character gets base gravity and SOUSAI
                // stiffness instead of a per-damage-state vertical speed.
                if (Utility.tstFLAG(this.mPr2F, 1u) || Utility.tstFLAG(this.mAn2F, 4u))
                {
                    this.mFSpd = (this.mAirDist * -1.0f);
                    this.mFAcl = 0.0f;
                    this.mYSpd = this.mAirSpeed;
                    this.mYAcl = GRAV_BASE;
                    this.mOtherYSpd = 0.0f;
                    this.mOtherYAcl = 0.0f;
                    this.mStiffWait = ChrDefine.eSTIFF.SOUSAI;
                }
                else
                {
                    // Vertical speed follows the damage state. Lifting states get AERIAL_YSPD plus
                    // air speed, BUTT also loses 10 forward speed, and BOUND and TATA are driven
                    // downward from -20. Other states keep their velocities.
                    switch (this.mDmgSta)
                    {
                        case AtkCtrl.eDMGSTA.UKI:
                        case AtkCtrl.eDMGSTA.KIRI:
                        case AtkCtrl.eDMGSTA.AERIAL_START:
                        case AtkCtrl.eDMGSTA.METEOR:
                        case AtkCtrl.eDMGSTA.KORO:
                            this.mYSpd = AERIAL_YSPD + this.mAirSpeed;
                            break;

                        case AtkCtrl.eDMGSTA.BUTT:
                            this.mFSpd -= 10.0f;
                            this.mYSpd = AERIAL_YSPD + this.mAirSpeed;
                            break;

                        case AtkCtrl.eDMGSTA.BOUND:
                        case AtkCtrl.eDMGSTA.TATA:
                            this.mYSpd = -20.0f + this.mAirSpeed;
                            break;
                    }
                }
            }
            // エリアル中
            else if (Utility.tstFLAG(this.mDmgF, 8192u))
            {
                // Not launched but already airborne (mDmgF bit 8192): only gravity is reset and
                // the extra vertical terms are zeroed.
                this.mYAcl = GRAV_BASE;
                this.mOtherYSpd = 0.0f;
                this.mOtherYAcl = 0.0f;
            }

            // Whenever mDmgF bit 8192 is set in this branch, horizontal motion is zeroed. This
            // also overwrites the BUTT forward adjustment made just above.
            if (Utility.tstFLAG(this.mDmgF, 8192u))
            {
                this.mFSpd = this.mFAcl = 0.0f;
                this.mDSpd = this.mDAcl = 0.0f;
            }
        }

        // The air inputs are consumed, so a later call without new data takes the non-launch
        // branch.
        this.mAirTime = 0;
        this.mAirDist = this.mAirSpeed = 0.0f;
    }

    /// <summary>
    /// アニアルスローの必須情報を格納
    /// </summary>
    public void anmExecAerialThrow()
    {

        // Without stored down information nothing happens, and the aerial inputs keep their
        // current values.
        if (this.tdownInfo != null)
        {
            // The stored down data is copied into the same fields that anmExecAerial reads and
            // then clears.
            this.mDmgSta = this.tdownInfo.mDmgSta;
            this.mAirTime = this.tdownInfo.AirTime;
            this.mAirTimeOfs = this.tdownInfo.AirTimeOfs;
            this.mAirDist = this.tdownInfo.AirDist;
            this.mAirSpeed = this.tdownInfo.AirSpeed;
            this.mBSpd = this.tdownInfo.BoundSpd;
            this.mBAcl = this.tdownInfo.BoundAcl;
            this.mBoundCount = this.tdownInfo.BoundCounter;


            // A 180-degree yaw is applied through rollSetAngle before the launch physics are
            // computed.
            Vector3 rot = new Vector3(0.0f, 180.0f, 0.0f);

            this.rollSetAngle(rot, false);
            // anmExecAerial consumes the copied air values. mDmgSta and the bound fields survive
            // for the animation choice below.
            anmExecAerial();

            // Every case sets mChrF bit 8, and then requests the damage animation that matches the
            // down state. Unlisted states use the floating one.
            switch (this.mDmgSta)
            {
                case AtkCtrl.eDMGSTA.BUTT:
                    Utility.orFLAG(ref this.mChrF, 8u);
                    this.animReq("AnimDAMAGE_CMN_BUTT", false, false);
                    break;
                case AtkCtrl.eDMGSTA.BOUND:
                    Utility.orFLAG(ref this.mChrF, 8u);
                    this.animReq("AnimDAMAGE_CMN_BOUND_UTUBUSE", false, false);
                    break;
                case AtkCtrl.eDMGSTA.TATA:
                    Utility.orFLAG(ref this.mChrF, 8u);
                    this.animReq("AnimDAMAGE_CMN_TATA_UTUBUSE", false, false);
                    break;
                default:
                    Utility.orFLAG(ref this.mChrF, 8u);
                    this.animReq("AnimDAMAGE_CMN_UKI", false, false);
                    break;
            }
        }
    }

    /// <summary>
    /// Requires mCurrentAnim to be non-null. True only for the three forward movement animations.
    /// </summary>
    public bool isAnimForwardStep()
    {
        AnimBase.eANIMNO no = this.mCurrentAnim.getAnimNo();
        if (no == AnimBase.eANIMNO.FORWARD_STEP ||
            no == AnimBase.eANIMNO.FORWARD_WALK ||
            no == AnimBase.eANIMNO.FORWARD_SHUFFLE_WALK) return true;
        return false;
    }


    /// <summary>
    /// 必殺技演出の移動計算
    /// </summary>
    public bool CheckSKillAprroach(CharacterCore target)
    {
        // result starts true and the switch only assigns true, so any non-null target yields true
        // and a null target yields false.
        bool result = true;
        if (target == null) return false;

        Vector3 vdir = this.transform.position - target.transform.position;
        vdir.y = 0.0f;

        switch (this.mSkillApporachType)
        {
            case ChrDefine.eSKILL_APPROACH.KENGEKI:
            default:
                if (Utility.tstFLAG(this.mAnmF, 32u))
                {
                    result = true;
                }
                break;
            case ChrDefine.eSKILL_APPROACH.KENGEKI_JUMP:
                if (Utility.tstFLAG(this.mAnmF, 32u))
                {
                    result = true;
                }
                break;
        }
        return result;
    }

    public void startSKillAprroach()
    {
        // Must run before execSKillAprroach and setSKillAprroachPos, which both measure from
        // mSkillApproachStartPos and this timer.
        this.mSKillApproachTimer = 0;
        this.mSkillApproachStartPos = this.transform.position;
        this.rollTarget(0.0f);
    }

    public bool execSKillAprroach()
    {
        bool bLast = false;

        // The limit is a frame count scaled to seconds. For example, 30 × 0.02 gives 0.6 s.
        float fResult = this.mSkillApproachTimeLimit * UnityEngine.Time.fixedDeltaTime;
        float fLimitResult = fResult;

        // The timer is clamped to the limit, and the step that reaches it reports completion.
        this.mSKillApproachTimer += this.DeltaTime;
        if (this.mSKillApproachTimer >= fLimitResult)
        {
            this.mSKillApproachTimer = fLimitResult;
            bLast = true;
        }

        if (this.mTargetChrCore != null)
        {
            Vector3 vdir = this.transform.position - this.mTargetChrCore.transform.position;
            vdir.y = 0.0f;
            // Movement continues only while the XZ distance to the target exceeds
            // mSkillApproachDistNear. Inside that ring the forward speed is zeroed.
            if (vdir.magnitude > this.mSkillApproachDistNear)
            {
                Vector3 startVdir = this.mSkillApproachStartPos - this.mTargetChrCore.transform.position;
                startVdir.y = 0.0f;
                // The distance to cover runs from the recorded start to the stop ring, not from
                // the current position.
                float distNear = startVdir.magnitude - this.mSkillApproachDistNear;

                // An ease-out fraction of 1 − ((T − t)/T)², clamped to 0..1. Example: T 0.6 and t
                // 0.3 give 1 − 0.25 = 0.75.
                float rate = 1.0f - (fLimitResult - this.mSKillApproachTimer) * (fLimitResult - this.mSKillApproachTimer) / (fLimitResult * fLimitResult);
                if(rate < 0.0f) rate = 0.0f;
                if(rate > 1.0f) rate = 1.0f;
                startVdir.y = 0.0f;
                // Speed is the covered fraction of the total distance divided by the step time.
                // Example: distNear 5, rate 0.75 and DeltaTime 0.02 give 187.5.
                this.mFSpd = distNear * rate / this.DeltaTime;
            }
            else
            {
                this.mFSpd = 0.0f;
            }

            this.rollTarget(0.0f);
        }
        else
        {
            // Losing the target ends the approach at once.
            bLast = true;
        }

        return bLast;
    }


    /// <summary>
    /// Needs mTargetChrCore and the start position from startSKillAprroach. The final point is the
    /// target's position pulled back by DistNear toward the start on the XZ plane. For example,
    /// target (10,·,0), start (0,·,0) and DistNear 2 give (8,·,0).
    /// </summary>
    public bool setSKillAprroachPos()
    {
        Vector3 vdir = this.mTargetChrCore.transform.position - mSkillApproachStartPos;
        vdir.y = 0.0f;
        vdir.Normalize();

        this.mKengekiMove = this.mTargetChrCore.transform.position;
        this.mKengekiMove.x -= vdir.x * this.mSkillApproachDistNear;
        this.mKengekiMove.z -= vdir.z * this.mSkillApproachDistNear;

        // Grounded approaches land at floor height and clear the launch flag mPrgF bit 4. Jump
        // approaches end DistFar above the floor.
        switch (this.mSkillApporachType)
        {
            case ChrDefine.eSKILL_APPROACH.KENGEKI:
            default:
                this.mKengekiMove.y = this.mFloorY;
                Utility.clrFLAG(ref this.mPrgF, 4u);
                break;

            case ChrDefine.eSKILL_APPROACH.KENGEKI_JUMP:
                this.mKengekiMove.y = this.mFloorY + this.mSkillApproachDistFar;
                break;
        }


        Vector3 eftWPos = Vector3.zero;
        Vector3 eftJPos = Vector3.zero;
        // The J_X joint position is sampled before the teleport, while eftJPos is taken after it,
        // so the effects span the old and new positions.
        this.getJointPosition(ChrDefine.eJoint.J_X, ref eftWPos);

        // All movement is stopped before the position is written, so residual speed does not carry
        // the character off the snapped point.
        this.MOVE_STOP_ALL(true, true);
        this.transform.localPosition = mKengekiMove;

        // 接続部でのエフェクト
        string pathName = ChrDefine.JointTbl(ChrDefine.eJoint.J_X).jpath;
        // If the joint path is not found, the root transform is used for the effect position and
        // rotation.
        Transform trOwn = this.transform.Find(pathName);
        if (trOwn == null)
        {
            trOwn = this.transform;
        }

        eftJPos = trOwn.position;

        // 次の必殺技演出中の足元
        App.LocalSystem<EffectSystem>.Instance.CreateEffect("eff_cm_0151_00", null, ChrDefine.eJoint.J_NULL, string.Empty,
                                                                eftJPos, trOwn.rotation, "eff_cm_0151_00", false, false);

        // The second effect starts at the pre-teleport joint position. When it has KengekiMoveEFT,
        // that component receives both endpoints.
        GameObject mngObj = App.LocalSystem<EffectSystem>.Instance.CreateEffect("eff_cm_0150_00", null, ChrDefine.eJoint.J_NULL, string.Empty,
                                                             eftWPos, trOwn.rotation, "eff_cm_0150_00", false, false);
        if (mngObj != null)
        {
            KengekiMoveEFT setEft = mngObj.GetComponent<KengekiMoveEFT>();
            if (setEft != null)
            {
                setEft.setupMoveEft(this, eftWPos, eftJPos);
            }
        }

        // 演出移動エフェクト

        CmnAnimDirects.Substance substance = null;

        // The approach effect prefers a shared EffectSystem entry with the same name, and
        // otherwise uses this character's own parameter.
        switch (this.mSkillApporachType)
        {
            case ChrDefine.eSKILL_APPROACH.KENGEKI:
            default:
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(this.mCmnAnimDirects.mEftApproach.Name);
                }
                if (substance != null)
                {
                    this.requestEftFromParam(substance.mEftApproach);
                }
                else
                {
                    this.requestEftFromParam(this.mCmnAnimDirects.mEftApproach);
                }
                break;

            case ChrDefine.eSKILL_APPROACH.KENGEKI_JUMP:
                if (App.LocalSystem<EffectSystem>.Instance != null)
                {
                    substance = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(this.mCmnAnimDirects.mEftApproachAir.Name);
                }
                if (substance != null)
                {
                    this.requestEftFromParam(substance.mEftApproachAir);
                }
                else
                {
                    this.requestEftFromParam(this.mCmnAnimDirects.mEftApproachAir);
                }
                break;
        }

        // Returns false on every path.
        return false;
    }

    /// <summary>
    /// 遠距離必殺技で演出継続できるかどうか
    /// </summary>
    public bool checkKengekiRateContinuation()
    {
        // True only when the previous animation was BOUND_UTUBUSE and the current one is
        // BOUND_DOWN_UTUBUSE.
        bool bRet = false;

        // アニメ名保存用
        if (this.mAnimNoOld == AnimBase.eANIMNO.DAMAGE_CMN_BOUND_UTUBUSE)
        {
            if (mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.DAMAGE_CMN_BOUND_DOWN_UTUBUSE)
            {
                bRet = true;
            }
        }

        return bRet;
    }

    /// <summary>
    /// 相殺優先度を取得
    /// </summary>
    public int getAtkSousaiPriority()
    {
        // The tier is picked by precedence. AtrF bit 536870912 gives NOTSOUSAI, bit 2 gives EXATK
        // and bit 1 gives a special tier. Anything else gets a normal tier. Special and normal
        // split further by mChrF bit 268435456 or mEnemyF bit 1.
        ChrDefine.eSOUSAIPRIORITY level = ChrDefine.eSOUSAIPRIORITY.DAFAULT;

        if (Utility.tstFLAG(this.mAtkCtrl.AtrF, 536870912u))
        {
            level = ChrDefine.eSOUSAIPRIORITY.NOTSOUSAI;
        }
        else if (Utility.tstFLAG(this.mAtkCtrl.AtrF, 2u))
        {
            level = ChrDefine.eSOUSAIPRIORITY.EXATK;
        }
        else if (Utility.tstFLAG(this.mAtkCtrl.AtrF, 1u))
        {
            if (Utility.tstFLAG(this.mChrF, 268435456u) || Utility.tstFLAG(this.mEnemyF, 1u))
            {
                level = ChrDefine.eSOUSAIPRIORITY.SPATK;
            }
            else
            {
                level = ChrDefine.eSOUSAIPRIORITY.SPATK_ZAKO;
            }
        }
        else if (Utility.tstFLAG(this.mChrF, 268435456u) || Utility.tstFLAG(this.mEnemyF, 1u))
        {
            level = ChrDefine.eSOUSAIPRIORITY.DAFAULT;
        }
        else
        {
            level = ChrDefine.eSOUSAIPRIORITY.NORMAL_ZAKO;
        }

        // NOTSOUSAI is returned as is. Every other tier is offset by the attack's own
        // SousaiPriority.
        if (level == ChrDefine.eSOUSAIPRIORITY.NOTSOUSAI)
        {
            return (int)level;
        }

        return (int)level + this.mAtkCtrl.SousaiPriority;
    }

    /// <summary>
    /// 相殺チェック
    /// </summary>
    private bool CheckSousai(CharacterCore target, HIT_RESULT resHit)
    {
        // A null target produces no clash.
        if (target == null) return false;

        bool bRet = false;

        int my = this.getAtkSousaiPriority();
        int tg = target.getAtkSousaiPriority();

        Debug.Log("CheckSousai " + my + " VS " + tg);

        // The higher priority keeps its attack and only the loser's attack controller is put into
        // the clash state.
        if (my > tg)
        {
            target.mAtkCtrl.setSousai();
            bRet = true;
        }
        else if (my < tg)
        {
            this.mAtkCtrl.setSousai();
            bRet = true;
        }
        else if(my != 99999)
        {
            this.mAtkCtrl.setSousai();
            target.mAtkCtrl.setSousai();

            this.atkExecHitSlow(App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSousaiHitStopTime,0.0f,target);
            shake_cs.ShakeStartParam(App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSousaiCameraShakeParam);

            App.LocalSystem<EffectSystem>.Instance.reqHitReserve(EftDefine.eEFTHIT.CMNSOUSAI, this, target, resHit.pos, resHit.way, null, string.Empty);

            this.mStatus.addSkillPointKenki(Mathf.Round(App.LocalSystem<ActionSystem>.Instance.mGameParameter.mKenkiGaugeAddSetting.mSousai), this);
            target.mStatus.addSkillPointKenki(Mathf.Round(App.LocalSystem<ActionSystem>.Instance.mGameParameter.mKenkiGaugeAddSetting.mSousai), target);

            bRet = true;
        }
        return bRet;
    }

    /// <summary>
    /// 敵が投げ、味方が掴まれの特殊アテミチェック
    /// </summary>
    private bool _atemiCheck(CharacterCore tgt, HIT_RESULT ret)
    {
        // This character starts as the thrower and tgt as the one held. If both have AtrF bit 32,
        // no atemi applies. If only tgt has it, the roles swap, so the side with bit 32 acts as
        // thrower.
        if (tgt == null) return false;

        CharacterCore enemyChr = this;
        CharacterCore allyChr = tgt;
        if (Utility.tstFLAG(enemyChr.mAtkCtrl.AtrF, 32u))
        {
            if (Utility.tstFLAG(allyChr.mAtkCtrl.AtrF, 32u))
                return false;	// 掴まり同士の相殺なので、アテミハメは発生しない
        }
        else if (Utility.tstFLAG(allyChr.mAtkCtrl.AtrF, 32u))
        {
            enemyChr = tgt;
            allyChr = this;
        }

        ChrParam.AtkParam atkData = null;
        // The attack data comes from the shared game-parameter list when mEt2F bit 256 is set and
        // that list exists, and otherwise from the thrower's own list.
        if (Utility.tstFLAG(enemyChr.mEt2F, 256u) && App.LocalSystem<ActionSystem>.Instance != null && App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList != null)
        {
            atkData = App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList.getAtkParam(enemyChr.mAtkCtrl.AtkInfoName);
        }
        else
        {
            atkData = enemyChr.mAtkList.getAtkParam(enemyChr.mAtkCtrl.AtkInfoName);
        }
        if (atkData == null)
        {
            // The fallback searches each skill controller's list in order. The first match marks
            // the attack as a skill through setSkill.
            List<CharacterSkillCtrl> ctrl_list = enemyChr.getSkillCtrlList();

            for (int i = 0; i < ctrl_list.Count; i++)
            {
                atkData = ctrl_list[i].mAtkList.getAtkParam(enemyChr.mAtkCtrl.AtkInfoName);
                if (atkData != null)
                {
                    enemyChr.mAtkCtrl.setSkill();
                    break;
                }
            }
        }

        if (atkData == null) return false;

        // Only the first parameter entry's ATEMI flag is read, so that entry must exist.
        if (!atkData.getAtkParamList(0).Flags.AtrF.ATEMI) return false;

        // The held side's attack is cancelled, then the thrower's attack is executed against it.
        // The last bool passed is true when mAnmF bit 8192 is clear.
        allyChr.mAtkCtrl.setSousai();
        enemyChr.atkExec(allyChr, enemyChr.mAtkCtrl, atkData,
                         ret.pos, ret.way, !Utility.tstFLAG(enemyChr.mAnmF, 8192u), ChrDefine.eJoint.J_NULL);
        return true;
    }

    /// <summary>
    /// 相殺あたり判定確認用
    /// </summary>
    private void AtkHitCheckSousai(ref List<CharacterCore> list)
    {
        // Compares this character's attack volumes with other characters' attack volumes to
        // resolve atemi and clashes.
        CharacterCore target = null;
        HIT_RESULT ret = new HIT_RESULT();
        bool hit = false;

        for (int j = 0; j < list.Count; j++)
        {
            target = list[j];

            // Targets are skipped when they are the owner, have no attack volumes, fail the 3u or
            // bit 1 tests on mAtkCtrl.Flag, or have bit 256 set.
            if (target.isOwnerChr)
            {
                continue;
            }

            if (target.mColAtkList == null) continue;
            if (target.mColAtkList.Count == 0) continue;
            if (!Utility.tstFLAG(target.mAtkCtrl.Flag, 3u)) continue;
            // コッチ専用で無敵中なら
            if (!Utility.tstFLAG(target.mAtkCtrl.Flag, 1u)) continue;
            if (Utility.tstFLAG(target.mAtkCtrl.Flag, 256u)) continue;

            // アテミチェックフラグ
            hit = false;

            GeomSphere col_my = null;
            GeomSphere col_tg = null;
            // Each own volume is tried in turn. Once a hit is recorded against this target, the
            // remaining own volumes are skipped.
            for (int i = 0; i < mColAtkList.Count; i++)
            {
                col_my = mColAtkList[i];

                if (hit) break;
                // Without a support collider, each own volume is a sphere. With one, it becomes a
                // capsule from the support point to the volume, with the same radius.
                if (mSupportColAtk == null)
                {
                    // 近接（自分の攻撃判定→相手の攻撃判定
                    for (int k = 0; k < target.mColAtkList.Count; k++)
                    {
                        col_tg = target.mColAtkList[k];

                        if (target.mSupportColAtk == null)
                        {

                            // 自分：近接 vs 相手：近接
                            if (col_my == null || col_tg == null) return;
                            // A null volume returns from the whole method, so later targets are
                            // not checked that frame. On overlap, atemi is tried first and the
                            // clash only if atemi did not apply.
                            if (Collision.CheckSphere(ref ret, col_my, col_tg))
                            {
                                // 敵の投げと自分の掴まりの場合はアテミチェック
                                hit = this._atemiCheck(target, ret);
                                if (!hit)
                                {
                                    // カウンターのチェック
                                    hit = this.CheckSousai(target, ret);
                                }
                                // The first overlap ends the inner loop even when neither check
                                // applied. Then hit is false and the next own volume is tried.
                                break;
                            }
                        }
                        else
                        {

                            // 自分：近接 vs 相手：遠隔
                            // 自身の攻撃が内部にねじ込まれるカプセル形状に変更する
                            GeomCapsule colCap = new GeomCapsule(this.gameObject);
                            // The target's ranged attack is modelled as a capsule from its support
                            // point to the attack volume.
                            colCap.mWPosS = target.mSupportColAtk.mWPos;
                            colCap.mWPosE = col_tg.mWPos;
                            colCap.radius = col_tg.radius;

                            if (Collision.CheckSphereCapsule(ref ret, col_my, colCap))
                            {
                                // 敵の投げと自分の掴まりの場合はアテミチェック
                                hit = this._atemiCheck(target, ret);
                                if (!hit)
                                {
                                    // カウンターのチェック
                                    hit = this.CheckSousai(target, ret);
                                }
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // 遠隔（自分の攻撃判定→相手の攻撃判定
                    GeomCapsule colCapMy = new GeomCapsule(this.gameObject);
                    // The own capsule is built once per own volume and reused against every target
                    // volume.
                    colCapMy.mWPosS = mSupportColAtk.mWPos;
                    colCapMy.mWPosE = col_my.mWPos;
                    colCapMy.radius = col_my.radius;

                    for (int k = 0; k < target.mColAtkList.Count; k++)
                    {
                        col_tg = target.mColAtkList[k];

                        if (target.mSupportColAtk == null)
                        {

                            // 自身の攻撃が内部にねじ込まれるカプセル形状に変更する
                            // 自分：遠隔 vs 相手：近接
                            if (colCapMy == null || col_tg == null) return;
                            // The target's sphere is passed first and the own capsule second.
                            if (Collision.CheckSphereCapsule(ref ret, col_tg, colCapMy))
                            {
                                // 敵の投げと自分の掴まりの場合はアテミチェック
                                hit = this._atemiCheck(target, ret);
                                if (!hit)
                                {
                                    // カウンターのチェック
                                    hit = this.CheckSousai(target, ret);
                                }
                                break;
                            }
                        }
                        else
                        {
                            // 自分：遠隔 vs 相手：遠隔

                            // 自身の攻撃が内部にねじ込まれるカプセル形状に変更する
                            // 相手側も判定の整合性のためにカプセルで判定する
                            GeomCapsule colCapTg = new GeomCapsule(this.gameObject);
                            // When both sides are ranged, both are capsules, so the
                            // capsule-capsule test is used.
                            colCapTg.mWPosS = target.mSupportColAtk.mWPos;
                            colCapTg.mWPosE = col_tg.mWPos;
                            colCapTg.radius = col_tg.radius;

                            if (colCapMy == null || colCapTg == null) return;
                            if (Collision.CheckCapsule(ref ret, colCapMy, colCapTg))
                            {
                                // 敵の投げと自分の掴まりの場合はアテミチェック
                                hit = this._atemiCheck(target, ret);
                                if (!hit)
                                {
                                    // カウンターのチェック
                                    hit = this.CheckSousai(target, ret);
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 攻撃あたり判定確認
    /// </summary>
    private void AtkHitCheck(ref List<CharacterCore> list)
    {
        // Compares this character's attack volumes with each other character's damage volumes and
        // executes the first hit per target.
        CharacterCore target = null;
        HIT_RESULT ret = new HIT_RESULT();

        for (int j = 0; j < list.Count; j++)
        {
            target = list[j];

            if (target.isOwnerChr)
            {
                continue;
            }

            bool hit = false;

            // 投げ範囲チェック
            if (Utility.tstFLAG(this.mAtkCtrl.AtrF, 8u) &&
                !Utility.tstFLAG(this.mAtkCtrl.AtrF, 16u))
            {
                // 投げ範囲と重ならない場合には何もしない
                Vector3 myPos = new Vector3(this.GetColThrowField().mWPos.x, 0.0f, this.GetColThrowField().mWPos.z);
                // For a throw (AtrF bit 8 set, bit 16 clear), targets whose throw fields do not
                // overlap on the XZ plane are skipped. Example: radii 1 and 1.5 with distance 3
                // means skip.
                Vector3 tgPos = new Vector3(target.GetColThrowField().mWPos.x, 0.0f, target.GetColThrowField().mWPos.z);

                if (Vector3.Distance(myPos, tgPos) > (this.GetColThrowField().radius + target.GetColThrowField().radius))
                {
                    continue;
                }
            }

            ChrParam.AtkParam atkData = null;
            // The attack data is resolved once per target before any overlap test, from the same
            // sources as in _atemiCheck.
            if (Utility.tstFLAG(this.mEt2F, 256u) && App.LocalSystem<ActionSystem>.Instance != null && App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList != null)
            {
                atkData = App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList.getAtkParam(this.mAtkCtrl.AtkInfoName);
            }
            else
            {
                atkData = this.mAtkList.getAtkParam(this.mAtkCtrl.AtkInfoName);
            }

            GeomSphere col_sph = null;
            for (int i = 0; i < mColAtkList.Count; i++)
            {
                col_sph = mColAtkList[i];
                // One hit per target. A recorded hit stops the remaining own volumes.
                if (hit) break;
                if (mSupportColAtk == null)
                {
                    // 近接

                    for (int k = 0; k < target.mColDamageList.Count; k++)
                    {
                        // A null volume returns from the whole method and ends checks for the
                        // remaining targets.
                        if (col_sph == null || target.mColDamageList[k] == null) return;

                        //---------------------------------------------------------------
						// 今回の必殺技演出のメモ
						// 必殺技演出の接近中は、接近アニメーションを再生し続ける事で
						// 座標を移動する方式の為、
						// もし接近できなかった場合は、攻撃当たり判定を追加して、
						// 近くの相手に必殺技が当たらなくなってしまう状態になってしまう。
						//---------------------------------------------------------------
						// 以下、必殺技演出の当たり判定の処理.

                        if (this.mKengekiSuccess &&
                            this.mTargetChrCore != null && 
                            this.mTargetChrCore.Equals(target) &&
                            App.LocalSystem<ActionSystem>.Instance.mGameParameter != null)
                        {
							// 当たり判定のサイズをあげる事で、近くにいなくても当たるように判定を変更する.
							float originalRad = col_sph.radius;
                            // Against the current approach target after a successful approach, the
                            // sphere is temporarily scaled by mKengekiAtkColSizeRate. It is
                            // restored on both outcomes. Example: 0.5 × 3 gives 1.5.
                            col_sph.radius = col_sph.radius * App.LocalSystem<ActionSystem>.Instance.mGameParameter.mKengekiAtkColSizeRate;
							
							//---------------------------------------------------------------

							// 当たり判定チェック.
							if (Collision.CheckSphere(ref ret, col_sph, target.mColDamageList[k]))
							{
								// ダメージ範囲の当たり判定のサイズを戻す
								col_sph.radius = originalRad;

								// When no list had the attack, the skill controllers are searched,
								// and a match marks the attack as a skill.
								if (atkData == null)
								{
									List<CharacterSkillCtrl> ctrl_list = this.getSkillCtrlList();

									for (int i2 = 0; i2 < ctrl_list.Count; i2++)
									{
										atkData = ctrl_list[i2].mAtkList.getAtkParam(this.mAtkCtrl.AtkInfoName);
										if (atkData != null)
										{
											this.mAtkCtrl.setSkill();
											break;
										}
									}
								}
								// Atemi attacks do not deal normal hits here. The break leaves hit
								// false, so the next own volume is still tried.
								if (atkData.getAtkParamList(0).Flags.AtrF.ATEMI) break;

								// The damage volume's joint is passed so the hit is tied to the
								// struck part.
								this.atkExec(target, this.mAtkCtrl, atkData,
												 ret.pos, ret.way, !Utility.tstFLAG(this.mAnmF, 8192u), target.mColDamageList[k].joint);

								hit = true;
								break;
							}
							else
							{
								// ダメージ範囲の当たり判定のサイズを戻す
								col_sph.radius = originalRad;
							}
							//---------------------------------------------------------------

						}
                        else
                        {
                            if (Collision.CheckSphere(ref ret, col_sph, target.mColDamageList[k]))
                            {
                                if (atkData == null)
                                {
                                    List<CharacterSkillCtrl> ctrl_list = this.getSkillCtrlList();

                                    for (int i2 = 0; i2 < ctrl_list.Count; i2++)
                                    {
                                        atkData = ctrl_list[i2].mAtkList.getAtkParam(this.mAtkCtrl.AtkInfoName);
                                        if (atkData != null)
                                        {
                                            this.mAtkCtrl.setSkill();
                                            break;
                                        }
                                    }
                                }
                                if (atkData.getAtkParamList(0).Flags.AtrF.ATEMI) break;
                                this.atkExec(target, this.mAtkCtrl, atkData,
                                                 ret.pos, ret.way, !Utility.tstFLAG(this.mAnmF, 8192u), target.mColDamageList[k].joint);
                                hit = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // 遠隔（攻撃判定、ダメージ判定は近接を想定
                    // 自分の攻撃判定カプセルの作成
                    // 自身の攻撃が内部にねじ込まれるカプセル形状に変更する
                    GeomCapsule colCapMy = new GeomCapsule(this.gameObject);
                    colCapMy.mWPosS = mSupportColAtk.mWPos;
                    colCapMy.mWPosE = col_sph.mWPos;
                    colCapMy.radius = col_sph.radius;
                    // The base radius is saved so the enlarged capsule can be restored afterwards.
                    float color_sph_radius = col_sph.radius;

                    for (int k = 0; k < target.mColDamageList.Count; k++)
                    {
                        if (colCapMy == null || target.mColDamageList[k] == null) return;

                        //---------------------------------------------------------------
						// 今回の必殺技演出のメモ
						// 必殺技演出の接近中は、接近アニメーションを再生し続ける事で
						// 座標を移動する方式の為、
						// もし接近できなかった場合は、攻撃当たり判定を追加して、
						// 近くの相手に必殺技が当たらなくなってしまう状態になってしまう。
						//---------------------------------------------------------------
						// 以下、必殺技演出の当たり判定の処理.

						if (this.mKengekiSuccess && 
                            this.mTargetChrCore != null && this.mTargetChrCore.Equals(target))
                        {
							// The ranged case doubles the capsule radius instead of using the
							// parameter rate. For example, 0.5 becomes 1.0.
							colCapMy.radius = col_sph.radius * 2.0f;

							//---------------------------------------------------------------

							// 自分：遠隔 vs 相手：近接
							if (Collision.CheckSphereCapsule(ref ret, target.mColDamageList[k], colCapMy))
							{
								colCapMy.radius = color_sph_radius;

								if (atkData == null)
								{
									List<CharacterSkillCtrl> ctrl_list = this.getSkillCtrlList();

									for (int i2 = 0; i2 < ctrl_list.Count; i2++)
									{
										atkData = ctrl_list[i2].mAtkList.getAtkParam(this.mAtkCtrl.AtkInfoName);
										if (atkData != null)
										{
											this.mAtkCtrl.setSkill();
											break;
										}
									}
								}
								if (atkData.getAtkParamList(0).Flags.AtrF.ATEMI) break;

								// Ranged hits pass J_NULL rather than the damage volume's joint.
								this.atkExec(target, this.mAtkCtrl, atkData,
												 ret.pos, ret.way, !Utility.tstFLAG(this.mAnmF, 8192u), ChrDefine.eJoint.J_NULL);

								hit = true;

								//---------------------------------------------------------------

								break;
							}
							else
							{
								colCapMy.radius = color_sph_radius;
							}
							//---------------------------------------------------------------
						}
                        else {
							// 自分：遠隔 vs 相手：近接
							if (Collision.CheckSphereCapsule(ref ret, target.mColDamageList[k], colCapMy))
							{
								// This is the same skill-list fallback as in the melee path.
								if (atkData == null)
								{
									List<CharacterSkillCtrl> ctrl_list = this.getSkillCtrlList();

									for (int i2 = 0; i2 < ctrl_list.Count; i2++)
									{
										atkData = ctrl_list[i2].mAtkList.getAtkParam(this.mAtkCtrl.AtkInfoName);
										if (atkData != null)
										{
											this.mAtkCtrl.setSkill();
											break;
										}
									}
								}
								// An atemi attack leaves this damage volume loop without a hit.
								if (atkData.getAtkParamList(0).Flags.AtrF.ATEMI) break;

								this.atkExec(target, this.mAtkCtrl, atkData,
												 ret.pos, ret.way, !Utility.tstFLAG(this.mAnmF, 8192u), ChrDefine.eJoint.J_NULL);
								// A hit here stops further own volumes for this target. The loop
								// then moves to the next character.
								hit = true;
								break;
							}
						}
                    }
                }
            }
        }
    }

}
