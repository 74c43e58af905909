/*
 * Plays a backward recovery roll for a character. Init makes the motion invincible, locks control
 * inputs, halts forced movement and selects the effect parameters. Exec then runs every frame to
 * lift those locks and drive backward movement at frame counts tuned in Owner.mStatus.Param. A
 * small step machine starts the motion once an Animator exists. When the motion finishes, it
 * requests "AnimSIT", clears the input locks and starts the no-damage timer.
 */
using UnityEngine;
using App;

/// <summary>
/// 受身アニメ
/// </summary>
public class AnimUKEMI_CMN_BACK : AnimBase
{
	enum STEP
	{
		START = 0,
		END,
		REQWAIT,
	}

	/// <summary>
	/// Character-specific motion name resolved in Init; Exec uses it both to start the Animator and
	/// to test for the motion's end.
	/// </summary>
	string motName = string.Empty;
	string anmName = string.Empty;

	public override AnimBase.eANIMNO getAnimNo(){ return AnimBase.eANIMNO.UKEMI_CMN_BACK; }

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init()
	{
		base.Init();

		Utility.setFLAG(ref Owner.mAnmF,ChrDefine.ANMF_INVINCIBLE_MOTION);

		// プレイヤー操作禁止
		Utility.clrFLAG(ref Owner.mEtcF,(uint)(CharacterCore.ETCF.CONTORL_e | CharacterCore.ETCF.CONTORL_c));
		Utility.orFLAG(ref Owner.mNotF,	(uint)(CharacterCore.NOTF.USE_e 		| CharacterCore.NOTF.USE_q				| CharacterCore.NOTF.USE_u |
											   CharacterCore.NOTF.USE_i 		| CharacterCore.NOTF.USE_o));
		// 強制移動禁止
		Owner.MOVE_STOP(true,true);
		// 向き補正をなしに
		Owner.rollTarget(0f);
		//無限ぼよん禁止
		Owner.SetFrontVec(CharacterCore.eFightDistMode.BOTH);

		// エフェクト再生情報の設定
		CmnAnimDirects.Substance cmnAnimDirect = null;
		// A matching EffectSystem entry takes priority; when the system or the entry is absent,
		// the owner's own mEftDownEscBack is used.
		if( LocalSystem<EffectSystem>.Instance != null)
		{
			cmnAnimDirect = LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(Owner.mCmnAnimDirects.mEftDownEscBack.Name);
		}
		if( cmnAnimDirect != null)
		{
			Owner.mEffectParam.Set(cmnAnimDirect.mEftDownEscBack);
		}
		else
		{
			Owner.mEffectParam.Set(Owner.mCmnAnimDirects.mEftDownEscBack);
		}

		anmName = "AnimSIT";

		// アニメーション
		motName = CharacterCore.convMotNameToChr(Owner,"3065_def_b_a");
	}

	/// <summary>
	/// アクション実行
	/// </summary>
	public override void Exec()
	{
		base.Exec();
		
		// 何かしらの動作で中断できるようになる
		float fCancelFrame = Owner.mStatus.Param.mUkemiBackCancelFrame;
		// These threshold checks sit before the step switch, so they also run on frames where
		// START returns early because no Animator exists yet.
		if( this.AnimFramePass >= fCancelFrame)
		{
			Utility.clrFLAG(ref Owner.mAnmF,ChrDefine.ANMF_INVINCIBLE_MOTION);
			// 再び入力可能
			Utility.clrFLAG(ref Owner.mNotF,(uint)(
				CharacterCore.NOTF.USE_e | CharacterCore.NOTF.USE_u | CharacterCore.NOTF.USE_i | CharacterCore.NOTF.USE_o));
			// The ordinary inputs reopen at the cancel frame, but USE_ESCAPE is locked in their
			// place, so another escape cannot start yet.
			Utility.orFLAG(ref Owner.mNotF,(uint)(CharacterCore.NOTF.USE_ESCAPE));
		}

		// 受身動作だけ無敵になる
		float fUkemiInvincibleFrame = Owner.mStatus.Param.mUkemiBackInvincibleFrame;
		if(this.AnimFramePass >= fUkemiInvincibleFrame)
		{
			// プレイヤー操作可能
			Utility.clrFLAG(ref Owner.mNotF,(uint)(
				CharacterCore.NOTF.USE_q ));
		}

		//強制移動の設定
		bool bMoveEnd = false;
		// A value of zero or less disables this stop, so the roll keeps whatever movement it was
		// given.
		float fMoveEnd = Owner.mStatus.Param.mUkemiBackMoveEndFrame;
		if( fMoveEnd > 0.0f && this.AnimFramePass >= fMoveEnd)
		{
			Owner.MOVE_SET_FRONT(0, 0);
			bMoveEnd = true;
		}
		float timeVal = Owner.mStatus.Param.mUkemiBackMoveStartFrame;
		// The near-zero speed and acceleration test makes this fire once, because after
		// MOVE_SET_FRONT gives a nonzero speed the condition fails on later frames. Example: with
		// start 5 and end 20, movement is set at frame 5 and zeroed from frame 20 on. From frame
		// 20, bMoveEnd stops it from being set again on the same frame.
		if( this.AnimFramePass >= timeVal && bMoveEnd == false &&
		   Mathf.Abs(Owner.mFSpd)<0.0001f && Mathf.Abs(Owner.mFAcl)<0.0001f )
			{
				// Direction 1 applies negated speed and acceleration and -1 applies positive ones,
				// the reverse of the front roll. Any other value sets nothing, and the test
				// repeats on the next frame.
				switch( Owner.mUkemiDir )
				{
				case 0:
					Owner.MOVE_SET_FRONT(0, 0);
					break;
				case 1:
					Owner.MOVE_SET_FRONT(-Owner.mStatus.Param.mUkemiBackFSpd,-Owner.mStatus.Param.mUkemiBackFAcl);
					break;
				case -1:
					Owner.MOVE_SET_FRONT(Owner.mStatus.Param.mUkemiBackFSpd,Owner.mStatus.Param.mUkemiBackFAcl);
					break;
				}
			}

		STEP step = (STEP)this.AnimStep;
		switch( step )
		{
		case STEP.START:
			{
				Animator animator = cachedAnimator;
				// Without an Animator the step stays at START and the motion start is retried on
				// the next Exec.
				if ( animator == null) {
					return;
				}
				startAnimator(motName);

				this.NextStep(this.AnimStep + 1);
			}
			break;

		case STEP.END:
			if( isAnimatorEnd(motName) == true )
			{
				// The step stays at END, so this block runs again on every later Exec where
				// isAnimatorEnd returns true.
				Owner.animReq(anmName,false);
				//受身終了
				Utility.clrFLAG(ref Owner.mNotF,(uint)(CharacterCore.NOTF.USE_e 	| CharacterCore.NOTF.USE_q				| CharacterCore.NOTF.USE_u |
				                                       CharacterCore.NOTF.USE_i 	| CharacterCore.NOTF.USE_o));
				//受身後すぐに攻撃可能だとダメージが入りわかりにくいので、1秒受身後の攻撃禁止
				Owner.SET_NDMGTIMER(LocalSystem<ActionSystem>.Instance.mGameParameter.mUkemiNDmgFrame);
			}
			break;

		case STEP.REQWAIT:
			break;
		}
	}
	
}
