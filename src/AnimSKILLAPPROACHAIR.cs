/*
 * Air version of the skill approach, with the same control flow as the ground one. It uses its own
 * flag value, the air step motion, the air approach effect and audio, and the air step part
 * parameters. Init calls startSKillAprroach. Exec polls execSKillAprroach every frame after START,
 * stopping movement and requesting AnimSKILL_BASE whenever it returns true.
 */
using UnityEngine;

public class AnimSKILLAPPROACHAIR : AnimBase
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
        
        Utility.setFLAG( ref Owner.mAnmF, 0x82000820u );
        Utility.orFLAG ( ref Owner.mNotF, 0x4000u );
        
        // Movement is stopped before startSKillAprroach is called.
        Owner.MOVE_STOP( true, true );   // 停止

        Owner.startSKillAprroach();

        MotNameStart = CharacterCore.convMotNoToChr( Owner, CharacterCore.MOTNO_SEL.G18_STEP_AIR );
        
        CmnAnimDirects.Substance cmn = null;
        if ( App.LocalSystem<EffectSystem>.Instance != null ) {
            cmn = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect( Owner.mCmnAnimDirects.mEftApproachAir.Name );
        }
        if ( cmn != null ) {
            Owner.mEffectParam.Set( cmn.mEftApproachAir );
        } else {
            Owner.mEffectParam.Set( Owner.mCmnAnimDirects.mEftApproachAir );
        }

        Owner.mAudioParam.Set( Owner.mCmnAnimDirects.mSndApproachAir );
        
        Owner.mAnimParam.SetPartsParam( Owner.mCmnAnimDirects.mCmnAirStepAnmParam );
    }
    
    // 実行
    public override void Exec()
    {
        base.Exec();
        // The target roll comes before the switch, so it also runs on frames where START returns
        // early.
        Owner.rollTarget(0.0f);

        switch ( (STEP)AnimStep ) {
            case STEP.START: // [開始]
                Animator animator = cachedAnimator;
                if ( animator == null ) {
                    return;
                }
                // The motion number passed here is a literal, not the MOTNO_SEL constant used to
                // resolve MotNameStart.
                startAnimator( MotNameStart, 0.0f, 2016 );
                
                NextStep( AnimStep + 1 );
                break;
                
            case STEP.STEP_END: // [ステップエンド]
                // Movement is stopped on every frame of this stage; the request repeats on each
                // frame execSKillAprroach returns true.
                Owner.MOVE_STOP(true, true); //停止対策

                if ( Owner.execSKillAprroach() ) {
                    Owner.animReq( "AnimSKILL_BASE" );
                } 
                break;
        }
    }
    
    public override AnimBase.eANIMNO getAnimNo()
    {
        return eANIMNO.SKILLAPPROACHAIR;
    }
};
