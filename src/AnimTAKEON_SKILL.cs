/*
 * Skill variant of the take-on, with the same flags, movement stop and stiffness handling as the
 * plain take-on. The owner then switches to its skill animator controller and loads animation,
 * effect, audio and attack-reserve entries keyed by the current skill name plus "_TAKEON". The
 * clip name is read afterwards from the first entry of mAnimParam.MotNameList. Exec plays that
 * clip and, when it ends, makes the same idle-turn or AnimReqName request as the plain take-on.
 */
using UnityEngine;

public class AnimTAKEON_SKILL : AnimBase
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

        if ( Owner.mStiffTakeOn < 0.0001f ) {   // レイヤーつなげのために必要だけど値がないと駄目みたい
            Utility.clrFLAG( ref Owner.mAnmF, 0x10000000u );
        }

        // The controller is swapped before the skill entries are set and before MotNameList is
        // read.
        Owner.SetRuntimeAnimatorController( Owner.SkillAnimatorController );

        // All four calls share one key; a skill whose mSkillParamName is "X" uses "X_TAKEON".
        Owner.CHRANIM_SET(Owner.mNowSkillAction.mSkillParamName + "_TAKEON");
        Owner.CHREFFECT_SET(Owner.mNowSkillAction.mSkillParamName + "_TAKEON", false);
        Owner.CHRAUDIO_SET(Owner.mNowSkillAction.mSkillParamName + "_TAKEON" );
        Owner.SetAtkReserve( Owner.mNowSkillAction.mSkillParamName + "_TAKEON" );

        // Read after CHRANIM_SET, so the list must hold at least one entry here; an empty list
        // fails at index 0.
        MotName = Owner.mAnimParam.MotNameList[0];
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

                startAnimator( MotName );

                NextStep( AnimStep + 1 );
                break;
            case STEP.END:      // [終了待ち]
                if ( isAnimatorEnd( MotName ) ) {
                    int no = Owner.anmUpdateIdleTurn();
                    // Any value other than -1 is cast to eANIMNO and requested by its enum name;
                    // on -1 the blend frame is set and AnimReqName is requested again.
                    if ( no != -1 ) {
                        eANIMNO eAnim = (eANIMNO)no;
                        Owner.animReq( eAnim.ToString() );
                    }
                    else {
                        Owner.MotHokanFrame = 0.3f;
                        Owner.animReq( AnimReqName, false );
                    }
                }
                break;
        }
    }

    public override AnimBase.eANIMNO getAnimNo()
    {
        return eANIMNO.TAKEON_SKILL;
    }
};
