/*
 * Manages the fifteen ornament card slots of the party-edit screen and a scrolling list of their
 * comments. Init runs once per instance; it binds each slot's click to a card selection dialog
 * created on first use, binds its long press to card details, and builds the list view. Picking a
 * card writes its index into selectingDeckData.auxiliaryOrnamentList at the slot's position and
 * calls SetDetail. SetDetail redraws all slots and rebuilds the comment list through CreateList.
 * DestroyDialog releases the dialog, so the next click creates a new one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Zenlavan;
using App.WebAPI;

namespace App
{
    public class UIOrnamentController : MonoBehaviour
    {
        private Scene.EditParty _editParty = null;
        private Scene.QuestGO _questGO = null;
        private bool _isInit = false;
        private ListView _listView = null;
        private GameObject _scrollView = null;
        private ScrollRect _scrollRect = null;
        /// <summary>
        /// Created on the first slot click and reused after that. Its freeTag records which slot
        /// opened it.
        /// </summary>
        private CardDialogCtrl ornamentSelectDialog = null;

        /// <summary>
        /// Sets the slot count at 15, used both for the _cards array and as the last argument of
        /// InitListView. auxiliaryOrnamentList needs at least this many entries, because SetDetail
        /// reads indices 0 to 14.
        /// </summary>
        private static readonly int MAX_ORNAMENT_ITEM = 15;
        private UICardController[] _cards = new UICardController[MAX_ORNAMENT_ITEM];

        public void DestroyDialog()
        {
            if (ornamentSelectDialog != null)
            {
                Destroy(ornamentSelectDialog.gameObject);
                ornamentSelectDialog = null;
            }
        }

        /// <summary>
        /// Later calls return at once, even when they pass a different scene.
        /// </summary>
        public void Init(Transform transform, Scene.EditParty editscene)
        {
            if (_isInit)
            {
                return;
            }
            _editParty = editscene;
            _questGO = LocalSystem<Scene.QuestGO>.Instance;

            _isInit = true;

                for (int i = 0; i < _cards.Length; i++)
            {
                // Slot paths use two-digit numbers counted from 1: i = 0 finds Num_01 and i = 14
                // finds Num_15.
                GameObject card = transform.FindChild("Window/Card/Num_" + System.String.Format("{0:00}", (i + 1)) + "/UI_Parts_Card_Child").gameObject;
                _cards[i] = card.AddComponent<UICardController>();
                _cards[i].Init(card.transform);
                _cards[i].ui.SetShowNew(false);

                UIButtonCtrl button = card.AddComponent<UIButtonCtrl>();
                // The button's name holds its slot index as text. Each click copies it to the
                // dialog's freeTag, and a pick parses it back with int.Parse, so the one shared
                // dialog writes to the slot that opened it.
                button.name = i.ToString();
                button.onClick.AddListener(
                    () =>
                    {
                        if (_editParty.EditPartyStep != Scene.EditParty.eStep.Runing)
                            return;

                        if (SingletonGO<UIManager>.GetInstance().GetDisplayDialog() != null)
                            return;

                        _editParty.EditPartyStep = Scene.EditParty.eStep.CardList;
                        SoundPlayer.OK();

                        // targetIds collects the non-zero card ids already placed in any ornament
                        // slot and is passed to the dialog.
                        List<int> targetIds = new List<int>();
                        foreach(var ornament in _questGO.selectingDeckData.auxiliaryOrnamentList)
                        {
                            if (ornament.cardId != 0)
                            {
                                targetIds.Add(ornament.cardId);
                            }
                        }

                        List<CardData> cardList = new List<CardData>(SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetOrnamentCardList());
                    
                        // The callback, list type and refine-button visibility are set only when
                        // the dialog is first created. A reused dialog keeps them; only its card
                        // list and freeTag are refreshed.
                        if (ornamentSelectDialog != null)
                        {
                            ornamentSelectDialog.freeTag = button.name;
                            // 表示情報更新(外装選択ver)
                            ornamentSelectDialog.OpenOneButton(ref cardList, _editParty.cardListItem,
                                null, targetIds, false, () =>
                                {
                                    // オーバーレイ解除&カード一覧ロック解除
                                    _editParty.EditPartyStep = Scene.EditParty.eStep.Runing;
                                },CardDialogCtrl.eDialogType.SUPPORT_EDIT_SELECT);
                        }
                        else
                        {
                            ornamentSelectDialog = CardDialogCtrl.GetInstance(_editParty.dialogBundle, "OrnamentSelectDialog");
                            ornamentSelectDialog.freeTag = button.name;
                            // 表示情報セット
                            ornamentSelectDialog.OpenOneButton(ref cardList, _editParty.cardListItem,
                                null, targetIds, false, () =>
                                {
                                    // オーバーレイ解除&カード一覧ロック解除
                                    _editParty.EditPartyStep = Scene.EditParty.eStep.Runing;
                                },CardDialogCtrl.eDialogType.SUPPORT_EDIT_SELECT);
                            ornamentSelectDialog.SetListType(MenuDefine.eCardListType.ORNAMENT);
                            ornamentSelectDialog.SetVisibleRefineButton(false);
                            ornamentSelectDialog.SetCallback(delegate(DialogBase instance, DialogBase.CallbackType type, object[] param)
                            {
                                // LongPress reads a UICardListItem from param[1] and redraws that
                                // item from its card data after the details close. Any other
                                // callback type is handled as a pick, with the chosen CardData in
                                // param[0].
                                if (type == DialogBase.CallbackType.LongPress)
                                {
                                    UICardListItem cardListItem = param[1] as UICardListItem;
                                    if (cardListItem.ui.cardData.cardId == 0)
                                    {
                                        // 装備なしの表示の場合はデータがないのでスキップ
                                        return null;
                                    }
                                    else
                                    {
                                        _editParty.OpenCardDetails(cardListItem.ui.cardData, false, () => {
                                            cardListItem.ui.SetDetail(cardListItem.ui.cardData);
                                        });
                                    }
                                }
                                else
                                {
                                    _editParty.needChangeAPI = true;
                                    // ・APIパラメータセット
                                    CardData card = param[0] as CardData;
                                    SingletonGO<UIPartsCardChild.CardABManager>.GetInstance().AddMarkedCard(card);
                                    // The slot entry's cardId field receives the card's index,
                                    // which SetDetail turns back into card data through
                                    // GetOrnamentCardDataFromIndex.
                                    _questGO.selectingDeckData.auxiliaryOrnamentList[int.Parse(ornamentSelectDialog.freeTag)].cardId = card.index;
                                    // 詳細更新
                                    SetDetail();
                                }
                                return null;
                            }, null);
                        }
                    });
                button.onLongPress.AddListener(
                    () =>
                    {
                        // Unlike the click handler, a long press does not check for a displayed
                        // dialog.
                        if (_editParty.EditPartyStep != Scene.EditParty.eStep.Runing)
                            return;

                        var ui = button.GetComponent<UICardController>().ui;
                        WebAPI.CardData cardData = ui.cardData;
                        if (cardData.cardId == 0)
                        {
                            // 装備なしの表示の場合はデータがないのでスキップ
                            return;
                        }
                        else
                        {
                            _editParty.OpenCardDetails(cardData, false );
                        }

                    });
            }

            _scrollView = transform.FindChild("Window/Num/Scroll View").gameObject;
            _scrollRect = transform.FindChild("Window/Num/Scroll View").GetComponent<ScrollRect>();
            // A vertical list built on the scene's ornamentListItem prefab inside the Scroll
            // View's RectTransform.
            _listView = FreeUtil.InitListView<ListView>(ListViewBase.Direction.Vertical, _scrollView.GetComponent<RectTransform>(), "OrnamentListView"
                                             , _editParty.ornamentListItem, null, 1, MAX_ORNAMENT_ITEM);
        }

        /// <summary>
        /// Redraws every slot and gathers the comments of every ornamentData entry of each filled
        /// slot, in slot order; slots whose card has cardId 0 add nothing. If any comment was
        /// gathered, an empty string is added as the last row, so two comments give three rows and
        /// none give zero rows.
        /// </summary>
        public void SetDetail()
        {
            List<string> textList = new List<string>();
            for (int i = 0; i < _cards.Length; i++)
            {
                WebAPI.DeckData.OrnamentList ornament = _questGO.selectingDeckData.auxiliaryOrnamentList[i];
                WebAPI.CardData card = SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetOrnamentCardDataFromIndex(ornament.cardId);
                _cards[i].ui.SetDetail(card);
                if (card.cardId != 0)
                {
                    MasterData.CardOrnament cardOrnament = MasterDataManager.GetInstance().GetAccessObject<MasterData.CardOrnament>();
                    MasterData.CardOrnament.CardOrnamentInfo info = cardOrnament.GetOrnamentInfoFromIDNew(card.cardId);
                    foreach (var data in info.ornamentData)
                    {
                        textList.Add(data.comment);
                    }
                }
            }
            if (textList.Count > 0)
            {
                textList.Add(string.Empty);
            }
            CreateList(ref textList);
        }

        /// <summary>
        /// Rebuilds the list from scratch: all item data and items are removed, then one item data
        /// is added per text, keyed by its index. The change callback fills each item's
        /// Text_Stamina text and skips calls whose cbParams[1] is null.
        /// </summary>
        private void CreateList(ref List<string> textList)
        {
            _listView.RemoveItemDataAll();
            _listView.RemoveItemAll();

            for (int i = 0; i < textList.Count; i++)
            {
                ListItemData listItemData = _listView.AddItemData<ListItemData>(i.ToString(), _editParty.ornamentListItem);
                listItemData.ItemData = textList[i];
            }

            _listView.SetItemDataChangedCallback(delegate(GameObject target, object[] cbParams)
            {
                if (cbParams[1] == null)
                    return null;

                ListItemBase listItem = cbParams[0] as ListItemBase;
                SetItemDetail(listItem);

                return null;
            });

            // After FreeUtil.WaitOneTime the items are repositioned and ScrollPosition is reset to
            // (0, 1). Movement is Clamped when the content height is 0 and Elastic otherwise.
            StartCoroutine(FreeUtil.WaitOneTime(() =>
            {
                _listView.RepositionItem();
                _listView.ScrollPosition = new Vector2(0f, 1f);
                _scrollRect.movementType = (_scrollRect.content.sizeDelta.y == 0) ? ScrollRect.MovementType.Clamped : ScrollRect.MovementType.Elastic;
            }));
        }

        private void SetItemDetail(ListItemBase item)
        {
            // The item's ItemData is the ListItemData added in CreateList, whose own ItemData is
            // the comment string.
            item.transform.FindChild("Text_Stamina").GetComponent<Text>().text = (item.ItemData as ListItemData).ItemData as string;
        }
        private void Awake()
        {

        }
    }
}
