/*
 * Keeps shared bookkeeping for CPU-controlled characters: one record per targeted GameObject and
 * one attack counter per integer action type. SetTarget and SetType find an existing record by
 * linear search and create and append one only when none matches, so each target or type appears
 * at most once. Update clears every type's attack count and refreshes each target's smoothed
 * movement and ground distance to its parent. In quest mode, Update first fetches the alfa team
 * list and, on later calls, has each member's CPU run SetDataBaseEnemyAttack. Reset drops all
 * records and the cached list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


///////////////////////////////////////////////////////////////////////
////
////	CPUデータベース
////
///////////////////////////////////////////////////////////////////////
[System.Serializable]
public class CPUDataBase {
	/// <summary>
	/// Null means the team list has not been fetched yet; Reset puts it back to null so the next
	/// quest-mode Update fetches it again.
	/// </summary>
	public List<CharacterCore> mPlayerList = null;
	public List<CPUDataBaseTarget> mTargetList = new List<CPUDataBaseTarget>();
	public List<CPUDataBaseType> mTypeList        = new List<CPUDataBaseType>();


	public CPUDataBase(){
	}

	///<summary>
	///CPUデータベース値 来るたびに変更可
	///</summary>
	public void Update(){

		if(GameInformation.isQuestMode() == true ){
			// On the first quest-mode call the list is only fetched, so members'
			// SetDataBaseEnemyAttack runs from the second call onward.
			if( mPlayerList == null ){
				mPlayerList = App.LocalSystem<CharacterSystem>.Instance.getTeamMemberList(ChrDefine.eTeam._ALFA);
			}else{
				for( int cnt = 0;cnt < mPlayerList.Count;cnt ++ ){
					mPlayerList[cnt].mCPU.SetDataBaseEnemyAttack();
				}
			}
		}

		// Zeroing the type counters here means AddAttackCnt counts only the attacks made between
		// two Update calls.
		for(int cnt = 0;cnt < mTypeList.Count;cnt ++){
			mTypeList[cnt].Update();
		}

		for(int cnt = 0;cnt < mTargetList.Count;cnt ++){
			mTargetList[cnt].Update();
		}
	}

	///<summary>
	///CPUデータベース値リセット
	///</summary>
	public void Reset(){
		mPlayerList = null;
		mTargetList.Clear();
		mTypeList.Clear();
	}

	///<summary>
	///CPUデータベース値ターゲットセット
	///</summary>
	public CPUDataBaseTarget SetTarget( GameObject target ){
		CPUDataBaseTarget dbTarget = SearchTarget( target );
		if( dbTarget == null ){
			dbTarget = new CPUDataBaseTarget( target );
			mTargetList.Add( dbTarget );
		}
		return( dbTarget );
	}

	/// <summary>
	/// Returns the first record whose mTarget matches, or null when there is none.
	/// </summary>
	public CPUDataBaseTarget SearchTarget( GameObject target ){
		for(int cnt = 0;cnt < mTargetList.Count;cnt ++){
			if( mTargetList[ cnt ].mTarget == target ){
				return( mTargetList[ cnt ] );
			}
		}
		return( null );
	}

	///<summary>
	///CPUデータベース値アクションセット
	///</summary>
	public CPUDataBaseType SetType( int type ){
		CPUDataBaseType dbType = SearchType( type );
		if( dbType == null ){
			dbType = new CPUDataBaseType( type );
			mTypeList.Add( dbType );

		}
		return( dbType );
	}

	/// <summary>
	/// Returns the first record with an equal mType, or null when there is none.
	/// </summary>
	public CPUDataBaseType SearchType( int type ){
		for(int cnt = 0;cnt < mTypeList.Count;cnt ++){
			if( mTypeList[ cnt ].mType == type ){
				return( mTypeList[ cnt ] );
			}
		}
		return( null );
	}
}

///////////////////////////////////////////////////////////////////////
////
////	CPUデータベース:Target側情報
////
///////////////////////////////////////////////////////////////////////
[System.Serializable]
public class CPUArgument {
	public object[] Argument;
	public int Id = -1;

	public CPUArgument(int id, params object[] parameters){
		this.Id = id;
		this.Argument = parameters;
	}
}

[System.Serializable]
public class CPUDataBaseTarget{
	// AddArgument の番号
	public enum eARGSETPOS:int {
		Position = 0,
	}

	/// <summary>
	/// Unassigned members take the next integer after a named one, so RIGHT_F0 to RIGHT_F2 are 1 to
	/// 3, RIGHT_B0 to RIGHT_B2 are 91 to 93, LEFT_B0 to LEFT_B2 are 181 to 183, and LEFT_F0 to
	/// LEFT_F2 are 271 to 273.
	/// </summary>
	public enum eAngle:int {
		FRONT = 0,

		RIGHT_F0,
		RIGHT_F1,
		RIGHT_F2,

		RIGHT = 90,

		RIGHT_B0,
		RIGHT_B1,
		RIGHT_B2,

		BACK = 180,

		LEFT_B0,
		LEFT_B1,
		LEFT_B2,

		LEFT = 270,

		LEFT_F0,
		LEFT_F1,
		LEFT_F2,
	};

	public enum eRange:int {
		ZERO = 0,
		SHORT,
		MIDDLE,
		LARGE,
	};

	[System.Serializable]
	public struct Placement {
		public eAngle		Angle;
		public eRange		Range;
		public float		Direction;
		public bool			Active;
		/// <summary>
		/// The reset range is SHORT rather than ZERO, and Active starts false.
		/// </summary>
		public void Init(){
			Angle = eAngle.FRONT;
			Range = eRange.SHORT;
			Direction = 0.0f;
			Active = false;
		}
	};

	public GameObject mTarget;
	public CharacterCore mTCtrl;
	public CPUCore mTCore;
	public List<Placement> mPlacementList;
	public int mEnemyAttackCnt;
	public Vector3 mMove;
	public Vector2 mParentDist;
	public List<CPUArgument> mArguments;


	///<summary>
	///CPUデータベース:Target側情報：来るたびに変更可
	///</summary>
	public CPUDataBaseTarget( GameObject target ){
		// Calls GetComponent on target at once, so target must be non-null; mTCtrl or mTCore stays
		// null when that component is missing, and Update and Move check for this.
		mTarget = target;
		mTCtrl = mTarget.GetComponent<CharacterCore>();
		mTCore = mTarget.GetComponent<CPUCore>();
		mPlacementList = new List<Placement>();
		mEnemyAttackCnt = 0;
		mMove = Vector3.zero;
		mParentDist = Vector2.zero;
		mArguments = new List<CPUArgument>();
	}

	///<summary>
	///CPUデータベース:Target側情報：来るたびに変更可
	///</summary>
	public void Update(){
		if( mTCtrl != null && mTCtrl.isDead() == false ){
			// Near-zero stored movement takes the new move as is. Otherwise the sum is halved, so
			// a steady input v settles at v. For example, stored 0.004 plus input 0 gives 0.004,
			// which is below 0.01 and snaps to zero.
			if( mMove.magnitude < 0.0001f ){
				mMove += mTCtrl.mMove;
			}else{
				mMove += mTCtrl.mMove;
				if( mMove.magnitude < 0.01f ){
					mMove = Vector3.zero;
				}else{
					mMove *= 0.5f;
				}
			}
		}

		if( mTCore != null && mTCore.mParent != null ){
			// The vector points from this target to its CPU parent, and y is dropped so only
			// ground-plane distance counts; while there is no parent, the last value is kept.
			Vector3 sa = mTCore.mParent.gameObject.transform.position-mTCore.gameObject.transform.position;
			sa.y = 0.0f;
			mParentDist.x = sa.magnitude;
		}
	}

	///<summary>
	///CPUデータベース:Target側移動方向量
	///</summary>
		public Vector3 Move{
		// mMove may still hold a value from before death, so a dead or component-less target
		// reports zero here.
		get{
			if( mTCtrl == null || mTCtrl.isDead() == true ){
				return( Vector3.zero );
			}
			return( mMove );
		}
	}
	
	///<summary>
	///CPUデータベース:Target側位置:自分からの距離
	///</summary>
	public float ParentDist{
		get{
			return( mParentDist.x );
		}
	}

	/// <summary>
	/// A duplicate id is refused with an error log and false, and the existing argument is kept
	/// unchanged.
	/// </summary>
	public bool AddArgument(int id, params object[] parameters ){
		CPUArgument argument = GetArgument( id );
		if( argument != null ){
			Debug.LogError("Error AddArgument "+id );
			return( false );
		}
		
		CPUArgument arg = new CPUArgument( id, parameters );
		if( arg == null ){
			Debug.LogError("Error AddArgument "+id );
			return( false );
		}
		mArguments.Add( arg );
		return( true );
	}

	public CPUArgument GetArgument( int id ){
		for(int cnt = 0;cnt < mArguments.Count;cnt ++){
			if( mArguments[cnt].Id == id ){
				return( mArguments[cnt] );
			}
		}
		return( null );
	}

	/// <summary>
	/// Duplicates are not checked, and Active is left at the struct default of false.
	/// </summary>
	public void AddPlacement(eAngle angle, eRange range, float direction){
		Placement place = new Placement();
		place.Angle = angle;
		place.Range = range;
		place.Direction = direction;
		mPlacementList.Add( place );
	}

	/// <summary>
	/// Only Angle and Range must match exactly; Direction and Active are ignored.
	/// </summary>
	public bool isAngleRange(eAngle angle, eRange range){
		for(int cnt = 0;cnt < mPlacementList.Count;cnt ++){
			if( mPlacementList[cnt].Angle == angle ){
				if( mPlacementList[cnt].Range == range ){
					return( true );
				}
			}
		}
		return( false );
	}
}


///////////////////////////////////////////////////////////////////////
////
////	CPUデータベース:Type側情報
////
///////////////////////////////////////////////////////////////////////
[System.Serializable]
public class CPUDataBaseType{
	public int mType;
	public int mAttackCnt;


	///<summary>
	///CPUデータベース:Type側情報：来るたびに変更可
	///</summary>
	public CPUDataBaseType( int type ){
		mType = type;
		mAttackCnt = 0;
	}

	///<summary>
	///CPUデータベース:Type側情報：来るたびに変更可
	///</summary>
	public void Update(){
		mAttackCnt = 0;
	}

	///<summary>
	///CPUデータベース:Type側攻撃数カウント
	///</summary>
	public int AddAttackCnt(){
		mAttackCnt ++;
		return( mAttackCnt );
	}

	///<summary>
	///CPUデータベース:Type側攻撃数カウント制限
	///</summary>
	public bool isAttackCntLimit( int limit ){
		// The comparison is against the count since the last Update. With limit 2, two
		// AddAttackCnt calls return true, and a limit of 0 or less is always reached.
		if( mAttackCnt >= limit ){
			return( true );
		}
		return( false );
	}
}
