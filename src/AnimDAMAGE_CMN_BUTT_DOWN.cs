/*
 * Plays a face-up down motion after a sit-down hit, then chains to the face-up down animation.
 * Init sets flags, blocks upward body movement, loads fixed jump parameters, resets the timing
 * marks and picks effect parameters. Each Exec marks the timings it has reached and starts the
 * motion once the Animator exists. When the motion ends, Exec restores the shadow and requests
 * AnimDOWN_CMN_AOMUKE.
 */
using UnityEngine;

/// <summary>
/// しりもち立ち上がり
/// </summary>
public class AnimDAMAGE_CMN_BUTT_DOWN : AnimBase
{
	string motName = string.Empty;

	/// <summary>
	/// Pairs a frame count with a flag telling whether that frame has already been passed.
	/// </summary>
	private struct EftTiming
	{
		public EftTiming(float frame_, bool bExec_ = false)
		{
			frame = frame_;
			bExec = bExec_;
		}

		public float frame;
		public bool bExec;
	};

	private EftTiming[] mEftTiming = new EftTiming[] {
		new EftTiming(0.0f), new EftTiming(20.0f),
	};

	enum STEP
	{
		START = 0,
		END,
	}

	public override AnimBase.eANIMNO getAnimNo()
	{
		return AnimBase.eANIMNO.DAMAGE_CMN_BUTT_DOWN;
	}

	public override void Init()
	{
		base.Init();

		//=====================
		//アニメ中フラグ
		Utility.setFLAG(ref Owner.mAnmF, (uint)(eAnmF.IMPORT | eAnmF.AOMUKE | eAnmF.POS_INTERPORATE));
		Utility.orFLAG(ref Owner.mNotF, (uint)eNotF.SHADOW);						//影を消す
		Utility.orFLAG(ref Owner.mNotF, (uint)(eNotF.BODYUP));						//an「Y上昇禁止」

		// The argument order matches the speed and acceleration values loaded in
		// AnimDAMAGE_CMN_BUTT_BOUND: forward -5 with 0.3, vertical 0 with 0.
		setJumpParam(
			-5.0f, 0.3f,
			0.0f, false, -0.0f);										//ジャンプパラメータを流し込む

		Owner.CHRCTRL_SET_AOMUKE(true);

		Owner.CHRCTRL_SET_TAKEONTYPE(-2);								//めり込み処理を消す

		// Clearing the marks lets a reused instance pass the timings again.
		for (int ii = 0, max = mEftTiming.Length; ii < max; ii++)
		{
			mEftTiming[ii].bExec = false;
		}

		CmnAnimDirects.Substance eft_to = null;
		if (App.LocalSystem<EffectSystem>.Instance != null)
		{
			eft_to = App.LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(Owner.mCmnAnimDirects.mEftDamageBUTT_DOWN.Name);
		}
		if (eft_to != null)
		{
			Owner.mEffectParam.Set(eft_to.mEftDamageBUTT_DOWN);
		}
		else
		{
			Owner.mEffectParam.Set(Owner.mCmnAnimDirects.mEftDamageBUTT_DOWN);
		}

		motName = CharacterCore.convMotNoToChrCmn(Owner, ChrCmnDef.eChrCmnID.Down_Cmn_Aomuke);
	}


	public override void Exec()
	{
		base.Exec();

		for (int ii = 0, max = mEftTiming.Length; ii < max; ii++)
		{
			if (mEftTiming[ii].bExec) continue;

			// Flooring means a pass of 19.7 counts as 19 and does not yet reach the 20 entry,
			// while 20.2 does; the 0 entry is marked on the first Exec.
			if (Mathf.Floor(AnimFramePass) >= mEftTiming[ii].frame)
			{
				mEftTiming[ii].bExec = true;
			}
		}

		switch ((AnimDAMAGE_CMN_BUTT_DOWN.STEP)AnimStep)
		{
			case AnimDAMAGE_CMN_BUTT_DOWN.STEP.START:
				{
					Animator animator = cachedAnimator;
					if (animator == null)
						return;
					
					startAnimator(motName, 0.0f, (int)ChrCmnDef.eChrCmnID.Down_Cmn_Aomuke);

					Owner.PlaySE_Down();

					NextStep(AnimStep + 1);
				}
				break;
			case AnimDAMAGE_CMN_BUTT_DOWN.STEP.END:
				if (isAnimatorEnd(motName, false))
				{
					Utility.clrFLAG(ref Owner.mNotF, (uint)eNotF.SHADOW);
					Owner.animReq("AnimDOWN_CMN_AOMUKE", false, false);
				}
				break;
		}
	}
}
