/*
 * Handles a face-down, blown-away landing. Init sets the face-down flags, hides the shadow, stops
 * movement, and picks effect parameters and a motion name. The first Exec with a cached Animator
 * applies the bound movement, forces grounding and plays the sound. It then stays in DOWN_WAIT,
 * which does nothing, and no motion is started with startAnimator here.
 */
using UnityEngine;

/// <summary>
/// ふきとばされダウン
/// </summary>
public class AnimDAMAGE_CMN_BOUND_DOWN_UTUBUSE : AnimBase
{
	string motName = string.Empty;

	enum STEP
	{
		START = 0,

		DOWN_WAIT,
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_BOUND_DOWN_UTUBUSE;
	}

	public override void Init()
	{
		base.Init();

		Utility.setFLAG(ref Owner.mAnmF, (uint)(eAnmF.IMPORT | eAnmF.AOMUKE | eAnmF.DOWN_UTUBUSE));
		Utility.orFLAG(ref Owner.mNotF, (uint)eNotF.SHADOW);						//影を消す

		Owner.CHRCTRL_SET_AOMUKE(false);
		Utility.orFLAG(ref Owner.mEtcF, (uint)eEtcF.DOWN_BOUND_EFFECT);

		Owner.MOVE_STOP(true, true);								//移動停止

		Owner.CHRCTRL_SET_TAKEONTYPE(39);

		CmnAnimDirects.Substance eft_to = null;
		// Effect parameters come from the EffectSystem's shared entry, found by the owner's
		// configured name; if the system is absent or the lookup returns null, the owner's own
		// entry is used.
		if (App.LocalSystem<EffectSystem>.Instance != null)
		{
			eft_to = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(Owner.mCmnAnimDirects.mEftDamageBOUND_DOWN_UTSUBUSE.Name);
		}
		if (eft_to != null)
		{
			Owner.mEffectParam.Set(eft_to.mEftDamageBOUND_DOWN_UTSUBUSE);
		}
		else
		{
			Owner.mEffectParam.Set(Owner.mCmnAnimDirects.mEftDamageBOUND_DOWN_UTSUBUSE);
		}


		motName = CharacterCore.convMotNoToChrCmn(Owner, ChrCmnDef.eChrCmnID.Damage_Cmn_Bound_Utsubuse);
	}


	public override void Exec()
	{
		base.Exec();

		switch ((AnimDAMAGE_CMN_BOUND_DOWN_UTUBUSE.STEP)AnimStep)
		{
			case AnimDAMAGE_CMN_BOUND_DOWN_UTUBUSE.STEP.START:
				{
					Animator animator = cachedAnimator;
					if (animator == null)
						return;

					Owner.MOVE_SET_BOUND();
					Utility.orFLAG(ref Owner.mPrgF, (uint)ePrgF.GROUND_FORCE);

					Owner.PlaySE_DownBound();

					NextStep(AnimStep + 1);
				}
				break;
			case AnimDAMAGE_CMN_BOUND_DOWN_UTUBUSE.STEP.DOWN_WAIT:
				{
				}
				break;
		}

	}
}
