/*
 * Static helpers that turn a card's category and id into values from the master tables and from
 * the player's saved decks. Most card lookups follow one pattern: cast the int category to
 * CardCategory, fetch the matching table (CardExatk, CardSpatk, CardSupport or CardOrnament) from
 * the MasterDataManager singleton, find the row by cardId and read its baseData. A default is kept
 * when the category matches none of the four cases or the row is missing. Level and experience
 * helpers read the CardLevelUp table by level and rarity, the material helpers sum one baseData
 * field over a list, and the deck helpers read UserDataManager data to find equipped card indexes.
 * No state is kept between calls; tables and user data are fetched inside each call that needs
 * them.
 */
using System;
using System.Collections.Generic;
using Zenlavan;
using App.MasterData;
using App.WebAPI;

namespace App.Scene
{
	using CardLevelUp = App.MasterData.CardLevelUp;
	/// <summary>
	/// Holds only static members plus two nested result classes; GetCardDetailParam fills
	/// CardDetailParam and GetCardParam fills CardParam, and CardDetailParam extends CardParam so
	/// both carry the same five stats.
	/// </summary>
	public class CardParamUtil
	{
		/// <summary>
		/// 強化限界値無削減時のレベル上限値
		/// </summary>
		public static readonly int BASE_MAX_LEVEL = 50;
		/// <summary>
		/// 覚醒回数1回に対する能力値強化限界値回復力
		/// </summary>
		public static readonly int AWAKE_COUNT_UP_LEVEL = 10;
		/// <summary>
		/// 補助カードの特殊能力数の最大数
		/// </summary>
		public static readonly int MAX_ABILITY_COUNT = 3;
		/// <summary>
		/// カードのレアリティ (マスターの rare 値)
		/// </summary>
		public enum eCardRare { }

		/// <summary>
		/// カード名を取得する
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static string GetCardName(CardData data)
		{
			// Returns baseData.name of the card's master row. A null card, a category outside the
			// four cases, or an id not in the table all give an empty string rather than null.
			if(data == null)
			{
				return string.Empty;
			}

			string cardName = string.Empty;

			// The stored int is cast without range checking, so an unknown category value simply
			// falls through the switch and leaves cardName at its empty default.
			switch((CardCategory)data.category)
			{
			case CardCategory.EXATK:
			{
				// Each case fetches its own table from the singleton and looks the row up by
				// data.cardId; the four cases differ only in table type and lookup method.
				CardExatk mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardExatk)) as CardExatk;
				CardExatk.CardExatkInfo info = mstdata.GetExAtkInfoFromID(data.cardId);
				if(info != null)
				{
					cardName = info.baseData.name;
				}
			}
			break;
			case CardCategory.SPATK:
			{
				CardSpatk mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSpatk)) as CardSpatk;
				CardSpatk.CardSpatkInfo info = mstdata.GetSpAtkInfoFromID(data.cardId);
				if(info != null)
				{
					cardName = info.baseData.name;
				}
			}
			break;
			case CardCategory.SUPPORT:
			{
				CardSupport mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSupport)) as CardSupport;
				CardSupport.CardSupportInfo info = mstdata.GetSupportInfoFromID(data.cardId);
				if(info != null)
				{
					cardName = info.baseData.name;
				}
			}
			break;
			case CardCategory.ORNAMENT:
			{
				CardOrnament mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardOrnament)) as CardOrnament;
				CardOrnament.CardOrnamentInfo info = mstdata.GetOrnamentInfoFromID(data.cardId);
				if(info != null)
				{
					cardName = info.baseData.name;
				}
			}
			break;
			}

			return cardName;
		}

		/// <summary>
		/// Same dispatch as GetCardName but reads baseData.rare; 0 is returned for a null card, an
		/// unknown category or a missing row.
		/// </summary>
		public static int GetCardRarity(CardData data)
		{
			if(data == null)
			{
				return 0;
			}

			int cardRare = 0;

			switch((CardCategory)data.category)
			{
			case CardCategory.EXATK:
			{
				CardExatk mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardExatk)) as CardExatk;
				CardExatk.CardExatkInfo info = mstdata.GetExAtkInfoFromID(data.cardId);
				if(info != null)
				{
					cardRare = info.baseData.rare;
				}
			}
			break;
			case CardCategory.SPATK:
			{
				CardSpatk mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSpatk)) as CardSpatk;
				CardSpatk.CardSpatkInfo info = mstdata.GetSpAtkInfoFromID(data.cardId);
				if(info != null)
				{
					cardRare = info.baseData.rare;
				}
			}
			break;
			case CardCategory.SUPPORT:
			{
				CardSupport mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSupport)) as CardSupport;
				CardSupport.CardSupportInfo info = mstdata.GetSupportInfoFromID(data.cardId);
				if(info != null)
				{
					cardRare = info.baseData.rare;
				}
			}
			break;
			case CardCategory.ORNAMENT:
			{
				CardOrnament mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardOrnament)) as CardOrnament;
				CardOrnament.CardOrnamentInfo info = mstdata.GetOrnamentInfoFromID(data.cardId);
				if(info != null)
				{
					cardRare = info.baseData.rare;
				}
			}
			break;
			}

			return cardRare;
		}

		/// <summary>
		/// Reads the master baseData.maxLevel, the level that GetCardDetailParam and GetCardParam
		/// pass as the top of their stat calculation. This does not include awakening;
		/// GetMaxLevelByAWakeCount gives the awakening-based cap instead. Falls back to 1.
		/// </summary>
		public static int GetMaxLevel(CardData data)
		{
			if(data == null)
			{
				return 1;
			}

			int maxLevel = 1;

			switch((CardCategory)data.category)
			{
			case CardCategory.EXATK:
			{
				CardExatk mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardExatk)) as CardExatk;
				CardExatk.CardExatkInfo info = mstdata.GetExAtkInfoFromID(data.cardId);
				if(info != null)
				{
					maxLevel = info.baseData.maxLevel;
				}
			}
			break;
			case CardCategory.SPATK:
			{
				CardSpatk mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSpatk)) as CardSpatk;
				CardSpatk.CardSpatkInfo info = mstdata.GetSpAtkInfoFromID(data.cardId);
				if(info != null)
				{
					maxLevel = info.baseData.maxLevel;
				}
			}
			break;
			case CardCategory.SUPPORT:
			{
				CardSupport mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSupport)) as CardSupport;
				CardSupport.CardSupportInfo info = mstdata.GetSupportInfoFromID(data.cardId);
				if(info != null)
				{
					maxLevel = info.baseData.maxLevel;
				}
			}
			break;
			case CardCategory.ORNAMENT:
			{
				CardOrnament mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardOrnament)) as CardOrnament;
				CardOrnament.CardOrnamentInfo info = mstdata.GetOrnamentInfoFromID(data.cardId);
				if(info != null)
				{
					maxLevel = info.baseData.maxLevel;
				}
			}
			break;
			}

			return maxLevel;
		}

		/// <summary>
		/// Same dispatch, returning baseData.iconId, or an empty string when the card is null, its
		/// category is unknown or its row is missing.
		/// </summary>
		public static string GetCardIconId(CardData data)
		{
			if(data == null)
			{
				return string.Empty;
			}

			string iconId = string.Empty;

			switch((CardCategory)data.category)
			{
			case CardCategory.EXATK:
			{
				CardExatk mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardExatk)) as CardExatk;
				CardExatk.CardExatkInfo info = mstdata.GetExAtkInfoFromID(data.cardId);
				if(info != null)
				{
					iconId = info.baseData.iconId;
				}
			}
			break;
			case CardCategory.SPATK:
			{
				CardSpatk mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSpatk)) as CardSpatk;
				CardSpatk.CardSpatkInfo info = mstdata.GetSpAtkInfoFromID(data.cardId);
				if(info != null)
				{
					iconId = info.baseData.iconId;
				}
			}
			break;
			case CardCategory.SUPPORT:
			{
				CardSupport mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSupport)) as CardSupport;
				CardSupport.CardSupportInfo info = mstdata.GetSupportInfoFromID(data.cardId);
				if(info != null)
				{
					iconId = info.baseData.iconId;
				}
			}
			break;
			case CardCategory.ORNAMENT:
			{
				CardOrnament mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardOrnament)) as CardOrnament;
				CardOrnament.CardOrnamentInfo info = mstdata.GetOrnamentInfoFromID(data.cardId);
				if(info != null)
				{
					iconId = info.baseData.iconId;
				}
			}
			break;
			}

			return iconId;
		}

		/// <summary>
		/// Casts the enum to int and forwards. eCardRare declares no members, so only integer
		/// values cast to it reach this overload.
		/// </summary>
		public static int GetCardLevel(eCardRare rarity, int exp) { return GetCardLevel((int)rarity, exp); }
		/// <summary>
		/// カードレベルを経験値から割り出す
		/// </summary>
		/// <remarks>
		/// 所持経験値が経験テーブルのどのレベル情報の経験値と一致するか比較して判断する。
		/// </remarks>
		/// <param name="rarity"></param>
		/// <param name="exp"></param>
		/// <returns></returns>
		public static int GetCardLevel(int rarity, int exp)
		{
			// Finds the level a card has reached for a given experience total by scanning the
			// CardLevelUp rows for its rarity.
			CardLevelUp mstLevelData = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardLevelUp)) as CardLevelUp;
			List<CardLevelUp.LevelUpInfo> infoList = mstLevelData.GetLevelUpListFromRarity(rarity);
			// With no rows for this rarity, level 1 is returned before any scan.
			if(infoList == null || infoList.Count == 0)
			{
				return 1;
			}
			// Zero or negative experience is treated as level 1 without consulting the table.
			if(exp <= 0)
			{
				return 1;
			}

			// Returns one below the first row whose exp threshold is above the given exp, so the
			// rows must be in ascending exp order. With rows L1:0, L2:100, L3:250, exp 150 stops
			// at L3 and gives 2; exp 100 also gives 2, because reaching a threshold exactly counts
			// as reaching that level. If the first row's exp is already above exp, the result is
			// that row's level minus one.
			foreach(CardLevelUp.LevelUpInfo info in infoList)
			{
				if(info.exp > exp)
				{
					return info.level - 1;
				}
			}

			// Experience at or above every threshold returns the last row's level, the table's
			// cap.
			return infoList[infoList.Count - 1].level;
		}

		public static CardDetailParam GetCardDetailParam(CardData data)
		{
			// A null card yields a fresh CardDetailParam: numeric fields 0, arrays null, and the
			// string fields that have initializers empty.
			if(data == null)
			{
				return new CardDetailParam();
			}
			// Forwards the card's stored category, id, level and awakening count to the full
			// overload.
			return GetCardDetailParam( data.category, data.cardId, data.level, data.awakeCnt );
		}

		public static CardDetailParam GetCardDetailParam( int category, int cardId, int level, int awakeCount = 0 )
		{
			// Builds the detail view for one card. The identity fields are copied first, so they
			// are set even when the master lookup below finds nothing and every other field keeps
			// its default.
			CardDetailParam param = new CardDetailParam();

			param.category = category;
			param.cardId = cardId;
			param.level = level;
			param.awakeCnt = awakeCount;

			// 情報取得
			CardLevelUp mstLevelData = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardLevelUp)) as CardLevelUp;

			// EXATK and SPATK fill the same fields including skill data, SUPPORT adds formatted
			// ability values, and ORNAMENT adds plain ability texts; an unknown category leaves
			// only the identity fields set.
			switch((CardCategory)category)
			{
			case CardCategory.EXATK:
			{
				CardExatk mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardExatk)) as CardExatk;
				CardExatk.CardExatkInfo info = mstdata.GetExAtkInfoFromID( cardId );
				if(info != null)
				{
					CardBase.baseCardDataInfo baseInfo = info.baseData;
					param.name = baseInfo.name;
					// The displayed cap comes from awakening, not from the master row; awakeCount
					// 2 gives 50 + 2 × 10 = 70. The stats below still use baseInfo.maxLevel as
					// their top level.
					param.maxLevel = GetMaxLevelByAWakeCount( awakeCount );
					// Each stat is computed by Utility.CalculateCardParameterByLevel from the
					// current level, the master maxLevel and that stat's min/max pair from the
					// master row.
					param.hp = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.hpMin, baseInfo.hpMax );
					param.atk = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.atkMin, baseInfo.atkMax );
					param.def = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.defMin, baseInfo.defMax );
					param.critical = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.criticalMin, baseInfo.criticalMax );
					param.coolTime = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.coolTimeNormalMin, baseInfo.coolTimeNormalMax );

					// Experience threshold of the current level for this card's rarity, later
					// stored as curtLvExp.
					CardLevelUp.LevelUpInfo curtLvInfo = mstLevelData.GetLevelUpInfoFromLevel( level, info.baseData.rare );

					//最大数に到達している可能性があるので、その場合は現在と同じ処理を行う
					int levelUpNext = ( param.maxLevel <= level ) ? level : level + 1;
					// With param.maxLevel 50 and level 50, levelUpNext stays 50, so curtLvExp
					// equals nextLvExp; at level 49 it becomes 50 and the two differ.
					CardLevelUp.LevelUpInfo nextLvInfo = mstLevelData.GetLevelUpInfoFromLevel( levelUpNext, info.baseData.rare );
					
					param.curtLvExp = curtLvInfo.exp;
					param.nextLvExp = nextLvInfo.exp;
					param.rarity = info.baseData.rare;
					// bulletNum from the master row is exposed as usageCount.
					param.usageCount = info.baseData.bulletNum;

					// Skill fields exist only on EXATK and SPATK rows; support and ornament
					// results keep the empty-string defaults for them.
					param.inEnemyStatus = info.skillData.inEnemyStatus;
					param.outEnemyStatus = info.skillData.outEnemyStatus;
					param.skillName = info.skillData.skillName;
					param.comment = info.baseData.comment;

					// setCharaIds is a comma-separated id list; "3,7" becomes [3, 7]. int.Parse
					// throws FormatException on any empty or non-numeric piece, so an empty
					// setCharaIds string makes the whole call throw.
					string[] equipList = info.skillData.setCharaIds.Split(',');
					if( equipList != null )
						param.equipCharIds = System.Array.ConvertAll<string, int>( equipList, ( i ) => { return int.Parse( i ); } );
				}
			}
			break;
			case CardCategory.SPATK:
			{
				CardSpatk mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSpatk)) as CardSpatk;
				// Same steps as the EXATK case, using the SPATK table and its skill data.
				CardSpatk.CardSpatkInfo info = mstdata.GetSpAtkInfoFromID( cardId );
				if(info != null)
				{
					CardBase.baseCardDataInfo baseInfo = info.baseData;
					param.name = baseInfo.name;
					param.maxLevel = GetMaxLevelByAWakeCount( awakeCount );
					param.hp = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.hpMin, baseInfo.hpMax );
					param.atk = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.atkMin, baseInfo.atkMax );
					param.def = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.defMin, baseInfo.defMax );
					param.critical = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.criticalMin, baseInfo.criticalMax );
					param.coolTime = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.coolTimeNormalMin, baseInfo.coolTimeNormalMax );

					CardLevelUp.LevelUpInfo curtLvInfo = mstLevelData.GetLevelUpInfoFromLevel( level, info.baseData.rare );

					//最大数に到達している可能性があるので、その場合は現在と同じ処理を行う
					int levelUpNext = (param.maxLevel <= level) ? level : level + 1;
					CardLevelUp.LevelUpInfo nextLvInfo = mstLevelData.GetLevelUpInfoFromLevel( levelUpNext, info.baseData.rare );

					param.curtLvExp = curtLvInfo.exp;
					param.nextLvExp = nextLvInfo.exp;
					param.rarity = info.baseData.rare;
					param.usageCount = info.baseData.bulletNum;

					param.inEnemyStatus = info.skillData.inEnemyStatus;
					param.outEnemyStatus = info.skillData.outEnemyStatus;
					param.skillName = info.skillData.skillName;
					param.comment = info.baseData.comment;

					string[] equipList = info.skillData.setCharaIds.Split(',');
					if( equipList != null )
						param.equipCharIds = System.Array.ConvertAll<string, int>( equipList, ( i ) => { return int.Parse( i ); } );
				}
			}
			break;
			case CardCategory.SUPPORT:
			{
				CardSupport mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSupport)) as CardSupport;
				// Support rows carry no skill data; instead each supportData entry becomes one
				// abilityParams value and one abilityDescs text.
				CardSupport.CardSupportInfo info = mstdata.GetSupportInfoFromID( cardId );
				if(info != null)
				{
					CardBase.baseCardDataInfo baseInfo = info.baseData;
					param.name = baseInfo.name;
					param.maxLevel = GetMaxLevelByAWakeCount( awakeCount );
					param.hp = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.hpMin, baseInfo.hpMax );
					param.atk = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.atkMin, baseInfo.atkMax );
					param.def = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.defMin, baseInfo.defMax );
					param.critical = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.criticalMin, baseInfo.criticalMax );
					param.coolTime = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.coolTimeNormalMin, baseInfo.coolTimeNormalMax );

					CardLevelUp.LevelUpInfo curtLvInfo = mstLevelData.GetLevelUpInfoFromLevel( level, info.baseData.rare );

					//最大数に到達している可能性があるので、その場合は現在と同じ処理を行う
					int levelUpNext = (param.maxLevel <= level) ? level : level + 1;
					CardLevelUp.LevelUpInfo nextLvInfo = mstLevelData.GetLevelUpInfoFromLevel( levelUpNext, info.baseData.rare );

					param.curtLvExp = curtLvInfo.exp;
					param.nextLvExp = nextLvInfo.exp;
					param.rarity = info.baseData.rare;
					param.usageCount = info.baseData.bulletNum;
					param.comment = info.baseData.comment;
					// When supportData is null both ability arrays stay null, so callers must
					// check before reading them.
					if(info.supportData != null)
					{
						int count = info.supportData.Length;
						// Arrays are sized to supportData, so index i in both arrays refers to
						// supportData[i].
						param.abilityParams = new float[count];
						param.abilityDescs = new string[count];
						for(int i=0; i<count; i++)
						{
							// The ability value is computed from value and valueMax with the same
							// level and master maxLevel as the base stats.
							int abilityValue = Utility.CalculateCardParameterByLevel(level, baseInfo.maxLevel, info.supportData[i].value, info.supportData[i].valueMax);

							// The ability type decides how the computed value is scaled and how
							// many decimals appear in the text; a type not listed leaves that slot
							// at 0 with a null description.
							switch((ChrParam.AbilityParam.eAbilityType)info.supportData[i].type)
							{
								case ChrParam.AbilityParam.eAbilityType.NONE:
								case ChrParam.AbilityParam.eAbilityType.BUFF:
								case ChrParam.AbilityParam.eAbilityType.DEBUFF:
								case ChrParam.AbilityParam.eAbilityType.RECOVERY:
								case ChrParam.AbilityParam.eAbilityType.ATK:
								case ChrParam.AbilityParam.eAbilityType.SPATK:
									// Flat types keep the value as is and substitute it into the
									// entry's comment with format "0", so 15 becomes "15".
									param.abilityParams[i] = abilityValue;
									// The comment is used as a string.Format pattern with the
									// number as argument {0}; a null comment gives an empty
									// description.
									param.abilityDescs[i] = info.supportData[i].comment != null ? string.Format( info.supportData[i].comment, param.abilityParams[i].ToString( "0" ) ) : string.Empty;
									break;
								case ChrParam.AbilityParam.eAbilityType.BUFF_PER:
								case ChrParam.AbilityParam.eAbilityType.DEBUFF_PER:
									// Percentage types divide by 100 in float and show one
									// decimal: a computed 250 becomes 2.5 and is shown as "2.5".
									param.abilityParams[i] = (float)abilityValue / 100f;
									param.abilityDescs[i] = info.supportData[i].comment != null ? string.Format( info.supportData[i].comment, param.abilityParams[i].ToString( "0.0" ) ) : string.Empty;
									break;
								case ChrParam.AbilityParam.eAbilityType.BUFF_SP:
								case ChrParam.AbilityParam.eAbilityType.DEBUFF_SP:
									// The value scales the entry's time as a percentage: time 10
									// with value 150 gives 10 × 150 / 100 = 15, shown with format
									// "0".
									param.abilityParams[i] = info.supportData[i].time * abilityValue / 100;
									param.abilityDescs[i] = info.supportData[i].comment != null ? string.Format( info.supportData[i].comment, param.abilityParams[i].ToString( "0" ) ) : string.Empty;
									break;
							}
						}
					}
				}
			}
			break;
			case CardCategory.ORNAMENT:
			{
				CardOrnament mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardOrnament)) as CardOrnament;
				// Ornament rows only add text: abilityDescs copies each ornamentData comment
				// unformatted, and abilityParams stays null.
				CardOrnament.CardOrnamentInfo info = mstdata.GetOrnamentInfoFromID( cardId );
				if(info != null)
				{
					CardBase.baseCardDataInfo baseInfo = info.baseData;
					param.name = baseInfo.name;
					param.maxLevel = GetMaxLevelByAWakeCount( awakeCount );
					param.hp = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.hpMin, baseInfo.hpMax );
					param.atk = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.atkMin, baseInfo.atkMax );
					param.def = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.defMin, baseInfo.defMax );
					param.critical = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.criticalMin, baseInfo.criticalMax );
					param.coolTime = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.coolTimeNormalMin, baseInfo.coolTimeNormalMax );

					CardLevelUp.LevelUpInfo curtLvInfo = mstLevelData.GetLevelUpInfoFromLevel( level, info.baseData.rare );

					//最大数に到達している可能性があるので、その場合は現在と同じ処理を行う
					int levelUpNext = (param.maxLevel <= level) ? level : level + 1;
					CardLevelUp.LevelUpInfo nextLvInfo = mstLevelData.GetLevelUpInfoFromLevel( levelUpNext, info.baseData.rare );

					param.curtLvExp = curtLvInfo.exp;
					param.nextLvExp = nextLvInfo.exp;
					param.rarity = info.baseData.rare;
					param.usageCount = info.baseData.bulletNum;
					param.comment = info.baseData.comment;
					// A null ornamentData leaves abilityDescs null; a null comment in an entry
					// becomes an empty string.
					if(info.ornamentData != null)
					{
						int count = info.ornamentData.Length;
						param.abilityDescs = new string[count];
						for (int i = 0; i < count; i++)
						{
							param.abilityDescs[i] = info.ornamentData[i].comment != null ? info.ornamentData[i].comment : string.Empty;
						}
					}
				}
			}
			break;
			}

			return param;
		}

		public static CardParam GetCardParam( int category, int cardId, int level )
		{
			// Computes only the five stats for a level, with no awakening, experience or text; an
			// unknown category or missing row leaves all five at 0.
			CardParam param = new CardParam();
			

			switch( (CardCategory)category )
			{
			case CardCategory.EXATK:
			{
				CardExatk mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardExatk)) as CardExatk;
				CardExatk.CardExatkInfo info = mstdata.GetExAtkInfoFromID( cardId );
				if(info != null)
				{
					CardBase.baseCardDataInfo baseInfo = info.baseData;
					// Uses the same formula and master maxLevel as GetCardDetailParam, so both
					// give equal stats for the same card and level.
					param.hp = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.hpMin, baseInfo.hpMax );
					param.atk = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.atkMin, baseInfo.atkMax );
					param.def = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.defMin, baseInfo.defMax );
					param.critical = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.criticalMin, baseInfo.criticalMax );
					param.coolTime = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.coolTimeNormalMin, baseInfo.coolTimeNormalMax );
				}
			}
			break;
			case CardCategory.SPATK:
			{
				CardSpatk mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSpatk)) as CardSpatk;
				CardSpatk.CardSpatkInfo info = mstdata.GetSpAtkInfoFromID( cardId );
				if(info != null)
				{
					CardBase.baseCardDataInfo baseInfo = info.baseData;
					param.hp = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.hpMin, baseInfo.hpMax );
					param.atk = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.atkMin, baseInfo.atkMax );
					param.def = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.defMin, baseInfo.defMax );
					param.critical = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.criticalMin, baseInfo.criticalMax );
					param.coolTime = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.coolTimeNormalMin, baseInfo.coolTimeNormalMax );
				}
			}
			break;
			case CardCategory.SUPPORT:
			{
				CardSupport mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSupport)) as CardSupport;
				CardSupport.CardSupportInfo info = mstdata.GetSupportInfoFromID( cardId );
				if(info != null)
				{
					CardBase.baseCardDataInfo baseInfo = info.baseData;
					param.hp = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.hpMin, baseInfo.hpMax );
					param.atk = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.atkMin, baseInfo.atkMax );
					param.def = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.defMin, baseInfo.defMax );
					param.critical = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.criticalMin, baseInfo.criticalMax );
					param.coolTime = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.coolTimeNormalMin, baseInfo.coolTimeNormalMax );
				}
			}
			break;
			case CardCategory.ORNAMENT:
			{
				CardOrnament mstdata = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardOrnament)) as CardOrnament;
				CardOrnament.CardOrnamentInfo info = mstdata.GetOrnamentInfoFromID( cardId );
				if(info != null)
				{
					CardBase.baseCardDataInfo baseInfo = info.baseData;
					param.hp = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.hpMin, baseInfo.hpMax );
					param.atk = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.atkMin, baseInfo.atkMax );
					param.def = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.defMin, baseInfo.defMax );
					param.critical = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.criticalMin, baseInfo.criticalMax );
					param.coolTime = Utility.CalculateCardParameterByLevel( level, baseInfo.maxLevel, baseInfo.coolTimeNormalMin, baseInfo.coolTimeNormalMax );
				}
			}
			break;
			}

			return param;
		}

		/// <summary>
		/// カードパラメーター
		/// </summary>
		public class CardParam
		{
			/// <summary>
			/// Stats computed by level; all stay 0 when the master row cannot be found.
			/// </summary>
			public int hp;
			public int atk;
			public int def;
			public int critical;
			public int coolTime;
		}

		/// <summary>
		/// カード詳細用パラメーター
		/// </summary>
		public class CardDetailParam : CardParam
		{
			/// <summary>
			/// Identity fields are copied from the arguments even when the master lookup fails.
			/// </summary>
			public int level;
			public int cardId;
			public int awakeCnt;
			public int category;
			public string name;
			/// <summary>
			/// Awakening-based cap from GetMaxLevelByAWakeCount, which can differ from the master
			/// maxLevel used for the stats.
			/// </summary>
			public int maxLevel;
			public int usageCount;
			public int rarity;
			public int exp;
			/// <summary>
			/// Experience threshold of the current level for the card's rarity.
			/// </summary>
			public int curtLvExp;
			/// <summary>
			/// Threshold of the next level, or equal to curtLvExp once level has reached maxLevel.
			/// </summary>
			public int nextLvExp;

			/// <summary>
			/// Filled only for EXATK and SPATK cards from setCharaIds; otherwise null.
			/// </summary>
			public int[] equipCharIds;

			/// <summary>
			/// Set for support and ornament cards that have ability entries; null otherwise.
			/// </summary>
			public string[] abilityDescs;
			/// <summary>
			/// Set only for support cards, in step with abilityDescs.
			/// </summary>
			public float[] abilityParams;
			public string inEnemyStatus = string.Empty;
			public string outEnemyStatus = string.Empty;

			public string skillName = string.Empty;
			public string comment = string.Empty;
		}

		/// <summary>
		/// Linear cap of 50 plus 10 per awakening: 0 awakenings give 50, 3 give 80. The count is
		/// not clamped, so a negative value lowers the cap below 50.
		/// </summary>
		public static int GetMaxLevelByAWakeCount( int awakeCount )
		{
			return BASE_MAX_LEVEL + ( awakeCount * AWAKE_COUNT_UP_LEVEL );
		}

		/// <summary>
		/// 素材カードから得られる総経験値量を計算する
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
		public static int CalculateTotalMaterialExp( ref List<CardData> list )
		{
			// Sums the master materialExp of each card in the list. The list is only read, never
			// reassigned, even though it is passed by ref; a null or empty list gives 0.
			if (list == null || list.Count <= 0)
			{
				return 0;
			}
			int totalExp = 0;

			// The four tables are fetched once before the loop instead of once per card.
			CardExatk mstExatk = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardExatk)) as CardExatk;
			CardSpatk mstSpatk = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSpatk)) as CardSpatk;
			CardSupport mstSupport = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSupport)) as CardSupport;
			CardOrnament mstOrnament = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardOrnament)) as CardOrnament;

			// Null entries, unknown categories and ids with no master row add nothing; a card
			// listed twice is counted twice, so materials with 100 and 300 exp give 400.
			foreach(CardData data in list)
			{
				if (data == null)
				{
					continue;
				}
				switch((CardCategory)data.category)
				{
				case CardCategory.EXATK:
				{
					CardExatk.CardExatkInfo info = mstExatk.GetExAtkInfoFromID(data.cardId);
					if(info != null)
					{
						CardBase.baseCardDataInfo baseInfo = info.baseData;
						totalExp += baseInfo.materialExp;
					}
				}
				break;
				case CardCategory.SPATK:
				{
					CardSpatk.CardSpatkInfo info = mstSpatk.GetSpAtkInfoFromID(data.cardId);
					if(info != null)
					{
						CardBase.baseCardDataInfo baseInfo = info.baseData;
						totalExp += baseInfo.materialExp;
					}
				}
				break;
				case CardCategory.SUPPORT:
				{
					CardSupport.CardSupportInfo info = mstSupport.GetSupportInfoFromID(data.cardId);
					if(info != null)
					{
						CardBase.baseCardDataInfo baseInfo = info.baseData;
						totalExp += baseInfo.materialExp;
					}
				}
				break;
				case CardCategory.ORNAMENT:
				{
					CardOrnament.CardOrnamentInfo info = mstOrnament.GetOrnamentInfoFromID(data.cardId);
					if(info != null)
					{
						CardBase.baseCardDataInfo baseInfo = info.baseData;
						totalExp += baseInfo.materialExp;
					}
				}
				break;
				}
			}
			return totalExp;
		}

		/// <summary>
		/// 素材カードレアリティから得られる総レアリティ経験値量を計算する
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
		public static int CalculateTotalRarityPoint( ref List<CardData> list )
		{
			// Same loop as CalculateTotalMaterialExp but sums saleRarePoint; a null or empty list
			// gives 0.
			if (list == null || list.Count <= 0)
			{
				return 0;
			}
			
			int totalRarityPoint = 0;

			CardExatk mstExatk = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardExatk)) as CardExatk;
			CardSpatk mstSpatk = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSpatk)) as CardSpatk;
			CardSupport mstSupport = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSupport)) as CardSupport;
			CardOrnament mstOrnament = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardOrnament)) as CardOrnament;

			foreach(CardData data in list)
			{
				if (data == null)
				{
					continue;
				}
				switch ((CardCategory)data.category)
				{
				case CardCategory.EXATK:
				{
					CardExatk.CardExatkInfo info = mstExatk.GetExAtkInfoFromID(data.cardId);
					if(info != null)
					{
						CardBase.baseCardDataInfo baseInfo = info.baseData;
						totalRarityPoint += baseInfo.saleRarePoint;
					}
				}
				break;
				case CardCategory.SPATK:
				{
					CardSpatk.CardSpatkInfo info = mstSpatk.GetSpAtkInfoFromID(data.cardId);
					if(info != null)
					{
						CardBase.baseCardDataInfo baseInfo = info.baseData;
						totalRarityPoint += baseInfo.saleRarePoint;
					}
				}
				break;
				case CardCategory.SUPPORT:
				{
					CardSupport.CardSupportInfo info = mstSupport.GetSupportInfoFromID(data.cardId);
					if(info != null)
					{
						CardBase.baseCardDataInfo baseInfo = info.baseData;
						totalRarityPoint += baseInfo.saleRarePoint;
					}
				}
				break;
				case CardCategory.ORNAMENT:
				{
					CardOrnament.CardOrnamentInfo info = mstOrnament.GetOrnamentInfoFromID(data.cardId);
					if(info != null)
					{
						CardBase.baseCardDataInfo baseInfo = info.baseData;
						totalRarityPoint += baseInfo.saleRarePoint;
					}
				}
				break;
				}
			}
			return totalRarityPoint;
		}

		/// <summary>
		/// 素材の売却価格を合計した値を取得する
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
		public static int CalculateTotalSaleAmount( ref List<CardData> list )
		{
			// Same loop again, summing saleValue from each material's master row; a null or empty
			// list gives 0.
			if (list == null || list.Count <= 0)
			{
				return 0;
			}

			int totalAmount = 0;

			CardExatk mstExatk = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardExatk)) as CardExatk;
			CardSpatk mstSpatk = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSpatk)) as CardSpatk;
			CardSupport mstSupport = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSupport)) as CardSupport;
			CardOrnament mstOrnament = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardOrnament)) as CardOrnament;

			foreach( CardData data in list )
			{
				if (data == null)
				{
					continue;
				}

				switch( (CardCategory)data.category )
				{
				case CardCategory.EXATK:
				{
					CardExatk.CardExatkInfo info = mstExatk.GetExAtkInfoFromID( data.cardId );
					if( info != null )
					{
						CardBase.baseCardDataInfo baseInfo = info.baseData;
						totalAmount += baseInfo.saleValue;
					}
				}
				break;
				case CardCategory.SPATK:
				{
					CardSpatk.CardSpatkInfo info = mstSpatk.GetSpAtkInfoFromID( data.cardId );
					if( info != null )
					{
						CardBase.baseCardDataInfo baseInfo = info.baseData;
						totalAmount += baseInfo.saleValue;
					}
				}
				break;
				case CardCategory.SUPPORT:
				{
					CardSupport.CardSupportInfo info = mstSupport.GetSupportInfoFromID( data.cardId );
					if( info != null )
					{
						CardBase.baseCardDataInfo baseInfo = info.baseData;
						totalAmount += baseInfo.saleValue;
					}
				}
				break;
				case CardCategory.ORNAMENT:
				{
					CardOrnament.CardOrnamentInfo info = mstOrnament.GetOrnamentInfoFromID( data.cardId );
					if( info != null )
					{
						CardBase.baseCardDataInfo baseInfo = info.baseData;
						totalAmount += baseInfo.saleValue;
					}
				}
				break;
				}
			}

			return totalAmount;
		}

		/// <summary>
		/// 強化合成のコストを算出する
		/// </summary>
		/// <returns>料金</returns>
		public static int CalculateTotalCombineCost( CardData baseCard, int materialCount )
		{
			// A null base card costs 0.
			if (baseCard == null)
			{
				return 0;
			}
			//コスト計算式： (ベースカードレベル * 100 + ベースカードレベルの二乗 * 5) * 素材数
			int totalCost = ( baseCard.level * 100 + baseCard.level * baseCard.level * 5 ) * materialCount;
			return totalCost;
		}

		/// <summary>
		/// 選択カードに★3以上のカードが含まれているかどうかを調べる
		/// </summary>
		/// <returns><c>true</c>, if a card of rarity 3 or higher was selected, <c>false</c> otherwise.</returns>
		/// <param name="list">List.</param>
		public static bool IsSelectedHighRareCard( ref List<CardData> list )
		{
			// Returns true as soon as one card's master rarity is 3 or more; null entries, unknown
			// categories and missing rows are skipped, and a null or empty list gives false.
			if (list == null || list.Count <= 0)
			{
				return false;
			}

			// The threshold is fixed here; a card with rare exactly 3 already counts.
			int checkRare = 3; //チェックするレアリティ
			
			CardExatk mstExatk = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardExatk)) as CardExatk;
			CardSpatk mstSpatk = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSpatk)) as CardSpatk;
			CardSupport mstSupport = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardSupport)) as CardSupport;
			CardOrnament mstOrnament = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardOrnament)) as CardOrnament;

			foreach( CardData data in list )
			{
				if (data == null)
				{
					continue;
				}

				switch( (CardCategory)data.category )
				{
				case CardCategory.EXATK:
				{
					CardExatk.CardExatkInfo info = mstExatk.GetExAtkInfoFromID( data.cardId );
					if( info != null )
					{
						CardBase.baseCardDataInfo baseInfo = info.baseData;
						if(baseInfo.rare >= checkRare)
						{
							return true;
						}
					}
				}
				break;
				case CardCategory.SPATK:
				{
					CardSpatk.CardSpatkInfo info = mstSpatk.GetSpAtkInfoFromID( data.cardId );
					if( info != null )
					{
						CardBase.baseCardDataInfo baseInfo = info.baseData;
						if(baseInfo.rare >= checkRare)
						{
							return true;
						}
					}
				}
				break;
				case CardCategory.SUPPORT:
				{
					CardSupport.CardSupportInfo info = mstSupport.GetSupportInfoFromID( data.cardId );
					if( info != null )
					{
						CardBase.baseCardDataInfo baseInfo = info.baseData;
						if(baseInfo.rare >= checkRare)
						{
							return true;
						}
					}
				}
				break;
				case CardCategory.ORNAMENT:
				{
					CardOrnament.CardOrnamentInfo info = mstOrnament.GetOrnamentInfoFromID( data.cardId );
					if( info != null )
					{
						CardBase.baseCardDataInfo baseInfo = info.baseData;
						if(baseInfo.rare >= checkRare)
						{
							return true;
						}
					}
				}
				break;
				}
			}
			return false;
		}

		/// <summary>
		/// レベルアップ表に必要な経験値を生成
		/// </summary>
		/// <param name="rarity">レアリティ</param>
		/// <param name="level">レベル</param>
		/// <param name="addLevel">増減</param>
		public static Queue<LevelUpInfo> CreateLevelUpExpTable(int rarity, int level, int addLevel = 0, int maxLevel = 100)
		{
			// Builds one entry per level from level to level + addLevel, each holding that level's
			// exp threshold as minExp and the next level's as maxExp. Level 5 with addLevel 2
			// gives entries for 5, 6 and 7; a negative addLevel gives an empty queue.
			Queue<LevelUpInfo> table = new Queue<LevelUpInfo>();

			CardLevelUp mstLevelData = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardLevelUp)) as CardLevelUp;
			// Level and rarity below 1 are raised to 1 before any lookup.
			int checkLevel = Math.Max(1, level);
			int checkRarity = Math.Max(1, rarity);

			for (int i = 0; i < (addLevel+1); i++)
			{
				//最大レベルまできたか？
				if (checkLevel >= maxLevel)
				{
					// At the cap, one last entry is added with minExp equal to maxExp, since there
					// is no next level, and the loop ends. Level 48 with addLevel 5 and maxLevel
					// 50 gives three entries: 48, 49 and a flat 50.
					CardLevelUp.LevelUpInfo curtLvInfo = mstLevelData.GetLevelUpInfoFromLevel(checkLevel, checkRarity);

					LevelUpInfo addTableData = new LevelUpInfo();
					addTableData.level = checkLevel;
					addTableData.minExp = curtLvInfo.exp;
					addTableData.maxExp = curtLvInfo.exp;
					table.Enqueue(addTableData);

					break;
				}

				// The band for checkLevel runs from its own threshold to the next level's
				// threshold.
				CardLevelUp.LevelUpInfo levelUp1 = mstLevelData.GetLevelUpInfoFromLevel(checkLevel, checkRarity);
				CardLevelUp.LevelUpInfo levelUp2 = mstLevelData.GetLevelUpInfoFromLevel(checkLevel+1, checkRarity);

				LevelUpInfo info = new LevelUpInfo();
				info.level = checkLevel;
				info.minExp = levelUp1.exp;
				info.maxExp = levelUp2.exp;

				table.Enqueue(info);

				// Advancing here is what lets the cap check at the top of the loop stop the table
				// at maxLevel.
				checkLevel++;
			}
			return table;
		}

		/// <summary>
		/// ベースカードと指定素材群から同一の覚醒カテゴリーを持っているものの数を取得する
		/// </summary>
		/// <returns>The same awake category count.</returns>
		/// <param name="baseCard">Base card.</param>
		/// <param name="materials">Materials.</param>
		public static int GetSameAwakeCategoryCount(CardData baseCard, ref List<CardData> materials)
		{
			// Counts materials whose master awakeCategory equals the base card's. A null or empty
			// list gives 0 and null materials are skipped; baseCard is dereferenced for each
			// non-null material, so it must be non-null whenever such a material exists.
			if (materials == null || materials.Count <= 0)
			{
				return 0;
			}

			int count = 0;
			foreach(CardData data in materials)
			{
				if (data == null)
				{
					continue;
				}
				if(data.mstCardInfo.baseData.awakeCategory == baseCard.mstCardInfo.baseData.awakeCategory)
				{
					++count;
				}
			}
			return count;
		}

		/// <summary>
		/// ステータス文字に応じて文字を変換する
		/// </summary>
		/// <returns>変換された文字</returns>
		/// <param name="status">ステータス文字</param>
		public static string ConvertStatusCharacterMark( string status )
		{
			// Maps three exact, case-sensitive status codes to single-character marks; any other
			// text, including null, gives an empty string.
			if( "UKI" == status )
			{
				return "浮";
			}
			else if( "TATA" == status )
			{
				return "叩";
			}
			else if( "BUTT" == status )
			{
				return "吹";
			}

			return string.Empty;
		}

		/// <summary>
		/// デッキに装備されているカードIndexを取得する
		/// </summary>
		/// <returns>デッキ装備カードリスト.</returns>
		public static List<int> GetEquipedIndexList()
		{
			// Collects the card indexes equipped anywhere in the player's decks and support deck,
			// each listed once in order of first appearance; IsContainsInSlot compares these same
			// slot fields with CardData.index.
			List<int> list = new List<int>();

			List<DeckData> deckList = UserDataManager.Instance.GetData<UDDeckData>().GetDeckList();
			foreach(DeckData data in deckList)
			{
				if (data == null)
				{
					continue;
				}
			
				// A deck's main character slot is read only when mainId is positive.
				if (data.mainId > 0)
				{
					// The slot is found by deck and character id and is used only when both its
					// deckId and charaId are positive.
					SlotData slotData = UserDataManager.Instance.GetData<UDCharacterData>().GetSlotDataNew(data.deckId, data.mainId);
					if (slotData != null && slotData.deckId > 0 && slotData.charaId > 0)
					{
						// Ids of 0 or less mean an empty slot; FindIndex keeps the list free of
						// duplicates with a linear search before each add.
						if (slotData.spatkId1 > 0 && list.FindIndex((id)=>{ return id == slotData.spatkId1; }) < 0)
						{
							list.Add(slotData.spatkId1);
						}
						if (slotData.spatkId2 > 0 && list.FindIndex((id) => { return id == slotData.spatkId2; }) < 0)
						{
							list.Add(slotData.spatkId2);
						}
						if (slotData.spatkId3 > 0 && list.FindIndex((id) => { return id == slotData.spatkId3; }) < 0)
						{
							list.Add(slotData.spatkId3);
						}
						if (slotData.exatkId > 0 && list.FindIndex((id) => { return id == slotData.exatkId; }) < 0)
						{
							list.Add(slotData.exatkId);
						}
					}
				}

				// The sub character slot is handled exactly like the main one.
				if (data.subId > 0)
				{
					SlotData slotData = UserDataManager.Instance.GetData<UDCharacterData>().GetSlotDataNew(data.deckId, data.subId);
					if (slotData != null && slotData.deckId > 0 && slotData.charaId > 0)
					{
						if (slotData.spatkId1 > 0 && list.FindIndex((id) => { return id == slotData.spatkId1; }) < 0)
						{
							list.Add(slotData.spatkId1);
						}
						if (slotData.spatkId2 > 0 && list.FindIndex((id) => { return id == slotData.spatkId2; }) < 0)
						{
							list.Add(slotData.spatkId2);
						}
						if (slotData.spatkId3 > 0 && list.FindIndex((id) => { return id == slotData.spatkId3; }) < 0)
						{
							list.Add(slotData.spatkId3);
						}
						if (slotData.exatkId > 0 && list.FindIndex((id) => { return id == slotData.exatkId; }) < 0)
						{
							list.Add(slotData.exatkId);
						}
					}
				}
				
				// Auxiliary ability and ornament entries are read without a null check, so each
				// deck must carry non-null lists.
				foreach(DeckData.AbilityList ability in data.auxiliaryAbilityList)
				{
					if (ability.cardId > 0 && list.FindIndex((id) => { return id == ability.cardId; }) < 0)
					{
						list.Add(ability.cardId);
					}
				}

				foreach(DeckData.OrnamentList ornament in data.auxiliaryOrnamentList)
				{
					if (ornament.cardId > 0 && list.FindIndex((id) => { return id == ornament.cardId; }) < 0)
					{
						list.Add(ornament.cardId);
					}
				}

				// The deck's two support card ids are added under the same positive and
				// not-yet-present rules.
				if(data.supportCardId1 > 0 && list.FindIndex((id) => { return id == data.supportCardId1; }) < 0)
				{
					list.Add(data.supportCardId1);
				}

				if(data.supportCardId2 > 0 && list.FindIndex((id) => { return id == data.supportCardId2; }) < 0)
				{
					list.Add(data.supportCardId2);
				}
			}

			// The separate support deck is merged into the same list, so a card used both in a
			// deck and here appears once.
			List<SupportDeckSlot> supportList = UserDataManager.Instance.GetData<UDSupportDeckData>().GetSupportDeck();
			foreach(SupportDeckSlot slotData in supportList)
			{
				if (slotData.cardId > 0 && list.FindIndex((id) => { return id == slotData.cardId;} ) < 0)
				{
					list.Add(slotData.cardId);
				}
			}

			return list;
		}
		
		public static List<CardData> GetCombineBaseCardList()
		{
			// Mask 7 sets bits 1, 2 and 4, so SPATK, EXATK and support cards are included and
			// ornaments are left out; the result is copied into a new list.
			List<CardData> tempList = GetCardListAll(7u);

			List<CardData> list = new List<CardData>();
			foreach(CardData data in tempList)
			{
				list.Add(data);
			}
			return list;
		}

		public static List<CardData> GetEvolutionableCardList()
		{
			// Starts from every card kind, using the default all-bits mask, and keeps only cards
			// whose cardId has a row in the CardEvolution table.
			List<CardData> tempList = CardParamUtil.GetCardListAll();

			//進化が可能なカードリストに絞る
			CardEvolution mstCardEvol = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(CardEvolution)) as CardEvolution;
			List<CardData> canCombineList = new List<CardData>();

			foreach(CardData data in tempList)
			{
				CardEvolution.EvolutionInfo combinableInfo = mstCardEvol.GetEvolutionlInfoFromID(data.cardId);
				if (combinableInfo != null)
				{
					canCombineList.Add(data);
				}
			}

			return canCombineList;
		}

		/// <summary>
		/// Each bit of dataf, tested with Utility.tstFLAG, adds one owned-card list: 1 SPATK, 2
		/// EXATK, 4 support, 8 ornament. The default uint.MaxValue includes all four, and the
		/// result keeps that order.
		/// </summary>
		public static List<CardData> GetCardListAll(uint dataf = uint.MaxValue)
		{
			List<CardData> list = new List<CardData>();

			if(Utility.tstFLAG(dataf, 1u))
			{
				List<CardData> tempList = UserDataManager.Instance.GetData<UDCardData>().GetSpAtkCardList();
				list.AddRange(tempList);
			}

			if (Utility.tstFLAG(dataf, 2u))
			{
				List<CardData> tempList = UserDataManager.Instance.GetData<UDCardData>().GetExAtkCardList();
				list.AddRange(tempList);
			}
			
			if (Utility.tstFLAG(dataf, 4u))
			{
				List<CardData> tempList = UserDataManager.Instance.GetData<UDCardData>().GetSupportCardList();
				list.AddRange(tempList);
			}
			
			if (Utility.tstFLAG(dataf, 8u))
			{
				List<CardData> tempList = UserDataManager.Instance.GetData<UDCardData>().GetOrnamentCardList();
				list.AddRange(tempList);
			}

			return list;
		}

		/// <summary>
		/// 指定したカードたちの中にスロット（デッキ）に装備されているカードがあるかを調べる
		/// </summary>
		/// <returns><c>true</c>, if contains in slot was found, <c>false</c> otherwise.</returns>
		/// <param name="cardList">Card list.</param>
		public static bool IsContainsInSlot( List<CardData> cardList )
		{
			// A null list gives false; the cards' index values are gathered and checked by the
			// index-list overload, and a null element in the list throws.
			if(cardList == null)
			{
				return false;
			}

			List<int> indexList = new List<int>();
			foreach(CardData data in cardList)
			{
				indexList.Add(data.index);
			}

			return IsContainsInSlot(indexList);
		}

		/// <summary>
		/// 指定したカードindexリストのなかにスロット（デッキ）に装備されているカードがあるかを調べる
		/// </summary>
		/// <returns><c>true</c> if this instance is contains in slot; otherwise, <c>false</c>.</returns>
		/// <param name="indexList">Index list.</param>
		public static bool IsContainsInSlot( List<int> indexList )
		{
			// Checks each index against the three SPATK ids and the EXATK id of every active slot,
			// skipping slots with deckId or charaId 0, and returns true on the first match. Unlike
			// GetEquipedIndexList it ignores support cards, auxiliary lists and the support deck.
			// An index of 0 matches any active slot with a zero id field.
			if (indexList == null)
			{
				return false;
			}
			
			List<SlotData> slotList = UserDataManager.Instance.GetData<UDCharacterData>().GetSlotList();

			foreach (int index in indexList)
			{
				foreach(SlotData slotData in slotList)
				{
					if (slotData == null || slotData.deckId == 0 || slotData.charaId == 0)
					{
						continue;
					}
					if (slotData.spatkId1 == index)
					{
						return true;
					}
					if (slotData.spatkId2 == index )
					{
						return true;
					}
					if (slotData.spatkId3 == index)
					{
						return true;
					}
					if (slotData.exatkId == index)
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
