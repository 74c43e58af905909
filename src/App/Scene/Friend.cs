/*
 * Runs the friend screen, which has three tabs for the friend list, received requests and user
 * search by ID. StartScene fetches the friend list, loads or creates the saved sort and category
 * settings, loads the asset bundle, builds the UI and marks the scene Runing. _dataList is split
 * by status into _friendList and _pendingList; GetCurrentList sorts these by a stat of the card in
 * the chosen category before a list view is rebuilt. Row buttons open confirmation dialogs that
 * call the web API, and m_Step blocks other actions until each call's callback returns. Closing
 * refreshes user data, plays the close animation and destroys this component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenlavan;
using App.WebAPI;

namespace App.Scene
{
    // フレンド管理シーン
    [SLua.DoNotToLua]
    public class Friend : SceneBase
    {
        /// <summary>
        /// m_Step gates user actions. The close button and the three confirmation dialogs act only
        /// in Runing. Opening a dialog moves to ConfirmDialog and starting an API call moves to
        /// WaitApi, and each dialog close or API callback sets Runing again.
        /// </summary>
        public enum eFriendStep
        {
            Init,            // 初期化
            WaitApi,         // API待ち
            ConfirmDialog,   // 確認ダイアログ表示中
            Runing,          // 動作中
        }
        /// <summary>
        /// Starts at Init and becomes Runing only in the last step of StartScene, so closing and
        /// dialogs are ignored while the screen is still loading.
        /// </summary>
        eFriendStep m_Step = eFriendStep.Init;

        /// <summary>
        /// Member order matches the three tab toggles built in SetUI, where toggle i is compared
        /// with LIST. _mode starts as LIST because LIST is the first member.
        /// </summary>
        public enum eFriendMode
        {
            LIST,
            REQUEST,
            SEARCH,
        };

        /// <summary>
        /// These values are compared with FriendInfo.status to split _dataList. ALREADY (1) is also
        /// sent as the consent value when an incoming request is accepted.
        /// </summary>
        public enum eFriendStatus
        {
            ALREADY = 1,  // 既にフレンド
            APPLYING,     // フレンド申請中（現在、APIから返却する側のリストの値が異なるため、この値は参照されない）
            PENDING,      // フレンド申請待ち
        }

        /// <summary>
        /// Order must match the five category toggles created in SetUI. The index of the toggle
        /// that is on is cast directly to this enum and stored in the save data.
        /// </summary>
        public enum eFriendCardCategory
        {
            FREE,
            ATTACK,
            RECOVERY,
            BUFF,
            DEBUFF
        }

        /// <summary>
        /// The numeric value indexes the comma-separated localized Friend_Sort_Text, so that text
        /// needs one entry per member in this order. OnSortButtonClick steps through the members
        /// and wraps from HP back to LOGIN.
        /// </summary>
        public enum eFriendSortType
        {
            LOGIN = 0,
            LEVEL,
            ATTACK,
            DEFFENCE,
            HP
        }

        /// <summary>
        /// Passed to the confirmation dialog to choose its kind: REQUEST from a search result,
        /// PROPRIETY for an incoming request and CANCEL for removing a friend.
        /// </summary>
        public enum eFriendSend
        {
            REQUEST = 1,
            PROPRIETY,
            CANCEL
        }

        /// <summary>
        /// Key format for list rows, built from gameuserId: user "123" gives "item_123". The
        /// removal methods build the same key, and the empty-list placeholder gets
        /// "item_Data_Not_Available".
        /// </summary>
        public readonly string LIST_ITEM_NAME = "item_{0}";

        /// <summary>
        /// SelectFriendInfo compares its type argument with these strings to pick a slot of
        /// supportCardList. OpenSupportDeck uses the same strings as entry keys.
        /// </summary>
        public readonly string SUPPORT_TYPE_FREE = "free";
        public readonly string SUPPORT_TYPE_ATK = "atk";
        public readonly string SUPPORT_TYPE_HEAL = "heal";
        public readonly string SUPPORT_TYPE_BUFF = "up";
        public readonly string SUPPORT_TYPE_DEBUFF = "down";

        /// <summary>
        /// Used as the denominator of the friend counter and as the last argument of both
        /// InitListView calls.
        /// </summary>
        public readonly int MAX_FRIEND_COUNT = 30;


        /// <summary>
        /// Current tab. The OnChange handlers set it, and GetCurrentList reads it to choose which
        /// list to sort.
        /// </summary>
        eFriendMode _mode;
        /// <summary>
        /// Filled in SetUI in eFriendCardCategory order. OnCategotyToggle reads the selected
        /// category as the index of the first toggle that is on.
        /// </summary>
        List<Toggle> _cardCategotyToggle = new List<Toggle>();

        GameObject _top;
        Animator _animator;
        Animator _modeAnimator;
        Canvas _topCanvas;

        Button _closeButton;
        ToggleGroup _modeToggleGroup;

        ListView _friendListView;
        ListView _searchListView;

        GameObject _requestUserCount;
        Text _friendCountText;
        Text _inputFieldText;
        Text _myUserIdText;

        Text _sortButtonText;
        Text _elevationButtonText;
        /// <summary>
        /// Localized labels split on commas. The sort labels are indexed by SortType; the direction
        /// labels use index 0 for ascending and 1 for descending.
        /// </summary>
        string[] sortButtonTexts;
        string[] elevationButtonTexts;

        /// <summary>
        /// Row template used by both list views.
        /// </summary>
        GameObject _friendListItem;

        static private readonly string FRIEND_BUNDLE = "ui/menu/submenu_friend.assetbundle";

        /// <summary>
        /// UpdateFriendListDataAll replaces these lists with new filtered lists built from
        /// _dataList. _searchList is filled only by the search callbacks.
        /// </summary>
        List<FriendInfo> _friendList = new List<FriendInfo>();
        List<FriendInfo> _applyingList = new List<FriendInfo>();
        List<FriendInfo> _pendingList = new List<FriendInfo>();
        List<FriendInfo> _searchList = new List<FriendInfo>();
        /// <summary>
        /// Raw friend list from the last API response, before it is split by status.
        /// </summary>
        List<FriendInfo> _dataList;
        /// <summary>
        /// Sorted copy last placed in the friend view by SetupFriendListView. It is a new list, so
        /// changing it leaves _friendList untouched.
        /// </summary>
        List<FriendInfo> _currentList;
        /// <summary>
        /// Text key, not display text, shown by the search placeholder row when _searchList is
        /// empty. It is set by the search error handler or the self-search branch and stays until
        /// it is overwritten.
        /// </summary>
        string _searchNonMessage;

        /// <summary>
        /// Clone of the saved menu settings. The three properties below read and write it, and
        /// SaveFriendMenuData persists it.
        /// </summary>
        private FriendSave m_FriendSave;

        public LocalizedTextMapper mTextMap;

        /// <summary>
        /// The getters fall back to LOGIN, ascending and FREE while m_FriendSave is null. The
        /// setters dereference m_FriendSave, so they may run only after StartScene has loaded or
        /// created it.
        /// </summary>
        private eFriendSortType SortType
        {
            get { return (m_FriendSave != null) ? (eFriendSortType)m_FriendSave.sort_type : eFriendSortType.LOGIN; }
            set { m_FriendSave.sort_type = (int)value; }
        }
        private bool IsSortDescending
        {
            get { return (m_FriendSave != null) ? m_FriendSave.sort_descending : false; }
            set { m_FriendSave.sort_descending = value; }
        }
        private eFriendCardCategory CardCategory
        {
            get { return (m_FriendSave != null) ? (eFriendCardCategory)m_FriendSave.card_category : eFriendCardCategory.FREE; }
            set { m_FriendSave.card_category = (int)value; }
        }
        /// <summary>
        /// The save runs on the shared CoroutineManager instead of on this component, so it does
        /// not stop when this scene is destroyed. Callers do not wait for it to finish.
        /// </summary>
        private void SaveFriendMenuData()
        {
            SingletonGO<CoroutineManager>.Instance.StartCoroutine(WaitSaveFriendMenuData());
        }
        /// <summary>
        /// Advances the save enumerator one step per frame until MoveNext reports it is done.
        /// </summary>
        private IEnumerator WaitSaveFriendMenuData()
        {
            EnhancedEnumerator saveProc = SingletonGO<SaveDataManager>.Instance.Save(m_FriendSave);
            while (saveProc.MoveNext()) { yield return null; }
            AppDbg.Debug.Log("Save End");
        }

        /// <summary>
        /// Set when a reply to a friend request is sent. On close it makes OnCloseButtonClick mark
        /// user data for update.
        /// </summary>
        private bool _hasRequestUpdate;

        private App.UserData.GetUserData _userData;

        /// <summary>
        /// Bundle handle passed to FriendConfirmDialogCtrl.GetInstance every time a confirmation
        /// dialog opens.
        /// </summary>
        private AssetBundleHandleBase _dialogBundle;


        /// <summary>
        /// Reads localized text under the 1500. prefix, so "Friend_List" is looked up as
        /// "1500.Friend_List". The mapper is taken from LocalizeManager on first use, and an empty
        /// string is returned when no mapper exists.
        /// </summary>
        public string getText(string aID)
        {
            if (mTextMap == null)
            {
                mTextMap = Singleton<LocalizeManager>.GetInstance().TextMapper;
            }
            if (mTextMap != null)
            {
                return mTextMap.GetText("1500." + aID);
            }
            return string.Empty;
        }

        /// <summary>
        /// Runs a serializer chain in a fixed order: fetch the list, load the settings, load the
        /// bundle and row prefab, then create the screen. Later steps depend on earlier results:
        /// the screen step partitions _dataList and creates list views from _friendListItem.
        /// </summary>
        protected override void StartScene()
        {
            name = "Friend";

            m_HomeScene = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>();
            if (m_HomeScene)
            {
                m_HomeScene.SetBackBtnHandler(OnBackButton);
            }

            WebAPI.API_GetFriendList apiGetFriendList =
            new WebAPI.API_GetFriendList(
                (result_info, result_code, result) =>
                {
                    // Runs before the screen step, which partitions _dataList, so the list must
                    // already be here when the UI is built.
                    _dataList = new List<FriendInfo>(result.friendList);
                });

            _hasRequestUpdate = false;

            // This loading indicator ends only in the last step of the chain.
            LocalSystem<NowLoading>.Instance.StartLoading_S();

            var requestProc =
            CoroutineManager.BeginSerializer().
                Add(apiGetFriendList.CallCoroutine()).
                Add(CoroutineManager.Coroutine(() =>
                {
                    return SingletonGO<SaveDataManager>.Instance.Load<FriendSave>();
                }),
                (obj) =>
                {
                    // Edits go to a clone, so the copy held by SaveDataManager changes only when
                    // SaveFriendMenuData passes the clone to Save. With no saved data, defaults
                    // are created and saved at once.
                    FriendSave data = SingletonGO<SaveDataManager>.Instance.GetData<FriendSave>();
                    if (data != null)
                    {
                        m_FriendSave = data.Clone() as FriendSave;
                    }
                    else
                    {
                        m_FriendSave = new FriendSave();
                        SaveFriendMenuData();
                    }
                    return null;
                }).
                Add(ResourceLoader.LoadAssetBundlePPF(FRIEND_BUNDLE), (handle) => { _dialogBundle = handle as AssetBundleHandleBase; return null; }).
                Add(ResourceLoader.LoadPrefab(FRIEND_BUNDLE, "UI_Parts_Btn_Friend"), (obj) => { _friendListItem = (obj as AssetBundleAssetObject).Asset as GameObject; return null; }).
            Add(ResourceLoader.LoadPrefab(FRIEND_BUNDLE, "UI_Canvas_SubMenu_Friend_Child", SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent), (obj) =>
                    {
                        // The screen object comes from the prefab load above; everything SetUI
                        // finds is looked up under it.
                        _top = obj as GameObject;
                        _top.SetActive(true);

                        _topCanvas = _top.GetComponent<Canvas>();
                        // Supplies the player's own ID, which is shown in the search tab and used
                        // to block searching for oneself.
                        _userData = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData;

                        Transform trans = _top.transform.FindChild("UI_Layout_Window");
                        _animator = trans.GetComponent<Animator>();

                        if (_animator)
                        {
                            _animator.SetTrigger("Open");
                        }

                        // Must run before SetUI, which reads _pendingList and _friendList to set
                        // the request badge and the friend counter.
                        UpdateFriendListDataAll();

                        SetUI();
                        // Only plays the mode animator trigger. The list rows are added after the
                        // one-second wait below.
                        SetFriendMode(_mode);

                        return null;
                    }).
                    Add(wait(1.0f)).
                    Add(() =>
                    {
                        // Rows are added after the wait, while the open animation runs. Setting
                        // Runing here is what allows closing and dialogs from now on.
                        SetupFriendListView(_mode);
                        LocalSystem<NowLoading>.Instance.EndLoading_S();

                        // 終わり
                        m_Step = eFriendStep.Runing;

                        return null;
                    });

            requestProc.AsStart();
        }

        /// <summary>
        /// Home's back button runs the same path as the close button; true is returned to Home's
        /// callback.
        /// </summary>
        object OnBackButton(GameObject target, object[] cbParams)
        {
            OnCloseButtonClick(null, null);

            return true;
        }

        private IEnumerator wait(float time)
        {
            yield return new WaitForSeconds(time);
        }

        /// <summary>
        /// Finds every control by a fixed hierarchy path under _top, so the paths must match the
        /// prefab. A missing path fails when .gameObject or GetComponent is called. It also wires
        /// the handlers, sets the initial toggles and labels from the save data and creates both
        /// list views.
        /// </summary>
        private void SetUI()
        {
            // 閉じるボタンのイベント
            {
                GameObject obj = _top.transform.FindChild("UI_Layout_Window/Content/UI_Parts_Btn_Close_Child").gameObject;
                SingletonGO<UIManager>.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, obj, OnCloseButtonClick);
            }

            _requestUserCount = _top.transform.FindChild("UI_Layout_Window/Content/Point/top/Toggle/Btn_Request/Pos/Point/UI_Parts_Circle_Child").gameObject;

            Transform tr;

            _modeToggleGroup = _top.transform.FindChild("UI_Layout_Window/Content/Point/top/Toggle").GetComponent<ToggleGroup>();
            string[] mode_names = new string[] { "List", "Request", "Search" };
            UnityEngine.Events.UnityAction<bool>[] actions = { OnChangeList, OnChangeRequest, OnChangeSearch };

            // mode_names and actions follow eFriendMode order, so toggle i gets handler i and only
            // the List toggle starts on. The label key is built per tab, for example
            // Friend_Request.
            for (var i = 0; i < mode_names.Length; i++)
            {
                Toggle toggle = _top.transform.FindChild("UI_Layout_Window/Content/Point/top/Toggle/Btn_" + mode_names[i]).GetComponentInChildren<Toggle>();
                toggle.name = mode_names[i];
                // isOn is set before the listener is added, so this initial setting does not call
                // OnChangeList.
                if (i == (int)eFriendMode.LIST) { toggle.isOn = true; }
                toggle.group = _modeToggleGroup;
                toggle.onValueChanged.AddListener(actions[i]);

                _modeToggleGroup.RegisterToggle(toggle);
                // With switch-off disabled, one tab always stays selected.
                _modeToggleGroup.allowSwitchOff = false;

                Text text = Utility.FindTransform(toggle.gameObject, "Text").GetComponent<Text>();
                text.text = getText(string.Format("Friend_{0}", mode_names[i]));
            }

            _modeAnimator = _top.transform.FindChild("UI_Layout_Window/Content/Point").gameObject.GetComponent<Animator>();

            _friendCountText = _top.transform.FindChild("UI_Layout_Window/Content/Point/top/Friend_Count/Text_Num").gameObject.GetComponent<Text>();

            string[] category_names = new string[] { "Free", "Attack", "Recovery", "Buff", "Debuff" };
            for (var i = 0; i < category_names.Length; i++)
            {
                Toggle toggle = _top.transform.FindChild("UI_Layout_Window/Content/Point/Sort/System/Btn_" + category_names[i]).gameObject.GetComponentInChildren<Toggle>();
                AppDbg.Debug.Log(CardCategory);
                // The toggle matching the saved category starts on. The listener is added
                // afterwards, so this setting does not trigger a save or a rebuild.
                toggle.isOn = (i == (int)CardCategory);
                toggle.onValueChanged.AddListener(OnCategotyToggle);

                _cardCategotyToggle.Add(toggle);
            }

            {
                GameObject obj = _top.transform.FindChild("UI_Layout_Window/Content/Point/Sort/Btn_Sortl_Child").gameObject;
                SingletonGO<UIManager>.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, obj, OnSortButtonClick);

                tr = Utility.FindTransform(obj, "Text");
                if (tr != null)
                {
                    _sortButtonText = tr.gameObject.GetComponent<Text>();
                    sortButtonTexts = getText("Friend_Sort_Text").Split(',');
                    // The saved sort type indexes the label list. HP (4) needs at least five
                    // comma-separated entries in Friend_Sort_Text.
                    _sortButtonText.text = sortButtonTexts[(int)SortType];
                }
            }

            {
                GameObject obj = _top.transform.FindChild("UI_Layout_Window/Content/Point/Sort/Btn_Elevation_Child").gameObject;
                SingletonGO<UIManager>.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, obj, OnElevationButtonClick);

                tr = Utility.FindTransform(obj, "Text");
                if (tr != null)
                {
                    _elevationButtonText = tr.gameObject.GetComponent<Text>();
                    elevationButtonTexts = getText("Friend_Sort_Direction").Split(',');
                    // Both Friend_Sort_Direction entries are needed: index 0 is shown for
                    // ascending and index 1 for descending.
                    _elevationButtonText.text = elevationButtonTexts[IsSortDescending ? 1 : 0];
                }
            }

            {
                GameObject obj = _top.transform.FindChild("UI_Layout_Window/Content/Point/Search/Content/Btn_Search_User_Child").gameObject;
                SingletonGO<UIManager>.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, obj, OnSearchButtonClick);
            }


            GameObject tmp_obj;
            Text tmp_text;

            // "Friend_Search_Text"
            tmp_obj = _top.transform.FindChild("UI_Layout_Window/Content/Point/Search/Content/Form/Description/Text").gameObject;
            tmp_text = tmp_obj.GetComponent<Text>();
            tmp_text.text = getText("Friend_Search_Text");

            // inputField
            tmp_obj = _top.transform.FindChild("UI_Layout_Window/Content/Point/Search/Content/Form/InputField/Text").gameObject;
            // The Text child of the input field. OnSearchButtonClick reads it as the ID to search,
            // and a successful request clears it.
            _inputFieldText = tmp_obj.GetComponent<Text>();

            // userID
            tmp_obj = _top.transform.FindChild("UI_Layout_Window/Content/Point/Search/Content/UserData/ID/Num_ID").gameObject;
            _myUserIdText = tmp_obj.GetComponent<Text>();

            // FriendListView
            tmp_obj = _top.transform.FindChild("UI_Layout_Window/Content/Point/List").gameObject;
            if (null != tmp_obj)
            {
                RectTransform rt = tmp_obj.transform.FindChild("Scroll_Size/Scroll View") as RectTransform;
                // Both views use the same row prefab and item type. They differ only in the
                // callbacks registered each time they are filled.
                _friendListView = FreeUtil.InitListView<ListView>(ListViewBase.Direction.Vertical, rt, "FriendListView", _friendListItem, typeof(UIFriendListItem), 1, MAX_FRIEND_COUNT);
            }

            // SearchListView
            tmp_obj = _top.transform.FindChild("UI_Layout_Window/Content/Point/Search").gameObject;
            if (null != tmp_obj)
            {
                RectTransform rt = tmp_obj.transform.FindChild("Scroll_Size/Scroll View") as RectTransform;
                _searchListView = FreeUtil.InitListView<ListView>(ListViewBase.Direction.Vertical, rt, "SearchListView", _friendListItem, typeof(UIFriendListItem), 1, MAX_FRIEND_COUNT);
            }

            // Initial badge, player ID and counter come from the lists partitioned just before
            // SetUI.
            SetRequestUserCount(_pendingList.Count);
            SetMyUserId(_userData.viewUserUid);
            SetFriendCount(_friendList.Count);
        }

        /// <summary>
        /// 所持ユーザー数をセットする
        /// </summary>
        /// <param name="num"></param>
        public void SetFriendCount(int num)
        {
            if (_friendCountText != null)
            {
                // Pads both numbers to two digits, so 5 friends shows "05/30人". A negative count
                // is clamped to 0 and shows "00/30人".
                _friendCountText.text = string.Format("{0:D2}/{1:D2}人", Math.Max(0, num), MAX_FRIEND_COUNT);
            }
        }

        /// <summary>
        /// ユーザーIDをセットする
        /// </summary>
        /// <param name="userId"></param>
        public void SetMyUserId(string userId)
        {
            if (_myUserIdText != null)
            {
                // Shows a row of dashes when the ID is null or empty.
                _myUserIdText.text = string.IsNullOrEmpty(userId) ? "------------" : userId;
            }
        }

        /// <summary>
        /// フレンド申請ユーザー数をセットする
        /// </summary>
        /// <param name="num"></param>
        public void SetRequestUserCount(int count)
        {
            if (_requestUserCount == null)
            {
                return;
            }

            Animator animator = _requestUserCount.GetComponent<Animator>();
            if (animator != null)
            {
                // Zero or fewer requests fires Hide. Otherwise the count text is written first and
                // then Display fires, so the badge appears with the new number.
                if (count <= 0)
                {
                    animator.SetTrigger("Hide");
                }
                else
                {
                    Text text = _requestUserCount.transform.FindChild("Text_Num").GetComponent<Text>();
                    if (text != null)
                    {
                        text.text = count.ToString();
                    }

                    animator.SetTrigger("Display");
                }
            }
        }

        /// <summary>
        /// 解除確認ダイアログを開く
        /// </summary>
        /// <param name="info"></param>
        private void OpenReleaseConfirmDialog(FriendInfo info)
        {
            // Opens only while Runing and moves to ConfirmDialog. The close callback given to
            // OpenDialog restores Runing, so a second dialog cannot open over the first.
            if (m_Step != eFriendStep.Runing) { return; }
            m_Step = eFriendStep.ConfirmDialog;

            var dialog = FriendConfirmDialogCtrl.GetInstance(_dialogBundle);
            dialog.OpenDialog(eFriendSend.CANCEL, info,
                () =>
                {
                    m_Step = eFriendStep.Runing;
                });
            dialog.SetCallback((dialogTarget, dialogType, dialogCbParams) =>
            {
                // The first callback parameter is the pressed button type. Only Apply sends the
                // release; any other button just lets the dialog close.
                if (dialogCbParams == null || dialogCbParams.Length <= 0)
                {
                    return null;
                }

                var resType = (FriendConfirmDialogCtrl.CallbackButtonType)dialogCbParams[0];
                if (resType == FriendConfirmDialogCtrl.CallbackButtonType.Apply)
                {
                    this.CallFriendReleaseAPI(info.gameuserId);
                }
                return null;
            });
        }

        /// <summary>
        /// 適性確認ダイアログを開く
        /// </summary>
        /// <param name="info"></param>
        private void OpenProprietyConfirmDialog(FriendInfo info)
        {
            if (m_Step != eFriendStep.Runing) { return; }
            m_Step = eFriendStep.ConfirmDialog;

            var dialog = FriendConfirmDialogCtrl.GetInstance(_dialogBundle);
            dialog.OpenDialog(eFriendSend.PROPRIETY, info,
                () =>
                {
                    m_Step = eFriendStep.Runing;
                });
            dialog.SetCallback((dialogTarget, dialogType, dialogCbParams) =>
            {
                if (dialogCbParams == null || dialogCbParams.Length <= 0)
                {
                    return null;
                }

                var resType = (FriendConfirmDialogCtrl.CallbackButtonType)dialogCbParams[0];
                if (resType == FriendConfirmDialogCtrl.CallbackButtonType.Apply)
                {
                    // Accepting sends consent ALREADY (1) and refusing sends 0. Both answers
                    // remove the request from the pending list when the call succeeds.
                    this.CallReplyRequestFriendAPI(info.gameuserId, (int)eFriendStatus.ALREADY);
                }
                else if (resType == FriendConfirmDialogCtrl.CallbackButtonType.Cancel)
                {
                    this.CallReplyRequestFriendAPI(info.gameuserId, 0);
                }
                return null;
            });
        }

        /// <summary>
        /// フレンド申請確認ダイアログを開く
        /// </summary>
        /// <param name="info"></param>
        private void OpenRequestConfirmDialog(FriendInfo info)
        {
            if (m_Step != eFriendStep.Runing) { return; }
            m_Step = eFriendStep.ConfirmDialog;

            var dialog = FriendConfirmDialogCtrl.GetInstance(_dialogBundle);
            dialog.OpenDialog(eFriendSend.REQUEST, info,
                () =>
                {
                    m_Step = eFriendStep.Runing;
                });
            dialog.SetCallback((dialogTarget, dialogType, dialogCbParams) =>
            {
                if (dialogCbParams == null || dialogCbParams.Length <= 0)
                {
                    return null;
                }

                var resType = (FriendConfirmDialogCtrl.CallbackButtonType)dialogCbParams[0];
                if (resType == FriendConfirmDialogCtrl.CallbackButtonType.Apply)
                {
                    // Apply sends a friend request for the searched user; other buttons do nothing
                    // further.
                    this.CallRequestFriendAPI(info.gameuserId);
                }
                return null;
            });
        }

        /// <summary>
        /// Yields one frame and then runs the optional action.
        /// </summary>
        IEnumerator WaitOneTime(Action action = null)
        {
            yield return null;

            if (action != null)
            {
                action();
            }
        }

        /// <summary>
        /// サポートカードを表示する
        /// </summary>
        /// <param name="info"></param>
        private void OpenSupportDeck(FriendInfo info)
        {
            // Builds six entries in a fixed order: the five slots free, atk, heal, up, down, then
            // an isFriendList entry that has only a key. A slot the friend lacks keeps only its
            // key. The list opens in the FriendSupport sub-scene on this canvas.
            if (info == null)
            {
                return;
            }

            List<App.WebAPI.API_GetHelperList.SupportCardData> data_list = new List<App.WebAPI.API_GetHelperList.SupportCardData>();
            App.WebAPI.API_GetHelperList.SupportCardData _data1 = new App.WebAPI.API_GetHelperList.SupportCardData();
            _data1.key = "free";
            App.WebAPI.API_GetHelperList.SupportCardData _data2 = new App.WebAPI.API_GetHelperList.SupportCardData();
            _data2.key = "atk";
            App.WebAPI.API_GetHelperList.SupportCardData _data3 = new App.WebAPI.API_GetHelperList.SupportCardData();
            _data3.key = "heal";
            App.WebAPI.API_GetHelperList.SupportCardData _data4 = new App.WebAPI.API_GetHelperList.SupportCardData();
            _data4.key = "up";
            App.WebAPI.API_GetHelperList.SupportCardData _data5 = new App.WebAPI.API_GetHelperList.SupportCardData();
            _data5.key = "down";
            App.WebAPI.API_GetHelperList.SupportCardData _data6 = new App.WebAPI.API_GetHelperList.SupportCardData();
            // This sixth entry never gets card fields. It is always appended last.
            _data6.key = "isFriendList";

            if (info.supportCardList != null)
            {
                if (info.supportCardList.free != null)
                {
                    _data1.cardId = info.supportCardList.free.cardId;
                    _data1.category = info.supportCardList.free.category;
                    _data1.level = info.supportCardList.free.level;
                }
                if (info.supportCardList.atk != null)
                {
                    _data2.cardId = info.supportCardList.atk.cardId;
                    _data2.category = info.supportCardList.atk.category;
                    _data2.level = info.supportCardList.atk.level;
                }
                if (info.supportCardList.heal != null)
                {
                    _data3.cardId = info.supportCardList.heal.cardId;
                    _data3.category = info.supportCardList.heal.category;
                    _data3.level = info.supportCardList.heal.level;
                }
                if (info.supportCardList.up != null)
                {
                    _data4.cardId = info.supportCardList.up.cardId;
                    _data4.category = info.supportCardList.up.category;
                    _data4.level = info.supportCardList.up.level;
                }
                if (info.supportCardList.down != null)
                {
                    _data5.cardId = info.supportCardList.down.cardId;
                    _data5.category = info.supportCardList.down.category;
                    _data5.level = info.supportCardList.down.level;
                }
            }

            data_list.Add(_data1);
            data_list.Add(_data2);
            data_list.Add(_data3);
            data_list.Add(_data4);
            data_list.Add(_data5);
            data_list.Add(_data6);

            var entryParam = new FriendSupport.SceneEntryParam();
            entryParam.dataList = data_list;
            entryParam.parentCanvas = _topCanvas;

            // The sub-scene receives this screen's canvas so it can be placed relative to it.
            this.EntrySubScene<FriendSupport>(entryParam);
        }

        protected override void DestroyScene()
        {
            // The list views and all controls live under _top, so destroying it removes the whole
            // screen.
            UnityEngine.Object.Destroy(_top);
            _top = null;
        }

        public object OnCloseButtonClick(GameObject target, object[] param)
        {
            // Ignored unless Runing. If a reply was sent during this visit, user data is marked
            // for update before the serializer fetches it with the same 1u value. The close
            // animation starts only after that fetch.
            if (m_Step != eFriendStep.Runing) { return null; }

            if (_hasRequestUpdate)
            {
                SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(1u);
            }

            CoroutineManager.Serializer serializer = CoroutineManager.BeginSerializer();
            serializer = SingletonGO<UserDataManager>.Instance.GetDataSerializer(serializer, 1u);

            serializer.Add(CoroutineManager.Coroutine(() =>
            {
                if (_animator)
                {
                    if (m_HomeScene)
                    {
                        // Clears the Home back-button callback before closing, so Home stops
                        // sending the back button here.
                        m_HomeScene.ClearBackBtnCB();
                    }
                    _animator.SetTrigger("Close");
                    // Runs on CoroutineManager because WaitClose destroys this component, and a
                    // coroutine owned by this component would stop with it.
                    SingletonGO<CoroutineManager>.Instance.StartCoroutine(WaitClose());
                }
                return null;
            }));

            serializer.AsStart();

            // The cancel sound plays at once, while the fetch and the close animation run later.
            SoundPlayer.CANCEL();

            return null;
        }

        private Home m_HomeScene;

        /// <summary>
        /// 終了待ち
        /// </summary>
        /// <returns></returns>
        private IEnumerator WaitClose()
        {
            // トランジション終了待ち
            while (waitAnim())
            {
                yield return null;
            }

            // Runs only after waitAnim reports that the Hide state has been reached.
            Destroy(this);
        }

        /// <summary>
        /// アニメーション待ち
        /// </summary>
        /// <returns></returns>
        private bool waitAnim()
        {
            // Returns true until layer 0 is in Base Layer.Hide. The full-path hash comparison
            // means the state must be named exactly Hide and sit in Base Layer.
            if (_animator.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("Base Layer.Hide"))
            {
                return true;
            }

            return false;
        }

        public void SetFriendMode(eFriendMode mode)
        {
            // LIST and REQUEST share the List trigger because both show _friendListView with
            // different data. Hide is used only for a value outside the three cases.
            string state = "Hide";
            switch (mode)
            {
                case eFriendMode.LIST: state = "List"; break;
                case eFriendMode.REQUEST: state = "List"; break;
                case eFriendMode.SEARCH: state = "Search"; break;
            }

            if (_modeAnimator != null)
            {
                _modeAnimator.SetTrigger(state);
            }
        }

        private void UpdateFriendListDataAll()
        {
            // Each entry goes to the list for its status. Entries with any other status are
            // dropped. _dataList must already be set, as the list API callbacks do.
            _friendList = _dataList.FindAll(x => { return x.status == (int)eFriendStatus.ALREADY; });
            _applyingList = _dataList.FindAll(x => { return x.status == (int)eFriendStatus.APPLYING; });
            _pendingList = _dataList.FindAll(x => { return x.status == (int)eFriendStatus.PENDING; });
        }

        private void OnChangeList(bool b)
        {
            // A toggle group fires for both the newly on and the newly off toggle. Acting only on
            // true runs each tab switch once.
            if (b)
            {
                SoundPlayer.SELECT();

                _mode = eFriendMode.LIST;
                _currentList = _friendList;
                SetupFriendListView(eFriendMode.LIST);
                SetFriendMode(eFriendMode.LIST);
            }
        }

        private void OnChangeRequest(bool b)
        {
            if (b)
            {
                SoundPlayer.SELECT();

                _mode = eFriendMode.REQUEST;
                _currentList = _pendingList;
                SetupFriendListView(eFriendMode.REQUEST);
                SetFriendMode(eFriendMode.REQUEST);
            }
        }

        private void OnChangeSearch(bool b)
        {
            if (b)
            {
                SoundPlayer.SELECT();

                _mode = eFriendMode.SEARCH;
                // The search view is not rebuilt, so the previous search results stay on screen.
                _currentList = null;
                SetFriendMode(eFriendMode.SEARCH);
            }
        }

        void OnCategotyToggle(bool flag)
        {
            if (flag)
            {
                SoundPlayer.SELECT();
                // The selected category is the index of the first toggle that is on, cast to
                // eFriendCardCategory.
                int toggle_id = _cardCategotyToggle.FindIndex(c =>
                {
                    var TOGGLE_ON = true;
                    return c.isOn == TOGGLE_ON;
                });

                this.CardCategory = (eFriendCardCategory)toggle_id;
                // The category changes both the sort key and the card shown on each row, so the
                // visible view is rebuilt. The friend view is sorted again; the search view is
                // refilled from _searchList in its stored order.
                SaveFriendMenuData();

                if (_mode != eFriendMode.SEARCH)
                {
                    SetupFriendListView(_mode);
                }
                else
                {
                    //カード並び替えを反映
                    SetupSearchListView();
                }
            }
        }

        public object OnSortButtonClick(GameObject target, object[] param)
        {
            SoundPlayer.SELECT();

            switch (SortType)
            {
                //次は...
                case eFriendSortType.LOGIN: SortType = eFriendSortType.LEVEL; break;   //ログイン→レベル
                case eFriendSortType.LEVEL: SortType = eFriendSortType.ATTACK; break;  //レベル→攻撃力
                case eFriendSortType.ATTACK: SortType = eFriendSortType.DEFFENCE; break;  //攻撃力→防御力
                case eFriendSortType.DEFFENCE: SortType = eFriendSortType.HP; break;    //防御力→HP
                case eFriendSortType.HP: SortType = eFriendSortType.LOGIN; break;    //HP→ログイン
            }

            // The new SortType picks the label. The setting is saved and the friend view is
            // rebuilt for the current _mode.
            _sortButtonText.text = sortButtonTexts[(int)SortType];
            SaveFriendMenuData();

            SetupFriendListView(_mode);

            return null;
        }

        public object OnElevationButtonClick(GameObject target, object[] param)
        {
            SoundPlayer.SELECT();

            // Flips the direction, then updates the label, saves and rebuilds the list the same
            // way as the sort button.
            IsSortDescending = !IsSortDescending;

            _elevationButtonText.text = elevationButtonTexts[IsSortDescending ? 1 : 0];
            SaveFriendMenuData();

            SetupFriendListView(_mode);

            return null;
        }



        // リスト処理

        private void SetupFriendListView(eFriendMode mode)
        {
            // ソートする
            List<FriendInfo> sort_list = GetCurrentList(mode);

            // Set before the null check, so the sorted list is kept even when no view exists.
            _currentList = sort_list;

            if (null == _friendListView) { return; }

            // Two serializer steps. The first clears the old rows, registers the callbacks and
            // adds one data entry per friend, keyed by LIST_ITEM_NAME. The second repositions and
            // scrolls after the items exist.
            CoroutineManager.BeginSerializer().Add(() =>
            {
                // 削除
                _friendListView.RemoveItemDataAll();
                _friendListView.RemoveItemAll();

                // コールバック登録
                _friendListView.SetInitializeItemCallback(InitializeFriendItemCallback);
                _friendListView.SetItemDataChangedCallback(ChangedFriendItemDataCallback);

                if (_currentList != null && _currentList.Count > 0)
                {
                    foreach (FriendInfo info in _currentList)
                    {
                        ListItemData data = _friendListView.AddItemData<ListItemData>(string.Format(LIST_ITEM_NAME, info.gameuserId), info);
                    }
                }
                else
                {
                    // アイテムが存在しないと表示がおかしくなるのでダミーデータを設定する
                    FriendInfo dummy = new FriendInfo();

                    // The placeholder's nickname holds a text key, not a name;
                    // ChangedFriendItemDataCallback turns it into localized text. LIST and any
                    // other mode use the no-friends key, and REQUEST uses the no-requests key.
                    switch (mode)
                    {
                        case eFriendMode.LIST:
                        default:
                            dummy.gameuserId = "Data_Not_Available";
                            dummy.nickname = "Friend_Search_Not_Friends";
                            break;
                        case eFriendMode.REQUEST:
                            dummy.gameuserId = "Data_Not_Available";
                            dummy.nickname = "Friend_Search_Not_Reques";
                            break;
                    }

                    ListItemData data = _friendListView.AddItemData<ListItemData>(string.Format(LIST_ITEM_NAME, dummy.gameuserId), dummy);
                }

                return null;
            })
            .Add(() =>
            {
                if (_friendListView != null)
                {
                    // 再構成
                    _friendListView.RepositionItem();

                    // スクロール位置を先頭に戻しておく
                    _friendListView.ScrollPosition = new Vector2(0.0f, 1.0f);
                }

                return null;
            }).AsStart();
        }

        private object InitializeFriendItemCallback(GameObject target, object[] cbParams)
        {
            // Runs when a row is created. It adds a UIButtonCtrl to the row's card so a long press
            // opens CardDetails. The sorting order is one above this canvas so the details draw on
            // top.
            UIFriendListItem listItem = cbParams[0] as UIFriendListItem;
            if (null == listItem)
            {
                return null;
            }

            if (listItem.ui == null || listItem.ui.UIPartsCardChild == null)
            {
                return null;
            }

            UIButtonCtrl buttonCtrl = listItem.ui.UIPartsCardChild.gameObject.AddComponent<UIButtonCtrl>();
            buttonCtrl.mScrollRectEx = _friendListView.GetComponent<ScrollRectEx>();
            buttonCtrl.onLongPress.AddListener(() =>
            {
                var entryParam = new CardDetails.SceneEntryParam();
                entryParam.mode = CardDetails.eDetailMode.OTHER;
                // cardData is read when the long press happens, so a row that was reused for
                // another friend shows that friend's card.
                entryParam.cardData = listItem.ui.UIPartsCardChild.cardData;
                entryParam.canvasSortingOrder = _topCanvas.sortingOrder + 1;

                this.EntrySubScene<CardDetails>(entryParam);
            });

            return null;
        }
        private object ChangedFriendItemDataCallback(GameObject target, object[] cbParams)
        {
            // Runs each time a row is bound to data. Rows can be reused, so the button state,
            // handlers and display are all set again here.
            UIFriendListItem listItem = cbParams[0] as UIFriendListItem;
            ListItemData data = cbParams[1] as ListItemData;
            if (null == listItem || null == data)
            {
                return null;
            }

            UIButtonCtrl ButtonCtrl = listItem.gameObject.GetComponent<UIButtonCtrl>();
            if (ButtonCtrl != null)
            {
                ButtonCtrl.Reset();
            }

            FriendInfo info = data.ItemData as FriendInfo;
            if (null == info)
            {
                return null;
            }

            // The reserved ID marks the placeholder. Its nickname key is localized and shown with
            // the NOTHING status, and no buttons are wired.
            if (info.gameuserId == "Data_Not_Available")
            {
                string str = getText(info.nickname);
                listItem.ui.SetDisplay(UIPartsFriendChild.eStatus.NOTHING, str);
                return null;
            }

            // アイテムの表示を変更する
            if (listItem.ui != null)
            {
                // Friend rows get the support, release and accept/refuse handlers. SetDetail
                // receives the category so the row shows the card in the selected slot.
                listItem.ui.ButtonClickAction = null;
                listItem.ui.SupportButtonClickAction = OpenSupportDeck;
                listItem.ui.ReleaseButtonClickAction = OpenReleaseConfirmDialog;
                listItem.ui.ProprietyButtonClickAction = OpenProprietyConfirmDialog;

                listItem.ui.SetDisplay(UIPartsFriendChild.eStatus.DISPLAY, string.Empty);
                listItem.ui.SetDetail(info, (int)CardCategory);
            }

            return null;
        }

        /// <summary>
        /// リストの要素を削除する
        /// </summary>
        /// <param name="ids"></param>
        private void RemoveFriendListItems(string[] deleteIds)
        {
            // Removes each ID's data entry and view item by the same LIST_ITEM_NAME key, then
            // repositions once after all removals.
            if (null == deleteIds || deleteIds.Length <= 0)
            {
                return;
            }

            for (int i = 0; i < deleteIds.Length; i++)
            {
                string id = string.Format(LIST_ITEM_NAME, deleteIds[i]);
                _friendListView.RemoveItemData(id);
                _friendListView.RemoveItem(id);
            }

            _friendListView.RepositionItem();
        }

        /// <summary>
        /// データを削除する
        /// </summary>
        /// <param name="_friendList"></param>
        /// <param name="deleteIds"></param>
        private void RemoveDataList(ref List<FriendInfo> _friendList, string[] deleteIds)
        {
            // Removes the first entry for each ID from the list passed by reference. When Find
            // finds no match it returns null; Remove(null) then finds nothing, so that ID is
            // skipped.
            if (null == _friendList || _friendList.Count <= 0)
            {
                return;
            }

            if (null == deleteIds || deleteIds.Length <= 0)
            {
                return;
            }

            for (int i = 0; i < deleteIds.Length; i++)
            {
                _friendList.Remove(_friendList.Find((obj) => { return obj.gameuserId == deleteIds[i]; }));
            }
        }

        #region API

        /// <summary>
        /// フレンドリストを再取得する
        /// </summary>
        private void CallGetFriendListAPI()
        {
            // Sends the request and ends the loading indicator started by the reply flow
            // immediately after the call is made.
            WebAPI.API_GetFriendList api = new WebAPI.API_GetFriendList(GetFriendListApiCBComplete);
            api.Call();

            LocalSystem<NowLoading>.Instance.EndLoading_S();
        }

        // リスト取得コールバック関数
        private void GetFriendListApiCBComplete(string result_info, int result_code, WebAPI.API_GetFriendList.ResultData result)
        {
            // Splits the new list again and updates the counter. The visible list view and the
            // request badge are left as they are.
            _dataList = new List<FriendInfo>(result.friendList);

            UpdateFriendListDataAll();

            SetFriendCount(_friendList.Count);
        }

        /// <summary>
        /// フレンド申請を返信する
        /// </summary>
        private void CallReplyRequestFriendAPI(string gameuserId, int consent)
        {
            // Marks that a reply was sent. _removeTargetId tells the success callback which row to
            // remove. WaitApi keeps dialogs from starting another call that would overwrite it.
            _hasRequestUpdate = true;
            m_Step = eFriendStep.WaitApi;
            _removeTargetId = gameuserId;

            WebAPI.API_ReplyRequestFriend api = new WebAPI.API_ReplyRequestFriend(gameuserId, (int)consent, ReplyRequestFriendApiCBComplete, ReplyRequestFriendApiCBError);
            api.Call();

            LocalSystem<NowLoading>.Instance.StartLoading_S();
        }

        private string _removeTargetId;

        private void ReplyRequestFriendApiCBComplete(string result_info, int result_code, WebAPI.API_ReplyRequestFriend.ResultData result)
        {
            // Removes the user from the view and from _pendingList and updates the badge. It then
            // fetches the list again so an accepted user appears in _friendList.
            string[] array_temp = { _removeTargetId };

            RemoveFriendListItems(array_temp);
            RemoveDataList(ref _pendingList, array_temp);

            SetRequestUserCount(_pendingList.Count);

            CallGetFriendListAPI();

            m_Step = eFriendStep.Runing;
        }

        private EnhancedEnumerator ReplyRequestFriendApiCBError(string result_info, int result_code)
        {
            // Restores Runing and ends loading first, so the screen stays usable. Known
            // result_info codes show a localized window and return EnhancedEnumerator.NOP(); any
            // other error returns null.
            m_Step = eFriendStep.Runing;

            LocalSystem<NowLoading>.Instance.EndLoading_S();

            if (false == string.IsNullOrEmpty(result_info))
            {
                string memo = string.Empty;
                switch (result_info)
                {
                    case "max_value": memo = "Friend_List_Max"; break; // フレンド登録上限に到達しました
                    case "max_value_target": memo = "Friend_List_Max_Target"; break; // 対象のフレンド登録数が上限に到達している為申請できません
                }

                if (!string.IsNullOrEmpty(memo))
                {
                    string detail = getText(memo);
                    string button_txt = getText("Friend_List_Max_Pop_Close");
                    SingletonGO<CommonWindow>.Instance.SetUp(null, detail, button_txt, () =>
                        {
                            SoundPlayer.OK();
                        },
                        true, false, true);

                    return EnhancedEnumerator.NOP();
                }
            }
            return null;
        }

        /// <summary>
        /// フレンド解除
        /// </summary>
        /// <param name="gameuserId"></param>
        private void CallFriendReleaseAPI(string gameuserId)
        {
            // Shares the _removeTargetId slot and the WaitApi step with the reply and request
            // calls.
            m_Step = eFriendStep.WaitApi;
            _removeTargetId = gameuserId;

            WebAPI.API_FriendRelease api = new WebAPI.API_FriendRelease(gameuserId, FriendReleaseApiCBComplete, FriendReleaseApiCBError);
            api.Call();

            LocalSystem<NowLoading>.Instance.StartLoading_S();
        }

        private void FriendReleaseApiCBComplete(string result_info, int result_code, WebAPI.API_FriendRelease.ResultData result)
        {
            // Only the friend data and view change here. The counter shows the new count, so 12
            // friends becomes "11/30人".
            string[] array_temp = { _removeTargetId };

            RemoveFriendListItems(array_temp);
            RemoveDataList(ref _friendList, array_temp);

            SetFriendCount(_friendList.Count);
            m_Step = eFriendStep.Runing;

            LocalSystem<NowLoading>.Instance.EndLoading_S();
        }

        private EnhancedEnumerator FriendReleaseApiCBError(string result_info, int result_code)
        {
            // Restores Runing and ends loading without a message; the list is left unchanged.
            m_Step = eFriendStep.Runing;

            LocalSystem<NowLoading>.Instance.EndLoading_S();

            return null;
        }

        ///////// SEARCH
        /// <summary>
        /// 検索リストを更新する
        /// </summary>
        private void SetupSearchListView()
        {
            // Same two-step rebuild as the friend view, but it uses _searchList as stored, without
            // sorting. An empty list shows a placeholder with _searchNonMessage, or the no-friends
            // key when that is empty.
            if (null == _searchListView) { return; }

            CoroutineManager.BeginSerializer().Add(() =>
            {
                // 削除
                _searchListView.RemoveItemDataAll();
                _searchListView.RemoveItemAll();

                // コールバック登録
                _searchListView.SetInitializeItemCallback(InitializeSearchItemCallback);
                _searchListView.SetItemDataChangedCallback(ChangedSearchItemDataCallback);

                if (_searchList != null && _searchList.Count > 0)
                {
                    foreach (FriendInfo info in _searchList)
                    {
                        ListItemData data = _searchListView.AddItemData<ListItemData>(string.Format(LIST_ITEM_NAME, info.gameuserId), info);
                    }
                }
                else
                {
                    // アイテムが存在しないと表示がおかしくなるのでダミーデータを設定する
                    FriendInfo dummy = new FriendInfo();
                    dummy.gameuserId = "Data_Not_Available";
                    if (false == string.IsNullOrEmpty(_searchNonMessage))
                    {
                        dummy.nickname = _searchNonMessage;
                    }
                    else
                    {
                        dummy.nickname = "Friend_Search_Not_Friends";
                    }

                    ListItemData data = _searchListView.AddItemData<ListItemData>(string.Format(LIST_ITEM_NAME, dummy.gameuserId), dummy);
                }

                return null;
            })
            .Add(() =>
            {
                if (_searchListView != null)
                {
                    // 再構成
                    _searchListView.RepositionItem();

                    // スクロール位置を先頭に戻しておく
                    _searchListView.ScrollPosition = new Vector2(0.0f, 1.0f);
                }

                return null;
            }).AsStart();
        }

        private object InitializeSearchItemCallback(GameObject target, object[] cbParams)
        {
            // Same long-press setup as friend rows: a long press on the card opens CardDetails
            // above this canvas.
            UIFriendListItem listItem = cbParams[0] as UIFriendListItem;
            if (null == listItem)
            {
                return null;
            }

            if (listItem.ui == null || listItem.ui.UIPartsCardChild == null)
            {
                return null;
            }

            UIButtonCtrl buttonCtrl = listItem.ui.UIPartsCardChild.gameObject.AddComponent<UIButtonCtrl>();
            buttonCtrl.mScrollRectEx = _friendListView.GetComponent<ScrollRectEx>();
            buttonCtrl.onLongPress.AddListener(() =>
            {
                var entryParam = new CardDetails.SceneEntryParam();
                entryParam.mode = CardDetails.eDetailMode.OTHER;
                entryParam.cardData = listItem.ui.UIPartsCardChild.cardData;
                entryParam.canvasSortingOrder = _topCanvas.sortingOrder + 1;

                this.EntrySubScene<CardDetails>(entryParam);
            });
            return null;
        }

        private object ChangedSearchItemDataCallback(GameObject target, object[] cbParams)
        {
            // Search rows wire the support and request buttons instead of release and accept;
            // placeholder handling matches friend rows.
            UIFriendListItem listItem = cbParams[0] as UIFriendListItem;
            ListItemData data = cbParams[1] as ListItemData;
            if (null == listItem || null == data)
            {
                return null;
            }

            UIButtonCtrl ButtonCtrl = listItem.gameObject.GetComponent<UIButtonCtrl>();
            if (ButtonCtrl != null)
            {
                ButtonCtrl.Reset();
            }

            FriendInfo info = data.ItemData as FriendInfo;
            if (null == info)
            {
                return null;
            }

            if (info.gameuserId == "Data_Not_Available")
            {
                string str = getText(info.nickname);
                listItem.ui.SetDisplay(UIPartsFriendChild.eStatus.NOTHING, str);
                return null;
            }

            // アイテムの表示を変更する
            if (listItem.ui != null)
            {
                listItem.ui.ButtonClickAction = null;
                listItem.ui.SupportButtonClickAction = OpenSupportDeck;
                listItem.ui.RequestButtonClickAction = OpenRequestConfirmDialog;

                listItem.ui.SetDisplay(UIPartsFriendChild.eStatus.DISPLAY, string.Empty);
                listItem.ui.SetDetail(info, (int)CardCategory);
            }
            return null;
        }

        /// <summary>
        /// 指定したIDのユーザーを検索する
        /// </summary>
        /// <param name="gameuserId"></param>
        private void CallSearchUserFromUidAPI(string gameuserId)
        {
            // Not guarded by m_Step. The results replace _searchList in the callbacks.
            WebAPI.API_SearchUserFromUid api = new WebAPI.API_SearchUserFromUid(gameuserId, SearchUserFromUidApiCBComplete, SearchUserFromUidApiCBError);
            api.Call();
            LocalSystem<NowLoading>.Instance.StartLoading_S();
        }

        private void SearchUserFromUidApiCBComplete(string result_info, int result_code, WebAPI.API_SearchUserFromUid.ResultData result)
        {
            // result.dataList is a single FriendInfo, not a list. It is marked APPLYING and
            // becomes the only search result. A null result leaves the list empty, so the
            // placeholder row appears.
            _searchList.Clear();
            if (result.dataList != null)
            {
                FriendInfo info = result.dataList;
                info.status = (int)eFriendStatus.APPLYING;
                _searchList.Add(info);
            }

            SetupSearchListView();
            LocalSystem<NowLoading>.Instance.EndLoading_S();
        }

        // エラーコード = 19屋が返ってきた時はこっちの処理が行われる
        private EnhancedEnumerator SearchUserFromUidApiCBError(string result_info, int result_code)
        {
            LocalSystem<NowLoading>.Instance.EndLoading_S();

            // Each known code clears the results, rebuilds the view with its message key and
            // returns NOP. An unknown non-zero code clears _searchList without rebuilding the view
            // and returns null, as code 0 does.
            if (result_code != 0)
            {
                _searchList.Clear();
                _searchNonMessage = string.Empty;

                switch (result_code)
                {
                    case 190001: // 既にフレンド
                        _searchNonMessage = "Friend_Search_Friends";
                        SetupSearchListView();
                        break;
                    case 190002: // フレンド申請中
                        _searchNonMessage = "Friend_Search_Requested";
                        SetupSearchListView();
                        break;
                    case 190003: // 相手からフレンド申請が来ている
                        _searchNonMessage = "Friend_Search_Request_Came";
                        SetupSearchListView();
                        break;
                    case 190000: // 0件
                        _searchNonMessage = "Friend_Search_Not_Friends";
                        SetupSearchListView();
                        break;
                }

                if (!string.IsNullOrEmpty(_searchNonMessage))
                {
                    return EnhancedEnumerator.NOP();
                }
            }
            return null;
        }

        /// <summary>
        /// 指定したIDのユーザーへフレンド申請する
        /// </summary>
        /// <param name="gameuserId"></param>
        private void CallRequestFriendAPI(string gameuserId)
        {
            this.m_Step = eFriendStep.WaitApi;
            _removeTargetId = gameuserId;

            // The fourth argument is a further callback that only ends the loading indicator.
            WebAPI.API_RequestFriend api = new WebAPI.API_RequestFriend(gameuserId, RequestFriendApiCBComplete, RequestFriendApiCBError, () =>
            {
                LocalSystem<NowLoading>.Instance.EndLoading_S();
            });
            api.Call();
            LocalSystem<NowLoading>.Instance.StartLoading_S();
        }

        private void RequestFriendApiCBComplete(string result_info, int result_code, WebAPI.API_RequestFriend.ResultData result)
        {
            // Only the row is removed from the search view; _searchList keeps the entry. The
            // search input text is cleared.
            string[] array_temp = { _removeTargetId };
            RemoveSearchListItems(array_temp);

            m_Step = eFriendStep.Runing;

            if (_inputFieldText != null)
            {
                _inputFieldText.text = string.Empty;
            }

            LocalSystem<NowLoading>.Instance.EndLoading_S();
        }

        private EnhancedEnumerator RequestFriendApiCBError(string result_info, int result_code)
        {
            // Same handling as the reply error: restore Runing, end loading, and show a window for
            // the two known limit codes.
            m_Step = eFriendStep.Runing;
            LocalSystem<NowLoading>.Instance.EndLoading_S();

            if (false == string.IsNullOrEmpty(result_info))
            {
                string memo = string.Empty;
                switch (result_info)
                {
                    case "max_value": memo = "Friend_List_Max"; break; // フレンド登録上限に到達しました
                    case "max_value_target": memo = "Friend_List_Max_Target"; break; // 対象のフレンド登録数が上限に到達している為申請できません
                }

                if (false == string.IsNullOrEmpty(memo))
                {
                    string detail = getText(memo);
                    string button_txt = getText("Friend_List_Max_Pop_Close");
                    SingletonGO<CommonWindow>.Instance.SetUp(null, detail, button_txt, () =>
                    {
                        SoundPlayer.OK();
                    },
                    true, false, true);

                    return EnhancedEnumerator.NOP();
                }
            }
            return null;
        }

        /// <summary>
        /// 検索リストの要素を削除する
        /// </summary>
        /// <param name="ids"></param>
        private void RemoveSearchListItems(string[] deleteIds)
        {
            // Same key-based removal as RemoveFriendListItems, applied to the search view.
            if (null == deleteIds || deleteIds.Length <= 0)
            {
                return;
            }

            for (int i = 0; i < deleteIds.Length; i++)
            {
                string id = string.Format(LIST_ITEM_NAME, deleteIds[i]);
                _searchListView.RemoveItemData(id);
                _searchListView.RemoveItem(id);
            }

            _searchListView.RepositionItem();
        }

        #endregion

        /// <summary>
        /// 検索する
        /// </summary>
        /// <param name="target"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public object OnSearchButtonClick(GameObject target, object[] param)
        {
            if (_inputFieldText == null)
            {
                return null;
            }

            string id = _inputFieldText.text;

            // Empty input plays the NG sound and sends no request.
            if (String.IsNullOrEmpty(id))
            {
                SoundPlayer.NG();
                return null;
            }

            // Both IDs are parsed as integers, so leading zeros do not stop a match against the
            // player's own ID. Text that is not a number is passed to the search as typed.
            int myUid;
            int inputUid;
            if (!int.TryParse(_userData.viewUserUid, out myUid) || !int.TryParse(id, out inputUid) || myUid != inputUid)
            {
                CallSearchUserFromUidAPI(id);
            }
            else
            {
                // Searching for one's own ID skips the API: own ID "42" and input "0042" both
                // parse to 42, so the Myself message is shown in the placeholder row.
                _searchList.Clear();
                _searchNonMessage = "Friend_Search_Myself";
                SetupSearchListView();
            }

            // The OK sound plays both when a search is sent and when one's own ID is entered.
            SoundPlayer.OK();

            return null;
        }

        #region 並び替え

        private List<FriendInfo> GetCurrentList(eFriendMode mode)
        {
            // The source list is chosen by the _mode field, and a new list ordered by
            // CalcSortValue is returned. LINQ ordering is stable, so ties keep their input order.
            // For LEVEL ascending, card levels 30, 10 and no card give 0, 10, 30.
            List<FriendInfo> ret = new List<FriendInfo>();

            // リストの中身を取ってくる
            switch (_mode)
            {
                case eFriendMode.LIST:
                    ret = _friendList;
                    if (IsSortDescending)
                    {
                        ret = ret.OrderByDescending((c) => { return CalcSortValue(c, SortType); }).ToList();
                    }
                    else
                    {
                        ret = ret.OrderBy((c) => { return CalcSortValue(c, SortType); }).ToList();
                    }
                    break;

                case eFriendMode.REQUEST:
                    ret = _pendingList;
                    if (IsSortDescending)
                    {
                        ret = ret.OrderByDescending((c) => { return CalcSortValue(c, SortType); }).ToList();
                    }
                    else
                    {
                        ret = ret.OrderBy((c) => { return CalcSortValue(c, SortType); }).ToList();
                    }
                    break;

                case eFriendMode.SEARCH:
                    ret = _searchList;
                    if (IsSortDescending)
                    {
                        ret = ret.OrderByDescending((c) => { return CalcSortValue(c, SortType); }).ToList();
                    }
                    else
                    {
                        ret = ret.OrderBy((c) => { return CalcSortValue(c, SortType); }).ToList();
                    }
                    break;
            }

            return ret;
        }

        private int CalcSortValue(FriendInfo info, eFriendSortType sortType)
        {
            // A missing friend or card list sorts as 0. The card comes from the saved CardCategory
            // property, not from an argument.
            int ret = 0;
            if (null == info || null == info.supportCardList)
            {
                return ret;
            }

            FriendCardData card = null;
            switch (CardCategory)
            {
                case eFriendCardCategory.FREE: card = info.supportCardList.free; break;
                case eFriendCardCategory.ATTACK: card = info.supportCardList.atk; break;
                case eFriendCardCategory.RECOVERY: card = info.supportCardList.heal; break;
                case eFriendCardCategory.BUFF: card = info.supportCardList.up; break;
                case eFriendCardCategory.DEBUFF: card = info.supportCardList.down; break;
            }

            var mstCard = (card != null) ? card.mstCardInfo : null;

            switch (sortType)
            {
                case eFriendSortType.LOGIN:

                    // Elapsed minutes since the last login, negated when positive. A login 90
                    // minutes ago gives -90 and one 10 minutes ago gives -10. Ascending therefore
                    // lists the longest-absent first, and descending the most recent first.
                    DateTime LastLoginData = info.lastLoginDate.Parse();
                    TimeSpan elapsed_time = Zenlavan.WebAPI.DateTimePHP.AdjustUtcNow - LastLoginData;
                    var nowTime = info.lastLoginDate.Parse().Subtract(SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.nowDate.Parse());
                    ret = (int)elapsed_time.TotalMinutes;

                    if (0 < ret)
                    {
                        ret *= -1;
                    }
                    break;

                case eFriendSortType.LEVEL:
                    if (card != null)
                    {
                        // Uses the slot's level even when its cardId is 0; only a null card sorts
                        // as 0.
                        ret = card.level;
                    }
                    else
                    {
                        ret = 0;
                    }
                    break;

                case eFriendSortType.ATTACK:
                    // Stat sorts need a card with a nonzero cardId and master data. The value is
                    // computed by Utility.CalculateCardParameterByLevel from the level, max level
                    // and that stat's min and max. Missing data sorts as 0.
                    if (card != null && card.cardId != 0 && mstCard != null)
                    {
                        ret = Utility.CalculateCardParameterByLevel(card.level, mstCard.baseData.maxLevel, mstCard.baseData.atkMin, mstCard.baseData.atkMax);
                    }
                    else
                    {
                        ret = 0;
                    }
                    break;

                case eFriendSortType.DEFFENCE:
                    if (card != null && card.cardId != 0 && mstCard != null)
                    {
                        ret = Utility.CalculateCardParameterByLevel(card.level, mstCard.baseData.maxLevel, mstCard.baseData.defMin, mstCard.baseData.defMax); 
                    }
                    else
                    {
                        ret = 0;
                    }
                    break;

                case eFriendSortType.HP:
                    if (card != null && card.cardId != 0 && mstCard != null)
                    {
                        ret = Utility.CalculateCardParameterByLevel(card.level, mstCard.baseData.maxLevel, mstCard.baseData.hpMin, mstCard.baseData.hpMax); 
                    }
                    else
                    {
                        ret = 0;
                    }
                    break;
            }

            return ret;
        }

        //リストのなかから指定のスキルを持つものだけ選別する。
        //type:["free", "atk", "heal", "up", "down"]の五種類
        private List<FriendInfo> SelectFriendInfo(ref List<FriendInfo> list, string type)
        {
            // Returns a new list of friends whose card in the given slot has a positive cardId.
            // Null entries and friends without a card list are skipped. A type string that matches
            // none of the SUPPORT_TYPE constants gives an empty list.
            List<FriendInfo> ret = new List<FriendInfo>();
            if (null == list)
            {
                return ret;
            }

            foreach (FriendInfo info in list)
            {
                if (null == info || null == info.supportCardList)
                {
                    continue;
                }

                FriendCardData card = null;
                if (type == SUPPORT_TYPE_FREE) { card = info.supportCardList.free; }
                else if (type == SUPPORT_TYPE_ATK) { card = info.supportCardList.atk; }
                else if (type == SUPPORT_TYPE_HEAL) { card = info.supportCardList.heal; }
                else if (type == SUPPORT_TYPE_BUFF) { card = info.supportCardList.up; }
                else if (type == SUPPORT_TYPE_DEBUFF) { card = info.supportCardList.down; }

                if (card != null && card.cardId > 0)
                {
                    ret.Add(info);
                }
            }

            return ret;
        }

        #endregion
    }
}
