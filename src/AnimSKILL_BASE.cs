/*
 * Runs the owner's current skill as a small step machine whose variant is picked by
 * mNowSkillAction.mSkillAnimeType, and Init, Exec and PostExec each dispatch to the matching
 * variant. Each init variant loads the skill's animation, effect, audio, attack and shot data by
 * mSkillParamName and takes MotNameList[0] as the first motion. Each Exec variant starts that
 * motion once cachedAnimator exists and advances AnimStep to 1. The PostExec variants handle the
 * later steps: they chain further motions from MotNameList, and they either close the attack or
 * request AnimFALL.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimSKILL_BASE : AnimBase
{
	private enum STEP
	{
		START = 0,
		ENDCHECK = 1
	}

	private enum JUMPATTACK00STEP
	{
		START = 0,
		LOOP = 1,
		ENDCHECK = 2
	}

	private enum ANTIAIRSTEP
	{
		START = 0,
		LOOP = 1,
		ENDCHECK = 2
	}

	private enum AIRSTEP
	{
		START = 0,
		LOOP = 1,
		ENDCHECK = 2
	}

	private enum ATEMI00STEP
	{
		START = 0,
		STARTEND = 1,
		LOOP = 2,
		ENDCHECK = 3
	}

	/// <summary>
	/// Motion being waited on: set from MotNameList[0] at init, and replaced by MotNameList[1] in
	/// the jump, anti-air and air chains.
	/// </summary>
	private string MotName = string.Empty;

	/// <summary>
	/// Number of frames the ATEMI00 loop motion is held before the closing motion starts; computed
	/// once in init_Atemi00.
	/// </summary>
	private float atemiLoopFrame;

	public override eANIMNO getAnimNo()
	{
		// The animation number comes from the skill action data rather than a constant, so this
		// one class serves every skill.
		return (eANIMNO)Owner.mNowSkillAction.mSkillAnimeNo;
	}

	public override void Init()
	{
		base.Init();
		// EXATTACK00 shares the default variant, EXANTIAIRATTACK00 shares the anti-air variant,
		// and any unlisted type falls back to the default.
		switch (Owner.mNowSkillAction.mSkillAnimeType)
		{
		default:
			init_default();
			break;
		case ChrDefine.eANIMTYPE.JUMPATTACK00:
			init_jumpAttack00();
			break;
		case ChrDefine.eANIMTYPE.ANTIAIRATTACK00:
			init_antiAirAttack00();
			break;
		case ChrDefine.eANIMTYPE.AIRATTACK00:
			init_airAttack00();
			break;
		case ChrDefine.eANIMTYPE.EXATTACK00:
			init_default();
			break;
		case ChrDefine.eANIMTYPE.EXANTIAIRATTACK00:
			init_antiAirAttack00();
			break;
		case ChrDefine.eANIMTYPE.ATEMI00:
			init_Atemi00();
			break;
		}
		// For CPU-controlled owners a flag is also set on the CPU state after the variant's own
		// setup.
		if (Owner.isCPU())
		{
			Utility.orFLAG(ref Owner.mCPU.mCpuF, 131072u);
		}
	}

	public override void Exec()
	{
		base.Exec();
		// The type is read again on every call, so Init, Exec and PostExec stay on one variant
		// only while mSkillAnimeType does not change.
		switch (Owner.mNowSkillAction.mSkillAnimeType)
		{
		default:
			Exec_default();
			break;
		case ChrDefine.eANIMTYPE.JUMPATTACK00:
			Exec_jumpAttack00();
			break;
		case ChrDefine.eANIMTYPE.ANTIAIRATTACK00:
			Exec_antiAirAttack00();
			break;
		case ChrDefine.eANIMTYPE.AIRATTACK00:
			Exec_airAttack00();
			break;
		case ChrDefine.eANIMTYPE.EXATTACK00:
			Exec_default();
			break;
		case ChrDefine.eANIMTYPE.EXANTIAIRATTACK00:
			Exec_antiAirAttack00();
			break;
		case ChrDefine.eANIMTYPE.ATEMI00:
			Exec_Atemi00();
			break;
		}
	}

	public override void PostExec()
	{
		base.PostExec();
		// Same mapping as Init and Exec; every step after START is handled here rather than in
		// Exec.
		switch (Owner.mNowSkillAction.mSkillAnimeType)
		{
		default:
			PostExec_default();
			break;
		case ChrDefine.eANIMTYPE.JUMPATTACK00:
			PostExec_jumpAttack00();
			break;
		case ChrDefine.eANIMTYPE.ANTIAIRATTACK00:
			PostExec_antiAirAttack00();
			break;
		case ChrDefine.eANIMTYPE.AIRATTACK00:
			PostExec_airAttack00();
			break;
		case ChrDefine.eANIMTYPE.EXATTACK00:
			PostExec_default();
			break;
		case ChrDefine.eANIMTYPE.EXANTIAIRATTACK00:
			PostExec_antiAirAttack00();
			break;
		case ChrDefine.eANIMTYPE.ATEMI00:
			PostExec_Atemi00();
			break;
		}
	}

	// SkillAction

	public void init_default()
	{
		Owner.SET_ACTION_ANMF(0u);
		// The skill animator controller is set before the animation, effect and audio data for the
		// skill are loaded by name.
		Owner.SetRuntimeAnimatorController(Owner.SkillAnimatorController);
		Owner.MOVE_STOP();
		Owner.rollTarget();
		Owner.CHRANIM_SET(Owner.mNowSkillAction.mSkillParamName);
		Owner.CHREFFECT_SET(Owner.mNowSkillAction.mSkillParamName);
		Owner.CHRAUDIO_SET(Owner.mNowSkillAction.mSkillParamName);
		// Attack data is reserved under three names built from the skill name: for a skill called
		// NAME these are NAME, NAME_01 and NAME_02.
		Owner.SetAtkReserve(Owner.mNowSkillAction.mSkillParamName);
		// mStringWork is cleared before each build, so the _01 and _02 suffixes never stack onto
		// one another.
		Owner.ClearStringWork();
		Owner.mStringWork.Append(Owner.mNowSkillAction.mSkillParamName);
		Owner.mStringWork.Append("_01");
		Owner.SetAtkReserve(Owner.mStringWork.ToString());
		Owner.ClearStringWork();
		Owner.mStringWork.Append(Owner.mNowSkillAction.mSkillParamName);
		Owner.mStringWork.Append("_02");
		Owner.SetAtkReserve(Owner.mStringWork.ToString());
		Owner.SetShotReserveList(Owner.mNowSkillAction.mSkillParamName);
		MotName = Owner.mAnimParam.MotNameList[0];
	}

	public void Exec_default()
	{
		switch ((STEP)AnimStep)
		{
		case STEP.START:
			// With no Animator cached the step stays at START and is retried on the next Exec.
			if (!(cachedAnimator == null))
			{
				startAnimator(MotName);
				NextStep(AnimStep + 1);
				break;
			}
			break;
		case STEP.ENDCHECK:
			break;
		}
	}

	public void PostExec_default()
	{
		switch ((STEP)AnimStep)
		{
		case STEP.ENDCHECK:
			// When the motion ends, the attack is closed and mFSpd is zeroed.
			if (isAnimatorEnd(MotName, false))
			{
				Owner.CHRATK_ENDANM();
				Owner.mFSpd = 0f;
			}
			break;
		}
	}

	//空中必殺ジャンプ専用
	public void init_jumpAttack00()
	{
		Owner.SET_ACTION_ANMF(0u);
		Owner.SetRuntimeAnimatorController(Owner.SkillAnimatorController);
		Owner.MOVE_STOP();
		Owner.rollTarget();
		Owner.CHRANIM_SET(Owner.mNowSkillAction.mSkillParamName);
		Owner.CHREFFECT_SET(Owner.mNowSkillAction.mSkillParamName);
		Owner.CHRAUDIO_SET(Owner.mNowSkillAction.mSkillParamName);
		Owner.SetAtkReserve(Owner.mNowSkillAction.mSkillParamName);
		Owner.ClearStringWork();
		Owner.mStringWork.Append(Owner.mNowSkillAction.mSkillParamName);
		Owner.mStringWork.Append("_01");
		Owner.SetAtkReserve(Owner.mStringWork.ToString());
		Owner.ClearStringWork();
		Owner.mStringWork.Append(Owner.mNowSkillAction.mSkillParamName);
		Owner.mStringWork.Append("_02");
		Owner.SetAtkReserve(Owner.mStringWork.ToString());
		Owner.SetShotReserveList(Owner.mNowSkillAction.mSkillParamName);
		MotName = Owner.mAnimParam.MotNameList[0];
		// This take-on type setting is the only difference from init_default.
		Owner.CHRCTRL_SET_TAKEONTYPE(7);
	}

	public void Exec_jumpAttack00()
	{
		// Only START is handled here; moving to LOOP hands the rest to PostExec_jumpAttack00.
		switch ((JUMPATTACK00STEP)AnimStep)
		{
		case JUMPATTACK00STEP.START:
			if (!(cachedAnimator == null))
			{
				startAnimator(MotName);
				NextStep(AnimStep + 1);
				break;
			}
			break;
		}
	}

	public void PostExec_jumpAttack00()
	{
		switch ((JUMPATTACK00STEP)AnimStep)
		{
		case JUMPATTACK00STEP.LOOP:
			// When motion 0 ends, MotNameList[1] becomes the current motion and the step moves to
			// ENDCHECK, which this variant does not handle.
			if (isAnimatorEnd(MotName, false))
			{
				MotName = Owner.mAnimParam.MotNameList[1];
				startAnimator(MotName);
				NextStep(AnimStep + 1);
			}
			break;
		}
	}

	//対空必殺専用
	public void init_antiAirAttack00()
	{
		Owner.SET_ACTION_ANMF(0u);
		Owner.SetRuntimeAnimatorController(Owner.SkillAnimatorController);
		Owner.MOVE_STOP();
		Owner.rollTarget();
		Owner.CHRANIM_SET(Owner.mNowSkillAction.mSkillParamName);
		Owner.CHREFFECT_SET(Owner.mNowSkillAction.mSkillParamName);
		Owner.CHRAUDIO_SET(Owner.mNowSkillAction.mSkillParamName);
		Owner.SetAtkReserve(Owner.mNowSkillAction.mSkillParamName);
		Owner.ClearStringWork();
		Owner.mStringWork.Append(Owner.mNowSkillAction.mSkillParamName);
		Owner.mStringWork.Append("_01");
		Owner.SetAtkReserve(Owner.mStringWork.ToString());
		Owner.ClearStringWork();
		Owner.mStringWork.Append(Owner.mNowSkillAction.mSkillParamName);
		Owner.mStringWork.Append("_02");
		Owner.SetAtkReserve(Owner.mStringWork.ToString());
		Owner.SetShotReserveList(Owner.mNowSkillAction.mSkillParamName);
		MotName = Owner.mAnimParam.MotNameList[0];
	}

	public void Exec_antiAirAttack00()
	{
		switch ((ANTIAIRSTEP)AnimStep)
		{
		case ANTIAIRSTEP.START:
			if (!(cachedAnimator == null))
			{
				startAnimator(MotName);
				NextStep(AnimStep + 1);
				break;
			}
			break;
		}
	}

	public void PostExec_antiAirAttack00()
	{
		// Anti-air chain: motion 0, then motion 1 started together with
		// OPTION_PLAY_NEXTMOTION_ALL, then a request for AnimFALL; MotNameList must hold at least
		// two names.
		switch ((ANTIAIRSTEP)AnimStep)
		{
		case ANTIAIRSTEP.LOOP:
			if (isAnimatorEnd(MotName, false))
			{
				MotName = Owner.mAnimParam.MotNameList[1];
				startAnimator(MotName);
				Owner.OPTION_PLAY_NEXTMOTION_ALL();
				NextStep(AnimStep + 1);
			}
			break;
		case ANTIAIRSTEP.ENDCHECK:
			// MotName now holds motion 1. When it ends, AnimFALL is requested and the step moves
			// past the last named value, so the request is made only once.
			if (isAnimatorEnd(MotName, false))
			{
				Owner.animReq("AnimFALL");
				NextStep(AnimStep + 1);
			}
			break;
		}
	}

	//空中必殺専用
	public void init_airAttack00()
	{
		Owner.SET_ACTION_ANMF(0u);
		Owner.SetRuntimeAnimatorController(Owner.SkillAnimatorController);
		Owner.MOVE_STOP();
		Owner.rollTarget();
		Owner.CHRANIM_SET(Owner.mNowSkillAction.mSkillParamName);
		Owner.CHREFFECT_SET(Owner.mNowSkillAction.mSkillParamName);
		Owner.CHRAUDIO_SET(Owner.mNowSkillAction.mSkillParamName);
		Owner.SetAtkReserve(Owner.mNowSkillAction.mSkillParamName);
		Owner.ClearStringWork();
		Owner.mStringWork.Append(Owner.mNowSkillAction.mSkillParamName);
		Owner.mStringWork.Append("_01");
		Owner.SetAtkReserve(Owner.mStringWork.ToString());
		Owner.ClearStringWork();
		Owner.mStringWork.Append(Owner.mNowSkillAction.mSkillParamName);
		Owner.mStringWork.Append("_02");
		Owner.SetAtkReserve(Owner.mStringWork.ToString());
		Owner.SetShotReserveList(Owner.mNowSkillAction.mSkillParamName);
		MotName = Owner.mAnimParam.MotNameList[0];
	}

	public void Exec_airAttack00()
	{
		switch ((AIRSTEP)AnimStep)
		{
		case AIRSTEP.START:
			if (!(cachedAnimator == null))
			{
				startAnimator(MotName);
				NextStep(AnimStep + 1);
				break;
			}
			break;
		}
	}

	public void PostExec_airAttack00()
	{
		// Same chain as the anti-air variant: motion 0, motion 1 with OPTION_PLAY_NEXTMOTION_ALL,
		// then AnimFALL.
		switch ((AIRSTEP)AnimStep)
		{
		case AIRSTEP.LOOP:
			if (isAnimatorEnd(MotName, false))
			{
				MotName = Owner.mAnimParam.MotNameList[1];
				startAnimator(MotName);
				Owner.OPTION_PLAY_NEXTMOTION_ALL();
				NextStep(AnimStep + 1);
			}
			break;
		case AIRSTEP.ENDCHECK:
			if (isAnimatorEnd(MotName, false))
			{
				Owner.animReq("AnimFALL");
				NextStep(AnimStep + 1);
			}
			break;
		}
	}

	public void init_Atemi00()
	{
		Owner.SET_ACTION_ANMF(0u);
		Owner.SetRuntimeAnimatorController(Owner.SkillAnimatorController);
		Owner.MOVE_STOP();
		Owner.rollTarget();
		Owner.CHRANIM_SET(Owner.mNowSkillAction.mSkillParamName);
		Owner.CHREFFECT_SET(Owner.mNowSkillAction.mSkillParamName);
		Owner.CHRAUDIO_SET(Owner.mNowSkillAction.mSkillParamName);
		Owner.SetAtkReserve(Owner.mNowSkillAction.mSkillParamName);
		Owner.SetShotReserveList(Owner.mNowSkillAction.mSkillParamName);
		// The hit window is looked up by skill name. If flag 256 is set in mEt2F and the
		// ActionSystem game parameter list exists, only that list is searched. Otherwise the
		// owner's attack list is searched first, then each skill controller's list in order, and
		// the first match wins.
		ChrParam.AtkParam atkParam = null;
		if (Utility.tstFLAG(Owner.mEt2F, 256u) && App.LocalSystem<ActionSystem>.Instance != null && App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList != null)
		{
			atkParam = App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList.getAtkParam(Owner.mNowSkillAction.mSkillParamName);
		}
		else
		{
			atkParam = Owner.getAtkList().getAtkParam(Owner.mNowSkillAction.mSkillParamName);
			if (atkParam == null)
			{
				List<CharacterCore.CharacterSkillCtrl> characterSkillCtrlList = Owner.getSkillCtrlList();
				if (characterSkillCtrlList != null)
				{
					for (int i = 0; i < characterSkillCtrlList.Count; i++)
					{
						atkParam = characterSkillCtrlList[i].mAtkList.getAtkParam(Owner.mNowSkillAction.mSkillParamName);
						if (atkParam != null)
						{
							break;
						}
					}
				}
			}
		}
		if (atkParam != null)
		{
			// Example: DelayFrame 4 and LifeFrame 12 give an atemiLoopFrame of 16; when no entry
			// is found the value falls back to 5.
			atemiLoopFrame = atkParam.DelayFrame + atkParam.LifeFrame;
		}
		else
		{
			atemiLoopFrame = 5f;
		}
		MotName = Owner.mAnimParam.MotNameList[0];
	}

	public void Exec_Atemi00()
	{
		switch ((ATEMI00STEP)AnimStep)
		{
		case ATEMI00STEP.START:
			if (!(cachedAnimator == null))
			{
				startAnimator(MotName);
				NextStep(AnimStep + 1);
				break;
			}
			break;
		}
	}

	public void PostExec_Atemi00()
	{
		switch ((ATEMI00STEP)AnimStep)
		{
		case ATEMI00STEP.STARTEND:
			// ATEMI00 chain: STARTEND waits for motion 0, LOOP holds motion 1 for atemiLoopFrame,
			// then motion 2 plays. MotNameList must hold at least three names.
			if (isAnimatorEnd(MotName, false))
			{
				startAnimator(Owner.mAnimParam.MotNameList[1]);
				Owner.OPTION_PLAY_NEXTMOTION_ALL();
				NextStep(AnimStep + 1);
			}
			break;
		case ATEMI00STEP.LOOP:
			// With an atemiLoopFrame of 16, motion 2 starts on the first PostExec where
			// AnimFramePass is 16 or more.
			if (AnimFramePass >= atemiLoopFrame)
			{
				startAnimator(Owner.mAnimParam.MotNameList[2]);
				Owner.OPTION_PLAY_NEXTMOTION_ALL();
				NextStep(AnimStep + 1);
			}
			break;
		case ATEMI00STEP.ENDCHECK:
			if (isAnimatorEnd(MotName, false))
			{
				// Closes the attack and zeroes mFSpd, in the same way as the default variant.
				Owner.CHRATK_ENDANM();
				Owner.mFSpd = 0f;
			}
			break;
		}
	}
}
