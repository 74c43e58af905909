/*
 * Plays a forward recovery roll. Init makes the motion invincible, locks control inputs including
 * WAKEUP_AUTOMOVE, halts forced movement, picks the roll effect and plays the roll sound. Exec
 * releases the locks at frame counts from Owner.mStatus.Param. Forward movement is applied once
 * the move-start frame is reached while the character is at rest, and stopped at the move-end
 * frame. A two-step machine starts the motion when an Animator is available; once the motion ends,
 * it requests "AnimSIT", clears every lock set in Init and starts the no-damage timer.
 */
using UnityEngine;
using App;

/// <summary>
/// 受身アニメ
/// </summary>
public class AnimUKEMI_CMN_FRONT : AnimBase
{
	enum STEP
	{
		START = 0,
		END,
		REQWAIT,
	}

	string motName = string.Empty;
	string anmName = string.Empty;

	public override AnimBase.eANIMNO getAnimNo(){ return AnimBase.eANIMNO.UKEMI_CMN_FRONT; }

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
											   CharacterCore.NOTF.USE_i 		| CharacterCore.NOTF.USE_o 				| CharacterCore.NOTF.WAKEUP_AUTOMOVE));
		// 強制移動禁止
		Owner.MOVE_STOP(true,true);
		// 向き補正をなしに
		Owner.rollTarget(0f);
		Owner.SetFrontVec(CharacterCore.eFightDistMode.BOTH);

		// エフェクト再生情報の設定
		CmnAnimDirects.Substance cmnAnimDirect = null;
		if( LocalSystem<EffectSystem>.Instance != null)
		{
			// A matching EffectSystem entry overrides the owner's default mEftDownEscFront; a
			// missing system or entry falls back to that default.
			cmnAnimDirect = LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(Owner.mCmnAnimDirects.mEftDownEscFront.Name);
		}
		if( cmnAnimDirect != null)
		{
			Owner.mEffectParam.Set(cmnAnimDirect.mEftDownEscFront);
		}
		else
		{
			Owner.mEffectParam.Set(Owner.mCmnAnimDirects.mEftDownEscFront);
		}

		//前ろんのSEを鳴らす
		LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Move_Ukemi");

		// アニメーション
		anmName = "AnimSIT";
		// Resolved once here; the same name drives both startAnimator and the isAnimatorEnd test
		// in Exec.
		motName = CharacterCore.convMotNameToChr(Owner,"3064_def_f_a");
	}

	/// <summary>
	/// アクション実行
	/// </summary>
	public override void Exec()
	{
		base.Exec();
		
		// 何かしらの動作で中断できるようになる
		float fCancelFrame = Owner.mStatus.Param.mUkemiFrontCancelFrame;
		// This runs on every frame at or past the cancel frame, not only the first, so the flags
		// are set again each frame.
		if( this.AnimFramePass >= fCancelFrame)
		{
			Utility.clrFLAG(ref Owner.mAnmF,ChrDefine.ANMF_INVINCIBLE_MOTION);
			// 再び入力可能
			Utility.clrFLAG(ref Owner.mNotF,(uint)(
				CharacterCore.NOTF.USE_e | CharacterCore.NOTF.USE_u | CharacterCore.NOTF.USE_i | CharacterCore.NOTF.USE_o));
			// USE_ESCAPE is locked as the other inputs open, and no code in this class clears it
			// again.
			Utility.orFLAG(ref Owner.mNotF,(uint)(CharacterCore.NOTF.USE_ESCAPE));
		}

		// 受身動作だけ無敵になる
		float fUkemiInvincibleFrame = Owner.mStatus.Param.mUkemiFrontInvincibleFrame;
		// USE_q stays locked through the invincible window and opens at its own threshold,
		// separately from the other inputs.
		if(this.AnimFramePass >= fUkemiInvincibleFrame)
		{
			Utility.clrFLAG(ref Owner.mNotF,(uint)(
				CharacterCore.NOTF.USE_q ));
		}

		//強制移動の設定
		bool bMoveEnd = false;
		float fMoveEnd = Owner.mStatus.Param.mUkemiFrontMoveEndFrame;
		// This is checked before the start branch, so on a frame past both thresholds the stop
		// wins and bMoveEnd blocks a restart.
		if( fMoveEnd > 0.0f && this.AnimFramePass >= fMoveEnd)
		{
			Owner.MOVE_SET_FRONT(0, 0);
			bMoveEnd = true;
		}

		//KEY操作に沿った受身ができるように
		float timeVal = Owner.mStatus.Param.mUkemiFrontMoveStartFrame;
		// The zero speed and acceleration test lets movement be set only while the character is
		// still. For example, with start 3 and end 15, frame 3 sets the speed, frames 4 to 14 skip
		// because the speed is nonzero, and frame 15 zeroes it.
		if( this.AnimFramePass >= timeVal && bMoveEnd == false &&
			Mathf.Abs(Owner.mFSpd)<0.0001f && Mathf.Abs(Owner.mFAcl)<0.0001f )
		{
			// 移動量計算
			switch( Owner.mUkemiDir )
			{
			// Direction 1 moves with the positive tuned speed and acceleration and -1 with both
			// negated; other values set nothing.
			case 0:
				Owner.MOVE_SET_FRONT(0, 0);
				break;
			case 1:
				Owner.MOVE_SET_FRONT(Owner.mStatus.Param.mUkemiFrontFSpd,Owner.mStatus.Param.mUkemiFrontFAcl);
				break;
			case -1:
				Owner.MOVE_SET_FRONT(-Owner.mStatus.Param.mUkemiFrontFSpd,-Owner.mStatus.Param.mUkemiFrontFAcl);
				break;
			}
		}

		STEP step = (STEP)this.AnimStep;
		switch( step )
		{
		case STEP.START:
		{
			Animator animator = cachedAnimator;
			// A missing Animator leaves the step at START, so the motion start is retried on the
			// next frame.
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
				// The clear below also covers WAKEUP_AUTOMOVE to match the extra lock this class
				// sets in Init. Because the step stays at END, this block repeats on later frames
				// where the end test holds.
				Owner.animReq(anmName,false);

				//受身終了
				Utility.clrFLAG(ref Owner.mNotF,(uint)(CharacterCore.NOTF.USE_e 	| CharacterCore.NOTF.USE_q				| CharacterCore.NOTF.USE_u |
				                                       CharacterCore.NOTF.USE_i 	| CharacterCore.NOTF.USE_o 			| CharacterCore.NOTF.WAKEUP_AUTOMOVE));
				//受身後すぐに攻撃可能だとダメージが入りわかりにくいので、1秒受身後の攻撃禁止
				Owner.SET_NDMGTIMER(LocalSystem<ActionSystem>.Instance.mGameParameter.mUkemiNDmgFrame);
			}
			break;
			
		case STEP.REQWAIT:
			break;
		}
	}
	
}
