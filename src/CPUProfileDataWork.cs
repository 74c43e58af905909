/*
 * Turns a CPUProfile's recorded animation times into per-category totals and their shares of the
 * profile's total recorded time. Awake must run first to size the escape, attack and skill arrays.
 * CalcProfileData then zeroes every Time, sums from the base and escape lists, and divides each
 * total by mTotalTime.
 */
using UnityEngine;

//! CPUのプロファイルの値保持用クラス.
[System.Serializable]
public class CPUProfileDataWork
{
	//! 回避率計算 回避タイプ.
	public enum eEscapeType
	{
		/// <summary>
		/// Total gathers all escape animation time from the base data, while Idle, Move and Other
		/// split escape time by the type of the animation that preceded the escape.
		/// </summary>
		Total = 0,	//! トータル.

		Idle,		//! 待機.
		Move,		//! 移動.
		Other,		//! その他.

		NUM			//! 総数.
	};

	//--------------------------------------------------------------------------------

	//! 計算用タイムレート.
	[System.Serializable]
	public struct TimeRate
	{
		public float Time;
		public float Rate;
	}

	//--------------------------------------------------------------------------------

	//! 移動時間割合.
	public TimeRate MoveTimeRate;

	//! 回避（アニメーションごと）時間割合.
	public TimeRate[] EscapeTimeRate;

	//! 攻撃（攻撃の種類ごと）時間割合.
	public TimeRate[] AttackTimeRate;

	//! 技（技の種類ごと）時間割合.
	public TimeRate[] SkillTimeRate;

	//--------------------------------------------------------------------------------

	public void Awake()
	{
		this.EscapeTimeRate = new TimeRate[(int)eEscapeType.NUM];
		this.AttackTimeRate = new TimeRate[(int)CPUProfile.eAttackType.NUM];
		this.SkillTimeRate = new TimeRate[(int)CPUProfile.eSkillType.NUM];
	}

	//--------------------------------------------------------------------------------

	//! プロファイルから達される計算データ.
	public void CalcProfileData( CPUProfile profile )
	{
		// Only Time is reset here; every Rate is overwritten at the end.
		this.MoveTimeRate.Time = 0;
		for (int tIndex = 0; tIndex < this.EscapeTimeRate.Length; tIndex++)
		{
			this.EscapeTimeRate[tIndex].Time = 0;
		}
		for (int tIndex = 0; tIndex < this.AttackTimeRate.Length; tIndex++)
		{
			this.AttackTimeRate[tIndex].Time = 0;
		}
		for (int tIndex = 0; tIndex < this.SkillTimeRate.Length; tIndex++)
		{
			this.SkillTimeRate[tIndex].Time = 0;
		}

		//アニメーション 基本データ.
		for (int tIndex = 0; tIndex < profile.mAnimBaseData.Count; tIndex++)
		{
			CPUProfile.AnimBaseData tAnimBaseData = profile.mAnimBaseData[tIndex];
			if (tAnimBaseData.AnimType == CPUProfile.eAnimType.Move) 
			{
				this.MoveTimeRate.Time += tAnimBaseData.AnimTime;
			}
			else if (tAnimBaseData.AnimType == CPUProfile.eAnimType.Escape) 
			{
				this.EscapeTimeRate[(int)eEscapeType.Total].Time += tAnimBaseData.AnimTime;
			}
			else if (tAnimBaseData.AnimType == CPUProfile.eAnimType.Attack) 
			{
				// The boxed attack value is used directly as the array index, so AttackA adds to
				// slot 0 and AttackB to slot 1.
				int tAnimTypeData = (int)tAnimBaseData.AnimTypeData;
				this.AttackTimeRate[tAnimTypeData].Time += tAnimBaseData.AnimTime;
			}
			else if (tAnimBaseData.AnimType == CPUProfile.eAnimType.Skill) 
			{
				int tAnimTypeData = (int)tAnimBaseData.AnimTypeData;
				this.SkillTimeRate[tAnimTypeData].Time += tAnimBaseData.AnimTime;
			}
		}

		//アニメーション 回避データ.
		for (int tIndex = 0; tIndex < profile.mAnimEscapeData.Count; tIndex++)
		{
			CPUProfile.AnimEscapeData tAnimEscapeData = profile.mAnimEscapeData[tIndex];
			// Looks up the base entry of the animation that preceded the escape, to decide which
			// bucket the escape time belongs to.
			CPUProfile.AnimBaseData tAnimBaseData = profile.GetAnimBaseData(tAnimEscapeData.AnimNoOld);
			if (tAnimBaseData.AnimType == CPUProfile.eAnimType.Idle) 
			{
				this.EscapeTimeRate[(int)eEscapeType.Idle].Time += tAnimEscapeData.TotalTime;
			}
			else if (tAnimBaseData.AnimType == CPUProfile.eAnimType.Move) 
			{
				this.EscapeTimeRate[(int)eEscapeType.Move].Time += tAnimEscapeData.TotalTime;
			}
			else 
			{
				this.EscapeTimeRate[(int)eEscapeType.Other].Time += tAnimEscapeData.TotalTime;
			}
		}

		//--------------------------------------------------------------------------------

		this.MoveTimeRate.Rate = this.MoveTimeRate.Time / profile.mTotalTime;
		// Each rate is time divided by total recorded time; for example, 12 seconds of escape in
		// 60 recorded seconds gives 0.2.
		for (int tIndex = 0; tIndex < this.EscapeTimeRate.Length; tIndex++)
		{
			this.EscapeTimeRate[tIndex].Rate = this.EscapeTimeRate[tIndex].Time / profile.mTotalTime;
		}
		for (int tIndex = 0; tIndex < this.AttackTimeRate.Length; tIndex++)
		{
			this.AttackTimeRate[tIndex].Rate = this.AttackTimeRate[tIndex].Time / profile.mTotalTime;
		}
		for (int tIndex = 0; tIndex < this.SkillTimeRate.Length; tIndex++)
		{
			this.SkillTimeRate[tIndex].Rate = this.SkillTimeRate[tIndex].Time / profile.mTotalTime;
		}
	}
}
