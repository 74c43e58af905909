/*
 * Holds the game's tuning values as one serializable Substance object on a MonoBehaviour, so they
 * are set in the Unity inspector, where each Header or Tooltip labels a field. Nested serializable
 * classes group related values, such as combo stiffness, jump, input windows, camera shake,
 * health-ratio corrections, ailments, time bombs, movement slowdown and gauge gains, and these
 * show as foldouts. Field initializers give the defaults for a new component, and values saved in
 * a scene or prefab replace them. Units vary by field: many timings count frames, while cooldowns
 * and the combo timeout are in seconds according to their comments.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class GameParameter : MonoBehaviour
{
	/// <summary>
	/// The one container for every tuning value; Unity serializes it as a nested object because
	/// Substance is marked Serializable.
	/// </summary>
	public Substance mSubstance;

	[Serializable]
	public class Substance
	{
		[Header("当事者のみヒットストップ")]
		public bool			mbHitStopOnlyParty;

		[Header("時間停止中はヒットストップ無効")]
		public bool			mbHitStopWithoutTimeStop	= false;

		/// <summary>
		/// Ground and air combos use separate instances of the same StiffComboGain type, so each
		/// can be tuned on its own.
		/// </summary>
		[Header("地上コンボによる硬直減少設定")]
		public StiffComboGain mComboStiffGain;						//	コンボによる地上のけぞり硬直減少設定

		[Header("空中コンボによる硬直減少設定")]
		public StiffComboGain mAirComboStiffGain;					//	コンボによる空中受身硬直減少設定

		/// <summary>
		/// Per its comment, this is a floor in frames: however long a combo runs, ground recoil
		/// stiffness is not reduced below it. The next field is the matching floor for air ukemi.
		/// </summary>
		[Header("地上のけぞり最低硬直保障(フレーム単位)")]
		public int				mStiffDmgComboGainLimit;			//	コンボが何回続いても地上のけぞりにかかる硬直はこの数値を下回らない(フレーム単位)

		[Header("空中受身最低硬直保障(フレーム単位)")]
		public int				mStiffUkemiComboGainLimit;			//	コンボが何回続いても受身不可はこの数値を下回らない(フレーム単位)

		[Header("足場透過ジャンプ設定")]
		public ThroughJump mThroughJump;

		[Header("回避入力設定")]
		public EscapeInput mEscapeInput;

		[Header("空中ダッシュ入力設定")]
		public AirDashInput mAirDashInput;

		[ Header("スマッシュ攻撃ヒット時カメラ揺れ(デフォルト値)")]
		public SHAKEPARAM		mSmashShakeDefault;

		/// <summary>
		/// Each BlowoffCorrect and SkillIncreaseCorrect entry carries its own BorderLine, and
		/// mLifeStateBorder is a plain list of border values. Nothing here sorts the entries, so
		/// their order is whatever the inspector holds.
		/// </summary>
		[Header("体力割合による各種補正値設定")]
		public List<BlowoffCorrect>		mBlowCorrects;		//	体力割合での各種補正数値設定
		[Header("体力割合によるスキルゲージ回復量設定")]
		public List<SkillIncreaseCorrect> mSkillIncreaseCorrect;	//	体力割合での回復量

		[Header("体力割合による攻撃変化設定")]
		public List<float>		mLifeStateBorder;	//	体力割合によって攻撃を変化させる境界値


		/// <summary>
		/// These values are ints with no initializers, so they start at zero until set in the
		/// inspector. The time and its offset count frames per their comments.
		/// </summary>
		[ Header("雑魚吹き飛び処理")]
		public int		mDeadAirTime;						//	吹き飛びダメージのみ有効時間(フレーム単位)
		public int		mDeadAirTimeOfs;							//	吹き飛びダメージのみ有効時間誤差(フレーム単位)
		public int		mDeadAirSpeed;							//	吹き飛び速度
		public int		mDeadAirDist;							//	吹き飛び距離

		/// <summary>
		/// mCmnAtkListBUTTStart defaults to 0, and mCmnAtkListUKIStart and mCmnAtkListTATAStart
		/// further down default to 5 and 10. That leaves five IDs between consecutive starts.
		/// </summary>
		[ Header("コモンダメージ系") ]
		public int		mCmnAtkListBUTTStart	= 0;				//	CHR_ATTACK_LIST壁ぶつけダメージ開始ＩＤ
		[ Header("ダメージ状態による重力補正")]
		public DmgGravity mDmgGravity;

		[Header("移動レート低下設定")]
		public SlowMoveRate		mSlowMoveRate;						//	移動低下レート関連

		[Header("剣気ゲージ加算数値設定")]
		public KenkiGaugeAdd	mKenkiGaugeAddSetting;				//	剣気ゲージの補充割合

		[Header("バーストアニメのＹ軸移動量")]
		public float		mBurstYSpd		= 3.0f;		//	バーストアニメのＹ軸移動量
		public float		mBurstYAcl		= -0.98f;

		/// <summary>
		/// A fraction of the full gauge, from 0.0 to 1.0 per the header; the default 0.3 spends 30
		/// percent per burst.
		/// </summary>
		[Header("バーストゲージ消費量(パーセント) 0.0～1.0")]
		public float		mBurstCost		= 0.3f;		//	消費量

		/// <summary>
		/// Both cooldowns are in seconds. The one used while kenki is released is shorter by
		/// default: 3 seconds against 5.
		/// </summary>
		[Header("キャラチェンジのクールタイム(通常時)")]
		public float		mChangeCharacterCoolTime		= 5.0f;				//	キャラチェンジ時の強化キャラが倒れている時間(秒単位)
		[Header("キャラチェンジのクールタイム(剣気解放時)")]
		public float		mChangeCharacterKenkiReleaseCoolTime		= 3.0f;				//	キャラチェンジ時の強化キャラが倒れている時間(秒単位)

		/// <summary>
		/// A fraction of max life restored per second, per the header. At 0.03, that is 3 percent a
		/// second, so a reserve character at zero life would refill in about 33 seconds.
		/// </summary>
		[Header("待機キャラのライフ回復量(１秒間に回復する割合:1.0=100％)")]
		public float		mReserveLifeAdd	= 0.03f;	//	待機キャラのライフの回復レート

		/// <summary>
		/// A fallback used only when the skill's own rate is 0.0, per the header. The default 0.05
		/// takes 5 percent of life when a normal attack is blocked.
		/// </summary>
		[Header("ガード削り率(スキル側の設定が0.0の場合にこちらを使用)")]
		public float		mGuardScrapingRate	= 0.05f;	//	通常ガードがガードされた場合に削るライフの割合 (デフォルト値)
		/// <summary>
		/// This cooldown is in seconds, unlike the hit-stop values below, which count frames even
		/// though they are stored as floats.
		/// </summary>
		[Header("支援札のクールタイム")]
		public float		mSupportCoolTime	= 0.5f;		//	支援札の使用クールタイム(秒単位)
		[Header("相殺のヒットストップフレーム")]
		public float		mSousaiHitStopTime	= 15;		//	相殺ヒット時のヒットストップフレーム
		/// <summary>
		/// Built by a field initializer, so each Substance starts with its own StartParam instance
		/// until values saved in the inspector replace it.
		/// </summary>
		[Header("相殺のカメラシェイクパラメーター")]
		public shake_cs.StartParam		mSousaiCameraShakeParam = new shake_cs.StartParam(0.4f, 12, 1.0f, shake_cs.MODE.ATTACK_DEFAULT);	//	相殺のカメラシェイクパラメーター

		[Header("ラッシュタイム成功時のヒットストップフレーム")]
		public float		mBossRushTimeHitStop	= 15;		//	ラッシュタイム成功時のヒットストップフレーム
		[Header("ラッシュタイムの硬直フレーム")]
		public float		mRushTimeStiffFrame	= 150;		//	ラッシュタイム開始時の硬直(無敵)フレーム

		[Header("ボス　チャンスフレーム")]
		public float		mBossChanceTimeFrame	= 5;		//	チャンスタイム開始のフレーム
		[Header("ボス　カウンターフレーム")]
		public float		mBossCounterTimeFrame	= 5;		//	カウンター受付開始のフレーム

		/// <summary>
		/// The damage multiplier for a critical hit; the default 2.0 doubles the damage.
		/// </summary>
		[Header("クリティカルダメージ係数")]
		public float		mCriticalDmgRate		= 2.0f;		//	クリティカル時のダメージ

		/// <summary>
		/// The upper bound on the kengeki chain damage-up rate, which defaults to 3.0.
		/// </summary>
		[Header("剣戟連鎖数によるダメージアップ率上限")]
		public float		mKengekiChainBonusMax	= 3.0f;		//	剣戟連鎖数のボーナスの上限

		[Header("超必殺カットイン　フレーム")]
		public float		mExAtkCutinFrame		= 30;		//	超必殺カットイン　フレーム

		[Header("剣戟連鎖成功時の敵のスローモーションレート")]
		public float		mKengekiDamageAnmRate	= 0.5f;		//	剣戟連鎖成功時の敵のスローモーションレート

		[Header("剣戟連鎖 3ヒット成功時　ストップフレーム")]
		public float		mKengeki3HitStopTime	= 15.0f;	//	3ヒット成功時、通常ヒットストップよりも長く時間停止するフレーム数

		[Header("剣戟連鎖成功時の攻撃判定拡大レート(剣戟連鎖ターゲットのみ対象)")]
		public float 		mKengekiAtkColSizeRate = 2.0f; //剣戟連鎖成功時の攻撃判定拡大レート

		/// <summary>
		/// In seconds: per the header, a gap longer than this ends the combo.
		/// </summary>
		[Header("コンボが途切れる時間")]
		public float		mComboTime				= 2;		//	コンボが途切れる時間(秒単位)

		/// <summary>
		/// NonSerialized, so these limits are neither saved nor shown in the inspector, and every
		/// instance starts at 1 from the initializer.
		/// </summary>
		[NonSerialized] public int mBoundLimit = 1;				//	地上バウンド仕様限度
		[NonSerialized] public int mAirPlayLimit = 1;			//	空中受身仕様限度

		[Header("起き上がり時無敵フレーム")]
		public float		mWakeupNDmgFrame		= 5;			//	起き上がり時に無敵フレーム
		[Header("受身時無敵フレーム")]
		public float		mUkemiNDmgFrame			= 5;			//	受身時に付与する無敵フレーム
		[Header("崖捕まり時無敵フレーム")]
		public float		mCliffNDmgFrame			= 5;			//	崖捕まり時に付与する無敵フレーム
		[Header("崖捕まり登り後無敵フレーム")]
		public float		mCliffUpNDmgFrame			= 3;			//	崖捕まり登り後に付与する無敵フレーム
		/// <summary>
		/// Per the header, 1.0 means a 100 percent spread, from -50 to +50 percent. The default 0.1
		/// gives -5 to +5 percent, so a 1000-damage hit lands between 950 and 1050.
		/// </summary>
		[Header("ダメージ揺らぎ(1.0が100%ぶれる=-50%～50%)")]
		public float		mDamageFluctuation			= 0.1f;			//	ダメージ最終値揺らぎ幅

		/// <summary>
		/// Per the header, a tap held for this many frames becomes a charge command.
		/// </summary>
		[ Header("タップしてから溜めに移行するまでのフレーム")]
		public float		mHoldFrame		= 30;						//	タップし続けることで溜めるコマンドに移行するまでのフレーム
		[ Header("フリック成立の猶予フレーム")]
		public float		mFlickFrame		= 10;						//	狙い撃ち移行後フリックが成立する猶予フレーム(通常は使用しない自動溜め等で使用する)
		[ Header("フリック成立に必要な距離")]
		public float		mFlickDistance	= 50;						//	フリックが成立する距離
		[Header("スキルサークル表示開始フレーム")]
		public float mSkillCircleStartFrame = 5;						//	攻撃した時にタイムバーを出すまでのフレーム
		[Header("タップしてから攻撃が成立するまでの猶予フレーム")]
		public float		mTapAttackLimitFrame = 5;					//	攻撃を発生させるまでの猶予入力受付フレーム
		[Header("回避キャンセル可能移行フレーム")]
		public float		mEscapeCancelFrame = 3;						//	攻撃後、回避移行までのフレーム

		/// <summary>
		/// Distance thresholds measured from the tap origin: under 10 is an attack, under 40 a
		/// charge, 20 or more a turn and 40 or more a swipe. The bands overlap, so one distance can
		/// meet several; for example, 30 is under the charge limit and past the turn limit.
		/// </summary>
		[ Header("タップ時の遊び（この距離以上はスワイプ）")]
		public float		mTapLimitDistance = 40;						//	タップ時の原点の遊び
		[ Header("タップ時の遊び（この距離以上はターン）")]
		public float		mTurnLimitDistance = 20;					//	タップ時の原点の遊び
		[ Header("タップ時の遊び（この距離未満が攻撃）")]
		public float		mAttackLimitDistance = 10;					//	タップ時の原点の遊び
		[ Header("タップ時の遊び（この距離未満が溜め）")]
		public float		mHoldLimitDistance = 40;					//	タップ時の原点の遊び
		[ Header("フリック判定開始距離")]
		public float		mFlickStartDistance = 30;					//	タップしてからフリックの判定が開始する距離
		/// <summary>
		/// Distances are in pixels per the comment. The origin moves after 10 pixels normally and
		/// after 200 while the swipe arrow is shown, so the arrow keeps its reference point through
		/// much longer drags.
		/// </summary>
		[ Header("原点更新距離")]
		public float		mStartPosUpdateDistance		= 10;			//	前回の原点から何ピクセル移動したら原点を移す
		[ Header("原点更新距離（スワイプ矢印用）")]
		public float		mStartPosUpdateDistanceArrow = 200;			//	前回の原点から何ピクセル移動したら原点を移す(スワイプ矢印表示時)
		[ Header("原点更新の遊び")]
		public float		mSwipeLimit			= 100;					//	スワイプの遊び
		[ Header("原点更新角度")]
		public float		mSwipeRadian		= 10;					//	スワイプの遊び(角度)
		/// <summary>
		/// Per the comment, the origin is updated on each swipe. When no swipe comes, it eases
		/// toward the swipe direction using this frame count and the angle step below.
		/// </summary>
		[ Header("原点余韻更新フレーム")]
		public float		mSwipeReverberationFrame = 10;				//	原点はスワイプする毎に更新するがスワイプが無い場合に徐々にスワイプ方向を始点に近づける
		[ Header("原点余韻更新角度")]
		public float		mSwipeReverberationRadian = 3;				//	スワイプの更新角度
		[ Header("スワイプ矢印の角度更新間隔(フレーム)")]
		public float		mSwipeArrowUpdateInterval	= 2;			//	スワイプ矢印の角度更新の間隔

		/// <summary>
		/// This field has no Header, so in the inspector it sits under the preceding swipe-arrow
		/// group.
		/// </summary>
		public int			mComboDatInputStart		= 5;				//	コンボ用無掃気のエラー系の開始ＩＤ

		/// <summary>
		/// Interval and life count frames per their headers; the default life of 150 is half the
		/// default interval of 300.
		/// </summary>
		[ Header("アイテム出現間隔(フレーム)")]
		public float		mItemCreateInterval		= 300;				//	アイテムを出現させる間隔
		[ Header("アイテムの半径")]
		public float		mItemRadius				= 1.5f;				//	アイテムの半径
		[ Header("アイテムの寿命(フレーム)")]
		public float		mItemLife				= 150;				//	アイテムが消えるまでのフレーム
		/// <summary>
		/// Frame gaps between fly-texts: 35 for buff and debuff text, 5 for damage numbers.
		/// </summary>
		[ Header("フライテキスト(バフデバフ)の表示間隔(フレーム)")]
		public float		mFlyTextDispInterval	= 35;				//	バフデバフのフライテキスト表示間隔
		[ Header("フライテキスト(ダメージ)の表示間隔(フレーム)")]
		public float		mFlyTextDmgDispInterval	= 5;				//	ダメージのフライテキスト表示間隔

		[ Header("壁の厚み")]
		public float		mWallThick				= 0.5f;				//	壁の厚み

		/// <summary>
		/// Each axis has an initial speed and a negative acceleration: X uses 2.0 and -0.1, Y uses
		/// 1.5 and -0.5.
		/// </summary>
		[ Header("壁バウンド移動量")]
		public float		mButtBoundFSpd			= 2.0f;				//	壁バウンドＸ軸移動初速
		public float		mButtBoundFAcl			= -0.1f;			//	壁バウンドＸ軸移動加速度
		public float		mButtBoundYSpd			= 1.5f;				//	壁バウンドＹ軸移動初速
		public float		mButtBoundYAcl			= -0.5f;			//	壁バウンドＹ軸移動加速度

		[ Header("バウンド移動関連")]
		public float		mBoundSpdRate			= 0.5f;				//	バウンド速度減衰割合
		public float		mBoundAclRate			= 1.0f;				//	バウンド加速度減衰割合
		public float		mBoundSpdMinRate		= 7.0f;				//	バウンド速度最小値割合
		public float		mBoundAclMinRate		= 0.8f;				//	バウンド加速度最小値割合

		/// <summary>
		/// Sousai values: the stiffness given to the opponent, the movement speed and acceleration,
		/// and, for air sousai, a scatter speed plus a duration stored in mSousaiAirDist per its
		/// comment.
		/// </summary>
		[ Header("相殺関連")]
		public float		mSousaiStiff			= 0.5f;				//	相殺時の硬直(相手ダメージ_硬直)
		public float		mSousaiFSpd				= 1.0f;				//	相殺時の移動速度
		public float		mSousaiFAcl				= 0.2f;				//	相殺時の移動加速度
		public float		mSousaiAirSpeed			= 2.0f;				//	空中相殺時の飛び散る移動初速
		public float		mSousaiAirDist			= 1.0f;				//	空中相殺時の飛び散る時間

		[ Header("スキルバフ上限数(基本は20)")]
		public int			mSkillBuffUpperLimit = 20;				//	スキルバフの上限


		public int			mCmnAtkListUKIStart	= 5;				//	CHR_ATTACK_LIST受身ダメージ開始ＩＤ
		public int			mCmnAtkListTATAStart	= 10;				//	CHR_ATTACK_LIST畳ぶつけダメージ開始ＩＤ

		/// <summary>
		/// Initialized to an empty list, so it is non-null even when no entries are saved. Each
		/// entry sets damage, duration and tick interval.
		/// </summary>
		[ Header("状態異常設定")]
		public List<AilmentDamage>	mAilmentSetting = new List<AilmentDamage>();

		/// <summary>
		/// A percent from 0 to 100 per the comment: the default 100 blocks every attack while
		/// paralyzed, and 0 blocks none.
		/// </summary>
		[ Header("麻痺時攻撃不能確率(%)")]
		public int				mParalysisProb	= 100;						//	麻痺処理中の攻撃不可率（設定値：0～100）

		/// <summary>
		/// Lv1 to Lv3 split the 10000 maximum into thirds, so Lv3 equals the maximum. Per the
		/// comment, only a character's own death adds the 3000, which is close to one third.
		/// </summary>
		[ Header("アルティメットスペルゲージ最大")]
		public float		mMaxUltimateSpellGauge = 10000f;			//	アルティメットスペル（奥義開放）のゲージ最大値
		public float		mLineUltimatteSpellLv1 = 3333f;				//	その状態になった時の瞬間の表現表示
		public float		mLineUltimatteSpellLv2 = 6666f;
		public float		mLineUltimatteSpellLv3 = 10000f;
		public float		mDeadAddUltimateSpell = 3000f;				//	キャラの死亡は自分のみ
		/// <summary>
		/// Created by the initializer together with its nested ShotParam, so the time-bomb settings
		/// are never null on a fresh instance.
		/// </summary>
		public TIMEBOMBRULE	mTimeBombRule = new TIMEBOMBRULE();

		[Header("勝利時の演出パラメーター")]
		public float mWinAnnSlowTime = 1.0f;
		public float mWinAnnSlowRate = 0.05f;

		/// <summary>
		/// When true, data is read with decryption per the comment; it is on by default.
		/// </summary>
		[Header("暗号化使用")]
		public bool			mbCrypt				= true;					//	trueなら暗号化読み込み

		/// <summary>
		/// Holds an interval and a reduction amount, both in frames, for ground recoil and again
		/// for air ukemi. The floors in Substance bound how far repeated reductions can go.
		/// </summary>
		[Serializable]
		//	スタン値から、硬直を減らして復帰させる場合の数値の構造体
		public class StiffComboGain
		{
			[ Tooltip("コンボによる地上のけぞり硬直減少間隔です(フレーム単位)")]
			public int mStiffDmgInterval;                         //    コンボによる地上のけぞり硬直減少間隔(フレーム単位)

			[ Tooltip("コンボによる地上のけぞり硬直減少量です(フレーム単位)")]
			public int mStiffDmgFrame;                            //    コンボによる地上のけぞり硬直減少量(フレーム単位)

			[ Tooltip("コンボによる空中受身硬直減少間隔です(フレーム単位)")]
			public int mStiffUkemiInterval;                       //    コンボによる空中受身硬直減少間隔(フレーム単位)

			[ Tooltip("コンボによる空中受身硬直減少量です(フレーム単位)")]
			public int mStiffUkemiFrame;                          //    コンボによる空中受身硬直減少量(フレーム単位)
		}

		//	ジャンプ関係
		[Serializable]
		public class ThroughJump
		{
			/// <summary>
			/// Holding input for 8 frames switches to a drop-through jump; both its speed and its
			/// acceleration are negative.
			/// </summary>
			[ Tooltip("足場透過ジャンプ移行入力フレーム(フレーム単位)")]
			public int		mThroughJumpFrame = 8;					//	足場透過ジャンプに移行する操作時間
			[ Tooltip("足場透過ジャンプ初速")]
			public float	mThroughJumpSpd = -2.0f;				//	足場透過ジャンプ初速
			[ Tooltip("足場透過ジャンプ加速度")]
			public float	mThroughJumpAcl = -0.5f;				//	足場透過ジャンプ加速度
		}

		// 入力判定関連
		[Serializable]
		public class EscapeInput
		{
			/// <summary>
			/// Escape here, and air dash below, each have a held window and a no-hold window, 4
			/// frames each by default.
			/// </summary>
			[ Tooltip("回避入力有効時間(フレーム単位)")]
			public int mEscapeHoldLimit = 4;							//	回避入力有効時間(フレーム単位)
			[ Tooltip("回避無入力有効時間(フレーム単位)")]
			public int mEscapeNoHoldLimit = 4;							//	回避無入力有効時間(フレーム単位)
		}

		[Serializable]
		public class AirDashInput
		{
			[ Tooltip("空中ダッシュ入力有効時間(フレーム単位)")]
			public int mAirDashHoldLimit = 4;							//	空中ダッシュ入力有効時間(フレーム単位)
			[ Tooltip("空中ダッシュ無入力有効時間(フレーム単位)")]
			public int mAirDashNoHoldLimit = 4;							//	空中ダッシュ無入力有効時間(フレーム単位)
		}

		

		//	カメラ揺れ
		[Serializable]
		public class SHAKEPARAM
		{
			/// <summary>
			/// Per the comments, Frame is the duration, Power the starting strength and Gain the
			/// fineness of the shake. With no initializers, all three start at zero.
			/// </summary>
			[ Tooltip("揺れ時間")]
			public float	Frame;						//	それぞれの揺れ時間

			[ Tooltip("揺れ初期数値")]
			public float	Power;						//	揺れの始めの数値

			[ Tooltip("揺れ加速数値")]
			public float	Gain;						//	揺れの細かさ
		}

		//	吹き飛びダメージ(ボスの攻撃補正)別設定
		[Serializable]
		public class BlowoffCorrect
		{
			/// <summary>
			/// One row of the health-ratio table. Per the tooltip, its corrections apply at or
			/// below BorderLine, and every factor defaults to 1.0.
			/// </summary>
			[Tooltip("スマッシュヒット時カメラ揺れ")]
			public SHAKEPARAM mSmashShake;

			[Tooltip("境界値(以下)")]
			public float	BorderLine = 1.0f;					//	影響を及ぼす境界の数値
			[Tooltip("浮き時間補正値")]
			public float	TimeCorrect = 1.0f;					//	補正値　浮く時間(フレーム単位)
			[Tooltip("浮き水平量補正値")]
			public float	DistCorrect = 1.0f;					//	補正値　浮く距離
			[Tooltip("浮き垂直量補正値")]
			public float	SpeedCorrect = 1.0f;				//	補正値　浮く速度
			[Tooltip("受身不可時間補正値")]
			public float	UkemiCorrect = 1.0f;				//	補正値　受身不可時間
			[Tooltip("バウンド量補正値")]
			public float	BoundCorrect = 1.0f;				//	補正値　バウンド量
			[Tooltip("スマッシュヒット時ヒットストップ補正値")]
			public float	SmashHitStopCorrect = 1.0f;			//	補正値　相手を浮かした場合のヒットストップフレーム
		}

		[Serializable]
		public class SkillIncreaseCorrect
		{
			/// <summary>
			/// Per the comments, the gauge gains SkillIncreaseValue every SkillIncreaseFrame frames
			/// at this health border. The defaults of 1 and 100 give 100 per frame.
			/// </summary>
			public float	BorderLine = 1.0f;					//	影響を及ぼす境界の数値
			public int		SkillIncreaseFrame = 1;				//	加算条件フレーム
			public int		SkillIncreaseValue = 100;			//	一回の加算値
		}

		//	ダメージ状態による重力補正
		[Serializable]
		public class DmgGravity
		{
			//	重力加算値
			[ Tooltip("重力加算値")]
			public float mDmgGravityAddRate				= 0.0025f;	// 重力値

			//	重力加算開始時間(フレーム)
			[ Tooltip("重力加算開始時間(フレーム単位)")]
			public float mDmgGravityStartFrame			= 150;	// 経過した際に重力値を加算開始
		}

		//	状態異常の設定値
		[Serializable]
		public class AilmentDamage
		{
			/// <summary>
			/// Deals mBasisDamage every mBasisFrame frames for mFrame frames. For example, 2 damage
			/// every 10 frames over the default 300 frames deals 60 in total.
			/// </summary>
			[ Tooltip("単位フレーム毎ダメージ量")]
			public int		mBasisDamage;								//	毎1フレーム毎のダメージ量
			[ Tooltip("持続フレーム")]
			public float	mFrame			= 300;						//	状態を持続させる時間
			[ Tooltip("単位フレーム")]
			public int		mBasisFrame		= 1;						//	何フレーム毎に与えるかのポジションＩＤ
		};

		[Serializable]
		//	時間爆弾関係のパラメーター
		public class TIMEBOMBRULE
		{
			public float		mDecDistRate = 0.1f;						//	キャラクターとグランドで当たったときの減算する方法
			public float		mDropTimerRate = 0.005f;					//	時間爆弾に変換するのが何秒に対して、
			/// <summary>
			/// Per the comment, this holds the bomb's speed and similar shot values; it is created
			/// along with the rule.
			/// </summary>
			public ChrParam.ShotParam mBombParam = new ChrParam.ShotParam();	//	時間爆弾の速度など
		}

		[Serializable]
		//	移動レート低下設定
		public class SlowMoveRate
		{
			/// <summary>
			/// Slowdown is lowest at the near distance and greatest at the far one. mSlowMoveRate
			/// is the lowest rate, and its default 1.0 keeps the original speed.
			/// </summary>
			[ Tooltip("移動低下レートが最低になる距離")]
			public float		mSlowMoveDistNear	= 2.0f;				//	移動低下レートが最低になる距離
			[ Tooltip("移動低下レートが最大になる距離")]
			public float		mSlowMoveDistFar	= 6.0f;				//	移動低下レートが最大になる距離
			[ Tooltip("移動低下レート値(1.0が元の速度)")]
			public float		mSlowMoveRate		= 1.0f;				//	移動低下レートの最低値
		}

		[Serializable]
		//	剣気ゲージの加算設定
		public class KenkiGaugeAdd
		{
			/// <summary>
			/// Gains are in units where 1.0 is one gauge, per the comments. By default, a just
			/// guard gives 25 times a normal guard (50 against 2), and a chance-time success gives
			/// 200.
			/// </summary>
			[ Tooltip("ガード時の増加量")]
			public float mGuard = 2;			//	剣気ゲージ:ガード時のゲージ増加割合(1.0=1ゲージ相当)

			[ Tooltip("ジャストガード時の増加量")]
			public float mJustGuard = 50;		//	剣気ゲージ:ガード判定中に剣気ゲージ増加防御を使用した場合の増加割合(1.0=1ゲージ相当)

			[ Tooltip("被ダメージ時の増加量")]
			public float mDamage = 5;			//	剣気ゲージ:ダメージを食らった場合の剣気ゲージ増加割合(1.0=1ゲージ相当)

			[ Tooltip("相殺時の増加量")]
			public float mSousai = 10;			//	剣気ゲージ:相殺した場合の増加割合(1.0=1ゲージ相当)

			[ Tooltip("チャンスタイム攻撃成功時の増加量")]
			public float mChanceTime = 200;		//	剣気ゲージ:チャンスガードに成功した時の増加割合(1.0=1ゲージ相当)
		}

	}
}
