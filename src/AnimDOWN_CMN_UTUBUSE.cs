/// <summary>
/// Keeps the owner lying face down in motion 2014, with movement stopped, the DOWN stiffness watch
/// armed and the fight distance mode set to SHORT. The END step does nothing, so this state lasts
/// until another animation is requested. While the owner is dead, an mChrF bit is set in Init and
/// again on every Exec, so a later death is marked too.
/// </summary>
public class AnimDOWN_CMN_UTUBUSE : AnimBase
{
	private string motName = string.Empty;

	public AnimDOWN_CMN_UTUBUSE()
	{
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DOWN_CMN_UTUBUSE;
	}

	public override void Init()
	{
		base.Init();
		Utility.setFLAG(ref this.Owner.mAnmF, 393216u);
		this.Owner.CHRCTRL_SET_AOMUKE(false);
		Utility.orFLAG(ref this.Owner.mNotF, 4u);
		this.Owner.MOVE_STOP(true, true);
		this.Owner.CHRWAIT_SET_STIFFWATCH(ChrDefine.eSTIFF.DOWN);
		this.Owner.FightDistMode = CharacterCore.eFightDistMode.SHORT;
		this.motName = CharacterCore.convMotNoToChrCmn(this.Owner, 2014);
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
		AnimDOWN_CMN_UTUBUSE.STEP animStep = (AnimDOWN_CMN_UTUBUSE.STEP)base.AnimStep;
		if (animStep != AnimDOWN_CMN_UTUBUSE.STEP.START)
		{
			if (animStep == AnimDOWN_CMN_UTUBUSE.STEP.END)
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
			base.startAnimator(this.motName, 0f, 2014, 1f);
			this.NextStep(base.AnimStep + 1);
		}
	}

	private enum STEP
	{
		START,
		END
	}
}
