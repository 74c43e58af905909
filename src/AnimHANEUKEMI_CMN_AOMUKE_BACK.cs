/// <summary>
/// Plays the backward recovery motion 2023 from the back-lying pose. Init sets a flag, ORs the
/// 18436 mask into mNotF, stops movement, and loads the animation parameters and the effect. Once
/// the animator is cached, Exec starts the motion with backward speed and acceleration from the
/// owner's status, plays a sound and sets MotHokanFrame to 0.3. When the motion finishes, PostExec
/// ends the attack animation and clears the mask.
/// </summary>
public class AnimHANEUKEMI_CMN_AOMUKE_BACK : AnimBase
{
	private ChrDefine.eEND_ANIM end;

	private string motName = string.Empty;

	public AnimHANEUKEMI_CMN_AOMUKE_BACK()
	{
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.HANEUKEMI_CMN_AOMUKE_BACK;
	}

	public override void Init()
	{
		base.Init();
		Utility.setFLAG(ref this.Owner.mAnmF, 524288u);
		Utility.orFLAG(ref this.Owner.mNotF, 18436u);
		this.Owner.MOVE_STOP(true, true);
		this.Owner.mAnimParam.Set(this.Owner.mCmnAnimDirects.mCmnHaneUkemiAOMUKEAnmParam);
		CmnAnimDirects.Substance substance = null;
		// The EffectSystem entry named after the owner's effect takes priority. The owner's own
		// entry is used when there is no system or no match.
		if (App.LocalSystem<EffectSystem>.Instance != null)
		{
			substance = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(this.Owner.mCmnAnimDirects.mEftHaneUkemiAOMUKE.Name);
		}
		if (substance != null)
		{
			this.Owner.mEffectParam.Set(substance.mEftHaneUkemiAOMUKE);
		}
		else
		{
			this.Owner.mEffectParam.Set(this.Owner.mCmnAnimDirects.mEftHaneUkemiAOMUKE);
		}
		this.motName = CharacterCore.convMotNoToChrCmn(this.Owner, 2023);
	}

	public override void Exec()
	{
		base.Exec();
		AnimHANEUKEMI_CMN_AOMUKE_BACK.STEP animStep = (AnimHANEUKEMI_CMN_AOMUKE_BACK.STEP)base.AnimStep;
		if (animStep != AnimHANEUKEMI_CMN_AOMUKE_BACK.STEP.START)
		{
		}
		else
		{
			UnityEngine.Animator cachedAnimator = base.cachedAnimator;
			if (cachedAnimator == null)
			{
				return;
			}
			base.startAnimator(this.motName, 0f, 2023, 1f);
			this.Owner.MOVE_SET_FRONT(this.Owner.mStatus.Param.mBackHaneUkemiSpd, this.Owner.mStatus.Param.mBackHaneUkemiAcl);
			App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Move_Ukemi");
			this.Owner.MotHokanFrame = 0.3f;
			this.NextStep(base.AnimStep + 1);
		}
	}

	public override void PostExec()
	{
		base.PostExec();
		AnimHANEUKEMI_CMN_AOMUKE_BACK.STEP animStep = (AnimHANEUKEMI_CMN_AOMUKE_BACK.STEP)base.AnimStep;
		if (animStep == AnimHANEUKEMI_CMN_AOMUKE_BACK.STEP.END)
		{
			if (base.isAnimatorEnd(this.motName, false))
			{
				this.Owner.CHRATK_ENDANM(this.end);
				// This clears the whole 18436 mask that Init set. Any of those bits that were
				// already set before this animation started are cleared as well.
				Utility.clrFLAG(ref this.Owner.mNotF, 18436u);
			}
		}
	}

	private enum STEP
	{
		START,
		END
	}
}
