/*
 * Drives an airborne damage reaction on the owning character in two steps. Init sets the flags,
 * the face-up state, zero forward motion and a stiffness watch, then starts the motion. Exec
 * starts it again once an Animator is cached, then waits until the STIFFUKEMI wait clears before
 * requesting AnimReqName.
 */
using UnityEngine;

public class AnimDAMAGE_CMN_AIR : AnimBase
{
	string motName;

	enum STEP
	{
		START,
		END,
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_AIR;
	}

	public override void Init()
	{
		base.Init();

		//=====================
		//アニメ中フラグ
		Utility.setFLAG(ref Owner.mAnmF, (uint)(eAnmF.IMPORT | eAnmF.AOMUKE));

		Owner.CHRCTRL_SET_TAKEONTYPE(27);

		Owner.setYtoJoint(ChrDefine.eJoint.J_HIP);

		Owner.MOVE_SET_FRONT(0.0f, 0.0f);								//アニメで前進させるのでコードでは0
		Owner.CHRCTRL_SET_AOMUKE(true);

		Owner.CHRWAIT_SET_STIFFWATCH(ChrDefine.eSTIFF.UKEMI);			//前硬直計測

		motName = CharacterCore.convMotNoToChrCmn(Owner, ChrCmnDef.eChrCmnID.Damage_Cmn_Air);
		startAnimator(motName, 0.0f, (int)ChrCmnDef.eChrCmnID.Damage_Cmn_Air);
	}


	public override void Exec()
	{
		base.Exec();

		switch ((AnimDAMAGE_CMN_AIR.STEP)AnimStep)
		{
			case AnimDAMAGE_CMN_AIR.STEP.START:
				{
					Animator animator = cachedAnimator;
					if (animator == null)
						return;

					// Restarts the motion from time 0 now that the Animator is cached; until then
					// START returns early and is tried again on the next Exec.
					startAnimator(motName, 0.0f, (int)ChrCmnDef.eChrCmnID.Damage_Cmn_Air);

					NextStep(AnimStep + 1);
				}
				break;
			case AnimDAMAGE_CMN_AIR.STEP.END:
				if (!Owner.isAnmWait(ChrDefine.eAnmWait.STIFFUKEMI))
				{
					Owner.animReq(this.AnimReqName, false, false);
				}
				break;
		}
	}
}
