/*
 * Holds play for a skill cut-in. Init freezes the owner and its animator, slows time, runs the
 * stage colour control and starts the cut-in UI. Exec counts frames and, once the count passes the
 * limit, ends the UI and requests AnimSKILL_BASE to run the skill itself.
 */
using UnityEngine;

public class AnimSKILL_CUTIN00 : AnimBase {

	/**
	 *	必殺技カットイン開始アニメーション.
	 */

	public float frame;
	public float endFrame;
	public override eANIMNO getAnimNo() { return(eANIMNO.SKILL_CUTIN00); }
	//----------------------------
	public override void Init()
	{
		base.Init();

		Utility.setFLAG(ref Owner.mAnmF, 2147487776u);

		Utility.orFLAG(ref Owner.mNotF, 16388u);

		Owner.MOVE_STOP(true, true);

		//ゲーム停止

			ActionSystem.Instance.setTimeSlow(-1);
		//下部の色設定を行う．
		BGColorCtrl bc = ActionSystem.Instance.mStage.GetComponent<BGColorCtrl>();
		// The colour control runs only when the stage has a BGColorCtrl component.
		if (bc != null) bc.Execute ();

		//カットイン開始.
		ActionSystem.Instance.StartSkillCutinUI(Owner);

		setAnimatorSpeed(0.0f);	//止める.
		frame = 0f;
		// endFrame comes from the game parameters when they exist, and defaults to 30 otherwise.
		if (ActionSystem.Instance != null && ActionSystem.Instance.mGameParameter != null) {
			endFrame = ActionSystem.Instance.mGameParameter.mExAtkCutinFrame;
		} else {
			endFrame = 30f;
		}
	}
	//----------------------------
	public override void Exec()
	{
		base.Exec();
		// Frames are counted at the fixed rate fFixFps: at 60, a deltaTime of 1/30 adds 2 per
		// Exec.
		frame += Time.deltaTime * App.LocalSystem<AppSystem>.Instance.fFixFps;

		// The test is strictly greater, so with an endFrame of 30 the hand-over happens once the
		// count exceeds 30.
		if( frame > endFrame ){
			ActionSystem.Instance.EndSkillCutinUI( Owner.mUniqueId );
			Owner.animReq("AnimSKILL_BASE");
		}
	}
}
