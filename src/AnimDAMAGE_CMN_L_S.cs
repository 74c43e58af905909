/*
 * Runs a two-step damage reaction. Init stops movement, arms the DMG stiffness watch and loads the
 * L_S effect parameters. Exec starts common motion 2001 once an Animator is cached, then waits for
 * STIFFDMG to clear before requesting AnimReqName.
 */
using UnityEngine;

public class AnimDAMAGE_CMN_L_S : AnimBase
{
    private enum STEP
	{
		START,
		END,
	};

	private string motName;

    public override AnimBase.eANIMNO getAnimNo()
	{
		return eANIMNO.DAMAGE_CMN_L_S;
	}

    public override void Init()
	{
		base.Init();

		Utility.setFLAG( ref Owner.mAnmF, (uint)(ChrMotionDefine.eFLAG.EXCLUDE_MOTION | ChrMotionDefine.eFLAG.MOVE_STOP ));
		Owner.MOVE_SET_FRONT( 0.0f, 0.0f );
		Owner.CHRWAIT_SET_STIFFWATCH( ChrDefine.eSTIFF.DMG );

		CmnAnimDirects.Substance cmndirect = null;
		// The system's entry found by the owner's default Name has priority; the owner's
		// mEftDamageL_S is used if the system or the entry is missing.
		if( App.LocalSystem<EffectSystem>.Instance != null ){
			cmndirect = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect( Owner.mCmnAnimDirects.mEftDamageL_S.Name );
		}
		if( cmndirect != null ){
			Owner.mEffectParam.Set( cmndirect.mEftDamageL_S );
		}else{
			Owner.mEffectParam.Set( Owner.mCmnAnimDirects.mEftDamageL_S );
		}

		motName = Owner.convMotNoToChrCmn( 2001 );
	}

	public override void Exec()
	{
		base.Exec();

		switch((STEP)AnimStep) {
		case STEP.START:
			{
				Animator anim = cachedAnimator;
				// Leaving the switch here keeps the step at START, so the start is retried later.
				if( anim == null )
					break;
			}
			startAnimator( motName, 0, 2001, 1f );
			Owner.MotHokanFrame = 0.3f;
			NextStep(AnimStep+1);
			break;
		case STEP.END:
			// Polled every Exec in END until the stiffness wait clears.
			if( !Owner.isAnmWait(ChrDefine.eAnmWait.STIFFDMG) ){
				Owner.animReq( AnimReqName );
			}
			break;
		}
	}
}
