/*
 * Plays the counter-throw motion of the current skill and then returns to idle. Init loads the
 * animation, effect, audio and attack data under the skill name plus "_THROW", calls
 * rollThrowTarget and starts MotNameList[0]. Exec starts it again once an Animator is cached, and
 * when it ends closes the attack and requests AnimIDLE.
 */
using UnityEngine;

public class AnimSKILL_THROWATEMI00 : AnimBase
{
	private enum STEP
	{
		START = 0,
		ENDCHECK = 1
	}

	private string MotName = string.Empty;

	public override eANIMNO getAnimNo()
	{
		return eANIMNO.SKILL_THROWATEMI00;
	}

	public override void Init()
	{
		base.Init();
		Owner.SET_ACTION_ANMF();
		Owner.MOVE_STOP();
		Owner.SetRuntimeAnimatorController(Owner.SkillAnimatorController);
		Owner.CHRANIM_SET(Owner.mNowSkillAction.mSkillParamName + "_THROW");
		Owner.CHREFFECT_SET(Owner.mNowSkillAction.mSkillParamName + "_THROW");
		Owner.CHRAUDIO_SET(Owner.mNowSkillAction.mSkillParamName + "_THROW");
		// Unlike AnimSKILL_THROW00, attack data is also reserved under the _THROW name.
		Owner.SetAtkReserve(Owner.mNowSkillAction.mSkillParamName + "_THROW");
		Owner.rollThrowTarget();
		MotName = Owner.mAnimParam.MotNameList[0];
		startAnimator(MotName);
	}

	public override void Exec()
	{
		base.Exec();
		switch ((STEP)AnimStep)
		{
		case STEP.START:
			// With no Animator cached the step stays at START and is retried on the next Exec.
			if (!(cachedAnimator == null))
			{
				startAnimator(MotName);
				NextStep(AnimStep + 1);
			}
			break;
		case STEP.ENDCHECK:
			// When the motion ends, the attack is closed and the owner returns to AnimIDLE.
			if (isAnimatorEnd(MotName, false))
			{
				Owner.CHRATK_ENDANM();
				Owner.animReq("AnimIDLE", true, true);
			}
			break;
		}
	}
}
