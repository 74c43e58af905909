/*
 * Records how a character spends its time while this component runs. Each unpaused frame,
 * UpdateProfile reads the owner's current animation and lock-on target, then accumulates
 * per-animation time and start counts, movement time split by facing angle, escape time keyed by
 * the preceding animation, attack time keyed by the animation and its predecessor, and a snapshot
 * at each skill start. UpdateAnimBaseData runs first every frame and sets mAnimBaseDataDst, which
 * the move, attack and skill recorders then read. Its change flag decides whether those recorders
 * look up or create an entry. SetAttackType and SetSkillPointRate must be called before the
 * animation that uses them starts, because their values are read only when an entry is created.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenlavan;

//! CPUプロファイル.
public class CPUProfile:MonoBehaviour
{
	//--------------------------------------------------------------------------------

	//! アニメーション種別.
	public enum eAnimType
	{
		Idle = 0,		//!< 待機.
		Move,			//!< 移動.
		Escape,			//!< 避ける.
		Attack,			//!< 攻撃.
		Skill,			//!< 技.
		Ultimate,		//!< ウルティメイトスペル.
		Other,			//!< その他.
		NUM,
	};

	//--------------------------------------------------------------------------------

	//! 攻撃種別.
	public enum eAttackType
	{
		/// <summary>
		/// None sits at -1 so that AttackA starts at 0, letting attack values index arrays sized by
		/// NUM, such as CPUProfileDataWork.AttackTimeRate.
		/// </summary>
		None = -1,

		// ここから.
		AttackA=0,		//!< 攻撃A.
		AttackB,		//!< 攻撃B.
		// ここまで.

		NUM
	};

	//! 中距離、遠距離判定.
	public enum eRangeType
	{
		/// <summary>
		/// These values double as indexes into RangeData.RangeCount, matching the fixed indexes 0,
		/// 1 and 2 read by the Near, Middle and Long properties.
		/// </summary>
		Near=0,			//!< 近距離.
		Middle,			//!< 中距離.
		Long,			//!< 遠距離.
		NUM
	}

	//! 技種別.
	public enum eSkillType
	{
		/// <summary>
		/// SkillA is 0 because GetAnimTypeData subtracts one from the two-digit skill number in the
		/// animation name, so skill 01 maps to SkillA.
		/// </summary>
		None = -1,

		// ここから.
		SkillA=0,		//!< 技1.
		SkillB,			//!< 技2.
		// ここまで.

		NUM
	};

	//--------------------------------------------------------------------------------

	/*! @brief 範囲データ.
	 */
	[System.Serializable]
	public struct RangeData
	{
		/// <summary>
		/// One counter per range band, raised by Update once per animation start rather than per
		/// frame.
		/// </summary>
		public int[] RangeCount;

		//! コンストラクタ.
		public RangeData( eRangeType num)
		{
			// The argument is used only as the array length; callers pass eRangeType.NUM, which
			// gives three slots.
			this.RangeCount = new int[(int)num];
		}

		//! 近距離カウント.
		public int Near
		{
			get{ return this.RangeCount[0]; }
		}

		//! 中距離カウント.
		public int Middle
		{
			get{ return this.RangeCount[1]; }
		}

		//! 遠距離カウント.
		public int Long
		{
			get{ return this.RangeCount[2]; }
		}


		//! 総合計.
		public int Count
		{
			get
			{
				// Count sums every slot, so it equals the number of Update calls since the last
				// Clear.
				int tTotalCount = 0;
				for (int tIndex = 0; tIndex < this.RangeCount.Length; tIndex++)
				{
					tTotalCount += this.RangeCount[tIndex];
				}
				return tTotalCount;
			}
		}

		//! 初期化.
		public void Clear()
		{
			for (int tIndex = 0; tIndex < this.RangeCount.Length; tIndex++)
			{
				this.RangeCount[tIndex]=0;
			}
		}

		//! 更新.
		public void Update( float TargetLength )
		{
			// The bands are inclusive at both edges: 3.0 counts as Near, 4.5 as Middle, 6.0 as
			// Long, and NoTargetLength (10000) always lands in Long.
			if (TargetLength <= CPUProfile.NearRange) 
			{
				this.RangeCount[(int)eRangeType.Near] ++;
			}
			else if (TargetLength >= CPUProfile.LongRange) 
			{
				this.RangeCount[(int)eRangeType.Long] ++;
			}
			else 
			{
				this.RangeCount[(int)eRangeType.Middle] ++;
			}
		}
	}

	//--------------------------------------------------------------------------------

	//! アニメーション基本データ.
	[System.Serializable]
	public class AnimBaseData
	{
		public AnimBase.eANIMNO	AnimNo;			//!< アニメーション番号.
		public float			AnimTime;		//!< 経過時間.
		public int				AnimCount;		//!< 発動回数.
		public eAnimType		AnimType;		//!< アニメーション種別.
		/// <summary>
		/// Holds a boxed int (eAttackType) for Attack, a zero-based skill index for Skill, the
		/// battle timer rate for Ultimate, and null otherwise; it is set once when the entry is
		/// created.
		/// </summary>
		public object			AnimTypeData;	//!< アニメーション種別データ.

		//! コンストラクタ.
		public AnimBaseData( AnimBase.eANIMNO AnimNo )
		{
			this.AnimNo = AnimNo;
			this.AnimTime = 0.0f;
			this.AnimCount = 0;
			// The type is classified once from the animation number and is not revisited later.
			this.AnimType = CPUProfile.GetAnimType(AnimNo);
			this.AnimTypeData = null;
		}

		//! アニメーション種別データ設定.
		public void SetAnimTypeData( object AnimTypeData )
		{
			this.AnimTypeData = AnimTypeData;
		}
	}

	//! 移動のアニメーションデータ.
	[System.Serializable]
	public class AnimMoveData
	{
		public float FreeTime;			//!< 自由時間.
		public float LockonTime;		//!< ロックオン時間.
		public float OffenseTime;		//!< 攻め時間.
		public float DefenseTime;		//!< 守り時間.

		//! コンストラクタ.
		public AnimMoveData()
		{
			this.Clear();
		}

		//! クリア.
		public void Clear()
		{
			this.FreeTime = 0.0f;
			this.LockonTime = 0.0f;
			this.OffenseTime = 0.0f;
			this.DefenseTime = 0.0f;
		}

		//! アニメ更新.
		public void Update( float deltaTime )
		{
			// Used while moving with no lock-on target, so only FreeTime grows.
			this.FreeTime += deltaTime;
		}

		//! アニメ更新.
		public void Update( float deltaTime, float TargetAngle )
		{
			// The absolute value makes left and right count alike: -45 degrees gives 45 and counts
			// as offense.
			float tTargetAngle = Mathf.Abs(TargetAngle);
			// LockonTime grows every call; angles strictly between 60 and 120 add to neither
			// OffenseTime nor DefenseTime.
			this.LockonTime += deltaTime;
			if (tTargetAngle <= CPUProfile.OffenseAngle) 
			{
				this.OffenseTime += deltaTime;
			}
			else if (tTargetAngle >= CPUProfile.DefenseAngle ) 
			{
				this.DefenseTime += deltaTime;
			}
		}
	}

	//! 回避のアニメーションデータ.
	[System.Serializable]
	public class AnimEscapeData
	{
		public AnimBase.eANIMNO AnimNoOld;		//!< アニメーション番号.
		public float OffenseTime;		//!< 攻め時間.
		public float DefenseTime;		//!< 守り時間.

		/// <summary>
		/// Set once per escape start by UpdateOffense and read by Update on every frame of that
		/// escape.
		/// </summary>
		public bool isOffense;			//!< アニメ中に攻めているかどうか.

		/// <summary>
		/// The field initializer allocates the counters; the constructor leaves them alone.
		/// </summary>
		public RangeData Range = new RangeData(eRangeType.NUM);		//!< 範囲.

		//! コンストラクタ.
		public AnimEscapeData( AnimBase.eANIMNO AnimNoOld )
		{
			this.AnimNoOld = AnimNoOld;
			this.OffenseTime = 0.0f;
			this.DefenseTime = 0.0f;
		}

		//! 総時間.
		public float TotalTime
		{
			get{ return this.OffenseTime + this.DefenseTime; }
		}

		//! アニメ更新.こちらはアニメ種類が変わった際に呼んでください.
		public void UpdateOffense( float TargetAngle ,float TargetLength )
		{
			// With no target the angle defaults to 180, which fails this test, so escapes made
			// without a lock-on accrue DefenseTime.
			if (Mathf.Abs(TargetAngle) <= CPUProfile.OffenseAngle) 
			{
				this.isOffense = true;
			}
			else 
			{
				this.isOffense = false;
			}
			// Range is counted once per escape start, not per frame.
			this.Range.Update(TargetLength);
		}

		//! アニメ更新.
		public void Update( float deltaTime )
		{
			if (isOffense) 
			{
				this.OffenseTime += deltaTime;
			}
			else 
			{
				this.DefenseTime += deltaTime;
			}
		}
	}

	//! 攻撃のアニメーションデータ.
	[System.Serializable]
	public class AnimAttackData
	{
		public AnimBase.eANIMNO AnimNo;		//!< アニメーション番号.
		public AnimBase.eANIMNO AnimNoOld;	//!< 直前のアニメーション番号.
		public float AnimTime;				//!< アニメ時間.

		/// <summary>
		/// Copied from the AnimTypeData of the matching base entry when this entry is created.
		/// </summary>
		public eAttackType Type;			//!< 攻撃種別.

		public RangeData Range = new RangeData(eRangeType.NUM);		//!< 範囲.

		//! コンストラクタ.
		public AnimAttackData( AnimBase.eANIMNO AnimNo , AnimBase.eANIMNO AnimNoOld , eAttackType Type )
		{
			this.AnimNo = AnimNo;
			this.AnimNoOld = AnimNoOld;
			this.Type = Type;
			this.AnimTime = 0.0f;
		}

		//! 攻撃範囲更新.
		public void UpdateRange( float TargetLength )
		{
			// Called only when the attack animation starts, so Range counts starts while AnimTime
			// accumulates every frame.
			this.Range.Update (TargetLength);
		}

		//! アニメ更新.
		public void Update( float deltaTime )
		{
			this.AnimTime += deltaTime;
		}
	}

	//! スキルのアニメーションデータ.
	[System.Serializable]
	public class AnimSkillData
	{
		public AnimBase.eANIMNO AnimNo;		//!< アニメーション番号.
		public AnimBase.eANIMNO AnimNoOld;	//!< 直前のアニメーション番号.

		public eSkillType Type;			//!< 技種別.

		/// <summary>
		/// These values are a snapshot taken at the moment the skill starts and are never updated
		/// afterwards.
		/// </summary>
		public float Length;			//!< 発動時の距離.
		public float TimeRate;			//!< 発動時の残り時間(割合:0.0～1.0).
		public float LifeRate;			//!< 発動時の体力(割合:0.0～1.0).
		public float SkillPointRate;	//!< 発動時の技ポイント(割合:0.0～1.0).

		public bool isEnemySkill;		//!< 発動時、相手が技を打っているか(true:打っている,false:打っていない).

		//! コンストラクタ.
		public AnimSkillData(	AnimBase.eANIMNO AnimNo , 
								AnimBase.eANIMNO AnimNoOld ,
								eSkillType Type ,
								float Length ,
								float TimeRate,
								float LifeRate,
								float SkillPointRate,
								bool isEnemySkill)
		{
			this.AnimNo = AnimNo;
			this.AnimNoOld = AnimNoOld;
			this.Type = Type;

			this.Length = Length;
			this.TimeRate = TimeRate;
			this.LifeRate = LifeRate;
			this.SkillPointRate = SkillPointRate;
			this.isEnemySkill = isEnemySkill;
		}
	}

	//--------------------------------------------------------------------------------

	//! 攻める、守る境界角度.
	public const float OffenseAngle = 60.0f;
	/// <summary>
	/// Angles at or below 60 count as offense and at or above 120 as defense; the band between them
	/// is neither.
	/// </summary>
	public const float DefenseAngle = 120.0f;

	//! 距離無しの指定距離.
	public const float NoTargetLength = 10000.0f;

	//! 近距離判定.
	public const float NearRange = 3.0f;

	//! 遠距離判定.
	public const float LongRange = 6.0f;

	//--------------------------------------------------------------------------------

	//! オーナー.
	public CharacterCore mOwner;

	//! 記録中のアニメ番号.
	AnimBase.eANIMNO mAnimNo;

	//! ターゲットの距離.
	[Disable]public float mTargetLength;

	//! ターゲットの角度.
	[Disable]public float mTargetAngle;

	//! 技ポイント.
	float mSkillPointRateTemp;

	//! タイプ.
	[System.NonSerialized]public int mType;

	//! 情報.
	[System.NonSerialized]public CharacterCore.Information mInformation;

	//--------------------------------------------------------------------------------

	//! 総時間.
	[Disable]public float mTotalTime;

	//! 総行動回数.
	[Disable]public float mTotalCount;

	//! ロックオン時間.
	[Disable]public float mLockonTime;

	//! アイテム獲得個数.
	[Disable]public int mItemGetCount;

	//--------------------------------------------------------------------------------

	//! アニメーション 基本データ.
	public List<AnimBaseData> mAnimBaseData = new List<AnimBaseData>();

	//! アニメーション　移動データ.
	public AnimMoveData mAnimMoveData = new AnimMoveData();

	//! アニメーション 回避データ.
	public List<AnimEscapeData> mAnimEscapeData = new List<AnimEscapeData>();

	//! アニメーション 攻撃データ.
	public List<AnimAttackData> mAnimAttackData = new List<AnimAttackData>();

	//! アニメーション 技データ.
	public List<AnimSkillData> mAnimSkillData = new List<AnimSkillData>();

	//--------------------------------------------------------------------------------

	private AnimBaseData mAnimBaseDataDst = null;
	/// <summary>
	/// Each Dst field points at the list entry currently receiving time; Init resets it to null and
	/// it is reassigned whenever the animation changes.
	/// </summary>
	private AnimEscapeData mAnimEscapeDataDst = null;
	private AnimAttackData mAnimAttackDataDst = null;

	//! 攻撃種別（一時保存）.
	private eAttackType mAttackTypeTemp = eAttackType.None;

	//--------------------------------------------------------------------------------

	void Awake()
	{
		// The owner is taken from the same GameObject, and its mType and mInformation are cached
		// here once.
		this.mOwner = this.transform.GetComponent<CharacterCore>();

		this.mType = this.mOwner.mType;
		this.mInformation = this.mOwner.mInformation;
		// Every profiled character therefore also carries the calculation component that reads
		// this profile.
		this.gameObject.AddComponent<CPUProfileDataBehaviour>();
	}

	void Start()
	{
		// Init must come before the first sample so that the first recorded animation is compared
		// against NONE and counts as a change.
		this.Init();
		this.UpdateProfile();
	}

	void Update()
	{
		// One sample per rendered frame, weighted by Time.deltaTime inside UpdateProfile.
		this.UpdateProfile();
	}

	//--------------------------------------------------------------------------------

	//! アニメーション種別の取得.
	public static eAnimType GetAnimType( AnimBase.eANIMNO animNo )
	{
		// Tests run in order and the first match wins, so a name containing IDLE is Idle even if
		// it also contains _ATK_.
		string tAnimNo = animNo.ToString();

		if (tAnimNo.IndexOf("IDLE") >= 0) 
		{
			return eAnimType.Idle;
		}
		else if ( isAnimMove(animNo) )
		{
			return eAnimType.Move;
		}
		else if ( isAnimEscape(animNo) )
		{
			return eAnimType.Escape;
		}
		else if (tAnimNo.IndexOf("_ATK_") >= 0) 
		{
			return eAnimType.Attack;
		}
		else if (tAnimNo.IndexOf("_SKILL_") >= 0) 
		{
			return eAnimType.Skill;
		}
		else if (tAnimNo.IndexOf("_ULTIMATESPELL_") >= 0) 
		{
			return eAnimType.Ultimate;
		}
		else 
		{
			return eAnimType.Other;
		}
	}

	//!前移動・後移動かどうかを判定.
	public static bool isAnimMove( AnimBase.eANIMNO animNo )
	{
		// Only these three forward movements count as Move; other walking animations fall through
		// to the later tests.
		if (
			(animNo == AnimBase.eANIMNO.FORWARD_WALK)||
			(animNo == AnimBase.eANIMNO.FORWARD_STEP)||
			(animNo == AnimBase.eANIMNO.FORWARD_SHUFFLE_WALK) )
		{
			return true;
		}
		return false;
	}

	//!逃げかどうかを判定.
	public static bool isAnimEscape( AnimBase.eANIMNO animNo )
	{
		if (
			(animNo == AnimBase.eANIMNO.ESCAPE)  )
		{
			return true;
		}
		return false;
	}


	//--------------------------------------------------------------------------------

	//! 初期化.
	public void Init()
	{
		// Resetting to NONE makes the next recorded animation register as a change, and the target
		// values match the no-lock-on defaults.
		this.mAnimNo = AnimBase.eANIMNO.NONE;
		this.mTargetLength = NoTargetLength;
		this.mTargetAngle = 180.0f;
		this.mTotalTime = 0.0f;
		this.mTotalCount = 0.0f;
		this.mLockonTime = 0.0f;
		this.mItemGetCount = 0;
		this.mAnimBaseData.Clear();
		this.mAnimBaseDataDst = null;
		this.mAnimMoveData.Clear();
		this.mAnimEscapeData.Clear();
		this.mAnimEscapeDataDst = null;
		this.mAnimAttackData.Clear();
		this.mAnimAttackDataDst = null;
		this.mAnimSkillData.Clear();
	}

	//--------------------------------------------------------------------------------

	//! アニメーション追加データ生成.
	public object GetAnimTypeData( eAnimType animType )
	{
		if (animType == eAnimType.Attack) 
		{
			// Stores whatever SetAttackType last set, so the button must be reported before this
			// attack animation is first recorded.
			return (int) this.mAttackTypeTemp;
		}
		else if (animType == eAnimType.Skill) 
		{
			string tAnimNo = this.mAnimNo.ToString();
			int tIndex = tAnimNo.IndexOf("_SKILL_");
			// Reads the two characters after "_SKILL_" as a decimal number; a name containing
			// _SKILL_02 yields 2, which is returned as 1.
			string tSkillNo = tAnimNo.Substring(tIndex+"_SKILL_".Length,2);
			int tSkillNoNum = int.Parse(tSkillNo);
			return tSkillNoNum-1;
		}
		else if (animType == eAnimType.Ultimate) 
		{
			// For Ultimate, the battle timer rate at the first recorded use is stored.
			return App.LocalSystem<ActionSystem>.Instance.GetBattleTimerRate();
		}
		return null;
	}

	//--------------------------------------------------------------------------------

	//! アニメーション記録中か.
	private bool isRecording(AnimBase.eANIMNO animNo)
	{
		int tAnimNo = (int)animNo;
		// Enum values 17 through 60 inclusive are not recorded; while one plays, neither the
		// totals nor mAnimNo change.
		if ( (17 <= tAnimNo) && (tAnimNo < 55 ) )
		{
			return false;
		}
		else if ( (55 <= tAnimNo) && (tAnimNo <= 60 ) )
		{
			return false;
		}

		return true;
	}

	//! 技を受ける状態にあるか? (準備中、ハメられている).
	private bool isEnemySkill()
	{
		// Returns true as soon as any target has the SKILL_CHAIN_MODE flag, and false for an empty
		// target list.
		for (int tIndex = 0; tIndex < this.mOwner.mTargetList.Count; tIndex++)
		{
			CharacterCore tTarget = this.mOwner.mTargetList[tIndex];
			if ( Utility.tstFLAG( tTarget.mAnmF, (uint)Define.eANMF.SKILL_CHAIN_MODE ) == true ) 
			{
				return true;
			}
		}
		return false;
	}

	//--------------------------------------------------------------------------------

	//! プロファイル更新.
	private void UpdateProfile()
	{
		// While paused, the method returns before touching any state, so paused time is not
		// counted.
		if(	PauseBase.GetPause()
			||PadCore.GetSyncPause())
		{
			return;
		}

		// When there is no current animation, the owner is dead, or the ATUO_PLAY flag is set, the
		// else branch runs instead.
		if( (this.mOwner.CurrentAnim != null) && !this.mOwner.isDead(false) && !Utility.tstFLAG( this.mOwner.mChrF, (uint)Define.eCHRF.ATUO_PLAY ) )
		{
			AnimBase.eANIMNO animNo = this.mOwner.CurrentAnimNo;
			
			if (this.isRecording(animNo)) 
			{
				//--------------------------------------------------------------------------------

				float deltaTime = Time.deltaTime;
				
				//--------------------------------------------------------------------------------
				
				this.mTotalTime += deltaTime;

				//--------------------------------------------------------------------------------

				this.UpdateTarget(deltaTime);

				//--------------------------------------------------------------------------------

				if (animNo != AnimBase.eANIMNO.NONE) 
				{

					// Must run before the move, attack and skill recorders, because they read the
					// mAnimBaseDataDst it sets.
					bool isChange = this.UpdateAnimBaseData(deltaTime , animNo);
					if (isChange) 
					{
						// mTotalCount counts animation changes, not frames.
						this.mTotalCount ++;
					}

					//--------------------------------------------------------------------------------

					this.UpdateAnimMoveData(deltaTime);

					//--------------------------------------------------------------------------------

					if (isAnimEscape(animNo)) 
					{
						// Escape data is only touched while the escape animation itself plays.
						this.UpdateAnimEscapeData(deltaTime,isChange);
					}

					//--------------------------------------------------------------------------------

					this.UpdateAnimAttackData(deltaTime,isChange,animNo);

					//--------------------------------------------------------------------------------

					this.UpdateAnimSkillData(animNo,isChange);
				}
			}
		}
		else 
		{
			// Clearing mAnimNo makes recording resume with a change once the conditions hold
			// again.
			this.mAnimNo = AnimBase.eANIMNO.NONE;
		}
	}

	//! 対象（ターゲット）の更新.
	private void UpdateTarget(float deltaTime)
	{
		if (this.mOwner.mLockonTarget != null) 
		{
			this.mLockonTime += deltaTime;
			GameObject tTarget = this.mOwner.mLockonTarget;
			Vector3 tTargetVec = tTarget.transform.position - this.mOwner.transform.position;
			
			this.mTargetLength = tTargetVec.magnitude;
			
			// Atan2(x, z) gives a heading in degrees measured from +Z toward +X, the same
			// convention as eulerAngles.y; a target straight along +X gives 90.
			float tTargetAngle = Mathf.Atan2(tTargetVec.x, tTargetVec.z)*Mathf.Rad2Deg;
			this.mTargetAngle = Utility.GetDiffAngle( this.mOwner.transform.eulerAngles.y,tTargetAngle,true );
		}
		else 
		{
			// These defaults put no-target samples in the Long range band and past DefenseAngle.
			this.mTargetLength = NoTargetLength;
			this.mTargetAngle = 180.0f;
		}
	}

	//! アニメーション基本データ記録.
	private bool UpdateAnimBaseData(float deltaTime , AnimBase.eANIMNO animNo)
	{
		bool isChange = false;
		
		if (this.mAnimNo != animNo) 
		{
			this.mAnimNo = animNo;
			isChange = true;
			// There is one base entry per animation number, reused every time that animation plays
			// again.
			this.mAnimBaseDataDst = this.GetAnimBaseData(animNo);
			if (this.mAnimBaseDataDst==null) 
			{
				this.mAnimBaseDataDst = new AnimBaseData(this.mAnimNo);
				// The type data is computed only when the entry is created, so later values of
				// mAttackTypeTemp do not change an existing entry.
				object tAnimTypeData = this.GetAnimTypeData(this.mAnimBaseDataDst.AnimType);
				this.mAnimBaseDataDst.SetAnimTypeData(tAnimTypeData);
				this.mAnimBaseData.Add(this.mAnimBaseDataDst);
			}
			// AnimCount rises once per start, while AnimTime below rises every frame.
			this.mAnimBaseDataDst.AnimCount ++;
		}
		
		this.mAnimBaseDataDst.AnimTime += deltaTime;
		
		return isChange;
	}

	//! アニメーション移動データ記録.
	private void UpdateAnimMoveData(float deltaTime )
	{
		// Movement is split by lock-on: with a target, the facing-angle overload runs; without
		// one, only FreeTime grows.
		if (this.mAnimBaseDataDst.AnimType == eAnimType.Move) 
		{
			//移動中.
			if (this.mOwner.mLockonTarget != null)
			{
				this.mAnimMoveData.Update(deltaTime,this.mTargetAngle);
			}
			else 
			{
				this.mAnimMoveData.Update(deltaTime);
			}
		}
	}

	//! アニメーション回避データ記録.
	private void UpdateAnimEscapeData( float deltaTime , bool isChange )
	{
		if (isChange) 
		{
			this.mAnimEscapeDataDst = null;
			for (int tIndex = 0; tIndex < this.mAnimEscapeData.Count; tIndex++)
			{
				// Escape entries are keyed by the animation that preceded the escape, so escapes
				// from the same animation accumulate into one entry.
				if (this.mAnimEscapeData[tIndex].AnimNoOld==this.mOwner.mAnimNoOld) 
				{
					this.mAnimEscapeDataDst = this.mAnimEscapeData[tIndex];
					break;
				}
			}
			if (this.mAnimEscapeDataDst==null) 
			{
				this.mAnimEscapeDataDst = new AnimEscapeData(this.mOwner.mAnimNoOld);
				this.mAnimEscapeData.Add(this.mAnimEscapeDataDst);
			}
			// Offense or defense and the range band are decided once, at the escape's start.
			this.mAnimEscapeDataDst.UpdateOffense(this.mTargetAngle,this.mTargetLength);
		}
		this.mAnimEscapeDataDst.Update(deltaTime);
	}

	//! アニメーション攻撃データ記録.
	private void UpdateAnimAttackData(float deltaTime , bool isChange , AnimBase.eANIMNO animNo)
	{
		if (this.mAnimBaseDataDst.AnimType == eAnimType.Attack) 
		{
			if (isChange) 
			{
				this.mAnimAttackDataDst = null;
				for (int tIndex = 0; tIndex < this.mAnimAttackData.Count; tIndex++)
				{
					// Attack entries are keyed by the pair of the attack animation and the one
					// before it.
					if ( (this.mAnimAttackData[tIndex].AnimNo==animNo)&&
						 (this.mAnimAttackData[tIndex].AnimNoOld==this.mOwner.mAnimNoOld)  ) 
					{
						this.mAnimAttackDataDst = this.mAnimAttackData[tIndex];
						break;
					}
				}
				if (this.mAnimAttackDataDst==null) 
				{
					// The attack type is unboxed from the base entry's AnimTypeData, which was
					// stored as an int.
					this.mAnimAttackDataDst = new AnimAttackData(animNo,this.mOwner.mAnimNoOld,(eAttackType)(int)this.mAnimBaseDataDst.AnimTypeData);
					this.mAnimAttackData.Add(this.mAnimAttackDataDst);
				}
				// The range band is counted once per attack start.
				this.mAnimAttackDataDst.UpdateRange(this.mTargetLength);
			}
			this.mAnimAttackDataDst.Update(deltaTime);
		}
	}

	//! アニメーション技データ記録.
	private void UpdateAnimSkillData(AnimBase.eANIMNO animNo , bool isChange)
	{
		if ( (this.mAnimBaseDataDst.AnimType == eAnimType.Skill) && isChange) 
		{

			//チェイン研鑽の場合はAnimSkillDataに登録しない.
			string tAnimNoOld = this.mOwner.mAnimNoOld.ToString();
			int tIndexOld = tAnimNoOld.IndexOf("_SKILL_");
			if(tIndexOld >= 0)
			{
				// Nine characters covers "_SKILL_" plus the two-digit skill number, so an old and
				// a new animation that both contain _SKILL_01 compare equal and are skipped.
				var tAnimNoOldNormal = tAnimNoOld.Substring(tIndexOld,9);

				string tAnimNo = animNo.ToString();
				int tIndex = tAnimNo.IndexOf("_SKILL_");
				var tAnimNoChain = tAnimNo.Substring(tIndex,9);

				//同じ技なら登録しない.
				if(tAnimNoChain.Equals(tAnimNoOldNormal))
				{
					return;
				}
			}

			// Every skill start adds a new entry rather than merging, recording the distance,
			// timer, life and skill point state at that moment.
			AnimSkillData tAnimSkillData = new AnimSkillData
			(
				animNo , 
				this.mOwner.mAnimNoOld , 
				(eSkillType)(int)this.mAnimBaseDataDst.AnimTypeData, 
				this.mTargetLength ,
				App.LocalSystem<ActionSystem>.Instance.GetBattleTimerRate() ,
				this.mOwner.LifeRate,
				this.mSkillPointRateTemp,
				isEnemySkill() 
			);

			this.mAnimSkillData.Add(tAnimSkillData);
		}
	}

	//--------------------------------------------------------------------------------

	//! 攻撃種目セット.
	public void SetAttackType(ChrDefine.eButton button)
	{
		// Any button other than A or B clears the stored attack type to None.
		if (button == ChrDefine.eButton.A) 
		{
			this.mAttackTypeTemp = eAttackType.AttackA;
		}
		else if (button == ChrDefine.eButton.B) 
		{
			this.mAttackTypeTemp = eAttackType.AttackB;
		}
		else 
		{
			this.mAttackTypeTemp = eAttackType.None;
		}
	}

	//! 技ポイントセット.
	public void SetSkillPointRate( float SkillPointRate )
	{
		// Held until the next skill start, when UpdateAnimSkillData copies it into the new entry.
		this.mSkillPointRateTemp = SkillPointRate;
	}

	//! アイテム獲得.
	public void AddItemGetCount()
	{
		this.mItemGetCount ++;
	}

	//--------------------------------------------------------------------------------

	//! アニメーション基本データ取得.
	public AnimBaseData GetAnimBaseData( AnimBase.eANIMNO animNo )
	{
		// Linear search returning the first entry for this animation, or null if it has not been
		// recorded since Init.
		for (int tIndex = 0; tIndex < this.mAnimBaseData.Count; tIndex++)
		{
			if (this.mAnimBaseData[tIndex].AnimNo == animNo) 
			{
				return this.mAnimBaseData[tIndex];
			}
		}
		return null;
	}

	//! アニメーション攻撃情報データ取得.
	public eAttackType GetAttackType( AnimBase.eANIMNO animNo )
	{
		for (int tIndex = 0; tIndex < this.mAnimBaseData.Count; tIndex++)
		{
			AnimBaseData tAnimBaseData = this.mAnimBaseData[tIndex];
			if (tAnimBaseData.AnimNo == animNo  && tAnimBaseData.AnimType == eAnimType.Attack ) 
			{
				// Unboxes the int stored at creation; returns None when the animation was never
				// recorded as an attack.
				return (eAttackType)(int)tAnimBaseData.AnimTypeData;
			}
		}
		return eAttackType.None;
	}

	//! アニメーション技情報データ取得.
	public eSkillType GetSkillType( AnimBase.eANIMNO animNo )
	{
		for (int tIndex = 0; tIndex < this.mAnimBaseData.Count; tIndex++)
		{
			AnimBaseData tAnimBaseData = this.mAnimBaseData[tIndex];
			if (tAnimBaseData.AnimNo == animNo  && tAnimBaseData.AnimType == eAnimType.Skill ) 
			{
				return (eSkillType)(int)tAnimBaseData.AnimTypeData;
			}
		}
		return eSkillType.None;
	}

	//--------------------------------------------------------------------------------

	//! 回避アニメーションデータ取得.
	public AnimEscapeData GetAnimEscapeData( AnimBase.eANIMNO animNoOld )
	{
		// Returns the entry for escapes that followed animNoOld, or null if there were none.
		for (int tIndex = 0; tIndex < this.mAnimEscapeData.Count; tIndex++)
		{
			if (this.mAnimEscapeData[tIndex].AnimNoOld == animNoOld) 
			{
				return this.mAnimEscapeData[tIndex];
			}
		}
		return null;
	}

	//! 攻撃アニメーションデータ取得.
	public AnimAttackData[] GetAnimAttackDatas( AnimBase.eANIMNO animNoOld )
	{
		// Builds a new array on each call, which is empty when nothing matches.
		List<AnimAttackData> tAnimAttackDatas = new List<AnimAttackData>();
		for (int tIndex = 0; tIndex < this.mAnimAttackData.Count; tIndex++)
		{
			if (this.mAnimAttackData[tIndex].AnimNoOld == animNoOld) 
			{
				tAnimAttackDatas.Add(this.mAnimAttackData[tIndex]);
			}
		}
		return tAnimAttackDatas.ToArray();
	}

	//! 技アニメーションデータ取得.
	public AnimSkillData[] GetAnimSkillDatas( AnimBase.eANIMNO animNoOld )
	{
		List<AnimSkillData> tAnimSkillDatas = new List<AnimSkillData>();
		for (int tIndex = 0; tIndex < this.mAnimSkillData.Count; tIndex++)
		{
			if (this.mAnimSkillData[tIndex].AnimNoOld == animNoOld) 
			{
				tAnimSkillDatas.Add(this.mAnimSkillData[tIndex]);
			}
		}
		return tAnimSkillDatas.ToArray();
	}
}
