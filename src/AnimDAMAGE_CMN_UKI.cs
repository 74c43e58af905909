/// <summary>
/// Plays common motion 2010 for a lifted owner, then stays in WAIT_TAKEON, which this class never
/// leaves by itself. Init sets flags, take-on type 27, the AOMUKE state and the hip-joint height,
/// starts the motion and arms the UKEMI stiffness watch. Exec starts the motion again once the
/// animator is cached. Unlike AnimDAMAGE_CMN_SOUSAI_AIR, it sets no mAn2F bit and skips the aerial
/// update.
/// </summary>
public class AnimDAMAGE_CMN_UKI : AnimBase
{
	private string motName = string.Empty;

	public AnimDAMAGE_CMN_UKI()
	{
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_UKI;
	}

	public override void Init()
	{
		base.Init();
		Utility.setFLAG(ref this.Owner.mAnmF, 131104u);
		this.Owner.CHRCTRL_SET_TAKEONTYPE(27);
		this.Owner.CHRCTRL_SET_AOMUKE(true);
		this.Owner.setYtoJoint(ChrDefine.eJoint.J_HIP);
		this.motName = CharacterCore.convMotNoToChrCmn(this.Owner, 2010);
		base.startAnimator(this.motName, 0f, 2010, 1f);
		this.Owner.CHRWAIT_SET_STIFFWATCH(ChrDefine.eSTIFF.UKEMI);
	}

	public override void Exec()
	{
		base.Exec();
		AnimDAMAGE_CMN_UKI.STEP animStep = (AnimDAMAGE_CMN_UKI.STEP)base.AnimStep;
		if (animStep != AnimDAMAGE_CMN_UKI.STEP.START)
		{
			if (animStep != AnimDAMAGE_CMN_UKI.STEP.WAIT_TAKEON)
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
			base.startAnimator(this.motName, 0f, 2010, 1f);
			this.NextStep(base.AnimStep + 1);
		}
	}

	private enum STEP
	{
		START,
		WAIT_TAKEON
	}
}
