/*
 * Starts a take-on damage motion through the legacy Animation component. Init sets take-on type
 * BACKENERGY_BUTT, anchors Y to the hip joint and attaches an effect at J_X. Exec starts
 * cmn_dmg_Butt once, then idles in WAIT_TAKEON.
 */
using UnityEngine;

public class AnimDAMAGE_CMN_SHOCK_BUTT : AnimBase
{
    private enum STEP
	{
		START,
		WAIT_TAKEON,
	};

	private GameObject electricEff = null;

    public override AnimBase.eANIMNO getAnimNo()
	{
		return eANIMNO.DAMAGE_CMN_SHOCK_BUTT;
	}

    public override void Init()
	{
		base.Init();

		// Unlike the KIRIKOMI_FRONT variants, no extra 0x20 bit is added to the flags.
		Utility.setFLAG( ref Owner.mAnmF, (uint)(ChrMotionDefine.eFLAG.EXCLUDE_MOTION | ChrMotionDefine.eFLAG.CTRL_TAKEONX) );
		Owner.CHRCTRL_SET_TAKEONTYPE( ChrMotionDefine.eCtrlTakeOnType.BACKENERGY_BUTT );
		Owner.setYtoJoint( ChrDefine.eJoint.J_HIP );

		electricEff = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase( "eff_cm_0810_00", Owner.gameObject, ChrDefine.eJoint.J_X, true );
		App.LocalSystem<EffectSystem>.Instance.SetEffectWithAnm( ref electricEff, Owner );
	}

	public override void Exec()
	{
		base.Exec();

		switch((STEP)AnimStep) {
		case STEP.START:
			{
				Animation anim = GetComponent<Animation>();
				// The step advances even when no Animation exists, leaving the motion unstarted.
				if( anim != null )
					startMotion( "cmn_dmg_Butt", 0.0f, -1, 1f );
			}
			NextStep(AnimStep+1);
			break;
		// No code in this class leaves this step.
		case STEP.WAIT_TAKEON:
			break;
		}
	}
}
