/*
 * Runs the quest category screen: after a fade to black, QuestGO loads its data, and then
 * StartLoad loads the category canvas and list-item prefabs, builds the two tabs and the list view
 * in SetUI, and finishes in CheckDirectSend. The active tab's toggle name ("0" or "1") filters
 * QuestGO's map data by type. Clicking an entry stores the map data in QuestGO and opens
 * QuestStory for type 0 or QuestEvent otherwise. A comma-separated EntryParam skips the list and
 * jumps straight to a sub-scene. Update refreshes each visible event entry's remaining-time label
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Zenlavan;
using App.MasterData;
using System.Linq;
using LitJson;
using App.WebAPI;
using System;

namespace App.Scene
{
    [SLua.DoNotToLua]
    public class QuestCategory : SceneBase
    {
        /// <summary>
        /// Index 0 is the story tab and index 1 is the sub-quest tab. Each toggle's name is set to
        /// its index, and GetMapDataList parses that name as the map type, so order matters.
        /// CheckDirectSend indexes this list, so SetUI must have filled it first.
        /// </summary>
        private List<Toggle> _toggleList = new List<Toggle>();
        ListView _categoryListView;
        /// <summary>
        /// Set only when the loaded result is an AssetBundleAssetObject. Otherwise it stays null
        /// and is passed to InitListView and AddItemData as is.
        /// </summary>
        GameObject _categoryListItem;
        GameObject _top;
        /// <summary>
        /// Disabled while a sub-scene is shown and re-enabled in EndSubSceneNotify.
        /// </summary>
        Canvas _topCanvas;
        GameObject _UILayoutQuestCategory;
        ToggleGroup _categoryToggleGroup;
        Home _home;
        Text _titleText;
        ScrollRectEx _categoryScrollRect;
        QuestGO _questGO;

        /// <summary>
        /// Starts the loading indicator, which CheckDirectSend ends. QuestGO.Load runs after the
        /// fade and calls StartLoad when done, so no UI exists until then.
        /// </summary>
        protected override void StartScene()
        {
            BatchManager.Instance.IsBatchQuest = false;
            LocalSystem<NowLoading>.Instance.StartLoading();
            {
                CoroutineManager.CoroutineSerializer ser = CoroutineManager.BeginSerializer();
                ser.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true));
                ser.Add(() =>
                {
                    // The parent scene is used as a Home; DestroyScene later calls back into it to
                    // hide the menu title.
                    _home = _parentScene as Home;
                    _home.SetMenuTitle(this);

                    string jumpId = EntryParam as string;

                    _questGO = LocalSystem<QuestGO>.Instance;
                    _questGO.Load(_home, () =>
                    {
                        StartLoad();
                    });

                    return null;
                });
                ser.Start();
            }

        }


        /// <summary>
        /// The serializer steps run in order. The top canvas must be loaded before the item prefab
        /// step, because SetUI searches inside _UILayoutQuestCategory. CheckDirectSend comes last
        /// because it needs the toggles and list view that SetUI creates.
        /// </summary>
        void StartLoad()
        {

            {
                CoroutineManager.CoroutineSerializer ser = CoroutineManager.BeginSerializer();
                ser.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true));

                // Marked card assets are loaded only while the story tutorial step is not yet
                // cleared.
                ser.Add(CoroutineManager.If(() =>
                {
                    return !TutorialManager.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.STORY_CLEAR);
                }, UIPartsCardChild.CardABManager.GetInstance(true).LoadMarked()));

                // The category canvas is placed under the parent of the "UIRootMain" root content,
                // next to it rather than inside it.
                ser.Add(ResourceLoader
                    .LoadPrefab(QuestGO.QUEST_BUNDLE_NAME, "UI_Canvas_Quest_Category",
                    UIManager.GetInstance(true).GetRootContent("UIRootMain").parent, true),
                    obj =>
                    {
                        _top = obj as GameObject;
                        _topCanvas = _top.GetComponent<Canvas>();
                        _UILayoutQuestCategory = _top.transform.FindChild("UI_Layout_Quest_Category").gameObject;

                        return null;
                    });

                // Loaded without a parent, so the result is a bundle asset wrapper whose Asset is
                // the item prefab. SetUI runs here so the list view gets the prefab.
                ser.Add(ResourceLoader
                    .LoadPrefab(QuestGO.QUEST_BUNDLE_NAME, "UI_Parts_Btn_Quest_Category", null, false),
                    obj =>
                    {
                        AssetBundleAssetObject ba = obj as AssetBundleAssetObject;
                        if (ba != null)
                        {
                            _categoryListItem = ba.Asset as GameObject;
                        }
                        SetUI();
                        return null;
                    });

                ser.Add(() =>
                {
                    CheckDirectSend();
                    return null;
                });

                ser.Start();
            }
        }


        /// <summary>
        /// Ends the loading indicator. Then it either shows the list normally or, when EntryParam
        /// holds ids, hides the canvas and enters a sub-scene directly.
        /// </summary>
        void CheckDirectSend()
        {
            string questId = EntryParam as string;

            LocalSystem<NowLoading>.Instance.EndLoading();

            if (questId == null)
            {
                // A pending quest-banner move opens the sub-quest tab; otherwise the story tab
                // opens. Turning a toggle on fires its listener, which builds the list.
                if (HomeBannerManager.GetInstance(true).MoveQuestBanner)
                {
                    _toggleList[1].isOn = true;
                }
                else
                {
                    _toggleList[0].isOn = true;
                }
                // The banner flag is cleared so it only affects this one entry.
                HomeBannerManager.GetInstance(true).MoveQuestBanner = false;

                {
                    CoroutineManager.CoroutineSerializer ser = CoroutineManager.BeginSerializer();
                    ser.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false));
                    ser.Add(dummy =>
                    {
                        // Fading back in re-enables Home's interaction and, before the story
                        // tutorial is cleared, starts the out-game tutorial.
                        Home home = SceneManager.Instance.RootScene.GetSubScene<Home>(false);
                        if (home)
                        {
                            home.SetInteractableHomeAll(true);
                        }
                        if (!TutorialManager.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.STORY_CLEAR))
                        {
                            TutorialManager.Instance.StartOutGame(TutorialManager.OUT_NAME.Tutorial_002);
                        }

                        return null;
                    });
                    ser.Start();
                }
            }
            else
            {
                // EntryParam must contain at least four comma-separated integers. For example
                // "12,3,0,7" gives [12,3,0,7]. Fewer parts make idTextList[i] throw, and
                // non-numeric parts make int.Parse throw.
                _topCanvas.enabled = false;

                _questGO.directSendIdList = new List<int>() { 0, 0, 0, 0 };
                string[] idTextList = questId.Split(',');
                for (int i = 0; i < _questGO.directSendIdList.Count; i++)
                {
                    _questGO.directSendIdList[i] = int.Parse(idTextList[i]);
                }

                // The first two ids are used as mapId and partId. GetMapData falls back to a
                // map-only match when the part is not found.
                _questGO.selectingMapData = GetMapData(_questGO.directSendIdList[0], _questGO.directSendIdList[1]);
                // Unless QuestGO keeps them, the first three ids are zeroed, leaving only the
                // fourth for the sub-scene.
                if (QuestGO.keepQuestAtDirecSend == false)
                {
                    _questGO.directSendIdList[0] = 0;
                    _questGO.directSendIdList[1] = 0;
                    _questGO.directSendIdList[2] = 0;
                }

                // 見つからない場合はイベントが終了しているので、ダイアログだす
                if (_questGO.selectingMapData == null)
                {
                    _questGO.OpenEventEndedDialog();
                }
                else if (_questGO.selectingMapData == null || _questGO.selectingMapData.type == 0)
                {
                    // The tab is switched to match the entry's type before entering the sub-scene,
                    // so the list underneath fits that sub-scene.
                    _toggleList[0].isOn = true;
                    this.EntrySubScene<QuestStory>();
                }
                else
                {
                    _toggleList[1].isOn = true;
                    this.EntrySubScene<QuestEvent>();
                }
            }
        }


        #region SetUI

        /// <summary>
        /// Binds both tab toggles to one ToggleGroup and creates a single-column vertical list view
        /// inside "Content/Scroll View".
        /// </summary>
        void SetUI()
        {
            _categoryToggleGroup = _UILayoutQuestCategory.transform.FindChild("Tab_All").GetComponent<ToggleGroup>();

            // タブ付け
            _toggleList.Add(_UILayoutQuestCategory.transform.FindChild("Tab_All/Tab_Story").GetComponentInChildren<Toggle>());
            _toggleList.Add(_UILayoutQuestCategory.transform.FindChild("Tab_All/Tab_SubQuest").GetComponentInChildren<Toggle>());
            for (int i = 0; i < _toggleList.Count; i++)
            {
                _toggleList[i].name = i.ToString();
                _toggleList[i].group = _categoryToggleGroup;
                _categoryToggleGroup.RegisterToggle(_toggleList[i]);
                // Switching tabs turns one toggle off and another on. The off event plays the OK
                // sound and the on event rebuilds the list, so each switch plays the sound once
                // and rebuilds once.
                _toggleList[i].onValueChanged.AddListener((isOn) =>
                {
                    if (isOn)
                    {
                        CreateCategoryList();
                    }
                    else
                    {
                        SoundPlayer.OK();
                    }
                });
            }

            _categoryScrollRect = _UILayoutQuestCategory.transform.FindChild("Content/Scroll View").GetComponent<ScrollRectEx>();
            _categoryListView = FreeUtil.InitListView<ListView>(
                ListViewBase.Direction.Vertical
                , _categoryScrollRect.GetComponent<RectTransform>()
                , "CategoryListView"
                , _categoryListItem
                , null               // ColumnListItemPrefab
                , 1            // Columns
                , 7
                );

        }

        #endregion


        /// <summary>
        /// Rebuilds the list for the active tab: it clears the old data and items and adds one
        /// ListItemData per matching map entry, keyed by its index. It then installs the redraw and
        /// init callbacks and repositions the list.
        /// </summary>
        void CreateCategoryList()
        {
            _categoryListView.RemoveItemDataAll();
            _categoryListView.RemoveItemAll();

            List<API_GetMapPlayList.MapData> list = GetMapDataList();
            for (int i = 0; i < list.Count; i++)
            {
                ListItemData listItemData = _categoryListView.AddItemData<ListItemData>(i.ToString(), _categoryListItem);
                listItemData.ItemData = list[i];
            }
            _categoryListView.SetItemDataChangedCallback((target, cbParams) =>
            {
                // NOTE: 可視範囲外になっている場合は、変更しない。
                if (cbParams[1] == null)
                {
                    return null;
                }

                // The item's button state is reset before SetCategoryItem redraws it for its
                // current data.
                ListItemBase item = cbParams[0] as ListItemBase;
                UIButtonCtrl btn = item.gameObject.GetComponent<UIButtonCtrl>();
                if (btn != null)
                {
                    btn.Reset();
                }

                SetCategoryItem(item);
                return null;
            });

            // Each item gets a UIButtonCtrl on both its Story and Quest children, tied to the
            // scroll rect. Both buttons route to SendSubScene.
            _categoryListView.SetInitializeItemCallback((target, cbParams) =>
            {
                ListItemBase item = cbParams[0] as ListItemBase;

                UIButtonCtrl btn;
                btn = item.transform.FindChild("Story").gameObject.AddComponent<UIButtonCtrl>();
                btn.mScrollRectEx = _categoryScrollRect;
                btn.onClick.AddListener(() =>
                {
                    // The item is looked up when the button is clicked, so the data sent is
                    // whatever ItemData the item holds at that moment.
                    SendSubScene(btn.GetComponentInParent<ListItemBase>());
                });

                btn = item.transform.FindChild("Quest").gameObject.AddComponent<UIButtonCtrl>();
                btn.mScrollRectEx = _categoryScrollRect;
                btn.onClick.AddListener(() =>
                {
                    SendSubScene(btn.GetComponentInParent<ListItemBase>());
                });

                return null;
            });

            _categoryListView.RepositionItem();

            // An empty list (content height 0) uses Clamped movement so it cannot bounce.
            // Otherwise Elastic is used.
            _categoryListView.ScrollPosition = new Vector2(0, 1);
            _categoryScrollRect.movementType = _categoryScrollRect.content.sizeDelta.y == 0 ?
                        ScrollRect.MovementType.Clamped : ScrollRect.MovementType.Elastic;
        }


        /// <summary>
        /// Clicks are ignored while any fade is running.
        /// </summary>
        void SendSubScene(ListItemBase item)
        {
            if (LocalSystem<FadeCtrl>.Instance.isFade())
            {
                // 別のシーンの処理上で遷移中なので、何もしない
                return;
            }

            // selectingMapData is set before the lock check, so after a locked click it still
            // holds the locked entry.
            _questGO.selectingMapData = (item.ItemData as ListItemData).ItemData as API_GetMapPlayList.MapData;
            LocalizedTextMapper textMapper = Singleton<LocalizeManager>.GetInstance(true).TextMapper;

            // Type 0 entries check the map master for a lock; all other types check the part
            // master using both mapId and partId.
            if (_questGO.selectingMapData.type == 0)
            {
                App.MasterData.Map.MapInfo mapInfo = App.MasterData.Map.GetMapInfo(_questGO.mapList, _questGO.selectingMapData.mapId);
                if (mapInfo.isLock)
                {
                    SoundPlayer.NG();
                    LocalDialogCtrl dialog = LocalDialogCtrl.GetInstance(_questGO.dialogGO);
                    dialog.needShowCloseButton = false;
                    dialog.OpenOneButton(string.Empty,
                       textMapper.GetText("1100.Quest_Locked"),
                       textMapper.GetText("1100.Quest_Close"));
                    return;
                }

            }
            else
            {
                App.MasterData.Part.PartInfo partInfo = App.MasterData.Part.GetPartInfo(_questGO.partList, _questGO.selectingMapData.mapId, _questGO.selectingMapData.partId);

                if (partInfo.isLock)
                {
                    SoundPlayer.NG();
                    LocalDialogCtrl dialog = LocalDialogCtrl.GetInstance(_questGO.dialogGO);
                    dialog.needShowCloseButton = false;
                    dialog.OpenOneButton(string.Empty,
                       textMapper.GetText("1100.Quest_Locked"),
                       textMapper.GetText("1100.Quest_Close"));
                    return;
                }

            }

            SoundPlayer.OK();

            // After the fade, directSendIdList is reset to four zeros so the sub-scene sees no
            // jump ids. The canvas is hidden and the sub-scene chosen by type is entered.
            CoroutineManager.CoroutineSerializer ser = CoroutineManager.BeginSerializer();

            ser.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack());

            ser.Add(() =>
            {
                _questGO.directSendIdList = new List<int>() { 0, 0, 0, 0 };

                _topCanvas.enabled = false;

                // クエストdata送る

                if (_questGO.selectingMapData.type == 0)
                {
                    this.EntrySubScene<QuestStory>();
                }
                else
                {
                    this.EntrySubScene<QuestEvent>();
                }

                return null;
            });
            ser.Start();
        }

        /// <summary>
        /// Shows either the Story or the Quest layout through the item animator. It fills that
        /// layout's icon state, grey overlay and name from the map or part master, and for
        /// non-story entries also the weekday and subtitle. It ends by setting the time label.
        /// </summary>
        void SetCategoryItem(ListItemBase item)
        {
            API_GetMapPlayList.MapData mapData = (item.ItemData as ListItemData).ItemData as API_GetMapPlayList.MapData;

            Animator animator = item.GetComponent<Animator>();

            Animator statusAnimator = null;

            if (mapData.type == 0)
            {
                // ストーリー の描画

                Image fade = item.transform.FindChild("Story/Pos/Fade").GetComponent<Image>();
                App.MasterData.Map.MapInfo tblv = App.MasterData.Map.GetMapInfo(_questGO.mapList, mapData.mapId);

                FreeUtil.SetTrigger(animator, "Story", 0);
                statusAnimator = item.transform.FindChild("Story/Pos/Content/UI_Parts_Quest_Icon_Child/UI_Layout_Quest_Icon").GetComponent<Animator>();
                if (tblv.isLock)
                {
                    statusAnimator.SetTrigger("Lock");
                    fade.enabled = true;  //----- GreyScale化
                }
                else
                {
                    // mapData.status must be a valid index into STATUS_TRIGGER_NAME. A locked
                    // entry always uses "Lock" and enables the Fade overlay instead.
                    statusAnimator.SetTrigger(QuestGO.STATUS_TRIGGER_NAME[mapData.status]);
                    fade.enabled = false;  //----- GreyScale化
                }

                item.transform.FindChild("Story/Pos/Content/Text").GetComponent<Text>().text = tblv.name;
            }
            else
            {
                Image fade = item.transform.FindChild("Quest/Pos/Fade").GetComponent<Image>();
                //  イベントの描画

                App.MasterData.Part.PartInfo tblv = App.MasterData.Part.GetPartInfo(_questGO.partList, mapData.mapId, mapData.partId);

                FreeUtil.SetTrigger(animator, "Quest", 0);
                statusAnimator = item.transform.FindChild("Quest/Pos/Content/UI_Parts_Quest_Icon_Child/UI_Layout_Quest_Icon").GetComponent<Animator>();
                if (tblv.isLock)
                {
                    statusAnimator.SetTrigger("Lock");

                    fade.enabled = true;
                }
                else
                {
                    statusAnimator.SetTrigger(QuestGO.STATUS_TRIGGER_NAME[mapData.status]);
                    fade.enabled = false;
                }

                item.transform.FindChild("Quest/Pos/Content/Text").GetComponent<Text>().text
                    = tblv.name;

                GameObject week = item.transform.FindChild("Quest/Pos/Week_Limit").gameObject;
                // 上演クエストではない または 制限がない場合は曜日を表示しない
                if (tblv.type != 2 || tblv.week == 0)
                {
                    week.SetActive(false);
                }
                else
                {
                    week.SetActive(true);
                    week.GetComponentInChildren<Text>().text = QuestGO.WEEK_TBL[tblv.week];
                }

                if (tblv.optionParam == null)
                {
                    item.transform.FindChild("Quest/Pos/Content/Text_Sub").GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    // optionParam is JSON parsed by LitJson. A missing object or a missing text
                    // field leaves the subtitle empty.
                    App.MasterData.Part.OptionParam opt = JsonMapper.ToObject<App.MasterData.Part.OptionParam>(tblv.optionParam);
                    item.transform.FindChild("Quest/Pos/Content/Text_Sub").GetComponent<Text>().text
                        = (opt != null && opt.text != null) ? opt.text : string.Empty;
                }

            }

            SetPeriod(item);
        }

        /// <summary>
        /// Runs every frame. It does nothing until SetUI has created the list view, then refreshes
        /// each item's remaining time.
        /// </summary>
        void Update()
        {
            if (_categoryListView == null)
            {
                return;
            }
            foreach (ListItemBase item in _categoryListView.GetItemAll())
            {
                SetPeriod(item);
            }
        }

        /// <summary>
        /// Items without ListItemData and story entries (type 0) are skipped. For other entries the
        /// time left is endDate minus the player data's nowDate, shown after the "あと" prefix.
        /// </summary>
        void SetPeriod(ListItemBase item)
        {
            if (!(item.ItemData is ListItemData))
            {
                return;
            }

            API_GetMapPlayList.MapData mapData = (item.ItemData as ListItemData).ItemData as API_GetMapPlayList.MapData;

            if (mapData.type == 0)
            {
                return;
            }

            TimeSpan time = mapData.endDate.Parse()
                .Subtract(SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.nowDate.Parse());

            item.transform.FindChild("Quest/Pos/Time_Limit/Text_Time_Limit").GetComponent<Text>().text
                = ("あと" + FreeUtil.GetRemainingTimeString(time));
        }


        /// <summary>
        /// Returns an empty list when QuestGO has no map data. Otherwise it keeps the entries whose
        /// type equals the active toggle's name parsed as an int. It is only reached from a toggle
        /// turning on, so an active toggle exists.
        /// </summary>
        List<API_GetMapPlayList.MapData> GetMapDataList()
        {
            List<API_GetMapPlayList.MapData> resultList = new List<API_GetMapPlayList.MapData>();

            if (_questGO.mapDataList == null)
            {
                return resultList;
            }

            foreach (API_GetMapPlayList.MapData data in _questGO.mapDataList)
            {
                if (data.type == int.Parse(_categoryToggleGroup.ActiveToggles().FirstOrDefault().name))
                {
                    resultList.Add(data);
                }
            }

            return resultList;

        }

        /// <summary>
        /// First looks for an exact mapId and partId match, then for the first entry with the same
        /// mapId. For example, request (5,2) with only (5,1) present returns (5,1). It returns null
        /// when neither search matches or there is no data.
        /// </summary>
        API_GetMapPlayList.MapData GetMapData(int mapId, int partId)
        {
            if (_questGO.mapDataList == null)
            {
                return null;
            }

            // パートが一致するクエストを検索
            foreach (API_GetMapPlayList.MapData data in _questGO.mapDataList)
            {
                if (data.mapId == mapId && data.partId == partId)
                {
                    return data;
                }
            }

            // マップが一致するクエストを検索
            foreach (API_GetMapPlayList.MapData data in _questGO.mapDataList)
            {
                if (data.mapId == mapId)
                {
                    return data;
                }
            }

            // 見つからなければnull
            return null;
        }


        /// <summary>
        /// When a sub-scene ends, the category canvas is shown again, except when the end also
        /// removes this parent scene.
        /// </summary>
        protected override void EndSubSceneNotify(SceneBase endScene, EndStatus endStatus, object resultParam)
        {
            if (endStatus == EndStatus.RemoveParent)
            {
                return;
            }
            _topCanvas.enabled = true;
        }

        /// <summary>
        /// Fades to black, destroys this component, and then fades back in. It returns true right
        /// away, before the fades finish.
        /// </summary>
        public override bool RequestCurrentDestroy()
        {
            CoroutineManager.CoroutineSerializer ser = CoroutineManager.BeginSerializer();
            ser.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack());
            ser.Add(() =>
            {
                // シーン破棄
                Destroy(this);

                return null;
            });
            ser.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false));
            ser.Start();

            return true;
        }

        // シーンオブジェクト削除時に呼ばれる
        protected override void DestroyScene()
        {
            // Unloads the mini-icon bundles and hides Home's menu title. The top canvas instance
            // is destroyed, while the item prefab reference is only cleared.
            UIIconMini.IconMiniABManager.GetInstance(true).UnloadAll();
            _home.DispOffMenuTitle();

            _categoryListItem = null;
            Destroy(_top);
            _top = null;
        }
    }
}
