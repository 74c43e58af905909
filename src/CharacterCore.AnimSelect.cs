/*
 * Chooses the character's next animation number and resets per-animation state when an animation
 * starts. anmUpdateCheck walks a priority chain: a queued combo request, then throws, then hit,
 * down, guard and grab reactions, then death, attacks, network-driven animations for remote
 * characters, and finally idle or move; each step returns an animation number or -1 to defer to
 * the next. anmInit clears transient flags, applies pending speed, acceleration and movement
 * orders, restores face, hand and part display, and derives mKengekiStatus from the current
 * animation number. anmUpdateCondition drops per-update flags and lets anmKengekiUpdate advance
 * the attack kengeki status, and anmUpdateJump combines checkEnableJump with the jump selectors.
 */
using UnityEngine;
using UnityEngine.Events;

public partial class CharacterCore : MonoBehaviour
{
    /// <summary>
    /// Resets state for the animation now held in mCurrentAnim. Flags that later steps need are
    /// sampled before the masked clears wipe them.
    /// </summary>
    private void anmInit()
    {
        mAtkCtrl.reset();
        // These reads must come before the mPrgF clear below; isBeforeThrow feeds the gravity
        // reset, and the two escape values are written back for TAKEON_SKILL at the end of this
        // method.
        bool isBeforeThrow = Utility.tstFLAG(mPrgF, AnmDefine.eProcess.THROW) || Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.ATTACK);
        bool isBEsacapeThrow = Utility.tstFLAG(mPrgF, AnmDefine.eProcess.THROWESCAPE);
        bool isCannotEscape = Utility.tstFLAG(mPrgF, AnmDefine.eProcess.CANNOTESCAPE);
        Utility.clrFLAG(ref mChrF, AnmDefine.eChrF.AUTO|AnmDefine.eChrF.INERT);
        Utility.clrFLAG(ref mAnmF, AnmDefine.eAnimF.NOACT);
        Utility.clrFLAG(ref mAn2F, AnmDefine.eAn2F.ATKSPD|AnmDefine.eAn2F.ESCAPE_OUT|AnmDefine.eAn2F.ESCAPE_IN|AnmDefine.eAn2F.ESCAPE_AIR|AnmDefine.eAn2F.REVENGE_A|AnmDefine.eAn2F.REVENGE_B|AnmDefine.eAn2F.ATKSPEED_SLOWLIGHT);
        // JUMPOLD is set by anmUpdateJump on a jump cancel; it is sampled here because the next
        // clear may remove it, and JUMP_EDGE is then set from the sampled value.
        bool isThroughJump = Utility.tstFLAG(mPrgF, AnmDefine.eProcess.JUMPOLD);
        Utility.clrFLAG(ref mPrgF, 1575120u);
        // JUMPEDGEを表示中は空循環を削除しない・・・
        if (isThroughJump)
            Utility.orFLAG(ref mPrgF, AnmDefine.eProcess.JUMP_EDGE);
        Utility.clrFLAG(ref mPr2F, 23u);
        Utility.clrFLAG(ref mEtcF, 3319285920u);
        uint temp = 3218898687u;
        Utility.clrFLAG(ref mNotF, temp);
        Utility.clrFLAG(ref mNo2F, 1672334591u);
        Utility.clrFLAG(ref mDmgF, 0u);
        Utility.clrFLAG(ref mEtcF, 3319285920u);
        Utility.clrFLAG(ref mEt2F, 2051277715u);
        // POSITION_LOCK is set on every init regardless of the previous animation.
        Utility.orFLAG(ref mPrgF, AnmDefine.eProcess.POSITION_LOCK);
        AnimSpeed = 1.0f;
        // mAnmF still holds the previous animation's flags here, because only NOACT was cleared
        // above. The rate is kept only when KENGEKI is set and checkKengekiRateContinuation
        // agrees; otherwise it goes back to 1.
        if (!Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.KENGEKI) || !checkKengekiRateContinuation())
            KengekiRate = 1.0f;
        mAnmNoTakeon = -1;

        mAnimParam.Init();
        mEffectParam.Init();
        mAudioParam.Init();

        // Without a layer controller, every layer above the base is weighted to zero, counting
        // down and stopping before index 0; with three layers, layers 2 and 1 are zeroed and layer
        // 0 keeps its weight.
        if (mAnimLayerCtrl == null)
        {
            for (int i = keepAnimator.layerCount - 1; i > 0; --i)
            {
                keepAnimator.SetLayerWeight(i, 0);
            }
        }

        // Both walk-phase flags survive only while the animation is FORWARD_WALK.
        if (mCurrentAnim.getAnimNo() != AnimBase.eANIMNO.FORWARD_WALK)
        {
            mbStartWalkLoop = false;
        }
        if (mCurrentAnim.getAnimNo() != AnimBase.eANIMNO.FORWARD_WALK)
        {
            mbStartWalkStop = false;
        }
        if (mDynamicBoneCtrl != null)
        {
            mDynamicBoneCtrl.SetEnableDynamicBones(true);
        }
        if (mPartsList != null)
        {
            // Each part's visibility goes back to the disp value stored in its list entry.
            for (int i = 0; i < mPartsList.mList.Count; i++)
            {
                DISP_PARTS(i, mPartsList.mList[i].disp);
            }
        }
        if (mHandList != null)
        {
            HANDL(mHandList.DefaultHandLeft);
            HANDR(mHandList.DefaultHandRight);
        }
        if (mFaceList != null)
        {
            // The face is chosen from the enum order, with both bounds exclusive: numbers strictly
            // between DAMAGE_FIRST and DOWN_FRONT get the damage face, numbers strictly between
            // ATTACK_MIN and ATKPARRY_MAX get the attack face, and anything else gets the default
            // face.
            if (mCurrentAnim.getAnimNo() > AnimBase.eANIMNO.DAMAGE_FIRST && mCurrentAnim.getAnimNo() < AnimBase.eANIMNO.DOWN_FRONT)
            {
                FACE_EYE(mFaceList.DamageFace.Eye);
                FACE_EYELINE(mFaceList.DamageFace.EyeLine);
                FACE_MOUTH(mFaceList.DamageFace.Mouth);
            }
            else if (mCurrentAnim.getAnimNo() > AnimBase.eANIMNO.ATTACK_MIN && mCurrentAnim.getAnimNo() < AnimBase.eANIMNO.ATKPARRY_MAX)
            {
                FACE_EYE(mFaceList.AttackFace.Eye);
                FACE_EYELINE(mFaceList.AttackFace.EyeLine);
                FACE_MOUTH(mFaceList.AttackFace.Mouth);
            }
            else
            {
                FACE_EYE(mFaceList.DefaultFace.Eye);
                FACE_EYELINE(mFaceList.DefaultFace.EyeLine);
                FACE_MOUTH(mFaceList.DefaultFace.Mouth);
            }
        }
        OPTION_DEFAULT_ALL();
        // && binds tighter than ||, so either button qualifies on its own. A hold frame of 0 turns
        // that button's check off; with mAttackAHoldFrame 30, an mAttackAHold of 30 or more
        // triggers the charged display.
        if (mStatus.Param.mChargeParam.mAttackAHoldFrame > 0.0f &&
             mStatus.mAttackAHold >= mStatus.Param.mChargeParam.mAttackAHoldFrame ||
             mStatus.Param.mChargeParam.mAttackBHoldFrame > 0.0f &&
             mStatus.mAttackBHold >= mStatus.Param.mChargeParam.mAttackBHoldFrame)
        {
            ChargedDispControl();
        }

        // Attack and shot reservations and the chain-combo data are dropped, so nothing queued
        // during the previous animation carries into this one.
        mAtkReserveList.Clear();
        mNowAtk = 0;
        mNextAtk = 0;
        mShotReserveList.Clear();
        mNowShot = 0;
        mNextShot = 0;
        mChainComboAtkContion = null;
        mChainCombo = null;

        mPartsMoveFixReserveList.Clear();

        // A pending vertical acceleration below 0.0001 in magnitude counts as none. Under
        // YACL_PERSEVERANCE it is applied only when LAST_FRAME is set, but the order is consumed
        // either way, so a held order without LAST_FRAME is lost.
        if (Mathf.Abs(mYAclOrder) > 0.0001f)
        {
            if (!Utility.tstFLAG(mEtcF, AnmDefine.eEtcF.YACL_PERSEVERANCE))
            {
                mYAcl = mYAclOrder;
            }
            if (Utility.tstFLAG(mEtcF, AnmDefine.eEtcF.YACL_PERSEVERANCE) && Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.LAST_FRAME))
            {
                mYAcl = mYAclOrder;
            }
            mYAclOrder = 0.0f;
        }
        // A pending forward acceleration is applied without conditions and then consumed.
        if (Mathf.Abs(mFAclOrder) > 0.0001f)
        {
            mFAcl = mFAclOrder;
            mFAclOrder = 0.0f;
        }
        // A cancel-move order is used once: jump parameters win over an inertial move, which wins
        // over a plain forward move.
        if (mCancelMoveOrder != null)
        {
            if (mCancelMoveOrder.Jump)
            {
                mCurrentAnim.setJumpParam(mCancelMoveOrder.FSpd, mCancelMoveOrder.FAcl, mCancelMoveOrder.YSpd, false, mCancelMoveOrder.YAcl);
            }
            else if (mCancelMoveOrder.Inert)
            {
                mCurrentAnim.setMoveInert(mCancelMoveOrder.Ispd, mCancelMoveOrder.IAcl, mCancelMoveOrder.IDir);
            }
            else
            {
                MOVE_SET_FRONT(mCancelMoveOrder.FSpd, mCancelMoveOrder.FAcl);
            }
            mCancelMoveOrder = null;
        }
        // When the character is not falling or decelerating downward and a throw or attack was
        // active before this init, or THROW is still set, vertical acceleration becomes the jump
        // gravity from the status parameters.
        if( mYSpd >= 0f && mYAcl >= 0f )
        {
            if (isBeforeThrow || Utility.tstFLAG(mPrgF, AnmDefine.eProcess.THROW))
            {
                mYAcl = mStatus.Param.mJumpParam.mJumpMove.Gravity;
            }
        }
        mbAtkSame = true;
        mStatus.SkillIncrease = true;

        mStatus.AttackHold = true;

        // time slow を解除
        App.LocalSystem<ActionSystem>.Instance.endTimeSlow(mUniqueId);

        AnimBase.eANIMNO oldchkno = mCurrentAnim.getAnimNo();

        bool tempflag = false;

        // Normal attacks from ATK_00 to ATK_MAX, plus these skill animations, keep the kengeki
        // success state. Any other animation resets success, its status and mKengekiCount.
        AnimBase.eANIMNO[] skil = {
            AnimBase.eANIMNO.SKILLAPPROACH,
            AnimBase.eANIMNO.SKILLAPPROACHAIR,
            AnimBase.eANIMNO.TAKEON_SKILL,
            AnimBase.eANIMNO.JUMP_SKILL,
            AnimBase.eANIMNO.JUMP_SKILLAPPROACH,
            AnimBase.eANIMNO.FALL_SKILL,
        };

        if (oldchkno >= AnimBase.eANIMNO.ATK_00 && oldchkno <= AnimBase.eANIMNO.ATK_MAX)
        {
            tempflag = true;
        }
        if (!tempflag)
        {
            for (int i = 0; i < skil.Length; i++)
            {
                if (skil[i] == oldchkno)
                {
                    tempflag = true;
                    break;
                }
            }
        }
        if (!tempflag)
        {
            mKengekiSuccess = false;
            mKengekiSuccessStatus = ChrDefine.eKENGEKI_STATUS.WAIT;
            mKengekiCount = 0;
        }
        // Damage animations are mapped to a kengeki status. A combo hit, rush time and sousai give
        // DAMAGE, numbers below DOWN_CMN_AOMUKE follow mDmgSta, and the range from DOWN_CMN_AOMUKE
        // up to DOWN_FRONT gives DOWN.
        if (oldchkno > AnimBase.eANIMNO.DAMAGE_FIRST && oldchkno < AnimBase.eANIMNO.DOWN_FRONT)
        {
            if (Utility.tstFLAG(mDmgF, AnmDefine.eDMGF.COMBOATK))
            {
                mKengekiStatus = ChrDefine.eKENGEKI_STATUS.DAMAGE;
            }
            else if (oldchkno == AnimBase.eANIMNO.DAMAGE_CMN_RUSHTIME)
            {
                mKengekiStatus = ChrDefine.eKENGEKI_STATUS.DAMAGE;
            }
            else if (oldchkno == AnimBase.eANIMNO.DAMAGE_CMN_SOUSAI || oldchkno == AnimBase.eANIMNO.DAMAGE_CMN_SOUSAI_AIR)
            {
                mKengekiStatus = ChrDefine.eKENGEKI_STATUS.DAMAGE;
            }
            else if (oldchkno < AnimBase.eANIMNO.DOWN_CMN_AOMUKE)
            {
                // Several damage states share a status: BOUND and TATA map to TATA, and KUZU, YORO
                // and STUN all map to FLINCH; any unlisted state maps to DAMAGE.
                switch (mDmgSta)
                {
                    case AtkCtrl.eDMGSTA.BUTT:
                        mKengekiStatus = ChrDefine.eKENGEKI_STATUS.BUTT;
                        break;
                    case AtkCtrl.eDMGSTA.UKI:
                        mKengekiStatus = ChrDefine.eKENGEKI_STATUS.UKI;
                        break;
                    case AtkCtrl.eDMGSTA.BOUND:
                    case AtkCtrl.eDMGSTA.TATA:
                        mKengekiStatus = ChrDefine.eKENGEKI_STATUS.TATA;
                        break;
                    case AtkCtrl.eDMGSTA.GUARD:
                        mKengekiStatus = ChrDefine.eKENGEKI_STATUS.GUARD;
                        break;
                    case AtkCtrl.eDMGSTA.KUZU:
                        mKengekiStatus = ChrDefine.eKENGEKI_STATUS.FLINCH;
                        break;
                    case AtkCtrl.eDMGSTA.YORO:
                        mKengekiStatus = ChrDefine.eKENGEKI_STATUS.FLINCH;
                        break;
                    case AtkCtrl.eDMGSTA.STUN:
                        mKengekiStatus = ChrDefine.eKENGEKI_STATUS.FLINCH;
                        break;
                    default:
                        mKengekiStatus = ChrDefine.eKENGEKI_STATUS.DAMAGE;
                        break;
                }
            }
            else
            {
                mKengekiStatus = ChrDefine.eKENGEKI_STATUS.DOWN;
            }
        }
        else if (oldchkno > AnimBase.eANIMNO.ATTACK_MIN && oldchkno < AnimBase.eANIMNO.ATKPARRY_MAX)
        {
            mKengekiStatus = ChrDefine.eKENGEKI_STATUS.ATTACK;
        }
        else if (oldchkno == AnimBase.eANIMNO.GUARD_STAND || oldchkno == AnimBase.eANIMNO.GUARD_IDLE)
        {
            mKengekiStatus = ChrDefine.eKENGEKI_STATUS.GUARD;
        }
        else if (oldchkno == AnimBase.eANIMNO.ESCAPE)
        {
            mKengekiStatus = ChrDefine.eKENGEKI_STATUS.ESCAPE;
        }
        else
        {
            mKengekiStatus = ChrDefine.eKENGEKI_STATUS.WAIT;
        }

        // When tstKenkiRelease is true, a fixed mAn2F bit is set again after the clear near the
        // top.
        if (tstKenkiRelease())
        {
            Utility.orFLAG(ref mAn2F, 32u);
        }

        // For TAKEON_SKILL, the throw-escape and no-escape process flags sampled before the clear
        // are written back, so the skill grab keeps its escape rules.
        if (mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.TAKEON_SKILL)
        {
            if (isBEsacapeThrow)
            {
                Utility.orFLAG(ref mPrgF, AnmDefine.eProcess.THROWESCAPE); // スキル投げ抜け
            }
            if (isCannotEscape)
            {
                Utility.orFLAG(ref mPrgF, AnmDefine.eProcess.CANNOTESCAPE); // スキル投げで抜け不可
            }
        }
    }

    /// <summary>
    /// Returns the animation number to switch to, or -1 to keep the current one. fAnimSpeed is
    /// passed by reference only to anmUpdateAttack.
    /// </summary>
    private int anmUpdateCheck(ref float fAnimSpeed)
    {
        int anmno = -1;

        // RENZOK is consumed whenever it is found. A queued mAnmNoReq is returned and reset to
        // NONE; if nothing is queued, the flag is still dropped and selection continues.
        if (Utility.tstFLAG(mChrF, AnmDefine.eChrF.RENZOK))
        {
            Utility.clrFLAG(ref mChrF, AnmDefine.eChrF.RENZOK);
            if (mAnmNoReq != AnimBase.eANIMNO.NONE)
            {
                anmno = (int)mAnmNoReq;
                mAnmNoReq = AnimBase.eANIMNO.NONE;
                return anmno;
            }
        }
        // Throw handling comes before every reaction check, so an active throw overrides damage
        // and guard selection.
        if ((anmno = anmUpdateThrow()) != -1)
            return anmno;
        if ((anmno = anmUpdateThrowEsc()) != -1)
            return anmno;
        
        // While a throw-escape grab animation has not ended, its own number is returned, which
        // keeps it playing. Otherwise anmno keeps the current animation number as it goes into the
        // checks below.
        if (mCurrentAnim)
        {
            anmno = (int)mCurrentAnim.getAnimNo();
            switch (anmno)
            {
                case ( int )AnimBase.eANIMNO.THROWESC_CMN_TAKEON:
                case ( int )AnimBase.eANIMNO.THROWESC_CMN_TAKEONAIR:
                if( !mCurrentAnim.isEnd() )
                        return anmno;
                    break;
                default:
                    break;
            }
        }
        // Offline, and online for the local player or a CPU, the first reaction check that returns
        // a number wins.
        if (GameInformation.isOnline())
        {
            if (mUniqueId == CharacterSystem.mPlayerNo || isCPU())
            {
                if ((anmno = anmUpdateDmgStiff()) != -1)
                    return anmno;
                if ((anmno = anmUpdateDamage(true)) != -1)
                    return anmno;
                if ((anmno = anmUpdateSousai()) != -1)
                    return anmno;
                if ((anmno = anmUpdateDown()) != -1)
                    return anmno;
                if ((anmno = anmUpdateGuard()) != -1)
                    return anmno;
                if ((anmno = anmUpdateFloat()) != -1)
                    return anmno;
                if ((anmno = anmUpdateTakeon()) != -1)
                    return anmno;
            }
            else
            {
                // For other online characters, anmno still holds the current animation number when
                // mCurrentAnim exists, so these two checks run only when it does not. Results are
                // stored in anmno instead of returned, and anmUpdateSousai then overwrites anmno
                // before the later checks.
                if (anmno == -1)
                {
                    anmno = anmUpdateDmgStiff();
                }
                if (anmno == -1)
                {
                    anmno = anmUpdateDamage(true);
                }
                if ((anmno = anmUpdateSousai()) != -1)
                    return anmno;
                if (anmno == -1)
                {
                    anmno = anmUpdateDown();
                }
                if (anmno == -1)
                {
                    anmno = anmUpdateGuard();
                }
                if (anmno == -1)
                {
                    anmno = anmUpdateFloat();
                }
                if (anmno == -1)
                {
                    anmno = anmUpdateTakeon();
                }
            }
        }
        else
        {
            if ((anmno = anmUpdateDmgStiff()) != -1)
                return anmno;

            if ((anmno = anmUpdateDamage(true)) != -1)
                return anmno;
            if ((anmno = anmUpdateSousai()) != -1)
                return anmno;
            if ((anmno = anmUpdateDown()) != -1)
                return anmno;
            if ((anmno = anmUpdateGuard()) != -1)
                return anmno;
            if ((anmno = anmUpdateFloat()) != -1)
                return anmno;
            if ((anmno = anmUpdateTakeon()) != -1)
                return anmno;
        }

        // A dead character whose masked animation and process bits and DEAD flag are all clear is
        // put into NOACTION and sent through anmUpdateDamage without its first-pass argument.
        if (isDead(false)
            && !Utility.tstFLAG(mAnmF, 3540992u)
            && !Utility.tstFLAG(mPrgF, 128u)
            && !Utility.tstFLAG(mChrF, AnmDefine.eChrF.DEAD))
        {
            mDmgSta = AtkCtrl.eDMGSTA.NOACTION;
            if ((anmno = anmUpdateDamage(false)) != -1)
                return anmno;
        }

        // A chosen attack moves any recorded last attacker into mLastAttackerOld and then clears
        // it.
        if ((anmno = anmUpdateAttack(ref fAnimSpeed)) != -1)
        {
            if (mLastAttacker != -1)
            {
                mLastAttackerOld = mLastAttacker;
            }
            mLastAttacker = -1;
            return anmno;
        }

        // A remote online character in battle takes its animation from network data. It switches
        // when the network number differs and is not NONE, or when an animation-change flag is
        // pending; && binds before ||.
        if (GameInformation.isOnline() && mNet != null && mUniqueId != CharacterSystem.mPlayerNo && !isCPU() && isActionSystemGSTEP_Battle() && mCurrentAnim)
        {
            AnimBase.eANIMNO chkno = mCurrentAnim.getAnimNo();
            AnimBase.eANIMNO netno = mNet.GetActionNo_Id(mUniqueId);
            if (chkno != netno && netno != AnimBase.eANIMNO.NONE || mNet.GetAnimChange_Id(mUniqueId))
            {
                // A pending animation change sets CHRINIT and is acknowledged right away, so it
                // fires once.
                if (mNet.GetAnimChange_Id(mUniqueId))
                {
                    Utility.orFLAG(ref mChrF, AnmDefine.eChrF.CHRINIT);
                    mNet.ClearAnimChange_Id(mUniqueId);
                }

                PlayerPosAdj(0);

                gameObject.transform.rotation = mNet.GetRot_Id(mUniqueId);

                int newlife = mNet.GetLife_Id(mUniqueId);

                // A network life of 0 while the character is at full life is treated as no value;
                // at 1000/1000 with 0 received, life stays 1000.
                if (GameInformation.isOnline() && newlife == 0 && mStatus.Life == mStatus.MaxLife)
                    newlife = mStatus.Life;

                if (mStatus.Life != newlife)
                {
                    // The damage shown is old minus new life: going from 1000 to 850 requests fly
                    // text for 150.
                    int diff = mStatus.Life - newlife;
                    mStatus.Life = newlife;

                    App.LocalSystem<ActionSystem>.Instance.ReqFlyTextDmg(this, diff);
                }
                // Motion, stiffness and the animation, process and damage flag words are replaced
                // wholesale by the network state.
                mFSpd = mNet.GetStateFSpd_Id(mUniqueId);
                mFAcl = mNet.GetStateFAcl_Id(mUniqueId);
                mYSpd = mNet.GetStateYSpd_Id(mUniqueId);
                mYAcl = mNet.GetStateYAcl_Id(mUniqueId);
                mStiffDmg = mNet.GetStateStiffDmg_Id(mUniqueId);
                mStiffUkemi = mNet.GetStateStiffUkemi_Id(mUniqueId);
                mStiffDown = mNet.GetStateStiffDown_Id(mUniqueId);
                mAnmF = mNet.GetStateAnmF_Id(mUniqueId);
                mPrgF = mNet.GetStatePrgF_Id(mUniqueId);
                mDmgF = mNet.GetStateDmgF_Id(mUniqueId);
                AnimBase.eANIMNO n = (AnimBase.eANIMNO)mNet.GetActionNo_Id(mUniqueId);
                // The network action is reset to NONE after it is read, so it is applied only once
                // until a new one arrives.
                mNet.SetActionNo_Id(mUniqueId, AnimBase.eANIMNO.NONE);
                return (int)n;
            }
        }
        // Idle or move selection comes last. Remote online characters reach it only while anmno is
        // still -1, and offline the last attacker is cleared without being copied into
        // mLastAttackerOld.
        if (GameInformation.isOnline())
        {
            if (mUniqueId == CharacterSystem.mPlayerNo || isCPU())
            {
                if ((anmno = anmUpdateIdle()) != -1)
                {
                    if (mLastAttacker != -1)
                    {
                        mLastAttackerOld = mLastAttacker;
                    }
                    mLastAttacker = -1;
                    return anmno;
                }
            }
            else
            {
                if (anmno == -1)
                {
                    if ((anmno = anmUpdateIdle()) != -1)
                    {
                        if (mLastAttacker != -1)
                        {
                            mLastAttackerOld = mLastAttacker;
                        }
                        mLastAttacker = -1;
                        return anmno;
                    }
                }
            }
        }
        else
        {
            if ((anmno = anmUpdateIdle()) != -1)
            {
                mLastAttacker = -1;
                return anmno;
            }
        }
        return -1;
    }
    /// <summary>
    /// Copies mAnmF and mPrgF into their Old fields before changing them, so the previous update's
    /// values stay readable. It then drops short-lived flags and advances the kengeki status.
    /// </summary>
    private void anmUpdateCondition()
    {
        mAnmFOld = mAnmF;
        mPrgFOld = mPrgF;

        mDefaultAnim = false;
        // ANYTIIME_ATTACK lifts NOATKCHR.
        if (Utility.tstFLAG(mPrgF, AnmDefine.eProcess.ANYTIIME_ATTACK))
            Utility.clrFLAG(ref mEtcF, AnmDefine.eEtcF.NOATKCHR);
        Utility.clrFLAG(ref mPrgF, 184811808u);
        Utility.clrFLAG(ref mNotF, AnmDefine.eNotF.AIRDEFENSE);
        Utility.clrFLAG(ref mNo2F, AnmDefine.eNo2F.GROUND);
        Utility.clrFLAG(ref mEt2F, 32864u);
        // 攻撃属性をクリア.
        if (!Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.INIT | AnmDefine.eAnimF.KENGEKI) &&
            !Utility.tstFLAG(mPrgF, 128u))
        {
            Utility.clrFLAG(ref mEtcF, AnmDefine.ETCF_MATSRCATK);
            Utility.clrFLAG(ref mNo2F, AnmDefine.eNo2F.CLASS);
            Utility.clrFLAG(ref mDmgF, AnmDefine.eDMGF.WIND_IN);
            if (!Utility.tstFLAG(mPrgF, AnmDefine.eProcess.ARMAMENT))
            {
                if (!Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.DAMAGE))
                    Utility.clrFLAG(ref mNotF, AnmDefine.eNotF.LOCKON);
                if (!Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.ATTACK) &&
                    !Utility.tstFLAG(mPrgF, AnmDefine.eProcess.ATKMODE))
                    Utility.clrFLAG(ref mNotF, AnmDefine.eNotF.SOUSAINOW);
            }

        }
        // Runs after the attribute clears and before the catch-attack clear below.
        anmKengekiUpdate();
        if (!Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.ATTACK) &&
            !Utility.tstFLAG(mPrgF, AnmDefine.eProcess.ATKMODE))
        {
            // 自動捕獲攻撃属性をクリア
            Utility.clrFLAG(ref mEtcF, AnmDefine.eEtcF.CATCHATK);
            // The mNotF catch bit is dropped only when the mEt2F catch bit was set, so this test
            // has to come before mEt2F is cleared on the next line.
            if (Utility.tstFLAG(mEt2F, AnmDefine.eEt2F.CATCHATK))
            {
                Utility.clrFLAG(ref mNotF, AnmDefine.eNotF.CATCHATK);
            }
            Utility.clrFLAG(ref mEt2F, AnmDefine.eEt2F.CATCHATK);
        }
        // Process bit 1 follows isPrgDefault. When it is set, REQ_ATTACK is dropped and the chain
        // count restarts; anmUpdateIdle needs this bit before it will return IDLE.
        if (!isPrgDefault())
        {
            Utility.clrFLAG(ref mPrgF, 1u);
        }
        else
        {
            Utility.clrFLAG(ref mPrgF, AnmDefine.eProcess.REQ_ATTACK);
            Utility.orFLAG(ref mPrgF, 1u);
            mChainCount = 0;
        }
    }
    /// <summary>
    /// Changes nothing unless the status is ATTACK. A negative KengekiAtkFrame turns the change
    /// off; with a frame of 12, once AnimFramePass reaches 12 the status becomes UKI if the ATTACK
    /// animation flag is still set, or WAIT if it is not.
    /// </summary>
    public void anmKengekiUpdate()
    {
        if (mKengekiStatus == ChrDefine.eKENGEKI_STATUS.ATTACK)
        {
            if (mAnimParam != null && mCurrentAnim != null && mAnimParam.KengekiAtkFrame >= 0f && mCurrentAnim.AnimFramePass >= mAnimParam.KengekiAtkFrame)
            {
                if (!Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.ATTACK))
                {
                    mKengekiStatus = ChrDefine.eKENGEKI_STATUS.WAIT;
                }
                else
                {
                    mKengekiStatus = ChrDefine.eKENGEKI_STATUS.UKI;
                }
            }
        }
    }
    /// <summary>
    /// The attacking side of a throw is checked before the receiving side.
    /// </summary>
    private int anmUpdateThrow()
    {
        if (Utility.tstFLAG(mEtcF, AnmDefine.eEtcF.THROW_ATK))
            return anmUpdateThrowAtk();
        if (Utility.tstFLAG(mEtcF, AnmDefine.eEtcF.THROW_DMG))
            return anmUpdateThrowDmg();
        return -1;
    }
    /// <summary>
    /// Returns the thrower's animation. If mThrowAnimNo is NONE or lower, only the throw flags are
    /// cleared and -1 is returned.
    /// </summary>
    private int anmUpdateThrowAtk()
    {
        if (mThrowAnimNo <= AnimBase.eANIMNO.NONE)
        {
            Utility.clrFLAG(ref mEtcF, 772u);
            Utility.clrFLAG(ref mEt2F, AnmDefine.eEt2F.THROW_EXTEND | AnmDefine.eEt2F.THROW_3STEPOK);
            return -1;
        }
        // Only throw numbers from THROW_MIN up to, but not including, THROW_CMN_AIRESCAPE_LONG are
        // recorded as the last hit animation.
        if (mThrowAnimNo >= AnimBase.eANIMNO.THROW_MIN && mThrowAnimNo < AnimBase.eANIMNO.THROW_CMN_AIRESCAPE_LONG)
        {
            mLastHitAnimNo = mThrowAnimNo;
        }
        // While THROW_FOLLOWING is set, the character is lifted to THROWFLOAT_LIMITHEIGHT if it is
        // below it; a higher position is left as it is.
        if (Utility.tstFLAG(mEt2F, AnmDefine.eEt2F.THROW_FOLLOWING))
        {
            if (gameObject.transform.position.y < THROWFLOAT_LIMITHEIGHT)
            {
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, THROWFLOAT_LIMITHEIGHT, gameObject.transform.position.z);
            }
        }
        Utility.clrFLAG(ref mEtcF, 2097732u);
        Utility.clrFLAG(ref mEt2F, AnmDefine.eEt2F.THROW_EXTEND | AnmDefine.eEt2F.THROW_3STEPOK);
        Utility.clrFLAG(ref mPrgF, 4745u);
        Utility.orFLAG(ref mPrgF, AnmDefine.eProcess.REQ_ATTACK);
        // ATKMODE is kept only when THROW_NOCANCEL is set, and THROW_NOCANCEL is then consumed, so
        // it affects only this call.
        if (!Utility.tstFLAG(mEtcF, AnmDefine.eEtcF.THROW_NOCANCEL))
        {
            Utility.clrFLAG(ref mPrgF, AnmDefine.eProcess.ATKMODE);
        }
        Utility.clrFLAG(ref mEtcF, AnmDefine.eEtcF.THROW_NOCANCEL);
        Utility.orFLAG(ref mChrF, AnmDefine.eChrF.INERT);

        // Inertial speed and acceleration are zeroed along with the INERT flag, so the throw
        // starts without leftover drift.
        mISpd = mIAcl = 0f;

        return (int)mThrowAnimNo;
    }
    /// <summary>
    /// Returns the thrown character's animation from mTdownAnimNo, following the same steps as
    /// anmUpdateThrowAtk.
    /// </summary>
    private int anmUpdateThrowDmg()
    {
        if (mTdownAnimNo <= AnimBase.eANIMNO.NONE)
        {
            Utility.clrFLAG(ref mEtcF, AnmDefine.eEtcF.THROW_DMG | AnmDefine.eEtcF.THROW_SRAMBLEACT);
            Utility.clrFLAG(ref mEt2F, AnmDefine.eEt2F.THROW_EXTEND | AnmDefine.eEt2F.THROW_3STEPOK);
            return -1;
        }
        if (Utility.tstFLAG(mEt2F, AnmDefine.eEt2F.THROW_FOLLOWING))
        {
            if (gameObject.transform.position.y < THROWFLOAT_LIMITHEIGHT)
            {
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, THROWFLOAT_LIMITHEIGHT, gameObject.transform.position.z);
            }
        }
        Utility.clrFLAG(ref mEtcF, 2098264u);
        Utility.clrFLAG(ref mEt2F, AnmDefine.eEt2F.THROW_EXTEND | AnmDefine.eEt2F.THROW_3STEPOK);
        Utility.clrFLAG(ref mPrgF, 4745u);
        Utility.orFLAG(ref mPrgF, AnmDefine.eProcess.REQ_ATTACK);
        // ROLLING2D is set unless the damage flags include IDLE_DISABLE.
        if (!Utility.tstFLAG(mDmgF, AnmDefine.eDMGF.IDLE_DISABLE))
        {
            Utility.orFLAG(ref mNo2F, AnmDefine.eNo2F.ROLLING2D);
        }
        if (!Utility.tstFLAG(mEtcF, AnmDefine.eEtcF.THROW_NOCANCEL))
        {
            Utility.clrFLAG(ref mPrgF, AnmDefine.eProcess.ATKMODE);
        }
        Utility.clrFLAG(ref mEtcF, AnmDefine.eEtcF.THROW_NOCANCEL);
        Utility.orFLAG(ref mChrF, AnmDefine.eChrF.INERT);
        mISpd = mIAcl = 0f;
        // Pending acceleration orders are zeroed, so the next anmInit finds nothing to apply; it
        // applies only orders above 0.0001.
        mYAclOrder = mFAclOrder = 0.0f;
        return (int)(mTdownAnimNo);
    }
    /// <summary>
    /// Returns -1, so anmUpdateCheck moves on to its next check.
    /// </summary>
    private int anmUpdateThrowEsc()
    {
            return -1;
    }
    private int anmUpdateFly()
    {
        return -1;
    }
    /// <summary>
    /// Chooses among rush-time stiffness, stun, escape, guard, move and idle in that priority
    /// order, or returns -1 when a flag blocks idle selection.
    /// </summary>
    private int anmUpdateIdle()
    {
        bool noactflag;

        if (Utility.tstFLAG(mAnmF, 3492946472u))
        {
            return -1;
        }

        if (Utility.tstFLAG(mPrgF, AnmDefine.eProcess.ATKMODE))
        {
            return -1;
        }

        // Rush stiffness and a FAINT buff take priority over all player input, but only while the
        // character is alive.
        if (mStiffRushTime > 0.0001f && !isDead(false))                  // ラッシュ
            return (int)AnimBase.eANIMNO.DAMAGE_CMN_RUSHTIME;

        if (!isDead(false) && CheckBuff(ChrParam.BuffElement.eBuffType.FAINT).Count > 0)
            return (int)AnimBase.eANIMNO.DAMAGE_CMN_STUN;

        Vector2 dirOfSwipe;


        if (Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.APPROACH))
        {
            // A swipe triggered during an approach, outside ATKACT2 and ESCAPE, or during a catch
            // without mAn2F bit 8, is stored in mbEscapceReserve. It stays stored across calls
            // until the escape below uses it.
            if (!Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.ATKACT2|AnmDefine.eAnimF.ESCAPE ) && isSwipeWorkInput(out dirOfSwipe) && mInput.isTrg(CharacterController2.MASK_SWIPE))
            {
                mbEscapceReserve = true;
            }
        }

        if (Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.CATCH) && !Utility.tstFLAG(mAn2F, 8u) && isSwipeWorkInput(out dirOfSwipe) && mInput.isTrg(CharacterController2.MASK_SWIPE))
        {
            mbEscapceReserve = true;
        }

        // プロトタイプ 空循環かどうか
        if (Utility.tstFLAG(mPrgF, AnmDefine.eProcess.REQ_ATTACK) && !mbEscapceReserve)
        {
            return -1;
        }
        if (Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.CATCH) && !mbEscapceReserve)
        {
            return -1;
        }

        if( isSwipeWorkInput(out dirOfSwipe) || mbEscapceReserve)
        {
            // An escape needs the STANDARD process level and either a new swipe trigger or a
            // stored one. The stored one is cleared when used, and INPUT_ESCAPE is set.
            if (CHECK_PROCESSLEVEL(ChrDefine.eProcessLevel.STANDARD))
            {
                if (mInput.isTrg(CharacterController2.MASK_SWIPE) || mbEscapceReserve)
                {
                    mbEscapceReserve = false;
                    Utility.orFLAG(ref mPrgF, AnmDefine.eProcess.INPUT_ESCAPE);
                    return (int)AnimBase.eANIMNO.ESCAPE;
                }
            }
        }
        // Guard input returns GUARD_STAND and sets REQ_ATTACK.
        if (isGuardInput())
        {
            Utility.orFLAG(ref mPrgF, AnmDefine.eProcess.REQ_ATTACK);
            return (int)AnimBase.eANIMNO.GUARD_STAND;
        }
        if (Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.YOROJIN))
            return -1;

        if (Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.UI | AnmDefine.eAnimF.WIN))
            return -1;

        // Lever movement picks the move animation. When INERT is needed for a lever turn, it is
        // set before choosing.
        if (isSwipeWorkInput(out dirOfSwipe) && mInput.mLeverMove)
        {
            if (Utility.tstFLAG(mEt2F, AnmDefine.eEt2F.LEVER_TURN))
            {
                Utility.orFLAG(ref mChrF, AnmDefine.eChrF.INERT);
            }

            bool norot = false;
            // Without DSHLK, only a lever magnitude of 0.9 or more gives mMoveAnimNo; a lever at
            // 0.5 gives FORWARD_WALK. With DSHLK, mMoveAnimNo is always returned.
            if (!Utility.tstFLAG(mChrF, AnmDefine.eChrF.DSHLK)) // 走りながらの回転禁止
            {
                norot = true;
            }
            if (!norot)
            {
                return (int)mMoveAnimNo;
            }
            else
            {
                if (mInput.mLever.magnitude >= 0.9)
                    return (int)mMoveAnimNo;
                else
                    return (int)AnimBase.eANIMNO.FORWARD_WALK;
            }
        }
        else if (GameInformation.isOnline() && mNet && mCurrentAnim && mUniqueId != CharacterSystem.mPlayerNo && !isCPU() && mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.FORWARD_WALK)
        {
            return (int)mMoveAnimNo;
        }

        // IDLE needs process bit 1, which anmUpdateCondition sets from isPrgDefault, and neither
        // WARNINGINPUT nor INITIAL_NOH may be set.
        noactflag = true;
        if (!Utility.tstFLAG(mPrgF, 1u))
            noactflag = false;
        if (Utility.tstFLAG(mNotF, AnmDefine.eNotF.WARNINGINPUT | AnmDefine.eNotF.INITIAL_NOH))
            noactflag = false;
        if (noactflag)
            return (int)AnimBase.eANIMNO.IDLE;

        return -1;
    }

    public int anmUpdateIdleTurn()
    {
        return -1;
    }

    private bool isEnableGuardChr()
    {
        return false;           // ガードしないキャラクター
    }

    /// <summary>
    /// Returns whether a jump may start. Through the refs it reports whether the jump is a cancel
    /// out of an AVOID animation and whether that cancel is a super jump.
    /// </summary>
    public bool checkEnableJump(ref bool _bJumpCancel, ref bool _bSuperJump)
    {
        if (Utility.tstFLAG(mNotF, AnmDefine.eNotF.NOZIGZAG))
            return false;
        if (Utility.tstFLAG(mAbility.getAblF(), ChrDefine.eAblF.NOJUMP))
            return false;
        // 掴まれ中、掴みモーション中は入れない。
        if (mCurrentAnim != null && mStiffWait == ChrDefine.eSTIFF.TAKEON && !Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.TAKEON) && mStiffTakeOn > 0.0001f)
            return false;
        
        if (!Utility.tstFLAG(mEtcF, AnmDefine.eEtcF.NOJUMP_CHK))  // ジャンプキャンセル可能チェックを無視？
        {
            if (Utility.tstFLAG(mAnmF, 1720328u))
                return false;
            if (Utility.tstFLAG(mAn2F, AnmDefine.eAn2F.SPDASHOLD))
                return false;
            if (Utility.tstFLAG2(mAnmF, AnmDefine.eAnimF.NOHIT_VIYER|AnmDefine.eAnimF.DUMMY_CATCH) == (AnmDefine.eAnimF.NOHIT_VIYER | AnmDefine.eAnimF.DUMMY_CATCH))
                return false;
            if (Utility.tstFLAG(mNotF, AnmDefine.eNotF.NOZIGZAG))
                return false;
            if (Utility.tstFLAG(mAbility.getAblF(), ChrDefine.eAblF.NOJUMP))
                return false;
        }

        if (Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.AVOID))
        {
            // An AVOID animation refuses the jump while mJCancelOrder is below 0.0001.
            if (mJCancelOrder < 0.0001f)
            {
                bool loccheck = false;
                if (!loccheck)
                    return false;
            }

            if (mJCancelOrder < 0.0001f)
            {
                mJCancelOrder = 5;
            }

            if (!Utility.tstFLAG(mEtcF, AnmDefine.eEtcF.NOJUMP_CHK))
            {
                bool naflag = false;
                // Without the NOBLOCK3 ability, an attack must already have started. With it, a
                // not-started attack is allowed outside ATKACT2 and ESCAPE and is marked with
                // naflag.
                if (!Utility.tstFLAG(mAbility.getAblF(), ChrDefine.eAblF.NOBLOCK3))
                {
                    if (!mAtkCtrl.AtkStart)
                        return false;
                }
                else
                {
                    if (!mAtkCtrl.AtkStart)
                    {
                        if (!Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.ATKACT2 | AnmDefine.eAnimF.ESCAPE))
                        {
                            naflag = true;
                        }
                        else
                            return false;
                    }
                }
                if (!Utility.tstFLAG(mPrgF, 80u))
                    return false;

                // etflg starts false and becomes true only for a started attack that has
                // NODEFENSE, or ENABLE_JUSTAVOID with EME_JUST set, once JCancelDelay frames have
                // passed. frm_pass rounds TimePass times fps: 0.2 s at 30 fps gives 6, which is
                // too early for a delay of 8.
                bool etflg = false;
                if (!naflag && mAtkCtrl.AtkStart)
                {
                    etflg = true;
                    int frm_pass = Mathf.RoundToInt(mAtkCtrl.TimePass * App.LocalSystem<AppSystem>.Instance.fps);

                    if (!Utility.tstFLAG(mAtkCtrl.AtkF, AtkDefine.eAttackF.NODEFENSE) &&
                        (!Utility.tstFLAG(mAtkCtrl.AtkF, AtkDefine.eAttackF.ENABLE_JUSTAVOID) || !Utility.tstFLAG(mPrgF, AnmDefine.eProcess.EME_JUST)))
                    {
                        etflg = false;
                    }
                    else
                    {
                        if (mAtkCtrl.JCancelDelay >= 0 && frm_pass < mAtkCtrl.JCancelDelay)
                            etflg = false;
                    }
                }
                // A rejected cancel also clears mJCancelOrder.
                if (!etflg)
                {
                    mJCancelOrder = 0.0f;
                    return false;
                }
            }

            // A system rate below 0.0001 for this character blocks the jump.
            if (App.LocalSystem<ActionSystem>.Instance.getSystemRate(mUniqueId) < 0.0001f)
                return false;
            _bJumpCancel = true;
            // With JUMP_CANCEL the cancel becomes a super jump. During CATCH this returns false
            // even though _bJumpCancel is already true. A target that is neither on the ground nor
            // in FALLDMG turns the super jump off, and the else-if chain attaches the inner if to
            // the target check.
            if (Utility.tstFLAG(mEt2F, AnmDefine.eEt2F.JUMP_CANCEL))
            {
                _bSuperJump = true;
                if (Utility.tstFLAG(mPrgF, AnmDefine.eProcess.CATCH))
                    return false;
                else if (mTargetChrCore != null)
                    if (!Utility.tstFLAG(mTargetChrCore.mPrgF, AnmDefine.eProcess.ONGROUND) && !Utility.tstFLAG(mTargetChrCore.mAnmF, AnmDefine.eAnimF.FALLDMG))
                        _bSuperJump = false;
                Utility.orFLAG(ref mPrgF, AnmDefine.eProcess.HITSTOP);
                Utility.orFLAG(ref mEt2F, AnmDefine.eEt2F.FORCE_TARGET);
            }
        }
        else
        {
            if (App.LocalSystem<CharacterSystem>.Instance.SpecialSetting.SettingFromUnique(mUniqueId).mDummyState == SpecialSetting.eDUMMYSTATE.JUMP)
            {
                return true;
            }
        }
        return true;
    }

    /// <summary>
    /// True while a jump or air animation flag is set, or while ATKMODE is set.
    /// </summary>
    public bool checkDoubleJump()
    {
        if (Utility.tstFLAG(mAnmF, AnmDefine.eAnimF.JUMP | AnmDefine.eAnimF.AIR))
            return true;
        if (Utility.tstFLAG(mPrgF, AnmDefine.eProcess.ATKMODE))
            return true;
        return false;
    }

    /// <summary>
    /// Starts a standing jump only on a jump cancel or when this character's special setting is the
    /// JUMP dummy state; otherwise it returns -1.
    /// </summary>
    public int anmUpdateNormalJump(bool _bSuperJump = false, bool JumpCancel = false)
    {
        bool bjmpflg = false;
        if (App.LocalSystem<CharacterSystem>.Instance.SpecialSetting.SettingFromUnique(mUniqueId).mDummyState == SpecialSetting.eDUMMYSTATE.JUMP)
        {
            bjmpflg = true;
        }
        if (JumpCancel)
            bjmpflg = true;

        if (!bjmpflg)
        {
            return -1;
        }

        // Sets process bit 1 and drops WALLCRASH, then zeroes mJSpd and counts the jump.
        Utility.orFLAG(ref mPrgF, 1u);
        Utility.clrFLAG(ref mPrgF, AnmDefine.eProcess.WALLCRASH);
        mJSpd = 0.0f;
        mJumpCount++;

        mbThroughJump = true;

        return (int)(AnimBase.eANIMNO.JUMP_STAND);
    }

    /// <summary>
    /// Returns -1, so a double jump is never selected here.
    /// </summary>
    public int anmUpdateDoubleJump(bool _bJumpCancel)
    {
        return -1;
    }

    /// <summary>
    /// Owner characters and dead characters never jump. A cancel sets JUMPOLD, which the next
    /// anmInit reads to set JUMP_EDGE again, and airborne or ATKMODE states are sent to the
    /// double-jump path.
    /// </summary>
    private int anmUpdateJump()
    {
        if (isOwnerChr)
            return -1;
        if (isDead(false))
            return -1;
        bool bjc = false;
        bool bsj = false;
        if (!checkEnableJump(ref bjc, ref bsj))
            return -1;
        if (bjc)
            Utility.orFLAG(ref mPrgF, AnmDefine.eProcess.JUMPOLD);

        if (checkDoubleJump())
        {
            return anmUpdateDoubleJump(bjc);
        }
        return anmUpdateNormalJump(bsj, bjc);
    }
}
