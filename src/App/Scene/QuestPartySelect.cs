/*
 * Shows the party selection screen that comes before a quest sortie. StartScene fades to black,
 * instantiates the party-select canvas under the parent of the main UI root and wires every widget
 * in SetUI. It then switches on the toggle of the currently selected deck and fades back in. Deck
 * toggles, the arrow buttons and horizontal swipes all end by switching a toggle on, and its
 * handler runs CreateLeftSide, which swaps the selected deck and redraws characters and cards
 * through SetDeckDetail. The decision button runs SortieCheck, which either shows a one-button
 * dialog or hands the quest to QuestGO. The deck list, the selected deck, the stage and the
 * support card are all shared through the QuestGO local system.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using App.WebAPI;
using LitJson;
using System.Linq;

namespace App.Scene
{
    [Serializable]
    public class QuestPartySelect : Zenlavan.SceneBase
    {
        GameObject _top;
        Canvas _topCanvas;
        GameObject _UILayoutQuestPartySelect;
        /// <summary>
        /// Name labels for the two character slots in _UIChara.
        /// </summary>
        Text[] _detailNameText = new Text[2];
        Text _deckNameText;
        GameObject _swipeGO;
        ToggleGroup _deckToggleGroup;
        Animator _topAnimator;
        Button _decisionButton;
        Animator _swipeAimator;
        QuestGO _questGO;
        /// <summary>
        /// Slot 0 shows the deck's main character and slot 1 its sub character.
        /// </summary>
        UIChaController[] _UIChara = new UIChaController[2];
        /// <summary>
        /// Slots 0 and 1 show the deck's two support cards; slot 2 shows QuestGO's selected support
        /// card, and tapping it leaves this scene.
        /// </summary>
        UICardController[] _UICard = new UICardController[3];
        /// <summary>
        /// SetUI replaces this array with the toggles found under Btn_Organize/Btn. The handler
        /// maps toggle i to deckList[i], while StartScene and EndSubSceneNotify pick the toggle at
        /// deckId - 1.
        /// </summary>
        Toggle[] _toggles = new Toggle[10];
        Button _partyButton;
        ScrollRectEx _swipeRect;
        UIRightSideController _rightSideController;
        /// <summary>
        /// The Home scene, found as a sub-scene of the root scene; used to restore the menu title
        /// after party editing.
        /// </summary>
        Home mHome;

        protected override void StartScene()
        {
            mHome = Zenlavan.Singleton<Zenlavan.SceneManager>.Instance.RootScene.GetSubScene<Home>();
            _questGO = LocalSystem<QuestGO>.Instance;

            Zenlavan.CoroutineManager.BeginSerializer()
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
                .Add(Zenlavan.ResourceLoader.LoadPrefab(
                    QuestGO.QUEST_BUNDLE_NAME, 
                    "UI_Canvas_Quest_PartySelect",
                    Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().GetRootContent("UIRootMain").parent),
                    (obj) =>
                    {
                        // SetUI has to run before the toggle is set, because it replaces _toggles
                        // and attaches the listeners. Switching the toggle on then runs
                        // CreateLeftSide, which fills in the deck; for example, deckId 3 selects
                        // _toggles[2].
                        _top = obj as GameObject;
                        _topCanvas = _top.GetComponent<Canvas>();
                        _UILayoutQuestPartySelect = _top.transform.FindChild("UI_Layout_Quest_PartySelect").gameObject;
                        SetUI();

                        _toggles[_questGO.selectingDeckData.deckId -1].isOn = true;
                        return null;
                    }
                )
                .Add(() => { _rightSideController.ResetTabIndex(); return null; })
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
                .AsStart();
        }

        void SetUI()
        {
            var textMapper = Zenlavan.Singleton<LocalizeManager>.GetInstance().TextMapper;

            // The out-game tutorial step starts each time this screen opens until the story-clear
            // step is recorded as cleared.
            if (!Zenlavan.SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.STORY_CLEAR)) {
                Zenlavan.SingletonGO<TutorialManager>.Instance.StartOutGame(TutorialManager.OUT_NAME.Tutorial_005);
            }

            _topAnimator = _UILayoutQuestPartySelect.transform.GetComponent<Animator>();

            _decisionButton = _UILayoutQuestPartySelect.transform.FindChild("Btn_Decision").GetComponent<Button>();
            _decisionButton.onClick.AddListener(() => 
            {
                SortieCheck();
            });

            _deckToggleGroup = _UILayoutQuestPartySelect.transform.FindChild("Btn_Organize/Btn").GetComponent<ToggleGroup>();
            _toggles = _UILayoutQuestPartySelect.transform.FindChild("Btn_Organize/Btn").GetComponentsInChildren<Toggle>();
            for (int i = 0; i < _toggles.Length; ++i)
            {
                _toggles[i].group = _deckToggleGroup;
                _deckToggleGroup.RegisterToggle(_toggles[i]);
                // The toggle's name stores its index, so the value-changed handler can read the
                // index back from the group's active toggle with int.Parse.
                _toggles[i].name = i.ToString();

                _toggles[i].onValueChanged.AddListener((isOn) =>
                {
                    // When a toggle turns on, it is the group's active toggle, and its index picks
                    // the deck; a toggle turning off only plays a sound.
                    if (isOn)
                    {
                        int toggleIndex = int.Parse(_deckToggleGroup.ActiveToggles().FirstOrDefault().name);
                        CreateLeftSide(toggleIndex);
                    }
                    else {
                        SoundPlayer.OK();
                    }
                });

            }

            _swipeGO = _UILayoutQuestPartySelect.transform.FindChild("Scroll View").gameObject;
            _swipeRect = _swipeGO.GetComponent<ScrollRectEx>();
            _deckNameText = _swipeGO.transform.FindChild("Viewport/Content/Select/PartyName/Text").GetComponent<Text>();
            _detailNameText[0] = _swipeGO.transform.FindChild("Viewport/Content/Select/Name/Name_1/Text_Name").GetComponent<Text>();
            _detailNameText[1] = _swipeGO.transform.FindChild("Viewport/Content/Select/Name/Name_2/Text_Name").GetComponent<Text>();

            for (int i = 0; i < 2; ++i)
            {
                // The controllers are added at runtime to existing children named Chara_1 and
                // Chara_2.
                _UIChara[i] = _swipeGO.transform.FindChild(string.Format("Viewport/Content/Select/Chara/Chara_{0}/UI_Parts_Cha_Child", (i + 1).ToString())).gameObject.AddComponent<UIChaController>();
                _UIChara[i].Init(_UIChara[i].transform);

                UIButtonCtrl charaButton = _UIChara[i].gameObject.AddComponent<UIButtonCtrl>();
                charaButton.mScrollRectEx = _swipeRect;
                charaButton.onLongPress.AddListener(() => 
                {
                    UIChaController chara = charaButton.GetComponent<UIChaController>();
                    // An empty slot (charaId 0) opens no detail screen.
                    if (chara.ui.charaData.charaId == 0)
                        return;
                    CharcterDetails.Param param = new CharcterDetails.Param();
                    param.deckID = _questGO.selectingDeckData.deckId;
                    param.id = chara.ui.charaData.charaId;
                    param.canvasArray = new Canvas[] { _topCanvas };
                    EntrySubScene<CharcterDetails>(param, null);
                });
            }

            for(int i = 0;i < 3;++i)
            {
                _UICard[i] = _swipeGO.transform.FindChild("Viewport/Content/Select/Card/UI_Parts_Card_Child_" + (i + 1).ToString()).gameObject.AddComponent<UICardController>();
                _UICard[i].Init(_UICard[i].transform);
                _UICard[i].ui.SetShowNew(false);
                // Only the third card, the quest's support card, hides the lock icon.
                if (i == 2)
                {
                    _UICard[i].ui.SetShowLock(false);
                }

                UIButtonCtrl cardButton = _UICard[i].gameObject.AddComponent<UIButtonCtrl>();
                cardButton.mScrollRectEx = _swipeRect;
                cardButton.onClick.AddListener(() => 
                {
                    UICardController card = cardButton.GetComponent<UICardController>();
                    // Only the third card reacts to a click, by playing a sound and tearing this
                    // scene down; clicks on the first two cards do nothing.
                    if (card == _UICard[2]) {
                        SoundPlayer.OK();
                        RequestCurrentDestroy();
                    }
                });
                cardButton.onLongPress.AddListener(() =>
                {
                    UICardController card = cardButton.GetComponent<UICardController>();
                    if (card.ui.cardData.cardId == 0)
                        return;
                    CardDetails.SceneEntryParam param = new CardDetails.SceneEntryParam();
                    // Card details open one sorting order above this canvas, in SUPPORT mode for
                    // the third slot. After a lock change, the card's locked flag is taken from
                    // the response and the card is redrawn.
                    param.canvasSortingOrder = _topCanvas.sortingOrder + 1;
                    param.cardData = card.ui.cardData;
                    param.mode = (card == _UICard[2] ? CardDetails.eDetailMode.SUPPORT : CardDetails.eDetailMode.DEFAULT);
                    param.LockApiCompleteCallBack = (resultInfo, resultCode, resultData) => { card.ui.cardData.locked = resultData.dataList.locked; card.ui.SetDetail(card.ui.cardData); };
                    EntrySubScene<CardDetails>(param, null);
                });
            }


            _partyButton = _swipeGO.transform.FindChild("Viewport/Content/Select/Btn_Party").GetComponent<Button>();
            _partyButton.transform.FindChild("Pos/Text").GetComponent<Text>().text = textMapper.GetText("1100.Quest_Party_Button");
            _partyButton.onClick.AddListener(() => 
            {
                // Presses are ignored while a fade runs. All toggles are switched off first: when
                // EditParty ends, switching the selected deck's toggle back on then counts as a
                // change and fires its handler again, which an already-on toggle would not.
                if (LocalSystem<FadeCtrl>.Instance.isFade()) { return; }
                _deckToggleGroup.SetAllTogglesOff();
                Zenlavan.CoroutineManager.BeginSerializer()
                    .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
                    .Add(() => 
                    {
                        FreeUtil.SetTrigger(_topAnimator, "Fade_OUT", 0);
                        // The canvas stays hidden while EditParty is open; EndSubSceneNotify shows
                        // it again.
                        _topCanvas.enabled = false;
                        EntrySubScene<EditParty>(this);
                        return null;
                    })
                    .AsStart();
            });

            _rightSideController = _top.transform.FindChild("Pos/Detail").gameObject.AddComponent<UIRightSideController>();

            UIButtonCtrl triangleLButton = _swipeGO.transform.FindChild("Viewport/Content/Triangle/Btn_Triangle_L").gameObject.AddComponent<UIButtonCtrl>();
            triangleLButton.mScrollRectEx = _swipeRect;
            // The left arrow steps to the previous deck and the right arrow to the next, with
            // wrap-around at both ends.
            triangleLButton.onClick.AddListener(() => { IncDecSelectingDeckData(false); });

            UIButtonCtrl triangleRButton = _swipeGO.transform.FindChild("Viewport/Content/Triangle/Btn_Triangle_R").gameObject.AddComponent<UIButtonCtrl>();
            triangleRButton.mScrollRectEx = _swipeRect;
            triangleRButton.onClick.AddListener(() => { IncDecSelectingDeckData(true); });

            EventTrigger.Entry swipeEntry = new EventTrigger.Entry();
            swipeEntry.eventID = EventTriggerType.EndDrag;
            swipeEntry.callback.AddListener((obj) => 
            {
                PointerEventData data = obj as PointerEventData;
                // At the end of a drag, horizontal travel past FreeUtil.DRAG_SCROLL_DISTANCE
                // changes the deck. Dragging right (positive distance) selects the previous deck
                // and dragging left the next; shorter drags do nothing.
                float distance = data.position.x - data.pressPosition.x;
                if (distance > FreeUtil.DRAG_SCROLL_DISTANCE) {
                    IncDecSelectingDeckData(false);
                }
                if (distance < -FreeUtil.DRAG_SCROLL_DISTANCE) {
                    IncDecSelectingDeckData(true);
                }
            });
            EventTrigger swipeTrigger = _swipeGO.gameObject.AddComponent<EventTrigger>();
            swipeTrigger.triggers.Add(swipeEntry);
        }

        void SortieCheck()
        {
            // Input stays blocked for the whole check. Each error dialog releases the block in its
            // callback, while the success path leaves it blocked and goes on to QuestGO.Sortie.
            LocalSystem<FadeCtrl>.Instance.SetDontTouch(true);


	        App.MasterData.Quest end = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObject<App.MasterData.Quest>();
            // Quest master data is looked up by the map, part, quest id and hard flag of the
            // selected stage.
            App.MasterData.Quest.QuestInfo questInfo = end.GetQuestInfoFromID(_questGO.selectingStageData.mapId,
                _questGO.selectingStageData.partId,
                _questGO.selectingStageData.questId,
                _questGO.selectingStageData.isHard);
     
            // The first check fails when the right-side controller rejects the quest's
            // optionParam; the dialog text is formatted with the name that GetCanSortieName
            // returns.
            if (!_rightSideController.CanSortie(questInfo.optionParam))
            {
                SoundPlayer.NG();
                Zenlavan.LocalizedTextMapper textMapper = Zenlavan.Singleton<LocalizeManager>.GetInstance().TextMapper;
                string message = string.Format(textMapper.GetText("1100.Quest_Cant_Sortie"), _rightSideController.GetCanSortieName(questInfo.optionParam));
                LocalDialogCtrl dialog = LocalDialogCtrl.GetInstance(_questGO.dialogGO);
                dialog.needShowCloseButton = false;
                dialog.SetCallbackFilter(Zenlavan.DialogBase.CallbackType.POSITIVE);
                dialog.OpenOneButton(string.Empty, message, textMapper.GetText("1100.Quest_Close"));
                dialog.SetCallback((dialogTarget, dialogType, dialogCbParams) => { LocalSystem<FadeCtrl>.Instance.SetDontTouch(false); return null; });
                Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().SetDialogListTop(dialog);
            }
            else if (Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetCardAllCount() > Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.maxCard)
            {//所持アイテムOver
                SoundPlayer.NG();
                Zenlavan.LocalizedTextMapper textMapper = Zenlavan.Singleton<LocalizeManager>.GetInstance().TextMapper;
                LocalDialogCtrl dialog = LocalDialogCtrl.GetInstance(_questGO.dialogGO);
                dialog.needShowCloseButton = false;
                dialog.SetCallbackFilter(Zenlavan.DialogBase.CallbackType.POSITIVE);
                dialog.OpenOneButton(string.Empty, textMapper.GetText("1100.Quest_Over_Items"), textMapper.GetText("1100.Quest_Close"));
                dialog.SetCallback((dialogTarget, dialogType, dialogCbParams) => { LocalSystem<FadeCtrl>.Instance.SetDontTouch(false); return null; });
                Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().SetDialogListTop(dialog);
            }
            else
            {
                 SoundPlayer.OK();
                _questGO.Sortie(questInfo); 
            }

        }

        void SetDeckDetail()
        {
            // Fills the swipe panel from selectingDeckData.
            _deckNameText.text = _questGO.selectingDeckData.name;

            for (int i = 0; i < 2; ++i)
            {
                int charaId = i == 0 ? _questGO.selectingDeckData.mainId : _questGO.selectingDeckData.subId;
                CharaData chara = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetCharacterDataFromID(charaId);

                // パーティにキャラセットなしの場合
                if (charaId == 0)
                {
                    _UIChara[i].ui.button.enabled = false;
                    _UIChara[i].ui.SetDetail("未設定");

                }
                else {
                    _UIChara[i].ui.button.enabled = true;
                    _UIChara[i].ui.SetDetail(chara);
                }
                _detailNameText[i].text = (charaId == 0) ? ("ーーーー") : (_UIChara[i].ui.charaInfo.name);

            }

            // A support card id of 0 shows a blank SupportCardData; any other value is looked up
            // with GetSupportCardDataFromIndex.
            if (_questGO.selectingDeckData.supportCardId1 == 0)
            {
                _UICard[0].ui.SetDetail(new API_GetHelperList.SupportCardData());
            }
            else {
                CardData card = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSupportCardDataFromIndex(_questGO.selectingDeckData.supportCardId1);
                _UICard[0].ui.SetDetail(card);
            }
            if (_questGO.selectingDeckData.supportCardId2 == 0)
            {
                _UICard[1].ui.SetDetail(new API_GetHelperList.SupportCardData());
            }
            else {
                CardData card = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSupportCardDataFromIndex(_questGO.selectingDeckData.supportCardId2);
                _UICard[1].ui.SetDetail(card);
            }
            _UICard[2].ui.SetDetail(_questGO.selectingSupportCard);
        }

        void CreateLeftSide(int index)
        {
            // Blocks input and plays Fade_OUT unless the animator is already in its Hide state. It
            // then sets the selected deck to the one with the id of deckList[index], redraws the
            // details, plays Fade_IN and releases input.
            LocalSystem<FadeCtrl>.Instance.SetDontTouch(true);
            Zenlavan.CoroutineManager.BeginSerializer()
                .Add(Zenlavan.CoroutineManager.If(
                    () => { return !_topAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash.Equals(Animator.StringToHash("Hide")); },
                    FreeUtil.SetTriggerAndWaitPlus(_topAnimator, "Fade_OUT", 0)))
                .Add(() => 
                {
                    _questGO.selectingDeckData = API_GetDeckUserDataAllList.GetDeckDataFromId(_questGO.deckList, _questGO.deckList[index].deckId);
                    SetDeckDetail();
                    return null;
                })
                .Add(FreeUtil.SetTriggerAndWaitPlus(_topAnimator, "Fade_IN", 0))
                .Add(() => { LocalSystem<FadeCtrl>.Instance.SetDontTouch(false); return null; })
                .AsStart();
        }

        void IncDecSelectingDeckData(bool isInc)
        {
            // Finds the current deck's position and steps with wrap-around; with 5 decks, 0
            // stepped back becomes 4 and 4 stepped forward becomes 0. If the deck is not in the
            // list, IndexOf gives -1, so stepping forward gives 0 and stepping back wraps to the
            // last deck.
            int index = _questGO.deckList.IndexOf(_questGO.selectingDeckData);
            index = isInc ? (index + 1) : (index - 1);
            if (index < 0)
            {
                index = _questGO.deckList.Count - 1;
            }
            if (index >= _questGO.deckList.Count)
            {
                index = 0;
            }
            // Switching the toggle on fires its handler, which runs CreateLeftSide for the new
            // index.
            _toggles[index].isOn = true;
        }

        protected override void EndSubSceneNotify(Zenlavan.SceneBase endScene, Zenlavan.SceneBase.EndStatus endStatus, object resultParam)
        {
            // Ends with RemoveParent status are ignored.
            if (endStatus == EndStatus.RemoveParent)
            { 
            }
            else if (endScene is EditParty)
            {
                // After party editing, the menu title goes back to the quest category. The
                // selected deck's toggle is switched on again, and since the party button turned
                // all toggles off, this re-runs CreateLeftSide with any edits before the canvas is
                // shown.
                QuestCategory questCategory = mHome.GetSubScene<QuestCategory>();
                mHome.SetMenuTitle(questCategory);

                _toggles[_questGO.selectingDeckData.deckId - 1].isOn = true;
                _topCanvas.enabled = true;
            }
        }

        public override bool RequestCurrentDestroy()
        {
            // While a dialog is displayed, the request is reported as handled without destroying
            // anything.
            if (Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().GetDisplayDialog() != null) {
                return true;
            }

            // Fades to black, destroys this component, then fades back in; true is returned at
            // once, before the fade finishes.
            Zenlavan.CoroutineManager.BeginSerializer()
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
                .Add(() =>
                {
                    Destroy(this);
                    return null;
                })
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
                .AsStart();
            return true;
        }

        protected override void DestroyScene()
        {
            // Releases the input block if FadeCtrl still exists, then destroys the instantiated
            // canvas.
            if (LocalSystem<FadeCtrl>.Instance) { LocalSystem<FadeCtrl>.Instance.SetDontTouch(false); }
            Destroy(_top);
            _top = null;
        }
    }
}
