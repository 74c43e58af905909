/// <summary>
/// Plays motion 2021 as a lifted owner lands on its back, then hands over to AnimDOWN_CMN_AOMUKE
/// when that motion ends. Init sets flags and an mNotF bit, sets the AOMUKE state, stops movement
/// and picks the hit effect. Exec starts the motion and plays the down sound in the same frame,
/// once the animator is cached.
/// </summary>
public class AnimDAMAGE_CMN_UKI_DOWN : AnimBase
{
	private string motName = string.Empty;

	public AnimDAMAGE_CMN_UKI_DOWN()
	{
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_UKI_DOWN;
	}

	public override void Init()
	{
		base.Init();
		Utility.setFLAG(ref this.Owner.mAnmF, 393216u);
		Utility.orFLAG(ref this.Owner.mNotF, 4u);
		this.Owner.CHRCTRL_SET_AOMUKE(true);
		this.Owner.MOVE_STOP(true, true);
		CmnAnimDirects.Substance substance = null;
		// The EffectSystem's entry under the owner's effect name takes priority. The owner's own
		// entry is the fallback when the system or the match is missing.
		if (App.LocalSystem<EffectSystem>.Instance != null)
		{
			substance = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(this.Owner.mCmnAnimDirects.mEftDamageUKI_DOWN.Name);
		}
		if (substance != null)
		{
			this.Owner.mEffectParam.Set(substance.mEftDamageUKI_DOWN);
		}
		else
		{
			this.Owner.mEffectParam.Set(this.Owner.mCmnAnimDirects.mEftDamageUKI_DOWN);
		}
		this.motName = CharacterCore.convMotNoToChrCmn(this.Owner, 2021);
	}

	public override void Exec()
	{
		base.Exec();
		AnimDAMAGE_CMN_UKI_DOWN.STEP animStep = (AnimDAMAGE_CMN_UKI_DOWN.STEP)base.AnimStep;
		if (animStep != AnimDAMAGE_CMN_UKI_DOWN.STEP.START)
		{
			if (animStep == AnimDAMAGE_CMN_UKI_DOWN.STEP.END)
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
			base.startAnimator(this.motName, 0f, 2021, 1f);
			this.Owner.PlaySE_Down();
			this.NextStep(base.AnimStep + 1);
		}
	}

	private enum STEP
	{
		START,
		END
	}
}
