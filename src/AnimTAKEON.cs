/*
 * Plays a single take-on clip and then chooses what follows. Init stops all movement and starts a
 * stiffness watch, and it drops bit 0x10000000 from mAnmF when mStiffTakeOn is below 0.0001. It
 * also sets the take-on audio and effect and resolves motion 8 from the common or the character
 * table, depending on isJumpCmn. When the clip ends, Exec asks anmUpdateIdleTurn for an animation
 * number and requests that animation by its enum name. On -1 it re-requests AnimReqName after
 * setting a 0.3 blend frame.
 */
using UnityEngine;

public class AnimTAKEON : AnimBase
{
    private string MotName = string.Empty;
    
    // ステップ
    private enum STEP : int
    {
        START = 0,  // [開始]
        END,        // [終了待ち]
    }

    // 実行
    public override void Init()
    {
        base.Init();

        Utility.setFLAG( ref Owner.mAnmF, 0x10000001u );
        Utility.orFLAG ( ref Owner.mNotF, 0x1000000u );

        Owner.MOVE_STOP_ALL( true, true );    // 停止

        Owner.CHRWAIT_SET_STIFFWATCH( ChrDefine.eSTIFF.TAKEON );

        // mStiffTakeOn 0.00005 clears the bit, while 0.001 keeps it set.
        if ( Owner.mStiffTakeOn < 0.0001f ) {   // レイヤーつなげのために必要だけど値がないと駄目みたい
            Utility.clrFLAG( ref Owner.mAnmF, 0x10000000u );
        }

        Owner.mAudioParam.Set( Owner.mCmnAnimDirects.mSndTakeon );

        CmnAnimDirects.Substance cmn = null;
        if ( App.LocalSystem<EffectSystem>.Instance != null ) {
            cmn = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect( Owner.mCmnAnimDirects.mEftTakeon.Name );
        }
        if ( cmn != null ) {
            Owner.mEffectParam.Set( cmn.mEftTakeon );
        }
        else {
            Owner.mEffectParam.Set( Owner.mCmnAnimDirects.mEftTakeon );
        }

        // The same motion number 8 is resolved from the common table or the character table, and 8
        // is also passed to startAnimator.
        if ( Owner.mCmnAnimDirects.mCmnMotionParam.isJumpCmn ) {
            MotName = CharacterCore.convMotNoToChrCmn( Owner, 8 );
        }
        else {
            MotName = CharacterCore.convMotNoToChr( Owner, 8 );
        }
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

                startAnimator( MotName, 0.0f, 8 );

                NextStep( AnimStep + 1 );
                break;
            case STEP.END:      // [終了待ち]
                if ( isAnimatorEnd( MotName ) ) {
                    int no = Owner.anmUpdateIdleTurn();
                    // Any value other than -1 is cast to eANIMNO and its enum name becomes the
                    // request string; a value equal to eANIMNO.TAKEON would request "TAKEON".
                    if ( no != -1 ) {
                        eANIMNO eAnim = (eANIMNO)no;
                        Owner.animReq( eAnim.ToString() );
                    }
                    else {
                        // The blend frame is set just before this request only, not on the branch
                        // above.
                        Owner.MotHokanFrame = 0.3f;
                        Owner.animReq( AnimReqName, false );
                    }
                }
                break;
        }
    }

    public override AnimBase.eANIMNO getAnimNo()
    {
        return eANIMNO.TAKEON;
    }
};
