/*
 * Plays a damage reaction through the legacy Animation component. Init stops movement, arms the
 * DMG stiffness watch and attaches an effect to the owner at J_X. Exec starts the motion at a rate
 * from CHRACT_SET_MOTRATESTIFF, then requests AnimReqName when STIFFDMG clears.
 */
using UnityEngine;

public class AnimDAMAGE_CMN_SHOCK : AnimBase
{
    private enum STEP
	{
		START,
		END,
	};

	private GameObject electricEff = null;

    public override AnimBase.eANIMNO getAnimNo()
	{
		return eANIMNO.DAMAGE_CMN_SHOCK;
	}

    public override void Init()
	{
		base.Init();

		Utility.setFLAG( ref Owner.mAnmF, (uint)(ChrMotionDefine.eFLAG.EXCLUDE_MOTION | ChrMotionDefine.eFLAG.MOVE_STOP ));
		Owner.MOVE_SET_FRONT( 0.0f, 0.0f );
		Owner.CHRWAIT_SET_STIFFWATCH( ChrDefine.eSTIFF.DMG );

		electricEff = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0810_00", Owner.gameObject, ChrDefine.eJoint.J_X, true );
		// electricEff is passed by ref, so SetEffectWithAnm may replace the stored object.
		App.LocalSystem<EffectSystem>.Instance.SetEffectWithAnm( ref electricEff, Owner );
	}

	public override void Exec()
	{
		base.Exec();

		switch((STEP)AnimStep) {
		case STEP.START:
			{
				Animation anim = GetComponent<Animation>();
				// Unlike the Animator variants, a missing Animation does not hold the step:
				// NextStep still runs and the motion is simply not started.
				if( anim != null )
					startMotion( "cmn_dmg_electric", 0.0f, -1, Owner.CHRACT_SET_MOTRATESTIFF( ChrDefine.eSTIFF.DMG, anim["cmn_dmg_electric"].length ) );
			}
			NextStep(AnimStep+1);
			break;
		case STEP.END:
			if( !Owner.isAnmWait(ChrDefine.eAnmWait.STIFFDMG) ){
				Owner.animReq( AnimReqName );
			}
			break;
		}
	}
}
