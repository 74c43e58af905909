/*
 * Plays motion 41 once as an animation state. Init stops the owner's movement, sets its flags and
 * parts parameters, and resolves the motion name. Exec then starts the animator and waits for the
 * motion to end, at which point it clears the flags and returns the owner to standing. isEnd uses
 * the same end check.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AnimPRODUCTION_TCHANGE2 : AnimBase
{
	private string MotName = string.Empty;

	public AnimPRODUCTION_TCHANGE2() :
		base()
	{
	}

	public override eANIMNO getAnimNo()
	{
		return eANIMNO.PRODUCTION_TCHANGE2;
	}

	public override void Init()
	{
		base.Init();

		Owner.SET_ACTION_ANMF(0u);
		Utility.setFLAG(ref Owner.mAnmF, 1u);

		Utility.orFLAG(ref Owner.mNotF, 28u);
		Owner.MOVE_STOP(true, true);

		MotName = CharacterCore.convMotNoToChr(Owner, 41);

		Owner.mAnimParam.SetPartsParam(Owner.mCmnAnimDirects.mCmnMaterialChange01AnmParam);
	}

	private enum STEP
	{
		START = 0,
		CHANGEWAIT,
		ENDCHECK
	}

	public override void Exec()
	{
		base.Exec();

		switch ((STEP)AnimStep)
		{
			case STEP.START:
				{
					// The step stays at START until the animator exists, so playback may begin
					// some frames late.
					if (cachedAnimator == null) return;

					startAnimator(MotName, 0f, 41, 1f);

					// next-step
					NextStep(AnimStep + 1);
				}
				break;
			case STEP.CHANGEWAIT:
				{
					// This check runs only once, because the step then moves to ENDCHECK, which
					// does nothing.
					if (isAnimatorEnd(MotName, false))
					{
						Utility.clrFLAG(ref Owner.mNotF, 28u);
						Utility.clrFLAG(ref Owner.mNotF, 2048u);
						Utility.clrFLAG(ref Owner.mNotF, 16777216u);
						Owner.CHRATK_ENDANM(ChrDefine.eEND_ANIM.STAND);

						Owner.MotHokanFrame = 0.3f;

						// next-step
						NextStep(AnimStep + 1);
					}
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
