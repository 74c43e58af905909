/*
 * Keeps the user's deck list. AccessSerializer queues the fetch on the caller's serializer. The
 * callback replaces the list with the response's list and passes flag 8 to ClrNeedUpdateF.
 * GetDeckDataFromIndex then finds a deck by deckId.
 */
using System.Collections.Generic;
using System.Linq;
using Zenlavan;
using App.WebAPI;

namespace App
{
    public class UDDeckData : IUserDataBase
    {
        List<DeckData> mDeckList = new List<DeckData>();

        public UDDeckData() { }

        public void Clear()
        {
            this.mDeckList.Clear();
        }

        public void AccessSerializer(CoroutineManager.Serializer serializer)
        {
            var callGetDeckAll = new API_GetDeckUserDataAllList(ApiDeckALLCBComplete);
            serializer.Add(CoroutineManager.Coroutine(() => callGetDeckAll.CallCoroutine(false)), null);
        }
        /// <summary>
        /// List更新Callback
        /// </summary>
        /// <param name="result_info"></param>
        /// <param name="result_code"></param>
        /// <param name="result"></param>
        private void ApiDeckALLCBComplete(string result_info, int result_code, API_GetDeckUserDataAllList.DeckAllList result)
        {
            // The old list object is emptied, so lists returned earlier by GetDeckList become
            // empty. The field then points at the response's own list object rather than a copy.
            mDeckList.Clear();
            this.mDeckList = result.dataList;
            SingletonGO<UserDataManager>.Instance.ClrNeedUpdateF(8u);
        }

        #region デッキ用
        /// <summary>
        /// デッキlistを取得
        /// </summary>
        public List<DeckData> GetDeckList()
        {
            return mDeckList;
        }

        /// <summary>
        /// デッキIndexから対応したデッキデータを引き当てる
        /// </summary>
        public DeckData GetDeckDataFromIndex(int id)
        {
            // An empty list gives null. The argument is compared with deckId, and a miss also
            // gives null.
            if (mDeckList.Count <= 0)
            {
                return null;
            }

            return this.mDeckList.Find(x => x.deckId == id);
        }
        #endregion
    }
}
