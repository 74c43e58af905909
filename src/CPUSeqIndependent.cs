/*
 * Drives a CPU character's independent behaviour as a small state machine. Exec's first step picks
 * a time budget and a starting status, then each later call runs mainExec, which dispatches on
 * mStatus to one handler per status. A handler that returns true asks for another dispatch in the
 * same frame, up to ten, so a status change can act at once. Handlers share independentTimer,
 * waitTimer, Dat and mStatus, and send input to mCore as lever calls and OrDat bits. Attacks end
 * in WAIT, which returns to APPROACH. AttackCoroutine plays a scripted input list while Approach
 * stands idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using App;

/// <summary>
/// ミッション AI 独立シーケンス
/// </summary>
public class CPUSeqIndependent : CPUSeq
{
    /// <summary>
    /// シーケンスフェーズ
    /// </summary>
    public enum eCPU_PHASE : int
    {
        Init = 0,       // 初期化
        Start,          // 開始
        StartCheck,     // 開始チェック
        StartWait,      // 開始後のウェイト
        Change,         // 変更(開始後)
        ChangeWait,     // 変更後のウェイト
        End,            // 終了
    }
    // ステータス
    public enum eCPU_STATUS : int
    {
        /// <summary>
        /// mainExec dispatches on these values. ATTACK, RANDATTACK and LONGRANDATTACK all run
        /// Attack, which reads mStatus to tell them apart.
        /// </summary>
        APPROACH = 0,
        ATTACK,
        RANDATTACK,
        LONGRANDATTACK,
        RUN,
        RUNTARGET,
        MOVECIRCLE,
        ADJUSTMOVE,
        GUARD,
        TYPECHANGE,
        WAIT,

    };
    // 現在のステータス
    public eCPU_STATUS mStatus;

    /// <summary>
    /// Gives null when no ActionSystem instance exists, so callers must check the result.
    /// </summary>
    protected SmashModeParameter GetSmashModeParameter()
    {
        if (ActionSystem.Instance)
        {
            return ActionSystem.Instance.mSmashModeParameter;
        }

        return null;
    }

    // タイマー
    public float independentTimer;
    /// <summary>
    /// Counted down in Wait. It is set by Attack from waitTimeList and by Guard to 0.3. When it
    /// falls below 0.0001 the status returns to APPROACH.
    /// </summary>
    public float waitTimer;

    /// <summary>
    /// Percent chance, tested against GetRandom(0, 100) in Exec's init step, of starting in RUN.
    /// With the default of 0 the roll never succeeds.
    /// </summary>
    public int mRunRand;
    /// <summary>
    /// Angle offset in degrees that Run adds to MoveDir. awake sets it to 0 or to a random value in
    /// -90..90, and obstacles shift it by 20..45.
    /// </summary>
    public float RunDir;
    /// <summary>
    /// Chosen 50/50 in awake. It decides whether Run's obstacle turn raises or lowers RunDir, and
    /// it is passed to the sideways lever in AdjustmoveInput.
    /// </summary>
    public bool RunLeft;
    /// <summary>
    /// Set once Run turns away from an obstacle. On later frames Run then keeps MoveDir instead of
    /// re-aiming at the target, until another obstacle or awake clears it.
    /// </summary>
    public bool RunHell;

    /// <summary>
    /// Destination for RunTarget. The sequence ends once the character is closer than
    /// mTargetMoveFuzzyDist.
    /// </summary>
    public Vector3 mRunTarget;

    public bool mLeaderCheck;


    public List<float> mCircleTimeList;

    public List<float> mCircleFrontMoveTimeList;
    /// <summary>
    /// Chooses MoveCircle's near-range rule. When false, being inside mCircleStopDistNear sends the
    /// AI back to APPROACH. When true, being inside mCircleDist steers with the reversed target
    /// lever.
    /// </summary>
    public bool mCircleCheckNear;
    /// <summary>
    /// Passed to TurnInputLeverInfo for the 90-degree circling. It flips after the character barely
    /// moves for five frames in a row.
    /// </summary>
    public bool mCircleDirection;
    /// <summary>
    /// When true, MoveCircle's near-range steering uses a 180-degree TurnInputLeverInfo instead of
    /// TargetInputLever(true).
    /// </summary>
    public bool mCircleUseRemoveShuffle = false;

    /// <summary>
    /// When true, MoveCircle's mid-range branch steers straight at the target instead of circling
    /// it.
    /// </summary>
    public bool mbCircleFrontMove;
    /// <summary>
    /// Position stored by getDistOldFrame, used as the reference for the next call.
    /// </summary>
    public Vector3 mCircleOldPos;
    /// <summary>
    /// Count of consecutive MoveCircle frames with movement of 0.02 or less. It resets on any
    /// larger move.
    /// </summary>
    public int mCircleStopCount;

    public eCPU_PHASE mPhaseStep;
    /// <summary>
    /// Input bits copied from mCore.Dat after ChargeAttack succeeds. Wait ORs them back into mCore
    /// every frame while nonzero, so the charge input stays held. Attack zeroes it first.
    /// </summary>
    public ushort Dat;


    /// <summary>
    /// 独立処理タイマー
    /// </summary>
    public float[] independentTimeList = new float[3]
	{ 1.0f, 2.0f, 3.0f };


    /// <summary>
    /// 待機時間
    /// </summary>
    public float[] waitTimeList = new float[4]
	{ 0.05f, 0.05f, 1.75f, 1.25f };

    public float[] bossCircleMoveTimeList = new float[3]{ 2.0f, 1.5f, 1.0f };
    public float[] enemyCircleMoveTimeList = new float[3]{ 3.5f, 3.0f, 2.0f };

    /// <summary>
    /// Percent chance of ADJUSTMOVE in Exec's init step. Any negative value, such as the default
    /// -1, skips the roll entirely.
    /// </summary>
    public int mAdjustRand = -1;
    /// <summary>
    /// Sets Adjustmove's distance bands. Below it the lever is reversed. Above it plus move speed
    /// plus 0.75 the lever aims at a predicted position. In between the character strafes; for
    /// example, move magnitude 0.25 makes the band 4.0 to 5.0.
    /// </summary>
    public float mAdjustDist = 4.0f;

    /// <summary>
    /// Range handed to Approach, inside which attacks are considered. UpdateCpuParam overwrites it
    /// only when mSetAtkDistFlag is set.
    /// </summary>
    public float mAtkDist = 2.0f;
    /// <summary>
    /// Percent chance, checked while an attack is past its startup, that Approach chains another
    /// ATTACK.
    /// </summary>
    public int mAtkCombo = 50;
    /// <summary>
    /// Per-mille chance, tested against GetRandom(0, 1000), of a long-range attack while out of
    /// range; 25 gives 2.5% per frame. A negative value disables that branch.
    /// </summary>
    public int mAtkLongRand = -1;
    /// <summary>
    /// Percent chance that Attack presses the B-style LongAttack instead of NormalAttack.
    /// </summary>
    public int mAtkBRand = 25;
    /// <summary>
    /// Percent chance that ChargeAttack succeeds. Exec forces it to 100 for CPU friends, and
    /// UpdateCpuParam does not restore it.
    /// </summary>
    public int mAtkChgRand = 10;


    /// <summary>
    /// ガード率
    /// 防御兼攻撃相殺率
    /// </summary>
    public float mAtkRand = 1.0f;
    /// <summary>
    /// Backing field for mGuardRand. Assign through the property so mCore receives the value too.
    /// </summary>
    public float _mGuardRand = 0.9f;
    /// <summary>
    /// Difficulty-weighted chance in Guard of switching to ATTACK once no threat remains.
    /// </summary>
    public float mCounterAtkRand = 0.2f;
    /// <summary>
    /// Passed to EscapeSideInputTarget while recovering from an attack. A negative value selects
    /// EscapeInputTarget instead.
    /// </summary>
    public float mSideEscape = 10.0f;
    public float mPredictionRate = 5.0f;
    /// <summary>
    /// Arrival radius for RunTarget.
    /// </summary>
    public float mTargetMoveFuzzyDist = 1.0f;

    /// <summary>
    /// UpdateCpuParam overwrites this distance and the ones below it from mCore.mCPUParamThink, so
    /// these initializers only matter before that call.
    /// </summary>
    public float mSearchOnEnemyDist = 5.0f;
    public float mKeepAreaDist = 4.0f;
    public float mLeaderCheckDist = 2.0f;
    public float mTargetKeepDist = 3.0f;
    public float mCircleDist = 3.0f;
    /// <summary>
    /// MoveCircle returns to APPROACH inside this distance, but only when mCircleCheckNear is
    /// false.
    /// </summary>
    public float mCircleStopDistNear = 0.3f;
    /// <summary>
    /// MoveCircle returns to APPROACH beyond this distance.
    /// </summary>
    public float mCircleStopDistFar = 4.0f;
    public int mCircleFrontMoveProbability = 50;


    /// <summary>
    /// Writes go to mCore.mGuardRand, when mCore exists, and to the backing field. Reads come only
    /// from the backing field, so a later change made directly on mCore is not seen here.
    /// </summary>
    public float mGuardRand
    {
        get
        {
            return this._mGuardRand;
        }

        set
        {
            if (this.mCore)
            {
                this.mCore.mGuardRand = value;
            }

            this._mGuardRand = value;
        }
    }


    /// <summary>
    /// Mirrors writes into mCore.mSideEscapeRand in the same way mGuardRand does.
    /// </summary>
    public float mSideEscapeRand
    {
        get
        {
            return this._mSideEscapeRand;
        }

        set
        {
            if (this.mCore)
            {
                this.mCore.mSideEscapeRand = value;
            }

            this._mSideEscapeRand = value;
        }
    }
    /// <summary>
    /// Default chance used by Guard's boss side escape, read through isRandomRate.
    /// </summary>
    public float _mSideEscapeRand = 0.8f;

    /// <summary>
    /// 一つ前のフレームからの移動距離
    /// </summary>
    public float getDistOldFrame(bool aUpdate = true)
    {
        // Measures ground-plane distance moved since the stored position, using only x and z. With
        // aUpdate false the stored position is kept, so repeated calls all measure from the same
        // point.
        Vector3 nowPos = this.mCore.mCtrl.transform.position;
        Vector3 oldPos = this.mCircleOldPos;
        if (aUpdate) this.mCircleOldPos = nowPos;

        // Packs the x and z differences into a vector whose length is the horizontal distance.
        // Moving from (0,0,0) to (0.01,5,0.01) gives about 0.014, because height is ignored.
        Vector3 vecDist = new Vector3(oldPos.x - nowPos.x, oldPos.z - nowPos.z, 0.0f);
        vecDist.x = vecDist.magnitude;
        vecDist.y = 0.0f;
        return vecDist.x;
    }

    public CharacterCore _mCharCore;
    /// <summary>
    /// Looks up CharacterCore on first use and caches it. While the component is absent, every
    /// access repeats the lookup and returns null.
    /// </summary>
    public CharacterCore mCharCore
    {
        get
        {
            if (this._mCharCore == null)
            {
                this._mCharCore = this.gameObject.GetComponent<CharacterCore>();
            }

            return this._mCharCore;
        }
    }


    /// <summary>
    /// 覚醒処理に移行する瞬間に呼ばれる
    /// 呼ばれていない場合ゲーム開始時にawake()が呼ばれる
    /// </summary>
    public override void SeqAwake()
    {
        // Forwards to the virtual awake so subclasses can extend the reset.
        this.awake();
    }


    /// <summary>
    /// 実行
    /// </summary>
    public override void Exec()
    {
        // Step 1 runs once, then sets step 2 and calls Exec again so mainExec acts in the same
        // frame. Any other mStep value does nothing.
        switch (this.mStep)
        {
            //Init
            case 1:
                // 独立時間を決める
                if (this.mCore.mTCtrl != null)
                {
                    // Picks one entry of independentTimeList as the time budget, 1, 2 or 3 seconds
                    // with the defaults.
                    int ri = CPUSystem.GetRandom(0, this.independentTimeList.Length);
                    this.independentTimer = this.independentTimeList[ri];

                    // Characters with a team controller never target items, so the item branch
                    // below applies only without mTCtrl.
                    this.mCore.isTargetItem = false;
                }
                else
                {
                    this.independentTimer = this.independentTimeList[0];
                }


                // 接近
                this.mStatus = eCPU_STATUS.APPROACH;

                // ターゲットがアイテムだった場合
                if (this.mCore.isTargetItem)
                {
                    // 独立時間を長くしておく
                    this.independentTimer = 5.0f;
                }
                // ターゲットがアイテムでなく、カウンター攻撃時でなかった場合
                else if (!this.mCore.isTargetItem && !this.mCore.isChrChargeEnd())
                {
                    // 相手の近くに居るとき、稀に移動する
                    if (CPUSystem.GetRandom(0, 100) < this.mRunRand)
                    {
                        // Scales the budget by a rate from GetDifficultyRate with 1.0, 0.25 and
                        // mCore.AddDifficulty.
                        this.independentTimer *= CPUSystem.GetDifficultyRate(1.0f, 0.25f, this.mCore.AddDifficulty);

                        // 移動
                        this.mStatus = eCPU_STATUS.RUN;
                    }

                    // 相手が近くに居るとき、稀に横ADJUSTMOVE移動する
                    if (this.mAdjustRand >= 0 && !mCore.isChrDmg(true))
                    {
                        // This roll comes after the RUN roll. If both succeed, ADJUSTMOVE wins and
                        // both multipliers apply to the timer.
                        if (CPUSystem.GetRandom(0, 100) < this.mAdjustRand)
                        {
                            this.independentTimer *= CPUSystem.GetDifficultyRate(1.5f, 0.5f, this.mCore.AddDifficulty);

                            // Turns toward the target before strafing starts.
                            this.mCore.TargetInputLever();

                            // 横移動
                            this.mStatus = eCPU_STATUS.ADJUSTMOVE;
                        }
                    }
                }

                if (mCore.isCPUFriend())
                {
                    // Makes every ChargeAttack roll succeed for friendly CPUs from here on.
                    this.mAtkChgRand = 100;
                }


                this.mStep = 2;
                // Recurses once. Step is already 2, so this reaches mainExec without running init
                // again.
                this.Exec();
                break;


            //MainExec
            case 2:
                this.mainExec();
                break;
        }
    }


    /// <summary>
    /// 再上位陣で使われるオーバーライド用リセット
    /// </summary>
    public virtual void awake()
    {
        // 50% of resets run straight with offset 0. The rest get a random offset between -90 and
        // 90 degrees.
        this.RunDir = 0;
        if (CPUSystem.GetRandom(0, 100) >= 50)
        {
            this.RunDir = CPUSystem.GetRandom(-90.0f, 90.0f);
        }
        this.RunLeft = false;
        if (CPUSystem.GetRandom(0, 100) >= 50)
        {
            this.RunLeft = true;
        }

        // Clears the obstacle-turn state so Run re-aims at the target on its next frame.
        this.RunHell = false;

        // cancel atkcoroutine
        if (this.mAtkCoroutine != null)
        {
            // Stops any scripted attack and drops the handle. Approach returns immediately while
            // the handle is set.
            this.mAtkCoroutine.End();
            this.mAtkCoroutine = null;
        }

        // set private members
        this.UpdateCpuParam();
    }


    /// <summary>
    /// set cpu parameter
    /// </summary>
    public virtual void UpdateCpuParam()
    {
        // AttackRate
        this.mAtkRand = mCore.mCPUParamBasic.mAttackRate;
        // GuardRate
        mGuardRand = mCore.mCPUParamBasic.mGuardRate;
        // GuardCounterRate
        mCounterAtkRand = mCore.mCPUParamBasic.mGuardCounterRate;
        // SetAttackDist
        if (mCore.mCPUParamBasic.mSetAtkDistFlag)
        {
            // Without the flag, mAtkDist keeps its current value.
            mAtkDist = mCore.mCPUParamBasic.mSetAtkDist;
        }

        // SearchOnEnemyDist
        this.mSearchOnEnemyDist = mCore.mCPUParamThink.mSearchOnEnemyDist;
        // KeepAreaDist
        this.mKeepAreaDist = mCore.mCPUParamThink.mKeepAreaDist;
        // LeaderCheck
        this.mLeaderCheck = mCore.mCPUParamThink.mLeaderCheck;
        // LeaderCheckDist
        this.mLeaderCheckDist = mCore.mCPUParamThink.mLeaderCheckDist;
        // TargetKeepDist
        this.mTargetKeepDist = mCore.mCPUParamThink.mTargetKeepDist;
        // CircleMoveDist
        this.mCircleDist = mCore.mCPUParamThink.mCircleDist;
        // CircleCheckNear
        this.mCircleCheckNear = mCore.mCPUParamThink.mCircleCheckNear;
        // CircleStopDistNear
        this.mCircleStopDistNear = mCore.mCPUParamThink.mCircleStopDistNear;
        // CircleStopDistFar
        this.mCircleStopDistFar = mCore.mCPUParamThink.mCircleStopDistFar;

        // CircleTimeList
        this.mCircleTimeList = mCore.mCPUParamThink.mCircleTimeList;
        // CircleFrontMoveProbability
        this.mCircleFrontMoveProbability = mCore.mCPUParamThink.mCircleFrontMoveProbability;
        // CircleFrontMoveTimeList
        this.mCircleFrontMoveTimeList = mCore.mCPUParamThink.mCircleFrontMoveTimeList;

        // SideEscapeRand
        this.mSideEscapeRand = mCore.mCPUParamThink.mSideEscapeRand;
    }


    /// <summary>
    /// Exec用シーケンス
    /// </summary>
    private void mainExec()
    {
        // bResult true means the handler changed mStatus and wants another dispatch in this frame.
        // False ends the frame.
        bool bResult = false;

        int cnt = 0;
        while (true)
        {
            switch (this.mStatus)
            {
                //APPROACH
                case eCPU_STATUS.APPROACH:
                    bResult = this.Approach(this.mAtkDist);
                    break;


                //ATTACK
                case eCPU_STATUS.ATTACK:
                // These three statuses share one handler, which reads mStatus itself.
                case eCPU_STATUS.RANDATTACK:
                case eCPU_STATUS.LONGRANDATTACK:
                    bResult = this.Attack();
                    break;


                //RUN
                case eCPU_STATUS.RUN:
                    bResult = this.Run();
                    break;


                //RUNTARGET
                case eCPU_STATUS.RUNTARGET:
                    bResult = this.RunTarget();
                    break;


                //MOVECIRCLE
                case eCPU_STATUS.MOVECIRCLE:
                    bResult = this.MoveCircle();
                    break;


                //ADJUSTMOVE
                case eCPU_STATUS.ADJUSTMOVE:
                    bResult = this.Adjustmove();
                    break;


                //WAIT
                case eCPU_STATUS.WAIT:
                    bResult = this.Wait();
                    break;


                //GUARD
                case eCPU_STATUS.GUARD:
                    bResult = this.Guard();
                    break;

                //TYPECHANGE
                case eCPU_STATUS.TYPECHANGE:
                    bResult = this.TypeChange();
                    break;
            }


            if (bResult == false) break;

            cnt++;
            // Caps the dispatches at ten per frame, so statuses handing control back and forth
            // cannot loop forever.
            if (cnt >= 10) break;
        }

        // エフェクト制御
        if (mStatus == eCPU_STATUS.TYPECHANGE)
        {
            // Set after the loop, so the mCpuF bit reflects the status this frame ends in.
            Utility.orFLAG(ref mCore.mCpuF, 262144u);
        }
        else
        {
            Utility.clrFLAG(ref mCore.mCpuF, 262144u);
        }
    }


    /// <summary>
    /// 目的地点に接近する
    /// </summary>
    public virtual bool Approach(float distance)
    {
        // Becomes true when the item target has a StgObj. Reach is then 2.0 instead of 0.5, and
        // the random-attack roll is allowed even while targeting an item.
        bool bTargetType = false;


        if (this.mCore.isTargetItem)
        {
            if (this.mCore.mTCtrl != null)
            {
                // A team-controlled character drops item targeting and uses the given distance.
                this.mCore.isTargetItem = false;
            }
            else
            {
                distance = 0.5f;

                StgObj obj = this.mCore.mTarget.GetComponent<StgObj>();
                if (obj != null) 
                { 
                    bTargetType = true;
                    distance = 2.0f;
                }
            }
        }


        if (this.mAtkCoroutine != null)
        {
            // Returns before the timer update, so independentTimer does not run down while a
            // scripted attack plays.
            return false;
        }


        // Counts the budget down. Once it is nearly zero the sequence hands over to Idle.
        this.independentTimer = CPUSystem.UpdateTime(this.independentTimer);
        if (this.independentTimer < 0.0001f)
        {
            this.SeqEnd(CPUSystem.eSEQ.Idle);
            return false;
        }


        // mTargetDist.x is the distance compared against the reach throughout this class.
        if (this.mCore.mTargetDist.x > distance)
        {
            // With a hazardous floor flagged, the sequence ends instead of advancing.
            if (mCore.isChrHellFloor(true))
            {
                this.SeqEnd(CPUSystem.eSEQ.Idle);
                return false;
            }


            // ターゲットが射程より遠い場合
            // フリーステップ中、攻撃硬直中、ターゲットに方向転換が可能、タイプチェンジ中、で無い場合
            // ランダムな確率でエスケープを選択する
            if (!mCore.isChrAtkEx() &&
                mCore.isChrAtkAnime() &&
                mCore.isChrAtkAfter() &&
                !mCore.isChrChargeEnd() &&
                mCore.isDifficulty(1.0f, 0.0f))
            {
                // Escapes only while recovering from an own non-ex attack that is not a finished
                // charge, and only when the isDifficulty(1.0, 0.0) check passes.
                mCore.EscapeInputTarget();
                return false;
            }

            // アイテムを狙ってるとき以外は、長リーチ技の行使を検討する
            if (mAtkLongRand >= 0 && !mCore.isTargetItem)
            {
                /// atkLongRand
                if (this.isAttackLongRand(this.mAtkLongRand))
                {
                    // Returns true so Attack runs in this same frame with LONGRANDATTACK.
                    this.mStatus = eCPU_STATUS.LONGRANDATTACK;

                    return true;
                }

                // Both paths end with the same jump escape at 0.75 and a lever aimed ahead of the
                // target.
                this.mCore.EscapeInputJump(0.75f);
                this.TargetPredictionInputLever(this.independentTimer, this.mPredictionRate);
            }
            else
            {
                this.mCore.EscapeInputJump(0.75f);
                this.TargetPredictionInputLever(this.independentTimer, this.mPredictionRate);
            }            
        }
        else
        {
            bool aCombo = false;


            // 攻撃モーション中
            if (this.mCore.isChrAtkAnime())
            {
                // 現在の攻撃モーションに対し、同種の追撃か判定
                if (!this.mCore.isChrAtkBefore() && CPUSystem.GetRandom(0, 100) < this.mAtkCombo)
                {
                    // A follow-up is rolled only after the current attack's startup phase has
                    // passed.
                    aCombo = true;
                }


                // 攻撃から戻る途中
                if (this.mCore.isChrAtkAfter() && !this.mCore.isChrChargeEnd() && !aCombo)
                {
                    // mSideEscapeで指定した確率で横回避
                    if (this.mSideEscape >= 0.0f)
                    {
                        // Happens only when no follow-up was chosen, during recovery, and not
                        // after a finished charge.
                        this.mCore.EscapeSideInputTarget(this.mSideEscape);
                    }
                    else
                    {
                        this.mCore.EscapeInputTarget();                        
                    }
                }
            }
            else
            {
                // 攻撃モーション中では無い && アイテムを目的としていない
                if (this.mCore.isDifficulty(this.mAtkRand) && !this.mCore.isTargetItem || bTargetType)
                {
                    // Precedence makes the condition (mAtkRand check and not item) or bTargetType,
                    // so a StgObj target skips the mAtkRand check. A roll then gives a 4% chance
                    // per frame of RANDATTACK.
                    if (CPUSystem.GetRandom(0, 100) < 4)
                    {
                        this.mStatus = eCPU_STATUS.RANDATTACK;

                        return true;
                    }
                }
            }


            // 繰り返し攻撃する場合
            if (aCombo)
            {
                // Returns true so Attack runs this frame.
                this.mStatus = eCPU_STATUS.ATTACK;
                return true;
            }
        }


        return false;
    }


    /// <summary>
    /// 攻撃
    /// </summary>
    public virtual bool Attack()
    {
        // 相手が背後にいるとき方向転換する
        bool bLookBack = mCore.checkTargetBack();
        // Turns toward the target when it is behind, and otherwise in about 25% of calls (rolls
        // 75..99).
        if (bLookBack || CPUSystem.GetRandom(0, 100) >= 75)
        {
            mCore.TargetInputLever();
        }


        // 相手が背後にいないとき攻撃する
        if (!bLookBack)
        {
            // One roll is shared by every branch, so mAtkBRand of 25 means values 0..24 choose
            // LongAttack.
            int iAttackType = CPUSystem.GetRandom(0, 100);

            if (this.mStatus == eCPU_STATUS.LONGRANDATTACK)
            {
                // LONGRANDATTACK skips the normal choice and always sends the long input.
                LongRandAttack();
            }
            // 攻撃モーション中
            else if (this.mCore.isChrAtkAnime())
            {
                if (iAttackType < this.mAtkBRand)
                {
                    this.LongAttack();
                }
                else
                {
                    this.NormalAttack();
                }
            }
            // 攻撃していないとき
            else
            {
                // 追撃しないとき
                if (iAttackType < this.mAtkBRand && this.mCore.isAttackOK(false, ChrDefine.eButton.B))
                {
                    // When idle, B is used only if isAttackOK allows it, then A is tried. If
                    // neither is allowed, nothing is pressed.
                    this.LongAttack();
                }
                else if (this.mCore.isAttackOK(false, ChrDefine.eButton.A))
                {
                    this.NormalAttack();
                }
            }
        }


        // 強攻撃の場合
        this.Dat = 0;
        // Only RANDATTACK can charge. A successful charge waits waitTimeList[2], 1.75 s, with Dat
        // held; a failed roll waits [1]; any other status waits [0], both 0.05 s.
        if (this.isChargeAttack(false))
        {
            if (this.ChargeAttack(false))
            {
                this.Dat = this.mCore.Dat;
                this.waitTimer = this.waitTimeList[2];
            }
            else
            {
                // 攻撃中に
                this.waitTimer = this.waitTimeList[1];
            }
        }
        else
        {
            // 攻撃中に
            this.waitTimer = this.waitTimeList[0];
        }


        // Every path lands in WAIT and returns false, so the frame ends here.
        this.mStatus = eCPU_STATUS.WAIT;
        return false;
    }


    public virtual bool isAttackLongRand(int atkLongRand)
    {
        // Needs both the per-mille roll and B being allowed.
        if (CPUSystem.GetRandom( 0, 1000 ) < atkLongRand && mCore.isAttackOK(false, ChrDefine.eButton.B))
        {
            return true;
        }


        return false;
    }


    public virtual bool isChargeAttack(bool aFlag)
	{
        // True only for RANDATTACK when the character is not paralysed and not in an ex attack.
        if (this.mStatus == eCPU_STATUS.RANDATTACK && !this.mCore.isParalysis() && ! this.mCore.isChrAtkEx() )
        {
            return true;
        }

        return false;
	}


    public virtual bool ChargeAttack(bool aFlag)
    {
        // Skill slot 1 is chosen when bit 8 is already set in Dat, as after LongAttack this frame;
        // otherwise slot 0.
        if (CPUSystem.GetRandom(0, 100) < this.mAtkChgRand)
        {
            int skillDat = 0;
            if (this.mCore.TstDat(8))
            {
                skillDat = 1;
            }

            if( mCore.isSkillOK( false, skillDat ) )
            {
                // 12 is the 4 and 8 bits that NormalAttack and LongAttack set, cleared before the
                // skill bit is added.
                this.mCore.ClearDat(12);
                if (skillDat > 0)
                {
                    // 32 and 16 are the same bits AttackInput uses for ATTACK_SKILL_01 and
                    // ATTACK_SKILL_00.
                    this.mCore.OrDat(32);
                }
                else
                {
                    this.mCore.OrDat(16);
                }

                // On true, Attack copies mCore.Dat into Dat so Wait can keep holding the input.
                return true;
            }
        }

        return false;
    }


    public virtual void TargetPredictionInputLever(float timer, float rate, bool rev = false)
    {
        // Aims at a predicted position only while more than CPUCore.PredictionTime remains.
        // Otherwise it aims at the current position.
        if (timer > CPUCore.PredictionTime)
        {
            this.mCore.TargetPredictionInputLever(rate, rev);
        }
        else
        {
            this.mCore.TargetInputLever(rev);
        }
    }


    public virtual void AdjustmoveInput()
    {
        // Strafes around the target toward the side given by RunLeft.
        this.mCore.TargetSideInputLever(0, false, this.RunLeft);
    }
    /// <summary>
    /// 通常攻撃
    /// </summary>
    public virtual void NormalAttack()
    {
        // Bit 4 is the input AttackInput also sends for ATTACK_NORMAL.
        this.mCore.OrDat(4);
    }


    /// <summary>
    /// 突進攻撃
    /// </summary>
    public virtual void LongAttack()
    {
        // Bit 8 matches AttackInput's ATTACK_EX_SKILL.
        this.mCore.OrDat(8);
    }


    /// <summary>
    /// ランダム突進攻撃
    /// </summary>
    public virtual void LongRandAttack()
    {
        // Sends the same bit as LongAttack, but as a separate virtual so the random long attack
        // can be overridden on its own.
        this.mCore.OrDat(8);
    }
    /// <summary>
    /// 移動
    /// </summary>
    public virtual bool Run()
    {
        // Same budget countdown as Approach. Expiry ends the sequence.
        this.independentTimer = CPUSystem.UpdateTime(this.independentTimer);
        if (this.independentTimer < 0.0001f)
        {
            this.SeqEnd(CPUSystem.eSEQ.Idle); return true;
        }

        // Snapshot taken before obstacle handling, so a fresh turn still updates the lever this
        // frame.
        bool bhell = this.RunHell;

        // 現在移動中の方向に障害物がある場合
        if (this.mCore.checkHellFloorDirection(this.mCore.MoveDir, this.mCore.MoveCheckRate) || mCore.isChrWall())
        {
            // 障害物の方向に進む(追い詰められている(*'▽'*)ように見える)
            if (CPUSystem.GetRandom(0, 100) >= 95)
            {
                // About 5% of blocked frames run toward the obstacle with escape bit 4096 instead
                // of turning.
                this.mCore.EscapeInputLever();
                this.mCore.OrDat(4096);
            }
            // 上下左右区別せず移動方向を変える
            else
            {
                if (this.RunLeft == true)
                {
                    // Shifts the offset 20..45 degrees. For example, RunDir 30 with RunLeft true
                    // and a roll of 25 becomes 55.
                    this.RunDir += CPUSystem.GetRandom(20.0f, 45.0f);
                }
                else
                {
                    this.RunDir -= CPUSystem.GetRandom(20.0f, 45.0f);
                }

				this.RunHell = true;
				// Forces this frame's lever update, so the new offset applies at once.
				bhell = false;
            }
        }


        if (!bhell)
        {
            // lever update
            this.mCore.TargetInputLever(true);
            // TargetInputLever(true) sets MoveDir from the target, then RunDir turns it by that
            // many degrees.
            this.mCore.MoveDir += this.RunDir;
        }

        // controll lever from direction
        this.mCore.Lever = Utility.GetDirectionVector(this.mCore.MoveDir);

        // Always false, since Run keeps its status until the timer or SeqEnd stops it.
        return false;
    }


    public virtual bool RunTarget()
    {
        this.independentTimer = CPUSystem.UpdateTime(this.independentTimer);
        if (this.independentTimer < 0.0001f)
        {
            this.SeqEnd(CPUSystem.eSEQ.Idle); return false;
        }

        // Arrival within mTargetMoveFuzzyDist ends the sequence. Otherwise the lever steers toward
        // mRunTarget.
        float disttarget = this.mCore.GetDistance(this.mRunTarget);
        if (disttarget < this.mTargetMoveFuzzyDist)
        {
            // 目的地点に到着
            this.SeqEnd(CPUSystem.eSEQ.Idle);
        }
        else
        {
            this.mCore.PlacementInputLever(this.mRunTarget, false);
        }


        return false;
    }
    public virtual bool MoveCircle()
    {
        // When the budget runs out, bosses return to APPROACH in the same frame and other
        // characters go Idle.
        this.independentTimer = CPUSystem.UpdateTime(this.independentTimer);
        if (this.independentTimer < 0.0001f)
        {
            // Boss
            if (this.mCore.isBoss)
            {
                this.mStatus = eCPU_STATUS.APPROACH;
                return true;
            }
            // idle
            else
            {
                this.SeqEnd(CPUSystem.eSEQ.Idle);
            }
            return false;
        }

        // エネミー所属キャラクターの場合ショットリストを作成する
        if (this.mCore.mTCtrl != null)
        {
            // Rebuilt each call for team characters. Without mTCtrl the list is not refreshed
            // here.
            this.mShotList.Clear();
            ShotSystem.Instance.GetShotCoreList(this.mCore.mTCtrl.mTeamId, -1, ref this.mShotList);
        }

        // A target attack or any incoming shot allows a guard roll.
        if (this.mCore.isChrAtkAnime(true) || this.mShotList.Count > 0)
        {
            // ガード処理用の確率
            if (this.mCore.isDifficulty(this.mGuardRand))
            {
                this.mStatus = eCPU_STATUS.GUARD;
                // Cleared after choosing GUARD. Guard rebuilds the list itself.
                this.mShotList.Clear();

                return true;
            }
        }

        if (this.mCore.mTargetDist.x < this.mCircleStopDistNear && !this.mCircleCheckNear)
        {
            this.mStatus = eCPU_STATUS.APPROACH;

            return true;
        }
        else if (Utility.tstFLAG(this.mCore.mCtrl.mAnmF, 2228224u))
        {
            // While the controller's anim flags match this mask, the same one updateRollTarget
            // tests, MoveCircle sends no lever input.
            return false;
        }
        else
            if (this.mCore.mTargetDist.x < this.mCircleDist && this.mCircleCheckNear)
            {
                // 相手への接近が可能ならば接近する
                if (this.mCircleUseRemoveShuffle)
                {
                    this.mCore.TurnInputLeverInfo(180, false, 0.8f);
                }
                else
                {
                    this.mCore.TargetInputLever(true);
                }
            }
            else
            if (this.mCore.mTargetDist.x > this.mCircleStopDistFar)
            {
                // 近接攻撃またはガードが可能な距離に接近する
                this.mStatus = eCPU_STATUS.APPROACH;

                return true;
            }
            else
            {
                // 前方に移動する
                if (this.mbCircleFrontMove)
                {
                    this.mCore.TargetInputLever(false);
                }
                // それ以外は相手の周囲を反時計周りに1周移動
                else
                {
                    // Circles with a 90-degree turn around the target, on the side chosen by
                    // mCircleDirection.
                    this.mCore.TurnInputLeverInfo(
                        90, this.mCircleDirection, 0.8f
                    );


                    // 1フレーム前と位置が動いていない場合、Targetの移動を回り込んでしまっていたら進行方向を変更する
                    float vecDist = this.getDistOldFrame();
                    // Movement above 0.02 per frame counts as progress and resets the stall count.
                    if (vecDist > 0.02f)
                    {
                        this.mCircleStopCount = 0;
                    }
                    else
                    {
                        this.mCircleStopCount++;
                        // Counts 1 to 5 on stalled frames. On the fifth the direction flips and
                        // counting restarts.
                        if (this.mCircleStopCount > 4)
                        {
                            this.mCircleStopCount = 0;
                            this.mCircleDirection = !this.mCircleDirection;
                        }
                    }
                }
            }


        return false;
    }


    public virtual bool Adjustmove()
    {
        this.independentTimer = CPUSystem.UpdateTime(this.independentTimer);
        if (this.independentTimer < 0.0001f)
        {
            this.SeqEnd(CPUSystem.eSEQ.Idle); return false;
        }


        // 攻撃リーチ圏内
        if (this.mCore.checkTargetLookBack())
        {
            // When checkTargetLookBack holds, the AI faces the target and takes the long random
            // attack in this frame.
            this.mCore.TargetInputLever(false);

            /// atkLongRand
            this.mStatus = eCPU_STATUS.LONGRANDATTACK;
            return true;
        }


        // 回避
        if( GameInformation.isQuestMode() )
        {
            // In quest mode it escapes only when pressed against a wall, and that also ends the
            // sequence. Elsewhere it jump-escapes each frame.
            if (mCore.isChrWall())
            {
                this.mCore.EscapeInputLever();

                this.SeqEnd(CPUSystem.eSEQ.Idle); return false;
            }
        }
        else
        {
            this.mCore.EscapeInputJump(0.75f);            
        }


        // The heading from before this frame's lever calls is passed to InterMoveDir below.
        float dir = this.mCore.MoveDir;

        if (this.mCore.mTargetDist.x < mAdjustDist)
        {
            this.mCore.TargetInputLever(true);            
        }
        else
        if (this.mCore.mTargetDist.x > mAdjustDist + this.mCore.mCtrl.mMove.magnitude + 0.75f)
        {
            this.TargetPredictionInputLever(this.independentTimer, this.mPredictionRate);
        }
        else
        {
            this.AdjustmoveInput();
        }

        // Passes the earlier heading to InterMoveDir with 20 and 0.75.
        this.mCore.InterMoveDir(dir, 20, 0.75f);
        return false;
    }


    public virtual bool Wait()
    {
        // ボスの場合、攻撃モーションを検出したらWait状態から抜ける
        if (this.mCore.isBoss && this.mCore.isChrAtkAnime(true))
        {
            // Bosses drop out of WAIT as soon as the target starts an attack, and re-think at
            // once.
            this.mStatus = eCPU_STATUS.APPROACH;
            return true;
        }


        if (this.Dat != 0)
        {
            // Holds the charged input bits for the whole wait.
            this.mCore.OrDat(this.Dat);
            if (this.waitTimer < 1.0f)
            {
                if (mCore.isCPUFriend())
                {
                    // Friendly CPUs only turn toward the target in the last 0.1 s.
                    if (waitTimer < 0.1f)
                        this.mCore.TargetInputLever(false);
                }
                else
                {
                    if( ! this.mCore.mCtrl.IsCharge() )
                    {
                        // Others return to APPROACH once the controller stops charging. The timer
                        // below still ticks.
                        this.mStatus = eCPU_STATUS.APPROACH;
                    }
                    else
                    {
                        if (this.waitTimer < 0.5f)
                        {
                            // While still charging, they face the target in the last 0.5 s.
                            this.mCore.TargetInputLever(false);
                        }
                    }
                }
            }
        }


        this.waitTimer = CPUSystem.UpdateTime(this.waitTimer);
        if (this.waitTimer < 0.0001f)
        {
            // Expiry returns to APPROACH on the next frame, since this returns false.
            this.mStatus = eCPU_STATUS.APPROACH;
        }

        return false;
    }


    // ガード判定 : false=フレーム更新、true=再思考
    public virtual bool Guard()
    {
        // エネミー所属キャラクターの場合ショットリストを作成する
        if (this.mCore.mTCtrl != null)
        {
            this.mShotList.Clear();
            ShotSystem.Instance.GetShotCoreList(this.mCore.mTCtrl.mTeamId, -1, ref this.mShotList);
        }


        // 相手が攻撃モーションを終える前で、かつ、まだダメージを受けてない
        if (this.mCore.isChrAtkAnime(true) && !this.mCore.isChrAtemiAnime(true) || this.mShotList.Count > 0)
        {
            // Precedence makes the condition (target attacking and not atemi) or shots present.
            // Guard input is sent and the status stays GUARD, so this repeats next frame.
            this.GuardExec();
            this.mShotList.Clear();
        }
        // ガード態勢
        else
        {
            // 攻撃をキャンセルして攻撃に移る
            if (this.mCore.isDifficulty(this.mCounterAtkRand))
            {
                // With the threat gone, a difficulty-weighted roll counterattacks.
                this.mStatus = eCPU_STATUS.ATTACK;
            }
            else
            if ( this.mCore.isBoss && this.mCore.isRandomRate(this.mSideEscapeRand) )
            {
                // Bosses may side-escape instead, waiting 0.3 s afterwards.
                this.mCore.EscapeSideInputTarget(10);
                this.waitTimer = 0.3f;

                this.mStatus = eCPU_STATUS.WAIT;
            }
            else
            {
                this.mStatus = eCPU_STATUS.APPROACH;
            }

        }


        // Always false, so each new status takes effect on the next frame.
        return false;
    }


    public virtual bool TypeChange()
    {
        // The status is already APPROACH when mainExec finishes, so its TYPECHANGE flag stays
        // cleared unless an override keeps TYPECHANGE.
        this.mStatus = eCPU_STATUS.APPROACH;

        return false;
    }


    public virtual void GuardExec()
    {
        // Forwards to the static version so other code can send guard input for any CPUCore.
        GuardExec(this.mCore);
    }


    public static void GuardExec(CPUCore aCore)
    {
        if (aCore)
        {
            // Sets guard bit 32768. Does nothing when the core is missing.
            aCore.OrDat(32768);
        }
    }


    public virtual bool CheckGuard()
    {
        // 相手が攻撃モーション中で && 相手が被攻撃アニメ中でなく、かつ&& 攻撃に後隙が無く && 現在の自分の攻撃が被攻撃アニメ中でない && ガード値
        if (!this.mCore.isChrAtkEx(true) && this.mCore.isChrAtk(true) && !this.mCore.isChrAtemiAnime(true) && !this.mCore.isChrAtkAfter(true) && (!this.mCore.isChrAtkAnime() && this.mCore.isDifficulty(this.mGuardRand)))
        {
            // True only if the target is attacking and is not in an ex attack, atemi or recovery,
            // this character is not attacking, and the guard roll passes.
            return true;
        }

        return false;
    }

    /// <summary>
    /// スキルのカテゴリを指定してリーダースキルでブロックされているか判定する
    /// </summary>
    /// <param name="aSkillCategory">SF.Logic.etc.Skill.CATEGORY</param>
    /// <returns></returns>
    public bool IsSkillBlocked(int aSkillCategory)
    {
        if (this.mCharCore)
        {
            // Runs CheckBuff for SEAL_SPATK before scanning, then reports a block if any
            // mBuffDrawer entry has the given skill category.
            this.mCharCore.CheckBuff(ChrParam.BuffElement.eBuffType.SEAL_SPATK, -1, this.mCharCore, null, null, true, true);

            for (int i = 0; i < this.mCharCore.mStatus.mBuffDrawer.Count; i++)
            {
                int category = this.mCharCore.mStatus.mBuffDrawer[i].mAbilityParam.skillCategory;
                if (aSkillCategory == category)
                {
                    return true;
                }
            }
        }

        // Without a CharacterCore nothing is ever reported as blocked.
        return false;
    }
    /// <summary>
    /// 攻撃を行うコルーチン
    /// UPDATE毎に,inputActionに記録してある順番に従って攻撃コマンドを入力する.
    /// </summary>
    /// <param name="atkWork">行動の順番</param>
    /// <returns></returns>
    public IEnumerator AttackCoroutine(CPUParam.Attack atkWork)
    {
        int inputCnt = atkWork.inputAction.Count;
        if (inputCnt == 0)
        {
            // Clears the handle at once so Approach is not left waiting on an empty script.
            this.mAtkCoroutine = null;
            yield break;
        }

		if ( null == this.mCore || null == this.mCore.mCtrl || null == this.mCore.mCtrl.mCurrentAnim || null == this.mCharCore )
		{
			// AtkCoroutineEnd also sets WAIT, so missing objects end the attack cleanly.
			this.AtkCoroutineEnd();
			yield break;
		}

        // Baseline animation. A step usually advances once the current animation differs from it.
        AnimBase.eANIMNO nowAnimNo = this.mCore.mCtrl.mCurrentAnim.getAnimNo();
        AnimBase.eANIMNO changeAnimNo = nowAnimNo;
        //入力の待機時間をリセット
        float setWaitTime = 1.0f;
        // Restarted to 1 s on every advance. WAIT_SECOND_1 steps advance once it reaches zero.
        float inputWaitTimer = setWaitTime;

        // One 0.05 s delay object is reused for every step.
        WaitForSeconds wait = new WaitForSeconds(0.05f);
        int inputIdx = 0;
        while (inputIdx < inputCnt)
        {
            bool isBlock = false;
            switch (atkWork.inputAction[inputIdx])
            {
                case CPUSystem.PadType.ATTACK_EX_SKILL:
                    // 突進技をブロックする処理がないので, 何かしらのスキルに装備されていることを前提にしている
                    if (this.mCharCore != null && this.mCharCore.mExSkillInfo != null)
                    {
                        if (this.IsSkillBlocked(this.mCharCore.mExSkillInfo.mSkillCategory))
                        {
                            // Blocked steps are skipped without input or delay.
                            isBlock = true;
                        }
                    }
                    break;


                case CPUSystem.PadType.ATTACK_SKILL_00:
                case CPUSystem.PadType.ATTACK_SKILL_01:
                case CPUSystem.PadType.ATTACK_SKILL_02:
                    if (this.mCharCore)
                    {
                        // The PadType value minus one indexes mSpatkInfoList. A value of 2 reads
                        // entry 1 when the list has more than one element.
                        int ofs = (int)atkWork.inputAction[inputIdx] - 1;
                        if (this.mCharCore != null && this.mCharCore.mSpatkInfoList != null && this.mCharCore.mSpatkInfoList.Length > ofs)
                        {
                            int skillIdx = (int)atkWork.inputAction[inputIdx] - 1;
                            int skillc = this.mCharCore.mSpatkInfoList[skillIdx].mSkillCategory;
                            if (this.mCharCore != null && this.IsSkillBlocked(skillc))
                            {
                                isBlock = true;
                            }
                        }
                    }
                    break;
            }

            if (isBlock)
            {
                inputIdx++;
            }
            else
            {
                bool bPadUpdate = true;
                if (this.mCore.mCtrl.mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.ESCAPE &&
                    this.mCore.mCtrl.mCurrentAnim.AnimFramePass < this.mCore.mCtrl.mStatus.Param.mDashAnim.NormalCancel)
                {
                    // During the early frames of an escape, before NormalCancel, input is withheld
                    // but the step still waits and is checked.
                    bPadUpdate = false;
                }

                //攻撃コマンドを受け取り, 実行.
                if (bPadUpdate)
                {
                    this.AttackInput(atkWork.inputAction[inputIdx]);
                }


                //tの時間待つ
                inputWaitTimer = CPUSystem.UpdateTime(inputWaitTimer);


                //waitSecond以外なら
                if (atkWork.inputAction[inputIdx] != CPUSystem.PadType.WAIT_SECOND_1)
                {
                    // Every step except WAIT_SECOND_1 resumes after 0.05 s. A WAIT_SECOND_1 step
                    // resumes after one frame, so its 1 s timer ticks per frame.
                    yield return wait;
                }
                else
                {
                    if (isAttackInputEscape(atkWork.inputAction[inputIdx]))
                    {
                        // エスケープの場合は待たない
                    }
                    else
                    {
                        yield return null;
                    }
                }

				// Checked again after each delay, since the character may have been removed
				// meanwhile.
				if (null == this.mCore || null == this.mCore.mCtrl || null == this.mCore.mCtrl.mCurrentAnim || null == this.mCharCore)
				{
					this.AtkCoroutineEnd();
					yield break;
				}


                // 新しい技に変わっていないか検査
                changeAnimNo = this.mCore.mCtrl.mCurrentAnim.getAnimNo();

                // An escape step is done once the escape animation has begun and is still before
                // its cancel frame.
                if (isAttackInputEscape(atkWork.inputAction[inputIdx]) &&
                    this.mCore.mCtrl.mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.ESCAPE &&
                    this.mCore.mCtrl.mCurrentAnim.AnimFramePass < this.mCore.mCtrl.mStatus.Param.mDashAnim.NormalCancel)
                {
                    inputIdx++;
                    nowAnimNo = changeAnimNo;
                    inputWaitTimer = setWaitTime;
                    Utility.clrFLAG(ref mCore.mCpuF, 131072u);
                }
                else if (isAttackInputWait(atkWork.inputAction[inputIdx]) &&
                    inputWaitTimer <= 0.0f)
                {
                    inputIdx++;
                    nowAnimNo = changeAnimNo;
                    inputWaitTimer = setWaitTime;
                    Utility.clrFLAG(ref mCore.mCpuF, 131072u);
                }
                else if (changeAnimNo != 0 &&
                         changeAnimNo != AnimBase.eANIMNO.JUMP_SKILL &&
                         changeAnimNo != AnimBase.eANIMNO.TAKEON &&
                         changeAnimNo != AnimBase.eANIMNO.TAKEON_SKILL &&
                         (!Utility.tstFLAG(this.mCore.mCtrl.mAnmF, 4096u) ||
                          !Utility.tstFLAG(this.mCore.mCtrl.mAnmF, 32u)) &&
                         nowAnimNo != changeAnimNo)
                {
                    // Otherwise a step is done when the animation changes to another one that is
                    // nonzero and not a jump skill or takeon, unless both anim flags 4096 and 32
                    // are set.
                    inputIdx++;
                    nowAnimNo = changeAnimNo;
                    inputWaitTimer = setWaitTime;
                    Utility.clrFLAG(ref mCore.mCpuF, 131072u);
                }
                else
                {
                    //------------------------
                    //入力フレーム周期経過後に一度だけ実行される条件
                    //------------------------
                    // アニメーション変更を行うため, 入力のキャンセル発動終了.
                    if (Utility.tstFLAG(mCore.mCpuF, 131072u))
                    {
                        // Bit 131072 in mCpuF forces one advance. If neither it nor any advance
                        // condition holds, the same step is input again on the next pass.
                        inputIdx++;
                        nowAnimNo = changeAnimNo;
                        inputWaitTimer = setWaitTime;
                        Utility.clrFLAG(ref mCore.mCpuF, 131072u);
                    }
                }
            }
        }

        //------------------------
        //処理終了条件
        //------------------------
        WaitForSeconds wait_dotone = new WaitForSeconds(0.1f);
        // After the last step, the loop waits for that attack to finish. With the top anim flag
        // set it checks every frame for the cancel frame or an animation change; otherwise it
        // polls every 0.1 s for a change.
        bool bLoopFinish = false;
        while (bLoopFinish == false)
        {
            // 最後の技終了
            if (Utility.tstFLAG(this.mCore.mCtrl.mAnmF, 2147483648u))
            {
                changeAnimNo = this.mCore.mCtrl.mCurrentAnim.getAnimNo();

                yield return null;

				if (null == this.mCore || null == this.mCore.mCtrl || null == this.mCore.mCtrl.mCurrentAnim || null == this.mCharCore)
				{
					this.AtkCoroutineEnd();
					yield break;
				}

                if (this.mCore.mCtrl.mCurrentAnim.AnimFramePass >= this.mCore.mCtrl.mStatus.Param.mDashAnim.NormalCancel)
                {
                    bLoopFinish = true;
                }
                else if (nowAnimNo != changeAnimNo ||
                    nowAnimNo == 0)
                {
                    // An animation number of 0 also ends the wait.
                    bLoopFinish = true;
                }
            }
            else
            {
                // all step end
                changeAnimNo = this.mCore.mCtrl.mCurrentAnim.getAnimNo();

                yield return wait_dotone;

				if (null == this.mCore || null == this.mCore.mCtrl || null == this.mCore.mCtrl.mCurrentAnim || null == this.mCharCore)
				{
					this.AtkCoroutineEnd();
					yield break;
				}

                if (nowAnimNo != changeAnimNo ||
                    nowAnimNo == 0)
                {
                    bLoopFinish = true;
                }
            }
        }

        inputWaitTimer = this.waitTimeList[0];
        // Hands control back to Wait with whatever waitTimer holds.
        this.AtkCoroutineEnd();
    }


    private void AtkCoroutineEnd()
    {
        // WAIT counts down the existing waitTimer, then returns to APPROACH.
        this.mStatus = eCPU_STATUS.WAIT;
        this.mAtkCoroutine = null;
    }


    /// <summary>
    /// 攻撃の順序を決定する（抽選）
    /// </summary>
    /// <param name="aDist">ターゲットへの距離</param>
    /// <returns>mAttackListのindex</returns>
    public virtual int AttackLottery(float aDist)
    {
        // Stays -1 when no attack qualifies.
        int actIdx = -1;
        float status = 1.0f;

        //---
        //残りライフの割合
        //---
        status = Mathf.Clamp((float)this.mCore.mCtrl.mStatus.Life / (float)this.mCore.mCtrl.mStatus.MaxLife, 0.0f, 1.0f);

        //---
        //発動可能な攻撃を抽選
        //---
        List<CPUParam.Attack> actionAbleList = new List<CPUParam.Attack>();
        List<int> actionAbleListIdx = new List<int>();
        for (int i = 0; i < this.mCore.mAttackList.Count; i++)
        {
            CPUParam.Attack atkWork = this.mCore.mAttackList[i];
            // Life ratio must lie in (Lower, Upper] and distance in [DistStart, DistEnd]. At life
            // 30/100 = 0.3, an entry with Lower 0.2 and Upper 0.5 qualifies, but Lower 0.3 does
            // not.
            if (atkWork.LifeEnableUpperRate >= status && atkWork.LifeEnableLowerRate < status &&
                atkWork.DistEnd >= aDist && atkWork.DistStart <= aDist)
            {
                actionAbleList.Add(atkWork);
                actionAbleListIdx.Add(i);
            }
        }
        //---
        //発動可能な攻撃が存在したら, ランダムで行動決定
        //---
        if (actionAbleList.Count != 0)
        {
            int lotteryIdx = CPUSystem.GetRandom(0, actionAbleList.Count);
            // Maps the drawn position back to the index in mCore.mAttackList.
            actIdx = actionAbleListIdx[lotteryIdx];
        }

        return actIdx;
    }


    /// <summary>
    /// 攻撃コマンドを実行
    /// </summary>
    /// <param name="atkNo"></param>
    public void AttackInput(CPUSystem.PadType atkNo)
    {
        //標準攻撃 A
        if (atkNo == CPUSystem.PadType.ATTACK_NORMAL)
        {
            this.NormalAttack();
        }
        //SP技 X
        else if (atkNo == CPUSystem.PadType.ATTACK_SKILL_00)
        {
            // Skill buttons map to bits 16, 32 and 64. ChargeAttack uses the first two as well.
            this.mCore.OrDat(16);
        }
        //SP技 Y
        else if (atkNo == CPUSystem.PadType.ATTACK_SKILL_01)
        {
            this.mCore.OrDat(32);
        }
        //SP技 D
        else if (atkNo == CPUSystem.PadType.ATTACK_SKILL_02)
        {
            this.mCore.OrDat(64);
        }
        //突進攻撃 B
        else if (atkNo == CPUSystem.PadType.ATTACK_EX_SKILL)
        {
            this.mCore.OrDat(8);
        }
        //回避移動
        else if (atkNo == CPUSystem.PadType.ESCAPE_FRONT)
        {
            // All four escape directions send the same input: lever toward the target plus escape
            // bit 4096.
            this.mCore.TargetInputLever(false);
            this.mCore.OrDat(4096);
        }
        else if (atkNo == CPUSystem.PadType.ESCAPE_BEHIND)
        {
            this.mCore.TargetInputLever(false);
            this.mCore.OrDat(4096);
        }
        else if (atkNo == CPUSystem.PadType.ESCAPE_LEFT)
        {
            this.mCore.TargetInputLever(false);
            this.mCore.OrDat(4096);
        }
        else if (atkNo == CPUSystem.PadType.ESCAPE_RIGHT)
        {
            this.mCore.TargetInputLever(false);
            this.mCore.OrDat(4096);
        }
        //再方向転換
        else if (atkNo == CPUSystem.PadType.WAIT_SECOND_1)
        {
            // Re-aims every pass of a WAIT_SECOND_1 step, which runs once per frame.
            this.mCore.mCtrl.rollTarget(0);
        }
    }


    public bool isAttackInputEscape(CPUSystem.PadType atkNo)
    {
        // AttackCoroutine uses this to accept an escape step once the escape animation has
        // started.
        if (atkNo == CPUSystem.PadType.ESCAPE_FRONT ||
            atkNo == CPUSystem.PadType.ESCAPE_BEHIND ||
            atkNo == CPUSystem.PadType.ESCAPE_LEFT ||
            atkNo == CPUSystem.PadType.ESCAPE_RIGHT)
        {
            return true;
        }
        return false;
    }


    public bool isAttackInputWait(CPUSystem.PadType atkNo)
    {
        if (atkNo == CPUSystem.PadType.WAIT_SECOND_1)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// updateRollTarget
    /// </summary>
    public bool updateRollTarget()
    {
        // 回避中でなく、移動中
        if (!Utility.tstFLAG(this.mCore.mCtrl.mAnmF, 2228224u) &&
            this.mCore.mCtrl.TotalSpeed > float.Epsilon)
        {
            //常に正面
            this.mCore.mCtrl.rollTarget(0);

            // True when the character was turned to face the target. False while the anim flags
            // match or while it is not moving.
            return true;
        }

        return false;
    }


    protected void OnEffectPhaseChange(ChrDefine.eMaterial aNext)
    {
        // Without a CharacterCore no effect is requested.
        if (this.mCharCore == null)
        {
            return;
        }

        CmnAnimDirects.Substance world = null;
        ChrParam.EffectParam spec = null;
        if (EffectSystem.Instance != null)
        {
            string name = null;
            // Effect names come from the character's own settings. A material other than these
            // three passes a null name to getCmnAnimDirect.
            switch (aNext)
            {
                case ChrDefine.eMaterial.POWER: name = this.mCharCore.mCmnAnimDirects.mEftMaterialChange_00.Name; break;
                case ChrDefine.eMaterial.SKILLFUL: name = this.mCharCore.mCmnAnimDirects.mEftMaterialChange_01.Name; break;
                case ChrDefine.eMaterial.SPEED: name = this.mCharCore.mCmnAnimDirects.mEftMaterialChange_02.Name; break;
            } 
            world = EffectSystem.Instance.getCmnAnimDirect(name);
        }
        // Prefers the shared effect set found by name and falls back to the character's own
        // parameters. Only a non-null spec is requested.
        if (world != null)
        {
            switch (aNext)
            {
                case ChrDefine.eMaterial.POWER: spec = world.mEftMaterialChange_00; break;
                case ChrDefine.eMaterial.SKILLFUL: spec = world.mEftMaterialChange_01; break;
                case ChrDefine.eMaterial.SPEED: spec = world.mEftMaterialChange_02; break;
            }
            if (spec != null)
            {
                this.mCharCore.requestEftFromParam(spec);
            }
        }
        else
        {
            switch (aNext)
            {
                case ChrDefine.eMaterial.POWER: spec = this.mCharCore.mCmnAnimDirects.mEftMaterialChange_00; break;
                case ChrDefine.eMaterial.SKILLFUL: spec = this.mCharCore.mCmnAnimDirects.mEftMaterialChange_01; break;
                case ChrDefine.eMaterial.SPEED: spec = this.mCharCore.mCmnAnimDirects.mEftMaterialChange_02; break;
            }
            if (spec != null)
			{
            	this.mCharCore.requestEftFromParam(spec);
			}
        }
    }
}
