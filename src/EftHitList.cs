using UnityEngine;
using System;
using System.Collections.Generic;

/** 
 * @class EftHitList
 * @brief ヒットエフェクト一覧表
*/
public class EftHitList : MonoBehaviour
{
	/**
	 * @class hitEffectInfo
	 * @brief ヒットエフェクト情報
	*/
	[Serializable]
	public class hitEffectInfo
	{
		/// <summary>
		/// Holds one row of the hit-effect table, edited in the inspector because it is
		/// serializable.
		/// </summary>
		public  string  mName;		///< ヒットエフェクトの名前.
		public  string  mEftName;	///< ヒットエフェクトのエフェクト名.
		public  List<eftColorInfo>			// 色情報.
			mColorInfo;
		
		/**
		 * @brief コンストラクタ
		*/
		public hitEffectInfo()
		{
			mName		= string.Empty;
			mEftName	= string.Empty;
			// The list is created empty so rows with no colour overrides still have a list to loop
			// over.
			mColorInfo	= new List<eftColorInfo>();
		}
	}
		
	/**
	 * @class エフェクト色情報.
	*/
	[Serializable]
	public class eftColorInfo
	{
		/// <summary>
		/// Pairs a path under the effect with the colour that replaces the one on that target.
		/// </summary>
		public  string  targetPath	= string.Empty;	// 対象のパス.
		public  Color	changeColor	= Color.white;	// 差し替える色.
	}

	
	//! ヒットエフェクト一覧表.
	public  List<hitEffectInfo>			mhitEffectList;


/*==========================================================================*/
//	public : メンバ関数.
//==========================================================================*/
	/**
	 * @brief コンストラクタ
	*/
	public EftHitList() 
	{
		// Starts empty; rows come from the serialized component data.
		mhitEffectList = new List<hitEffectInfo>();
	}
}
