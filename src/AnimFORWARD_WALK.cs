/*
 * Plays a forward walk as start, loop and stop clips and finishes in the stand animation. Init can
 * jump ahead. If Owner.mbStartWalkLoop is set, it starts in the stop-waiting stage with the loop
 * clip playing. If mbStartWalkStop is set instead, it starts in the final check with the stop clip
 * playing. Each flag is cleared once used. In the loop stage a swipe starts the stop clip, stops
 * movement and applies pending hand changes tied to the end animation; the final check waits on a
 * fixed state name.
 */
using UnityEngine;

public class AnimFORWARD_WALK : AnimBase
{
    private string MotNameStart = string.Empty;
    private string MotNameLoop = string.Empty;
    private string MotNameStop = string.Empty;

    // エフェクトステップ
    public enum eEffectStep : int
    {
        FOOTSMOKE_R      = 0,   // 右足のホコリ
        FOOTSMOKE_L      = 1,   // 左足のホコリ
        END              = 2,
    }

    // ステップ
    private enum STEP : int
    {
        START               = 0,    // [開始]
        DASH_LOOP           = 1,    // [ダッシュループ]
        DASH_STOP           = 2,    // [ダッシュストップ]
        END_CHECK           = 3,    // [終了確認]
    }

    // 実行
    public override void Init()
    {
        base.Init();

        Utility.setFLAG( ref Owner.mAnmF, 0x41u );
        Utility.orFLAG ( ref Owner.mNotF, 0x1000000u );

        Owner.MOVE_STOP( true, true );   // 停止
		
		Owner.SetFrontVec( CharacterCore.eFightDistMode.SHORT, false );
		
        Owner.rollTarget(0.0f);

        // The walk part parameters are added to anim before it is set on the owner.
        ChrParam.AnimParam anim = new ChrParam.AnimParam( Owner.mStatus.Param.mWalkParam.mAnim );
        anim.SetPartsParam( Owner.mCmnAnimDirects.mCmnWalkAnmParam );

        MotNameStart     = CharacterCore.convMotNoToChr( Owner, CharacterCore.MOTNO_SEL.G1_WALK_START );
        MotNameLoop      = CharacterCore.convMotNoToChr( Owner, CharacterCore.MOTNO_SEL.G2_WALK_LOOP );
        MotNameStop      = CharacterCore.convMotNoToChr( Owner, CharacterCore.MOTNO_SEL.G3_WALK_STOP );

        Owner.mAnimParam.Set( anim );
        CmnAnimDirects.Substance cmn = null;
        if ( App.LocalSystem<EffectSystem>.Instance != null ) {
            cmn = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect( Owner.mCmnAnimDirects.mEftWalkFront.Name );
        }

        if ( cmn != null ) {
            Owner.mEffectParam.Set( cmn.mEftWalkFront );
        } else {
            Owner.mEffectParam.Set( Owner.mCmnAnimDirects.mEftWalkFront );
        }
        Owner.mAudioParam.Set( Owner.mCmnAnimDirects.mSndWalkFront );

        //リクエストを受け取ったときこれが立っていたら歩きループ、止まるモーションをいきなり開始出来る
        if ( Owner.mbStartWalkLoop ) {  
            // AnimStep is assigned directly, so Exec begins in DASH_STOP and neither START nor the
            // start clip ever runs.
            AnimStep = (int)STEP.DASH_STOP;

            Owner.mbStartWalkLoop = false;
            // Layer 0's current state is compared by short-name hash; if the loop clip is already
            // the current state it is left running instead of being started again.
            if ( Owner.keepAnimator.GetCurrentAnimatorStateInfo( 0 ).shortNameHash != Animator.StringToHash( MotNameLoop ) ) {
                startAnimator( MotNameLoop, 0.0f, CharacterCore.MOTNO_SEL.G2_WALK_LOOP );
            }
        } else if ( Owner.mbStartWalkStop ) {
            AnimStep = (int)STEP.END_CHECK;

            Owner.mbStartWalkStop = false;
            if ( Owner.keepAnimator.GetCurrentAnimatorStateInfo( 0 ).shortNameHash != Animator.StringToHash( MotNameStop ) ) {
                startAnimator( MotNameStop, 0.0f, CharacterCore.MOTNO_SEL.G3_WALK_STOP );
            }
            Owner.mAnimParam.NormalCancel = 1;               // アニメーションキャンセル可能
            Owner.MOVE_STOP( true, true );                     // 二段階目の減速中は抑制
            // Clearing the move request list here matches the stop setup that DASH_STOP would
            // otherwise do on a swipe.
            Owner.mAnimParam.MoveRequestList.Clear();       // 強制遷移で残ってしまうイレギュラー対策
        }

        setFrontVec();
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

                startAnimator( MotNameStart, 0.0f, CharacterCore.MOTNO_SEL.G1_WALK_START );
                setAnimatorSpeed( 1.0f );
                NextStep( AnimStep + 1 );

                break;

            case STEP.DASH_LOOP: // [ループ]
                // 指定した再生割合になったらモーションを遷移する。
                if ( isAnimatorEnd( MotNameStart ) ) {
                    startAnimator( MotNameLoop, 0.0f, CharacterCore.MOTNO_SEL.G2_WALK_LOOP );

                    NextStep( AnimStep + 1 );
                }
                break;

            case STEP.DASH_STOP: // [ダッシュストップ]
                Vector2 v;
                if ( Owner.isSwipeWorkInput( out v, true ) ) {
                    // The stop clip blends over 0.2, unlike the 0.0 used for the other walk clips.
                    startAnimator( MotNameStop, 0.2f, CharacterCore.MOTNO_SEL.G3_WALK_STOP );
                    Owner.mAnimParam.NormalCancel = 1;               // アニメーションキャンセル可能
                    Owner.MOVE_STOP( true, true );                     // 二段階目の減速中は抑制

                    NextStep( AnimStep + 1 );
                    // A hand request is applied only if it is not finished, its Frame is 0 or less
                    // and it has EndAnimStart set. Each one applied is marked Finish so it never
                    // runs twice. A request with Frame 5, or one without EndAnimStart, is skipped
                    // and left pending.
                    ChrParam.AnimParam pam = Owner.mAnimParam;
                    ChrParam.AnimParam.HandRequest req = null;
                    for ( int i = 0; i < pam.HandRequestList.Count; i++ ) {
                        req = pam.HandRequestList[ i ];
                        if ( req.Finish ) {  // 実行済み
                            continue;
                        }

                        if ( req.Frame > 0 ) {  // まだその時間になっていない
                            continue;
                        }

                        if ( req.EndAnimStart ) {      
                            if ( req.leftChange ) {
                                Owner.HANDL( req.leftHand );
                            }
                            if ( req.rightChange ) {
                                Owner.HANDR( req.rightHand );
                            }
                            req.Finish = true;         // 実行済みフラグ設定
                        }
                    }
                }
                break;

            case STEP.END_CHECK: // [終了確認]
                // The end check uses this literal state name with the extra true argument rather
                // than MotNameStop; the flag clear and stand request repeat while it returns true.
                if ( isAnimatorEnd( "mot_0003", true ) ) {
                    Utility.clrFLAG( ref Owner.mNotF, 0x1000000u );
                    
                    Owner.CHRATK_ENDANM( ChrDefine.eEND_ANIM.STAND );    // アニメーション終了：立ち待機
                }
                break;
        }
            
        // Runs on every frame that did not return early in START.
        setFrontVec();
    }

    public void setFrontVec()
    {
        Owner.SetFrontVec( CharacterCore.eFightDistMode.SHORT, false );
    }

    public override AnimBase.eANIMNO getAnimNo()
    {
        return eANIMNO.FORWARD_WALK;
    }
};
