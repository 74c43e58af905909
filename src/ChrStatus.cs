/*
 * Holds one character's runtime stats and the timer lists that drive its status ailments, buffs,
 * cooldowns and back boost. Init copies life, attack, defense and the rest from a ChrParam, or
 * from online character data when one is given, and then applies passive abilities through the
 * CharacterCore. Each timer family follows the same cycle. A start call either refreshes a
 * matching entry or appends a new one, an update call subtracts the given delta, and a RemoveAll
 * predicate drops the finished entries. mMPTimerBuffDrawer is a scratch list that
 * checkMPTimer_Buff fills with every matching buff timer. The back boost methods read mBuffDrawer
 * right after each CharacterCore.CheckBuff call. mSkillPoint rises through addSkillPointKenki and
 * drains through updateSkillPointKenki, and both scale the change by those buff values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// キャラステータス
// Character status
public class ChrStatus : MonoBehaviour 
{
	// キャラパラメータ
	[SerializeField]
	private ChrParam mParam;

	public TankParam mTankParam;

	//小数点以下HP
	public float mLifeDecimal;

	//属性
	//Attribute
	public ChrDefine.eMaterial ChracterMaterial;

	//移動量
	//Movement
	public float MoveValue;

	//最大バックブーストチャージ量
	//Max Backboost Charge
	public float mSkillPoint;

	//攻撃を受けた状態で空中にいる
	//When attacked en route
	public bool mbColDamageAir;

	//押し出しを受けた状態で空中にいる
	//While extruded in the air
	public bool mbColPushAir;

	//つかみ攻撃で投げられた状態で空中にいる
	//Are you threwn up in the air by a grab?
	public bool mbColThrownAir;

	//ヒット状態によってチャージ時のエフェクト状態をリセットするか
	//Reset the charge's effect status depending on the hit status
	public bool mbChargeEftReset;
	
	//押し始めた状態
	//When pressed
	public float mAttackAHold;
	public float mAttackBHold;
	
	/// <summary>
	/// Starting values only. Init overwrites both fields with the parameter's max life or the
	/// online HP whenever a ChrParam is present. isDead compares incoming damage against mLife.
	/// </summary>
	public int mLife = 10000;
	public int mMaxLife = 10000;

	//アビリティ情報
	//Ability information
	Utility.CryptFloat mAttackPower = new Utility.CryptFloat (1000.0f);				//攻撃力

	/// <summary>
	/// Encrypted copies of attack and defense, reached through cAttackPower and cDefensePower and
	/// checked by CheckIllegal. Init fills these only when the game parameter's mbCrypt flag is on.
	/// </summary>
	Utility.CryptFloat mDefensePower = new Utility.CryptFloat (500.0f);				//防御力

	/// <summary>
	/// Plain attack and defense, which Init fills only when mbCrypt is off. Each Init writes
	/// exactly one of the two pairs, so code that reads these values must use the pair that matches
	/// the flag.
	/// </summary>
	public float AttackPower = 1000.0f;				//攻撃力
	public float DefensePower = 500.0f;					//防御力
	public float CriticalRate = 0.1f;					//クリティカル率
	public float mMaxSkillPoint = 100.0f;				//バックブーストポイント
	/// <summary>
	/// Base for the drain rate in updateSkillPointKenki, which removes MaxSkillPoint / (mKenkiTimer
	/// * 30) per unit of delta. With 100 and 10 that is about 0.333 per unit, so a full gauge
	/// empties after 300 units when no buffs apply.
	/// </summary>
	public float mKenkiTimer = 10.0f;					//バックブーストチャージ量
	public float mkenkiCoolTimeRate = 5.0f;				//バックブーストクールタイム
	public bool mbSkillIncrease = true;					//バックブーストチャージアビリティ
	public bool mbAttackHold = true;					//攻撃押しっぱなし派生
	public int mGauge;
	/// <summary>
	/// Init sets this to the gauge count times GaugeOne, so two units of 10000 give 20000.
	/// </summary>
	public int mMaxGauge = 10000;
	public int mGaugeOne = 10000;
	public float mStunCharge;
	public float mMaxStunCharge = 1000.0f;
	public float mLockonRange = 3.0f;		//ロックオン距離
	public bool mLockonForePrio = true;	//前方優先 
	public ChrDefine.eGUARDTYPE mNowGuardType;
	public ChrDefine.eAIRUKEMITYPE mNowUkemiType;
	public ChrDefine.eDOWNESCTYPE   mNowDownEscType;
	private float mTdownRange = 0.1f;						//通常 1.0f / 蜂イベントの時だけ 0.1f
	public int mCurrentId = 0;//id of character table 
	/// <summary>
	/// Cleared to null on every Init.
	/// </summary>
	public CliffWork.AnchorPoint mAnchorPoint = null;
	/// <summary>
	/// Remaining ammunition per kind, refilled from the ChrParam on every Init.
	/// </summary>
	public int mRemainBullets_W;
	public int mRemainBullets_M;
	public int mRemainBullets_S;
	// バフ//状態異常/汎用/クールタイムの管理リスト
	// Buffs//Status ailments//General purpose//Cool time management list
	public List<ChrParam.BuffElement> mBuffList = new List<ChrParam.BuffElement>();
	/// <summary>
	/// Scratch list that the back boost methods read immediately after each CheckBuff call. It is
	/// not kept between calls.
	/// </summary>
	public List<ChrParam.BuffElement> mBuffDrawer = new List<ChrParam.BuffElement>();
	/// <summary>
	/// Each list below is owned by this component and is cleared or trimmed only through the
	/// matching start, update, end and destroy methods.
	/// </summary>
	public List<AilmentTimer> mAilmentTimerList = new List<AilmentTimer>();
	public List<GeneralTimer> mGeneralTimerList = new List<GeneralTimer>();
	public List<CoolTimer> mCoolTimerList = new List<CoolTimer>();
	public List<CoolTimer> mSupportCoolTimerList = new List<CoolTimer>();
	public List<MultiPurposeTimer> mMPTimerList = new List<MultiPurposeTimer>();
	/// <summary>
	/// Filled by checkMPTimer_Buff with every buff timer that matches the search, and cleared first
	/// when that call's reset argument is true.
	/// </summary>
	public List<MultiPurposeTimer> mMPTimerBuffDrawer = new List<MultiPurposeTimer>();
	//状態異常タイマー(void startAilmentTimer状態異常発生時に呼んであげてください)
	//Status ailment timer
	[System.Serializable]
	public class AilmentTimer
	{
		/// <summary>
		/// One entry per material. startAilmentTimer refreshes an existing entry rather than adding
		/// a second one.
		/// </summary>
		public AtkCtrl.eMATERIAL	mMaterial;
		/// <summary>
		/// Counts down in updateAilmentTimer. The entry is removed only once it goes below zero, so
		/// a value of exactly 0 survives one more update.
		/// </summary>
		public float	mTime;
		public float	mDamage;
		/// <summary>
		/// Starts at 0 and is zeroed again whenever startAilmentTimer refreshes this entry.
		/// </summary>
		public float	mDmgRemainder;
		/// <summary>
		/// Effect object owned by the timer. It is destroyed when time runs out, when
		/// endAilmentTimer is called, or when destroyAilmentTimer is called.
		/// </summary>
		public GameObject	mEft;

		public AilmentTimer(AtkCtrl.eMATERIAL material, float time, GameObject eft, float damage)
		{
			mMaterial = material;
			mTime = time;
			mDamage = damage;
			mDmgRemainder = 0.0f;
			mEft = eft;
		}
	};
	//全般汎用タイマー
	//General timer
	[System.Serializable]
	public class GeneralTimer
	{
		/// <summary>
		/// startGeneralTimer reuses any entry of the same type, so the list holds at most one timer
		/// per type.
		/// </summary>
		public enum eTimerType
		{
			NONE = -1,
			CMN,
			PL0005 = 50,
			PL0005_SKILL_01 = 51,
			PL1002 = 200,
			PL1002_POWERUP = 201,
		};

		public eTimerType mType;
		public float mTime;
		public GameObject mEft;
		/// <summary>
		/// Set by updateGeneralTimer when mTime first drops below zero. The general TIME_END
		/// predicate removes entries by this flag rather than by time.
		/// </summary>
		public bool mbEnd;

		public GeneralTimer(eTimerType type, float time, GameObject eft)
		{
			mType = type;
			mTime = time;
			mEft = eft;
			mbEnd = false;
		}
	};
	//クールタイマー
	//Cool timer
	[System.Serializable]
	public class CoolTimer
	{
		public string mName;
		public ChrDefine.eButton mButton;
		public float mTime;
		/// <summary>
		/// Keeps the starting duration. Only mTime counts down.
		/// </summary>
		public float mTimeMax;
		public int mAnmNo;
		public bool mbStart;
		public CoolTimer(string name, ChrDefine.eButton button, float time, int anmno)
		{
			mName = name;
			mButton = button;
			mTime = time;
			mTimeMax = time;
			mAnmNo = anmno;
			mbStart = false;
		}
	};

	//HP
	public int Life
	{
		get{ return mLife; }
		set{ mLife = value; }
	}

	public int MaxLife
	{
		get{ return mMaxLife; }
		set{ mMaxLife = value; }
	}

	public ChrParam Param
	{
		get{ return mParam; }
		set{ mParam = value; }
	}

	/// <summary>
	/// Reads and writes pass through the CryptFloat wrapper rather than the public AttackPower
	/// field.
	/// </summary>
	public float cAttackPower
	{
		get
		{
			return mAttackPower.Param;
		}
		set
		{
			mAttackPower.Param = value;
		}
	}

	public float cDefensePower
	{
		get
		{
			return mDefensePower.Param;
		}
		set
		{
			mDefensePower.Param = value;
		}
	}

	public float SkillPoint
	{
		get{ return mSkillPoint; }
		set{ mSkillPoint = value; }
	}

	public float MaxSkillPoint
	{
		get{ return mMaxSkillPoint; }
		set{ mMaxSkillPoint = value; }
	}

	public bool SkillIncrease
	{
		get{ return mbSkillIncrease; }
		set{ mbSkillIncrease = value; }
	}

	public bool AttackHold
	{
		get{ return mbAttackHold; }
		set{ mbAttackHold = value; }
	}

	public bool ChargeEftReset
	{
		get{ return mbChargeEftReset; }
		set{ mbChargeEftReset = value; }
	}

	public float LockonRange
	{
		get{ return mLockonRange; }
		set{ mLockonRange = value; }
	}

	public bool LockonForePrio
	{
		get{ return mLockonForePrio; }
		set{ mLockonForePrio = value; }
	}

	public int CurrentId
	{
		get{ return mCurrentId; }
		set{ mCurrentId = value; }
	}

	public float TdownRange
	{
		get{ return mTdownRange; }
		set{ mTdownRange = value; }
	}

	public int Gauge
	{
		get{ return mGauge; }
		set{ mGauge = value; }
	}

	public int MaxGauge
	{
		get{ return mMaxGauge; }
		set{ mMaxGauge = value; }
	}

	public int GaugeOne
	{
		get{ return mGaugeOne; }
		set{ mGaugeOne = value; }
	}

	public float StunCharge
	{
		get{ return mStunCharge; }
		set{ mStunCharge = value; }
	}
	public float MaxStunCharge
	{
		get{ return mMaxStunCharge; }
		set{ mMaxStunCharge = value; }
	}

	/// <summary>
	/// When info is null the offline branch copies stats from the ChrParam. Otherwise the online
	/// branch copies them from info and sets burst and just-guard flags on Chr, so Chr must be
	/// non-null whenever info is passed. The passive ability step at the end runs even when param
	/// is null.
	/// </summary>
	public void Init(ChrParam param, ActionSystemParameter.CharacterData info = null,CharacterCore Chr = null)
	{
		Param = param;
		// A UnityEngine.Object converts to false when it is null or destroyed. In that case all
		// stats keep their previous values.
		if( Param )
		{
			if( info == null )
			{
				//------------技のオフラインバージョン-----------//

			//ライフ
			//Life
			int life = Param.mMaxLife;
			// Current and max life both start at the parameter's max, so the character begins at
			// full HP.
			Life = life;
			MaxLife = life;

			//アビリティ情報
			//Ability Information
			if( App.LocalSystem<ActionSystem>.Instance && App.LocalSystem<ActionSystem>.Instance.mGameParameter != null && App.LocalSystem<ActionSystem>.Instance.mGameParameter.mbCrypt  )
			{
				// The branch here decides whether attack and defense go into the encrypted
				// wrappers or into the plain fields.
				cAttackPower = param.AttackPower;
				cDefensePower = param.DefensePower;
			}
			else
			{
				AttackPower = param.AttackPower;
				DefensePower = param.DefensePower;
			}
				
			CriticalRate = param.CriticalRate;
			//属性
			//Attribute
			ChracterMaterial = param.ChracterMaterial;
			//移動量
			//Movement
			MoveValue = 0;
			//LIFE（小数点以下保存）
			//LIFE (Store decimal points)
			mLifeDecimal = 0;
			}
			else{
				//------------技のオンラインバージョン-----------//
			int life = info.mHp;
			Life = life;
			MaxLife = life;
			//アビリティ情報
			//Ability Information
				if( App.LocalSystem<ActionSystem>.Instance && App.LocalSystem<ActionSystem>.Instance.mGameParameter != null && App.LocalSystem<ActionSystem>.Instance.mGameParameter.mbCrypt  )
				{
				cAttackPower = info.mAttack;
				cDefensePower = info.mDefence;
				}else{
				AttackPower = info.mAttack;
				DefensePower = info.mDefence;
				}
			// In this online branch, mMove is divided by 100 a few lines below, so a stored 150
			// becomes a MoveValue of 1.5. The offline branch sets MoveValue to 0 instead.
			CriticalRate = info.mCritical;
			//属性
			//Attribute
			ChracterMaterial = (ChrDefine.eMaterial)info.mAttribute;
			//移動量
			//Movement
			MoveValue = info.mMove / 100f;
			//LIFE（小数点以下保存）
			//LIFE (Store decimal points)
			mLifeDecimal = 0;

				// The flags are ORed into Chr.mEnableF only when the value is exactly 1. Other
				// values leave the existing flags untouched and do not clear them.
				if(info.mIsBurst == 1){
					Utility.orFLAG(ref Chr.mEnableF, (uint)ChrDefine.ENABLEF.BURST);
				}

				if(info.mIsJustGuard == 1){
					Utility.orFLAG(ref Chr.mEnableF, (uint)ChrDefine.ENABLEF.JUST_GUARD);
				}
			}
			//KENKI
			//BACK BOOST
			SkillPoint = 0;
			// The steps from here on run for both the offline and the online branch and reset back
			// boost, lock-on, gauge, guard and ammunition state.
			MaxSkillPoint = Param.mMaxSkillPoint;
			mKenkiTimer = Param.mKenkiTimer;
			mkenkiCoolTimeRate = Param.mKenkiCoolTimeRate;
			SkillIncrease = true;
			mAnchorPoint = null;

			//ロックオン
			//LockOn
			LockonRange = Param.mLockonRange;
			LockonForePrio = true;

			//爆発力★
			//Explosive power ★
			MaxGauge = Param.mGaugeParam.GAUGE_NUM * Param.mGaugeParam.GAUGE_ONE;
			// MaxGauge on the previous line is the gauge count times this one-unit size. Gauge
			// then starts at START_GAUGE, not at zero.
			GaugeOne = Param.mGaugeParam.GAUGE_ONE;
			Gauge = Param.mGaugeParam.START_GAUGE;

			//ガード
			//Guard
			mNowGuardType = param.mGuardType;

			//空中受身
			//The refusal of mid-air
			mNowUkemiType = param.mAirUkemiType;
			
			//ダウン時回避
			//Dodge when down
			mNowDownEscType = param.mDownEscType;

			//よろけゲージ
			//Stagger gauge
			MaxStunCharge = Param.mMaxStunChage;
			// The stagger gauge always starts empty, while its maximum comes from the parameter.
			StunCharge = 0.0f;
			//弾数
			//bullet
			mRemainBullets_W = Param.PossesionBullets_W;
			mRemainBullets_M = Param.PossesionBullets_M;
			mRemainBullets_S = Param.PossesionBullets_S;
		}
	
		// Passive abilities apply only when Chr is given, its IS_PASSIVE_ABILITY_DECIDE flag is
		// set, and both the passive data and its ability list exist.
		if(Chr != null && Utility.tstFLAG (Chr.mChrF, (uint)ChrDefine.eChrF.IS_PASSIVE_ABILITY_DECIDE)
			&& App.LocalSystem <ActionSystemParameter>.Instance.mParameter.mPassiveData != null
			&& App.LocalSystem <ActionSystemParameter>.Instance.mParameter.mPassiveData.mAbilityList != null)
		{
			int len = 0 ;
			int i;
			len = App.LocalSystem <ActionSystemParameter>.Instance.mParameter.mPassiveData.mAbilityList.Length;
			if(len > 0)
			{
				for(i =0 ; i < len ; i++)
				{
					// Null entries and ability ids of 0 or less are skipped. Every other entry
					// goes to GiveBuff.
					if(App.LocalSystem <ActionSystemParameter>.Instance.mParameter.mPassiveData.mAbilityList[i] != null && App.LocalSystem <ActionSystemParameter>.Instance.mParameter.mPassiveData.mAbilityList[i].abilityId > 0 )
					{
						Chr.GiveBuff (App.LocalSystem <ActionSystemParameter>.Instance.mParameter.mPassiveData.mAbilityList[i],true,-1,true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Forwards to each encrypted value's own check and skips any wrapper that is null.
	/// </summary>
	public void CheckIllegal()
	{
		if (mAttackPower != null) {
			mAttackPower.CheckIllegal ();
		}

		if (mDefensePower != null) {
			mDefensePower.CheckIllegal ();
		}
	}
	
	#region buffParam

	//状態異常タイマー開始
	//Status ailment timer start
	public void startAilmentTimer(AtkCtrl.eMATERIAL material, float time, float damage = 0)
	{
		// A material that already has an entry keeps its effect object and gets new time and
		// damage with the remainder zeroed. A new material gets an effect chosen by the switch
		// below.
		AilmentTimer timer = null;
		//すでに登録済みの属性状態異常の場合は情報の上書きのみ行う
		//If it is an attribute status abnormality that has already been registered, only enter the information.
		if((timer = checkAilmentTimer(material)) != null)
		{
			timer.mTime		= time;
			timer.mDamage	= damage;
			timer.mDmgRemainder	= 0.0f;
		}
		else
		{
			GameObject eft = null;
			switch(material)
			{
			//毒
			//Poison
			case AtkCtrl.eMATERIAL.POISON:
			{
				eft = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0800_00", gameObject, ChrDefine.eJoint.J_HEAD);
			}break;
			//麻痺
			//Paralysis
			case AtkCtrl.eMATERIAL.PARALYSIS:
			{
				eft = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0801_00", gameObject, ChrDefine.eJoint.J_X);
			}break;
			// SMOKE, and any material not listed here, creates no effect, but a timer with a null
			// effect is still added.
			case AtkCtrl.eMATERIAL.SMOKE:
			{
			}break;
			case AtkCtrl.eMATERIAL.DARK:
			{
				eft = App.LocalSystem<EffectSystem>.Instance.CreateEffectBase("eff_cm_0802_00", gameObject, ChrDefine.eJoint.J_HEAD);
			}break;
			}
			mAilmentTimerList.Add (new AilmentTimer(material,time,eft, damage));
		}
	}

	//状態異常情報を検索
	//Search for status ailment information
	public AilmentTimer checkAilmentTimer(AtkCtrl.eMATERIAL material)
	{
		// Linear search that returns the first entry with this material, or null.
		for(int i = 0; i < mAilmentTimerList.Count; ++i)
		{
			if( mAilmentTimerList[i].mMaterial == material )
			{
				return mAilmentTimerList[i];
			}
		}
		return null;
	}

	//状態異常時間管理
	//Time management when status is abnormal
	public void updateAilmentTimer(float delta)
	{
		// Every timer ticks down first, and an expired timer's effect is destroyed here. Removal
		// runs afterwards so the loop never changes the list while indexing it. For example, 0.5
		// with a delta of 0.5 reaches 0 and stays, then the next update makes it negative and
		// removes it.
		AilmentTimer timer;
		for(int i = 0; i < mAilmentTimerList.Count; ++i)
		{
			timer = mAilmentTimerList[i];
			timer.mTime -= delta;
			if( timer.mTime < 0 && timer.mEft != null )
			{
				Destroy(timer.mEft);
				timer.mEft = null;
			}
		}

		// The count check only skips the RemoveAll call on an empty list.
		if( mAilmentTimerList.Count > 0 )
		{
			mAilmentTimerList.RemoveAll(TIME_END);
		}
	}

	/// <summary>
	/// One of three TIME_END overloads. The list's element type decides which one RemoveAll uses.
	/// </summary>
	static bool	TIME_END(AilmentTimer timer)
	{
		return timer.mTime < 0;
	}

	//状態異常終了
	//Status ailment ended
	public void endAilmentTimer(AtkCtrl.eMATERIAL material)
	{
		// The effect is destroyed before the entry is removed, so no effect object outlives its
		// timer.
		AilmentTimer timer = null;
		if((timer = checkAilmentTimer(material)) != null)
		{
			if(timer.mEft != null)
			{
				Destroy(timer.mEft);
				timer.mEft = null;
			}
			mAilmentTimerList.Remove(timer);
		}
	}

	//状態異常タイマー破棄
	//Status aberration timer disposal
	public void destroyAilmentTimer()
	{
		// Destroys every effect before clearing, for example when the character is torn down.
		if( mAilmentTimerList.Count > 0 )
		{
			foreach(AilmentTimer timer in mAilmentTimerList)
			{
				if(timer.mEft != null)
				{
					Destroy(timer.mEft);
					timer.mEft = null;
				}
			}

			mAilmentTimerList.Clear();
		}
	}

	//汎用タイマー開始
	//General purpose timer start
	public void startGeneralTimer(GeneralTimer.eTimerType type, float time)
	{
		// An existing timer of this type only gets its time replaced. A new timer starts with no
		// effect object.
		GeneralTimer timer = null;
		//すでに登録済みの場合は時間の上書きのみ行う
		//If it has already been registered, only overwrite the time.
		if((timer = checkGeneralTimer(type)) != null)
		{
			timer.mTime		= time;
		}
		else
		{
			GameObject eft = null;
			mGeneralTimerList.Add (new GeneralTimer(type,time,eft));
		}
	}

	//汎用情報を検索
	//Search general purpose information
	public GeneralTimer checkGeneralTimer(GeneralTimer.eTimerType  type)
	{
		for(int i = 0; i < mGeneralTimerList.Count; ++i)
		{
			if(mGeneralTimerList[i].mType == type)
			{
				return mGeneralTimerList[i];
			}
		}
		return null;
	}

	//汎用時間管理
	//General purpose time management
	public void updateGeneralTimer(float delta)
	{
		// Only timers with time of 0 or more tick. A timer started with a negative time never
		// ticks or ends, and stays until endGeneralTimer or destroyGeneralTimer.
		GeneralTimer timer;
		for(int i = 0; i < mGeneralTimerList.Count; ++i)
		{
			timer = mGeneralTimerList[i];
			if(timer.mTime >= 0)
			{
				timer.mTime -= delta;
				if( timer.mTime < 0)
				{
					if( timer.mEft != null )
					{
						Destroy(timer.mEft);
						timer.mEft = null;
					}
					timer.mbEnd = true;
				}
			}
		}

		if( mGeneralTimerList.Count > 0 )
		{
			mGeneralTimerList.RemoveAll(TIME_END);
		}
	}

	/// <summary>
	/// Uses the mbEnd flag set in updateGeneralTimer rather than the time itself.
	/// </summary>
	static bool	TIME_END(GeneralTimer timer)
	{
		return timer.mbEnd;
	}
	
	//汎用終了
	//General ended
	public void endGeneralTimer(GeneralTimer.eTimerType type)
	{
		// Removes only the first timer of this type, after destroying its effect.
		GeneralTimer timer = null;
		if((timer = checkGeneralTimer(type)) != null)
		{
			if(timer.mEft != null)
			{
				Destroy(timer.mEft);
				timer.mEft = null;
			}
			mGeneralTimerList.Remove(timer);
		}
	}

	//汎用タイマー破棄
	//General purpose timer disposal
	public void destroyGeneralTimer()
	{
		// Destroys every effect before clearing the list.
		if( mGeneralTimerList.Count > 0 )
		{
			foreach(GeneralTimer timer in mGeneralTimerList)
			{
				if(timer.mEft != null)
				{
					Destroy(timer.mEft);
					timer.mEft = null;
				}
			}
			mGeneralTimerList.Clear();
		}
	}

	//キャラ固有処理・にぎりスキル使用時クールタイム開始
	//Character-specific processing/Start cooling time when using grip skills

	// name : ボタン名
	// Button name
	public void startCoolTimer(string name, ChrDefine.eButton button, float time, int anmno)
	{
		// Nothing starts while the ActionSystem's mbChargeCancel is set, and durations of 0 or
		// less are ignored. There is no duplicate check, so the same name can appear twice, and
		// lookups return the earlier entry.
		if(App.LocalSystem<ActionSystem>.Instance.mbChargeCancel) return;

		if(time > 0)
		{
			mCoolTimerList.Add(new CoolTimer(name, button, time, anmno));
		}
	}
	
	//キャラ固有処理・にぎりスキル使用時クールタイム確認
	//Character-specific processing/Check cool time when using grip skills
	public CoolTimer checkCoolTimer(string name)
	{
		// Returns the first timer whose name equals the argument, or null.
		for(int i = 0; i < mCoolTimerList.Count; ++i)
		{
			if( mCoolTimerList[i].mName.Equals( name ) )
			{
				return mCoolTimerList[i];
			}
		}
		return null;
	}
	//キャラ固有処理・にぎりスキル使用時クールタイム確認
	//Character-specific processing/Check cooling time when using grip skills
	public CoolTimer checkCoolTimer(ChrDefine.eButton button)
	{
		// Returns the first timer bound to this button, or null.
		for(int i = 0; i < mCoolTimerList.Count; ++i)
		{
			if( mCoolTimerList[i].mButton == button )
			{
				return mCoolTimerList[i];
			}
		}
		return null;
	}

    //クールタイム管理
    //Cooltime management
    public void updateCoolTimer(float delta, int anmno)
	{
		// Subtracts delta from every cool timer, then drops those below zero. A timer therefore
		// blocks its button until its time is strictly negative.
		CoolTimer timer;
		for(int i = 0; i < mCoolTimerList.Count; ++i)
		{
			timer = mCoolTimerList[i];
			timer.mTime -= delta;
		}
		
		if( mCoolTimerList.Count > 0 )
		{
			mCoolTimerList.RemoveAll(TIME_END);
		}
	}
	//アクション変わるとき一回呼べばいい
	//Once you change the action, you can call it once
	public void setCoolTimerStart()
	{
		CoolTimer timer;
		for(int i = 0; i < mCoolTimerList.Count; ++i)
		{
		}
	}

	//支援魔法使用時クールタイム開始
	//Support Magic Usage Time Cool Start
	//name：ボタン名
	//name : button name
	public void startSupportCoolTimer(string name, ChrDefine.eButton button, float time)
	{
		// Same gating as startCoolTimer, with an animation number of 0. Support timers live in
		// their own list, so they never collide with skill cool timers.
		if(App.LocalSystem<ActionSystem>.Instance.mbChargeCancel) return;

		if(time > 0)
		{
			mSupportCoolTimerList.Add(new CoolTimer(name, button, time, 0));
		}
	}
	
	//支援魔法使用時クールタイム確認
	//Check cool time when using support magic
	public CoolTimer checkSupportCoolTimer(ChrDefine.eButton button)
	{
		// Looks only in the support list, so it returns the first match by button, or null.
		for(int i = 0; i < mSupportCoolTimerList.Count; ++i)
		{
			if( mSupportCoolTimerList[i].mButton == button )
			{
				return mSupportCoolTimerList[i];
			}
		}
		return null;
	}

	//支援クールタイム管理
	//Time Management for Support
	public void updateSupportCoolTimer(float delta)
	{
		// Same countdown and removal rule as updateCoolTimer, applied to the support list.
		for(int i = 0; i < mSupportCoolTimerList.Count; ++i)
		{
			mSupportCoolTimerList[i].mTime -= delta;
		}
		
		if( mSupportCoolTimerList.Count > 0 )
		{
			mSupportCoolTimerList.RemoveAll(TIME_END);
		}
	}

	//タイム終了
	//End of time
	static bool	TIME_END(CoolTimer timer)
	{
		// Shared by both cool timer lists. An entry is finished once its time is below zero.
		return timer.mTime < 0;
	}

	//キャラ固有処理・にぎりスキル使用時クールタイム管理
	//Character-specific processing・Cooling time management when using grip skills
	public void endCoolTimer(string name)
	{
		// Removes only the first timer with this name, and only from the skill cool timer list.
		CoolTimer timer = null;
		if((timer = checkCoolTimer(name)) != null)
		{
			mCoolTimerList.Remove(timer);
		}
	}

	//クールタイマー破棄
	//Cooltimer disposal
	public void destroyCoolTimer()
	{
		// Clears both the skill and the support cool timer lists.
		if( mCoolTimerList.Count > 0 )
		{
			mCoolTimerList.Clear();
		}

		if( mSupportCoolTimerList.Count > 0 )
		{
			mSupportCoolTimerList.Clear();
		}
	}

	//バフ//状態異常の管理処//キャラ固有//ゲージ
	//Buffs//Status ailment management processing//Character-specific//Gauge
	public void	addGauge(float add, CharacterCore Chr )
	{
		// Only additions above 0.0001 are scaled by the ability's gauge rate. Negative or
		// near-zero values pass through unscaled. The sum goes into Chr.GaugeAdd, not into Gauge
		// directly.
		if( add > 0.0001f )
		{
			add *= Chr.mAbility.getGaugeAddRate();
		}

		Chr.GaugeAdd = Chr.GaugeAdd + add;
	}

	//多目的タイマー開始
	//Multipurpose timer start
	public void startMPTimer(MultiPurposeTimer.ePURPOSECATEGORY category, int number, int ruler, float time, CharacterCore core, float damage=0, bool buff=false, float coeff=0, int count=0, bool notext=false, bool send = true, bool recv = false)
	{
		// Online, the player this client controls applies the timer locally and broadcasts it when
		// send is true. Copies of other players apply it only when recv is true. Offline, the
		// timer always applies and send and recv are ignored.
		if(core.isNetOnline()==true){
			if(core.isNetCommunicateSelfPlayer()==true){
				startMPTimer_Common(category,number,ruler,time,core,damage,buff,coeff,count,notext);
				if(send==true){
					core.mNet.sendNetMPTimer(core.mUniqueId,category,number,ruler,time,damage,buff,coeff,count,notext);
				}
			}else{
				if(recv) {
					startMPTimer_Common(category,number,ruler,time,core,damage,buff,coeff,count,notext);
				}
			}
		}else{
			startMPTimer_Common(category,number,ruler,time,core,damage,buff,coeff,count,notext);
		}
	}

	//多目的タイマー開始
	//Multipurpose timer start
	private void startMPTimer_Common(MultiPurposeTimer.ePURPOSECATEGORY category, int number, int ruler, float time, CharacterCore core, float damage=0, bool buff=false, float coeff=0, int count=0, bool notext=false)
	{
		// Fly text is shown before the duplicate check, so refreshing an existing buff or ailment
		// still shows text unless notext is set.
		if(!notext && category == MultiPurposeTimer.ePURPOSECATEGORY.BUFF)
		{
			App.LocalSystem<ActionSystem>.Instance.ReqFlyTextBuff (core, (MultiPurposeTimer.eBUFFSERIAL)number);
		}
		if(!notext && category == MultiPurposeTimer.ePURPOSECATEGORY.AILMENT)
		{
			App.LocalSystem<ActionSystem>.Instance.ReqFlyTextDeBuff (core, (AtkCtrl.eMATERIAL)number);
		}

		//時間上書き
		//Time overwrite
		if( !existMPTimer (category, number, ruler, time, core, damage, coeff, count) ) {
			// existMPTimer returns false after it has refreshed a matching entry in place, so no
			// second timer is created.
			return;
		}

		MultiPurposeTimer timer = new MultiPurposeTimer(category, number, ruler, time);
		timer.Setup(this.gameObject, core);

		//多段バフの場合はエフェクトを幾つも重ねない処理を追加する
		//For multi-stage buffs, add a process that does not stack multiple effects.
		if( category == MultiPurposeTimer.ePURPOSECATEGORY.BUFF && timer.mEft != null ) {
			// A new buff that has an effect first collects every buff with the same number, using
			// a ruler of -1 and no count decrement, and destroys their effects so that only the
			// newest one shows.
			checkMPTimer_Buff (number, -1, true, false);
			foreach(MultiPurposeTimer miru in mMPTimerBuffDrawer) {
				if (miru.mEft != null) {
					Destroy (miru.mEft);
					miru.mEft = null;
				}
			}
		}

		// Damage handling is attached only for damage above 0.0001.
		if( damage > 0.0001f ) {
			timer.AddParts_DamageControl (damage);
		}

		// Coefficient and count data are attached only when the caller marks this timer as a buff.
		if( buff ) {
			timer.AddParts_BuffInfo (coeff, count);
		}

		mMPTimerList.Add( timer );
	}

	//多目的タイミング検索
	//Multipurpose timing search
	private bool existMPTimer(MultiPurposeTimer.ePURPOSECATEGORY category, int number, int ruler, float time, CharacterCore core, float damage=0, float coeff=0, int count=0)
	{
		// Returns true when a new timer should be created. Returns false when an existing one was
		// refreshed here.
		MultiPurposeTimer timer = null;
		switch(category) {
		//カウンタ
		//counter
		case MultiPurposeTimer.ePURPOSECATEGORY.COUNTER:
			// A matching counter just takes the new time and ruler.
			if((timer = checkMPTimer_Counter(number)) != null) {
				timer.mTime = time;
				timer.mRuler = ruler;
				return false;
			}
			break;
		//状態異常
		//Status ailment
		case MultiPurposeTimer.ePURPOSECATEGORY.AILMENT:
			// A matching ailment also takes the new damage and has its remainder zeroed when it
			// carries damage control.
			if((timer = checkMPTimer_Ailment(number)) != null) {
				timer.mTime = time;
				timer.mRuler = ruler;
				if( timer.mDmgControl != null ) {
					timer.mDmgControl.mDamage = damage;
					timer.mDmgControl.mDmgRemainder	= 0.0f;
				}
				return false;
			}
			break;
		//バフ関係
		//Buff related
		case MultiPurposeTimer.ePURPOSECATEGORY.BUFF:
			//全解除の検索はハジく
			//Search for full cancellation will eject
			if( ruler == -1 ) {
				// A ruler of -1 is the match-all value in checkMPTimer_Buff, so it is never used
				// to refresh an entry and always leads to a new timer.
				return true;
			}
			//修正（多段のバフアビリティでポインタ位置の同じ物は最後以外更新されないため、ポインタ位置もメンバ変数に追加して事前に収得
			//Fix (For multi-stage buff abilities, the one with the same pointer position is not updated except at the end, so add the pointer position to the member variable and acquire it in advance
			if((timer = checkMPTimer_Buff(number, ruler, true, false)) != null) {
				// The match needs both number and ruler, and it passes count false so no counts
				// change. The old effect is destroyed and Setup runs again to rebuild it.
				timer.mTime = time;
				timer.mRuler = ruler;

				if(timer.mEft != null) {
					Destroy (timer.mEft);
					timer.mEft = null;
				}
				timer.Setup(this.gameObject, core);
				//多段ならほぼ一個前のものすべてを排除する
				//If it is a multi-stage stage, remove almost all of the previous ones.
				if(timer.mEft != null) {
					// After the rebuild, effects on every other buff with the same number are
					// destroyed, and the refreshed timer's effect is kept.
					checkMPTimer_Buff (number, -1, true, false);
					foreach(MultiPurposeTimer miru in mMPTimerBuffDrawer) {
						if( miru == timer ) {
						}
						else if (miru.mEft != null) {
							Destroy (miru.mEft);
							miru.mEft = null;
						}
					}
				}
				//残りの残数と数量を上書きしておく
				//Overwrite the remaining amount and quantity
				if( timer.mBuffInfo != null ) {
					// The coefficient and count are replaced outright, not added to.
					timer.mBuffInfo.mCoeff = coeff;
					timer.mBuffInfo.mCount = count;
				}
				return false;
			}
			break;
		}
		// Reached for unhandled categories or when no match was found, so the caller creates a new
		// timer.
		return true;
	}

	//多目的タイマー情報検索
	//Multipurpose timer information search
	public MultiPurposeTimer checkMPTimer(MultiPurposeTimer.ePURPOSECATEGORY category, int number, int ruler = -1, bool reset = true, bool count = true)
	{
		// With the default arguments, a BUFF lookup through this method also decrements the
		// matched counts and rebuilds mMPTimerBuffDrawer. Unknown categories return null.
		switch(category) {
		case MultiPurposeTimer.ePURPOSECATEGORY.COUNTER:
			return checkMPTimer_Counter (number);
		case MultiPurposeTimer.ePURPOSECATEGORY.AILMENT:
			return checkMPTimer_Ailment (number);
		case MultiPurposeTimer.ePURPOSECATEGORY.BUFF:
			return checkMPTimer_Buff (number, ruler, reset, count);
		}
		return null;
	}

	//関数3種★
	//3 types of functions ★
	private MultiPurposeTimer checkMPTimer_Counter(int number)
	{
		// Returns the first counter timer with this serial number, or null.
		foreach(MultiPurposeTimer miru in mMPTimerList) {
			if(miru.mCategory != MultiPurposeTimer.ePURPOSECATEGORY.COUNTER) continue;
			if(miru.mSerialNumber == number)
			{
				return miru;
			}
		}
		return null;
	}

	private MultiPurposeTimer checkMPTimer_Ailment(int number)
	{
		// Returns the first ailment timer with this serial number, or null.
		foreach(MultiPurposeTimer miru in mMPTimerList) {
			if(miru.mCategory != MultiPurposeTimer.ePURPOSECATEGORY.AILMENT) continue;
			if(miru.mSerialNumber == number) {
				return miru;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first buff matching the number and the ruler, where -1 matches any ruler, and
	/// adds every match to mMPTimerBuffDrawer. When count is true, matched entries whose count is
	/// not -1 lose one. A count of 2 becomes 1 and is listed. A count of 1 becomes 0, is listed,
	/// and is then marked -999. A marked entry drops below 0 on the next counted search and is no
	/// longer listed.
	/// </summary>
	private MultiPurposeTimer checkMPTimer_Buff(int number, int ruler, bool reset=true, bool count=true)
	{
		MultiPurposeTimer timer_first= null;

		//引数で指定して良いらしい
		//It seems that you can specify it with an argument
		if(reset) {
			mMPTimerBuffDrawer.Clear ();
		}

		foreach(MultiPurposeTimer miru in mMPTimerList) {
			if(miru.mCategory != MultiPurposeTimer.ePURPOSECATEGORY.BUFF) continue;

			if(miru.mSerialNumber == number)
			{
				if(miru.mRuler == ruler || ruler == -1) {
					if( count && miru.mBuffInfo != null && miru.mBuffInfo.mCount != -1 ) {
						miru.mBuffInfo.mCount -= 1;
						//0という処理があるので
						//There is a process called 0
						if( miru.mBuffInfo.mCount >= 0 ) {
							mMPTimerBuffDrawer.Add (miru);
							if( timer_first == null ) {
								timer_first = miru;
							}
						}
						if( miru.mBuffInfo.mCount <= 0 ) {
							//この下の条件文に引っかかれば消えて良いので
							//If you get caught in the conditional statement below, it will disappear.
							miru.mBuffInfo.mCount = -999;
						}
					}
					else {
						// Entries without buff info, or with a count of -1, and every entry when
						// count is false, are listed without any change.
						mMPTimerBuffDrawer.Add (miru);
						if( timer_first == null ) {
							timer_first = miru;
						}
					}
				}
			}
		}
		return timer_first;
	}

	//多目的タイマー管理
	//Multipurpose timer management
	public void updateMPTimer(float delta)
	{
		// Each timer updates itself through this component. Update must not add or remove entries
		// in mMPTimerList, because changing the list during foreach throws
		// InvalidOperationException.
		foreach(MultiPurposeTimer miru in mMPTimerList) {
			miru.Update(delta, this);
		}

		mMPTimerList.RemoveAll (ENDREMOVE);
	}

	/// <summary>
	/// Removal depends only on the flag each timer sets for itself.
	/// </summary>
	static bool ENDREMOVE(MultiPurposeTimer timer)
	{
		return timer.mbEndRemove;
	}

	//多目的タイマー終了
	//Multipurpose timer finished
	public void endMPTimer(MultiPurposeTimer.ePURPOSECATEGORY category, int number)
	{
		MultiPurposeTimer timer = null;
		// Looks up with a ruler of -1 and the default count of true, so for buffs every
		// same-number match loses one count, even though only the first match is ended and
		// removed.
		if((timer = checkMPTimer(category, number, -1)) != null)
		{
			timer.End (this);
			mMPTimerList.Remove(timer);
		}
	}

	//多目的タイマー本体
	//Multipurpose timer body
	public void destroyMPTimer(MultiPurposeTimer.ePURPOSECATEGORY category)
	{
		// Calls End on every timer of the category, then drops each one whose mbEndRemove flag is
		// set.
		foreach(MultiPurposeTimer miru in mMPTimerList) {
			if(miru.mCategory != category) continue;
			miru.End (this);
		}
		mMPTimerList.RemoveAll (ENDREMOVE);
	}

	//バックブースト増加★
	//BackBoost increase ★
	public bool addSkillPointKenki(float value, CharacterCore chrCore)
	{
		// Positive additions are refused while the back boost release is active. Negative values
		// still go through.
		if(chrCore.tstKenkiRelease() && value > 0)
		{
			return false;
		}

		//配列明示する
		int add = 0;		//個別分
		// add and sub sum the flat up and down coefficients. max starts at 100 and only rises to
		// the largest UP_PER value, and min starts at 100 and only falls to the smallest DOWN_PER
		// value. Every coefficient is truncated to an int.
		int sub = 0;		//個別分
		int max = 100;		//共通分
		int min = 100;		//共通分

		//++繋ぐと我慢できない
		chrCore.CheckBuff(ChrParam.BuffElement.eBuffType.GAU_UP,-1,chrCore,null,null,true,true);
		for( int i = 0; i < mBuffDrawer.Count; ++i){ add += (int)mBuffDrawer[i].mBuffCoeff; }
		chrCore.CheckBuff(ChrParam.BuffElement.eBuffType.GAU_DOWN,-1,chrCore,null,null,true,true);
		for( int i = 0; i < mBuffDrawer.Count; ++i){ sub += (int)mBuffDrawer[i].mBuffCoeff; }
		//複数あったものを検索して「結果効果値」を計算して欲しい
		chrCore.CheckBuff(ChrParam.BuffElement.eBuffType.GAU_UP_PER,-1,chrCore,null,null,true,true);
		for( int i = 0; i < mBuffDrawer.Count; ++i)
		{
			if( max < (int)mBuffDrawer[i].mBuffCoeff ){ max =  (int)mBuffDrawer[i].mBuffCoeff;}
		}
		//複数あったものを検索して「結果効果値」を計算して欲しい
		chrCore.CheckBuff(ChrParam.BuffElement.eBuffType.GAU_DOWN_PER,-1,chrCore,null,null,true,true);
		for( int i = 0; i < mBuffDrawer.Count; ++i)
		{
			if( min > (int)mBuffDrawer[i].mBuffCoeff ){ min =  (int)mBuffDrawer[i].mBuffCoeff;}
		}

		// The raw value and the four buff totals are combined by the CharacterCore, and the result
		// replaces value before it is added.
		float result = chrCore.getResultBuffValue(value, (int)add, (int)sub, (int)max, (int)min);

		value = result;
		//ゲージ増加は１フレーム値で送ってきてくれるの
		//Gauge increase will be sent as a 1-frame value
		mSkillPoint += value;

		// The gauge is clamped at the maximum, and true is returned only when it is full.
		if( mSkillPoint >= MaxSkillPoint ) {
			mSkillPoint = MaxSkillPoint;
			return true;
		}

		// During a tutorial that disables back boost gain the point is zeroed. This runs only when
		// the gauge did not just fill, because the full case returns earlier.
		if(App.LocalSystem<ActionSystem>.Instance.InGameTutorialSys != null)
		{
			if( App.LocalSystem<ActionSystem>.Instance.InGameTutorialSys.CheckKenkiAddDisable() == true )
			{
				mSkillPoint = 0.0f;
			}
		}

		return false;
	}

	//経過時間★
	//Elapsed time ★
	public bool updateSkillPointKenki(float delta, CharacterCore chrCore)
	{
		//配列明示する
		int add = 0;		//個別分
		int sub = 0;		//個別分
		int max = 100;		//共通分
		int min = 100;		//共通分

		//++繋ぐと我慢できない
		chrCore.CheckBuff(ChrParam.BuffElement.eBuffType.REL_TIME_UP,-1,chrCore,null,null,true,true);
		for( int i = 0; i < mBuffDrawer.Count; ++i){ add += (int)mBuffDrawer[i].mBuffCoeff; }
		chrCore.CheckBuff(ChrParam.BuffElement.eBuffType.REL_TIME_DOWN,-1,chrCore,null,null,true,true);
		for( int i = 0; i < mBuffDrawer.Count; ++i){ sub += (int)mBuffDrawer[i].mBuffCoeff; }
		//複数あったものを検索して「結果効果値」を計算して欲しい
		chrCore.CheckBuff(ChrParam.BuffElement.eBuffType.REL_TIME_UP_PER,-1,chrCore,null,null,true,true);
		for( int i = 0; i < mBuffDrawer.Count; ++i)
		{
			if( max < (int)mBuffDrawer[i].mBuffCoeff ){ max =  (int)mBuffDrawer[i].mBuffCoeff;}
		}
		//複数あったものを検索して「結果効果値」を計算して欲しい
		chrCore.CheckBuff(ChrParam.BuffElement.eBuffType.REL_TIME_DOWN_PER,-1,chrCore,null,null,true,true);
		for( int i = 0; i < mBuffDrawer.Count; ++i)
		{
			if( min > (int)mBuffDrawer[i].mBuffCoeff ){ min =  (int)mBuffDrawer[i].mBuffCoeff;}
		}

		//経過時間を返すだけ
		//Just returns the elapsed time
		float result = chrCore.getResultBuffValue(1.0f, (int)add, (int)sub, (int)max, (int)min);
		// The buff result divides the elapsed time, so a result of 2 halves the drain and 0.5
		// doubles it.
		delta /= result;

		// With MaxSkillPoint 100, mKenkiTimer 10 and an adjusted delta of 1, this removes 100 /
		// 300, about 0.333.
		mSkillPoint -= MaxSkillPoint / (mKenkiTimer *30.0f) * delta;
		// The gauge is clamped at zero, and false is returned once it is empty. While some remains
		// the return is true.
		if( mSkillPoint < 0 )
		{
			mSkillPoint = 0;
			return false;
		}
		return true;
	}

	public void resetSkillPointKenki()
	{
		// Empties the gauge without checking any buffs.
		mSkillPoint = 0;
	}

	/// <summary>
	/// Only predicts death from a pending damage value against the integer life. mLife itself is
	/// not changed here.
	/// </summary>
	public bool isDead(float calcDamage)
	{
		// Damage equal to the remaining life leaves it at 0, which is death.
		if (mLife <= calcDamage)
		{
			return true;
		}
		return false;
	}

	#endregion
}
