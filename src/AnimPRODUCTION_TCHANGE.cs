/*
 * Plays one fixed production motion on the owner and reports when it finishes. Init stops
 * movement, sets flags, applies the material-change parts parameters and resolves the motion name.
 * Exec starts the motion once an Animator is cached, then waits for it to end.
 */
using UnityEngine;

public class AnimPRODUCTION_TCHANGE : AnimBase
{
	private enum STEP
	{
		START = 0,
		CHANGEWAIT = 1,
		ENDCHECK = 2
	}

	private string MotName = string.Empty;

	public override eANIMNO getAnimNo()
	{
		return eANIMNO.PRODUCTION_TCHANGE;
	}

	public override void Init()
	{
		base.Init();
		Owner.SET_ACTION_ANMF();
		Owner.rollTarget();
		Utility.setFLAG(ref Owner.mAnmF, 1u);
		Utility.orFLAG(ref Owner.mNotF, 28u);
		Owner.MOVE_STOP();
		MotName = CharacterCore.convMotNoToChr(Owner, 40);
		Owner.mAnimParam.SetPartsParam(Owner.mCmnAnimDirects.mCmnMaterialChange00AnmParam);
	}

	public override void Exec()
	{
		base.Exec();
		switch ((STEP)AnimStep)
		{
		// With no Animator cached yet the step stays at START, and the start is retried on the
		// next Exec.
		case STEP.START:
		{
			Animator animator = cachedAnimator;
			if (!(animator == null))
			{
				startAnimator(MotName, 0.0f, 40);
				NextStep(AnimStep + 1);
			}
			break;
		}
		case STEP.CHANGEWAIT:
			// Once the motion ends, the step parks at ENDCHECK, which does nothing; isEnd applies
			// the same end test for callers.
			if (isAnimatorEnd(MotName, false))
			{
				NextStep(AnimStep + 1);
			}
			break;
		case STEP.ENDCHECK:
			break;
		}
	}

	public override bool isEnd()
	{
		return isAnimatorEnd(MotName, false);
	}
}
