/*
 * Holds the shared character definitions: numeric limits, enums for joints, teams, buttons,
 * stiffness, landing, floors and effect settings, and 32-bit flag masks kept in const-only structs
 * and classes. Only three members run code. getEJointNumber turns an eJoint name into its value by
 * trying each number below J_MAX. JointTbl returns the mJointTbl entry at the joint number.
 * ListSort.checkSortName ranks a move name by its position in a fixed list. In all four joint
 * tables, entries run in eJoint order from the start of their range, so a joint number minus the
 * range start gives the entry index.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラクター用定義
/// </summary>
public class ChrDefine
{
	/// <summary>
	/// 背後カメラ強制切り替わり補正フレーム数.
	/// </summary>
	public const float	THROWESC_FRAME		= 8.0f;					// 背後カメラ強制切り替わり補正フレーム数

	/// <summary>
	/// SKILLの数
	/// </summary>
	public const int			SKILL_NUM			= 3;

	/// <summary>
	/// EXの数
	/// </summary>
	public const int			EX_NUM				= 3;

	/// <summary>
	/// キャラクターの股下半分のポイントを作る高さ.
	/// </summary>
	public const float			HEIGHT				= 1.5f;

	/// <summary>
	/// キャラクター最大数
	/// </summary>
	public const int CHARACTER_MAX = 2;

	/// <summary>
	/// キャラクターモーションの高さ.
	/// </summary>
	public const float			CMN_MOT_HEIGHT		= 1.0f;

	/// <summary>
	/// 復帰最大フレーム数
	/// </summary>
	public const float			MAXRECOVER_FRAME = 45.0f;

	/// <summary>
	/// Both this value and EXATK_EQUIPSTART are const, so C# copies them into every caller at
	/// compile time, and a caller built against an older value keeps it until rebuilt.
	/// </summary>
	public const int				CHR_ENEMY			= 1000;					// 敵番号

	/// <summary>
	/// This is a plain int like CHR_ENEMY rather than an enum member, so it adds to or compares
	/// with other ints without a cast.
	/// </summary>
	public const int				EXATK_EQUIPSTART	= 8000;					// 装備品EX技番号ゲーム側ステータス設定開始

	// ++ JOINT ++
	#region JOINT
	/// <summary>
	/// ジョイント番号
	/// </summary>
	public enum eJoint
	{
		/// <summary>
		/// J_NULL (-1) is what getEJointNumber returns when nothing matches. It lies below every
		/// table index, so passing it to JointTbl throws IndexOutOfRangeException instead of
		/// returning an entry.
		/// </summary>
		J_NULL = -1,
		/// <summary>
		/// default(eJoint) is J_Y (0), not J_NULL, so an unset eJoint field names the root joint.
		/// </summary>
		J_Y = 0,
		J_X,
		J_HIP,
		J_WAIST,
		J_BREAST,
		J_NECK,
		J_HEAD,
		J_SHOULL,
		J_HARML,
		J_LARML,
		J_HANDL,
		J_SHOULR,
		J_HARMR,
		J_LARMR,
		J_HANDR,
		J_HLEGL,
		J_LLEGL,
		J_FOOTL,
		J_HLEGR,
		J_LLEGR,
		J_FOOTR,
		/// <summary>
		/// J_BASEMAX is 21, because J_Y through J_FOOTR fill 0 to 20 without gaps. The counter
		/// carries on from here, so J_WEAPON_L is 22 and J_HIPWEAPON_R is 26.
		/// </summary>
		J_BASEMAX,

		J_WEAPON_L,
		J_WEAPON_R,
		J_HIPWEAPON_L,
		J_HIPWEAPON_L02,
		J_HIPWEAPON_R,

		/// <summary>
		/// J_WEAPON00 lands on 27, the start eJointEx.J_WEAPON gives the weapon range. The six
		/// members through J_WEAPON_R_02 (32) fill the range up to J_WEAPON_MAX (33), so inserting
		/// a member above this line moves all six out of that range.
		/// </summary>
		J_WEAPON00,
		J_WEAPON_00L,
		J_WEAPON_00R,
		J_WEAPON_R_00,
		J_WEAPON_R_01,
		J_WEAPON_R_02,

		/// <summary>
		/// The explicit 50 restarts numbering so the face joints line up with eJointEx.J_FACE; the
		/// numbers 33 to 49 and 52 to 59 have no name.
		/// </summary>
		J_FEYE = 50,
		J_FJAW,

		J_LTOE = 60,
		J_RTOE,

		/// <summary>
		/// J_MAX is 62 because it follows J_RTOE (61). getEJointNumber loops below this value, and
		/// eJointEx.J_LEG_MAX equals it.
		/// </summary>
		J_MAX,
	}

	/// <summary>
	/// ジョイント番号の区切り
	/// </summary>
	public enum eJointEx
	{
		/// <summary>
		/// Each start and MAX pair is a half-open range [start, MAX) of eJoint numbers: weapon 27
		/// to 32, face 50 to 51, leg 60 to 61. These are plain numbers, so they stay put if eJoint
		/// members shift and must be updated by hand to match.
		/// </summary>
		J_WEAPON		= 27,
		J_WEAPON_MAX	= 33,
		J_FACE			= 50,
		J_FACE_MAX		= 52,
		J_LEG			= 60,
		J_LEG_MAX		= 62,
	}

	/// <summary>
	/// ジョイントリスト
	/// </summary>
	private static JointInfo[] mJointTbl = new JointInfo[]{
				new JointInfo(				eJoint.J_Y			,"Y")
				,new JointInfo(				eJoint.J_X			,"Y/X")
				,new JointInfo(				eJoint.J_HIP		,"Y/X/hip")
				,new JointInfo(				eJoint.J_WAIST		,"Y/X/hip/waist")
				,new JointInfo(				eJoint.J_BREAST		,"Y/X/hip/waist/breast")
				,new JointInfo(				eJoint.J_NECK		,"Y/X/hip/waist/breast/neck")
				,new JointInfo(				eJoint.J_HEAD		,"Y/X/hip/waist/breast/neck/head")
				,new JointInfo(				eJoint.J_SHOULL		,"Y/X/hip/waist/breast/L_collar")
				,new JointInfo(				eJoint.J_HARML		,"Y/X/hip/waist/breast/L_collar/L_harm")
				,new JointInfo(				eJoint.J_LARML		,"Y/X/hip/waist/breast/L_collar/L_harm/L_larm")
				,new JointInfo(				eJoint.J_HANDL		,"Y/X/hip/waist/breast/L_collar/L_harm/L_larm/L_hand")
				,new JointInfo(				eJoint.J_SHOULR		,"Y/X/hip/waist/breast/R_collar")
				,new JointInfo(				eJoint.J_HARMR		,"Y/X/hip/waist/breast/R_collar/R_harm")
				,new JointInfo(				eJoint.J_LARMR		,"Y/X/hip/waist/breast/R_collar/R_harm/R_larm")
				,new JointInfo(				eJoint.J_HANDR		,"Y/X/hip/waist/breast/R_collar/R_harm/R_larm/R_hand")
				,new JointInfo(				eJoint.J_HLEGL		,"Y/X/hip/L_hleg")
				,new JointInfo(				eJoint.J_LLEGL		,"Y/X/hip/L_hleg/L_lleg")
				,new JointInfo(				eJoint.J_FOOTL		,"Y/X/hip/L_hleg/L_lleg/L_foot")
				,new JointInfo(				eJoint.J_HLEGR		,"Y/X/hip/R_hleg")
				,new JointInfo(				eJoint.J_LLEGR		,"Y/X/hip/R_hleg/R_lleg")
				,new JointInfo(				eJoint.J_FOOTR		,"Y/X/hip/R_hleg/R_lleg/R_foot")
				,new JointInfo(				eJoint.J_BASEMAX	,"")

				,new JointInfo(				eJoint.J_WEAPON_L	,"Y/X/hip/waist/breast/L_collar/L_harm/L_larm/L_hand/L_weapon_00_AD")
				,new JointInfo(				eJoint.J_WEAPON_R	,"Y/X/hip/waist/breast/R_collar/R_harm/R_larm/R_hand/R_weapon_00_AD")
				,new JointInfo(				eJoint.J_HIPWEAPON_L	,"Y/X/hip/L_weapon_01_AD")
				,new JointInfo(				eJoint.J_HIPWEAPON_L02	,"Y/X/hip/L_weapon_02_AD")
				,new JointInfo(				eJoint.J_HIPWEAPON_R	,"Y/X/hip/R_weapon_01_AD")

			};
	/// <summary>
	/// 武器ジョイントリスト
	/// </summary>
	private static JointInfo[] mJointWeaponTbl = new JointInfo[]{
		new JointInfo(				eJoint.J_WEAPON00		,"Y/X/W00")
		,new JointInfo(				eJoint.J_WEAPON_00L		,"Y/X/op000200/Y/weapon00")
		,new JointInfo(				eJoint.J_WEAPON_00R		,"Y/op000201/Y/weapon00")
		,new JointInfo(				eJoint.J_WEAPON_R_00	,"Y/X/hip/waist/breast/R_collar/R_harm/R_larm/R_hand/R_weapon_00")
		,new JointInfo(				eJoint.J_WEAPON_R_01	,"Y/X/hip/waist/breast/R_collar/R_harm/R_larm/R_hand/R_weapon_00/R_weapon_01")
		,new JointInfo(				eJoint.J_WEAPON_R_02	,"Y/X/hip/waist/breast/R_collar/R_harm/R_larm/R_hand/R_weapon_00/R_weapon_01/R_weapon_02")
	};

	/// <summary>
	/// 顔ジョイントリスト
	/// </summary>
	private static JointInfo[] mJointFaceTbl = new JointInfo[]{
				new JointInfo(				eJoint.J_FEYE		,"Y/X/hip/waist/breast/neck/head/f_eye")
				,new JointInfo(				eJoint.J_FJAW		,"Y/X/hip/waist/breast/neck/head/f_jaw")
			};
	/// <summary>
	/// 足ジョイントリスト
	/// </summary>
	private static JointInfo[] mJointLegTbl = new JointInfo[]{
				new JointInfo(				eJoint.J_LTOE	,"Y/X/hip/L_hleg/L_lleg/L_foot/L_toe")
				,new JointInfo(				eJoint.J_RTOE	,"Y/X/hip/R_hleg/R_lleg/R_foot/R_toe")
			};

	/// <summary>
	/// ジョイントの番号を取得する
	/// </summary>
	/// <returns>ジョイント番号</returns>
	/// <param name="enumName">Enum name.</param>
	public static eJoint getEJointNumber(string enumName)
	{
		// Tries every number from 0 to 61, turns it into its enum name with ToString, and compares
		// that name to enumName with an exact, case-sensitive match; the first hit wins. Example:
		// "J_HEAD" matches at i = 6. A number with no member name, such as 40, prints as its
		// digits, so the string "40" also matches and returns (eJoint)40.
		for (int i = 0; i < (int)eJoint.J_MAX; i++)
		{
			// A null enumName never matches, since string Equals with a null argument returns
			// false, so null ends at J_NULL. Each pass builds a fresh string, so one lookup can
			// cost up to 62 enum-to-string conversions.
			if(((eJoint)i).ToString().Equals(enumName))
			{
				return (ChrDefine.eJoint)i;
			}
		}
		// Reached for any name not found, including "J_MAX", which the loop never tries because it
		// stops below J_MAX. "J_NULL" also ends here, because the loop starts at 0, but the result
		// is the same value.
		return ChrDefine.eJoint.J_NULL;
	}

	/// <summary>
	/// ジョイントの番号からジョイント情報を取得する
	/// </summary>
	/// <param name="idx">ジョイント番号</param>
	/// <returns>The tbl.</returns>
	public static JointInfo	JointTbl(eJoint idx)
	{
		// Indexes mJointTbl directly by joint number. This works because entry i of that table
		// holds joint i for 0 to 26, J_Y through J_HIPWEAPON_R. Any other value, such as J_NULL,
		// J_WEAPON00 (27) or J_FEYE (50), throws IndexOutOfRangeException, since the weapon, face
		// and leg joints sit in their own tables.
		return mJointTbl[(int)idx];
	}
	#endregion

	/// <summary>
	/// ジョイント情報
	/// </summary>
	public class JointInfo
	{
		/// <summary>
		/// ジョイント番号
		/// </summary>
		public eJoint							joint;
		/// <summary>
		/// ジョイントのパス
		/// </summary>
		public string							jpath;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChrDefine+JointInfo"/> class.
		/// </summary>
		/// <param name="idx">ジョイント番号</param>
		/// <param name="path">ジョイントのパス</param>
		public JointInfo(eJoint idx,string path)
		{
			// Both fields are public and writable, and JointTbl hands out the shared static entry
			// itself, so a caller that assigns to joint or jpath changes it for every later
			// caller.
			joint = idx;
			// jpath lists the chain of child names from the root Y down to the joint, separated by
			// '/'. For example, J_HANDL's path runs through hip, waist, breast, L_collar, L_harm
			// and L_larm.
			jpath = path;
		}
	}

	/// <summary>
	/// 技名の並び順
	/// </summary>
	public class ListSort
	{
		/// <summary>
		/// 並び順の技名リスト
		/// </summary>
		private static string[] sortName = new string[]{
			"A", "AA", "AAA", "AAAA", "AB", "AAB", "AAAB", "6A", "DA",
			"JA", "JA(UP)", "JA(DOWN)", "JAA", "JAA/J6A", "JAAA", "JAAA/J6AA", "J6A", "J6AA",
			"B", "B/A+B", "6B", "DB",
			"JB", "JB/JA+B", "JB/JA+B(TAKEON)", "J6B", "J6BB",
			"HA/HB", "A+B", "JA+B",
			"S", "JS", "JS(TAKEON)"
		};

		/// <summary>
		/// 技名の並び順を取得する
		/// </summary>
		/// <param name="name">技名</param>
		/// <returns>並び順（リストに無い場合は末尾より後）</returns>
		public static int checkSortName(string name)
		{
			// Linear search over the 33 names in order, where the index is the rank: "A" ranks 0,
			// "6A" ranks 7, "JA" ranks 9 and "JS(TAKEON)" ranks 32. The == comparison is exact and
			// case-sensitive, so "ja" is not found.
			for (int i = 0; i < sortName.Length; i++)
			{
				if (name == sortName[i])
				{
					// The first match is returned; the list has no repeated names, so each listed
					// name has exactly one rank.
					return i;
				}
			}
			// Unlisted names, and null, get 34 (Length + 1), two above the last listed rank of 32.
			// All such names tie, so sorting by this value puts them after every listed name but
			// gives no order among them.
			return sortName.Length + 1;
		}
	}

//	+++++ ++++++++++++++++
//	+++++ 特殊行動 ++
//	+++++ ++++++++++++++++
	public enum eSPATKCHK {			//!< ８
		/// <summary>
		/// BASIC is 0, NORMAL 1 and ATTACK 2, so default(eSPATKCHK) is BASIC.
		/// </summary>
		BASIC	,
		NORMAL	,
		ATTACK	,
	}

	/////////////////////////////
	//	バトル終了アニメフラグ	//
	/////////////////////////////
	public enum eEND_ANIM
	{
		/// <summary>
		/// STAND is 0, so an unset eEND_ANIM reads as STAND.
		/// </summary>
		STAND,//直立
		SIT	,//座る
		FLOAT,//飛んでいる
	}

	/////////////////////
	//	ストレス状態	//
	/////////////////////
	public enum eLifeState
	{
		/// <summary>
		/// Values run from 0 for BEST to 3 for DANGER, so an unset field reads as BEST, and a
		/// larger number is a later state in this list.
		/// </summary>
		BEST	,
		FINE	,
		CAUTION	,
		DANGER	,
	}

	////////////////////
	//	キャラ強化	  //
	////////////////////
	public enum eMaterial
	{
		/// <summary>
		/// NONE is 0 and therefore the default value; POWER is 1, SKILLFUL 2 and SPEED 3.
		/// </summary>
		NONE			,
		POWER			,
		SKILLFUL		,
		SPEED
	}

//	+++++ ++++++++++++
//	+++++ キャラ情報　++
//	+++++ ++++++++++++
	
	/// <summary>
	/// チーム番号
	/// </summary>
	public enum eTeam
	{
		/// <summary>
		/// The four teams _ALFA to _DELTA are 0 to 3, and NUM (4) counts them. A loop below NUM
		/// covers those four, and a loop below EXTRA_NUM (5) also covers _TANGO.
		/// </summary>
		_ALFA = 0,
		_BRAVO,
		_CHARLIE,
		_DELTA,
		NUM,
		/// <summary>
		/// _TANGO equals NUM (4), so an array sized NUM has no slot for _TANGO; an array sized
		/// EXTRA_NUM has one.
		/// </summary>
		_TANGO = NUM,
		EXTRA_NUM,
		/// <summary>
		/// _ENEMY is a second name for 1, the same value as _BRAVO. Comparisons cannot tell the two
		/// apart, and ToString of 1 may print either name.
		/// </summary>
		_ENEMY = _BRAVO
	}

	//----------------------------------
	// キャラアニメの種類
	//----------------------------------
	/// <summary>
	/// キャラアニメ種別
	/// </summary>
	public  enum eANIMTYPE {
		/// <summary>
		/// NONE is -1, which leaves DEFAULT at 0 as the value of an unset field; the remaining
		/// members count up to ATEMI00 at 6.
		/// </summary>
		NONE = -1,
		DEFAULT,
		JUMPATTACK00,
		ANTIAIRATTACK00,
		AIRATTACK00,
		EXATTACK00,
		EXANTIAIRATTACK00,
		ATEMI00,
	};

//	+++++ ++++++++++
//	+++++ アニメ待機 ++
//	+++++ ++++++++++
	/////////////////////
	//	アニメ待機情報	//
	/////////////////////
	public enum eAnmWait
	{
		/// <summary>
		/// Values run from 0 (NONE) to 25 (VJOBEND) with no gaps, and NONE is the default.
		/// </summary>
		NONE,
		STOP,
		MOTEND,
		TAKEON,
		FALL,
		ATKEND,
		ATKHIT,
		/// <summary>
		/// STIFFDMG (7) through STIFFRUSHTIME (13) follow the same order as eSTIFF DMG (0) through
		/// RUSHTIME (6), each 7 higher. eSTIFF.STUN has no STIFF member here.
		/// </summary>
		STIFFDMG,
		STIFFGUARD,
		STIFFUKEMI,
		STIFFDOWN,
		STIFFTAKEON,
		STIFFSOUSAI,
		STIFFRUSHTIME,
		IKDMG,
		SCREENOUT ,
		WALL ,
		JOSTLE1 ,
		JOSTLE2 ,
		CHRJOSTLE ,
		SCREENOUT2 ,
		PADHOLD		,
		HOMINGARRIVAL	,
		HOMINGPADHOLD	,
		HOMINGBEZIER	,
		VJOBEND			,
	};

	/// <summary>
	/// 硬直の種類
	/// </summary>
	public enum eSTIFF
	{
		/// <summary>
		/// DMG is 0, so default(eSTIFF) is DMG, not NONE. NONE is 8, and MAX (9) counts all nine
		/// names including NONE, so an array sized MAX has a slot for NONE.
		/// </summary>
		DMG			,
		GUARD		,
		UKEMI		,
		DOWN		,
		TAKEON		,
		SOUSAI		,
		RUSHTIME	,
		STUN		,
		NONE		,
		MAX			,
	}

	/// <summary>
	/// 着地指定
	/// </summary>
	public enum eTAKEON
	{
		/// <summary>
		/// All five members are negative, from -1 down to -5, so none of them equals zero or a
		/// positive number. 0 has no name, and default(eTAKEON) is that unnamed 0.
		/// </summary>
		DEFAULT		= -1,
		NONE		= -2,
		FLOATOFF	= -3,
		DISABLE		= -4,
		KENGEKI		= -5,
	}

	/// <summary>
	/// 床の種類
	/// </summary>
	public enum eFLOORTYPE
	{
		/// <summary>
		/// NONE is -1 and BASE is 0, so an unset eFLOORTYPE reads as BASE, not NONE.
		/// </summary>
		NONE	= -1,
		BASE	,
		FLOAT	,
		GIMMICK	,
		REVIVAL	,
	}

	/// <summary>
	/// 相殺の優先度
	/// </summary>
	public enum eSOUSAIPRIORITY
	{
		/// <summary>
		/// DAFAULT and NORMAL share 100, so ToString of 100 may print either. As integers the
		/// priorities rank NORMAL_ZAKO 80, NORMAL 100, SPATK_ZAKO 120, SPATK 150, EXATK 200 and
		/// NOTSOUSAI 99999. default(eSOUSAIPRIORITY) is 0, which has no name.
		/// </summary>
		DAFAULT		= 100,
		NORMAL_ZAKO	= 80,
		NORMAL		= 100,
		SPATK_ZAKO	= 120,
		SPATK		= 150,
		EXATK		= 200,
		NOTSOUSAI	= 99999,
	}

	/// <summary>
	/// 攻撃予約の最大数
	/// </summary>
	public enum eAtkReserve
	{
		/// <summary>
		/// Holds one number; reading it as an int needs a cast, and (int)RESERVEMAX gives 10.
		/// </summary>
		RESERVEMAX = 10,
	}

	/// <summary>
	/// エフェクト品質
	/// </summary>
	public enum EffectQualityParam
	{
		/// <summary>
		/// NONE (-1) sits below every level, and LOW 0, MIDDLE 1 and HIGH 2 rise with quality. An
		/// unset field reads as LOW.
		/// </summary>
		NONE	= -1,
		LOW		,
		MIDDLE	,
		HIGH	,
	}

	/// <summary>
	/// エフェクト品質の判定タイプ
	/// </summary>
	public enum EffectQualityType
	{
		/// <summary>
		/// ONLY, OVER and UNDER are 0, 1 and 2, and NONE is -1, so an unset field reads as ONLY.
		/// </summary>
		NONE	= -1,
		ONLY	,
		OVER	,
		UNDER	,
	}

	/// <summary>
	/// エフェクトレアリティの判定タイプ
	/// </summary>
	public enum EffectRareType
	{
		/// <summary>
		/// Uses the same numbers as EffectQualityType (NONE -1, ONLY 0, OVER 1, UNDER 2), so a cast
		/// between the two enums keeps the matching name.
		/// </summary>
		NONE	= -1,
		ONLY	,
		OVER	,
		UNDER	,
	}

//	+++++ ++++++
//	+++++ 空中 ++
//	+++++ ++++++
	/// <summary>
	/// 空中受身処理タイプ
	/// </summary>
	public enum eAIRUKEMITYPE {
		/// <summary>
		/// MANUAL through RANDOM carry 0 to 4, the same numbers eDOWNESCTYPE gives its members of
		/// the same names. NONE (-1) has no counterpart there.
		/// </summary>
		NONE = -1	,
		MANUAL = 0	,
		SPOT	,
		FRONT		,
		BACK		,
		RANDOM	,
	};
	#region Ｌタイプ処理

	/// <summary>
	/// ダウン受身処理タイプ
	/// </summary>
	public enum eDOWNESCTYPE {
		/// <summary>
		/// Starts with MANUAL at 0 and has no NONE, so an unset eDOWNESCTYPE reads as MANUAL.
		/// </summary>
		MANUAL		,
		SPOT			,
		FRONT		,
		BACK			,
		RANDOM		,
	};

	/// <summary>
	/// ガードの強制制御タイプ.
	/// </summary>
	public enum eGUARDTYPE {
		/// <summary>
		/// Nine members without gaps, from MANUAL at 0 to GPNTONLY at 8, with MANUAL as the
		/// default.
		/// </summary>
		MANUAL		,	//!< マニュアル
		AUTO		,
		HI_MID		,
		LOW			,	//!< ロー
		CONTINUE	,	//!< コンティニュー
		RANDOM		,	//!< ランダム
		AUTOABS		,
		DISABLE		,	//!< ガードしない
		GPNTONLY	,	//!< ゲームパラメータで指定されたガードだけを使う
	};
	#endregion

//	+++++ ++++++++++
//	+++++ 汎用定義     ++
//	+++++ ++++++++++
	/// <summary>
	/// 格闘ステータス
	/// </summary>
	public enum eKENGEKI_STATUS
	{
		/// <summary>
		/// WAIT is 0 and NONE is -1. The enemy-only values run 4 to 6 and the hit-only values 7 to
		/// 10, so inserting a member above either group shifts both.
		/// </summary>
		NONE = -1	,
		WAIT = 0	,
		ATTACK		,
		GUARD		,
		ESCAPE		,

		// 以下、敵専用
		TATA		,
		UKI		,
		BUTT		,

		// 以下、被弾専用
		FLINCH	,
		DAMAGE	,
		DOWN ,
		CANT_ALL
	};

	#region 操作ボタン 汎用対応

	/// <summary>
	/// フリックボタンの種類
	/// </summary>
	public enum	eFlickButton
	{
		/// <summary>
		/// FL_L2M is 0 and FL_NUM is 16, the count of flick kinds. NONE (-1) lies outside that
		/// count, so it cannot index an array sized FL_NUM.
		/// </summary>
		NONE	=-1	,
		FL_L2M	,	//! 左ボタン 中へ
		FL_M2L	,	//! 中 	 へ
		FL_M2S	,	//! 中 	 へ
		FL_S2M	,	//! 小 	 へ
		FL_L2S	,	//! 左ボタン 小へ
		FL_S2L	,	//! 小 	 へ

		FL_L_UP	,	//! 陸左上
		FL_L_DOWN	,	//! 陸左下
		FL_L_LEFT	,	//! 陸左左
		FL_L_RIGHT	,	//! 陸左右

		FL_S_UP	,	//! 陸右上
		FL_S_DOWN	,	//! 陸右下
		FL_D_LEFT	,	//! 十字左

		FL_HOLD_A	,
		FL_HOLD_B	,
		FL_HOLD_J	,

		FL_NUM
	};

	/// <summary>
	/// 操作ボタンの種類
	/// </summary>
	public enum	eButton
	{
		/// <summary>
		/// NONE is -1, L is 0 and G is 15, so NUM is 16. default(eButton) is L, not NONE.
		/// </summary>
		NONE	=-1	,
		L,									// 左ボタン
		R,									// 右ボタン
		A,									// Ａボタン
		B,									// Ｂボタン
		C,									// Ｃボタン
		O3,									// オプション３
		O4,									//  〃	４
		O5,									//  〃	５
		O6,									//  〃	６
		O7,									//  〃	７
		O8,									//  〃	８
		S,									// スタートボタン
		E,									// エスケープボタン
		BURST,							// BURSTボタン
		CHRCHANGE,					// キャラ変更ボタン
		G,			// ガードボタン

		NUM ,
		/// <summary>
		/// MAX is another name for 16, the same value as NUM, so ToString of 16 may print either.
		/// </summary>
		MAX = NUM
	};
	#endregion

//	+++++ ++++++++++++++
//	+++++ 自動応答（汎用） ++
//	+++++ ++++++++++++++
	/// <summary>
	/// ガードタイプ
	/// </summary>
	public enum eAutoType {
		/// <summary>
		/// MANUAL is 0, so an unset eAutoType reads as MANUAL; AUTO is 1 and RANDOM is 2.
		/// </summary>
		MANUAL = 0	,
		AUTO	,
		RANDOM,
	};

	/// <summary>
	/// 移動の方向指定タイプ
	/// </summary>
	public enum eSKILL_APPROACH {
		/// <summary>
		/// NONE is 0, KENGEKI 1 and KENGEKI_JUMP 2, so an unset field reads as NONE.
		/// </summary>
		NONE		,
		KENGEKI	,		//!< 攻撃射程距離↓
		KENGEKI_JUMP	,		//!< 射撃射程距離↓・ジャンプ
	}
	/// <summary>
	/// 移動の方向指定タイプ
	/// </summary>
	public enum eMoveParam {
		/// <summary>
		/// Holds the single value 10; as with eAtkReserve, it needs a cast to int before it can be
		/// used as a number.
		/// </summary>
		MOVEPARAMMAX = 10,
	}

	#region コリジョン

	/// <summary>
	/// コリジョンの最大数
	/// </summary>
	public enum eColMax {
		/// <summary>
		/// All three maxima are 8. Because they are enum members, each needs a cast such as
		/// (int)eColMax.ATKCOLMAX before it can size an array or bound a loop.
		/// </summary>
		ATKCOLMAX		=8		,
		DMGCOLMAX		=8		,
		PUSHCOLMAX	=8		,
	}

	#endregion

	#region 戦闘情報集計

	/// <summary>
	/// タイプ指定
	/// </summary>
	public enum eProcessLevel {
		/// <summary>
		/// Only the endpoints 0 and 100 have names. Casting any other int, such as
		/// (eProcessLevel)50, is legal and gives a value with no name.
		/// </summary>
		STANDARD	=0		,				//!< 標準
		FULL				=100	,				//!< 可変・100%フル
	}
	#endregion

	//---ビット定義
	/// <summary>
	/// 物理ビットフラグ処理(32BIT)
	/// </summary>	
	public struct	ABLF
	{
		/// <summary>
		/// Each constant is one bit, 1u &lt;&lt; n for n from 0 to 31, so any of them can be ORed
		/// into one uint and tested with (flags &amp; ABLF.NGUARD) != 0. Members named only by a
		/// number carry their bit index, e.g. _21 = 1u &lt;&lt; 21 = 0x00200000.
		/// </summary>
		public const	uint	UNDEAD				= 0x00000001u;		// ﾋｯﾄしても体力が減らない
		public const	uint	LIFERECOVER			= 0x00000002u;		// 体力自動復帰
		public const	uint	GAUGERECOVER		= 0x00000004u;		// ゲージ自動復帰
		public const	uint	GAUGEFREE			= 0x00000008u;		// ゲージ消費しない
		public const	uint	LIFEREMAIN			= 0x00000010u;		// 体力残存
		public const	uint	NDMG				= 0x00000020u;		// 終了後DMG処理しない
		public const	uint	NUKEMI				= 0x00000040u;		// 受身しない
		public const	uint	NSIT				= 0x00000080u;		// しゃがまない。


		public const	uint	NFLOATDMG			= 0x00000100u;		// 浮遊状態にならない
		public const	uint	FLOATDMG			= 0x00000200u;		// 被弾時に浮遊状態にする
		public const	uint	NTDOWN				= 0x00000400u;		// ダウン時に↑に飛ばない
		public const	uint	NGUARD				= 0x00000800u;		// ガードしない
		public const	uint	RLIFEALL			= 0x00001000u;		// 体力. 0だとﾗｲﾌ回復
		public const	uint	RLIFEZERO			= 0x00002000u;		// 体力0だとﾗｲﾌ
		public const	uint	NJUMP				= 0x00004000u;		// ジャンプしない
		public const	uint	NORMALDMG			= 0x00008000u;		// 通常通りのダメージ

		public const	uint	ARMORINF			= 0x00010000u;		// 弾のアーマー貫通
		public const	uint	DEFPIERCE			= 0x00020000u;		// 弾のガード無視貫通

		public const	uint	EVLIFEADD			= 0x00040000u;		// ＥＶ用体力増加

		public const	uint	KENKI_RELEASE		= 0x00080000u;		// 剣鬼解除
		public const	uint	NVISIBLE			= 0x00100000u;		// 不可視モード

		public const	uint	_21					= 0x00200000u;
		public const	uint	NEXATK				= 0x00400000u;		// ＥＸ攻撃禁止
		public const	uint	_23					= 0x00800000u;
		public const	uint	NSPATK				= 0x01000000u;		// 特殊攻撃禁止
		public const	uint	_25					= 0x02000000u;
		public const	uint	ALWAYSWEAKDMG		= 0x04000000u;		// 常に弱ダメージ
		public const	uint	TIMELIMITSTOP		= 0x08000000u;		// タイムリミット停止
		/// <summary>
		/// ABLF.NDEFPIERCE is bit 28, while AB2F.NDEFPIERCE is bit 0, so the same name tests
		/// different bits depending on which struct it comes from.
		/// </summary>
		public const	uint	NDEFPIERCE			= 0x10000000u;		// アーマー貫通しない
		public const	uint	AIRDASHGUARD		= 0x20000000u;		// 空中ダッシュ中ガード
		public const	uint	AUTOGUARD			= 0x40000000u;		// コンボRANK0の途中から無条件ガード
		public const	uint	ATKJUMPCANCEL		= 0x80000000u;		//空中攻撃の着地硬直をジャンプでキャンセルする
	};

	// 処理2
	/// <summary>
	/// 物理ビットフラグ処理2(32BIT)
	/// </summary>
	public struct	AB2F
	{
		/// <summary>
		/// AB2F describes a second 32-bit word whose bit values repeat ABLF's (bit 0 is 0x00000001
		/// in both), so a constant from one struct only means something when applied to the word it
		/// belongs to.
		/// </summary>
		public const	uint	NDEFPIERCE			= 0x00000001u;		// 0x00000001		// ガード無効
		public const	uint	_01					= 0x00000002u;		// 0x00000002		// 
		public const	uint	NADVGBACK			= 0x00000004u;		// 0x00000004		// 自動前進後退しない
		public const	uint	NOTUKEMI			= 0x00000008u;		// 0x00000008		// 受身不可
		public const	uint	AIRMOVE				= 0x00000010u;		// 0x00000010		// 空中で移動可
		public const	uint	NKNOCKBACK			= 0x00000020u;		// 0x00000020		// 自動ノックバックしない
		public const	uint	PADREV				= 0x00000040u;		// 0x00000040		// ﾊﾟｯﾄﾞ入力で向きを変える
		public const	uint	NGAUGEADD			= 0x00000080u;		// 0x00000080		// ゲージを増やさない
		public const	uint	NGAUGESUB			= 0x00000100u;		// 0x00000100		// ゲージを減らさない
		public const	uint	_09					= 0x00000200u;		// 0x00000200
		public const	uint	NOCALL				= 0x00000400u;		// 0x00000400		// 呼び出し不可
		public const	uint	PADDIR				= 0x00000800u;		// 0x00000800		// キー下押し中は方向をかえない
		public const	uint	NDMG				= 0x00001000u;		// 0x00001000		// ダメージ無効
		public const	uint	_13					= 0x00002000u;		// 0x00002000
		public const	uint	_14					= 0x00004000u;		// 0x00004000
		public const	uint	_15					= 0x00008000u;		// 0x00008000

		public const	uint	PADREVYOU			= 0x00010000u;		// 常にﾊﾟｯﾄﾞ方向を向く
		public const	uint	_17					= 0x00020000u;
		public const	uint	RLIFEZEROYOU		= 0x00040000u;		// ダメージは変わらない(常に無効)
		public const	uint	_19					= 0x00080000u;

		public const	uint	_20					= 0x00100000u;
		public const	uint	_21					= 0x00200000u;
		public const	uint	_22					= 0x00400000u;
		public const	uint	NGUARDCLASH			= 0x00800000u;		// ガードクラッシュ不可

		public const	uint	_24					= 0x01000000u;
		public const	uint	_25					= 0x02000000u;
		public const	uint	_26					= 0x04000000u;
		public const	uint	_27					= 0x08000000u;

		public const	uint	_28					= 0x10000000u;
		public const	uint	_29					= 0x20000000u;
		public const	uint	_30					= 0x40000000u;
		public const	uint	_31					= 0x80000000u;
	};

	/// <summary>
	/// アニメ結果フラグ処理(32BIT)
	/// </summary>
	public struct	AN2F
	{
		/// <summary>
		/// Only bits 0 to 6 have meaningful names; _07 to _31 are named by their bit number.
		/// </summary>
		public const	uint	BATTLEWIN			= 0x00000001u;
		public const	uint	JUSTGUARD			= 0x00000002u;
		public const	uint	SOUSAI				= 0x00000004u;
		public const	uint	GUARDSUCCESS		= 0x00000008u;
		public const	uint	RUSHTIME			= 0x00000010u;
		public const	uint	KENKIRELASE			= 0x00000020u;
		public const	uint	TARGET_MOVE			= 0x00000040u;
		public const	uint	_07					= 0x00000080u;
		public const	uint	_08					= 0x00000100u;
		public const	uint	_09					= 0x00000200u;
		public const	uint	_10					= 0x00000400u;
		public const	uint	_11					= 0x00000800u;
		public const	uint	_12					= 0x00001000u;
		public const	uint	_13					= 0x00002000u;
		public const	uint	_14					= 0x00004000u;
		public const	uint	_15					= 0x00008000u;
		public const	uint	_16					= 0x00010000u;
		public const	uint	_17					= 0x00020000u;
		public const	uint	_18					= 0x00040000u;
		public const	uint	_19					= 0x00080000u;
		public const	uint	_20					= 0x00100000u;
		public const	uint	_21					= 0x00200000u;
		public const	uint	_22					= 0x00400000u;
		public const	uint	_23					= 0x00800000u;
		public const	uint	_24					= 0x01000000u;
		public const	uint	_25					= 0x02000000u;
		public const	uint	_26					= 0x04000000u;
		public const	uint	_27					= 0x08000000u;
		public const	uint	_28					= 0x10000000u;
		public const	uint	_29					= 0x20000000u;
		public const	uint	_30					= 0x40000000u;
		public const	uint	_31					= 0x80000000u;

		/// <summary>
		/// NORMAL = JUSTGUARD | KENKIRELASE | TARGET_MOVE = 0x02 | 0x20 | 0x40 = 0x62. It is built
		/// from the names, so moving one of those bits changes the mask with it.
		/// </summary>
		public const	uint	NORMAL				= (JUSTGUARD | KENKIRELASE | TARGET_MOVE);
		/// <summary>
		/// ANMCLEAR ORs all seven named bits, 0x01 through 0x40, giving 0x7F, so flags &amp;
		/// ~AN2F.ANMCLEAR keeps only the numbered bits 7 to 31.
		/// </summary>
		public const	uint	ANMCLEAR			= (BATTLEWIN | JUSTGUARD | SOUSAI | GUARDSUCCESS | RUSHTIME | KENKIRELASE | TARGET_MOVE);
	};

	/// <summary>
	/// アニメフラグ処理(32BIT)
	/// </summary>
	public struct	ANMF
	{
		/// <summary>
		/// Every bit from 0 to 31 has a name, from STAND at bit 0 to ESCAPE at bit 31.
		/// </summary>
		public const	uint	STAND				= 0x00000001u;
		public const	uint	SIT					= 0x00000002u;
		public const	uint	IDLE				= 0x00000004u;
		public const	uint	JUMP				= 0x00000008u;
		public const	uint	HIJUMP				= 0x00000010u;
		public const	uint	FLOAT				= 0x00000020u;
		public const	uint	FORWARD				= 0x00000040u;
		public const	uint	BACK				= 0x00000080u;
		public const	uint	STEP				= 0x00000100u;
		public const	uint	DASH				= 0x00000200u;
		public const	uint	LOW					= 0x00000400u;
		public const	uint	ATTACK				= 0x00000800u;
		public const	uint	SPATK				= 0x00001000u;
		public const	uint	EXATK				= 0x00002000u;
		public const	uint	GUARD				= 0x00004000u;
		public const	uint	AGUARDH				= 0x00008000u;
		public const	uint	AGUARDL				= 0x00010000u;
		public const	uint	DAMAGE				= 0x00020000u;
		public const	uint	DOWN				= 0x00040000u;
		public const	uint	WAKEUP				= 0x00080000u;
		public const	uint	THROW				= 0x00100000u;
		public const	uint	TDOWN				= 0x00200000u;
		public const	uint	DMGBOUND			= 0x00400000u;
		public const	uint	DOWNBOUND			= 0x00800000u;
		public const	uint	WALLCRASH			= 0x01000000u;
		public const	uint	APPROACH			= 0x02000000u;
		public const	uint	CLIFF				= 0x04000000u;
		public const	uint	TURN				= 0x08000000u;
		public const	uint	STIFF				= 0x10000000u;
		public const	uint	UKEMI				= 0x20000000u;
		public const	uint	GUARD_CRASH			= 0x40000000u;
		public const	uint	ESCAPE				= 0x80000000u;

		/// <summary>
		/// ANMCLEAR and the masks after it are hex literals, not ORs of the names above, so they
		/// stay as written if a named bit moves. ANMCLEAR has the same value as TURN (0x08000000).
		/// </summary>
		public const	uint	ANMCLEAR			= 0x08000000u;
		public const	uint	NORMAL				= 0x080003F7u;
		public const	uint	NOCHARGE			= 0xD40E4000u;
		public const	uint	NOIDLE_ABSOLUTE		= 0xD0322228u;
		public const	uint	NOIDLE_UNTILMOVE	= 0x00001800u;
		public const	uint	GUARD_ANM_CHECK		= 0x080804A7u;
		public const	uint	THROWESC_ANM_CHECK	= 0x080805E7u;
		public const	uint	NOJUMP_ABSOLUTE		= 0xD0326828u;
	};

	/// <summary>
	/// キャラクターフラグ処理(32BIT)
	/// </summary>
	public struct	CHRF
	{
		/// <summary>
		/// Bits 0 to 30 have names; bit 31 is named only by its number.
		/// </summary>
		public const	uint	NOACTIVE			= 0x00000001u;
		public const	uint	ANMNO				= 0x00000002u;
		public const	uint	ANMNOSTD			= 0x00000004u;
		public const	uint	ANMCHG				= 0x00000008u;
		public const	uint	DEAD				= 0x00000010u;
		public const	uint	DEADPASS			= 0x00000020u;
		public const	uint	ONLYSELF			= 0x00000040u;
		public const	uint	CHILD				= 0x00000080u;
		public const	uint	SETUP				= 0x00000100u;
		public const	uint	NOBONUS				= 0x00000200u;
		public const	uint	RESUME				= 0x00000400u;
		public const	uint	CHAINSETUP			= 0x00000800u;
		public const	uint	IMDINPUT			= 0x00001000u;
		public const	uint	ANMNOFINISH			= 0x00002000u;
		public const	uint	RESETCHAIN			= 0x00004000u;
		public const	uint	DANGER				= 0x00008000u;
		public const	uint	NOSOUND				= 0x00010000u;
		public const	uint	ANMSTARTORDER		= 0x00020000u;
		public const	uint	SUPPORT				= 0x00040000u;
		public const	uint	DEADORDER			= 0x00080000u;
		public const	uint	DEADPASS2			= 0x00100000u;
		public const	uint	ANMNOALIVE			= 0x00200000u;
		public const	uint	DMGDEADEXEC			= 0x00400000u;
		public const	uint	READYORDER			= 0x00800000u;
		public const	uint	NVISMAYAMOT			= 0x01000000u;
		public const	uint	STOPCHAIN			= 0x02000000u;
		public const	uint	NUPDATECC			= 0x04000000u;
		public const	uint	FALLDEAD			= 0x08000000u;
		public const	uint	PLAYABLE			= 0x10000000u;
		public const	uint	RESERVEPLAYER		= 0x20000000u;
		public const	uint	DEADEND				= 0x40000000u;
		public const	uint	_31					= 0x80000000u;

		/// <summary>
		/// Both masks are literals rather than ORs of the names above, so a change to a named bit
		/// leaves them as they are.
		/// </summary>
		public const	uint	ANMCLEAR			= 0x00020008u;
		public const	uint	INITCLEAR			= 0x425AE039u;
	};

	/// <summary>
	/// ダメージフラグ処理
	/// </summary>	
	public struct	DMGF
	{
		/// <summary>
		/// These values are written without the u suffix, but each still converts to uint because
		/// the field is declared uint. From bit 23 on they switch to eight hex digits, which does
		/// not change their meaning.
		/// </summary>
		public const	uint	SHOT				= 0x000001;					// 飛び道具 専用処理
		public const	uint	DMGREV				= 0x000002;					// ﾀﾞﾒｰｼﾞ計算を逆にする
		public const	uint	COUNTER				= 0x000004;					// 弾からダメージ情報を収拾するかのコントロール

		public const	uint	DOWN				= 0x000008;					// ﾀﾞｳﾝ有効
		public const	uint	NODOWNESC			= 0x000010;					// ダウンエスケープ不可
		public const	uint	NCMBAERIALSPD		= 0x000020;					// 空中コンボレベルに応じた速度変化させない

		public const	uint	NSPARMOR			= 0x000040;					// 超アーマー有効
		public const	uint	FINISH				= 0x000080;					// 相手ﾓｰｼｮﾝ終了で終わらせる
		public const	uint	BACK				= 0x000100;					// 相手の背後ｶﾒﾗ有効

		public const	uint	SPATK				= 0x000200;					// スペシャル攻撃貫通
		public const	uint	EXATK				= 0x000400;					// ＥＸ攻撃貫通
		public const	uint	THROW				= 0x000800;					// 投げ設定

		public const	uint	NADVG				= 0x001000;					// 自動前進/後退しない
		public const	uint	FLOAT				= 0x002000;					// 浮遊状態になる
		public const	uint	WALLHIT				= 0x004000;					// 壁当たり決着
		public const	uint	NOUKEMI				= 0x008000;					// 受身不可
		public const	uint	NOTHROWESC			= 0x010000;					// 投げ抜け不可

		public const	uint	STUN				= 0x020000;					// スタン（EXオプション）
		public const	uint	SHOCK				= 0x040000;					// スタン予備（EXオプション）

		public const	uint	AUTO_THROWESC		= 0x080000;					// 投げ抜け

		public const	uint	NADVGBACK			= 0x100000;					// 自動前進/後退しない

		public const	uint	FLOATCOND			= 0x200000;					// 

		// ダメージ方向に対してマルチターゲットが真正面にいるか.
		public const	uint	WAYTOTARGET			= 0x400000;					// 

		public const	uint	SPARMOR				= 0x00800000;				// 超アーマー付与

		public const	uint	TGRAP				= 0x01000000;				//

		public const	uint	FORCESTAND			= 0x02000000;				//攻撃されてもビビらない (相手を向く)

		public const	uint	WEAKHIT				= 0x04000000;				//弱攻撃扱いにする

		public const	uint	TURN				= 0x08000000;				//防いでもキャラを向ける

		public const	uint	NODOWNHIT			= 0x10000000;				//ダウン中は当たらない

		public const	uint	DAMAGINGNODMG		= 0x20000000;				//食らっている最中の攻撃ダメージ無効(連続写撃しない。

		public const	uint	NOTKENGEKI			= 0x40000000;				//剣撃攻撃.剣撃不可

		public const	uint	GENERAL0			= 0x80000000;				//威無モーション用(盾貫通処理フラグ)

		/// <summary>
		/// ANMCLEAR is 0, so flags &amp; ~DMGF.ANMCLEAR leaves every bit set; unlike the other
		/// ANMCLEAR masks, this one selects no bit.
		/// </summary>
		public const	uint	ANMCLEAR			= 0x00000000;
	};

	/// <summary>
	/// 許可フラグ処理(32BIT)
	/// </summary>
	public struct	ENABLEF
	{
		/// <summary>
		/// Only bits 0 and 1 have meaningful names; _02 to _31 carry their bit number.
		/// </summary>
		public const	uint	JUST_GUARD			= 0x00000001u;
		public const	uint	BURST				= 0x00000002u;
		public const	uint	_02					= 0x00000004u;
		public const	uint	_03					= 0x00000008u;
		public const	uint	_04					= 0x00000010u;
		public const	uint	_05					= 0x00000020u;
		public const	uint	_06					= 0x00000040u;
		public const	uint	_07					= 0x00000080u;
		public const	uint	_08					= 0x00000100u;
		public const	uint	_09					= 0x00000200u;
		public const	uint	_10					= 0x00000400u;
		public const	uint	_11					= 0x00000800u;
		public const	uint	_12					= 0x00001000u;
		public const	uint	_13					= 0x00002000u;
		public const	uint	_14					= 0x00004000u;
		public const	uint	_15					= 0x00008000u;
		public const	uint	_16					= 0x00010000u;
		public const	uint	_17					= 0x00020000u;
		public const	uint	_18					= 0x00040000u;
		public const	uint	_19					= 0x00080000u;
		public const	uint	_20					= 0x00100000u;
		public const	uint	_21					= 0x00200000u;
		public const	uint	_22					= 0x00400000u;
		public const	uint	_23					= 0x00800000u;
		public const	uint	_24					= 0x01000000u;
		public const	uint	_25					= 0x02000000u;
		public const	uint	_26					= 0x04000000u;
		public const	uint	_27					= 0x08000000u;
		public const	uint	_28					= 0x10000000u;
		public const	uint	_29					= 0x20000000u;
		public const	uint	_30					= 0x40000000u;
		public const	uint	_31					= 0x80000000u;
	};

	/// <summary>
	/// 敵フラグ処理(32BIT)
	/// </summary>
	public struct	ENEMYF
	{
		/// <summary>
		/// BOSS, STRONG and RARE are bits 0 to 2, and the rest are named by bit number, e.g. _03 =
		/// 1u &lt;&lt; 3 = 0x08.
		/// </summary>
		public const	uint	BOSS				= 0x00000001u;
		public const	uint	STRONG				= 0x00000002u;
		public const	uint	RARE				= 0x00000004u;
		public const	uint	_03					= 0x00000008u;
		public const	uint	_04					= 0x00000010u;
		public const	uint	_05					= 0x00000020u;
		public const	uint	_06					= 0x00000040u;
		public const	uint	_07					= 0x00000080u;
		public const	uint	_08					= 0x00000100u;
		public const	uint	_09					= 0x00000200u;
		public const	uint	_10					= 0x00000400u;
		public const	uint	_11					= 0x00000800u;
		public const	uint	_12					= 0x00001000u;
		public const	uint	_13					= 0x00002000u;
		public const	uint	_14					= 0x00004000u;
		public const	uint	_15					= 0x00008000u;
		public const	uint	_16					= 0x00010000u;
		public const	uint	_17					= 0x00020000u;
		public const	uint	_18					= 0x00040000u;
		public const	uint	_19					= 0x00080000u;
		public const	uint	_20					= 0x00100000u;
		public const	uint	_21					= 0x00200000u;
		public const	uint	_22					= 0x00400000u;
		public const	uint	_23					= 0x00800000u;
		public const	uint	_24					= 0x01000000u;
		public const	uint	_25					= 0x02000000u;
		public const	uint	_26					= 0x04000000u;
		public const	uint	_27					= 0x08000000u;
		public const	uint	_28					= 0x10000000u;
		public const	uint	_29					= 0x20000000u;
		public const	uint	_30					= 0x40000000u;
		public const	uint	_31					= 0x80000000u;
	};

	/// <summary>
	/// その他フラグ処理(32BIT)
	/// </summary>
	public struct	ETCF
	{
		/// <summary>
		/// All 32 bits have names, from AOMUKE at bit 0 to DMGRECOVER_UKEMI at bit 31.
		/// </summary>
		public const	uint	AOMUKE				= 0x00000001u;
		public const	uint	UTUBUSE				= 0x00000002u;
		public const	uint	THROW				= 0x00000004u;
		public const	uint	TDOWN				= 0x00000008u;
		public const	uint	HIJUMP				= 0x00000010u;
		public const	uint	CANCEL				= 0x00000020u;
		public const	uint	FALLACL				= 0x00000040u;
		public const	uint	MOREJUMP			= 0x00000080u;
		public const	uint	THROWFLOAT			= 0x00000100u;
		public const	uint	THROWCOMBO			= 0x00000200u;
		public const	uint	AERIALDMG			= 0x00000400u;
		public const	uint	THROWESC			= 0x00000800u;
		public const	uint	TAKEONFRAME			= 0x00001000u;
		public const	uint	ASSIST				= 0x00002000u;
		public const	uint	FOOTTAKEON			= 0x00004000u;
		public const	uint	FLOOR				= 0x00008000u;
		public const	uint	HELL_FLOOR			= 0x00010000u;
		public const	uint	CLIFF_CASE			= 0x00020000u;
		public const	uint	BOUND				= 0x00040000u;
		public const	uint	EXATKSPACE			= 0x00080000u;
		public const	uint	SPARMOR				= 0x00100000u;
		public const	uint	FLY					= 0x00200000u;
		public const	uint	LIMITHEIGHT			= 0x00400000u;
		public const	uint	ALWAYSJUMP			= 0x00800000u;
		public const	uint	REFLECTSHOT			= 0x01000000u;
		public const	uint	WALLHIT				= 0x02000000u;
		public const	uint	CPU_NOTGAUARDACTION	= 0x04000000u;
		public const	uint	ICEFLOOR			= 0x08000000u;
		public const	uint	AUTO_KENGEKI_CHECK	= 0x10000000u;
		public const	uint	REVERSAL			= 0x20000000u;
		public const	uint	SAMEACT				= 0x40000000u;
		public const	uint	DMGRECOVER_UKEMI	= 0x80000000u;

		/// <summary>
		/// A literal mask, so it does not follow the named bits above if they move.
		/// </summary>
		public const	uint	ANMCLEAR			= 0xC5D848A0u;
	};

	/// <summary>
	/// 反映フラグ処理
	/// </summary>
	public struct	PRGF
	{
		/// <summary>
		/// Every bit from 0 to 31 has a name, and the three masks below are ORs of those names, so
		/// they follow any renumbering.
		/// </summary>
		public const	uint	DEFAULT			= 0x00000001u;				// 初期化
		public const	uint	ACTIVE			= 0x00000002u;				// アクティブ情報.設定有り
		public const	uint	FLOAT			= 0x00000004u;				// 強制空中判定
		public const	uint	TAKEON			= 0x00000008u;				// 強制着地判定
		public const	uint	HIT				= 0x00000010u;				// ヒット確認
		public const	uint	HITFRM			= 0x00000020u;				// ヒットフレーム設定
		public const	uint	GHIT			= 0x00000040u;				// ガード確認
		public const	uint	DAMAGE			= 0x00000080u;				// 立ちやられ
		public const	uint	DMGFRM			= 0x00000100u;				// 立ちやられフレーム設定
		public const	uint	GUARD			= 0x00000200u;				// ガード
		public const	uint	GUARDCRASH		= 0x00000400u;				// ガードクラッシュ
		public const	uint	JCANCEL			= 0x00000800u;				// ジャンプキャンセル成否
		public const	uint	FALL			= 0x00001000u;				// 落下状態
		public const	uint	KABE			= 0x00002000u;				// セット角度
		public const	uint	BODY			= 0x00004000u;				// セット位置
		public const	uint	BACK			= 0x00008000u;				// 後ろガード

		public const	uint	COMBO			= 0x00010000u;				// 前コンボ
		public const	uint	COMBO2			= 0x00020000u;				// キャラチェンジ・ダウン復帰・Exオプション用フラグ
		public const	uint	GHITFRM			= 0x00040000u;				// ガードフレーム設定
		public const	uint	JUSTGUARD		= 0x00080000u;				// ジャストガード.
		public const	uint	JUMPCAN			= 0x00100000u;				// ジャンプキャンセル時の擬似地上下
		public const	uint	PADREV			= 0x00200000u;				// パッド入力による向き操作
		public const	uint	YREV			= 0x00400000u;				// Ｙ軸回転補正（上下反転）
		public const	uint	SCREENOUT		= 0x00800000u;				// スクリーンアウト

		public const	uint	DMGRECOVER		= 0x01000000u;				// ダメージリカバー
		public const	uint	ANMCHGFRM		= 0x02000000u;				// アニメーションチェンジフレーム設定
		public const	uint	SCREENOUT_V		= 0x04000000u;				// Ｙ方向スクリーンアウト
		public const	uint	HITOLDANMCHG	= 0x08000000u;				// ヒットで以前のアニメにもどす
		public const	uint	AERIALCHASE		= 0x10000000u;				// エネミー情報.追い打ち
		public const	uint	DOUBLEJUMPYET	= 0x20000000u;				// ２回ジャンプ未実施フラグ
		public const	uint	ATKHOLD			= 0x40000000u;				// ホールド設定中.
		public const	uint	DIRREV			= 0x80000000u;				// 方向指定による向き操作


		/// <summary>
		/// ANMCLEAR = HIT | GHIT | DAMAGE | JCANCEL | JUSTGUARD | JUMPCAN = 0x10 + 0x40 + 0x80 +
		/// 0x800 + 0x80000 + 0x100000 = 0x001808D0. The uint and UInt32 casts change nothing,
		/// because every operand is already uint.
		/// </summary>
		public const	uint	ANMCLEAR		= (UInt32) (
													(uint)PRGF.HIT |
													(uint)PRGF.GHIT |
													(uint)PRGF.DAMAGE |
													(uint)PRGF.JCANCEL |
													(uint)PRGF.JUSTGUARD |
													(uint)PRGF.JUMPCAN );



		/// <summary>
		/// DMGNOCLEAR ORs eighteen bits. It leaves out DEFAULT, ACTIVE, GUARD, GUARDCRASH, JCANCEL,
		/// COMBO, COMBO2, GHITFRM, JUSTGUARD, JUMPCAN, ANMCHGFRM, HITOLDANMCHG, AERIALCHASE and
		/// ATKHOLD, which survive flags &amp; ~PRGF.DMGNOCLEAR.
		/// </summary>
		public const	uint	DMGNOCLEAR		= (UInt32) (
													(uint)PRGF.FLOAT |
													(uint)PRGF.TAKEON |
													(uint)PRGF.HIT |
													(uint)PRGF.HITFRM |
													(uint)PRGF.GHIT |
													(uint)PRGF.DAMAGE |
													(uint)PRGF.DMGFRM |
													(uint)PRGF.FALL |
													(uint)PRGF.KABE |
													(uint)PRGF.BODY |
													(uint)PRGF.BACK |
													(uint)PRGF.PADREV |
													(uint)PRGF.YREV |
													(uint)PRGF.SCREENOUT |
													(uint)PRGF.DMGRECOVER |
													(uint)PRGF.SCREENOUT_V |
													(uint)PRGF.DOUBLEJUMPYET |
													(uint)PRGF.DIRREV );



		/// <summary>
		/// CHRCNGCLEAR lists the same eighteen bits in the same order as DMGNOCLEAR, so the two
		/// masks are equal; editing one list does not change the other.
		/// </summary>
		public const	uint	CHRCNGCLEAR		= (UInt32) (
												(uint)PRGF.FLOAT |
												(uint)PRGF.TAKEON |
												(uint)PRGF.HIT |
												(uint)PRGF.HITFRM |
												(uint)PRGF.GHIT |
												(uint)PRGF.DAMAGE |
												(uint)PRGF.DMGFRM |
												(uint)PRGF.FALL |
												(uint)PRGF.KABE |
												(uint)PRGF.BODY |
												(uint)PRGF.BACK |
												(uint)PRGF.PADREV |
												(uint)PRGF.YREV |
												(uint)PRGF.SCREENOUT |
												(uint)PRGF.DMGRECOVER |
												(uint)PRGF.SCREENOUT_V |
												(uint)PRGF.DOUBLEJUMPYET |
												(uint)PRGF.DIRREV );
	};

	/// <summary>
	/// 反映フラグ処理2(32BIT)
	/// </summary>
	public struct	PR2F
	{
		/// <summary>
		/// Bits 0 to 4 have meaningful names; bits 5 to 31 carry their bit number.
		/// </summary>
		public const	uint	SOUSAI				= 0x00000001u;
		public const	uint	HITSTOP				= 0x00000002u;
		public const	uint	HITSTOPED			= 0x00000004u;
		public const	uint	HANEUKEMI			= 0x00000008u;
		public const	uint	RUSHTIMEFRM			= 0x00000010u;
		public const	uint	_05					= 0x00000020u;
		public const	uint	_06					= 0x00000040u;
		public const	uint	_07					= 0x00000080u;
		public const	uint	_08					= 0x00000100u;
		public const	uint	_09					= 0x00000200u;
		public const	uint	_10					= 0x00000400u;
		public const	uint	_11					= 0x00000800u;
		public const	uint	_12					= 0x00001000u;
		public const	uint	_13					= 0x00002000u;
		public const	uint	_14					= 0x00004000u;
		public const	uint	_15					= 0x00008000u;
		public const	uint	_16					= 0x00010000u;
		public const	uint	_17					= 0x00020000u;
		public const	uint	_18					= 0x00040000u;
		public const	uint	_19					= 0x00080000u;
		public const	uint	_20					= 0x00100000u;
		public const	uint	_21					= 0x00200000u;
		public const	uint	_22					= 0x00400000u;
		public const	uint	_23					= 0x00800000u;
		public const	uint	_24					= 0x01000000u;
		public const	uint	_25					= 0x02000000u;
		public const	uint	_26					= 0x04000000u;
		public const	uint	_27					= 0x08000000u;
		public const	uint	_28					= 0x10000000u;
		public const	uint	_29					= 0x20000000u;
		public const	uint	_30					= 0x40000000u;
		public const	uint	_31					= 0x80000000u;

		/// <summary>
		/// ANMCLEAR = SOUSAI | HITSTOP | HITSTOPED | RUSHTIMEFRM = 0x01 | 0x02 | 0x04 | 0x10 =
		/// 0x17. HANEUKEMI (0x08) is left out of it and is the only bit in DBGCLEAR, so the two
		/// masks share no bit.
		/// </summary>
		public const	uint	ANMCLEAR			= (SOUSAI | HITSTOP | HITSTOPED | RUSHTIMEFRM);
		public const	uint	DBGCLEAR			= (HANEUKEMI);
	};

	/// <summary>
	/// 汎用フラグ処理(32BIT)
	/// </summary>
	public struct	PROF
	{
		/// <summary>
		/// No bit here has a meaningful name; each constant _n equals 1u &lt;&lt; n.
		/// </summary>
		public const	uint	_00					= 0x00000001u;
		public const	uint	_01					= 0x00000002u;
		public const	uint	_02					= 0x00000004u;
		public const	uint	_03					= 0x00000008u;
		public const	uint	_04					= 0x00000010u;
		public const	uint	_05					= 0x00000020u;
		public const	uint	_06					= 0x00000040u;
		public const	uint	_07					= 0x00000080u;
		public const	uint	_08					= 0x00000100u;
		public const	uint	_09					= 0x00000200u;
		public const	uint	_10					= 0x00000400u;
		public const	uint	_11					= 0x00000800u;
		public const	uint	_12					= 0x00001000u;
		public const	uint	_13					= 0x00002000u;
		public const	uint	_14					= 0x00004000u;
		public const	uint	_15					= 0x00008000u;
		public const	uint	_16					= 0x00010000u;
		public const	uint	_17					= 0x00020000u;
		public const	uint	_18					= 0x00040000u;
		public const	uint	_19					= 0x00080000u;
		public const	uint	_20					= 0x00100000u;
		public const	uint	_21					= 0x00200000u;
		public const	uint	_22					= 0x00400000u;
		public const	uint	_23					= 0x00800000u;
		public const	uint	_24					= 0x01000000u;
		public const	uint	_25					= 0x02000000u;
		public const	uint	_26					= 0x04000000u;
		public const	uint	_27					= 0x08000000u;
		public const	uint	_28					= 0x10000000u;
		public const	uint	_29					= 0x20000000u;
		public const	uint	_30					= 0x40000000u;
		public const	uint	_31					= 0x80000000u;
	};

	/// <summary>
	/// ダウン中ダメージフラグ処理(32BIT)
	/// </summary>
	public struct	TDOWNDMGF
	{
		/// <summary>
		/// Bits 0 to 9 have meaningful names; _10 to _31 carry their bit number.
		/// </summary>
		public const	uint	CONTINUE			= 0x00000001u;
		public const	uint	NOHIT				= 0x00000002u;
		public const	uint	NOGAUGE				= 0x00000004u;
		public const	uint	COMBORATE			= 0x00000008u;
		public const	uint	EXATK				= 0x00000010u;
		public const	uint	NOGAUGET			= 0x00000020u;
		public const	uint	NOFINISH			= 0x00000040u;
		public const	uint	BUTTONADD			= 0x00000080u;
		public const	uint	LEVERADD			= 0x00000100u;
		public const	uint	NODEAD				= 0x00000200u;
		public const	uint	_10					= 0x00000400u;
		public const	uint	_11					= 0x00000800u;
		public const	uint	_12					= 0x00001000u;
		public const	uint	_13					= 0x00002000u;
		public const	uint	_14					= 0x00004000u;
		public const	uint	_15					= 0x00008000u;
		public const	uint	_16					= 0x00010000u;
		public const	uint	_17					= 0x00020000u;
		public const	uint	_18					= 0x00040000u;
		public const	uint	_19					= 0x00080000u;
		public const	uint	_20					= 0x00100000u;
		public const	uint	_21					= 0x00200000u;
		public const	uint	_22					= 0x00400000u;
		public const	uint	_23					= 0x00800000u;
		public const	uint	_24					= 0x01000000u;
		public const	uint	_25					= 0x02000000u;
		public const	uint	_26					= 0x04000000u;
		public const	uint	_27					= 0x08000000u;
		public const	uint	_28					= 0x10000000u;
		public const	uint	_29					= 0x20000000u;
		public const	uint	_30					= 0x40000000u;
		public const	uint	_31					= 0x80000000u;
	};

	/// <summary>
	/// ユーザーフラグ処理(32BIT)
	/// </summary>
	public struct	USRF
	{
		/// <summary>
		/// As in PROF, each constant is named only by its bit number, _n = 1u &lt;&lt; n.
		/// </summary>
		public const	uint	_00					= 0x00000001u;
		public const	uint	_01					= 0x00000002u;
		public const	uint	_02					= 0x00000004u;
		public const	uint	_03					= 0x00000008u;
		public const	uint	_04					= 0x00000010u;
		public const	uint	_05					= 0x00000020u;
		public const	uint	_06					= 0x00000040u;
		public const	uint	_07					= 0x00000080u;
		public const	uint	_08					= 0x00000100u;
		public const	uint	_09					= 0x00000200u;
		public const	uint	_10					= 0x00000400u;
		public const	uint	_11					= 0x00000800u;
		public const	uint	_12					= 0x00001000u;
		public const	uint	_13					= 0x00002000u;
		public const	uint	_14					= 0x00004000u;
		public const	uint	_15					= 0x00008000u;
		public const	uint	_16					= 0x00010000u;
		public const	uint	_17					= 0x00020000u;
		public const	uint	_18					= 0x00040000u;
		public const	uint	_19					= 0x00080000u;
		public const	uint	_20					= 0x00100000u;
		public const	uint	_21					= 0x00200000u;
		public const	uint	_22					= 0x00400000u;
		public const	uint	_23					= 0x00800000u;
		public const	uint	_24					= 0x01000000u;
		public const	uint	_25					= 0x02000000u;
		public const	uint	_26					= 0x04000000u;
		public const	uint	_27					= 0x08000000u;
		public const	uint	_28					= 0x10000000u;
		public const	uint	_29					= 0x20000000u;
		public const	uint	_30					= 0x40000000u;
		public const	uint	_31					= 0x80000000u;
	};

	/// <summary>
	/// 目線アニメフラグ
	/// </summary>
	public struct NOTF {
		/// <summary>
		/// All 32 bits have names. The values use seven hex digits up to bit 27 and eight from bit
		/// 28 on; the digit count does not change the value.
		/// </summary>
		public const uint		DISP				= 0x0000001;		// [心情] ｷｬﾗｸﾀｰ情報.プレイヤーかマルチか
		public const uint		VISIBLE				= 0x0000002;		// [心象] 表示継続
		public const uint		DMG					= 0x0000004;		// [心象] ２段目以降をくらう

		public const uint		TDOWN				= 0x0000008;				// [心情] 
		public const uint		TDOWNGRAP			= 0x0000010;				// [心象] ダウン中のダメージをつかみで受ける。
		public const uint		HDMG				= 0x0000020;		// [心情] 強ダメージ中
		public const uint		MDMG				= 0x0000040;		// [心情] 中ダメージ中
		public const uint		LDMG				= 0x0000080;		// [心象] 弱ダメージ中

		public const uint		CHASE				= 0x0000100;		// [敵心象] 追撃中
		public const uint		GUARD				= 0x0000200;		// [敵心象] ガード状態
		public const uint		TDMG				= 0x0000400;		// [敵心象] ガード崩しから起きあがり

		public const uint		BODYTOUCH			= 0x0000800;		// [心情] 自分が体当たり中
		public const uint		PUSHBACK			= 0x0001000;		// [心情] ガード後の後退

		public const uint		KABE				= 0x0002000;		// [心象]右にいるか否か
		public const uint		ATTACK				= 0x0004000;		// [心情] 相手との距離がブーストポイント内

		public const uint		LEVER				= 0x0008000;		// [心象] パッドの押し方向
		public const uint		BUTTON				= 0x0010000;		// [心情] 中ダメージブースト有効
		public const uint		ACT					= 0x0020000;		// [心象] パッド入力による自立行動

		public const uint		MOVE				= 0x0040000;		// [敵心象] 移動状態にする
		public const uint		JUMP				= 0x0080000;		// [敵心象] ジャンプ状態にする
		public const uint		SPATK				= 0x0100000;		// [心情] ＦＯＲＡアニメーション(スペシャル攻撃)

		public const uint		PUSHBACK_NOCLEAR	= 0x0200000;		

		public const uint		DOWNESC				= 0x0400000;		// [心象] キャラクター情報.ダウンエスケープ動作中
		public const uint		UKEMI				= 0x0800000;		// [心象] キャラクター情報.受身動作中
		public const uint		KAMAE				= 0x1000000;		// [心象] キャラクター情報.限定構え動作中
		public const uint		DEFAULT				= 0x2000000;		// [心象] ｷｬﾗｸﾀｰ情報.通常状態
		public const uint		INVINCIBLE			= 0x4000000;		// [心象] ｷｬﾗｸﾀｰ情報.無敵状態
		public const uint		FALL				= 0x8000000;		// [心象] ｷｬﾗｸﾀｰ情報.落下状態
		public const uint		GUARDFRM			= 0x10000000;		// [心象] ｷｬﾗｸﾀｰ情報.ガード状態
		public const uint		COMBO				= 0x20000000;		// [心象] ｷｬﾗｸﾀｰ情報.コンボ時
		public const uint		CHASETAKEON			= 0x40000000;		// [心象] ｷｬﾗｸﾀｰ情報.追い打ち受付情報
		public const uint		TAKEON				= 0x80000000;		// [心象] ｷｬﾗｸﾀｰ情報.着地情報

		/// <summary>
		/// TDOWNALL = TDOWN | TDOWNGRAP | TDMG = 0x08 | 0x10 | 0x400 = 0x418.
		/// </summary>
		public const uint		TDOWNALL			= ((UInt32)	(
														(uint)ChrDefine.NOTF.TDOWN |
														(uint)ChrDefine.NOTF.TDOWNGRAP |
														(uint)ChrDefine.NOTF.TDMG ));

		/// <summary>
		/// ANMCLEAR ORs 26 of the 32 bits. It leaves out CHASE, LEVER, BUTTON, ACT,
		/// PUSHBACK_NOCLEAR and CHASETAKEON, so flags &amp; ~NOTF.ANMCLEAR keeps exactly those six.
		/// </summary>
		public const uint		ANMCLEAR			= ((UInt32)	(
														(uint)ChrDefine.NOTF.DISP |
														(uint)ChrDefine.NOTF.VISIBLE |
														(uint)ChrDefine.NOTF.DMG |
														(uint)ChrDefine.NOTF.TDOWN |
														(uint)ChrDefine.NOTF.TDOWNGRAP|
														(uint)ChrDefine.NOTF.HDMG |
														(uint)ChrDefine.NOTF.MDMG |
														(uint)ChrDefine.NOTF.LDMG |
														(uint)ChrDefine.NOTF.GUARD|
														(uint)ChrDefine.NOTF.TDMG |
														(uint)ChrDefine.NOTF.BODYTOUCH |
														(uint)ChrDefine.NOTF.PUSHBACK |
														(uint)ChrDefine.NOTF.KABE |
														(uint)ChrDefine.NOTF.ATTACK |
														(uint)ChrDefine.NOTF.MOVE |
														(uint)ChrDefine.NOTF.JUMP |
														(uint)ChrDefine.NOTF.SPATK |
														(uint)ChrDefine.NOTF.DOWNESC |
														(uint)ChrDefine.NOTF.UKEMI |
														(uint)ChrDefine.NOTF.KAMAE |
														(uint)ChrDefine.NOTF.DEFAULT|
														(uint)ChrDefine.NOTF.INVINCIBLE |
														(uint)ChrDefine.NOTF.FALL |
														(uint)ChrDefine.NOTF.GUARDFRM |
														(uint)ChrDefine.NOTF.COMBO |
														(uint)ChrDefine.NOTF.TAKEON ))	;
	}

	/// <summary>
	/// 目線アニメフラグ
	/// </summary>
	public struct NO2F {
		/// <summary>
		/// Every bit from 0 to 31 has a meaningful name except _28 and _31.
		/// </summary>
		public const uint FIX_Z				= ((uint)0x0000001);							// 進行方向固定Wake
		public const uint RESULT				= ((uint)0x0000002);							// バトル終了リザルト
		public const uint ENTRYEND			= ((uint)0x0000004);							// 起動待機終了
		public const uint SAMEINPUT			= ((uint)0x0000008);							// 同じボタンを強制で入力
		public const uint THROWNCHKSELF		= ((uint)0x0000010);							// 自分がスルーでも潰さない
		public const uint AERIALSPD			= ((uint)0x0000020);							// ２段の高さ設定
		public const uint CHAIN				= ((uint)0x0000040);							// 
		public const uint THROW_WALL_PUSH_SYNC	= ((uint)0x0000080);							// 投げヒット時壁際でのノックバックによる移動を相手の向きに影響させない（相手の向きを見てノックバックを変える）
		public const uint ADVGBACK			= ((uint)0x0000100);							// 強制前進/後退
		public const uint TDOWNDEAD			= ((uint)0x0000200);							// ダウン中死亡許可
		public const uint UNDERFLOOR			= ((uint)0x0000400);							// 地面の下でも表示
		public const uint DMGRECOVER			= ((uint)0x0000800);							//
		public const uint LOCKFINISH			= ((uint)0x0001000);							// 常時終了
		public const uint NOBONUS				= ((uint)0x0002000);							// 得点カウントなし
		public const uint FOOTTAKEON			= ((uint)0x0004000);							// 足を狙う
		public const uint THROWHITAFTER		= ((uint)0x0008000);							// ダメージ情報をヒットアニメ中に受け取る
		public const uint PADREVUPDATE		= ((uint)0x0010000);							// バトル時、相手の死亡により位置を修正する
		public const uint AIR_ACT_UNTIL_TAKEON=((uint)0x0020000);							// 着地するまで空中行動をキャンセルしない（COM制御用）
		public const uint LONG_TURN_UPDATE	= ((uint)0x0040000);							// 長い方角修正を行うか
		public const uint EXATKSTGGIMMICK		= ((uint)0x0080000);							// エクストラ武器ステージギミック
		public const uint YREV				= ((uint)0x0100000);							// Ｙ向き固定
		public const uint SHOTBODYTOUCH		= ((uint)0x0200000);							// 弾発射中体当たり
		public const uint EX_DMG				= ((uint)0x0400000);							// ＥＸ攻撃の当たり修正
		public const uint UPDATEJOINT			= ((uint)0x0800000);							// 腰の動きを修正
		public const uint UPDATECHAIN			= ((uint)0x1000000);							//
		public const uint DISTLIMITMOVE		= ((uint)0x2000000);							// 自動移動距離制限監視
		public const uint AIRATKDMG			= ((uint)0x4000000);							// 空中でDMGをくらうとダウン
		public const uint EX_BODYTOUCH		= ((uint)0x8000000);							// ＥＸ攻撃の体当たり
		public const uint _28					= ((uint)0x10000000);							
		public const uint TURN					= ((uint)0x20000000);							//取っ組み攻撃 操作キャラの向き修正
		public const uint SIT					= ((uint)0x40000000);							//アニメーションチェックＸＹ補正
		public const uint _31					= ((uint)0x80000000);							// 

		/// <summary>
		/// A literal rather than an OR of the names above, so it does not follow a named bit that
		/// moves.
		/// </summary>
		public const uint	ANMCLEAR			= ((uint)0x63ADCCFF);
	}

	/// <summary>
	/// 目線アニメフラグ
	/// </summary>
	public struct ET2F {
		/// <summary>
		/// Every bit has a meaningful name except _13, _14 and _19.
		/// </summary>
		public const uint AERIALCHASE		= ((uint)0x0000001);							// ／／空中攻撃実施不可
		public const uint ABSCANCELACT		= ((uint)0x0000002);							// ／／キャンセルから自立行動
		public const uint LOOKER				= ((uint)0x0000004);							// ／／キャラクター情報.主視点中
		public const uint THROWORDER			= ((uint)0x0000008);							// ／／キャラクター情報.投げ予約済み

		public const uint ENABLEASSIST		= ((uint)0x0000010);							// キャラクター情報.アシスト可能
		public const uint DMGRECOVER			= ((uint)0x0000020);							// 
		public const uint STIFFKEEP			= ((uint)0x0000040);							// 
		public const uint STIFFENDSTAND		= ((uint)0x0000080);							// スタン解除後立ちやられモーション突入
		public const uint ATTACKGAMEPARAMETER	= ((uint)0x0000100);							// アタック情報をアタック配列から取得する
		public const uint WALLSTICK			= ((uint)0x0000200);							// 壁に張り付き
		public const uint THROWHEIGHT			= ((uint)0x0000400);							// 敵が空中にいるときの投げ間合い判定を広くする
		public const uint NOUPDATEHITSLOW		= ((uint)0x0000800);							// ヒットチャージ時に相手を遅くしない

		public const uint GUARDCLASH			= ((uint)0x0001000);							// ガード側ガードクラッシュ
		public const uint _13					= ((uint)0x0002000);							// 
		public const uint _14					= ((uint)0x0004000);							// 

		public const uint THROWDMGFRM		= ((uint)0x0008000);							//
		public const uint STUNCONTINUE		= ((uint)0x0010000);							// Ｘ（Ｒ）ボタン押しスタン
		public const uint SPSTUNORDER			= ((uint)0x0020000);							// スペシャルスタン中

		public const uint KENGEKIDAMAGE		= ((uint)0x0040000);							// エネミー格闘用チェック（ダメージ）

		public const uint _19					= ((uint)0x0080000);							// 
		public const uint JOINCUTINCHILD		= ((uint)0x0100000);							// 合体カットインキャラ
		public const uint METEORHIT			= ((uint)0x0200000);							// メテオヒット中
		public const uint NOACTIVEALLOPTION	= ((uint)0x0400000);							// キャラクター情報.通常活動に干渉しない
		public const uint AERIALCONTINUE		= ((uint)0x0800000);							// キャラクター情報.追い打ち中にも継続

		public const uint THROUGHJUMP			= ((uint)0x1000000);							// ジャンプ加点

		public const uint KENGEKICANCELLICENSE= ((uint)0x2000000);							// ＥＮ格闘キャンセル

		public const uint UKEMI_RECOVER		= ((uint)0x4000000);							// 受身時リカバーを使用しない

		public const uint REVERSALACCEPT		= ((uint)0x8000000);							// 着地後にダッシュキャンセルを受け付ける

		public const uint NORMALCANCEL		= ((uint)0x10000000);							// 通常キャンセル
		public const uint JUMPCANCEL			= ((uint)0x20000000);							// ジャンプキャンセル
		public const uint ESCAPECANCEL		= ((uint)0x40000000);							// エスケープキャンセル

		public const uint AIM					= ((uint)0x80000000);							//狙い目フラグ

		/// <summary>
		/// ANMCLEAR ORs thirteen named bits. LOOKER, THROWORDER, DMGRECOVER, STIFFKEEP, the other
		/// names not listed, and the numbered bits all survive flags &amp; ~ET2F.ANMCLEAR. Because
		/// the mask is built from names, it follows them if they move.
		/// </summary>
		public const uint ANMCLEAR			= ((uint)(
													ChrDefine.ET2F.AERIALCHASE	|			// ／／空中攻撃実施不可
													ChrDefine.ET2F.ABSCANCELACT	|			// ／／キャンセルから自立行動
													ChrDefine.ET2F.ENABLEASSIST	|
													ChrDefine.ET2F.STIFFENDSTAND	|
													ChrDefine.ET2F.ATTACKGAMEPARAMETER	|
													ChrDefine.ET2F.WALLSTICK	|
													ChrDefine.ET2F.KENGEKIDAMAGE	|
													ChrDefine.ET2F.NOACTIVEALLOPTION	|
													ChrDefine.ET2F.KENGEKICANCELLICENSE	|	// ＥＮ格闘キャンセル
													ChrDefine.ET2F.REVERSALACCEPT	|
													ChrDefine.ET2F.NORMALCANCEL	|
													ChrDefine.ET2F.JUMPCANCEL	|
													ChrDefine.ET2F.ESCAPECANCEL
													));	
	};

	// フラグの別名: 同じフラグは ChrDefine.ANMF などの値を指す
	public const uint ANMF_GETUP_MOTION = 0x00000400u;
	/// <summary>
	/// Same value as ANMF_GETUP_MOTION (0x00000400), which is also the value of ANMF.LOW, so a test
	/// against either name checks the same bit.
	/// </summary>
	public const uint ANMF_INVINCIBLE_MOTION = 0x00000400u;
	/// <summary>
	/// Members that name an ANMF constant follow it; the rest are literals. AIR and JUMP_LAND are
	/// both 0x01000000, and LANDA and JUMP_DOWN are both 0x00800000, so each pair tests one bit.
	/// </summary>
	public class eANM
	{
		public const uint STAND = ChrDefine.ANMF.STAND;
		public const uint SQUAT = ChrDefine.ANMF.SIT;
		public const uint AIR = 0x01000000u;
		public const uint LAND = 0x00000010u;
		public const uint LANDA = 0x00800000u;
		public const uint JUMP_UP = 0x04000000u;
		public const uint UKEMI_UP = 0x00008000u;
		public const uint JUMP_DOWN = 0x00800000u;
		public const uint JUMP_LAND = 0x01000000u;
		public const uint CRCH = 0x08000000u;
		/// <summary>
		/// GUARD_NO names ANMF.GUARD, the same value eANIM.GUARD_ON takes.
		/// </summary>
		public const uint GUARD_NO = ChrDefine.ANMF.GUARD;
	}
	/// <summary>
	/// JUMP, DASH, ATK, GUARD_ON, DOWN and UKEMI follow the ANMF constants they name. HD_EXA and
	/// DOWN_ID_END are literals, and DOWN_ID_END has the same value as ANMF.TURN.
	/// </summary>
	public class eANIM
	{
		public const uint JUMP = ChrDefine.ANMF.JUMP;
		public const uint DASH = ChrDefine.ANMF.DASH;
		public const uint ATK = ChrDefine.ANMF.ATTACK;
		public const uint GUARD_ON = ChrDefine.ANMF.GUARD;
		public const uint HD_EXA = 0x00008000u;
		public const uint DOWN = ChrDefine.ANMF.DOWN;
		public const uint DOWN_ID_END = 0x08000000u;
		public const uint UKEMI = ChrDefine.ANMF.UKEMI;
	}
	/// <summary>
	/// DAMAGE and GUARD follow PRGF; the rest are literals. BOOSTUP and RAPID_CANCEL are both
	/// 0x00000400, the value of PRGF.GUARDCRASH, and GRAVITY has the value of PRGF.DIRREV.
	/// </summary>
	public class ePRG
	{
		public const uint DAMAGE = ChrDefine.PRGF.DAMAGE;
		public const uint GUARD = ChrDefine.PRGF.GUARD;
		public const uint BOOSTUP = 0x00000400u;
		public const uint BURST_HARD = 0x02000000u;
		public const uint DASH = 0x00001000u;
		public const uint GRAVITY = 0x80000000u;
		public const uint RAPID_CANCEL = 0x00000400u;
		public const uint SENSE = 0x00010000u;
		public const uint BURST = 0x01000000u;
		public const uint JUMP = 0x20000000u;
	}
	/// <summary>
	/// MYHIT is a literal equal to PRGF.DOUBLEJUMPYET (0x20000000); the other three follow PRGF
	/// constants.
	/// </summary>
	public class ePROGRESS
	{
		public const uint FLOAT = ChrDefine.PRGF.FLOAT;
		public const uint ATTACK_HIT = ChrDefine.PRGF.HIT;
		public const uint FALL = ChrDefine.PRGF.FALL;
		public const uint MYHIT = 0x20000000u;
	}
	/// <summary>
	/// ALL_DAMAGE is a literal with the value of NOTF.BUTTON; the rest follow NOTF constants.
	/// </summary>
	public class eNOT
	{
		public const uint NO_DAMAGE = ChrDefine.NOTF.DMG;
		public const uint NO_HIGH = ChrDefine.NOTF.HDMG;
		public const uint NO_MID = ChrDefine.NOTF.MDMG;
		public const uint NO_LOW = ChrDefine.NOTF.LDMG;
		public const uint NO_ATTACK = ChrDefine.NOTF.ATTACK;
		public const uint ALL_DAMAGE = 0x00010000u;
	}
	/// <summary>
	/// C# names are case-sensitive, so An2F is a separate type from the AN2F struct, as are DmgF,
	/// EtcF, No2F, NotF, Et2F, Pr2F and EnemyF from their upper-case counterparts.
	/// </summary>
	public class An2F
	{
		public const uint ANM_CRASH = 0x00000080u;
		public const uint HELL_INSTALL_DAMAGE = 0x00000200u;
	}
	public class Anm_FLAG
	{
		public const uint CHR_CHANGE_LOG_OUT = 0x00000200u;
	}
	public class Chr_FLAG
	{
		public const uint LOG_OUT = 0x00020000u;
	}
	/// <summary>
	/// Separate from the DMGF struct. DMF_KEEP_TUITATU (0x01), DMF_NO_DOWNTOWN (0x04) and DMF_VIRUS
	/// (0x08) have the values of DMGF.SHOT, DMGF.COUNTER and DMGF.DOWN.
	/// </summary>
	public class DmgF
	{
		public const uint DMF_KEEP_TUITATU = 0x00000001u;
		public const uint DMF_NO_DOWNTOWN = 0x00000004u;
		public const uint DMF_VIRUS = 0x00000008u;
	}
	public class ECND_ENEMY
	{
		/// <summary>
		/// ENEMY_FLAG_MID_ZAKO and ENEMY_FLAG_RARE follow ENEMYF bits, while ENEMY_FLAG_DEATH is
		/// the literal 0x08, the value of ENEMYF._03.
		/// </summary>
		public const uint ENEMY_FLAG_MID_ZAKO = ChrDefine.ENEMYF.STRONG;
		public const uint ENEMY_FLAG_RARE = ChrDefine.ENEMYF.RARE;
		public const uint ENEMY_FLAG_DEATH = 0x00000008u;
	}
	public class ECOND_STS
	{
		public const uint CHARACTER_FLAG_DEAD = ChrDefine.CHRF.DEAD;
		/// <summary>
		/// ROLLING is the literal 0x00040000, the value of CHRF.SUPPORT.
		/// </summary>
		public const uint CHARACTER_FLAG_ROLLING = 0x00040000u;
	}
	public class EnemyF
	{
		public const uint BOSS = ChrDefine.ENEMYF.BOSS;
		public const uint MIDDLE = ChrDefine.ENEMYF.STRONG;
		/// <summary>
		/// SMALL is the literal 0x20, the value of ENEMYF._05; BOSS and MIDDLE follow ENEMYF.
		/// </summary>
		public const uint SMALL = 0x00000020u;
	}
	public class EtcF
	{
		/// <summary>
		/// The literal 0x1000, the value of ETCF.TAKEONFRAME.
		/// </summary>
		public const uint NC_NOPOS_Y = 0x00001000u;
	}
	public class No2F
	{
		/// <summary>
		/// ZANZOU_BEHIT has the value of NO2F.UNDERFLOOR (0x400), and NG_GRAB_ESCAPE that of
		/// NO2F.DMGRECOVER (0x800).
		/// </summary>
		public const uint ZANZOU_BEHIT = 0x00000400u;
		public const uint NG_GRAB_ESCAPE = 0x00000800u;
	}
	public class NotF
	{
		/// <summary>
		/// All literals: MUTEKI_XX has the value of NOTF.ACT, DOWNTOWN_XX that of NOTF.MOVE, and
		/// FUNSANCHU that of NOTF.GUARDFRM.
		/// </summary>
		public const uint MUTEKI_XX = 0x00020000u;
		public const uint DOWNTOWN_XX = 0x00040000u;
		public const uint FUNSANCHU = 0x10000000u;
	}
	public class eAN2
	{
		public const uint JUST = ChrDefine.AN2F.JUSTGUARD;
		/// <summary>
		/// ATK is the literal 0x400, the value of AN2F._10; JUST follows AN2F.JUSTGUARD.
		/// </summary>
		public const uint ATK = 0x00000400u;
	}
	public class eANMFLAG
	{
		public const uint KENKI_DISABLE = 0x00000010u;
	}
	public class eAblF
	{
		/// <summary>
		/// NOBLOCK3 is the literal 0x04, the value of ABLF.GAUGERECOVER; NOJUMP follows ABLF.NJUMP.
		/// </summary>
		public const uint NOBLOCK3 = 0x00000004u;
		public const uint NOJUMP = ChrDefine.ABLF.NJUMP;
	}
	public class eAnimSituation
	{
		public const uint NO_ITEMGET = 0x00000200u;
		public const uint BARRIER = 0x00010000u;
	}
	public class eAnmFlag
	{
		/// <summary>
		/// The literal 0x8000, the value of ANMF.AGUARDH.
		/// </summary>
		public const uint SKILLPLAY = 0x00008000u;
	}
	public class eCHARACTER
	{
		/// <summary>
		/// TEMP (0x40) and DEBUG_STOP (0x80000) have the values of CHRF.ONLYSELF and
		/// CHRF.DEADORDER.
		/// </summary>
		public const uint TEMP = 0x00000040u;
		public const uint DEBUG_STOP = 0x00080000u;
	}
	public class eCHR
	{
		public const uint REQ_FRAME_RESET = 0x00000100u;
		/// <summary>
		/// PLAYER follows CHRF.PLAYABLE, while REQ_FRAME_RESET is the literal 0x100, the value of
		/// CHRF.SETUP.
		/// </summary>
		public const uint PLAYER = ChrDefine.CHRF.PLAYABLE;
	}
	public class eChrF
	{
		/// <summary>
		/// The literal 0x100000, the value of CHRF.DEADPASS2.
		/// </summary>
		public const uint IS_PASSIVE_ABILITY_DECIDE = 0x00100000u;
	}
	public class eChrFlag
	{
		/// <summary>
		/// DEATH follows CHRF.DEAD; ESCAPE (0x400) and CLOSS (0x400000) are literals with the
		/// values of CHRF.RESUME and CHRF.DMGDEADEXEC.
		/// </summary>
		public const uint DEATH = ChrDefine.CHRF.DEAD;
		public const uint ESCAPE = 0x00000400u;
		public const uint CLOSS = 0x00400000u;
	}
	public class eDMG
	{
		/// <summary>
		/// DMG_GUARD (0x80) and IGNORE (0x10000) have the values of DMGF.FINISH and
		/// DMGF.NOTHROWESC.
		/// </summary>
		public const uint DMG_GUARD = 0x00000080u;
		public const uint IGNORE = 0x00010000u;
	}
	public class eETC
	{
		public const uint ATEMI = 0x00000020u;
		/// <summary>
		/// HELLFLOOR follows ETCF.HELL_FLOOR, while ATEMI is the literal 0x20, the value of
		/// ETCF.CANCEL.
		/// </summary>
		public const uint HELLFLOOR = ChrDefine.ETCF.HELL_FLOOR;
	}
	public class eEnemy
	{
		public const uint BOSS = ChrDefine.ENEMYF.BOSS;
		public const uint LEADER = 0x00000010u;
	}
	public class eFLAG
	{
		/// <summary>
		/// Four literals in consecutive bits, 23 through 26.
		/// </summary>
		public const uint DEATH_NG = 0x00800000u;
		public const uint DEATH_END_NG = 0x01000000u;
		public const uint NO_COM_MAX = 0x02000000u;
		public const uint ADV = 0x04000000u;
	}
	public class eNO2
	{
		/// <summary>
		/// NO_ATK (0x2000) and NO_DAMAGE_RING (0x4000) have the values of NO2F.NOBONUS and
		/// NO2F.FOOTTAKEON.
		/// </summary>
		public const uint NO_ATK = 0x00002000u;
		public const uint NO_DAMAGE_RING = 0x00004000u;
	}
	public class ePR2
	{
		public const uint SOUSAI = ChrDefine.PR2F.SOUSAI;
		/// <summary>
		/// NO_HITSTOP is the literal 0x40, the value of PR2F._06; SOUSAI follows PR2F.SOUSAI.
		/// </summary>
		public const uint NO_HITSTOP = 0x00000040u;
	}
	public class ePRG_UPDATE_ANMF
	{
		public const uint FORCE = 0x00000400u;
		public const uint HITACT = 0x80000000u;
	}
	public class AnimF
	{
		/// <summary>
		/// SPGUARD and SPARMOR are both 0x04000000, so they test one bit; STUN follows ANMF.STIFF,
		/// and the rest are literals.
		/// </summary>
		public const uint FALL = 0x00002000u;
		public const uint AIR_FALL = 0x00010000u;
		public const uint SPGUARD = 0x04000000u;
		public const uint D_THROW_BACK = 0x00400000u;
		public const uint D_IAIGIRI_BACK = 0x00800000u;
		public const uint D_NTDOWN = 0x01000000u;
		public const uint FORCED = 0x08000000u;
		public const uint SPARMOR = 0x04000000u;
		public const uint STUN = ChrDefine.ANMF.STIFF;
	}
	public class Et2F
	{
		/// <summary>
		/// All literals; STUN_EFFECT has the value of ET2F.JOINCUTINCHILD (0x00100000).
		/// </summary>
		public const uint NO_STUNCHARGE_DOWN = 0x00000010u;
		public const uint STUN_EFFECT = 0x00100000u;
		public const uint STUN_HIT_FADEOUT = 0x00400000u;
		public const uint IS_KANO_DAMAGE = 0x00800000u;
		public const uint ATTACHED_START = 0x01000000u;
		public const uint CUSTOM_IN_MODULE = 0x04000000u;
	}
	public class Pr2F
	{
		/// <summary>
		/// The literal 0x80, the value of PR2F._07.
		/// </summary>
		public const uint TIME_HIT_BONUS = 0x00000080u;
	}
	// 着地の指定(mAnmNoTakeon): 負の値は eTAKEON
	public enum eTAKEON_TYPE
	{
		/// <summary>
		/// FALL is -1 and FORCE is -3, taken from eTAKEON.DEFAULT and eTAKEON.FLOATOFF, so a cast
		/// between the two enums keeps the value.
		/// </summary>
		FALL = eTAKEON.DEFAULT,
		FORCE = eTAKEON.FLOATOFF,
	}
	/// <summary>
	/// TAKEON_JUMPFALL is -1 and TAKEON_CONTINUE is -2 as plain ints, so they compare with an int
	/// landing value without a cast.
	/// </summary>
	public const int TAKEON_JUMPFALL = (int)eTAKEON.DEFAULT;
	public const int TAKEON_CONTINUE = (int)eTAKEON.NONE;

	// バフアイコンの分類
	public enum eSTATUS
	{
		/// <summary>
		/// NONE is -1, which leaves UP at 0 as the value of an unset eSTATUS.
		/// </summary>
		NONE = -1,
		UP,
		DOWN,
	}

	// 状態異常
	public enum eAILMENT
	{
		/// <summary>
		/// PARALYSIS is 0, so default(eAILMENT), and any unset eAILMENT field, reads as PARALYSIS.
		/// </summary>
		PARALYSIS = 0,
	}
}
