/// <summary>
/// スキルカード一覧コントロールクラス
/// </summary>
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Zenlavan;
using App;
using App.WebAPI;
using App.MasterData;

namespace App
{
    public static class SkillCardListUtils
    {
        /// <summary>
        /// CardData here is the method's own type parameter, not the CardData class, so this works
        /// on a List of any element type, and the empty case yields default, which is zero rather
        /// than null for value types. Each call removes element 0, so repeated calls walk the list
        /// front to back and each call shifts the remaining items down by one.
        /// </summary>
        public static CardData First<CardData>(this List<CardData> self)
        {
            // ※ 注意：リストの要素の個数が 0 個だと、戻り値として null が返されます。
            if (self.Count <= 0) return default(CardData);

            // 取り出す要素を cardData で保持しておきます。
            var cardData = self[0];

            // そして、取り出したときに、その要素をリストから削除します。
            self.RemoveAt(0);

            // return 文で 取り出した 単数の要素 を戻り値に渡します。
            return cardData;
        }

        // おすすめカードの表示順位を決める
        public static int RecommendOrder(CardData a, CardData b)
        {
            // Cards of different categories are ordered by category first. Within one category
            // only categories 1 and 2 are ordered; any other category gives 0 against its own
            // kind.
            if (a.category != b.category)
            {
                return a.category.CompareTo(b.category);
            }

            // Both cards' master records are looked up on every comparison, so sorting n cards
            // does these lookups O(n log n) times.
            if (a.category == 1)
            {
                CardSpatk.CardSpatkInfo aInfo = Singleton<MasterDataManager>.GetInstance(true).GetAccessObject<CardSpatk>(null).GetSpAtkInfoFromIDNew(a.cardId);
                CardSpatk.CardSpatkInfo bInfo = Singleton<MasterDataManager>.GetInstance(true).GetAccessObject<CardSpatk>(null).GetSpAtkInfoFromIDNew(b.cardId);

                if (bInfo.baseData.rare - aInfo.baseData.rare != 0)
                {
                    return bInfo.baseData.rare - aInfo.baseData.rare;
                }
                else if (bInfo.baseData.subRare - aInfo.baseData.subRare != 0)
                {
                    return bInfo.baseData.subRare - aInfo.baseData.subRare;
                }
                else if (b.level - a.level != 0)
                {
                    // Same rarity and subRare: the higher-level card comes first.
                    return b.level - a.level;
                }
                else if (a.cardId - b.cardId != 0)
                {
                    // The order switches to ascending here: a lower cardId sorts first.
                    return a.cardId - b.cardId;
                }
                else
                {
                    // Two copies of the same card have equal cardId, so the user-data index
                    // settles the tie and the order comes out fixed.
                    return a.index - b.index;
                }
            }
            else if (a.category == 2)
            {
                // Category 2 uses the same tie-break chain as category 1, but reads rarity from
                // the CardExatk master table instead of CardSpatk.
                CardExatk.CardExatkInfo aInfo = Singleton<MasterDataManager>.GetInstance(true).GetAccessObject<CardExatk>(null).GetExAtkInfoFromIDNew(a.cardId);
                CardExatk.CardExatkInfo bInfo = Singleton<MasterDataManager>.GetInstance(true).GetAccessObject<CardExatk>(null).GetExAtkInfoFromIDNew(b.cardId);

                if (bInfo.baseData.rare - aInfo.baseData.rare != 0)
                {
                    return bInfo.baseData.rare - aInfo.baseData.rare;
                }
                else if (bInfo.baseData.subRare - aInfo.baseData.subRare != 0)
                {
                    return bInfo.baseData.subRare - aInfo.baseData.subRare;
                }
                else if (b.level - a.level != 0)
                {
                    return b.level - a.level;
                }
                else if (a.cardId - b.cardId != 0)
                {
                    return a.cardId - b.cardId;
                }
                else
                {
                    return a.index - b.index;
                }
            }

            return (0);
        }

        /// <summary>
        /// おすすめサポートアビリティを探す（全状態の数が多いもの）
        /// </summary>
        /// <param name="list"></param>
        /// <param name="outState"></param>
        /// <returns></returns>
        public static List<CardData> FindAllStateMatch(ref List<CardData> list, ChrDefine.eKENGEKI_STATUS outState)
        {
            // A new list is returned and the input list is left unchanged, even though it is
            // passed by ref.
            var newList = new List<CardData>();

            foreach (var cardData in list)
            {
                if (cardData.category == 1)
                {
                    CardSpatk.CardSpatkInfo info = Singleton<MasterDataManager>.GetInstance(true).GetAccessObject<CardSpatk>(null).GetSpAtkInfoFromIDNew(cardData.cardId);

                    // FindIndex returns -1 when no entry matches, so >= 0 means outState appears
                    // somewhere in the card's inState array. Cards whose category is neither 1 nor
                    // 2 are never included.
                    if (Array.FindIndex(info.skillData.inState, (ChrDefine.eKENGEKI_STATUS state) => { return (state == outState); }) >= 0)
                    {
                        newList.Add(cardData);
                    }
                }
                else if (cardData.category == 2)
                {
                    CardExatk.CardExatkInfo info = Singleton<MasterDataManager>.GetInstance(true).GetAccessObject<CardExatk>(null).GetExAtkInfoFromIDNew(cardData.cardId);

                    if (Array.FindIndex(info.skillData.inState, (ChrDefine.eKENGEKI_STATUS state) => { return (state == outState); }) >= 0)
                    {
                        newList.Add(cardData);
                    }
                }
            }

            return newList;
        }
    }
}
