/*
 * Holds the user's cards in four lists split by category value 1 to 4. AccessSerializer queues a
 * full-list request on the caller's serializer, and its callback rebuilds all four lists and
 * passes flag 4 to ClrNeedUpdateF. UpdateCardDataFromID instead returns its own serializer that
 * fetches one card, then replaces it in its category list and re-sorts that list by cardId. Every
 * lookup matches on the card's index field, and an index of 0 yields a new empty CardData instead
 * of a search.
 */
using System.Collections.Generic;
using System.Linq;
using Zenlavan;
using App.WebAPI;

namespace App
{
    public class UDCardData : IUserDataBase
    {
        /// <summary>
        /// Each list holds the cards of one category value: 1 here, 2 in mExAtkCardList, 3 in
        /// mSupportCardList and 4 in mOrnamentCardList. A card with any other category is kept in
        /// none of them.
        /// </summary>
        private List<CardData> mSpAtkCardList = new List<CardData>();
        private List<CardData> mExAtkCardList = new List<CardData>();
        private List<CardData> mSupportCardList = new List<CardData>();
        private List<CardData> mOrnamentCardList = new List<CardData>();

        public UDCardData()
        {
        }

        /// <summary>
        /// Empties the four lists in place, so any list already handed out by a getter becomes
        /// empty as well.
        /// </summary>
        public void Clear()
        {
            mSpAtkCardList.Clear();
            mExAtkCardList.Clear();
            mSupportCardList.Clear();
            mOrnamentCardList.Clear();
        }

        /// <summary>
        /// Only appends the request to the caller's serializer; the lists change when that
        /// serializer runs the step and ApiCardALLCBComplete is called.
        /// </summary>
        public void AccessSerializer(CoroutineManager.Serializer serializer)
        {
            // カードデータを全て取得
            var callGetCardAll = new API_GetCardUserDataAllList(ApiCardALLCBComplete);
            serializer.Add(CoroutineManager.Coroutine(() => callGetCardAll.CallCoroutine(false)), null);
        }

        /// <summary>
        /// List更新Callback
        /// </summary>
        /// <param name="result_info"></param>
        /// <param name="result_code"></param>
        /// <param name="result"></param>
        private void ApiCardALLCBComplete(string result_info, int result_code, API_GetCardUserDataAllList.CardAllList result)
        {
            // Old contents are dropped first, so a refresh keeps no card that the latest response
            // no longer contains.
            mSpAtkCardList.Clear();
            mExAtkCardList.Clear();
            mSupportCardList.Clear();
            mOrnamentCardList.Clear();
            
            // A card goes into exactly one list by its category; for example, category 3 goes to
            // mSupportCardList, while category 0 or 5 is dropped.
            foreach (CardData data in result.dataList)
            {
                if (data.category == 1)
                {
                    this.mSpAtkCardList.Add(data);
                }
                else if (data.category == 2)
                {
                    this.mExAtkCardList.Add(data);
                }
                else if (data.category == 3)
                {
                    this.mSupportCardList.Add(data);
                }
                else if (data.category == 4)
                {
                    this.mOrnamentCardList.Add(data);
                }
            }

            // 4u is the flag DATA_TYPE.UserDataDic assigns to UDCardData.
            SingletonGO<UserDataManager>.Instance.ClrNeedUpdateF(4u);
        }

        /// <summary>
        /// 取得済みのカード枚数を取得
        /// </summary>
        /// <returns></returns>
        public int GetCardAllCount()
        {
            // Sums the four list sizes, so cards dropped for an unknown category are not counted.
            int count = mSpAtkCardList.Count;
            count += mExAtkCardList.Count;
            count += mSupportCardList.Count;
            count += mOrnamentCardList.Count;
            return count;
        }

        #region 攻撃
        /// <summary>
        /// 攻撃カードListを取得
        /// </summary>
        public List<CardData> GetSpAtkCardList()
        {
            // Returns the stored list itself, not a copy, so changes made by a caller change this
            // object's data.
            return mSpAtkCardList;
        }

        /// <summary>
        /// 攻撃カードIndexから対応したデータを引き当てる
        /// </summary>
        public CardData GetSpAtkCardDataFromIndex(int index)
        {
            // Index 0 never searches and never gives null: it yields a new default CardData.
            if (index == 0)
            {
                return new CardData();
            }
            // An empty list gives null, the same result Find gives when no card matches.
            if (mSpAtkCardList.Count <= 0)
            {
                return null;
            }

            // First card whose index equals the argument, or null.
            return mSpAtkCardList.Find(x => x.index == index);
        }
        #endregion

        #region 必殺技
        /// <summary>
        /// 奥義カードListを取得
        /// </summary>
        public List<CardData> GetExAtkCardList()
        {
            return mExAtkCardList;
        }

        /// <summary>
        /// 奥義カードIndexから対応したデータを引き当てる
        /// </summary>
        public CardData GetExAtkCardDataFromIndex(int index)
        {
            // Same rules as GetSpAtkCardDataFromIndex, applied to category 2 cards.
            if (index == 0)
            {
                return new CardData();
            }
            if (mExAtkCardList.Count <= 0)
            {
                return null;
            }
            return this.mExAtkCardList.Find(x => x.index == index);
        }
        #endregion

        #region 支援
        /// <summary>
        /// 支援カードListを取得
        /// </summary>
        public List<CardData> GetSupportCardList()
        {
            return mSupportCardList;
        }

        /// <summary>
        /// 支援カードIndexから対応したデータを引き当てる
        /// </summary>
        public CardData GetSupportCardDataFromIndex(int index)
        {
            // Same rules as GetSpAtkCardDataFromIndex, applied to category 3 cards.
            if (index == 0)
            {
                return new CardData();
            }
            if (mSupportCardList.Count <= 0)
            {
                return null;
            }
            return this.mSupportCardList.Find(x => x.index == index);
        }
        #endregion

        #region 装飾品
        /// <summary>
        /// 装飾品カードListを取得
        /// </summary>
        public List<CardData> GetOrnamentCardList()
        {
            return mOrnamentCardList;
        }

        /// <summary>
        /// 装飾品カードIndexから対応したデータを引き当てる
        /// </summary>
        public CardData GetOrnamentCardDataFromIndex(int index)
        {
            // Same rules as GetSpAtkCardDataFromIndex, applied to category 4 cards.
            if (index == 0)
            {
                return new CardData();
            }
            if (mOrnamentCardList.Count <= 0)
            {
                return null;
            }
            return this.mOrnamentCardList.Find(x => x.index == index);
        }
        #endregion

        /// <summary>
        /// 引数indexから対応した攻撃/必殺技/支援/装飾品を全て検索して引き当てる
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public CardData GetCardDataFromIndexAll(int index)
        {
            // As in the per-category lookups, 0 yields a new empty CardData.
            if (index == 0)
            {
                return new CardData();
            }

            CardData card = null;
            // Lists are searched in category order 1, 2, 3, 4 and the first hit wins, so an index
            // present in two lists returns the one from the lower category.
            card = mSpAtkCardList.Find(x => x.index == index);
            if (card != null)
            {
                return card;
            }
            card = mExAtkCardList.Find(x => x.index == index);
            if (card != null)
            {
                return card;
            }
            card = mSupportCardList.Find(x => x.index == index);
            if (card != null)
            {
                return card;
            }
            card = mOrnamentCardList.Find(x => x.index == index);
            if (card != null)
            {
                return card;
            }
            // Here card is the ornament search result, which is null when no list holds the index.
            return card;
        }

        /// <summary>
        /// List要素の更新
        /// </summary>
        /// <param name="index"></param>
        public CoroutineManager.Serializer UpdateCardDataFromID(int index)
        {
            // Unlike AccessSerializer, this creates and returns its own serializer; nothing is
            // requested until the caller runs it.
            CoroutineManager.Serializer serializer = CoroutineManager.BeginSerializer();

            // Requests the single card with this index; ApiCardCBComplete applies the result.
            var callGetChr = new API_GetCardUserData(index, ApiCardCBComplete);
            serializer.Add(CoroutineManager.Coroutine(() => callGetChr.CallCoroutine(false)), null);

            return serializer;
        }

        /// <summary>
        /// List更新Callback
        /// </summary>
        /// <param name="result_info"></param>
        /// <param name="result_code"></param>
        /// <param name="result"></param>
        private void ApiCardCBComplete(string result_info, int result_code, API_GetCardUserData.ResultData result)
        {
            // Replaces the entry with the same index in the list for its category. Remove of a
            // null match does nothing, so a new card is simply added. A card whose category
            // changed stays in its old list as well.
            if (result.cardData.category == 1)
            {
                // Unlike the full-list callback, this path sorts the list and does not call
                // ClrNeedUpdateF. A lookup that fails is handed to Remove as null, which removes
                // nothing, so a new card is just appended.
                CardData card = this.mSpAtkCardList.Find(x => x.index == result.cardData.index);
                this.mSpAtkCardList.Remove(card);
                this.mSpAtkCardList.Add(result.cardData);
                // The comparer subtracts cardIds; for example, cardIds 30 and 12 give 18, so 12
                // sorts first. List.Sort is unstable, so cards with equal cardId may change order.
                this.mSpAtkCardList.Sort((a, b) => (a.cardId - b.cardId));
            }
            else if (result.cardData.category == 2)
            {
                // Same replace, append and sort as above, for category 2.
                CardData card = this.mExAtkCardList.Find(x => x.index == result.cardData.index);
                this.mExAtkCardList.Remove(card);
                this.mExAtkCardList.Add(result.cardData);
                this.mExAtkCardList.Sort((a, b) => (a.cardId - b.cardId));
            }
            else if (result.cardData.category == 3)
            {
                CardData card = this.mSupportCardList.Find(x => x.index == result.cardData.index);
                this.mSupportCardList.Remove(card);
                this.mSupportCardList.Add(result.cardData);
                this.mSupportCardList.Sort((a, b) => (a.cardId - b.cardId));
            }
            else if (result.cardData.category == 4)
            {
                CardData card = this.mOrnamentCardList.Find(x => x.index == result.cardData.index);
                this.mOrnamentCardList.Remove(card);
                this.mOrnamentCardList.Add(result.cardData);
                this.mOrnamentCardList.Sort((a, b) => (a.cardId - b.cardId));
            }
        }
    }
}
