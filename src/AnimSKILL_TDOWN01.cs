/*
 * Plays a common motion and applies stored throw-down results when it ends. It matches
 * AnimSKILL_TDOWN00 except that it uses motion number 2051. Exec starts the motion once an
 * Animator is cached; when it ends, damage, hit slow and the aerial throw are applied, and the
 * step parks at ENDCHECK.
 */
using UnityEngine;

public class AnimSKILL_TDOWN01 : AnimBase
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
		return eANIMNO.SKILL_TDOWN01;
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
		MotName = CharacterCore.convMotNoToChrCmn(Owner, 2051);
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
				startAnimator(MotName, 0.0f, 2051);
				NextStep(AnimStep + 1);
			}
            break;
        }
        case STEP.SCREENBUTT:
            if (isAnimatorEnd(MotName, false))
            {
                // Damage needs tdownInfo, and the hit slow also needs TdownChr; anmExecAerialThrow
                // runs whether or not either is set.
                if (Owner.tdownInfo != null)
                {
                    Owner.calcTdownDamage(0u, Owner.tdownInfo.Damage, 1f, 1);
                    if (Owner.TdownChr != null)
                    {
                        Owner.TdownChr.atkExecHitSlow(null, Owner.tdownInfo.AtkParam, Owner);
                    }
                }
                Owner.anmExecAerialThrow();
                // ENDCHECK does nothing, so this block runs only once.
                NextStep(AnimStep + 1);
            }
            break;
        case STEP.ENDCHECK:
			break;
		}
	}
}
