/*
 * Runs the ground approach before a skill. Init stops movement, calls startSKillAprroach, resolves
 * the step motion and sets the approach effect, audio and step part parameters. Exec rolls toward
 * the target every frame and starts the step clip once an animator is cached. After that, every
 * frame it stops movement and requests AnimSKILL_BASE whenever execSKillAprroach returns true.
 */
using UnityEngine;

public class AnimSKILLAPPROACH : AnimBase
{
	private string MotNameStart = string.Empty;

    // ステップ
    private enum STEP : int
    {
        START          = 0,   // [開始]
		STEP_END       = 1,   // [ステップエンド]
        END_CHECK      = 2,   // [終了確認]
    }
    
    // 実行
    public override void Init()
    {
        base.Init();
        
        Utility.setFLAG( ref Owner.mAnmF, 0x82000000u );
        Utility.orFLAG ( ref Owner.mNotF, 0x4000u );
        
        // Movement is stopped before startSKillAprroach is called.
        Owner.MOVE_STOP( true, true );   // 停止
        
        //受付時間
        Owner.startSKillAprroach(); 

        MotNameStart = CharacterCore.convMotNoToChr( Owner, CharacterCore.MOTNO_SEL.G15_STEP );
        
        CmnAnimDirects.Substance cmn = null;
        if ( App.LocalSystem<EffectSystem>.Instance != null ) {
            cmn = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect( Owner.mCmnAnimDirects.mEftApproach.Name );
        }
        if ( cmn != null ) {
            Owner.mEffectParam.Set( cmn.mEftApproach );
        } else {
            Owner.mEffectParam.Set( Owner.mCmnAnimDirects.mEftApproach );
        }

        Owner.mAudioParam.Set( Owner.mCmnAnimDirects.mSndApproach );

        Owner.mAnimParam.SetPartsParam( Owner.mCmnAnimDirects.mCmnStepAnmParam );
    }
    
    // 実行
    public override void Exec()
    {
        base.Exec();
        // rollTarget runs before the stage switch, so it also runs on frames where START returns
        // for lack of an animator.
        Owner.rollTarget(0.0f);

        switch ( (STEP)AnimStep ) {
            case STEP.START: // [開始]
                Animator animator = cachedAnimator;
                if ( animator == null ) {
                    return;
                }
                startAnimator( MotNameStart, 0.0f, CharacterCore.MOTNO_SEL.G15_STEP );
                
                NextStep( AnimStep + 1 );
                break;
                
            case STEP.STEP_END: // [ステップエンド]
                // Movement is stopped on every frame of this stage, not just once.
                Owner.MOVE_STOP(true, true); //停止対策

                // No clip end is checked; the move to the skill depends only on execSKillAprroach,
                // and the request repeats on every frame it returns true.
                if ( Owner.execSKillAprroach() ) {
                    Owner.animReq( "AnimSKILL_BASE" );
                } 
                break;
        }
    }
    
    public override AnimBase.eANIMNO getAnimNo()
    {
        return eANIMNO.SKILLAPPROACH;
    }
};
