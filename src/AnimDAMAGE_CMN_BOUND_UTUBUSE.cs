/*
 * Plays the face-down bound reaction motion: Init sets the flags, take-on type and hip height and
 * starts the motion at once, and Exec starts it again from 0 on the first frame an Animator is
 * cached.
 */
using UnityEngine;

/// <summary>
/// ふきとばされきぜつ
/// </summary>
public class AnimDAMAGE_CMN_BOUND_UTUBUSE : AnimBase
{
	string motName = string.Empty;

	enum STEP
	{
		START,
		WAIT_TAKEON,
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_BOUND_UTUBUSE;
	}

	public override void Init()
	{
		base.Init();

		//=====================
		//アニメ中フラグ
		Utility.setFLAG(ref Owner.mAnmF, (uint)(eAnmF.IMPORT | eAnmF.AOMUKE));
		Owner.CHRCTRL_SET_AOMUKE(false);

		Owner.CHRCTRL_SET_TAKEONTYPE(42);

		Owner.setYtoJoint(ChrDefine.eJoint.J_HIP);

		motName = CharacterCore.convMotNoToChrCmn(Owner, ChrCmnDef.eChrCmnID.Damage_Cmn_Bound_Utsubuse);

		startAnimator(motName, 0.0f, (int)ChrCmnDef.eChrCmnID.Damage_Cmn_Bound_Utsubuse);
	}


	public override void Exec()
	{
		base.Exec();

		switch ((AnimDAMAGE_CMN_BOUND_UTUBUSE.STEP)AnimStep)
		{
			case AnimDAMAGE_CMN_BOUND_UTUBUSE.STEP.START:
				{
					Animator animator = cachedAnimator;
					// Returning early keeps START pending, so the restart happens on a later Exec
					// once the Animator exists.
					if (animator == null)
						return;

					startAnimator(motName, 0.0f, (int)ChrCmnDef.eChrCmnID.Damage_Cmn_Bound_Utsubuse);
					
					NextStep(AnimStep + 1);
				}
				break;
			// This step is never left from here, and the class requests no follow-up animation.
			case AnimDAMAGE_CMN_BOUND_UTUBUSE.STEP.WAIT_TAKEON:
				{
				}
				break;
		}

	}
}
