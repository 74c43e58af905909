/*
 * Plays the landing motion after a sit-down bounce, then chains to the face-down down animation.
 * Init hides the shadow and stops movement. Exec starts the motion once the Animator is cached
 * and, when the motion has finished, restores the shadow and requests AnimDOWN_CMN_UTUBUSE.
 */
using UnityEngine;

/// <summary>
/// ふきとばされダウン
/// </summary>
public class AnimDAMAGE_CMN_BUTT_BOUND_DOWN : AnimBase
{
	string motName;

	enum STEP
	{
		START = 0,

		DOWN_WAIT,
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_BUTT_BOUND_DOWN;
	}

	public override void Init()
	{
		base.Init();

		//=====================
		//アニメ中フラグ
		Utility.setFLAG(ref Owner.mAnmF, (uint)(eAnmF.IMPORT | eAnmF.AOMUKE));
		Utility.orFLAG(ref Owner.mNotF, (uint)eNotF.SHADOW);						//影を消す

		Owner.CHRCTRL_SET_AOMUKE(false);

		Owner.MOVE_STOP(true, true);								//移動停止

		motName = CharacterCore.convMotNoToChrCmn(Owner, ChrCmnDef.eChrCmnID.Down_Cmn_Bound);
	}


	public override void Exec()
	{
		base.Exec();

		switch ((AnimDAMAGE_CMN_BUTT_BOUND_DOWN.STEP)AnimStep)
		{
			case AnimDAMAGE_CMN_BUTT_BOUND_DOWN.STEP.START:
				{
					Animator animator = cachedAnimator;
					if (animator == null)
						return;
					
					startAnimator(motName, 0.0f, (int)ChrCmnDef.eChrCmnID.Down_Cmn_Bound);

					NextStep(AnimStep + 1);
				}
				break;
			case AnimDAMAGE_CMN_BUTT_BOUND_DOWN.STEP.DOWN_WAIT:
				if (isAnimatorEnd(motName, false))
				{
					// The shadow hidden in Init is shown again here, just before the next
					// animation takes over.
					Utility.clrFLAG(ref Owner.mNotF, (uint)eNotF.SHADOW);
					Owner.animReq("AnimDOWN_CMN_UTUBUSE", false, false);
				}
				break;
		}

	}
}
