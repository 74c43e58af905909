namespace App.Scene
{
    using Zenlavan;
    using App.WebAPI;
    /// <summary>
    /// カード図鑑フィルタ
    /// </summary>
    public class ArchiveCardFilter : Singleton<ArchiveCardFilter>
    {
        /***************************************************************************
         公開定数定義
        ***************************************************************************/
        /// <summary>
        /// ソートタイプ
        /// </summary>
        public enum eSortType
        {
            /// <summary>
            /// The declaration order sets the enum values, so ID is the default for sortType.
            /// </summary>
            ID,         // id順
            RARITY,     // レアリティ順
        }

        /// <summary>
        /// ソートオーダー
        /// </summary>
        public enum eSortOrder
        {
            /// <summary>
            /// ASCENDING comes first, so it is the default for sortOrder.
            /// </summary>
            ASCENDING,  // 昇順
            DESCENDING, // 降順
        }
        /***************************************************************************
           データ
        ***************************************************************************/
        /// <summary>
        /// ソートタイプ
        /// </summary>
        public eSortType sortType;

        /// <summary>
        /// ソート順
        /// </summary>
        public eSortOrder sortOrder;

        /// <summary>
        /// カードカテゴリ
        /// </summary>
        public CardCategory cardCategory = CardCategory.SPATK;
    }
}
