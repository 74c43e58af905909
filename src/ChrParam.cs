/*
 * Declares a per-character tuning component and the serializable data classes for attacks, input
 * commands, animations, projectiles, buffs, effects and collisions. Unity fills the component's
 * public fields and nested classes from saved data, and other systems read them; the code here
 * stores values, copies them and runs a few checks. Copy routines named Set, or constructors
 * taking another instance, rebuild some nested lists and share others, so ownership differs from
 * class to class. CommandCondition tests a caller's bit field and rates against its own switches
 * and limits, and AirPlayCount tests a running total against a game-wide limit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A MonoBehaviour whose public fields Unity saves with the prefab or scene. Each initializer here
/// is only the value a newly added component starts with: saved data overrides it, and editing an
/// initializer leaves existing characters unchanged. Header and Tooltip attributes only change how
/// fields appear in the Inspector.
/// </summary>
public class ChrParam : MonoBehaviour
{
	[Header( "キャラクター属性" )]
	public ChrDefine.eMaterial	ChracterMaterial;		// キャラクター属性

	[Header( "ガードゲージ関連" )]
	public GuardGaugeParams			mGuardGaugeParam;

	[Header( "ゲージ関連" )]
	public GaugeParams				mGaugeParam;


	[Header( "チャージ関連" )]
	public ChargeParams				mChargeParam;


	[Header( "ダメージ/押し合い/投げられ判定関連" )]
	public MyCollisions				mCollisions;

	[Header( "ガードタイプ" )]
	public ChrDefine.eGUARDTYPE			mGuardType;			// ガードタイプ

	[Header( "空中受身タイプ" )]
	public ChrDefine.eAIRUKEMITYPE		mAirUkemiType;		// 空中受身タイプ

	[Header( "起き上がりタイプ" )]
	public ChrDefine.eAIRUKEMITYPE		mWakeupType;		// 起き上がりタイプ

	[Header( "受け身タイプ" )]
	public ChrDefine.eDOWNESCTYPE		mDownEscType;		// 受け身タイプ

	// 歩き関連
	[Header( "移動関連" )]
	public MoveParams		mWalkParam;
	/// <summary>
	/// The Long fields repeat the near-range movement settings as independent values, so tuning one
	/// member of a near/far pair never changes the other.
	/// </summary>
	public MoveParams		mLongWalkParam;			// 遠距離用の入力用
	public MoveParams		mBackWalkParam;			// 遠ざかる移動設定（ガード時など）
	public MoveParams		mLongBackWalkParam;		// 遠ざかる移動設定（ガード時など）,遠距離用

	// ジャンプ関連
	[Header ("ジャンプ関連")]
	public JumpParams		mJumpParam;


	// 回避(前ステップ)
	public AnimParam		mEscapeAnim;

	// ダッシュ(前ダッシュ)
	public AnimParam		mDashAnim;

	// バックダッシュ
	public AnimParam		mBackDashAnim;

	// 空中ダッシュ(下がる)
	public AnimParam		mAirDashAnim;

	// 空中バックダッシュ
	public AnimParam		mAirBackDashAnim;

	// バックハネ受身の設定
	public float		mBackHaneUkemiSpd;			// 移動量
	/// <summary>
	/// Speed and acceleration pair for the back bounce recovery; neither has an initializer, so
	/// both start at 0 on a new component.
	/// </summary>
	public float		mBackHaneUkemiAcl;			// 加速度


	// 遠距離用1
	public AnimParam		mLongDashAnim;
	public AnimParam		mLongBackDashAnim;
	public AnimParam		mLongAirDashAnim;
	public AnimParam		mLongAirBackDashAnim;

	// ヨガリ時間
	public float		mDeadAirTimeOfs;			// 基本滞空時間に対する加算量

	// 崖用
	[Header( "崖用" )]
	public CliffWork.Anchor	mAnchor;				// 壁掴みの時に使用

	public float		mGuardKezuriRate;


	/// <summary>
	/// Upper limits per ammunition tier; ShotParam.bulletCost_W, _M and _S further down give
	/// per-shot costs in the same three tiers.
	/// </summary>
	public int		PossesionBullets_W;			// 飛び道具の最大所持数（弱弾）
	public int		PossesionBullets_M;			// 飛び道具の最大所持数（中弾）
	public int		PossesionBullets_S;			// 飛び道具の最大所持数（強弾）


	// コンボカウント
	public int		ChainGround;			// 地上コンボカウント
	/// <summary>
	/// Plain counters with no initializer, so they start at 0; they are public and serialized, so a
	/// value saved in the Inspector becomes their starting value.
	/// </summary>
	public int		ChainAir;				// 空中コンボカウント

	// 汎用カウント
	public int		GeneralI;				// 汎用カウント


	/// <summary>
	/// Default 10000. mIncreaseSkillRate further down is a fraction of the whole life, so at this
	/// default one hundredth of it is 100 points.
	/// </summary>
	[Header("ライフ最大値")]
	public int		mMaxLife = 10000;			// ライフ最大値

	/// <summary>
	/// AttackPower and DefensePower are floats while mMaxLife is an int, so any formula that mixes
	/// them promotes the life value to float.
	/// </summary>
	[Header("キャラクター攻撃力")]
	public float			AttackPower = 1000;			// キャラクター攻撃力

	[Header("キャラクター守備力")]
	public float			DefensePower = 500;			// キャラクター守備力

	/// <summary>
	/// Uses the same 0.1 default as AtkParamList.CriticalRate further down; the two are separate
	/// fields, one per character and one per attack.
	/// </summary>
	[Header("キャラクタークリティカル率")]
	public float			CriticalRate = 0.1f;			// クリティカル率

	[Header("スキルゲージ最大値")]
	public int		mMaxSkillPoint = 100;			// スキルゲージ

	/// <summary>
	/// Stored as a fraction: 0.01 times the 10000 default life is 100, which matches the default of
	/// mMaxSkillPoint.
	/// </summary>
	public float		mIncreaseSkillRate = 0.01f;		// スキルゲージ上昇値（総ライフの1%）

	/// <summary>
	/// Per its header this is in seconds, while mKenkiCoolTimeRate below is labelled as a rate, so
	/// the two defaults of 10 are not in the same unit.
	/// </summary>
	[Header("剣気解放制限時間（秒）")]
	public float	mKenkiTimer = 10f;				// 剣気制限時間（秒）
	[Header("剣気解放クール時間（RATE）")]
	public float	mKenkiCoolTimeRate = 10f;		// 剣気クール時間（RATE）

	//----------カメラ用設定----------
	[Header("カメラパス")]
	public string		mCameraName = string.Empty;

	// 回避カメラ
	public float		mEscapeMoveMotFrame	= 8;			// 回避移動の為のフレーム数
	/// <summary>
	/// Start and end both default to -1, a value no real frame count reaches, so a character that
	/// never sets them keeps a pair that lies outside any animation.
	/// </summary>
	public float		mEscapeInvisibleFrameS	= -1;		// カメラ透明開始フレーム
	public float		mEscapeInvisibleFrameE	= -1;		// カメラ透明終了フレーム

	// 攻撃最低ダメージ
	public float		mMinDamageEx		= 1;			// 必殺
	/// <summary>
	/// One floor per attack class, each defaulting to 1; they are floats, so fractional floors can
	/// be stored.
	/// </summary>
	public float		mMinDamageSp		= 1;			// 特殊
	public float		mMinDamage		= 1;			// 通常

	// ガンガン戦法用
	public float		mFightModeLongChangeFrame	= 20;			// 通常攻撃が終わりそのフレームが経っても入力されない時の戻り用の遠距離用攻撃（-1は攻撃後自動的に戻らない）
	public float		mFightModeShortChangeFrame	= 20;			// 遠距離用の攻撃が終わりそのフレームが経っても入力されない時の戻り用の近距離用の攻撃（-1は攻撃後自動的に戻らない）

	// 空中ダメージに関して
	public float		mFlyFSpd			= 10;			// 浮かせ時の
	public float		mFlyYSpd			= -1;			// 浮かせ時の
	public float		mAirUkemiYSpd		= 4f;		// 空中受け身の速度
	/// <summary>
	/// Paired with mAirUkemiYSpd 4. If the acceleration is added to the speed once per frame, 4
	/// drops to 0.08 after four frames and turns negative on the fifth.
	/// </summary>
	public float		mAirUkemiYAcl		= -0.98f;	// 空中受け身の加速
	public float		mUkemiFrontFSpd		= 5;			// 受け身時の速度
	/// <summary>
	/// Front and back ground recovery share the same defaults, speed 5 and acceleration -0.1, so at
	/// one step per frame the speed would reach 0 after 50 frames.
	/// </summary>
	public float		mUkemiFrontFAcl		= -0.1f;		// 受け身時の加速
	public float		mUkemiBackFSpd		= 5;			// 受け身時の速度
	public float		mUkemiBackFAcl		= -0.1f;		// 受け身時の加速

	// 空中ダメージに関して(空中前受け身)
	public float		mAirFrontUkemiYSpd	= 4;			// Ｙ方向速度
	public float		mAirFrontUkemiYAcl	= -0.98f;	// Ｙ方向加速
	/// <summary>
	/// Forward speed 40 with -10 acceleration gives 30, 20, 10 and then 0 at one step per frame, so
	/// the forward push is spent after four frames.
	/// </summary>
	public float		mAirFrontUkemiFSpd	= 40;			// Ｆ方向速度
	public float		mAirFrontUkemiFAcl	= -10;			// Ｆ方向加速

	// 空中ダメージに関して(空中後受け身)
	public float		mAirBackUkemiYSpd	= 4f;		// Ｙ方向速度
	public float		mAirBackUkemiYAcl	= -0.98f;	// Ｙ方向加速
	/// <summary>
	/// The back variant mirrors the front one with opposite signs at a smaller scale: -20 rising by
	/// 5 per step reaches 0 after four steps, the same count as the front pair.
	/// </summary>
	public float		mAirBackUkemiFSpd	= -20;			// Ｆ方向速度
	public float		mAirBackUkemiFAcl	= 5;			// Ｆ方向加速

	// 起き上がり用
	public float		mFrontWakeupSpd = 10;			// 移動（原則ピッタリ15cmにしたい）
	/// <summary>
	/// Front speed 10 with acceleration -1 and back speed -10 with +1 mirror each other; at one
	/// step per frame each one stops after ten frames.
	/// </summary>
	public float		mFrontWakeupAcl = -1f;		// 移動加速度
	public float		mBackWakeupSpd	= -10;			// 移動（原則ピッタリ15cmにしたい）
	public float		mBackWakeupAcl  = 1f;		// 移動加速度

	// ガード中
	public float		mSlowWalkSpd = 2f;							// 移動（ガード時移動低下）
	public float		mSlowWalkSideSpd = 2f;						// 移動（ガード時移動低下：横）

	/// <summary>
	/// The no-attack and no-jump windows below all default to 4 and come in plain/cancel pairs for
	/// each dash kind, so a dash entered through a cancel can be tuned apart from a plain one.
	/// </summary>
	public float		mDashNoAttackFrame = 4f;					// 前ダッシュ攻撃無効フレーム
	public float		mCancelDashNoAttackFrame = 4f;				// 前ダッシュキャンセル攻撃無効フレーム
	public float		mBackDashNoAttackFrame = 4f;				// バックダッシュ攻撃無効フレーム
	public float		mCancelBackDashNoAttackFrame = 4f;			// バックダッシュ攻撃無効フレーム

	public float		mDashNoJumpFrame = 4f;						// 前ダッシュジャンプ無効フレーム
	public float		mCancelDashNoJumpFrame = 4f;				// 前ダッシュキャンセルジャンプ無効フレーム
	public float		mBackDashNoJumpFrame = 4f;					// バックダッシュジャンプ無効フレーム
	public float		mCancelBackDashNoJumpFrame = 4f;			// バックダッシュキャンセルジャンプ無効フレーム

	/// <summary>
	/// An int count, unlike the float frame values around it; AtkCondition.AirPlayCount and the
	/// AirPlayCount class further down track air actions with float amounts instead.
	/// </summary>
	public int			mAirDashMax = 1;							// 空中ダッシュ最大回数
	public float		mAirDashLoopMotFrame = 8f;					// 空中ダッシュモーションループフレーム
	public float		mAirDashNoAttackFrame = 4f;					// 前空中ダッシュ攻撃無効フレーム
	public float		mCancelAirDashNoAttackFrame = 4f;			// 前空中ダッシュキャンセル攻撃無効フレーム
	public float		mBackAirDashNoAttackFrame = 4f;				// 後空中ダッシュ攻撃無効フレーム
	public float		mCancelBackAirDashNoAttackFrame = 4f;		// 後空中ダッシュキャンセル攻撃無効フレーム
	/// <summary>
	/// Start 9 and end 30 give a 21-frame movement window for each direction at the defaults.
	/// </summary>
	public float		mUkemiFrontMoveStartFrame = 9;				// 前受け身移動開始フレーム
	public float		mUkemiFrontMoveEndFrame = 30;				// 前受け身移動終了フレーム
	public float		mUkemiBackMoveStartFrame = 9;				// 後受け身移動開始フレーム
	public float		mUkemiBackMoveEndFrame = 30;				// 後受け身移動終了フレーム




	// 遠距離用

	// 空中ダメージに関して
	public float		mLongFlyFSpd			= 10;			// 浮かせ時の
	/// <summary>
	/// Everything from here to mLongCancelBackAirDashNoAttackFrame repeats the air damage,
	/// recovery, wake-up and dash settings above under a Long prefix with the same defaults, so the
	/// far-range copy starts identical and changes only when edited.
	/// </summary>
	public float		mLongFlyYSpd			= -1;			// 浮かせ時の
	public float		mLongAirUkemiYSpd		= 4f;		// 空中受け身の速度
	public float		mLongAirUkemiYAcl		= -0.98f;	// 空中受け身の加速
	public float		mLongUkemiFrontFSpd		= 5;			// 受け身時の速度
	public float		mLongUkemiFrontFAcl		= -0.1f;		// 受け身時の加速
	public float		mLongUkemiBackFSpd		= 5;			// 受け身時の速度
	public float		mLongUkemiBackFAcl		= -0.1f;		// 受け身時の加速

	// 空中ダメージに関して(空中前受け身)
	public float		mLongAirFrontUkemiYSpd	= 4;			// Ｙ方向速度
	public float		mLongAirFrontUkemiYAcl	= -0.98f;	// Ｙ方向加速
	public float		mLongAirFrontUkemiFSpd	= 40;			// Ｆ方向速度
	public float		mLongAirFrontUkemiFAcl	= -10;			// Ｆ方向加速

	// 空中ダメージに関して(空中後受け身)
	public float		mLongAirBackUkemiYSpd	= 4f;		// Ｙ方向速度
	public float		mLongAirBackUkemiYAcl	= -0.98f;	// Ｙ方向加速
	public float		mLongAirBackUkemiFSpd	= -20;			// Ｆ方向速度
	public float		mLongAirBackUkemiFAcl	= 5;			// Ｆ方向加速

	// 起き上がり用
	public float		mLongFrontWakeupSpd		= 10;			// 移動（原則ピッタリ15cmにしたい）
	public float		mLongFrontWakeupAcl		= -1f;		// 移動加速度
	public float		mLongBackWakeupSpd		= -10;			// 移動（原則ピッタリ15cmにしたい）
	public float		mLongBackWakeupAcl		= 1f;		// 移動加速度


	public float		mLongDashNoAttackFrame = 4f;					// 前ダッシュ攻撃無効フレーム
	public float		mLongCancelDashNoAttackFrame = 4f;				// 前ダッシュキャンセル攻撃無効フレーム
	public float		mLongBackDashNoAttackFrame = 4f;				// バックダッシュ攻撃無効フレーム
	public float		mLongCancelBackDashNoAttackFrame = 4f;			// バックダッシュ攻撃無効フレーム

	public float		mLongDashNoJumpFrame = 4f;						// 前ダッシュジャンプ無効フレーム
	public float		mLongCancelDashNoJumpFrame = 4f;				// 前ダッシュキャンセルジャンプ無効フレーム
	public float		mLongBackDashNoJumpFrame = 4f;					// バックダッシュジャンプ無効フレーム
	public float		mLongCancelBackDashNoJumpFrame = 4f;			// バックダッシュキャンセルジャンプ無効フレーム

	public int			mLongAirDashMax = 1;							// 空中ダッシュ最大回数
	public float		mLongAirDashLoopMotFrame = 8f;					// 空中ダッシュモーションループフレーム
	public float		mLongAirDashNoAttackFrame = 4f;					// 前空中ダッシュ攻撃無効フレーム
	public float		mLongCancelAirDashNoAttackFrame = 4f;			// 前空中ダッシュキャンセル攻撃無効フレーム
	public float		mLongBackAirDashNoAttackFrame = 4f;				// 後空中ダッシュ攻撃無効フレーム
	public float		mLongCancelBackAirDashNoAttackFrame = 4f;		// 後空中ダッシュキャンセル攻撃無効フレーム

	public float		mAltitudeSecurity = 1f;						// 保険用の喰らい時のＹ座標
	public float		mBoundLongSecurity = 5f;					// 壁バウンド保険の距離

	// ヨガリ時間
	public float mDeadAirTime = 8;								// ヨガリ起き上がりにかかるフレーム
	public float mDeadAirDist = 4;								// ヨガリ起き上がり上がり距離
	public float mDeadAirSpeed = 4;								// ヨガリ起き上がり上がり速度

	/// <summary>
	/// The ceiling for stun charge; AtkParam.mStunCharge further down holds the per-attack amount
	/// in the same float form.
	/// </summary>
	public float mMaxStunChage = 1000;							// スタンチャージ最大値

	/// <summary>
	/// Generic, front and back triples follow, first for ground recovery and then for air recovery,
	/// each value defaulting to 10, so a front-only or back-only change leaves the generic value in
	/// place.
	/// </summary>
	public float mUkemiCancelFrame = 10;						// 受け身受付可能フレーム
	public float mUkemiFrontCancelFrame = 10;					// 受け身受付可能フレーム
	public float mUkemiBackCancelFrame = 10;					// 受け身受付可能フレーム
	public float mUkemiInvincibleFrame = 10;					// 受け身無敵フレーム
	public float mUkemiFrontInvincibleFrame = 10;				// 受け身無敵フレーム
	public float mUkemiBackInvincibleFrame = 10;				// 受け身無敵フレーム

	public float mAirUkemiCancelFrame = 10;						// 空中受け身受付可能フレーム
	public float mAirUkemiFrontCancelFrame = 10;				// 空中受け身受付可能フレーム
	public float mAirUkemiBackCancelFrame = 10;					// 空中受け身受付可能フレーム
	public float mAirUkemiInvincibleFrame = 10;					// 空中受け身無敵フレーム
	public float mAirUkemiFrontInvincibleFrame = 10;			// 空中受け身無敵フレーム
	public float mAirUkemiBackInvincibleFrame = 10;				// 空中受け身無敵フレーム

	public float mLockonRange					= 3;				// ロックオン用距離（逃げすぎると解除されてしまう為に存在）

	// 敗北ペナルティ
	public float mBlowGainTimeRate				= 1;				// 敗北ペナルティ：滞空時間用レート
	/// <summary>
	/// All five rates default to 1, which is the neutral factor if they are applied as multipliers,
	/// so a character without a defeat penalty needs no edits here.
	/// </summary>
	public float mBlowGainDistRate				= 1;				// 敗北ペナルティ：吹き飛び距離レート
	public float mBlowGainSpeedRate				= 1;				// 敗北ペナルティ：吹き飛び速度
	public float mBlowGainUkemiRate				= 1;				// 敗北ペナルティ：受身タイミング用レート
	public float mGuardGainRate					= 1;				// 敗北ペナルティ：被ガード硬直用レート

	// 被ダメージ補正
	public List<BuffElement>	mSupportBuff = new List<BuffElement>();

	// 共通モーション
	[System.SerializableAttribute]
	public class CmnMotionParam
	{
		/// <summary>
		/// An index into the shared motions plus two state switches; the two bools are independent,
		/// so nothing here stops both from being true at once.
		/// </summary>
		public int		CmnMotIndex;					// 共通モーションのインデックス
		public bool		isJumpCmn;						// ジャンプ中の共通モーション
		public bool		isGuardCmn;						// ガード中の共通モーション

		/// <summary>
		/// Both rates default to 1.0, leaving body and shadow width unscaled unless they are set.
		/// </summary>
		public float HipRate = 1.0f;						// 体幅レート
		public float ShadowRate = 1.0f;					// 影幅レート

		/// <summary>
		/// Starts empty. Each entry pairs a motion number with a name, and -1 with string.Empty
		/// mark an entry that was added but never filled in.
		/// </summary>
		public List<CmnMotionExtraList>	mExtraList = new List<CmnMotionExtraList>();			// エクストラリスト

		[Serializable]
		public class CmnMotionExtraList
		{
			public int MotNo = -1;						// モーション番号
			public string motName = string.Empty;			// モーション名
		}
	}

	// 技格納用
	[System.SerializableAttribute]
	public class AbilityParam
	{
		/// <summary>
		/// Separate from the abilityType field, which is typed as BuffElement.eBuffType. The two
		/// enums number their members independently: here NONE is 0, while in eBuffType it is -1.
		/// </summary>
		public enum eAbilityType
		{
			NONE		= 0,	// none
			BUFF,				// バフ(param)
			BUFF_PER,			// バフ(param)
			BUFF_SP,			// バフ(param),効果時間ホールド
			DEBUFF,				// デバフ(param)
			DEBUFF_PER,			// デバフ(param)
			DEBUFF_SP,			// デバフ(param),効果時間ホールド
			RECOVERY,			// 回復(param)
			ATK,				// ATKUP(param),出力した瞬間のATK値
			SPATK,				// ATKUP(param),出力した瞬間のATK値
		}

		/// <summary>
		/// targetId below is a plain int, not this enum, so a value from here has to be cast to be
		/// stored there. NONE is 0 and each later member is one higher, so ACTIVE_PLAYER is 1 and
		/// ALL_ENEMY is 11.
		/// </summary>
		public enum eTargetIdType
		{
			NONE = 0,				// 指定無し
			ACTIVE_PLAYER,			// プレイヤー，現在のアクティブ自キャラクターのみ
			RESERVE_PLAYER,			// プレイヤー，自分以外の生きてる自キャラクター
			ALLY_TEAM,				// プレイヤー，自チームキャラクター全員
			LOCK_ON_TARGET,			// プレイヤー，自キャラクターと敵キャラクターが相手する場合の対象キャラクター
			LOCK_ON_TARGET_DIST,	// プレイヤー，自キャラクターと敵キャラクターが相手する場合の対象キャラクター，距離チェック有り
			PLAYER_DIST,			// プレイヤー，自キャラクターと敵キャラクターが相手する場合の対象キャラクター，距離チェック有り
			RESERVE_PLAYER_DEAD,	// プレイヤー，現在のアクティブ自キャラクター以外の死んでる自キャラクター
			RESERVE_PLAYER_SURVIVE,	// プレイヤー，現在のアクティブ自キャラクター以外の生きてる自キャラクター
			FIELD_ALL_CHR,			// 現在のバトル場の全てのキャラクター（プレイヤー、エネミー関係なく）
			ALL_CHR,				// バトルキャラ所持している全てのキャラクター
			ALL_ENEMY,				// 現在の対象者の所属している陣営の事
		}

		/// <summary>
		/// Numeric codes rather than enums; no range check is made here, so a value outside the
		/// listed codes is stored as it is.
		/// </summary>
		public int				category;				// 適応先カテゴリID(0:キャラクター,1:連携カード)
		public int				cardId;					// 連携カードID
		public int				priority;				// 優先度
		public string			comment;				// デバッグ用コメント
		public string			buffId;					// 付加効果id

		public int				type;					// 発動条件タイプ（0:無し,1:スキルカテゴリー）

		/// <summary>
		/// abilityId is the raw number and abilityType is its typed form. Only SetAbilityType
		/// brings the typed field in line, so after changing abilityId call it before reading
		/// abilityType.
		/// </summary>
		public int				abilityId;				// 付加効果タイプ
		public BuffElement.eBuffType	abilityType;			// 付加効果タイプ

		public int				time;					// 効果時間
		public int				value;					// 効果量
		public int				valueMax;				// 効果量

		public int				targetId;				// 対象者（１：プレイヤー，２：連携カードステ画面の番号）
		public float			radius;					// ターゲット最大範囲

		public int				targetAttribute;		// 対象者属性（０：全体，１：火，２：水，３：風，４：土）

		public int				enemyAttribute;			// 敵属性（０：全て，１：非属性以外，以下エネミー属性タイプ）
		public int				enemyCategory;			// 敵カテゴリー（１：ボス系，２：通常キャラクター系，３：倒される敵）

		public int				skillCategory;			// スキルカテゴリー（１：通常攻撃，２：スキル，以下スキルタイプ参照）
		public int				delayTime;				// 効果遅延秒
		/// <summary>
		/// The two condition slots share one code list, and each id pairs with the value on the
		/// line after it.
		/// </summary>
		public int				conditionId1;			// 条件１（０：無し、１：常時発動、２：～時、３：以上から、４：以下まで）
		public int				conditionValue1;		// 条件値１
		public int				conditionId2;			// 条件２（０：無し、１：常時発動、２：～時、３：以上から、４：以下まで）
		public int				conditionValue2;		// 条件値２

		public int				eventId;				// イベントID
		public string			optionParam;			// オプションパラメータ

		/// <summary>
		/// The type comes from a direct cast of abilityId with no range check: 52 becomes
		/// ATK_UP_PER, and a number with no member, such as 0, is kept as an unnamed enum value.
		/// </summary>
		public void		SetAbilityType( int id )
		{
			abilityType = (BuffElement.eBuffType)abilityId;
		}

		// このクラスのシャローコピーを行う
		public AbilityParam Clone()
		{
			// MemberwiseClone copies each field. Every field in this class is a number, an enum or
			// a string, and strings are immutable, so the clone can be edited without affecting
			// the original.
			return this.MemberwiseClone() as AbilityParam;
		}

		/// <summary>
		/// Resets to the empty state, with cardId set to -1 rather than 0 and both strings set to
		/// string.Empty rather than null.
		/// </summary>
		public void Init()
		{
			category				= 0;
			cardId					= -1;
			priority				= 0;
			buffId					=  string.Empty;
			type					= 0;
			abilityId				= 0;
			time					= 0;
			value					= 0;
			targetId				= 0;
			radius					= 0;
			targetAttribute			= 0;
			enemyAttribute			= 0;
			enemyCategory			= 0;
			skillCategory			= 0;
			delayTime				= 0;
			conditionId1			= 0;
			conditionId2			= 0;
			conditionValue1			= 0;
			conditionValue2			= 0;
			eventId					= 0;
			optionParam				= string.Empty;
		}
	}

	// 通常攻撃関連
	[System.SerializableAttribute]
	public class AtkParam
	{
		public string			Name = string.Empty;						// コール名

		public float			DelayFrame;					// 判定発生前フレーム
		public float			LifeFrame;					// 判定持続フレーム(0なら１fのみ発生)
		public int				MaxCombo;					// 最大コンボ数（１攻撃につき１ヒットまでなので人数＝コンボ数）
		public int				AddCombo = 1;					// コンボ判定コンボ数
		public float			Interval;					// 攻撃間フレーム
		public AtkCtrl.ePOWLV	PowLv;
		public AtkCtrl.ePOINT	Point;
		public float			mStunCharge;
		public string			hitSE = string.Empty;						// ヒット時再生オーディオ

		/// <summary>
		/// Each hit effect id is paired with a list of per-hit overrides. Both copy routines assign
		/// these lists by reference, so a copy and its source hold the same list objects.
		/// </summary>
		public EftDefine.eEFTHIT	EftId_H;						// 通常ヒット時
		public List<HitEffectUniqueParam> hitEftList = new List<HitEffectUniqueParam>();
		public EftDefine.eEFTHIT	EftIdSub_H;					// サブエフェクトのためのID
		public List<HitEffectUniqueParam> hitEftListSub = new List<HitEffectUniqueParam>();

		public EftDefine.eEFTHIT	EftId_G;						// ガード時

		public EftDefine.eEFTHIT	EftId_KG;						// 剣業

		public EftDefine.eEFTHIT	EftIdSub_G;					// サブエフェクトのためのID


		// オプションのアタック判定設定
		public bool			mbAtkAttachOption;
		/// <summary>
		/// Copied together with mbAtkAttachOption by both copy routines; nothing here checks that
		/// the option number is meaningful when the flag is off.
		/// </summary>
		public int			mAttackOption;

		// 大量に追加する場合，コリジョンリストを置き換えてもらう為に別に存在させます
		public List<Collision.HIT_SPHERE>				mColAtkList;			// 地上時攻撃
		/// <summary>
		/// Like mColAtkList, this has no initializer. Set and SetNewAtkList create both lists when
		/// they are null, so those routines are one way to make an object built in code usable.
		/// </summary>
		public List<string>								mPeculiarJointList;		// 独自ジョイントリストを伴う

		// 攻撃連続発生エフェクトの場合，サポートをさせる為の攻撃判定リストを別に作成します
		public bool										mbUseColAtkSupport;
		/// <summary>
		/// mSupportColAtk is copied with a plain assignment, while the spheres in mColAtkList are
		/// rebuilt one by one through the HIT_SPHERE constructor.
		/// </summary>
		public Collision.HIT_SPHERE						mSupportColAtk;

		// 攻撃関連の一括ListParam
		public AtkParamList		mAtkParamList;
		
		// n回フレーム発生させる（เฉพาะตัวที่ต้องการใช้)
		public List<Repeat>		mRepeatList = new List<Repeat>();

		/// <summary>
		/// The empty constructor leaves mColAtkList, mPeculiarJointList and mAtkParamList null;
		/// mRepeatList and the two effect lists start as empty lists from their initializers.
		/// </summary>
		public AtkParam()
		{
		}

		public void Init()
		{
		}

		/// <summary>
		/// Copies another attack into this one so it can be reused. Collision spheres, joint names
		/// and repeat entries are rebuilt into this object's own lists, but mAtkParamList,
		/// hitEftList and hitEftListSub end up pointing at the source's objects, so later edits to
		/// those through either side are seen by both. The source's mColAtkList, mPeculiarJointList
		/// and mRepeatList must be non-null, because foreach over null throws.
		/// </summary>
		public void Set( AtkParam param )
		{
			Name					= param.Name;
			DelayFrame				= param.DelayFrame;
			LifeFrame				= param.LifeFrame;
			MaxCombo				= param.MaxCombo;
			AddCombo				= param.AddCombo;
			Interval				= param.Interval;
			PowLv					= param.PowLv;
			Point					= param.Point;

			EftId_H					= param.EftId_H;
			hitEftList				= param.hitEftList;
			EftIdSub_H				= param.EftIdSub_H;
			hitEftListSub			= param.hitEftListSub;

			EftId_G					= param.EftId_G;

			EftId_KG				= param.EftId_KG;

			EftIdSub_G				= param.EftIdSub_G;

			hitSE					= param.hitSE;

			mbAtkAttachOption		= param.mbAtkAttachOption;
			mAttackOption			= param.mAttackOption;

			// Creating the list when it is null lets Set run on an object built with the empty
			// constructor; clearing and refilling it keeps the same list instance for anyone
			// already holding it.
			if( mColAtkList == null ){
				mColAtkList = new List<Collision.HIT_SPHERE>();
			}
			mColAtkList.Clear();
			// Each sphere is rebuilt from its offset, radius and joint, so only those three values
			// carry over.
			foreach( Collision.HIT_SPHERE _col in param.mColAtkList ){
				mColAtkList.Add( new Collision.HIT_SPHERE( _col.ofs, _col.radius, _col.joint ) );
			}

			if( mPeculiarJointList == null ){
				mPeculiarJointList = new List<string>();
			}
			mPeculiarJointList.Clear();
			foreach( string name in param.mPeculiarJointList ){
				mPeculiarJointList.Add( name );
			}


			mbUseColAtkSupport		= param.mbUseColAtkSupport;
			mSupportColAtk			= param.mSupportColAtk;

			// A shared reference, not a copy; this is the one line where Set differs from
			// SetNewAtkList.
			mAtkParamList			= param.mAtkParamList;

			// mRepeatList has an initializer, so Clear is called without a null check; each Repeat
			// is rebuilt from its delay and life.
			mRepeatList.Clear();
			foreach( Repeat _repeat in param.mRepeatList ){
				mRepeatList.Add( new Repeat( _repeat.mDelay, _repeat.mLife ) );
			}

			mStunCharge				= param.mStunCharge;
		}

		/// <summary>
		/// Does the same copy as Set, except that mAtkParamList is built fresh through the
		/// AtkParamList copy constructor, so damage numbers and flags can then be changed on this
		/// attack without touching the source. That constructor reads param.mAtkParamList together
		/// with its AtkParamThrow and Flags, so all of them must be non-null.
		/// </summary>
		public void SetNewAtkList( AtkParam param )
		{
			Name					= param.Name;
			DelayFrame				= param.DelayFrame;
			LifeFrame				= param.LifeFrame;
			MaxCombo				= param.MaxCombo;
			AddCombo				= param.AddCombo;
			Interval				= param.Interval;
			PowLv					= param.PowLv;
			Point					= param.Point;

			EftId_H					= param.EftId_H;
			hitEftList				= param.hitEftList;
			EftIdSub_H				= param.EftIdSub_H;
			hitEftListSub			= param.hitEftListSub;

			EftId_G					= param.EftId_G;

			EftId_KG				= param.EftId_KG;

			EftIdSub_G				= param.EftIdSub_G;

			hitSE					= param.hitSE;

			mbAtkAttachOption		= param.mbAtkAttachOption;
			mAttackOption			= param.mAttackOption;

			if( mColAtkList == null ){
				mColAtkList = new List<Collision.HIT_SPHERE>();
			}
			mColAtkList.Clear();
			foreach( Collision.HIT_SPHERE _col in param.mColAtkList ){
				mColAtkList.Add( new Collision.HIT_SPHERE( _col.ofs, _col.radius, _col.joint ) );
			}

			if( mPeculiarJointList == null ){
				mPeculiarJointList = new List<string>();
			}
			mPeculiarJointList.Clear();
			foreach( string name in param.mPeculiarJointList ){
				mPeculiarJointList.Add( name );
			}


			mbUseColAtkSupport		= param.mbUseColAtkSupport;
			mSupportColAtk			= param.mSupportColAtk;

			// A new AtkParamList, which also gives this attack its own AtkParamThrow and
			// AtkParamFlags objects.
			mAtkParamList			= new AtkParamList( param.mAtkParamList );

			mRepeatList.Clear();
			foreach( Repeat _repeat in param.mRepeatList ){
				mRepeatList.Add( new Repeat( _repeat.mDelay, _repeat.mLife ) );
			}

			mStunCharge				= param.mStunCharge;
		}


		// 現状は状態にかかわらずリストとしている

		public AtkParamList getAtkParamList( int state ){
			// Returns the same object for any state value, so callers that pass different states
			// still receive this attack's single list.
			return mAtkParamList;
		}

		/// <summary>
		/// A per-hit effect override made of independent strings and switches, with ChangeColor
		/// defaulting to opaque white.
		/// </summary>
		[System.SerializableAttribute]
		public class HitEffectUniqueParam
		{
			public string FullName = string.Empty;//플러스용

			public string Path = string.Empty;//제거하여도 좋을듯
			public string Name = string.Empty;//장비하는곳 설정
			public bool bAttackColor = false;//장비하는곳에 설정하기위한 용(duel)
			public bool bChangeColor = false;//이펙트 컬러의 설정
			public string ChangeColorName = string.Empty;//이펙트 컬러의 설정
			public Color  ChangeColor = new Color(1.0f,1.0f,1.0f,1.0f);//이펙트 컬러의 설정
			public string SoundPath = string.Empty;//같은 사운드가 몇가지 있기 때문에
		}

		/// <summary>
		/// One extra active window, given as a delay and a life. Its only constructor takes both
		/// values, and both copy routines build entries through it.
		/// </summary>
		[Serializable]
		public class Repeat
		{
			public float	mDelay;
			public float	mLife;

			public Repeat( float delay, float life )
			{
				mDelay = delay;
				mLife = life;
			}
		}
	}

	// 通常攻撃の情報
	[System.SerializableAttribute]
	public class AtkParamThrow
	{
		public float			ThrowRange;						// 投げ間合い(投げられの場合は間合い無視)
		public string			ThrowAnimName = string.Empty;					// 投げ時に表示するアニメ
		public string			TdownAnimName = string.Empty;					// 投げダウンで表示するアニメ

		// 描画用
		public AtkParamThrow()
		{
		}


		/// <summary>
		/// Copies the range and both animation names. The AtkParamList copy constructor copies the
		/// same three fields itself rather than calling this.
		/// </summary>
		public void set( AtkParamThrow param )
		{
			ThrowAnimName			= param.ThrowAnimName;
			TdownAnimName			= param.TdownAnimName;

			ThrowRange				= param.ThrowRange;
		}
	}

	// 通常攻撃の情報
	[System.SerializableAttribute]
	public class AtkParamList
	{
		/// <summary>
		/// The power values are ints while the rates beside them are floats; PowerKenki is stored
		/// as a separate int of its own.
		/// </summary>
		public int					Power;						// パワー
		public int					PowerKenki;					// 剣気時パワー
		public float				PowerGuardRate;				// ガード時攻撃力のレート
		public float				CriticalRate = 0.1f;		// クリティカル率
		public int					SousaiPriority;				// 相殺優先度
		public AtkCtrl.eMATERIAL	Material;					// 属性
		public float				MaterialFrame;				// 属性付加フレーム
		/// <summary>
		/// The four DmgSta fields pick a reaction for ground, ground combo, air and guard. Unset,
		/// each holds the enum's 0 value.
		/// </summary>
		public AtkCtrl.eDMGSTA		DmgStaLand;					// 共通被りダメージ仕様（地上時）
		public AtkCtrl.eDMGSTA		DmgStaLandC;				// 共通被りダメージ仕様（地上時・コンボ）
		public AtkCtrl.eDMGSTA		DmgStaAir;					// 共通被りダメージ仕様（空中時）
		public AtkCtrl.eDMGSTA		DmgDirType;					// 共通被りダメージ仕様（ガード時）
		/// <summary>
		/// The base stiffness and float values come with AddC companions for combo hits;
		/// setParamDmgSta copies each of them together with the reaction choices.
		/// </summary>
		public float				StiffDamage;				// 攻撃硬直
		public float				StiffDamageAddC;			// 攻撃硬直（コンボ時追加分）
		public float				StiffGuard;					// ガード硬直
		public float				StiffDown;					// ダウン値
		public float				AirStiffUkemi;				// 浮き上がり値
		public float				AirStiffUkemiAddC;			// 浮き上がり値（コンボ時追加分）
		public float				DmgSpd;						// ダメージモーション設定値の速度
		public float				DmgAcl;						// ダメージモーション設定値の加速度
		public float				GuardSpd;					// ガードモーション設定値の速度
		public float				GuardAcl;					// ガードモーション設定値の加速度
		public float				AirTime;					// エア展開設定(浮き上がり値が一定以上の場合)
		public float				AirTimeOfs;					// 	滞空時間の基本値に加算する値
		public float				AirDist;					//	強制的に設定された骨ばら撒き距離の基本値にかけるレート
		public float				AirSpeed;					//	強制的に設定された骨ばら撒き速度の基本値にかけるレート
		public float				BoundSpd;					// バウンド滑り設定値の速度(通常)
		public float				BoundAcl;					// バウンド滑り設定値の加速度(壁ヒットバウンド時)
		public float				BoundCounter;				// バウンドリアクションとしてダメージを受けれる回数
		/// <summary>
		/// Has no initializer, so the empty constructor leaves it null; the copy constructor reads
		/// the source's AtkParamThrow directly and builds a new one for the copy.
		/// </summary>
		public AtkParamThrow		AtkParamThrow;				// 投げ設定，互換性の為にクラスごとに初期化他多数変更点あり
		public float				GaugeRate;					// 攻撃ヒット時のゲージ上昇率
		public float				GaugeRate2;					// ガード時の攻撃ゲージ上昇率
		/// <summary>
		/// PowerRate 0.95, PowerRate2 1.0 and KenkiAddAttack 5.0 are the non-zero rate defaults
		/// here; GaugeRate and GaugeRate2 start at 0.
		/// </summary>
		public float				PowerRate = 0.95f;			// ガード時の攻撃力上昇率
		public float				PowerRate2 = 1.0f;				// ガード時の相手の攻撃力上昇率(ガーキャンセル時のみ)
		public float				KenkiAddAttack = 5.0f;		// 剣業補正値

		/// <summary>
		/// Defaults to -1; the copy constructor carries it over, but setParamDmgSta does not.
		/// </summary>
		public int					JCancelDelay = -1;

		// ヒットスロー
		public float				HitSlow;
		/// <summary>
		/// The three hit-slow values travel together, and the copy constructor copies them as a
		/// group.
		/// </summary>
		public float				HitSlowDelay;
		public float				HitSlowRate;

		// ヒット時の技名カットイン
		public bool					HitUICutInExName;
		public float				HitUICutInExNameDelay;
		public float				HitUICutInExNameSlowRate;
		public float				HitUICutInExNameSlowTime;
		public int					HitUICutInExNameTextureId;

		// フラグもう残ってない・・２４時間くらいの大掃除したいよ・・
		[Serializable]
		public class AttackFlag
		{
			/// <summary>
			/// Plain bools, so Unity shows them as checkboxes. Set below copies them one field at a
			/// time, so a flag added here also has to be added to Set, or copies will lose it.
			/// </summary>
			public bool					CONTINUE;					// 連続技
			public bool					CANCEL;						// キャンセル可能技
			public bool					JCANCEL;					// ジャンプキャンセル可能技
			public bool					HIT_JCANCEL;				// ヒットした時だけ出来るジャンプキャンセル
			public bool					AIR;						// 対空技
			public bool					HIGH;						// 中段技
			public bool					MIDDLE;						// 上中段技
			public bool					GROUND;						// 下段技
			public bool					FREEZE;						// フリーズ技
			public bool					OTHERDIR;
			public bool					AERIALSPD;					// 浮かせ時に速度を上げる
			public bool					NOTAERIALSPD;				// 浮かせ時に速度を上げない
			public bool					NCMBTIMESTIFF;				// 滞空時間を固定させるかどうか
			public bool					BOUNDAGAIN;					// ダメージ軸から次の骨ばらまき距離を算出
			public bool					NOCHASE;					// 追いかけない場合はフラグを立てる
			public bool					NOSPARMOR;					// スーパーアーマーが適応されない
			public bool					NBACKDIRREV;				// キャラ背向けの場合に左右逆にしない（リーチ最長を他人に当てさせない）
			public bool					AIRCOMBORESET;				// 空中ダメージの浮き上がり値カウントリセット
			public bool					FINISH;						// ダウンを取る技
			public bool					METEOR;						// 着地時メテオで飛ばす
			public bool					WALLHIT;					// 壁に当たった場合必ずダメージリアクションで跳ねる（無敵が適用されない）
			public bool					DOWNHIT;					// ダウン追撃可能技
			public bool					SETUKEMI;					// 優先的に受け身を取らせる
			public bool					NOUKEMI;					// 受け身をとらせない(立ちモーション固定)
			public bool					NODOWNESC;					// ダウン後のローリングを判定しない
			public bool					CHGSUCCEED;					// キャラ入れ替え時に攻撃判定を継続する
			public bool					WALLAGAIN;					// 壁に当たった場合壁張り付き攻撃へ遷移する
			public bool					POSDIR;						// 表示位置による向き設定
			public bool					DOWNHITONLY;				// ダウンヒット可能技(DOWNHITとセットで使う事!!)
			public bool					NOCHASETAKEON;				// ロックオン設定
			public bool					NOKNOCKBACK;				// ノックバック無し
			public bool					NOLIFEBORDER;				// ライフボーダーを貫通
			public bool					NOLIFEBORDER_VERTICAL;		// ライフボーダーをＹ座標で貫通
			public bool					NOGIMMICK;					// ギミック貫通
			public bool					WAYTOBASEME;				// ノックアップの中心が最初の骨にくる
		
			/// <summary>
			/// Overwrites every flag in this object from flag, which must be non-null.
			/// </summary>
			public void Set( AttackFlag flag )
			{
				CONTINUE					= flag.CONTINUE;
				CANCEL						= flag.CANCEL;
				JCANCEL						= flag.JCANCEL;
				HIT_JCANCEL					= flag.HIT_JCANCEL;
				AIR							= flag.AIR;
				HIGH						= flag.HIGH;
				MIDDLE						= flag.MIDDLE;
				GROUND						= flag.GROUND;
				FREEZE						= flag.FREEZE;
				OTHERDIR					= flag.OTHERDIR;
				AERIALSPD					= flag.AERIALSPD;
				NOTAERIALSPD				= flag.NOTAERIALSPD;
				NCMBTIMESTIFF				= flag.NCMBTIMESTIFF;
				BOUNDAGAIN					= flag.BOUNDAGAIN;
				NOCHASE						= flag.NOCHASE;
				NOSPARMOR					= flag.NOSPARMOR;
				NBACKDIRREV					= flag.NBACKDIRREV;
				AIRCOMBORESET				= flag.AIRCOMBORESET;
				FINISH						= flag.FINISH;
				METEOR						= flag.METEOR;
				WALLHIT						= flag.WALLHIT;
				DOWNHIT						= flag.DOWNHIT;
				SETUKEMI					= flag.SETUKEMI;
				NOUKEMI						= flag.NOUKEMI;
				NODOWNESC					= flag.NODOWNESC;
				CHGSUCCEED					= flag.CHGSUCCEED;
				WALLAGAIN					= flag.WALLAGAIN;
				POSDIR						= flag.POSDIR;
				DOWNHITONLY					= flag.DOWNHITONLY;
				NOCHASETAKEON				= flag.NOCHASETAKEON;
				NOKNOCKBACK					= flag.NOKNOCKBACK;
				NOLIFEBORDER				= flag.NOLIFEBORDER;
				NOLIFEBORDER_VERTICAL		= flag.NOLIFEBORDER_VERTICAL;
				NOGIMMICK					= flag.NOGIMMICK;				
				WAYTOBASEME					= flag.WAYTOBASEME;
			}
		}

		[Serializable]
		public class AttributeFlag
		{
			/// <summary>
			/// Follows the same pattern as AttackFlag, but Set copies in a slightly different order
			/// from the declarations, so when adding a field look through Set rather than relying
			/// on the order.
			/// </summary>
			public bool					SPATK;						// 必殺技
			public bool					EXATK;						// 特殊技
			public bool					SHOT;						// 飛道具
			public bool					THROW;						// 投げ技
			public bool					GRAPPLE;					// 投げ相殺技専用
			public bool					ATEMI;						// 当て身判定
			public bool					KEZURI;						// さば折り判定
			public bool					JUMP;						// ジャンプ攻撃
			public bool					NGUARD;						// ガードされない
			public bool					NAIRGUARD;					// 空中ガードされない
			public bool					SHOTATK;					// 飛道具を防げる技
			public bool					SHOTHITONLY;				// 飛道具に対してのみ発動
			public bool					GAUGENOADD;					// ゲージ取得無し
			public bool					NOBEND;						// 電撃のけぞりさせない
			public bool					NHITCOUNT;					// 技複数ヒット無効
			public bool					NCMBRATE;					// コンボレート適用なし
			public bool					REFLECTSHOT;				// 	弾き返し飛び道具
			public bool					NODAMAGE;					// ダメージ無し
			public bool					NWALLBACK;					// 壁にめり込んだら下がらない
			public bool					NWALLBACK_F;				// 壁にめり込んだら手動で下がる
			public bool					BUTTONADDATK;				// ボタン追加攻撃
			public bool					FORCESTAND;					// 強制立ち
			public bool					NODMGDOWN;					// ダメージだけで倒れない
			public bool					NODMGDAMAGING;				// ダメージのみの攻撃の場合デメージモーションを発生させない
			public bool					NSOUSAI;					// 相殺しない
			public bool					NOTKENGEKI;					// 剣業努力で速度補正をしない

			/// <summary>
			/// NOBEND is copied fourth rather than in its declared place, which does not change the
			/// result because each assignment is independent.
			/// </summary>
			public void Set( AttributeFlag flag )
			{
				SPATK					= flag.SPATK;				
				EXATK					= flag.EXATK;				
				SHOT					= flag.SHOT;				
				NOBEND					= flag.NOBEND;				
				THROW					= flag.THROW;
				GRAPPLE					= flag.GRAPPLE;
				ATEMI					= flag.ATEMI;
				KEZURI					= flag.KEZURI;
				JUMP					= flag.JUMP;
				NGUARD					= flag.NGUARD;				
				NAIRGUARD				= flag.NAIRGUARD;
				SHOTATK					= flag.SHOTATK;
				SHOTHITONLY				= flag.SHOTHITONLY;			
				GAUGENOADD				= flag.GAUGENOADD;
				NHITCOUNT				= flag.NHITCOUNT;
				NCMBRATE				= flag.NCMBRATE;
				REFLECTSHOT				= flag.REFLECTSHOT;
				NODAMAGE				= flag.NODAMAGE;
				NWALLBACK				= flag.NWALLBACK;			
				NWALLBACK_F				= flag.NWALLBACK_F;			
				BUTTONADDATK			= flag.BUTTONADDATK;
				FORCESTAND				= flag.FORCESTAND;
				NODMGDOWN				= flag.NODMGDOWN;			
				NODMGDAMAGING			= flag.NODMGDAMAGING;		
				NSOUSAI					= flag.NSOUSAI;				
				NOTKENGEKI				= flag.NOTKENGEKI;
			}
		}

		[Serializable]
		public class ThrowFlag
		{
			/// <summary>
			/// Thirty throw switches that Set copies field by field; as with the other flag
			/// classes, a copy covers only what Set names.
			/// </summary>
			public bool					THROWGROUND;			// 地上判定
			public bool					THROWESC;				// 投げぬけ可能投げ技
			public bool					FAILEDBLOW;				// 空振り投げ技
			public bool					THROWCHKLAND;			// 対象が地上時に発動
			public bool					THROWCHKAIR;			// 対象が空中時に発動
			public bool					TDOWNCHKLAND;			// 投げダウン対象が地上時に発動
			public bool					TDOWNCHKAIR;			// 投げダウン対象が空中時に発動
			public bool					TDOWNSAMEANM;			// 投げダウン対象が同じ方向に投げられる
			public bool					TDOWNCHKDAMAGE;			// 投げダウン対象が被弾時に投げられたら発動
			public bool					TDOWNGUARDSTOP;			// 投げダウン対象がガード時には発動しない
			public bool					THROWNCHKSELF;			// 自分の慣性を確認する
			public bool					ATEMISHOT;				// 当て身は飛び道具に対しても適用
			public bool					ATEMIEX;				// 当て身は必殺技や特殊技に対しても適用
			public bool					ATEMINHIMID;			// 当て身は中段に対しては適用しない
			public bool					ATEMINLOW;				// 当て身は下段に対しては適用しない
			public bool					NATEMI;					// 投げの割り込みが当て身でできない↑順番運
			public bool					CHKTDMGALL;				// 投げダウン対象がダメージ状態でも反応する
			public bool					THROWGUARD;				// ガード状態＝ガード時だけに投げれるようになる
			public bool					TGUARDCHKDMG;			// ガードされてる状態で食らうと投げられないように
			public bool					THROWSELFABS;			// 掴んだ対象者の移動関します
			public bool					THROWTARABS;			// 掴んだ対象者の移動無し
			public bool					THROWCHILD;				// 子供に引っ張られる時はこのフラグを使用してください
			public bool					TGRAPHITNOEFT;			// 投げ技でエフェクトを発生しない
			public bool					POWER;					// ゴリ押し投げ。ＧＲＡより優先される
			public bool					TDOWNDEAD;				// デッドエンド
			public bool					TDOWNDOWN;				// ダウンの気絶
			public bool					FAILEDEND;				// 空振り投げ終了条件
			public bool					WAITHITAFTER;			// 明示的に記載＝投げ逃げ以外を間合いで仕切る
			public bool					FLOAT;					// 浮き上がり値を無理矢理発生させます，軸が浮いてるので相手も浮きます
			public bool					ABSTHROW;				// 投げ硬直が無い，そのため合うと強い

			public void Set( ThrowFlag flag )
			{
				THROWGROUND				= flag.THROWGROUND;			
				THROWESC				= flag.THROWESC;			
				FAILEDBLOW				= flag.FAILEDBLOW;			
				THROWCHKLAND			= flag.THROWCHKLAND;		
				THROWCHKAIR				= flag.THROWCHKAIR;		
				TDOWNCHKLAND			= flag.TDOWNCHKLAND;		
				TDOWNCHKAIR				= flag.TDOWNCHKAIR;			
				TDOWNSAMEANM			= flag.TDOWNSAMEANM;		
				TDOWNCHKDAMAGE			= flag.TDOWNCHKDAMAGE;		
				TDOWNGUARDSTOP			= flag.TDOWNGUARDSTOP;		
				THROWNCHKSELF			= flag.THROWNCHKSELF;		
				ATEMISHOT				= flag.ATEMISHOT;			
				ATEMIEX					= flag.ATEMIEX;				
				ATEMINHIMID				= flag.ATEMINHIMID;			
				ATEMINLOW				= flag.ATEMINLOW;			
				NATEMI					= flag.NATEMI;				
				CHKTDMGALL				= flag.CHKTDMGALL;			
				THROWGUARD				= flag.THROWGUARD;			
				TGUARDCHKDMG			= flag.TGUARDCHKDMG;
				THROWSELFABS			= flag.THROWSELFABS;
				THROWTARABS				= flag.THROWTARABS;
				THROWCHILD				= flag.THROWCHILD;
				TGRAPHITNOEFT			= flag.TGRAPHITNOEFT;		
				POWER					= flag.POWER;				
				TDOWNDEAD				= flag.TDOWNDEAD;			
				TDOWNDOWN				= flag.TDOWNDOWN;			
				FAILEDEND				= flag.FAILEDEND;	
				WAITHITAFTER			= flag.WAITHITAFTER;
				FLOAT					= flag.FLOAT;
				ABSTHROW				= flag.ABSTHROW;
			}
		}

		[Serializable]
		public class AtkParamFlags
		{
			/// <summary>
			/// Groups the three flag sets so that one object can be copied whole.
			/// </summary>
			[TooltipAttribute("攻撃フラグ")]
			public AttackFlag			AtkF;
			[TooltipAttribute("属性フラグ")]
			public AttributeFlag		AtrF;
			[TooltipAttribute("投げフラグ")]
			public ThrowFlag			ThrF;

			/// <summary>
			/// The parameterless constructor creates all three groups, so a freshly made
			/// AtkParamFlags never has a null group.
			/// </summary>
			public AtkParamFlags()
			{
				AtkF = new AttackFlag();
				AtrF = new AttributeFlag();
				ThrF = new ThrowFlag();
			}

			/// <summary>
			/// Builds three new group objects and then copies values into them, so the copy shares
			/// no flag object with flags; flags and its three groups must be non-null.
			/// </summary>
			public AtkParamFlags( AtkParamFlags flags )
			{
				AtkF = new AttackFlag();
				AtrF = new AttributeFlag();
				ThrF = new ThrowFlag();

				AtkF.Set( flags.AtkF );
				AtrF.Set( flags.AtrF );
				ThrF.Set( flags.ThrF );
			}

			/// <summary>
			/// Copies into the existing group objects instead of replacing them, so references to
			/// AtkF, AtrF or ThrF held elsewhere see the new values.
			/// </summary>
			public void Set( AtkParamFlags flags )
			{
				AtkF.Set( flags.AtkF );
				AtrF.Set( flags.AtrF );
				ThrF.Set( flags.ThrF );
			}
		}
		/// <summary>
		/// Defaults to -1, and the copy constructor carries it over.
		/// </summary>
		[TooltipAttribute("ダメージ判定カテゴリリストの指定ID")]
		public int ColDamageListId = -1;			// カテゴリリストを呼んでもらうためのParamId
		/// <summary>
		/// Initialized here so that an AtkParamList made with the empty constructor already has its
		/// flag groups.
		/// </summary>
		[TooltipAttribute("フラグ一覧")]
		public AtkParamFlags		Flags = new AtkParamFlags();		


		// 描画用
		public AtkParamList()
		{
		}

		/// <summary>
		/// Copies values from param into this new object. AtkParamThrow and Flags are built as new
		/// objects that the copy owns; every other member is a number, bool or enum, so nothing
		/// else is shared. param.AtkParamThrow and param.Flags must be non-null.
		/// </summary>
		public AtkParamList( AtkParamList param )
		{
			Power					= param.Power;
			PowerKenki				= param.PowerKenki;
			PowerGuardRate			= param.PowerGuardRate;		

			CriticalRate			= param.CriticalRate;
			SousaiPriority			= param.SousaiPriority;		
			Material				= param.Material;			
			MaterialFrame			= param.MaterialFrame;		
			DmgStaLand				= param.DmgStaLand;			
			DmgStaLandC				= param.DmgStaLandC;		
			DmgStaAir				= param.DmgStaAir;			
			DmgDirType				= param.DmgDirType;			
			StiffDamage				= param.StiffDamage;		
			StiffDamageAddC			= param.StiffDamageAddC;	
			StiffGuard				= param.StiffGuard;			
			StiffDown				= param.StiffDown;			
			AirStiffUkemi			= param.AirStiffUkemi;		
			AirStiffUkemiAddC		= param.AirStiffUkemiAddC;	
			DmgSpd					= param.DmgSpd;				
			DmgAcl					= param.DmgAcl;				
			GuardSpd				= param.GuardSpd;			
			GuardAcl				= param.GuardAcl;			
			AirTime					= param.AirTime;			
			AirTimeOfs				= param.AirTimeOfs;			
			AirDist					= param.AirDist;			
			AirSpeed				= param.AirSpeed;			
			BoundSpd				= param.BoundSpd;			
			BoundAcl				= param.BoundAcl;			
			BoundCounter			= param.BoundCounter;

			// A fresh throw settings object, filled field by field rather than through
			// AtkParamThrow.set; both ways copy the same three values.
			AtkParamThrow = new AtkParamThrow();

			AtkParamThrow.ThrowAnimName = param.AtkParamThrow.ThrowAnimName;
			AtkParamThrow.TdownAnimName = param.AtkParamThrow.TdownAnimName;
			AtkParamThrow.ThrowRange = param.AtkParamThrow.ThrowRange;

			GaugeRate				= param.GaugeRate;
			GaugeRate2				= param.GaugeRate2;
			PowerRate				= param.PowerRate;		
			PowerRate2				= param.PowerRate2;		
			KenkiAddAttack			= param.KenkiAddAttack;	

			Flags					= new AtkParamFlags( param.Flags );

			JCancelDelay			= param.JCancelDelay;

			HitSlow				= param.HitSlow;
			HitSlowDelay		= param.HitSlowDelay;
			HitSlowRate			= param.HitSlowRate;

			HitUICutInExName = param.HitUICutInExName;
			HitUICutInExNameDelay = param.HitUICutInExNameDelay;
			HitUICutInExNameSlowRate = param.HitUICutInExNameSlowRate;
			HitUICutInExNameSlowTime = param.HitUICutInExNameSlowTime;
			HitUICutInExNameTextureId = param.HitUICutInExNameTextureId;

			ColDamageListId = param.ColDamageListId;
		}

		/// <summary>
		/// Copies only the reaction part, DmgStaLand through BoundCounter. Power, rates, throw
		/// settings, flags and hit-slow values stay as they are, so one attack can take another's
		/// reactions while keeping its own damage.
		/// </summary>
		public void setParamDmgSta( AtkParamList param )
		{
			DmgStaLand				= param.DmgStaLand;			
			DmgStaLandC				= param.DmgStaLandC;		
			DmgStaAir				= param.DmgStaAir;			
			DmgDirType				= param.DmgDirType;			
			StiffDamage				= param.StiffDamage;		
			StiffDamageAddC			= param.StiffDamageAddC;	
			StiffGuard				= param.StiffGuard;			
			StiffDown				= param.StiffDown;			
			AirStiffUkemi			= param.AirStiffUkemi;		
			AirStiffUkemiAddC		= param.AirStiffUkemiAddC;	
			DmgSpd					= param.DmgSpd;				
			DmgAcl					= param.DmgAcl;				
			GuardSpd				= param.GuardSpd;			
			GuardAcl				= param.GuardAcl;			
			AirTime					= param.AirTime;			
			AirTimeOfs				= param.AirTimeOfs;			
			AirDist					= param.AirDist;			
			AirSpeed				= param.AirSpeed;			
			BoundSpd				= param.BoundSpd;			
			BoundAcl				= param.BoundAcl;			
			BoundCounter			= param.BoundCounter;
		}
	}

	// 通常攻撃の条件
	[System.SerializableAttribute]
	public class AtkCondition
	{
		public string			Name = string.Empty;						// コール名
		public int				Priority;					// 優先度
		public string			AnimName = string.Empty;					// 条件アニメタイプ
		public ChrDefine.eANIMTYPE		AnimType = ChrDefine.eANIMTYPE.NONE;	// タイプ
		public string			MotName = string.Empty;					// 条件モーション名
		public float			AnimSpeed = 1.0f;				// 攻撃開始時のアニメスピード
		/// <summary>
		/// The input, combo, cooldown and animation-time bounds all default to -1, a value outside
		/// any real frame or time, so an unset bound can be told apart from 0.
		/// </summary>
		public float			InputFrameS = -1;			// コマンド受付開始フレーム
		public float			InputFrameE = -1;			// コマンド受付終了フレーム
		public float			ComboFrame = -1;			// コンボ受付フレーム
		public float			CoolTime = -1;				// データ共通クールタイム
		public float			AirPlayCount;				// 空中ダッシュが発生していたらその値が足されていく
		public float			AnmTimeS = -1;				// モーションの再生時間範囲（開始）0.0が最小
		public float			AnmTimeE = -1;				// モーションの再生時間範囲（終了）ToMaxはMAXが最大

		public float			TakeOnStiff = -1;			// ロックオンが有る状態で止まったら強制的に再生する


		/// <summary>
		/// Starts empty. The three approach values beside it default to 1, -1 and 10, with the far
		/// distance at -1 like the other unset fields in this class.
		/// </summary>
		public List<ChrDefine.eKENGEKI_STATUS> KengekiList = new List<ChrDefine.eKENGEKI_STATUS>();
		public float			KengekiCoolTime = -1;
		public float			KengekiApproachDistNear = 1;		// 剣業に接近する攻撃の近接距離
		public float			KengekiApproachDistFar = -1;		// 剣業に接近する攻撃の遠距離
		public float			KengekiApproachTimeLimit = 10.0f;	// 剣業に接近する攻撃のタイムリミット

		public int equipNo = -1;							// 装備武器を使用する場合，該当する装備番号を指定します

		/// <summary>
		/// Starts empty; each BUTTONCHECK entry describes one button-state test.
		/// </summary>
		public List<BUTTONCHECK>		Buttons = new List<BUTTONCHECK>();			// ボタン組み合わせ

		public bool				bSame;							// 常に成功させる
		public List<CHAIN_COMBO_CHECK> ChainCombo = new List<CHAIN_COMBO_CHECK>();		// 連続攻撃可能リスト

		public ChrDefine.eSKILL_APPROACH SkillApproachType;			// スキルの接近行動

		public bool						bSkillJump;					// 移動スキル
		/// <summary>
		/// Has no initializer, so an AtkCondition made with new holds null here until it is
		/// assigned.
		/// </summary>
		public ChrParam.JumpParams		mSkillJumpParam;			// ジャンプ設定


		public List< string >	ChkAnimName = new List<string>();		// 前回のアニメ名がどれか一つでも一致している場合のみ
		public List< string >	ChkNAnimName = new List<string>();	// 前回のアニメ名がどれか一つも一致していない場合のみ
		public List< string >	ChkMotAnimName = new List<string>();	// 前回のアニメ名がどれか一つでも一致している場合のみ
		public List< string >	ChkNMotAnimName = new List<string>();	// 前回のアニメ名がどれか一つも一致していない場合のみ

		/// <summary>
		/// CHECKFLAG holds positive, negative, program and special conditions in one object, while
		/// CommandCondition splits the same kinds across separate classes. It has no initializer
		/// here.
		/// </summary>
		public CHECKFLAG		Flags;									// 常時フラグ系
	
		public RuntimeAnimatorController Rac = null;

		public int				LoadCutinTexNum = 0;					// カットインの場合，ロードするテクスチャ数(画像の枚数違いの可能性がある)


		/// <summary>
		/// ALL, SHORT and LONG are 0, 1 and 2; CommandCondition reuses this enum for its own
		/// FMCondtion field.
		/// </summary>
		public enum eFMCONDITION
		{
			ALL,
			SHORT,
			LONG,
		}

		public eFMCONDITION		FMCondtion;

		[System.SerializableAttribute]
		public class BUTTONCHECK
		{
			/// <summary>
			/// Has the same members in the same order as
			/// CommandCondition.COMMAND_BUTTON.eButtonType, but it is a separate type, so
			/// converting between the two needs a cast through the underlying number.
			/// </summary>
			public enum eButtonType
			{
				DAT,				// 押している
				TRG,				// 押された瞬間
				POP,				// 離された瞬間
				REP,				// 連続で押されている
				PRE,				// 前の状態で
				BEAT,				// 連打
				SAME,				// 同時押し
				ORG,				// そのままのボタンが押されているか
			}

			public eButtonType		ButtonType;					// 指定したボタンの状態
			/// <summary>
			/// Both arrays start with five slots; Set replaces them with arrays sized to the
			/// source, so a copy can end up with a different length.
			/// </summary>
			public ChrDefine.eButton[]	Button = new ChrDefine.eButton[5];						// 検索ボタン
			public ChrDefine.eButton[]	NoButton = new ChrDefine.eButton[5];						// 検索ボタン

			public List<BUTTONHISTORY>	ButtonHistory = new List<BUTTONHISTORY>();			// ボタン入力履歴の順序
		
			public ChrDefine.eFlickButton FlickButton = ChrDefine.eFlickButton.NONE;	// フリックボタン

			[System.SerializableAttribute]
			public class BUTTONHISTORY
			{
				public ChrDefine.eButton Button = ChrDefine.eButton.NONE;				// ボタン押下タイプ指定
				public float		EnableFrame;			// 入力受付フレーム
			}


			/// <summary>
			/// Copies another button check into this one. Both arrays are reallocated and filled
			/// element by element, and the history list is cleared and rebuilt with new
			/// BUTTONHISTORY objects, so the copy shares no array, list or history entry with
			/// button. button, its two arrays and its history list must be non-null.
			/// </summary>
			public void Set( BUTTONCHECK button )
			{
				Button = new ChrDefine.eButton[button.Button.Length];
				for(uint ii=0;ii < button.Button.Length; ii++ ){
					Button[ii] = button.Button[ii];
				}
				ButtonType = button.ButtonType;
				// ii2 tracks the index of the entry just added, so each new history object is
				// filled in place right after Add.
				int ii2 = 0;
				ButtonHistory.Clear();
				foreach( BUTTONCHECK.BUTTONHISTORY history in button.ButtonHistory ){
					ButtonHistory.Add( new BUTTONHISTORY() );
					ButtonHistory[ii2].Button = history.Button;
					ButtonHistory[ii2].EnableFrame = history.EnableFrame;
					ii2++;
				}
				FlickButton = button.FlickButton;

				NoButton = new ChrDefine.eButton[button.NoButton.Length];
				for(uint ii=0;ii < button.NoButton.Length; ii++ ){
					NoButton[ii] = button.NoButton[ii];
				}
			}
		}

		/// <summary>
		/// Entries start with empty strings and an empty button list, and ComboFrame defaults to 0
		/// rather than the -1 used by AtkCondition.ComboFrame.
		/// </summary>
		[System.SerializableAttribute]
		public class CHAIN_COMBO_CHECK
		{
			public string				Name = string.Empty;						// 攻撃名
			public string				ActName = string.Empty;					// アクトフラグ名
			public string				AnimName = string.Empty;						// 条件アニメ名
			public List < BUTTONCHECK >	Buttons = new List< BUTTONCHECK >();		// ボタン入力条件
			public float				ComboFrame;						// コンボ受付開始フレーム
			public bool					Generation;						// コンボ出現条件
			public bool					Count;							// 技条件カウントが無くても押されたら成功する
			public bool					NoLever;						// 哀畳いら押しても必要
			public bool					HitFlag;						// ヒット条件，履歴に無い場合再生不可能
		}

		/// <summary>
		/// Holds positive and negative animation-state switches plus program-state switches in one
		/// class; unlike CHECK_PRG_FLAG it also has the NO_HIT, NO_GHIT and combined negative hit
		/// switches.
		/// </summary>
		[System.SerializableAttribute]
		public class CHECKFLAG
		{
			// 状態条件（アニメ）
			public bool					AnmF_STAND;				// スタンド
			public bool					AnmF_SIT;				// 屈み
			public bool					AnmF_IDLE;				// 立ち
			public bool					AnmF_JUMP;				// ジャンプ
			public bool					AnmF_FLOAT;				// 空中移動
			public bool					AnmF_FORWARD;			// 前進
			public bool					AnmF_STEP;				// バックステップ
			public bool					AnmF_DASH;				// ダッシュ
			public bool					AnmF_ATTACK;			// 技
			public bool					AnmF_SPATK;				// 必殺技
			public bool					AnmF_EXATK;				// 特殊技
			public bool					AnmF_GUARD;				// ガード
			public bool					AnmF_DAMAGE;			// 食らい
			public bool					AnmF_DOWN;				// ダウン
			public bool					AnmF_WAKEUP;			// 起き上がり
			public bool					AnmF_THROW;				// 投げ
			public bool					AnmF_TDOWN;				// 投げダウン





			// 状態条件（アニメ）
			public bool					AnmNF_STAND;			// スタンド
			public bool					AnmNF_SIT;				// 屈み
			public bool					AnmNF_IDLE;				// 立ち
			public bool					AnmNF_JUMP;				// ジャンプ
			public bool					AnmNF_FLOAT;			// 空中移動
			public bool					AnmNF_FORWARD;			// 前進
			public bool					AnmNF_STEP;				// 後ステップ
			public bool					AnmNF_DASH;				// ダッシュ
			public bool					AnmNF_ATTACK;			// 技
			public bool					AnmNF_SPATK;			// 必殺技
			public bool					AnmNF_EXATK;			// 特殊技
			public bool					AnmNF_GUARD;			// ガード
			public bool					AnmNF_DAMAGE;			// ダメージ
			public bool					AnmNF_DOWN;				// ダウン
			public bool					AnmNF_WAKEUP;			// 起き上がり
			public bool					AnmNF_THROW;			// 投げ
			public bool					AnmNF_TDOWN;			// 投げダウン





			// 状態条件（プログラム）
			public bool					PrgF_HIT;				// 攻撃がヒットしているとき
			public bool					PrgF_GHIT;				// 攻撃がガードされているとき
			public bool					PrgF_HIT_OR_GHIT;		// 攻撃がヒット・ガードされているとき
			public bool					PrgF_NO_HIT;			// 攻撃がヒットしていないとき
			public bool					PrgF_NO_GHIT;			// 攻撃がガードされていないとき
			public bool					PrgF_NO_HIT_OR_NO_GHIT;	// 攻撃がヒット・ガードされていないとき
			public bool					PrgF_FALL;				// 足を地面に着いている状態
			public bool					PrgF_NFALL;				// 何処にも足が着いていない状態(絶対に離れる場合は直接書いてください)
			public bool					PrgF_NOYETDOUBLEJUMP;	// ジャンプ回数を満たしている




			// 特殊な条件
			public bool					SillF_ATKCAN_NOHIT;	// 当たらない場合にのみ指定した技がキャンセル入力した状態で確定する
			public bool					SillF_CANDISABLE;	// キャンセルが出来ない
		}	
	}

	// 必殺技コマンドの条件
	[System.SerializableAttribute]
	public class CommandCondition
	{
		public string				Name = string.Empty;						// コール名
		public int					Priority;					// 優先度
		public string				AnimName = string.Empty;						// 条件アニメ名
		public float				AnimSpeed = 1.0f;				// 攻撃開始時のアニメスピード
		/// <summary>
		/// In seconds per its note, unlike AtkCondition.CoolTime, whose note gives no unit; both
		/// default to -1.
		/// </summary>
		public float				CoolTime = -1;				// クールタイム秒

		public float				SuccessDelay;				// 成立してから出すまでのＦ数

		/// <summary>
		/// Member values follow declaration order from 0, so NORATK2 is 5 even though a blank line
		/// sets it apart.
		/// </summary>
		public enum eKIMD
		{
			NORATK,					// 通常技
			SPATK,					// 必殺技
			SPATK2,					// 特殊技
			EXATK,					// EX技
			DHC,					// ⇒技

			NORATK2,				// 移動スキルなど。弱強が中にある技を前提にしている
		}
		public eKIMD				SkillKind;

		public enum eAttr
		{
			GROUND,					// 地上
			AIR,					// 空中
			NONE,					// 設定を無視するかまたは地上B
		}

		public eAttr				SkillAttr;
		
		public enum eCancel
		{
			NORMAL,					// 通常のキャンセル元になる技
			DISABLE,				// 通常技以下のキャンセルが出来ない技
			HIT,					// ヒット時のみ必殺技のキャンセル出来、ガード時はキャンセルしない
			SUPER,					// 必殺技に必ずキャンセル出来る
			GUARD,					// ガード時のみ必殺技のキャンセル出来、ヒット時はキャンセルしない
			DAMAGE,					// ダメージ時のみ必殺技のキャンセル出来、ヒット、ガード時はキャンセルしない
			WAKEUP,					// 起き上がり時のみ必殺技のキャンセル出来、ヒット、ガード時はキャンセルしない
			JCAN,					// ジャンプのみキャンセルしてOK
			ETCF,					// その他の特殊フラグが立っている場合のみキャンセル可
		}
		public eCancel				SkillCancel;				// 通常技以上の技はキャンセルが掛かるかどうか

		/// <summary>
		/// isLimitParamGauge compares this with the rate it receives, so it must use the same unit;
		/// at the 0 default that test passes for any rate above -0.0001.
		/// </summary>
		public float				NeedGauge;					// 消費ゲージ
		public List<COMMAND_BUTTON>	Buttons = new List<COMMAND_BUTTON>();			// ボタン組み合わせ

		public bool					AerialAnmChange;			// 空中モーション差し替え有効化設定 が有の場合ステート移行時に強制的に差し替える
		public string				AerialChangeAnmName = string.Empty;			// 空中モーション差し替えアニメ名

		// コマンドオプションタイプ設定
		public CHECK_SKILL_FLAG		SkillFlags;						// 技固有のフラグ

		// モーション条件
		public CHECK_ANM_FLAG		AnmFlags;						// [指定したアニメーション以外]の条件フラグ
		/// <summary>
		/// CheckAnmFlag reads AnmFlags and AnmNotFlags together: a set AnmF_ switch means the
		/// matching bit must be on, and a set AnmNF_ switch means it must be off. Both are declared
		/// without initializers, so on an object built with new they are null and the checks throw
		/// until they are assigned.
		/// </summary>
		public CHECK_NOT_ANM_FLAG	AnmNotFlags;					// [指定したアニメーション条件以外]の条件フラグ
		public CHECK_PRG_FLAG		PrgFlags;						// 判定確認フラグ
		// プレイヤー条件
		public CHECK_USR_FLAG		UsrFlags;						// ユーザーフラグ
		/// <summary>
		/// CheckUsrFlag reads these in the same need/deny pairs, USRF_n with USRNF_n on bit n.
		/// </summary>
		public CHECK_NOT_USR_FLAG	UsrNotFlags;					// ユーザーフラグ

		// 実行制限条件
		public LimitParam			mLimitParam;					// 制限条件用データパラメータ

		public AtkCondition.eFMCONDITION		FMCondtion;

		// アニメフラグ条件のチェック
		public bool CheckAnmFlag( uint flag )
		{
			// Each line tests one state bit against its required and forbidden switch, and the
			// method stops at the first failure. The masks skip some bits, for example 0x10, 0x80
			// and 0x400, so those bits of flag never affect the result. With AnmNF_JUMP set, a
			// flag whose 0x00000008u test comes back on fails at the fourth line and returns
			// false.
			if( !CheckFlagCondition( flag, 0x00000001u, AnmFlags.AnmF_STAND,   AnmNotFlags.AnmNF_STAND ) )   return false;
			if( !CheckFlagCondition( flag, 0x00000002u, AnmFlags.AnmF_SIT,     AnmNotFlags.AnmNF_SIT ) )     return false;
			if( !CheckFlagCondition( flag, 0x00000004u, AnmFlags.AnmF_IDLE,    AnmNotFlags.AnmNF_IDLE ) )    return false;
			if( !CheckFlagCondition( flag, 0x00000008u, AnmFlags.AnmF_JUMP,    AnmNotFlags.AnmNF_JUMP ) )    return false;
			if( !CheckFlagCondition( flag, 0x00000020u, AnmFlags.AnmF_FLOAT,   AnmNotFlags.AnmNF_FLOAT ) )   return false;
			if( !CheckFlagCondition( flag, 0x00000040u, AnmFlags.AnmF_FORWARD, AnmNotFlags.AnmNF_FORWARD ) ) return false;
			if( !CheckFlagCondition( flag, 0x00000100u, AnmFlags.AnmF_STEP,    AnmNotFlags.AnmNF_STEP ) )    return false;
			if( !CheckFlagCondition( flag, 0x00000200u, AnmFlags.AnmF_DASH,    AnmNotFlags.AnmNF_DASH ) )    return false;
			if( !CheckFlagCondition( flag, 0x00000800u, AnmFlags.AnmF_ATTACK,  AnmNotFlags.AnmNF_ATTACK ) )  return false;
			if( !CheckFlagCondition( flag, 0x00001000u, AnmFlags.AnmF_SPATK,   AnmNotFlags.AnmNF_SPATK ) )   return false;
			if( !CheckFlagCondition( flag, 0x00002000u, AnmFlags.AnmF_EXATK,   AnmNotFlags.AnmNF_EXATK ) )   return false;
			if( !CheckFlagCondition( flag, 0x00004000u, AnmFlags.AnmF_GUARD,   AnmNotFlags.AnmNF_GUARD ) )   return false;
			if( !CheckFlagCondition( flag, 0x00020000u, AnmFlags.AnmF_DAMAGE,  AnmNotFlags.AnmNF_DAMAGE ) )  return false;
			if( !CheckFlagCondition( flag, 0x00040000u, AnmFlags.AnmF_DOWN,    AnmNotFlags.AnmNF_DOWN ) )    return false;
			if( !CheckFlagCondition( flag, 0x00080000u, AnmFlags.AnmF_WAKEUP,  AnmNotFlags.AnmNF_WAKEUP ) )  return false;
			if( !CheckFlagCondition( flag, 0x00100000u, AnmFlags.AnmF_THROW,   AnmNotFlags.AnmNF_THROW ) )   return false;
			if( !CheckFlagCondition( flag, 0x00200000u, AnmFlags.AnmF_TDOWN,   AnmNotFlags.AnmNF_TDOWN ) )   return false;
			return true;
		}

		// ユーザーフラグ条件のチェック
		public bool CheckUsrFlag( uint flag )
		{
			// Bit n of flag is tested against USRF_n and USRNF_n for n from 0 to 31, so all 32
			// bits take part, and 1u << 31 stays within uint. With no switches set, any flag value
			// passes.
			if( !CheckFlagCondition( flag, 1u << 0,  UsrFlags.USRF_00, UsrNotFlags.USRNF_00 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 1,  UsrFlags.USRF_01, UsrNotFlags.USRNF_01 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 2,  UsrFlags.USRF_02, UsrNotFlags.USRNF_02 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 3,  UsrFlags.USRF_03, UsrNotFlags.USRNF_03 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 4,  UsrFlags.USRF_04, UsrNotFlags.USRNF_04 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 5,  UsrFlags.USRF_05, UsrNotFlags.USRNF_05 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 6,  UsrFlags.USRF_06, UsrNotFlags.USRNF_06 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 7,  UsrFlags.USRF_07, UsrNotFlags.USRNF_07 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 8,  UsrFlags.USRF_08, UsrNotFlags.USRNF_08 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 9,  UsrFlags.USRF_09, UsrNotFlags.USRNF_09 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 10, UsrFlags.USRF_10, UsrNotFlags.USRNF_10 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 11, UsrFlags.USRF_11, UsrNotFlags.USRNF_11 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 12, UsrFlags.USRF_12, UsrNotFlags.USRNF_12 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 13, UsrFlags.USRF_13, UsrNotFlags.USRNF_13 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 14, UsrFlags.USRF_14, UsrNotFlags.USRNF_14 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 15, UsrFlags.USRF_15, UsrNotFlags.USRNF_15 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 16, UsrFlags.USRF_16, UsrNotFlags.USRNF_16 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 17, UsrFlags.USRF_17, UsrNotFlags.USRNF_17 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 18, UsrFlags.USRF_18, UsrNotFlags.USRNF_18 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 19, UsrFlags.USRF_19, UsrNotFlags.USRNF_19 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 20, UsrFlags.USRF_20, UsrNotFlags.USRNF_20 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 21, UsrFlags.USRF_21, UsrNotFlags.USRNF_21 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 22, UsrFlags.USRF_22, UsrNotFlags.USRNF_22 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 23, UsrFlags.USRF_23, UsrNotFlags.USRNF_23 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 24, UsrFlags.USRF_24, UsrNotFlags.USRNF_24 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 25, UsrFlags.USRF_25, UsrNotFlags.USRNF_25 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 26, UsrFlags.USRF_26, UsrNotFlags.USRNF_26 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 27, UsrFlags.USRF_27, UsrNotFlags.USRNF_27 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 28, UsrFlags.USRF_28, UsrNotFlags.USRNF_28 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 29, UsrFlags.USRF_29, UsrNotFlags.USRNF_29 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 30, UsrFlags.USRF_30, UsrNotFlags.USRNF_30 ) ) return false;
			if( !CheckFlagCondition( flag, 1u << 31, UsrFlags.USRF_31, UsrNotFlags.USRNF_31 ) ) return false;
			return true;
		}

		// 必須フラグが立っていない，または禁止フラグが立っている場合は失敗
		private static bool CheckFlagCondition( uint flag, uint bit, bool need, bool deny )
		{
			// on holds what Utility.tstFLAG reports for this bit; the rest of the method only
			// combines it with need and deny.
			bool on = Utility.tstFLAG( flag, bit );
			// need fails when the bit is off and deny fails when it is on; with both false the bit
			// does not matter. If both are true no value of flag passes, because the bit cannot be
			// on and off at once.
			if( need && !on ){
				return false;
			}
			if( deny && on ){
				return false;
			}
			return true;
		}

		// 空中で有効なアニメ条件か
		public bool isFloatActiveAnmFlag()
		{
			// Returns true when the condition asks for the float state or forbids standing,
			// crouching or down. Every other combination, including no switches at all, gives
			// false.
			if( AnmFlags.AnmF_FLOAT || AnmNotFlags.AnmNF_STAND || AnmNotFlags.AnmNF_SIT || AnmNotFlags.AnmNF_DOWN ){
				return true;
			}
			return false;
		}

		// ライフ残量の制限チェック
		public bool isLimitParamLife( float rate )
		{
			// A limit of -1 or below switches that side off. The 0.0001 margin lets a rate just
			// outside count as inside: with LimitLifeRateB 0.5, a rate of 0.49995 passes and 0.49
			// fails; with LimitLifeRateS 0.3, 0.30005 passes and 0.31 fails.
			if( mLimitParam.LimitLifeRateB > -1f && rate < mLimitParam.LimitLifeRateB - 0.0001f ){
				return false;
			}
			if( mLimitParam.LimitLifeRateS > -1f && rate > mLimitParam.LimitLifeRateS + 0.0001f ){
				return false;
			}
			return true;
		}

		// ゲージ残量の制限チェック
		public bool isLimitParamGauge( float rate )
		{
			// Applies the same two-sided test and margin as isLimitParamLife to the gauge limits.
			if( mLimitParam.LimitGaugeRateB > -1f && rate < mLimitParam.LimitGaugeRateB - 0.0001f ){
				return false;
			}
			if( mLimitParam.LimitGaugeRateS > -1f && rate > mLimitParam.LimitGaugeRateS + 0.0001f ){
				return false;
			}
			// Always applied, because NeedGauge has no off value: with NeedGauge 1.5, a rate of
			// 1.49995 passes and 1.4 fails.
			if( rate < NeedGauge - 0.0001f ){
				return false;
			}
			return true;
		}

		// 状態番号の制限チェック
		public bool isLimitParamStatusNo( int no )
		{
			// Values below 0 switch each test off. LimitStatusNo requires an exact match and
			// LimitStatusNoN forbids one: with LimitStatusNo 2, no 3 fails; with LimitStatusNoN 2,
			// no 2 fails. With both at the -1 default, any number is accepted.
			if( mLimitParam.LimitStatusNo >= 0 && mLimitParam.LimitStatusNo != no ){
				return false;
			}
			if( mLimitParam.LimitStatusNoN >= 0 && mLimitParam.LimitStatusNoN == no ){
				return false;
			}
			return true;
		}

		// 高度の制限チェック
		public bool isLimitParamHeight( float height )
		{
			// Unlike the rate checks there is no margin, and the bounds are inclusive: with
			// LimitHeightB 1, height 1 passes and 0.9999 fails.
			if( mLimitParam.LimitHeightB > -1f && height < mLimitParam.LimitHeightB ){
				return false;
			}
			if( mLimitParam.LimitHeightS > -1f && height > mLimitParam.LimitHeightS ){
				return false;
			}
			return true;
		}

		/// <summary>
		/// Describes one step of a command input; Time defaults to -1 and every other member to its
		/// type's default.
		/// </summary>
		[System.SerializableAttribute]
		public class COMMAND_BUTTON
		{
			public enum eButtonType
			{
				DAT,				// 押している
				TRG,				// 押された瞬間
				POP,				// 離された瞬間
				REP,				// 連続で押されている
				PRE,				// 前の状態で
				BEAT,				// 連打
				SAME,				// 同時押し
				ORG,				// そのままのボタンが押されているか
			}

			public enum eCompareModeType
			{
				EQUAL,				// ボタン種類が一致している場合 正解
				AND,				// ボタン種類が部分的に合っていれば正解
			}

			public enum eSameMode
			{
				NONE,				// 通常同時押し
				ATK2,				// 弱2つの同時押し
				ATK_D,				// 溜め心魔を除く弱・中・強構成
				ATK_WM,				// 弱・中構成
			}

			public string		ApplyName;						// 適応コマンド入力メソッド名
			public uint			ButtonMask;						// 入力ボタンチェック？
			public uint			ButtonCheck;					// 未使用
			public eButtonType	ButtonType;						// 指定したボタンの状態
			public eCompareModeType	CompareMode;					// 比較方法
			public float		ChargeTime;						// 一定以上ボタンを押しているとクリア
			public float		Time = -1;							// コマンド受付制限時間（入力受付始まってから）
			public eSameMode	Same;							// 同時押し用コマンドタイプ
			public bool			Dash;							// コマンド受付可能になったらそのまま押しっぱなしでも発動する
			public bool			Roll;							// 1/2回転コマンド有効化
			public bool			LeverAndAtack;					// レバー＋攻撃でコマンド発動
		}

		///////////////////////////////////
	
		[System.SerializableAttribute]
		public class CHECK_SKILL_FLAG
		{
			public bool					SAME;					// ショートコマンド入力を行いたい場合に使用
			public bool					MOVE;					// 移動スキルでむ起きあがりモーションから行います
			public bool					SUPERCANCEL;			// 必殺技キャンセル不可
			public bool					GUARDCANCEL;			// ガードキャンセル可能
			public bool					DAMAGECANCEL;			// ダメージキャンセル可能
			public bool					WAKEUPCANCEL;			// 起き上がりキャンセル可能
			public bool					ATKCAN_ALWAYS;			// 攻撃キャンセルは無条件で発動
			public bool					ATKCAN_NOHIT;			// 攻撃がヒットしていない場合のみキャンセル可能
			public bool					ATKCAN_FAST;			// クールダウン中に攻撃キャンセル可能
			
public bool					NPRECLEAR;				// 前回当たっていたらキャンセル
			public bool					NPRECLEAR2;				// 前回の技では出来ない
			public bool					BACKREVERSE;			// 後ろ向きの場合に技を反転させる
			public bool					ADDAIRSPATK;			// 空中必殺で複数出せる用に
			public bool					NOTAIRSPATK;			// 空中必殺の数を消費しない
			public bool					SETWORKANMREQ;			// アニメ差し替えが有る場合、コマンドで出した場合必ずジャンプとかも含めて開始させる
			public bool					JUMP;					// ジャンプ中限定の技
			public bool					BC_TREAD_FW_LONG;		//前方向に歩くのではなく小ジャンプしてから距離を詰める
		}

		///////////////////////////////////

		[System.SerializableAttribute]
		public class CHECK_ANM_FLAG
		{
			/// <summary>
			/// The field names match CHECKFLAG's positive animation switches one for one, but the
			/// types are unrelated, so values cannot be assigned across without copying each
			/// switch.
			/// </summary>
			public bool					AnmF_STAND;				// スタンド
			public bool					AnmF_SIT;				// 屈み
			public bool					AnmF_IDLE;				// 立ち
			public bool					AnmF_JUMP;				// ジャンプ
			public bool					AnmF_FLOAT;				// 空中移動
			public bool					AnmF_FORWARD;			// 前進
			public bool					AnmF_STEP;				// バックステップ
			public bool					AnmF_DASH;				// ダッシュ
			public bool					AnmF_ATTACK;			// 技
			public bool					AnmF_SPATK;				// 必殺技
			public bool					AnmF_EXATK;				// 特殊技
			public bool					AnmF_GUARD;				// ガード
			public bool					AnmF_DAMAGE;			// 食らい
			public bool					AnmF_DOWN;				// ダウン
			public bool					AnmF_WAKEUP;			// 起き上がり
			public bool					AnmF_THROW;				// 投げ
			public bool					AnmF_TDOWN;				// 投げダウン
		}	

		[System.SerializableAttribute]
		public class CHECK_NOT_ANM_FLAG
		{
			public bool					AnmNF_STAND;			// スタンド
			public bool					AnmNF_SIT;				// 屈み
			public bool					AnmNF_IDLE;				// 立ち
			public bool					AnmNF_JUMP;				// ジャンプ
			public bool					AnmNF_FLOAT;			// 空中移動
			public bool					AnmNF_FORWARD;			// 前進
			public bool					AnmNF_STEP;				// ステップ
			public bool					AnmNF_DASH;				// ダッシュ
			public bool					AnmNF_ATTACK;			// 技
			public bool					AnmNF_SPATK;			// 必殺技
			public bool					AnmNF_EXATK;			// 特殊技
			public bool					AnmNF_GUARD;			// ガード
			public bool					AnmNF_DAMAGE;			// ダメージ
			public bool					AnmNF_DOWN;				// ダウン
			public bool					AnmNF_WAKEUP;			// 起き上がり
			public bool					AnmNF_THROW;			// 投げ
			public bool					AnmNF_TDOWN;			// 投げダウン
		}	

		///////////////////////////////////
		[System.SerializableAttribute]
		public class CHECK_PRG_FLAG
		{
			/// <summary>
			/// Has fewer switches than CHECKFLAG's program part; the negative hit switches exist
			/// only there.
			/// </summary>
			public bool					PrgF_HIT;					// 攻撃がヒットしているとき
			public bool					PrgF_GHIT;					// 攻撃がガードされているとき
			public bool					PrgF_HIT_OR_GHIT;			// 攻撃がヒット・ガードされているとき

			public bool					PrgF_FALL;					// 足を地面に着いている状態
			public bool					PrgF_NFALL;					// 何処にも足が着いていない状態(絶対に離れる場合は直接書いてください)
			public bool					PrgF_NOYETDOUBLEJUMP;		// ジャンプ回数を満たしている
		}

		///////////////////////////////////

		[System.SerializableAttribute]
		public class CHECK_ETC2_FLAG
		{
			public bool					Etc2_AERIALCHASE;			// 空中追撃を行えるかどうか
		}	

		[System.SerializableAttribute]
		public class CHECK_NOT_ETC2_FLAG
		{
			public bool					Etc2_AERIALCHASE;			// 空中追撃を行えるかどうか
		}	
		///////////////////////////////////

		[System.SerializableAttribute]
		public class CHECK_USR_FLAG
		{
			/// <summary>
			/// Thirty-two switches, USRF_00 to USRF_31, matching the bit positions that
			/// CheckUsrFlag tests.
			/// </summary>
			public bool					USRF_00;
			public bool					USRF_01;
			public bool					USRF_02;
			public bool					USRF_03;
			public bool					USRF_04;
			public bool					USRF_05;
			public bool					USRF_06;
			public bool					USRF_07;
			public bool					USRF_08;
			public bool					USRF_09;
			public bool					USRF_10;
			public bool					USRF_11;
			public bool					USRF_12;
			public bool					USRF_13;
			public bool					USRF_14;
			public bool					USRF_15;
			public bool					USRF_16;
			public bool					USRF_17;
			public bool					USRF_18;
			public bool					USRF_19;
			public bool					USRF_20;
			public bool					USRF_21;
			public bool					USRF_22;
			public bool					USRF_23;
			public bool					USRF_24;
			public bool					USRF_25;
			public bool					USRF_26;
			public bool					USRF_27;
			public bool					USRF_28;
			public bool					USRF_29;
			public bool					USRF_30;
			public bool					USRF_31;
		}	

		[System.SerializableAttribute]
		public class CHECK_NOT_USR_FLAG
		{
			/// <summary>
			/// The negative counterparts, USRNF_00 to USRNF_31, on the same bit positions.
			/// </summary>
			public bool					USRNF_00;
			public bool					USRNF_01;
			public bool					USRNF_02;
			public bool					USRNF_03;
			public bool					USRNF_04;
			public bool					USRNF_05;
			public bool					USRNF_06;
			public bool					USRNF_07;
			public bool					USRNF_08;
			public bool					USRNF_09;
			public bool					USRNF_10;
			public bool					USRNF_11;
			public bool					USRNF_12;
			public bool					USRNF_13;
			public bool					USRNF_14;
			public bool					USRNF_15;
			public bool					USRNF_16;
			public bool					USRNF_17;
			public bool					USRNF_18;
			public bool					USRNF_19;
			public bool					USRNF_20;
			public bool					USRNF_21;
			public bool					USRNF_22;
			public bool					USRNF_23;
			public bool					USRNF_24;
			public bool					USRNF_25;
			public bool					USRNF_26;
			public bool					USRNF_27;
			public bool					USRNF_28;
			public bool					USRNF_29;
			public bool					USRNF_30;
			public bool					USRNF_31;
		}	

		///////////////////////////////////

		[System.SerializableAttribute]
		public class LimitParam
		{
			public ChrAbility.eType	LimitAbility;				// ＢＯ制限

			public ChrAbility.eType	LimitAbilityN;				// ＢＯ制限
			/// <summary>
			/// A -1 default marks a limit as off for the checks in CommandCondition. 0 is a real
			/// limit, so switching a limit off means setting it to -1 or lower, not 0.
			/// </summary>
			public float			LimitLifeRateB	= -1;		// ライフの残量（～以上で出来る）
			public float			LimitLifeRateS	= -1;		// ライフの残量（～以下で出来る）
			public float			LimitGaugeRateB	= -1;		// ゲージの残量（～以上で出来る）
			public float			LimitGaugeRateS	= -1;		// ゲージの残量（～以下で出来る）
			public float			LimitRLifeRateB	= -1;		// リライフの残量
			/// <summary>
			/// These count limits have no initializer and start at 0; this class contains no check
			/// for them.
			/// </summary>
			public int				LimitJumpCount;				// ジャンプ可能回数以下でしか出来ない
			public int				LimitAirSpatk;				// 空中必殺可能回数以下でしか出来ない
			public int				LimitAirSpatkEach;			// 空中必殺可能回数以下でしか出来ない
			public int				LimitHVRCount;				// ＨＶ残り以下
			public int				LimitStatusNo	= -1;		// スタンドの状態番号
			public int				LimitStatusNoN	= -1;		// スタンドの状態番号
			
			/// <summary>
			/// Member names of eANIMNO, parsed on first read by LimitAnmno and LimitAnmnoOld; the
			/// default is the text "NONE".
			/// </summary>
			public string			LimitAnm = "NONE";		// アニメタグの指定，指定したタグ以下でないと使用出来ない
			public string			LimitAnmOld = "NONE";		// アニメタグの指定，指定したタグ以下でないと使用出来ない
		
			/// <summary>
			/// NUM marks the cache as not yet parsed. These fields are private, so Unity does not
			/// serialize them, and a loaded object always starts at NUM and parses again.
			/// </summary>
			private AnimBase.eANIMNO	mLimitAnmno = AnimBase.eANIMNO.NUM;
			private AnimBase.eANIMNO	mLimitAnmnoOld = AnimBase.eANIMNO.NUM;

			public AnimBase.eANIMNO	LimitAnmno {
				get{
					// Enum.Parse is case-sensitive here and throws if LimitAnm is not a member
					// name, including when it is null. The result is cached, so changing LimitAnm
					// after the first read has no effect; if the text is "NUM" itself, the cache
					// never fills and each read parses again.
					if( mLimitAnmno == AnimBase.eANIMNO.NUM ) mLimitAnmno = (AnimBase.eANIMNO)System.Enum.Parse( typeof(AnimBase.eANIMNO),LimitAnm );
					return mLimitAnmno;
				}
			}
			public AnimBase.eANIMNO	LimitAnmnoOld {
				get{
					// Performs the same lazy parse and caching for LimitAnmOld.
					if( mLimitAnmnoOld == AnimBase.eANIMNO.NUM ) mLimitAnmnoOld = (AnimBase.eANIMNO)System.Enum.Parse( typeof(AnimBase.eANIMNO),LimitAnmOld );
					return mLimitAnmnoOld;
				}
			}

			public float			LimitHeightB = -1;			// 高度の残量（～以上で出来る）
			public float			LimitHeightS = -1;			// 高度の残量（～以下で出来る）

			public LimitParam()
			{
			}

			/// <summary>
			/// Holds limit switches such as ADVGUARD; LimitFlags has no initializer.
			/// </summary>
			[System.SerializableAttribute]
			public class CHECK_LIMIT_FLAG
			{
				public bool			ADVGUARD;					// 現在アドバンスガード中でないと出来ない
			}

			public CHECK_LIMIT_FLAG			LimitFlags;			// 制限フラグ
		}
	}

	// アニメーションの情報
	[System.SerializableAttribute]
	public class AnimParam
	{
		public string				Name = string.Empty;
		public List<string>			MotNameList = new List<string>();
		/// <summary>
		/// The cancel and jump-cancel frames default to -1. Init resets them to -1 and also sets
		/// KengekiCanselFrame to -1, although that field has no initializer and starts at 0 on a
		/// new object.
		/// </summary>
		public float				NormalCancel = -1;			// 通常キャンセル可能フレーム
		public float				TakeOnFrame = -1;
		public bool					JumpCancel;					// ジャンプキャンセル可能か
		public float				JumpCancelS = -1;			// ジャンプキャンセル発生開始フレーム
		public float				JumpCancelE = -1;			// ジャンプキャンセル発生終了フレーム
		public float				KengekiAtkFrame = -1;		// 攻撃剣業時の発動フレーム
		public float				KengekiCanselFrame;			// 攻撃剣業発生後のキャンセル

		public List< MoveRequest >	MoveRequestList = new List< MoveRequest >();	// 移動要求リスト
		public List< RollRequest >	RollRequestList = new List< RollRequest >();	// 振り向き要求リスト
		public List<CancelMoveOrder>CancelMoveOrderList = new List<CancelMoveOrder>();

		public List< AirHitMoveRequest > AirHitMoveRequestList = new List< AirHitMoveRequest >();	// 空中浮かせヒット時の移動幅差し替え用フレーム

		public List<OptionRequest>	OptionRequestList = new List<OptionRequest>();	// オプション表示リスト
		public List<HandRequest>	HandRequestList = new List<HandRequest>();	// 手リスト
		public List<FaceRequest>	FaceRequestList = new List<FaceRequest>();	// 表情リスト

		/// <summary>
		/// Init clears this and Set raises it, so it is true after a copy and false after a reset;
		/// nothing else in this class changes it.
		/// </summary>
		public bool					FOOTTAKEON_ON;				// フット設定が正常に終了してから送ってください

		public bool					Invincible;					// 通常無敵
		public List<InvincibleSetting> InvincbleSet = new List<InvincibleSetting>();	// 詳細無敵設定

		public bool					SuperArmor;					// 強制力のあるスーパーアーマーモード(この時のみアニメ遷移でもファンクションが実行されるアーマー)
		public float				SuperArmorFrameS;			// スーパーアーマー開始フレーム(範囲はアニメ時間と同一)
		public float				SuperArmorFrameE;			// スーパーアーマー終了フレーム(範囲はアニメ時間と同一)
		public int					SuperArmorPower = -1;		// スーパーアーマー値（弱１，中２，強３，EX４以上，指定無し５以下で相殺無し）

		public bool					EnableChanceTime;			// チャンスタイム設定有り
		public float				ChanceTimeStartFrame;		// チャンスタイム開始フレーム
		public float				ChanceTimeEndFrame;			// チャンスタイム終了フレーム

		public bool					EnableCounterTime;			// 反撃受付有り
		public float				CounterTimeStartFrame;		// 反撃受付開始フレーム
		public float				CounterTimeEndFrame;		// 反撃受付終了フレーム

		public bool					CamDirection;				// カメラ演出
		/// <summary>
		/// NonSerialized step fields hold runtime progress, not data. Unity does not save them,
		/// Init puts each back to WAIT, and WAIT is 0, so a new object also starts there.
		/// </summary>
		[System.NonSerialized]
		public ChrParam.AnimParam.TIMESTOPSTEP				CamDirectionStep;				// カメラ演出開始フラグ
		public CamDirectionSetting	CamDirectionSet = new CamDirectionSetting();	// カメラ演出設定

		public bool					TimeStop;					// タイムストップ開始
		public float				TimeStopStart;				// タイムストップ開始フレーム
		public float				TimeStopEnd;				// タイムストップ終了フレーム
		[System.NonSerialized]
		public ChrParam.AnimParam.TIMESTOPSTEP	TimeStopStep;				// タイムストップステップ

		public bool					CutIn2D;					// 2Dカットイン
		public float				CutIn2DStart;				// 2Dカットイン開始フレーム
		public float				CutIn2DEnd;					// 2Dカットイン終了フレーム
		[System.NonSerialized]
		public ChrParam.AnimParam.TIMESTOPSTEP	CutIn2DStep;				// 2Dカットインステップ

		public bool					isCutInSkillName;					// 技名カットイン
		public bool					isCutInSkillNameSlow;					// 2Dカットイン
		public float				CutInSkillNameStart;				// 2Dカットイン開始フレーム
		public float				CutInSkillNameSlowRate = 0.0f;
		public float				CutInSkillNameSlowTime = 0.0f;
		public float				CutInSkillNameEnd;					// 2Dカットイン終了フレーム
		public int					CutInSkillTextureId = 0;			// 必要なテクスチャID
		[System.NonSerialized]
		public ChrParam.AnimParam.TIMESTOPSTEP	CutInSkillNameStep;				// 2Dカットインステップ

		public List<CameraShakeRequest>	CameraShakeRequestList = new List< CameraShakeRequest >();

		public List<FlagRequest> FlagRequestList = new List<FlagRequest>();

		public List<float>		GeneralF = new List<float>();	// 汎用ファンクション用

		public List<ColDamageListNameSetting> ColDamageListNameRequest = new List<ColDamageListNameSetting>();	// ダメージ判定カテゴリリストを呼んでもらうための名前

		/// <summary>
		/// Leaves every list at its initializer, which is empty, and every other field at its
		/// declared default.
		/// </summary>
		public AnimParam()
		{
		}

		/// <summary>
		/// Init runs first so that the lists Set only appends to start empty; the result holds its
		/// own copies of param's request lists.
		/// </summary>
		public AnimParam( AnimParam param )
		{
			Init();
			Set( param );
		}

		// 初期化
		public void Init()
		{
			// Resets the animation to an empty state: the request lists are cleared, frame values
			// are set to -1 or 0 and the step fields to WAIT. MotNameList is not touched here; Set
			// clears and refills it.
			Name = string.Empty;
			NormalCancel = -1;							// 通常キャンセル可能フレーム
			JumpCancel = false;
			JumpCancelS = -1;							// ジャンプキャンセル可能フレーム
			JumpCancelE = -1;							// ジャンプキャンセル可能フレーム
			KengekiAtkFrame = -1;
			KengekiCanselFrame = -1;

			HandRequestList.Clear();					// 手リスト
			FaceRequestList.Clear();					// 表情リスト
			OptionRequestList.Clear();					// オプション表示リスト

			MoveRequestList.Clear();					// 移動リスト
			RollRequestList.Clear();					// 振り向きリスト
			CancelMoveOrderList.Clear();				// 入れ替えリスト
			AirHitMoveRequestList.Clear();				// 空中ヒット用移動幅差し替えリスト
			Invincible			= false;
			InvincbleSet.Clear();						// 詳細無敵設定リスト
			SuperArmor			= false;
			SuperArmorFrameS	= 0;
			SuperArmorFrameE	= 0;
			SuperArmorPower		= -1;

			EnableChanceTime	= false;
			ChanceTimeStartFrame = 0;
			ChanceTimeEndFrame	 = 0;

			EnableCounterTime	= false;
			CounterTimeStartFrame = 0;
			CounterTimeEndFrame	 = 0;

			CamDirection		= false;
			CamDirectionSet.Clear();
			CamDirectionStep	= TIMESTOPSTEP.WAIT;
			CameraShakeRequestList.Clear();

			TimeStop			= false;
			TimeStopStart		= 0;
			TimeStopEnd			= 0;
			TimeStopStep		= TIMESTOPSTEP.WAIT;

			CutIn2D				= false;
			CutIn2DStart		= 0;
			CutIn2DEnd			= 0;
			CutIn2DStep			= TIMESTOPSTEP.WAIT;

			isCutInSkillName			= false;
			CutInSkillNameStart			= 0;
			isCutInSkillNameSlow		= false;
			CutInSkillNameSlowRate		= 0.0f;
			CutInSkillNameSlowTime		= 0.0f;
			CutInSkillNameEnd			= 0;
			CutInSkillTextureId			= 0;
			CutInSkillNameStep			= TIMESTOPSTEP.WAIT;

			GeneralF.Clear();							// 一応アニメーション遷移でクリア
			FlagRequestList.Clear();
			ColDamageListNameRequest.Clear();

			FOOTTAKEON_ON		= false;
		}

		// コピー用
		public void Set( AnimParam param )
		{
			// Copies param into this object. Each request list is rebuilt with new objects from
			// their copy constructors, so edits to a copy's requests do not reach param, and
			// copied requests that carry a finished flag start with it false. When reusing an
			// existing object, call Init first, as the copy constructor does, because
			// InvincbleSet, GeneralF, FlagRequestList and ColDamageListNameRequest are only
			// appended to here.
			Name				= param.Name;
			MotNameList.Clear();
			for( int ii = 0 ; ii < param.MotNameList.Count ; ii++ ){
				MotNameList.Add( param.MotNameList[ii] );
			}
			NormalCancel		= param.NormalCancel;							// 通常キャンセル可能フレーム
			JumpCancel			= param.JumpCancel;
			JumpCancelS			= param.JumpCancelS;							// ジャンプキャンセル可能フレーム
			JumpCancelE			= param.JumpCancelE;							// ジャンプキャンセル可能フレーム
			KengekiAtkFrame		= param.KengekiAtkFrame;
			KengekiCanselFrame	= param.KengekiCanselFrame;

			FaceRequestList.Clear();					// 表情リスト
			for( int ii = 0 ; ii < param.FaceRequestList.Count ; ii++ ){
				FaceRequestList.Add( new FaceRequest(param.FaceRequestList[ii]) );
			}
			HandRequestList.Clear();					// 手リスト
			for( int ii = 0 ; ii < param.HandRequestList.Count ; ii++ ){
				HandRequestList.Add( new HandRequest(param.HandRequestList[ii]) );
			}
			OptionRequestList.Clear();					// オプション表示リスト
			for( int ii = 0 ; ii < param.OptionRequestList.Count ; ii++ ){
				OptionRequestList.Add( new OptionRequest(param.OptionRequestList[ii]) );
			}

			MoveRequestList.Clear();					// 移動リスト
			for( int ii = 0 ; ii < param.MoveRequestList.Count ; ii++ ){
				MoveRequestList.Add( new MoveRequest(param.MoveRequestList[ii]) );
			}
			RollRequestList.Clear();					// 振り向きリスト
			for( int ii = 0 ; ii < param.RollRequestList.Count ; ii++ ){
				RollRequestList.Add( new RollRequest(param.RollRequestList[ii]) );
			}
			CancelMoveOrderList.Clear();				// 入れ替えリスト
			for( int ii = 0 ; ii < param.CancelMoveOrderList.Count ; ii++ ){
				CancelMoveOrderList.Add( new CancelMoveOrder(param.CancelMoveOrderList[ii]) );
			}
			AirHitMoveRequestList.Clear();				// 空中ヒット用移動幅変更
			for( int ii = 0 ; ii < param.AirHitMoveRequestList.Count ; ii++ ){
				AirHitMoveRequestList.Add( new AirHitMoveRequest(param.AirHitMoveRequestList[ii]) );
			}
			Invincible			= param.Invincible;
			for( int ii = 0 ; ii < param.InvincbleSet.Count ; ii++ ){
				InvincbleSet.Add( new InvincibleSetting(param.InvincbleSet[ii]) );
			}
			SuperArmor			= param.SuperArmor;
			SuperArmorFrameS	= param.SuperArmorFrameS;
			SuperArmorFrameE	= param.SuperArmorFrameE;
			SuperArmorPower		= param.SuperArmorPower;

			EnableChanceTime	= param.EnableChanceTime;
			ChanceTimeStartFrame = param.ChanceTimeStartFrame;
			ChanceTimeEndFrame	 = param.ChanceTimeEndFrame;

			EnableCounterTime	= param.EnableCounterTime;
			CounterTimeStartFrame = param.CounterTimeStartFrame;
			CounterTimeEndFrame	 = param.CounterTimeEndFrame;

			TimeStop			= param.TimeStop;
			TimeStopStart		= param.TimeStopStart;
			TimeStopEnd			= param.TimeStopEnd;
			TimeStopStep		= TIMESTOPSTEP.WAIT;

			CamDirection		= param.CamDirection;
			// CamDirectionSet is kept and overwritten through its own Set, so the same object
			// survives the copy.
			CamDirectionSet.Set( param.CamDirectionSet );
			CamDirectionStep	= TIMESTOPSTEP.WAIT;
			CameraShakeRequestList.Clear();				// カメラシェイク
			for( int ii = 0 ; ii < param.CameraShakeRequestList.Count ; ii++ ){
				CameraShakeRequestList.Add( new CameraShakeRequest(param.CameraShakeRequestList[ii]) );
			}

			CutIn2D				= param.CutIn2D;
			CutIn2DStart		= param.CutIn2DStart;
			CutIn2DEnd			= param.CutIn2DEnd;
			CutIn2DStep			= TIMESTOPSTEP.WAIT;

			isCutInSkillName		= param.isCutInSkillName;
			CutInSkillNameStart		= param.CutInSkillNameStart;
			isCutInSkillNameSlow	= param.isCutInSkillNameSlow;
			CutInSkillNameSlowRate	= param.CutInSkillNameSlowRate;
			CutInSkillNameSlowTime	= param.CutInSkillNameSlowTime;
			CutInSkillNameEnd		= param.CutInSkillNameEnd;
			CutInSkillTextureId		= param.CutInSkillTextureId;
			CutInSkillNameStep			= param.CutInSkillNameStep;


			for( int ii = 0 ; ii < param.GeneralF.Count ; ii++ ){
				GeneralF.Add( param.GeneralF[ii] );
			}
			for( int ii = 0 ; ii < param.FlagRequestList.Count ; ii++ ){
				FlagRequestList.Add( new FlagRequest( param.FlagRequestList[ii] ) );
			}
			for( int ii = 0 ; ii < param.ColDamageListNameRequest.Count ; ii++ ){
				ColDamageListNameRequest.Add( new ColDamageListNameSetting(param.ColDamageListNameRequest[ii]) );
			}


			FOOTTAKEON_ON			= true;
		}

		/// <summary>
		/// Replaces only the face, hand and option request lists with copies from param, leaving
		/// timing, armour, camera and every other setting unchanged.
		/// </summary>
		public void SetPartsParam( AnimParam param )
		{
			FaceRequestList.Clear();					// 表情リスト
			for( int ii = 0 ; ii < param.FaceRequestList.Count ; ii++ ){
				FaceRequestList.Add( new FaceRequest(param.FaceRequestList[ii]) );
			}
			
			HandRequestList.Clear();					// 手リスト
			for( int ii = 0 ; ii < param.HandRequestList.Count ; ii++ ){
				HandRequestList.Add( new HandRequest(param.HandRequestList[ii]) );
			}
			
			OptionRequestList.Clear();					// オプション表示リスト
			for( int ii = 0 ; ii < param.OptionRequestList.Count ; ii++ ){
				OptionRequestList.Add( new OptionRequest(param.OptionRequestList[ii]) );
			}
		}

		// 移動要求リスト
		[System.SerializableAttribute]
		public class MoveRequest
		{
			/// <summary>
			/// Finished is runtime state only: it is not serialized, and Init and Set both clear
			/// it, so a copied request starts unfinished.
			/// </summary>
			[System.NonSerialized]
			public bool					Finished;			// フレームチェック用フラグ
			/// <summary>
			/// -1 is the unset value; the parameterless constructor runs Init, which sets -1 again
			/// after the field initializer.
			/// </summary>
			public float				MoveFrame = -1;		// 移動開始フレーム
			public float				FSpd;				// X移動速度
			public float				FAcl;				// X移動加速
			public bool					Jump;				// 移動Y座標指示
			public float				YSpd;				// Y移動速度
			public float				YAcl;				// Y移動加速
			public bool					Inert;				// 慣性
			public float				Ispd;				// 慣性用X移動速度
			public float				IAcl;				// 慣性用X移動加速
			public float				IDir;				// 慣性用X移動加速
			public float				Bspd;				// 外力用
			public float				BAcl;				// 外力用
			public float				BspdMax;			// 外力用
			public float				BDir;				// 外力用

			/// <summary>
			/// Copies through Set, so every movement value is taken from request and Finished
			/// starts false; request must be non-null.
			/// </summary>
			public MoveRequest( MoveRequest request )
			{
				Set( request );
			}

			public MoveRequest()
			{
				Init();
			}

			public void Init()
			{
				Finished		= false;
				MoveFrame		= -1;// 移動開始フレーム
				FSpd			= 0;	// X移動速度
				FAcl			= 0;	// X移動加速
				Jump			= false;	// 移動Y座標指示
				YSpd			= 0;		// Y移動速度
				YAcl			= 0;	// Y移動加速
				Inert			= false;	// 慣性
				Ispd			= 0;	// 慣性用X移動速度
				IAcl			= 0;	// 慣性用X移動加速
				IDir			= 0;	// 慣性用X移動加速
				Bspd			= 0;	// 外力用
				BAcl			= 0;	// 外力用
				BspdMax			= 0;
				BDir			= 0;
			}

			public void Set( MoveRequest request )
			{
				Finished		= false;
				MoveFrame		= request.MoveFrame;
				FSpd			= request.FSpd;				// X移動速度
				FAcl			= request.FAcl;				// X移動加速
				Jump			= request.Jump;				// 移動Y座標指示
				YSpd			= request.YSpd;				// Y移動速度
				YAcl			= request.YAcl;				// Y移動加速
				Inert			= request.Inert;				// 慣性
				Ispd			= request.Ispd;				// 慣性用X移動速度
				IAcl			= request.IAcl;				// 慣性用X移動加速
				IDir			= request.IDir;				// 慣性用X移動加速
				Bspd			= request.Bspd;				// 外力用
				BAcl			= request.BAcl;				// 外力用
				BspdMax			= request.BspdMax;				// 外力用
				BDir			= request.BDir;				// 外力用
			}
		}

		// 振り向き要求リスト
		[System.SerializableAttribute]
		public class RollRequest
		{
			/// <summary>
			/// Handles Finished the same way as MoveRequest: it is not serialized, and Init and Set
			/// both clear it.
			/// </summary>
			[System.NonSerialized]
			public bool					Finished;			// フレームチェック用フラグ
			public float				MoveFrame = -1;		// 移動開始フレーム
			public float				RollSpd;				// 回転移動速度
			public float				RollAcl;				// 回転移動加速
			public float				RollTime;				// 回転移動時間
			public bool					bTarget;				// 対象者の方向に向く場合

			public RollRequest( RollRequest request )
			{
				Set( request );
			}

			public RollRequest()
			{
				Init();
			}

			public void Init()
			{
				Finished		= false;
				MoveFrame		= -1;// 移動開始フレーム
				RollSpd			= 0;	// 回転移動速度
				RollAcl			= 0;	// 回転移動加速
				RollTime		= 0;	// 回転移動時間
				bTarget			= false;	// 対象者の方向に向く場合
			}

			public void Set( RollRequest request )
			{
				Finished		= false;
				MoveFrame		= request.MoveFrame;
				RollSpd			= request.RollSpd;			// 回転移動速度
				RollAcl			= request.RollAcl;			// 回転移動加速
				RollTime		= request.RollTime;			// 回転移動時間
				bTarget			= request.bTarget;			// 対象者の方向に向く場合
			}
		}


		// 入れ替えリスト
		[System.SerializableAttribute]
		public class CancelMoveOrder
		{
			/// <summary>
			/// Uses a FrameS/FrameE window instead of a single start frame and has no Finished
			/// flag; otherwise its movement fields match MoveRequest.
			/// </summary>
			public float				FrameS = -1;		// 入れ替え開始フレーム
			public float				FrameE = -1;		// 入れ替え終了フレーム

			public float				FSpd;				// X移動速度
			public float				FAcl;				// X移動加速

			public bool					Jump;				// 移動Y座標指示
			public float				YSpd;				// Y移動速度
			public float				YAcl;				// Y移動加速

			public bool					Inert;				// 慣性
			public float				Ispd;				// 慣性用X移動速度
			public float				IAcl;				// 慣性用X移動加速
			public float				IDir;				// 慣性用X移動加速

			public float				Bspd;				// 外力用
			public float				BAcl;				// 外力用
			public float				BspdMax;
			public float				BDir;

			public CancelMoveOrder( CancelMoveOrder request )
			{
				Set( request );
			}

			public CancelMoveOrder()
			{
				Init();
			}

			public void Init()
			{
				FrameS			= -1;
				FrameE			= -1;
				FSpd			= 0;	// X移動速度
				FAcl			= 0;	// X移動加速
				Jump			= false;	// 移動Y座標指示
				YSpd			= 0;	// Y移動速度
				YAcl			= 0;	// Y移動加速
				Inert			= false;	// 慣性
				Ispd			= 0;	// 慣性用X移動速度
				IAcl			= 0;	// 慣性用X移動加速
				IDir			= 0;		// 慣性用X移動加速
				Bspd			= 0;	// 外力用
				BAcl			= 0;	// 外力用
				BspdMax			= 0;
				BDir			= 0;
			}

			public void Set( CancelMoveOrder request )
			{
				FrameS			= request.FrameS;
				FrameE			= request.FrameE;
				FSpd			= request.FSpd;				// X移動速度
				FAcl			= request.FAcl;				// X移動加速
				Jump			= request.Jump;				// 移動Y座標指示
				YSpd			= request.YSpd;				// Y移動速度
				YAcl			= request.YAcl;				// Y移動加速
				Inert			= request.Inert;				// 慣性
				Ispd			= request.Ispd;				// 慣性用X移動速度
				IAcl			= request.IAcl;				// 慣性用X移動加速
				IDir			= request.IDir;				// 慣性用X移動加速
				Bspd			= request.Bspd;				// 外力用
				BAcl			= request.BAcl;				// 外力用
				BspdMax			= request.BspdMax;
				BDir			= request.BDir;
			}
		}

		// 空中ヒット用移動量変更
		[System.SerializableAttribute]
		public class AirHitMoveRequest
		{
			/// <summary>
			/// Only the copy constructor is declared, so C# supplies no parameterless one, and code
			/// can only create new objects of this type from an existing request.
			/// </summary>
			public bool		AirHitEnable;	// こちらが有効な場合のみ以下のパラメータを使用する
			public float	AirHitFSpd;		// X移動速度
			public float	AirHitFAcl;		// X移動加速
			public float	AirHitYSpd;		// Y移動速度
			public float	AirHitYAcl;		// Y移動加速

			public AirHitMoveRequest( AirHitMoveRequest request )
			{
				Set( request );
			}
			
			public void Init()
			{
				AirHitEnable	= false;
				AirHitFSpd		= 0;						// 慣性用X移動速度
				AirHitFAcl		= 0;						// 慣性用X移動加速
				AirHitYSpd		= 0;						// 慣性用Y移動速度
				AirHitYAcl		= 0;						// 慣性用Y移動加速
			}
		
			public void Set( AirHitMoveRequest request )
			{
				AirHitEnable	= request.AirHitEnable;
				AirHitFSpd		= request.AirHitFSpd;						// 慣性用X移動速度
				AirHitFAcl		= request.AirHitFAcl;						// 慣性用X移動加速
				AirHitYSpd		= request.AirHitYSpd;						// 慣性用Y移動速度
				AirHitYAcl		= request.AirHitYAcl;						// 慣性用Y移動加速
			}
		}

		// オプション表示
		[System.SerializableAttribute]
		public class OptionRequest
		{
			/// <summary>
			/// Finish is not serialized, and Init clears it.
			/// </summary>
			[System.NonSerialized]
			public bool					Finish;				// 完了フラグ
			public float				DispFrame = -1;		// 処理開始フレーム
			public bool					Disp;				// 表示フラグ
			public bool					pearentAnimChange;	// アニメーションの再生時間を親のキャラクターと同時にする(攻撃の判定と描写を合わせたい時に使用)
			public string				OptionName = string.Empty;	// オプション制御名
			public string				MotionName = string.Empty;	// オプション制御モーション名
			public bool					isUnuseOptionName;	// オプション名がない（リストで持たないオプション）
			public ChrDefine.eJoint		JointPos = ChrDefine.eJoint.J_NULL;	// 指定がある場合，ジョイントを指定してそこに強制配置します
			
			public OptionRequest( OptionRequest request )
			{
				Set( request );
			}

			public OptionRequest()
			{
				Init();
			}

			public void Init()
			{
				Finish			= false;
				Disp			= false;
				pearentAnimChange = false;
				DispFrame		= -1;						// 処理開始フレーム
				OptionName		= string.Empty;					// オプション制御名
				MotionName		= string.Empty;					// オプション制御モーション名
				isUnuseOptionName = false;
				JointPos		= ChrDefine.eJoint.J_NULL;	
			}
		
			public void Set( OptionRequest request )
			{
				Disp			= request.Disp;						// 表示フラグ
				DispFrame		= request.DispFrame;					// 処理開始フレーム
				pearentAnimChange = request.pearentAnimChange;
				OptionName		= request.OptionName;					// オプション制御名
				MotionName		= request.MotionName;					// オプション制御モーション名
				isUnuseOptionName = request.isUnuseOptionName;
				JointPos		= request.JointPos;
			}
		}

		// 手の表示
		[System.SerializableAttribute]
		public class HandRequest
		{
			[System.NonSerialized]
			public bool					Finish;				// 完了フラグ
			public float				Frame = -1;		// 処理開始フレーム
			public bool					EndAnimStart;		// 最後のフレームにしますか(ちょっとでも早く欲しい場合はtrueに!!)
			public bool					leftChange;			// 左手のパーツを取り替えるか
			public HandList.HANDTYPE	leftHand;			// 左手の形
			public bool					rightChange;		// 右手のパーツを取り替えるか
			public HandList.HANDTYPE	rightHand;			// 右手の形
			
			public HandRequest( HandRequest request )
			{
				Set( request );
			}

			public HandRequest()
			{
				Init();
			}

			/// <summary>
			/// Init picks FIST for both hands and switches off both change flags.
			/// </summary>
			public void Init()
			{
				Finish		= false;
				Frame		= -1;	// 処理開始フレーム
				EndAnimStart = false;
				leftChange = false;
				leftHand = HandList.HANDTYPE.FIST;
				rightChange = false;
				rightHand = HandList.HANDTYPE.FIST;
			}
		
			public void Set( HandRequest request )
			{
				Finish		= false;
				Frame		= request.Frame;	// 処理開始フレーム
				EndAnimStart= request.EndAnimStart;	// 最後のフレームにしますか(ちょっとでも早く欲しい場合はtrueに!!)
				leftChange	= request.leftChange;		// 左手のパーツを取り替えるか
				leftHand	= request.leftHand;			// 左手の形
				rightChange	= request.rightChange;		// 右手のパーツを取り替えるか
				rightHand	= request.rightHand;		// 右手の形
			}
		}

		// 表情の表示
		[System.SerializableAttribute]
		public class FaceRequest
		{
			[System.NonSerialized]
			public bool					Finish;			// 完了フラグ
			public float				Frame = -1;		// 処理開始フレーム
			public bool					eyeChange;		// 目のパーツを取り替えるか
			public FaceList.EYETYPE		FaceEye;		// 目
			public bool					eyeLineChange;	// 目パーツを取り替えるか
			public FaceList.EYELINETYPE	FaceEyeLine;	// 顔の輪郭などが変わる
			public bool					mouthChange;	// 口のパーツを取り替えるか
			public FaceList.MOUTHTYPE	FaceMouth;		// 口
			
			public FaceRequest( FaceRequest request )
			{
				Set( request );
			}

			public FaceRequest()
			{
				Init();
			}

			/// <summary>
			/// Init sets each face part to its UNIQUE0 member and switches off all three change
			/// flags.
			/// </summary>
			public void Init()
			{
				Finish		= false;
				Frame		= -1;	// 処理開始フレーム
				eyeChange	= false;	// 目のパーツを取り替えるか
				FaceEye		= FaceList.EYETYPE.UNIQUE0;
				eyeLineChange	= false;	// 目元のパーツを取り替えるか
				FaceEyeLine	= FaceList.EYELINETYPE.UNIQUE0;
				mouthChange	= false;	// 口のパーツを取り替えるか
				FaceMouth	= FaceList.MOUTHTYPE.UNIQUE0;
			}
		
			public void Set( FaceRequest request )
			{
				Finish		= false;
				Frame		= request.Frame;	// 処理開始フレーム
				eyeChange	= request.eyeChange;	// 目のパーツを取り替えるか
				FaceEye		= request.FaceEye;
				eyeLineChange	= request.eyeLineChange;	// 目元のパーツを取り替えるか
				FaceEyeLine	= request.FaceEyeLine;
				mouthChange	= request.mouthChange;	// 口のパーツを取り替えるか
				FaceMouth	= request.FaceMouth;
			}
		}

		// 無敵詳細設定
		[System.SerializableAttribute]
		public class InvincibleSetting
		{
			public float				InvincibleFrameS;				// 無敵開始フレーム
			public float				InvincibleFrameE;				// 無敵終了フレーム
			public bool					ALL			;				// 全無敵
			public bool					BLOW		;				// 打撃無敵
			public bool					THROW		;				// 投げ無敵
			public bool					HIGH		;				// 上段無敵
			public bool					MID			;				// 中段無敵
			public bool					LOW			;				// 下段無敵

			public InvincibleSetting()
			{
			}

			/// <summary>
			/// Copies the frame window and each invincibility switch; the parameterless constructor
			/// leaves all of them false or 0.
			/// </summary>
			public InvincibleSetting( InvincibleSetting set )
			{
				InvincibleFrameS		=set.InvincibleFrameS;
				InvincibleFrameE		=set.InvincibleFrameE;
				ALL						=set.ALL;
				BLOW					=set.BLOW;
				THROW					=set.THROW;
				HIGH					=set.HIGH;
				MID						=set.MID;
				LOW						=set.LOW;
			}
		}

		// カメラ演出設定
		[System.SerializableAttribute]
		public class CamDirectionSetting
		{
			public float Start;						// 開始フレーム
			public float End;						// 終了フレーム
			public bool isChkPlaying;
			public bool isStartPos;
			public bool isStageVisible;
			public bool isEndHokan;					// 終了時に補間する
			public float Rate;
			public int FocusIn;
			public int Focus;
			public int FocusOut;
			public bool isTargetBehindMove;
			/// <summary>
			/// Vector3 is a struct, so Set copies the point instead of sharing it.
			/// </summary>
			public Vector3 Pos = Vector3.zero;		// 見る座標

			/// <summary>
			/// Clear and Set cover the same twelve members, so a field added here has to be added
			/// to both.
			/// </summary>
			public void Clear()
			{
				Start = 0;
				End = 0;
				Pos = Vector3.zero;
				Rate = 0;
				FocusIn = 0;
				Focus = 0;
				FocusOut = 0;
				isChkPlaying = false;
				isStartPos = false;
				isStageVisible = false;
				isEndHokan = false;
				isTargetBehindMove = false;
			}

			public void Set( CamDirectionSetting setting )
			{
				Start = setting.Start;
				End = setting.End;
				Pos = setting.Pos;
				Rate = setting.Rate;
				FocusIn = setting.FocusIn;
				Focus = setting.Focus;
				FocusOut = setting.FocusOut;
				isChkPlaying = setting.isChkPlaying;
				isStartPos = setting.isStartPos;
				isStageVisible = setting.isStageVisible;
				isEndHokan = setting.isEndHokan;
				isTargetBehindMove = setting.isTargetBehindMove;
			}
		}

		// カメラシェイク情報
		[System.SerializableAttribute]
		public class CameraShakeRequest
		{
			[System.NonSerialized]
			public bool				Finish;				// 完了フラグ
			public float				Frame = -1;					// 処理開始フレーム
			/// <summary>
			/// Has no initializer; Init and Set always assign a new StartParam, so each request
			/// owns its own.
			/// </summary>
			public shake_cs.StartParam	shakeParam;			// シェイク構造

			public CameraShakeRequest( CameraShakeRequest request )
			{
				Set( request );
			}

			public CameraShakeRequest()
			{
				Init();
			}

			public void Init()
			{
				Finish		= false;
				Frame		= -1;
				shakeParam	= new shake_cs.StartParam();
			}
		
			public void Set( CameraShakeRequest request )
			{
				Finish		= false;
				Frame		= request.Frame;
				// Builds the copy from four values of request.shakeParam, which must be non-null;
				// only those four carry over.
				shakeParam	= new shake_cs.StartParam( request.shakeParam.mTime, request.shakeParam.mPow, request.shakeParam.mDelta, request.shakeParam.mMode );
			}
		}

		// フラグ操作リクエスト
		[System.SerializableAttribute]
		public class FlagRequest
		{
			// 処理実行種別
			public enum eSetType
			{
				/// <summary>
				/// The members are 0 to 3, and SET is 0, so the value FLAG_CLASS.Init assigns is
				/// also the enum default.
				/// </summary>
				SET,			// 設定
				OR,				// 既存フラグに追記
				CLR,			// 既存フラグからクリア
				XOR,			// 既存に対して無かった場合のみ追加
			}

			[System.SerializableAttribute]
			public class FLAG_CLASS
			{
				public bool Generation;						// フラグ機能を使用するかどうか
				public eSetType	SetType;					// 実行種別
				/// <summary>
				/// A uint bit set, applied according to SetType.
				/// </summary>
				public uint		Flag;						// 指定フラグ

				/// <summary>
				/// The constructor leaves Generation false, SetType SET and Flag 0, which are the
				/// same values Init assigns.
				/// </summary>
				public FLAG_CLASS()
				{

				}

				public void Init()
				{
					Generation		= false;
					SetType			= eSetType.SET;
					Flag			= 0;
				}
			}


			/// <summary>
			/// Runtime-only, cleared by both Init and Set.
			/// </summary>
			[System.NonSerialized]
			public bool		Finished;					// 発動済みフラグ
			/// <summary>
			/// Has no initializer; the parameterless constructor runs Init, which sets it to -1.
			/// </summary>
			public float	FlagFrame;					// 指定フレーム

			public FLAG_CLASS AnmF;						// フラグ設定情報
			public FLAG_CLASS	PrgF;						// プログラムフラグ
			public FLAG_CLASS	NotF;						// フラグ設定情報(off)
			public FLAG_CLASS	Not2F;						// フラグ設定情報(off) ２
			public FLAG_CLASS	DmgF;						// ダメージフラグ
			public FLAG_CLASS	EtcF;						// 汎用フラグ
			public FLAG_CLASS	Etc2F;						// 汎用フラグ2

			

			// 描画用
			public FlagRequest( FlagRequest request )
			{
				Set( request );
			}

			public FlagRequest()
			{
				Init();
			}

			/// <summary>
			/// Gives each of the seven groups its own new FLAG_CLASS, so a fresh request shares
			/// nothing.
			/// </summary>
			public void Init()
			{
				Finished	= false;
				FlagFrame	= -1;		// リスト変更フレーム
				AnmF		= new FLAG_CLASS();		// 技設定情報
				AnmF.Init();
				PrgF		= new FLAG_CLASS();
				PrgF.Init();
				NotF		= new FLAG_CLASS();
				NotF.Init();
				Not2F		= new FLAG_CLASS();
				Not2F.Init();
				DmgF		= new FLAG_CLASS();
				DmgF.Init();
				EtcF		= new FLAG_CLASS();
				EtcF.Init();
				Etc2F		= new FLAG_CLASS();
				Etc2F.Init();
			}
			
			public void Set( FlagRequest request )
			{
				Finished	= false;
				FlagFrame	= request.FlagFrame;			// リスト変更フレーム
				// The seven groups are assigned by reference, so the copy and request hold the
				// same FLAG_CLASS objects, and a change to a group's Flag through either one is
				// seen by both. AnimParam.Set builds its copies through this constructor, so
				// copied animations share these groups with their source.
				AnmF		= request.AnmF;			// アニメフラグ
				PrgF		= request.PrgF;			// プログラムフラグ
				NotF		= request.NotF;			// フラグ設定情報
				Not2F		= request.Not2F;
				DmgF		= request.DmgF;			// ダメージフラグ
				EtcF		= request.EtcF;			// 汎用フラグ
				Etc2F		= request.Etc2F;			// 汎用フラグ2
			}
		}

		
		[System.SerializableAttribute]
		public class ColDamageListNameSetting
		{
			public float SetFrameS = 0.0f;							// ダメージ判定カテゴリ名を指定する時間(開始)
			public float SetFrameE = 0.0f;							// ダメージ判定カテゴリ名を指定する時間(終了)
			public string ListName = string.Empty;					// ダメージ判定カテゴリ名

			public ColDamageListNameSetting()
			{
			}

			/// <summary>
			/// Copies both frame bounds and the list name; strings are immutable, so the copy is
			/// independent.
			/// </summary>
			public ColDamageListNameSetting( ColDamageListNameSetting set )
			{
				SetFrameS	= set.SetFrameS;	// 指定開始フレーム
				SetFrameE	= set.SetFrameE;	// 指定終了フレーム
				ListName	= set.ListName;
			}
		}

		// タイムストップステップ
		public enum TIMESTOPSTEP
		{
			/// <summary>
			/// WAIT is 0, the value a new object's step fields hold before anything sets them.
			/// </summary>
			WAIT = 0,	// 待機開始
			STARTED,	// 開始まで動作
			END,	// 終了まで停止
		}
	}

	// 飛び道具の情報
	[System.SerializableAttribute]
	public class ShotParam
	{
		public string			name = string.Empty;						// 名前
		public string			shotScriptName = string.Empty;			// スクリプトファイル名
		/// <summary>
		/// lifeFrame and delayTime default to -1, and durability, durabilitySub and accele to 1;
		/// speed, gravity and addGravity start at 0.
		/// </summary>
		public float			lifeFrame = -1;			// 持続フレーム
		public float			delayTime = -1;			//	出現までの遅延フレーム
		public float			speed;				// 移動速度
		public float			accele = 1;			// 加速度
		public float			gravity;				// 空中重力
		public float			addGravity;			// 重力アプリ
		public float			durability = 1;		// 耐久力
		public float			durabilitySub = 1;		// 飛道具相殺フラグを付与した場合に判定をもらうレート
		public uint			shotPriority;		// 飛び道具相殺算出用強度優先
		public float			shotPushMaxSpeed = 10;
		public float			shotPushSpdPower = 1;
		public float			shotPushSpdFrontPower = 1;
		/// <summary>
		/// Each launch position and direction can come from a built-in joint enum or from a name
		/// string; Set copies both forms, and J_NULL and string.Empty are the unset defaults.
		/// </summary>
		public ChrDefine.eJoint		jointPos = ChrDefine.eJoint.J_NULL;		// 発射位置ジョイント
		public ChrDefine.eJoint		jointWay = ChrDefine.eJoint.J_NULL;			// 発射方向設定ジョイント
		public string		jointPosName = string.Empty;		// 独自の発射位置ジョイント
		public string		jointWayName = string.Empty;			// 独自の発射方向設定ジョイント
		/// <summary>
		/// Vector3 is a struct, so Set copies these offsets and error ranges by value.
		/// </summary>
		public Vector3			shootPosOfs = Vector3.zero;		// 発射位置オフセットベクトル
		public Vector3			shootWayOfs = Vector3.zero;			// 発射方向オフセットベクトル
		public Vector3			shootPosError = Vector3.zero;		// 発射時左右X,Z方向誤差
		public Vector3			shootWayError = Vector3.zero;			// 発射方向左右許容誤差
		public float			turnTargetRengeMin = -180;
		public float			turnTargetRengeMax = 180;
		public bool				bJointTarget;				// コントローラーの操作方向ではなく発射者判定の方向で飛ばす
		public float			hormingTurn = 0.01f;
		public float			hormingRadius;
		public float			hormingAngle;
		public float			noHormingTime;
		public float			hormingTime;
		public float			turnTime;
		public int			turnParentNo = -1;			// 操作元になってる子供以外が操作を行う場合に使用（基本この変数は一切使わない
		public int			turnHit = 0;
		public float			totalHormingAngle;
		public bool			copyShot;					// この設定を自分以外にも使えるようにする
		public string			originalShot = string.Empty;					// 元になった飛び道具

		// タイプ別のパラメータ
		public AtkParam			atkParam;					// 攻撃関係全般
		/// <summary>
		/// atkParam, eftParam and audioParam have no initializer, and Set assigns them by
		/// reference, so shots copied from one template share these objects.
		/// </summary>
		public EffectParam		eftParam;					// エフェクト設定
		public AudioParam		audioParam;

		/// <summary>
		/// Four uint bit sets with no initializer, copied as plain values.
		/// </summary>
		public uint				flag;
		public uint				flag2;
		public uint				notFlag;
		public uint				delayFlag;
	
		/// <summary>
		/// userDataF is a list with no initializer and is shared by reference after Set;
		/// userDataStr is a string and needs no copy.
		/// </summary>
		public List<float>			userDataF;			// 弾ごとにユニークなデータを持てるように
		public string			userDataStr;			// 弾ごとにユニークなデータを持てるように
		public int				bulletCost_W;			// 弾を発射必要な弾の弾薬（弱）
		public int				bulletCost_M;			// 弾を発射必要な弾の弾薬（中）
		public int				bulletCost_S;			// 弾を発射必要な弾の弾薬（強）
		public string			hitFloorEft = string.Empty;				// 床ヒット時に設置するエフェクト
		public string			hitWallEft = string.Empty;				// 壁ヒット時に設置するエフェクト
	
		[System.SerializableAttribute]
		public class SpredParam
		{
			public string			name = string.Empty;
			public uint			spredFlag;
			public ShotSystem.eSpredRelation	spreadRelation;
		}
		/// <summary>
		/// Has no initializer; Set shares the same list object with the source.
		/// </summary>
		public List<SpredParam>									spredParam;

		// 描画用
		public ShotParam()
		{
		}

		// 攻撃パラメータ設定用
		public void Set( ShotParam param )
		{
			// Copies every field from param. Numbers, enums, strings and vectors become
			// independent values, while atkParam, eftParam, audioParam, userDataF and spredParam
			// stay shared with param, so editing one of them through a copy also edits the
			// template.
			name					= param.name;					// 名前
			shotScriptName			= param.shotScriptName;			// スクリプトファイル名
			lifeFrame				= param.lifeFrame;				// 持続フレーム
			delayTime				= param.delayTime;				//	出現までの遅延フレーム
			speed					= param.speed;					// 移動速度
			accele					= param.accele;					// 加速度
			gravity					= param.gravity;				// 空中重力
			addGravity				= param.addGravity;				// 重力アプリ
			durability				= param.durability;				// 耐久力
			durabilitySub			= param.durabilitySub;
			shotPriority			= param.shotPriority;			// 飛び道具相殺算出用強度優先
			shotPushMaxSpeed		= param.shotPushMaxSpeed;
			shotPushSpdPower		= param.shotPushSpdPower;
			shotPushSpdFrontPower	= param.shotPushSpdFrontPower;
			jointPos				= param.jointPos;				// 発射位置ジョイント
			jointWay				= param.jointWay;				// 発射方向設定ジョイント
			shootPosOfs				= param.shootPosOfs;			// 発射位置オフセットベクトル
			shootWayOfs				= param.shootWayOfs;			// 発射方向オフセットベクトル
			shootPosError			= param.shootPosError;			// 発射時左右、Z方向誤差
			shootWayError			= param.shootWayError;			// 発射時左右方向誤差
			turnTargetRengeMin		= param.turnTargetRengeMin;
			turnTargetRengeMax		= param.turnTargetRengeMax;
			bJointTarget			= param.bJointTarget;			// コントローラーの操作方向ではなく発射者判定の方向で飛ばす
			hormingTurn				= param.hormingTurn;
			hormingRadius			= param.hormingRadius;			// 追尾半径
			hormingAngle			= param.hormingAngle;				// 追尾角度
			noHormingTime			= param.noHormingTime;
			hormingTime				= param.hormingTime;
			turnTime				= param.turnTime;
			turnParentNo			= param.turnParentNo;
			turnHit					= param.turnHit;
			totalHormingAngle		= param.totalHormingAngle;
			copyShot				= param.copyShot;
			originalShot			= param.originalShot;

			atkParam				= param.atkParam;				// 攻撃関係全般
			eftParam				= param.eftParam;				// エフェクト設定
			audioParam				= param.audioParam;
	
			flag					= param.flag;
			flag2					= param.flag2;
			notFlag					= param.notFlag;
			delayFlag				= param.delayFlag;
			userDataF				= param.userDataF;
			userDataStr				= param.userDataStr;
			hitFloorEft				= param.hitFloorEft;
			hitWallEft				= param.hitWallEft;

			spredParam				= param.spredParam;
			jointPosName			= param.jointPosName;
			jointWayName			= param.jointWayName;
			
			bulletCost_W			= param.bulletCost_W;			
			bulletCost_M			= param.bulletCost_M;			
			bulletCost_S			= param.bulletCost_S;			
		}

	}

	// オーディオデータリスト
	[System.SerializableAttribute]
	public class AudioParam
	{
		public string		Name = string.Empty;				// データ名
		public List<AudioRequest> RequestList = new List<AudioRequest>();			// データリスト

		// 描画用
		public AudioParam()
		{
		}

		/// <summary>
		/// Clears the name and empties the request list in place, keeping the same list object.
		/// </summary>
		public void Init()
		{
			Name			= string.Empty;
			RequestList.Clear();
		}
		/// <summary>
		/// Rebuilds the request list with new AudioRequest copies, each starting with Finished
		/// false, so the copy owns its requests; param and its list must be non-null.
		/// </summary>
		public void Set( AudioParam param )
		{
			Name			= param.Name;
			RequestList.Clear();

			foreach( AudioRequest req in param.RequestList ){
				RequestList.Add( new AudioRequest(req) );
			}
		}

		// 再生要求リスト
		[System.SerializableAttribute]
		public class AudioRequest
		{
			/// <summary>
			/// A runtime-only progress flag, cleared by Init and Set.
			/// </summary>
			[System.NonSerialized]
			public bool		Finished;			// フレームチェック用フラグ

			public float		Frame = -1;			// 再生開始フレーム
			public string		AudioName = string.Empty;		// オーディオ名
			public bool		ProbOccur;			// 確率制御の有効化
			/// <summary>
			/// A percent chance, read together with ProbOccur: 100 is the default and 1 stands for
			/// 1%, so 25 means one chance in four.
			/// </summary>
			public int			Prob = 100;				// 1=1%
			public bool		CycleOccur;			// 再生の繰り返しを行うかどうかのフラグ
			public bool		Voice;				// 挨拶などはプレイヤーではなくキャラクタースクリプトの機能を使うため別に処理

			// 描画用
			public AudioRequest()
			{
				// Runs Init, so a new request starts with Frame -1, an empty name and Prob 100.
				Init();
			}

			public AudioRequest( AudioRequest request )
			{
				Set( request );
			}

			public void Init()
			{
				Finished	= false;
				Frame		= -1;// 再生開始フレーム
				AudioName	= string.Empty;// オーディオ名
				ProbOccur	= false;// 確率制御の有効化
				Prob		= 100;// 1=1%
				CycleOccur	= false;// 再生の繰り返しを行うかどうかのフラグ
				Voice		= false;
			}

			public void Set( AudioRequest request )
			{
				Finished	= false;
				Frame		= request.Frame;// 再生開始フレーム
				AudioName	= request.AudioName;// オーディオ名
				ProbOccur	= request.ProbOccur;// 確率制御の有効化
				Prob		= request.Prob;// 1=1%
				CycleOccur	= request.CycleOccur;// 再生の繰り返しを行うかどうかのフラグ
				Voice		= request.Voice;
			}
		}
	}

	// バフ（デバフ）要素の構造体
	[System.SerializableAttribute]
	public class BuffElement
	{
		public enum eBuffTerm
		{
			ALL			=	-1,				//	全域持続
		}

		/// <summary>
		/// Members are grouped in numbered blocks: plain ups from 1, percentage ups from 51, downs
		/// from 101, percentage downs from 151, recoveries from 201, damage over time from 251,
		/// states from 261 and attacks from 301. Within each block the values count up by one from
		/// the block's first number.
		/// </summary>
		public enum eBuffType
		{
			NONE = -1,					// none
			
			HP_UP = 1,					// プレイヤー体力アップ
			ATK_UP,						// プレイヤー攻撃力アップ
			DEF_UP,						// プレイヤー防御力アップ
			CRI_UP,						// プレイヤークリティカルアップ
			MOV_UP,						// プレイヤー移動量アップ
			HP_UP_RECOVERY,				// プレイヤー体力アップ（回復有り）
			CT_UP,						// プレイヤークールタイムアップ
			GAU_UP,						// プレイヤーゲージ上昇アップ
			REL_TIME_UP,				// プレイヤー連携時間アップ

			HP_UP_PER = 51,				// プレイヤー体力アップ(パーセント計算)
			ATK_UP_PER,					// プレイヤー攻撃力アップ(パーセント計算)
			DEF_UP_PER,					// プレイヤー防御力アップ(パーセント計算)
			CRI_UP_PER,					// プレイヤークリティカルアップ(パーセント計算)
			MOV_UP_PER,					// プレイヤー移動量アップ(パーセント計算)
			HP_UP_RECOVERY_PER,			// プレイヤー体力アップ（回復有り）(パーセント計算)
			CT_UP_PER,					// プレイヤークールタイムアップ(パーセント計算)
			GAU_UP_PER,					// プレイヤーゲージ上昇アップ(パーセント計算)
			REL_TIME_UP_PER,			// プレイヤー連携時間アップ(パーセント計算)

			HP_DOWN = 101,				// エネミー体力ダウン
			ATK_DOWN,					// エネミー攻撃力ダウン
			DEF_DOWN,					// エネミー防御力ダウン
			CRI_DOWN,					// エネミークリティカルダウン
			MOV_DOWN,					// エネミー移動量ダウン
			HP_DOWN_RECOVERY,			// エネミー体力ダウン（回復有り）
			CT_DOWN,					// エネミークールタイムダウン
			GAU_DOWN,					// エネミーゲージ上昇ダウン
			REL_TIME_DOWN,				// エネミー連携時間ダウン

			HP_DOWN_PER = 151,			// エネミー体力ダウン(パーセント計算)
			ATK_DOWN_PER,				// エネミー攻撃力ダウン(パーセント計算)
			DEF_DOWN_PER,				// エネミー防御力ダウン(パーセント計算)
			CRI_DOWN_PER,				// エネミークリティカルダウン(パーセント計算)
			MOV_DOWN_PER,				// エネミー移動量ダウン(パーセント計算)
			/// <summary>
			/// Set to 157, so the percentage-down block has no member numbered 156, and its last
			/// three members are 157 to 159.
			/// </summary>
			CT_DOWN_PER = 157,			// エネミークールタイムダウン(パーセント計算)
			GAU_DOWN_PER,				// エネミーゲージ上昇ダウン(パーセント計算)
			REL_TIME_DOWN_PER,			// エネミー連携時間ダウン(パーセント計算)

			HP_RECOVERY = 201,			// プレイヤー体力回復
			REVIVAL,					// プレイヤー蘇生(死亡バフ計算生存時は無効)
			GAUGE_RECOVERY,				// プレイヤーゲージ回復
			FAINT_RECOVERY,				// プレイヤー失神回復
			SPATK_RECOVERY,				// プレイヤー必殺技回復
			SUPPORT_RECOVERY,			// プレイヤー援護技回復

			RIJENE = 251,				// プレイヤー体力攻撃(毎秒毎に固定値減少)
			POISON,						// プレイヤー毒ダメージ(毎秒毎に物理攻撃力の害攻撃)
			BURN,						// プレイヤー火傷ダメージ(毎秒毎に魔法攻撃力の害攻撃)

			/// <summary>
			/// FAINT through INVALID_SUPERARMOR take the values 261 to 268.
			/// </summary>
			FAINT = 261,				// プレイヤー失神
			SEAL_SPATK,					// プレイヤー必殺技封印
			SEAL_SUPPORT,				// プレイヤー援護技封印
			GUARD_SPATK,				// プレイヤー必殺技対ガード確定
			ATTR_PERFORMANCE_CHANGE,	// プレイヤー属性相性変化
			SUPERARMOR,					// プレイヤーアクションキャンセルアクションブロック
			INVALID_STATE,				// プレイヤー喰らいブロック
			INVALID_SUPERARMOR,			// プレイヤースーパーアーマー貫通

			/// <summary>
			/// ATTACK_PER through ZOMBIE take the values 301 to 312.
			/// </summary>
			ATTACK_PER = 301,			// プレイヤー攻撃加算
			ATTACK_CHARA_ATK,			// プレイヤー攻撃(個数依存著しい攻撃の為攻撃回数による個数チェック有り)
			ATTACK_SUB_CHARA_ATK,		// プレイヤー攻撃(ヒットした時点での攻撃力)
			ATTACK_FIX_VALUE,			// プレイヤー攻撃(指定時間おきに攻撃を発生)
			ATTACK_SHOT,				// プレイヤー攻撃(飛び道具攻撃)
			ATTACK_SHOT_TARGET,			// プレイヤー攻撃(飛び道具でターゲットを狙う場合)
			SPD_UP_ATK,					// プレイヤー攻撃加算失神処理付き(翔ノ戒)
			COL_UP_ATK,					// プレイヤー攻撃加算(剣界)
			CRID_UP,					// プレイヤーダメージ補正＋クリティカル上昇(乱鶴円舞 《玖ノ舞》用)
			DMG_UP,						// プレイヤーダメージ補正(乱鶴円舞)
			DMG_CUT,					// プレイヤーダメージ軽減(紅乱鶴)
			ZOMBIE,						// ゾンビ時の処理
			// アイコン分類(ActionSystemUI.checkBuffIcon)の番号
			ATTACK_UP = 1,		// ちから↑
			/// <summary>
			/// From the icon-category block on, members get explicit numbers that repeat earlier
			/// ones, so several names share a value: ATTACK_UP equals HP_UP (1), ANTIAIR equals
			/// CT_DOWN_PER (157), NIL equals INVALID_SUPERARMOR (268), EX_INACTIVATE equals RIJENE
			/// (251) and EX_RELEASE_BLOCK equals POISON (252). A stored value cannot tell such
			/// names apart, and turning it back into text may give either name.
			/// </summary>
			RIGIDITY_DEFENSE_UP = 2,		// 姿勢↑
			KNOCKDOWN_DEFENSE_UP = 3,		// ダウン防御↑
			DEFENSE_UP = 4,		// 防御↑
			SPEED_UP = 5,		// 移動速度↑
			GENERAL_DEFENSE_UP = 6,		// 全防御↑
			RECOVERY = 7,		// 絆回復
			SUPER_ARMOR = 8,		// スーパーアーマー
			UNRIVALED_POWER = 9,		// 超絶火事場
			KENKI_GAUGE_BOOST = 51,		// 絆腹ブースト
			SUPER_ARMOR_EX = 52,		// スーパーアーマーEX
			NO_ANTIAIR = 53,		// 対空無効
			FORCED_INVALIDATION = 54,		// 強制詠み無効
			VALOR_DEBUFF_NULLIFIER = 55,		// 剛力消去
			SHARED_TRANSFER_ACTION_NOT_ALLOWED = 56,		// 共状態表示不可
			FORCED_EXECUTION = 57,		// 強制発動
			DAMAGE_MINUS_RATIO = 101,		// ダメージを減少
			RIGIDITY_DEFENSE_DOWN = 102,		// 姿勢↓
			KNOCKDOWN_DEFENSE_DOWN = 103,		// ダウン防御↓
			DEFENSE_DOWN = 104,		// 防御↓
			SPEED_DOWN = 105,		// 移動速度↓
			REVERSAL_SPEED_DOWN = 107,		// 反転移動速度↓
			KENKI_GAUGE_DRAIN = 151,		// 絆腹減少
			SUPER_ARMOR_BREAK = 152,		// スーパーアーマー解除
			AIR_JUMP_ACTION_NOT_ALLOWED = 153,		// 空ジャンプ不可
			AIR_DASH_ACTION_NOT_ALLOWED = 154,		// 空中ダッシュ不可
			REVERSAL_SPEED = 155,		// 反転移動
			ANTIAIR = 157,		// 対空可能
			NIL = 268,
			EX_INACTIVATE = 251,		// 強制技封印解除
			SHARED_ATTACK_DAMAGE_UP = 58,
			KENKI_DAMAGE = 59,
			SHARED_CATALYZE_IGNITION_COST_DOWN = 60,
			SHARED_CATALYZE_GAUGE_INCREASE = 61,
			EX_RELEASE_BLOCK = 252,
		}

		/// <summary>
		/// Both constructors set the type, frame, coefficient and count. The coefficient writes
		/// 100% as 1.0, so a 25% effect is 0.25.
		/// </summary>
		public eBuffType		mBuffType;		// バフ種類構造体(種類変更時は再指定必要)
		public float			mBuffFrame;		// バフ時間
		public float			mBuffCoeff;		// バフ係数（％効果は100%=1.0f表記）
		/// <summary>
		/// -1 marks a buff with no count limit; the parameterless constructor uses that value.
		/// </summary>
		public int				mBuffCount;		// 残バフ回数（永続は-1）
		public int				mBuffOwner;		// 発動者が誰なのか
		public bool				mOverRide;		// 同一技は重複させない

		public bool				mIsPassiveBuff;		// 連携中はバフをクリアしないように(パッシブスキルバフの場合はtrue)
		public int				mCardId;		// バフ付加をした連携カードステ画面の番号(プレイヤー)

		/// <summary>
		/// Has no initializer and neither constructor sets it, so it is null until it is assigned.
		/// </summary>
		public AbilityParam		mAbilityParam;	// オプションデータ用

		/// <summary>
		/// Starts as an empty buff: type NONE, zero time and coefficient, unlimited count, no owner
		/// and card -1.
		/// </summary>
		public BuffElement()
		{
			mBuffType		= eBuffType.NONE;
			mBuffFrame		= 0;
			mBuffCoeff		= 0.0f;
			mBuffCount		= -1;
			mBuffOwner		= -1;
			mOverRide		= false;

			mIsPassiveBuff	= false;
			mCardId			= -1;
		}

		/// <summary>
		/// owner is optional and defaults to -1. mOverRide is always false afterwards, so a caller
		/// that wants it set must do so after construction.
		/// </summary>
		public BuffElement( eBuffType type, float frame, float coeff, int count, int owner = -1 )
		{
			mBuffType		= type;
			mBuffFrame		= frame;
			mBuffCoeff		= coeff;
			mBuffCount		= count;
			mBuffOwner		= owner;
			mOverRide		= false;
		}
	}

	// ライフ関連
	[System.SerializableAttribute]
	public class GuardGaugeParams
	{
		/// <summary>
		/// NORMAL to NONE are 0 to 3, so an unset mHitBackType is NORMAL.
		/// </summary>
		public enum eHitBackType
		{
			NORMAL,
			SHORT,
			LONG,
			NONE,
		}

		[TooltipAttribute("直ガフレーム")]
		public float			mSuccessFrame;				// ガードからこの力口数内はう会わない
		[TooltipAttribute("直ガ硬直短縮フレーム")]
		public float			mShortStiff;				// 直ガ時の硬直時間を短くする
		[TooltipAttribute("直ガヒットバック")]
		public eHitBackType		mHitBackType;				// 直ガヒットバック

		/// <summary>
		/// With the defaults, a gauge of 10000 that regains 100 every frame refills from empty in
		/// 100 frames.
		/// </summary>
		[TooltipAttribute("最大値")]
		public int				mMax				= 10000;		// ガードゲージ最大値

		[TooltipAttribute("回復単位フレーム")]
		public int				mRecoverFrame		= 1;			// ガードゲージが回復する単位フレーム
		[TooltipAttribute("単位フレーム毎回復量")]
		public int				mRecover			= 100;		// １フレーム毎にガードゲージが増える数

		
		public GuardGaugeParams()
		{
		}
	}

	// アクションゲーム用ゲージUI
	[System.SerializableAttribute]
	public class GaugeParams
	{
		/// <summary>
		/// The defaults give five bars of 10000, 50000 in all, and the match starts with exactly
		/// one full bar.
		/// </summary>
		[TooltipAttribute("ゲージ１本の量")]
		public int		GAUGE_ONE			= 10000;	// ゲージ１本の量
		[TooltipAttribute("ゲージ本数")]
		public int		GAUGE_NUM			= 5;		// ゲージ本数
		[TooltipAttribute("試合開始時のゲージ")]
		public int		START_GAUGE			= 10000;	// 試合開始時のゲージ
		[TooltipAttribute("ゲージ上昇率")]
		public float	mGaugeRate			= 1.0f;		// ゲージ上昇率
		[TooltipAttribute("ヒット時の攻撃側ゲージ上昇率")]
		public float	mHitGaugeRate		= 1.0f;		// ヒット時の攻撃側ゲージ上昇率
		[TooltipAttribute("ヒット時の防御側ゲージ上昇率")]
		public float	mHitGaugeRateT		= 0.7f;		// ヒット時の防御側ゲージ上昇率
		[TooltipAttribute("ガード時の攻撃側ゲージ上昇率")]
		public float	mGuardGaugeRate		= 0.6f;		// ガード時の攻撃側ゲージ上昇率
		[TooltipAttribute("ガード時の防御側ゲージ上昇率")]
		public float	mGuardGaugeRateT	= 0.4f;		// ガード時の防御側ゲージ上昇率
	}

	[System.SerializableAttribute]
	public class ChargeParams
	{
		/// <summary>
		/// Both hold frames default to -1, outside any real hold length, marking the charge as
		/// unset.
		/// </summary>
		[TooltipAttribute("Aボタンチャージ完了フレーム")]
		public float		mAttackAHoldFrame	= -1;		// Aボタン
		[TooltipAttribute("Bボタンチャージ完了フレーム")]
		public float		mAttackBHoldFrame	= -1;		// Bボタン
	}

	[System.SerializableAttribute]
	public class ColCategory
	{
		public string mApplyName = string.Empty;
		public List<Collision.HIT_SPHERE>	mColList = new List<Collision.HIT_SPHERE>();			// 地上時ダメージ判定
		
		public ColCategory()
		{
		}
		
		/// <summary>
		/// Copies the name and rebuilds each sphere from its offset, radius and joint, so the copy
		/// keeps its own list object; col and col.mColList must be non-null.
		/// </summary>
		public void Set( ColCategory col )
		{
			mApplyName	= col.mApplyName;
			mColList	.Clear();
			for( int ii = 0 ; ii < col.mColList.Count ; ii++ ){
				mColList.Add( new Collision.HIT_SPHERE(col.mColList[ii].ofs, col.mColList[ii].radius, col.mColList[ii].joint) );
			}
		}
	}

	// キャラクター基本当たり判定クラス
	[System.SerializableAttribute]
	public class MyCollisions
	{
		// ダメージ判定カテゴリ
		public List<ColCategory>		mColDamageCategoryList;
		
		/// <summary>
		/// Ground and air lists come in pairs for damage, push and throw-receive spheres, and none
		/// of them has an initializer.
		/// </summary>
		[TooltipAttribute("地上時ダメージ判定")]
		public List<Collision.HIT_SPHERE>	mColDamageList;			// 地上時ダメージ判定
		[TooltipAttribute("空中時ダメージ判定")]
		public List<Collision.HIT_SPHERE>	mColDamageAirList;		// 空中時ダメージ判定

		[TooltipAttribute("地上時押し合い判定")]
		public List<Collision.HIT_SPHERE>	mColPushList;			// 地上時押し合い判定
		[TooltipAttribute("空中時押し合い判定")]
		public List<Collision.HIT_SPHERE>	mColPushAirList;		// 空中時押し合い判定
		
		[TooltipAttribute("地上時投げられ判定")]
		public List<Collision.HIT_SPHERE>	mColThrownList;			// 地上時投げられ判定
		[TooltipAttribute("空中時投げられ判定")]
		public List<Collision.HIT_SPHERE>	mColThrownAirList;		// 空中時投げられ判定

		/// <summary>
		/// A single sphere rather than a list, with no initializer.
		/// </summary>
		public Collision.HIT_SPHERE		mColThrownField;		// 場外落下判定
	}

	// 移動関連の値設定
	[System.SerializableAttribute]
	public class MoveParams
	{
		[TooltipAttribute("最大移動制限値")]
		public float			mSpdMax;				// 最大移動制限値

		/// <summary>
		/// Has no initializer, so a MoveParams made with new holds a null mAnim until it is
		/// assigned.
		/// </summary>
		[TooltipAttribute("アニメ挙動設定")]
		public ChrParam.AnimParam	mAnim;							// 移動設定

		public MoveParams()
		{
		}
	}

	// 移動パラメータ
	[System.SerializableAttribute]
	public class JumpParams
	{
		[TooltipAttribute("ジャンプ着地硬直")]
		public float				mJumpStiff;				// ジャンプ着地硬直
		[TooltipAttribute("遠距離用ジャンプ着地硬直")]
		public float				mLongJumpStiff;			// 遠距離用ジャンプ着地硬直
		
		/// <summary>
		/// Four near-range and four far-range jump profiles, each a JumpMoveParams object with no
		/// initializer.
		/// </summary>
		[TooltipAttribute("初回ジャンプ移動値関連")]
		public JumpMoveParams		mJumpMove;				// 初回ジャンプ移動値関連
		[TooltipAttribute("2段以降ジャンプ移動値関連")]
		public JumpMoveParams		mDoubleJumpMove;		// 2段以降ジャンプ移動値関連
		[TooltipAttribute("復帰ジャンプ移動値関連")]
		public JumpMoveParams		mReturnJumpMove;		// 復帰ジャンプ移動値関連
		[TooltipAttribute("スーパージャンプ移動値関連")]
		public JumpMoveParams		mSuperJumpMove;			// スーパージャンプ移動値関連

		[TooltipAttribute("遠距離用初回ジャンプ移動値関連")]
		public JumpMoveParams		mLongJumpMove;				// 遠距離用初回ジャンプ移動値関連
		[TooltipAttribute("遠距離用2段以降ジャンプ移動値関連")]
		public JumpMoveParams		mLongDoubleJumpMove;		// 遠距離用2段以降ジャンプ移動値関連
		[TooltipAttribute("遠距離用復帰ジャンプ移動値関連")]
		public JumpMoveParams		mLongReturnJumpMove;		// 遠距離用復帰ジャンプ移動値関連
		[TooltipAttribute("遠距離用スーパージャンプ移動値関連")]
		public JumpMoveParams		mLongSuperJumpMove;		// 遠距離用スーパージャンプ移動値関連

		
		/// <summary>
		/// Both counts default to 2.
		/// </summary>
		[TooltipAttribute("ジャンプ最大回数")]
		public int					mJumpMax				= 2;		// ジャンプ最大回数
		[TooltipAttribute("遠距離用ジャンプ最大回数")]
		public int					mLongJumpMax			= 2;		// 遠距離用ジャンプ最大回数

		public float mNextJumpFrame = 30;		// 次ジャンプ可能猶予フレーム
		
		[System.SerializableAttribute]
		public class JumpMoveParams
		{
			[TooltipAttribute("ジャンプ速度発生フレーム")]
			public float				mJumpFrame;

			/// <summary>
			/// Defaults are 8 up, 4 forward and -0.5 gravity; if gravity is added once per frame,
			/// the upward speed reaches 0 after 16 frames.
			/// </summary>
			[TooltipAttribute("垂直移動量")]
			public float				Speed				= 8f;			// 垂直移動
			[TooltipAttribute("水平移動量")]
			public float				Front				= 4f;			// 水平移動
			[TooltipAttribute("重力")]
			public float				Gravity				= -0.5f;		// 重力
		}

		public JumpParams()
		{
		}
	}

	// 空中ダッシュパラメータ
	[System.SerializableAttribute]
	public class AirPlayCount
	{
		public string		anmName;
		public float		count;

		/// <summary>
		/// Starts the running total at firstCount for the named animation.
		/// </summary>
		public AirPlayCount( string name, float firstCount )
		{
			anmName = name;
			count = firstCount;
		}

		// 実行可能上限値
		public bool isPlayable( float add ){
			// Asks whether adding add would keep the total within the game-wide mAirPlayLimit,
			// read live from the ActionSystem instance, with 0.0001 of slack; it does not change
			// count. With a limit of 2 and count 1.5, add 0.5 passes at 2.0 and add 0.6 fails at
			// 2.1. Call it before add so that an action that would go over the limit can be
			// refused.
			if( (count + add) > App.LocalSystem<ActionSystem>.Instance.mGameParameter.mAirPlayLimit+0.0001f ){
				return false;
			}
			return true;
		}

		// 消費値
		public void add( float add ){
			// Adds without any limit check, so it is meant to be paired with isPlayable.
			count += add;
		}
	}

	[System.SerializableAttribute]
	public class PartsBreakParam
	{
		public string ProtectorName      = string.Empty;
		public bool bEnable = true;
		public bool bOtherModel = false;

		public float Life = 0;
		/// <summary>
		/// Private, so Unity does not serialize it; it is 0 after loading until Init or Set runs,
		/// and only Set gives it a non-zero value.
		/// </summary>
		private float MaxLife = 0;

		public float FrameLife = 0;
		private float MaxFrameLife = 0;

		/// <summary>
		/// Read-only views of the maxima that Set captures.
		/// </summary>
		public float maxLife
		{
			get { return MaxLife; }
		}

		public float maxFrameLife
		{
			get { return MaxFrameLife; }
		}

		public List<ChrDefine.eJoint> JointList = new List<ChrDefine.eJoint>();
		
		/// <summary>
		/// Set copies PartsDispSwitch entries by reference, so switch objects are shared between a
		/// copy and its source.
		/// </summary>
		[System.SerializableAttribute]
		public class PartsDispSwitch
		{
			public string	PartsName = string.Empty;
			public bool		BreakActive;
			public bool		bDamageTexture;

			public PartsDispSwitch()
			{
				Init();
			}
			
			public void Init()
			{
				PartsName = string.Empty;
				BreakActive = false;
				bDamageTexture = false;
			}
		}
		
		/// <summary>
		/// HideInInspector hides the field, but Unity still serializes it; Init and Set both clear
		/// it.
		/// </summary>
		[HideInInspector]
		public bool bFinishDamageTexture;
		[HideInInspector]
		public bool bFinishFrameDamageTexture;

		public List<PartsDispSwitch> PartsDispSwitchList = new List<PartsDispSwitch>();
		public List<PartsDispSwitch> FramePartsDispSwitchList = new List<PartsDispSwitch>();
		
		/// <summary>
		/// Runs Init, so a new object has empty lists and zero life.
		/// </summary>
		public PartsBreakParam()
		{
			Init();
		}
		
		/// <summary>
		/// Resets every value. Each list is created if it is null and then cleared, so afterwards
		/// all three lists exist and are empty.
		/// </summary>
		public void Init()
		{
			ProtectorName = string.Empty;
			bEnable = true;
			bOtherModel = false;
			
			Life = 0.0f;
			MaxLife = 0.0f;
			FrameLife = 0.0f;
			MaxFrameLife = 0.0f;

			bFinishDamageTexture = false;
			bFinishFrameDamageTexture = false;
			
			if (null == JointList)
			{
				JointList = new List<ChrDefine.eJoint>();
			}
			if (null != JointList)
			{
				JointList.Clear();
			}
			if (null == PartsDispSwitchList)
			{
				PartsDispSwitchList = new List<PartsDispSwitch>();
			}
			if (null != PartsDispSwitchList)
			{
				PartsDispSwitchList.Clear();
			}
			if (null == FramePartsDispSwitchList)
			{
				FramePartsDispSwitchList = new List<PartsDispSwitch>();
			}
			if (null != FramePartsDispSwitchList)
			{
				FramePartsDispSwitchList.Clear();
			}
		}
		
		/// <summary>
		/// Copies _param. The source's current Life and FrameLife become both the current and the
		/// maximum values here, so copying a part that has already taken damage makes its remaining
		/// life the new maximum. Joint values are copied, display switch entries are shared, and
		/// null entries are skipped. _param and its lists must be non-null.
		/// </summary>
		public void Set(PartsBreakParam _param)
		{
			ProtectorName = _param.ProtectorName;
			bEnable = _param.bEnable;
			bOtherModel = _param.bOtherModel;

			Life = _param.Life;
			MaxLife = _param.Life;
			FrameLife = _param.FrameLife;
			MaxFrameLife = _param.FrameLife;

			bFinishDamageTexture = false;
			bFinishFrameDamageTexture = false;

			if (null == JointList)
			{
				JointList = new List<ChrDefine.eJoint>();
			}
			if (null != JointList)
			{
				JointList.Clear();
				for (int i = 0; i < _param.JointList.Count; i++)
				{
					ChrDefine.eJoint jointName = _param.JointList[i];
					JointList.Add(jointName);
				}
			}
			if (null == PartsDispSwitchList)
			{
				PartsDispSwitchList = new List<PartsDispSwitch>();
			}
			if (null != PartsDispSwitchList)
			{
				PartsDispSwitchList.Clear();
				for (int i = 0; i < _param.PartsDispSwitchList.Count; i++)
				{
					PartsDispSwitch partsDisp = _param.PartsDispSwitchList[i];
					if (null == partsDisp)
					{
						continue;
					}
					PartsDispSwitchList.Add(partsDisp);
				}
			}
			if (null == FramePartsDispSwitchList)
			{
				FramePartsDispSwitchList = new List<PartsDispSwitch>();
			}
			if (null != FramePartsDispSwitchList)
			{
				FramePartsDispSwitchList.Clear();
				for (int i = 0; i < _param.FramePartsDispSwitchList.Count; i++)
				{
					PartsDispSwitch partsDisp = _param.FramePartsDispSwitchList[i];
					if (null == partsDisp)
					{
						continue;
					}
					FramePartsDispSwitchList.Add(partsDisp);
				}
			}
		}
	}

	// エフェクトデータリスト
	[System.SerializableAttribute]
	public class EffectParam
	{
		public string		Name = string.Empty;				// データ名
		public List<EffectRequest> RequestList = new List<EffectRequest>();			// データリスト

		// 描画用
		public EffectParam()
		{
		}

		public void Init()
		{
			Name			= string.Empty;
			RequestList.Clear();
		}

		/// <summary>
		/// Rebuilds the request list with new EffectRequest copies, so the copy owns its request
		/// objects, although those copies share colour lists as their Set shows.
		/// </summary>
		public void Set( EffectParam param )
		{
			Name			= param.Name;
			RequestList.Clear();

			for( int ii = 0 ; ii < param.RequestList.Count ; ii++ ){
				RequestList.Add( new EffectRequest(param.RequestList[ii]) );
			}
		}

		// エフェクト再生要求リスト
		[System.SerializableAttribute]
		public class EffectRequest
		{
			[System.NonSerialized]
			public bool		Finished;			// フレームチェック用フラグ
			public float		Frame = -1;			// エフェクト出現フレーム
			public string		EftPath = string.Empty;			// エフェクトパス
			public bool		OwnerRate;			// 持続が使用者のレートに依存するかどうか.（空中ダッシュとか）
			public bool		StgEffect;			// 出現位置デフォ軸が使用者ではなくステージの場合
			public StageParameter.STAGE_TYPE		StageType;				// 地上空中共通/地上/地上昼/地上夕/地上夜/特殊構造体
			public overrideStgColorParam overStgColor = new overrideStgColorParam();	// 色変え(ステージエフェクト用)
			public bool		exEffect;			// 廉価版かどうか
			/// <summary>
			/// RareParam -1 and the NONE members of the rarity and quality enums are the unset
			/// defaults.
			/// </summary>
			public int			RareParam = -1;			// レア度指定
			public ChrDefine.EffectRareType	RareType = ChrDefine.EffectRareType.NONE;	// レア度指定
			public ChrDefine.EffectQualityType		QualityType = ChrDefine.EffectQualityType.NONE;	// クオリティ設定
			public ChrDefine.EffectQualityParam		QualityParam = ChrDefine.EffectQualityParam.NONE;	// クオリティ値
			public bool		bHitStop;			// ヒットストップが発生しているか
			/// <summary>
			/// Init resets PositionSetUp and RotationSetUp with a zero offset, but ScaleSetUp
			/// through InitOne with an offset of one on each axis.
			/// </summary>
			public JointAssign PositionSetUp = new JointAssign();		// パーティクルの発生座標配置
			public bool		bPostionFloor;		// 地面からの位置にエフェクトを設置する場合
			public JointAssign RotationSetUp = new JointAssign();		// パーティクルの発生座標配置
			public JointAssign ScaleSetUp = new JointAssign();			// パーティクルの発生座標配置
			public bool		isParentObjCamVec;			// カメラベクトルにセットする
			public bool		isParentObjCamPos;
			public overrideColorParam overColor = new overrideColorParam();		// 色差し替え設定
			public bool		RegularlyGenerate;		// 定時処理用に形態用特殊フラグ

			// エフェクト消去設定
			public DisappearCondition DisappearSetUp = new DisappearCondition();	// エフェクト再生要求タイミング

			/// <summary>
			/// NONE, KENKI and SUP_ATKUP are 0 to 2.
			/// </summary>
			public enum eDESTROYCASE
			{
				NONE = 0,			// 無し
				KENKI,				// 剣業状態に直行で壊す
				SUP_ATKUP,			// 援護攻撃が発動したら終了する場合
			}
			public eDESTROYCASE	DestroyCase = eDESTROYCASE.NONE;		// 消える形態設定

			
			// 描画用
			public EffectRequest()
			{
				Init();
			}

			/// <summary>
			/// A new request filled through Set. The joint, colour and disappear objects are the
			/// ones created by the field initializers, and Set copies values into them.
			/// </summary>
			public EffectRequest( EffectRequest request )
			{
				Set( request );
			}
		
			/// <summary>
			/// Resets the request to its defaults in place, reusing the existing set-up objects;
			/// StageType becomes GROUND_NOON.
			/// </summary>
			public void Init()
			{
				Finished		= false;
				Frame			= -1;// エフェクト出現フレーム
				EftPath			= string.Empty;// エフェクトパス
				OwnerRate		= false;// 持続が使用者のレートに依存するかどうか.（空中ダッシュとか）
				StgEffect		= false;// ステージエフェクトかどうか
				StageType		= StageParameter.STAGE_TYPE.GROUND_NOON;// 地上空中共通/地上/地上昼/地上夕/地上夜/特殊構造体
				exEffect		= false;			// 廉価版かどうか
				bHitStop		= false;			// ヒットストップが発生しているか
				isParentObjCamVec = false;			// カメラベクトルにセットする
				RareParam		= -1;			// レア度指定
				RareType		= ChrDefine.EffectRareType.NONE;	// レア度指定
				QualityType		= ChrDefine.EffectQualityType.NONE;	// クオリティ設定
				QualityParam	= ChrDefine.EffectQualityParam.NONE;	// クオリティ値
				PositionSetUp.Init();		// パーティクルの発生座標配置
				bPostionFloor	= false;		// 地面からの位置にエフェクトを設置する場合
				RotationSetUp.Init();		// パーティクルの発生座標配置
				ScaleSetUp.InitOne();			// パーティクルの発生座標配置
				overColor.Init();		// 色差し替え設定
				overStgColor.Init();	// 色差し替え設定
				RegularlyGenerate = false;		// 定時処理用
				DisappearSetUp.Init();
				DestroyCase		= eDESTROYCASE.NONE;				// 定時処理用
			}

			/// <summary>
			/// Copies request, including its Finished state. The three joint set-ups are copied by
			/// value into this object's own JointAssign objects, the two colour set-ups share their
			/// colour lists with request, and DisappearSetUp adds request's ignore names to its own
			/// list.
			/// </summary>
			public void Set( EffectRequest request )
			{
				Finished = request.Finished;
				Frame = request.Frame;			// エフェクト出現フレーム
				StgEffect = request.StgEffect;			// ステージエフェクトかどうか
				StageType = request.StageType;			// 地上/地上昼/地上夕/地上夜/特殊構造体
				exEffect = request.exEffect;			// 廉価版かどうか
				isParentObjCamVec = request.isParentObjCamVec;			// カメラベクトルにセットする
				EftPath = request.EftPath;			// エフェクトパス
				OwnerRate = request.OwnerRate;			// 持続が使用者のレートに依存するかどうか.（空中ダッシュとか）
				bHitStop = request.bHitStop;			// ヒットストップが発生しているか
				RareParam = request.RareParam;			// レア度指定
				RareType = request.RareType;			// レア度指定
				QualityType = request.QualityType;
				QualityParam = request.QualityParam;
				PositionSetUp.Set( request.PositionSetUp );		// パーティクルの発生座標配置
				bPostionFloor = request.bPostionFloor;		// 地面からの位置にエフェクトを設置する場合
				RotationSetUp.Set( request.RotationSetUp );		// パーティクルの発生座標配置
				ScaleSetUp.Set( request.ScaleSetUp );			// パーティクルの発生座標配置
				overColor.Set( request.overColor);		// 色差し替え設定
				overStgColor.Set( request.overStgColor );		// 色差し替え設定
				RegularlyGenerate = request.RegularlyGenerate;		// 定時処理用
				DisappearSetUp.Set( request.DisappearSetUp );		// 定時処理用
				DestroyCase = request.DestroyCase;				// 定時処理用
			}

			[System.SerializableAttribute]
			public class overrideStgColorParam
			{
				public bool StgEffect_Color;			// ステージエフェクトに色変え処理を行うかどうか
				public List<overrideStgEftColorList> mColorList = new List<overrideStgEftColorList>();	// 色差し替え

				[System.SerializableAttribute]
				public class overrideStgEftColorList
				{
					public string					objName = string.Empty;	// オブジェクト名
				}

				public overrideStgColorParam()
				{
				}

				// 初期化
				public void Init()
				{
					StgEffect_Color = false;
					mColorList.Clear();	// 色差し替え
				}

				// セット
				public void Set( overrideStgColorParam param )
				{
					StgEffect_Color		= param.StgEffect_Color;
					// Assigns the list reference, so after Set both objects hold the same colour
					// list, and a later Init on either one clears it for both.
					mColorList			= param.mColorList;
				}
			}

			[System.SerializableAttribute]
			public class JointAssign
			{
				public bool BasisJoint;				// 位置決めジョイントをファンクションでは無く，Basisジョイントを対象にします
				public bool Follow;					// 追従させる場合true
				public ChrDefine.eJoint Joint = ChrDefine.eJoint.J_NULL;			// 対象ジョイント名
				public string PeculiarJoint = string.Empty;			// 指定した独自ジョイントを割り当てる場合，設定テーブル内のの一例：デバイス関連のジョイント
				/// <summary>
				/// Vector3 is a struct, so Set copies the offset by value.
				/// </summary>
				public Vector3 Offset = Vector3.zero;				// オフセットはベクトルで指定， PositionSetUpの使用場合に限りキャラクターの環境に併せて計算します

				public JointAssign()
				{

				}

				public void Init()
				{
					BasisJoint = false;	
					Joint = ChrDefine.eJoint.J_NULL;			// 対象ジョイント名
					PeculiarJoint = string.Empty;					// 指定した独自ジョイントを割り当てる場合，設定テーブル内
					Offset = Vector3.zero;			// オフセットはベクトルで指定， PositionSetUpの使用場合に限りキャラクターの環境に併せて計算します
					Follow = false;
				}

				/// <summary>
				/// Same as Init except that the offset is Vector3.one; EffectRequest uses it for
				/// the scale set-up.
				/// </summary>
				public void InitOne()
				{
					BasisJoint = false;	
					Joint = ChrDefine.eJoint.J_NULL;			// 対象ジョイント名
					PeculiarJoint = string.Empty;					// 指定した独自ジョイントを割り当てる場合，設定テーブル内
					Offset = Vector3.one;			// オフセットはベクトルで指定， PositionSetUpの使用場合に限りキャラクターの環境に併せて計算します
					Follow = false;
				}

				public void Set( JointAssign assign )
				{
					BasisJoint = assign.BasisJoint;
					Joint = assign.Joint;			// 対象ジョイント名
					PeculiarJoint = assign.PeculiarJoint;			// 指定した独自ジョイントを割り当てる場合，設定テーブル内
					Offset = assign.Offset;			// オフセットはベクトルで指定， PositionSetUpの使用場合に限りキャラクターの環境に併せて計算します
					Follow = assign.Follow;
				}
			}

			[System.SerializableAttribute]
			public class overrideColorParam
			{
				public bool bColorChange;				// 色変えを行うかどうか
				public List<overrideEftColorList> mColorList = new List<overrideEftColorList>();	// 色差し替え

				[System.SerializableAttribute]
				public class overrideEftColorList
				{
					public string					objName = string.Empty;	// オブジェクト名
					/// <summary>
					/// Defaults to opaque white.
					/// </summary>
					public Color					color = new Color(1,1,1,1);	// 色
				}

				public overrideColorParam()
				{
				}

				// 初期化
				public void Init()
				{
					bColorChange = false;
					mColorList.Clear();	// 色差し替え
				}

				// セット
				public void Set( overrideColorParam param )
				{
					bColorChange = param.bColorChange;
					// Shares the list by reference, in the same way as overrideStgColorParam.Set.
					mColorList = param.mColorList;
				}
			}

			[System.SerializableAttribute]
			public class DisappearCondition
			{
				public bool					NoChangeAnm;			// モーション切り替わりで消えない
				public List<string>			IgnoreAnm = new List<string>();	// 反応しないモーションリスト
				/// <summary>
				/// EndFrame and EndFrame_NextAnm default to -1, and Init sets them back to -1.
				/// </summary>
				public float				EndFrame = -1;				// 指定したフレームで消える

				public bool					HitAtk;					// 攻撃ヒットで消える
				public bool					CheckOwnerNoActive;		// 親が非Activeで消える
				public float				EndFrame_NextAnm = -1;		// モーションが切り替わってから指定したフレームで終了するかどうか

				public DisappearCondition()
				{

				}

				public void Init()
				{
					NoChangeAnm = false;			// モーション切り替わりで消えない
					IgnoreAnm.Clear();				// 反応しないモーションリスト
					EndFrame = -1;				// 指定したフレームで消える

					HitAtk = false;					// 攻撃ヒットで消える
					CheckOwnerNoActive = false;		// 親が非Activeで消える
					EndFrame_NextAnm = -1;				// 指定したフレームで消える
				}

				/// <summary>
				/// Copies the flags and frames and adds condition's ignore names after any names
				/// already present.
				/// </summary>
				public void Set( DisappearCondition condition )
				{
					NoChangeAnm = condition.NoChangeAnm;			// モーション切り替わりで消えない
					for( int ii = 0 ; ii < condition.IgnoreAnm.Count ; ii++ ){
						IgnoreAnm.Add( condition.IgnoreAnm[ii] );					// 反応しないモーションリスト
					}
					EndFrame = condition.EndFrame;				// 指定したフレームで消える

					HitAtk = condition.HitAtk;					// 攻撃ヒットで消える
					CheckOwnerNoActive = condition.CheckOwnerNoActive;		// 親が非Activeで消える
					EndFrame_NextAnm = condition.EndFrame_NextAnm;				// 指定したフレームで消える
				}
			}
		}



	}

	// 当たり判定の攻撃属性(AtkCtrl の AtrF/AtkF)と防御側フラグ(AtkCtrl.Flag)
	public class ColInfo
	{
		public class HitAttr
		{
			public class Attr
			{
				/// <summary>
				/// Bit constants for attack attributes; THROW and NOTKENGEKI take their values from
				/// AtkCtrl, so they follow whatever those constants hold.
				/// </summary>
				public const uint CMN_ASSIST = 0x00000004u;
				public const uint THROW = AtkCtrl.ATRF_THROW;
				/// <summary>
				/// CMN_ORDINARY and EXECEPT share 0x10, and AVOIDABLE and CTH_NG share 0x20, so a
				/// test for one name also matches the other.
				/// </summary>
				public const uint CMN_ORDINARY = 0x00000010u;
				public const uint EXECEPT = 0x00000010u;
				public const uint AVOIDABLE = 0x00000020u;
				public const uint CTH_NG = 0x00000020u;
				public const uint NO_GI_DMG = 0x00000040u;
				public const uint NO_GI_KNOCK = 0x00000080u;
				public const uint GUARD_DMG_DOWN = 0x00000100u;
				public const uint GUARDABLE = 0x00000200u;
				public const uint NO_ANY_DMG_KNOCK_S = 0x00000400u;
				public const uint SPARMOR_NOT = 0x00000800u;
				public const uint NOTKENGEKI = AtkCtrl.ATRF_NOTKENGEKI;
			}
		}
		public class HitDefend
		{
			public class Def
			{
				/// <summary>
				/// A defender-side bit whose value 0x20 equals AVOIDABLE's, though it belongs to
				/// the separate defender group.
				/// </summary>
				public const uint KO_THROW = 0x00000020u;
			}
		}
	}

}
