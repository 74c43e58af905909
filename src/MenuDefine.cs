/*
 * Collects menu-wide constants: sorting values, money text colors, sort, filter and category
 * enums, and relative web paths. Each URL getter reads the current environment's network setting
 * at call time and joins a base URL to a path, so a change of environment shows up on the next
 * call. Most pages build on WordPressURL; only the app-end path uses ServerURL.
 */
using UnityEngine;

public class MenuDefine
{
	public const int FrontSortValue = 200;

	public const int FooterMenuSortOrder = 46;
	/// <summary>
	/// Opaque white for an affordable amount; the next color is opaque red for an amount the player
	/// cannot afford.
	/// </summary>
	public static readonly Color32	DefaultMoney = new Color32(255, 255, 255, 255);
	public static readonly Color32	NotEnoughMonery = new Color32(255, 000, 000, 255);

	public const string		MaintenanceURL				= "/meintenance/ ";
	public const string		AppEndURL					= "/appEnd.php";
	public const string		OfficialURL					= "https://game-official.example/";
	public const string		ContactURL					= "http://support-faq.example/contact/faq_list/1835";

	// 利用規約
	public const string		AgreePolicyURL				= "/termsofservice/";
	// 特定商取引法
	public const string		SpecifiedLawURL				= "/specifiedlaw_android/";
	// 決済法
	public const string		SettlementLawURL			= "/SettlementLaw_android/";

	public const string		GashaInfoBaseURL			= "/";
	public const string		QuestEventInfoBaseURL		= "/";

	public const string		NewsURL						= "/information_android/";

	public const float		growth_r					= 62f;
	public const float		growth_g					= 143f;
	public const float		growth_b					= 255f;

	public static string GetMaintenanceURL()
	{
		Settings.EnvironmentSetting.Network_Setting network_Setting = Settings.SettingObject.GetInstance().Current.NetworkSetting;
		// The base URL and the path are joined as-is, so the path's leading slash is the
		// separator.
		return network_Setting.WordPressURL + MaintenanceURL;
	}

	public static string GetAppEndURL()
	{
		Settings.EnvironmentSetting.Network_Setting network_Setting = Settings.SettingObject.GetInstance().Current.NetworkSetting;
		// The only getter here built on ServerURL, not WordPressURL.
		return network_Setting.ServerURL + AppEndURL;
	}
	
	public static string GetAgreePolicyURL(){
		Settings.EnvironmentSetting.Network_Setting network_Setting = Settings.SettingObject.GetInstance().Current.NetworkSetting;
		return network_Setting.WordPressURL + AgreePolicyURL;
	}

	public static string GetSpecifiedLawURL(){
		Settings.EnvironmentSetting.Network_Setting network_Setting = Settings.SettingObject.GetInstance().Current.NetworkSetting;
		return network_Setting.WordPressURL + SpecifiedLawURL;
	}

	public static string GetSettlementLawURL(){
		Settings.EnvironmentSetting.Network_Setting network_Setting = Settings.SettingObject.GetInstance().Current.NetworkSetting;
		return network_Setting.WordPressURL + SettlementLawURL;
	}

	public static string GetGashaInfoBaseURL()
	{
		Settings.EnvironmentSetting.Network_Setting network_Setting = Settings.SettingObject.GetInstance().Current.NetworkSetting;
		// Appends "/" directly, the same value as GashaInfoBaseURL; editing that constant does not
		// change this result.
		return network_Setting.WordPressURL + "/";
	}

	public static string GetQuestEventInfoBaseURL()
	{
		Settings.EnvironmentSetting.Network_Setting network_Setting = Settings.SettingObject.GetInstance().Current.NetworkSetting;
		// Likewise appends "/" directly, so QuestEventInfoBaseURL does not affect the result.
		return network_Setting.WordPressURL + "/";
	}

	public static string GetNewsURL()
	{
		Settings.EnvironmentSetting.Network_Setting network_Setting = Settings.SettingObject.GetInstance().Current.NetworkSetting;
		return network_Setting.WordPressURL + NewsURL;
	}

	public enum eCharSortType : int
	{
		/// <summary>
		/// None (-1) lies outside the counted range. Num ends up as 8, the count of ID through
		/// Speed.
		/// </summary>
		None = -1,
		ID = 0,
		Genre,
		Lv,
		Power,
		Attack,
		Defense,
		Blow,
		Speed,
		Num,
	}
	public enum eCardSortType : int
	{
		/// <summary>
		/// Num ends up as 9, the count of Rare through Blow; None stays at -1.
		/// </summary>
		None = -1,
		Rare = 0,
		Get,
		Equipment,
		Time,
		Lv,		// 強化レベルでのソート
		Power,
		Attack,
		Defense,
		Blow,
		Num,
	}
	public enum eCardCategoryFilterType : int
	{
		SPATK = 0,
		EXATK,
		SUPPORT,
		ORNAMENT,
		Num,
	}
	public enum eSPATKorEXATKCardFilterType : int
	{
		/// <summary>
		/// Six values (0 to 5), so Num is 6.
		/// </summary>
		IN_TATA = 0,
		IN_UKI,
		IN_BUTT,
		OUT_TATA,
		OUT_UKI,
		OUT_BUTT,
		Num,
	}
	public enum eSUPPORTCardFilterType : int
	{
		ATTACK = 0,
		RECOVERY,
		BUFF,
		DEBUFF,
		Num,
	}
	public enum eCardListType : int
	{
		/// <summary>
		/// The values are explicit and skip 2, so the underlying numbers cannot be treated as a
		/// dense index range.
		/// </summary>
		NONE = -1,
		All = 0,		// 全表示
		SPATKAndEXATK = 1,	// 必殺or極殺
		SUPPORT = 3,		// サポート
		ORNAMENT = 4,		// オーナメント
		SPATKAndEXATKAndSUPPORT = 5,	// 必殺極殺サポート
	}

	public enum eMaterialType : int
	{
		KAIKABAN = 0,
		EVOLUTION,
		DOJO,
		EVENT,
	}
	// カテゴリ
	public enum ePresentCategory : int
	{
		/// <summary>
		/// Numbering starts at 1, so default(ePresentCategory), which is 0, matches no named
		/// member.
		/// </summary>
		PRESENT_CATEGORY_CARD_SPATK		= 1,		//!< 必殺カード
		PRESENT_CATEGORY_CARD_EXATK		= 2,		//!< 極殺カード
		PRESENT_CATEGORY_CARD_SUPPORT	= 3,		//!< サポートカード
		PRESENT_CATEGORY_CARD_ORNAMENT	= 4,		//!< オーナメント
		PRESENT_CATEGORY_PAIDPOINT		= 5,
		PRESENT_CATEGORY_FREEPOINT		= 6,
		PRESENT_CATEGORY_ITEM			= 7,		//!< アイテム
		PRESENT_CATEGORY_FRIENDPOINT	= 8,
		PRESENT_CATEGORY_MONEY			= 9,		//!< おこづかい
		PRESENT_CATEGORY_MATERIAL		= 10,		//!< 合成素材
		PRESENT_CATEGORY_RRKPOINT		= 11,
	}
}
