/*
 * Sets up a sit-down bounce. Init loads forward and vertical speed and acceleration from the
 * ActionSystem's game parameters into the jump parameters and picks the motion. Exec plays the
 * motion through the legacy Animation component if one is attached, then waits.
 */
using UnityEngine;

public class AnimDAMAGE_CMN_BUTT_BOUND : AnimBase
{
	string motName;

	enum STEP
	{
		START,
		WAIT_TAKEON,
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_BUTT_BOUND;
	}

	public override void Init()
	{
		base.Init();

		//=====================
		//アニメ中フラグ
		Utility.setFLAG(ref Owner.mAnmF, (uint)(eAnmF.IMPORT | eAnmF.AOMUKE));
		Utility.orFLAG(ref Owner.mNotF, (uint)eNotF.SHADOW);						//影を消す

		Owner.CHRCTRL_SET_TAKEONTYPE(35);

		Owner.setYtoJoint(ChrDefine.eJoint.J_HIP);

		setJumpParam(App.LocalSystem<ActionSystem>.Instance.mGameParameter.mButtBoundFSpd, App.LocalSystem<ActionSystem>.Instance.mGameParameter.mButtBoundFAcl,
						App.LocalSystem<ActionSystem>.Instance.mGameParameter.mButtBoundYSpd, false, App.LocalSystem<ActionSystem>.Instance.mGameParameter.mButtBoundYAcl);

		motName = CharacterCore.convMotNoToChrCmn(Owner, ChrCmnDef.eChrCmnID.Damage_Cmn_Butt);
	}


	public override void Exec()
	{
		base.Exec();

		switch ((AnimDAMAGE_CMN_BUTT_BOUND.STEP)AnimStep)
		{
			case AnimDAMAGE_CMN_BUTT_BOUND.STEP.START:
				// Unlike the Animator-based steps, this step advances even when no Animation
				// component exists, and in that case the motion is simply not played.
				if (this.gameObject.GetComponent<Animation>() != null)
				{
					startMotion(motName, 0.0f, -1);
				}

				NextStep(AnimStep + 1);
				break;
			case AnimDAMAGE_CMN_BUTT_BOUND.STEP.WAIT_TAKEON:
				break;
		}
	}
}
