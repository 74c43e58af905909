/*
 * Plays a fixed ground attack. Init halts movement, loads the animation, effect, audio, attack and
 * shot setups keyed by "ATK_00", and resolves motion 1000. Exec starts that motion once an
 * animator exists, and PostExec ends the attack back to standing when the motion finishes.
 */
using UnityEngine;
using App;

public class AnimATK_00 : AnimBase 
{
	private string MotName = string.Empty;
	public AnimATK_00(){}

	public override eANIMNO getAnimNo() { return AnimBase.eANIMNO.ATK_00; }

	public override void Init() {
		base.Init();
		
		Owner.SET_ACTION_ANMF(0);
		
		Owner.MOVE_STOP(true);
		Owner.rollTarget(0);
		
		Owner.CHRANIM_SET("ATK_00");
		Owner.CHREFFECT_SET("ATK_00");
		Owner.CHRAUDIO_SET("ATK_00");
		
		Owner.SetAtkReserve("ATK_00");
		Owner.SetShotReserveList("ATK_00");

		MotName = CharacterCore.convMotNoToChr(Owner, 1000);

	}
	public override void Exec() {

		base.Exec();

		STEP anim_step = (STEP)AnimStep;
		switch(anim_step) {
		case STEP.START:

			Animator animator = cachedAnimator;
			// Without an animator, the step stays at START, so the start is retried on the next
			// call.
			if (animator == null) break;
			
			startAnimator(MotName, 0, 1000);
			
			NextStep(AnimStep + 1);
			
			break;
		}
	}

    public override void PostExec()
    {

        base.PostExec();

        STEP anim_step = (STEP)AnimStep;
        switch (anim_step)
        {
            case STEP.ENDCHECK:
                if (isAnimatorEnd(MotName))
                {
                    Owner.CHRATK_ENDANM(ChrDefine.eEND_ANIM.STAND);
                    Owner.mFSpd = 0;
                }
                break;
        }

    }

	private enum STEP {
		START,
		ENDCHECK,
	}
}
