/*
 * Holds the character in a rush-time stiffness. Init stops movement, ORs ASIMOTO_ATC_STOP into
 * mAn2F, arms the RUSHTIME stiffness watch and loads the rush-time effect parameters. Exec starts
 * the motion, then requests AnimIDLE rather than AnimReqName once STIFFRUSHTIME clears.
 */
using UnityEngine;

public class AnimDAMAGE_CMN_RUSHTIME : AnimBase
{
    private enum STEP
	{
		START,
		END,
	};

	private GameObject electricEff;

	private string motName;

    public override AnimBase.eANIMNO getAnimNo()
	{
		return eANIMNO.DAMAGE_CMN_RUSHTIME;
	}

    public override void Init()
	{
		base.Init();

		Utility.setFLAG( ref Owner.mAnmF, (uint)(ChrMotionDefine.eFLAG.EXCLUDE_MOTION | ChrMotionDefine.eFLAG.MOVE_STOP ));
		// orFLAG is used on mAn2F here, while mAnmF above goes through setFLAG.
		Utility.orFLAG( ref Owner.mAn2F, (uint)(ChrMotion.eAN2.ASIMOTO_ATC_STOP) );
		Owner.MOVE_SET_FRONT( 0.0f, 0.0f );
		Owner.CHRWAIT_SET_STIFFWATCH( ChrDefine.eSTIFF.RUSHTIME );

		CmnAnimDirects.Substance cmndirect = null;
		if( App.LocalSystem<EffectSystem>.Instance != null ){
			cmndirect = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect( Owner.mCmnAnimDirects.mEftRushTime.Name );
		}
		if( cmndirect != null ){
			Owner.mEffectParam.Set( cmndirect.mEftRushTime );
		}else{
			Owner.mEffectParam.Set( Owner.mCmnAnimDirects.mEftRushTime );
		}

		motName = Owner.convMotNoToChrCmn( 2024 );
	}

	public override void Exec()
	{
		base.Exec();

		switch((STEP)AnimStep) {
		case STEP.START:
			{
				Animator anim = cachedAnimator;
				// Without an Animator the step remains START and is retried next Exec.
				if( anim == null )
					break;
			}
			// Passes 0.3 as the second argument where the sibling reactions pass 0 and set
			// MotHokanFrame instead.
			startAnimator( motName, 0.3f, 2024, 1f );
			NextStep(AnimStep+1);
			break;
		case STEP.END:
			if( !Owner.isAnmWait(ChrDefine.eAnmWait.STIFFRUSHTIME) ){
				Owner.animReq( "AnimIDLE" );
			}
			break;
		}
	}
}
