/*
 * Vulcan shot that, on each move event, pulls nearby damageable characters from its owner's target
 * list toward itself, and kills itself when its life ends. mUserDataF[0] is the pull radius, and
 * mUserDataF[1] scales the influence vector written into each character caught.
 */
using UnityEngine;

// バルカングラビテーション ---------------------------------------------------
public class ShotVulcan_Gravitation : ShotVulcan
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
	//!< 移動時呼び出し
	public override void EvMove()
	{
		foreach( CharacterCore cc in mOwner.mTargetList )
		{
			if( mUserDataF[0] > Vector3.Distance( transform.position, cc.transform.position ) && cc.isDamagable(false) )
			{
				// Atan2(dx, dz) gives the heading from the character to the shot, so sin and cos
				// make a horizontal vector of length mUserDataF[1] pointing at the shot; a shot
				// straight along +Z from the character gives Way 0 and influence (0, y, speed).
				float Way = Mathf.Atan2( transform.position.x - cc.transform.position.x, transform.position.z - cc.transform.position.z );
				cc.mbInfluence  = true;
				cc.mvInfluence.x = Mathf.Sin(Way) * mUserDataF[1];
				cc.mvInfluence.z = Mathf.Cos(Way) * mUserDataF[1];

				// Characters with bit 4u in mPrgF also get a vertical pull: the sine of the
				// elevation angle to the shot times the speed, which is 0 when the two are level.
				if( Utility.tstFLAG( cc.mPrgF, 4u ) == true )
				{
					cc.mbInfluenceY  = true;
					var Pos  = transform.position;
					var Pos2 = cc.transform.position;
					float distY = Pos.y - Pos2.y;
					Pos.y  = 0;
					Pos2.y = 0;
					Way = Mathf.Atan2( distY, Vector3.Distance( Pos2, Pos ) );

					cc.mvInfluence.y = Mathf.Sin(Way) * mUserDataF[1];
				}

				cc.SetAnchorPointHook(true);
			}
		}
	}
	//--------------------------------
	//!< 生存時間が切れた
	public override void EvLifeEnd()
	{
		//ライフ終了
		base.EvLifeEnd();
		Kill();
	}
	//--------------------------------
	//!< ヒットした時点の敵キャラ
	public override void EvHitChar( CharacterCore target )
	{
		//ヒットしたキャラ
		base.EvHitChar( target );
	}
};
