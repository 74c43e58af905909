/*
 * Plays common motion 2001 with a damage effect and then returns the owner to idle. Init sets
 * flags, zeroes front movement, picks the effect parameters and resolves the motion name. Exec
 * starts the motion once an Animator is cached; when it ends, the attack is closed and AnimIDLE is
 * requested.
 */
using UnityEngine;

public class AnimSKILL_TDOWNATEMI00 : AnimBase
{
	private enum STEP
	{
		START = 0,
		END = 1
	}

	private string motName;

	public override eANIMNO getAnimNo()
	{
		return eANIMNO.SKILL_TDOWNATEMI00;
	}

	public override void Init()
	{
		base.Init();
		Utility.setFLAG(ref Owner.mAnmF, 2228225u);
		Owner.MOVE_SET_FRONT(0f, 0f);
		CmnAnimDirects.Substance substance = null;
		// The common effect is looked up in EffectSystem by the owner's effect name; if the system
		// or the entry is missing, the owner's own mEftDamageH_S is used.
		if (App.LocalSystem<EffectSystem>.Instance != null)
		{
			substance = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(Owner.mCmnAnimDirects.mEftDamageH_S.Name);
		}
		if (substance != null)
		{
			Owner.mEffectParam.Set(substance.mEftDamageH_S);
		}
		else
		{
			Owner.mEffectParam.Set(Owner.mCmnAnimDirects.mEftDamageH_S);
		}
		motName = CharacterCore.convMotNoToChrCmn(Owner, 2001);
	}

	public override void Exec()
	{
		base.Exec();
		switch ((STEP)AnimStep)
		{
		case STEP.START:
		{
			Animator animator = cachedAnimator;
			// With no Animator cached the step stays at START and is retried on the next Exec.
			if (!(animator == null))
			{
				startAnimator(motName, 0.0f, 2001);
				Owner.MotHokanFrame = 0.3f;
				NextStep(AnimStep + 1);
			}
			break;
		}
		case STEP.END:
			// The owner returns to AnimIDLE only after motion 2001 has finished.
			if (isAnimatorEnd(motName, false))
			{
				Owner.CHRATK_ENDANM();
				Owner.animReq("AnimIDLE", true, true);
			}
			break;
		}
	}
}
