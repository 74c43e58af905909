/*
 * Holds the user's characters and their slot entries. AccessSerializer queues a full-list request
 * on the caller's serializer; its callback refills both lists from one response and passes flag 2
 * to ClrNeedUpdateF. UpdateCharacterDataFromID returns its own serializer that refetches one
 * character, replaces it by charaId and re-sorts the list. Slot entries can also be changed
 * locally through SetSlotData, which matches deckId and charaId together.
 */
using System.Collections.Generic;
using System.Linq;
using Zenlavan;
using System;
using App.WebAPI;

namespace App
{
    public class UDCharacterData : IUserDataBase
    {
        /// <summary>
        /// Characters are looked up and replaced by charaId; a lookup returns the first match.
        /// </summary>
        List<CharaData> mCharacterList = new List<CharaData>();
        /// <summary>
        /// Each slot entry carries a deckId and a charaId; SetSlotData overwrites the first entry
        /// with the same pair or appends a new one.
        /// </summary>
        List<SlotData> mSlotList = new List<SlotData>();

        public UDCharacterData() { }

        /// <summary>
        /// Empties both lists in place, so lists already returned by the getters become empty too.
        /// </summary>
        public void Clear()
        {
            mCharacterList.Clear();
            mSlotList.Clear();
        }

        public void AccessSerializer(CoroutineManager.Serializer serializer)
        {
            // character
            var callGetCharaAll = new API_GetCharaUserDataAllList(ApiChrALLCBComplete);
            serializer.Add(CoroutineManager.Coroutine(() => callGetCharaAll.CallCoroutine(false)), null);

        }
        /// <summary>
        /// List更新Callback
        /// </summary>
        /// <param name="result_info"></param>
        /// <param name="result_code"></param>
        /// <param name="result"></param>
        private void ApiChrALLCBComplete(string result_info, int result_code, API_GetCharaUserDataAllList.CharaAllList result)
        {
            // Both lists are cleared and refilled from the same response, so right after a full
            // refresh the characters and slots match one fetch.
            mCharacterList.Clear();
            mCharacterList.AddRange(result.dataList.charaData);
            mSlotList.Clear();
            mSlotList.AddRange(result.dataList.slotData);
            // 2u is the flag DATA_TYPE.UserDataDic assigns to UDCharacterData.
            SingletonGO<UserDataManager>.Instance.ClrNeedUpdateF(2u);
        }

        #region キャラ用
        /// <summary>
        /// キャラクターリストの取得
        /// </summary>
        public List<CharaData> GetCharacterList()
        {
            return this.mCharacterList;
        }

        /// <summary>
        /// キャラIDから対応したデータを引き当てる
        /// </summary>
        public CharaData GetCharacterDataFromID(int id)
        {
            // Id 0 yields a new CharaData rather than a search; an empty list gives null.
            if (id == 0)
            {
                return new CharaData();
            }
            if (mCharacterList.Count <= 0)
            {
                return null;
            }

            // Null when no character has this charaId.
            return mCharacterList.Find(x => x.charaId == id);
        }

        /// <summary>
        /// List要素の更新
        /// </summary>
        /// <param name="id"></param>
        public CoroutineManager.Serializer UpdateCharacterDataFromID(int id)
        {
            // Returns a new serializer for the caller to run; the list changes only once
            // ApiChrCBComplete is called.
            CoroutineManager.Serializer serializer = CoroutineManager.BeginSerializer();

            var callGetChr = new API_GetCharaUserData(id, ApiChrCBComplete);
            serializer.Add(CoroutineManager.Coroutine(() => callGetChr.CallCoroutine(false)), null);

            return serializer;
        }
        /// <summary>
        /// List更新Callback
        /// </summary>
        /// <param name="result_info"></param>
        /// <param name="result_code"></param>
        /// <param name="result"></param>
        private void ApiChrCBComplete(string result_info, int result_code, API_GetCharaUserData.ResultData result)
        {
            // Removes the entry with the same charaId (no effect when there is none) and appends
            // the fresh one. The list is then sorted by charaId; for example, ids 7, 3 and 5 end
            // up as 3, 5, 7. Slot entries are not touched and ClrNeedUpdateF is not called.
            CharaData chr = this.mCharacterList.Find(x => x.charaId == result.dataList.charaData.charaId);
            this.mCharacterList.Remove(chr);
            this.mCharacterList.Add(result.dataList.charaData);
            this.mCharacterList.Sort((a, b) => (a.charaId - b.charaId));
        }
        #endregion

        #region スロットリスト
        public List<SlotData> GetSlotList()
        {
            return mSlotList;
        }

        /// <summary>
        /// Matches only charaId, so it returns the first slot for that character whatever its deck;
        /// GetSlotDataNew matches deck and character together.
        /// </summary>
        public SlotData GetSlotDataFromChrID(int chrId)
        {
            if (chrId == 0)
            {
                return new SlotData();
            }
            if (mSlotList.Count <= 0)
            {
                return null;
            }
            return mSlotList.Find(x => x.charaId == chrId);
        }

        /// <summary>
        /// Matches only deckId and returns the first slot of that deck. Id 0 gives a new SlotData
        /// and an empty list gives null.
        /// </summary>
        public SlotData GetSlotDataFromDeckID(int deckId)
        {
            if (deckId == 0)
            {
                return new SlotData();
            }
            if (mSlotList.Count <= 0)
            {
                return null;
            }
            return mSlotList.Find(x => x.deckId == deckId);
        }

        /// <summary>
        /// スロットデータを引き当てる.
        /// </summary>
        /// <param name="deckId"></param>
        /// <param name="charaId"></param>
        /// <returns>SlotData</returns>
        public SlotData GetSlotDataNew(int deckId, int charaId)
        {
            // Both deckId and charaId must match. Unlike the single-key lookups, a miss here
            // yields a new SlotData rather than null.
            foreach (SlotData data in mSlotList)
            {
                if (data.deckId != deckId)
                {
                    continue;
                }
                if (data.charaId != charaId)
                {
                    continue;
                }

                return data;
            }

            // 引き当てられなかった場合は初期化した構造体を返す
            return new SlotData();
        }

        /// <summary>
        /// スロットデータリストにスロットデータを登録.
        /// </summary>
        /// <returns></returns>
        public void SetSlotData(SlotData slotData)
        {
            //　既存のスロットデータの上書き.
            for (int i = 0; i < mSlotList.Count; i++)
            {
                // Only an entry whose deckId and charaId both equal slotData's is overwritten. The
                // first such entry is replaced in place and the method returns, so any later
                // duplicates stay as they were.
                if (mSlotList[i].deckId != slotData.deckId)
                {
                    continue;
                }
                if (mSlotList[i].charaId != slotData.charaId)
                {
                    continue;
                }

                mSlotList[i] = slotData;
                return;
            }

            // 既存スロットデータが無い場合は追加
            mSlotList.Add(slotData);
        }
        #endregion
    }
}
