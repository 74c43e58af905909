/*
 * A laser shot that stays fixed to its muzzle and grows forward from it. EvDelayEnd records the
 * owner's animation when firing starts. Each late move re-reads the muzzle position and rotation,
 * and kills the shot if the owner has changed animation since then. Otherwise it extends
 * mMoveDistance by speed times frame time, and UpdateDrive turns that length into mHeadPos along
 * the muzzle's forward axis. The attack capsules and gimmick capsules are then stretched between
 * the muzzle and the head.
 */
using UnityEngine;

public class ShotLaser : ShotCore
{

    /** レーザーの先頭のポジション. */
    public Vector3 mHeadPos = Vector3.zero;

    /** 発射時の所有者のアニメ番号. */
    public AnimBase.eANIMNO anmNo = AnimBase.eANIMNO.NONE;

    // ■ セットアップ

    /** セットアップチェック　今は消えても平気 */
    public override void Setup()
    {
        base.Setup();

        mType = ShotDefine.eSHOT_TYPE.LASER;
    }

    /** 開始時一度だけ呼ばれる */
    public override void EvDelayEnd()
    {
        // Taken once, when the delay ends; a missing owner or animation stores NONE.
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

    // 指定フレームの移動
    public override void EvLateMove()
    {
        Vector3 pos = Vector3.zero;
        Quaternion rot = Quaternion.identity;
        Matrix4x4 mtx = Matrix4x4.identity;

        AnimBase.eANIMNO cANM = (mNowOwner != null && mNowOwner.mCurrentAnim != null) ? mNowOwner.mCurrentAnim.getAnimNo() : AnimBase.eANIMNO.NONE;

        // If the owner has left the firing animation, the beam ends this frame and nothing below
        // is updated.
        if (anmNo != AnimBase.eANIMNO.NONE && anmNo != cANM)
        {
            Kill();
            return;
        }

        // With the EFFECT not-flag set, the beam keeps its own transform instead of following a
        // muzzle.
        if (!Utility.tstFLAG(mNotFlag, ShotDefine.eSHOT_NOT_FLAG.EFFECT))
        {
            if (mOwner != null)
            {
                Transform pTrs = null;

                // Joints are looked up in this order: the named joint if it resolves, else the
                // whole parent when the joint number is negative, else the joint table path.
                if (!mShotArm.mShootPosParentName.Equals(string.Empty) && App.LocalSystem<EffectSystem>.Instance.getChrJointTransform(mShotArm.mShootParent.gameObject, mShotArm.mShootPosParentName) != null)
                {
                    pTrs = App.LocalSystem<EffectSystem>.Instance.getChrJointTransform(mShotArm.mShootParent.gameObject, mShotArm.mShootPosParentName);
                }
                else
                {
                    if ((int)mShotArm.mShootPosParentNo < 0)
                    {
                        pTrs = mShotArm.mShootParent.gameObject.transform;
                    }
                    else
                    {
                        pTrs = mShotArm.mShootParent.gameObject.transform.Find(ChrDefine.JointTbl(mShotArm.mShootPosParentNo).jpath);
                    }
                }

                // MultiplyVector rotates and scales the offset by the joint without its
                // translation, so the joint position is added by hand.
                pos = pTrs.position + pTrs.localToWorldMatrix.MultiplyVector(mShotArm.mShootOfs);

                if (!mShotArm.mShootWayParentName.Equals(string.Empty) && App.LocalSystem<EffectSystem>.Instance.getChrJointTransform(mShotArm.mShootParent.gameObject, mShotArm.mShootWayParentName) != null)
                {
                    pTrs = App.LocalSystem<EffectSystem>.Instance.getChrJointTransform(mShotArm.mShootParent.gameObject, mShotArm.mShootWayParentName);
                }
                else
                {
                    if ((int)mShotArm.mShootWayParentNo < 0)
                    {
                        pTrs = mShotArm.mShootParent.gameObject.transform;
                    }
                    else
                    {
                        pTrs = mShotArm.mShootParent.gameObject.transform.Find(ChrDefine.JointTbl(mShotArm.mShootWayParentNo).jpath);
                    }
                }

                rot = pTrs.rotation * mShotArm.mShootWayOfs;
            }
            else if (mOwnerObj != null)
            {
                mtx = mOwnerObj.transform.localToWorldMatrix;

                // MultiplyPoint includes translation, so the offset is placed relative to the
                // object in one step.
                pos = mtx.MultiplyPoint(mShotArm.mShootOfs);
                rot = mOwnerObj.transform.rotation * mShotArm.mShootWayOfs;
            }
        }
        else
        {
            pos = this.transform.position;
            rot = this.transform.rotation;
        }

        // At near-zero speed the beam stops growing, and the transform and collision updates are
        // skipped too, so they keep last frame's values.
        if (Mathf.Abs(mSpeed) < 0.0001f)
        {
            return;
        }

        // The length grows each frame; for example, speed 20 over 0.05 s adds 1 unit.
        mMoveDistance += mSpeed * GetDeltaTime();

        Vector3 outPos = Vector3.zero;
        Vector3 outMoveWay = Vector3.zero;

        UpdateDrive(pos, rot, ref outPos, ref outMoveWay);

        this.transform.position = pos;
        this.transform.rotation = rot;

        mHeadPos = outPos;

        // Each attack capsule spans from muzzle to head; with bColZposOff, both ends are flattened
        // to z = 0.
        foreach (Collision.GeomCapsule val in mColAtkList)
        {
            val.mWPosS = pos;
            val.mWPosE = this.mHeadPos;

            if (App.LocalSystem<AppSystem>.Instance.bColZposOff)
            {
                val.mWPosS.z = val.mWPosE.z = 0f;
            }
        }

        foreach (CollisionForGimmick val in mColforGimmickList)
        {
            float d = (this.transform.position - this.mHeadPos).magnitude;

            val.colCapsule.height = d;

            // The capsule is placed at the head with its center pulled back half the length along
            // local -z; for example, a length of 6 gives a center at z = -3.
            val.colCapsule.center = new Vector3(0f, 0f, -d * 0.5f);

            val.transform.position = this.mHeadPos;
        }
    }

    // 移動処理をまとめる
    public override void UpdateDrive(Vector3 pos, Quaternion rot, ref Vector3 outPos, ref Vector3 outMoveWay)
    {
        // The head is pos plus rot's forward axis times the accumulated length, so outMoveWay is
        // the whole beam offset, not a per-frame step. For example, a length of 3 facing +x puts
        // the head 3 units along +x.
        Vector3 outVec = rot * Vector3.forward;

        outVec *= mMoveDistance;
        outVec += pos;

        outPos = outVec;
        outMoveWay = (outVec - pos);

        this.UpdateSpeed();
    }

    // ■ エフェクト制御

    // 生成時
    public override void EffectUpdate()
    {
        base.EffectUpdate();
    }
}
