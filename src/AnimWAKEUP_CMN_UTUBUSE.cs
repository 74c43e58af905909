/*
 * Plays a get-up from lying face down. Init sets the get-up motion flag, turns off CONTORL_e and
 * CONTORL_c in mEtcF, locks USE_e and USE_q, and halts forced movement. Exec starts common motion
 * 2017 once an Animator is present. PostExec then waits for that motion to end, calls
 * CHRATK_ENDANM, clears the input locks and starts the no-damage timer.
 */
using UnityEngine;
using App;

/// <summary>
/// 起き上がりアニメ
/// </summary>
public class AnimWAKEUP_CMN_UTUBUSE : AnimBase
{
	enum STEP
	{
		START = 0,
		END,
	}
	
	ChrDefine.eEND_ANIM end;
	string motName = string.Empty;

	public override AnimBase.eANIMNO getAnimNo(){ return AnimBase.eANIMNO.WAKEUP_CMN_UTUBUSE; }
	
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init()
	{
		base.Init();
		
		// 無敵にする
		Utility.setFLAG(ref Owner.mAnmF,ChrDefine.ANMF_GETUP_MOTION);
		
		// プレイヤー操作禁止
		Utility.clrFLAG(ref Owner.mEtcF,(uint)(CharacterCore.ETCF.CONTORL_e | CharacterCore.ETCF.CONTORL_c));
		// USE_e and USE_q are locked here and cleared again in the end step.
		Utility.orFLAG(ref Owner.mNotF,(uint)(CharacterCore.NOTF.USE_e | CharacterCore.NOTF.USE_q));
		
		// 強制移動禁止
		Owner.MOVE_STOP(true,true);
		
		// Resolved once so Exec and PostExec work with the same motion name.
		motName = CharacterCore.convMotNoToChrCmn(Owner,2017);//起き上がり（うつ伏せから）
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
			Animator animator = cachedAnimator;
			// Returning leaves the step at START, so the start is retried on the next Exec.
			if ( animator == null) {
				return;
			}
			
			startAnimator(motName,0,2017);
			Owner.MotHokanFrame = 0.3f;
			
			this.NextStep(this.AnimStep + 1);
		}
		break;
		}
	}

	/// <summary>
	/// 実行後処理
	/// </summary>
	public override void PostExec()
	{
		base.PostExec();
		
		STEP step = (STEP)this.AnimStep;
		switch( step )
		{
		case STEP.END:
			// The clear also covers WAKEUP_AUTOMOVE, which Init here does not set, so that flag
			// ends up off whatever its earlier state.
			if( isAnimatorEnd(motName) == true )
			{
				// 無敵終了
				Owner.CHRATK_ENDANM(end);
				// プレイヤー操作禁止解除
				Utility.clrFLAG(ref Owner.mNotF,(uint)(CharacterCore.NOTF.USE_e | CharacterCore.NOTF.USE_q | CharacterCore.NOTF.WAKEUP_AUTOMOVE));
				//受身後すぐに攻撃可能だとダメージが入りわかりにくいので、1秒受身後の攻撃禁止
				Owner.SET_NDMGTIMER(LocalSystem<ActionSystem>.Instance.mGameParameter.mUkemiNDmgFrame);
			}
			break;
		}
	}
	
}
