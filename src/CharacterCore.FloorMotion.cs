/*
 * Handles a character's per-frame floor contact, and also sets its movement values, toggles the
 * visibility of parts and option objects, and builds motion names. isFloor picks a probe point
 * from the lowest joint or from the transform, moves it ahead by the vertical speed, and casts a
 * sphere down through checkFloor on the floor layer. The cast sets mCurrentFloor, mFloorY,
 * mbHitObj and mOldHitObjPosY, and the next call reads them back. Option and motion helpers build
 * names in the shared mStringWork buffer, so each builder clears it first and reads it with
 * ToString before another builder runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class CharacterCore : MonoBehaviour
{
	/// <summary>
	/// Returns true when the caller should snap the character to the floor. outPosY receives the
	/// raised probe height that was used as the cast origin. When the previous frame hit a floor,
	/// this method may also write transform.position itself.
	/// </summary>
	private bool isFloor( float nowYSpd, ref float outPosY )
	{
		bool bTakeon = false;
		
		if( Utility.tstFLAG( mEtcF, (uint)( Utility.ETCF.FOOT_GROUND ) ) )
		{
			bTakeon = true;
		}

		// FOOT_NOT is checked after FOOT_GROUND, so it wins when both flags are set.
		if( Utility.tstFLAG( mNo2F, (uint)( Utility.NO2F.FOOT_NOT ) ) )
		{
			bTakeon = false;
		}

		Vector3 takeonGettingPosition = Vector3.zero;
		// When mAnmF has both bits 32 and 131072 set, the probe takes the lowest world y of
		// checkJoint (m13 is the world matrix's y translation) and keeps x and z from the
		// transform. checkJoint must hold at least one entry.
		if(Utility.tstFLAG(mAnmF, 32u) && Utility.tstFLAG(mAnmF, 131072u))
        {
			// アクション中は current で.
			Matrix4x4 matrix = Matrix4x4.zero;
			getWorldMatrix( checkJoint[0], ref matrix );
			takeonGettingPosition = new Vector3( this.transform.position.x, matrix.m13, this.transform.position.z );
			for( int i=1; i<checkJoint.Length; i++ )
			{
				getWorldMatrix( checkJoint[i], ref matrix );
				if( matrix.m13 < takeonGettingPosition.y )//位置が下スレすれで止まる
				{
					takeonGettingPosition = new Vector3( this.transform.position.x, matrix.m13, this.transform.position.z );
				}
			}
		}
		else
		{
			// Otherwise a grounded foot uses the lowest joint of checkJointIgnoreY, and anything
			// else uses the root position.
			if( bTakeon == true )
			{
				takeonGettingPosition = getTakeonJointHeight( checkJointIgnoreY );
			}
			else
			{
				takeonGettingPosition = this.transform.position;
			}
		}

		// The probe is moved ahead by one frame of vertical motion only while the combined speed
		// is below TAKEON_BASE. For example, a speed of -10 with AppFrame 0.016 lowers it by 0.16.
		if( ( nowYSpd + (mbInfluenceY ? mvInfluence.y : 0f) ) < TAKEON_BASE )
		{
			takeonGettingPosition.y += ( nowYSpd + (mbInfluenceY ? mvInfluence.y : 0f) ) * App.LocalSystem<AppSystem>.Instance.AppFrame;
		}

		bool bPositionWrite = false;

		if(mbHitObj)
        {
			// This block reuses last frame's hit. It is skipped while FLOATFLOORONGROUND is set
			// and the character stands on a FLOAT floor. It snaps only when the probe has not
			// risen above the old floor by TAKEON_DELTA or more and the character is not moving
			// up.
			if(!(Utility.tstFLAG(mEt2F, (uint)Utility.ET2F.FLOATFLOORONGROUND) && mCurrentFloor == ChrDefine.eFLOORTYPE.FLOAT))
            {
				// 高さに変動がないまたはTAKEON_DELTAより小さいのであれば.
				if (takeonGettingPosition.y <= mOldHitObjPosY || Mathf.Abs(takeonGettingPosition.y - mOldHitObjPosY) < TAKEON_DELTA)
				{
					//落下時.
					if (nowYSpd <= 0)
					{
						bPositionWrite = true;

						// With a grounded foot, the target is the old floor plus the J_Y joint's
						// height above the probe. For example, floor 2, J_Y at 1.3 and probe 1.0
						// give 2.3, which puts the lowest joint on the floor.
						float Y = mOldHitObjPosY;
						if (bTakeon == true)
						{
							Vector3 vY = Vector3.zero;
							if (getJointPosition(ChrDefine.eJoint.J_Y, ref vY))
							{
								float now = vY.y;
								float offset = now - takeonGettingPosition.y;
								Y += offset;
							}
						}

						// ほぼ0であれば0に.
						if (Mathf.Abs(Y) < 0.0001f)
							Y = 0f;

						transform.position = new Vector3(transform.position.x, Y, transform.position.z);
						// mPosOld.y is kept equal to the snapped height.
						mPosOld.y = this.transform.position.y;
					}
				}

				//おそらくここで判定していたので床を複数判定できるようにしちゃう.
				mbHitObj = false;
			}
        }

		// Bit 65536 of mEtcF is raised here and cleared only when the cast meets a tagged floor.
		// mCurrentFloor starts every call at NONE, and mbHitObj was already reset in the block
		// above, so this frame's cast decides contact anew.
		Utility.orFLAG( ref mEtcF, 65536u );
		mCurrentFloor = ChrDefine.eFLOORTYPE.NONE;

		float fradius = TAKEON_RADIUS;

		// The origin is lifted by radius, TAKEON_DELTA and mFloorHitOffset. For a flat floor, a
		// cast distance d then means the floor lies at probe + TAKEON_DELTA + mFloorHitOffset - d.
		takeonGettingPosition.y += fradius + TAKEON_DELTA + mFloorHitOffset;
		bool flrCheck = false;	// 何か床に触れてる場合の判定.

		mFloorHit.Set(takeonGettingPosition, Vector3.down, 20f + mFloorHitOffset, fradius);
		// The ref overload of checkFloor chooses a ray or a sphere by the radius stored in
		// mFloorHit and fills its HitObj.
		if( checkFloor( ref mFloorHit ) == true )
		{
			// Only hits tagged Floor, FillFloor or FloatFloor count. Other floor-layer hits leave
			// flrCheck false and fall to the limit fallback below. Floor and FillFloor both map to
			// BASE.
			if( mFloorHit.HitObj.transform.CompareTag( "Floor" ) || mFloorHit.HitObj.transform.CompareTag( "FillFloor" ) || mFloorHit.HitObj.transform.CompareTag( "FloatFloor" ) )
			{
				flrCheck							= true;		// 床に触れる可能性がある.
				Utility.clrFLAG( ref mEtcF, 65536u );	// メインの床に触れたのでLimitを解除する.

				if( mFloorHit.HitObj.transform.CompareTag( "Floor" ) )
				{
					mCurrentFloor					= ChrDefine.eFLOORTYPE.BASE;
				}
				else if (mFloorHit.HitObj.transform.CompareTag("FillFloor"))
				{
					mCurrentFloor = ChrDefine.eFLOORTYPE.BASE;
				}
				else
				{
					mCurrentFloor						= ChrDefine.eFLOORTYPE.FLOAT;
				}

				// mFloorY takes the hit height even when the hit is too far away to count as
				// contact.
				mFloorY								= mFloorHit.HitObj.point.y;

				// A hit within mFloorHitOffset + mFloorHitDist counts as contact. Snapping needs d
				// <= mFloorHitOffset + 2*TAKEON_DELTA, which by the formula above means a flat
				// floor no more than one TAKEON_DELTA below the probe.
				if( mFloorHit.HitObj.distance <= ( mFloorHitOffset + mFloorHitDist ) )
				{
					if( mFloorHit.HitObj.distance <= ( mFloorHitOffset + TAKEON_DELTA * 2 ) )
					{
						bPositionWrite = true;
					}

					mbHitObj = true;

					// The remembered floor height is updated only for floors above the stage's
					// mMoveLimit.
					if( mFloorY > App.LocalSystem<ActionSystem>.Instance.mMoveLimit )
					{
						mOldHitObjPosY = mFloorY;
					}
				}
			}
		}

		// With no tagged floor, the floor becomes mDeadPos.y for a dead character and mMoveLimit
		// otherwise. A character at or below that height is forced onto a BASE floor.
		if( flrCheck == false )
		{
			if( isDead( false ) == true )
			{
				mFloorY				= App.LocalSystem<ActionSystem>.Instance.mDeadPos.y;
			}else{
				mFloorY				= App.LocalSystem<ActionSystem>.Instance.mMoveLimit;
			}

			if (this.transform.position.y <= mFloorY)
			{
				mCurrentFloor = ChrDefine.eFLOORTYPE.BASE;
				mbHitObj = true;
				mOldHitObjPosY = mFloorY;

				// This returns true at once, before outPosY is written and before the float-floor
				// check runs.
				if( Utility.tstFLAG( mEtcF, 65536u ) == true ){
					return true;
				}
			}
		}

		outPosY = takeonGettingPosition.y;
		// On a FLOAT floor with FLOATFLOORONGROUND set, no snap is ever requested, even if one was
		// earlier in the call.
		if(Utility.tstFLAG(mEt2F, (uint)Utility.ET2F.FLOATFLOORONGROUND) && mCurrentFloor == ChrDefine.eFLOORTYPE.FLOAT)
        {
			// Floatの場合は位置は変動させない.
			bPositionWrite = false;
        }

		return bPositionWrite;
	}

	/// <summary>
	/// Returns the root's x and z with the lowest world y among the given joints, or Vector3.zero
	/// for a null table. A non-null table needs at least one entry.
	/// </summary>
	public Vector3 getTakeonJointHeight( ChrDefine.eJoint[] jointTbl )
	{
		if( jointTbl == null ) {
			return Vector3.zero;
		}

		Matrix4x4 matrix = Matrix4x4.zero;
		int checkNum = 0;
		getWorldMatrix( jointTbl[0], ref matrix );
		Vector3 ret	= new Vector3( this.transform.position.x, matrix.m13, this.transform.position.z );

		for( int i=1; i<jointTbl.Length; i++ )
		{
			getWorldMatrix( jointTbl[i], ref matrix );
			if( matrix.m13 < ret.y ) { // ほんとに下か、微妙にpositionがあるので.
				ret = new Vector3( this.transform.position.x, matrix.m13, this.transform.position.z );
				checkNum = i;
			}
		}

		return ret;
	}

	public static bool checkFloor( Vector3 fPos, Vector3 dir, float dist, out RaycastHit hitObj )
	{
		// The origin is raised by 0.0001 on y before the ray is cast against
		// CharacterSystem.FloorLayerMask.
		Ray ray = new Ray( new Vector3( fPos.x, fPos.y + 0.0001f, fPos.z ),dir );

		if( Physics.Raycast( ray, out hitObj, dist, CharacterSystem.FloorLayerMask ) == true ){
			return true;
		}

		return false;
	}
	public static bool checkFloor( Vector3 fPos, float radius, Vector3 dir, float dist, out RaycastHit hitObj )
	{
		// This is the same as the ray version but sweeps a sphere of the given radius.
		Ray ray = new Ray( new Vector3( fPos.x, fPos.y + 0.0001f, fPos.z ),dir );

		if( Physics.SphereCast( ray, radius, out hitObj, dist, CharacterSystem.FloorLayerMask ) == true ){
			return true;
		}

		return false;
	}
	public static bool checkFloor( ref FloorWork Hit )
	{
		// A radius of zero or less uses a thin ray, and anything greater sweeps a sphere. The
		// result is stored in Hit.bHit and returned. Unlike the other overloads, the origin is not
		// nudged.
		if( Hit.RayRadius <= 0.0f ){
			if( Physics.Raycast( Hit.RayObj, out Hit.HitObj, Hit.RayDist, CharacterSystem.FloorLayerMask ) == true ){
				Hit.bHit = true;
			}else{
				Hit.bHit = false;
			}
		}else{
			if( Physics.SphereCast( Hit.RayObj, Hit.RayRadius, out Hit.HitObj, Hit.RayDist, CharacterSystem.FloorLayerMask ) == true ){
				Hit.bHit = true;
			}else{
				Hit.bHit = false;
			}
		}
		return Hit.bHit;
	}

	//--------

	public static bool checkWall( Vector3 fPos, Vector3 dir, float dist, out RaycastHit hitObj )
	{
		// The wall checks repeat the floor checks but test CharacterSystem.WallLayerMask.
		Ray ray = new Ray( new Vector3( fPos.x, fPos.y + 0.0001f, fPos.z ),dir );

		if( Physics.Raycast( ray, out hitObj, dist, CharacterSystem.WallLayerMask ) == true ){
			return true;
		}

		return false;
	}
	public static bool checkWall( Vector3 fPos, float radius, Vector3 dir, float dist, out RaycastHit hitObj )
	{
		Ray ray = new Ray( new Vector3( fPos.x, fPos.y + 0.0001f, fPos.z ),dir );

		if( Physics.SphereCast( ray, radius, out hitObj, dist, CharacterSystem.WallLayerMask ) == true ){
			return true;
		}

		return false;
	}
	public static bool checkWallAll( Vector3 fPos, float radius, Vector3 dir, float dist, out RaycastHit[] hits )
	{
		Ray ray = new Ray( new Vector3( fPos.x, fPos.y + 0.0001f, fPos.z ),dir );

		// SphereCastAll returns every wall hit along the sweep, and the method reports true when
		// there is at least one.
		hits = Physics.SphereCastAll( ray, radius, dist, CharacterSystem.WallLayerMask );

		if( hits.Length > 0 ){
			return true;
		}

		return false;
	}
	public static bool checkWall( ref FloorWork Hit )
	{
		// The same ray-or-sphere choice as the floor version, tested against the wall layer.
		if( Hit.RayRadius <= 0.0f ){
			if( Physics.Raycast( Hit.RayObj, out Hit.HitObj, Hit.RayDist, CharacterSystem.WallLayerMask ) == true ){
				Hit.bHit = true;
			}else{
				Hit.bHit = false;
			}
		}else{
			if( Physics.SphereCast( Hit.RayObj, Hit.RayRadius, out Hit.HitObj, Hit.RayDist, CharacterSystem.WallLayerMask ) == true ){
				Hit.bHit = true;
			}else{
				Hit.bHit = false;
			}
		}
		return Hit.bHit;
	}

	//---------------------------------

	//キャラクター移動値の管理
	public void MOVE_STOP( bool bYSpd = true, bool bRoll = true )
	{
		// Zeroes front, side and D motion. The vertical set is cleared only with bYSpd and roll
		// only with bRoll. mJSpd and the mI values are left untouched.
		mFSpd = 0.0f;
		mFAcl = 0.0f;
		mFAclOrder = 0.0f;

		mSSpd = 0.0f;
		mSAcl = 0.0f;

		if( bYSpd == true ){
			mYSpd = 0.0f;
			mYAcl = 0.0f;
			mOtherYSpd = 0.0f;
			mOtherYAcl = 0.0f;
			mYAclOrder = 0.0f;
		}

		mDSpd = 0.0f;
		mDAcl = 0.0f;

		if( bRoll == true )
		{
			mRollYSpd = 0.0f;
			mRollYAcl = 0.0f;
			mRollTargetSpd = 0.0f;
			mRollTargetTime = 0.0f;
		}

	}

	public void MOVE_STOP_ALL( bool bYSpd = true, bool bRoll = true )
	{
		// Unlike MOVE_STOP, this also clears mJSpd and mISpd/mIAcl. With bRoll it resets only the
		// roll target speed and time, not mRollYSpd/mRollYAcl.
		mFSpd = 0.0f;
		mFAcl = 0.0f;
		mFAclOrder = 0.0f;

		mSSpd = 0.0f;
		mSAcl = 0.0f;

		mJSpd = 0.0f;

		mISpd = 0.0f;
		mIAcl = 0.0f;

		if( bYSpd == true ){
			mYSpd = 0.0f;
			mYAcl = 0.0f;
			mOtherYSpd = 0.0f;
			mOtherYAcl = 0.0f;
			mYAclOrder = 0.0f;
		}

		mDSpd = 0.0f;
		mDAcl = 0.0f;

		if( bRoll == true )
		{
			mRollTargetSpd = 0.0f;
			mRollTargetTime = 0.0f;
		}
	}

	//---------------------------------

	public void MOVE_SET_FRONT( float spd, float acl )
	{
		mFSpd = spd;
		mFAcl = acl;
	}
	public void MOVE_SET_Y( float YSpd, float YAcl )
	{
		mYSpd = YSpd;
		mYAcl = YAcl;
	}
	public void MOVE_WALLBOUNDORDER( float fYSpd, float fYAcl, float fWSpd )
	{
		// Stores bounce values without changing the current motion. MOVE_SET_BOUND and
		// MOVE_WALLBOUND apply them later.
		mBSpd = fYSpd;
		mBAcl = fYAcl;
		mWSpd = fWSpd;
	}
	public void MOVE_SET_ROLLY( float spd, float acl )
	{
		mRollYSpd = spd;
		mRollYAcl = acl;
	}
	public void MOVE_SET_ROLLMOVETARGET( float spd, float time )
	{
		mRollTargetSpd = spd;
		mRollTargetTime = time;
	}

	public void MOVE_SET_BOUND()
	{
		// Applies the stored bounce as vertical motion, then scales the stored values for the next
		// bounce. For example, mBSpd 10 with mBoundSpdRate 0.5 leaves 5. When the result falls
		// below mBoundSpdMinRate, speed is clamped to that value and acceleration is scaled a
		// second time by mBoundAclMinRate.
		mYSpd = mBSpd;
		mYAcl = mBAcl;

		// 規定値を下回る場合は最低値の設定に従う.
		mBSpd *= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mBoundSpdRate;
		mBAcl *= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mBoundAclRate;
		if( mBSpd < App.LocalSystem<ActionSystem>.Instance.mGameParameter.mBoundSpdMinRate )
		{
			mBSpd         = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mBoundSpdMinRate;
			mBAcl         = mBAcl * App.LocalSystem<ActionSystem>.Instance.mGameParameter.mBoundAclMinRate;
		}
	}

	public void MOVE_WALLBOUND()
	{
		// The wall bounce applies the stored vertical values and takes front motion from
		// mWSpd/mWAcl.
		mYSpd = mBSpd;
		mYAcl = mBAcl;
		
		mFSpd = mWSpd;
		mFAcl = mWAcl;
		// When both stored vertical values are near zero, a default rise of 16 with
		// METEOR_SELFYACCEL is used.
		if( ( Mathf.Abs( mYSpd ) < 0.0001f ) && ( Mathf.Abs( mYAcl ) < 0.0001f ) )
		{
			mYSpd = 16.0f;
			mYAcl = METEOR_SELFYACCEL;
		}
	}

    public void SET_MOVE_ADVG(float speed, float acl, float dir )
	{
		// Pushes the target character. Nothing happens when there is no target, when this
		// character's mDmgF bit 1048576 is set, or when the target is dead.
		if( mTargetChrCore == null ) return;
		if( Utility.tstFLAG( mDmgF, 1048576u ) == true ) return;
		if( mTargetChrCore.isDead( false ) == true ) return;

		mTargetChrCore.mISpd = speed;
		mTargetChrCore.mIAcl = acl;

		float rot = mTargetChrCore.transform.localEulerAngles.y;
		float angle = rot * Mathf.Deg2Rad;
		// dir is relative to the target's facing. A yaw of 90 degrees and dir 0 give mIDir ≈
		// 1.5708 radians.
		mTargetChrCore.mIDir = dir + angle;
	}

	public void SET_ACTION_ANMF( uint flags = 0 ){
		// 攻撃アクションの開始: 終わる(CHRATK_ENDANM)まで待機・移動に変わらない
		Utility.setFLAG( ref mAnmF, ChrDefine.ANMF.ATTACK | flags );
		// CHRATK_ENDANM clears ATKMODE again.
		Utility.orFLAG( ref mPrgF, AnmDefine.eProcess.ATKMODE );
	}

	//---------------

	public void DISP_PARTS( int index, bool disp )
	{
		if( mPartsList == null ) {
			return;
		}

		// Looks up the part's path under this object. The index must be valid for
		// mPartsList.mList, and the found object is expected to carry a SkinnedMeshRenderer.
		GameObject go = base.gameObject.transform.Find( mPartsList.mList[index].path ) ? base.gameObject.transform.Find( mPartsList.mList[index].path ).gameObject : null;
		if( go != null ) {
			SkinnedMeshRenderer renderer = go.GetComponent<SkinnedMeshRenderer>();
			renderer.enabled = disp;
		} else {
			LogError( "Not Found Parts : " + index );
		}
	}
	public void DISP_PARTS( string name, bool disp )
	{
		if( mPartsList == null ) {
			return;
		}

		int find = -1;

		// The first entry whose name matches is used. An unknown name does nothing and logs
		// nothing.
		for( int i=0; i<mPartsList.mList.Count; i++ )
		{
			if( mPartsList.mList[i].name.Equals( name ) ) {
				find = i;
				break;
			}
		}

		if( find > -1 ) {
			DISP_PARTS( find, disp );
		}
	}
	public bool GET_PARTSDISP( int index )
	{
		if( mPartsList == null ) {
			return false;
		}

		// Returns false when the list is null or the part object is missing.
		GameObject go = base.gameObject.transform.Find( mPartsList.mList[index].path ) ? base.gameObject.transform.Find( mPartsList.mList[index].path ).gameObject : null;
		if( go != null ) {
			SkinnedMeshRenderer renderer = go.GetComponent<SkinnedMeshRenderer>();
			return renderer.enabled;
		} else {
			LogError( "Not Found Parts : " + index );
		}

		return false;
	}
	public bool GET_PARTSDISP( string name )
	{
		if( mPartsList == null ) {
			return false;
		}

		int find = -1;
		for( int i=0; i<mPartsList.mList.Count; i++ )
		{
			if( mPartsList.mList[i].name.Equals( name ) ) {
				find = i;
				break;
			}
		}

		return ( find > -1 ) ? GET_PARTSDISP( find ) : false;
	}

	//---------------

	public void DEFAULT_OPTION( int optionNo ){

		// The option object's name is "mdl" + optionName + "_" + mBody as two digits, so mBody 3
		// gives a "_03" suffix.
		OptionList.OptionInfo option = mOptionList.mOptionInfo[optionNo];

		ClearStringWork();
		mStringWork.Append( "mdl" );
		mStringWork.Append( option.optionName );
		mStringWork.Append( string.Format( "_{0:D2}", mBody ) );

		string optionName = mStringWork.ToString();

		GameObject optionGameObj = this.GetOptionObject( optionName );
		if( optionGameObj != null )
		{
			// The reset reattaches the object to its default joint, sets the weapon mesh to
			// option.disp and zeroes the "Y/X" child.
			OPTION_CHANGEJOINT( optionName, option.joint );

			string findStr = "model/weapon";
			GameObject go = optionGameObj.transform.Find( findStr ) ? optionGameObj.transform.Find( findStr ).gameObject : null;
			if( go != null ) {
				SkinnedMeshRenderer renderer = go.GetComponent<SkinnedMeshRenderer>();
			    if (renderer == null)
			    {
			        Debug.LogError("optionMesh NotRenderer " + optionName);
			    }
                else
                {
                    renderer.enabled = option.disp;
                }
			} else {
				LogError( "OPTION_DEFAULT Not Found OptionModel : " + findStr );
			}

			findStr = "Y/X";
			GameObject JX = optionGameObj.transform.Find( findStr ) ? optionGameObj.transform.Find( findStr ).gameObject : null;
			if( JX != null )
			{
				JX.transform.localPosition = Vector3.zero;
			}

			//オプションオブジェクトの初期位置移動.
			Animator animtor = optionGameObj.GetComponent<Animator>();
			OptionCtrl option_Ctl = optionGameObj.GetComponent<OptionCtrl>();

			//RAC初期値に戻す.
			animtor.runtimeAnimatorController = option_Ctl.DefaultAnimatorController;

			// A parent animation change still waiting in OptionCtrl is dropped, so
			// OPTION_PLAY_NEXTMOTION_ALL will not replay it.
			option_Ctl.bPearentAnmChange = false;
			option_Ctl.nextAnimName = string.Empty;

			ClearStringWork();
			mStringWork.Append( "mot" );
			mStringWork.Append( option.optionName );
			mStringWork.Append( "_" );
			mStringWork.Append( "9000" );//9000はMotionNumがないので手動でしています.

			string motionName = mStringWork.ToString();
			MOTION_PLAY_OPTION(motionName, optionGameObj.name, 0,null);
			// Updating the Animator by 0.00001 seconds evaluates the newly played state straight
			// away.
			MOTION_UPDATE_OPTION(motionName, optionGameObj, 0.00001f );
		} else {
			LogError( "OPTION_DEFAULT Not Found Option : " + this.name );
		}
	}

	public void OPTION_DEFAULT_ALL(){
		if( mOptionList == null ) {
			return;
		}

		// Resets every entry in mOptionInfo in list order.
		for( int i=0; i<mOptionList.mOptionInfo.Count; i++ )
		{
			DEFAULT_OPTION( i );
		}
	}

	public void OPTION_PLAY_SPDSET_ALL(){

		Animator master = keepAnimator;
		if (master == null || mOptionList == null)
			return;

		foreach (OptionList.OptionInfo option in mOptionList.mOptionInfo)
		{
			ClearStringWork();
			mStringWork.Append("mdl");
			mStringWork.Append(option.optionName);
			mStringWork.Append(string.Format("_{0:D2}", mBody));
			string optionName = mStringWork.ToString();

			GameObject optionGameObj = this.GetOptionObject(optionName);
			if (optionGameObj != null)
			{
				Animator animator = optionGameObj.GetComponent<Animator>();
				if (animator)
				{
					// Each option's Animator copies the speed of keepAnimator.
					animator.speed = master.speed;
				}
			}
		}
	}

	public void OPTION_PLAY_NEXTMOTION_ALL()
    {
		if (mOptionList == null)
			return;

		foreach (OptionList.OptionInfo option in mOptionList.mOptionInfo)
		{
			ClearStringWork();
			mStringWork.Append("mdl");
			mStringWork.Append(option.optionName);
			mStringWork.Append(string.Format("_{0:D2}", mBody));
			string optionName = mStringWork.ToString();

			GameObject optionGameObj = this.GetOptionObject(optionName);
			if (optionGameObj != null)
			{
				OptionCtrl option_Ctl = optionGameObj.GetComponent<OptionCtrl>();
				if(option_Ctl != null)
                {
					//----------------------------------------------
					if (option_Ctl.bPearentAnmChange && option_Ctl.nextAnimName != null)
					{
						OPTION_CHANGEJOINT(optionName, ChrDefine.eJoint.J_Y);
						//貰った優先順位
						MOTION_PLAY_OPTION(option_Ctl.nextAnimName, optionName, 0);
						option_Ctl.bPearentAnmChange = false;
						option_Ctl.nextAnimName = string.Empty;
					}
				}
			}
		}
    }

	public void DISP_OPTION( string name, bool disp )
	{
		GameObject go = GetOptionObject( name );
		if( go != null )
		{
			string findStr = "model/weapon";
			// Visibility applies to the renderer on the option's "model/weapon" child.
			GameObject go_weapon = go.transform.Find( findStr ) ? go.transform.Find( findStr ).gameObject : null;
			if( go_weapon != null )
			{
				SkinnedMeshRenderer renderer = go_weapon.GetComponent<SkinnedMeshRenderer>();
			    if (renderer == null)
			    {
			        Debug.LogError("optionMesh NotRenderer " + name);
			    }
                else
                {
				    renderer.enabled = disp;
                }
			}
			else
			{
				LogError( "Not Found OptionModel : " + name + "_model" );
			}
		}
		else
		{
			LogError( "Not Found Option : " + name );
		}
	}

	public void DISP_OPTION( int index, bool disp )
	{
		// Indices at or past the end of mOptionObjList are ignored.
		if( index >= mOptionObjList.Count ) {
			return;
		}

		DISP_OPTION( mOptionObjList[index].name, disp );
	}

	public bool GET_OPTIONDISP( string name )
	{
		GameObject go = GetOptionObject( name );
		if( go != null )
		{
			string findStr = "model/weapon";
			// Returns false if the option, its weapon child or the renderer is missing.
			GameObject go_weapon = go.transform.Find( findStr ) ? go.transform.Find( findStr ).gameObject : null;
			if( go_weapon != null )
			{
				SkinnedMeshRenderer renderer = go_weapon.GetComponent<SkinnedMeshRenderer>();
			    if (renderer == null)
			    {
					Debug.LogError("optionMesh NotRenderer " + name);
				}
				else
				{
					return renderer.enabled;
				}
			}
		}

		return false;
	}

	public bool GET_OPTIONDISP( int index )
	{
		if( index >= mOptionObjList.Count ) {
			return false;
		}

		return GET_OPTIONDISP( mOptionObjList[index].name );
	}

	public void OPTION_CHANGEJOINT( string name, ChrDefine.eJoint joint ) {

		// J_NULL leaves the parent unchanged.
		if( joint == ChrDefine.eJoint.J_NULL )
		{
			return;
		}

		GameObject go = GetOptionObject( name );
		if( go != null ) {

			Transform goJoint = transform.Find( ChrDefine.JointTbl( joint ).jpath );
			// Setting Transform.parent keeps the world pose, so the local position, rotation and
			// scale are saved and restored to keep the same offset under the new parent. When the
			// joint path is not found, the object goes under the character root.
			if( goJoint != go.transform.parent )
			{
				// 保存して繋げて再配置して
				Vector3 lp = go.transform.localPosition;
				Quaternion lq = go.transform.localRotation;
				Vector3 ls = go.transform.localScale;

				if( goJoint != null ) {
					go.transform.parent = goJoint;
				} else {
					go.transform.parent = transform;
				}

				go.transform.localPosition = lp;
				go.transform.localRotation = lq;
				go.transform.localScale = ls;
			}
		}
	}

	public void MOTION_PLAY( string name, float hokanTime = 0.0f, float speed = 1.0f )
	{
		// Looks up a legacy Animation state by name, and logs and returns if it is absent.
		AnimationState anm = this.GetComponent<Animation>()[ name ];
		if( anm == null ){
			Debug.LogError( "No Motion : " + name );
			return;
		}

		MotionPlay( ref anm, hokanTime, speed );
	}

	/// <summary>
	/// モーション再生.
	/// hokanTime = 0を指定した場合はブレンドをしない
	/// </summary>
	public void MotionPlay( ref AnimationState anim, float hokanTime = 0.0f, float speed = 1.0f )
	{
		MotSpeed				= speed;

		// The main clip plays on layer -1 at TotalSpeed * MotSpeed. Any companion "<name>Null"
		// state from the previous motion is stopped first.
		anim.layer				= -1;
		anim.speed				= TotalSpeed * MotSpeed;
		if( hokanTime > 0.0f ){
			GetComponent<Animation>().CrossFade( anim.name, hokanTime );
		}else{
			GetComponent<Animation>().Play( anim.name );
		}

		if( mNullAnimation != null ){
			GetComponent<Animation>().Stop( mNullAnimation.name );
		}
		mNullAnimation = null;

		// A state named after the clip plus "Null" plays alongside it on layer 1 at the same speed
		// and is remembered for the next call. NullMove's stored position is zeroed.
		AnimationState nullAnimation = GetComponent<Animation>()[ anim.name+"Null" ];
		if( nullAnimation != null ){
			nullAnimation.wrapMode =  WrapMode.Default;
			nullAnimation.layer = 1;
			nullAnimation.speed = TotalSpeed * MotSpeed;
			GetComponent<Animation>().Play( nullAnimation.name );
			mNullAnimation		= nullAnimation;
		}

		NullMove nm = GetComponent<NullMove>();
		if(nm)
        {
			nm.NullOldPos = Vector3.zero;
        }
	}

    /// <summary>
    /// アニメーション再生.
    /// 補完時間が0より大きい場合はcrossfade、それ以外は即時再生.
    /// </summary>
    /// <param name="name">state名</param>
    /// <param name="optionName">gameobject名</param>
    /// <param name="hokanTime"></param>
    /// <param name="rac"></param>
    public void MOTION_PLAY_OPTION(string name, string optionName, float hokanTime = 0.0f, RuntimeAnimatorController rac = null)
	{
		GameObject go = GetOptionObject(optionName);
		if (go == null)
		{
			LogError("MOTION_PLAY_OPTION error option object not found: name=" + name + " obj=" + optionName + " hokanTime=" + hokanTime);
			return;
		}

		Animator animator = go.GetComponent<Animator>();
		// A given rac replaces the Animator's controller. Without any controller, nothing plays.
		if(animator.runtimeAnimatorController == null && rac == null)
        {
			//何もRACされていないので何もしない.
			return;
		}

		if(rac != null)
        {
			//初期RACをアップデートする.
			animator.runtimeAnimatorController = rac;
		}

		if(animator.runtimeAnimatorController == null)
        {
			return;
        }

		if (hokanTime > 0.0f)
		{
		animator.CrossFadeInFixedTime(name, hokanTime);
		}
		else
		{
		animator.PlayInFixedTime(name);
		}

	}

	/// <summary>
	/// モーションをアップデートするためだけの関数
	/// アニメーションのプレイ時間更新.
	/// </summary>
    public void MOTION_UPDATE_OPTION(string name,GameObject optionObj, float Delta = 0.0f)
    {
		if (optionObj == null)
			return;
		Animator animator = optionObj.GetComponent<Animator>();
		// Advances the option's Animator by Delta seconds.
		animator.Update(Delta);
	}

	public string convMotNoToChrCmn( int motNo ){ return convMotNoToChrCmn( this, motNo ); }

	public static string convMotNoToChrCmn( CharacterCore obj, int motNo ){

		string ret = string.Empty;

		// Returns an empty string when there is no common motion data.
		if( obj.mCmnAnimDirects == null ) {
			return ret;
		}

		// The extra list overrides by motion number. Null entries, MotNo -1 and empty names are
		// skipped, and the first match wins.
		for( int i=0; i<obj.mCmnAnimDirects.mCmnMotionParam.mExtraList.Count; i++ )
		{
			ChrParam.CmnMotionParam.CmnMotionExtraList commonInfo = obj.mCmnAnimDirects.mCmnMotionParam.mExtraList[i];
			if( commonInfo == null ) {
				continue;
			}

			if( commonInfo.MotNo == -1 ) {
				continue;
			}

			if( commonInfo.motName == string.Empty ) {
				continue;
			}

			if( commonInfo.MotNo == motNo )
			{
				return commonInfo.motName;
			}
		}

		obj.ClearStringWork();
		obj.mStringWork.Append( "mot" );
		// Otherwise the name is built from the index and the number. For example, CmnMotIndex 12
		// and motNo 7 give "mot00012_0007".
		obj.mStringWork.Append( string.Format( "{0:d5}", obj.mCmnAnimDirects.mCmnMotionParam.CmnMotIndex ) );
		obj.mStringWork.Append( string.Format( "_{0:d4}", motNo ) );
		ret = obj.mStringWork.ToString();

		return ret;
	}

	public string convMotNoToChr( int motNo ){ return convMotNoToChr( this, motNo ); }

	public static string convMotNoToChr( CharacterCore obj, int motNo )
	{
		string ret = string.Empty;

		if( obj == null ) {
			return ret;
		}

		obj.ClearStringWork();
		// The name is "mot1" + mType as four digits + "_" + motNo as four digits. For example,
		// mType 23 and motNo 100 give "mot10023_0100".
		obj.mStringWork.Append( "mot1" );
		obj.mStringWork.Append( string.Format( "{0:d4}", obj.mType ) );
		obj.mStringWork.Append( string.Format( "_{0:d4}", motNo ) );
		ret = obj.mStringWork.ToString();
		return ret;
	}

	public string convMotNameToChr( string name ){ return convMotNameToChr( this, name ); }

	public static string convMotNameToChr( CharacterCore obj, string name )
	{
		// Returns the name unchanged.
		return name;
	}


	//各種もーションの補正値のデフォルトの値.
	public float CHRACT_SET_MOTRATESTIFF( ChrDefine.eSTIFF stiffType, float motTime )
	{
		float stiff = 0.0f;

		switch( stiffType )
		{
			case ChrDefine.eSTIFF.DMG:		stiff = mStiffDmg;		break;
			case ChrDefine.eSTIFF.GUARD:	stiff = mStiffGuard;	break;
			case ChrDefine.eSTIFF.UKEMI:	stiff = mStiffUkemi;	break;
			case ChrDefine.eSTIFF.DOWN:		stiff = mStiffDown;		break;
			case ChrDefine.eSTIFF.RUSHTIME:	stiff = mStiffRushTime;	break;
		}

		// An unmatched type or a stiffness near zero returns 1.0 and leaves MotSpeed as it was.
		if( stiff < 0.0001f )			return 1.0f;

		float time = ( ( motTime * App.LocalSystem<AppSystem>.Instance.fps ) + 1.0f );//RootとLocalの差分補正
		// For example, motTime 1, fps 30 and stiff 0.5 give 31 frames, so MotSpeed = (31/30)/0.5 ≈
		// 2.067.
		MotSpeed = ( time / App.LocalSystem<AppSystem>.Instance.fps ) / stiff;//speed率

		return MotSpeed;
	}

	public void CHRATK_ENDANM( ChrDefine.eEND_ANIM type = ChrDefine.eEND_ANIM.STAND ){

		switch( type )
		{
			case ChrDefine.eEND_ANIM.STAND:		Utility.setFLAG( ref mAnmF, 1u );	break;
			case ChrDefine.eEND_ANIM.SIT:		Utility.setFLAG( ref mAnmF, 2u );		break;
			case ChrDefine.eEND_ANIM.FLOAT:		Utility.setFLAG( ref mAnmF, 32u );	break;
		}

		// Undoes SET_ACTION_ANMF's ATKMODE, clears the END_FLAG and END_COUNTER bits, drops the
		// buffered combo input and sets mColDamageListId to -1.
		Utility.clrFLAG( ref mPrgF, AnmDefine.eProcess.ATKMODE );
		Utility.clrFLAG( ref mNotF, (uint)(Utility.NOTF.END_FLAG|Utility.NOTF.END_COUNTER) );
		mCmdCombo.clear(); // コンボの入力はクリア.
		mColDamageListId = -1;
	}
}
