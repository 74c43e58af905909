/*
 * Plays a forward step as start, body and end clips and finishes in the stand animation. Init
 * stops movement, rolls toward the target, faces it in BOTH mode, loads the walk animation
 * parameters and picks the front-step effect from EffectSystem or the owner's fallback. Exec moves
 * on one stage per finished clip, but the switch from body to end clip also needs a swipe input in
 * that same frame. After the stage switch, each frame caps forward speed at the walk maximum and
 * re-aims the front vector in SHORT mode.
 */
using UnityEngine;

public class AnimFORWARD_STEP : AnimBase
{
	private string MotNameStart = string.Empty;
	private string MotName = string.Empty;
	private string MotNameEnd = string.Empty;
    
    // ステップ
    private enum STEP : int
    {
        START          = 0,   // [開始]
		STEP           = 1,   // [ステップ]
        STEP_END       = 2,   // [ステップエンド]
        END_CHECK      = 3,   // [終了確認]
    }
    
    // 実行
    public override void Init()
    {
        base.Init();
        
        Utility.setFLAG( ref Owner.mAnmF, 0x141u );
        Utility.orFLAG ( ref Owner.mNotF, 0x2084000u );
        
        Owner.MOVE_STOP( true, true );   // 停止
		
		Owner.rollTarget(0.0f);
		
		// Init aims with BOTH and true, while each Exec afterwards uses SHORT and false.
		Owner.SetFrontVec( CharacterCore.eFightDistMode.BOTH, true );
		
        Owner.mAnimParam.Set( Owner.mStatus.Param.mWalkParam.mAnim );

        MotNameStart = CharacterCore.convMotNameToChr(Owner, "0020_step_f_start");
        MotName = CharacterCore.convMotNameToChr(Owner, "0021_step_f");
        MotNameEnd = CharacterCore.convMotNameToChr(Owner, "0022_step_f_end");

        CmnAnimDirects.Substance cmn = null;
        if ( App.LocalSystem<EffectSystem>.Instance != null ) {
            cmn = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect( Owner.mCmnAnimDirects.mEftStepFront.Name );
        }
        if ( cmn != null ) {
            Owner.mEffectParam.Set( cmn.mEftStepFront );
        } else {
            Owner.mEffectParam.Set( Owner.mCmnAnimDirects.mEftStepFront );
        }

        Owner.mAudioParam.Set( Owner.mCmnAnimDirects.mSndStepFront );

        Owner.mAnimParam.SetPartsParam( Owner.mCmnAnimDirects.mCmnStepAnmParam );
    }
    
    // 実行
    public override void Exec()
    {
        base.Exec();
        
        switch ( (STEP)AnimStep ) {
			case STEP.START:
				Animator animator = cachedAnimator;
				if ( animator == null ) {
					return;
				}

                startAnimator( MotNameStart );
				
				NextStep( AnimStep + 1 );
				break;

			case STEP.STEP:
                if ( isAnimatorEnd(MotNameStart) )
                {
                    startAnimator( MotName );

					NextStep( AnimStep + 1 );
				}
				break;
				
            case STEP.STEP_END: // [ステップエンド]
                Vector2 v;
                // Both tests must pass in one frame: a swipe while the body clip is still playing,
                // or a finished body clip with no swipe, keeps the step in this stage.
                if ( Owner.isSwipeWorkInput( out v, true ) ) {
                    if ( isAnimatorEnd( MotName ) ) {
                        startAnimator( MotNameEnd );
                        
                        NextStep( AnimStep + 1 );
                    }
                }
                break;
            case STEP.END_CHECK: // [終了確認]
                // AnimStep is not advanced here, so the flag clear and the stand request repeat on
                // each frame that finds the end clip finished.
                if ( isAnimatorEnd( MotNameEnd ) ) {
                    Utility.clrFLAG( ref Owner.mNotF, 0x3000000u );
                    
                    Owner.CHRATK_ENDANM( ChrDefine.eEND_ANIM.STAND );    // アニメーション終了：立ち待機
                }
                break;
        }
            
        // spdper scales the cap; at 1.0 the limit is mSpdMax itself. With mSpdMax 3 and mFSpd 3.4,
        // speed becomes 3 and acceleration 0; with mFSpd 2.9, nothing changes.
        float spdper = 1.0f;
 
        if ( Owner.mFSpd >= Owner.mStatus.Param.mWalkParam.mSpdMax * spdper ) {    // [修正防止, 20130205]アニメーション遷移前に止まってしまうためここで強制的に加速を止める。
            Owner.mFSpd = Owner.mStatus.Param.mWalkParam.mSpdMax * spdper;
            Owner.mFAcl = 0.0f;
        }

        // This runs on every frame that did not return early in START.
        Owner.SetFrontVec( CharacterCore.eFightDistMode.SHORT, false );				
    }

    public override AnimBase.eANIMNO getAnimNo()
    {
        return eANIMNO.FORWARD_STEP;
    }
};
