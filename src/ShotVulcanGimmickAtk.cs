/*
 * Vulcan shot that, after the normal setup, sets bit 1u in mNotFlag for shots fired by a gimmick;
 * its life-end and hit events only forward to ShotVulcan.
 */
using UnityEngine;

// バルカン---------------------------------------------------
public class ShotVulcanGimmickAtk : ShotVulcan
{
	//--------------------------------
	//!< 初期化
	public override void Setup()
	{
		base.Setup();

		// ギミック針発射時専用
		// リスト追加なし。
		Utility.orFLAG( ref mNotFlag, 1u );
	}
	//--------------------------------
	//!< 生存時間が切れた
	public override void EvLifeEnd()
	{
		base.EvLifeEnd();
	}
	//--------------------------------
	//!< ヒットした時点の敵キャラ
	public override void EvHitChar( CharacterCore target )
	{
		//ヒットしたキャラ
		base.EvHitChar( target );
	}
};
