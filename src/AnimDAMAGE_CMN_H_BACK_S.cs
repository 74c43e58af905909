/*
 * Follows the same flow as the H_Back reaction but without the effect setup. Init sets the flag
 * mask, zero forward motion and the damage stiffness watch. Exec starts the Damage_H_Back_S motion
 * once an Animator exists, sets MotHokanFrame, and requests AnimReqName when the STIFFDMG wait
 * clears.
 */
using UnityEngine;

public class AnimDAMAGE_CMN_H_BACK_S : AnimBase
{
	string motName;

	enum STEP
	{
		START,
		END,
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_H_BACK_S;
	}

	public override void Init()
	{
		base.Init();

		Utility.setFLAG(ref Owner.mAnmF, 0x00020001u);

		Owner.MOVE_SET_FRONT(0.0f, 0.0f);
		Owner.CHRWAIT_SET_STIFFWATCH(ChrDefine.eSTIFF.DMG);				//前硬直計測

		//----
		motName = CharacterCore.convMotNoToChrCmn(Owner, ChrCmnDef.eChrCmnID.Damage_H_Back_S);
	}


	public override void Exec()
	{
		base.Exec();

		switch ((AnimDAMAGE_CMN_H_BACK_S.STEP)AnimStep)
		{
			case AnimDAMAGE_CMN_H_BACK_S.STEP.START:
				{
					Animator animator = cachedAnimator;
					if (animator == null)
						return;

					startAnimator(motName, 0.0f, (int)ChrCmnDef.eChrCmnID.Damage_H_Back_S);
					Owner.MotHokanFrame = 0.3f;
					NextStep(AnimStep + 1);
				}
				break;
			case AnimDAMAGE_CMN_H_BACK_S.STEP.END:
				// This check runs on every Exec in END, so the hand-off happens on the first frame
				// the wait is no longer set.
				if (!Owner.isAnmWait(ChrDefine.eAnmWait.STIFFDMG))
				{
					Owner.animReq(this.AnimReqName, false, false);
				}
				break;
		}

	}
}
