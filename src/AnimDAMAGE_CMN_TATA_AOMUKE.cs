/// <summary>
/// Plays common motion 2012 for an owner knocked onto its back, then stays in WAIT_TAKEON, which
/// this class never leaves by itself. Init sets flags, the AOMUKE state and take-on type 37, starts
/// the motion with 0.3 as its second argument and arms the UKEMI stiffness watch. Exec starts the
/// motion again once the animator is cached.
/// </summary>
public class AnimDAMAGE_CMN_TATA_AOMUKE : AnimBase
{
	private string motName = string.Empty;

	public AnimDAMAGE_CMN_TATA_AOMUKE()
	{
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_TATA_AOMUKE;
	}

	public override void Init()
	{
		base.Init();
		Utility.setFLAG(ref this.Owner.mAnmF, 131104u);
		this.Owner.CHRCTRL_SET_AOMUKE(true);
		this.Owner.CHRCTRL_SET_TAKEONTYPE(37);
		this.motName = CharacterCore.convMotNoToChrCmn(this.Owner, 2012);
		base.startAnimator(this.motName, 0.3f, 2012, 1f);
		this.Owner.CHRWAIT_SET_STIFFWATCH(ChrDefine.eSTIFF.UKEMI);
	}

	public override void Exec()
	{
		base.Exec();
		AnimDAMAGE_CMN_TATA_AOMUKE.STEP animStep = (AnimDAMAGE_CMN_TATA_AOMUKE.STEP)base.AnimStep;
		if (animStep != AnimDAMAGE_CMN_TATA_AOMUKE.STEP.START)
		{
			if (animStep != AnimDAMAGE_CMN_TATA_AOMUKE.STEP.WAIT_TAKEON)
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
			base.startAnimator(this.motName, 0.3f, 2012, 1f);
			this.NextStep(base.AnimStep + 1);
		}
	}

	private enum STEP
	{
		START,
		WAIT_TAKEON
	}
}
