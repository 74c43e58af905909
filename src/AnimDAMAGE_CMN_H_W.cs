/*
 * Damage reaction in two steps. Init halts movement, arms the DMG stiffness watch and sets the H_W
 * effect parameters. Exec starts common motion 2000 once an Animator is cached, then requests
 * AnimReqName after the STIFFDMG wait ends.
 */
using UnityEngine;

public class AnimDAMAGE_CMN_H_W : AnimBase
{
    private enum STEP
	{
		START,
		END,
	};

	private string motName;

    public override AnimBase.eANIMNO getAnimNo()
	{
		return eANIMNO.DAMAGE_CMN_H_W;
	}

    public override void Init()
	{
		base.Init();

		Utility.setFLAG( ref Owner.mAnmF, (uint)(ChrMotionDefine.eFLAG.EXCLUDE_MOTION | ChrMotionDefine.eFLAG.MOVE_STOP ));
		Owner.MOVE_SET_FRONT( 0.0f, 0.0f );
		Owner.CHRWAIT_SET_STIFFWATCH( ChrDefine.eSTIFF.DMG );

		CmnAnimDirects.Substance cmndirect = null;
		// The EffectSystem's entry for the owner's default Name wins; the owner's own
		// mEftDamageH_W is the fallback when either the system or the entry is absent.
		if( App.LocalSystem<EffectSystem>.Instance != null ){
			cmndirect = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect( Owner.mCmnAnimDirects.mEftDamageH_W.Name );
		}
		if( cmndirect != null ){
			Owner.mEffectParam.Set( cmndirect.mEftDamageH_W );
		}else{
			Owner.mEffectParam.Set( Owner.mCmnAnimDirects.mEftDamageH_W );
		}

		motName = Owner.convMotNoToChrCmn( 2000 );
	}

	public override void Exec()
	{
		base.Exec();

		switch((STEP)AnimStep) {
		case STEP.START:
			{
				Animator anim = cachedAnimator;
				// A null Animator exits the switch without NextStep, so START repeats until the
				// Animator exists.
				if( anim == null )
					break;
			}
			startAnimator( motName, 0, 2000, 1f );
			Owner.MotHokanFrame = 0.3f;
			NextStep(AnimStep+1);
			break;
		case STEP.END:
			// The step stays in END, polling each Exec, until the stiffness wait clears.
			if( !Owner.isAnmWait(ChrDefine.eAnmWait.STIFFDMG) ){
				Owner.animReq( AnimReqName );
			}
			break;
		}
	}
}
