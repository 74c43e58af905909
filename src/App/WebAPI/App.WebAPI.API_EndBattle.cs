/*
 * Defines the reward, growth and drop records returned at the end of a quest, and the "EndQuest"
 * call that reports a finished battle. SendEndQuestInfo collects the battle figures;
 * setRequestParam joins its id lists with "*" and runs most values through StringEncryption.encode
 * keyed by parameter name, while the flags go out as plain "true"/"false". ResultCardData turns a
 * CardData, DorpItem or Reward into a card record, so drops and rewards can be shown in the same
 * form as owned cards.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
public class Reward {
	
	public int category;
	public int itemId;
	public int count;

	/// <summary>
	/// True for categories 1 to 4, the CARD_* values of eCategory; values at or below 0 also return
	/// true.
	/// </summary>
	public bool IsCardCategory() {
		// For example category 3 (CARD_SUPPORT) gives true and category 8 (MONEY) gives false.
		return (category<=4);
	}

	public enum eCategory : int {
		CARD_SPATK = 1,
		CARD_EXATK = 2,
		CARD_SUPPORT = 3,
		CARD_ORNAMENT = 4,
		FREE_POINT = 5,
		ITEM = 6,
		FRIEND_POINT = 7,
		MONEY = 8,
		MATERIAL = 9,
		RARE_POINT = 10	// 真励ポイント
	}

	public enum eRewardType {
		RANK = 0,
		REPEAT,
		EVENT
	}
}

/// <summary>
/// Per-card growth after the battle, with added and total level and exp.
/// </summary>
public class GrowthData {

	public int charaId;
	public int deckId;
	public int slotId;
	public int index;
	public string type;
	public int addLevel;
	public int totalLevel;
	public int addExp;
	public int totalExp;
	public int nextExp;
}

public class DorpItem {
	public int type;
	public int category;
	public int itemId;
	public int count;

	/// <summary>
	/// Same rule as Reward.IsCardCategory: category 4 or below counts as a card.
	/// </summary>
	public bool IsCardCategory() {
		return (category<=4);
	}
}

[Serializable]
public class ResultCardData : CardData {

	public ResultCardData() {
	}

	public ResultCardData( CardData data ) {
		
		// A null source leaves every field at its default value.
		if ( data == null ) {
			return;
		}
		index		= data.index;
		category	= data.category;
		cardId		= data.cardId;
		level		= data.level;
		exp			= data.exp;
		awakeCnt	= data.awakeCnt;
		locked		= data.locked;
	}

	/// <summary>
	/// Builds a fresh card record from a drop: itemId becomes cardId, at level 1 with no exp,
	/// awakening or lock.
	/// </summary>
	public ResultCardData( DorpItem item ) {
		
		if ( item == null ) {
			return;
		}
		index		= 0;
		category	= item.category;
		cardId		= item.itemId;
		level		= 1;
		exp			= 0;
		awakeCnt	= 0;
		locked		= 0;
	}

	/// <summary>
	/// Same mapping as the DorpItem constructor, applied to a reward.
	/// </summary>
	public ResultCardData( Reward reward ) {
		
		if ( reward == null ) {
			return;
		}
		index		= 0;
		category	= reward.category;
		cardId		= reward.itemId;
		level		= 1;
		exp			= 0;
		awakeCnt	= 0;
		locked		= 0;
	}
}

public class API_EndBattle : API_Base<API_EndBattle.ResultData>
{
	/// <summary>
	/// Numeric result codes for this API, named only by position.
	/// </summary>
	public struct ERR
	{
		public const int _ERR00 = 140005;
		public const int _ERR01 = 140007;
		public const int _ERR02 = 140019;
		public const int _ERR03 = 140020;
		public const int _ERR04 = 140021;
		public const int _ERR05 = 140022;
		public const int _ERR06 = 140023;
	}

	//-----------------------------------------
	// 引数用リストクラスを作る
	private SendEndQuestInfo mSendEndQuestInfo;

	public class SendEndQuestInfo
	{
		public int score;
		public System.Collections.Generic.List<int> ZakoKnockList = new System.Collections.Generic.List<int>();
		public System.Collections.Generic.List<int> RareKnockList = new System.Collections.Generic.List<int>();
		public int max_combo;
		public int max_kengeki;
		public int total_max_damage;
		public int total_damage;
		/// <summary>
		/// Starts as true.
		/// </summary>
		public bool is_no_damage = true;
		public bool is_continue;
		public bool is_death;
		public int clear_time;
		public bool is_finish;
		/// <summary>
		/// Dropped ids, sent as "drop_list".
		/// </summary>
		public System.Collections.Generic.List<int> DropLlist = new System.Collections.Generic.List<int>();
		public int ignore_svc;
    public int ResultMoney;
	}
	//-----------------------------------------




	public API_EndBattle()
	{
	}
	
	public API_EndBattle( SendEndQuestInfo sendEndQuestInfo
						, System.Action<string, int, ResultData> cbComplete
						, System.Func<string, int, EnhancedEnumerator> cbError )
	{
		this.mSendEndQuestInfo = sendEndQuestInfo;
		this.OnComplete = cbComplete;
		this.OnError = cbError;
	}
	
	public override string APIName { get { return "EndQuest"; } }

	protected override void setRequestParam( APIRequest request )
	{
		base.setRequestParam( request );

		// With no info set, only the common parameters from API_Base are sent.
		if ( mSendEndQuestInfo == null )
		{
			return;
		}

        // Each list defaults to an empty string, which is what gets encoded when the list is null
        // or empty.
        string sZakoKnockList = string.Empty;
        string sRareKnockList = string.Empty;
        string sDropLlist = string.Empty;

		if ( ( mSendEndQuestInfo.ZakoKnockList != null ) && ( mSendEndQuestInfo.ZakoKnockList.Count > 0 ) )
		{
            // For example [3, 3, 7] becomes "3*3*7".
            sZakoKnockList = string.Join( "*", System.Array.ConvertAll( mSendEndQuestInfo.ZakoKnockList.ToArray(), s => s.ToString() ) );
		}

		if ( ( mSendEndQuestInfo.RareKnockList != null ) && ( mSendEndQuestInfo.RareKnockList.Count > 0 ) )
		{
            sRareKnockList = string.Join( "*", System.Array.ConvertAll( mSendEndQuestInfo.RareKnockList.ToArray(), s => s.ToString() ) );
		}

		if ( ( mSendEndQuestInfo.DropLlist != null ) && ( mSendEndQuestInfo.DropLlist.Count > 0 ) )
		{
			sDropLlist = string.Join( "*", System.Array.ConvertAll( mSendEndQuestInfo.DropLlist.ToArray(), s => s.ToString() ) );
		}

		// Each value is encoded with its parameter name as the first argument, for example score
		// 1200 goes in as encode("score", "1200").
		request.SetParam( "score"			, StringEncryption.encode( "score", mSendEndQuestInfo.score.ToString() ) );
		request.SetParam( "zako_knock_list"	, StringEncryption.encode( "zako_knock_list", sZakoKnockList ) );
		request.SetParam( "rare_knock_list"	, StringEncryption.encode( "rare_knock_list", sRareKnockList ) );
		request.SetParam( "max_combo"		, StringEncryption.encode( "max_kengeki", mSendEndQuestInfo.max_kengeki.ToString() ) );
		request.SetParam( "total_max_damage", StringEncryption.encode( "total_max_damage", mSendEndQuestInfo.total_max_damage.ToString() ) );
        request.SetParam( "total_damage"    , StringEncryption.encode( "total_damage", mSendEndQuestInfo.total_damage.ToString() ) );
		// The flags are sent as plain "true"/"false" strings, without encoding.
		request.SetParam( "is_continue"		, ( mSendEndQuestInfo.is_continue ? "true" : "false" ) );
		request.SetParam( "is_death"		, ( mSendEndQuestInfo.is_death ? "true" : "false" ) );
		request.SetParam( "is_no_damage"	, ( mSendEndQuestInfo.is_no_damage ? "true" : "false" ) );
		request.SetParam( "clear_time"		, StringEncryption.encode( "clear_time", mSendEndQuestInfo.clear_time.ToString() ) );
		request.SetParam( "is_finish"		, ( mSendEndQuestInfo.is_finish ? "true" : "false" ) );
		request.SetParam( "drop_list"		, StringEncryption.encode( "drop_list", sDropLlist ) );
		// ResultMoney goes out under the "money" key.
		request.SetParam( "money"		    , StringEncryption.encode( "money", mSendEndQuestInfo.ResultMoney.ToString() ) );
		// ignore_svc is passed as an int, without encoding.
		request.SetParam( "ignore_svc"		, mSendEndQuestInfo.ignore_svc );
	}

	[Serializable]
	public class ResultData
	{

		public string rank;
		/// <summary>
		/// Ranking rewards; repeatReward is a single record, while the rank and event rewards are
		/// arrays.
		/// </summary>
		public Reward[] rankReward;
		public Reward repeatReward;
		public Reward[] eventReward;
		public GrowthData[] growthCardList;
		public DorpItem[] dropList;
		public int rewardMoney;
		public int[] unlockCharaIds;
	}
}}
