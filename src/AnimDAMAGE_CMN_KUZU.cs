/*
 * Plays a damage motion that hands off to a down state. Init sets exclusive motion, ORs a bit into
 * mNotF, clears AOMUKE, loads the KUZU effect parameters and stops movement. Exec starts the
 * motion, then requests AnimDOWN_CMN_UTUBUSE once that motion has finished.
 */
using UnityEngine;

public class AnimDAMAGE_CMN_KUZU : AnimBase
{
    private enum STEP
	{
		START,
		END,
	};

	private string motName = string.Empty;

    public override AnimBase.eANIMNO getAnimNo()
	{
		return eANIMNO.DAMAGE_CMN_KUZU;
	}

    public override void Init()
	{
		base.Init();

		Utility.setFLAG( ref Owner.mAnmF, (uint)(ChrMotionDefine.eFLAG.EXCLUDE_MOTION) );
		Utility.orFLAG( ref Owner.mNotF, 0x800000u );
		Owner.CHRCTRL_SET_AOMUKE( false );

		CmnAnimDirects.Substance cmndirect = null;
		if( App.LocalSystem<EffectSystem>.Instance != null ){
			// Uses the EffectSystem's entry when the system exists and has one for this Name;
			// otherwise it uses the owner's mEftDamageKUZU.
			cmndirect = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect( Owner.mCmnAnimDirects.mEftDamageKUZU.Name );
		}
		if( cmndirect != null ){
			Owner.mEffectParam.Set( cmndirect.mEftDamageKUZU );
		}else{
			Owner.mEffectParam.Set( Owner.mCmnAnimDirects.mEftDamageKUZU );
		}

		Owner.MOVE_STOP( true, true );

		motName = Owner.convMotNoToChrCmn( 2030 );
	}

	public override void Exec()
	{
		base.Exec();

		switch((STEP)AnimStep) {
		case STEP.START:
			{
				Animator anim = cachedAnimator;
				// A missing Animator keeps the step at START for another try next Exec.
				if( anim == null )
					break;
			}
			startAnimator( motName, 0, 2030, 1f );
			NextStep(AnimStep+1);
			break;
        case STEP.END:
			// This exit is timed by the motion's end, not by a stiffness wait as in the other
			// variants.
			if( isAnimatorEnd( motName ) ){
				Owner.animReq( "AnimDOWN_CMN_UTUBUSE" );
			}
			break;
		}
	}
}
