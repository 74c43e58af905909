/*
 * Holds the battle setup parameters as one MonoBehaviour-based system: a Parameter object that
 * groups player character IDs, skill, support and ornament card lists, and runtime-only character
 * and passive data. Unity serializes only card IDs, levels, player IDs and the list structure,
 * while every field marked NonSerialized exists only in memory. Skill cards turn their
 * comma-separated status text into enum values through CrateKengekiState, which must run after
 * mInEnemyStatus and mOutEnemyStatus are set.
 */
using UnityEngine;

public class ActionSystemParameter : App.LocalSystem<ActionSystemParameter> {

	[System.Serializable]
	public class CardData
	{
		/// <summary>
		/// Along with mLevel, these are the only card fields Unity serializes; the subclasses add
		/// only NonSerialized fields.
		/// </summary>
		public int mCardID;
		public int mLevel;
	}

	[System.Serializable]
	public class SkillCardData : CardData
	{
		[System.NonSerialized] public int mIndex;
		[System.NonSerialized] public string mName;
		[System.NonSerialized] public string mComment;
		[System.NonSerialized] public int mRare;
		[System.NonSerialized] public string mAssetBundleName;
		[System.NonSerialized] public string mEffectAssetBundleName;
		[System.NonSerialized] public int mSkillCategory;
		[System.NonSerialized] public string mAnimName;
		[System.NonSerialized] public string mInEnemyStatus;
		[System.NonSerialized] public string mOutEnemyStatus;
		[System.NonSerialized] public int mOutStatusPower;
		[System.NonSerialized] public int mDebuffType;
		[System.NonSerialized] public int mDebuffTime;
		[System.NonSerialized] public int mDebuffValue;
		[System.NonSerialized] public int mAttack;
		[System.NonSerialized] public int mCritical;
		[System.NonSerialized] public int mGauge;
		[System.NonSerialized] public float mDamageCut;
		[System.NonSerialized] public int mCoolTimeNormal;
		[System.NonSerialized] public int mCoolTimeRelease;

		// 被撃破ステート
		[System.NonSerialized] public ChrDefine.eKENGEKI_STATUS[] mInState;
		// 与撃破ステート
		[System.NonSerialized] public ChrDefine.eKENGEKI_STATUS mOutState;

		/// <summary>
		/// Converts the status strings into mInState and mOutState. If a string is null or empty,
		/// the matching field keeps its previous value: null for mInState and the default enum
		/// value for mOutState if nothing was set before.
		/// </summary>
		public void CrateKengekiState()
		{
			if (mInEnemyStatus != null)
			{
				// For example, two comma-separated status names become a two-element mInState,
				// parsed in order. Spaces around commas are not trimmed.
				string[] inKengekiStatusArr = mInEnemyStatus.Split(',');
				// Split on an empty string still returns one empty entry, so this emptiness check
				// stops an empty name from being parsed.
				if (inKengekiStatusArr.Length > 0 && !string.IsNullOrEmpty(mInEnemyStatus))
				{
					mInState = new ChrDefine.eKENGEKI_STATUS[inKengekiStatusArr.Length];
					// 被撃破ステートSet:文字列→Enum
					for (int i = 0; i < inKengekiStatusArr.Length; ++i)
					{
						mInState[i] = App.MyRefretion.parseEnum<ChrDefine.eKENGEKI_STATUS>(inKengekiStatusArr[i]);
					}
				}
			}
			// 与撃破ステートSet:文字列→Enum
			if (!string.IsNullOrEmpty(mOutEnemyStatus))
			{
				// Only a single status is parsed here; the string is not split on commas.
				mOutState = App.MyRefretion.parseEnum<ChrDefine.eKENGEKI_STATUS>(mOutEnemyStatus);
			}
		}
	}

	[System.Serializable]
	public class SpAtkCardList
	{
		public SkillCardData[] mSpAtkCardData;
		/// <summary>
		/// Stores the given array reference as is, without copying it.
		/// </summary>
		public SpAtkCardList(SkillCardData[] data)
		{
			mSpAtkCardData = data;
		}
	}

	[System.Serializable]
	public class ExAtkCardList
	{
		public SkillCardData mExAtkCardData;
		public ExAtkCardList(SkillCardData data)
		{
			mExAtkCardData = data;
		}
	}

	[System.Serializable]
	public class SupportCardData : CardData
	{
		[System.NonSerialized] public int mIndex;
		[System.NonSerialized] public string mAssetBundleName;
		[System.NonSerialized] public string mEffectAssetBundleName;
		[System.NonSerialized] public string mIconID;
		[System.NonSerialized] public int mBulletNum;
		[System.NonSerialized] public int mBulletMax;
		/// <summary>
		/// Excluded from serialization like the other fields here, so this ability array exists
		/// only at runtime.
		/// </summary>
		[System.NonSerialized] public ChrParam.AbilityParam[] mAbilityData;
	}

	[System.Serializable]
	public class SupportCardList
	{
		public SupportCardData[] mSupportCardData;
		public SupportCardList(SupportCardData[] data)
		{
			mSupportCardData = data;
		}
	}

	[System.Serializable]
	public class OrnamentCardData : CardData
	{
	}

	[System.Serializable]
	public class OrnamentCardList
	{
		public OrnamentCardData[] mOrnamentCardData;
		public OrnamentCardList(OrnamentCardData[] data)
		{
			mOrnamentCardData = data;
		}
	}

	/// <summary>
	/// Has no Serializable attribute, so Unity does not serialize it even where a field of this
	/// type appears.
	/// </summary>
	public class PassiveData
	{
		public ChrParam.AbilityParam[] mAbilityList;
	}

	public class CharacterData
	{
		[System.NonSerialized] public int mChrID;
		[System.NonSerialized] public int mAttribute;
		[System.NonSerialized] public string mAssetBundleName;
		[System.NonSerialized] public string mEftAssetBundleName;
		[System.NonSerialized] public string mTypeId;
		[System.NonSerialized] public string mBodyId;
		[System.NonSerialized] public string mParameterId;
		[System.NonSerialized] public int mCategory;
		[System.NonSerialized] public string mName;
		[System.NonSerialized] public int mHp;
		[System.NonSerialized] public int mAttack;
		[System.NonSerialized] public int mDefence;
		[System.NonSerialized] public int mMove;
		[System.NonSerialized] public int mCritical;
		[System.NonSerialized] public int mCombo;
		[System.NonSerialized] public int mIsBurst;
		[System.NonSerialized] public int mIsJustGuard;
	}

	[System.Serializable]
	public class Parameter
	{
		/// <summary>
		/// Starts at 1 unless serialized data or code sets it.
		/// </summary>
		public int mPlayerNum = 1;
		public int[] mPlayerChrID;
		[System.NonSerialized] public CharacterData[] mPlayerChrDataList;
		/// <summary>
		/// An array of lists, so each element holds its own skill card array.
		/// </summary>
		public SpAtkCardList[] mSpAtkCardList;
		public ExAtkCardList[] mExAtkCardList;
		public SupportCardList mSupportCardList;
		public OrnamentCardList mOrnamentCardList;
		[System.NonSerialized] public PassiveData mPassiveData;
	}


	public Parameter mParameter;

	protected override void Awake()
	{
		// When CheckInstance returns false, Awake stops here.
		if( CheckInstance() == false )
		{
			return;
		}
	}

	void Start () {
	}


	/// <summary>
	/// Unity calls this with true on pause and false on resume; it only writes the state to the
	/// log.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		Debug.Log ("<< OnApplicationPause : "+pauseStatus+" >>");
	}
}
