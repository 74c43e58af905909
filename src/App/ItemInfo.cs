namespace App
{
	/// <summary>
	/// アイテム情報.
	/// </summary>
	public class ItemInfo
	{
		/// <summary>
		/// カテゴリーID.
		/// </summary>
		public enum eCategory
		{
			CARD_SPATK 		= 1,
			CARD_EXATK 		= 2,
			CARD_SUPPORT 	= 3,
			CARD_ORNAMENT 	= 4,
			ETC 			= 5,
			FREE_POINT 		= 6,
			ITEM 			= 7,
			FRIEND_POINT 	= 8,
			MONEY 			= 9,
			MATERIAL 		= 10,
			RARE_POINT 		= 11,
		};

		/// <summary>
		/// カテゴリー.
		/// </summary>
		public int category;
		/// <summary>
		/// アイテムID.
		/// </summary>
		public int itemId;
		/// <summary>
		/// 所持数.
		/// </summary>
		public int count;

		public ItemInfo(){}


		/// <summary>
		/// ItemData.
		/// </summary>
		public ItemInfo( int in_category, int in_itemId, int in_count )
		{
			category	= in_category;
			itemId		= in_itemId;
			count		= in_count;
		}
	}
}
