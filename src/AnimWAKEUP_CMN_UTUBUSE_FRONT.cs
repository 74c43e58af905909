/*
 * Plays a forward get-up roll from lying face down, following the same flow as the face-up forward
 * roll with its own motion name. Init sets the get-up flag, locks USE_q and WAKEUP_AUTOMOVE, and
 * stops forced movement. START plays the motion when an Animation component exists and sets
 * forward movement, using long-range tuning only when FightDistMode is LONG. END waits for
 * AnimEndCheck, then clears both locks and starts the no-damage timer.
 */
using UnityEngine;
using App;

/// <summary>
/// 起き上がりアニメ
/// </summary>
public class AnimWAKEUP_CMN_UTUBUSE_FRONT : AnimBase
{
	enum STEP
	{
		START = 0,
		END,
	}
	
	public override AnimBase.eANIMNO getAnimNo(){ return AnimBase.eANIMNO.WAKEUP_CMN_UTUBUSE_FRONT; }
	
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init()
	{
		base.Init();
		
		// 無敵にする
		Utility.setFLAG(ref Owner.mAnmF,ChrDefine.ANMF_GETUP_MOTION);
		
		// プレイヤー操作禁止
		Utility.orFLAG(ref Owner.mNotF,(uint)(CharacterCore.NOTF.USE_q | CharacterCore.NOTF.WAKEUP_AUTOMOVE));
		
		// 強制移動禁止
		Owner.MOVE_STOP(true,true);
	}
	
	/// <summary>
	/// アクション実行
	/// </summary>
	public override void Exec()
	{
		base.Exec();
		
		STEP step = (STEP)this.AnimStep;
		switch( step )
		{
		case STEP.START:
		{
			// Without an Animation component no motion is started, yet movement is still set and
			// the step advances.
			if (GetComponent<Animation>() != null) {
				startMotion("cmn_escape_utubuse_getup_roll_front");
			}
			// Every mode except LONG falls to the normal front wakeup speed and acceleration.
			if (this.Owner.FightDistMode == CharacterCore.eFightDistMode.LONG) {
				this.Owner.MOVE_SET_FRONT(this.Owner.mStatus.Param.mLongFrontWakeupSpd, this.Owner.mStatus.Param.mLongFrontWakeupAcl);
			} else {
				this.Owner.MOVE_SET_FRONT(this.Owner.mStatus.Param.mFrontWakeupSpd, this.Owner.mStatus.Param.mFrontWakeupAcl);
			}
			Owner.MotHokanFrame = 0.3f;
			
			NextStep(AnimStep + 1);
		}
		break;
		
		// The step is never advanced past END, so the release runs on each Exec where AnimEndCheck
		// returns true.
		case STEP.END:
		{
			// 無敵終了
			if( AnimEndCheck() == true )
			{
				// プレイヤー操作禁止解除
				Utility.clrFLAG(ref Owner.mNotF,(uint)(CharacterCore.NOTF.USE_q | CharacterCore.NOTF.WAKEUP_AUTOMOVE));
				//受身後すぐに攻撃可能だとダメージが入りわかりにくいので、1秒受身後の攻撃禁止
				Owner.SET_NDMGTIMER(LocalSystem<ActionSystem>.Instance.mGameParameter.mUkemiNDmgFrame);
			}
		}
		break;
		}
	}	
}
