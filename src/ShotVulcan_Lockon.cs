/*
 * Vulcan shot that, when its delay ends, picks the target whose breast joint is nearest the shot
 * and re-aims itself at it through SetParentOfsQuat; it kills itself when its life ends, and
 * setup, effects and hits forward to ShotVulcan.
 */
using UnityEngine;

// バルカンロックオン ---------------------------------------------------
public class ShotVulcan_Lockon : ShotVulcan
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
	//!< 有効化時
	public override void EvDelayEnd()
	{
		// 一番近い相手を狙う
		CharacterCore targetNow = null;
		Vector3 PlayerPos = transform.position;
		float angleX = 0.0f;
		float angleY = 0.0f;
		foreach( CharacterCore tg in mOwner.mTargetList )
		{
			// The first target is taken as it is; each later one replaces it only if it is
			// strictly closer, so on a tie the earlier entry stays. Positions are the translation
			// columns of the breast joint world matrices.
			if( targetNow != null )
			{
				Vector3 target = new Vector3();
				Matrix4x4 mat = Matrix4x4.zero;
				tg.getWorldMatrix( ChrDefine.eJoint.J_BREAST, ref mat );
				target.x = mat.m03;
				target.y = mat.m13;
				target.z = mat.m23;

				Vector3 targetP = new Vector3();
				mat = Matrix4x4.zero;
				targetNow.getWorldMatrix( ChrDefine.eJoint.J_BREAST, ref mat );
				targetP.x = mat.m03;
				targetP.y = mat.m13;
				targetP.z = mat.m23;

				if( ( Vector3.Distance( PlayerPos, target ) ) < ( Vector3.Distance( PlayerPos, targetP ) ) )
				{
					targetNow = tg;
				}
			}
			else
			{
				targetNow = tg;
			}
		}

		// ターゲットを狙い撃つように調整する。
		if( targetNow != null )
		{
			Vector3 target = new Vector3();
			Matrix4x4 mat = Matrix4x4.zero;
			targetNow.getWorldMatrix( ChrDefine.eJoint.J_BREAST, ref mat );
			target.x = mat.m03;
			target.y = mat.m13;
			target.z = mat.m23;

			// angleX is the angle of the shot-minus-target vector in the X-Y plane: a target one
			// unit toward -X gives 0, and one unit straight below gives 90.
			float X = Mathf.Atan2( PlayerPos.y - target.y,
									PlayerPos.x - target.x );
			angleX = X * Mathf.Rad2Deg ;

			// When the y component of the owner's rotation quaternion is positive, angleX is
			// mirrored about 90 degrees, so 30 becomes 150.
			if( mOwner.transform.rotation.y > 0.0f )
			{
				angleX += ( 90.0f - angleX ) * 2.0f;
			}

			float Z = Mathf.Atan2(  PlayerPos.z - target.z,
									PlayerPos.x - target.x );
			// angleY is the negated X-Z plane angle; with no target, both angles stay 0.
			angleY = 0.0f - ( Z * Mathf.Rad2Deg ) ;
		}

		// 決定した方向にぶち飛ばす
		SetParentOfsQuat(   mOwner, mShotParam.jointPos, mShotParam.shootPosOfs,
							ChrDefine.eJoint.J_NULL, Quaternion.Euler( angleX, angleY, mShotParam.shootWayOfs.z ),
							mShotParam.jointPosName, mShotParam.jointWayName );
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
