/// <summary>
/// Plays common motion 2001 in place, then returns the owner to standing. Init sets flags, zeroes
/// forward movement, picks the hit effect and resolves the motion name. Once the animator is
/// cached, Exec starts the motion with a 0.3 MotHokanFrame. When the motion ends, it closes the
/// attack animation with STAND and requests AnimIDLE.
/// </summary>
public class AnimTDOWN_CMN_BOSSCOUNTER : AnimBase
{
	private string motName;

	public AnimTDOWN_CMN_BOSSCOUNTER()
	{
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.TDOWN_CMN_BOSSCOUNTER;
	}

	public override void Init()
	{
		base.Init();
		Utility.setFLAG(ref this.Owner.mAnmF, 2228225u);
		this.Owner.MOVE_SET_FRONT(0f, 0f);
		CmnAnimDirects.Substance substance = null;
		// The EffectSystem's entry for the owner's effect name takes priority. The owner's own
		// entry is the fallback when the system or the entry is missing.
		if (App.LocalSystem<EffectSystem>.Instance != null)
		{
			substance = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(this.Owner.mCmnAnimDirects.mEftDamageH_S.Name);
		}
		if (substance != null)
		{
			this.Owner.mEffectParam.Set(substance.mEftDamageH_S);
		}
		else
		{
			this.Owner.mEffectParam.Set(this.Owner.mCmnAnimDirects.mEftDamageH_S);
		}
		this.motName = CharacterCore.convMotNoToChrCmn(this.Owner, 2001);
	}

	public override void Exec()
	{
		base.Exec();
		AnimTDOWN_CMN_BOSSCOUNTER.STEP animStep = (AnimTDOWN_CMN_BOSSCOUNTER.STEP)base.AnimStep;
		if (animStep != AnimTDOWN_CMN_BOSSCOUNTER.STEP.START)
		{
			if (animStep == AnimTDOWN_CMN_BOSSCOUNTER.STEP.END)
			{
				if (base.isAnimatorEnd(this.motName, false))
				{
					this.Owner.CHRATK_ENDANM(ChrDefine.eEND_ANIM.STAND);
					// Unlike the other states here, this request passes true for both trailing
					// arguments, and it comes after CHRATK_ENDANM.
					this.Owner.animReq("AnimIDLE", true, true);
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
			base.startAnimator(this.motName, 0f, 2001, 1f);
			this.Owner.MotHokanFrame = 0.3f;
			this.NextStep(base.AnimStep + 1);
		}
	}

	private enum STEP
	{
		START,
		END
	}
}
