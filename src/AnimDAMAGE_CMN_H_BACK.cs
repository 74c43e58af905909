/*
 * Plays the H_Back damage reaction. Init applies a fixed animation flag mask, zeroes forward
 * motion, starts the damage stiffness watch, and picks effect parameters and the motion. Exec
 * starts the motion once an Animator exists and sets MotHokanFrame to 0.3. It then requests
 * AnimReqName when the STIFFDMG wait clears.
 */
using UnityEngine;

public class AnimDAMAGE_CMN_H_BACK : AnimBase
{
	string motName;

	enum STEP
	{
		START,
		END,
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_H_BACK;
	}

	public override void Init()
	{
		base.Init();

		Utility.setFLAG(ref Owner.mAnmF, 0x00020001u);

		Owner.MOVE_SET_FRONT(0.0f, 0.0f);
		Owner.CHRWAIT_SET_STIFFWATCH(ChrDefine.eSTIFF.DMG);				//前硬直計測

		CmnAnimDirects.Substance eft_to = null;
		// Prefers the EffectSystem's shared entry, looked up by the owner's configured name; if
		// the system is missing or returns null, the owner's own entry is used.
		if (App.LocalSystem<EffectSystem>.Instance != null)
		{
			eft_to = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(Owner.mCmnAnimDirects.mEftDamageBACK.Name);
		}
		if (eft_to != null)
		{
			Owner.mEffectParam.Set(eft_to.mEftDamageBACK);
		}
		else
		{
			Owner.mEffectParam.Set(Owner.mCmnAnimDirects.mEftDamageBACK);
		}

		//----
		motName = CharacterCore.convMotNoToChrCmn(Owner, ChrCmnDef.eChrCmnID.Damage_H_Back);
	}


	public override void Exec()
	{
		base.Exec();

		switch ((AnimDAMAGE_CMN_H_BACK.STEP)AnimStep)
		{
			case AnimDAMAGE_CMN_H_BACK.STEP.START:
				{
					Animator animator = cachedAnimator;
					if (animator == null)
						return;

					startAnimator(motName, 0.0f, -1);
					Owner.MotHokanFrame = 0.3f;
					NextStep(AnimStep + 1);
				}
				break;
			case AnimDAMAGE_CMN_H_BACK.STEP.END:
				if (!Owner.isAnmWait(ChrDefine.eAnmWait.STIFFDMG))
				{
					Owner.animReq(this.AnimReqName, false, false);
				}
				break;
		}

	}
}
