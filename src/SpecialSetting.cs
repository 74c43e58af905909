/*
 * Holds special settings for two players: a dummy state and a counter-hit mode each. Both entries
 * are null until SettingDefault runs, which creates any missing entry and resets both to STAND and
 * NORMAL while keeping existing instances.
 */
using System.Xml.Serialization;
using UnityEngine;

public class SpecialSetting {
	public enum eDUMMYSTATE{
		STAND   =   0,
		SIT,
		JUMP,
		CPU,
	}
	public enum eCOUNTERHIT{
		NORMAL      =   0,
		FORCE,
		RANDOM,
	}
	
	// 内部クラス
	public class SpecialItems{
			public eDUMMYSTATE mDummyState;
			public eCOUNTERHIT mCounterHit;
	}
	private SpecialItems mSetting1P;
	private SpecialItems mSetting2P;

	public SpecialItems Setting1P{
		get{ return mSetting1P; }
	}
	public SpecialItems Setting2P{
		get{ return mSetting2P; }
	}

	/// <summary>
	/// Maps id 0 to 1P and 1 to 2P; any other id logs an error and returns null.
	/// </summary>
	public SpecialItems SettingFromUnique( int uniqueId ){
		if( uniqueId == 0 ){
			return mSetting1P;
		}else
		if( uniqueId == 1 ){
			return mSetting2P;
		}else{
			Debug.LogError( "uniqueIdが対象外" );
		}

		return null;
	}
	
	public void SettingDefault(){
		if( mSetting1P == null ){
			mSetting1P = new SpecialItems();
		}
		if( mSetting2P == null ){
			mSetting2P = new SpecialItems();
		}

		mSetting1P.mDummyState = eDUMMYSTATE.STAND;
		mSetting2P.mDummyState = eDUMMYSTATE.STAND;
		
		mSetting1P.mCounterHit = eCOUNTERHIT.NORMAL;
		mSetting2P.mCounterHit = eCOUNTERHIT.NORMAL;
	}
};
