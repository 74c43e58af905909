/*
 * Holds the helper-list call and the library-data call with their records. API_GetHelperList
 * returns helpers, each with full support card details, and GetSupportCardDataFromKey picks one of
 * those cards by key. API_GetLibraryUserData sends a type and returns LibraryUserData entries. Its
 * callPreprocess gives the default network error handler the error-back action passed to its
 * constructor.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;

using static App.MasterData.CardBase;
using static App.MasterData.CardExatk;
using static App.MasterData.CardSpatk;
using static App.MasterData.CardOrnament;
using static App.MasterData.CardSupport;
using static App.MasterData.Character;

using UnityEngine;
using System.Collections.Generic;

namespace App.WebAPI
{
	public class API_GetHelperList : API_Base<API_GetHelperList.HelperList>
	{
		/// <summary>
		/// Leaves both callbacks unassigned.
		/// </summary>
		public API_GetHelperList()
		{
		}

		public API_GetHelperList(Action<string, int, HelperList> callback, Func<string, int, EnhancedEnumerator> cbError)
		{
			this.OnComplete = callback;
			this.OnError = cbError;
		}

		override public string APIName
		{
			get
			{
				return "GetHelperList";
			}
		}

		/// <summary>
		/// A null list is treated as empty. The first card whose key matches by string equality is
		/// returned, and no match gives a new SupportCardData with zero and null fields, never
		/// null. A null key matches an entry whose key is also null.
		/// </summary>
		public static SupportCardData GetSupportCardDataFromKey(List<SupportCardData> supportCardList, string key)
		{
			if (supportCardList == null)
			{
				supportCardList = new List<SupportCardData>();
			}
			foreach(SupportCardData data in supportCardList)
			{
				if (data.key == key)
				{
					return data;
				}
			}
			return new SupportCardData();
		}

		[Serializable]
		public class HelperList
		{
			public List<HelperData>	helperList;
			public int helperNum;
		}

		[Serializable]
		public class HelperData
		{
			public string gameuserId;
			public string userUid;
			public string nickname;
			public int type;
			public DateTimePHP lastLoginDate;
			public bool enableRequestFriend;
			public int point;
			public List<SupportCardData> supportCardList;
		}

		/// <summary>
		/// A helper's support card, sent with its stats, asset names, ability list and equip
		/// bonuses, so no master-data lookup is needed.
		/// </summary>
		public class SupportCardData
		{
			public int index;
			public string key;
			public int id;
			public int category;
			public int cardId;
			public int level;
			public int exp;
			public int awakeCnt;
			public int rare;
			public int subRare;
			public string name;
			public string assetBundle;
			public string eftAssetBundle;
			public string buffId;
			public int bulletNum;
			public int reloadTime;
			public List<AbilityData>	abilityList;
			public EquipData equipData;
		}

		public class AbilityData
		{
			public int type;
			public int abilityId;
			public int time;
			public int value;
			public int targetId;
			public float radius;
			public int targetAttribute;
			public int enemyAttribute;
			public int enemyCategory;
			public int skillCategory;
			public int delayTime;
			public int conditionId1;
			public int conditionValue1;
			public int conditionId2;
			public int conditionValue2;
			public string buffEffectId;
		}

		public class EquipData
		{
			public int hp;
			public int attack;
			public int defence;
			public int move;
			public int critical;
		}

		/// <summary>
		/// Friend is 2, so Helper is implicitly 3. No member is 0, so a type of 0 matches neither.
		/// </summary>
		public enum HelperType : int
		{
			Friend = 2,
			Helper
		}
	}

	/// <summary>
	/// One library entry. Every field starts at 0 until it is filled from the reply.
	/// </summary>
	public class LibraryUserData
	{
        public int libraryId = 0;
        public int state = 0;
        public int newFlg = 0;
    }

    public class LibraryCardData
    {
        /// <summary>
        /// REGIST is 0, PRE_REGIST is 1 and CanGive is 2, by implicit numbering.
        /// </summary>
        public enum eState : int
        { 
            REGIST = 0,
            PRE_REGIST,
            CanGive,
        }

        public CardData     cardData = null;
        public LibraryUserData libraryData = null;
    }

    public class API_GetLibraryUserData : API_Base<API_GetLibraryUserData.ResultData>
    {
        private int     mType; 
        /// <summary>
        /// errorBack is kept in OnErrorBack and handed to the network error handler in
        /// callPreprocess.
        /// </summary>
        public API_GetLibraryUserData(int type,  Action<string, int, ResultData> cbComplete, Func<string, int, EnhancedEnumerator> cbError, Action errorBack)
        {
            mType = type; 
            OnComplete = cbComplete;
            OnError = cbError;
            OnErrorBack = errorBack;
        }

        override public string APIName
        {
            get
            {
                return "GetLibraryUserData";
            }
        }

        protected override void setRequestParam(APIRequest request)
        {
            base.setRequestParam(request);
            // The type goes out as an int under "type".
            request.SetParam("type", mType);
        }

        protected override void callPreprocess()
        {
            var listener = APICallInterface.GetDefaultResponseNotification();
            
            if (listener != null)
            {
                var handler = listener as DefaultNetworkErrorHandler;
                
                if (handler != null)
                {
                    handler.IsNormalBack = true;
                    // Uses this call's own OnErrorBack and not the NowLoading end action. If
                    // errorBack was null, the handler gets null.
                    handler.OnErrorBack = OnErrorBack;
                }
            }
        }

        public System.Action OnErrorBack { get; set; }

        [Serializable]
        public class ResultData
        {
            public List<LibraryUserData> dataList;
        }

        public struct ERR
        {
            public const int _ERR00 = 0; // パラメーターが不正
            public const int _ERR01 = 210000; // type特定が不正
        }
    }
}
