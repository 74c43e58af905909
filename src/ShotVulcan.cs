/*
 * A plain shot that flies along its heading under growing gravity. EvMove updates the speed first.
 * A stopped shot lays out its attack capsules once at its current position, guarded by
 * mShotAtkSet. A moving shot steps through UpdateDrive, stretches each capsule from the new
 * position back to the old one, then moves and turns along its motion.
 */
using UnityEngine;

public class ShotVulcan : ShotCore
{
    /// <summary>
    /// Set once capsule positions have been written, so a stopped shot lays them out only once.
    /// </summary>
    bool mShotAtkSet;

    /// <summary>
    /// 全般用ショット　バルカンストーンショットのようなもの?
    /// </summary>
    public ShotVulcan()
    {

    }

    // ■ セットアップ

    /// <summary>
    /// 起動時のセットアップ。
    /// </summary>
    public override void Setup()
    {
        base.Setup();

        mType = ShotDefine.eSHOT_TYPE.VULCAN;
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

    /** バルカンショット移動ステップ. */
    public override void EvMove()
    {
        // Speed is updated here rather than in UpdateDrive, so the stop check below sees this
        // frame's value.
        UpdateSpeed();

        if (Mathf.Abs(mSpeed) < 0.0001f && Mathf.Abs(mGravity) < 0.0001f)
        {

            // The flag is set inside the loop, so with no attack capsules it stays false and the
            // layout is retried on each stopped frame.
            if ( !mShotAtkSet )
            {
                int colRange = 0;

                foreach ( Collision.GeomCapsule cap in mColAtkList )
                {
                    Matrix4x4 jS = Matrix4x4.identity;
                    Matrix4x4 jE = Matrix4x4.identity;

                    Vector3 ofsS = Vector3.zero;
                    Vector3 ofsE = Vector3.zero;

                    if ( cap.mParent != null )
                    {
                        if ( cap.jointS != ChrDefine.eJoint.J_NULL )
                        {
                            jS = cap.mParent.transform.Find( ChrDefine.JointTbl( cap.jointS ).jpath ).localToWorldMatrix;

                        }
                        else
                        {
                            jS = cap.mParent.transform.localToWorldMatrix;
                        }

                        if ( cap.jointE != ChrDefine.eJoint.J_NULL )
                        {
                            jE = cap.mParent.transform.Find( ChrDefine.JointTbl( cap.jointE ).jpath ).localToWorldMatrix;
                        }
                        else
                        {
                            jE = cap.mParent.transform.localToWorldMatrix;
                        }
                    }

                    ofsS = jS.MultiplyPoint( cap.ofsS ) - jS.MultiplyPoint( Vector3.zero );
                    ofsE = jE.MultiplyPoint( cap.ofsE ) - jE.MultiplyPoint( Vector3.zero );

                    // Both ends sit at the current position, each shifted by its joint-rotated
                    // offset.
                    cap.mWPosS = this.transform.position + ofsS;
                    cap.mWPosE = this.transform.position + ofsE;

                    if ( App.LocalSystem<AppSystem>.Instance.bColZposOff )
                    {
                        cap.mWPosS.z = cap.mWPosE.z = 0;
                    }

                    if ( mColforGimmickList.Count > colRange && mColforGimmickList[colRange] != null )
                    {
                        float radFV = Vector3.Distance( cap.mWPosE, cap.mWPosS );

                        mColforGimmickList[colRange].colCapsule.height = radFV + mColforGimmickList[colRange].colCapsule.radius * 2;
                    }

                    colRange++;
                    mShotAtkSet = true;
                }
            }
            return;
        }

        Vector3 outPos = Vector3.zero;
        Vector3 outMoveWay = Vector3.zero;

        // The shot follows its own current rotation; there is no homing.
        UpdateDrive(this.transform.position, this.transform.rotation, ref outPos, ref outMoveWay);

        int nowcolRange = 0;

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

            // The start uses the new position and the end the pre-move one, so the capsule covers
            // this frame's travel.
            cap.mWPosS = outPos + ofsS;
            cap.mWPosE = this.transform.position + ofsE;

            if (App.LocalSystem<AppSystem>.Instance.bColZposOff)
            {
                cap.mWPosS.z = cap.mWPosE.z = 0f;
            }

            if (mColforGimmickList.Count > nowcolRange && mColforGimmickList[nowcolRange] != null)
            {
                float radFV = Vector3.Distance(cap.mWPosE, cap.mWPosS);

                // The height is the span plus a radius at each end, and gimmick capsules are
                // matched to attack capsules by index.
                mColforGimmickList[nowcolRange].colCapsule.height = radFV + mColforGimmickList[nowcolRange].colCapsule.radius * 2;
            }

            nowcolRange++;
            mShotAtkSet = true;
        }

        float magni = Vector3.Distance(Vector3.zero, outMoveWay);

        if (magni > 0.0001f)
        {
            mMoveDistance += magni;

            this.transform.position = outPos;

            if (!Utility.tstFLAG(mNotFlag, ShotDefine.eSHOT_NOT_FLAG.EFFECT_ROT))
            {
                outMoveWay = outMoveWay.normalized;

                // LookRotation uses the default up axis here, with no special case for vertical
                // motion.
                this.transform.rotation = Quaternion.LookRotation(outMoveWay);
            }
        }
    }

    // 移動処理をまとめる
    public override void UpdateDrive(Vector3 pos, Quaternion rot, ref Vector3 outPos, ref Vector3 outMoveWay)
    {
        Vector3 outVec = rot * Vector3.forward;

        outVec *= mSpeed * GetDeltaTime();

        // Gravity always applies, and there is no floor clamp.
        outVec.y -= mGravity * GetDeltaTime();

        outVec += pos;

        outPos = outVec;
        outMoveWay = (outVec - pos);

        // Gravity growth is also scaled by fps; for example, mAddGravity 0.5 with 1/60 s and fps
        // 60 adds 0.5 per call.
        mGravity += mAddGravity * GetDeltaTime() * App.LocalSystem<AppSystem>.Instance.fps;
    }
}
