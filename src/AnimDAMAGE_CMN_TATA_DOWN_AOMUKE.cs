/// <summary>
/// Plays the downed motion for an owner lying on its back, then hands over to AnimDOWN_CMN_AOMUKE
/// when that motion ends. Init sets flags and mNotF bits, the AOMUKE state and the hit effect,
/// stops all movement and resolves the name for motion 2021. Exec starts that name once the
/// animator is cached, then polls for its end.
/// </summary>
public class AnimDAMAGE_CMN_TATA_DOWN_AOMUKE : AnimBase
{
	private string motName = string.Empty;

	public AnimDAMAGE_CMN_TATA_DOWN_AOMUKE()
	{
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_TATA_DOWN_AOMUKE;
	}

	public override void Init()
	{
		base.Init();
		Utility.setFLAG(ref this.Owner.mAnmF, 393216u);
		Utility.orFLAG(ref this.Owner.mNotF, 8388608u);
		this.Owner.CHRCTRL_SET_AOMUKE(true);
		Utility.orFLAG(ref this.Owner.mNotF, 4u);
		CmnAnimDirects.Substance substance = null;
		// The EffectSystem is asked for a directed effect under the name of the owner's own entry.
		// When there is no system or no match, the owner's entry is used as it is.
		if (App.LocalSystem<EffectSystem>.Instance != null)
		{
			substance = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(this.Owner.mCmnAnimDirects.mEftDamageTATA_DOWN_AOMUKE.Name);
		}
		if (substance != null)
		{
			this.Owner.mEffectParam.Set(substance.mEftDamageTATA_DOWN_AOMUKE);
		}
		else
		{
			this.Owner.mEffectParam.Set(this.Owner.mCmnAnimDirects.mEftDamageTATA_DOWN_AOMUKE);
		}
		this.Owner.MOVE_STOP(true, true);
		this.motName = CharacterCore.convMotNoToChrCmn(this.Owner, 2021);
	}

	public override void Exec()
	{
		base.Exec();
		AnimDAMAGE_CMN_TATA_DOWN_AOMUKE.STEP animStep = (AnimDAMAGE_CMN_TATA_DOWN_AOMUKE.STEP)base.AnimStep;
		if (animStep != AnimDAMAGE_CMN_TATA_DOWN_AOMUKE.STEP.START)
		{
			if (animStep == AnimDAMAGE_CMN_TATA_DOWN_AOMUKE.STEP.END)
			{
				if (base.isAnimatorEnd(this.motName, false))
				{
					this.Owner.animReq("AnimDOWN_CMN_AOMUKE", false, false);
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
			base.startAnimator(this.motName, 0f, 2011, 1f);
			this.NextStep(base.AnimStep + 1);
		}
	}

	private enum STEP
	{
		START,
		END
	}
}
