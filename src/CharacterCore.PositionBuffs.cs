/*
 * Keeps a character's transient state in order: where it stands and faces, how its renderers and
 * bounds look, its anchor hook, which animation assets it uses, network position smoothing, and
 * its buff list. SavePosition and SaveAngle keep nested counters, so only the outermost save
 * records the original and only the last matching reset restores it. The buff methods share
 * mStatus.mBuffList and mStatus.mBuffDrawer: GiveBuff adds entries under a skill-buff limit,
 * CheckBuff filters them into mBuffDrawer and uses up limited counts, and UpdateBuff ages entries
 * and removes spent ones. PlayerPosAdj must run before MovePlayerPosAdj, because it sets the
 * target and the per-unit step that MovePlayerPosAdj then advances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Profiling;

public partial class CharacterCore : MonoBehaviour
{
    //===カベ判定
    public void HitKabeCheckAngle(bool postFlag = false)
    {
        // The raster-collision flag is cleared first, so it ends up cleared even when the method
        // returns early because no ActionSystem exists.
        Utility.clrFLAG(ref mPrgF, (uint)PrgFlag.RASTER_COLLISION);

        if (!App.LocalSystem<ActionSystem>.isInstance())
        {
            return;
        }


        Vector3 vBase = new Vector3(0.0f, 0.0f, 1.0f);
        Vector3 vCRVec = transform.position;
        vCRVec.y = 0.0f;

        // Cross((0,0,1), (x,0,z)).y works out to x, so the side depends only on the sign of the
        // world X position. For example, position (3,5,-2) gives 3 and picks the right wall, and x
        // = 0 also counts as right.
        if (Vector3.Cross(vBase, vCRVec).y >= 0)
        {
            mPushWall = PUSHWALL.R;
            HitKabeCheckAngle_OneWall(vBase, true, vCRVec, postFlag);
        }
        else
        {
            mPushWall = PUSHWALL.L;
            HitKabeCheckAngle_OneWall(vBase, false, vCRVec, postFlag);
        }
    }
    public void HitKabeCheckAngle_OneWall(
        Vector3 vBase,
        bool bRight,
        Vector3 chrPosXZ,
        bool postFlag = false)
    {
        if (!App.LocalSystem<ActionSystem>.isInstance())
        {
            return;
        }

    }
    public bool CheckSameDir_ChrPushVec_Wall(bool bRight, Vector3 vChrPos, Vector3 vPushAdjust)
    {
        return false;
    }
    /// <summary>
    /// Returns the largest radius in mColPushList, for example 1.2 from radii 0.5 and 1.2. An empty
    /// list returns float.MinValue, not zero.
    /// </summary>
    public float GetPushRadius()
    {
        float fRet = float.MinValue;
        for (int i = 0; i < mColPushList.Count; ++i)
        {
            if (fRet < mColPushList[i].radius)
            {
                fRet = mColPushList[i].radius;
            }
        }

        return fRet;
    }

    
    public void resetAirPlay()
    {
        mAirSpatk = 0;
        mAirPlayCountList.Clear();
    }
    /// <summary>
    /// Returns null while FIXHP_AIRPLAY is off, and also when no entry has this animation name.
    /// Otherwise it returns the first entry whose anmName matches.
    /// </summary>
    public ChrParam.AirPlayCount getAirPlay(string name) 
    {
        if (!Utility.tstFLAG(mPrgF, (uint)PrgFlag.FIXHP_AIRPLAY))
        {
            return null;
        }
        foreach (ChrParam.AirPlayCount pat in mAirPlayCountList)
        {
            if (pat.anmName == name)
            {
                return pat;
            }
        }
        return null;
    }
    /// <summary>
    /// Adds to the entry with the same name when one exists, and appends a new entry otherwise, so
    /// this method keeps at most one entry per name. It does nothing while FIXHP_AIRPLAY is off.
    /// </summary>
    public void addAirPlay(string name, float add)
    {
        if (!Utility.tstFLAG(mPrgF, (uint)PrgFlag.FIXHP_AIRPLAY))
        {
            return;
        }

        foreach (ChrParam.AirPlayCount pat in mAirPlayCountList)
        {
            if (pat.anmName == name)
            {
                pat.add(add);
                return;
            }
        }
        this.mAirPlayCountList.Add(new ChrParam.AirPlayCount(name, add));
    }

    /// <summary>
    /// Ids 1, 2 and 3 select the 2P, 3P and 4P keys. Any other id, including 0 and out-of-range
    /// values, falls back to 1P.
    /// </summary>
    private ushort GetPadCoreDat(int id)
    {
        if (id == 1)
            return mPad.GetKey_2P();
        else
        if (id == 2)
            return mPad.GetKey_3P();
        else
        if (id == 3)
            return mPad.GetKey_4P();
        else
            return mPad.GetKey_1P();
    }

    /// <summary>
    /// Only characters without BOTMODE are forced to Standard mode before Init. A bot keeps
    /// whatever mode mCPU already had.
    /// </summary>
    public void CPUInit()
    {
        // Cpuフラグがoffなら.
        if (!Utility.tstFLAG(mChrF, (uint)ChrFlag.BOTMODE))
        {
            mCPU.mMode = CPUCore.eCPUMODE.Standard;
        }
        mCPU.Init(this);
    }

    /// <summary>
    /// A missing CPU object counts as not CPU-controlled, so callers need no null check of their
    /// own.
    /// </summary>
    public bool isCPU()
    {
        if (mCPU == null || !mCPU.isEnable())
        {
            return false;
        }
         return true;
    }
    //------------------------------------------------ 【可変コード追加】

    public void SetTargetList()
    {
        // Replaces mTargetList in place with the members of the teams hostile to mTeamId.
        App.LocalSystem<CharacterSystem>.Instance.getEnemyMemberList((ChrDefine.eTeam)mTeamId, ref mTargetList,true);
    }

    /// <summary>
    /// With side NONE, the facing comes from mTeamId cast to a player side. mWallRayPos moves
    /// together with the transform, so later wall rays start from the new spot.
    /// </summary>
    public void SetWarpPosition(Vector3 pos, CharacterSystem.ePLAYER_SIDE side = CharacterSystem.ePLAYER_SIDE.NONE)
    {
        if(side == CharacterSystem.ePLAYER_SIDE.NONE)
        {
            side = (CharacterSystem.ePLAYER_SIDE)mTeamId;
        }

        transform.position = pos;
        mWallRayPos = pos;
        transform.rotation = App.LocalSystem<CharacterSystem>.Instance.GetPlayerSide(side);
        // While isSavePosition is set, a warp also replaces the stored restore point, so a later
        // restore returns here and not to the place before the warp.
        if (isSavePosition)
        {
            mSavePosition = transform.position;
        }

        // Probes up to 20 units straight down from the new position. If nothing is hit, mFloorY
        // and mOldHitObjPosY keep their old values.
        RaycastHit hit;
        if (checkFloor(pos, Vector3.down, 20.0f, out hit))
        {
            mFloorY = hit.point.y;
            mOldHitObjPosY = mFloorY;
        }
    }

    /// <summary>
    /// Save calls nest. Only the first save, with the counter at 0, records the current position,
    /// and every save moves the character. A reset lowers the counter and restores only when it
    /// reaches 0. For example, save, save, reset, reset restores after the second reset, and a
    /// reset with the counter already at 0 does nothing.
    /// </summary>
    public void SavePosition(Vector3 pos, bool isReset)
    {
        if (isReset)
        {
            if (ReqSavePosition > 0)
            {
                ReqSavePosition--;
                if(ReqSavePosition == 0)
                {
                    transform.position = mSavePosition;
                }
            }
        }
        else
        {
            if (ReqSavePosition == 0)
            {
                mSavePosition = transform.position;
            }
            transform.position = pos;
            ReqSavePosition++;
        }
    }
    /// <summary>
    /// When isSave is set and a save is pending, the saved position replaces pos. The counter then
    /// drops to 0, so any later SavePosition reset does nothing.
    /// </summary>
    public void ResetPosition(Vector3 pos , bool isSave)
    {
        if(ReqSavePosition >0 && isSave ==true)
        {
            pos = mSavePosition;
        }
        SetWarpPosition(pos);
        ReqSavePosition = 0;
    }



    /// <summary>
    /// Works like SavePosition, but only the yaw is recorded, so the restore rebuilds the rotation
    /// as Euler(0, mSaveAngle, 0) and drops any pitch or roll.
    /// </summary>
    public void SaveAngle(float angle, bool isReset)
    {
        if (isReset)
        {
            if (ReqSaveAngle > 0)
            {
                ReqSaveAngle--;
                if (ReqSaveAngle == 0)
                {
                    transform.rotation = Quaternion.Euler(0.0f,mSaveAngle,0.0f);
                }
            }
        }
        else
        {
            if (ReqSaveAngle == 0)
            {
                mSaveAngle = transform.eulerAngles.y;
            }
            rollSetAngle(new Vector3(0,angle,0),false);
            ReqSaveAngle++;
        }
    }
    /// <summary>
    /// Returns to the saved yaw when isSave is set and a save is pending, otherwise to the given
    /// angle. The counter is always cleared.
    /// </summary>
    public void ResetAngle(float angle, bool isSave)
    {
        if (ReqSaveAngle > 0 && isSave == true)
        {
            angle = mSaveAngle;
        }
        rollSetAngle(new Vector3(0, angle, 0), false);
        ReqSaveAngle = 0;
    }

    /// <summary>
    /// Sets each part's disp back to origin and applies it by list index. Null entries are skipped
    /// without breaking the index alignment passed to DISP_PARTS.
    /// </summary>
    public void ResetPartsDisp()
    {
        if (mPartsList == null) return;
        if (mPartsList.mList == null) return;
        for (int i = 0; i < mPartsList.mList.Count; i++)
        {
            PartsList.Parts parts = mPartsList.mList[i];
            if (parts == null) continue;
            parts.disp = parts.origin;
            DISP_PARTS(i, parts.disp);
        }
    }

    public void SetVisible(bool visible)
    {
        setVisible(gameObject, visible);
    }
    /// <summary>
    /// Enables or disables the Renderer of the object and of every descendant, recursively. The
    /// active state of the GameObjects is left unchanged.
    /// </summary>
    public void setVisible(GameObject obj, bool visible)
    {
        Renderer r = obj.GetComponent<Renderer>();
        if (r != null)
        {
            r.enabled = visible;
        }
        for (int i = 0; i < obj.transform.childCount; ++i)
        {
            setVisible(obj.transform.GetChild(i).gameObject, visible);
        }
    }
    /// <summary>
    /// Starts from the mesh's own bounds every time, so offsets don't add up. For example, a mesh
    /// center of (0,1,0) with offs (0,0.5,0) always gives (0,1.5,0). The same offset is then
    /// applied down the whole child hierarchy.
    /// </summary>
    public void setBounds(Vector3 offs, bool isReset, GameObject gobj = null)
    {
        if (gobj == null)
        {
            gobj = gameObject;
        }

        SkinnedMeshRenderer[] smr = gobj.GetComponents<SkinnedMeshRenderer>();
        if (smr != null)
        {
            foreach (SkinnedMeshRenderer s in smr)
            {
                Mesh mesh = s.sharedMesh;
                if (mesh == null) continue;
                Bounds b = mesh.bounds;
                if (isReset)
                {
                    // Reset goes back to the mesh's own bounds, so any earlier offset or scale is
                    // dropped. This overload skips a renderer with no sharedMesh.
                    s.localBounds = new Bounds(b.center, b.size);
                }
                else
                {
                    s.localBounds = new Bounds(b.center + offs, b.size);
                }
            }
        }
        for (int i = 0; i < gobj.transform.childCount; ++i)
        {
            setBounds(offs, isReset, gobj.transform.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// Scales the size of the mesh's own bounds and keeps its center. A size of (1,2,1) with scale
    /// 2 gives (2,4,2) no matter how often it is called. Renderers without a sharedMesh are left
    /// alone.
    /// </summary>
    public void setBounds(float scale, bool isReset, GameObject gobj = null)
    {
        if (gobj == null)
        {
            gobj = gameObject;
        }

        SkinnedMeshRenderer[] smr = gobj.GetComponents<SkinnedMeshRenderer>();
        if (smr != null)
        {
            foreach (SkinnedMeshRenderer s in smr)
            {
                Mesh mesh = s.sharedMesh;
                if (mesh != null)
                {
                    Bounds b = mesh.bounds;
                    if (isReset)
                    {
                        s.localBounds = new Bounds(b.center, b.size);
                    }
                    else
                    {
                        s.localBounds = new Bounds(b.center, b.size * scale);
                    }
                }
            }
        }
        for (int i = 0; i < gobj.transform.childCount; ++i)
        {
            setBounds(scale, isReset, gobj.transform.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// Unlike setBounds, this scales the current localBounds, so calls add up: two calls with 2
    /// give four times the size. A reset divides by scale, so it undoes exactly one earlier call
    /// only when given the same scale.
    /// </summary>
    public void setBoundsLocal(float scale, bool isReset, GameObject gobj = null)
    {
        if (gobj == null)
        {
            gobj = gameObject;
        }
        SkinnedMeshRenderer[] smr = gobj.GetComponents<SkinnedMeshRenderer>();
        if (smr != null)
        {
            foreach (SkinnedMeshRenderer s in smr)
            {
                Mesh mesh = s.sharedMesh;
                if (mesh != null)
                {
                    if (isReset)
                    {
                        s.localBounds = new Bounds(s.localBounds.center, s.localBounds.size / scale);
                    }
                    else
                    {
                        s.localBounds = new Bounds(s.localBounds.center, s.localBounds.size * scale);
                    }
                }
            }
        }
        for (int i = 0; i < gobj.transform.childCount; ++i)
        {
            setBoundsLocal(scale, isReset, gobj.transform.GetChild(i).gameObject);
        }
    }




    /// <summary>
    /// Tweens only the direct child named "model". Without that child, nothing happens.
    /// </summary>
    public void SetColorTo(float time,Color clr)
    {
        Transform modelTransform = transform.Find("model");
        GameObject model = (modelTransform != null) ? modelTransform.gameObject : null;
        if (model != null)
        {
            iTween.ColorTo(model,clr,time);
        }
    }

    /// <summary>
    /// The name is looked up again at every level of the recursion, and a missing shader logs an
    /// error and stops that branch. Assigning through Renderer.material gives each renderer its own
    /// material instance, so shared materials keep their shader.
    /// </summary>
    public void SetShader(string name, GameObject gobj = null)
    {
        Shader shader = Shader.Find(name);
        if (shader == null)
        {
            Debug.LogError("no shader " + name);
            return;
        }
        if (gobj == null)
        {
            gobj = gameObject;
        }
        if (gobj.GetComponent<Renderer>() != null)
        {
            gobj.GetComponent<Renderer>().material.shader = shader;
        }
        for (int i = 0; i < gobj.transform.childCount; ++i)
        {
            SetShader(name, gobj.transform.GetChild(i).gameObject);
        }
    }

    public void ColforGimmickUpdate()
    {

    }


    /// <summary>
    /// Tests the sign of the quaternion's y component, not an Euler angle. The identity rotation,
    /// with y equal to 0, counts as facing left.
    /// </summary>
    public bool isDirectionLeft() { return (transform.rotation.y < 0.0f) ? false : true; }



    /// <summary>
    /// REVTURN runs only when the facing doesn't match the request, and the return value tells
    /// whether it ran. A quaternion y of exactly 0 never triggers a turn in either direction.
    /// </summary>
    public bool SetTurn(bool bLeft)
    {
        if (bLeft)
        {
            if (transform.rotation.y < 0.0f)
            {
                REVTURN();
                return true;
            }
        }
        else if (transform.rotation.y > 0.0f)
        {
            REVTURN();
            return true;
        }
        return false;
    }
    public bool isAnchorPoint()
    {
        return false;
    }

    /// <summary>
    /// Returns the hook that was set before this call, then either clears it or sets it to this
    /// character. Without an anchor point, it changes nothing and returns null.
    /// </summary>
    public CharacterCore SetAnchorPointHook(bool bReset = false)
    {
        CharacterCore preHook = null;
        if (mStatus.mAnchorPoint != null)
        {
            preHook = mStatus.mAnchorPoint.Hook;
            if (bReset)
            {
                mStatus.mAnchorPoint.Hook = null;
            }
            else
            {
                mStatus.mAnchorPoint.Hook = this;
            }
        }
        return preHook;
    }
    /// <summary>
    /// Without isOrg, the hook joint's offset from the character's position is subtracted from the
    /// anchor point. For example, a point of (0,2,0) with the joint one unit above the position
    /// gives (0,1,0). If the joint matrix isn't found, the raw point is returned, and with no
    /// anchor the result is zero.
    /// </summary>
    public Vector3 GetAnchorPoint(bool isOrg = false)
    {
        Vector3 fRet = Vector3.zero;
        if (mStatus.mAnchorPoint != null)
        {
            fRet = mStatus.mAnchorPoint.Point;
            if (!isOrg)
            {
                Matrix4x4 m = Matrix4x4.identity;
                if (getWorldMatrix(mStatus.Param.mAnchor.HookJoint, ref m))
                {
                    Vector3 p = m.GetColumn(3);
                    p -= transform.position;
                    
                    fRet += (p * -1);
                }
            }
        }

        return fRet;
    }
    public bool isAnchorPointLeftHook()
    {
        if (mStatus.mAnchorPoint != null)
        {
            return mStatus.mAnchorPoint.LeftHook;
        }
        return false;
    }

    public void drawDebugAnchor(Color clr)
    {
        Matrix4x4 m = Matrix4x4.identity;
        if (getWorldMatrix(mStatus.Param.mAnchor.Joint, ref m))
        {
            // The anchor offset is taken in the joint's space and turned into a world point, which
            // becomes the center of the debug sphere.
            Vector3 p = m.MultiplyPoint(mStatus.Param.mAnchor.Offset);
            AppDebug.DrawSphere(p, mStatus.Param.mAnchor.Radius, clr);
        }
    }

    /// <summary>
    /// Draws each model's localBounds as a box by adding them to the world position. Rotation and
    /// scale are ignored, so the box lines up only for an unrotated, unscaled character.
    /// </summary>
    public void drawDebugBound(Color clr)
    {
        if (mModelDictionary == null)
        {
            return;
        }
        if (mModelDictionary.Count <= 0)
        {
            return;
        }
        // Keys are copied first, and each key is checked again before use, so the loop never runs
        // over a live view of the dictionary's keys.
        List<string> modelKeyList = new List<string>(mModelDictionary.Keys);
        string oneWear = null;
        for (int i = 0; i < modelKeyList.Count; ++i)
        {
            oneWear = modelKeyList[i];
            if (!mModelDictionary.ContainsKey(oneWear))
            {
                continue;
            }
            string path = mModelDictionary[oneWear];
            Transform t = transform.Find(path);
            if (t == null)
            {
                continue;
            }

            SkinnedMeshRenderer smr = t.GetComponent<SkinnedMeshRenderer>();
            if (smr == null)
            {
                continue;
            }

            Bounds b;
            b = new Bounds();
            b = smr.localBounds;
            Vector3 max = transform.position + b.center + b.extents;
            Vector3 min = transform.position + b.center - b.extents;
            AppDebug.DrawBox(min, max, clr);

        }
    }
#region"デフォルトアニメーション調整"

        
    /// <summary>
    /// Uses keepAnimator, not a fresh GetComponent lookup. It copies the controller and avatar,
    /// turns root motion off, and records the controller as the default. A null loadAnimator
    /// changes nothing.
    /// </summary>
    public void SetAnimator(Animator loadAnimator = null)
    {
        Animator myAnimator = keepAnimator;

        if (myAnimator == null)
        {
            return;
        }
        if (loadAnimator != null && myAnimator != null)
        {
            myAnimator.runtimeAnimatorController = loadAnimator.runtimeAnimatorController;
            myAnimator.applyRootMotion = false;
            myAnimator.avatar = loadAnimator.avatar;
            mDefaultAnimatorController = loadAnimator.runtimeAnimatorController;
        }
    }
    public void SetupDefaultAnimator(RuntimeAnimatorController rac)
    {
        Animator myAnimator = keepAnimator;
        if (myAnimator == null)
        {
            return;
        }
        if (rac != null && myAnimator != null)
        {
            myAnimator.runtimeAnimatorController = rac;
            mDefaultAnimatorController = rac;
        }
    }
    public void SetupDefaultAnimatorOverride(AnimatorOverrideController oac)
    {
        Animator myAnimator = keepAnimator;
        if (myAnimator == null)
        {
            return;
        }
        if (oac != null && myAnimator != null)
        {
            myAnimator.runtimeAnimatorController = oac;
            // The default is read back from the animator after assignment, so it holds the
            // override controller itself.
            mDefaultAnimatorController = myAnimator.runtimeAnimatorController;
        }
    }

    // ロードしたアニメーターコントローラーをアニメーターに設定する
    public bool SetRuntimeAnimatorController(RuntimeAnimatorController rac)
    {
        // This looks the Animator up with GetComponent instead of using keepAnimator, and it
        // doesn't update mDefaultAnimatorController.
        Animator anim = GetComponent<Animator>();
        if (anim == null)
            return false;
        if (rac == null)
            return false;
        // Controllers are compared by name, so a different asset with the same name is not
        // applied. An animator with no controller yet always takes the new one.
        if (anim.runtimeAnimatorController != null && anim.runtimeAnimatorController.name == rac.name)
            return false;
        anim.runtimeAnimatorController = rac;
        return true;
    }



    // ロードしたアニメーションをアニメーションに設定する
    public void SetAnimation(Animation loadAnim, Animator loadAnimator = null)
    {
        Animation myAnim = GetComponent<Animation>();
        if (myAnim == null || loadAnim == null)
        {
            return;
        }
        myAnim.playAutomatically = loadAnim.playAutomatically;
        myAnim.animatePhysics = loadAnim.animatePhysics;
        myAnim.cullingType = AnimationCullingType.AlwaysAnimate;
        // アニメーションがクリップされているかどうかチェック
        foreach (AnimationState anim in loadAnim)
        {
            if (anim.clip != null)
            {
                myAnim.AddClip(anim.clip, anim.name);
            }
        }
    }

    /// <summary>
    /// reqAnim being non-null means a load is still running, so a second request is ignored. The
    /// asset name pads mType to four digits: 12 becomes "Animation0012". bLoadAnim stays true until
    /// the coroutine ends.
    /// </summary>
    public void LoadAnimationRequest(string path)
    {
        // すでにロードが終わっていないリクエスト
        if (reqAnim == null)
        {
            bLoadAnim = true;
            string assetName = string.Format("Animation{0:D4}", mType);
            // ASYNCロード
            StartCoroutine(LoadASync(path,assetName));
        }
    }

    /// <summary>
    /// Reports mbSetUpEnd, which is a separate flag from bLoadAnim, so a running animation load
    /// doesn't by itself make this return false.
    /// </summary>
    public bool isLoadDone()
    {
        return mbSetUpEnd;
    }

    /// <summary>
    /// When the bundle loader returns no request, the animation is loaded at once from resources
    /// and the coroutine ends. Otherwise it waits one frame at a time until the request finishes.
    /// </summary>
    IEnumerator LoadASync(string path, string assetName)
    {
        reqAnim = AssetBundlesLoader.LoadAsync<Animation>(path, assetName, true);
        if (reqAnim == null)
        {
            Animation loadAnim = AppSystem.loadResource<Animation>(path);
            SetAnimation(loadAnim, null);
            bLoadAnim = false;
            yield break;
        }
        while (!reqAnim.isDone)
        {
            yield return null;
        }
        if (reqAnim.isError == false)
        {
            // The bundle asset is instantiated and the request unloaded before the clips are
            // copied. The temporary copy is then destroyed, because only its clips are needed.
            Animation loadAnim = Instantiate(reqAnim.Request.asset) as Animation;
            AssetBundlesLoader.Unload(reqAnim);
            SetAnimation(loadAnim);
            DestroyImmediate(loadAnim.gameObject);
        }
        // 失敗した場合はリソースからロードする.
        else
        {
            AssetBundlesLoader.Unload(reqAnim);
            // A failed bundle request still gets unloaded before the resources fallback is used.
            Animation loadAnim = AppSystem.loadResource<Animation>(path);
            SetAnimation(loadAnim);
        }
        // Clearing reqAnim here lets LoadAnimationRequest accept the next request.
        reqAnim = null;
        bLoadAnim = false;
    }
#endregion
        // パーツの移動を(IK含む)最後に行うためのメソッド
    public void PartsMoveLateUpdate()
    {
        if (mPartsMoveReserveList == null)
        {
            return;
        }
        PartsMoveInfo partsMoveInfo = null;
        Transform jointTransform = null;
        for (int i = 0; i < mPartsMoveReserveList.Count; ++i)
        {
            partsMoveInfo = mPartsMoveReserveList[i];
            jointTransform = transform.Find(ChrDefine.JointTbl(partsMoveInfo.joint).jpath);
            if (jointTransform != null)
            {
                if (!partsMoveInfo.isPosFix)
                {
                    jointTransform.position = partsMoveInfo.pos;
                }
                if (!partsMoveInfo.isRotFix)
                {
                    jointTransform.rotation = partsMoveInfo.rot;
                }
            }
        }

        if (mPartsMoveFixReserveList == null)
        {
            return;
        }
        for (int i = 0; i < mPartsMoveFixReserveList.Count; ++i)
        {
            partsMoveInfo = mPartsMoveFixReserveList[i];
            jointTransform = transform.Find(ChrDefine.JointTbl(partsMoveInfo.joint).jpath);
            if (jointTransform != null)
            {
                if (!partsMoveInfo.isPosFix)
                {
                    jointTransform.position = partsMoveInfo.pos;
                }
                if (!partsMoveInfo.isRotFix)
                {
                    jointTransform.rotation = partsMoveInfo.rot;
                }
            }
        }
    }

    /// <summary>
    /// Stores per-time-unit steps: in from bodyOffset to IKVec over intime, and out from IKVec back
    /// to zero over outtime. For example, IKVec (0,2,0) with a zero bodyOffset and intime 4 gives
    /// (0,0.5,0).
    /// </summary>
    public void SET_IK(Vector3 IKVec ,float intime, float outtime)
    {
        mIKTime = intime;
        mInIKTime = intime;
        mInIKVec = (IKVec-bodyOffset) / intime;
        
        mOutIKTime = outtime;
        mOutIKVec = (Vector3.zero - IKVec ) / outtime;
    }   

    void ikUpdate()
    {
    }


    /// <summary>
    /// Returns false while TAIL_SCALE_UP is set, which holds back network sends during the tail
    /// scaling.
    /// </summary>
    bool NetCharacterSendCheck()
    {
        // 尻尾拡大処理中は送信処理は入れない
        if (Utility.tstFLAG(mAnmF, (uint)ChrAnmFlag.TAIL_SCALE_UP))
        {
            return false;
        }
        return true;
    }


    //------------------------------------------------- チャージ判定

    public bool IsChargeStart()
    {
        bool bRet = false;
        return bRet;

    }
    public bool IsCharge()
    {
        bool bRet = false;
        return bRet;
    }
    /// <summary>
    /// 入力で指定されている予約攻撃の有無を返す.
    /// </summary>
    public bool IsNextAtkExist()
    {
        // True when reserve entries remain at or past index mNextAtk, or when the current attack
        // parameter has repeat entries past mNowRepeat. For example, three reserves with mNextAtk
        // at 3 and no repeats left give false.
        return (
            mAtkReserveList.Count > mNextAtk ||
            (mCurrentAnim != null && mCurrentAnim.mNowAtkParam != null ?
            mCurrentAnim.mNowAtkParam.mRepeatList.Count > mCurrentAnim.mNowRepeat : false)
            );
    }
    public bool IsChargeEnd()
    {
        bool bRet = false;
        return bRet;
    }
    //------------------------------------------------- プレイヤー
    public void PlayerPosAdj(float time)
    {
        // Takes the networked target for this character's unique id.
        mRevPosition = mNet.GetPos_Id(mUniqueId);
        // 一定以上離れているなら位置補間しない
        if ((transform.position - mRevPosition ).magnitude >= 400|| time == 0)
        {
            if (mRevPosition.y != 0)
                transform.position = new Vector3(mRevPosition.x, transform.position.y, mRevPosition.z);
            else
                transform.position = mRevPosition;
            mInterpolationTime = 0;
            mInterpolationVec = Vector3.zero;
        }
        else
        {
            mInterpolationTime = time;
            // Interpolation step per time unit: a gap of (10,0,0) over time 5 gives (2,0,0).
            mInterpolationVec = (mRevPosition - this.transform.position) / time;
        }
    }
    /// <summary>
    /// Each call uses up AppFrame times fps from the remaining time and moves by the step scaled by
    /// the same amount. The call that takes the time to 0 or below places the character exactly on
    /// the target, so it doesn't overshoot.
    /// </summary>
    public void MovePlayerPosAdj()
    {
        if (mInterpolationTime <= 0)
            return;
        mInterpolationTime -= App.LocalSystem<AppSystem>.Instance.AppFrame * App.LocalSystem<AppSystem>.Instance.fps;
        if (mInterpolationTime <= 0)
        {
            transform.position = mRevPosition;
        }
        else
        {
            transform.position +=
                mInterpolationVec * (App.LocalSystem<AppSystem>.Instance.AppFrame * App.LocalSystem<AppSystem>.Instance.fps);
        }
    }
    /// <summary>
    /// ATK_UP turns frame from seconds into frames with fFixFps, adds 1 to coeff (0.2 becomes 1.2)
    /// and gives unlimited uses (-1). HP_RECOVERY turns coeff into a share of max life (0.1 with
    /// 500 gives 50) and allows one use, with frame left unscaled. Other types are stored as given
    /// with count -1. It always returns true.
    /// </summary>
    public bool GiveBuff(ChrParam.BuffElement.eBuffType type,float frame, float coeff)
    {
        int count = -1;

        switch (type)
        {
            case ChrParam.BuffElement.eBuffType.ATK_UP:
                frame *= App.LocalSystem<AppSystem>.Instance.fFixFps;
                coeff += 1.0f;
                count = -1;
                break;
            case ChrParam.BuffElement.eBuffType.HP_RECOVERY:
                coeff *= mStatus.mMaxLife;
                count = 1;
                break;
        }
        mStatus.mBuffList.Add(new ChrParam.BuffElement(type, frame, coeff, count));
        return true;
    }




    public bool GiveBuff(ChrParam.AbilityParam abilityParam,bool isPassive = true, int Count = -1, bool overRide = true)
    {

        // Any INVALID_STATE buff blocks all ability buffs. checkCount is false, so this check uses
        // up no counts, but it does refill mBuffDrawer.
        if (CheckBuff(ChrParam.BuffElement.eBuffType.INVALID_STATE, -1, null, null, null, true, false).Count != 0)
        {
            return false;
        }

        ChrParam.BuffElement buff = new ChrParam.BuffElement();
        buff.mBuffType = abilityParam.abilityType;

        // Positive times become frames through fFixFps. Zero or negative times are kept as they
        // are, and negative frames are never aged by UpdateBuff, so such buffs last until
        // something removes them.
        if (abilityParam.time > 0)
        {
            buff.mBuffFrame = abilityParam.time * App.LocalSystem<AppSystem>.Instance.fFixFps;
        }
        else
        {
            buff.mBuffFrame = abilityParam.time;
        }
        
        buff.mBuffCoeff = abilityParam.value;
        buff.mBuffCount = Count;
        if (!isPassive)
        {
            buff.mCardId = abilityParam.cardId;
        }
        buff.mAbilityParam = abilityParam;
        buff.mIsPassiveBuff = isPassive;
        // Attribute 0 or 4 matches any character. Any other value must equal this character's
        // material, or the buff is refused.
        if (abilityParam.targetAttribute != 0 && abilityParam.targetAttribute != 4 && abilityParam.targetAttribute != (int)mStatus.ChracterMaterial)
        {
            return false;
        }

        // For an active skill buff of a type already present, the entries CheckBuff just put in
        // mBuffDrawer are searched. Ones with the same card, skill category and enemy category get
        // the new duration and count and are marked overridden. In that case no new entry is added
        // and the method returns false.
        if(!isPassive && overRide)
        {
            if (CheckBuff(buff.mBuffType, -1, null, null, null, true, false).Count != 0)
            {
                bool overRideFlag = false;
                for (int i = 0; i < mStatus.mBuffDrawer.Count; i++)
                {
                    if (mStatus.mBuffDrawer[i].mCardId == buff.mCardId &&
                        mStatus.mBuffDrawer[i].mAbilityParam.skillCategory == buff.mAbilityParam.skillCategory &&
                        mStatus.mBuffDrawer[i].mAbilityParam.enemyCategory == buff.mAbilityParam.enemyCategory)
                    {
                        mStatus.mBuffDrawer[i].mBuffFrame = buff.mBuffFrame;
                        mStatus.mBuffDrawer[i].mBuffCount = buff.mBuffCount;
                        mStatus.mBuffDrawer[i].mOverRide = true;
                        overRideFlag = true;
                    }
                }
                if (overRideFlag)
                {
                    return false;
                }
            }
        }

        // Counts non-passive buffs, and among them the persistent ones with a negative frame.
        // Passive buffs never count toward the limit.
        int buffCnt = 0;
        int buffPersistenceCnt = 0;
        for (int i = 0; i < mStatus.mBuffList.Count; i++)
        {
            if (!mStatus.mBuffList[i].mIsPassiveBuff)
            {
                buffCnt++;
                if (mStatus.mBuffList[i].mBuffFrame < 0.0f)
                {
                    buffPersistenceCnt++;
                }
            }
        }

        int skillBuffLimit = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSkillBuffUpperLimit;

        // At most one buff is removed to make room. The first persistent skill buff goes when
        // persistent buffs alone reach the limit, otherwise the first timed skill buff goes when
        // all skill buffs reach it. For example, with limit 3, two persistent buffs and one timed
        // buff, the timed one is removed.
        if (buffPersistenceCnt >= skillBuffLimit)
        {
            Debug.Log("skillBuffPersistenceCnt Over Cnt");

            for (int i = 0; i < mStatus.mBuffList.Count; i++)
            {
                if (mStatus.mBuffList[i].mBuffFrame < 0.0f && !mStatus.mBuffList[i].mIsPassiveBuff)
                {
                    mStatus.mBuffList.Remove(mStatus.mBuffList[i]);
                    break;
                }
            }

        }
        else if (buffCnt >= skillBuffLimit)
        {
            Debug.Log("skillBuffCnt Over Cnt");

            for (int i = 0; i < mStatus.mBuffList.Count; i++)
            {
                if (mStatus.mBuffList[i].mBuffFrame >= 0.0f && !mStatus.mBuffList[i].mIsPassiveBuff)
                {

                    mStatus.mBuffList.Remove(mStatus.mBuffList[i]);
                    break;
                }
            }
        }
        mStatus.mBuffList.Add(buff);
        return true;

    }


    /// <summary>
    /// Returns mStatus.mBuffDrawer itself, so the next call with reset clears or changes what the
    /// caller holds, and reset false lets results from several calls pile up. An entry must match
    /// the type, then the self and enemy attributes (0 and 4 match anything), the enemy category
    /// and the skill category.
    /// </summary>
    public List<ChrParam.BuffElement> CheckBuff(ChrParam.BuffElement.eBuffType type,
                                                int owner = -1,
                                                CharacterCore selfCore = null,
                                                CharacterCore enemyCore = null,
                                                AtkCtrl atkCtrl = null,
                                                bool reset = true,
                                                bool checkCount = true)
    {
        if (reset)
        {
            mStatus.mBuffDrawer.Clear();
        }
        ChrParam.BuffElement b = null;
        for (int i = 0; i < mStatus.mBuffList.Count; ++i)
        {
            b = mStatus.mBuffList[i];
            bool isCurrentBuff = true;
            if (b.mBuffType != type)
            {
                isCurrentBuff = false;
                continue;
            }


            if (selfCore != null && b.mAbilityParam.targetAttribute != 0 && b.mAbilityParam.targetAttribute != 4 && b.mAbilityParam.targetAttribute != (int)selfCore.mStatus.ChracterMaterial)
            {
                isCurrentBuff = false;
                continue;
            }

            if (enemyCore != null && b.mAbilityParam.enemyAttribute != 0 && b.mAbilityParam.enemyAttribute != 4 && b.mAbilityParam.enemyAttribute != (int)enemyCore.mStatus.ChracterMaterial)
            {
                isCurrentBuff = false;
                continue;
            }


            if (enemyCore != null && b.mAbilityParam.enemyCategory != 0 && b.mAbilityParam.enemyCategory != enemyCore.CharacterInfoData.mCategory)
            {
                isCurrentBuff = false;
                continue;
            }

            if (atkCtrl != null && b.mAbilityParam.skillCategory != 0)
            {
                // ファイアバーストには□しかヒットしないけれど●スキルを同時に使った時に乗ってくるバグのFIX.
                // ○◇□や●◆■を同時に使っても通常の類型で上げたダメージがファイアバーストに反映されないように.
                if (b.mAbilityParam.skillCategory != atkCtrl.SkillCategory)
                {
                    isCurrentBuff = false;
                    continue;
                }
            }


            // A failed condition only marks the buff as not applying. The loop goes on, so a
            // limited count is still used up by this check.
            if (b.mAbilityParam.conditionId1 != 0)
            {
                bool bCheckAbilityCondition1 = true;
                bCheckAbilityCondition1 = checkAbilityCondition(b.mAbilityParam.conditionId1,b.mAbilityParam.conditionValue1,selfCore,enemyCore);

                if (!bCheckAbilityCondition1)
                {
                    isCurrentBuff = false;
                }
            }
            if (b.mAbilityParam.conditionId2 != 0)
            {
                bool bCheckAbilityCondition2 = true;
                bCheckAbilityCondition2 = checkAbilityCondition(b.mAbilityParam.conditionId2, b.mAbilityParam.conditionValue2, selfCore, enemyCore);

                if (!bCheckAbilityCondition2)
                {
                    isCurrentBuff = false;
                }
            }
            // Count -1 means unlimited. Other counts drop by one per check, and on reaching 0 they
            // are set to -999, which UpdateBuff removes. For example, a count of 2 applies twice
            // and is excluded from the third check on.
            if (checkCount && (b.mBuffCount != -1))
            {
                if (b.mBuffCount < 0)
                {
                    isCurrentBuff = false;
                }
                b.mBuffCount -= 1;
                if (b.mBuffCount <= 0)
                {
                    b.mBuffCount = -999;
                }
            }

            if (isCurrentBuff)
            {
                mStatus.mBuffDrawer.Add(b);
            }
        }
        return mStatus.mBuffDrawer;

    }
    /// <summary>
    /// Only condition 1, HP at or below a percentage, is evaluated, using a truncated percentage:
    /// life 49 of 100 gives 49, which passes for value 50. Unknown ids and a null selfCore always
    /// pass.
    /// </summary>
    public bool checkAbilityCondition(int conditionId, int value, CharacterCore selfCore, CharacterCore enemyCore)
    {
        bool bRet = true;
        // 自身のHPが○○パーセント以下
        if (conditionId == 1 && selfCore != null)
        {
            float fRate = (float)selfCore.mStatus.mLife / (float)selfCore.mStatus.mMaxLife;
            int iRate = (int)(fRate * 100);
            if (iRate > value)
            {
                bRet = false;
            }
        }
        return bRet;
    }

    /// <summary>
    /// While alive, timed buffs age and are removed when their frames run out or their count is
    /// spent (0, or below -1 such as -999). Persistent buffs are removed only by count. Removals
    /// are collected first and applied after the scan, so the loop index stays valid.
    /// </summary>
    public void UpdateBuff()
    {
        List<ChrParam.BuffElement> list = null;
        if (!isDead())
        {
            ChrParam.BuffElement b = null;
            for (int i = 0; i < mStatus.mBuffList.Count; ++i)
            {
                b = mStatus.mBuffList[i];
                if (b.mBuffFrame >= 0.0f)
                {
                    // Aging uses DeltaTime times fps, the same frame units GiveBuff creates with
                    // fFixFps.
                    b.mBuffFrame -= DeltaTime* App.LocalSystem<AppSystem>.Instance.fps;
                    if (b.mBuffFrame <= 0.0f)
                    {
                        if (list == null) list = new List<ChrParam.BuffElement>();
                        list.Add(b);
                    }
                    else if (b.mBuffCount == 0||b.mBuffCount < -1)
                    {
                        if (list == null) list = new List<ChrParam.BuffElement>();
                        list.Add(b);
                    }
                }
                else if (b.mBuffCount == 0 || b.mBuffCount < -1)
                {
                    if (list == null) list = new List<ChrParam.BuffElement>();
                    list.Add(b);
                }
            }

            if (list != null)
            {
                for (int i = 0; i < list.Count; ++i)
                {
                    mStatus.mBuffList.Remove(list[i]);
                }
            }
        }
        else
        {
            // On death all non-passive buffs are dropped, and passive ones stay. Stepping i back
            // after each removal keeps the next entry from being skipped.
            for (int i = 0; i < mStatus.mBuffList.Count; i++)
            {
                if (!mStatus.mBuffList[i].mIsPassiveBuff)
                {
                    mStatus.mBuffList.Remove(mStatus.mBuffList[i]);
                    i--;
                }
            }
        }
    }
    /// <summary>
    /// Removes every non-passive buff whether or not the character is alive, stepping the index
    /// back after each removal.
    /// </summary>
    public void ReleaseSkillBuff()
    {
        for (int i = 0; i < mStatus.mBuffList.Count; i++)
        {
            if (!mStatus.mBuffList[i].mIsPassiveBuff)
            {
                mStatus.mBuffList.Remove(mStatus.mBuffList[i]);
                i--;
            }
        }
    }

    /// <summary>
    /// The result is base times (1 + up/100 - down/100), floored at 0, times (upRate/100 ×
    /// downRate/100). For example, base 200 with up 20, down 10, upRate 100 and downRate 50 gives
    /// 200 × 1.1 × 0.5 = 110. With isMinValue, any result below 1, zero included, becomes 1.
    /// </summary>
    public float getResultBuffValue(float baseValue,int upValue ,int downValue ,int upRate ,int downRate, bool isMinValue = false)
    {
        float fRet = 0.0f;

        float normalValue = 1.0f;
        float powerCPUValue = normalValue + ((float)upValue / 100.0f) - ((float)downValue / 100.0f);

        if (powerCPUValue < 0.0f)
        {
            powerCPUValue = 0.0f;
        }

        float bonusRate = ((float)upRate / 100.0f) * ((float)downRate / 100.0f);

        fRet = baseValue * powerCPUValue * bonusRate;

        if(isMinValue && fRet < 1.0f)
        {
            fRet = 1.0f;
        }
        return fRet;
    }

    //------------------------------------------------------------------------------
    public void UpdateReserve()
    {
        // Input isn't processed until setup is done, and it is skipped while the synced pause is
        // active.
        if (!isLoadDone())
        {
            return;
        }
        // 入力のポーズを反映
        if (PadCore.GetSyncPause())
        {
            return;
        }

        // The pad's reverse state is updated before InputUpdate reads input.
        updatePadRev();
        InputUpdate();
    }

 }
