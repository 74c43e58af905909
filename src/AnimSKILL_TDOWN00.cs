/*
 * Plays a common motion and applies stored throw-down results when it ends. Init sets flags, stops
 * movement, calls fixTDown and resolves common motion 2050. Exec starts the motion once an
 * Animator is cached; when it ends, the damage, hit slow and aerial throw are applied, and the
 * step parks at ENDCHECK.
 */
using UnityEngine;

public class AnimSKILL_TDOWN00 : AnimBase
{
	private enum STEP
	{
		START = 0,
		SCREENBUTT = 1,
		ENDCHECK = 2
	}

	private string MotName = string.Empty;

	public override eANIMNO getAnimNo()
	{
		return eANIMNO.SKILL_TDOWN00;
	}

	public override void Init()
	{
		base.Init();
		Utility.setFLAG(ref Owner.mAnmF, 2228225u);
		Utility.orFLAG(ref Owner.mDmgF, 32784u);
		Utility.orFLAG(ref Owner.mNotF, 28u);
		Utility.orFLAG(ref Owner.mNotF, 2048u);
		Owner.MOVE_STOP();
		fixTDown();
		MotName = CharacterCore.convMotNoToChrCmn(Owner, 2050);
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
				startAnimator(MotName, 0.0f, 2050);
				NextStep(AnimStep + 1);
			}
            break;
        }
        case STEP.SCREENBUTT:
            if (isAnimatorEnd(MotName, false))
            {
                // Damage is applied only when tdownInfo is set, and the hit slow on TdownChr only
                // when that is also set; anmExecAerialThrow runs in every case.
                if (Owner.tdownInfo != null)
                {
                    Owner.calcTdownDamage(0u, Owner.tdownInfo.Damage, 1f, 1);
                    if (Owner.TdownChr != null)
                    {
                        Owner.TdownChr.atkExecHitSlow(null, Owner.tdownInfo.AtkParam, Owner);
                    }
                }
                Owner.anmExecAerialThrow();
                // ENDCHECK has no handler, so the damage and the throw are applied once.
                NextStep(AnimStep + 1);
            }
            break;
        case STEP.ENDCHECK:
			break;
		}
	}
}
