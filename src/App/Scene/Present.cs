/*
 * Runs the present box screen, where the player views pending presents and receives them.
 * StartScene queues one serializer: a player data refresh, the asset bundle, the shared list
 * prefab, the window prefab, the row prefab, and then the present list request; the row prefab
 * step calls setupSceneUI, and the list reply fills a vertical ListView through InitialViewList.
 * Receiving one or all presents snapshots the player's currencies and calls the receive API. Its
 * reply is merged into mPresentResultList, shown in a result dialog, followed by one character
 * unlock dialog per queued id, and the list is reloaded. The callGetPresentApi flag is set when a
 * receive starts and is cleared only when the list view is rebuilt; until then close and further
 * receives are ignored.
 */
namespace App.Scene
{
    using Zenlavan;
    using App;
    using App.MasterData;
    using App.WebAPI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// SLua's DoNotToLua attribute keeps this scene class out of the generated Lua bindings.
    /// </summary>
    [SLua.DoNotToLua]
    public class Present : SceneBase
    {
        /// <summary>
        /// Home sub-scene taken from the root scene; it owns the back button. It is looked up again
        /// in StartScene and whenever a result dialog opens, because those dialogs redirect the
        /// back button to resultDialogBackKey.
        /// </summary>
        private Home m_HomeScene;
        /// <summary>
        /// Instance of the window prefab and the base for every path lookup. Its Canvas
        /// sortingOrder is used to place unlock dialogs above it, and DestroyScene removes it.
        /// </summary>
        private UnityEngine.GameObject mObjRoot;
        /// <summary>
        /// Header area under the window content ("Point/top"). updateDataUI writes the
        /// stored-present count and the sort label into it, and setupSceneUI finds the sort button
        /// here.
        /// </summary>
        private UnityEngine.GameObject mObjTop;
        /// <summary>
        /// Footer area ("Point/Under"). It holds the currency and card-count texts and the
        /// receive-all button.
        /// </summary>
        private UnityEngine.GameObject mObjUnder;
        private Home mHome;
        /// <summary>
        /// Animator on UI_Layout_Window, driven by the "Open" and "Close" bools. Closing waits
        /// until layer 0 reaches "Base Layer.Hide", and UpdateScene steps it by the frame time.
        /// </summary>
        private Animator mAnmWin;
        private int mItemCount;
        /// <summary>
        /// Character ids returned by the receive API. They are dequeued one at a time, so at most
        /// one unlock dialog is open and the next opens when it closes.
        /// </summary>
        private Queue<int> mUnlockedCharaIds;
        /// <summary>
        /// Receive-all button, stored even when it has no Button component. updateDataUI makes it
        /// interactable only while the player's presentNum is above zero.
        /// </summary>
        private Button mAllRecvBtn;
        /// <summary>
        /// Result dialog opened by CallResultDialog; resultDialogBackKey cancels it when the back
        /// button is pressed.
        /// </summary>
        private PresentResultDialogCtrl m_SettingDialog = null;
        /// <summary>
        /// Last successful list response. It is set to null when the server reports no presents or
        /// returns an empty list, and ApiCallAfter_PresentList then builds an empty list.
        /// </summary>
        private API_GetPresentList.ResultData mDataSrc;
        /// <summary>
        /// All when the receive call was made with present id -1, otherwise One. It chooses between
        /// the multi-row result dialog and the single-line popup.
        /// </summary>
        public eReciveMode mReciveMode;
        /// <summary>
        /// Lock for receive requests. onBtnReceiveOne and onBtnReceiveAll set it, and
        /// updateListViewItem clears it after the reloaded list is drawn, so close, single receive
        /// and receive-all are ignored in between.
        /// </summary>
        private bool callGetPresentApi = false;
        /// <summary>
        /// Set to true by every AccessSerializer_PresentGet call. When it is false, the receive
        /// completion skips the result dialog and goes straight to the unlock dialogs.
        /// </summary>
        public bool mDialogResultOn;
        /// <summary>
        /// Name given to the list view when it is created; DestroyScene uses the same name to ask
        /// UIManager to destroy it.
        /// </summary>
        private static readonly string PRESENT_LISTVIEW_NAME = "PresentListView";
        private static readonly string PRESENT_BUNDLE = "ui/menu/submenu_pretent.assetbundle";
        /// <summary>
        /// Static, so the chosen sort order outlives this scene instance and applies the next time
        /// the screen opens. It starts at Old.
        /// </summary>
        private static eSortOrder mSortMode = eSortOrder.Old;
        #region FindAction
        /// <summary>
        /// Finds a child by a slash-separated path relative to aObj and passes it to aAct. When the
        /// object, path or child is missing, the callback is silently skipped, so fields assigned
        /// inside it stay as they were.
        /// </summary>
        private System.Action<UnityEngine.GameObject, string, System.Action<UnityEngine.GameObject>> FindAction = new System.Action<UnityEngine.GameObject, string, System.Action<UnityEngine.GameObject>>((UnityEngine.GameObject aObj, string aStr, System.Action<UnityEngine.GameObject> aAct) =>
        {
            if (aObj && !string.IsNullOrEmpty(aStr))
            {
                Transform aFind = aObj.transform.FindChild(aStr);
                if (aFind && null != aAct)
                {
                    aAct(aFind.gameObject);
                }
            }
        });
        /// <summary>
        /// Same lookup as FindAction, but the callback runs only when the found child has a UI Text
        /// component.
        /// </summary>
        private System.Action<UnityEngine.GameObject, string, System.Action<Text>> FindTextAction = new System.Action<UnityEngine.GameObject, string, System.Action<Text>>((UnityEngine.GameObject aObj, string aStr, System.Action<Text> aAct) =>
        {
            if (aObj && !string.IsNullOrEmpty(aStr))
            {
                Transform aFind = aObj.transform.FindChild(aStr);
                if (aFind)
                {
                    Text find = aFind.GetComponent<Text>();
                    if (find && null != aAct)
                    {
                        aAct(find);
                    }
                }
            }
        });
        #endregion FindAction
        #region ack_dataSave
        /// <summary>
        /// Holds the loaded bundle, prefabs, scroll area and list view that the list setup steps
        /// share.
        /// </summary>
        public PresentUI mPresentUI = new PresentUI();
        /// <summary>
        /// Static text mapper, fetched lazily by getText and GetMaterialName and shared by every
        /// instance.
        /// </summary>
        public static LocalizedTextMapper mTextMap;
        /// <summary>
        /// Cap on rows taken from a list response. For example, 80 returned presents give 50 rows:
        /// the first 50 in response order, before sorting.
        /// </summary>
        private int mMaxList = 50;
        /// <summary>
        /// Currency snapshot taken just before a receive request. The receive completion subtracts
        /// it from the returned user data to find how much of each currency was gained.
        /// </summary>
        private API_GetPresent.Userdata mBackup = new API_GetPresent.Userdata();
        /// <summary>
        /// Presents from the last list response in server order, capped at mMaxList. Sorting reads
        /// from it, and receive-all collects its indexes.
        /// </summary>
        private List<API_GetPresentList.DataList> mDataListSrc = new List<API_GetPresentList.DataList>();
        /// <summary>
        /// Sorted copy of mDataListSrc that the list view rows are built from. It is cleared
        /// whenever a list or receive request is queued.
        /// </summary>
        private List<API_GetPresentList.DataList> mDataListDis = new List<API_GetPresentList.DataList>();
        #endregion ack_dataSave
        /// <summary>
        /// Summary rows (name and formatted count) from the last receive. The result dialogs read
        /// them.
        /// </summary>
        public List<PresentResultList> mPresentResultList = new List<PresentResultList>();
        #region text
        /// <summary>
        /// Looks up the key under the "1350." prefix and fills its placeholders from args. For
        /// example, getText("Present_ListNum", 12) reads "1350.Present_ListNum" and formats 12 into
        /// it. It returns an empty string when the mapper or the text is missing.
        /// </summary>
        public string getText(string aKey, params object[] args)
        {
            string ret = string.Empty;
            if (mTextMap == null)
            {
                mTextMap = LocalizeManager.GetInstance(true).TextMapper;
            }
            if (mTextMap != null)
            {
                ret = mTextMap.GetText("1350." + aKey);
            }
            // Only non-empty text goes through string.Format, so a missing key never reaches the
            // formatter.
            if (!string.IsNullOrEmpty(ret) && ret != string.Empty)
            {
                return string.Format(ret, args);
            }
            else
            {
                return string.Empty;
            }
        }

        public string getUnconfirmedText(string aKey)
        {
            return GetUnconfirmedText(aKey);
        }
        /// <summary>
        /// Maps the five UT_CATEGORY_ currency keys to their MN_ keys, then looks the result up as
        /// a material name. For example, "UT_CATEGORY_MONEY" becomes "1330.MN_MONEY". Any other key
        /// is looked up unchanged.
        /// </summary>
        public static string GetUnconfirmedText(string aKey)
        {
            switch (aKey)
            {
                case "UT_CATEGORY_FREEPOINT":
                    aKey = "MN_FREEPOINT";
                    break;
                case "UT_CATEGORY_FRIENDPOINT":
                    aKey = "MN_FRIENDPOINT";
                    break;
                case "UT_CATEGORY_MONEY":
                    aKey = "MN_MONEY";
                    break;
                case "UT_CATEGORY_RRKPOINT":
                    aKey = "MN_RRKPOINT";
                    break;
                case "UT_CATEGORY_PAIDPOINT":
                    aKey = "MN_PAIDPOINT";
                    break;
                default:
                    break;
            }
            return GetMaterialName(aKey);
        }
        /// <summary>
        /// Reads the key under the "1330." prefix. Unlike getText, it applies no formatting and
        /// returns the mapper's text as it comes, or an empty string when there is no mapper.
        /// </summary>
        public static string GetMaterialName(string aKey)
        {
            if (mTextMap == null)
            {
                mTextMap = LocalizeManager.GetInstance(true).TextMapper;
            }
            if (mTextMap != null)
            {
                return mTextMap.GetText("1330." + aKey);
            }
            return string.Empty;
        }
        #endregion text
        #region ui
        /// <summary>
        /// Moves to the next sort mode by numeric value and wraps at the enum's length. With New =
        /// 0 and Old = 1, Old becomes 2, which wraps to 0 (New).
        /// </summary>
        private void changeSortOder()
        {
            int cnt = System.Enum.GetNames(typeof(eSortOrder)).Length;
            int idx = (int)mSortMode;
            idx++;
            if (idx >= cnt)
            {
                idx = 0;
            }
            mSortMode = (eSortOrder)idx;
        }
        /// <summary>
        /// Points the Home back button at OnBackButton, which closes this screen. The result
        /// dialogs call it again on close, because while they are open the back button goes to
        /// resultDialogBackKey.
        /// </summary>
        protected void SetBackBtnHandler()
        {
            if (m_HomeScene)
            {
                m_HomeScene.SetBackBtnHandler(new UIManager.EventCallback(OnBackButton));
            }
        }

        /// <summary>
        /// Back-button handler used while a result dialog is open. It cancels that dialog if there
        /// is one and returns true either way.
        /// </summary>
        public object resultDialogBackKey(UnityEngine.GameObject target, object[] cbParams)
        {
            if (m_SettingDialog)
            {
                m_SettingDialog.Cancel();
            }
            return true;
        }

        /// <summary>
        /// Sets up the scene by queueing every load in one serializer and starting it. The loading
        /// indicator started here is ended by setupSceneUI and by ApiCallAfter_PresentList.
        /// </summary>
        protected override void StartScene()
        {
            base.gameObject.name = "Present";
            LocalSystem<NowLoading>.Instance.StartLoading_S();
            UIManager pUiMng = SingletonGO<UIManager>.GetInstance(true);
            if (pUiMng)
            {
                mPresentUI.contentRoot = pUiMng.GetRootContent() as RectTransform;
            }
            this.m_HomeScene = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>(false);
            SetBackBtnHandler();
            // The same flag value 1u goes to SetNeedUpdateF and to GetDataSerializer, so the
            // player data refresh runs at the front of this serializer.
            SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(1u);
            CoroutineManager.Serializer serializer = CoroutineManager.BeginSerializer();
            serializer = SingletonGO<UserDataManager>.Instance.GetDataSerializer(serializer, 1u, false);
            // Keeps the bundle handle in mPresentUI.assetBundle; the prefab steps after it load
            // from the same bundle path.
            serializer.Add(ResourceLoader.LoadAssetBundlePPF(PRESENT_BUNDLE),
                    (obj) =>
                    {
                        AssetBundleHandleBase assetBundle = obj as AssetBundleHandleBase;
                        mPresentUI.assetBundle = assetBundle;
                        return null;
                    })
                .Add(ResourceLoader.LoadPrefab("UI/Menu/Common.assetbundle", "CommonListView", null, false),
                    (obj) =>
                    {
                        AssetBundleAssetObject abao = obj as AssetBundleAssetObject;
                        if (abao != null)
                        {
                            mPresentUI.commonList = abao.Asset as GameObject;
                        }
                        return null;
                    })
                .Add(ResourceLoader.LoadPrefab(PRESENT_BUNDLE, "UI_Canvas_SubMenu_Pretent_Child",
                        SingletonGO<UIManager>.GetInstance(true).GetRootContent("UIRootMain").parent, true),
                    (obj) =>
                    {
                        mObjRoot = obj as GameObject;
                        FindAction(mObjRoot, "UI_Layout_Window/Content/Point/top", (aFind) =>
                        {
                            mObjTop = aFind;
                        });
                        FindAction(mObjRoot, "UI_Layout_Window/Content/Point/Under", (aFind) =>
                        {
                            mObjUnder = aFind;
                        });
                        return null;
                    })
                    .Add(ResourceLoader.LoadPrefab(PRESENT_BUNDLE, "UI_Parts_Btn_Pretent", null, true),
                    (obj) =>
                    {
                        GameObject prefab = obj as GameObject;
                        mPresentUI.presenttListItem = prefab;
                        setupSceneUI();
                        return null;
                    });
            // The list request is appended after the asset steps in the same serializer. Its reply
            // builds the list view from the scroll area and row prefab set up above.
            serializer = AccessSerializer_PresentList(serializer);
            serializer.AsStart();
            setFooterDisp(false);
        }
        #region UI_Buttons
        private object OnBackButton(GameObject target, object[] cbParams)
        {
            onBtnClose();
            return true;
        }
        #endregion UI_Buttons
        #region update
        /// <summary>
        /// Rebuilds every row from mDataListDis. Each entry becomes one row keyed by its display
        /// position, and an empty list becomes a single placeholder row keyed "9999". Repositioning
        /// and the scroll reset are deferred through FreeUtil.WaitOneTime so they run after the new
        /// rows exist.
        /// </summary>
        protected void updateListViewItem()
        {
            ListView pListView = mPresentUI.presentListView;
            if (pListView == null)
            {
                return;
            }
            pListView.RemoveItemDataAll();
            pListView.RemoveItemAll();
            // This is where the receive lock set by onBtnReceiveOne and onBtnReceiveAll ends, once
            // the reloaded list is drawn.
            callGetPresentApi = false;
            if (mDataListDis.Count < 1)
            {
                //から
                pListView.AddItemData<ListItemData>(9999.ToString(), new ReceiveDataOne { empty = true });
            }
            else
            {
                for (int i = 0; i < mDataListDis.Count; i++)
                {
                    // count is the row's display position. The server id used for receiving stays
                    // in Data.index.
                    pListView.AddItemData<ListItemData>(i.ToString(), new ReceiveDataOne { count = i, Data = mDataListDis[i] });
                }
                mItemCount = mDataListDis.Count;
            }
            Zenlavan.SingletonGO<Zenlavan.CoroutineManager>.GetInstance(true).StartCO(null, FreeUtil.WaitOneTime(() =>
            {
                pListView.RepositionItem();
                pListView.ScrollPosition = new Vector2(0, 1);
            }));
        }
        /// <summary>
        /// Removes the first source entry whose index string equals the row's. It returns right
        /// after Remove, so the foreach never continues over the changed list. It returns false for
        /// null input or when nothing matches.
        /// </summary>
        protected bool removeData(ReceiveDataOne aData)
        {
            if (aData == null)
            {
                return false;
            }
            foreach (API_GetPresentList.DataList Data in mDataListSrc)
            {
                if (Data.index == aData.Data.index)
                {
                    mDataListSrc.Remove(Data);
                    return true;
                }
            }
            return false;
        }
        protected void removeDataAll()
        {
            mDataListSrc.Clear();
        }
        /// <summary>
        /// Refreshes the header and footer texts from the player data: stored-present count, sort
        /// label, total of the point currency, money, friend points, and owned cards against the
        /// card cap.
        /// </summary>
        protected void updateDataUI()
        {
            int _num = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.presentNum; //プレゼントボックスの数
            FindTextAction(mObjTop, "Storage/Text_Num", (aTxt) =>
            {
                aTxt.text = getText("Present_ListNum", _num);
            });
            FindTextAction(mObjTop, "Btn_Sort_Child/Pos/Text", (aTxt) =>
            {
                // Mode 0 (New) shows the Present_SortNew label, and any other mode shows
                // Present_SortOld.
                aTxt.text = (int)mSortMode == 0 ? getText("Present_SortNew") : getText("Present_SortOld");
            });

            int hiken = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.getTotalPoint(); //秘遣石の総数
            int _money = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.money; //銅盤の数
            int _friend = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.friendPoint; //フレポの数
            int _maxHave = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.getHaveCardNum(); //所持格闘家数
            int _maxCard = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.maxCard;

            FindTextAction(mObjUnder, "Table/Item_Hikenseki/Text_Num", (aTxt) =>
            {
                aTxt.text = hiken.ToString();
            });
            FindTextAction(mObjUnder, "Table/Item_Money/Text_Num", (aTxt) =>
            {
                aTxt.text = _money.ToString();
            });
            FindTextAction(mObjUnder, "Table/Item_Friend/Text_Num", (aTxt) =>
            {
                aTxt.text = _friend.ToString();
            });
            FindTextAction(mObjUnder, "Table/Item_Kengeki/Text_Num", (aTxt) =>
            {
                // Both values go into the Present_CardNum text: the number of cards owned, then
                // maxCard.
                aTxt.text = getText("Present_CardNum", _maxHave, _maxCard);
            });
            if (mAllRecvBtn != null)
            {
                // This is driven by the player's presentNum, not by the local list, so a stale
                // list can still show rows while the button is disabled.
                mAllRecvBtn.interactable = _num > 0;
            }
        }
        /// <summary>
        /// Rebuilds mDataListDis from mDataListSrc, ordered by index parsed as an unsigned number,
        /// then refreshes the labels. Indexes "7", "12", "9" give 12, 9, 7 for New and 7, 9, 12 for
        /// Old. Parsing avoids string order, which would put "12" before "7".
        /// </summary>
        private void updateList2Sort()
        {
            mDataListDis.Clear();
            switch (mSortMode)
            {
                case eSortOrder.New:
                    {
                        mDataListDis = mDataListSrc.OrderByDescending(c => ulong.Parse(c.index)).ToList();
                        break;
                    }
                case eSortOrder.Old:
                    {
                        mDataListDis = mDataListSrc.OrderBy(c => ulong.Parse(c.index)).ToList();
                        break;
                    }
            }
            updateDataUI();
        }
        #endregion update
        #region seutupUI
        /// <summary>
        /// Wires the close, sort and receive-all buttons, fills the header and footer, sets the
        /// window's Open bool and ends the loading indicator. It is called once per scene start, so
        /// each listener is added once.
        /// </summary>
        protected void setupSceneUI()
        {
            FindAction(mObjRoot, "UI_Layout_Window/Content/Point/Scroll_Size/Scroll View", (aFind) =>
            {
                mPresentUI.scrollView = aFind.GetComponent<RectTransform>();
            });
            FindAction(mObjRoot, "UI_Layout_Window/Content/UI_Parts_Btn_Close_Child", (aFind) =>
            {
                Button pBtn = aFind.GetComponent<Button>();
                if (pBtn)
                {
                    pBtn.onClick.AddListener(() =>
                    {
                        onBtnClose();
                    });
                }
            });
            FindAction(mObjTop, "Btn_Sort_Child", (aFind) =>
            {
                Button pBtn = aFind.GetComponent<Button>();
                if (pBtn)
                {
                    pBtn.onClick.AddListener(() =>
                    {
                        onBtnSort();
                    });
                }
            });
            FindAction(mObjUnder, "Btn_All_Receive_Child", (aFind) =>
            {
                Button pBtn = aFind.GetComponent<Button>();
                if (pBtn)
                {
                    pBtn.onClick.AddListener(() =>
                    {
                        onBtnReceiveAll();
                    });
                }
                // Kept even when the child has no Button component, so updateDataUI's null check
                // decides whether it is toggled.
                mAllRecvBtn = pBtn;
            });
            updateDataUI();

            UnityEngine.Transform pWin = mObjRoot.transform.FindChild("UI_Layout_Window");
            mAnmWin = pWin.GetComponent<Animator>();
            if (mAnmWin)
            {
                mAnmWin.SetBool("Open", true);
            }
            LocalSystem<NowLoading>.Instance.EndLoading_S();
        }
        #endregion seutupUI
        #region viewlist
        /// <summary>
        /// Creates the vertical list view once, under the scroll area, with the row prefab and
        /// PresentItem as the row component, and registers the row fill callback. Each later call
        /// only sorts and refills. Nothing happens until the shared list prefab has loaded.
        /// </summary>
        protected void InitialViewList()
        {
            UIManager pUiMng = SingletonGO<UIManager>.GetInstance(true);
            if (null == mPresentUI.commonList)
            {
                return;
            }
            if (null != mPresentUI)
            {
                if (!mPresentUI.presentListView)
                {
                    mPresentUI.presentListView = FreeUtil.InitListView<ListView>(ListViewBase.Direction.Vertical,
                        mPresentUI.scrollView,
                        PRESENT_LISTVIEW_NAME,
                        mPresentUI.presenttListItem,
                        typeof(PresentItem), 1, 7);
                    if (mPresentUI.presentListView)
                    {
                        // itemDataChangedCallback runs for each row that receives data and fills
                        // in its texts, icons and receive button.
                        mPresentUI.presentListView.SetItemDataChangedCallback(new UIManager.EventCallback(itemDataChangedCallback));
                    }
                }
                updateList2Sort();
                updateListViewItem();
            }
        }
        /// <summary>
        /// Row component that adds a click notifier to its own object, caches its owning ListView
        /// and hands itself to that view's OnItemInitialize.
        /// </summary>
        public class PresentItem : ListItem
        {
            protected override void initializeItem()
            {
                this.AddEventNotifier<UIClickEventNotifier>(base.gameObject, this);
                this.listView = this.OwnerListView as ListView;
                if (null != this.listView)
                {
                    this.listView.OnItemInitialize(this);
                }
            }
        }

        /// <summary>
        /// Resolves a display name by category. The four card categories use baseData.name from
        /// their master tables, materials use the material table, and money, free, friend and rrk
        /// points use localized text. A missing table or entry gives an empty string, and any other
        /// category, PAIDPOINT and ITEM included, gives " Unknown &gt; [ n ]".
        /// </summary>
        private string getName(int aCategory, int aId)
        {
            MenuDefine.ePresentCategory enCategory = (MenuDefine.ePresentCategory)aCategory;
            int nId = aId;
            string name = string.Empty;
            switch (enCategory)
            {
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_SPATK:
                    {
                        MasterData.CardSpatk m_CardSpatk = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(MasterData.CardSpatk)) as MasterData.CardSpatk;
                        if (m_CardSpatk != null)
                        {
                            CardSpatk.CardSpatkInfo info = m_CardSpatk.GetSpAtkInfoFromID(nId);
                            if (info != null)
                            {
                                name = info.baseData.name;
                            }
                        }
                        break;
                    }
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_EXATK:
                    {
                        MasterData.CardExatk m_CardEx = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(MasterData.CardExatk)) as MasterData.CardExatk;
                        if (m_CardEx != null)
                        {
                            CardExatk.CardExatkInfo info = m_CardEx.GetExAtkInfoFromID(nId);
                            if (info != null)
                            {
                                name = info.baseData.name;
                            }
                        }
                        break;
                    }
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_SUPPORT:
                    {
                        MasterData.CardSupport m_CardSoft = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(MasterData.CardSupport)) as MasterData.CardSupport;
                        if (m_CardSoft != null)
                        {
                            CardSupport.CardSupportInfo info = m_CardSoft.GetSupportInfoFromID(nId);
                            if (info != null)
                            {
                                name = info.baseData.name;
                            }
                        }
                        break;
                    }
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_ORNAMENT:
                    {
                        MasterData.CardOrnament msCardorn = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(MasterData.CardOrnament)) as MasterData.CardOrnament;
                        if (msCardorn != null)
                        {
                            CardOrnament.CardOrnamentInfo info = msCardorn.GetOrnamentInfoFromID(nId);
                            if (info != null)
                            {
                                name = info.baseData.name;
                            }
                        }
                        break;
                    }
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_FREEPOINT:
                    name = getUnconfirmedText("UT_CATEGORY_FREEPOINT");
                    break;
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_FRIENDPOINT:
                    name = getUnconfirmedText("UT_CATEGORY_FRIENDPOINT");
                    break;
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_MONEY:
                    name = getUnconfirmedText("UT_CATEGORY_MONEY");
                    break;
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_MATERIAL:
                    {
                        MasterData.MasterMaterial m_material = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(MasterData.MasterMaterial)) as MasterData.MasterMaterial;
                        if (m_material != null)
                        {
                            MasterData.MasterMaterial.MaterialInfo info = m_material.GetMaterialInfoFromID(nId);
                            if (info != null)
                            {
                                name = info.name;
                            }
                        }
                        break;
                    }
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_RRKPOINT:
                    name = getUnconfirmedText("UT_CATEGORY_RRKPOINT");
                    break;
                default:
                    {
                        name = " Unknown > [ " + aCategory.ToString() + " ]";
                        break;
                    }
            }
            return name;
        }

        /// <summary>
        /// Returns rarity only for the four card categories, from their master tables. Every other
        /// category, listed or not, gives 0, as does a missing table or entry.
        /// </summary>
        public static int GetRare(int aCategory, int aId)
        {
            int resultValue = 0;
            switch ((MenuDefine.ePresentCategory)aCategory)
            {
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_SPATK:
                    {
                        MasterData.CardSpatk m_CardSpatk = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(MasterData.CardSpatk)) as MasterData.CardSpatk;
                        if (m_CardSpatk != null)
                        {
                            CardSpatk.CardSpatkInfo info = m_CardSpatk.GetSpAtkInfoFromID(aId);
                            if (info != null)
                            {
                                resultValue = info.baseData.rare;
                            }
                        }
                        break;
                    }
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_EXATK:
                    {
                        MasterData.CardExatk m_CardEx = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(MasterData.CardExatk)) as MasterData.CardExatk;
                        if (m_CardEx != null)
                        {
                            CardExatk.CardExatkInfo info = m_CardEx.GetExAtkInfoFromID(aId);
                            if (info != null)
                            {
                                resultValue = info.baseData.rare;
                            }
                        }
                        break;
                    }
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_SUPPORT:
                    {
                        MasterData.CardSupport m_CardSoft = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(MasterData.CardSupport)) as MasterData.CardSupport;
                        if (m_CardSoft != null)
                        {
                            CardSupport.CardSupportInfo info = m_CardSoft.GetSupportInfoFromID(aId);
                            if (info != null)
                            {
                                resultValue = info.baseData.rare;
                            }
                        }
                        break;
                    }
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_ORNAMENT:
                    {
                        MasterData.CardOrnament msCardorn = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(MasterData.CardOrnament)) as MasterData.CardOrnament;
                        if (msCardorn != null)
                        {
                            CardOrnament.CardOrnamentInfo info = msCardorn.GetOrnamentInfoFromID(aId);
                            if (info != null)
                            {
                                resultValue = info.baseData.rare;
                            }
                        }
                        break;
                    }
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_MATERIAL:
                    {
                        resultValue = 0;
                        break;
                    }
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_FREEPOINT:
                    break;
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_FRIENDPOINT:
                    break;
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_PAIDPOINT:
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_ITEM:
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_MONEY:
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_RRKPOINT:
                    resultValue = 0;
                    break;
            }
            return resultValue;
        }

        /// <summary>
        /// Chooses the row's icon from its first reward only. Card categories show the card child;
        /// currencies and known materials show the item icon child; anything else hides both. In
        /// each case the old controller is destroyed and a new one is initialised with this row's
        /// category and id. It returns the name from getName.
        /// </summary>
        private string setItemIcon(UnityEngine.GameObject itemRoot, ReceiveDataOne aData)
        {
            // Null data or an empty reward array gives an empty name and leaves both icon children
            // as they were.
            if (aData == null || aData.Data == null || aData.Data.present.Length < 1)
            {
                return string.Empty;
            }
            int category = aData.Data.present[0].category;
            int itemID = aData.Data.present[0].itemId;
            bool isCard = false;
            bool isItem = false;
            SpriteManager.SPRITE_TYPE eType = SpriteManager.SPRITE_TYPE.ICON_ITEM;
            string texName = string.Empty;
            switch ((MenuDefine.ePresentCategory)category)
            {
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_SPATK:
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_EXATK:
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_SUPPORT:
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_ORNAMENT:
                    isCard = true;
                    break;
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_FREEPOINT:
                    isItem = true;
                    eType = SpriteManager.SPRITE_TYPE.ICON_ITEM;
                    texName = "UI_Cmn_Item_Kakin";
                    break;
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_FRIENDPOINT:
                    isItem = true;
                    eType = SpriteManager.SPRITE_TYPE.ICON_ITEM;
                    texName = "UI_Cmn_Item_FriendPt";
                    break;
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_MONEY:
                    isItem = true;
                    eType = SpriteManager.SPRITE_TYPE.ICON_ITEM;
                    texName = "UI_Cmn_Item_Money";
                    break;
                // The inner break leaves the switch only when the material is found. For an
                // unknown material id neither flag is set, so both icon children are hidden and
                // getName returns an empty string.
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_MATERIAL:
                    {
                        MasterData.MasterMaterial m_material = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(MasterData.MasterMaterial)) as MasterData.MasterMaterial;
                        if (m_material != null)
                        {
                            MasterData.MasterMaterial.MaterialInfo info = m_material.GetMaterialInfoFromID(itemID);
                            if (info != null)
                            {
                                eType = SpriteManager.SPRITE_TYPE.ICON_ITEM;
                                texName = info.iconName;
                                isItem = true;
                                break;
                            }
                        }
                    }
                    break;
                case MenuDefine.ePresentCategory.PRESENT_CATEGORY_RRKPOINT:
                    isItem = true;
                    eType = SpriteManager.SPRITE_TYPE.ICON_ITEM;
                    texName = "UI_Cmn_Item_RarePt";
                    break;
            }
            GameObject cardObj = null;
            FindAction(itemRoot, "UI_Layout_Btn_Pretent/Display/Content/Scale/UI_Parts_Card_Child", (aFind) =>
            {
                cardObj = aFind;
            });
            if (isCard)
            {
                if (cardObj)
                {
                    cardObj.SetActive(true);
                    Button cBtn = cardObj.GetComponent<Button>();
                    if (cBtn)
                    {
                        // Only the Button component is disabled, so the card image does not take
                        // clicks while the object stays visible.
                        cBtn.enabled = false;
                    }
                    var item = cardObj.GetComponent<UICardController>();
                    if (item)
                    {
                        UnityEngine.Object.Destroy(item);
                        item = null;
                    }
                    item = cardObj.AddComponent<UICardController>();
                    item.Init(cardObj.transform);
                    item.ui.SetDetail(new CardData { category = category, cardId = itemID });
                }
            }
            else if (cardObj)
            {
                cardObj.SetActive(false);
            }

            GameObject itemObj = null;
            FindAction(itemRoot, "UI_Layout_Btn_Pretent/Display/Content/Scale/UI_Parts_Item_Icon_Child", (aFind) =>
            {
                itemObj = aFind;
            });
            if (isItem)
            {
                if (itemObj)
                {
                    itemObj.SetActive(true);
                }
                var itemCtrl = itemObj.GetComponent<UIItemIconController>();
                if (itemCtrl)
                {
                    UnityEngine.Object.Destroy(itemCtrl);
                    itemCtrl = null;
                }
                itemCtrl = itemObj.AddComponent<UIItemIconController>();
                itemCtrl.Init(itemObj.transform);
                itemCtrl.ui.SetDetail(new ItemInfo { category = category, itemId = itemID });
                // The icon's own count is set to 0 because the amount is shown in the row's
                // separate Num text.
                itemCtrl.ui.SetCount(0);
            }
            else if (itemObj)
            {
                itemObj.SetActive(false);
            }
            return getName(category, itemID);
        }

        /// <summary>
        /// Row fill callback: cbParams[0] is the PresentItem and cbParams[1] its ListItemData. It
        /// switches between the "Nothing" and "Display" children first, so the placeholder row
        /// (empty = true, Data = null) shows "Nothing" and then leaves at the reward check below.
        /// </summary>
        private object itemDataChangedCallback(UnityEngine.GameObject target, object[] cbParams)
        {
            PresentItem comp = cbParams[0] as PresentItem;
            ListItemData itemData = cbParams[1] as ListItemData;
            if (null == comp || itemData == null)
            {
                return null;
            }
            GameObject itemRoot = comp.gameObject;
            ReceiveDataOne data = itemData.ItemData as ReceiveDataOne;
            if (data == null)
            {
                return null;
            }
            target.SetActive(true);
            #region ExistData
            FindAction(itemRoot, "UI_Layout_Btn_Pretent", (aFind) =>
            {
                FindAction(aFind, "Nothing", (afind2) =>
                {
                    afind2.SetActive(data.empty == true ? true : false);
                });
                FindAction(aFind, "Display", (afind2) =>
                {
                    afind2.SetActive(data.empty == true ? false : true);
                });
            });
            API_GetPresentList.DataList info = data.Data;
            if (info == null || info.present == null || info.present.Length < 1)
            {
                return null;
            }
            API_GetPresentList.Reward rew = info.present[0];
            if (rew == null)
            {
                return null;
            }
            #endregion ExistData
            if (data.empty)
            {
                return null;
            }
            #region clickButton
            // The receive button gets a UIButtonCtrl if it has none and is tied to the list's
            // ScrollRectEx. Its listeners are cleared each time the row is filled, so refills
            // never stack handlers. The handler reads the row's data when clicked, through
            // getParentListItemData, instead of keeping this call's data.
            FindAction(itemRoot, "UI_Layout_Btn_Pretent/Display/Content/Btn_Receive_Child", (aFind) =>
            {
                Button abtn = aFind.GetComponent<Button>();
                if (abtn)
                {
                    UIButtonCtrl button = abtn.gameObject.GetComponent<UIButtonCtrl>();
                    if (null == button)
                    {
                        button = abtn.gameObject.AddComponent<UIButtonCtrl>();
                    }
                    button.mScrollRectEx = mPresentUI.presentListView.gameObject.GetComponent<ScrollRectEx>();
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() =>
                    {
                        ListItemData parentData = getParentListItemData(button);
                        if (parentData != null)
                        {
                            ReceiveDataOne _Data = parentData.ItemData as ReceiveDataOne;
                            onBtnReceiveOne(_Data);
                        }
                    });
                }
            });
            #endregion clickButton
            #region setInfo
            string name = setItemIcon(itemRoot, data);
            FindAction(itemRoot, "UI_Layout_Btn_Pretent/Display/Content/Name/Text", (aFind) =>
            {
                //カードやアイテムの名前
                Text txt = aFind.GetComponent<Text>();
                if (txt)
                {
                    txt.text = name;
                }
            });
            FindAction(itemRoot, "UI_Layout_Btn_Pretent/Display/Content/Name/Num", (aFind) =>
            {
                //カードやアイテムの数
                Text txt = aFind.GetComponent<Text>();
                if (txt)
                {
                    // 数値は常に 1 以上の値が入った状態で返却されます
                    // 1 の場合は個数を表示しない仕様のため
                    // 1 以下の場合は空文字を格納します
                    txt.text = 1 < rew.count ? rew.count.ToString() : string.Empty;
                }
            });
            FindAction(itemRoot, "UI_Layout_Btn_Pretent/Display/Content/Reason/Text", (aFind) =>
            {
                //カードやアイテムがもらいらえた理由
                Text txt = aFind.GetComponent<Text>();
                if (txt)
                {
                    txt.text = info.param;
                }
            });
            FindAction(itemRoot, "UI_Layout_Btn_Pretent/Display/Content/Date/Text", (aFind) =>
            {
                //カードやアイテムを受け取れる期限
                Text txt = aFind.GetComponent<Text>();
                if (txt)
                {
                    txt.text = getText("Present_Limit");
                }
            });
            // Shows the limit in local time as month/day hour:minute, each part zero-padded to two
            // digits. When fewer than three days remain, the string is wrapped in the
            // Present_LimitNear text.
            FindAction(itemRoot, "UI_Layout_Btn_Pretent/Display/Content/Date/Time", (aFind) =>
            {
                Text txt = aFind.GetComponent<Text>();
                if (txt)
                {
                    System.DateTime dt = info.receiveLimitDate.LocalTime();
                    string str = dt.Month.ToString().PadLeft(2, '0') + "/" + dt.Day.ToString().PadLeft(2, '0') + " " + dt.Hour.ToString().PadLeft(2, '0') + ":" + dt.Minute.ToString().PadLeft(2, '0');
                    if (isLimitNear(dt))
                    {
                        str = getText("Present_LimitNear", str);
                    }
                    txt.text = str;
                }
            });
            #endregion setInfo
            return null;
        }

        /// <summary>
        /// Walks exactly four parents up from the receive button, matching the row path
        /// UI_Layout_Btn_Pretent/Display/Content/Btn_Receive_Child: Content, Display,
        /// UI_Layout_Btn_Pretent, then the row root that holds ListItemBase. A change in that
        /// prefab depth makes it return null.
        /// </summary>
        private ListItemData getParentListItemData(UIButtonCtrl button)
        {
            if (button == null || button.transform.parent == null || button.transform.parent.parent == null || button.transform.parent.parent.parent == null || button.transform.parent.parent.parent.parent == null)
            {
                return null;
            }
            Transform ptrans = button.transform.parent.parent.parent.parent;
            ListItemBase item = ptrans.GetComponent<ListItemBase>();
            if (item != null && item.ItemData != null)
            {
                return item.ItemData as ListItemData;
            }
            return null;
        }
        /// <summary>
        /// True when the limit minus three days is already past, which also covers limits that have
        /// expired. A limit two days away gives a check point one day ago, so true; five days away
        /// gives two days ahead, so false.
        /// </summary>
        private bool isLimitNear(System.DateTime aDate)
        {
            System.DateTime chk = aDate.AddDays(-3);
            System.DateTime now = System.DateTime.Now;
            if (chk < now)
            {
                return true;
            }
            return false;
        }
        #endregion viewlist
        /// <summary>
        /// Acts only on a normal end with no sub-scene. It then exits with a null result, whatever
        /// resultParam holds.
        /// </summary>
        protected override void EndSubSceneNotify(SceneBase endScene, EndStatus endStatus, object resultParam)
        {
            if (endStatus != EndStatus.Normal)
            {
                return;
            }
            //サブシーンが無い時は終わらせる
            if (null != endScene)
            {
                return;
            }
            if (resultParam == null)
            {
                Exit(null);
            }
            else
            {
                Exit(null);
            }
        }

        /// <summary>
        /// Defers Exit to a serializer named "EndScene" instead of calling it directly.
        /// </summary>
        private void EndScene(object resultParam)
        {
            CoroutineManager.BeginSerializer()
                .Add(() =>
                {
                    Exit(resultParam);
                    return null;
                })
                .AsStart("EndScene");
        }

        /// <summary>
        /// Tears the scene down: the list view is destroyed by name through UIManager, then the
        /// window root and top objects, then this scene's own object.
        /// </summary>
        protected override void DestroyScene()
        {
            UIManager pUiMng = SingletonGO<UIManager>.GetInstance(true);
            if (pUiMng)
            {
                pUiMng.DestroyObject(PRESENT_LISTVIEW_NAME);
            }
            if (mObjRoot)
            {
                UnityEngine.Object.Destroy(mObjRoot);
                mObjRoot = null;
            }
            if (mObjTop)
            {
                UnityEngine.Object.Destroy(mObjTop);
                mObjTop = null;
            }
            UnityEngine.Object.Destroy(base.gameObject);
            setFooterDisp(true);
        }
        /// <summary>
        /// Steps the window animator by the frame's delta time.
        /// </summary>
        protected virtual void UpdateScene()
        {
            float deltaTime = Time.deltaTime;
            if (mAnmWin)
            {
                mAnmWin.Update(deltaTime);
            }
        }
        #region footers
        protected void setFooterDisp(bool aFlag)
        {
        }
        #endregion footers
        #region btncontrol
        /// <summary>
        /// Ignored while a receive is pending. When there is a window animator, it clears the Home
        /// back callback, sets Close, plays the cancel sound and destroys the scene once the Hide
        /// state is reached. Without an animator it does nothing.
        /// </summary>
        public void onBtnClose()
        {
            dbgLog(" [Btn] : onBtnClose");
            if (callGetPresentApi) { return; }
            if (mAnmWin)
            {
                if (m_HomeScene)
                {
                    m_HomeScene.ClearBackBtnCB();
                }
                mAnmWin.SetBool("Close", true);

                SoundPlayer.CANCEL();
                SingletonGO<CoroutineManager>.Instance.StartCoroutine(WaitClose());
            }
        }

        /// <summary>
        /// Polls once per frame until the window animator reports the Hide state, then destroys the
        /// scene.
        /// </summary>
        private IEnumerator WaitClose()
        {
            while (waitAnim())
            {
                yield return null;
            }
            DestroyScene();
        }

        /// <summary>
        /// True while layer 0's current state is anything other than "Base Layer.Hide".
        /// </summary>
        private bool waitAnim()
        {
            if (mAnmWin.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("Base Layer.Hide"))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Receives one present. It sets the lock, snapshots money, friend, free and rrk points
        /// into mBackup, and queues the receive call with the present's index, then a user data
        /// refresh, then a label update. The receive reply later reloads the list, and that reload
        /// clears the lock.
        /// </summary>
        public void onBtnReceiveOne(ReceiveDataOne aData)
        {
            if (aData == null) { return; }
            dbgLog(" [Btn] : onBtnReceiveOne " + aData.count.ToString());
            if (callGetPresentApi) { return; }
            callGetPresentApi = true;
            SoundPlayer.OK();
            mBackup.money = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.money;
            mBackup.friendPoint = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.friendPoint;
            mBackup.freePoint = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.freePoint;
            mBackup.rrkPoint = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.rrkPoint;

            // The same flag value 21u is given to SetNeedUpdateF and to GetDataSerializer, so the
            // user data fetched after the receive covers what the receive changed.
            SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(21u);
            CoroutineManager.Serializer serializer = CoroutineManager.BeginSerializer();
            serializer = AccessSerializer_PresentGet(serializer, Int32.Parse(aData.Data.index), null);
            serializer = SingletonGO<UserDataManager>.Instance.GetDataSerializer(serializer, 21u, false);
            serializer.Add((() =>
            {
                updateDataUI();
                return null;
            }));
            serializer.AsStart();
        }
        /// <summary>
        /// Receives every present in mDataListSrc by passing -1 plus the parsed indexes of all
        /// rows. Because the list is capped, at most mMaxList presents go in one request. With an
        /// empty list it only plays the cancel sound.
        /// </summary>
        public void onBtnReceiveAll()
        {
            dbgLog(" [Btn] : onBtnReceiveAll ");
            if (mDataListSrc.Count < 1)
            {
                SoundPlayer.CANCEL();
            }
            else
            {
                if (callGetPresentApi) { return; }
                callGetPresentApi = true;
                SoundPlayer.OK();
                List<int> listIndex = new List<int>();
                foreach (API_GetPresentList.DataList data in mDataListSrc)
                {
                    listIndex.Add(Int32.Parse(data.index));
                }
                mBackup.money = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.money;
                mBackup.friendPoint = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.friendPoint;
                mBackup.freePoint = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.freePoint;
                mBackup.rrkPoint = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.rrkPoint;

                SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(21u);
                CoroutineManager.Serializer serializer = CoroutineManager.BeginSerializer();
                serializer = AccessSerializer_PresentGet(serializer, -1, listIndex);
                serializer = SingletonGO<UserDataManager>.Instance.GetDataSerializer(serializer, 21u, false);
                serializer.Add((() =>
                {
                    updateDataUI();
                    return null;
                }));
                serializer.AsStart();
            }
        }
        // リストを再生成する
        public void ListReloadApi()
        {
            // The loading indicator shown here is ended by ApiCallAfter_PresentList once the new
            // rows are built.
            LocalSystem<NowLoading>.Instance.StartLoading_S();
            CoroutineManager.Serializer serializer = CoroutineManager.BeginSerializer();
            serializer = AccessSerializer_PresentList(serializer);
            serializer.AsStart();
        }
        /// <summary>
        /// Switches the sort mode and updates the sort label. The list is rebuilt only when more
        /// than one row is shown, since zero or one row cannot change order.
        /// </summary>
        public void onBtnSort()
        {
            dbgLog(" [Btn] : onBtnSort ");
            SoundPlayer.OK();
            changeSortOder();
            updateDataUI();
            if (mDataListDis.Count > 1)
            {
                InitialViewList();
            }
        }
        #endregion btncontrol
        #region api_proc
        #region present_get_api
        /// <summary>
        /// Receive error handler. Codes 132000, 132001, 132002 and 130006 share the
        /// Present_OverErrorItem message, and 131003 uses Present_ErrorLimitOver; for these it
        /// returns a Wait enumerator and opens a dialog whose close goes to
        /// onClosedPresentGetDialog. Other codes return null and show nothing. The loading
        /// indicator is ended in every case.
        /// </summary>
        private EnhancedEnumerator ApiCallError_PresentGet(string result_info, int result_code)
        {
            EnhancedEnumerator enumerator = null;
            EnhancedEnumerator wait = EnhancedEnumeratorExtensions.Wait(null, null);
            string message = string.Empty;
            switch (result_code)
            {
                case 132000:
                case 132001:
                case 132002:
                case 130006:
                    {
                        message = getText("Present_OverErrorItem");
                        enumerator = wait;
                        break;
                    }
                case 131003:
                    {
                        message = getText("Present_ErrorLimitOver");
                        enumerator = wait;
                        break;
                    }
            }
            LocalSystem<NowLoading>.Instance.EndLoading_S();
            if (!string.IsNullOrEmpty(message))
            {
                SingletonGO<CommonWindow>.Instance.SetUp(
                    getText("Present_OverErrorTitle"),
                    message,
                    getText("Present_Close"),
                    () =>
                    {
                        SingletonGO<CommonWindow>.Instance.SetCloseCallBack(onClosedPresentGetDialog);
                    },
                    true, false, true, true);
            }
            return enumerator;
        }

        /// <summary>
        /// Records the receive mode (-1 means All), clears the display list, starts the loading
        /// indicator and appends the receive API coroutine. Completion and errors go to
        /// ApiCallComplete_PresentGet and ApiCallError_PresentGet.
        /// </summary>
        public CoroutineManager.Serializer AccessSerializer_PresentGet(CoroutineManager.Serializer serializer, int aPresent, List<int> aPresentList)
        {
            mDialogResultOn = true;
            mReciveMode = (aPresent == -1) ? eReciveMode.All : eReciveMode.One;
            mDataListDis.Clear();
            LocalSystem<NowLoading>.Instance.StartLoading_S();
            var api = new API_GetPresent(
                ApiCallComplete_PresentGet,
                ApiCallError_PresentGet,
                aPresent,
                aPresentList
                );

            return serializer.Add(CoroutineManager.Coroutine(() => api.CallCoroutine(false), null));
        }

        /// <summary>
        /// A received card with a copy count, used to merge duplicate cards into one summary row.
        /// </summary>
        public class PresentCardList : API_GetPresent.Card
        {
            public int count;
        }

        /// <summary>
        /// Display strings for one result row: the item name and its formatted count.
        /// </summary>
        public class PresentResultList
        {
            public string text;
            public string count;
        }

        /// <summary>
        /// Builds the result summary. Cards are grouped by cardId and category, so A, A, B gives A
        /// with count 2 and B with count 1. Materials are grouped by id with their counts summed.
        /// Each currency row shows the gain over mBackup. Unlocked ids are queued, then one of the
        /// dialogs opens and the list reloads.
        /// </summary>
        private void ApiCallComplete_PresentGet(string result_info, int result_code, API_GetPresent.ResultData result)
        {
            mPresentResultList.Clear();
            if (result.dataList.card != null)
            {
                List<PresentCardList> cardList = new List<PresentCardList>();
                cardList.Clear();
                for (int i = 0; i < result.dataList.card.Length; i++)
                {
                    API_GetPresent.Card card = result.dataList.card[i];
                    if (card == null)
                    {
                        continue;
                    }
                    bool f = false;
                    foreach (PresentCardList cd in cardList)
                    {
                        if (cd.cardId == card.cardId && cd.category == card.category)
                        {
                            f = true;
                            cd.count++;
                        }
                    }
                    if (!f)
                    {
                        cardList.Add(new PresentCardList { cardId = card.cardId, category = card.category, count = 1 });
                    }
                }
                for (int i = 0; i < cardList.Count; i++)
                {
                    PresentCardList cd = cardList[i];
                    if (cd == null)
                    {
                        continue;
                    }
                    mPresentResultList.Add(new PresentResultList
                    {
                        text = getName(cd.category, cd.cardId),
                        count = getText("Present_ResultCount", cd.count)
                    });
                }
            }
            if (result.dataList.material != null)
            {
                List<API_GetPresent.material> matList = new List<API_GetPresent.material>();
                matList.Clear();
                for (int i = 0; i < result.dataList.material.Length; i++)
                {
                    API_GetPresent.material mat = result.dataList.material[i];
                    if (mat == null)
                    {
                        continue;
                    }
                    bool f = false;
                    foreach (API_GetPresent.material mt in matList)
                    {
                        if (mt.materialId == mat.materialId)
                        {
                            f = true;
                            mt.count += mat.count;
                        }
                    }
                    if (!f)
                    {
                        // The first occurrence from the response is stored as is, and later
                        // entries with the same id add their counts to it. For example, material 5
                        // with counts 2 and 3 becomes one row with 5.
                        matList.Add(mat);
                    }
                }
                for (int i = 0; i < matList.Count; i++)
                {
                    API_GetPresent.material mat = matList[i];
                    if (mat == null)
                    {
                        continue;
                    }
                    mPresentResultList.Add(new PresentResultList
                    {
                        text = getName((int)MenuDefine.ePresentCategory.PRESENT_CATEGORY_MATERIAL, mat.materialId),
                        count = getText("Present_ResultCount", mat.count)
                    });
                }
            }
            if (result.dataList.userdata != null)
            {
                // Gains are new totals minus the pre-request snapshot. Money 100 before and 250
                // after gives a row of 150; zero or negative differences add no row.
                int _rt = result.dataList.userdata.money - mBackup.money;
                if (_rt > 0)
                {
                    mPresentResultList.Add(new PresentResultList
                    {
                        text = getName((int)MenuDefine.ePresentCategory.PRESENT_CATEGORY_MONEY, 0),
                        count = getText("Present_ResultCount", _rt)
                    });
                }
                _rt = result.dataList.userdata.friendPoint - mBackup.friendPoint;
                if (_rt > 0)
                {
                    mPresentResultList.Add(new PresentResultList
                    {
                        text = getName((int)MenuDefine.ePresentCategory.PRESENT_CATEGORY_FRIENDPOINT, 0),
                        count = getText("Present_ResultCount", _rt)
                    });
                }
                _rt = result.dataList.userdata.freePoint - mBackup.freePoint;
                if (_rt > 0)
                {
                    mPresentResultList.Add(new PresentResultList
                    {
                        text = getName((int)MenuDefine.ePresentCategory.PRESENT_CATEGORY_FREEPOINT, 0),
                        count = getText("Present_ResultCount", _rt)
                    });
                }
                _rt = result.dataList.userdata.rrkPoint - mBackup.rrkPoint;
                if (_rt > 0)
                {
                    mPresentResultList.Add(new PresentResultList
                    {
                        text = getName((int)MenuDefine.ePresentCategory.PRESENT_CATEGORY_RRKPOINT, 0),
                        count = getText("Present_ResultCount", _rt)
                    });
                }
            }

            if (result.dataList.unlockCharaIds != null)
            {
                // A fresh queue replaces any ids left from an earlier receive.
                mUnlockedCharaIds = new Queue<int>();
                for (int i = 0; i < result.dataList.unlockCharaIds.Length; i++)
                {
                    mUnlockedCharaIds.Enqueue(result.dataList.unlockCharaIds[i]);
                }
            }
            LocalSystem<NowLoading>.Instance.EndLoading_S();

            // Fallback shown when nothing in the reply produced a summary row
            // (Present_OverErrorNoGet). This path does not start the unlock dialogs.
            Action action = delegate ()
            {
                SingletonGO<CommonWindow>.Instance.SetUp(
                    getText("Present_DialogTitle"),
                    getText("Present_OverErrorNoGet"),
                    getText("Present_Close"),
                    () =>
                    {
                        SingletonGO<CommonWindow>.Instance.SetCloseCallBack(() => SoundPlayer.OK());
                    },
                    true, false, true, true);
            };

            if (mPresentResultList.Count < 1)
            {
                action();
            }
            else
            {
                if (mDialogResultOn)
                {
                    if (mReciveMode == eReciveMode.All)
                    {
                        CallResultDialog();
                    }
                    else
                    {
                        CallOneResultDialog();
                    }
                }
                else
                {
                    chkUnlocked();
                }
            }
            // The list reload starts right away, while the result dialog is still open, not after
            // it closes.
            ApiCallAfter_PresentGet();
        }
        private void ApiCallAfter_PresentGet()
        {
            ListReloadApi();
        }

        /// <summary>
        /// Opens the unlock dialog for the next queued character at level 1, one sorting order
        /// above the window canvas. The rest of the queue is handled by
        /// onClosedCharacterUnlockDialog.
        /// </summary>
        private void chkUnlocked()
        {
            if (mUnlockedCharaIds != null && mUnlockedCharaIds.Count > 0)
            {
                CharaData chara = new CharaData();
                chara.charaId = mUnlockedCharaIds.Dequeue();
                chara.level = 1;
                Canvas Canvas = mObjRoot.GetComponent<Canvas>();
                CmnDialogUtil.CreateCharacterUnlockDialog(chara, onClosedCharacterUnlockDialog, null, Canvas.sortingOrder + 1);
            }
        }
        /// <summary>
        /// Close handler for the receive error dialog. It shows any queued unlocks and reloads the
        /// list, which also clears the receive lock.
        /// </summary>
        private void onClosedPresentGetDialog()
        {
            SoundPlayer.OK();

            chkUnlocked();
            ApiCallAfter_PresentGet();
        }

        /// <summary>
        /// Reacts only to the Closed callback. While ids remain it opens the next unlock dialog
        /// with itself as the close handler. Once the queue is empty it refreshes user data with
        /// flag 2u under the loading indicator, in a serializer named "Gasha.GetCharaUserDataAll".
        /// </summary>
        private object onClosedCharacterUnlockDialog(DialogBase instance, DialogBase.CallbackType status, object[] cbParam)
        {
            if (status != DialogBase.CallbackType.Closed) return null;
            if (mUnlockedCharaIds != null && mUnlockedCharaIds.Count > 0)
            {
                CharaData chara = new CharaData();
                chara.charaId = mUnlockedCharaIds.Dequeue();
                chara.level = 1;
                Canvas Canvas = mObjRoot.GetComponent<Canvas>();
                CmnDialogUtil.CreateCharacterUnlockDialog(chara, onClosedCharacterUnlockDialog, null, Canvas.sortingOrder + 1);
            }
            else
            {
                LocalSystem<NowLoading>.Instance.StartLoading_S();
                SingletonGO<UserDataManager>.Instance.GetDataSerializer(2u, true)
                    .Add(() =>
                    {
                        LocalSystem<NowLoading>.Instance.EndLoading_S();
                        return null;
                    })
                    .AsStart("Gasha.GetCharaUserDataAll");
            }
            return null;
        }
        /// <summary>
        /// Receive mode, chosen by whether AccessSerializer_PresentGet got -1.
        /// </summary>
        public enum eReciveMode
        {
            One,
            All
        }
        #endregion present_get_api
        #region present_list_api
        /// <summary>
        /// List error handler. For code 130000 it clears mDataSrc and builds the empty list,
        /// returning a Wait enumerator. Any other code returns null and leaves the list and the
        /// loading indicator as they are.
        /// </summary>
        private EnhancedEnumerator ApiCallError_PresentList(string result_info, int result_code)
        {
            EnhancedEnumerator enumerator = null;
            switch (result_code)
            {
                //プレゼントが存在しない場合(下の空データと処理は同じだから統合)
                case 130000:
                    {
                        enumerator = EnhancedEnumeratorExtensions.Wait(null, null);
                        break;
                    }
            }
            if (enumerator != null)
            {
                mDataSrc = null;
                ApiCallAfter_PresentList();
            }
            return enumerator;
        }

        /// <summary>
        /// Clears the display list and appends the list API coroutine. The reply arrives through
        /// ApiCallComplete_PresentList or ApiCallError_PresentList.
        /// </summary>
        public CoroutineManager.Serializer AccessSerializer_PresentList(CoroutineManager.Serializer serializer)
        {
            mDataListDis.Clear();
            var api = new API_GetPresentList(
                ApiCallComplete_PresentList,
                ApiCallError_PresentList
                );

            return serializer.Add(CoroutineManager.Coroutine(() => api.CallCoroutine(false), null));
        }
        private void ApiCallComplete_PresentList(string result_info, int result_code, API_GetPresentList.ResultData result)
        {
            // A null reply returns without touching the list or ending the loading indicator.
            if (result == null)
            {
                return;
            }
            // An empty result is handled like the "no presents" error: mDataSrc is nulled and
            // ApiCallAfter_PresentList shows the single "Nothing" row.
            if (result.dataList == null || result.dataList.Length < 1) //1コもない時もここで
            {
                mDataSrc = null;
                ApiCallAfter_PresentList();
                return;
            }
            mDataSrc = result;
            ApiCallAfter_PresentList();
        }
        /// <summary>
        /// Copies at most mMaxList entries from mDataSrc into mDataListSrc (80 returned gives m =
        /// 50; a null source gives 0), rebuilds the sorted view and ends the loading indicator.
        /// </summary>
        private void ApiCallAfter_PresentList()
        {
            mDataListSrc.Clear();
            int l = mDataSrc != null && mDataSrc.dataList != null ? mDataSrc.dataList.Length : 0;
            int m = mMaxList < l ? mMaxList : l;
            if (mDataSrc != null && mDataSrc.dataList != null)
            {
                for (int i = 0; i < m; i++)
                {
                    mDataListSrc.Add(mDataSrc.dataList[i]);
                }
            }
            InitialViewList();
            LocalSystem<NowLoading>.Instance.EndLoading_S();
        }
        #endregion present_list_api
        #endregion api_proc
        #endregion ui
        /// <summary>
        /// Shows the multi-row result dialog. When no PresentResultDialogCtrl instance exists, one
        /// is created with isFinish and the summary list; otherwise isFinish runs at once. isFinish
        /// parents the dialog under UIRootMain's parent and opens it, and its close callback
        /// restores the back handler and starts the unlock dialogs. The back button is redirected
        /// to resultDialogBackKey while it is open.
        /// </summary>
        public void CallResultDialog()
        {
            Action isFinish = delegate ()
            {
                m_SettingDialog = PresentResultDialogCtrl.getInstance();
                m_SettingDialog.setParent(SingletonGO<UIManager>.GetInstance(true).GetRootContent("UIRootMain").parent);
                m_SettingDialog.OpenDialog((() =>
                {
                    SetBackBtnHandler();
                    chkUnlocked();
                }));
            };
            CoroutineManager.BeginSerializer()
                .Add(CoroutineManager.If(
                    () => { return !PresentResultDialogCtrl.isCreateInstance(); },
                    CoroutineManager.BeginSerializer().Add(() =>
                    {
                        PresentResultDialogCtrl.createInstance(isFinish, mPresentResultList);
                        return null;
                    }),
                    CoroutineManager.BeginSerializer().Add(() =>
                    {
                        isFinish();
                        return null;
                    })
                    )
                    )
                .AsStart();
            this.m_HomeScene = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>(false);
            if (m_HomeScene)
            {
                m_HomeScene.SetBackBtnHandler(new UIManager.EventCallback(resultDialogBackKey));
            }
        }
        /// <summary>
        /// Single-receive popup with one button. The text is the first summary row, if there is
        /// one, followed by Present_Acquisition. When the popup sends Closed, the normal back
        /// handler is restored and the unlock dialogs start. The back button goes to
        /// resultDialogBackKey while it is open.
        /// </summary>
        public void CallOneResultDialog()
        {
            LocalizedTextMapper mTextMap = LocalizeManager.GetInstance(true).TextMapper;
            LocalDialogCtrl pLdg = LocalDialogCtrl.GetInstance(SingletonGO<ShareBundleManager>.Instance.GetDataPrefab("UI_Canvas_Window_PopUP"), null);
            SingletonGO<UIManager>.GetInstance(true).SetDialogListTop(pLdg);
            pLdg.needShowCloseButton = false;
            pLdg.SetCallbackFilter(10);
            pLdg.SetCallback((dialogTarget, dialogType, dialogCbParams) =>
            {
                if (dialogType == DialogBase.CallbackType.Closed)
                {
                    SetBackBtnHandler();
                    chkUnlocked();
                }
                return null;
            });
            //暫定処理->リザルトリストの先頭のもの一個をだす
            string txt = (mPresentResultList != null && mPresentResultList.Count > 0) ?
                                (mPresentResultList[0].text + " " + mPresentResultList[0].count + "\n")
                                : string.Empty;
            pLdg.OpenOneButton(string.Empty, txt + getText("Present_Acquisition"), getText("Present_Close"));
            this.m_HomeScene = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>(false);
            if (m_HomeScene)
            {
                m_HomeScene.SetBackBtnHandler(new UIManager.EventCallback(resultDialogBackKey));
            }
        }
        public static void dbgLog(string format, params object[] args)
        {
        }

        /// <summary>
        /// Unity's ContextMenu attribute lists this in the component's inspector menu. It fills two
        /// sample rows and opens the multi-row result dialog.
        /// </summary>
        [ContextMenu("dbgCallPresentResult")]
        public void dbgCallPresentResult()
        {
            mPresentResultList.Clear();
            mPresentResultList.Add(new PresentResultList { text = "テスト", count = "xxx" });
            mPresentResultList.Add(new PresentResultList { text = "テスト2", count = "xxx" });
            CallResultDialog();
        }

        /// <summary>
        /// The order matters: changeSortOder cycles by numeric value, and updateDataUI treats 0 as
        /// New.
        /// </summary>
        public enum eSortOrder
        {
            New,
            Old
        }
        /// <summary>
        /// Assets and views shared by the loading steps and the list setup: the bundle handle,
        /// prefabs, scroll area and the created list view.
        /// </summary>
        public class PresentUI
        {
            public RectTransform contentRoot;
            public AssetBundleHandleBase assetBundle;
            public ListView presentListView;
            public ListView activeListView;
            public UnityEngine.GameObject presenttListItem;
            public UnityEngine.GameObject commonList;
            public RectTransform scrollView;
        }
        /// <summary>
        /// Payload of one list row. count is its display position, and empty marks the placeholder
        /// row, whose Data is null.
        /// </summary>
        public class ReceiveDataOne
        {
            public int count;
            public bool empty;
            public API_GetPresentList.DataList Data;
        }
    }
}
