/*
 * Drives Animator layer weights and delayed animation requests. AnimLayerCtrl keeps one Controller
 * per registered layer: startLayerAnimator plays a state and sets a weight step. Its update, which
 * needs SettingAnimator called first, ramps the weight, switches to a fade-out step after a
 * countdown and resets the layer below zero. AnimReserveCtrl holds one pending animation for its
 * owner, cancels it on certain owner states, and otherwise requests it when its countdown expires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animation制御クラス
/// </summary>
public class AnimLayerCtrl
{
    /// <summary>
    /// Per-layer state. mIndex is the Animator layer index and mWeightProg is the weight added each
    /// update. mWeightProgReserve is the fade-out step swapped in when the mFrame countdown ends,
    /// and mFlag holds CTRLF bits.
    /// </summary>
    public class Controller
    {
        public string mName = string.Empty;
        public int    mIndex = -1;
        public bool   mEnable;
        public uint   mFlag;
        public float  mFrame = -1f;

        public float  mWeightProg;
        public float  mWeightProgReserve;

        public Controller() {}
    }

    public struct CTRLF
    {
        public const uint FRAMESWITCH = 0x00000001;
    }

    public Animator                 mAnimator;                          // LayerControll用

    public List<AnimLayerCtrl.Controller> mController = new List<AnimLayerCtrl.Controller>();

    public AnimLayerCtrl() {}

    public void SettingAnimator(Animator animator)
    {
        mAnimator = animator;
    }

    /// <summary>
    /// Appends a controller without checking for duplicates. startLayerAnimator starts every
    /// controller whose name matches, so registering one name twice drives both entries.
    /// </summary>
    public void SettingController(int index, string layerName)
    {
        this.mController.Add(new Controller());
        AnimLayerCtrl.Controller anim = this.mController[this.mController.Count - 1];
        anim.mIndex = index;
        anim.mName  = layerName;
    }

    public void update(float delta)
    {
        for (int n = 0; n < this.mController.Count; ++n)
        {
            this.updateController(n, delta);
        }
    }

    private void updateController(int index, float delta)
    {
        AnimLayerCtrl.Controller anim = this.mController[index];
        if (!anim.mEnable)
        {
            return;
        }

        // nowWeight is the unclamped sum; only the value written to the Animator is clamped to
        // 0..1, so the reset test below still sees an undershoot. Example: weight 0.02 with step
        // -0.05 gives -0.03, the layer is set to 0 and the controller resets.
        float nowWeight = this.mAnimator.GetLayerWeight(anim.mIndex) + anim.mWeightProg;
        this.mAnimator.SetLayerWeight(anim.mIndex, Mathf.Clamp(nowWeight, 0f, 1f));

        if (Utility.tstFLAG(anim.mFlag, CTRLF.FRAMESWITCH))
        {
            // The countdown is tested before it is decremented, so the switch happens on the
            // update after mFrame drops below 0.0001. The new step affects the weight only from
            // the following update.
            if (anim.mFrame < 0.0001f)
            {
                anim.mWeightProg = anim.mWeightProgReserve;
                Utility.clrFLAG(ref anim.mFlag, CTRLF.FRAMESWITCH);
            }
            anim.mFrame -= delta;
        }

        if (nowWeight < 0f)
        {
            anim.mEnable           = false;
            anim.mFlag             = 0;
            anim.mWeightProg       = 0f;
            anim.mWeightProgReserve= 0f;
            anim.mFrame            = -1f;
        }
    }

    /// <summary>
    /// Restarts every controller named layerName: the state is played on its layer with a
    /// zero-length cross-fade, and the fade-in step, fade-out step and countdown are stored for
    /// updateController.
    /// </summary>
    public void startLayerAnimator(string layerName, string playName, uint flag, float completion, float reserveFrame, float reserveCompletion)
    {
        for (int n = 0; n < this.mController.Count; ++n)
        {
            AnimLayerCtrl.Controller work = this.mController[n];
            if (work.mName.Equals(layerName))
            {
                this.mAnimator.CrossFadeInFixedTime(playName, 0f, work.mIndex);
                work.mEnable              = true;
                work.mFlag                = flag;
                // The step is 1/(completion × fps/30). Example: completion 10 at fps 60 gives 1/20
                // = 0.05, reaching full weight after 20 updates. A completion of 0 gives an
                // infinite step, which the clamp turns into an immediate jump to 1.
                work.mWeightProg          = 1f                / (completion         * (App.LocalSystem<AppSystem>.Instance.fps / 30f));
                work.mWeightProgReserve   = -1f               / (reserveCompletion  * (App.LocalSystem<AppSystem>.Instance.fps / 30f));
                work.mFrame               = reserveFrame;
            }
        }
    }
}

/// <summary>
/// 予約ロジック
/// </summary>
public class AnimReserveCtrl
{
    private CharacterCore   mOwner;

    /// <summary>
    /// True from ReserveAnim until update plays or discards the reservation; the name and frame
    /// fields only matter while it is set.
    /// </summary>
    private bool            mbReserve;
    private string          mReserveAnimName = string.Empty;
    private string          mReserveAnimName_Air = string.Empty;
    private float           mReserveFrame = -1f;

    public AnimReserveCtrl(CharacterCore owner)
    {
        mOwner = owner;
    }

    public bool isReserve
    {
        get {
            return this.mbReserve;
        }
    }

    /// <summary>
    /// Discards the reservation at once if the owner is in fly-away or grapple damage; otherwise
    /// counts mReserveFrame down and, once it goes negative, consumes the reservation exactly once.
    /// </summary>
    public void update(float delta)
    {
        if (this.mbReserve)
        {
            if (Utility.tstFLAG(mOwner.mAnmF, CharacterCore.ANMF.DAMAGE_FLYAWAY_ALL | CharacterCore.ANMF.DAMAGE_GRAPPLE))
            {
                this.mbReserve           = false;
                this.mReserveAnimName    = string.Empty;
                this.mReserveAnimName_Air= string.Empty;
                this.mReserveFrame       = -1f;
                return;
            }
            this.mReserveFrame         -= delta;
            if (this.mReserveFrame < 0f)
            {
                // The ground or air name is chosen by the owner's AIR flag when the countdown
                // expires, not when it was reserved.
                string animName = Utility.tstFLAG(mOwner.mPrgF, CharacterCore.PRGF.AIR) ? mReserveAnimName_Air : mReserveAnimName;
                // An owner already in an ATTACK_S or ATTACK_SPECIAL state drops the reservation
                // instead of being interrupted by it.
                if (Utility.tstFLAG(mOwner.mAnmF, CharacterCore.ANMF.ATTACK_S | CharacterCore.ANMF.ATTACK_SPECIAL))
                {
                    this.mbReserve           = false;
                    this.mReserveAnimName    = string.Empty;
                    this.mReserveAnimName_Air= string.Empty;
                    this.mReserveFrame       = -1f;
                }
                else if (Utility.tstFLAG(mOwner.mAnmF, CharacterCore.ANMF.DAMAGE_FLYAWAY_ALL | CharacterCore.ANMF.DAMAGE_GRAPPLE))
                {
                    this.mbReserve           = false;
                    this.mReserveAnimName    = string.Empty;
                    this.mReserveAnimName_Air= string.Empty;
                    this.mReserveFrame       = -1f;
                }
                else
                {
                    mOwner.animReq(animName, false, false);
                    this.mbReserve           = false;
                    this.mReserveAnimName    = string.Empty; 
                    this.mReserveAnimName_Air= string.Empty;
                    this.mReserveFrame       = -1f;
                }
            }
        }
    }

    /// <summary>
    /// Overwrites any pending reservation. A frame of 0 or below fires on the next update with a
    /// positive delta.
    /// </summary>
    public void ReserveAnim(string animName, string animName_Air, float frame)
    {
        this.mbReserve          = true;
        this.mReserveAnimName   = animName;
        this.mReserveAnimName_Air = animName_Air;
        this.mReserveFrame      = frame;
    }
}
