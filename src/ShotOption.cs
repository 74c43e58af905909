/*
 * An option shot that homes on a target and can later turn back to its owner. Until the TURN flag
 * is set, EvMove follows the missile's rules for homing and retargeting. Once mTimer passes a
 * non-negative mTurnTime, the shot enters the turn state, and from then on EvTurnOwnerRun chooses
 * the target character and joint each frame. Every hit while mTurnHit is positive counts down, and
 * the last one sets mTurnTime to zero so the turn can start on the next move. IsTurningOwner tests
 * for contact with the owner during the turn, and EvTurnOwner ends the shot.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShotOption : ShotCore
{

    /** 先頭のポジション. */
    public Vector3 mHeadPos = Vector3.zero;

    /** 発射時の所有者のアニメ番号. */
    public AnimBase.eANIMNO anmNo = AnimBase.eANIMNO.NONE;

    // ■ セットアップ

    /** セットアップチェック　今は消えても平気 */
    public override void Setup()
    {
        base.Setup();
    }

    /** 開始時一度だけ呼ばれる */
    public override void EvDelayEnd()
    {
        // The owner's animation is taken once, when the delay ends, or NONE if there is no owner
        // or animation.
        anmNo = (mNowOwner != null && mNowOwner.mCurrentAnim != null) ? mNowOwner.mCurrentAnim.getAnimNo() : AnimBase.eANIMNO.NONE;
    }

    // ■ メイン制御

    // 消える
    public override void Kill()
    {
        base.Kill();
    }

    //  前座更新
    public override void Move()
    {
        base.Move();
    }

    //  後座更新
    public override void MoveAfter()
    {
        base.MoveAfter();
    }

    // 動き更新(定義用)
    public override void MoveUpdate()
    {
        base.MoveUpdate();
    }

    // 動き更新(定義用)
    public override void MoveAfterUpdate()
    {
        base.MoveAfterUpdate();
    }

    // ■ 移動ステップ

    /** 移動ステップ. */
    public override void EvMove()
    {
        Vector3 outPos = Vector3.zero;
        Vector3 outMoveWay = Vector3.zero;
        Quaternion outRot = Quaternion.identity;

        bool isHorming = false;
        int j = (int)ChrDefine.eJoint.J_HIP;
        // tgtChar is read before the target search, so a target newly found below is steered at
        // only from the next frame.
        CharacterCore tgtChar = mTarget;
        float time = 0f;

        if (!Utility.tstFLAG(mSystemFlag, ShotDefine.eSHOT_SYSTEM_FLAG.TURN))
        {
            isHorming = true;

            if (time > 0f && mTimer > time)
            {
                isHorming = false;
            }

            // Homing is blocked when mNoHormingTime is negative, before mNoHormingTime has
            // elapsed, and while IsAirMove is true.
            if (mNoHormingTime < 0f)
            {
                isHorming = false;
            }

            if (mTimer < mNoHormingTime)
            {
                isHorming = false;
            }

            if (IsAirMove())
            {
                isHorming = false;
            }

            // ターゲットを検索する
            if (Utility.tstFLAG(mFlag, ShotDefine.eSHOT_FLAG.CHASE) && isHorming)
            {
                // 追跡飛翔

                if (mNowOwner)
                {
                    CharacterCore owner = mNowOwner;

                    CharacterCore tCharMain = null;

                    if (owner)
                    {
                        int oTmId = owner.mTeamId;

                        // Team 0 looks at Team2P_List and other teams at Team1P_List, taking entry
                        // 0, or null if the list is empty.
                        List<CharacterCore> tgtTeam = oTmId == 0 ? App.LocalSystem<CharacterSystem>.Instance.Team2P_List : App.LocalSystem<CharacterSystem>.Instance.Team1P_List;

                        if (tgtTeam != null && tgtTeam.Count > 0)
                        {
                            tCharMain = tgtTeam[0];
                        }

                        mTarget = tCharMain;
                    }
                }
            }

            // A negative mTurnTime disables the turn. Hits can set it to 0, after which any
            // positive mTimer starts the turn.
            if (mTurnTime >= 0f && mTimer > mTurnTime)
            {
                // Re:Shoot ここから -->

                mHormingAngle = 180f;
                mTotalHormingAngle = 0f;
                // Once TURN is set, this branch is skipped on later frames and the else branch
                // below drives the return.
                Utility.orFLAG(ref mSystemFlag, ShotDefine.eSHOT_SYSTEM_FLAG.TURN);
                isHorming = true;
                this.EvTurnOwnerStart();
                // EvTurnOwnerRun replaces both the target and the joint, so the turn steers at
                // what it returns rather than at the enemy.
                this.EvTurnOwnerRun(out tgtChar, out j);
                // Re:Shoot ここまで. <---
            }
        }
        else
        {
            // In the turn state, homing is forced on every frame.
            this.EvTurnOwnerRun(out tgtChar, out j);
            isHorming = true;
        }

        if (tgtChar && isHorming)
        {
            ChrDefine.JointInfo tInfo = ChrDefine.JointTbl((ChrDefine.eJoint)j);

            if (tInfo != null)
            {
                Transform trn = tgtChar.transform.FindChild(tInfo.jpath);

                if (trn != null)
                {
                    Vector3 tgtPos = trn.position;

                    outRot = calcHorming(tgtPos);
                    // YRECTMOVE suppresses gravity while the shot is steering.
                    Utility.orFLAG(ref mSystemFlag, ShotDefine.eSHOT_SYSTEM_FLAG.YRECTMOVE);
                }
            }
        }
        else
        {
            isHorming = false;

            Utility.clrFLAG(ref mSystemFlag, ShotDefine.eSHOT_SYSTEM_FLAG.YRECTMOVE);
        }

        if (!isHorming)
        {
            outRot = this.transform.rotation;
        }

        UpdateDrive(this.transform.position, outRot, ref outPos, ref outMoveWay);

        int colRange = 0;

        foreach (Collision.GeomCapsule cap in mColAtkList)
        {
            Matrix4x4 jS = Matrix4x4.identity;
            Matrix4x4 jE = Matrix4x4.identity;

            Vector3 ofsS = Vector3.zero;
            Vector3 ofsE = Vector3.zero;

            if (cap.mParent != null)
            {
                if (cap.jointS != ChrDefine.eJoint.J_NULL)
                {
                    jS = cap.mParent.transform.Find(ChrDefine.JointTbl(cap.jointS).jpath).localToWorldMatrix;

                }
                else
                {
                    jS = cap.mParent.transform.localToWorldMatrix;
                }

                if (cap.jointE != ChrDefine.eJoint.J_NULL)
                {
                    jE = cap.mParent.transform.Find(ChrDefine.JointTbl(cap.jointE).jpath).localToWorldMatrix;
                }
                else
                {
                    jE = cap.mParent.transform.localToWorldMatrix;
                }
            }

            ofsS = jS.MultiplyPoint(cap.ofsS) - jS.MultiplyPoint(Vector3.zero);
            ofsE = jE.MultiplyPoint(cap.ofsE) - jE.MultiplyPoint(Vector3.zero);

            // The start uses the new position and the end the pre-move one, so the capsule spans
            // this frame's travel; z is flattened when bColZposOff is set.
            cap.mWPosS = outPos + ofsS;
            cap.mWPosE = this.transform.position + ofsE;

            if (App.LocalSystem<AppSystem>.Instance.bColZposOff)
            {
                cap.mWPosS.z = cap.mWPosE.z = 0f;
            }

            if (mColforGimmickList.Count > colRange && mColforGimmickList[colRange] != null)
            {
                float radFV = Vector3.Distance(cap.mWPosE, cap.mWPosS);

                mColforGimmickList[colRange].colCapsule.height = radFV + mColforGimmickList[colRange].colCapsule.radius * 2;
            }

            colRange++;
        }

        // The move vector is recomputed from the floor-clamped position and the current transform.
        if (this.IsFloor())
        {
            outPos.y = 0f;
        }

        outMoveWay = outPos - transform.position;

        if (outMoveWay.sqrMagnitude > 0.0001f)
        {
            mMoveDistance += outMoveWay.magnitude;

            this.transform.position = outPos;

            if (!Utility.tstFLAG(mNotFlag, ShotDefine.eSHOT_NOT_FLAG.EFFECT_ROT))
            {
                // outPos is reused from here on to hold the unit move direction.
                outPos = outMoveWay.normalized;

                Vector3 crs = Vector3.Cross(Vector3.up, outPos);

                // Near-vertical motion uses forward as the up hint, because up would be parallel
                // to the look direction.
                if (crs.sqrMagnitude < 0.0001f)
                {
                    if (outPos.y > 0f)
                    {
                        outPos = Vector3.up;
                    }
                    else
                    {
                        outPos = -Vector3.up;
                    }

                    outRot.SetLookRotation(outPos, Vector3.forward);
                }
                else
                {
                    outRot.SetLookRotation(outPos, Vector3.up);
                }

                this.transform.rotation = outRot;
            }
        }
    }

    // 移動処理をまとめる
    public override void UpdateDrive(Vector3 pos, Quaternion rot, ref Vector3 outPos, ref Vector3 outMoveWay)
    {
        Vector3 outVec = rot * Vector3.forward;

        // The step runs along rot's forward axis; for example, speed 4 over 0.05 s moves 0.2
        // units.
        outVec *= mSpeed * GetDeltaTime();

        if (!Utility.tstFLAG(mSystemFlag, ShotDefine.eSHOT_SYSTEM_FLAG.YRECTMOVE))
        {
            outVec.y -= mGravity * GetDeltaTime();
        }

        outVec += pos;

        if (IsFloor())
        {
            outVec.y = 0f;
        }

        outPos = outVec;
        outMoveWay = (outVec - pos);

        this.UpdateSpeed();

        if (!Utility.tstFLAG(mSystemFlag, ShotDefine.eSHOT_SYSTEM_FLAG.YRECTMOVE))
        {
            mGravity += mAddGravity * GetDeltaTime();
        }
    }

    // ■ その他

    /** Ownerの前で反転する場合に呼ばれる.*/
    public override void EvTurnOwner()
    {

        // Records reaching the owner as the end reason and moves the shot to its end step.
        Utility.orFLAG(ref mEndSystemFlag, ShotDefine.eSHOT_END_SYSTEM_FLAG.TURN_OWNER);

        mStep = eSHOT_STEP.END;
    }

    /** ターンイベント発動. */
    public virtual bool IsTurningOwner()
    {
        // Only a turning shot that has an owner can return true.
        if (Utility.tstFLAG(mSystemFlag, ShotDefine.eSHOT_SYSTEM_FLAG.TURN) && mOwner)
        {
            int j = mShotParam.turnParentNo;

            // The previous position comes from the translation column of last frame's world
            // matrix.
            Vector3 tkoS = new Vector3(mOldWorldMatrix.m03, mOldWorldMatrix.m13, mOldWorldMatrix.m23);

            Vector3 tkoE = this.transform.position - tkoS;

            if (tkoE.magnitude < 0.0001f)
            {
                tkoE = this.transform.position - tkoE;

                if (tkoE.magnitude < 0.45f)
                {
                    return true;
                }
            }
            else
            {
                // The owner's turnParentNo joint gives the center of the sphere.
                ChrDefine.JointInfo tInfo = ChrDefine.JointTbl((ChrDefine.eJoint)j);

                Vector3 tgtPos = Vector3.zero;

                if (tInfo != null)
                {
                    Transform trn = mOwner.transform.FindChild(tInfo.jpath);

                    if (trn != null)
                    {
                        tgtPos = trn.position;
                    }
                }

                // A sphere of radius 0.3 at the owner joint is tested against a capsule of radius
                // 0.15 swept from the previous to the current position. Because the path is swept,
                // a fast shot still registers contact with the owner between frames.
                Collision.GeomSphere ownerC = new Collision.GeomSphere(new Collision.HIT_SPHERE(tgtPos, 0.3f, ChrDefine.eJoint.J_NULL), null);
                Collision.GeomCapsule myC = new Collision.GeomCapsule(new Collision.HIT_CAPSULE(tkoS, transform.position, 0.15f, ChrDefine.eJoint.J_NULL, ChrDefine.eJoint.J_NULL), null);

                ownerC.Update();
                myC.Update();
                Collision.HIT_RESULT hit = new Collision.HIT_RESULT();

                if (Collision.CheckSphereCapsule(ref hit, ownerC, myC))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /** 自発的な反射の場合に呼ばれる.*/
    public override void EvReflect()
    {
    }

    /// <summary>
    /// 同陣営とヒットした際に呼ばれる
    /// </summary>
    public override void EvHitChar(CharacterCore pTargetChar)
    {
        base.EvHitChar(pTargetChar);
        // Each hit event counts mTurnHit down, and counts of zero or less are left alone. For
        // example, with a count of 2 the second hit sets mTurnTime to 0, which triggers the turn
        // on the next EvMove.
        if (mTurnHit > 0)
        {
            mTurnHit = mTurnHit - 1;

            if (mTurnHit == 0)
            {
                mTurnTime = 0f;
            }
        }
    }

    /// <summary>
    /// 敵対陣営とヒットした際に呼ばれる
    /// ダメージ判定と同時の際はこちらが呼ばれます。
    /// </summary>
    public override void EvHitCharAtk(CharacterCore pTargetChar)
    {
        base.EvHitCharAtk(pTargetChar);
        // The same countdown as EvHitChar, here for hits on the opposing side.
        if (mTurnHit > 0)
        {
            mTurnHit = mTurnHit - 1;

            if (mTurnHit == 0)
            {
                mTurnTime = 0f;
            }
        }
    }

    /// <summary>
    /// 他のショットとヒットした際に呼ばれる
    /// </summary>
    public override void EvHitShot(ShotCore pTargetShot)
    {
        base.EvHitShot(pTargetShot);
        // The same countdown, here for hits on other shots.
        if (mTurnHit > 0)
        {
            mTurnHit = mTurnHit - 1;

            if (mTurnHit == 0)
            {
                mTurnTime = 0f;
            }
        }
    }

    /// <summary>
    /// フィールドにヒットした際に呼ばれる。
    /// 下限より下に下がった際に呼ばれる
    /// </summary>
    public override void EvHitField()
    {
        base.EvHitField();
        // The same countdown, here for field hits.
        if (mTurnHit > 0)
        {
            mTurnHit = mTurnHit - 1;

            if (mTurnHit == 0)
            {
                mTurnTime = 0f;
            }
        }
    }
}
