/*
 * Holds the user's support deck as a list of slots, each named by a category string.
 * AccessSerializer queues the fetch on the caller's serializer. Its callback adopts the response's
 * list and passes flag 32 to ClrNeedUpdateF. SetSupportDeck writes card ids into the slots by
 * category, and GetSupportDeckSlotFromCategory finds a slot by category.
 */
using System.Collections.Generic;
using Zenlavan;
using App.MasterData;
using App.WebAPI;

namespace App
{
    public class UDSupportDeckData : IUserDataBase
    {
        List<SupportDeckSlot> mSupportDeck = new List<SupportDeckSlot>();

        public UDSupportDeckData() { }

        public void Clear()
        {
            // Unlike the other user-data classes, Clear sets the list to null, so GetSupportDeck
            // returns null until the next fetch.
            this.mSupportDeck = null;
        }

        public void AccessSerializer(CoroutineManager.Serializer serializer)
        {
            // 支援カード取得
            var callGetSuppDeck = new API_GetSupportDeckData(ApiSupportDeckCBComplete);
            serializer.Add(CoroutineManager.Coroutine(() => callGetSuppDeck.CallCoroutine(false)), null);
        }

        private void ApiSupportDeckCBComplete(string result_info, int result_code, API_GetSupportDeckData.ResultData result)
        {
            this.mSupportDeck = null;
            // The field takes the response's list object itself rather than a copy.
            this.mSupportDeck = result.dataList;
            SingletonGO<UserDataManager>.Instance.ClrNeedUpdateF(32u);
        }

        public List<SupportDeckSlot> GetSupportDeck()
        {
            return mSupportDeck;
        }

        public void SetSupportDeck(API_SetSupportCardData.SupportDeckCrad deckCard)
        {
            // A null deckCard changes nothing. Each slot takes the field matching its category;
            // for example, a heal slot gets int.Parse(deckCard.heal). A slot with any other
            // category keeps its cardId, and int.Parse throws FormatException when the field is
            // not an integer string.
            if (deckCard != null)
            {
                foreach (var deck in this.mSupportDeck)
                {
                    if (deck.category == "free")
                    {
                        deck.cardId = int.Parse(deckCard.free);
                    }
                    else if (deck.category == "atk")
                    {
                        deck.cardId = int.Parse(deckCard.atk);
                    }
                    else if (deck.category == "heal")
                    {
                        deck.cardId = int.Parse(deckCard.heal);
                    }
                    else if (deck.category == "up")
                    {
                        deck.cardId = int.Parse(deckCard.up);
                    }
                    else if (deck.category == "down")
                    {
                        deck.cardId = int.Parse(deckCard.down);
                    }
                }
            }
        }

        public SupportDeckSlot GetSupportDeckSlotFromCategory(string category)
        {
            if (this.mSupportDeck == null)
            {
                return null;
            }
            // First slot whose category equals the argument exactly, or null.
            return this.mSupportDeck.Find(x => x.category == category);
        }
    }
}
