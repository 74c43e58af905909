/*
 * A missile shot that flies forward under gravity and may steer toward a target's hip joint. Each
 * EvMove decides whether homing is allowed this frame and may retarget to the first member of the
 * opposing team. It then either turns toward the target or keeps its own heading, and UpdateDrive
 * steps the position. The attack capsules are laid from the new position back to the old one
 * before the transform moves, and the shot is then turned to face its motion.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShotMissile : ShotCore
{
    public ShotMissile()
    {

    }

    // ■ セットアップ

    /** セットアップチェック　今は消えても平気 */
    public override void Setup()
    {
        base.Setup();

        mType = ShotDefine.eSHOT_TYPE.MISSILE;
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

    /// <summary>
    /// Builds a unit-scale TRS matrix at pos that looks along dirZ with dirY as up; the ref vectors
    /// are only read.
    /// </summary>
    public Matrix4x4 setRotateVectorZY(ref Vector3 dirZ, ref Vector3 dirY, Vector3 pos)
    {
        Matrix4x4 mtx = Matrix4x4.identity;

        Quaternion q = Quaternion.LookRotation(dirZ, dirY);

        mtx = Matrix4x4.TRS(pos, q, Vector3.one);

        return mtx;
    }

    // ■ 移動ステップ

    /** ミサイル移動ステップ. */
    public override void EvMove()
    {
        // A shot with no speed and no gravity neither moves nor updates its collision.
        if (Mathf.Abs(mSpeed) < 0.0001f && Mathf.Abs(mGravity) < 0.0001f)
        {
            return;
        }

        Vector3 outPos = Vector3.zero;
        Vector3 outMoveWay = Vector3.zero;
        Quaternion outRot = Quaternion.identity;

        bool isHorming = true;
        int j = (int)ChrDefine.eJoint.J_HIP;
        float time = 0f;

        time = mShotParam.hormingTime;

        isHorming = true;

        // Homing is turned off in four cases: after hormingTime when it is positive, when
        // mNoHormingTime is negative, before mNoHormingTime has passed, and while IsAirMove is
        // true.
        if (time > 0f && mTimer > time)
        {
            isHorming = false;
        }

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

                CharacterCore tgtChar = null;

                if (owner)
                {
                    int oTmId = owner.mTeamId;

                    // Team 0 aims at Team2P_List and any other team at Team1P_List. Only the first
                    // entry is used, and an empty list sets mTarget to null.
                    List<CharacterCore> tgtTeam = oTmId == 0 ? App.LocalSystem<CharacterSystem>.Instance.Team2P_List : App.LocalSystem<CharacterSystem>.Instance.Team1P_List;

                    if (tgtTeam != null && tgtTeam.Count > 0)
                    {
                        tgtChar = tgtTeam[0];
                    }

                    mTarget = tgtChar;
                }
            }
        }

        if (mTarget && isHorming)
        {
            ChrDefine.JointInfo tInfo = ChrDefine.JointTbl((ChrDefine.eJoint)j);

            if (tInfo != null)
            {
                Transform trn = mTarget.transform.FindChild(tInfo.jpath);

                if (trn != null)
                {
                    Vector3 tgtPos = trn.position;

                    outRot = calcHorming(tgtPos);
                    // YRECTMOVE makes UpdateDrive skip gravity, so the steered heading is followed
                    // straight.
                    Utility.orFLAG(ref mSystemFlag, ShotDefine.eSHOT_SYSTEM_FLAG.YRECTMOVE);
                }
            }
        }
        else
        {
            isHorming = false;

            // Without a target, gravity applies again.
            Utility.clrFLAG(ref mSystemFlag, ShotDefine.eSHOT_SYSTEM_FLAG.YRECTMOVE);
        }

        if (!isHorming)
        {
            // Without homing, the shot keeps its current heading.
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

            // Subtracting the transformed origin removes the joint's translation, leaving the
            // offset rotated and scaled into world space.
            ofsS = jS.MultiplyPoint(cap.ofsS) - jS.MultiplyPoint(Vector3.zero);
            ofsE = jE.MultiplyPoint(cap.ofsE) - jE.MultiplyPoint(Vector3.zero);

            // The start uses the new position and the end the old one, because the transform moves
            // only later; the capsule therefore covers this frame's travel.
            cap.mWPosS = outPos + ofsS;
            cap.mWPosE = this.transform.position + ofsE;

            if (App.LocalSystem<AppSystem>.Instance.bColZposOff)
            {
                cap.mWPosS.z = cap.mWPosE.z = 0f;
            }

            if (mColforGimmickList.Count > colRange && mColforGimmickList[colRange] != null)
            {
                float radFV = Vector3.Distance(cap.mWPosE, cap.mWPosS);

                // Gimmick capsules are paired with attack capsules by index. The height is the
                // span plus both end caps; for example, a span of 1 and radius 0.2 give 1.4.
                mColforGimmickList[colRange].colCapsule.height = radFV + mColforGimmickList[colRange].colCapsule.radius * 2;
            }

            colRange++;
        }

        if (outMoveWay.sqrMagnitude > 0.0001f)
        {
            mMoveDistance += outMoveWay.magnitude;

            this.transform.position = outPos;

            if (!Utility.tstFLAG(mNotFlag, ShotDefine.eSHOT_NOT_FLAG.EFFECT_ROT))
            {
                outMoveWay = outMoveWay.normalized;

                Vector3 crs = Vector3.Cross(Vector3.up, outMoveWay);

                // When the motion is almost vertical, Vector3.up cannot serve as LookRotation's up
                // hint. The direction is therefore snapped straight up or down, and forward is
                // used as the hint instead.
                if (crs.sqrMagnitude < 0.0001f)
                {
                    if (outMoveWay.y > 0f)
                    {
                        outMoveWay = Vector3.up;
                    }
                    else
                    {
                        outMoveWay = -Vector3.up;
                    }

                    outRot.SetLookRotation(outMoveWay, Vector3.forward);
                }
                else
                {
                    outRot.SetLookRotation(outMoveWay, Vector3.up);
                }

                this.transform.rotation = outRot;
            }
        }
    }

    // 移動処理をまとめる
    public override void UpdateDrive(Vector3 pos, Quaternion rot, ref Vector3 outPos, ref Vector3 outMoveWay)
    {
        // The step is direction times speed times frame time, minus gravity times frame time on y
        // unless YRECTMOVE is set. For example, speed 5, gravity 2 and 0.02 s give 0.1 forward and
        // 0.04 down.
        Vector3 outVec = Quaternion_GetDirection(rot);

        outVec *= mSpeed * GetDeltaTime();

        if (!Utility.tstFLAG(mSystemFlag, ShotDefine.eSHOT_SYSTEM_FLAG.YRECTMOVE))
        {
            outVec.y -= mGravity * GetDeltaTime();
        }

        outVec += pos;

        // On the floor, the y coordinate is clamped to zero.
        if (this.IsFloor())
        {
            outVec.y = 0f;
        }

        outPos = outVec;
        outMoveWay = (outVec - pos);

        this.UpdateSpeed();

        if (!Utility.tstFLAG(mSystemFlag, ShotDefine.eSHOT_SYSTEM_FLAG.YRECTMOVE))
        {
            // Gravity builds up only while the shot is not steering.
            mGravity += mAddGravity * GetDeltaTime();
        }
    }
}
