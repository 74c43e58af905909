/*
 * Plays the throw motion of the current skill and then returns to idle. Init sets flags, stops
 * movement, loads the skill's animation, effect and audio data under the skill name plus "_THROW",
 * and starts MotNameList[0]. Exec starts it again once an Animator is cached; when it ends, the
 * attack is closed and AnimIDLE is requested.
 */
using UnityEngine;

public class AnimSKILL_THROW00 : AnimBase
{
	private enum STEP
	{
		START = 0,
		ENDCHECK = 1
	}

	private string MotName = string.Empty;

	public override eANIMNO getAnimNo()
	{
		return eANIMNO.SKILL_THROW00;
	}

	public override void Init()
	{
		base.Init();
		Owner.SET_ACTION_ANMF();
		Utility.orFLAG(ref Owner.mAnmF, 1048577u);
		Utility.orFLAG(ref Owner.mNotF, 28u);
		Utility.orFLAG(ref Owner.mNotF, 2048u);
		Owner.MOVE_STOP();
		Owner.SetRuntimeAnimatorController(Owner.SkillAnimatorController);
		// For a skill named NAME, the data is loaded under NAME_THROW.
		Owner.CHRANIM_SET(Owner.mNowSkillAction.mSkillParamName + "_THROW");
		Owner.CHREFFECT_SET(Owner.mNowSkillAction.mSkillParamName + "_THROW");
		Owner.CHRAUDIO_SET(Owner.mNowSkillAction.mSkillParamName + "_THROW");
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
			// When the throw motion finishes, the attack is closed and the owner goes back to
			// AnimIDLE.
			if (isAnimatorEnd(MotName, false))
			{
				Owner.CHRATK_ENDANM();
				Owner.animReq("AnimIDLE", true, true);
			}
			break;
		}
	}
}
