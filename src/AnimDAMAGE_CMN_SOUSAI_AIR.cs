/// <summary>
/// Plays common motion 2010 for an owner hit in the air, then stays in WAIT_TAKEON, a step this
/// class never leaves by itself. Init sets the flags, take-on type 27, the AOMUKE state and the
/// hip-joint height, starts the motion, arms the UKEMI stiffness watch and runs the aerial update
/// once. Exec starts the motion again once the animator is cached.
/// </summary>
public class AnimDAMAGE_CMN_SOUSAI_AIR : AnimBase
{
	private string motName = string.Empty;

	public AnimDAMAGE_CMN_SOUSAI_AIR()
	{
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_SOUSAI_AIR;
	}

	public override void Init()
	{
		base.Init();
		Utility.setFLAG(ref this.Owner.mAnmF, 131104u);
		Utility.setFLAG(ref this.Owner.mAn2F, 4u);
		this.Owner.CHRCTRL_SET_TAKEONTYPE(27);
		this.Owner.CHRCTRL_SET_AOMUKE(true);
		this.Owner.setYtoJoint(ChrDefine.eJoint.J_HIP);
		this.motName = CharacterCore.convMotNoToChrCmn(this.Owner, 2010);
		base.startAnimator(this.motName, 0f, 2010, 1f);
		this.Owner.CHRWAIT_SET_STIFFWATCH(ChrDefine.eSTIFF.UKEMI);
		this.Owner.anmExecAerial();
	}

	public override void Exec()
	{
		base.Exec();
		AnimDAMAGE_CMN_SOUSAI_AIR.STEP animStep = (AnimDAMAGE_CMN_SOUSAI_AIR.STEP)base.AnimStep;
		if (animStep != AnimDAMAGE_CMN_SOUSAI_AIR.STEP.START)
		{
			if (animStep != AnimDAMAGE_CMN_SOUSAI_AIR.STEP.WAIT_TAKEON)
			{
			}
		}
		else
		{
			UnityEngine.Animator cachedAnimator = base.cachedAnimator;
			// Without a cached animator the step stays START, so the restart and the step advance
			// wait until one exists.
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
