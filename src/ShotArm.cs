/*
 * Works out where a shot is fired from and which way it points, using a joint of the owning
 * character, a plain GameObject or a joint of the shot's target, plus stored offsets.
 * SetShootParam stores the parent and offsets; its character overload then fills mShootPos and
 * mShootWay through CreateShootPosQuat, and ShootPos and ShootWay read them back.
 * CreateShootPosQuat needs mSelfShot assigned first, and bits in mSelfShot.mFlag decide whether it
 * offsets from the owner's joint itself or passes a target joint matrix to the shot's
 * EvCreateShootPos and EvCreateShootWay. LateUpdateWaySet recomputes only the direction, once,
 * when mShootSetupLate is set.
 */
using UnityEngine;

// ショット情報 ---------------------------------
public class ShotArm : MonoBehaviour
{
	//----------------
	//!< パラメータ
	public ShotCore mSelfShot;
	public	Quaternion mShootWay = Quaternion.identity;		// MATからとったクォータニオン
	public	Quaternion mShootWayOfs = Quaternion.identity;	// クォータニオン重ね
	public	Vector3 mShootPos = Vector3.zero;				// MATからとった座標
	public	Vector3 mShootOfs = Vector3.zero;				// 座標重ね
	public	Vector3 mShootPosError = Vector3.zero;			// 座標最後の微調整
	public	Vector3 mShootWayError = Vector3.zero;			// 方向最後の微調整
	public	CharacterCore mShootParent;						// 発射時の親
	public	CharacterCore mShootWayParent;					// 発射時の親
	public	ChrDefine.eJoint mShootPosParentNo = ChrDefine.eJoint.J_NULL;					// 座標発射時の親
	public	ChrDefine.eJoint mShootWayParentNo = ChrDefine.eJoint.J_NULL;					// 方向発射時の親
	public	string mShootPosParentName = string.Empty;
	public	string mShootWayParentName = string.Empty;
	public	GameObject mShootParentObj;						// 発射時の親
	/// <summary>
	/// LateUpdateWaySet checks this and clears it, so each time it is set the late direction update
	/// runs once.
	/// </summary>
	public	bool mShootSetupLate = false;									// 遅延位置Set

	//--------------------------------
	//!< 自分のショット
	public ShotCore SelfShot
	{
		// Assign this before the character overload of SetShootParam, because CreateShootPosQuat
		// logs an error and returns without writing anything when mSelfShot is null.
		set{ mSelfShot = value; }
	}

	//--------------------------------
	//!< 発射位置
	public Vector3 ShootPos
	{
		get{ return mShootPos; }
	}

	//--------------------------------
	//!< 発射方向
	public Quaternion ShootWay
	{
		get{ return mShootWay; }
	}

	//--------------------------------
	//!< 発射位置設定
	public void SetShootParam
	(	CharacterCore parent, ChrDefine.eJoint parentJointPos, Vector3 ofs,
		ChrDefine.eJoint parentJointWay, Quaternion wayOfs,
		string JointPosName = "", string JointWayName = ""
	)
	{
		mShootOfs = ofs;
		mShootWayOfs = wayOfs;

		mShootParent			= parent;
		// The one character becomes both the position parent and the direction parent, and
		// LateUpdateWaySet reads mShootWayParent.
		mShootWayParent			= parent;
		mShootPosParentNo		= parentJointPos;
		mShootWayParentNo		= parentJointWay;
		mShootPosParentName		= JointPosName;
		mShootWayParentName		= JointWayName;

		//それぞれのトランスフォームから座標計算
		CreateShootPosQuat( ref mShootPos, ref mShootWay, false );
	}

	//--------------------------------
	//!< 発射位置設定
	public void SetShootParam( GameObject parent, Vector3 ofs, Quaternion wayOfs )
	{
		mShootParentObj	= parent;		// 発射元、親
		mShootOfs		= ofs;
		mShootWayOfs	= wayOfs;

		//それぞれのトランスフォームから座標計算
		mShootPos = parent.transform.position + mShootOfs;					// ジョイント位置計算
		mShootWay = parent.transform.rotation * mShootWayOfs;				// ジョイント回転値計算
	}

	// ---------------------------------
	// キャラのジョイント情報にアクセス
	public Transform getChrJointTransform( CharacterCore parent, string jointName )
	{
		// Returns null for an empty name, a null parent, a missing dictionary or an unknown key;
		// otherwise JointDictionary maps the key to a child path and transform.Find's result is
		// returned, which can itself be null.
		if( jointName == string.Empty )
		{
			return null;
		}

		if( parent == null )
		{
			return null;
		}
		
		CharacterCore parentChr = parent;
		if( parentChr == null )
		{
			return null;
		}

		if( parentChr.JointDictionary == null )
		{
			return null;
		}

		if( parentChr.JointDictionary.ContainsKey( jointName ) == false )
		{
			return null;
		}

		// ディクショナリに登録されているキャラ用のジョイント情報を
		string jName = parentChr.JointDictionary[ jointName ];

		// 登録されていればゲットして返す
		Transform Pjoint = parent.transform.Find( jName );

		return Pjoint;
	}

	//--------------------------------
	//!< 位置を取得
	public void CreateShootPosQuat( ref Vector3 shootPos, ref Quaternion shootWay, bool Floor = false )
	{
		// Identity matrices are what EvCreateShootPos and EvCreateShootWay receive when the shot
		// has no target.
		Matrix4x4 mat = Matrix4x4.identity;
		Matrix4x4 mat2 = Matrix4x4.identity;

		if( mSelfShot == null )
		{
			Debug.LogError("ShotArm CreateShootPosQuat() mSelfShot is NULL!!");
			return;
		}

		// The outputs are reset only after the null check, so on that early return the caller's
		// values stay as they were.
		shootPos = Vector3.zero;
		shootWay = Quaternion.identity;

		//! ターゲットロストの挙動
		if( Utility.tstFLAG( mSelfShot.mFlag, 131072u ) == false )
		{
			// Flag bit 131072u clear means the position is relative to the owner. A registered
			// joint name wins, a joint number below zero means the character root, and any other
			// number uses the joint table path; mShootOfs is rotated and scaled by that joint's
			// matrix before it is added.
			if( mShootParent )
			{
				Transform targetJoint = null;

				//! CharacterCoreのジョイント指定
				if( mShootPosParentName != string.Empty && getChrJointTransform( mShootParent, mShootPosParentName ) != null )
				{
					targetJoint = getChrJointTransform( mShootParent, mShootPosParentName );
				}
				else if( mShootPosParentNo < 0 )
				{
					targetJoint = mShootParent.gameObject.transform;
				}
				else
				{
					targetJoint = mShootParent.gameObject.transform.Find( ChrDefine.JointTbl( mShootPosParentNo ).jpath );
				}

				//! ターゲットのジョイントの位置を基準に発射位置を決める
				shootPos = targetJoint.position + targetJoint.localToWorldMatrix.MultiplyVector( mShootOfs );
			}
			else
			{
				// With no owner, the offset is used as an absolute world position.
				shootPos = mShootOfs;
			}
		}
		else
		{
			//! 弾追従
			//! ターゲットジョイントから行列取得
			if( mSelfShot.mTarget )
			{
				// Flag set: the same joint choice is made on mSelfShot.mTarget instead, and only
				// its matrix is passed on; with no target, mat stays identity.
				if( mShootPosParentName != string.Empty && getChrJointTransform( mSelfShot.mTarget, mShootPosParentName ) != null )
				{
					mat = getChrJointTransform( mSelfShot.mTarget, mShootPosParentName ).localToWorldMatrix;
				}
				else if( mShootPosParentNo < 0 )
				{
					mat = mSelfShot.mTarget.transform.localToWorldMatrix;
				}
				else
				{
					mat = mSelfShot.mTarget.transform.Find( ChrDefine.JointTbl( mShootPosParentNo ).jpath ).localToWorldMatrix;
				}
			}

			//用意した行列にオフセットをかける
			shootPos = mSelfShot.EvCreateShootPos( mShootOfs, mat );
		}

		//! 地面だけ
		if( Floor == true )
		{
			// Only the position is flattened, after either branch, and before it is used below to
			// aim at the target.
			shootPos.y = 0.0f;
		}

		//! 振り向きテスト
		bool isTurn = true;

		// isTurn stays true unless flag 524288u is set; in that case the owner-to-target angle
		// must lie strictly between the turnTargetRenge bounds.
		if( Utility.tstFLAG( mSelfShot.mFlag, 524288u ) == true )
		{
			float rangeS = mSelfShot.mShotParam.turnTargetRengeMin;
			float rangeE = mSelfShot.mShotParam.turnTargetRengeMax;
			isTurn = IsTurntargetAngle( mShootParent, mSelfShot.mTarget, rangeS, rangeE );
		}

		// The direction follows the owner's joint when the angle test fails or tstFLAG on 270336u
		// is false; otherwise it aims at the target point or uses the target's joint.
		if( ( isTurn == false ) || ( Utility.tstFLAG( mSelfShot.mFlag, 270336u ) == false ) )
		{
			if( mShootWayParent )
			{
				Transform targetJoint = null;

				//! CharacterCoreのジョイント指定
				if( mShootWayParentName != string.Empty && getChrJointTransform( mShootParent, mShootWayParentName ) != null )
				{
					targetJoint = getChrJointTransform( mShootParent, mShootWayParentName );
				}
				else if( mShootWayParentNo < 0 )
				{
					targetJoint = mShootParent.gameObject.transform;
				}
				else
				{
					targetJoint = mShootParent.gameObject.transform.Find( ChrDefine.JointTbl( mShootWayParentNo ).jpath );
				}

				//! ターゲットのジョイントの位置を基準に発射位置を決める
				shootWay = targetJoint.transform.rotation * mShootWayOfs;
			}
			else
			{
				// With no direction parent, wayOfs becomes the absolute rotation.
				shootWay = mShootWayOfs;
			}
		}
		//! ターゲットへ向く
		else if( Utility.tstFLAG( mSelfShot.mFlag, 8192u ) == false )
		{
			if( mSelfShot.mTarget != null )
			{
				mat2 = mSelfShot.GetTurnTargetWayMatrix();
			}

			// Only the translation column of the matrix is used; with no target mat2 is identity,
			// so the aim point is the world origin.
			Vector3 direcVec3 = new Vector3( mat2.m03, mat2.m13, mat2.m23 );
			direcVec3 -= shootPos; // 現在位置と向き先の差分を求める
			// If the aim point is within 0.01 units of shootPos (0.0001 squared), the direction
			// falls back to +X so that LookRotation is not handed a zero vector.
			if( direcVec3.sqrMagnitude <= 0.0001f ) // 差分が無い場合は右へ
			{
				direcVec3 = Vector3.right;
			}
			// The error is added to the difference before it is normalized, so the same error
			// bends the aim less as the target gets farther away.
			direcVec3 += mShootWayError;
			direcVec3 = direcVec3.normalized;

			shootWay = Quaternion.LookRotation( direcVec3, Vector3.up );
		}
		//! 前へ
		else
		{
			//! ターゲットジョイントから方向取得
			if( mSelfShot.mTarget )
			{
				// ターゲットジョイントから行列取得
				if( mShootWayParentName != string.Empty && getChrJointTransform( mSelfShot.mTarget, mShootWayParentName ) != null )
				{
					mat2 = getChrJointTransform( mSelfShot.mTarget, mShootWayParentName ).localToWorldMatrix;
				}
				else if( mShootWayParentNo < 0 )
				{
					mat2 = mSelfShot.mTarget.transform.localToWorldMatrix;
				}
				else
				{
					Transform trans = mSelfShot.mTarget.transform.Find( ChrDefine.JointTbl( mShootWayParentNo ).jpath );

					// Only this branch guards against a missing joint, and falls back to the
					// target root.
					if( trans != null )
					{
						mat2 = trans.localToWorldMatrix;
					}
					else
					{
						mat2 = mSelfShot.mTarget.transform.localToWorldMatrix;
					}
				}
			}

			//行列へクォータニオン指定
			shootWay = mSelfShot.EvCreateShootWay( mShootWayOfs, mat2 );
		}
	}
	//--------------------------------
	//!< ターゲット取得時の角度テスト
	private bool IsTurntargetAngle( CharacterCore pBase, CharacterCore pTarget, float rangeS, float rangeE )
	{
		// Returns false when the owner or the target is missing, so the caller then takes the
		// owner-joint direction.
		if( pBase == null || pTarget == null )
		{
			return false;
		}

		Vector3 direcVec3 = pTarget.transform.position - pBase.transform.position;
		// Positions that coincide count as inside the range.
		if( direcVec3.sqrMagnitude <= 0.0001f )
		{
			return true;
		}
		direcVec3 = direcVec3.normalized;

		Matrix4x4 mat = pBase.transform.localToWorldMatrix;

		// m02, m12 and m22 form the owner's local Z (forward) axis; the dot product is clamped to
		// [-1,1] so that rounding can't make Acos return NaN.
		float Angle = Vector3.Dot( direcVec3, new Vector3( mat.m02, mat.m12, mat.m22 ) );	//内積　cosΘ
		if( Angle > 1.0f )
		{
			Angle = 1.0f;
		}
		if( Angle < -1.0f )
		{
			Angle = -1.0f;
		}
		Angle = Mathf.Rad2Deg * ( Mathf.Acos( Angle ) );							// Θが求まる

		// The angle is made negative when the target lies below the owner, giving -180..180; a
		// target 30 degrees off forward and below gives -30, which passes for bounds -45 and 45.
		if( Vector3.Dot( direcVec3, Vector3.up ) < 0.0f )
		{
			Angle *= -1;
		}

		// Both bounds are exclusive: an angle equal to either one fails.
		if( Angle <= rangeS || Angle >= rangeE )
		{
			return false;
		}

		return true;
	}

	// ---------------------------------
	// 次フレームで方向を上書き
	// キャラの親が決められない場合に、キャラに設定された後で方向を取る。
	public void LateUpdateWaySet()
	{
		if( mShootSetupLate == true )
		{
			mShootSetupLate = false;
			Quaternion shootWay;

			// Repeats the owner-joint direction path of CreateShootPosQuat, but only the 270336u
			// check is made again; the angle test and the target branches are not.
			if( Utility.tstFLAG( mSelfShot.mFlag, 270336u ) == false && mShootWayParent )
			{
				Transform targetJoint = null;

				//! CharacterCoreのジョイント指定
				if( mShootWayParentName != string.Empty && getChrJointTransform( mShootWayParent, mShootWayParentName ) != null )
				{
					targetJoint = getChrJointTransform( mShootWayParent, mShootWayParentName );
					shootWay = targetJoint.transform.rotation;
				}
				else if( mShootWayParentNo < 0 )
				{
					targetJoint = mShootWayParent.gameObject.transform;
					shootWay = targetJoint.transform.rotation;
				}
				else
				{
					targetJoint = mShootWayParent.gameObject.transform.Find( ChrDefine.JointTbl( mShootWayParentNo ).jpath );
					shootWay = targetJoint.transform.rotation;
				}

				// The 90 degree turn about -X is applied in the joint's local frame, between the
				// joint rotation and wayOfs.
				shootWay = shootWay * Quaternion.AngleAxis( 90.0f, -Vector3.right );
				mShootWay = shootWay * mShootWayOfs;				// ジョイント回転値計算
			}
		}
	}
};
