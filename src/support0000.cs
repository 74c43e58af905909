/*
 * Minimal support: Init loads effects, sounds and shots after the base reset; Exec passes START at
 * once and leaves ENDCHECK after more than 10 seconds alive.
 */
using UnityEngine;

public class support0000 : SupportBase {

	//============================
	// ステップ管理
	//============================
	enum STEP{

		START,					//スタート
		ENDCHECK,				//終了を待つ
		END
	}


	//============================
	// 初期化
	//============================
	public override void Init(){
		//親クラス
		base.Init();

		//エフェクト設定
		SUPPORT_EFFECT_SET ();

		//サウンド設定
		SUPPORT_AUDIO_SET();

		//ショット設定
		SUPPORT_SHOT_SET ();
	}

	public override void Exec(){
		//親クラス
		base.Exec();

		switch((STEP)AnimStep){
		case STEP.START:
			NextStep((int)AnimStep+1);
			break;
		case STEP.ENDCHECK:
			// mAnimTimePass is in seconds and never wraps, so this moves on about 10 seconds after
			// spawn.
			if(mAnimTimePass > 10){
				NextStep((int)AnimStep+1);
			}
			break;
		}
	}

	public override void LateExec(){
		base.LateExec();
	}
    
}
