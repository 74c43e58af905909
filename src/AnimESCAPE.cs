/*
 * Plays a two-clip ground step (step, then step end) and finishes in the stand animation. Init
 * stops movement, loads the dash animation parameters and resolves both motions from their motion
 * numbers. For the front-step effect it uses the EffectSystem entry when there is one, otherwise
 * the owner's own entry. Exec starts the first clip once an animator is cached and switches to the
 * end clip when the first one finishes. Each frame after START it clears bit 0x4000 of mNotF once
 * AnimFramePass reaches mDashNoAttackFrame.
 */
using UnityEngine;

public class AnimESCAPE : AnimBase
{
	private string MotNameStart = string.Empty;
	private string MotName = string.Empty;
	private string MotNameEnd = string.Empty;
    
    // ステップ
    private enum STEP : int
    {
        START               = 0,    // [開始]
        STEP_END            = 1,    // [ステップエンド]
        END_CHECK           = 2,    // [終了確認]
    }
    
    // 実行
    public override void Init()
    {
        base.Init();
        
        Utility.setFLAG( ref Owner.mAnmF, 0x80000000u );
        Utility.orFLAG ( ref Owner.mNotF, 0x4000u );
        
        Owner.MOVE_STOP( true, true );   // 停止
        
        Owner.mAnimParam.Set( Owner.mStatus.Param.mDashAnim );
        Owner.mAnimParam.SetPartsParam( Owner.mCmnAnimDirects.mCmnStepAnmParam );

        MotNameStart = CharacterCore.convMotNoToChr( Owner, CharacterCore.MOTNO_SEL.G15_STEP );
        MotNameEnd   = CharacterCore.convMotNoToChr( Owner, CharacterCore.MOTNO_SEL.G16_STEP_END );

        // The lookup uses the name of the owner's own entry; if there is no EffectSystem instance
        // or it returns null, the owner's mEftStepFront is set instead.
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
    }
    
    // 実行
    public override void Exec()
    {
        base.Exec();
        
        switch ( (STEP)AnimStep ) {
            case STEP.START:    // [開始]
                Animator animator = cachedAnimator;
                if ( animator == null ) {
                    return;
                }

                // The motion number is passed together with the name, with a blend of 0.
                startAnimator( MotNameStart, 0.0f, CharacterCore.MOTNO_SEL.G15_STEP );
                
                NextStep( AnimStep + 1 );
                break;
            case STEP.STEP_END: // [ステップエンド]
                // 指定した再生割合になったらモーションを遷移する。
                if ( isAnimatorEnd( MotNameStart ) ) {
                    startAnimator( MotNameEnd, 0.0f, CharacterCore.MOTNO_SEL.G16_STEP_END );
                    
                    NextStep( AnimStep + 1 );
                }
                break;
            case STEP.END_CHECK: // [終了確認]
                // Clearing the flag and requesting the stand end run on each frame that finds the
                // end clip finished, since AnimStep is not advanced here.
                if ( isAnimatorEnd( MotNameEnd ) ) {
                    Utility.clrFLAG( ref Owner.mNotF, 0x1000000u );

                    Owner.CHRATK_ENDANM( ChrDefine.eEND_ANIM.STAND );    // アニメーション終了：立ち待機
                }
                break;
        }
        
        // Unlike the air dash this uses >=, so a window of 8 clears the bit when AnimFramePass
        // reaches 8; frames where START returns early never get here.
        if ( AnimFramePass >= Owner.mStatus.Param.mDashNoAttackFrame ) {
            Utility.clrFLAG( ref Owner.mNotF, 0x4000u );    // ロック取る
        }
    }
    
    public override AnimBase.eANIMNO getAnimNo()
    {
        return eANIMNO.ESCAPE;
    }
};
