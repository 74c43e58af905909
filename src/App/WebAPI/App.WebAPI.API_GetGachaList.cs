/*
 * Fetches the gachas that can be drawn from "GetExecGachaList", sending only the common
 * parameters, and returns them as GachaInfo records. GachaInfo turns the server's costType number
 * into eCostType and from that picks the cost icon, the display name and how much of that cost the
 * player holds. The held amounts are read from the UserDataManager player data and the icons from
 * the SpriteManager item icon list.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;
using UnityEngine;

namespace App.WebAPI
{
public class API_GetGachaList : API_Base<API_GetGachaList.ResultData>
{
	public API_GetGachaList( System.Action<string, int, ResultData> cbComplete
							, System.Func<string, int, EnhancedEnumerator> cbError )
	{
		this.OnComplete = cbComplete;
		this.OnError = cbError;
	}

	public override string APIName { get { return "GetExecGachaList"; } }

	protected override void setRequestParam( APIRequest request )
	{
		base.setRequestParam( request );
	}

    /// <summary>
    /// These enum values are not the server codes: getCostType maps server code 20 to Item, whose
    /// enum value is 4.
    /// </summary>
    public enum eCostType : int
    {
        FriendPoint = 0,
        PayingPoint = 1,
        EventPoint = 2,
        RRKPoint = 3,
        Item = 4,
    }

	public class GachaInfo
	{
        public string index;
		public int gachaId;
		public string name;
		public int groupId;
		public int costType;
		public int cost;
		public int itemId;
		public int dischargeNumber;
		public int baseAssetId;
        /// <summary>
        /// Space id appended to the final URL.
        /// </summary>
        public string webviewSpaceId;	// 最終的なURLに付加するspaceid
		public DateTimePHP startDate;
		public DateTimePHP endDate;
		public int type;
		public int freeDischargeNumber;
		public int step;
		public int stepGachaId;
		public string layoutType;
		public string description;
		public string spExpirationTime;
		public int roundLimitNum;

        /// <summary>一回切りのガシャかどうか</summary>
        public bool isOnceGasha()
        {
            // True only when dischargeNumber is exactly 1.
            return ( dischargeNumber == 1 ) ? true : false;
        }
        
        /// <summary>図鑑ステップガシャかどうか</summary>
        public bool isStepGasha()
        {
            // True only when type is exactly 1.
            return ( type == 1 ) ? true : false;
        }

        public eCostType getCostType()
        {
            // Server code 20 gives Item; any code not listed, including 4, falls through to
            // FriendPoint.
            switch( costType )
            {
                case 0:    return eCostType.FriendPoint;
                case 1:    return eCostType.PayingPoint;
                case 2:    return eCostType.EventPoint;
                case 3:    return eCostType.RRKPoint;
                case 20:   return eCostType.Item;
            }
            return eCostType.FriendPoint;
        }

        public Sprite getCostIcon( bool aMini = true )
        {
            // With no item icon list loaded, the result is null for every cost type.
            UISpriteList l_itemIcons = SingletonGO<SpriteManager>.Instance.GetData( SpriteManager.SPRITE_TYPE.ICON_ITEM );

            if ( l_itemIcons != null )
            {
                switch( getCostType() )
                {
                    case eCostType.FriendPoint: return l_itemIcons.Get( "UI_Cmn_Item_FriendPt" );
                    case eCostType.PayingPoint: return l_itemIcons.Get( "UI_Cmn_Item_Kakin" );
                    case eCostType.RRKPoint:    return l_itemIcons.Get( "UI_Cmn_Item_RarePt" );
                    // Item and EventPoint have no icon here and return null.
                    case eCostType.Item:        return null;
                }
            }
            return null;
        }

        public string getCostName()
        {
            switch( getCostType() )
            {
                case eCostType.FriendPoint: return Scene.Present.GetUnconfirmedText( "UT_CATEGORY_FRIENDPOINT" );
                case eCostType.PayingPoint: return Scene.Present.GetUnconfirmedText( "UT_CATEGORY_PAIDPOINT" );
                case eCostType.RRKPoint:    return Scene.Present.GetUnconfirmedText( "UT_CATEGORY_RRKPOINT" );
                // Item and event costs have no localized name, so a raw label is built, for
                // example itemId 7 gives "アイテム:7".
                case eCostType.Item: return "アイテム:" + itemId;
                case eCostType.EventPoint: return "イベント: GachaId[" + gachaId + "]";
            }
            return "Error";
        }

        public int getHaveCost()
        {
            switch ( getCostType() )
            {
                // Each call reads the player's current balance from UserDataManager.
                case eCostType.FriendPoint: return SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.friendPoint;
                case eCostType.PayingPoint: return SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.getTotalPoint();
                case eCostType.RRKPoint: return SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.rrkPoint;
                // Event points and items always report 0 held.
                case eCostType.EventPoint: return 0;
                case eCostType.Item: return 0;
            }
            return 0;
        }
	}

	[Serializable]
	public class ResultData
	{
		/// <summary>
		/// The list of drawable gachas.
		/// </summary>
		public GachaInfo[] dataList;
	}
}}
