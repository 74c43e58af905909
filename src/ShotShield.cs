/*
 * A shield shot that is usually placed each move rather than flown. Unless it is chasing in its
 * main step or has the EFFECT not-flag set, EvMove saves the old world matrix and sets the
 * transform from mtx, keeping the rotation when ANCHOR is set. It then copies the current and
 * previous matrices into the attack matrices.
 */
using UnityEngine;

public class ShotShield : ShotCore
{

    /** 先頭のポジション. */
    public Vector3 mHeadPos = Vector3.zero;

    /** 発射時の所有者のアニメ番号. */
    public AnimBase.eANIMNO anmNo = AnimBase.eANIMNO.NONE;

    public ShotShield()
    {

    }

    // ■ セットアップ

    /** セットアップチェック　今は消えても平気 */
    public override void Setup()
    {
        base.Setup();
    }

    /** 開始時一度だけ呼ばれる */
    public override void EvDelayEnd()
    {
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
        Quaternion outRot = Quaternion.identity;
        Matrix4x4 mtx = Matrix4x4.identity;

        bool isFor = true;

        // Steps are compared as integers, so every step at or after MAIN counts.
        if (((int)mStep >= (int)eSHOT_STEP.MAIN && Utility.tstFLAG(mFlag, ShotDefine.eSHOT_FLAG.CHASE)))
        {
            isFor = false;
        }

        if (Utility.tstFLAG(mNotFlag, ShotDefine.eSHOT_NOT_FLAG.EFFECT))
        {
            isFor = false;
        }

        if (isFor)
        {
            // This is saved before the transform changes, so mAtkBaseMatrix holds last frame's
            // placement.
            mOldWorldMatrix = this.transform.localToWorldMatrix;

            mtx = Matrix4x4.identity;

            this.transform.position = new Vector3(mtx.m03, mtx.m13, mtx.m23);

            if (!Utility.tstFLAG(mFlag, ShotDefine.eSHOT_FLAG.ANCHOR))
            {
                this.transform.rotation = Quaternion.LookRotation(new Vector3(mtx.m02, mtx.m12, mtx.m22), new Vector3(mtx.m01, mtx.m11, mtx.m21));
            }
        }

        // The attack matrices are refreshed on every move, even when the transform is left alone.
        mAtkMatrix = this.transform.localToWorldMatrix;
        mAtkBaseMatrix = mOldWorldMatrix;
    }
    // 移動処理をまとめる
    public override void UpdateDrive(Vector3 pos, Quaternion rot, ref Vector3 outPos, ref Vector3 outMoveWay)
    {
        Vector3 outVec = rot * Vector3.forward;

        outVec *= mSpeed * GetDeltaTime();

        {
            // Unlike in the missile and option, gravity applies and builds up on every call, with
            // no YRECTMOVE check.
            outVec.y -= mGravity * GetDeltaTime();
        }

        outVec += pos;

        if (this.IsFloor())
        {
            outVec.y = 0f;
        }

        outPos = outVec;
        outMoveWay = (outVec - pos);

        this.UpdateSpeed();

        mGravity += mAddGravity * GetDeltaTime();
    }

    public override void EvReflect()
    {
    }
}
