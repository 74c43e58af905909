/// <summary>
/// Plays common motion 2008 as the owner bounces off a wall, then stays in WAIT_TAKEON, which this
/// class never leaves by itself. Init sets flags, take-on type 33, an mEtcF bit and the hip-joint
/// height, starts the motion, reverses the owner's front vector and plays the wall-bound sound.
/// Once the animator is cached, Exec restarts the motion and starts the wall-bound movement.
/// </summary>
public class AnimDAMAGE_CMN_WALL : AnimBase
{
	private string motName = string.Empty;

	public AnimDAMAGE_CMN_WALL()
	{
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_KIRI;
	}

	public override void Init()
	{
		base.Init();
		Utility.setFLAG(ref this.Owner.mAnmF, 131104u);
		this.Owner.CHRCTRL_SET_TAKEONTYPE(33);
		Utility.orFLAG(ref this.Owner.mEtcF, 33554432u);
		this.Owner.setYtoJoint(ChrDefine.eJoint.J_HIP);
		this.motName = CharacterCore.convMotNoToChrCmn(this.Owner, 2008);
		base.startAnimator(this.motName, 0f, 2008, 1f);
		this.Owner.mFrontVec *= -1;
		this.Owner.PlaySE_WallBound();
	}

	public override void Exec()
	{
		base.Exec();
		AnimDAMAGE_CMN_WALL.STEP animStep = (AnimDAMAGE_CMN_WALL.STEP)base.AnimStep;
		if (animStep != AnimDAMAGE_CMN_WALL.STEP.START)
		{
			if (animStep != AnimDAMAGE_CMN_WALL.STEP.WAIT_TAKEON)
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
			base.startAnimator(this.motName, 0f, 2008, 1f);
			this.Owner.MOVE_WALLBOUND();
			this.NextStep(base.AnimStep + 1);
		}
	}

	private enum STEP
	{
		START,
		WAIT_TAKEON
	}
}
