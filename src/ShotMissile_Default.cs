/*
 * Missile shot that adds targeting and self-destruction to ShotMissile: when it is created it
 * takes its owner's nearest target, and it kills itself when its life ends or it hits the floor.
 * The other events only forward to the base class.
 */
using UnityEngine;

// ミサイルデフォルト -----------------------------------
public class ShotMissile_Default : ShotMissile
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
		//エフェクト設定を利用
		base.EffectSetUp();
	}
	//--------------------------------
	//!< 生成時
	public override void EvCreateShot()
	{
		base.EvCreateShot();

		// 撃ってきた人がいれば近くの敵をターゲットに
		if( mNowOwner != null ) {
			// Without an owner, mTarget keeps its current value.
			mTarget = mNowOwner.getNearTarget();
		}
	}
	//--------------------------------
	//!< 生存時間が切れた
	public override void EvLifeEnd()
	{
		base.EvLifeEnd();
		Kill();
	}
	//--------------------------------
	//!< 誘導先があたった
	public override void EvHitChar( CharacterCore target )
	{
		base.EvHitChar( target );
	}
	//--------------------------------
	//!< 判定開始ディレイ終了時
	public override void EvDelayEnd()
	{
		base.EvDelayEnd();
	}
	//--------------------------------
	//!< 床に当たった
	public override void EvHitFloor()
	{
		base.EvHitFloor();
		Kill();
	}
};
