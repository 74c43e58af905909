/*
 * Vulcan shot that behaves like ShotVulcan except that it kills itself once its life time runs
 * out; setup, effects, hits and delay end all forward to the base class.
 */
using UnityEngine;

// バルカンボマー ---------------------------------------------------
public class ShotVulcan_Bomb : ShotVulcan
{
	//--------------------------------
	//!< 初期化
	public override void Setup()
	{
		base.Setup();
	}

	//--------------------------------
	//!< エフェクト設定
	public override void EffectSetUp()
	{
		//データベースから作成
		base.EffectSetUp();
	}
	//--------------------------------
	//!< 時間切れ
	public override void EvLifeEnd()
	{
		//ライフ終了
		base.EvLifeEnd();
		// Kill comes after the base handler, so the base life-end work runs first.
		Kill();
	}
	//--------------------------------
	//!< ヒットした時点の敵キャラ
	public override void EvHitChar( CharacterCore target )
	{
		//ヒットしたキャラ
		base.EvHitChar( target );
	}
	//--------------------------------
	//!< 判定開始ディレイ終了時
	public override void EvDelayEnd()
	{
		base.EvDelayEnd();
	}
};
