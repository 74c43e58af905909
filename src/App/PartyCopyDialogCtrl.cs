/*
 * Shows a popup that lists decks so the player can pick a destination for copying the current
 * deck, then asks for confirmation. A caller creates it with GetInstance and hands over the source
 * deck and deck list with SetData. The display animation then builds the list. Tapping a row other
 * than the source fills the two comparison panels and switches the content animator from the
 * Copy_List view to the Copy_Check view. Confirming passes the chosen destination deck through the
 * Action callback and finishes the dialog, while the No button only returns to the list and the
 * close button cancels.
 */
using Zenlavan;
using App;
using App.WebAPI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace App
{
    // コピー用画面
    public class PartyCopyDialogCtrl : DialogBase
    {
        /// <summary>
        /// Drives the whole window's open and close states, while _contentAnimator below switches
        /// between the list view and the confirm view inside it.
        /// </summary>
        protected Animator _animator = null;
        protected Animator _contentAnimator = null;

        protected Button _closeButton = null;
        protected Button _yesButton = null;
        protected Button _noButton = null;

        protected ListView _listView = null;
        protected GameObject _scrollView = null;
        protected ScrollRect _scrollRect = null;

        /// <summary>
        /// Two comparison panels on the confirm view: index 0 shows the source deck and index 1 the
        /// destination. They are rebuilt on each SetUI call.
        /// </summary>
        protected UIPartsPartyDataChild[] _uiPartsPartyData;
        protected List<DeckData> _deckList;
        /// <summary>
        /// Set by SetData; the row whose deck has this deckId is marked in the list and cannot be
        /// picked.
        /// </summary>
        protected DeckData _srcDeck;
        /// <summary>
        /// Holds the deck tapped most recently in the list, and is sent with the Action callback
        /// when the copy is confirmed.
        /// </summary>
        protected DeckData _distDeck;

        /// <summary>
        /// Row prefab used for every list item; assigned by GetInstance.
        /// </summary>
        public GameObject listItemPref = null;

        [NonSerialized]
        Dictionary<string, string> _updateDict = new Dictionary<string, string>();

        public PartyCopyDialogCtrl()
        {
        }

        /// <summary>
        /// Loads the party edit popup prefab from the bundle and creates the dialog under the
        /// parent of the UIRootMain root content, so it sits beside the main UI rather than inside
        /// it.
        /// </summary>
        public static PartyCopyDialogCtrl GetInstance(AssetBundleHandleBase bundle, GameObject listItem)
        {
            var cutIn = bundle.LoadAsset<GameObject>("UI_Canvas_Party_Edit_PopUP");
            var obj = cutIn.Asset as GameObject;
            var inst = SingletonGO<UIManager>.GetInstance().CreateDialog<PartyCopyDialogCtrl>(obj,
                SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent, 0f);
            inst.listItemPref = listItem;
            return inst;
        }


        protected override void initializeObject()
        {
            base.initializeObject();

            // Builds a mask with one bit per CallbackType, shifting 1 by each enum's integer
            // value; only the Return and Action bits are set.
            callbackFilterFlag = (1 << (int)CallbackType.Return) | (1 << (int)CallbackType.Action);


            _animator = FindChildGameObject("UI_Layout_Window").GetComponent<Animator>();

            _contentAnimator = FindChildGameObject("UI_Layout_Window/Content").GetComponent<Animator>();

            _yesButton = FindChildGameObject("UI_Layout_Window/Content/Point/Copy_Check/UI_Parts_Btn_OK_Child").GetComponentInChildren<Button>();
            _yesButton.onClick.AddListener(() => { OnExecute(); });
            _noButton = FindChildGameObject("UI_Layout_Window/Content/Point/Copy_Check/UI_Parts_Btn_NO_Child").GetComponentInChildren<Button>();
            // The No button on the confirm view goes back to the list instead of closing the
            // dialog.
            _noButton.onClick.AddListener(() => { ReturnList(); });

            _closeButton = FindChildGameObject("UI_Layout_Window/Content/Point/Copy_List/UI_Parts_Btn_NO_Child").GetComponentInChildren<Button>();
            _closeButton.onClick.AddListener(() => { Cancel(); });

            var lm = Singleton<LocalizeManager>.GetInstance().TextMapper;
            FindChild("UI_Layout_Window/Content/Point/Copy_Check/Text").GetComponent<Text>().text = lm.GetText("1800.Copy_Confirm");
        }

        protected override IEnumerator startDisplayAnimation(float duration)
        {
            // The list view is the one shown first every time the dialog opens.
            _contentAnimator.SetTrigger("Copy_List");

            // SetData must have run before this point, since this call reads _srcDeck and
            // _deckList.
            SetUI(_srcDeck, ref _deckList);

            yield return null;

            // Clearing the trigger before setting it drops any Open trigger still pending from an
            // earlier display.
            _animator.ResetTrigger("Open");
            _animator.SetTrigger("Open");

            // Waiting one frame lets the animator enter the open state before its normalizedTime
            // is read.
            yield return null;

            while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                yield return null;

            // Items are repositioned only once the open animation has reached its end.
            RepositionList();

            yield return new EndEnumerator();
        }

        protected override IEnumerator endDisplayAnimation(float duration)
        {
            // The open state's hash is kept so the first loop can tell when the Close transition
            // has actually begun; without it, the already finished open state would end the
            // normalizedTime wait at once.
            int openStateHash = _animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            _animator.SetTrigger("Close");

            yield return null;
            while (_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == openStateHash)
                yield return null;

            while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                yield return null;

            yield return new EndEnumerator();
        }

        private void SetUI(DeckData currntDeck, ref List<DeckData> deckList)
        {
            _scrollView = FindChildGameObject("UI_Layout_Window/Content/Point/Copy_List/Scroll View");
            _scrollRect = _scrollView.GetComponent<ScrollRect>();

            // リストビューの生成
            _listView = FreeUtil.InitListView<ListView>(ListViewBase.Direction.Vertical,
                _scrollView.GetComponent<RectTransform>(), "DeckListView",
                listItemPref, typeof(UIPartyDataListItem), 1, 10);
            // Row callbacks and items are set up only when the list view was created.
            if(_listView != null )
            {
                _listView.SetItemDataChangedCallback((target, cbParams) =>
                {
                    // Rows that have no item data are left untouched.
                    if (cbParams[1] == null)
                        return null;

                    SetCardItem(cbParams);

                    return null;
                });

                // タップ
                _listView.SetPointerClickCallback((target, cbParams) =>
                {
                    ListItemData item = cbParams[1] as ListItemData;

                    var deck = item.ItemData as DeckData;
                    // Tapping the source deck itself does nothing, so a deck can never be picked
                    // as its own destination.
                    if (_srcDeck.deckId == deck.deckId)
                        return null;

                    _distDeck = deck;

                    if (_uiPartsPartyData[0] != null)
                        _uiPartsPartyData[0].SetDetail(_srcDeck, false);

                    if (_uiPartsPartyData[1] != null)
                        _uiPartsPartyData[1].SetDetail(_distDeck, false);

                    _contentAnimator.SetTrigger("Copy_Check");

                    return null;
                });

                // リストビューにデータをセットする
                for (int i = 0; i < deckList.Count ; i++)
                {
                    // Item keys are 1-based: the first deck gets "1" and the tenth gets "10".
                    ListItemData itemData = _listView.AddItemData<ListItemData>((i + 1).ToString(), listItemPref);
                    itemData.ItemData = deckList[i];
                }
            }

            // The click callback reads these panels; SetUI builds them in the same call, so they
            // are in place before any tap arrives.
            _uiPartsPartyData = new UIPartsPartyDataChild[2];

            for (int i = 0; i < 2; i++)
            {
                // Panel paths are numbered from 1, so index 0 binds UI_Parts_Party_Data_Child1 and
                // index 1 binds UI_Parts_Party_Data_Child2.
                Transform target = FindChild($"UI_Layout_Window/Content/Point/Copy_Check/UI_Parts_Party_Data_Child{i + 1}");
                _uiPartsPartyData[i] = new UIPartsPartyDataChild(target);
            }
        }

        private void SetCardItem(object[] cbParams)
        {
            var item = cbParams[0] as UIPartyDataListItem;
            var itemData = cbParams[1] as ListItemData;

            var d = itemData.ItemData as DeckData;
            // The second argument is true only for the source deck's row, which marks that row in
            // the list.
            item.ui.SetDetail(d, _srcDeck.deckId == d.deckId);
        }

        void RepositionList()
        {
            if (_listView != null)
            {
                _listView.RepositionItem();
                _listView.ScrollPosition = new Vector2(0, 1);
            }

            if (_scrollRect != null)
            {
                // A list whose content height is 0 gets Clamped movement, so it cannot be dragged
                // and bounce back; any nonzero height makes it Elastic.
                _scrollRect.movementType = _scrollRect.content.sizeDelta.y == 0 ? ScrollRect.MovementType.Clamped : ScrollRect.MovementType.Elastic;
            }
        }

        /// <summary>
        /// Must be called before the dialog is displayed. The list reference is stored rather than
        /// copied, so changes the caller makes before display show up in the list.
        /// </summary>
        public void SetData(DeckData currntDeck, ref List<DeckData> deckList)
        {
            _srcDeck = currntDeck;
            _deckList = deckList;
        }

        public void OnExecute()
        {
            SoundPlayer.OK();

            InvokeCallback(CallbackType.Action, _distDeck);
            Finish();
        }

        public void ReturnList()
        {
            // Leaves _distDeck unchanged; the next tap overwrites it.
            _contentAnimator.SetTrigger("Copy_List");
            SoundPlayer.CANCEL();

        }

        public override void Cancel()
        {
            // The cancel sound plays after the base dialog's cancel handling.
            base.Cancel();

            SoundPlayer.CANCEL();
        }

    }
}
