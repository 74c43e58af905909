/*
 * Starts a take-on damage motion. Init sets take-on type KIRIKOMI_FRONT, sets AOMUKE, anchors Y to
 * the hip joint and arms the UKEMI stiffness watch. Exec restarts the motion once an Animator is
 * cached, then sits in WAIT_TAKEON.
 */
using UnityEngine;

public class AnimDAMAGE_CMN_KIRI : AnimBase
{
    private enum STEP
	{
		START,
		WAIT_TAKEON,
	};

	private string motName = string.Empty;

    public override AnimBase.eANIMNO getAnimNo()
	{
		return eANIMNO.DAMAGE_CMN_KIRI;
	}

    public override void Init()
	{
		base.Init();

		Utility.setFLAG( ref Owner.mAnmF, (uint)(ChrMotionDefine.eFLAG.EXCLUDE_MOTION | ChrMotionDefine.eFLAG.CTRL_TAKEONX) | 0x20);
		Owner.CHRCTRL_SET_TAKEONTYPE( ChrMotionDefine.eCtrlTakeOnType.KIRIKOMI_FRONT );
		Owner.CHRCTRL_SET_AOMUKE( true );
		Owner.setYtoJoint( ChrDefine.eJoint.J_HIP );

		motName = Owner.convMotNameToChr( "DMG_KIRI_LEFT" );
		startAnimator( motName, 0, -1, 1f );

		Owner.CHRWAIT_SET_STIFFWATCH( ChrDefine.eSTIFF.UKEMI );
	}

	public override void Exec()
	{
		base.Exec();

		switch((STEP)AnimStep) {
		case STEP.START:
			{
				Animator anim = cachedAnimator;
				// With no Animator, the step stays at START and is retried on the next Exec.
				if( anim == null )
					break;
			}
			startAnimator( motName, 0, -1, 1f );
			NextStep(AnimStep+1);
			break;
		// Nothing in this class advances past this step.
		case STEP.WAIT_TAKEON:
			break;
		}
	}
}
