/*
 * Runs short fixed animation sequences for a character, one class each for the eANIMNO values
 * DESTROY, ENTRY, ROUNDWIN, TIME_UP and WIN. Each class plugs into AnimBase in three places:
 * getAnimNo identifies it, Init sets Owner flags and parameters, and Exec drives a small STEP
 * state machine in which NextStep(AnimStep + 1) moves on to the next case. Effects use the shared
 * direct that EffectSystem returns for the owner's effect name when the system exists and has one,
 * and otherwise the owner's own CmnAnimDirects entry. Motion names are resolved per character,
 * either in Init or in the step that starts them.
 */
using UnityEngine;

/**
 * KG@QQE
 */
public class AnimDESTROY : AnimBase {
	enum STEP
	{
		LOOP,
		END,

	}

	public override eANIMNO getAnimNo() { return eANIMNO.DESTROY; }

	public override void Init()
	{
		base.Init();

		// tOt[ő
		Utility.setFLAG(ref Owner.mAnmF, CharacterCore.ANMF_TRANS_CONVERT_ADJUST_POSROT);

		Utility.orFLAG(ref Owner.mNotF, CharacterCore.NOTF_PDT_COLLI_BLASTSMASH);

		// DOTG[g(Rp[gA) - ON
        CmnAnimDirects.Substance direct = null;
        // With no EffectSystem instance, direct stays null and the owner's own mEftDestroy is used
        // below; the same fallback recurs in every class here.
        if (App.LocalSystem<EffectSystem>.Instance != null)
        {
            direct = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(Owner.mCmnAnimDirects.mEftDestroy.Name);
        }
        if (direct != null)
        {
            Owner.mEffectParam.Set(direct.mEftDestroy);
        }
        else
        {
            Owner.mEffectParam.Set(Owner.mCmnAnimDirects.mEftDestroy);
        }
	}

	public override void Exec()
	{
		base.Exec();

		switch ((STEP)AnimStep)
		{
			case STEP.LOOP:
				{
					Animator animator = cachedAnimator;

					// LOOP does not check cachedAnimator and moves to END at once. On the next
					// Exec, END deactivates the owner's GameObject, so the loop motion is never
					// waited on.
					startAnimator(CharacterCore.convMotNameToChr(Owner, "0000_sta_loop"), 0, -1);
					NextStep(AnimStep + 1);
				}
				break;

			case STEP.END:
				{
					// This runs on every Exec while the step is END, because END never advances.
					Owner.gameObject.SetActive(false);
				}

				break;
		}
	}
}

/**
 * Jn
 */
public class AnimENTRY : AnimBase
{
	enum STEP
	{
		START,
		END,
	}

	string MotName;
	
	public override eANIMNO getAnimNo() { return eANIMNO.ENTRY; }
	
	public override void Init()
	{
		base.Init();

        // tOt[ő
        Utility.setFLAG(ref Owner.mAnmF, CharacterCore.ANMF_TRANS_CONVERT_ADJUST_POSROT);

		// fBHED[TEnCA[ - ON
        Utility.orFLAG(ref Owner.mNotF, 50331648u);

		// AjI[V - ON
        Owner.mAnimParam.Set(Owner.mCmnAnimDirects.mCmnEntryAnmParam);

		// DOTG[g(Rp[gA) - ON
        CmnAnimDirects.Substance direct = null;
        if (App.LocalSystem<EffectSystem>.Instance != null)
        {
            direct = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(Owner.mCmnAnimDirects.mEftEntry.Name);
        }
        if (direct != null)
        {
            Owner.mEffectParam.Set(direct.mEftEntry);
        }
        else
        {
            Owner.mEffectParam.Set(Owner.mCmnAnimDirects.mEftEntry);
        }

		// [V
		MotName = CharacterCore.convMotNoToChr(Owner, ChrMotionDefine.CHRMOT_NORMAL_4001);
	}
	
	public override void Exec()
	{
        base.Exec();

		// There is no END case, so once the entry motion has started, Exec only runs base.Exec.
		switch ((STEP)AnimStep)
		{
			case STEP.START:
				{
					Animator animator = cachedAnimator;
					// With no animator, the step stays START and the motion is retried on the next
					// Exec; the other classes repeat this pattern.
					if (animator == null)
					{
						break;
					}

					startAnimator(MotName, 0, ChrMotionDefine.CHRMOT_NORMAL_4001);
					NextStep(AnimStep + 1);
				}

				break;
		}
	}

	/// <summary>
	/// Ignores nextAnm: any change reported through ChangeAnm rebuilds the owner's model bounding
	/// box.
	/// </summary>
	public override void ChangeAnm(string nextAnm) {
		Owner.setupModelBoundingBox();
	}

}

/**
 * 
 */
public class AnimROUNDWIN : AnimBase
{
	/// <summary>
	/// START, LOOP and END each start one motion, and every step after START first waits for
	/// isAnimatorEnd on the previous motion. For example, LOOP starts 1081_round_win01_loop only
	/// once 1080_round_win01_start has ended, and END starts the end motion only once the loop
	/// motion reports its end.
	/// </summary>
	enum STEP
	{
		START,
		LOOP,
		END,
		ENDCHECK,

	}
	
	public override eANIMNO getAnimNo() { return eANIMNO.ROUNDWIN; }
	
	public override void Init()
	{
		base.Init();

		// tOt[ő
		Utility.setFLAG(ref Owner.mAnmF, CharacterCore.ANMF_TRANS_CONVERT_ADJUST_POSROT);

		// wbhViwAj[V[j - ON
		Utility.orFLAG(ref Owner.mNotF, CharacterCore.NOTF_PDT_COLLI_BLASTSMASH);

		// W~ߗ - ON
		Owner.MOVE_STOP_ALL(true, true);

		CmnAnimDirects.Substance direct = null;
		if (App.LocalSystem<EffectSystem>.Instance != null)
		{
			direct = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(Owner.mCmnAnimDirects.mEftRoundWin.Name);
		}
		if (direct != null)
		{
			// DOTG[g(Rp[gA) - ON
			Owner.mEffectParam.Set(direct.mEftRoundWin);
		}
		else
		{
			Owner.mEffectParam.Set(Owner.mCmnAnimDirects.mEftRoundWin);
		}

		// TEh - ON
		Owner.mAudioParam.Set(Owner.mCmnAnimDirects.mSndRoundWin);

		// ̎~ - ON
		Utility.orFLAG(ref Owner.mNo2F, CharacterCore.NO2F_EDT_STD_MOVESTOP); ///< W̎~
	}
	
	public override void Exec()
	{
        base.Exec();

		switch ((STEP)AnimStep)
		{
			case STEP.START:
				{
					Animator animator = cachedAnimator;
					if (animator == null)
					{
						break;
					}

					startAnimator(CharacterCore.convMotNameToChr(Owner, "1080_round_win01_start"), 0, -1);
					NextStep(AnimStep + 1);
				}
				break;

			case STEP.LOOP:
				{
					if (isAnimatorEnd(CharacterCore.convMotNameToChr(Owner, "1080_round_win01_start"), false))
					{
						startAnimator(CharacterCore.convMotNameToChr(Owner, "1081_round_win01_loop"), 0, -1);
						NextStep(AnimStep + 1);
					}
				}
				break;
				

			case STEP.END:
                {
                    if (isAnimatorEnd(CharacterCore.convMotNameToChr(Owner, "1081_round_win01_loop"), false))
                    {
                        startAnimator(CharacterCore.convMotNameToChr(Owner, "1082_round_win01_end"), 0, -1);
                        NextStep(AnimStep + 1);
                    }
                }
                break;

			case STEP.ENDCHECK:
				{
					// This is the terminal step: the end motion is checked, but nothing follows,
					// so the step never advances past ENDCHECK.
					if (isAnimatorEnd(CharacterCore.convMotNameToChr(Owner, "1082_round_win01_end"), false))
					{
						// Ȃ
					}
				}
				break;
		}
	}
}

/**
 * ^CA bv
 */
public class AnimTIME_UP : AnimBase
{
	enum STEP
	{
		START,
		LOOP,
		END,
		ENDCHECK,
	}
	
	/// <summary>
	/// Resolved in Init and shared by START and LOOP, so isAnimatorEnd is asked about the same
	/// motion that START started.
	/// </summary>
	string mMotStartName;
	string mMotLoopName;
	
	public override eANIMNO getAnimNo() { return eANIMNO.TIME_UP; }

	public override void Init()
	{
		base.Init();
		
		// tOt[ő
		Utility.setFLAG(ref Owner.mAnmF, CharacterCore.ANMF_TRANS_CONVERT_ADJUST_POSROT | CharacterCore.ANMF_EXEC_TO_NEXTFRAME);

		// wbhViwAj[V[j - ON
		Utility.orFLAG(ref Owner.mNotF, CharacterCore.NOTF_PDT_COLLI_BLASTSMASH);

		// W~ߗ - ON
		Owner.MOVE_STOP_ALL(true, true);

		// WgOGtFNg - ON
		Utility.orFLAG(ref Owner.mAn2F, CharacterCore.AN2F_ALLOW_TRIGGER_EFFECT);

		// 
		Owner.mFrontVec = 1;
		// mFrontVec is forced to the constant 1 before RotCorrect runs, whatever the character
		// faced before.
		Owner.RotCorrect();

        // ̎~ - ON
        Utility.orFLAG(ref Owner.mNo2F, CharacterCore.NO2F_EDT_STD_MOVESTOP); ///< W̎~

        // ^CAbvAjI[V - ON
        Owner.mAnimParam.Set(Owner.mCmnAnimDirects.mCmnTimeUpAnmParam);

		// [V
		mMotStartName = CharacterCore.convMotNoToChr(Owner, ChrMotionDefine.CHRMOT_NORMAL_4002);
		mMotLoopName = CharacterCore.convMotNoToChr(Owner, ChrMotionDefine.CHRMOT_NORMAL_4003);
	}

	public override void Exec()
	{
		base.Exec();

		// END and ENDCHECK have no cases, so once the loop motion starts, the step rests at END
		// and only base.Exec runs.
		switch ((STEP)AnimStep)
		{
			case STEP.START:
				{
					Animator animator = cachedAnimator;
					if (animator == null)
					{
						break;
					}

					startAnimator(mMotStartName, 0, ChrMotionDefine.CHRMOT_NORMAL_4002);
					NextStep(AnimStep + 1);
				}
				break;
			
			case STEP.LOOP:
				{
					if (isAnimatorEnd(mMotStartName, false))
					{
						startAnimator(mMotLoopName, 0, ChrMotionDefine.CHRMOT_NORMAL_4003);
						NextStep(AnimStep + 1);
					}
				}
				break;
		}
	}	
}

/**
 * u
 */
public class AnimWIN : AnimBase
{
	enum STEP
	{
		START,
		LOOP,
		END,
		ENDCHECK,
	}

	string 	MotName;
	
	public override eANIMNO getAnimNo() { return eANIMNO.WIN; }
	
	public override void Init()
	{
		base.Init();
		
		// tOt[ő
		Utility.setFLAG(ref Owner.mAnmF, CharacterCore.ANMF_TRANS_CONVERT_ADJUST_POSROT | CharacterCore.ANMF_EXEC_TO_NEXTFRAME);

		// wbhViwAj[V[j - ON
		Utility.orFLAG(ref Owner.mNotF, CharacterCore.NOTF_PDT_COLLI_BLASTSMASH);

		// W~ߗ - ON
		Owner.MOVE_STOP_ALL(true, true);

		// WgOGtFNg - ON
		Utility.orFLAG(ref Owner.mAn2F, CharacterCore.AN2F_ALLOW_TRIGGER_EFFECT);

		// 
		Owner.mFrontVec = 1;
		Owner.RotCorrect();

        // ̎~ - ON
        Utility.orFLAG(ref Owner.mNo2F, CharacterCore.NO2F_EDT_STD_MOVESTOP); ///< W̎~

		// [V
        Owner.mAnimParam.Set(Owner.mCmnAnimDirects.mCmnWinAnmParam);

		// DOTG[g(Rp[gA) - ON
		CmnAnimDirects.Substance direct = null;

		if (App.LocalSystem<EffectSystem>.Instance != null)
		{
			direct = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(Owner.mCmnAnimDirects.mEftWin.Name);
		}
		if (direct != null)
		{
			Owner.mEffectParam.Set(direct.mEftWin);
		}
		else
		{
			Owner.mEffectParam.Set(Owner.mCmnAnimDirects.mEftWin);
		}

		MotName = CharacterCore.convMotNoToChr(Owner, ChrMotionDefine.CHRMOT_NORMAL_4000);
	}
	
	public override void Exec()
	{
		base.Exec();

		switch ((STEP)AnimStep)
		{
			case STEP.START:
				{
					Animator animator = cachedAnimator;
					if (animator == null)
					{
						break;
					}

					startAnimator(MotName, 0, ChrMotionDefine.CHRMOT_NORMAL_4000);
					NextStep(AnimStep + 1);
				}
				break;

			// LOOP, END and ENDCHECK are empty: after the win motion starts, the step sits at LOOP
			// and nothing more happens here.
			case STEP.LOOP:
				break;

			case STEP.END:
				break;

			case STEP.ENDCHECK:
				break;
		}
	}
}
