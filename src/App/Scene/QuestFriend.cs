/*
 * Runs the friend (helper) selection step of quest setup: it loads the screen and its prefabs,
 * builds the filter toggles and the sort button, and fills a scrolling list with helpers taken
 * from the shared QuestGO. StartScene queues the loads, then calls SetUI, which wires the controls
 * and calls CreateFriendList. CreateFriendList is called again whenever the filter or the sort
 * changes, and it uses SortHelperList for the rows and SetFriendItem to draw each one. The chosen
 * helper and support card are written to QuestGO for later scenes. The active filter index is kept
 * in mTrendIndex and saved to the config when the player moves on or the scene is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;
using App.WebAPI;
namespace App.Scene

{
    /// <summary>
    /// Scene that lists helpers, keeps the current pick in QuestGO.selectingHelper and
    /// selectingSupportCard, and opens the party select, card detail or friend support sub-scenes.
    /// </summary>
    [Serializable]
    public class QuestFriend : SceneBase
    {
        /// <summary>
        /// List row template taken from the asset bundle; InitListView clones rows from it.
        /// </summary>
        private GameObject _friendListItem;

        private GameObject _top;
        private Canvas _topCanvas;

        /// <summary>
        /// Root of the layout under the loaded canvas; every control lookup in SetUI starts from
        /// it.
        /// </summary>
        private GameObject _UILayoutQuestPartySelect;
        private ScrollRectEx _friendScrollRect;
        private ToggleGroup _filterToggleGroup;
        private Animator _topAnimator;
        private ListView _friendListView;
        private Button _sendButton;

        /// <summary>
        /// Sort dialog prefab, passed to QuestFriendSortDialogCtrl.GetInstance each time the sort
        /// button is pressed.
        /// </summary>
        private GameObject _sortGO;
        private Text _sortButtonText;
        
        /// <summary>
        /// The three tables run in parallel, one entry per filter toggle: tbl gives the child
        /// object suffix, keyTbl the toggle name used as the support card key, and this one the
        /// localization key.
        /// </summary>
        private readonly string[] LOCALIZED_TEXT_TBL = { "Card_Free", "Card_Attack", "Card_Heal", "Card_Buff", "Card_Debuff" };
        private string[] tbl = { "Free", "Attack", "Recovery", "Buff", "Debuff" };
        private string[] keyTbl = { "free", "atk", "heal", "up", "down" };

        /// <summary>
        /// Rows as last shown: SortHelperList output plus one empty HelperData at the end.
        /// </summary>
        private List<API_GetHelperList.HelperData> _sortedHelperList;
        private QuestGO _questGO;

        private UIRightSideController _rightSideController;

        /// <summary>
        /// Index into keyTbl of the active filter; read from the config cache at start and written
        /// back by saveConfig.
        /// </summary>
        private int mTrendIndex = 0;

        protected override void StartScene()
        {
            _questGO = LocalSystem<QuestGO>.Instance;

            // Steps run one after another, so SetUI in the last load callback can rely on _top,
            // _UILayoutQuestPartySelect, _sortGO and mTrendIndex being set by the earlier steps.
            var coroutine = CoroutineManager.BeginSerializer();
            coroutine
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
                .Add(ResourceLoader.LoadPrefab(
                    QuestGO.QUEST_BUNDLE_NAME,
                    "UI_Canvas_Quest_Friend",
                    SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent,
                    true
                ), obj =>
                {
                    _top = obj as GameObject;
                    _topCanvas = _top.GetComponent<Canvas>();

                    _UILayoutQuestPartySelect = _top.transform.FindChild("UI_Layout_Quest_PartySelect").gameObject;
                    return null;
                })
                .Add(ResourceLoader.LoadPrefab(QuestGO.QUEST_BUNDLE_NAME, "UI_Canvas_FriendSort_PopUP_Child", null, false), obj =>
                {
                    // The sort prefab is kept only when the loader returns an
                    // AssetBundleAssetObject; otherwise _sortGO stays null.
                    if (obj is AssetBundleAssetObject)
                    {
                        _sortGO = (obj as AssetBundleAssetObject).Asset as GameObject;
                    }
                    return null;
                })
                .Add(CoroutineManager.Coroutine(() =>
                {
                    var configCache = SingletonGO<ConfigManager>.Instance.Cache;
                    mTrendIndex = configCache.friend_trend;
                    return null;
                }))
                .Add(ResourceLoader.LoadPrefab(QuestGO.QUEST_BUNDLE_NAME, "UI_Parts_Btn_Quest_Friend", null, false), obj =>
                {
                    if (obj is AssetBundleAssetObject)
                    {
                        _friendListItem = (obj as AssetBundleAssetObject).Asset as GameObject;
                    }
                    // The screen is built only after the row template is loaded, since
                    // InitListView in SetUI needs _friendListItem.
                    SetUI();
                    return null;
                })
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
                .AsStart();
        }

        private void SetUI()
        {
            var lto = Singleton<LocalizeManager>.GetInstance().TextMapper;
            // Until the story tutorial is cleared, the out-game tutorial starts here; row clicks
            // and the support button also check this step.
            if (!SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.STORY_CLEAR))
            {
                SingletonGO<TutorialManager>.Instance.StartOutGame(TutorialManager.OUT_NAME.Tutorial_004, true);
            }

            var sortButton = _UILayoutQuestPartySelect.transform.FindChild("Btn_Top/Sort/Btn_Sortl_Child/").GetComponent<Button>();
            
            sortButton.onClick.AddListener(() =>
            {
                SoundPlayer.OK();
                var dialog = QuestFriendSortDialogCtrl.GetInstance(_sortGO, null);
                dialog.OpenOneButton();
                // After the dialog closes, the label is refreshed from the dialog's static sort
                // state and the list is rebuilt, so the new order applies at once.
                dialog.SetCallback((dialogTarget, dialogType, dialogCbParams) =>
                {
                    // A sortMulti of -1 is shown as ▼, any other value as ▲; the same value
                    // multiplies every comparison in SortHelperList.
                    var sortDirection = (QuestFriendSortDialogCtrl.sortMulti == -1) ? "▼" : "▲";
                    if (!string.IsNullOrEmpty(QuestFriendSortDialogCtrl.sortText))
                    {
                        _sortButtonText.text = QuestFriendSortDialogCtrl.sortText + sortDirection;
                    }
                    CreateFriendList();

                    return null;
                });
            });

            _sortButtonText = sortButton.GetComponentInChildren<Text>();

            // Sets the label from the static sort state left by an earlier visit, before the
            // player opens the dialog.
            var sortMulti = (QuestFriendSortDialogCtrl.sortMulti == -1) ? "▼" : "▲";
            if (!string.IsNullOrEmpty(QuestFriendSortDialogCtrl.sortText))
            {
                _sortButtonText.text = QuestFriendSortDialogCtrl.sortText + sortMulti;
            }

            _filterToggleGroup = _UILayoutQuestPartySelect.transform.FindChild("Btn_Top/System").GetComponent<ToggleGroup>();
            _topAnimator = _UILayoutQuestPartySelect.transform.GetComponent<Animator>();
            FreeUtil.SetTrigger(_topAnimator, "Fade_IN", 0);

            for (int i = 0; i < tbl.Length; i++)
            {
                var toggle = _UILayoutQuestPartySelect.transform.FindChild("Btn_Top/System/Btn_" + tbl[i]).GetComponentInChildren<Toggle>();
                // Renaming the toggle to its keyTbl entry lets later code read the filter key
                // straight from the active toggle's name.
                toggle.name = keyTbl[i];
                toggle.transform.FindChild("Pos/Text").GetComponent<Text>().text = lto.GetText("4000." + LOCALIZED_TEXT_TBL[i]);

                // Turning on the saved toggle before the listener is added means the first
                // selection does not start the fade-and-rebuild sequence.
                if (i == mTrendIndex)
                {
                    toggle.isOn = true;
                }

                toggle.group = _filterToggleGroup;
                _filterToggleGroup.RegisterToggle(toggle);
                // A group allows one active toggle, so a switch fires this once with true for the
                // new toggle and once with false for the old one; the false call only plays the OK
                // sound.
                toggle.onValueChanged.AddListener((isOn) =>
                {
                    if (isOn)
                    {
                        CoroutineExtensions.AsStart(CoroutineManager.BeginSerializer()
                            .Add(FreeUtil.SetTriggerAndWaitPlus(_topAnimator, "Fade_OUT", 0, null))
                            .Add(() =>
                            {
                            // 選択状態初期化
                                _questGO.selectingHelper = null;
                                _questGO.selectingSupportCard = new API_GetHelperList.SupportCardData();

                                // The list is rebuilt between the two fades, so the rows change
                                // while the layout is hidden.
                                CreateFriendList();
                                var toggleKey = _filterToggleGroup.ActiveToggles().FirstOrDefault().name;
                                // Stores the new filter's position in keyTbl; for example the
                                // "heal" toggle gives 2, which saveConfig later writes to
                                // friend_trend.
                                mTrendIndex = Array.IndexOf(keyTbl, toggleKey);
                                return null;
                            })
                            .Add(FreeUtil.SetTriggerAndWaitPlus(_topAnimator, "Fade_IN", 0, null))
                        );
                    }
                    else
                    {
                        SoundPlayer.OK();
                    }
                });
            }

            _sendButton = _UILayoutQuestPartySelect.transform.FindChild("Btn_Decision").GetComponent<Button>();

            _sendButton.onClick.AddListener(() =>
            {
                // Presses during a fade are ignored, so the save and scene change can't be queued
                // twice.
                if (LocalSystem<FadeCtrl>.Instance.isFade()) { return; }
                SoundPlayer.OK();

                CoroutineManager.BeginSerializer()
                    .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
                    .Add(CoroutineManager.Coroutine(() =>
                    {
                        // The trend index goes into the config before Save writes it, and only
                        // then is the party select entered.
                        return saveConfig();
                    }))
                    .Add(() =>
                    {
                        SingletonGO<ConfigManager>.Instance.Save();
                        return null;
                    })
                    .Add(() =>
                    {
                        _rightSideController.HideAnimator();
                        // The canvas is hidden rather than destroyed; EndSubSceneNotify turns it
                        // back on when the sub-scene ends.
                        _topCanvas.enabled = false;
                        EntrySubScene<QuestPartySelect>();

                        return null;
                    })
                    .AsStart();
            });

            // Created before the first CreateFriendList because SetFriendItem calls ResetTabIndex
            // on it for the selected row.
            _rightSideController = _UILayoutQuestPartySelect.transform.FindChild("Pos/Detail").gameObject.AddComponent<UIRightSideController>();

            _friendScrollRect = _UILayoutQuestPartySelect.transform.FindChild("Window/Friend/Scroll View").GetComponent<ScrollRectEx>();

            _friendListView = FreeUtil.InitListView<ListView>(
                ListViewBase.Direction.Vertical,
                _friendScrollRect.GetComponent<RectTransform>(),
                "FriendListView",
                _friendListItem,
                typeof(UIQuestFriendListItem),
                1,
                7
            );

            // First fill of the list with the filter chosen above.
            CreateFriendList();
        }

        /// <summary>
        /// Rebuilds all rows from the current filter and sort, selects the first row, and adds the
        /// list callbacks again.
        /// </summary>
        private void CreateFriendList()
        {
            _friendListView.RemoveItemDataAll();
            _friendListView.RemoveItemAll();

            var friendList = SortHelperList();
            // An empty HelperData, with gameuserId null, is always added at the end, so the list
            // never has zero rows and index 0 below is always valid.
            friendList.Add(new API_GetHelperList.HelperData());
            _sortedHelperList = friendList;

            var currentKey = _filterToggleGroup.ActiveToggles().FirstOrDefault().name;

            // The first row becomes the selection; if no helper passed the filter, that row is the
            // empty entry and the support card is a new empty one.
            _questGO.selectingHelper = _sortedHelperList[0];
            _questGO.selectingSupportCard = (_questGO.selectingHelper.gameuserId == null) ?
                    new API_GetHelperList.SupportCardData() :
                    API_GetHelperList.GetSupportCardDataFromKey(_questGO.selectingHelper.supportCardList, currentKey);

            for (int i = 0; i < _sortedHelperList.Count; i++)
            {
                var itemData = _friendListView.AddItemData<ListItemData>(i.ToString(), _friendListItem);
                itemData.ItemData = _sortedHelperList[i];
            }

            // Called when a row gets data; a null data param is skipped, and the button state is
            // reset before the row is redrawn for its new helper.
            _friendListView.SetItemDataChangedCallback((GameObject target, object[] cbParams) =>
            {
                if (cbParams[1] == null) { return null; }

                var item = cbParams[0] as UIQuestFriendListItem;
                var buttonCtrl = item.gameObject.GetComponent<UIButtonCtrl>();
                if (buttonCtrl != null)
                {
                    buttonCtrl.Reset();
                }
                SetFriendItem(item);
                return null;
            });

            // Sets up a row's controls: power display, tap to select, long press for card details,
            // and the support button.
            _friendListView.SetInitializeItemCallback((GameObject target, object[] cbParams) =>
            {
                UIQuestFriendListItem item = cbParams[0] as UIQuestFriendListItem;

                if (!SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.STORY_CLEAR))
                {
                    item.supportButton.enabled = false;
                }

                // Login sort and any category before it show no power value; later categories map
                // onto PowerType by their value minus one.
                if (QuestFriendSortDialogCtrl.sortCategory <= QuestFriendSortDialogCtrl.SortCategory.LOGIN)
                {
                    item.ui.needShowPowerType = UIPartsCardChild.PowerType.NON;
                }
                else
                {
                    item.ui.needShowPowerType = (UIPartsCardChild.PowerType)(QuestFriendSortDialogCtrl.sortCategory - 1);
                }
                item.ui.SetShowLock(false);
                item.ui.SetShowNew(false);

                var buttonCtrl = item.gameObject.AddComponent<UIButtonCtrl>();
                buttonCtrl.mScrollRectEx = _friendScrollRect;
                buttonCtrl.onClick.AddListener(() =>
                {
                    SoundPlayer.OK();
                    if(!SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.STORY_CLEAR))
                    {
                        SingletonGO<TutorialManager>.Instance.StartOutGame(TutorialManager.OUT_NAME.Tutorial_003);
                    }

                    var tmpItem = buttonCtrl.GetComponent<UIQuestFriendListItem>();
                    var itemAll = _friendListView.GetItemAll();
                    var helperData = ((tmpItem.ItemData as ListItemData).ItemData as API_GetHelperList.HelperData);

                    // Picking the empty row clears the selection; the trigger argument is 0 here
                    // and 1 for a real helper, in both the Select and Hide calls.
                    if (helperData.gameuserId == null)
                    {
                        _questGO.selectingHelper = new API_GetHelperList.HelperData();
                        _questGO.selectingSupportCard = new API_GetHelperList.SupportCardData();

                        // Every row is set in one pass: the tapped one to Select, all others to
                        // Hide, so at most one row looks picked.
                        foreach (UIQuestFriendListItem itemButton in itemAll)
                        {
                            if (itemButton == tmpItem)
                            {
                                FreeUtil.SetTrigger(itemButton.baseAnimator, "Select", 0);
                            }
                            else
                            {
                                FreeUtil.SetTrigger(itemButton.baseAnimator, "Hide", 0);
                            }
                        }
                    }
                    else
                    {
                        var toggleKey = _filterToggleGroup.ActiveToggles().FirstOrDefault().name;
                        _questGO.selectingHelper = helperData;
                        // The support card is chosen by the active filter's key, the same key the
                        // list was filtered and sorted by.
                        _questGO.selectingSupportCard = API_GetHelperList.GetSupportCardDataFromKey(_questGO.selectingHelper.supportCardList, toggleKey);

                        foreach (UIQuestFriendListItem itemButton in itemAll)
                        {
                            if (itemButton == tmpItem)
                            {
                                FreeUtil.SetTrigger(itemButton.baseAnimator, "Select", 1);
                            }
                            else
                            {
                                FreeUtil.SetTrigger(itemButton.baseAnimator, "Hide", 1);
                            }
                        }
                    }
                });


                var openFriendDetail = item.ui.gameObject.AddComponent<UIButtonCtrl>();
                openFriendDetail.mScrollRectEx = _friendScrollRect;
                openFriendDetail.onLongPress.AddListener(() =>
                {
                    if (!SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.STORY_CLEAR)) { return; }

                    // The long-press handler sits on the card view, five levels below the row that
                    // holds the card data.
                    var parentItem = openFriendDetail.transform.parent.parent.parent.parent.parent.GetComponent<UIQuestFriendListItem>();
                    // A cardId of 0 means the row shows no card, so there is no detail to open.
                    if (parentItem.ui.cardData.cardId == 0) { return; }

                    var param = new CardDetails.SceneEntryParam();
                    // One above this canvas, so the detail view draws over the list.
                    param.canvasSortingOrder = _topCanvas.sortingOrder + 1;
                    param.cardData = parentItem.ui.cardData;
                    param.mode = CardDetails.eDetailMode.OTHER;
                    EntrySubScene<CardDetails>(param);
                });


                item.supportButton.onClick.AddListener(() =>
                {
                    // Same fade guard as the decision button.
                    if (LocalSystem<FadeCtrl>.Instance.isFade()) { return; }
                    SoundPlayer.OK();

                    CoroutineManager.BeginSerializer()
                        .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
                        .Add(() =>
                        {
                            // The helper is read from the row when pressed, not when set up,
                            // because rows are reused with new data.
                            var helper = ((item.ItemData as ListItemData).ItemData as API_GetHelperList.HelperData);

                            _topCanvas.enabled = false;
                            var param = new FriendSupport.SceneEntryParam();
                            param.dataList = helper.supportCardList;
                            param.parentCanvas = _topCanvas;
                            EntrySubScene<FriendSupport>(param);
                            return null;
                        })
                    .AsStart();
                });
                

                return null;
            });

            // Lays out the new rows and moves the view back to the start position after each
            // rebuild.
            _friendListView.RepositionItem();
            _friendListView.ScrollPosition = new Vector2(0.0f, 1.0f);

            // Content with zero height gets Clamped, so an empty view doesn't bounce when dragged.
            _friendScrollRect.movementType = (_friendScrollRect.content.sizeDelta.y == 0) ? ScrollRect.MovementType.Clamped : ScrollRect.MovementType.Elastic;
        }

        /// <summary>
        /// Draws one row: the selection highlight, the empty placeholder, or the helper's name,
        /// card, last login and points.
        /// </summary>
        private void SetFriendItem(UIQuestFriendListItem item)
        {
            var lto = Singleton<LocalizeManager>.GetInstance().TextMapper;

            var helper = ((item.ItemData as ListItemData).ItemData as API_GetHelperList.HelperData);
            // Compared by gameuserId, so when the selection is the empty entry the null-id row is
            // the one highlighted.
            if (_questGO.selectingHelper.gameuserId == helper.gameuserId)
            {
                FreeUtil.SetTrigger(item.baseAnimator, "Select", 1);
                _rightSideController.ResetTabIndex();
            }
            else
            {
                FreeUtil.SetTrigger(item.baseAnimator, "Hide", 1);
            }

            if (helper.gameuserId == null)
            {
                // The empty row shows its placeholder text and returns before any helper field is
                // read.
                item.transform.FindChild("Pos/Null_Content/Nothing/Content/Text").GetComponent<Text>().text = lto.GetText("1100.Quest_Friend_None");
                FreeUtil.SetTrigger(item.switchBackAnimator, "Nothing", 0);
                return;
            }
            FreeUtil.SetTrigger(item.switchBackAnimator, "Friend", 0);

            var toggleKey = _filterToggleGroup.ActiveToggles().FirstOrDefault().name;
            var supportCard = API_GetHelperList.GetSupportCardDataFromKey(helper.supportCardList, toggleKey);
            item.ui.SetDetail(supportCard);
            
            item.friendname.text = helper.nickname;
            item.friendButtonText.text = lto.GetText("1100.Quest_Friend_Button");
            
            // Time since the helper's last login, taken from the player's current server date, not
            // the device clock.
            TimeSpan remainingTime = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.nowDate.Parse().Subtract(helper.lastLoginDate.Parse());
            
            item.friendLoginText.text = FreeUtil.GetRemainingTimeString(remainingTime) + "前";
            item.friendPointText.text = "＋" + helper.point.ToString();

            // Type 2 helpers get the friend icon; SortHelperList also puts them first.
            if (helper.type == 2)
            {
                item.friendIcon.gameObject.SetActive(true);
                item.friendIcon.sprite = item.friendIconSpriteList.Get("UI_Menu_FriendIcon");
            }
            else
            {
                item.friendIcon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns type 2 helpers, then type 3, each group sorted on its own; helpers of other
        /// types, or without equipment for the current filter key, are left out.
        /// </summary>
        private List<API_GetHelperList.HelperData> SortHelperList()
        {
            var toggleKey = _filterToggleGroup.ActiveToggles().FirstOrDefault().name;
            var helperLists = new List<API_GetHelperList.HelperData>[2];
            helperLists[0] = _questGO.helperList.FindAll(x => x.type == 2 && API_GetHelperList.GetSupportCardDataFromKey(x.supportCardList, toggleKey).equipData != null);
            helperLists[1] = _questGO.helperList.FindAll(x => x.type == 3 && API_GetHelperList.GetSupportCardDataFromKey(x.supportCardList, toggleKey).equipData != null);

            for (int i = 0; i < helperLists.Length; i++)
            {
                // Each comparison is multiplied by sortMulti, so -1 reverses it. For example,
                // levels 40 and 30 give 10, times -1 is -10, so the level 40 helper comes first.
                helperLists[i].Sort((helperA, helperB) =>
                {
                    var supportCardA = API_GetHelperList.GetSupportCardDataFromKey(helperA.supportCardList, toggleKey);
                    var supportCardB = API_GetHelperList.GetSupportCardDataFromKey(helperB.supportCardList, toggleKey);
                    switch (QuestFriendSortDialogCtrl.sortCategory)
                    {
                        case QuestFriendSortDialogCtrl.SortCategory.LOGIN:
                            // With sortMulti -1, a helper who logged in later compares as 1, which
                            // becomes -1, so the most recent login comes first.
                            return helperA.lastLoginDate.Parse().CompareTo(helperB.lastLoginDate.Parse()) * QuestFriendSortDialogCtrl.sortMulti;

                        case QuestFriendSortDialogCtrl.SortCategory.LEVEL:
                            // A helper without equipment goes after one that has it; here the
                            // filter above has already removed such helpers.
                            if (supportCardA.equipData == null) return 1;
                            if (supportCardB.equipData == null) return -1;
                            return (supportCardA.level - supportCardB.level) * QuestFriendSortDialogCtrl.sortMulti;

                        case QuestFriendSortDialogCtrl.SortCategory.HP:
                            if (supportCardA.equipData == null) return 1;
                            if (supportCardB.equipData == null) return -1;
                            return (supportCardA.equipData.hp - supportCardB.equipData.hp) * QuestFriendSortDialogCtrl.sortMulti;

                        case QuestFriendSortDialogCtrl.SortCategory.ATTACK:
                            if (supportCardA.equipData == null) return 1;
                            if (supportCardB.equipData == null) return -1;
                            return (supportCardA.equipData.attack - supportCardB.equipData.attack) * QuestFriendSortDialogCtrl.sortMulti;

                        case QuestFriendSortDialogCtrl.SortCategory.DEFENCE:
                            if (supportCardA.equipData == null) return 1;
                            if (supportCardB.equipData == null) return -1;
                            return (supportCardA.equipData.defence - supportCardB.equipData.defence) * QuestFriendSortDialogCtrl.sortMulti;

                        case QuestFriendSortDialogCtrl.SortCategory.CRITICAL:
                            if (supportCardA.equipData == null) return 1;
                            if (supportCardB.equipData == null) return -1;
                            return (supportCardA.equipData.critical - supportCardB.equipData.critical) * QuestFriendSortDialogCtrl.sortMulti;
                        default:
                            // An unknown category returns 0, so the list keeps its earlier order.
                            return 0;
                    }
                });
            }
            // Type 2 helpers come before type 3, whatever the sort direction.
            List<API_GetHelperList.HelperData> sortedList = new List<API_GetHelperList.HelperData>(helperLists[0]);
            sortedList.AddRange(helperLists[1]);
            return sortedList;
        }

        protected override void EndSubSceneNotify(SceneBase endScene, EndStatus endStatus, object resultParam)
        {
            // No restore when the parent is being removed as well.
            if (endStatus == EndStatus.RemoveParent) { return; }

            _rightSideController.ResetTabIndex();
            _topCanvas.enabled = true;
        }

        public override bool RequestCurrentDestroy()
        {
            // While a dialog is showing, no destroy is started, but true is still returned, as on
            // the other path.
            if (SingletonGO<UIManager>.GetInstance().GetDisplayDialog() != null) { return true; }
            CoroutineManager.BeginSerializer()
            .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
            .Add(() =>
            {
                // The component is destroyed while the screen is black, so DestroyScene's cleanup
                // happens out of view.
                Destroy(this);
                return null;
            })
            .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
            .AsStart();

            return true;
        }

        protected override void DestroyScene()
        {
            // Saves the trend index on the way out as well, so the filter choice is kept even if
            // the decision button was never pressed.
            CoroutineManager.BeginSerializer()
                .Add(CoroutineManager.Coroutine(()=>
                {
                    return saveConfig();
                }))
                .Add(() =>
                {
                    SingletonGO<ConfigManager>.Instance.Save();
                    return null;
                })
                .AsStart();

            _friendListItem = null;

            // The loaded canvas is destroyed with the scene; _friendListItem is only cleared, as
            // it points to the bundle asset.
            Destroy(_top);
            _top = null;
        }

        /// <summary>
        /// Changes a clone of the config cache, not the cache itself, and returns the apply routine
        /// to be run as a step.
        /// </summary>
        private EnhancedEnumerator saveConfig()
        {
            ConfigSave config = (ConfigSave)SingletonGO<ConfigManager>.Instance.Cache.Clone();
            config.friend_trend = mTrendIndex;

            return SingletonGO<ConfigManager>.Instance.ApplyConfig(config);
        }
    }
}
