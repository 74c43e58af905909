/*
 * Plays the recovery roll from a face-down position. Init makes the motion invincible, locks
 * inputs, halts forced movement, picks the face-down effect and plays the roll sound. Exec reopens
 * inputs at the generic mUkemiCancelFrame and mUkemiInvincibleFrame thresholds. Unlike the front
 * and back rolls, it sets movement only once, when the motion starts. When the motion ends, it
 * requests "AnimSIT", clears the input locks and starts the no-damage timer.
 */
using UnityEngine;
using App;

/// <summary>
/// 受身アニメ
/// </summary>
public class AnimUKEMI_CMN_UTUBUSE : AnimBase
{
	enum STEP
	{
		START = 0,
		END,
		REQWAIT,
	}
	
	string motName = string.Empty;
	string anmName = string.Empty;
	
	public override AnimBase.eANIMNO getAnimNo(){ return AnimBase.eANIMNO.UKEMI_CMN_UTUBUSE; }
	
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
		//向き補正をなしに
		Owner.rollTarget(0f);
		Owner.SetFrontVec(CharacterCore.eFightDistMode.BOTH);
		
		// エフェクト再生情報の設定
		CmnAnimDirects.Substance cmnAnimDirect = null;
		if( LocalSystem<EffectSystem>.Instance != null)
		{
			cmnAnimDirect = LocalSystem<EffectSystem>.Instance.getCmnAnimDirect(Owner.mCmnAnimDirects.mEftDownEscUtsubuse.Name);
		}
		if( cmnAnimDirect != null)
		{
			Owner.mEffectParam.Set(cmnAnimDirect.mEftDownEscUtsubuse);
		}
		else
		{
			Owner.mEffectParam.Set(Owner.mCmnAnimDirects.mEftDownEscUtsubuse);
		}

		//受身のSEを鳴らす
		LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Move_Ukemi");

		// アニメーション
		anmName = "AnimSIT";
		// Resolved in Init so Exec can use the same name both to start the motion and to detect
		// its end.
		motName = CharacterCore.convMotNameToChr(Owner,"3061_def_u");
	}
	
	/// <summary>
	/// アクション実行
	/// </summary>
	public override void Exec()
	{
		base.Exec();
		
		// 何かしらの動作で中断できるようになる
		float fCancelFrame = Owner.mStatus.Param.mUkemiCancelFrame;
		// This runs before the step switch, so the thresholds apply even while START is still
		// waiting for an Animator.
		if( this.AnimFramePass >= fCancelFrame)
		{
			// プレイヤー操作可能(見た目だけ起き上がりながら攻撃や受身が出来るように放物線だけ追加で防いでいる)
			Utility.clrFLAG(ref Owner.mAnmF,ChrDefine.ANMF_INVINCIBLE_MOTION);
			Utility.clrFLAG(ref Owner.mNotF,(uint)(
				CharacterCore.NOTF.USE_e | CharacterCore.NOTF.USE_u | CharacterCore.NOTF.USE_i | CharacterCore.NOTF.USE_o));
			// Escape stays locked once the other inputs reopen; no code in this class clears it.
			Utility.orFLAG(ref Owner.mNotF,(uint)(
				CharacterCore.NOTF.USE_ESCAPE));
		}
		
		// 受身動作だけ無敵になる
		float fUkemiInvincibleFrame = Owner.mStatus.Param.mUkemiInvincibleFrame;
		// USE_q reopens at its own threshold, separately from the cancel frame.
		if(this.AnimFramePass >= fUkemiInvincibleFrame)
		{
			Utility.clrFLAG(ref Owner.mNotF,(uint)(
				CharacterCore.NOTF.USE_q ));
		}
		STEP step = (STEP)this.AnimStep;
		switch( step )
		{
		case STEP.START:
		{
			Animator animator = cachedAnimator;
			if ( animator == null) {
				return;
			}
			
			startAnimator(motName);

			// 移動量計算
			switch( Owner.mUkemiDir )
			{
			// Direction 1 uses the front roll speed and acceleration and -1 the back roll values,
			// both unnegated, so any sign comes from the tuned values. Other values set nothing
			// and are not retried, because the step advances right after.
			case 0:
				Owner.MOVE_SET_FRONT(0, 0);
				break;
			case 1:
				Owner.MOVE_SET_FRONT(Owner.mStatus.Param.mUkemiFrontFSpd,Owner.mStatus.Param.mUkemiFrontFAcl);
				break;
			case -1:
				Owner.MOVE_SET_FRONT(Owner.mStatus.Param.mUkemiBackFSpd,Owner.mStatus.Param.mUkemiBackFAcl);
				break;
			}
			
			// Advancing here means the movement above is applied on this one frame only.
			this.NextStep(this.AnimStep + 1);
		}
		break;
			
		case STEP.END:
			if( isAnimatorEnd(motName) == true )
			{
				// This is requested on every END frame where isAnimatorEnd returns true, since no
				// code here moves the step past END.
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
