/*
 * Turns a CPUProfile and a CPUProfileDataWork into per-animation probability tables for CPU
 * behaviour. Awake has to run before CalcProfileData, because the parameterless constructor leaves
 * mBaseData and mInformation unset. CalcProfileData copies the profile's type and information. It
 * then builds one BaseData per animation entry and passes it to CalcAnimBaseData, which picks a
 * Calc*Data method by animation type and stores the result, boxed, in AnimTypeData. The idle and
 * move tables take their rates from the work object, while the escape and attack tables divide
 * occurrence counts by the animation's AnimCount.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public partial class CPUProfileData
{
	public int mType;
	public CharacterCore.Information mInformation;
	
	public	List<BaseData>	mBaseData;
	public	UltimateData	mUltimateData;
	/// <summary>
	/// Share of created items that this profile picked up. It is set only by CalcProfileData and
	/// only while an ItemSystem instance exists.
	/// </summary>
	public float	mItemGetRate;

	public CPUProfileData()
	{
		
	}

    //-------------------------------------
	public void Awake()
	{
		// Allocates the list and the information object that CalcProfileData writes into. Calling
		// it again drops any earlier results.
		mType = 0;
		mInformation = new CharacterCore.Information();
		mBaseData	= new List<BaseData>();	
		mUltimateData = new UltimateData();
		mItemGetRate = 0.0f;
	}
	
	//!< 数値系の計算 
	public void CalcProfileData( CPUProfile profile , CPUProfileDataWork work )
	{
		mType = profile.mType;
		// CopyTo fills the existing mInformation instead of replacing it, so Awake must already
		// have created it.
		profile.mInformation.CopyTo(	mInformation );
		
		// Clearing first makes repeated calls rebuild the table instead of appending a second copy
		// of every animation.
		mBaseData.Clear();
		for (int i = 0 ; i < profile.mAnimBaseData.Count ; i++) {
			BaseData data = new BaseData( profile.mAnimBaseData[i] );
			// BaseData is a struct, so it is passed by ref to let AnimTypeData land in this local
			// copy before the copy is added to the list.
			CalcAnimBaseData( ref data , profile , work );
			mBaseData.Add( data );
		}
		
        // アイテム取得確率.
        if( App.LocalSystem<ItemSystem>.isInstance() ){
            // Example: 3 pickups against a CreateCount of 12 gives 0.25. Without an ItemSystem
            // instance the previous value is kept.
            mItemGetRate = (float)profile.mItemGetCount/(float)App.LocalSystem<ItemSystem>.Instance.CreateCount;
        }
	}
    
	public void CalcAnimBaseData( ref BaseData dst , CPUProfile profile , CPUProfileDataWork work )
	{
		// Animation types without a case here leave AnimTypeData null.
		switch( dst.AnimType ) {
		case CPUProfile.eAnimType.Idle:
			dst.AnimTypeData = CalcIdleData( dst , profile , work );
			break;
		case CPUProfile.eAnimType.Move:
			dst.AnimTypeData = CalcMoveData( dst , profile , work );
			break;
		case CPUProfile.eAnimType.Escape:
			dst.AnimTypeData = CalcEscapeData( dst , profile , work );
			break;
		case CPUProfile.eAnimType.Attack:
			dst.AnimTypeData = CalcAttackData( dst , profile , work );
			break;
		case CPUProfile.eAnimType.Skill:
			dst.AnimTypeData = CalcSkillData( dst , profile , work );
			break;
		}
	}
	
    public CPUProfileData.IdleData CalcIdleData( BaseData src , CPUProfile profile , CPUProfileDataWork work )
	{
		IdleData result = new IdleData();
		
		CPUProfile.AnimBaseData			baseData = profile.GetAnimBaseData( src.AnimNo );
		CPUProfile.AnimEscapeData        escapeData = profile.GetAnimEscapeData( src.AnimNo );
		CPUProfile.AnimAttackData[]		attackDatas = profile.GetAnimAttackDatas( src.AnimNo );
		CPUProfile.AnimSkillData[]		skillDatas = profile.GetAnimSkillDatas( src.AnimNo );
			
		// The attack arrays are sized to the number of attack entries for this animation, so the
		// loop below fills each slot once.
		result.Probability = new IdleProbabilityData( attackDatas.Length , GetSkillTypeNum(skillDatas) );
		result.Probability.MoveRate = work.MoveTimeRate.Rate;
		if( escapeData != null ) {
			// Idle reads escape slot 1 of the work rates, and CalcMoveData reads slot 2.
			float befrate = work.EscapeTimeRate[1].Rate;
			result.Probability.EscapeRate = new EscapeProbabilityRate( befrate , escapeData );// u"避ける発動率"
			result.Probability.EscapeRangeRate = new RangeRate( escapeData.Range , befrate  );
		}
		if( attackDatas.Length > 0 ) {
			for (int i = 0 ; i < attackDatas.Length ; i++) {
				int type = (int)attackDatas[i].Type;
				result.Probability.AttackRate[i].Type = type;// u"攻撃タイプ"
				// AttackTimeRate is indexed by the numeric attack type, not by the loop position,
				// so every attack type in the profile needs a slot in the work array.
				result.Probability.AttackRate[i].Rate = work.AttackTimeRate[type].Rate;// u"攻撃発動率"
				result.Probability.AttackRangeRate[i] = new RangeRate( attackDatas[i].Range , work.AttackTimeRate[type].Rate  );
			}
		}
		
		// Example: an AnimTime of 12 spread over an AnimCount of 4 gives an average of 3.
		result.AverageTime = (baseData.AnimTime / baseData.AnimCount);// u"平均待機時間"

		return result;
	}
	
    public MoveData CalcMoveData( BaseData src , CPUProfile profile , CPUProfileDataWork work )
	{
		MoveData result = new MoveData();
		
		CPUProfile.AnimBaseData			baseData = profile.GetAnimBaseData( src.AnimNo );
		CPUProfile.AnimEscapeData        escapeData = profile.GetAnimEscapeData( src.AnimNo );
		CPUProfile.AnimAttackData[]		attackDatas = profile.GetAnimAttackDatas( src.AnimNo );
		CPUProfile.AnimSkillData[]		skillDatas = profile.GetAnimSkillDatas( src.AnimNo );
		CPUProfile.AnimMoveData			moveData  = profile.mAnimMoveData;
			
		result.Probability = new MoveProbabilityData( attackDatas.Length , GetSkillTypeNum(skillDatas) );
		// Free and lock-on time together make up the whole move time. Offense and defense time are
		// measured against lock-on time only.
		float moveTotalTime = moveData.LockonTime + moveData.FreeTime;
		float atkTime = moveData.OffenseTime;
		float guardTime = moveData.DefenseTime;
		// Example: LockonTime 6 and FreeTime 2 give a FreeRate of 2/8 = 0.25. An OffenseTime of 3
		// then gives an OffenseRate of 3/6 = 0.5.
		result.Probability.FreeRate = moveData.FreeTime / moveTotalTime;// u"自由移動率"
		// With no lock-on time the offense and defense rates keep their constructor value of 0,
		// and no division by zero happens.
		if( moveData.LockonTime != 0.0f ) {
			result.Probability.OffenseRate = atkTime  / moveData.LockonTime;// u"攻撃移動率"
			result.Probability.DefenseRate = guardTime / moveData.LockonTime;// u"防御移動率"
		}
		if( escapeData != null ) {
			float befrate = work.EscapeTimeRate[2].Rate;
			result.Probability.EscapeRate = new EscapeProbabilityRate( befrate , escapeData );// u"避ける発動率"
			result.Probability.EscapeRangeRate = new RangeRate( escapeData.Range , befrate  );
		}
		if( attackDatas.Length > 0 ) {
			for (int i = 0 ; i < attackDatas.Length ; i++) {
				int type = (int)attackDatas[i].Type;
				result.Probability.AttackRate[i].Type = type;// u"攻撃タイプ"
				result.Probability.AttackRate[i].Rate = work.AttackTimeRate[type].Rate;// u"攻撃発動率"
				result.Probability.AttackRangeRate[i] = new RangeRate( attackDatas[i].Range , work.AttackTimeRate[type].Rate  );
			}
		}
		
		result.AverageTime = (baseData.AnimTime / baseData.AnimCount);// u"平均待機時間"

		return result;
	}
	
    public CPUProfileData.EscapeData CalcEscapeData( BaseData src , CPUProfile profile , CPUProfileDataWork work )
	{
		EscapeData result = new EscapeData();
		
		CPUProfile.AnimBaseData			baseData = profile.GetAnimBaseData( src.AnimNo );
		CPUProfile.AnimEscapeData        escapeData = profile.GetAnimEscapeData( src.AnimNo );
		CPUProfile.AnimAttackData[]		attackDatas = profile.GetAnimAttackDatas( src.AnimNo );
		CPUProfile.AnimSkillData[]		skillDatas = profile.GetAnimSkillDatas( src.AnimNo );
			
		result.Probability = new EscapeProbabilityData( attackDatas.Length , GetSkillTypeNum(skillDatas) );
		// Every rate in the escape and attack tables is a count divided by how many times this
		// animation ran.
		float total = baseData.AnimCount;
		for (int i = 0 ; i < attackDatas.Length ; i++) {// u"CPUProfile.AttackDatasはeAttackType順に登録してあります"
			// Example: an attack whose Range.Count is 3, on an animation run 12 times, gets a Rate
			// of 0.25.
			result.Probability.AttackRate[i] = CalcAttackRate( attackDatas[i] , total );
		}
		// Fills the SkillRate slots that GetSkillTypeNum sized, one per skill type present.
		CalcSkillRate( ref result.Probability.SkillRate , skillDatas , total );
		return result;
	}

    public CPUProfileData.AttackData CalcAttackData( BaseData src , CPUProfile profile , CPUProfileDataWork work )
	{
		AttackData result = new AttackData();
		
		CPUProfile.AnimBaseData			baseData = profile.GetAnimBaseData( src.AnimNo );
		CPUProfile.AnimEscapeData        escapeData = profile.GetAnimEscapeData( src.AnimNo );
		CPUProfile.AnimAttackData[]		attackDatas = profile.GetAnimAttackDatas( src.AnimNo );
		CPUProfile.AnimSkillData[]		skillDatas = profile.GetAnimSkillDatas( src.AnimNo );
			
		result.Probability = new AttackProbabilityData( attackDatas.Length , GetSkillTypeNum(skillDatas) );
		float total = baseData.AnimCount;
		// When the animation has no escape data, the escape rate and its offense share are both 0.
		result.Probability.EscapeRate = CalcEscapeRate( escapeData , total );
		for (int i = 0 ; i < attackDatas.Length ; i++) {
			result.Probability.AttackRate[i] = CalcAttackRate( attackDatas[i] , total );
		}
		CalcSkillRate( ref result.Probability.SkillRate , skillDatas , total );
		return result;
	}

    public CPUProfileData.SkillData CalcSkillData( BaseData src , CPUProfile profile , CPUProfileDataWork work )
	{
		SkillData result = new SkillData();
		return result;
	}

	/// <summary>
	/// Counts how many distinct skill types appear, treating only the first two enum values as
	/// types. Example: types [0, 0, 1] give 2, and [1, 1] give 1.
	/// </summary>
	public int GetSkillTypeNum( CPUProfile.AnimSkillData[] datas )
	{
        int sttype_num = 2;// u"Skill1,SkillSpecialのみ"
        bool[]	types = new bool[sttype_num];
		for (int i = 0 ; i < types.Length ; i++) {
			types[i] = false;
		}
		for( int i = 0 ; i < datas.Length ; ++i ) {
			// Every entry's Type has to cast to 0 or 1, or this index falls outside the
			// two-element array.
			types[ (int)datas[i].Type ] = true;
		}
		int count = 0;
		for (int i = 0 ; i < types.Length ; i++) {
			if( types[i] ) {			
				++count;
			}
		}
		return count;
	}
	
	/// <summary>
	/// Counts the entries of one skill type. Duplicates count separately, unlike GetSkillTypeNum.
	/// </summary>
	public int GetSkillTypeCount( CPUProfile.eSkillType type , CPUProfile.AnimSkillData[] datas )
	{
		int cnt = 0;
		for( int i = 0 ; i < datas.Length ; ++i ) {
			if( datas[i].Type == type ) {
				++cnt;
			}
		}
		return cnt;
	}
	
	public EscapeProbabilityRate CalcEscapeRate( CPUProfile.AnimEscapeData data , float total )
	{
		float per = 0.0f;
		if( data != null ) {
			// Example: 2 escapes over an AnimCount of 8 gives 0.25.
			per = (data.Range.Count / total);// u"避ける発動率"
		}
		return new EscapeProbabilityRate( per  , data );
	}
	public ProbabilityRate CalcAttackRate( CPUProfile.AnimAttackData data , float total )
	{
		// Null data and attacks of type None both come back as Type 0 with Rate 0.
		ProbabilityRate result = new ProbabilityRate( 0 );
		if( data != null && data.Type != CPUProfile.eAttackType.None ) {
			result.Type = (int)data.Type;
			result.Rate = data.Range.Count / total;// u"攻撃発動率"
		}
		return result;
	}

	/// <summary>
	/// Writes rates packed from index 0, in skill-type order, and only for types that occur. This
	/// matches the array length that GetSkillTypeNum gives. Example: types [0, 0, 1] with a total
	/// of 12 give dsts[0] = {0, 2/12} and dsts[1] = {1, 1/12}. If only type 1 occurs, dsts[0] holds
	/// Type 1.
	/// </summary>
	public void CalcSkillRate( ref ProbabilityRate[] dsts  , CPUProfile.AnimSkillData[] datas , float total )
	{
		int index = 0;
        
        int sttype_num = 2;// u"Skill1,SkillSpecialのみ"
		for (int i = 0 ; i < sttype_num ; i++) {
			CPUProfile.eSkillType type = (CPUProfile.eSkillType)i;
			int num = GetSkillTypeCount( type , datas );
			if( num > 0 ) {
				ProbabilityRate data = new ProbabilityRate( i );
				data.Rate = ((float)num) / total;// u"スキル発動率"
				dsts[index] = data;
				index++;
			}
		}
	}
    
	public BaseData GetBaseData( AnimBase.eANIMNO animNo )
	{
		// Linear search, so when an animation number appears more than once the first match wins.
		for (int i = 0 ; i < mBaseData.Count ; i++) {
			if( mBaseData[i].AnimNo == animNo ) {
				return mBaseData[i];
			}
		}
        // 見つからない場合は新しく作る.
		return new BaseData( animNo );
    }

	// 基本プロパティ.
    [System.Serializable]
	public struct ProbabilityRate
	{
		/// <summary>
		/// Holds the numeric attack type or skill type, depending on which table the entry belongs
		/// to.
		/// </summary>
		public int Type;	// u"タイプ"
		public float Rate;	// u"発動率"
		
		public ProbabilityRate(int Type)
		{
			this.Type = Type;
			Rate = 0.0f;
		}
	}

    [System.Serializable]
	public struct EscapeProbabilityRate
	{
		public float Rate;
		public float OffenseRate;
		public EscapeProbabilityRate( float Rate , CPUProfile.AnimEscapeData data )
		{
			this.Rate = Rate;
			if( data != null ) {
				// Share of the escape's total time spent on offense. Example: 1 out of 4 gives
				// 0.25.
				OffenseRate = data.OffenseTime  / data.TotalTime;// u"攻撃時間比率"
			} else {
				OffenseRate = 0f;
			}
		}
	}
    [System.Serializable]
	public struct RangeRate
	{
		public float[] Rate;
		
		public RangeRate( CPUProfile.RangeData Data , float Rate )
		{
			// Splits Rate across the near, middle and long bands in proportion to each band's
			// share of Count. Example: Rate 0.6 with Near 1, Middle 2, Long 3 and Count 6 gives
			// 0.1, 0.2 and 0.3.
			float total = Data.Count;
			this.Rate = new float[3];
			this.Rate[0] = Rate * (Data.Near/total);
			this.Rate[1] = Rate * (Data.Middle/total);
			this.Rate[2] = Rate * (Data.Long/total);
		}
		/// <summary>
		/// These getters index the array, so they throw on a default-constructed RangeRate, whose
		/// array is null.
		/// </summary>
		public float Near{
			get {
				return Rate[0];
			}
		}
		public float Middle{
			get {
				return Rate[1];
			}
		}
		public float Long{
			get {
				return Rate[2];
			}
		}
	}

	// 各ANIM_TYPE構造体.

    [System.Serializable]
	public struct IdleProbabilityData
	{
		public float MoveRate;	// u"移動発動率"

		public EscapeProbabilityRate EscapeRate;// u"避ける発動率"
		public RangeRate EscapeRangeRate;// u"避ける発動率(距離別)"
		
		public ProbabilityRate[] AttackRate;	// u"攻撃発動率"(数はAnimAttackDataの数)
		public RangeRate[] AttackRangeRate;	// u"攻撃発動率(距離別)"(数はAnimAttackDataの数)
		
		public ProbabilityRate[] SkillRate;// 数はAnimSkillData数+アルティメット
		
		public IdleProbabilityData( int attackNum , int skillNum )
		{
			MoveRate = 0f;
			EscapeRate = new EscapeProbabilityRate( 0f , null );
			// Stays a default RangeRate with a null array unless CalcIdleData finds escape data
			// for the animation.
			EscapeRangeRate = new RangeRate();
			AttackRate = new ProbabilityRate[attackNum];
			AttackRangeRate = new RangeRate[attackNum];
			SkillRate = new ProbabilityRate[skillNum];
		}
	}

    [System.Serializable]
	public struct MoveProbabilityData
	{
		public float FreeRate;		// u"自由移動率"
		public float OffenseRate;	// u"攻撃移動率"
		public float DefenseRate;	// u"防御移動率"
		
		public EscapeProbabilityRate EscapeRate;// u"避ける発動率"
		public RangeRate EscapeRangeRate;// u"避ける発動率(距離別)"
		
		public ProbabilityRate[] AttackRate;		// u"攻撃発動率"(数はAnimAttackDataの数)
		public RangeRate[]		 AttackRangeRate;	// u"攻撃発動率(距離別)"(数はAnimAttackDataの数)
		
		public ProbabilityRate[] SkillRate;		// 数はAnimSkillData数+アルティメット
		
		public MoveProbabilityData( int attackNum , int skillNum )
		{
			FreeRate    = 0f;
			OffenseRate = 0f;
			DefenseRate = 0f;
			EscapeRate = new EscapeProbabilityRate( 0f , null );
			EscapeRangeRate = new RangeRate();
			AttackRate = new ProbabilityRate[attackNum];
			AttackRangeRate = new RangeRate[attackNum];
			SkillRate = new ProbabilityRate[skillNum];
		}
	}

    [System.Serializable]
	public struct EscapeProbabilityData
	{
		public ProbabilityRate[] AttackRate;	// u"攻撃発動率"(数はAnimAttackDataの数)
		public ProbabilityRate[] SkillRate;		// 数はAnimSkillData数+アルティメット
		
		public EscapeProbabilityData( int attackNum , int skillNum )
		{
			AttackRate = new ProbabilityRate[attackNum];
			SkillRate = new ProbabilityRate[skillNum];
		}
	}

    [System.Serializable]
	public struct AttackProbabilityData
	{
		public EscapeProbabilityRate EscapeRate;// u"避ける発動率"
		public ProbabilityRate[] AttackRate;	// u"攻撃発動率"(数はAnimAttackDataの数)
		public ProbabilityRate[] SkillRate;		// 数はAnimSkillData数+アルティメット
		
		public AttackProbabilityData( int attackNum , int skillNum )
		{
			EscapeRate = new EscapeProbabilityRate( 0f , null );
			AttackRate = new ProbabilityRate[attackNum];
			SkillRate = new ProbabilityRate[skillNum];
		}
	}

	// 各構造体.
    [System.Serializable]
	public struct BaseData
	{
		public AnimBase.eANIMNO		AnimNo;		// u"ANIM_ID"
		public CPUProfile.eAnimType AnimType;	// u"ANIM_TYPE"
		
		/// <summary>
		/// Holds the boxed IdleData, MoveData, EscapeData, AttackData or SkillData that
		/// CalcAnimBaseData picked, and is null until then. Readers have to unbox it to the type
		/// that matches AnimType.
		/// </summary>
		public object				AnimTypeData;// u"ANIM_TYPE別データ"
		
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseData"/> struct.
        /// </summary>
        /// <param name="src">バトル中に実情報が入ってる</param>
		public BaseData( CPUProfile.AnimBaseData src )
		{
			AnimNo		= src.AnimNo;
			AnimType	= src.AnimType;
			AnimTypeData = null;
		}
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseData"/> struct.
        /// </summary>
        /// <param name="AnimNo"></param>
		public BaseData( AnimBase.eANIMNO AnimNo )
		{
			this.AnimNo		= AnimNo;
            AnimType = CPUProfile.GetAnimType(AnimNo);
			AnimTypeData = null;
		}
	}

	// u"キャラ差計算用データ"
    [System.Serializable]
	public struct AttackData
	{
		public AttackProbabilityData Probability;
	}

    [System.Serializable]
	public struct EscapeData
	{
		public EscapeProbabilityData Probability;
	}

    [System.Serializable]
	public struct IdleData
	{
		public IdleProbabilityData Probability;
		public float AverageTime;// u"平均待機時間"
	}

    [System.Serializable]
	public struct MoveData
	{
		public MoveProbabilityData Probability;
		public float AverageTime;// u"平均待機時間"
	}
    
    [System.Serializable]
	public struct UltimateData
	{
		public float TimeRate;	// u"CHARA_POSITION_SCALERの攻撃割合"
	}

    [System.Serializable]
	public struct SkillData
	{
	}


}
