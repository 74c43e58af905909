/*
 * Advances one character's per-frame simulation: buffs and status, input, movement, facing, and
 * frame-rate-scaled speed. UpdateMain runs the whole frame in a fixed order. Its moveUpdate step
 * sums several velocity sources into one displacement vector, scales it by DeltaTime, adjusts it
 * for terrain and ice, rounds it, and applies it to the local position. Speeds and accelerations
 * live in paired fields (mFSpd/mFAcl, mDSpd/mDAcl and so on) that the movement helpers both read
 * and decay. Buff effects read mStatus.mBuffDrawer right after each CheckBuff call.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public partial class CharacterCore : MonoBehaviour {

    /// <summary>
    /// Bitmask tested against mAnmF in moveUpdateInert; while Utility.tstFLAG reports it set,
    /// inertial movement is not added.
    /// </summary>
    private const uint ANMF_NO_INERT_MOVE = 0x00300000u;

    /// <summary>
    /// While the pad sync pause is active, the kept animator is updated once by minus this frame's
    /// deltaTime. mAnimSyncUpdate stops that from repeating while it stays true.
    /// </summary>
    private void OnAnimatorMove()
    {
        if (PadCore.GetSyncPause())
        {
            if ((keepAnimator != null) && (mAnimSyncUpdate == false))
            {
                mAnimSyncUpdate = true;
                keepAnimator.Update(-Time.deltaTime);
            }
            return;
        }
        if (mCurrentAnim == null)
        {
            return;
        }
    }

    /// <summary>
    /// Scaled frame step used by every movement and decay formula here, for example an AppFrame of
    /// 1 with TotalSpeed 0.5 gives 0.5; it becomes 0 during a sync pause because TotalSpeed does.
    /// </summary>
    public float DeltaTime
    {
        get
        {
            return (App.LocalSystem<AppSystem>.Instance.AppFrame * TotalSpeed);
        }
    }

    /// <summary>
    /// Product of the kengeki rate, the animation speed and the ActionSystem's per-character system
    /// and time-slow rates, forced to 0 while the pad sync pause is on, so one slow factor of 0.5
    /// halves all motion and rotation.
    /// </summary>
    public float TotalSpeed
    {
        get
        {
            return (KengekiRate * AnimSpeed * App.LocalSystem<ActionSystem>.Instance.getSystemRate(mUniqueId) * App.LocalSystem<ActionSystem>.Instance.getTimeSlowRate(mUniqueId)) * (PadCore.GetSyncPause() ? 0.0f : 1.0f);
        }
    }
    public float AnimSpeed
    {
        get { return mAnimSpeed; }
        set { mAnimSpeed = value; }
    }
    public float MotSpeed
    {
        get { return mMotSpeed; }
        set { mMotSpeed = value; }
    }
    public float KengekiRate
    {
        get { return mKengekiRate; }
        set { mKengekiRate = value; }
    }

    public ChrDefine.eFLOORTYPE CurrentFloor
    {
        get
        {
            return mCurrentFloor;
        }
        set
        {
            mCurrentFloor = value;
        }
    }

    /// <summary>
    /// True in both the BATTLE and READY game steps, false in any other step.
    /// </summary>
    private bool isActionSystemGSTEP_Battle()
    {
        if ((App.LocalSystem<ActionSystem>.Instance.GSTEP == ActionSystem.GStep.BATTLE) || (App.LocalSystem<ActionSystem>.Instance.GSTEP == ActionSystem.GStep.READY))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Rebuilds the joint name-to-path map from the "model/Y" child. It fails without touching
    /// anything when the dictionary is unallocated, and it leaves the map empty when the child is
    /// missing, because Clear runs first.
    /// </summary>
    bool createJointDictionary()
    {
        if (this.mJointDictionary == null)
        {
            return false;
        }
        this.mJointDictionary.Clear();
        string pathName = "model/Y";
        Transform tr = this.transform.Find(pathName);
        if (tr == null)
        {
            return false;
        }
        this.addTreeDictionary(ref this.mJointDictionary, tr, pathName);
        return true;
    }
    /// <summary>
    /// Same as createJointDictionary but rooted at "model", so the root entry maps "model" to
    /// "model" and every model node below it is included.
    /// </summary>
    bool createModelDictionary()
    {
        if (this.mModelDictionary == null)
        {
            return false;
        }
        this.mModelDictionary.Clear();
        string pathName = string.Format("model", new object[0]);
        Transform tr = this.transform.Find(pathName);
        if (tr == null)
        {
            return false;
        }
        this.addTreeDictionary(ref this.mModelDictionary, tr, pathName);
        return true;
    }
    /// <summary>
    /// Depth-first walk that maps each transform's name to its slash path from the starting root,
    /// for example "Spine" under model/Y/Hips becomes "model/Y/Hips/Spine". When two nodes share a
    /// name, the first one visited keeps the entry and later ones are ignored.
    /// </summary>
    bool addTreeDictionary(ref Dictionary<string, string> dic, Transform tr, string path)
    {
        if (dic == null)
        {
            return false;
        }
        if (tr == null)
        {
            return false;
        }
        if (!dic.ContainsKey(tr.name))
        {
            dic.Add(tr.name, path);
        }
        for (int i = 0; i < tr.childCount; i++)
        {
            this.addTreeDictionary(ref dic, tr.GetChild(i), path + "/" + tr.GetChild(i).name);
        }
        return true;
    }
    public void setupModelBoundingBox()
    {
        if (this.mModelDictionary == null)
        {
            return;
        }
        if (this.mModelDictionary.Count <= 0)
        {
            return;
        }
    }

	/// <summary>
	/// mPosOld and mWallRayPos are taken before any step below moves the transform, so they hold
	/// the position this frame started from.
	/// </summary>
	void UpdateMain()
	{
        // 位置を取得
        this.mPosOld = base.transform.position;
        this.mWallRayPos = base.transform.position;

        // ロックオン操作
        updateLockOnChange();

		// ターゲット更新
		updateTargetUniqueId();

		updateTarget();
        // ライフ回復など
        lifeStateUpdate();

        // バフによる状態更新
        buffStateSetUpate();

		// 入力更新
		updatePadRev();
		// Input is refreshed and chained before the SP attack, combo and attack controllers run,
		// so those commands see this frame's pad state.
		InputUpdate();

		// 入力リストの下にキャンセル用の入力情報をコピーして入れる
		InputChainCorrection();

		// SPAtkコマンド
		mCmdSPAtk.Exec();

        // コンボ（チェンジコマンド）
        mCmdCombo.Exec();

		// 攻撃コントロール
		mAtkCtrl.Execute(this.DeltaTime);

		counterUpdate();

		EffectUpdate();

		// Translation is applied before rotation, so moveUpdate projects speeds along the facing
		// left by the previous frame's rollMoveUpdate.
		moveUpdate();
		rollMoveUpdate();

		checkTakeon();

		anmUpdate();

		TurnUpdate();
        supportUpdateAll();
	}

    /// <summary>
    /// ターゲットへの方向を取得
    /// </summary>
    /// <returns>ターゲットへの方向</returns>
    public float getTargetDirDeg()
    {
        // With no target the result is 0, the same value as a target straight ahead along +Z.
        if (mTargetChrCore == null)
            return 0.0f;

        Vector3 vec = mTargetChrCore.transform.position - transform.position;
        Vector3 n = vec.normalized;
        // Atan2(x, z) measures yaw from +Z toward +X, so a target offset of (1, 0, 0) gives 90
        // degrees and (0, 0, -1) gives 180.
        float atan = Mathf.Atan2(n.x, n.z);
        float deg = atan * (180 / Mathf.PI);

        return deg;
    }

    /// <summary>
    /// Applies per-call HP changes from poison, burn, HP recovery and regeneration. Whole points go
    /// straight into mLife and the fractional remainder builds up in mLifeDecimal, so small
    /// per-frame rates still take effect over time.
    /// </summary>
    private void lifeStateUpdate()
    {
        // 毒
        if (this.CheckBuff(ChrParam.BuffElement.eBuffType.POISON, -1, null, null, null, true, true).Count > 0)
        {
            // Each coefficient is a per-second percentage divided down to one fixed-FPS frame. For
            // example, a coefficient of 30 at fFixFps 30 gives 0.01, which is then 0.01% of
            // mMaxLife, so 0.1 HP per call at 1000 max life.
            float hpRate = 0.0f;
            for (int i = 0; i < mStatus.mBuffDrawer.Count; i++)
            {
                // 毎秒 になっている数値を減らし攻撃力分のbuff値(百分率)に全て整数形式で行う
                hpRate += mStatus.mBuffDrawer[i].mBuffCoeff / App.LocalSystem<AppSystem>.Instance.fFixFps / 100.0f;
            }
            // buff値の変更
            hpRate = (hpRate/100.0f) * mStatus.mMaxLife;
            // hp計算
            mStatus.mLife -= (int)hpRate;
            // The truncated integer part is already taken from mLife, so only the sub-1 remainder
            // goes into the decimal accumulator, for example 0.1 is added negatively here each
            // call.
            mStatus.mLifeDecimal -= hpRate % 1.0f;
        }

        // 火傷
        if (this.CheckBuff(ChrParam.BuffElement.eBuffType.BURN, -1, null, null, null, true, true).Count > 0)
        {
            // Burn uses the same per-frame percentage formula as poison, drawn from the entries
            // left in mBuffDrawer by the BURN check.
            float burnRate = 0.0f;
            for (int i = 0; i < mStatus.mBuffDrawer.Count; i++)
            {
                // 毎秒 になっている数値を減らし攻撃力分のbuff値(百分率)に全て整数形式で行う
                burnRate += mStatus.mBuffDrawer[i].mBuffCoeff / App.LocalSystem<AppSystem>.Instance.fFixFps / 100.0f;
            }
            // buff値の変更
            burnRate = (burnRate / 100.0f) * mStatus.mMaxLife;
            // hp計算
            mStatus.mLife -= (int)burnRate;
            mStatus.mLifeDecimal -= burnRate % 1.0f;
        }

        // HP回復(リジェネ)
        if (CheckBuff(ChrParam.BuffElement.eBuffType.HP_RECOVERY, -1, null, null, null).Count > 0)
        {
            // Here coefficients are summed as whole percentages of max life per call, with no fps
            // division, so a coefficient of 5 at 1000 max life adds 50. The fraction is dropped
            // instead of being accumulated.
            float hpRecoveryRate = 0.0f;
            for (int i = 0; i < mStatus.mBuffDrawer.Count; i++)
            {
                // 毎秒 になっている数値を減らし%に変換
                hpRecoveryRate += mStatus.mBuffDrawer[i].mBuffCoeff;
            }
            // buff値の変更
            hpRecoveryRate = (hpRecoveryRate / 100.0f) * mStatus.mMaxLife;
            // hp加算
            if (mStatus.mLife > 0)
            {
                // Recovery only applies while mLife is above zero, and the result is capped at
                // mMaxLife.
                mStatus.mLife += (int)hpRecoveryRate;
                if (mStatus.mLife > mStatus.mMaxLife)
                {
                    mStatus.mLife = mStatus.mMaxLife;
                }

                if (App.LocalSystem<ActionSystem>.Instance.ActSysUI != null)
                {
                    // The healed amount is sent to the hit UI as a negative damage value, so 50 HP
                    // healed is shown through a damage of -50.
                    int damage = (int)(-hpRecoveryRate);

                    App.LocalSystem<ActionSystem>.Instance.ActSysUI.mPartsHit.RequestHitUI_Start(null,
                                                                                                 this, 0, 
                                                                                                 damage, 
                                                                                                 false);
                }
            }
        }

        // リジェネ
        if (this.CheckBuff(ChrParam.BuffElement.eBuffType.RIJENE, -1, null, null, null).Count > 0)
        {
            // Regeneration uses the same per-frame percentage formula as poison, but adds the
            // result to HP.
            float rijene = 0.0f;
            for (int i = 0; i < mStatus.mBuffDrawer.Count; i++)
            {
                // 毎秒 になっている数値を減らし%に変換
                rijene += mStatus.mBuffDrawer[i].mBuffCoeff / App.LocalSystem<AppSystem>.Instance.fFixFps / 100.0f;
            }
            // buff値の変更
            rijene = (rijene / 100.0f) * mStatus.mMaxLife;
            // hp加算
            mStatus.mLife += (int)rijene;
            // The cap runs before the fraction is added to mLifeDecimal, so the accumulator keeps
            // its remainder even when mLife is already at max.
            if (mStatus.mLife > mStatus.mMaxLife)
            {
                mStatus.mLife = mStatus.mMaxLife;
            }

            mStatus.mLifeDecimal += rijene % 1.0f;
        }

        // The accumulator is folded back into mLife only once it passes ±1 strictly. For example,
        // -1.05 moves 1 point out of mLife and leaves -0.05, while exactly -1.0 stays put.
        if (mStatus.mLifeDecimal > 1.0f || mStatus.mLifeDecimal < -1.0f)
        {
            mStatus.mLife += (int)mStatus.mLifeDecimal;
            mStatus.mLifeDecimal = mStatus.mLifeDecimal % 1.0f;
        }

        // Life never ends this step below zero, even when damage and the folded accumulator
        // together overshoot.
        if (mStatus.mLife < 0)
        {
            mStatus.mLife = 0;
        }
    }

    /// <summary>
    /// Handles buff effects that restore the skill gauge or cancel an opposing debuff. The cancel
    /// effects work by zeroing the remaining frames of the entries found.
    /// </summary>
    private void buffStateSetUpate()
    {
        // SPAtk回復
        if (CheckBuff(ChrParam.BuffElement.eBuffType.GAUGE_RECOVERY, -1, null, null, null).Count > 0)
        {
            // Coefficients are whole percentages of MaxSkillPoint per call, for example 10 with a
            // max of 200 adds 20, capped at the max.
            float skillPointRate = 0.0f;
            for (int i = 0; i < mStatus.mBuffDrawer.Count; i++)
            {
                // 毎秒 になっている数値を減らし攻撃力分のbuff値(百分率)に全て整数形式で行う
                skillPointRate += mStatus.mBuffDrawer[i].mBuffCoeff;
            }
            // buff値の変更
            skillPointRate = (skillPointRate / 100.0f) * mStatus.MaxSkillPoint;
            // SPAtk計算
            mStatus.mSkillPoint += (int)skillPointRate;
            if (mStatus.mSkillPoint > mStatus.MaxSkillPoint)
            {
                mStatus.mSkillPoint = mStatus.MaxSkillPoint;
            }
        }

        // ひるみ無効：ひるみ回復
        if (CheckBuff(ChrParam.BuffElement.eBuffType.FAINT_RECOVERY, -1, null, null, null).Count > 0)
        {
            // Only when both the recovery buff and the faint debuff are present does this zero
            // mBuffFrame on every entry that the FAINT check left in mBuffDrawer.
            if (CheckBuff(ChrParam.BuffElement.eBuffType.FAINT, -1, null, null, null).Count > 0)
            {
                for (int i = 0; i < mStatus.mBuffDrawer.Count; i++)
                {
                    mStatus.mBuffDrawer[i].mBuffFrame = 0;
                }
            }
        }

        // SPAtk封印：SPAtk回復
        if (CheckBuff(ChrParam.BuffElement.eBuffType.SPATK_RECOVERY, -1, null, null, null).Count > 0)
        {
            // Same cancel pattern as faint, zeroing the frames of SEAL_SPATK entries while
            // SPATK_RECOVERY is active.
            if (CheckBuff(ChrParam.BuffElement.eBuffType.SEAL_SPATK, -1, null, null, null).Count > 0)
            {
                for (int i = 0; i < mStatus.mBuffDrawer.Count; i++)
                {
                    mStatus.mBuffDrawer[i].mBuffFrame = 0;
                }
            }
        }

        // サポート封印：サポート回復
        if (CheckBuff(ChrParam.BuffElement.eBuffType.SUPPORT_RECOVERY, -1, null, null, null).Count > 0)
        {
            // Same cancel pattern, zeroing the frames of SEAL_SUPPORT entries while
            // SUPPORT_RECOVERY is active.
            if (CheckBuff(ChrParam.BuffElement.eBuffType.SEAL_SUPPORT, -1, null, null, null).Count > 0)
            {
                for (int i = 0; i < mStatus.mBuffDrawer.Count; i++)
                {
                    mStatus.mBuffDrawer[i].mBuffFrame = 0;
                }
            }
        }
    }

	/// <summary>
	/// With isSavePosition set, the whole step returns early, including the terrain, ice and wall
	/// checks, so the character does not move at all that frame.
	/// </summary>
	void moveUpdate()
	{
		// 位置教えず
		if (isSavePosition == true) {
			return;
		}
		
		// Displacement for this frame. The speed helpers below add raw per-step speeds, and the
		// total is scaled by DeltaTime once later.
		Vector3 vMove = Vector3.zero;
		
		// 移動
		if (Utility.tstFLAG(mAn2F, (uint)AnimBase.AN2F.MOVE_VEC)) {
			// MOVE_VEC picks lever-relative movement. Otherwise forward speed is projected along
			// the current facing.
			this.moveUpdateTargetVec( ref vMove );
		}
		else {
			this.moveUpdateFront( ref vMove );
		}

		// Remote human players in online play have their position adjusted toward networked data.
		// The local player and CPU characters are not adjusted.
		if( GameInformation.isOnline() && (this.mNet != null) && (mUniqueId != CharacterSystem.mPlayerNo) && isCPU() == false ){
			MovePlayerPosAdj();
		}

		// 垂直移動（キャラスピード用
		this.moveUpdateY( ref vMove );

		// 垂直移動（キャラスピード以外の用）
		this.moveUpdateOtherY( ref vMove );

		// 移動（ジャンプ
		this.moveUpdateJump( ref vMove );

		// ダメージ移動
		this.moveUpdateDamage( ref vMove );
		
		// 慣性移動
		this.moveUpdateInert( ref vMove );
		
		// 他プリ干渉された時のための移動
		this.moveUpdateInfluence( ref vMove );

		// One scale for all the summed sources, so a slowed or paused character (DeltaTime 0)
		// moves proportionally less or not at all from them.
		vMove *= DeltaTime;

		// 地形による移動値
		if (mNullMove != null) {
			// Terrain movement is added after the DeltaTime scaling, so it is not slowed, and it
			// is turned from local to world axes by the character's transform.
			Vector3 nullMove = mNullMove.NullMoveUpdate();
			vMove += base.transform.TransformDirection(nullMove);
		}

		// 滑る地面
		if (Utility.tstFLAG(mEtcF, (uint)ChrDefine.ETCF.ICEFLOOR)) {
			// On the first ice frame the stored vector is seeded with this frame's move, so
			// sliding starts from the current motion instead of from zero.
			if (!mbIceFloor) {
				mvIceFloorMove = vMove;
			}
			// Exponential blend that keeps 95% of the previous horizontal move and takes 5% of the
			// new one. For example, a previous 0 and a new 1.0 give 0.05 on the first blended
			// frame.
			vMove.x = mvIceFloorMove.x = mvIceFloorMove.x * 0.95f + vMove.x * (1.0f - 0.95f);
			vMove.z = mvIceFloorMove.z = mvIceFloorMove.z * 0.95f + vMove.z * (1.0f - 0.95f);
			mvIceFloorMove.y = vMove.y;
		}
		
		// The ICEFLOOR flag is cleared after being read, so sliding continues only while the flag
		// is set again before the next call.
		mbIceFloor = Utility.tstFLAG(mEtcF, (uint)ChrDefine.ETCF.ICEFLOOR);
		Utility.clrFLAG(ref mEtcF, (uint)ChrDefine.ETCF.ICEFLOOR);

		// 移動単位を小さくする
		vMove.x = Utility.ToRound(vMove.x, 3);
		// Each axis goes through Utility.ToRound with 3, applied to x above as well, before being
		// added to the position.
		vMove.y = Utility.ToRound(vMove.y, 3);
		vMove.z = Utility.ToRound(vMove.z, 3);

		// 更新
		this.transform.localPosition += vMove;

		// Stores the final rounded step after the ice, terrain and rounding adjustments, not the
		// raw speed sum.
		this.mMove = vMove;	// ★１つ前の移動値。壁ずり用
		
		// 壁あたりのあたり判定
		this.HitKabeCheck(false/* normal */);

	}

    /// <summary>
    /// 場外判定
    /// </summary>
    public void chrPosLimit() {

		// The out-of-stage flag is cleared on every call and set again only when chrDistLimit
		// reports a clamp, so it reflects this call alone.
		Utility.clrFLAG(ref mPrgF, (uint)CPrg.F.IS_OUT_STAGE);

        Vector3 n = transform.localPosition;

        float distLimitX = 0.0f;
        if (chrDistLimit(ref distLimitX))
        {
            n.x = distLimitX;
            Utility.orFLAG(ref mPrgF, (uint)CPrg.F.IS_OUT_STAGE);
        }
        // 2D補正
        float n2 = 0.0f;
        // The Z coordinate is reset to 0 unless the _2D_MODE flag is set, in which case it is
        // kept. Y is always kept.
        if (Utility.tstFLAG(mNo2F, (uint)CPrg2.F._2D_MODE))
        {
            n2 = n.z;
        }
        transform.localPosition = new Vector3(n.x, transform.localPosition.y, n2);

    }

    /// <summary>
    /// Returns a multiplier for ground movement toward an enemy target. It is slowMoveRate inside
    /// the near distance, 1 beyond the far distance, and a linear blend between them.
    /// </summary>
    public float getTargetDistSlowRate()
    {
        float slowRate = 1.0f;

        // The slowdown applies only with the character flag set, an enemy target, ground status
        // and the IS_NOTTING_BIT_ACTIONS anim flag. Otherwise the rate stays 1.
        if (Utility.tstFLAG(mChrF, CCharDefine.F.TARGET_DISTANCE_SLOW_MOVE) 
            && mTargetChrCore != null
            && Utility.tstFLAG(mTargetChrCore.mEnemyF, EnemyDefine.F.IS_ENEMY)
            && Utility.tstFLAG(mAnmF, CAnim.F.IS_GROUND_STATUS)
            && Utility.tstFLAG(mAnmF, CAnim.F.IS_NOTTING_BIT_ACTIONS) )
        {
            Vector3 posBase = transform.position;
            Vector3 posTarget = mTargetChrCore.transform.position;
            Vector3 vecDiff = Vector3.zero;
            float targetDist = 0.0f;

            // Only the horizontal X and Z offsets are packed into the 2D vector, so height
            // difference does not count toward distance.
            vecDiff.x = posTarget.x - posBase.x;
            vecDiff.y = posTarget.z - posBase.z;
            targetDist = vecDiff.magnitude;

            float dSlowMoveDistNear = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSlowMoveRate.mSlowMoveDistNear;
            float dSlowMoveDistFar = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSlowMoveRate.mSlowMoveDistFar;
            float slowMoveRate = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSlowMoveRate.mSlowMoveRate;

            // Near is tested first, so if near and far settings overlap, the near rate wins.
            if (targetDist <= dSlowMoveDistNear)
            {
                slowRate = slowMoveRate;
            }
            else
            if (targetDist >= dSlowMoveDistFar)
            {
                slowRate = 1.0f;
            }
            else
            {
                // For example, with near 2, far 6, rate 0.5 and distance 4: (4-2)/4 = 0.5, times
                // 0.5 plus 0.5 gives 0.75.
                targetDist -= dSlowMoveDistNear;
                float den = dSlowMoveDistFar - dSlowMoveDistNear;
                float rate = targetDist / den;
                float fRateSub = 1.0f - slowMoveRate;
                slowRate = (rate * fRateSub) + slowMoveRate;
            }
        }

        return slowRate;
    }

    /// <summary>
    /// ターゲットとの距離制限
    /// </summary>
    /// <param name="setDist">制限後の座標</param>
    /// <returns>true:制限された</returns>
    public bool chrDistLimit(ref float setDist)
    {
        if (mTargetChrCore == null)
        {
            return false;
        }
        if (mTargetChrCore.transform == null)
        {
            return false;
        }

        Vector3 posTarget = mTargetChrCore.transform.localPosition;
        Vector3 posTargetTwoD = new Vector3(posTarget.x, 0, 0);
        Vector3 posBase = transform.localPosition;
        Vector3 posBaseTwoD = new Vector3(posBase.x, 0, 0);
        float targetDist = Vector3.Distance(posBaseTwoD, posTargetTwoD);
		return false;
    }

    /// <summary>
    /// Adds forward speed along the facing, scaled by movement buffs and the target-distance
    /// slowdown, then decays mFSpd by mFAcl. The move uses the speed from before this frame's
    /// decay.
    /// </summary>
    private void moveUpdateFront(ref Vector3 vMove) {
        if (Mathf.Abs(mFSpd) < 0.0001f && Mathf.Abs(mFAcl) < 0.0001f) {
            return;
        }

        // A remote human in FORWARD_WALK contributes no forward movement here and keeps its speed
        // unchanged, because its position comes from the online adjustment instead.
        if (GameInformation.isOnline() && (this.mNet != null) && (mUniqueId != CharacterSystem.mPlayerNo) && isCPU() == false)
        {
            if (mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.FORWARD_WALK)
            {
                return;
            }
        }

        // Yaw in radians: Sin gives the X share and Cos the Z share, so 0 degrees moves along +Z
        // and 90 degrees along +X.
        float angleY = this.transform.eulerAngles.y * Mathf.Deg2Rad;

        bool bSpeedX = true ;
        bool bSpeedZ = true ;

        if (bSpeedX != true && bSpeedZ != true && App.LocalSystem<ActionSystem>.Instance.mbThrownOut == false) {
            return;
        }

		// バフ計算。移動力
		float dMoveBuffRate = 1;
		// Flat up and down buffs are summed. The percentage caps start at 100, with up taking the
		// largest value and down taking the smallest.
		int nAddMoveUp = 0, nAddMoveDown = 0, nMaxBuffUp = 100, nMaxBuffDown = 100;

		// Each entry is truncated to int before being added, for example coefficients 10.7 and 5
		// sum to 15.
		CheckBuff(ChrParam.BuffElement.eBuffType.MOV_UP, -1, this, null, null);
		for( int itr = 0; itr < mStatus.mBuffDrawer.Count; itr++ ){
			nAddMoveUp += (int)(mStatus.mBuffDrawer[itr].mBuffCoeff);
		}
		CheckBuff(ChrParam.BuffElement.eBuffType.MOV_DOWN, -1, this, null, null);
		for( int itr = 0; itr < mStatus.mBuffDrawer.Count; itr++ ){
			nAddMoveDown += (int)(mStatus.mBuffDrawer[itr].mBuffCoeff);
		}
		
		// A MOV_UP_PER entry of 80 leaves the up cap at 100, while 150 raises it to 150.
		CheckBuff(ChrParam.BuffElement.eBuffType.MOV_UP_PER, -1, this, null, null);
		for( int itr = 0; itr < mStatus.mBuffDrawer.Count; itr++ ){
			if( nMaxBuffUp < (int)(mStatus.mBuffDrawer[itr].mBuffCoeff) )
				nMaxBuffUp = (int)(mStatus.mBuffDrawer[itr].mBuffCoeff);
		}
		// A MOV_DOWN_PER entry of 60 lowers the down cap to 60, while 120 leaves it at 100.
		CheckBuff(ChrParam.BuffElement.eBuffType.MOV_DOWN_PER, -1, this, null, null);
		for( int itr = 0; itr < mStatus.mBuffDrawer.Count; itr++ ){
			if( nMaxBuffDown > (int)(mStatus.mBuffDrawer[itr].mBuffCoeff) )
				nMaxBuffDown = (int)(mStatus.mBuffDrawer[itr].mBuffCoeff);
		}
		
		// Combines the base rate 1.0 with the summed and capped buff values into the movement
		// multiplier.
		dMoveBuffRate = getResultBuffValue(1.0f, nAddMoveUp, nAddMoveDown, nMaxBuffUp, nMaxBuffDown, false);

        // 近く
        float slowDist = getTargetDistSlowRate();

		if (bSpeedX == true || App.LocalSystem<ActionSystem>.Instance.mbThrownOut == true)
		{
			vMove.x += Mathf.Sin(angleY) * this.mFSpd * slowDist * dMoveBuffRate;
		}
        if (bSpeedZ == true || App.LocalSystem<ActionSystem>.Instance.mbThrownOut == true)
		{
			vMove.z += Mathf.Cos(angleY) * this.mFSpd * slowDist * dMoveBuffRate;
		}

		// Speed decays toward zero and is zeroed together with its acceleration once it crosses
		// ±0.0001. For example, 0.5 with -0.1 per step reaches 0 and stops, instead of reversing
		// direction.
		if (this.mFSpd >= 0.0001f) {
			this.mFSpd += this.mFAcl * this.DeltaTime * App.LocalSystem<AppSystem>.Instance.fps * App.LocalSystem<AppSystem>.Instance.DiffFPS;
			if (this.mFSpd <= 0.0001f) {
				this.mFSpd = this.mFAcl = 0.0f;
			}
		}
		else if (this.mFSpd <= -0.0001f ) {
			this.mFSpd += this.mFAcl * this.DeltaTime * App.LocalSystem<AppSystem>.Instance.fps * App.LocalSystem<AppSystem>.Instance.DiffFPS;
			if (this.mFSpd >= -0.0001f) {
				this.mFSpd = this.mFAcl = 0.0f;
			}
		}
		else {
			this.mFSpd = this.mFAcl = 0.0f;
		}
	}
	
	/// <summary>
	/// Like moveUpdateFront, but the direction is the facing yaw plus the lever direction, so the
	/// character moves where the stick points relative to its facing.
	/// </summary>
	void moveUpdateTargetVec( ref Vector3 vMove ){
		if( Mathf.Abs( this.mFSpd ) < 0.0001f && Mathf.Abs( this.mFAcl ) < 0.0001f )
			return;

        // A remote human in FORWARD_SHUFFLE_WALK adds no movement here, leaving its position to
        // the online adjustment.
        if (GameInformation.isOnline() && (mNet != null) && (mUniqueId != CharacterSystem.mPlayerNo) && isCPU() == false)
        {
            if (mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.FORWARD_SHUFFLE_WALK)
            {
                return;
            }
        }
        
        Vector2 swipeWork = Vector2.zero;
        // When swipe work input is active, this path adds nothing and leaves speed undecayed.
        if (isSwipeWorkInput(out swipeWork) == true)
        {
            return;
        }

		// The lever angle in degrees is converted and added to the yaw, for example a facing of 0
		// with a lever of 90 moves along +X.
		float angleY = transform.eulerAngles.y * Mathf.Deg2Rad;
		float ang = mInput.mLeverDirection * Mathf.Deg2Rad;
			angleY += ang;

		bool bSpeedX = true ;
		bool bSpeedZ = true ;

		if( bSpeedX == true || bSpeedZ == true || App.LocalSystem<ActionSystem>.Instance.mbThrownOut == true ){

			// バフ計算。移動力
			float dMoveBuffRate = 1;
			int nAddMoveUp = 0, nAddMoveDown = 0, nMaxBuffUp = 100, nMaxBuffDown = 100;
			
			CheckBuff(ChrParam.BuffElement.eBuffType.MOV_UP, -1, this, null, null);
			for( int itr = 0; itr < mStatus.mBuffDrawer.Count; itr++ ){
				nAddMoveUp += (int)(mStatus.mBuffDrawer[itr].mBuffCoeff);
			}
			CheckBuff(ChrParam.BuffElement.eBuffType.MOV_DOWN, -1, this, null, null);
			for( int itr = 0; itr < mStatus.mBuffDrawer.Count; itr++ ){
				nAddMoveDown += (int)(mStatus.mBuffDrawer[itr].mBuffCoeff);
			}
			
			CheckBuff(ChrParam.BuffElement.eBuffType.MOV_UP_PER, -1, this, null, null);
			for( int itr = 0; itr < mStatus.mBuffDrawer.Count; itr++ ){
				if( nMaxBuffUp < (int)(mStatus.mBuffDrawer[itr].mBuffCoeff) )
					nMaxBuffUp = (int)(mStatus.mBuffDrawer[itr].mBuffCoeff);
			}
			CheckBuff(ChrParam.BuffElement.eBuffType.MOV_DOWN_PER, -1, this, null, null);
			for( int itr = 0; itr < mStatus.mBuffDrawer.Count; itr++ ){
				if( nMaxBuffDown > (int)(mStatus.mBuffDrawer[itr].mBuffCoeff) )
					nMaxBuffDown = (int)(mStatus.mBuffDrawer[itr].mBuffCoeff);
			}
			
			dMoveBuffRate = getResultBuffValue(1.0f, nAddMoveUp, nAddMoveDown, nMaxBuffUp, nMaxBuffDown, false);

            // 遠く
            float slowDist = getTargetDistSlowRate();

			if (bSpeedX == true || App.LocalSystem<ActionSystem>.Instance.mbThrownOut == true)
			{
				vMove.x += Mathf.Sin(angleY) * this.mFSpd * slowDist * dMoveBuffRate;
			}
			if (bSpeedZ == true || App.LocalSystem<ActionSystem>.Instance.mbThrownOut == true)
			{
				vMove.z += Mathf.Cos(angleY) * this.mFSpd * slowDist * dMoveBuffRate;
			}

			if (this.mFSpd >= 0.0001f) {
				this.mFSpd += this.mFAcl * this.DeltaTime * App.LocalSystem<AppSystem>.Instance.fps * App.LocalSystem<AppSystem>.Instance.DiffFPS;
				if (this.mFSpd <= 0.0001f) {
					this.mFSpd = this.mFAcl = 0.0f;
				}
			}
			else if (this.mFSpd <= -0.0001f ) {
				this.mFSpd += this.mFAcl * this.DeltaTime * App.LocalSystem<AppSystem>.Instance.fps * App.LocalSystem<AppSystem>.Instance.DiffFPS;
				if (this.mFSpd >= -0.0001f) {
					this.mFSpd = this.mFAcl = 0.0f;
				}
			}
			else {
				this.mFSpd = this.mFAcl = 0.0f;
			}
        }
	}
	
	/// <summary>
	/// Adds vertical speed, then integrates acceleration plus mDmgGravityRate. There is no
	/// zero-crossing reset, so vertical speed can change sign, for example rising and then falling.
	/// </summary>
	void moveUpdateY( ref Vector3 vMove )
	{
		if (Mathf.Abs(this.mYSpd) < 0.0001f && Mathf.Abs(this.mYAcl) < 0.0001f) {
			return;
		}

		vMove.y += this.mYSpd;
		// While an influence with a Y part is pending, vertical acceleration is frozen, unless the
		// UNBOUNDENDY anim flag is set.
		if (mbInfluenceY == false || Utility.tstFLAG(this.mAnmF, CAnim.F.UNBOUNDENDY)) {
            float fAcl = mYAcl + mDmgGravityRate;	// ダメージのブレーキを加算
            this.mYSpd += fAcl * this.DeltaTime * App.LocalSystem<AppSystem>.Instance.fps * App.LocalSystem<AppSystem>.Instance.DiffFPS;
		}
	}
	
	/// <summary>
	/// A second vertical channel with its own speed and acceleration. It is never zeroed here and
	/// never blocked by influence flags.
	/// </summary>
	void moveUpdateOtherY( ref Vector3 vMove )
	{
		if (Mathf.Abs(this.mOtherYSpd) < 0.0001f && Mathf.Abs(this.mOtherYAcl) < 0.0001f) {
			return;
		}
		
		vMove.y += this.mOtherYSpd;
		this.mOtherYSpd += this.mOtherYAcl * this.DeltaTime * App.LocalSystem<AppSystem>.Instance.fps * App.LocalSystem<AppSystem>.Instance.DiffFPS;
	}
	
	/// <summary>
	/// Knockback along the current facing, decaying toward zero like forward speed, so a negative
	/// mDSpd pushes the character backward.
	/// </summary>
	void moveUpdateDamage( ref Vector3 vMove )
	{
		if (Mathf.Abs(this.mDSpd) < 0.0001f && Mathf.Abs(this.mDAcl) < 0.0001f) {
			return;
		}

		// NO_DAMAGE_MOVE cancels the knockback outright rather than pausing it, so it does not
		// resume when the flag clears.
		if (Utility.tstFLAG(mAnmF, (uint)CAnim.F.NO_DAMAGE_MOVE)) {
			this.mDSpd = this.mDAcl = 0;
			return ;
		}

		float angleY = this.transform.eulerAngles.y * Mathf.Deg2Rad;		

		vMove.x += Mathf.Sin(angleY) * this.mDSpd;
		vMove.z += Mathf.Cos(angleY) * this.mDSpd;
		if (this.mDSpd >= 0.0001f) {
			this.mDSpd += this.mDAcl * this.DeltaTime * App.LocalSystem<AppSystem>.Instance.fps * App.LocalSystem<AppSystem>.Instance.DiffFPS;
			if (this.mDSpd <= 0.0001f) {
				this.mDSpd = this.mDAcl = 0.0f;
			}
		}
		else if (this.mDSpd <= -0.0001f ) {
			this.mDSpd += this.mDAcl * this.DeltaTime * App.LocalSystem<AppSystem>.Instance.fps * App.LocalSystem<AppSystem>.Instance.DiffFPS;
			if (this.mDSpd >= -0.0001f) {
				this.mDSpd = this.mDAcl = 0.0f;
			}
		}
		else {
			this.mDSpd = this.mDAcl = 0.0f;
		}
	}
	
	/// <summary>
	/// Adds constant jump travel, with no decay, while either jump-space flag is set. mJDir goes
	/// straight to Sin and Cos, so it is in radians, unlike the degree-based yaw fields.
	/// </summary>
	void moveUpdateJump( ref Vector3 vMove )
	{
		if (!Utility.tstFLAG(this.mPrgF, (uint)CPrg.F.NO_JUMP_SPACE) &&
		    !Utility.tstFLAG(this.mAnmF, (uint)CAnim.F.IS_JUMP_SPACE)) {
			return;
		}
		if (Mathf.Abs(this.mJSpd) < 0.0001f) {
			return;
		}

		vMove.x += Mathf.Sin(mJDir) * this.mJSpd;
		vMove.z += Mathf.Cos(mJDir) * this.mJSpd;
	}
	
	/// <summary>
	/// Inertial drift along the fixed radian direction mIDir, independent of facing, decaying
	/// toward zero with the usual zero-crossing reset.
	/// </summary>
	void moveUpdateInert( ref Vector3 vMove )
	{
		if (Mathf.Abs(this.mISpd) < 0.0001f && Mathf.Abs(this.mIAcl) < 0.0001f) {
			return;
		}
		
		if (Utility.tstFLAG(mAnmF, ANMF_NO_INERT_MOVE)) {
			return;
		}

		vMove.x += Mathf.Sin(mIDir) * this.mISpd;
		vMove.z += Mathf.Cos(mIDir) * this.mISpd;
		if (this.mISpd >= 0.0001f) {
			this.mISpd += this.mIAcl * this.DeltaTime * App.LocalSystem<AppSystem>.Instance.fps * App.LocalSystem<AppSystem>.Instance.DiffFPS;
			if (this.mISpd <= 0.0001f) {
				this.mISpd = this.mIAcl = 0.0f;
			}
		}
		else if (this.mISpd <= -0.0001f ) {
			this.mISpd += this.mIAcl * this.DeltaTime * App.LocalSystem<AppSystem>.Instance.fps * App.LocalSystem<AppSystem>.Instance.DiffFPS;
			if (this.mISpd >= -0.0001f) {
				this.mISpd = this.mIAcl = 0.0f;
			}
		}
		else {
			this.mISpd = this.mIAcl = 0.0f;
		}
	}
	
	/// <summary>
	/// Consumes a one-shot push set from outside and clears it after use. moveUpdateY runs before
	/// this step, so a pending Y influence has already frozen gravity for this frame.
	/// </summary>
	void moveUpdateInfluence( ref Vector3 vMove )
	{
		if (mbInfluence == true) {
			
			vMove.x += mvInfluence.x;
			if (mbInfluenceY == true) {
				vMove.y += mvInfluence.y;
			}
			vMove.z += mvInfluence.z;
			
			mbInfluence 	= false;
			mbInfluenceY 	= false;
			mvInfluence 	= Vector3.zero;
		}
	}

	/// <summary>
	/// Builds this frame's yaw change from the roll speed or from the turn-toward-target request
	/// and passes it to rollSetAngle. isSaveAngle skips all of it, including the target timer
	/// countdown.
	/// </summary>
	void rollMoveUpdate()
	{		
		// 回教えず
		if (isSaveAngle == true) {
			return;
		}
		
		// Holds the roll speed scaled by DeltaTime, unless a target turn below replaces the Y
		// value.
		Vector3	vRoll = Vector3.zero;

		// 回転値
		if (Mathf.Abs(this.mRollYSpd) < 0.0001f && Mathf.Abs(this.mRollYAcl) < 0.0001f) {
		}
		else {
			bool bRollY = true ;
			
			if (bRollY == true || App.LocalSystem<ActionSystem>.Instance.mbThrownOut == true) {
				vRoll.y += mRollYSpd;
				if (this.mRollYSpd >= 0.0001f) {
					this.mRollYSpd += this.mRollYAcl * this.DeltaTime * App.LocalSystem<AppSystem>.Instance.fps * App.LocalSystem<AppSystem>.Instance.DiffFPS;
					if (this.mRollYSpd <= 0.0001f) {
						this.mRollYSpd = this.mRollYAcl = 0.0f;
					}
				}
				else if (this.mRollYSpd <= -0.0001f) {
					this.mRollYSpd += this.mRollYAcl * this.DeltaTime * App.LocalSystem<AppSystem>.Instance.fps * App.LocalSystem<AppSystem>.Instance.DiffFPS;
					if (this.mRollYSpd >= -0.0001f) {
						this.mRollYSpd = this.mRollYAcl = 0.0f;
					}
				}
				else {
					mRollYSpd = mRollYAcl = 0.0f;
				}
			}
		}

		vRoll *= this.DeltaTime;
		
		// ターゲット方向へ即座に向く
		if (mRollTargetSpd >= 0.0001f || mRollTargetTime >= 0.0001f) {
			// CPU characters turn toward their CPU target-control object, and players turn toward
			// mLockonTarget. If neither exists, no turn is applied but the timer still runs down.
			GameObject tgt = null;
			if (isCPU()) {
				if (mCPU.mTCtrl != null) {
					tgt = mCPU.mTCtrl.gameObject;
				}
			}
			else {
				tgt = mLockonTarget;
			}
			if (tgt != null) {
				// Yaw to the target in degrees, measured from +Z toward +X in world space, then
				// made relative to the current facing.
				float rDeg = Mathf.Atan2(tgt.transform.position.x - transform.position.x, tgt.transform.position.z - transform.position.z) * Mathf.Rad2Deg;
				rDeg = rDeg - transform.eulerAngles.y;
				// Wraps the difference into -180 to 180, for example a target at 10 degrees while
				// facing 350 gives -340, which becomes +20, a short right turn.
				if (rDeg > 180) { rDeg = -360 + rDeg; } else if (rDeg < -180) { rDeg = 360 + rDeg; }
				// The per-frame turn limit is scaled by TotalSpeed rather than DeltaTime, so slow
				// and pause rates still apply to it.
				float fTargetSpeed = mRollTargetSpd * TotalSpeed;
				// Turns the whole remaining angle when it is smaller than the limit. Otherwise it
				// turns the limit in the sign of the difference, for example 20 degrees left at a
				// limit of 5 gives 5.
				if (System.Math.Abs(rDeg) < fTargetSpeed) {
					vRoll.y = rDeg;
				} else if (rDeg > 0) {
					vRoll.y = fTargetSpeed;
				} else {
					vRoll.y = -fTargetSpeed;
				}
			}
			// The turn request ends once its time falls below 0.0001. If only the speed is set,
			// with a time of zero, it lasts a single frame.
			mRollTargetTime -= DeltaTime;
			if (mRollTargetTime < 0.0001f) {
				mRollTargetSpd = 0;
				mRollTargetTime = 0;
			}
		}

		// 回転値の更新
		rollSetAngle( vRoll );
	}
}
