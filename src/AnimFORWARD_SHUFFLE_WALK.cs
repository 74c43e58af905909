/*
 * Runs a sideways shuffle walk that follows the lever until a swipe input ends it in the stand
 * animation. Init resolves four motion names from their motion numbers, stops movement, faces the
 * short-range target and resets moveState to NONE. In the loop stage, entering either side range
 * of the lever restarts the side clip, sets the side speed and replaces the single foot effect
 * held in mEftObj. moveState keeps a held lever from restarting the clip every frame. Every Exec
 * that gets past START re-aims the front vector and rolls toward the target.
 */
using UnityEngine;

public class AnimFORWARD_SHUFFLE_WALK : AnimBase
{

    /// <summary>
    /// Holds at most one foot effect; any existing one is destroyed before a new one is requested,
    /// so switching sides does not stack effects.
    /// </summary>
    GameObject mEftObj = null;

    private string MotNameForward = string.Empty;
    private string MotNameBack = string.Empty;
    private string MotNameLeft = string.Empty;
    private string MotNameRight = string.Empty;
    /// <summary>
    /// Motion numbers are kept alongside the names because startAnimator takes both.
    /// </summary>
    private int motNoForward = CharacterCore.MOTNO_SEL.G20_SHUFFLE_F;
    private int motNoBack = CharacterCore.MOTNO_SEL.G21_SHUFFLE_B;
    private int motNoLeft = CharacterCore.MOTNO_SEL.G23_SHUFFLE_L;
    private int motNoRight = CharacterCore.MOTNO_SEL.G22_SHUFFLE_R;
    
    /// <summary>
    /// Starts at NONE, so the first lever push into either side range always starts a clip.
    /// </summary>
    private MOVE_STATE moveState = MOVE_STATE.NONE;

    private enum MOVE_STATE : int
    {
        NONE    = -1,
        FORWARD  = 0,
        BACK     = 1,
        LEFT     = 2,
        RIGHT    = 3,
    }

    // ステップ
    private enum STEP : int
    {
        START               = 0,    // [開始]
        DASH_LOOP           = 1,    // [ダッシュループ]
        END_CHECK           = 2,    // [終了確認]
    }

    // エフェクトステップ
    public enum eEffectStep : int
    {
        FOOTSMOKE_R      = 0,   // 右足のホコリ
        FOOTSMOKE_L      = 1,   // 左足のホコリ
        END              = 2,
    }

    // 実行
    public override void Init()
    {
        base.Init();

        Utility.setFLAG( ref Owner.mAnmF, 0x41u );
        Utility.setFLAG( ref Owner.mAn2F, 0x40u );
        Utility.orFLAG ( ref Owner.mNotF, 0x1000000u );

        Owner.MOVE_STOP( true, true );   // 停止
		
 		Owner.SetFrontVec( CharacterCore.eFightDistMode.SHORT, false );
		
        Owner.rollTarget(0.0f);

        // The owner's animation parameters receive a new AnimParam built from the walk animation
        // parameters.
        ChrParam.AnimParam anim = new ChrParam.AnimParam( Owner.mStatus.Param.mWalkParam.mAnim );

        MotNameForward     = CharacterCore.convMotNoToChr( Owner, motNoForward );
        MotNameBack        = CharacterCore.convMotNoToChr( Owner, motNoBack );
        MotNameLeft        = CharacterCore.convMotNoToChr( Owner, motNoLeft );
        MotNameRight       = CharacterCore.convMotNoToChr( Owner, motNoRight );

        Owner.mAnimParam.Set( anim );

        Owner.mAudioParam.Set( Owner.mCmnAnimDirects.mSndShuffleWalk );

        setFrontVec();

        Owner.mbChangeAnmRoll = true;
        moveState = MOVE_STATE.NONE;
    }

    // 実行
    public override void Exec()
    {
        base.Exec();
        
        Animator animator;
        switch ( (STEP)AnimStep ) {
            case STEP.START:    // [開始]
                animator = cachedAnimator;
                if ( animator == null ) {
                    return;
                }
                // Speed is reset to 1 and forward movement begins at mSlowWalkSpd before any side
                // clip is chosen.
                setAnimatorSpeed( 1.0f );

                Owner.MOVE_SET_FRONT(Owner.mStatus.Param.mSlowWalkSpd, 0);
                
                NextStep( AnimStep + 1 );
                break;

            case STEP.DASH_LOOP: // [ループ]
                // Blend used for every side switch in this stage.
                float blend = 0.1f;
                float lever = Owner.mInput.mLeverDirection;
                // A lever above 0 and up to 180 takes this branch, and a lever below -45 down to
                // -135 takes the next one. Any other value, such as 0 or -20, changes nothing, and
                // the current clip and effect keep running. For example, 90 lands here and -90
                // lands in the next branch.
                if ( lever > 0 && lever <= 180 ) {
                    // Because moveState is checked first, holding a lever of 90 for many frames
                    // starts the clip and effect only on the first of those frames.
                    if ( moveState != MOVE_STATE.RIGHT ) {
                        startAnimator( MotNameLeft, blend, motNoLeft );
                        Owner.MOVE_SET_FRONT( Owner.mStatus.Param.mSlowWalkSideSpd, 0 );
                        //足エフェクト
                        if ( mEftObj != null ) {
                            GameObject.Destroy( mEftObj );
                            mEftObj = null;
                        }
                        CmnAnimDirects.Substance right = null;
                        // The EffectSystem entry is used when one exists; otherwise the owner's
                        // own entry of the same kind is requested.
                        if ( App.LocalSystem<EffectSystem>.Instance != null ) {
                            right = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect( Owner.mCmnAnimDirects.mEftShuffleWalkRight.Name );
                        }
                        if ( right != null ) {
                            mEftObj = Owner.requestEftFromParam( right.mEftShuffleWalkRight );
                        } else {
                            mEftObj = Owner.requestEftFromParam( Owner.mCmnAnimDirects.mEftShuffleWalkRight );
                        }

                        moveState = MOVE_STATE.RIGHT;
                    }
                } else if ( lever < -45 && lever >= -135 ) {
                    if ( moveState != MOVE_STATE.LEFT ) {
                        startAnimator( MotNameRight, blend, motNoRight );
                        Owner.MOVE_SET_FRONT( Owner.mStatus.Param.mSlowWalkSideSpd, 0 );
                        //足エフェクト
                        if ( mEftObj != null ) {
                            GameObject.Destroy( mEftObj );
                            mEftObj = null;
                        }
                        CmnAnimDirects.Substance left = null;
                        if ( App.LocalSystem<EffectSystem>.Instance != null ) {
                            left = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect( Owner.mCmnAnimDirects.mEftShuffleWalkLeft.Name );
                        }
                        if ( left != null ) {
                            mEftObj = Owner.requestEftFromParam( left.mEftShuffleWalkLeft );
                        } else {
                            mEftObj = Owner.requestEftFromParam( Owner.mCmnAnimDirects.mEftShuffleWalkLeft );
                        }

                        moveState = MOVE_STATE.LEFT;
                    }
                }

                Vector2 v;
                // The swipe test runs on every loop frame whatever the lever does. On success,
                // movement stops, a normal cancel is allowed and the stage moves on to END_CHECK.
                if ( Owner.isSwipeWorkInput( out v, true ) ) {
                    Owner.mAnimParam.NormalCancel = 1;               // アニメーションキャンセル可能
                    Owner.MOVE_STOP(true, true);                     // 二段階目の減速中は抑制
                    NextStep( AnimStep + 1 );
                }
                break;

            case STEP.END_CHECK: // [終了確認]
                // END_CHECK does not wait for any clip; the flag is cleared and the stand end is
                // requested on the first Exec in this stage.
                Utility.clrFLAG( ref Owner.mNotF, 0x1000000u );
                
                Owner.CHRATK_ENDANM( ChrDefine.eEND_ANIM.STAND );    // アニメーション終了：立ち待機
                
                break;
        }

        // These run after the switch on every frame that did not return early in START.
        setFrontVec();
        Owner.rollTarget(0.0f);
    }

    /// <summary>
    /// Also called from Init, so the front vector is set before the first Exec.
    /// </summary>
    public void setFrontVec()
    {
        Owner.SetFrontVec( CharacterCore.eFightDistMode.SHORT, false );
    }

    public override AnimBase.eANIMNO getAnimNo()
    {
        return eANIMNO.FORWARD_SHUFFLE_WALK;
    }
};
