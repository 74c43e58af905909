/*
 * Plays a forward air dash as three clips (start, loop, end) and then requests AnimFALL. Init
 * calls SetFrontVec first, then reads Owner.FightDistMode to choose long-range or normal
 * parameters, gravity and motion names. It also raises the dash and jump counters and sets the
 * effect, audio and part parameters. Exec moves AnimStep forward one stage each time the previous
 * clip reports its end. Each frame it also clears bit 0x4000 of mNotF once the elapsed frames pass
 * the no-attack window for the current distance mode.
 */
using UnityEngine;

public class AnimAIR_FORWARDDASH : AnimBase
{
    private string MotNameStart = string.Empty;
    private string MotName = string.Empty;
    private string MotNameEnd = string.Empty;
    
    // ステップ
    private enum STEP : int
    {
        START               = 0,    // [開始]
        LOOP                = 1,    // [ループ]
        END                 = 2,    // [終了]
        ENDCHECK            = 3,    // [終了確認]
        REQWAIT             = 4,    // [終了待機]
    }
    
    // 実行
    public override void Init()
    {
        base.Init();
        
        Utility.setFLAG( ref Owner.mAnmF, 0x120u );
        Utility.orFLAG ( ref Owner.mNotF, 0x2004000u );
        
        Owner.MOVE_STOP_ALL( true, true );    // 停止
        
        // SetFrontVec runs before the mode check below, so the branch reads FightDistMode as it
        // stands after this call, not as it was on entry.
        Owner.SetFrontVec( CharacterCore.eFightDistMode.LONG, true );

        if ( Owner.FightDistMode == CharacterCore.eFightDistMode.LONG ) {
            Owner.mAnimParam.Set( Owner.mStatus.Param.mLongAirDashAnim );
            Owner.mYAclOrder = Owner.mStatus.Param.mJumpParam.mLongDoubleJumpMove.Gravity;
            
            MotNameStart     = CharacterCore.convMotNameToChr( Owner, "0084_step_air_longrange_f_start" );
            MotName          = CharacterCore.convMotNameToChr( Owner, "0085_step_air_longrange_f" );
            MotNameEnd       = CharacterCore.convMotNameToChr( Owner, "0086_step_air_longrange_f_end" );
        }
        else {
            Owner.mAnimParam.Set( Owner.mStatus.Param.mAirDashAnim );
            Owner.mYAclOrder = Owner.mStatus.Param.mJumpParam.mDoubleJumpMove.Gravity;
            
            MotNameStart     = CharacterCore.convMotNameToChr( Owner, "0040_step_air_f_start" );
            MotName          = CharacterCore.convMotNameToChr( Owner, "0041_step_air_f" );
            MotNameEnd       = CharacterCore.convMotNameToChr( Owner, "0042_step_air_f_end" );
        }
        
        // Both counters go up once per Init and are never lowered in this class.
        Owner.mAirDashCount++;   // ダッシュ回数を加算
        Owner.mJumpCount++;      // ジャンプ回数を加算 ( 空中回避が微妙にならないように追加 )

        Owner.CHREFFECT_SET( "J66", false );    // [見栄え強化修正, 20130124]

        Owner.CHRAUDIO_SET( "J66" );

        Owner.mAnimParam.SetPartsParam( Owner.mCmnAnimDirects.mCmnAirStepAnmParam );
    }
    
    // 実行
    public override void Exec()
    {
        base.Exec();
        
        switch ( (STEP)AnimStep ) {
            case STEP.START:    // [開始]
                // With no cached animator, Exec returns here before the no-attack check at the
                // end, so START is retried next frame and bit 0x4000 stays set meanwhile.
                Animator animator = cachedAnimator;
                if ( animator == null ) {
                    return;
                }
                
                startAnimator( MotNameStart );
                
                NextStep( AnimStep + 1 );
                break;
            case STEP.LOOP:     // [ループ]
                // Each stage polls the clip started by the stage before it; nothing advances until
                // isAnimatorEnd returns true for that clip.
                if ( isAnimatorEnd( MotNameStart ) ) {
                    startAnimator( MotName );
                    NextStep( AnimStep + 1 );
                }
                break;
            case STEP.END:      // [終了]
                if ( isAnimatorEnd( MotName ) ) {
                    startAnimator( MotNameEnd );
                    NextStep( AnimStep + 1 );
                }
                break;
            case STEP.ENDCHECK: // [終了確認]
                if ( isAnimatorEnd( MotNameEnd ) ) {
                    // AnimStep is not changed here, so animReq is issued again on every Exec that
                    // still finds the end clip finished while this animation is running.
                    Owner.animReq( "AnimFALL" );
                }
                break;
            case STEP.REQWAIT:  // [終了待機]
                break;
        }
        
        // The test is strictly greater: with a no-attack window of 10, the bit stays set while
        // AnimFramePass is 10 and is cleared once it exceeds 10, then cleared again each later
        // frame.
        if ( Owner.FightDistMode == CharacterCore.eFightDistMode.LONG ) {
            if ( AnimFramePass > Owner.mStatus.Param.mLongAirDashNoAttackFrame ) {
                Utility.clrFLAG( ref Owner.mNotF, 0x4000u );
            }
        }
        else {
            if ( AnimFramePass > Owner.mStatus.Param.mAirDashNoAttackFrame ) {
                Utility.clrFLAG( ref Owner.mNotF, 0x4000u );
            }
        }
    }
    
    public override AnimBase.eANIMNO getAnimNo()
    {
        return eANIMNO.AIR_FORWARDDASH;
    }
};
