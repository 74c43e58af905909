using UnityEngine;

/// <summary>
///	エフェクト定義.
public class EftDefine {

	/// <summary>
	/// ドロップエフェクトの種類.
	public enum eEFTDROP
	{
		NONE,		// ドロップなし.
		BRONZE,		// ブロンズドロップ.
		SILVER,		// シルバードロップ.
		GOLD,		// ゴールドドロップ.
		RAINBOW,	// レインボードロップ.
		MAX
	};


	/// <summary>
	/// ヒットエフェクトのID.
	public enum eEFTHIT
	{
		NONE,
		CMN,
		/// <summary>
		/// CMN, STG, CHR and SKILL are each one past the previous MAX marker, so inserting a member
		/// before a marker shifts every later ID.
		/// </summary>
		CMNMAX	=800,	// 共通.		1〜800
		STG,
		STGMAX	=999,	// ステージ.	801〜999
		CHR,
		CHRMAX	=1999,	// キャラクター.1000〜1999
		SKILL,	
		SKILLMAX =2999,	// スキル.		2000〜2999
		
		// 共通系.
		CMNBLOW_VARIABLE	=CMN + 1,
		CMNBLOW_W,
		CMNBLOW_M,
		CMNBLOW_S,
		CMNSLASH_VARIABLE,
		CMNSLASH_W,
		CMNSLASH_M,
		CMNSLASH_S,
		CMNSHOT_VARIABLE,
		CMNSHOT_W,
		CMNSHOT_M,
		CMNSHOT_S,
		CMNBOMB,
		CMNSOUSAI,
		CMNCOUNTER,
		CMNSLASH_CONTINUE,
		CMNBLOW_CONTINUE,
		CMN_REQNAME,
		CMN_CMNHITEFTEND,

		// キャラクター系.
		CHR_HITEFT00	=CHR + 1,	// キャラクター/ヒットエフェクト00.
		CHR_HITEFT01,			// キャラクター/ヒットエフェクト01.

		// スキル系.
		SKILL_HITEFT00	=SKILL + 1,	// スキル/ヒットエフェクト00.
		SKILL_HITEFT01,			// スキル/ヒットエフェクト01.
	};


	/// <summary>
	/// ヒットエフェクトのカテゴリー.
	public enum eHITEFT_CATEGORY
	{
		CHARACTER,
		SKILL
	};
}
