/*
 * Sets up a bound damage reaction: Init fixes the flags, face-up state, take-on type, hip height
 * and motion name, and Exec starts that motion on the first frame an Animator is cached.
 */
using UnityEngine;

public class AnimDAMAGE_CMN_BOUND : AnimBase
{
	string motName = string.Empty;

	enum STEP
	{
		START,
		WAIT_TAKEON,
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_BOUND;
	}

	public override void Init()
	{
		base.Init();

		//=====================
		//アニメ中フラグ
		Utility.setFLAG(ref Owner.mAnmF, (uint)(eAnmF.IMPORT | eAnmF.AOMUKE));

		Owner.CHRCTRL_SET_AOMUKE(true);

		Owner.CHRCTRL_SET_TAKEONTYPE(37);

		Owner.setYtoJoint(ChrDefine.eJoint.J_HIP);

		motName = CharacterCore.convMotNoToChrCmn(Owner, ChrCmnDef.eChrCmnID.Damage_Cmn_Butt);
	}


	public override void Exec()
	{
		base.Exec();

		switch ((AnimDAMAGE_CMN_BOUND.STEP)AnimStep)
		{
			case AnimDAMAGE_CMN_BOUND.STEP.START:
				// Breaking without advancing makes START retry on every Exec until an Animator
				// exists.
				if (cachedAnimator == null) break;
				startAnimator(motName, 0.0f, (int)ChrCmnDef.eChrCmnID.Damage_Cmn_Butt);

				NextStep(AnimStep + 1);
				break;
			// No code here leaves this step, so the class never requests a follow-up animation
			// itself.
			case AnimDAMAGE_CMN_BOUND.STEP.WAIT_TAKEON:
				break;
		}
	}
}
