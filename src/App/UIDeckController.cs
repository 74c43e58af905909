/*
 * Drives one character slot of the party-edit screen. Init finds child objects under the given
 * transform and attaches handlers to the character button, the _kaikabanButton and four card
 * slots; SetDetail later redraws the name, stats and cards from the current deck. Both methods
 * read the character id from _questGO.selectingDeckData, using mainId when _isMain is true and
 * subId otherwise, so Init must run before SetDetail. Handlers run only while
 * _editParty.EditPartyStep is Runing, switch it to CardList or ChaList while a dialog is open, and
 * return it to Runing from the dialog's close callback. Selections write back into the deck data,
 * set _editParty.needChangeAPI and call _editParty.SetDetailCurrentTab.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Zenlavan;
using AppDbg;

namespace App
{
    public class UIDeckController : MonoBehaviour
    {
        private Scene.EditParty _editParty = null;
        private Scene.QuestGO _questGO = null;

        private Button charaButton = null;
        private Button _kaikabanButton = null;
        /// <summary>
        /// Chooses which deck id this instance reads and writes: true uses mainId, false uses
        /// subId. It is set once in Init.
        /// </summary>
        private bool _isMain = false;
        /// <summary>
        /// Static, so every UIDeckController instance shares one character dialog; it is created on
        /// the first character-button click and reused after that.
        /// </summary>
        private static CharaDialogCtrl charaDialog = null;
        private static SkillSelectDialogCtrl skillSelectDialog = null;

        public UIPartsChaChild chaChild;
        /// <summary>
        /// Four card slots in a fixed order: indices 0 to 2 show the spatkId1 to spatkId3 cards and
        /// index 3 shows the exatkId card. This matches the order used when a dialog result is
        /// written back.
        /// </summary>
        public UICardController[] cardChildren = new UICardController[4];

        /// <summary>
        /// Destroys the shared character dialog's GameObject and clears the static reference, so
        /// the next character-button click creates a new dialog.
        /// </summary>
        private void OnDestory()
        {
            AppDbg.Debug.Log("UIDeckController Destroy");
            if (charaDialog != null)
            {
                Destroy(charaDialog.gameObject);
            }
            charaDialog = null;
        }

        /// <summary>
        /// transform is the slot's root, and every child path used here must exist under it;
        /// FindChild returns null for a missing path and the following GetComponent call then
        /// throws. _editParty is the scene manager's current scene cast to EditParty, so it is null
        /// while any other scene is current.
        /// </summary>
        public void Init(Transform transform, bool isMain)
        {
            _isMain = isMain;
            _editParty = SceneManager.GetInstance().CurrentScene as Scene.EditParty;
            _questGO = LocalSystem<Scene.QuestGO>.Instance;
            // キャラ詳細情報にジャンプ
            charaButton = transform.FindChild("UI_Btn_Cha").GetComponent<Button>();
            chaChild = new UIPartsChaChild(transform.FindChild("UI_Btn_Cha/Pos/UI_Parts_Cha_Child"));
            // The inner character part's own Button is disabled, so it does not act as a button
            // itself.
            chaChild.button.enabled = false;
            // 改壊ボタン
            _kaikabanButton = transform.FindChild("UI_Btn_Strong").GetComponent<Button>();
            UIButtonCtrl btn = _kaikabanButton.gameObject.AddComponent<UIButtonCtrl>();
            btn.mEditParty = _editParty;
            btn.onClick.AddListener(
                () =>
                {
                    // The id is read when the button is clicked, not during Init, so it follows
                    // later changes to the deck. An id of 0 means the slot is empty, and the click
                    // is ignored without playing a sound.
                    int id = (isMain) ? _questGO.selectingDeckData.mainId : _questGO.selectingDeckData.subId;
                    if (id == 0) { return; }
                    SoundPlayer.OK();
                    _editParty.OpenKaikaban(id.ToString());
                });

            // カードボタン
            for (int i = 0; i < 4; i++)
            {
                // Child names are numbered from 1: i = 0 finds UI_Parts_Card_Child1 and i = 3
                // finds UI_Parts_Card_Child4.
                GameObject card = transform.FindChild("UI_Btn_Card/Pos/Point/UI_Parts_Card_Child" + (i + 1).ToString()).gameObject;
                cardChildren[i] = card.AddComponent<UICardController>();
                cardChildren[i].Init(card.transform);
                cardChildren[i].ui.SetShowNew(false);

                UIButtonCtrl buttonSlot = card.AddComponent<UIButtonCtrl>();
                buttonSlot.mEditParty = _editParty;
                buttonSlot.onClick.AddListener(
                    () =>
                    {
                        // The click is ignored unless the scene is idle and no dialog is shown.
                        // The step then becomes CardList, which blocks every handler that checks
                        // for Runing until the dialog's close callback sets Runing again.
                        if (_editParty.EditPartyStep != Scene.EditParty.eStep.Runing)
                            return;
                        if (SingletonGO<UIManager>.GetInstance().GetDisplayDialog() != null)
                            return;
                        _editParty.EditPartyStep = Scene.EditParty.eStep.CardList;

                        SoundPlayer.OK();
                        int currentCharaId = (_isMain) ? _questGO.selectingDeckData.mainId : _questGO.selectingDeckData.subId;
                        // The candidate cards are all owned sp-attack cards followed by all
                        // ex-attack cards, narrowed by GetCanEquipCradList to those the current
                        // character can equip.
                        List<WebAPI.CardData> cardList = new List<WebAPI.CardData>(SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSpAtkCardList());
                        cardList.AddRange(SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetExAtkCardList());
                        cardList = WebAPI.API_GetCardUserDataAllList.GetCanEquipCradList(cardList, currentCharaId);
                        List<WebAPI.CardData> cardList2 = new List<WebAPI.CardData>();
                        //0のアンロックまでの装備解除データがない為、持っているカードデータの中からターゲットIDの物をここでリストに入れてます
                        WebAPI.SlotData slotData = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetSlotDataNew(_questGO.selectingDeckData.deckId, currentCharaId);
                        // cardList2 holds the cards equipped now, in slot order: the three
                        // sp-attack cards from spatkId1 to spatkId3, then the ex-attack card from
                        // exatkId. It is passed to the dialog together with the candidate list.
                        cardList2.Add(SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSpAtkCardDataFromIndex(slotData.spatkId1));
                        cardList2.Add(SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSpAtkCardDataFromIndex(slotData.spatkId2));
                        cardList2.Add(SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSpAtkCardDataFromIndex(slotData.spatkId3));
                        cardList2.Add(SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetExAtkCardDataFromIndex(slotData.exatkId));

                        // A dialog instance is fetched on each click by bundle and prefab name,
                        // and its callback is set right after it opens.
                        SkillSelectDialogCtrl skillSelectDialog = SkillSelectDialogCtrl.GetInstance(
                            _editParty.dialogBundle, "UI_Canvas_Party_Select_PopUP_New");

                        skillSelectDialog.OpenTwoButton(ref cardList2, ref cardList, _editParty.cardListItem, currentCharaId, () => {
                            _editParty.EditPartyStep = Scene.EditParty.eStep.Runing;
                        });
                        // For Action, dialogCbParam[0] must be a list of at least four cards in
                        // slot order. Each card is marked in CardABManager, and their index values
                        // become the new spatkId1 to spatkId3 and exatkId of this deck and
                        // character.
                        skillSelectDialog.SetCallback(delegate (DialogBase dialogTarget, DialogBase.CallbackType dialogType, object[] dialogCbParam) {
                            switch (dialogType) {
                                case DialogBase.CallbackType.Action:
                                    _editParty.needChangeAPI = true;
                                    List<WebAPI.CardData> cards = dialogCbParam[0] as List<WebAPI.CardData>;
                                    foreach (var markedCard in cards)
                                    {
                                        SingletonGO<UIPartsCardChild.CardABManager>.GetInstance().AddMarkedCard(markedCard);
                                    }
                                    WebAPI.SlotData newSlotData = new WebAPI.SlotData();
                                    newSlotData.deckId = _questGO.selectingDeckData.deckId;
                                    newSlotData.charaId = (isMain) ? _questGO.selectingDeckData.mainId : _questGO.selectingDeckData.subId;
                                    newSlotData.spatkId1 = cards[0].index;
                                    newSlotData.spatkId2 = cards[1].index;
                                    newSlotData.spatkId3 = cards[2].index;
                                    newSlotData.exatkId = cards[3].index;
                                    SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().SetSlotData(newSlotData);

                                    _editParty.SetDetailCurrentTab();
                                    break;
                                case DialogBase.CallbackType.LongPress:
                                    // LongPress passes one card and opens its owned-card details.
                                    // The details use a sorting order one above the dialog's
                                    // canvas, so a dialog at 10 gives 11 and the details draw on
                                    // top. The dialog's lock-complete handler is passed along as
                                    // the callback.
                                    WebAPI.CardData selectCardData = (WebAPI.CardData)dialogCbParam[0];
                                    if (selectCardData != null)
                                    {
                                        Scene.CardDetails.SceneEntryParam cardParam = new Scene.CardDetails.SceneEntryParam();
                                        cardParam.mode = Scene.CardDetails.eDetailMode.OWNED;
                                        cardParam.cardData = selectCardData;
                                        cardParam.LockApiCompleteCallBack = skillSelectDialog.SetLockCardDataApiCBComplete;
                                        Canvas canvas = skillSelectDialog.gameObject.GetComponent<Canvas>();
                                        cardParam.canvasSortingOrder = canvas.sortingOrder + 1;
                                        _editParty.OpenCardDetailsFromSkillSelectDialogCtrl(cardParam);
                                    }

                                    break;
                            }
                            return null; }, null);

                    });
                buttonSlot.onLongPress.AddListener(
                    () =>
                    {
                        if (_editParty.EditPartyStep != Scene.EditParty.eStep.Runing)
                            return;

                        if (SingletonGO<UIManager>.GetInstance().GetDisplayDialog() != null)
                            return;

                        // The shown card is read from this slot's UICardController when the press
                        // happens. A cardId of 0 marks the empty display.
                        var ui = buttonSlot.GetComponent<UICardController>().ui;
                        WebAPI.CardData cardData = ui.cardData;
                        if (cardData.cardId == 0)
                        {
                            // 装備なしの表示の場合はデータがないのでスキップ
                            return;
                        }
                        else
                        {
                            _editParty.OpenCardDetails(cardData, false);
                        }

                    });
            }

            // キャラ変更ボタン
            UIButtonCtrl chaBtn = charaButton.gameObject.AddComponent<UIButtonCtrl>();
            chaBtn.mEditParty = _editParty;
            chaBtn.onClick.AddListener(
                () =>
                {
                    // Unlike the card slots, this handler does not check for a displayed dialog
                    // before switching the step to ChaList.
                    if (_editParty.EditPartyStep != Scene.EditParty.eStep.Runing)
                        return;

                    _editParty.EditPartyStep = Scene.EditParty.eStep.ChaList;
                    SoundPlayer.OK();


                    // sameIDDic maps the deck's main and sub ids, keyed by their string form, and
                    // is passed to the dialog. For example, mainId 12 and subId 0 give the keys
                    // "12" and "0". If both ids are equal, the second write overwrites the same
                    // key.
                    Dictionary<string, int> sameIDDic = new Dictionary<string, int>();
                    List<WebAPI.CharaData> charaList = new List<WebAPI.CharaData>(SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetCharacterList());
                    // Only the sub slot gets a default CharaData inserted at index 0; when it is
                    // picked, its charaId is written to subId.
                    if (_isMain == false)
                    {
                        charaList.Insert(0, new WebAPI.CharaData());
                    }
                    sameIDDic[_questGO.selectingDeckData.mainId.ToString()] = _questGO.selectingDeckData.mainId;
                    sameIDDic[_questGO.selectingDeckData.subId.ToString()] = _questGO.selectingDeckData.subId;
                    if (charaDialog == null)
                    {
                        // Created only when the static reference is null, which happens on first
                        // use or after OnDestory cleared it.
                        charaDialog = CharaDialogCtrl.GetInstance(_editParty.dialogBundle);
                    }

                    charaDialog.OpenOneButton(sameIDDic, ref charaList, _editParty.charaListItem, null, () =>
                    {
                        // オーバーレイ解除&キャラ一覧ロック解除
                        _editParty.EditPartyStep = Scene.EditParty.eStep.Runing;
                    });
                    //↓キャラ選択終了時のイベント
                    charaDialog.SetCallback(delegate(DialogBase instance, DialogBase.CallbackType type, object[] param)
                    {
                        // param[0] is either a CharaData, meaning a character was picked, or a
                        // string id, meaning details were requested. The string goes through
                        // int.Parse, so it must be numeric.
                        WebAPI.CharaData data = param[0] as WebAPI.CharaData;
                        if (data != null)
                        {
                            _editParty.needChangeAPI = true;
                            if (isMain)
                            {
                                _questGO.selectingDeckData.mainId = data.charaId;
                            }
                            else
                            {
                                _questGO.selectingDeckData.subId = (data.charaId == 0) ? 0 : data.charaId;
                            }
                            _editParty.SetDetailCurrentTab();
                        }
                        else
                        {
                            string id = param[0] as string;
                            Scene.CharcterDetails.Param sceneEntryParam = new Scene.CharcterDetails.Param();
                            sceneEntryParam.id = int.Parse(id);
                            sceneEntryParam.canvasArray = new Canvas[2];

                            // The character details receive the dialog's canvas in the first of
                            // the two array entries.
                            sceneEntryParam.canvasArray[0] = charaDialog.gameObject.GetComponent<Canvas>();
                            _editParty.OpenCharcterDetailsFromCharaDialogCtrl(sceneEntryParam);
                        }

                        return null;
                    }, null);
                });
            chaBtn.onLongPress.AddListener(
                () =>
                {
                    // A long press opens character details only when the character shown in
                    // chaChild has a non-zero id.
                    if (chaChild.charaData.charaId != 0)
                    {
                        _editParty.OpenCharcterDetails(chaChild.charaData.charaId);
                    }

                });
        }

        /// <summary>
        /// Redraws the slot from the current deck. Each stat is the sum of four parts: the scene's
        /// supportSumPower and abilitySumPower, the owned character's value and the master base
        /// value. For example, support hp 100, ability hp 50, character hp 300 and hpBase 1000 show
        /// 1450. When the id is 0, every text shows dashes and characterInfo is not read.
        /// </summary>
        public void SetDetail()
        {
            int currentCharaId = (_isMain) ? _questGO.selectingDeckData.mainId : _questGO.selectingDeckData.subId;
            WebAPI.CharaData charaData = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetCharacterDataFromID(currentCharaId);
            MasterData.Character characterMaster = MasterDataManager.GetInstance().GetAccessObject<MasterData.Character>();
            MasterData.Character.CharacterInfo characterInfo = characterMaster.GetCharacterInfoFromIDNew(currentCharaId);

            transform.FindChild("UI_Btn_Cha/Pos/Point/Text_Name").GetComponent<Text>().text = (currentCharaId == 0) ? "ーーーー" : characterInfo.name;
            transform.FindChild("UI_Btn_Cha/Pos/Point/Text_Stamina_Num").GetComponent<Text>().text = (currentCharaId == 0) ? "ーーーー" : (_editParty.supportSumPower.hp + _editParty.abilitySumPower.hp + charaData.hp + characterInfo.hpBase).ToString();
            transform.FindChild("UI_Btn_Cha/Pos/Point/Text_Power_Num").GetComponent<Text>().text = (currentCharaId == 0) ? "ーーーー" : (_editParty.supportSumPower.atk + _editParty.abilitySumPower.atk + charaData.attack + characterInfo.atkBase).ToString();
            transform.FindChild("UI_Btn_Cha/Pos/Point/Text_Protect_Num").GetComponent<Text>().text = (currentCharaId == 0) ? "ーーーー" : (_editParty.supportSumPower.def + _editParty.abilitySumPower.def + charaData.defence + characterInfo.defBase).ToString();
            transform.FindChild("UI_Btn_Cha/Pos/Point/Text_Critical_Num").GetComponent<Text>().text = (currentCharaId == 0) ? "ーーーー" : (_editParty.supportSumPower.critical + _editParty.abilitySumPower.critical + charaData.critical + characterInfo.criticalBase).ToString();
            transform.FindChild("UI_Btn_Cha/Pos/Point/Text_Speed_Num").GetComponent<Text>().text = (currentCharaId == 0) ? "ーーーー" : (_editParty.supportSumPower.move + _editParty.abilitySumPower.move + charaData.move + characterInfo.moveBase).ToString();
            transform.FindChild("UI_Btn_Cha/Pos/UI_Parts_Cha_Child/Pos/Point/Text_Lv").GetComponent<Text>().text = (currentCharaId == 0) ? "Lv.--" : "Lv." + charaData.level;
            // This branch tests the looked-up character's charaId, not currentCharaId. The filled
            // branch loads the four card slots from the deck's slot data in the same order Init
            // uses.
            if (charaData.charaId != 0)
            {
                chaChild.SetDetail(charaData);
                WebAPI.SlotData slotData = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetSlotDataNew(_questGO.selectingDeckData.deckId, charaData.charaId);
                WebAPI.CardData card = SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSpAtkCardDataFromIndex(slotData.spatkId1);
                cardChildren[0].ui.SetDetail(card);
                card = SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSpAtkCardDataFromIndex(slotData.spatkId2);
                cardChildren[1].ui.SetDetail(card);
                card = SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSpAtkCardDataFromIndex(slotData.spatkId3);
                cardChildren[2].ui.SetDetail(card);
                card = SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetExAtkCardDataFromIndex(slotData.exatkId);
                cardChildren[3].ui.SetDetail(card);
            }
            else
            {
                // Empty slot: the character part shows the unset label and every card slot is
                // cleared.
                chaChild.SetDetail("未設定");
                for (int i = 0; i < 4; i++)
                {
                    cardChildren[i].ui.SetDetail(false);
                }
            }
            // _kaikabanButton can be pressed only while a character is set.
            _kaikabanButton.interactable = !(charaData.charaId == 0);
        }

    }
}
