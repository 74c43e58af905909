/*
 * Shared record shapes for card master data. CardInfoBase is a MasterDataRecord whose PrimaryKey
 * is its own cardId field, and it carries the common card fields in baseData. CardExatk and
 * CardOrnament derive their record types from it. While building their lookup tables, they copy
 * baseData.cardId into cardId, so cardId holds a real value only after that step has run.
 */
using System;
using Zenlavan.WebAPI.Response;


namespace App.MasterData
{
    /// <summary>
    /// マスターデータ保存クラス(カード情報)
    /// </summary>
    [Serializable]
    public class CardBase
    {
        /// <summary>
        /// カード情報
        /// </summary>
        [Serializable]
        public class CardInfoBase : MasterDataRecord
        {
            /// <summary>
            /// Common card fields for every record type derived from this class; its cardId is the
            /// value that gets copied into the outer cardId field.
            /// </summary>
            public baseCardDataInfo baseData;

            /// <summary>
            /// Stays at its default 0 until the table-building step copies baseData.cardId into it;
            /// GetExAtkInfoFromID and GetOrnamentInfoFromID match on this field, not on
            /// baseData.cardId.
            /// </summary>
            public int cardId;               //☆0入手時のカードマスターのID

            /// <summary>
            /// Reports cardId as the record's key, so two records with the same cardId share one
            /// key.
            /// </summary>
            public override object PrimaryKey
            {
                get
                {
                    return cardId;
                }
            }
        }


        /// <summary>
        /// 割当共通の基礎データ
        /// </summary>
        [Serializable]
        public class baseCardDataInfo
        {
            public int category;               //割当区分
            public int cardId;               //☆0入手時のカードマスターのID
            public int rare;                 //レアリティ
            public int subRare;              //段階レアリティ
            public string name;              //カード名
            public string comment;           //カードの説明文
            public string assetBundle;       //アセットバンドル
            public string eftAssetBundle;    //エフェクトアセットバンドル
            public string iconId;            //アイコンアセットID
            public string buffId;            //サポート時発動するバフ

            public int awakeCategory;        //覚醒時使用カード種別
            public int maxAwake;             //限界覚醒段階
            public int maxLevel;             //限界レベル
            public int isEvolution;          //カード進化が可能か(1:可能 0:不可)
            public int saleValue;            //売り値
            public int saleRarePoint;        //売り値(レアポイント)
            public int materialExp;          //素材になる時の経験値

            public int libraryId;            //図鑑に適応するカードID
            public int unlockCharaId;        //図鑑に表示するキャラクタを解放するキャラクタID

            public int defaultLock;         //初期ロック状態(1:ON, 0:OFF)

            //＞ パラメータがすべて0の場合、プレイヤーキャラは未解禁、
            // 支援者なしを指す仕様

            //最小
            public int hpMin;
            public int atkMin;
            public int defMin;
            public int movMin;
            /// <summary>
            /// bulletNum sits among the minimum values but has no Max counterpart, unlike the other
            /// stats in this group.
            /// </summary>
            public int bulletNum;
            public int criticalMin;
            public int coolTimeNormalMin;
            public int coolTimeReleaseMin;

            //最大
            public int hpMax;
            public int atkMax;
            public int defMax;
            public int movMax;
            public int criticalMax;
            public int coolTimeNormalMax;
            public int coolTimeReleaseMax;
        }

    }
}
