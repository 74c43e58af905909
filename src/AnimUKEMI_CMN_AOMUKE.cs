/// <summary>
/// Runs a recovery roll from the back-lying pose, then requests AnimSIT when the motion ends. Init
/// sets a flag, clears mEtcF bits, ORs a mask into mNotF, stops movement, calls rollTarget and
/// SetFrontVec, and picks the effect. The motion is looked up by name rather than by number. On
/// each frame, Exec first lifts parts of that mask as AnimFramePass passes the cancel and
/// invincible thresholds, then runs the step logic.
/// </summary>
public class AnimUKEMI_CMN_AOMUKE : AnimBase
{
	private string motName = string.Empty;

	private string anmName = string.Empty;

	public AnimUKEMI_CMN_AOMUKE()
	{
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.UKEMI_CMN_AOMUKE;
	}

	public override void Init()
	{
		base.Init();
		Utility.setFLAG(ref this.Owner.mAnmF, 536870912u);
		Utility.clrFLAG(ref this.Owner.mEtcF, 3u);
		Utility.orFLAG(ref this.Owner.mNotF, 34095116u);
		this.Owner.MOVE_STOP(true, true);
		this.Owner.rollTarget(0f);
		this.Owner.SetFrontVec(CharacterCore.eFightDistMode.BOTH, false);
		CmnAnimDirects.Substance substance = null;
		if (App.LocalSystem<EffectSystem>.Instance != null)
		{
			substance = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(this.Owner.mCmnAnimDirects.mEftDownEscAomuke.Name);
		}
		if (substance != null)
		{
			this.Owner.mEffectParam.Set(substance.mEftDownEscAomuke);
		}
		else
		{
			this.Owner.mEffectParam.Set(this.Owner.mCmnAnimDirects.mEftDownEscAomuke);
		}
		this.anmName = "AnimSIT";
		this.motName = CharacterCore.convMotNameToChr(this.Owner, "3060_def_a");
	}

	public override void Exec()
	{
		base.Exec();
		float num = this.Owner.mStatus.Param.mUkemiCancelFrame;
		// This runs on every frame at or past mUkemiCancelFrame. The mask cleared here is the Init
		// mask without its 4 bit, which the invincible-frame check below clears on its own.
		if (base.AnimFramePass >= num)
		{
			Utility.clrFLAG(ref this.Owner.mAnmF, 536870912u);
			Utility.clrFLAG(ref this.Owner.mNotF, 34095112u);
			Utility.orFLAG(ref this.Owner.mNotF, 16777216u);
		}
		float num2 = this.Owner.mStatus.Param.mUkemiInvincibleFrame;
		// For example, if mUkemiCancelFrame is 10 and mUkemiInvincibleFrame is 15, the 4 bit stays
		// set through frames 10 to 14 and is cleared from frame 15 onward.
		if (base.AnimFramePass >= num2)
		{
			Utility.clrFLAG(ref this.Owner.mNotF, 4u);
		}
		AnimUKEMI_CMN_AOMUKE.STEP animStep = (AnimUKEMI_CMN_AOMUKE.STEP)base.AnimStep;
		if (animStep != AnimUKEMI_CMN_AOMUKE.STEP.START)
		{
			if (animStep != AnimUKEMI_CMN_AOMUKE.STEP.END)
			{
				if (animStep == AnimUKEMI_CMN_AOMUKE.STEP.REQWAIT)
				{
				}
			}
			else if (base.isAnimatorEnd(this.motName, false))
			{
				this.Owner.animReq(this.anmName, false, false);
				// This clears the 4 and 8 bits again, so they end up clear even when the motion
				// finishes before either frame threshold is reached.
				Utility.clrFLAG(ref this.Owner.mNotF, 12u);
				this.Owner.SET_NDMGTIMER(App.LocalSystem<ActionSystem>.Instance.mGameParameter.mUkemiNDmgFrame);
			}
		}
		else
		{
			UnityEngine.Animator cachedAnimator = base.cachedAnimator;
			if (cachedAnimator == null)
			{
				return;
			}
			base.startAnimator(this.motName, 0f, -1, 1f);
			// Direction 0 keeps the owner in place, 1 moves with the front speed and acceleration,
			// and -1 with the back ones. Any other value leaves the stop that Init applied.
			switch (this.Owner.mUkemiDir)
			{
			case 0:
				this.Owner.MOVE_SET_FRONT(0f, 0f);
				break;
			case 1:
				this.Owner.MOVE_SET_FRONT(this.Owner.mStatus.Param.mUkemiFrontFSpd, this.Owner.mStatus.Param.mUkemiFrontFAcl);
				break;
			case -1:
				this.Owner.MOVE_SET_FRONT(this.Owner.mStatus.Param.mUkemiBackFSpd, this.Owner.mStatus.Param.mUkemiBackFAcl);
				break;
			}
			this.NextStep(base.AnimStep + 1);
		}
	}

	private enum STEP
	{
		START,
		END,
		REQWAIT
	}
}
