/*
 * Plays the "ATK_06" attack. Init stops movement, loads the setups keyed by "ATK_06" and resolves
 * motion 1006. Exec plays the motion once an animator is present. PostExec's ENDCHECK sends the
 * character back to standing and zeroes forward speed when the motion completes.
 */
using UnityEngine;
using App;

public class AnimATK_06 : AnimBase 
{

	private string MotName = string.Empty;
	public AnimATK_06(){}

	public override eANIMNO getAnimNo() { return AnimBase.eANIMNO.ATK_06; }

	public override void Init() {
		base.Init();
		
		Owner.SET_ACTION_ANMF(0);
		
		Owner.MOVE_STOP(true);
		Owner.rollTarget(0);
		
		Owner.CHRANIM_SET("ATK_06");
		Owner.CHREFFECT_SET("ATK_06");
		Owner.CHRAUDIO_SET("ATK_06");
		
		Owner.SetAtkReserve("ATK_06");
		Owner.SetShotReserveList("ATK_06");

		MotName = CharacterCore.convMotNoToChr(Owner, 1006);

	}
	public override void Exec() {

		base.Exec();

		STEP anim_step = (STEP)AnimStep;
		switch(anim_step) {
		case STEP.START:

			Animator animator = cachedAnimator;
			if (animator == null) break;
			
			startAnimator(MotName, 0, 1006);
			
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
                    // Forward speed is zeroed after the stand request, so mFSpd is left at zero
                    // whatever the attack set it to.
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
