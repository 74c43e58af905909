/*
 * Handles a character's idle, jump, double-jump and fall animations, plus the jump and fall
 * variants that lead into skill animations, each as a step machine driven by Exec. A jump goes
 * from START (take-off motion) to RISE, where after mJumpFrame frames it sets vertical speed and
 * gravity from the jump parameters. It then reaches FALLWAIT, which requests AnimFALL or a skill
 * animation once mYSpd drops below 0.0001. AnimFALL waits on the same threshold before starting
 * its fall motion, and can first let a running rise motion finish. Owner.MotHokanFrame is shared
 * state: AnimDOUBLEJUMP stores a value there, and AnimIDLE, AnimFALL and AnimFALL_SKILL pass it to
 * startAnimator and then reset it to 0.
 */
using UnityEngine;

public class AnimIDLE : AnimBase
{
	enum STEP
	{
		START,
		LOOP,
	}
	
    string MotName = string.Empty;


    /// <summary>
    /// Backed by mGeneralF[0], so it shares that slot with any other code that uses index 0 of
    /// mGeneralF.
    /// </summary>
    private float AimWeightAdd
    {
        get { return mGeneralF[0]; }
        set { mGeneralF[0] = value; }
    }
	
	public override eANIMNO getAnimNo() { return eANIMNO.IDLE; }
	
	public override void Init()
	{
		base.Init();
		
		Utility.setFLAG(ref Owner.mAnmF, CharacterCore.ANMF_TRANS_CONVERT_ADJUST_POSROT | 4u);

		// W~ - ON
		Owner.MOVE_STOP(true, true);

        // Os}X_[WLv[ - ON
        Owner.CHRWAIT_SET_STIFFWATCH(ChrDefine.eSTIFF.NONE);

        // AjeBXs[h
        setAnimatorSpeed(1.0f);

        // Aim is enabled and ET2F_ALWAYS_INTERRUPT is cleared every time idle begins, so a value
        // left by the previous animation does not carry into idle.
        setAimEnabled(true);

        Utility.clrFLAG(ref Owner.mEt2F, CharacterCore.ET2F_ALWAYS_INTERRUPT);

		// [V
		MotName = CharacterCore.convMotNoToChr(Owner, ChrMotionDefine.CHRMOT_NORMAL_0000);
	}
	
	public override void Exec()
	{
		base.Exec();

		switch ((STEP)AnimStep)
		{
			case STEP.START:
				// START advances even when cachedAnimator is null, so with no animator the idle
				// motion is neither started nor retried, and LOOP then does nothing.
				Animator animator = cachedAnimator;
				if (animator != null)
				{
					startAnimator(MotName, Owner.MotHokanFrame, 0, 1.0f);
					// MotHokanFrame is passed to startAnimator and then reset to 0, so a value set
					// by the previous animation (AnimDOUBLEJUMP sets 0.3) applies to this start
					// only.
					Owner.MotHokanFrame = 0;
				}

				NextStep(AnimStep + 1);
				break;

			case STEP.LOOP:
				break;
		}
	}
}
/**
 * 񎟃WvAj
 */
public class AnimDOUBLEJUMP : AnimBase
{
	enum STEP
	{
		RISE,
		FALLWAIT,
		REQWAIT,
	}
	
	string MotName = string.Empty;

	public override eANIMNO getAnimNo() { return eANIMNO.DOUBLEJUMP; }
	
	public override void Init()
	{
		base.Init();

		Utility.setFLAG(ref Owner.mAnmF, CharacterCore.ANMF_BASE_DEFENSE);
		Utility.orFLAG(ref Owner.mPrgF, CharacterCore.PRGF_EXEC_MOTIONCANDO);

		// O - ON
		Owner.rollTarget(0.0f);
		Owner.SetFrontVec(CharacterCore.eFightDistMode.BOTH, false);

		// [V
		
		// 񎟃WvAj[V
		if (Owner.FightDistMode == CharacterCore.eFightDistMode.SHORT)
		{
			MotName = CharacterCore.convMotNameToChr(Owner, "0031_jump_r");
		}
		else
		{
			MotName = CharacterCore.convMotNameToChr(Owner, "0081_jump_longrange_r");
		}
	}
	
	public override void Exec()
	{
		base.Exec();

		switch ((STEP)AnimStep)
		{
			case STEP.RISE:
				{
					startAnimator(MotName, 0, -1);

					// Only LONG takes the long double-jump speed and gravity. A mode that is
					// neither SHORT nor LONG therefore pairs the long-range motion chosen in Init
					// with mDoubleJumpMove.
					if (Owner.FightDistMode == CharacterCore.eFightDistMode.LONG)
					{
						// mDSpd, mFSpd and their accelerations are zeroed along with mOtherYSpd
						// and mOtherYAcl, leaving mYSpd and mYAcl from the chosen parameters as
						// the only motion values this step gives a non-zero start.
						Owner.mDSpd = Owner.mDAcl = 0.0f;
						Owner.mFSpd = 0.0f;
						Owner.mbJumpFront = false;
						Owner.mFAcl = 0.0f;
						Owner.mYSpd = Owner.mStatus.Param.mJumpParam.mLongDoubleJumpMove.Speed;
						Owner.mOtherYSpd = 0.0f;
						Owner.mOtherYAcl = 0.0f;
						Owner.mYAcl = Owner.mStatus.Param.mJumpParam.mLongDoubleJumpMove.Gravity;
					}
					else
					{
						Owner.mDSpd = Owner.mDAcl = 0.0f;
						Owner.mFSpd = 0.0f;
						Owner.mbJumpFront = false;
						Owner.mFAcl = 0.0f;
						Owner.mYSpd = Owner.mStatus.Param.mJumpParam.mDoubleJumpMove.Speed;
						Owner.mOtherYSpd = 0.0f;
						Owner.mOtherYAcl = 0.0f;
						Owner.mYAcl = Owner.mStatus.Param.mJumpParam.mDoubleJumpMove.Gravity;
					}

					// Air time, distance and speed restart at zero so they count from this jump.
					Owner.mAirTime = 0;
					Owner.mAirDist = 0.0f;
					Owner.mAirSpeed = 0.0f;

					NextStep(AnimStep + 1);
				}
				break;
				
			case STEP.FALLWAIT:
				{
					// The test works as "no longer rising": an mYSpd of 0.00005 or any negative
					// value passes, while 0.0001 itself does not.
					if (Owner.mYSpd < 0.0001f)
					{
						// Set just before the request, so AnimFALL's START passes 0.3 to
						// startAnimator for its fall motion and then clears it.
						Owner.MotHokanFrame = 0.3f;
						Owner.animReq("AnimFALL", false, false);
						NextStep(AnimStep + 1);
					}
				}
				break;

			// REQWAIT has no work, so animReq is not repeated on later Exec calls.
			case STEP.REQWAIT:
				break;
		}
	}

	private void optionMotion_jump_rise()
	{
		int type = Owner.mType;
		switch (type)
		{

		}
	}
}

/**
 * WvA - 
 */
public class AnimFALL : AnimBase
{
	enum STEP
	{
		START,
		WAIT_TAKEON,
		RISEWAIT,
	}

	string MotName = string.Empty;
    string RiseMotName = string.Empty;

	public override eANIMNO getAnimNo() { return eANIMNO.FALL; }
	
	public override void Init()
	{
		base.Init();

		Utility.setFLAG(ref Owner.mAnmF, CharacterCore.ANMF_BASE_DEFENSE);

		// X^bi - ON
		Owner.setTakeOnStiff(ChrDefine.eSTIFF.TAKEON);

		// cO
		{
			// WvɓRAjV
			Owner.CHRCTRL_SET_TAKEONTYPE(ChrDefine.TAKEON_JUMPFALL);
		}

		// [V
		if (Owner.mCmnAnimDirects.mCmnMotionParam.isJumpCmn) {
			MotName = CharacterCore.convMotNoToChrCmn(Owner, ChrMotionDefine.CHRCMN_NORMAL_007);
            RiseMotName = CharacterCore.convMotNoToChrCmn(Owner, ChrMotionDefine.CHRCMN_NORMAL_006);
		}
		else {
			MotName = CharacterCore.convMotNoToChr(Owner, ChrMotionDefine.CHRMOT_NORMAL_0007);
            RiseMotName = CharacterCore.convMotNoToChr(Owner, ChrMotionDefine.CHRMOT_NORMAL_0006);
		}

        // If layer 0 is currently playing the rise motion (compared by short name hash), the fall
        // waits in RISEWAIT for it to finish instead of starting the fall motion over it.
        if (Owner.keepAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash(RiseMotName))
        {
            NextStep((int)STEP.RISEWAIT);
        }

		// AjI[V - ON
        Owner.mAnimParam.SetPartsParam(Owner.mCmnAnimDirects.mCmnFallAnmParam);
	}
	
	public override void Exec()
	{
		base.Exec();

		switch ((STEP)AnimStep)
		{
			case STEP.START:
				// The fall motion starts only once vertical speed is below 0.0001. Until then the
				// step stays START, and this also applies after a return from RISEWAIT.
				if (Owner.mYSpd < 0.0001f)
				{
					Animator animator = cachedAnimator;
					if (animator == null)
					{
						break;
					}

					// 
					startAnimator(MotName, Owner.MotHokanFrame, ChrMotionDefine.CHRMOT_NORMAL_0007);
					// Clears the value consumed above, so it applies to this start only.
					Owner.MotHokanFrame = 0.0f;

					NextStep(AnimStep + 1);
				}
				break;
			
			// WAIT_TAKEON does no work in this class; the step stays here after the fall motion
			// starts.
			case STEP.WAIT_TAKEON:
				break;

		case STEP.RISEWAIT:
                        {
                            // When the rise motion ends, control returns to START, which still
                            // waits on mYSpd before starting the fall motion.
                            if (isAnimatorEnd(RiseMotName, false))
                            {
								NextStep((int)STEP.START);
                            }
                        }
                        break;
				
		}
	}
}

/**
 * wdUXL
 */
public class AnimFALL_SKILL : AnimBase
{
    enum STEP
    {
        START,
        WAIT_TAKEON,
		RISEWAIT,
    }

    string MotName = string.Empty;
    string RiseMotName = string.Empty;
	
	public override eANIMNO getAnimNo() { return eANIMNO.FALL_SKILL; }
	
	public override void Init()
	{
		base.Init();

		// WvVAj
		Utility.setFLAG(ref Owner.mAnmF, 2181040160u);

		Utility.orFLAG(ref Owner.mNotF, CharacterCore.NOTF_PRG_MOTIONQWIERING_CONTINUEQWIERING);

		// OɈړɂ SKILL_APPROACH or SKILL_BASE
		
		// cO
		{
			Owner.CHRCTRL_SET_TAKEONTYPE(ChrDefine.TAKEON_CONTINUE);
		}

		// [V
		if (Owner.mCmnAnimDirects.mCmnMotionParam.isJumpCmn) {
			MotName = CharacterCore.convMotNoToChrCmn(Owner, ChrMotionDefine.CHRCMN_NORMAL_007);
		}
		else {
			MotName = CharacterCore.convMotNoToChr(Owner, ChrMotionDefine.CHRMOT_NORMAL_0007);
		}

		// AjI[V - ON
        Owner.mAnimParam.SetPartsParam(Owner.mCmnAnimDirects.mCmnFallAnmParam);
	}
	
	public override void Exec()
	{
		base.Exec();

		switch ((STEP)AnimStep)
		{
			// Unlike AnimFALL, START does not wait on mYSpd; it starts the fall motion as soon as
			// an animator is available.
			case STEP.START:
				{
					Animator animator = cachedAnimator;
					if (animator == null)
					{
						break;
					}

					startAnimator(MotName, Owner.MotHokanFrame, ChrMotionDefine.CHRMOT_NORMAL_0007);
					Owner.MotHokanFrame = 0.0f;

					NextStep(AnimStep + 1);

					//Vʂɂ悵
					Owner.mYAcl = Owner.mStatus.Param.mJumpParam.mJumpMove.Gravity;
					// Gravity comes from the normal jump parameters and mYSpd is the negated
					// launch speed. With a Speed of 12, the character starts falling at -12 rather
					// than from rest.
					Owner.mYSpd = -Owner.mStatus.Param.mJumpParam.mJumpMove.Speed;
				}
				break;
				
			case STEP.WAIT_TAKEON:
                // Leaves the fall once ANMF_BASE_DEFENSE is clear in mAnmF. The approach variant
                // needs both a lock-on target and CheckSKillAprroach to accept mTargetChrCore;
                // otherwise SKILL_BASE is requested.
                if (!Utility.tstFLAG(Owner.mAnmF, CharacterCore.ANMF_BASE_DEFENSE))
                {
					if (Owner.mLockonTarget != null && Owner.CheckSKillAprroach(Owner.mTargetChrCore))
					{
						Owner.animReq("AnimSKILLAPPROACH", false, false);
					}
					else
					{
						Owner.animReq("AnimSKILL_BASE", false, false);
					}
					

					// The approach-fall effect uses the usual lookup, but it is issued through
					// requestEftFromParam instead of being stored in mEffectParam.
					CmnAnimDirects.Substance direct = null;

					if (App.LocalSystem<EffectSystem>.Instance != null) {
						direct = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(Owner.mCmnAnimDirects.mEftApproachFall.Name);
					}
					if (direct != null) {
						Owner.requestEftFromParam(direct.mEftApproachFall);
					}
					else {
						Owner.requestEftFromParam(Owner.mCmnAnimDirects.mEftApproachFall);
					}
				}
				break;

		case STEP.RISEWAIT:
                        {
                            if (isAnimatorEnd(RiseMotName, false))
                            {
								NextStep((int)STEP.START);
                            }
                        }
                        break;
		}
	}
}
/**
 * WvA - 
 */
public class AnimJUMP : AnimBase
{
	enum STEP
	{
		START,
		RISE,
		FALLWAIT,
		REQWAIT,
	}
	
	string MotNameStart = string.Empty;
	string MotNameRise = string.Empty;
	
	public override eANIMNO getAnimNo() { return eANIMNO.JUMP; }
	
	public override void Init()
	{
		base.Init();

		Utility.setFLAG(ref Owner.mAnmF, 8u);

		// W~ - ON
		Owner.MOVE_STOP(true, true);

		// O - ON
		Owner.rollTarget(0.0f);
		Owner.SetFrontVec(CharacterCore.eFightDistMode.BOTH, false);

		// X^bi - ON
		Owner.setTakeOnStiff(ChrDefine.eSTIFF.TAKEON);

		// DOTG[g
		CmnAnimDirects.Substance direct = null;
		if (App.LocalSystem<EffectSystem>.Instance != null) {
			direct = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(Owner.mCmnAnimDirects.mEftJump.Name);
		}
		if (direct != null) {
			Owner.mEffectParam.Set(direct.mEftJump);
		}
		else {
			Owner.mEffectParam.Set(Owner.mCmnAnimDirects.mEftJump);
		}

		// [V
		if (Owner.mCmnAnimDirects.mCmnMotionParam.isJumpCmn) {
			MotNameStart = CharacterCore.convMotNoToChrCmn(Owner, ChrMotionDefine.CHRCMN_NORMAL_005);
			MotNameRise = CharacterCore.convMotNoToChrCmn(Owner, ChrMotionDefine.CHRCMN_NORMAL_006);
		}
		else {
			MotNameStart = CharacterCore.convMotNoToChr(Owner, ChrMotionDefine.CHRMOT_NORMAL_0005);
			MotNameRise = CharacterCore.convMotNoToChr(Owner, ChrMotionDefine.CHRMOT_NORMAL_0006);
		}

		// AjI[V - ON
        Owner.mAnimParam.SetPartsParam(Owner.mCmnAnimDirects.mCmnJumpAnmParam);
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
						// With no animator, START is retried on the next Exec.
						break;
					}

					startAnimator(MotNameStart, 0, ChrMotionDefine.CHRMOT_NORMAL_0005);
					NextStep(AnimStep + 1);
				}
				break;
			
			case STEP.RISE:
				// With an mJumpFrame of 4, the take-off motion runs until the first Exec where
				// AnimFramePass reaches 4, and only then is upward speed applied.
				if (AnimFramePass >= Owner.mStatus.Param.mJumpParam.mJumpMove.mJumpFrame)
				{
					{
						// 
						startAnimator(MotNameRise, 0, ChrMotionDefine.CHRMOT_NORMAL_0006);

						// The flags change at lift-off rather than in Init: ANMF_BASE_DEFENSE is
						// added and ANMF_TRANS_CONVERT_ADJUST_POSROT is dropped only once the rise
						// motion starts.
						Utility.orFLAG(ref Owner.mAnmF, CharacterCore.ANMF_BASE_DEFENSE); // O - ON
						Utility.clrFLAG(ref Owner.mAnmF, CharacterCore.ANMF_TRANS_CONVERT_ADJUST_POSROT);
						Utility.orFLAG(ref Owner.mPrgF, CharacterCore.PRGF_EXEC_MOTIONQWIERING); // Ƃ̎n_̑҂Lu

						// This is the same launch reset as AnimDOUBLEJUMP, but it uses mJumpMove
						// speed and gravity.
						Owner.mDSpd = Owner.mDAcl = 0.0f;
						Owner.mFSpd = 0.0f;
						Owner.mbJumpFront = false;
						Owner.mFAcl = 0.0f;
						Owner.mYSpd = Owner.mStatus.Param.mJumpParam.mJumpMove.Speed;
						Owner.mOtherYSpd = 0.0f;
						Owner.mOtherYAcl = 0.0f;
						Owner.mYAcl = Owner.mStatus.Param.mJumpParam.mJumpMove.Gravity;

						Owner.mAirTime = 0;
						Owner.mAirDist = 0.0f;
						Owner.mAirSpeed = 0.0f;
					}

					NextStep(AnimStep + 1);
				}
				break;
				
			case STEP.FALLWAIT:
				if (Owner.mYSpd < 0.0001f)
				{
					// AnimFALL is requested without setting MotHokanFrame, so the fall motion
					// starts with whatever value MotHokanFrame holds at that moment.
					Owner.animReq("AnimFALL", false, false);
					NextStep(AnimStep + 1);
				}
				break;

			case STEP.REQWAIT:
				break;
		}
	}
}
/**
 * o[WvA - X^  氏郂[V уL[
 */
public class AnimJUMP_SKILL : AnimBase
{
	enum STEP
	{
		START,
		RISE,
		FALLWAIT,
		REQWAIT,
	}
	string MotNameStart = string.Empty;
	string MotNameRise = string.Empty;
	
	public override eANIMNO getAnimNo() { return eANIMNO.JUMP_SKILL; }
	
	public override void Init()
	{
		base.Init();

		Utility.setFLAG(ref Owner.mAnmF, 33560584u);
		Utility.orFLAG(ref Owner.mNotF, 4u);

		// W~ - ON
		Owner.MOVE_STOP(true, true);

		// O - ON
		Owner.rollTarget(0.0f);
		Owner.SetFrontVec(CharacterCore.eFightDistMode.BOTH, false);

		// X^bi - ON
		Owner.setTakeOnStiff(ChrDefine.eSTIFF.TAKEON);

		// DOTG[g
		CmnAnimDirects.Substance direct = null;
		if (App.LocalSystem<EffectSystem>.Instance != null) {
			direct = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(Owner.mCmnAnimDirects.mEftJump.Name);
		}
		if (direct != null) {
			Owner.mEffectParam.Set(direct.mEftJump);
		}
		else {
			Owner.mEffectParam.Set(Owner.mCmnAnimDirects.mEftJump);
		}

		// [V
		if (Owner.mCmnAnimDirects.mCmnMotionParam.isJumpCmn) {
			MotNameStart = CharacterCore.convMotNoToChrCmn(Owner, ChrMotionDefine.CHRCMN_NORMAL_005);
			MotNameRise = CharacterCore.convMotNoToChrCmn(Owner, ChrMotionDefine.CHRCMN_NORMAL_006);
		}
		else {
			MotNameStart = CharacterCore.convMotNoToChr(Owner, ChrMotionDefine.CHRMOT_NORMAL_0005);
			MotNameRise = CharacterCore.convMotNoToChr(Owner, ChrMotionDefine.CHRMOT_NORMAL_0006);
		}

		// AjI[V - ON
        Owner.mAnimParam.SetPartsParam(Owner.mCmnAnimDirects.mCmnJumpAnmParam);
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

					startAnimator(MotNameStart, 0, ChrMotionDefine.CHRMOT_NORMAL_0005);
					NextStep(AnimStep + 1);
				}
				break;
			
			case STEP.RISE:
				// mSkillJumpParm is filled from the status jump parameters only when null, so a
				// value already placed on the owner overrides the frame count, speed and gravity
				// for this jump.
				if (Owner.mSkillJumpParm == null)
				{
					Owner.mSkillJumpParm = Owner.mStatus.Param.mJumpParam;
				}
				if (AnimFramePass >= Owner.mSkillJumpParm.mJumpMove.mJumpFrame)
				{
					{
						// 
						startAnimator(MotNameRise, 0, ChrMotionDefine.CHRMOT_NORMAL_0006);

						Utility.orFLAG(ref Owner.mAnmF, CharacterCore.ANMF_BASE_DEFENSE); // O - ON
						Utility.clrFLAG(ref Owner.mAnmF, CharacterCore.ANMF_TRANS_CONVERT_ADJUST_POSROT);
						Utility.orFLAG(ref Owner.mPrgF, CharacterCore.PRGF_EXEC_MOTIONQWIERING); // Ƃ̎n_̑҂Lu

						Owner.mDSpd = Owner.mDAcl = 0.0f;
						Owner.mFSpd = 0.0f;
						Owner.mbJumpFront = false;
						Owner.mFAcl = 0.0f;
						Owner.mYSpd = Owner.mSkillJumpParm.mJumpMove.Speed;
						Owner.mOtherYSpd = 0.0f;
						Owner.mOtherYAcl = 0.0f;
						Owner.mYAcl = Owner.mSkillJumpParm.mJumpMove.Gravity;

						Owner.mAirTime = 0;
						Owner.mAirDist = 0.0f;
						Owner.mAirSpeed = 0.0f;
					}

					NextStep(AnimStep + 1);
				}
				break;
				
			case STEP.FALLWAIT:
				// Once mYSpd is below 0.0001, AnimSKILL_BASE is requested instead of AnimFALL.
				if (Owner.mYSpd < 0.0001f)
				{
					Owner.animReq("AnimSKILL_BASE", false, false);
				}
				break;

			case STEP.REQWAIT:
				break;
		}
	}
}

/**
 * o[WvA - X^  氏郂[V уL[
 */
public class AnimJUMP_SKILLAPPROACH : AnimBase
{
	enum STEP
	{
		START,
		RISE,
		FALLWAIT,
		REQWAIT,
	}
	string MotNameStart = string.Empty;
	string MotNameRise = string.Empty;

	/// <summary>
	/// Set once execSKillAprroach returns true during FALLWAIT, and reset at lift-off, so the
	/// approach run that follows the second startSKillAprroach is tracked from false.
	/// </summary>
	private bool bApproach = false;
	public override eANIMNO getAnimNo() { return eANIMNO.JUMP_SKILLAPPROACH; }
	
	public override void Init()
	{
		base.Init();

		Utility.setFLAG(ref Owner.mAnmF, 33560584u);
		Utility.orFLAG(ref Owner.mNotF, 4u);

		// W~ - ON
		Owner.MOVE_STOP(true, true);

		// O - ON
		Owner.rollTarget(0.0f);
		Owner.SetFrontVec(CharacterCore.eFightDistMode.BOTH, false);

		// X^bi - ON
		Owner.setTakeOnStiff(ChrDefine.eSTIFF.TAKEON);

		// DOTG[g
		CmnAnimDirects.Substance direct = null;
		if (App.LocalSystem<EffectSystem>.Instance != null) {
			direct = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(Owner.mCmnAnimDirects.mEftJump.Name);
		}
		if (direct != null) {
			Owner.mEffectParam.Set(direct.mEftJump);
		}
		else {
			Owner.mEffectParam.Set(Owner.mCmnAnimDirects.mEftJump);
		}

		// [V
		if (Owner.mCmnAnimDirects.mCmnMotionParam.isJumpCmn) {
			MotNameStart = CharacterCore.convMotNoToChrCmn(Owner, ChrMotionDefine.CHRCMN_NORMAL_005);
			MotNameRise = CharacterCore.convMotNoToChrCmn(Owner, ChrMotionDefine.CHRCMN_NORMAL_006);
		}
		else {
			MotNameStart = CharacterCore.convMotNoToChr(Owner, ChrMotionDefine.CHRMOT_NORMAL_0005);
			MotNameRise = CharacterCore.convMotNoToChr(Owner, ChrMotionDefine.CHRMOT_NORMAL_0006);
		}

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

					startAnimator(MotNameStart, 0, ChrMotionDefine.CHRMOT_NORMAL_0005);
					// The approach starts together with the take-off motion and is started again
					// at lift-off in RISE.
					Owner.startSKillAprroach();
					NextStep(AnimStep + 1);
				}
				break;
			
			case STEP.RISE:
				// Uses the status jump parameters directly, unlike AnimJUMP_SKILL, which reads
				// mSkillJumpParm.
				if (AnimFramePass >= Owner.mStatus.Param.mJumpParam.mJumpMove.mJumpFrame)
				{
					{
						// 
						startAnimator(MotNameRise, 0, ChrMotionDefine.CHRMOT_NORMAL_0006);

						Utility.orFLAG(ref Owner.mAnmF, CharacterCore.ANMF_BASE_DEFENSE); // O - ON
						Utility.clrFLAG(ref Owner.mAnmF, CharacterCore.ANMF_TRANS_CONVERT_ADJUST_POSROT);
						Utility.orFLAG(ref Owner.mPrgF, CharacterCore.PRGF_EXEC_MOTIONQWIERING); // Ƃ̎n_̑҂Lu

						Owner.mDSpd = Owner.mDAcl = 0.0f;
						Owner.mFSpd = 0.0f;
						Owner.mbJumpFront = false;
						Owner.mFAcl = 0.0f;
						Owner.mYSpd = Owner.mStatus.Param.mJumpParam.mJumpMove.Speed;
						Owner.mOtherYSpd = 0.0f;
						Owner.mOtherYAcl = 0.0f;
						Owner.mYAcl = Owner.mStatus.Param.mJumpParam.mJumpMove.Gravity;

						Owner.mAirTime = 0;
						Owner.mAirDist = 0.0f;
						Owner.mAirSpeed = 0.0f;

						Owner.startSKillAprroach();
						bApproach = false;
					}

					NextStep(AnimStep + 1);
				}
				break;
				
			case STEP.FALLWAIT:
				// execSKillAprroach is called on each FALLWAIT Exec until it returns true, and
				// then no longer. The fall check below runs either way, so SKILL_BASE can be
				// requested before the approach reports completion.
				if( !bApproach )
				{
					bApproach = Owner.execSKillAprroach();
				}
				if (Owner.mYSpd < 0.0001f)
				{
					Owner.animReq("AnimSKILL_BASE", false, false);
				}
				break;

			case STEP.REQWAIT:
				break;
		}
	}
}
