/*
 * Per-frame character logic for the battle scene. It triggers attack hit checks, reads joint
 * positions, and snaps the character's height to a joint while keeping it above the last floor
 * height. It also updates the skill gauge, stun charge and combo counters, answers whether the
 * character can be damaged or is inside a boss chance or counter window, picks lock-on targets,
 * and resolves wall collisions. Most methods read and write the character's bit-flag fields
 * (mAnmF, mPrgF, mEt2F and the like) through Utility.tstFLAG, orFLAG and clrFLAG, so call order
 * within a frame decides which flags each step sees. The combo, gauge and wall methods carry state
 * between frames in fields such as mGaugeAdd, PlayerComboTime and mWallRayPos.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class CharacterCore : MonoBehaviour
{
    /// <summary>
    /// Runs the attack hit test against mTargetList only while there are attack colliders, mAtkCtrl
    /// is enabled and the attack has not ended. An empty or null mColAtkList exits before any flag
    /// is read.
    /// </summary>
    public void checkColAtkVsColDmg()
    {
        if (mColAtkList == null) { return; }
        if (mColAtkList.Count == 0) { return; }
        if (!Utility.tstFLAG(mAtkCtrl.Flag, (uint)(AtkCtrl.FLAG_ENABLE | AtkCtrl.FLAG_HIT))) { return; }
        if (!Utility.tstFLAG(mAtkCtrl.Flag, (uint)AtkCtrl.FLAG_ENABLE)) { return; }
        if (Utility.tstFLAG(mAtkCtrl.Flag, (uint)AtkCtrl.FLAG_END)) { return; }
        if (mTargetList.Count > 0)
        {
            AtkHitCheck(ref mTargetList);
            // This test comes after AtkHitCheck so that it sees mPr2F as that call left it.
            // HIT_STOP is only ever added here, never cleared.
            if (Utility.tstFLAG(mPr2F, (uint)ePR2.HIT))
            {
                Utility.orFLAG(ref mPr2F, (uint)ePR2.HIT_STOP);
            }
        }

    }

	// ------------------------------------------------------------------
	// Desc    : ＣＨＲのジョイントを出力
    // From    : CChrの同名の処理から
	// ------------------------------------------------------------------
    public bool getJointPosition(ChrDefine.eJoint joint, ref Vector3 pos)
    {
        // J_NULL and an unresolved joint path both fall back to the character's own position and
        // return false, so callers always get a usable pos and use the return value only to know
        // whether the joint was found.
        if (joint != ChrDefine.eJoint.J_NULL)
        {
            string path = ChrDefine.JointTbl(joint).jpath;
            // Transform.Find resolves the table's path relative to this object's children, so the
            // joint must sit under this character's hierarchy.
            Transform trn = transform.Find(path);
            if (trn != null)
            {
                pos = trn.position;
                return true;
            }
            else
            {
                pos = transform.position;
                return false;
            }
        }
        else
        {
            pos = transform.position;
            return false;
        }
    }

	// ------------------------------------------------------------------
	// Desc    : ＣＨＲのジョイントのマトリックスを出力
    // From    : CChrの同名の処理から
	// ------------------------------------------------------------------
    public bool getWorldMatrix(ChrDefine.eJoint joint, ref Matrix4x4 mat)
    {
        // Unlike getJointPosition, J_NULL is a success here: it yields the character's own matrix
        // and returns true.
        if (joint != ChrDefine.eJoint.J_NULL)
        {
            ChrDefine.JointInfo j = ChrDefine.JointTbl(joint);
            if (j == null)
            {
                // On either failure mat is left untouched, so the caller's initial value passes
                // straight through.
                return false;
            }
            Transform trn = this.transform.Find(j.jpath);
            if (trn == null)
            {
                return false;
            }
            mat = trn.localToWorldMatrix;

        } else
        {
            mat = transform.localToWorldMatrix;
        }

        return true;

    }



 

	// ------------------------------------------------------------------
	// Desc    : Ｙ座標をジョイントの座標に合わせる
    // From    : CChrの同名の処理から
	// ------------------------------------------------------------------
    public void setYtoJoint(ChrDefine.eJoint joint)
    {
        // Mat starts as the zero matrix, so if the joint lookup fails its translation is (0,0,0).
        // The y < 0.0001 test in the overload then places the character at x 0, z 0 and height
        // mAltitudeSecurity + mOldHitObjPosY.
        Matrix4x4 Mat = Matrix4x4.zero;
        this.getWorldMatrix(joint, ref Mat);
        this.setYtoJoint(Mat);
    }
	// ------------------------------------------------------------------
	// Desc    : Ｙ座標をジョイントの座標に合わせる
    // From    : CChrの同名の処理から
	// ------------------------------------------------------------------
	public void setYtoJoint(Matrix4x4 Mat)
    {

        // 床にいるかどうか？
        bool isFloor = false;
        // mCurrentFloor 0 counts as standing on a floor. This only matters in the NC_NOPOS_Y
        // branch below.
        if (mCurrentFloor == 0)
        {
            isFloor = true;
        }


        // 面取りのせいで、宙に浮くようになったので宙に浮きすぎたら、
        // 補正して落とす。
        if (!Utility.tstFLAG(mEtcF, (uint)ChrDefine.EtcF.NC_NOPOS_Y))
        {

            // m03, m13 and m23 are the translation column of a Unity localToWorldMatrix, so this
            // is the joint's world height.
            float y = Mat.m13;

            // Keeps the character at least mAltitudeSecurity above the last floor hit height. For
            // example, with mOldHitObjPosY 1.0 and mAltitudeSecurity 0.05, a joint at y 1.02 gives
            // 0.02 < 0.05, so y becomes 1.05, while a joint at y 1.2 is used as is.
            if (y - mOldHitObjPosY < mStatus.Param.mAltitudeSecurity || y < 0.0001f)
            {
                this.transform.position = new Vector3(Mat.m03, mStatus.Param.mAltitudeSecurity + mOldHitObjPosY, Mat.m23);
            }
            else
            {
                this.transform.position = new Vector3(Mat.m03, y, Mat.m23);
            }


        }
        else
        {

            // With NC_NOPOS_Y set, the same height floor applies only while mCurrentFloor is 0.
            // Otherwise the joint's height is taken unchanged, even below the floor height.
            float y = Mat.m13;

            // 床にいる場合は面取りのせいで、宙に浮くようになったので宙に浮きすぎたら、
            // 補正して落とす。
            if (isFloor == true
                && (y - mOldHitObjPosY < mStatus.Param.mAltitudeSecurity || y < 0.0001f))
            {
                transform.position = new Vector3(Mat.m03, mStatus.Param.mAltitudeSecurity + mOldHitObjPosY, Mat.m23);
            }
            else
            {
                this.transform.position = new Vector3(Mat.m03, y, Mat.m23);
            }

        }

        // Ｙ座標の補正
        {
            // Each axis goes through Utility.ToRound with 3 and is written back as one Vector3,
            // because a Transform position cannot be changed one component at a time.
            Vector3 pos = this.transform.position;
            pos.x = Utility.ToRound(pos.x, 3);
            pos.y = Utility.ToRound(pos.y, 3);
            pos.z = Utility.ToRound(pos.z, 3);

            this.transform.position = pos;
        }




    }

	// ------------------------------------------------------------------
	// Desc    : ＨＰが０以下か
    // From    : CChrの同名の処理から
	// ------------------------------------------------------------------
    public bool isDead(bool bLifeCulc= false)
    {

        // DEATH_NG is the only case that reports true. Every other path, including the two ability
        // flag checks, returns false, and bLifeCulc is not read.
        if (Utility.tstFLAG(mChrF, (uint)ChrDefine.eFLAG.DEATH_NG))
        {
            return true;
        }

        if (Utility.tstFLAG(mAbility.getAblF(), (uint)CharacterAbility.eFLAG.NO_DEAD))
        {
            return false;
        }
        if (Utility.tstFLAG(mAbility.getAblF(), (uint)CharacterAbility.eFLAG.RETURN_LIFE))
        {
            return false;
        }
        return false;

    }

    /// <summary>
    /// Same shape as isDead but keyed on DEATH_END_NG. The lock-on code relies on this method (and
    /// on isDead) to drop candidates.
    /// </summary>
    public bool isDeadEnd(bool bLifeCulc= false)
    {

        if (Utility.tstFLAG(mChrF, (uint)ChrDefine.eFLAG.DEATH_END_NG))
        {
            return true;
        }

        if (mAbility == null)
        {
            AppDbg.Debug.LogError("test");
        }

        if (Utility.tstFLAG( mAbility.getAblF(),1))
        {
            return false;
        }
        if (Utility.tstFLAG(mAbility.getAblF(), (uint)CharacterAbility.eFLAG.RETURN_LIFE))
        {
            return false;
        }
        return false;

    }





	// ------------------------------------------------------------------
	// Desc    : スキルゲージが満タンかどうか判定
    // From    : CChrの同名の処理から
	// ------------------------------------------------------------------
    public bool isSkillGauge()
    {
        // Exact equality: a SkillPoint above MaxSkillPoint reports false.
        if (mStatus.SkillPoint == mStatus.MaxSkillPoint)
        {
            return true;
        }

        return false;
    }

	// ------------------------------------------------------------------
	// Desc    : ゲージを加算する
    // From    : CChrの同名の処理から
	// ------------------------------------------------------------------
    public void addGauge(float add)
    {
        // The float is truncated toward zero before it is added, then the gauge is clamped to
        // 0..MaxGauge. With Gauge 90, MaxGauge 100 and add 25.7, it gains 25 to reach 115 and is
        // clamped to 100.
        mStatus.Gauge += (int)add;
        if (mStatus.Gauge < 0)
        {
            mStatus.Gauge = 0;
        }
        if (mStatus.Gauge > mStatus.MaxGauge)
        {
            mStatus.Gauge = mStatus.MaxGauge;
        }
    }
	// ------------------------------------------------------------------
	// Desc    : ゲージ速度から自然に回復/減退する処理
    // From    : CChrの同名の処理より移植  
	// ------------------------------------------------------------------
    public void updateGauge()
    {
        // Gains accumulate in mGaugeAdd only during the BATTLE step. Outside it, addGauge still
        // runs with whatever mGaugeAdd already holds.
        if (ActionSystem.Instance != null
            && ActionSystem.Instance.getStep() == ActionSystem.GStep.BATTLE)
        {
            if (Utility.tstFLAG(mAnmF, (uint)(ANMF.PUNCH_XX | ANMF.GRAB_XX)) == false)
            {
                // The ability's per-frame rate is scaled by AppFrame and is skipped while a punch
                // or grab animation flag is set.
                mGaugeAdd += mAbility.getGaugeAdd() * AppSystem.Instance.AppFrame;
            }

            // 自然ガード回復
            bool isGuard = false;
            // Natural guard recovery needs the GUARD_NATURE ability and is then cancelled for a
            // non-SYS_PLAYER character, during HP_TUTUKI, under MUTEKI_TIME_241F or NOT_GAUGE, or
            // when the ability's gauge rate is negative.
            if (Utility.tstFLAG(mAbility.getAblF(), (uint)CharacterAbility.eFLAG.GUARD_NATURE))
            {
                isGuard = true;
                if (Utility.tstFLAG(mPrgF, (uint)ePRG.SYS_PLAYER) == false)
                {
                    isGuard = false;
                }

                if (Utility.tstFLAG(mAnmF, (uint)ANMF.HP_TUTUKI))
                {
                    isGuard = false;
                }

                uint idx = (uint)(ePRG.MUTEKI_TIME_241F | ePRG.NOT_GAUGE);
                if (Utility.tstFLAG(mPrgF, idx))
                {
                    isGuard = false;
                }

                if (mAbility.getGaugeAdd() < 0)
                {
                    isGuard = false;
                }

            }
            if (isGuard)
            {
                // Adds MaxGauge spread over GUARDFIRST_TIME divided by DiffFPS, so a full gauge is
                // refilled over that many frames of guard recovery.
                mGaugeAdd += (mStatus.MaxGauge / (GUARDFIRST_TIME / AppSystem.Instance.DiffFPS));
            }

            // スキルゲージ回復できないフラグ
            if (Utility.tstFLAG(mAbility.getAb2F(), (uint)CharacterAbility.eFLAG2.NO_GAUGE_UP) && mGaugeAdd > 0)
            {
                mGaugeAdd = 0;
            }
            // スキルゲージ減少しないフラグ
            if (Utility.tstFLAG(mAbility.getAb2F(), (uint)CharacterAbility.eFLAG2.NO_GAUGE_DOWN) && mGaugeAdd < 0)
            {
                mGaugeAdd = 0;
            }
            // ゲージ増やょっと100％フラグ
            if (Utility.tstFLAG(mAbility.getAblF(), (uint)CharacterAbility.eFLAG.NO_GAUGE) && mStatus.Gauge + mGaugeAdd < 0.0001f)
            {
                // With NO_GAUGE set, a gauge that would fall to about zero this frame is refilled
                // by a full MaxGauge, which addGauge then clamps.
                mGaugeAdd = mStatus.MaxGauge;
            }


        }
        // Only the whole-number part reaches the gauge: addGauge truncates and mGaugeAdd is then
        // cleared, so an amount of 0.6 adds nothing and 1.6 adds 1.
        addGauge(mGaugeAdd);
        mGaugeAdd = 0;
    }
    // スタン値の時間経過による増減
    public bool execStunChargeAdd(float StunCharge)
    {
        // A zero charge does nothing and returns false. While NO_STUNCHARGE_DOWN is set, charges
        // of either sign are ignored until updateStunCharge clears that flag.
        if (Mathf.Abs(StunCharge) > 0)
        {
            if (Utility.tstFLAG(mEt2F, (uint)ChrDefine.Et2F.NO_STUNCHARGE_DOWN) == false)
            {
                mStatus.StunCharge += StunCharge;

                // Crossing mMaxStunCharge sets the stun effect flags and returns true but leaves
                // the value above max. The next updateStunCharge sees it above max and resets it
                // to 0.
                if (mStatus.StunCharge > mStatus.mMaxStunCharge)
                {
                    // 演出フラグ立てる
                    Utility.orFLAG(ref mEt2F, (uint)(ChrDefine.Et2F.STUN_EFFECT | ChrDefine.Et2F.STUN_HIT_FADEOUT));
                    return true;
                }
            }
        }
        return false;
    }
    public void updateStunCharge()
    {
        // 増減は常時

        mStatus.StunCharge -= DeltaTime * AppSystem.Instance.fps;

        // After the time-based decay, a value above max (a stun that just triggered) or below zero
        // both reset to 0. With DeltaTime 1/60 and fps 60, a charge of 10 drops to 9 in one call.
        if (mStatus.StunCharge > mStatus.mMaxStunCharge)
        {
            mStatus.StunCharge = 0;
        }
        else if (mStatus.StunCharge < 0)
        {
            mStatus.StunCharge = 0;
        }

        // Clearing the flag here means NO_STUNCHARGE_DOWN blocks adds only until the next update,
        // so whoever sets it must set it again each frame.
        Utility.clrFLAG(ref mEt2F, (uint)ChrDefine.Et2F.NO_STUNCHARGE_DOWN);
    }

    public bool updateComboCount()
    {
        bool ret = false;

        // The combo timer is frozen while the cut-in camera plays.
        if (PlayerComboTime > 0 && ActionSystem.Instance.mbCutinCamPlay == false)
        {
            PlayerComboTime -= DeltaTime;
            // Returns true only on the call where the timer reaches zero. Later calls see 0 and
            // return false.
            if (PlayerComboTime <= 0) { PlayerComboTime = 0; ret = true; }
        }

        return ret;
    }
    /// <summary>
    /// Decides whether a hit on Chr extends the current combo: grab states and punch animations
    /// continue it, anything else breaks it.
    /// </summary>
    bool isComboContinue(CharacterCore Chr, bool bResetComboCount)
    {
        // グラブチェインがかかってる場合は●が連続で入力されても
        // 継続判定する
        if (Utility.tstFLAG(mPrgF, (uint)(ePRG.GRABCHAIN | ePRG.GRANP)) &&
            Utility.tstFLAG(mPrgF, (uint)ePRG.GRANP_CHAIN) &&
            !Utility.tstFLAG(Chr.mPrgF, (uint)ePRG.GRAB_OK))
        {

            // While grab-chaining against a target that is not GRAB_OK, the combo survives only if
            // the target has IS_KANO_DAMAGE. Otherwise the target's combo data may be reset and
            // the combo breaks.
            if (Utility.tstFLAG(Chr.mEt2F, (uint)ChrDefine.Et2F.IS_KANO_DAMAGE))
            {
                // 稼働中
            }
            else
            {
                if (bResetComboCount)
                {
                    Chr.resetComboCount(this);
                }
                return false;
            }
        }

        // グラブ状態なので通す
        if (Utility.tstFLAG(mPrgF, (uint)(ePRG.GRABCHAIN | ePRG.GRANP)))
        {
            // Reached when the grab-chain rule above did not break the combo, so any GRABCHAIN or
            // GRANP state passes.
            return true;
        }

        if (Utility.tstFLAG(mAnmF, (uint)ANMF.PUNCH_XX))
        {

            return true;
        }


        return false;
    }
    /// <summary>
    /// Adds nAdd hits and dmg damage to this attacker's counters, restarts the combo timer and
    /// updates the battle's max-combo record.
    /// </summary>
    public void addComboCount(int nAdd, int dmg,CharacterCore ChrT, bool bAir = false, bool bShot = false)
    {
        if (bAir)
        {
            PlayerAirCombo += nAdd;
            // mHitAirCount2 grows only on the first hit of a chain (mHitAnmCount still 0 or below)
            // while in a JAIR animation.
            if (mHitAnmCount <= 0 && Utility.tstFLAG(mAnmF, (uint)ANMF.JAIR_XX))
            {
                mHitAirCount2++;
            }
        }

        PlayerCombo += nAdd;

        // The timer restarts from the game parameter's mComboTime when it is available, otherwise
        // from 1.0.
        if ((ActionSystemParameter.Instance != null)&&
            (ActionSystem.Instance.mGameParameter!=null))
        {
            PlayerComboTime = ActionSystem.Instance.mGameParameter.mComboTime;
        }else
        {
            PlayerComboTime = 1.0f;
        }
        mHitAnmCount += nAdd;

        // 手持ち以外(大砲や飛び道具)はﾋｯﾄ･ｺﾝﾎﾞ数に含めない
        if (bShot == false)
        {
            // Shots raise mHitAnmCount but not mHitAnmCount2.
            mHitAnmCount2 += nAdd;
        }

        mHitTotal += dmg;

        if (ChrT != null)
        {
            ChrT.mHitTotalReceive += dmg;
        }

        // Each counter is capped at 9999 on its own. The damage totals mHitTotal and
        // mHitTotalReceive are not capped.
        if ((PlayerCombo > 9999))
        {
            PlayerCombo = 9999;
        }if (mHitAnmCount > 9999)
        {
            mHitAnmCount = 9999;
        }if (mHitAnmCount2 > 9999)
        {
            mHitAnmCount2 = 9999;
        }
        if (PlayerAirCombo > 9999)
        {
            PlayerAirCombo = 9999;
        }

        // A target flagged NO_COM_MAX does not update the result max combo. With no target the
        // record is still updated.
        if (ChrT == null || !Utility.tstFLAG(ChrT.mChrF, (uint)ChrDefine.eFLAG.NO_COM_MAX))
        {
            if (ActionSystem.isInstance())
            {
                int MaxCombo = ActionSystem.Instance.GetResultInfoMaxCombo();

                if (PlayerCombo > MaxCombo)
                {
                    ActionSystem.Instance.SetResultInfoMaxCombo(PlayerCombo);
                }
            }
        }

    }
    /// <summary>
    /// Clears this attacker's per-chain counters and, when ChrT is given, the target's
    /// received-damage and air-hit state.
    /// </summary>
    public void resetComboCount(CharacterCore ChrT = null ,bool isNoReset = false)
    {

        // isNoReset keeps the visible combo count, its timer and the air combo. The per-chain hit
        // counters below are cleared either way.
        if (!isNoReset)
        {
            PlayerCombo = 0;
            PlayerComboTime = 0.0f;
            PlayerAirCombo = 0;
        }
		mHitAirCount2 = 0;
        mHitAnmCount = 0;
		mHitAnmCount2 = 0;
		mHitAnmSerial = 0;
 		mHitTotal = 0; // 総ダメージを0リセット
        mComboDmgRate = 1;
        
		mHitChrCtrl.Clear();

        // Only the given target is reset. Other characters that were hit in the same chain keep
        // their mHitTotalReceive.
        if (ChrT != null)
        {
            ChrT.mHitTotalReceive = 0;
            ChrT.mDmgTime = 0.0f;
            ChrT.mbDmgAir = false;
            ChrT.mDmgAirTime = 0.0f;
            ChrT.mDmgHitCount = 0;

            ChrT.mWeakStart = false;
            Utility.clrFLAG(ref ChrT.mPr2F,(uint)ePR2.WEAK_END);
        }

        mKengekiCount = 0;
        mKengekiChainCount = 0;

    }



    // アンブレイカブル・ノーダメージか？

    public bool isDamagable(bool downatk = false)
    {
        // A down attack against a downed or blown character is refused only by DMF_KEEP_TUITATU or
        // DMF_NO_DOWNTOWN. None of the invincibility checks in the else branch apply to it.
        if (downatk && Utility.tstFLAG(mAnmF, (uint)(ANMF.DAMAGE_DOWN | ANMF.BLOW | ANMF.DAMAGE_DOWN_LOOP)))
        {
            if (Utility.tstFLAG(mDmgF, (uint)ChrDefine.DmgF.DMF_KEEP_TUITATU))
            {
                return false;
            }

            // ダウンロデオの使用中はダウン攻撃のダメージキャンセル処理
            if (Utility.tstFLAG(mDmgF, (uint)ChrDefine.DmgF.DMF_NO_DOWNTOWN))
            {
                return false;
            }
        }else
        {
            // ダウンロデオ使用中(DAMAGE_CMN_BOUND_DOWN_UTUBUSE の中)または、魔眼バーストの処理
            if (Utility.tstFLAG(mAnmF, (uint)ANMF.UTUBUSE_TIME_XX)
                && mCurrentAnim != null
                && mCurrentAnim.getAnimNo() != AnimBase.eANIMNO.DAMAGE_CMN_BOUND_DOWN_UTUBUSE)
            {
                // Refused while UTUBUSE_TIME_XX is set, except during the
                // DAMAGE_CMN_BOUND_DOWN_UTUBUSE animation itself. With no current animation this
                // check is skipped.
                return false;
            }


            // 無敵フラグ/CounterTime/取ゲージなどチェック
            if (Utility.tstFLAG(mNotF, (uint)(ChrDefine.NotF.MUTEKI_XX | ChrDefine.NotF.DOWNTOWN_XX)))
            {
                return false;
            }

            // 残像時
            if (Utility.tstFLAG(mNo2F, (uint)ChrDefine.No2F.ZANZOU_BEHIT))
            {
                return false;
            }

            // ダメージの影響は受けるが100％当たらないフラグの追加
            if (Utility.tstFLAG(mDmgF, (uint)ChrDefine.DmgF.DMF_VIRUS))
            {
                return false;
            }
            // NO_AIR_ATTACK refuses damage in every non-down-attack case; the code does not check
            // whether the attacker is airborne.
            if (Utility.tstFLAG(mAbility.getAb2F(), (uint)CharacterAbility.eFLAG2.NO_AIR_ATTACK))
            {
                return false;
            }
            // 無敵タイム
            if (mNDmgTimer > 0.0001f)
            {
                return false;
            }
        }
        // isSavePosition blocks damage on both paths, including down attacks.
        if (isSavePosition) {
            return false;
        }



        return true;
    }
    /// <summary>
    /// True only for a boss in a damage animation, not crashing, and not in the DAMAGE_CMN_BUTT or
    /// JUMP_SKILL animations.
    /// </summary>
    public bool isChanseTime()
    {
        if (Utility.tstFLAG(mEnemyF, (uint)ChrDefine.EnemyF.BOSS) == false) { return false; }
        if (Utility.tstFLAG(mAn2F, (uint)ChrDefine.An2F.ANM_CRASH)) { return false; }
        if (Utility.tstFLAG(mAnmF, (uint)ANMF.DAMAGE_XX) == false) { return false; }
        if (mCurrentAnim == null) { return false; }
        if (mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.DAMAGE_CMN_BUTT) { return false; }
        if (mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.JUMP_SKILL) { return false; }

        bool EnableChanceTime = mAnimParam.EnableChanceTime;
        float ChanceTimeStartFrame = mAnimParam.ChanceTimeStartFrame;
        float ChanceTimeEndFrame = mAnimParam.ChanceTimeEndFrame;

        if (EnableChanceTime)
        {
            // The window is half-open: with start 10 and end 20, frames 10 to 19.99 count and
            // frame 20 does not.
            if (ChanceTimeStartFrame <= mCurrentAnim.mAnimFramePass && mCurrentAnim.mAnimFramePass < ChanceTimeEndFrame)
            {
                return true;
            }
        }

        return false;
    }

    // ボスチャンスタイムか？

    public bool isBossCounterTime()
    {
        // Same gates as isChanseTime, but tested against the counter-time window from mAnimParam.
        if (Utility.tstFLAG(mEnemyF, (uint)ChrDefine.EnemyF.BOSS) == false) { return false; }
        if (Utility.tstFLAG(mAn2F, (uint)ChrDefine.An2F.ANM_CRASH)) { return false; }
        if (Utility.tstFLAG(mAnmF, (uint)ANMF.DAMAGE_XX) == false) { return false; }
        if (mCurrentAnim == null) { return false; }
        if (mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.DAMAGE_CMN_BUTT) { return false; }
        if (mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.JUMP_SKILL) { return false; }


        bool EnableCounterTime = mAnimParam.EnableCounterTime;
        float CounterTimeStartFrame = mAnimParam.CounterTimeStartFrame;
        float CounterTimeEndFrame = mAnimParam.CounterTimeEndFrame;

        if (EnableCounterTime)
        {
            // Half-open like the chance window: mAnimFramePass equal to CounterTimeEndFrame is
            // outside.
            if (CounterTimeStartFrame <= mCurrentAnim.mAnimFramePass && mCurrentAnim.mAnimFramePass < CounterTimeEndFrame)
            {
                return true;
            }
        }

        return false;
    }

	// ------------------------------------------------------------------
	// Desc    : Ｚ軸を反転して回転
    // From    : CChrの同名の処理から
	// ------------------------------------------------------------------
    public void REVTURN()
    {
        Quaternion q = transform.rotation;
        // For a rotation purely about Y, the quaternion is (0, sin(θ/2), 0, cos(θ/2)), so negating
        // y turns yaw θ into −θ. With pitch or roll present the result is not a plain mirror.
        q.y = q.y * -1;
        transform.rotation = q;
    }

	// ------------------------------------------------------------------
	// Desc    : 乱数を取得し、マイナスプレイヤー用の乱数に補正を入れる。
    // From    : CChrの同名の処理から
	// ------------------------------------------------------------------
    public float GETRAND()
    {
        float r = 0.0f;
        // mUniqueId 0 to 3 select the matching pad random stream. Any other id gets 0.0.
        switch (mUniqueId)
        {
            case 0:
                r = mPad.GetRand_1P();
                break;
            case 1:
                r = mPad.GetRand_2P();
                break;
            case 2:
                r = mPad.GetRand_3P();
                break;
            case 3:
                r = mPad.GetRand_4P();
                break;
            default:
                break;
        }
        r = Utility.ToRound(r, 3);
        return r;
    }


    /// <summary>
    /// Unity calls this after each camera renders. The tag check limits debug drawing to the camera
    /// tagged MainCamera.
    /// </summary>
    void OnRenderObject()
    {
        if (Camera.current.CompareTag(App.TagNames.MainCamera))
        {
            drawDebug();
        }
    }
    public void LogClear()
    {
    }

    // コンソールに表示
    public void Log(string log, bool console = false, bool popup = false)
    {
    }
    // コンソールに表示
    public void LogWarning(string log)
    {
        // Forwards with console true and popup false.
        WrnLog(log, true, false);
    }

    // コンソールに表示
    public void WrnLog(string log, bool console = false, bool popup = false)
    {
    }


    // コンソールに表示
    public void LogError(string log)
    {
        // Forwards with console true and popup false, like LogWarning.
        ErrLog(log, true, false);
    }


    // コンソールに表示
    public void ErrLog(string log, bool console = false, bool popup = false)
    {
    }

    public void drawDebug()
    {
    }
    public void drawFloorDebug()
    {

    }
    /// <summary>
    /// Moves mTargetUniqueId to the target at index mTargetUniqueIdCounter, wrapping the counter at
    /// both ends of mTargetList.
    /// </summary>
    public void updateTargetUniqueId()
    {
        // AIの場合は存在しない
        if (isCPU())
        {
            return;
        }

        // Wrapping example: with 3 targets, a counter of 3 becomes 0 and a counter of −1 becomes
        // 2.
        int targetUniqueIdCounter2 = mTargetUniqueIdCounter;

        {
            // リストに存在しない場合は0に戻す
            if (mTargetList.Count <= mTargetUniqueIdCounter)
            {
                targetUniqueIdCounter2 = 0;
            }
            // 反対への切り替え時には終端に戻す
            if ((0 > mTargetUniqueIdCounter))
            {
                targetUniqueIdCounter2 = mTargetList.Count - 1;
            }
        }

        // 変化なしで動作不要
        if (targetUniqueIdCounter2 == mTargetUniqueIdCounter
            && mTargetUniqueId != 999)
        {
            // Skipped when the wrapped counter equals the stored one, unless mTargetUniqueId still
            // holds 999.
            return;
        }

        // 変化あり
        mTargetUniqueIdCounter = targetUniqueIdCounter2;

        int cntAllEnemy = 0;
        for (int i = 0; i < mTargetList.Count; i++)
        {
            CharacterCore targetCharacterCore = mTargetList[i];

            // cntAllEnemy counts every entry before the skips, so cntAllEnemy − 1 is always the
            // list index i. If the entry at the counter's index is this character or dead,
            // mTargetUniqueId keeps its old value.
            cntAllEnemy++;

            if (targetCharacterCore.isOwnerChr)
            {
                // 自分である場合は対象外
                continue;
            }

            // 死んでいるプレイヤー判定
            if (targetCharacterCore.isDead())
            {
                // 死んでいたら対象外
                continue;
            }

            // 1人の場合問答無用でその者
            if (mTargetList.Count == 1)
            {
                // With a single entry, that entry is taken whatever the counter is, as long as it
                // is not this character and is alive.
                mTargetUniqueId = targetCharacterCore.mUniqueId;
                return;
            }

            if (mTargetUniqueIdCounter == cntAllEnemy - 1)
            {
                mTargetUniqueId = targetCharacterCore.mUniqueId;
            }
        }





    }
    void updateLockOnChange()
    {
        // AIの場合は存在しない
        if (isCPU())
        {
            return;
        }

    }
    /// <summary>
    /// Keeps the current target when it is alive and either being attacked by this character or the
    /// cut-in camera is showing this character's special. Otherwise it picks a new target with
    /// searchApprochLockon(4).
    /// </summary>
    public void updateTarget()
    {
        // AIの場合はロックオンしない
        if (isCPU())
        {
            mLockonTarget = null;
            return;
        }

        // 現在のターゲットが生きている場合
        if (mTargetChrCore != null && !mTargetChrCore.isDeadEnd())
        {
            // 自分が攻撃している相手の場合はターゲット変更は行わない
            if (Utility.tstFLAG(mTargetChrCore.mAnmF, (uint)ANMF.PUNCH_XX)
                || Utility.tstFLAG(mTargetChrCore.mAn2F, (uint)ChrDefine.An2F.HELL_INSTALL_DAMAGE))
            {
                // Holding applies only when the target's last attacker is this character. Another
                // player's target is re-searched.
                if (mTargetChrCore.mLastAttacker == mUniqueId)
                {
                    return;
                }
            }

            // 必殺技判定
            if (mNowSkillAction.mSkillAnimeType == ChrDefine.eANIMTYPE.EXATTACK00
                || mNowSkillAction.mSkillAnimeType == ChrDefine.eANIMTYPE.EXANTIAIRATTACK00)
            {
                if (ActionSystem.Instance.mbCutinCamPlay)
                {
                    return;
                }
            }
        }

        // 一番近い敵を検索して
        GameObject lockonTarget = null;

        // 一番近い対象を検索して

        lockonTarget = searchApprochLockon(4);

        // ターゲットが見つかった場合は
        if (lockonTarget != null)
        {
            // ターゲットを更新
            mLockonTarget = lockonTarget;
        }
        else
        {
            mLockonTarget = null;
        }


        if (mLockonTarget != null)
        {
            // Treasure objects can be lock-on targets. For an object without a CharacterCore,
            // GetComponent returns null, so mTargetChrCore is null while mLockonTarget is set.
            mTargetChrCore = mLockonTarget.GetComponent<CharacterCore>();
        }
        else
        {
            mTargetChrCore = null;
        }
    }

    /// <summary>
    /// Picks a target in the forward half-plane, preferring the current target and, with
    /// LockonForePrio, targets closer to straight ahead.
    /// </summary>
    GameObject searchLockon(float range)
    {
        if (isCPU())
        {
            return null;
        }
        if (mTargetList == null)
        {
            return null;
        }

        if (IsMoveLockON == false)
        {
            return null;
        }

        // 一番近い対象検索
        GameObject nearTarget = null;
        // nearDist holds the best score so far, where the score is the reach minus the distance,
        // not the distance itself.
        float nearDist = 0;

        // 自分の向きベクトル
        Vector3 metDir = new Vector3(
            Mathf.Sin(base.transform.rotation.eulerAngles.y * Mathf.Deg2Rad),
            0,
            Mathf.Cos(base.transform.rotation.eulerAngles.y * Mathf.Deg2Rad));



        // ------- ロックオンターゲット候補をGameObjectで作成 -------

        List<GameObject> lockonTargetCandidateGameObject = new List<GameObject>();


        foreach (CharacterCore targetCharacterCore in mTargetList)
        {
            if (targetCharacterCore.isOwnerChr)
            {
                // 自分である場合は対象外
                continue;
            }

            // 死んでいるプレイヤー判定
            if (targetCharacterCore.isDead())
            {
                // 死んでいたら対象外
                continue;
            }

            // 候補者に設定
            lockonTargetCandidateGameObject.Add(targetCharacterCore.gameObject);

        }
        // ------- ロックオンターゲット候補をGameObjectで作成 -------




        // ロックオンターゲット候補から検索
        foreach (GameObject t in lockonTargetCandidateGameObject)
        {

            // 角度とズームを考慮して距離を算出する
            Vector3 pos = base.transform.position;
            Vector3 targetPos = t.transform.position;
            pos.y = 0;
            targetPos.y = 0;
            Vector3 targetDir = targetPos - pos;

            // Angles are measured on the XZ plane against the facing direction built from yaw.
            // Targets at 90° or more, to the side or behind, are skipped.
            float viewAngle = Vector3.Angle(metDir, targetDir.normalized);
            if (viewAngle >= 90.0f)
            {
                // 角度外なのでスキップ
                continue;
            }


            if (viewAngle > 90.0f)
            {
                viewAngle = 90.0f;
            }


			//カメラ向きはもうめんどいので見ない
			float lockonDist = t == mLockonTarget ? range * 2 : range;

			// The current target gets twice the range, and LockonForePrio adds range·cos(angle).
			// With range 4, a target at 60° has a reach of 4 + 2 = 6, or 8 + 2 = 10 if it is the
			// current target.
			lockonDist += mStatus.LockonForePrio ? range * Mathf.Cos (viewAngle * Mathf.Deg2Rad) : 0f;

            if (targetDir.magnitude < lockonDist)
            {
                // ロックオン対象の距離内に入っている
                if (nearTarget == null)
                {
                    // 比較対象がいない場合設定
                    nearTarget = t;
                    nearDist = (lockonDist - targetDir.magnitude);
                }
                else
                {
                    // 比較対象がいる場合は比較して更新
                    float compareLockonDist = (lockonDist - targetDir.magnitude);
                    // A larger margin wins. A target 5 away with reach 10 (margin 5) beats one 2
                    // away with reach 6 (margin 4).
                    if (compareLockonDist > nearDist)
                    {
                        nearTarget = t;
                        nearDist = compareLockonDist;
                    }
                }
            }
        }

        return nearTarget;
    }

    // 一番近い対象を割り出す関数。実質searchLockonですよ







    public GameObject searchApprochLockon(float range)
    {
        // Picks the nearest candidate within range among those with the highest lock-on value,
        // with treasure objects appended as value-0 candidates.
        if (isCPU())
        {
            return null;
        }

        if (mTargetList == null)
        {
            return null;
        }

        // ボスがいる場合は最優先でロックオンする
        for( int i = 0; i < mTargetList.Count; i++)
        {
            // Any boss in mTargetList is returned at once, before the IsMoveLockON check, and
            // without the dead, self or range checks.
            if (Utility.tstFLAG(mTargetList[i].mEnemyF, (uint)ChrDefine.EnemyF.BOSS))
            {
                return mTargetList[i].gameObject;
            }
        }

        if (IsMoveLockON == false)
        {
            return null;
        }


        // 一番近い対象検索
        GameObject nearTarget = null;
        float nearDist = 0;

        List<GameObject> lockonTargetCandidateGameObject = new List<GameObject>();
        List<int> lockonTargetLockonValue = new List<int>();

        // 自分の向きベクトル
        Vector3 metDir = new Vector3(
            Mathf.Sin(base.transform.rotation.eulerAngles.y * Mathf.Deg2Rad),
            0,
            Mathf.Cos(base.transform.rotation.eulerAngles.y * Mathf.Deg2Rad));


        // ------- ロックオンターゲット候補をGameObjectで作成 -------

        CharacterCore targetCharacterCore = null;

        for (int i = 0; i < mTargetList.Count; i++)
        {
            targetCharacterCore = mTargetList[i];

            if (targetCharacterCore.isOwnerChr)
            {
                // 自分である場合は対象外
                continue;
            }

            // 死んでいるプレイヤー判定
            if (targetCharacterCore.isDeadEnd())
            {
                // 死んでいたら対象外
                continue;
            }
            // Values rank candidates by enemy size; non-enemies get 0 and are only chosen when no
            // higher-valued candidate is in range.
            int lockonValue2 = 0;
            // エネミーの種別を取得してロックオン値割り当て
            if (Utility.tstFLAG(targetCharacterCore.mEnemyF, (uint)ChrDefine.EnemyF.BOSS))
            {
                lockonValue2 = 255;
            }
            else if (Utility.tstFLAG(targetCharacterCore.mEnemyF, (uint)ChrDefine.EnemyF.MIDDLE))
            {
                lockonValue2 = 200;
            }
            else if (Utility.tstFLAG(targetCharacterCore.mEnemyF, (uint)ChrDefine.EnemyF.SMALL))
            {
                lockonValue2 = 100;
            }else
            {
                // エネミー以外はロックオン値0
                lockonValue2 = 0;
            }

            // 候補者に設定
            lockonTargetCandidateGameObject.Add(targetCharacterCore.gameObject);
            lockonTargetLockonValue.Add(lockonValue2);

        }
        // ------- ロックオンターゲット候補をGameObjectで作成 -------






        // 宝箱やフラスコを候補者に設定
        int maxLockonValue2 = 0;
        // The treasure list is added after the enemy loop, so its objects come after the enemies
        // and get a lockon value of 0 in lockonTargetLockonValue.
        App.LocalSystem<StgObjSystem>.Instance.GetTreasureList(ref lockonTargetCandidateGameObject);
        // Pads the value list to the length of the candidate list so that index i refers to the
        // same candidate in both.
        while (lockonTargetLockonValue.Count < lockonTargetCandidateGameObject.Count)
        {
            lockonTargetLockonValue.Add(0);
        }

        int lockonTargetCandidateGameObjectCount = lockonTargetCandidateGameObject.Count;
        for (int i = 0; i < lockonTargetCandidateGameObjectCount;i++)
        {
            GameObject obj = lockonTargetCandidateGameObject[i];
            int tmpLockonValue = lockonTargetLockonValue[i];

            // 高いロックオン値の対象が存在していて
            // 現在見つけた対象よりロックオン値が低い場合はスキップ
            if(maxLockonValue2 > tmpLockonValue)
            {
                // A candidate is skipped only if something already in range has a higher value. A
                // higher-valued candidate out of range does not raise maxLockonValue2.
                continue;
            }

            // 距離を算出する
            Vector3 pos = base.transform.position;
            Vector3 targetPos = obj.transform.position;
            pos.y = 0;
            targetPos.y = 0;
            Vector3 targetDir = targetPos - pos;

            if (targetDir.magnitude < range)
            {
                // 高いロックオン値が見つかったら
                // 今見つかっている対象と比較する高いロックオン値か
                // 現在のロックオン値を比較して高い方を設定し
                // 候補を初期化
                if (maxLockonValue2 < tmpLockonValue)
                {
                    // A higher value in range discards the nearer pick found so far. For example,
                    // with range 4: a small enemy at 3 is taken first, a middle enemy at 3.5
                    // replaces it, and a small enemy at 1 is then skipped.
                    maxLockonValue2 = tmpLockonValue;
                    nearTarget = null;
                }

                // ロックオン対象の距離内に入っている
                if (nearTarget == null)
                {
                    // 比較対象がいない場合設定
                    nearTarget = obj;
                    // Within one value level, the plain XZ distance decides, with no facing-angle
                    // test here.
                    nearDist = targetDir.magnitude;
                }
                else
                {
                    // 比較対象がいる場合は比較して更新
                    if (targetDir.magnitude < nearDist)
                    {
                        nearTarget = obj;
                        nearDist = targetDir.magnitude;
                    }
                }
            }
        }

        return nearTarget;
    }

    // 対象を指定して一番近い対象を割り出す関数。実質searchLockonですよ

    public GameObject searchLockonFromTargetId(int _targetId)
    {
        if (isCPU())
        {
            return null;
        }

        if (mTargetList == null)
        {
            return null;
        }

        // 2プレイ以下
        if (mTargetList.Count <= 0)
        {
            return null;
        }

        // Counting before the skips makes cntAllEnemy equal to the index plus one. The last list
        // entry is returned whenever it is alive and not this character, whatever its id.
        int cntAllEnemy = 0;
        foreach (CharacterCore targetCharacterCore in mTargetList)
        {
            cntAllEnemy++;
            if (targetCharacterCore.isOwnerChr)
            {
                // 自分である場合は対象外
                continue;
            }

            // 死んでいるプレイヤー判定
            if (targetCharacterCore.isDead())
            {
                // 死んでいたら対象外
                continue;
            }

            // 1人の場合問答無用でその者ログ

            if (cntAllEnemy == mTargetList.Count)
            {
                // Example: with [A id 5, B id 7] and _targetId 9, B is returned. With _targetId 5,
                // A is returned first.
                return targetCharacterCore.gameObject;
            }

            // ターゲットIDと一緒だったら返す

            if (targetCharacterCore.mUniqueId == _targetId)
            {
                return targetCharacterCore.gameObject;
            }

        }

        return null;
    }
    /// <summary>
    /// 対象を指定して一番近い対象を割り出すための、CharacterCoreの取得関数
    /// </summary>
    /// <param name="_targetUniqueId">検索するターゲットのユニークID</param>
    /// <returns>存在しない場合はnull</returns>
    public CharacterCore searchTargetChrCore(int _targetUniqueId)
    {
        // Linear scan returning the first entry with the id, or null.
        foreach (CharacterCore tChrCore in mTargetList)
        {
            if (tChrCore.mUniqueId == _targetUniqueId)
            {
                return tChrCore;
            }

        }
        return null;
    }

    // キャラの座標から最も近い味方キャラから敵の方向を求める

    public CharacterCore getNearTarget()
    {
        // 検索対象のチームID
        int serchTeam = (mTeamId == 0) ? 1 : 0;

        // 対象を取得
        List<CharacterCore> chrList = App.LocalSystem<CharacterSystem>.Instance.getTeamMemberList((ChrDefine.eTeam)serchTeam);

        // 一番近い要素を検索
        float maxdist = 100000;
        CharacterCore result = null;
        foreach (CharacterCore t in chrList)
        {
            // Team 0 searches team 1 and every other team id searches team 0. Members with mType
            // above 1000 are ignored.
            if (t.mType > 1000)
            {
                continue;
            }
            float dist = (t.transform.position - transform.position).magnitude;

            // Starting from 100000 means a member at that distance or beyond is never chosen, and
            // the method returns null when none qualifies.
            if (dist < maxdist)
            {
                maxdist = dist;
                result = t;
            }
        }

        return result;
    }



    // 壁役行動処理(役割フラグONの場合に処理を動かす)

    public void HitKabeCheck(bool postFlag = false)
    {
        // 転送後の無敵時間なので壁判定を無視
        if (isSavePosition)
        {
            // Resolves wall collisions for this frame's movement, from mWallRayPos (last frame's
            // resolved position) to the current position, sliding the character along a hit wall.
            return;
        }

        // 無敵状態で壁判定を飛ばす
        if (Utility.tstFLAG(mNotF, (uint)ChrDefine.NotF.FUNSANCHU))
        {
            return;
        }
        // Extra gap added on top of mWallThick when pushing the position off a hit surface.
        const float wallhitcheckadd = 0.01f;

        // 前フレームとの位置の差で判定を行う
        Vector3 checkWallPos = transform.position;

        // 差分を算出
        Vector3 diffWallPos = transform.position - mWallRayPos;
        // Only XZ movement is tested. A purely vertical move gives zero magnitude and skips the
        // ray.
        diffWallPos.y = 0;
        Vector3 diffWallPosAbs = new Vector3(Mathf.Abs(diffWallPos.x), 0, Mathf.Abs(diffWallPos.z));

        Vector3 ribX = diffWallPos.x > 0 ? Vector3.right : Vector3.left;
        Vector3 ribZ = diffWallPos.z > 0 ? Vector3.forward : Vector3.back;


        //フラグ初期化
        mbWallHitX = false;
        // Both flags are cleared every call and set again only when a slide is computed.
        mbWallHitZ = false;

        // 特殊処理の判定
        bool execSpecial = false;

        RaycastHit retHit;
        // 壁に当たっていない場合はそのままの座標で判定を行う
        if (isWallHit == false)
        {
            if (diffWallPosAbs.magnitude > 0 )
            {
                Vector3 centerWallRayPos = mWallRayPos;
                // 来た方向の壁判定のＲａｙをしておく。
                centerWallRayPos.x -= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick * diffWallPos.normalized.x;
                // The ray starts mWallThick behind last frame's position, against the movement,
                // and is raised by mWallThick. It then runs mWallThick plus the moved distance
                // along the movement direction.
                centerWallRayPos.z -= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick * diffWallPos.normalized.z;

                // レイが落ちる分の補填
                centerWallRayPos.y += App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick;

                if (checkWall(centerWallRayPos, App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick, diffWallPos.normalized, App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick + diffWallPosAbs.magnitude, out retHit))
                {

                    // 特殊なオブジェクト（そのまま進入出来るような壁オブジェクト
                    // は
                    if (execSpecial == false ||
                        !retHit.transform.CompareTag("ThroughWall"))
                    {

                        // 壁に当たった座標を算出する
                        Vector3 hitPos = checkWallPos;
                        // hitPos is the wall contact pushed back out along the wall normal by
                        // mWallThick + 0.01 on X and Z. Y keeps the current height.
                        hitPos.x = retHit.point.x + (App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick + wallhitcheckadd) * retHit.normal.x;
                        hitPos.z = retHit.point.z + (App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick + wallhitcheckadd) * retHit.normal.z;

                        // 壁に答えが含まれいるかを判定して、その分ベクトルを引く
                        float wallRetMag = diffWallPosAbs.magnitude - Vector3.Distance(mWallRayPos, hitPos);

                         // 壁にたいして進入角度が垂直のものであるのかを計算
                        float angle = 90.0f - (Vector3.Angle(retHit.normal,diffWallPos.normalized) - 90.0f);
                        // Angle(normal, movement) is 90° to 180° when moving into a wall, so angle
                        // is 90° to 0°. A head-on move (180°) keeps 0 of the leftover, a 45°
                        // approach keeps about 0.71 and a grazing move keeps all of it.
                        wallRetMag *= Mathf.Sin(angle * Mathf.Deg2Rad);


                        // 前フレームより離れるフレームで且つ壁当たり判定がある場合は処理を分ける
                        // 移動で出来た壁ってこともあるので小オブジェクト群が出てくることがありえる。
                        bool isWallHit = true;


                        // マイナスになったということは 壁に当たっているのが0.0.0.0座標であるってことだから
                        //方角を算出して、それを元に凸なっている地面を滑らせてあげる。
                        if (wallRetMag < -0.0001f)
                        {
                            // A negative leftover means hitPos lies farther than the move itself.
                            // The whole move length, scaled the same way, is then used as the
                            // slide distance.
                            wallRetMag = diffWallPosAbs.magnitude;
                            wallRetMag = wallRetMag * Mathf.Sin(angle * Mathf.Deg2Rad);
                        }

                        if (isWallHit)
                        {

                            // プレーヤー自身の移動視点からの角度を求める
                            Vector3 posAngle = Vector3.zero;
                            // Rotating the normal's XZ heading by 90° gives a direction along the
                            // wall. It is flipped below if it points more than 90° away from the
                            // movement, so the slide follows the direction of travel.
                            float t_angle = Mathf.Atan2(retHit.normal.x, retHit.normal.z) + (Mathf.PI / 2);

                            posAngle.x = Mathf.Sin(t_angle);
                            posAngle.z = Mathf.Cos(t_angle);

                            // 壁そのものの角度が算出されているので、来た角度と、壁の角度だと来た角度の方
                            // が発想観点からはいかないといけないので逆ベクトルになっている場合は反転して求める。
                            if (Vector3.Angle(posAngle, diffWallPos.normalized) > 90.0f)
                            {
                                posAngle *= -1;

                            }

                            // 角度をさげるような処理を行ってForward方向へ返す

                            {
                                RaycastHit tmpRetHit;

                                // 尻尾の座標
                                Vector3 centerReHitPos = hitPos;
                                // 来た方向の壁判定のＲａｙをしておく。
                                centerReHitPos.x -= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick * posAngle.normalized.x;
                                centerReHitPos.z -= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick * posAngle.normalized.z;

                                // A second check along the slide. If the slide would enter another
                                // wall, the character stops mWallThick off that surface; otherwise
                                // it moves the leftover distance along the wall from hitPos.
                                if (checkWall(centerReHitPos, App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick, posAngle.normalized,
                                    App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick + (wallRetMag), out tmpRetHit))
                                {
                                    // 特殊オブジェクトでない場合
                                    if (execSpecial == false ||
                                        !retHit.transform.CompareTag("ThroughWall"))
                                    {
                                        // 角度をさげた計算を行たときに、さらに壁に当たる場合は
                                        checkWallPos = tmpRetHit.point + (App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick) * tmpRetHit.normal;
                                    }
                                    else
                                    {
                                        // 壁にあたっている場所から、進行方向へ進める
                                        checkWallPos = hitPos + wallRetMag * posAngle.normalized;
                                    }
                                }
                                else
                                {
                                    // 壁にあたっている場所から、進行方向へ進める
                                    checkWallPos = hitPos + wallRetMag * posAngle.normalized;
                                }

                                // 特殊処理（シールド移植）
                                if (execSpecial && retHit.transform.CompareTag("ReflectWall"))
                                {
                                    //移動速度を0にしてサウンド再生など
                                    Utility.orFLAG(ref mPrgF, (uint)ePRG.SHIELHIT);
                                }

                                // Set only when a slide was computed, not on a frame where the ray
                                // missed.
                                this.mbWallHitX = true;
                                this.mbWallHitZ = true;


                            }


                        }
                    }
                    else
                    {

                    }

                }
                else
                {
                }
            }
        }

        // Each axis goes through Utility.ToRound with 3 before the delta is taken, so posUpdate
        // matches the position actually applied.
        checkWallPos.x = Utility.ToRound(checkWallPos.x, 3);
        checkWallPos.y = Utility.ToRound(checkWallPos.y, 3);
        checkWallPos.z = Utility.ToRound(checkWallPos.z, 3);

        // The correction this call made, passed on below so a held target moves with the
        // character.
        Vector3 posUpdate = checkWallPos - transform.position;

        transform.position = checkWallPos;



        // 処理の最後でwallRayPos更新してRayのズレを修正する

        this.mWallRayPos = this.transform.position;


        // Runs after mWallRayPos is updated, so it moves only the grabbed target and does not
        // touch this character's ray origin.
        HitKabeCheck_TargetThrowSync(posUpdate);

        // 壁情報を更新する場合は（ジャック専用）
        if (postFlag)
        {
            // FLOAT_MOTION is recomputed on each postFlag call: set when isWallHit is set,
            // otherwise by a sideways probe.
            Utility.clrFLAG(ref mPrgF, (uint)ePRG.FLOAT_MOTION);

            if (this.isWallHit)
            {

                Utility.orFLAG(ref mPrgF, (uint)ePRG.FLOAT_MOTION);

            }
            else
            {

                // The probe goes mWallHitCheckX along −X when mWallRayPos.x is negative, otherwise
                // along +X. It only decides the flag; the character's position is not changed.
                if (mWallRayPos.x < 0)
                {
                    checkWallPos = transform.position + new Vector3(-this.mWallHitCheckX, 0, 0);
                }
                else
                {
                    checkWallPos = transform.position + new Vector3(this.mWallHitCheckX, 0, 0);
                }

                // 差分を算出
                diffWallPos = checkWallPos - mWallRayPos;
                diffWallPos.y = 0;
                diffWallPosAbs = new Vector3(Mathf.Abs(diffWallPos.x), 0, Mathf.Abs(diffWallPos.z));

                ribX = diffWallPos.x > 0 ? Vector3.right : Vector3.left;
                ribZ = diffWallPos.z > 0 ? Vector3.forward : Vector3.back;



                {
                    Vector3 centerWallRayPos = mWallRayPos;
                    // 来た方向の壁判定のＲａｙをしておく。
                    centerWallRayPos.x -= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick * diffWallPos.normalized.x;
                    centerWallRayPos.z -= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick * diffWallPos.normalized.z;
                    // レイが落ちる分の補填
                    centerWallRayPos.y += App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick;

                    if (checkWall(centerWallRayPos, App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick, diffWallPos.normalized, App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick + diffWallPosAbs.magnitude, out retHit))
                    {

                        // 特殊なオブジェクト（そのまま進入出来るような壁オブジェクト
                        // は
                        if (execSpecial == false ||
                            !retHit.transform.CompareTag("ThroughWall"))
                        {

                            // 壁に当たった座標を算出する
                            Vector3 hitPos = checkWallPos;
                            hitPos.x = retHit.point.x + (App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick + wallhitcheckadd) * retHit.normal.x;
                            hitPos.z = retHit.point.z + (App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick + wallhitcheckadd) * retHit.normal.z;

                            // 壁に答えが含まれいるかを判定して、その分ベクトルを引く
                            float wallRetMag = diffWallPosAbs.magnitude - Vector3.Distance(mWallRayPos, hitPos);

                            // 壁にたいして進入角度が垂直のものであるのかを計算
                            float angle = 90.0f - (Vector3.Angle(retHit.normal, diffWallPos.normalized) - 90.0f);
                            wallRetMag *= Mathf.Sin(angle * Mathf.Deg2Rad);


                            // 前フレームより離れるフレームで且つ壁当たり判定がある場合は処理を分ける
                            // 移動で出来た壁ってこともあるので小オブジェクト群が出てくることがありえる。
                            bool isWallHit = true;


                            // The probe's hit is ignored only when it lies behind the probe end
                            // and nearer than mWallThick. Any other hit sets FLOAT_MOTION.
                            if (wallRetMag < -0.0001f
                                && retHit.distance < App.LocalSystem<ActionSystem>.Instance.mGameParameter.mWallThick - 0.0001f)
                            {
                                isWallHit = false;
                            }

                            if (isWallHit)
                            {
                                Utility.orFLAG(ref mPrgF, (uint)ePRG.FLOAT_MOTION);

                            }
                        }


                    }
                    else
                    {
                    }



                }


            }
        }





    }

    public void HitKabeCheck_TargetThrowSync(Vector3 _vPush)
    {
        // Moves the target only while this character is in a grab-round animation and the target
        // is grabbed and has NG_GRAB_ESCAPE clear.
        if (!Utility.tstFLAG(mAnmF, (uint)ANMF.GRABROUND_XX))
        {
            return;
        }

        if (mTargetChrCore == null)
        {
            return;
        }
        if (!Utility.tstFLAG(mTargetChrCore.mAnmF, (uint)ANMF.GRABBED_XX))
        {
            return;
        }

        // 脱出可能な場合は省く
        if (Utility.tstFLAG(mTargetChrCore.mNo2F, (uint)ChrDefine.No2F.NG_GRAB_ESCAPE))
        {
            return;
        }

        Vector3 targetPos = mTargetChrCore.transform.position;
        // The target is shifted by the same correction applied to this character, keeping their
        // relative positions. It is not itself checked against walls here.
        Vector3 pushPos = targetPos + _vPush;

        mTargetChrCore.transform.position = pushPos;
    }

    public bool checkAtkBetweenWall()
    {
        if (mTargetChrCore == null)
        {
            return false;
        }
        if (!ActionSystem.isInstance())
        {
            return false;
        }
        return false;
    }
}
