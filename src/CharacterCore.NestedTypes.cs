/*
 * Holds the working records that a character keeps, and two CharacterCore methods that use that
 * state. The records cover knockdown data, per-attack values with named damage-flag bits,
 * appearance ids, an interpolated vertical scale on a child transform, skill and support resource
 * holders, push and floor-ray data, and buffered input. calcTdownDamage runs when this character
 * takes a hit from the character held in mTdownChr. It scales the damage by the combo so far,
 * feeds both characters' gauges, lowers Life, records the result and advances the combo.
 * isThrowEnable is the thrower-side check against a target. It runs a chain of early-return tests
 * and writes throw direction, side, position and air state to both characters only when every test
 * passes.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Security.Cryptography;

using App;
using Debug = App.Debug;


public partial class CharacterCore : MonoBehaviour
{
	//--------------------------------------------------------------------------------------------
	//	吹っ飛ばし系情報
	//--------------------------------------------------------------------------------------------
	[System.Serializable]
	public class TDownInfo
	{
		/// <summary>
		/// Returns every field to its neutral value: no damage motion, zero timers and speeds, and
		/// no attack parameter. The constructor calls it, so a new record and a cleared one start
		/// out the same.
		/// </summary>
		public void init()
		{
			mDmgSta = AtkCtrl.eDMGSTA.NONE;	//	現在ダメージモーション
			AirTime = 0;
			AirTimeOfs = 0;
			AirDist = 0.0f;
			AirSpeed = 0.0f;
			BoundSpd = 0.0f;
			BoundAcl = 0.0f;
			BoundCounter = 0.0f;
			Damage = 0.0f;
			// Left null after init, so any reader of AtkParam has to handle the no-attack case.
			AtkParam = null;
		}

		public AtkCtrl.eDMGSTA mDmgSta;				//	現在ダメージモーション
		public int AirTime;
		public int AirTimeOfs;
		public float AirDist;
		public float AirSpeed;
		public float BoundSpd;
		public float BoundAcl;
		public float BoundCounter;
		public float Damage;
		public ChrParam.AtkParam AtkParam;			//	自分ノパラメータ
		
		public TDownInfo()
		{
			init();
		}
	}


	//--------------------------------------------------------------------------------------------
	//	アタック情報 
	//--------------------------------------------------------------------------------------------
	public class AtkWork
	{
		/// <summary>
		/// mDmgF holds the bits named in the nested DMGF class. Every field below is set back to
		/// its default by the constructor.
		/// </summary>
		public uint mPrgF = 0;
		public uint mPrgFT = 0;
		public uint mDmgF = 0;
		public uint mDmgFBuf = 0;
		public float mPow = 0;
		public float mSPAdd = 0;
		public float mSPAddT = 0;
		public float mGauge = 0;
		public float mGaugeT = 0;
		/// <summary>
		/// Starts at 1.0, the neutral value for a rate, and the constructor restores that value.
		/// </summary>
		public float mConboGaugeRate = 1.0f;	//!< Onlyコンボゲージ増幅
		public float mGuardGain = 0;
		public bool mbHit = false;					//!< 攻撃ヒットか？
		public bool mbDirBack = false;				//!< 相殺で攻撃方向が反転しているか？
		public bool mbDmgFrm = false;				//!< ヒットストップ
		public EftDefine.eEFTHIT mEft = EftDefine.eEFTHIT.NONE;				//!< エフェクト
		public EftDefine.eEFTHIT mEftSub = EftDefine.eEFTHIT.NONE;			//!< エフェクト上書き
		public bool mbDmgTurn = false;				//!< ひるみ中に旋回するか？
		public float mDmgTurnDir = 0;				//!< ひるみ中に旋回方向
		public bool mbExpectDead = false;			//!< 他プレイヤーからみて死亡予定か？

		public bool mbKengeki;						//!< 剣撃属性
		public bool mbKengekiGuard;
		public bool mbJustGuard = false;			//!< ジャストガード

		// mDmgF のフラグの別名
		public class DMGF
		{
			/// <summary>
			/// These are bit masks for the flag word mDmgF. Each constant is one bit apart from
			/// FORCE_STAND, so several of them can be set on a single hit.
			/// </summary>
			public const uint GUARD_DAMAGING = 0x00000020u;
			public const uint UNKIKENGEKI = 0x00000040u;
			public const uint GUARD_BREAK = 0x00000004u;
			public const uint CRITICAL = 0x00000040u;
			public const uint BACKSTEP = 0x00000040u;
			public const uint MOVE_TO_DAMAGER = 0x00000100u;
			public const uint AIR = 0x00000200u;
			public const uint FLINCH = 0x00000400u;
			public const uint NO_DMG_DOWN = 0x00001000u;
			public const uint NO_DMG_DAMAGING = 0x00004000u;
			public const uint THROW_FIGHT_BACK = 0x00040000u;
			public const uint DARK = 0x00080000u;
			public const uint GUARD_SUCCESS = 0x00200000u;
			public const uint FALLSTOP = 0x00400000u;
			/// <summary>
			/// Taken from ChrDefine.DMGF rather than written as a literal, so the two definitions
			/// can never differ.
			/// </summary>
			public const uint FORCE_STAND = ChrDefine.DMGF.FORCESTAND;
			public const uint AVOID_DMG = 0x04000000u;
			public const uint GUARD_DMGDOWN = 0x10000000u;
			public const uint GUARD_DMGDOWN_GA = 0x20000000u;
			public const uint ADDGAUGE = 0x40000000u;
			public const uint ADDGAUGE_ORDINARY = 0x80000000u;
		}

		public AtkWork()
		{
			mPrgF = mPrgFT = mDmgF = mDmgFBuf = 0;
			mPow = mSPAdd = mSPAddT = mGauge = mGaugeT =  mGuardGain = 0;
			mbHit = mbDirBack = mbDmgFrm = false;
			mEft = mEftSub = EftDefine.eEFTHIT.NONE;
			mbDmgTurn = false;
			mDmgTurnDir = 0;
			mbExpectDead = false;		
			mConboGaugeRate = 1.0f;
			mbKengeki = false;
			mbJustGuard = false;
		}
	}

	/// <summary>
	/// Applies a hit to this character, with mTdownChr as the character that dealt it. _flag
	/// selects which steps run: combo scaling, gauge gain for either side, the no-kill clamp and
	/// combo counting. _comboRate is the per-earlier-hit multiplier, and _hit is how many hits this
	/// call adds to the combo.
	/// </summary>
	public void calcTdownDamage( uint _flag, float _dmgOrg, float _comboRate, int _hit )
	{
		// With no attacker recorded, the method returns before anything else runs, so HP, gauges
		// and the combo all stay unchanged.
		if( mTdownChr == null ) return;

		float dmg = 0.0f;
		float gauge = 0.0f;


		dmg = _dmgOrg;

		// Reset on every call, so that when DAMAGE_NODATA is clear the stored rate reads as
		// unscaled.
		mLastDComboRate = 1.0f;
		if( Utility.tstFLAG( _flag, AtkCtrl.DAMAGE_NODATA ) == true )
		{
			// Multiplies once per hit already taken. For example, mDmgHitCount 3 and _comboRate
			// 0.9 give 0.729, and a count of 0 leaves 1.0. The count is raised only later in this
			// method, so the current hit is not included in its own scaling.
			for( int _hitCnt = mDmgHitCount ; _hitCnt > 0 ; --_hitCnt )
			{
				mLastDComboRate *= _comboRate;
			}
			// Shooting attacks skip the attacker's own combo damage rate. Other attacks get it
			// multiplied in: for example, 0.729 × 0.8 gives 0.5832.
			if( Utility.tstFLAG( TdownChr.mAnmF,  ( uint )( CharAnimFlag.SHOOT ) ) == false )
			{
				mLastDComboRate *= TdownChr.mComboDmgRate;
			}

			// コンボ補正の下限を取得
			float _minRate = 1.0f;
			// The floor is chosen by attack type, with SHOOT tested before SKILL. An animation
			// carrying both flags therefore uses the shooting minimum.
			if( Utility.tstFLAG( TdownChr.mAnmF,  ( uint )( CharAnimFlag.SHOOT ) ) == true )
			{// 射撃攻撃
				_minRate = TdownChr.mStatus.Param.mMinDamageEx;
			}
			else if( Utility.tstFLAG( TdownChr.mAnmF,  ( uint )( CharAnimFlag.SKILL ) ) == true )
			{// スキル攻撃
				_minRate = TdownChr.mStatus.Param.mMinDamageSp;
			}
			else
			{// 通常攻撃
				_minRate = TdownChr.mStatus.Param.mMinDamage;
			}
			// 下限補正
			if( mLastDComboRate < _minRate )
			{
				// Clamps the combined rate from below. For example, a rate of 0.5832 against a
				// minimum of 0.6 becomes 0.6.
				mLastDComboRate = _minRate;
			}



			dmg *= mLastDComboRate;

			
			// 比率を下回ったら比率で返す
			float _tmpDmgZen = dmg * mLastDComboRate;
			if( dmg <= _tmpDmgZen )
			{
				dmg = _tmpDmgZen;
			}
			
			// Stops a scaled hit from dealing zero or negative damage. For example, a result of 0
			// is raised to 1.
			if( dmg <= 0 ) dmg = 1.0f;
		}

		// 自分のゲージに追加
		if( Utility.tstFLAG( _flag, AtkCtrl.DAMAGE_ATK_GAMEGE_NONE ) == false )
		{
			// Both gauges are fed from the final scaled damage, each with its own owner's rate.
			// For example, dmg 100 at rate 0.5 adds 50 to this character's gauge.
			gauge = dmg;
			gauge *= mStatus.Param.mGaugeParam.mGaugeRate;
			addGauge( gauge );
		}
		// 相手のゲージに追加
		if( Utility.tstFLAG(_flag, AtkCtrl.DAMAGE_DMG_GAMEGE_NONE ) == false )
		{
			// The attacker's gauge uses the attacker's mGaugeRate, so the same hit can add a
			// different amount to each side.
			gauge = dmg;
			gauge *= TdownChr.mStatus.Param.mGaugeParam.mGaugeRate;
			TdownChr.addGauge( gauge );
		}



		// 体力を減らす
		// アドベンチャーでは瀕死にはしない
		bool _isDecHP = true;
		// With DAMAGE_KILL_NONE set, a lethal hit is cut down to leave 1 HP. For example, Life 30
		// and dmg 50 give dmg 29, and Life ends at 1.
		if( Utility.tstFLAG( _flag, AtkCtrl.DAMAGE_KILL_NONE ) == true &&
			( mStatus.Life - dmg ) <= 0.0f )
		{// 0以下にしないフラグが入っていたら補正
			dmg = mStatus.Life - 1.0f;
		}
		if( _isDecHP == true )
		{// 体力減らして良い場合はHPを減らす
			// The cast drops the fraction: for example, 29.7 damage removes 29 Life. Any result
			// below 1 is then pinned to 0.
			mStatus.Life -= ( int )dmg;
			if( mStatus.Life < 1 ) mStatus.Life = 0;

			// ダメージ記録
			int _tmpDmg = ( int )dmg;
			// Only a positive whole-number amount is reported to the result screen, and only while
			// an ActionSystem instance exists.
			if( _tmpDmg > 0 )
			{
				// A character flagged DUMMY does not add to the total damage. The only call made
				// for it is SetResultInfoIsNoDamage(false).
				if( Utility.tstFLAG(mChrF, CharStatusFlag.DUMMY) == true )
				{// ダミーなら結果発表にダメージを反映しない
					if( App.LocalSystem<ActionSystem>.isInstance() == true )
					{
						App.LocalSystem<ActionSystem>.Instance.SetResultInfoIsNoDamage( false );
					}
				}
				else
				{//通常ならリザルトにダメージ情報を反映
					if( App.LocalSystem<ActionSystem>.isInstance() == true )
					{
						App.LocalSystem<ActionSystem>.Instance.AddResultInfoTotalDamage( Mathf.RoundToInt( _tmpDmg ) );
					}
				}
			}
		}
		
		

		// コンボ
		if( Utility.tstFLAG( _flag, AtkCtrl.DAMAGE_COM_NONE ) == false )
		{
			bool _isAir = false;
			// The air state is read here, before the combo is advanced, and passed on so the
			// attacker's combo can tell air hits from ground hits.
			if( Utility.tstFLAG(mPrgF, (uint)CharProgFlag.AIRNOW) == true || Utility.tstFLAG(mAnmF, (uint)CharAnimFlag.FLOATING) == true)
			{
				_isAir = true;
			}
			// Raising the count here is what makes the next call's loop scale by one more factor
			// of _comboRate.
			mDmgHitCount += _hit;
			if( mTdownChr )
			{
				// When bit 512 of mChrF is set, the hit count still grows, but the attacker's
				// combo count is not advanced.
				if( Utility.tstFLAG(mChrF, 512u) == false )
				{// 相手が吹っ飛んだ瞬間でなく、自分はP1かP2で操作可能な場合はコンボ加算処理
					// The combo receives the damage truncated to an int, along with this character
					// as the one being hit.
					mTdownChr.addComboCount( _hit, ( int )dmg, this, _isAir, false );
				}
			}
		}

		// UIのリクエスト
		if( App.LocalSystem<ActionSystem>.Instance.ActSysUI != null )
			App.LocalSystem<ActionSystem>.Instance.ActSysUI.mPartsHit.RequestHitUI_Start
				( mTdownChr, this, 0, Mathf.RoundToInt(dmg), false );
	}

	//--------------------------------------------------------------------------------------------
	//	テーブル情報
	//--------------------------------------------------------------------------------------------
	private enum STATUS_TBL
	{
		/// <summary>
		/// NONE is -1, so the first real entry is 0 and the rest follow in order.
		/// </summary>
		NONE = -1,
		STATUS_ATTACK,		//!< ステータス攻撃補正
		STATUS_STANDARD,	//!< ステータス標準補正
		STATUS_NORMALCANCEL,	//!<通常攻撃コンボ
		STATUS_SOUSAI,	//!<相殺
		STATUS_OTHER,	//!<その他
	}

	//--------------------------------------------------------------------------------------------
	//	情報
	//--------------------------------------------------------------------------------------------
	[System.Serializable]
	public class Information
	{
		public int mBody = 0;								//!< ボディID
		public int mOverCostume = 0;						//!< 腕と上半身
		public int mUnderCostume = 0;						//!< 下半身
		public int mWeapon = 0;								//!< 武器ID
		/// <summary>
		/// Starts at -1, unlike the other ids, which start at 0.
		/// </summary>
		public int mUseParamId = -1;						//!< パラメータファイルID
		
		public Information()
		{
		}

		/// <summary>
		/// Copies all five ids onto dst. Information does not override Equals, so the early return
		/// fires only when dst is this same object. dst must be non-null.
		/// </summary>
		public void CopyTo( Information dst )
		{
			if( Equals( dst ) == true )
			{
				return;
			}
			dst.mBody			= mBody;
			dst.mOverCostume	= mOverCostume;
			dst.mUnderCostume	= mUnderCostume;
			dst.mWeapon			= mWeapon;
			dst.mUseParamId		= mUseParamId;
		}
	}

	//--------------------------------------------------------------------------------------------
	//	共通モーション情報
	//--------------------------------------------------------------------------------------------
	[System.Serializable]
	public class CmnMotWork
	{
		/// <summary>
		/// Finds the child "Y" under src and then "X" under that child; src must have a "Y" child
		/// or the second lookup has nothing to call on. mTransRate is rate divided by
		/// DEFAULT_THROT_RATE, so a rate equal to that default gives 1.0. The record starts
		/// inactive with no blend.
		/// </summary>
		public void Init( Transform src, float rate )
		{
			Transform _tempTrans = src.FindChild( "Y" );
			mTransX = _tempTrans.FindChild( "X" );

			mTransRate = rate / Define.File.DEFAULT_THROT_RATE;

			mInterTime = 0.0f;
			mActive = false;
		}
		
		/// <summary>
		/// A positive inter makes Update blend from mTransRate toward 1.0 over that span and then
		/// switch off. With 0, Update scales on every call until SetActive(false) is called.
		/// </summary>
		public void SetActive( bool active, float inter = 0.0f )
		{
			mInterTime = inter;
			mActive = active;
		}

		/// <summary>
		/// The rate multiplies X's current local y, so each call compounds on whatever value the
		/// transform holds at that moment. With inter 1.0, mTransRate 0.5 and time 0.25, the factor
		/// is Lerp(0.5, 1, 0.25) = 0.625. Once time reaches mInterTime, the record deactivates and
		/// returns without scaling.
		/// </summary>
		public void Update( float time )
		{
			if( mActive == true && mTransX != null )
			{
				float _rate = mTransRate;

				if( mInterTime > 0.0f )
				{
					if( time < mInterTime )
					{
						float _inter = time / mInterTime;
						_rate = Mathf.Lerp( mTransRate, 1.0f, _inter );
					}
					else
					{
						mActive = false;
						return;
					}
				}
				
				mTransX.localPosition = new Vector3( mTransX.localPosition.x, mTransX.localPosition.y * _rate, mTransX.localPosition.z );
			}
		}
		public Transform mTransX;
		public float mTransRate;
		public float mInterTime;
		public bool mActive;
	}
	
	//--------------------------------------------------------------------------------------------
	//	技リソース情報
	//--------------------------------------------------------------------------------------------
	[System.Serializable]
	public class CharacterSkillCtrl
	{
		[System.Serializable]
		public class OptionAnim
		{
			public string mName = string.Empty;
			private RuntimeAnimatorController mRac = null;
			
			/// <summary>
			/// The property and setRac both write the same field, so either one can be used.
			/// </summary>
			public RuntimeAnimatorController Rac
			{
				get{ return mRac; }
				set{ mRac = value; }
			}
			
			//	↑とセットになっている
			public void setRac( RuntimeAnimatorController value )
			{
				mRac = value;
			}
		}

		/// <summary>
		/// Every resource list starts null until something assigns it. mOptionAnimList starts
		/// empty, so entries can be added to it directly.
		/// </summary>
		public string mName = string.Empty;
		public ActionList mActionList = null;
		public AtkList mAtkList = null;
		public AnimList mAnimList = null;
		public List< OptionAnim > mOptionAnimList = new List< OptionAnim >();
		public EffectList mEffectList = null;
		public AudioList mAudioList = null;
		public ShotList mShotList = null;
		/// <summary>
		/// -1 is the default value, distinct from any valid index 0 or above.
		/// </summary>
		public int mCameraPlayerNo = -1;
		
		public CharacterSkillCtrl()
		{
		}
	}
	
	[System.Serializable]
	public class SkillActionParam
	{
		public string mSkillAnimeName = string.Empty;
		public string mSkillParamName = string.Empty;
		
		public ChrDefine.eANIMTYPE mSkillAnimeType = ChrDefine.eANIMTYPE.DEFAULT;	// アニメの種類
		public int mSkillAnimeNo = -1;					// アニメ名が-1以外の場合:再生アニメ番号、アニメ名がempty以外の場合:何番目のモーションセットに追加するかの番号。
		public int mSkillEquipNo = -1;					// ダミー武器を装着させる場合:武器番号
		
		/// <summary>
		/// Restores the same defaults as the field initializers, with empty names and -1 numbers.
		/// </summary>
		public void init()
		{
			mSkillAnimeName = string.Empty;
			mSkillParamName = string.Empty;
			mSkillAnimeType = ChrDefine.eANIMTYPE.DEFAULT;
			mSkillAnimeNo = -1;
			mSkillEquipNo = -1;
		}
		
		/// <summary>
		/// Copies all five fields by value from param, which must be non-null. Strings are shared
		/// references, but they are immutable.
		/// </summary>
		public void set( SkillActionParam param )
		{
			mSkillAnimeName		= param.mSkillAnimeName;
			mSkillParamName		= param.mSkillParamName;
			mSkillAnimeType		= param.mSkillAnimeType;
			mSkillAnimeNo		= param.mSkillAnimeNo;
			mSkillEquipNo		= param.mSkillEquipNo;
		}
	}
		
	//--------------------------------------------------------------------------------------------
	//	バフエフェクト
	//--------------------------------------------------------------------------------------------
	public class BuffEffect
	{
		/// <summary>
		/// Pairs a buff type with the effect object shown for it.
		/// </summary>
		public ChrParam.BuffElement.eBuffType mType;
		public GameObject	mEft;
		
		public BuffEffect( ChrParam.BuffElement.eBuffType type, GameObject eft )
		{
			mType	= type;
			mEft	= eft;
		}
	}
	
	//--------------------------------------------------------------------------------------------
	//	壁
	//--------------------------------------------------------------------------------------------
	public enum PUSHWALL
	{
		/// <summary>
		/// NONE is 0, so an unassigned PUSHWALL field already reads as NONE.
		/// </summary>
		NONE = 0,
		L,
		R
	}
	
	//--------------------------------------------------------------------------------------------
	//	プッシュ情報
	//--------------------------------------------------------------------------------------------
	[System.Serializable]
	public class PushWork
	{
		public Vector3 mPush = Vector3.zero;
		/// <summary>
		/// The constructor overwrites mPush's zero initializer. mTarget stays null until SetTarget
		/// links this record to another one.
		/// </summary>
		public PushWork( CharacterCore chr, Vector3 push, float length, float rate )
		{
			mChr = chr;
			mPush = push;
			mLength = length;
			mRate = rate;
		}
		public void SetTarget( PushWork target )
		{
			mTarget = target;
		}

		
		public CharacterCore mChr;
		public PushWork mTarget;
		public float mLength;
		public float mRate;
	}
	
	//--------------------------------------------------------------------------------------------
	[System.Serializable]
	public class FloorWork
	{
		public Ray RayObj;			//	レイ情報
		public float RayRadius;		//	球レイキャストだった場合の半径
		public float RayDist;		//	レイを飛ばす長さ
		public RaycastHit HitObj;	//	レイキャストヒット結果情報格納クラス
		public bool bHit;			//	当たったかどうか

		//	セット情報
		public void Set( Vector3 origin, Vector3 direction, float dist, float radius = 0.0f )
		{
			// Lifts the origin by 0.0001 units, so a ray from a point lying exactly on a surface
			// begins just above it.
			Vector3 _origin = new Vector3( origin.x, origin.y + 0.0001f, origin.z );
			// RayObj is a struct field, so these writes change the stored ray directly rather than
			// a copy.
			RayObj.origin = _origin;		//	レイの開始位置
			RayObj.direction = direction;	//	レイの方向
			RayRadius = radius;				//	球レイキャストの場合半径
			RayDist = dist;					//	判定する距離
			// Clears the hit flag so a result from an earlier cast is not read as current. HitObj
			// itself is left as it was.
			bHit = false;
		}

		public void debugDraw( float HitRange = float.MaxValue )
		{
		}
	}

	// パーツ動かすための情報
	[System.Serializable]
	public class PartsMoveInfo
	{
		/// <summary>
		/// posFix and rotFix default to false when omitted.
		/// </summary>
		public PartsMoveInfo(ChrDefine.eJoint j, Vector3 p, Quaternion r, bool posFix = false, bool rotFix = false){
			joint = j;
			pos = p;
			rot = r;
			isPosFix = posFix;
			isRotFix = rotFix;
		}
		
		public ChrDefine.eJoint joint;
		public Vector3 pos;
		public Quaternion rot;
		public bool isPosFix;
		public bool isRotFix;
	}
	
	//	入力
	[Serializable]
	public class InputWork
	{
		/// <summary>
		/// Lever thresholds on a 0 to 1 scale.
		/// </summary>
		public const float	LeverDatRange = 0.1f;
		public const float	LeverMoveRange = 0.7f;

		public Vector2	mLever = Vector2.zero;
		public float	mLeverDirection = 0;
		public float	mLeverDirectionOld = 0;
		public bool		mLeverDat = false;
		public bool		mLeverOld = false;
		public bool		mLeverTrg = false;
		public bool		mLeverPop = false;
		public bool		mLeverDir = false;
		public bool		mLeverSwipe = false;
		public bool		mLeverFlick = false;
		public bool		mLeverMove = false;
		public bool		mLeverTurn = false;
		/// <summary>
		/// Acts as a delay line of button masks. Reset fills it with one entry per frame of
		/// AppSystem's inputDelayFrame; for example, a setting of 3 gives three zero entries.
		/// </summary>
		public List< ushort >	mButton_Pool = new List< ushort >();
		public ushort	mButton_Dat = 0;
		public ushort	mButton_Old = 0;
		public ushort	mButton_Trg = 0;
		public ushort	mButton_Pop = 0;
		public ushort	mButton_Dummy = 0;		//	検知しない情報
		public bool		mButtonFlick = false;
		/// <summary>
		/// Each of the four timing arrays has one slot per eButton value and is indexed by that
		/// enum.
		/// </summary>
		public float[ ]	mHoldTime = new float[ (int)ChrDefine.eButton.MAX ];	//　入力ボタンの長押し時間　
		public float[ ]	mNoHoldTime = new float[ (int)ChrDefine.eButton.MAX ];	//	入力ボタンのホールド時間（押されていない時間も)
		public float[ ]	mLastHoldTime = new float[ (int)ChrDefine.eButton.MAX ];	//　入力ボタンの最後に押されていた長押し時間　
		public float[ ]	mLastNoHoldTime = new float[ (int)ChrDefine.eButton.MAX ];	//	入力ボタンのホールド時間（押されていない時間も)
		public bool mbChargeStartLever = false;							//　レバーでのチャージ解放フラグ
		public bool mbChargeStartA = false;
		public bool mbChargeStartB = false;
		public ChrDefine.eButton mPrioLR = ChrDefine.eButton.NONE;
		public bool mbAPopOK = true;
		public bool mbBPopOK = true;
		
		/// <summary>
		/// Returns every input field to idle and refills the delay pool. It reads
		/// AppSystem.Instance, so an AppSystem must exist when it is called.
		/// </summary>
		public void Reset()
		{
			mLever			= Vector2.zero;
			mLeverDirection = 0;
			mLeverDirectionOld = 0;
			mLeverDat 		= false;
			mLeverOld		= false;
			mLeverTrg		= false;
			mLeverPop		= false;
			mLeverDir		= false;
			mLeverSwipe		= false;
			mLeverFlick		= false;
			mLeverMove		= false;
			mLeverTurn		= false;
			mButton_Dat		= 0;
			mButton_Trg		= 0;
			mButton_Old		= 0;
			mButton_Pop		= 0;
			// Set to 0 before the pool loop below, so every prefilled entry is 0.
			mButton_Dummy	= 0;		//	検知しない情報
			mButtonFlick	= false;

			mButton_Pool.Clear();
			for( int i = 0; i < App.LocalSystem<AppSystem>.Instance.inputDelayFrame; ++i )
			{
				mButton_Pool.Add( mButton_Dummy );
			}

			for( int i = 0; i < (int)ChrDefine.eButton.MAX; ++i )
			{
				mHoldTime[i] = 0.0f;
				mNoHoldTime[i] = 0.0f;
				mLastHoldTime[i] = 0.0f;
				mLastNoHoldTime[i] = 0.0f;
			}

			mPrioLR			= ChrDefine.eButton.NONE;
			mbChargeStartLever = false;
			mbChargeStartA = false;
			mbChargeStartB = false;
			mbAPopOK		= true;
			mbBPopOK		= true;
		}



		/// <summary>
		/// Tests dat against the held-button mask using Utility.tstFLAG; isTrg, isPop and isOld do
		/// the same against their own masks.
		/// </summary>
		public bool	isDat( ushort dat )
		{
			if ( Utility.tstFLAG( mButton_Dat, dat ) ) return true;
			return false;
		}
		public bool	isTrg( ushort dat )
		{
			if ( Utility.tstFLAG( mButton_Trg, dat ) ) return true;
			return false;
		}
		public bool	isPop( ushort dat, InputWork input = null )
		{
			if ( Utility.tstFLAG( mButton_Pop, dat ) ) return true;
			return false;
		}
		public bool	isOld( ushort dat, InputWork input = null )
		{
			if ( Utility.tstFLAG( mButton_Old, dat ) ) return true;
			return false;
		}
		
		//	ゲームパッド　プライオリティー情報
		public bool	isPrioLRLeft()
		{
			// The button's bit is 1 shifted by its enum value. This returns true only while L is
			// held and the priority is L or unset. For example, mPrioLR R makes it false even with
			// L down.
			if( isDat( ( ushort )( 1 << ( int )ChrDefine.eButton.L ) ) )
			{
				if( mPrioLR == ChrDefine.eButton.L || mPrioLR == ChrDefine.eButton.NONE )
				{
					return true;
				}
			}
			return false;
		}
		
		public bool	isPrioLRRight()
		{
			if( isDat( ( ushort )( 1 << ( int )ChrDefine.eButton.R ) ) )
			{
				if( mPrioLR == ChrDefine.eButton.R || mPrioLR == ChrDefine.eButton.NONE )
				{
					return true;
				}
			}
			return false;
		}
	}
	
	//--------------------------------------------------------------------------------------------
	//	ノーマルコンボ情報
	//--------------------------------------------------------------------------------------------
	private struct ButtonNormal
	{
		public Vector2	norL2M;		// L→Mのコンボに行く速度の閾値
		public Vector2	norM2L;		// M→Lのコンボに行く速度の閾値
		public Vector2	norM2S;		// M→Sのコンボに行く速度の閾値
		public Vector2	norS2M;		// S→Mのコンボに行く速度の閾値
		public Vector2	norL2S;		// L→Sのコンボに行く速度の閾値
		public Vector2	norS2L;		// S→Lのコンボに行く速度の閾値
	}

	// サポートカード
	public enum eSupportCategory
	{
		/// <summary>
		/// NONE is -1, so MAX equals the count of real categories, which is 3.
		/// </summary>
		NONE = -1,
		NORMAL00,		// ノーマル００
		NORMAL01,		// ノーマル０１
		FRIEND,			// フレンド用
		MAX
	}
	
	[System.Serializable]
	public class CharacterSupportResource
	{
		public EffectList mEffectList = null;
		public AudioList mAudioList = null;
	
		public CharacterSupportResource(){}
	}
	
	[System.Serializable]
	public class CharacterSupportCtrl
	{
		public ActionSystemParameter.SupportCardData mCardData = null;						//!<カード情報
		/// <summary>
		/// Starts as NONE and inactive until a card is assigned.
		/// </summary>
		public eSupportCategory mCategory = eSupportCategory.NONE;		//!<サポートカードカテゴリ
		public EffectList mEffectList = null;
		public AudioList mAudioList = null;
		public ShotList mShotList = null;
		public bool mbActive = false;											//!<アクティブフラグ
		public SupportBase mCurrentSupportBase = null;						//!<現在のサポート
		public ChrParam.EffectParam mEffectParam = null;
		public ChrParam.AudioParam mAudioParam = null;
		public string name;
		
		public CharacterSupportCtrl(){}
	}
	
	public enum  eMoveControlType
	{
		/// <summary>
		/// Values are explicit, so MAX is 4, the number of control types.
		/// </summary>
		DEFAULT		= 0,	// 標準
		FPS_TYPE1	= 1,	// FPS型1
		FPS_TYPE2	= 2,	// FPS型2
		FIGHTING_2D	= 3,	// 対戦FIGHTING格闘風2.5D入力タイプ
		MAX
	}

	// スキルのステート用
	public enum eStateStep
	{
		CHARGE_NONE,			// チャージなし
		CHARGE_1,				// チャージ1回目（1小節ずつ5回）
		CHARGE_2,				// チャージ2回目
		CHARGE_3,				// チャージ3回目
	}

	//--------------------------------------------------------------------------------------------
	//	攻撃判定処理
	//--------------------------------------------------------------------------------------------
	public enum ATKTHROWRET
	{
		THROUGH	= 0,	// 判定を貫通させる
		PROCAFTER,		// 後程に判定を行わせる
		RETURN,		// 判定をしない
	};
	
	public enum eFightDistMode
	{
		/// <summary>
		/// BOTH is 3, which equals SHORT | LONG, so the values work as bit tests.
		/// </summary>
		SHORT	= 1,
		LONG	= 2,
		BOTH	= 3,
	}
	
	/// <summary>
	/// Returns false at the first failing test in a fixed order: null inputs, facing, the target's
	/// throw state, the post-knockdown window, this character's state, range, air and ground
	/// conditions, repeat and guard checks. Only when every test passes does it write ThrowDir,
	/// side, position and bAirThrow on both characters and return true.
	/// </summary>
	public bool isThrowEnable( CharacterCore ChrT, AtkCtrl atk )
	{
		if( atk == null ){ return false; }
		if( atk.AtkParamThrow == null ){ return false; }
		
		if( ChrT == null ){ return false;}
		// 正面チェック
		if ( Utility.tstFLAG( atk.AtrF, AtkCtrl.ATK_OPT01 ) == false )
		{
			// 1:正面投げrフラグ解析
			Vector3 toEnemy =  new Vector3( ChrT.transform.position.x, 0.0f, ChrT.transform.position.z ) - new Vector3( transform.position.x, 0.0f, transform.position.z );
			// Both positions are flattened to y = 0, so height does not affect the facing test. If
			// the two characters stand at the same point, the vector normalizes to zero, the dot
			// is 0, and the test passes.
			Vector3 toEnemyNorm = toEnemy.normalized;
			Vector3 worldForward;
			float checkDot;  // 水平面っぽい内積
			
			// Row 2 of worldToLocalMatrix points along the character's forward axis. Only the sign
			// of the dot is used, so scale does not matter. A target directly behind gives -1 and
			// fails.
			worldForward = transform.worldToLocalMatrix.GetRow( 2 );
			checkDot = Vector3.Dot( toEnemyNorm, worldForward );
			
			// 相手が投げ主より、後方にいた場合は投げ失敗
			if ( checkDot < 0.0f )
			{
				return false;
			}
		}
		
		// 相手が投げられフラグチェック
		if ( Utility.tstFLAG( atk.ThrF, CharThrowFlag.DAMAGE_NG ) == false )
		{
			// 正面判定
			if ( Utility.tstFLAG( atk.AtrF, AtkCtrl.ATK_OPT02 ) == false )
			{
				// Any one of these target states marks a miss: throw or all immunity, not
				// damagable, idle with lever y at least 0.0001, already in a throw-damage
				// animation, or in TAKEON during the finishing kick.
				bool bMissCheck = false;
				
				// 相手が投げ無効状態
				if ( Utility.tstFLAG( ChrT.mNotF, (uint)CharNowFlag.IGNORE_DAMAGE_THROW | (uint)CharNowFlag.IGNORE_DAMAGE_ALL ) == true )
				{
					bMissCheck = true;
				}
				
				// 相手が投げ抜け状態
				if ( ChrT.isDamagable( false ) == false )
				{
					bMissCheck = true;
				}
				
				if( ( int )ChrT.mCurrentAnim.getAnimNo() == (int)AnimBase.eANIMNO.IDLE && ChrT.mInput.mLever.y >= 0.0001f )
				{// 3D移動出っ放しでも投げられないように
					bMissCheck = true;
				}

				// 相手のアニメが投げられ制御アニメ
				if ( Utility.tstFLAG( ChrT.mAnmF, (uint)CharAnimFlag.DAMAGE_THROW ) == true )
				{
					bMissCheck = true;
				}
				
				if ( ChrT.mCurrentAnim.getAnimNo() == AnimBase.eANIMNO.TAKEON && Utility.tstFLAG( ChrT.mPrgF, (uint)CharProgFlag.FINISH_TAKTKICK ) == true )
				{// フィニッシュのキックに当たったら投げられない
					bMissCheck = true;
				}
				
				// 判定
				if ( bMissCheck == true )
				{
					print( "isThrowEnable : failed A0 : 相手が『投げ無敵状態』なので失敗\n" );
					return false;
				}
			}
			// 背後判定
			else
			{
				// 相手がダウン中
				if ( Utility.tstFLAG( ChrT.mNotF, (uint)CharNowFlag.DOWN ) == true && !Utility.tstFLAG(atk.AtrF,AtkCtrl.ATK_OPT01) )
				{
					Debug.Log( "isThrowEnable : failed A1\n" );
					return false;
				}
			}
		}
		else // 相手が投げられない時のチェック
		{
			// When the attack's DAMAGE_NG bit is set, the target fails only if it is throw-immune,
			// fully immune or down.
			if ( Utility.tstFLAG( ChrT.mNotF, (uint)CharNowFlag.IGNORE_DAMAGE_THROW | (uint)CharNowFlag.IGNORE_DAMAGE_ALL | (uint)CharNowFlag.DOWN ) == true )
			{
				Debug.Log( "isThrowEnable : failed A3\n" );
				return false;
			}
		}
		
		// 吹っ飛び後の投げ抜け可能な期間中だったら
		if ( ChrT.NTDownTimer > 0.0001f )
		{
			// While the target's NTDownTimer runs, the throw fails unless the attack passes the
			// ATK_OPT01 | ATK_OPT02 test or carries FOR_CONTINUAL.
			bool bMissCheck = true;
			
			// 遠距離の技だったら
			if ( Utility.tstFLAG( atk.AtrF, AtkCtrl.ATK_OPT01 | AtkCtrl.ATK_OPT02 ) == true )
			{
				bMissCheck = false;
			}
			
			// 連続投げ可能だったら
			if ( Utility.tstFLAG( atk.ThrF, (uint)CharThrowFlag.FOR_CONTINUAL ) == true )
			{
				bMissCheck = false;
			}
			
			
			// 判定
			if ( bMissCheck == true )
			{
				Debug.Log( "isThrowEnable : failed A6\n" );
				return false;
			}
		}
		
		// 投げ発生時～の演出
		if ( Utility.tstFLAG( mEtcF, (uint)CharEtcFlag.AFTERTHROW ) == true )
		{
			// While this character has AFTERTHROW set, the target must already be in an ATHROW
			// animation. The movement checks in the else branch are then skipped.
			if ( Utility.tstFLAG( ChrT.mAnmF, (uint)CharAnimFlag.ATHROW ) == false )
			{
				Debug.Log( "isThrowEnable : failed B0\n" );
				return false;
			}
		}
		else
		{
			// 遠距離ワザならばジャンプチェック等を省く
			if ( Utility.tstFLAG( atk.AtrF, AtkCtrl.ATK_OPT02 ) == false )
			{
				// 連続投げで揉めないように
				if ( Utility.tstFLAG( atk.ThrF, (uint)CharThrowFlag.FOR_THROUGH | (uint)CharThrowFlag.DAMAGE ) == false )
				{
					// 相手の投げ通常フラグチェック
					if ( Utility.tstFLAG( ChrT.mPrgF, (uint)CharProgFlag.THROWAFTER ) == true)
					{
						// Unless the throw is FOR_THROUGH or DAMAGE, a target still flagged
						// THROWAFTER cannot be thrown again.
						Debug.Log( "isThrowEnable : failed B1-B\n" );
						return false;
					}
				}

				// 投げ準備に入ろうとしている、または入っている
				if ( Utility.tstFLAG( mAnmF, (uint)CharAnimFlag.BTHROW ) == true )
				{
					Debug.Log( "isThrowEnable : failed B2-A\n" );
					return false;
				}

				// 移動中だったらダメ
				if ( mAnimNoOld == AnimBase.eANIMNO.FORWARD_WALK && Mathf.Abs( mISpd ) > 0.0001f )
				{
					// Fails when the last animation was a forward walk and the speed is still
					// above 0.0001.
					Debug.Log( "isThrowEnable : failed B2-B\n" );
					return false;
				}
			}
		}
		
		// 投げ開始射程
		if ( atk.AtkParamThrow.ThrowRange > 0.0001f )
		{
			// The range check runs only when ThrowRange is positive and the target is attacking.
			if ( Utility.tstFLAG( ChrT.mAnmF, (uint)CharAnimFlag.ATTACK ) == true )
			{
				Matrix4x4 myWorldMatrix = new Matrix4x4();
				getWorldMatrix( ChrDefine.eJoint.J_HIP, ref myWorldMatrix );
				Vector3 myPos = myWorldMatrix.GetRow( 3 );
				
				Matrix4x4 enemyWorldMatrix = new Matrix4x4();
				ChrT.getWorldMatrix( ChrDefine.eJoint.J_HIP, ref enemyWorldMatrix );
				Vector3 enemyPos = enemyWorldMatrix.GetRow( 3 );
				
				myPos.y = enemyPos.y = 0.0f;


				myPos -= enemyPos;

				//射程
				float range = 0.0f;
				range = ChrT.mStatus.TdownRange;

				// Uses the flat hip-to-hip distance minus the target's TdownRange. For example,
				// 2.5 − 0.5 = 2.0, which exceeds a ThrowRange of 1.5, so the throw fails.
				if ( ( myPos.magnitude - range ) > atk.AtkParamThrow.ThrowRange )
				{
					Debug.Log( "isThrowEnable : failed C0 Range:" + atk.AtkParamThrow.ThrowRange + ", Dist:" + ( myPos.magnitude - range  ) );
					return false;
				}
			}
		}

		// 地上の投げの場合は地上でなければ失敗
		if ( Utility.tstFLAG( atk.ThrF, CharThrowFlag.GROUND ) == true )
		{
			// For GROUND throws, this character counts as airborne if it is FLOATING, DAMAGE_THROW
			// or AIRNOW. The AIR test below uses the same three flags.
			if ( Utility.tstFLAG( mAnmF, (uint)CharAnimFlag.FLOATING | (uint)CharAnimFlag.DAMAGE_THROW ) == true || Utility.tstFLAG( mPrgF, (uint)CharProgFlag.AIRNOW ) == true )
			{
				Debug.Log( "isThrowEnable : failed C2 : 自分が地上でないと失敗\n" );
				return false;
			}
		}
		
		// 投げ成功条件が『空中』なら空中でなければ失敗
		if ( Utility.tstFLAG( atk.ThrF, CharThrowFlag.AIR ) == true )
		{
			if ( Utility.tstFLAG( mAnmF, (uint)CharAnimFlag.FLOATING | (uint)CharAnimFlag.DAMAGE_THROW ) == false && Utility.tstFLAG( mPrgF, (uint)CharProgFlag.AIRNOW ) == false)
			{
				Debug.Log( "isThrowEnable : failed C3 : 自分が空中でないと失敗\n" );
				return false;
			}
		}
		
		// 相手の『地上にいなければ』を調べる
		if ( Utility.tstFLAG( atk.ThrF, CharThrowFlag.DAME_NODOWN ) == true )
		{
			// DAME_NODOWN requires the target to be on the ground, and DAME_NOAIR below requires
			// it to be airborne, both judged by the same three flags.
			if ( Utility.tstFLAG( ChrT.mAnmF, (uint)CharAnimFlag.FLOATING | (uint)CharAnimFlag.DAMAGE_THROW ) == true || Utility.tstFLAG( ChrT.mPrgF, (uint)CharProgFlag.AIRNOW ) == true )
			{
				Debug.Log( "isThrowEnable : failed C4 : 相手が地上でないと失敗\n" );
				return false;
			}
		}
		
		// 相手の判定成功条件『空中にいるなら』で判定
		if ( Utility.tstFLAG( atk.ThrF, CharThrowFlag.DAME_NOAIR ) == true )
		{
			if ( Utility.tstFLAG( ChrT.mAnmF, (uint)CharAnimFlag.FLOATING | (uint)CharAnimFlag.DAMAGE_THROW ) == false && Utility.tstFLAG( ChrT.mPrgF, (uint)CharProgFlag.AIRNOW ) == false)
			{
				Debug.Log( "isThrowEnable : failed C5 : 相手が空中でないと失敗\n" );
				return false;
			}
		}
		
		// ダメージ中
		if ( Utility.tstFLAG( atk.ThrF, CharThrowFlag.DAMAGE ) == true )
		{
			// DAMAGE throws need the target to already be in an ATHROW animation.
			if ( Utility.tstFLAG( ChrT.mAnmF, (uint)CharAnimFlag.ATHROW ) == false )
			{
				Debug.Log( "isThrowEnable : failed C6 : 相手がダメージ中でないと失敗\n" );
				return false;
			}
		}

		// 投げ技が連続で入らないようにしている処理
		if ( Utility.tstFLAG( atk.ThrF, CharThrowFlag.FOR_SAME ) == true )
		{
			// With FOR_SAME, a target whose current animation matches mTdownAnimNo cannot be
			// thrown again. The one exception is a target in TDOWN_CON or LEVELUP that is paired
			// with a different thrower.
			if ( mTdownAnimNo == ChrT.mCurrentAnim.getAnimNo() )
			{
				bool myCheck = true;
				
				if ( Utility.tstFLAG( ChrT.mAnmF, (uint)CharAnimFlag.TDOWN_CON ) == true || Utility.tstFLAG( ChrT.mEtcF, (uint)CharEtcFlag.LEVELUP ) == true )
				{
					if ( ChrT.ThrowPairChr && this != ChrT.ThrowPairChr )
					{
						myCheck = false;
					}
				}

				if ( myCheck == true )
				{
					Debug.Log( "isThrowEnable : failed C7\n" );
					return false;
				}
			}
		}
		
		// 受け止められ投げ技を欺く処理
		if ( Utility.tstFLAG( atk.ThrF, CharThrowFlag.FOR_STIFFGUARD ) )
		{
			// Fails when the target is in STIFFGUARD with mStiffGuard still above 0.0001.
			if ( Utility.tstFLAG( ChrT.mAnmF, (uint)CharAnimFlag.STIFFGUARD ) && ChrT.mStiffGuard > 0.0001f)
			{
				Debug.Log( "isThrowEnable : failed C8\n" );
				return false;
			}
		}
		
		// 猛攻撃のガード中の場合
		if ( Utility.tstFLAG( atk.ThrF, CharThrowFlag.FOR_THROUGH ) == false )
		{
			// A guarding target is unthrowable unless the throw is FOR_THROUGH.
			if ( Utility.tstFLAG( ChrT.mAnmF, (uint)CharAnimFlag.GUARD ) == true )
			{
				Debug.Log( "isThrowEnable : failed C12\n" );
				return false;
			}
		}


		// 投げ発生時のキャラの向きを取得
		ThrowDir = transform.rotation.eulerAngles.y;

		// Wraps the angle into the range 0 to 360 so the 180-degree offset below starts from a
		// normalized value.
		if (ThrowDir >= 360.0f) {
			ThrowDir -= 360.0f;
		} else if (ThrowDir < 0.0f) {
			ThrowDir += 360.0f;
		}

		// 相手を自分方向へ向かせる。
		ChrT.ThrowDir = this.ThrowDir + 180.0f;
		// Turns the target to face the opposite way. For example, 270 + 180 = 450, which wraps to
		// 90.
		if (ChrT.ThrowDir >= 360.0f) {
			ChrT.ThrowDir -= 360.0f;
		} else if (ChrT.ThrowDir < 0.0f) {
			ChrT.ThrowDir += 360.0f;
		}

		// 自分側の情報を記憶
		mThrowPlayerSide = mPlayerSide;
		// Snapshots side and position for both characters at the moment the throw is accepted.
		mThrowPosition = transform.position;

		// 相手側の情報を記憶
		ChrT.mThrowPlayerSide = ChrT.mPlayerSide;
		ChrT.mThrowPosition = ChrT.transform.position;

		// 空中投げの場合は、相手を高さ合わせ
		if( Utility.tstFLAG(mAnmF, (uint)CharAnimFlag.FLOATING) == true || Utility.tstFLAG( mPrgF, (uint)CharProgFlag.AIRNOW) == true ) {
			// Each side's bAirThrow is taken from its own FLOATING or AIRNOW state, so the two
			// characters can differ.
			bAirThrow = true;
		} else {
			bAirThrow = false;
		}
		if( Utility.tstFLAG(ChrT.mAnmF, (uint)CharAnimFlag.FLOATING) == true || Utility.tstFLAG( ChrT.mPrgF, (uint)CharProgFlag.AIRNOW) == true ) {
			ChrT.bAirThrow = true;
		} else {
			ChrT.bAirThrow = false;
		}
		// All state writes above happen only on this path; every failure return leaves both
		// characters unchanged.
		return true;
	}
}
