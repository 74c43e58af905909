/*
 * Runs one attack's timing window and decides which characters it may hit. start loads the
 * parameters and arms a delay. Execute is called each tick: it counts the delay and then the
 * active life down in frames and moves mFlag from FLAG_DELAY to FLAG_ENABLE to FLAG_END, which
 * isEnable and isEnd report. setTarget decides per character whether another hit may land now,
 * using a per-target hit count and a timer that Execute advances. reset runs from Awake and from
 * start, and static helpers turn the data's boolean flag sets into the bitmasks defined alongside.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class AtkCtrl : UnityEngine.MonoBehaviour
{
	public enum ePOINT
	{
		HIGH=0,
		MID,
		LOW,

		MAX
	}

	public enum ePOWLV
	{
		W=0,
		M,
		S,

		MAX
	}

	public enum eELEMENT
	{
		NONE=0,
		_01,	// 火
		_02,	// 氷
		_03,	// 雷
		_04,	// 光
		_05,	// 暗

		MAX
	}

	public enum eMATERIAL
	{
		NONE=0,
		POISON,		// 毒
		PARALYSIS,	// 麻痺
		SMOKE,		// 燻
		DARK,		// 暗
		BURNING,	// 炎

		MAX
	}

	public enum eDMGSTA
	{
		NONE=0,			// 怯まない
		NONE_M,			// 怯まない（その場で）
		BUTT,			// 突き飛ばされ
		UKI,			// 浮かせられ
		BOUND,			// バウンド
		KIRI,			// 切り返し
		NOACTION,		// 反撃不能者
		GUARD,			// ガード
		AERIAL_START,	// 空中開始

		METEOR,
		TATA,
		KUZU,
		STUN,
		YORO,
		KORO,

		MAX
	}





	// Hit/Field/Sousai
	public enum eHITKIND
	{
		HIT=0,		// ダメージが入った
		GUARD,		// ガードに入った
		FIELD,		// 壁とかに当たった
		SOUSAI,

		MAX
	}

	[System.Serializable]
	public class TargetInfo
	{
		public CharacterCore mTarget;
		public int mTotalHit;
		public float mHitTime;

		public TargetInfo(CharacterCore target)
		{
			mTarget=target;
		}
	}

	public static bool[] IS_DMGSTAFLOAT=new bool[]
	{
		false, false, true, true, true, true, false, false, true,
		true, true, false, false, false, true, true, true
	};

	/// <summary>
	/// Set only by start and cleared by reset; while it is false Execute returns at once, so
	/// neither delay nor life counts down.
	/// </summary>
	[SerializeField] private bool mAtkStart;
	/// <summary>
	/// Frames left before the attack becomes active, counted down by Execute in frames, not
	/// seconds.
	/// </summary>
	[SerializeField] private float mDelayTime;
	/// <summary>
	/// Active frames left once the delay has run out. A value below -100 keeps the attack active
	/// until reset, and a value from -100 up to about zero ends it on the first active tick.
	/// </summary>
	[SerializeField] private float mLifeTime;
	/// <summary>
	/// Unscaled seconds since start, summed through the delay, the active window and every tick
	/// after END.
	/// </summary>
	[SerializeField] private float mTimePass;
	[SerializeField] private uint mFlag;
	/// <summary>
	/// Hits allowed per target: 0 or 1 means a single hit, -1 means unlimited with no count kept,
	/// and a positive n caps each target at n hits.
	/// </summary>
	[SerializeField] private int mMaxCombo;
	/// <summary>
	/// Minimum time between hits on one target, in the same DiffFPS-scaled seconds as
	/// TargetInfo.mHitTime, not in frames.
	/// </summary>
	[SerializeField] private float mInterval;
	private uint mAtkF;
	private uint mAtrF;
	private uint mThrF;
	private ePOWLV mPowLv;
	private ePOINT mPoint;
	private eMATERIAL mMaterial;
	private eDMGSTA mDmgStaLand;
	private eDMGSTA mDmgStaLandC;
	private eDMGSTA mDmgStaAir;
	[SerializeField] private int mPower;
	[SerializeField] private float mPowerRate;
	[SerializeField] private float mPowerRate2;
	[SerializeField] private float mPowerGuard;
	[SerializeField] private float mGaugeRate;
	[SerializeField] private float mGaugeRate2;
	[SerializeField] private int mPowerGauge;
	[SerializeField] private int mAbsorbGauge;
	[SerializeField] private int mSousaiPriority;
	[SerializeField] private int mShotPriority;
	private float mStunCharge;
	private int mStiffDamage;
	private int mStiffDamageC;
	private int mStiffGuard;
	private int mStiffDown;
	private float mDmgSpd;
	private float mDmgAcl;
	private float mGuardSpd;
	private float mGuardAcl;
	private float mFloatSpd;
	private float mFloatAcl;
	private float mFloatSpdH;
	private float mFloatAclH;
	private float mBoundSpd;
	private float mBoundAcl;
	private int mHitSlow;
	private int mHitSlowDelay;
	private float mHitSlowRate;
	[SerializeField] private int mJCancelDelay;
	private int mAirTime;
	private int mAirTimeOfs;
	private float mAirDist;
	private float mAirSpeed;
	private int mAirStiffUkemi;
	private int mAirTimeH;
	private int mAirTimeOfsH;
	private float mAirDistH;
	private float mAirSpeedH;
	private int mAirStiffUkemiH;
	private int mSkillCategory;
	[SerializeField] private AnimBase.eANIMNO mAtkAnimNo=AnimBase.eANIMNO.NONE;
	[SerializeField] private string mAtkInfoName=string.Empty;
	/// <summary>
	/// Stored by start but not cleared by reset, so it keeps the last start's value.
	/// </summary>
	[SerializeField] private int mAddCombo=1;
	[SerializeField] private int mPowerSpArmor=-1;
	private ChrParam.AtkParamThrow mAtkParamThrow=new ChrParam.AtkParamThrow();
	/// <summary>
	/// Emptied by reset, so each new start forgets which characters were hit.
	/// </summary>
	private List<TargetInfo> mTInfo=new List<TargetInfo>();

	public float TimePass { get { return mTimePass; } }
	public AnimBase.eANIMNO AtkAnimNo { get { return mAtkAnimNo; } set { mAtkAnimNo=value; } }
	public string AtkInfoName { get { return mAtkInfoName; } }
	public uint Flag { get { return mFlag; } }
	public int Power { get { return mPower; } set { mPower=value; } }
	public uint AtkF { get { return mAtkF; } }
	public uint AtrF { get { return mAtrF; } }
	public uint ThrF { get { return mThrF; } }
	public bool AtkStart { get { return mAtkStart; } }
	public float DelayTime { get { return mDelayTime; } set { mDelayTime=value; } }
	public float LifeTime { get { return mLifeTime; } set { mLifeTime=value; } }
	public float Interval { get { return mInterval; } }
	public float MaxCombo { get { return mMaxCombo; } }
	public float GaugeRate { get { return mGaugeRate; } }
	public float GaugeRate2 { get { return mGaugeRate2; } }
	public int AbsorbGauge { get { return mAbsorbGauge; } }
	public int PowerGauge { get { return mPowerGauge; } }
	public int JCancelDelay { get { return mJCancelDelay; } }
	public ChrParam.AtkParamThrow AtkParamThrow { get { return mAtkParamThrow; } }
	public eDMGSTA DmgStaLand { get { return mDmgStaLand; } }
	public eDMGSTA DmgStaLandC { get { return mDmgStaLandC; } }
	public eDMGSTA DmgStaAir { get { return mDmgStaAir; } }
	public float StunCharge { get { return mStunCharge; } }
	public int SousaiPriority { get { return mSousaiPriority; } }
	public int SkillCategory { get { return mSkillCategory; } set { mSkillCategory=value; } }

	private void Awake()
	{
		reset();
	}

	/// <summary>
	/// Example at 60 fps with one frame per tick, delay 3 and life 2: ticks 1 and 2 bring the delay
	/// to 1, tick 3 reaches 0, swaps DELAY for ENABLE and drops life to 1, tick 4 drops it to 0,
	/// and tick 5 clears ENABLE and sets END, so the attack is enabled after ticks 3 and 4.
	/// </summary>
	public void Execute(float fDeltaTime)
	{
		if (!mAtkStart)
		{
			return;
		}

		AppSystem appSystem=App.LocalSystem<AppSystem>.Instance;
		float frames;
		// At 60 fps the step is rounded to whole frames; at other rates it is scaled by DiffFPS
		// and stays fractional.
		if (appSystem.fps == 60)
		{
			frames=Mathf.RoundToInt(fDeltaTime * appSystem.fFps);
		}
		else
		{
			frames=fDeltaTime * appSystem.fFps * appSystem.DiffFPS;
		}

		// 発生待ち
		mDelayTime-=frames;
		// While any delay remains only mTimePass advances; the target timers and the life count
		// wait.
		if (mDelayTime > 0f)
		{
			mTimePass+=fDeltaTime;
			return;
		}

		// FLAG_DELAY is set only by start and cleared here, so ENABLE is switched on just once, on
		// the first tick past the delay.
		if (Utility.tstFLAG(mFlag, FLAG_DELAY))
		{
			Utility.clrFLAG(ref mFlag, FLAG_DELAY);
			Utility.orFLAG(ref mFlag, FLAG_ENABLE);
		}

		// Target timers grow on every tick past the delay, even after END, in DiffFPS-scaled
		// seconds rather than frames.
		for (int i=0; i < mTInfo.Count; i++)
		{
			mTInfo[i].mHitTime+=fDeltaTime * appSystem.DiffFPS;
		}

		// FLAG_HIT is cleared only by reset, so once setHit has run, FLAG_HITED is set on the next
		// tick past the delay.
		if (Utility.tstFLAG(mFlag, FLAG_HIT))
		{
			Utility.orFLAG(ref mFlag, FLAG_HITED);
		}

		if (!Utility.tstFLAG(mFlag, FLAG_END))
		{
			bool finished=false;
			// The tick that brings life to zero still returns as not finished; the attack ends on
			// the following tick.
			if (mLifeTime > 0.0001f)
			{
				mLifeTime-=frames;
			}
			else if (mLifeTime < -100f)
			{
				// 持続無限
				finished=false;
			}
			else
			{
				finished=true;
			}

			// A delta below 0.0001 never ends the attack on this tick, even though the life count
			// was already lowered.
			if (fDeltaTime < 0.0001f)
			{
				finished=false;
			}

			if (!finished)
			{
				mTimePass+=fDeltaTime;
				return;
			}

			Utility.clrFLAG(ref mFlag, FLAG_ENABLE);
			mLifeTime=0f;
		}

		// Reached on the finishing tick and on every later tick, because FLAG_END makes the life
		// check above skip; END stays set until reset.
		Utility.clrFLAG(ref mFlag, FLAG_ENABLE);
		Utility.orFLAG(ref mFlag, FLAG_END);
		mTimePass+=fDeltaTime;
	}

	public void reset()
	{
		mAtkAnimNo=AnimBase.eANIMNO.NONE;
		mAtkInfoName=string.Empty;
		mDelayTime=0f;
		mLifeTime=0f;
		mTimePass=0f;
		mAtkStart=false;
		mFlag=0;
		mAtkF=0;
		mAtrF=0;
		mThrF=0;
		mPowLv=ePOWLV.W;
		mPoint=ePOINT.HIGH;
		mMaterial=eMATERIAL.NONE;
		mDmgStaLand=eDMGSTA.NONE;
		mDmgStaLandC=eDMGSTA.NONE;
		mDmgStaAir=eDMGSTA.NONE;
		mPower=0;
		mMaxCombo=0;
		mInterval=0f;
		mTInfo.Clear();
		mGaugeRate=1f;
		mGaugeRate2=-1f;
		mAbsorbGauge=0;
		mPowerGauge=0;
		mStunCharge=0f;
		mSousaiPriority=0;
		mSkillCategory=0;
		// mAtkStart was cleared above, so this call returns at its first check and changes
		// nothing.
		Execute(0f);
	}

	public void start(string infoName, ChrParam.AtkParam atkParam, float delay, float life, int power, uint atkF, uint atrF, uint thrF, ePOWLV powLv, ePOINT point, int addCombo, int maxCombo, float interval, float gaugeRate, float gaugeRate2, int sousaiProority)
	{
		// Resetting first means no targets, flags or counters from an earlier attack carry into
		// this one.
		reset();
		// mFlag is zero after reset, so the attack begins with only FLAG_DELAY set.
		Utility.setFLAG(ref mFlag, FLAG_DELAY);
		mAtkInfoName=infoName;
		mAtkStart=true;
		mDelayTime=delay;
		mLifeTime=life;
		mPower=power;
		mAtkF=atkF;
		mAtrF=atrF;
		mThrF=thrF;
		mPowLv=powLv;
		mPoint=point;
		mAddCombo=addCombo;
		mMaxCombo=maxCombo;
		mInterval=interval;
		mGaugeRate=gaugeRate;
		mGaugeRate2=gaugeRate2;
		mSousaiPriority=sousaiProority;

		// Only the first entry of the parameter list is read. reset does not touch mAtkParamThrow
		// or mJCancelDelay, so with a null atkParam or list they keep the previous start's values,
		// while mStunCharge keeps the zero reset gave it.
		if (atkParam != null)
		{
			ChrParam.AtkParamList paramList=atkParam.getAtkParamList(0);
			if (paramList != null)
			{
				mAtkParamThrow.set(paramList.AtkParamThrow);
				mJCancelDelay=paramList.JCancelDelay;
			}
			mStunCharge=atkParam.mStunCharge;
		}
	}

	/// <summary>
	/// Returns true when the attack may hit target now, and records the hit. Example with mMaxCombo
	/// 3 and mInterval 0.1: first contact adds a record with one hit; at mHitTime 0.12 a second hit
	/// is taken and 0.02 carries over; at 0.1 the third is taken with nothing left; every later
	/// call returns false.
	/// </summary>
	public bool setTarget(CharacterCore target)
	{
		bool found=false;
		for (int i=0; i < mTInfo.Count; i++)
		{
			TargetInfo info=mTInfo[i];
			if (info.mTarget != target)
			{
				continue;
			}

			// Single-hit attacks never hit the same target twice.
			if (mMaxCombo == 1 || mMaxCombo == 0)
			{
				return false;
			}
			if (mMaxCombo > 0 && info.mTotalHit >= mMaxCombo)
			{
				return false;
			}
			// A timer of zero means no time has passed since the last hit, so a repeat in the same
			// tick is refused even with a zero interval.
			if (info.mHitTime <= 0f)
			{
				return false;
			}
			if (info.mHitTime < mInterval)
			{
				return false;
			}

			if (mMaxCombo != -1)
			{
				info.mTotalHit++;
			}

			// Only the time beyond mInterval carries over, which keeps the spacing of repeated
			// hits even; amounts below 0.0001 are dropped.
			float rest=info.mHitTime - mInterval;
			rest=(rest < 0.0001f) ? 0f : rest;
			info.mHitTime=rest;
			// An unlimited attack restarts its timer instead of carrying time over.
			if (mMaxCombo == -1)
			{
				info.mHitTime=0f;
			}
			found=true;
			break;
		}

		// found stays false only when the target had no record, because a matching record either
		// returns false or sets found. The loop below therefore counts the first hit on the new
		// record alone, and that record starts with a zero timer.
		if (!found)
		{
			mTInfo.Add(new TargetInfo(target));
			for (int i=0; i < mTInfo.Count; i++)
			{
				TargetInfo info=mTInfo[i];
				if (info.mTarget != target)
				{
					continue;
				}
				info.mTotalHit++;
			}
		}
		return true;
	}

	public bool isEnable()
	{
		// An attack that was never started, or was reset, has an empty name and reports false here
		// and in isEnd, whatever the flags hold.
		if (mAtkInfoName.Length == 0)
		{
			return false;
		}
		return Utility.tstFLAG(mFlag, FLAG_ENABLE);
	}

	public bool isEnd()
	{
		if (mAtkInfoName.Length == 0)
		{
			return false;
		}
		return Utility.tstFLAG(mFlag, FLAG_END);
	}

	/// <summary>
	/// Builds the AtkF mask with one bit per true field in the data's set. ATKF_CHGSUCCEED,
	/// ATKF_NADVG and ATKF_NADVGBACK have no source field here and stay clear.
	/// </summary>
	public static uint setupAtkF(ChrParam.AtkParamList atkParamList)
	{
		uint flag=0;
		ChrParam.AtkParamList.AttackFlag src=atkParamList.Flags.AtkF;
		if (src.CONTINUE) Utility.orFLAG(ref flag, ATKF_CONTINUE);
		if (src.CANCEL) Utility.orFLAG(ref flag, ATKF_CANCEL);
		if (src.JCANCEL) Utility.orFLAG(ref flag, ATKF_JCANCEL);
		if (src.HIT_JCANCEL) Utility.orFLAG(ref flag, ATKF_HIT_JCANCEL);
		if (src.AIR) Utility.orFLAG(ref flag, ATKF_AIR);
		if (src.HIGH) Utility.orFLAG(ref flag, ATKF_HIGH);
		if (src.MIDDLE) Utility.orFLAG(ref flag, ATKF_MIDDLE);
		if (src.GROUND) Utility.orFLAG(ref flag, ATKF_GROUND);
		if (src.FREEZE) Utility.orFLAG(ref flag, ATKF_FREEZE);
		if (src.OTHERDIR) Utility.orFLAG(ref flag, ATKF_OTHERDIR);
		if (src.AERIALSPD) Utility.orFLAG(ref flag, ATKF_AERIALSPD);
		if (src.NOTAERIALSPD) Utility.orFLAG(ref flag, ATKF_NOTAERIALSPD);
		if (src.NCMBTIMESTIFF) Utility.orFLAG(ref flag, ATKF_NCMBTIMESTIFF);
		if (src.BOUNDAGAIN) Utility.orFLAG(ref flag, ATKF_BOUNDAGAIN);
		if (src.NOCHASE) Utility.orFLAG(ref flag, ATKF_NOCHASE);
		if (src.NOSPARMOR) Utility.orFLAG(ref flag, ATKF_NOSPARMOR);
		if (src.NBACKDIRREV) Utility.orFLAG(ref flag, ATKF_NBACKDIRREV);
		if (src.NBACKDIRREV) Utility.orFLAG(ref flag, ATKF_AIRCOMBORESET);
		if (src.FINISH) Utility.orFLAG(ref flag, ATKF_FINISH);
		if (src.METEOR) Utility.orFLAG(ref flag, ATKF_METEOR);
		if (src.WALLHIT) Utility.orFLAG(ref flag, ATKF_WALLHIT);
		if (src.DOWNHIT) Utility.orFLAG(ref flag, ATKF_DOWNHIT);
		if (src.SETUKEMI) Utility.orFLAG(ref flag, ATKF_SETUKEMI);
		if (src.NOUKEMI) Utility.orFLAG(ref flag, ATKF_NOUKEMI);
		if (src.NODOWNESC) Utility.orFLAG(ref flag, ATKF_NODOWNESC);
		if (src.WALLAGAIN) Utility.orFLAG(ref flag, ATKF_WALLAGAIN);
		if (src.POSDIR) Utility.orFLAG(ref flag, ATKF_POSDIR);
		if (src.DOWNHITONLY) Utility.orFLAG(ref flag, ATKF_DOWNHITONLY);
		if (src.NOCHASETAKEON) Utility.orFLAG(ref flag, ATKF_NOCHASETAKEON);
		return flag;
	}

	/// <summary>
	/// Builds the attribute mask the same way. The EXATK field sets ATRF_EX. ATRF_COPYMEMBERMSG,
	/// ATRF_SNAPBACK, ATRF_SAMETEAMDMG0, ATRF_NOSHOTHIT_SPC, ATRF_HITSTUN_SPC and ATRF_31 are left
	/// clear.
	/// </summary>
	public static uint setupAtrF(ChrParam.AtkParamList atkParamList)
	{
		uint flag=0;
		ChrParam.AtkParamList.AttributeFlag src=atkParamList.Flags.AtrF;
		if (src.SPATK) Utility.orFLAG(ref flag, ATRF_SPATK);
		if (src.EXATK) Utility.orFLAG(ref flag, ATRF_EX);
		if (src.SHOT) Utility.orFLAG(ref flag, ATRF_SHOT);
		if (src.NOBEND) Utility.orFLAG(ref flag, ATRF_NOBEND);
		if (src.THROW) Utility.orFLAG(ref flag, ATRF_THROW);
		if (src.GRAPPLE) Utility.orFLAG(ref flag, ATRF_GRAPPLE);
		if (src.ATEMI) Utility.orFLAG(ref flag, ATRF_ATEMI);
		if (src.KEZURI) Utility.orFLAG(ref flag, ATRF_KEZURI);
		if (src.NGUARD) Utility.orFLAG(ref flag, ATRF_NGUARD);
		if (src.NAIRGUARD) Utility.orFLAG(ref flag, ATRF_NAIRGUARD);
		if (src.JUMP) Utility.orFLAG(ref flag, ATRF_JUMP);
		if (src.SHOTATK) Utility.orFLAG(ref flag, ATRF_SHOTATK);
		if (src.SHOTHITONLY) Utility.orFLAG(ref flag, ATRF_SHOTHITONLY);
		if (src.GAUGENOADD) Utility.orFLAG(ref flag, ATRF_GAUGENOADD);
		if (src.NHITCOUNT) Utility.orFLAG(ref flag, ATRF_NHITCOUNT);
		if (src.NCMBRATE) Utility.orFLAG(ref flag, ATRF_NCMBRATE);
		if (src.REFLECTSHOT) Utility.orFLAG(ref flag, ATRF_REFLECTSHOT);
		if (src.NODAMAGE) Utility.orFLAG(ref flag, ATRF_NODAMAGE);
		if (src.NWALLBACK) Utility.orFLAG(ref flag, ATRF_NWALLBACK);
		if (src.NWALLBACK_F) Utility.orFLAG(ref flag, ATRF_NWALLBACK_F);
		if (src.BUTTONADDATK) Utility.orFLAG(ref flag, ATRF_BUTTONADDATK);
		if (src.FORCESTAND) Utility.orFLAG(ref flag, ATRF_FORCESTAND);
		if (src.NODMGDOWN) Utility.orFLAG(ref flag, ATRF_NODMGDOWN);
		if (src.NODMGDAMAGING) Utility.orFLAG(ref flag, ATRF_NODMGDAMAGING);
		if (src.NSOUSAI) Utility.orFLAG(ref flag, ATRF_NSOUSAI);
		if (src.NOTKENGEKI) Utility.orFLAG(ref flag, ATRF_NOTKENGEKI);
		return flag;
	}

	/// <summary>
	/// Builds the throw mask the same way; THRF_TDOWNMEMCHG and THRF_31 have no source field and
	/// stay clear.
	/// </summary>
	public static uint setupThrF(ChrParam.AtkParamList atkParamList)
	{
		uint flag=0;
		ChrParam.AtkParamList.ThrowFlag src=atkParamList.Flags.ThrF;
		if (src.THROWGROUND) Utility.orFLAG(ref flag, THRF_THROWGROUND);
		if (src.THROWESC) Utility.orFLAG(ref flag, THRF_THROWESC);
		if (src.FAILEDBLOW) Utility.orFLAG(ref flag, THRF_FAILEDBLOW);
		if (src.THROWCHKLAND) Utility.orFLAG(ref flag, THRF_THROWCHKLAND);
		if (src.THROWCHKAIR) Utility.orFLAG(ref flag, THRF_THROWCHKAIR);
		if (src.TDOWNCHKLAND) Utility.orFLAG(ref flag, THRF_TDOWNCHKLAND);
		if (src.TDOWNCHKAIR) Utility.orFLAG(ref flag, THRF_TDOWNCHKAIR);
		if (src.TDOWNSAMEANM) Utility.orFLAG(ref flag, THRF_TDOWNSAMEANM);
		if (src.TDOWNCHKDAMAGE) Utility.orFLAG(ref flag, THRF_TDOWNCHKDAMAGE);
		if (src.TDOWNGUARDSTOP) Utility.orFLAG(ref flag, THRF_TDOWNGUARDSTOP);
		if (src.THROWNCHKSELF) Utility.orFLAG(ref flag, THRF_THROWNCHKSELF);
		if (src.ATEMISHOT) Utility.orFLAG(ref flag, THRF_ATEMISHOT);
		if (src.ATEMIEX) Utility.orFLAG(ref flag, THRF_ATEMIEX);
		if (src.ATEMINHIMID) Utility.orFLAG(ref flag, THRF_ATEMINHIMID);
		if (src.ATEMINLOW) Utility.orFLAG(ref flag, THRF_ATEMINLOW);
		if (src.NATEMI) Utility.orFLAG(ref flag, THRF_NATEMI);
		if (src.CHKTDMGALL) Utility.orFLAG(ref flag, THRF_CHKTDMGALL);
		if (src.THROWGUARD) Utility.orFLAG(ref flag, THRF_THROWGUARD);
		if (src.TGUARDCHKDMG) Utility.orFLAG(ref flag, THRF_TGUARDCHKDMG);
		if (src.THROWSELFABS) Utility.orFLAG(ref flag, THRF_THROWSELFABS);
		if (src.THROWTARABS) Utility.orFLAG(ref flag, THRF_THROWTARABS);
		if (src.THROWCHILD) Utility.orFLAG(ref flag, THRF_THROWCHILD);
		if (src.TGRAPHITNOEFT) Utility.orFLAG(ref flag, THRF_TGRAPHITNOEFT);
		if (src.POWER) Utility.orFLAG(ref flag, THRF_POWER);
		if (src.TDOWNDEAD) Utility.orFLAG(ref flag, THRF_TDOWNDEAD);
		if (src.TDOWNDOWN) Utility.orFLAG(ref flag, THRF_TDOWNDOWN);
		if (src.FAILEDEND) Utility.orFLAG(ref flag, THRF_FAILEDEND);
		if (src.WAITHITAFTER) Utility.orFLAG(ref flag, THRF_WAITHITAFTER);
		if (src.FLOAT) Utility.orFLAG(ref flag, THRF_FLOAT);
		if (src.ABSTHROW) Utility.orFLAG(ref flag, THRF_ABSTHROW);
		return flag;
	}

	/// <summary>
	/// Only clears ENABLE and leaves END unset; later Execute ticks do not set it again.
	/// </summary>
	public void ForceDisable()
	{
		Utility.clrFLAG(ref mFlag, FLAG_ENABLE);
	}

	/// <summary>
	/// Turns the attack off without setting END. Execute still sets END when the life runs out, and
	/// FLAG_SOUSAI stays set until reset.
	/// </summary>
	public void setSousai()
	{
		Utility.clrFLAG(ref mFlag, FLAG_ENABLE);
		Utility.orFLAG(ref mFlag, FLAG_SOUSAI);
	}

	/// <summary>
	/// Sets FLAG_SKILL, which only reset clears.
	/// </summary>
	public void setSkill()
	{
		Utility.orFLAG(ref mFlag, FLAG_SKILL);
	}

	/// <summary>
	/// Raises FLAG_HIT only; Execute copies it into FLAG_HITED.
	/// </summary>
	public void setHit()
	{
		Utility.orFLAG(ref mFlag, FLAG_HIT);
	}
}
