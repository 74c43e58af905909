/*
 * Starts a take-on damage motion through the legacy Animation component. Init sets take-on type
 * KIRIKOMI_FRONT, anchors Y to the hip joint and attaches an effect at J_X. Exec starts
 * cmn_dmg_Uki once, then idles in WAIT_TAKEON.
 */
using UnityEngine;

public class AnimDAMAGE_CMN_SHOCK_UKI : AnimBase
{
    private enum STEP
	{
		START,
		WAIT_TAKEON,
	};

	private GameObject electricEff = null;

    public override AnimBase.eANIMNO getAnimNo()
	{
		return eANIMNO.DAMAGE_CMN_SHOCK_UKI;
	}

    public override void Init()
	{
		base.Init();

		Utility.setFLAG( ref Owner.mAnmF, (uint)(ChrMotionDefine.eFLAG.EXCLUDE_MOTION | ChrMotionDefine.eFLAG.CTRL_TAKEONX) | 0x20);
		Owner.CHRCTRL_SET_TAKEONTYPE( ChrMotionDefine.eCtrlTakeOnType.KIRIKOMI_FRONT );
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
				// A missing Animation skips the motion, but the step still advances below.
				if( anim != null )
					startMotion( "cmn_dmg_Uki", 0.0f, -1, 1f );
			}
			NextStep(AnimStep+1);
			break;
		// Exec has no exit from this step.
		case STEP.WAIT_TAKEON:
			break;
		}
	}
}
