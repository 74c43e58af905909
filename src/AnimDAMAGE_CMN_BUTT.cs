/*
 * Plays the sit-down damage motion. Init sets the flags (including the rim alpha fade), take-on
 * type, face-up state and a stiffness watch, then starts the motion. Exec restarts it once the
 * Animator is cached and then idles in WAIT_TAKEON.
 */
using UnityEngine;

/// <summary>
/// だめーじしりもち
/// </summary>
public class AnimDAMAGE_CMN_BUTT : AnimBase
{
	string motName = string.Empty;

	enum STEP
	{
		START,
		WAIT_TAKEON,
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_BUTT;
	}

	public override void Init()
	{
		base.Init();

		//アニメ中フラグ
		Utility.setFLAG(ref Owner.mAnmF, (uint)(eAnmF.IMPORT | eAnmF.AOMUKE | eAnmF.FADE_ALPHA_RIM));

		Owner.CHRCTRL_SET_TAKEONTYPE(33);

		Owner.CHRCTRL_SET_AOMUKE(true);

		Owner.setYtoJoint(ChrDefine.eJoint.J_HIP);

		motName = CharacterCore.convMotNoToChrCmn(Owner, ChrCmnDef.eChrCmnID.Damage_Cmn_Butt);

		Owner.CHRWAIT_SET_STIFFWATCH(ChrDefine.eSTIFF.UKEMI);			//前硬直計測

		startAnimator(motName, 0.0f, (int)ChrCmnDef.eChrCmnID.Damage_Cmn_Butt);
	}


	public override void Exec()
	{
		base.Exec();

		switch ((AnimDAMAGE_CMN_BUTT.STEP)AnimStep)
		{
			case AnimDAMAGE_CMN_BUTT.STEP.START:
				{
					Animator animator = cachedAnimator;
					// Returning early keeps START pending until an Animator exists, and it is
					// tried again on each Exec.
					if (animator == null)
						return;

					startAnimator(motName, 0.0f, (int)ChrCmnDef.eChrCmnID.Damage_Cmn_Butt);

					NextStep(AnimStep + 1);
				}
				break;
			case AnimDAMAGE_CMN_BUTT.STEP.WAIT_TAKEON:
				{
				}
				break;
		}
	}
}
