/// <summary>
/// Keeps the owner lying on its back in motion 2019, with movement stopped and the DOWN stiffness
/// watch armed. The END step does nothing, so this state lasts until another animation is
/// requested. While the owner is dead, an mChrF bit is set in Init and again on every Exec, so a
/// death during the lie is marked too.
/// </summary>
public class AnimDOWN_CMN_AOMUKE : AnimBase
{
	private string motName = string.Empty;

	public AnimDOWN_CMN_AOMUKE()
	{
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DOWN_CMN_AOMUKE;
	}

	public override void Init()
	{
		base.Init();
		Utility.setFLAG(ref this.Owner.mAnmF, 393216u);
		this.Owner.CHRCTRL_SET_AOMUKE(true);
		Utility.orFLAG(ref this.Owner.mNotF, 4u);
		this.Owner.MOVE_STOP(true, true);
		this.Owner.CHRWAIT_SET_STIFFWATCH(ChrDefine.eSTIFF.DOWN);
		this.motName = CharacterCore.convMotNoToChrCmn(this.Owner, 2019);
		if (this.Owner.isDead(false))
		{
			Utility.orFLAG(ref this.Owner.mChrF, 1073741824u);
		}
	}

	public override void Exec()
	{
		base.Exec();
		if (this.Owner.isDead(false))
		{
			Utility.orFLAG(ref this.Owner.mChrF, 1073741824u);
		}
		AnimDOWN_CMN_AOMUKE.STEP animStep = (AnimDOWN_CMN_AOMUKE.STEP)base.AnimStep;
		if (animStep != AnimDOWN_CMN_AOMUKE.STEP.START)
		{
			if (animStep == AnimDOWN_CMN_AOMUKE.STEP.END)
			{
			}
		}
		else
		{
			UnityEngine.Animator cachedAnimator = base.cachedAnimator;
			if (cachedAnimator == null)
			{
				return;
			}
			base.startAnimator(this.motName, 0f, 2019, 1f);
			this.NextStep(base.AnimStep + 1);
		}
	}

	private enum STEP
	{
		START,
		END
	}
}
