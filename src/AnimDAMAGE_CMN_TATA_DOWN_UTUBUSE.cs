/// <summary>
/// Plays the downed motion for an owner lying face down, then hands over to AnimDOWN_CMN_UTUBUSE
/// when that motion ends. Init sets flags and mNotF bits, clears the AOMUKE state, picks the hit
/// effect, stops movement, plays the down sound and resolves the name for motion 2016. Exec starts
/// the motion once the animator is cached, then polls for its end.
/// </summary>
public class AnimDAMAGE_CMN_TATA_DOWN_UTUBUSE : AnimBase
{
	private string motName = string.Empty;

	public AnimDAMAGE_CMN_TATA_DOWN_UTUBUSE()
	{
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_TATA_DOWN_UTUBUSE;
	}

	public override void Init()
	{
		base.Init();
		Utility.setFLAG(ref this.Owner.mAnmF, 393216u);
		Utility.orFLAG(ref this.Owner.mNotF, 8388608u);
		this.Owner.CHRCTRL_SET_AOMUKE(false);
		Utility.orFLAG(ref this.Owner.mNotF, 4u);
		CmnAnimDirects.Substance substance = null;
		// An effect registered in the EffectSystem under the owner's entry name takes priority.
		// With no system or no match, the owner's own entry is set instead.
		if (App.LocalSystem<EffectSystem>.Instance != null)
		{
			substance = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(this.Owner.mCmnAnimDirects.mEftDamageTATA_DOWN_UTSUBUSE.Name);
		}
		if (substance != null)
		{
			this.Owner.mEffectParam.Set(substance.mEftDamageTATA_DOWN_UTSUBUSE);
		}
		else
		{
			this.Owner.mEffectParam.Set(this.Owner.mCmnAnimDirects.mEftDamageTATA_DOWN_UTSUBUSE);
		}
		this.Owner.MOVE_STOP(true, true);
		this.Owner.PlaySE_Down();
		this.motName = CharacterCore.convMotNoToChrCmn(this.Owner, 2016);
	}

	public override void Exec()
	{
		base.Exec();
		AnimDAMAGE_CMN_TATA_DOWN_UTUBUSE.STEP animStep = (AnimDAMAGE_CMN_TATA_DOWN_UTUBUSE.STEP)base.AnimStep;
		if (animStep != AnimDAMAGE_CMN_TATA_DOWN_UTUBUSE.STEP.START)
		{
			if (animStep == AnimDAMAGE_CMN_TATA_DOWN_UTUBUSE.STEP.END)
			{
				if (base.isAnimatorEnd(this.motName, false))
				{
					this.Owner.animReq("AnimDOWN_CMN_UTUBUSE", false, false);
				}
			}
		}
		else
		{
			UnityEngine.Animator cachedAnimator = base.cachedAnimator;
			if (cachedAnimator == null)
			{
				return;
			}
			base.startAnimator(this.motName, 0f, 2016, 1f);
			this.NextStep(base.AnimStep + 1);
		}
	}

	private enum STEP
	{
		START,
		END
	}
}
