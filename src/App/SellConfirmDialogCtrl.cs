/*
 * Shows a confirmation popup that lists the cards chosen for sale and reports a yes answer through
 * the dialog callback. GetInstance loads the popup prefab and stores the row prefab. SetData must
 * hand over the card list before display, because the open animation builds the list from it.
 * initializeObject finds the animator, texts and buttons and wires yes to OnConfirm and no to
 * Cancel. Rows are filled with card details when their data changes, and both animations wait
 * until the animator state has played through.
 */
using Zenlavan;
using App.WebAPI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using App.Scene;

namespace App
{
    public class SellConfirmDialogCtrl : DialogBase
    {
        [System.NonSerialized]
        public string freeTag;
        Animator _animator;
        Button _yesButton;
        Button _noButton;
        ListView _listView;
        GameObject _cautionTextObj;
        GameObject _cautionIconObj;
        Text _msgText;
        private List<CardData> _dataList;

        public GameObject listItemPref;


        public SellConfirmDialogCtrl()
        {
        }

        /// <summary>
        /// Creates the dialog one level above the UIRootMain root content; listItem becomes the row
        /// prefab that SetUI passes to InitListView.
        /// </summary>
        public static SellConfirmDialogCtrl GetInstance(AssetBundleHandleBase bundle, GameObject listItem)
        {
            AssetBundleAssetObject loadAssetObj = bundle.LoadAsset<GameObject>("UI_Canvas_Confirmation_PopUP_Child");
            GameObject contentPref = loadAssetObj.Asset as GameObject;
            SellConfirmDialogCtrl dialog = SingletonGO<UIManager>.GetInstance().CreateDialog<SellConfirmDialogCtrl>(contentPref, SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent);

            dialog.listItemPref = listItem;


            return dialog;
        }

        protected override void initializeObject()
        {
            base.initializeObject();

            _animator = FindChildGameObject("UI_Layout_Confirmation").GetComponent<Animator>();
            _msgText = FindChildGameObject("UI_Layout_Confirmation/Content/Point/Text").GetComponent<Text>();
            _cautionTextObj = FindChildGameObject("UI_Layout_Confirmation/Content/Point/Text_Caution");
            _cautionIconObj = FindChildGameObject("UI_Layout_Confirmation/Content/Point/Icon_Caution");

            _yesButton = FindChildGameObject("UI_Layout_Confirmation/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child").GetComponentInChildren<Button>();
            _noButton = FindChildGameObject("UI_Layout_Confirmation/Content/Btn_Set/Btn_Two/UI_Parts_Btn_NO_Child").GetComponentInChildren<Button>();

            // The yes button plays the OK sound, fires the Action callback and finishes the
            // dialog, while the no button goes through the base cancel path.
            _yesButton.onClick.AddListener(() => { OnConfirm(); });
            _noButton.onClick.AddListener(() => { Cancel(); });
        }

        /// <summary>
        /// Runs when the dialog is shown: it first builds the message and the list from the data
        /// given to SetData, then plays the open animation.
        /// </summary>
        protected override IEnumerator startDisplayAnimation(float duration)
        {
            SetUI(ref _dataList, listItemPref);

            // Both layout triggers are set before opening, and one frame is yielded so the
            // animator takes them in.
            _animator.SetTrigger("Btn_Close_Hide");
            _animator.SetTrigger("Btn_Two");
            yield return null;

            //open
            _animator.ResetTrigger("Open");
            _animator.SetTrigger("Open");
            yield return null;

            // Waits until the current state has played once through; for example, a 0.5 s state
            // ends this loop after about 0.5 s of frames.
            while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                yield return null;

            yield return new EndEnumerator(null);
        }

        protected override IEnumerator endDisplayAnimation(float duration)
        {
            // Records the open state's hash so the code can tell when the Close transition has
            // moved the layer to another state.
            int openStateHash = _animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            _animator.SetTrigger("Close");
            // The state read stays the one before "Close" until its transition is over, so the
            // wait first lets it change.
            yield return null;
            while (_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == openStateHash)
                yield return null;
            // Then waits for the close state itself to play through.
            while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                yield return null;

            yield return new EndEnumerator(null);
        }

        private void SetUI(ref List<CardData> cardDataList, GameObject listItem)
        {
            LocalizedTextMapper mapper = Singleton<LocalizeManager>.GetInstance().TextMapper;

            _msgText.text = mapper.GetText("1850.SellConform_DialogText");

            // Both caution objects are optional in the prefab; when present, they show only if
            // CardParamUtil reports a high-rarity card in the selection.
            if (_cautionTextObj != null)
            {
                _cautionTextObj.SetActive(CardParamUtil.IsSelectedHighRareCard(ref _dataList));
            }

            if (_cautionIconObj != null)
            {
                _cautionIconObj.SetActive(CardParamUtil.IsSelectedHighRareCard(ref _dataList));
            }

            GameObject scrollview = FindChildGameObject("UI_Layout_Confirmation/Content/Point/Scroll View");
            if (null != scrollview)
            {
                RectTransform rectTran = scrollview.transform as RectTransform;

                // The list view is rebuilt on each display, with UICardListItem as the row
                // component.
                _listView = FreeUtil.InitListView<ListView>(ListViewBase.Direction.Vertical, rectTran, "SellConfirmListView", listItem, typeof(UICardListItem), 3, 30);

                if (null != _listView)
                {
                    _listView.SetInitializeItemCallback(InitializeItemCallback);

                    _listView.SetPointerClickCallback(PointerClickCallback);

                    _listView.SetItemDataChangedCallback(ItemDataChangedCallback);

                    // With no data, the list stays empty and only the message shows.
                    if (null != _dataList)
                    {
                        foreach (var item in _dataList)
                        {
                            // Each card becomes one row keyed by its index; for example, a card
                            // with index 7 gets the key item_7 and is stored as that row's data.
                            var listItemData = _listView.AddItemData<ListItemData>(string.Format("item_{0}", item.index), item);
                        }
                    }

                    // Repositioning and the scroll to (0, 1) are handed to FreeUtil.WaitOneTime
                    // through CoroutineManager rather than done right away.
                    SingletonGO<CoroutineManager>.GetInstance().StartCO(null, FreeUtil.WaitOneTime(
                        () =>
                        {
                            _listView.RepositionItem();
                            _listView.ScrollPosition = new Vector2(0.0f, 1.0f);
                        }));
                }
            }
        }

        private object InitializeItemCallback(GameObject target, object[] cbParams)
        {
            ListItem listItem = cbParams[0] as ListItem;

            if (null == listItem)
                return null;


            return null;
        }

        private object PointerClickCallback(GameObject target, object[] cbParams)
        {
            ListItem listItem = cbParams[0] as ListItem;

            ListItemData itemData = cbParams[1] as ListItemData;

            if (null == listItem || null == itemData)
                return null;


            return null;
        }

        /// <summary>
        /// This is the only list callback here that writes to a row: it fills the row with its
        /// card's details.
        /// </summary>
        private object ItemDataChangedCallback(GameObject target, object[] cbParams)
        {
            UICardListItem listItem = cbParams[0] as UICardListItem;

            ListItemData itemData = cbParams[1] as ListItemData;

            if (null == listItem || null == itemData)
                return null;

            SetCardItem(listItem);

            return null;
        }

        // itemがnullの場合もあるので
        // nullチェックを行うこと
        private void SetCardItem(UICardListItem item)
        {
            if (item == null) { return; }
            if (item.ItemData == null) { return; }

            // The row holds a ListItemData whose own ItemData is the CardData added in SetUI.
            var cardData = (item.ItemData as ListItemData).ItemData as CardData;
            item.ui.SetDetail(cardData); // 詳細情報
        }

        // 呼び出し前にリストをセットしておくこと
        public void SetData(ref List<CardData> dataList)
        {
            _dataList = dataList;
        }

        /// <summary>
        /// The Action callback fires before Finish, so the listener runs before the dialog is
        /// finished.
        /// </summary>
        public void OnConfirm()
        {
            SoundPlayer.OK();
            InvokeCallback(CallbackType.Action);
            Finish();
        }

        /// <summary>
        /// The base cancel runs first, and then the cancel sound plays.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            SoundPlayer.CANCEL();
        }
    }
}
