/*
 * Runs the SOUSAI damage reaction. Init sets SOUSAI in mAn2F and passes the negated speed and
 * acceleration from the game parameters to MOVE_SET_FRONT. It also arms the SOUSAI stiffness watch
 * and reuses the H_S damage effect parameters. Exec starts common motion 2003 and requests
 * AnimReqName once STIFFSOUSAI clears.
 */
using UnityEngine;

public class AnimDAMAGE_CMN_SOUSAI : AnimBase
{
    private enum STEP
	{
		START,
		END,
	};

	private string motName;

    public override AnimBase.eANIMNO getAnimNo()
	{
		return eANIMNO.DAMAGE_CMN_SOUSAI;
	}

    public override void Init()
	{
		base.Init();

		Utility.setFLAG( ref Owner.mAnmF, (uint)(ChrMotionDefine.eFLAG.EXCLUDE_MOTION | ChrMotionDefine.eFLAG.MOVE_STOP ));
		Utility.setFLAG( ref Owner.mAn2F, (uint)ChrMotion.eAN2.SOUSAI);
		// Example: an mSousaiFSpd of 2 and an mSousaiFAcl of 0.5 arrive as -2 and -0.5, where the
		// other damage reactions pass 0 and 0.
		Owner.MOVE_SET_FRONT( -App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSousaiFSpd, -App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSousaiFAcl );
		Owner.CHRWAIT_SET_STIFFWATCH( ChrDefine.eSTIFF.SOUSAI );

		CmnAnimDirects.Substance cmndirect = null;
		if( App.LocalSystem<EffectSystem>.Instance != null ){
			// The lookup uses mEftDamageH_S, so this reaction shares the H_S effect parameters and
			// their system entry.
			cmndirect = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect( Owner.mCmnAnimDirects.mEftDamageH_S.Name );
		}
		if( cmndirect != null ){
			Owner.mEffectParam.Set( cmndirect.mEftDamageH_S );
		}else{
			Owner.mEffectParam.Set( Owner.mCmnAnimDirects.mEftDamageH_S );
		}

		motName = Owner.convMotNoToChrCmn( 2003 );
	}

	public override void Exec()
	{
		base.Exec();

		switch((STEP)AnimStep) {
		case STEP.START:
			{
				Animator anim = cachedAnimator;
				// A null Animator leaves the step at START, so the start is retried next Exec.
				if( anim == null )
					break;
			}
			startAnimator( motName, 0, 2003, 1f );
			Owner.MotHokanFrame = 0.3f;
			NextStep(AnimStep+1);
			break;
		case STEP.END:
			// This reaction waits on its own STIFFSOUSAI wait, not on STIFFDMG.
			if( !Owner.isAnmWait(ChrDefine.eAnmWait.STIFFSOUSAI) ){
				Owner.animReq( AnimReqName );
			}
			break;
		}
	}
}
