/*
 * Holds the player's profile inside a SecureMove wrapper and loads it with a GetUserData request.
 * The step queued by AccessSerializer sends the request. When the response has no result_info,
 * CallbackGetUserData deserializes it and decodes it with the session key. It then stores the
 * data, sets the server date, passes flag 1 to ClrNeedUpdateF, computes both login-bonus flags and
 * refreshes the Home header. A check attached to the step gives a CoroutineManager.Break when the
 * stored nickname is still null.
 */
using Zenlavan;
using Zenlavan.WebAPI;
using System;
using App.UserData;

namespace App
{
    public class UDPlayerData : IUserDataBase
    {
        /// <summary>
        /// The profile is read and written only through SecureMove's Value. Clear stores a new
        /// empty GetUserData there rather than null.
        /// </summary>
        SecureMove<GetUserData> m_PlayerData = new SecureMove<GetUserData>(new GetUserData());

        public UDPlayerData() { }

        public void Clear()
        {
            m_PlayerData.Value = new GetUserData();
        }

        public void AccessSerializer(CoroutineManager.Serializer serializer)
        {
			// The second argument checks the state once the request step is done. If the stored
			// nickname is null, it returns a CoroutineManager.Break for the caller's serializer.
			serializer.Add(CoroutineManager.Coroutine(CallGetUserData), arg => m_PlayerData.Value.nickname == null ? new CoroutineManager.Break() : null);
		}

        EnhancedEnumerator CallGetUserData()
        {
            // Sends the GetUserData request through APICallInterface and hands the response to
            // CallbackGetUserData.
            return APICallInterface.RequestCoroutine
						   (
							   new RequestBase("GetUserData", null, null, null),
							   CallbackGetUserData
							   , ProxyType.None
						   );
        }

        EnhancedEnumerator CallbackGetUserData(APIResponse res)
        {
            // A response with a non-empty result_info is not processed: the method returns null
            // and the stored data stays as it was.
            if (string.Empty == res.result_info)
            {
                // セッションキーで復号化
                GetUserData data = null;
                // checkError keeps the previous step's result in data and returns a Break when
                // that result is not a GetUserData. It runs after both the deserialize and decode
                // steps, so data ends as the decoded object.
                Func<object, object> checkError = arg => { data = arg as GetUserData; return data == null ? new CoroutineManager.Break() : null; };
                // The order is deserialize, then decode with res.session_key, then apply; each
                // later step reads the data set by the check before it.
                return CoroutineManager.BeginSerializer().Add(res.GetObjectAsync<GetUserData>(), checkError)
														 .Add(CoroutineManager.Coroutine(() => data.Decode<GetUserData>(res.session_key), checkError), null)
														 .Add(() =>
														 {
															 m_PlayerData.Value = data;
															 // The server's current time from this response
															 // becomes DateTimePHP.ServerDate.
															 DateTimePHP.ServerDate = data.nowDate;
															 // ユーザ情報更新要求フラグをクリア
															 SingletonGO<UserDataManager>.Instance.ClrNeedUpdateF
															 (1u);
															 System.DateTime nowDate = data.nowDate.Parse();
															 System.DateTime nextLoginDate = data.normalNextLoginBonusDate.Parse();
															 // A bonus flag is true only when the next bonus date
															 // is strictly before the server's current time. For
															 // example, a next date of 10:00 against 10:05
															 // compares as -1 and gives true, while equal times
															 // give false.
															 SingletonGO<UserDataManager>.Instance.IsLoginBonus = nextLoginDate.CompareTo(nowDate) == -1;
															 System.DateTime nextEventLoginDate = data.eventNextLoginBonusDate.Parse();
															 SingletonGO<UserDataManager>.Instance.IsEventLoginBonus = nextEventLoginDate.CompareTo(nowDate) == -1;

															 // ヘッダー更新
															 if( Zenlavan.Singleton<Zenlavan.SceneManager>.GetInstance( true ) != null )
															 {
																 // The header is refreshed only when a SceneManager
																 // exists and its root scene has a Home sub-scene
																 // with a header controller.
																 var home
																	 = Zenlavan.Singleton<SceneManager>
																			  .Instance
																			  .RootScene
																			  .GetSubScene<Scene.Home>();

																 if( home && home.GetHeaderCtrl != null )
																 {
																	 // PlayerData reads back through m_PlayerData.Value,
																	 // so this is the data just stored. A null or empty
																	 // nickname shows as empty text.
																	 if( !string.IsNullOrEmpty( PlayerData.nickname ) )
																	 {
																		 home.GetHeaderCtrl.mNameText.text = PlayerData.nickname;
																	 }
                                                                     else
                                                                     {
                                                                         home.GetHeaderCtrl.mNameText.text = String.Empty;
                                                                     }

																	 // Gold text shows money, and the paid text below
																	 // shows GetPaidTotalPoint().
																	 home.GetHeaderCtrl.mGoldText.text = PlayerData.money.ToString();
                                                                     home.GetHeaderCtrl.mPaidText.text = PlayerData.GetPaidTotalPoint().ToString();
                                                                 }
															 }

															 return null;
														 }).GetEnumerator();
            }
            return null;
        }

        /// <summary>
        /// プレイヤー情報の取得.
        /// </summary>
        public GetUserData PlayerData
        {
            // Both accessors go through SecureMove.Value; setting this property replaces the
            // profile without any header refresh.
            get { return m_PlayerData.Value; }
            set { m_PlayerData.Value = value; }
        }
    }
}
