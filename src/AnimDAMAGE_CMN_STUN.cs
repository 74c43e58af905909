/// <summary>
/// Holds the owner in common motion 2024 until it no longer carries a FAINT buff, then requests
/// AnimIDLE. Init only sets flags, zeroes forward movement and resolves the motion name. The motion
/// itself starts in Exec once the animator is cached.
/// </summary>
public class AnimDAMAGE_CMN_STUN : AnimBase
{
	private string motName;

	public AnimDAMAGE_CMN_STUN()
	{
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_STUN;
	}

	public override void Init()
	{
		base.Init();
		Utility.setFLAG(ref this.Owner.mAnmF, 131073u);
		this.Owner.MOVE_SET_FRONT(0f, 0f);
		this.motName = CharacterCore.convMotNoToChrCmn(this.Owner, 2024);
	}

	public override void Exec()
	{
		base.Exec();
		AnimDAMAGE_CMN_STUN.STEP animStep = (AnimDAMAGE_CMN_STUN.STEP)base.AnimStep;
		if (animStep != AnimDAMAGE_CMN_STUN.STEP.START)
		{
			if (animStep == AnimDAMAGE_CMN_STUN.STEP.END)
			{
				// This is checked on every frame in END, so the owner stays in this motion for as
				// long as any FAINT buff remains.
				if (this.Owner.CheckBuff(ChrParam.BuffElement.eBuffType.FAINT, -1, null, null, null, true, true).Count == 0)
				{
					this.Owner.animReq("AnimIDLE", false, false);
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
			base.startAnimator(this.motName, 0.3f, 2024, 1f);
			this.NextStep(base.AnimStep + 1);
		}
	}

	private enum STEP
	{
		START,
		END
	}
}
