/*
 * Shows a scrollable card selection pop-up and reports which card the player picks. A static
 * factory creates the dialog from a prefab in an asset bundle. OpenOneButton stores the equip
 * list, close action and dialog type, then calls SetUI. SetUI builds the list view on first use,
 * or on later opens only swaps and re-sorts its data, and it sets the title. A coroutine then
 * wires the single back button and fires the animator's Btn_One and Open triggers. The list view
 * calls SetCardItem whenever a recycled item gets new data. Tapping a card sends its data through
 * the Action callback and closes the dialog. A long press sends the data and the item view.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Zenlavan;

namespace App
{
    public class CardDialogCtrl : DialogBase
    {
        #region Attribute

        // ダイアログAD
        protected Animator _animator;
        // ボタンAD
        protected Button _button;
        // ListView
        protected UICardListView _listView;
        // ScrollViewGameObject
        protected GameObject _scrollView;
        // ScrollRectコンポーネントAD
        protected ScrollRect _scrollRect;
        // 所有数テキストAD
        protected Text Text_Num;
        // ダイアログタイトルテキスト
        protected Text Text_Title;
        // 錬成ボタン
        protected Transform _refineButtonTrn;
        // List表示種別
        protected MenuDefine.eCardListType m_ListType;


        // 装備開放カードリスト
        [NonSerialized]
        private List<int> _equipIndexList;

        /// <summary>
        /// Picks which localized title SetDialogTitle shows. SUPPORT_EDIT_SELECT is OpenOneButton's
        /// default.
        /// </summary>
        public enum eDialogType
        {
            SUPPORT_EDIT_SELECT,
            ORNAMENT_EDIT_SELECT,
            ABILITY_EDIT_SELECT
        };

        /// <summary>
        /// OpenOneButton sets this just before SetDialogTitle reads it.
        /// </summary>
        private eDialogType _dialogType;

        // 錬成メッセージ差し替え用
        private Dictionary<string, string> _updateDict = new Dictionary<string, string>();
        /// <summary>
        /// 無料ガチャのTag
        /// </summary>
        public string freeTag;

        #endregion

        #region Method

        /// <summary>
        /// Loads the pop-up prefab from the given bundle and has UIManager create it under the
        /// parent of the UIRootMain content. The object is renamed before it is returned because
        /// SetUI later names the list view after this dialog's name.
        /// </summary>
        public static CardDialogCtrl GetInstance(AssetBundleHandleBase bundleHandle, string dlgName)
        {
            AssetBundleAssetObject assetObj = bundleHandle.LoadAsset<GameObject>("UI_Canvas_Card_Select_PopUP");
            GameObject prefab = assetObj.Asset as GameObject;
            CardDialogCtrl ctl = SingletonGO<UIManager>.GetInstance().CreateDialog<CardDialogCtrl>(
                prefab,
                SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent);
            ctl.name = dlgName;
            return ctl;
        }

        // 押下可能かのチェック用
		protected Func<bool> _isActionCheck;
		/// <summary>
		/// The back, refine and sort buttons consult this predicate. Tapping a card item does not.
		/// Passing null lets the three buttons always act.
		/// </summary>
		public void SetActionCheckFunc( Func<bool> func )
		{
			_isActionCheck = func;
		}
		private bool IsActionCheck()
		{
			// With no predicate set, every button action is allowed.
			if( _isActionCheck != null ) return _isActionCheck();
			return true;
		}

        /// <summary>
        /// 表示状態から終了処理に遷移
        /// </summary>
        public override void Finish()
        {
            // Only the first call that finds the dialog not yet finished fires the Close trigger
            // and the close action, so repeated Finish calls do nothing more.
            if (false == IsFinishState())
            {
                NowStatus = Status.Finished;
                // 終了アニメーションに遷移
                _animator.SetTrigger("Close");

                if (_closeAction != null) _closeAction();
            }
        }
        /// <summary>
        /// Remembers the state playing now, fires Close, then waits in two steps: first until the
        /// animator has left that state, then until the new state has played through once
        /// (normalizedTime reaches 1). Only after that does it run the close action and end with a
        /// null result.
        /// </summary>
        protected override IEnumerator endDisplayAnimation(float duration)
        {
            int openStateHash = _animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            _animator.SetTrigger("Close");

            // One frame passes so the Close trigger can be processed before the state comparisons
            // start.
            yield return null;
            while (_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == openStateHash) yield return null;
            while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) yield return null;

            // クローズ時のアクション
            if (_closeAction != null) _closeAction();

            yield return new EndEnumerator(null);
        }

        // ダイアログ設定
        private bool SetUI(ref List<WebAPI.CardData> cardDataList, GameObject listItem)
        {
            // On a reopen the list view already exists, so only the card data is replaced and
            // re-sorted, and the lookups and callbacks below are not repeated. False means no
            // first-time setup ran.
            if (_listView != null)
            {
                gameObject.SetActive(true);
                _listView.SetCardList(ref cardDataList, listItem);
                // カードリストのソート
                _listView.ReqSort();
                //コンテンツの大きさに応じてスクロールのタイプを変更する
                _scrollRect.movementType = (_scrollRect.content.sizeDelta.y==0)? ScrollRect.MovementType.Clamped : ScrollRect.MovementType.Elastic;
                return false;
            }

            callbackFilterFlag = 18;

            // ダイアログAD取得
            _animator = FindChildGameObject("UI_Layout_Card_Select_PopUP").GetComponent<Animator>();
            // リストビュー設置場所取得
            _scrollView = FindChildGameObject("UI_Layout_Card_Select_PopUP/Content/Point/Scroll/Scroll View");
            // リストビュー設置場所のコンポーネント取得
            _scrollRect = FindChild("UI_Layout_Card_Select_PopUP/Content/Point/Scroll/Scroll View").GetComponent<ScrollRect>();
            // 所有数AD取得
            Text_Num = FindChildGameObject("UI_Layout_Card_Select_PopUP/Content/Point/Scroll/Text_Num").GetComponent<Text>();
            // ダイアログタイトルAD取得
            Text_Title = FindChild("UI_Layout_Card_Select_PopUP/Content/Point/Title/Text_Title").GetComponent<Text>();
            // テキスト取得
            var textMapper = Singleton<LocalizeManager>.GetInstance().TextMapper;

            /********** テキスト設置 **********/
            var refineText = FindChild("UI_Layout_Card_Select_PopUP/Content/Point/Title/Btn_Refine").GetComponentInChildren<Text>();
            refineText.text = textMapper.GetText("4000.Card_Refine");

            var sortText = FindChild("UI_Layout_Card_Select_PopUP/Content/Point/Title/Btn_Sort").GetComponentInChildren<Text>();
            sortText.text = textMapper.GetText("4000.Card_Sort");

            /********** ボタン設置 **********/
            var backButton = FindChild("UI_Layout_Card_Select_PopUP/Content/Btn_Set/Btn_One/UI_Parts_Btn_NO_Child").GetComponentInChildren<Text>();
            backButton.text = textMapper.GetText("4000.Card_Back");

            // 錬成ボタン
            Button refineButton = FindChild("UI_Layout_Card_Select_PopUP/Content/Point/Title/Btn_Refine").gameObject.GetComponent<Button>();
            refineButton.onClick.AddListener(OnRefineButton);
            // Unity's GetComponentInChildren checks the button's own GameObject first, so this
            // returns the refine button's own Transform. SetVisibleRefineButton later toggles it.
            _refineButtonTrn = refineButton.GetComponentInChildren<Transform>(true);
            if (_refineButtonTrn)
                _refineButtonTrn.gameObject.SetActive(true);

            // ソートボタン
            Button sortButton = FindChild("UI_Layout_Card_Select_PopUP/Content/Point/Title/Btn_Sort").gameObject.GetComponent<Button>();
            sortButton.onClick.AddListener(OnSortButton);

            // リストビュー設定
            float intervalY = 0.5f;     
            // Creates the vertical list view inside the scroll view's RectTransform. It is named
            // after this dialog object, so each dialog's list gets its own name.
            _listView = FreeUtil.InitListViewEX<UICardListView>(
                ListViewBase.Direction.Vertical,
                _scrollView.GetComponent<RectTransform>(),
                this.name + ".CardListView",
                listItem, typeof(UICardListItem),
                7, 35,
                intervalY);

            // Applies any list type that SetListType stored before the list view existed.
            _listView.SetListType(m_ListType);

            _listView.SetCardList(ref cardDataList, listItem);
            // The per-item update hook does no work; it only returns null.
            _listView.SetUpdateItemCallback((target, cbParams) =>
            {
                return null;
            });

            // Runs when a recycled item receives new data. It skips calls that lack an item or
            // data and clears any press state left on the item's UIButtonCtrl. SetCardItem then
            // redraws the item.
            _listView.SetItemDataChangedCallback(
                (target, cbParams) =>
                {
                    if (cbParams[0] == null) return null;
                    if (cbParams[1] == null) return null;
                    UICardListItem item1 = cbParams[0] as UICardListItem;

                    UIButtonCtrl ctrl = item1.gameObject.GetComponent<UIButtonCtrl>();
                    if (ctrl != null)
                    {
                        ctrl.Reset();
                    }

                    SetCardItem(cbParams);
                    return null;
                });

            // Runs once per created item view. It attaches a UIButtonCtrl tied to the scroll
            // view's ScrollRectEx and wires its tap and long-press handlers.
            _listView.SetInitializeItemCallback((target, cbParams) =>
            {
                UICardListItem item1 = cbParams[0] as UICardListItem;

                UIButtonCtrl ctrl = item1.gameObject.AddComponent<UIButtonCtrl>();
                ctrl.mScrollRectEx = _scrollRect.GetComponent<ScrollRectEx>();
                // A card shown as currently equipped is refused with the NG sound unless
                // OpenOneButton was given canSelectEquip. Any other card is sent out as the Action
                // result and the dialog finishes.
                ctrl.onClick.AddListener(() =>
                {
                    // 装備選択時、フィルタ除外カードが表示されていなくても解放済み装備カードのみ選択可能としておく
                    if (item1.ui.needShowStatusType == UIPartsCardChild.StatusType.NOW_EQUIP && !_canSelectEquip)
                    {
                        SoundPlayer.NG();
                        return;
                    }

					SoundPlayer.OK();
                    // The card data is read from the item when the tap happens, so a recycled item
                    // reports the card it shows now, not the one it was created with.
                    InvokeCallback(CallbackType.Action, ctrl.GetComponent<UICardListItem>().ui.cardData);
                    Finish();
                });
                ctrl.onLongPress.AddListener(() =>
                {
                    // The item named "0" is the count row described in SetCardItem. It carries no
                    // card, so a long press on it is ignored.
                    if (ctrl.name == "0") return;
                    object[] param =
                    {
                        ctrl.GetComponent<UICardListItem>().ui.cardData,
                        ctrl.GetComponent<UICardListItem>(),
                    };
                    InvokeCallback(CallbackType.LongPress, param);
                });
                return null;
            });
            gameObject.SetActive(true);

            // 事前にOne_buttonへの変更から始まるためリストインデックスをセットしておく
            _listView.SetCallBackGetPriorityEquipList(GetPriorityEquipList);

            // ソート、フィルタ処理の完了後に実行する処理器をセットする
            _listView.SetSortOrFilterFinishCallback(UpdateItemCount);

            // カードリストのソート
            _listView.ReqSort();
            //コンテンツの大きさに応じてスクロールのタイプを変更する
            _scrollRect.movementType = (_scrollRect.content.sizeDelta.y == 0) ? ScrollRect.MovementType.Clamped : ScrollRect.MovementType.Elastic;
            return true;
        }
        /// <summary>
        /// カード1枚の内容をセットします
        /// </summary>
        /// <param name="cbParams"></param>
        private void SetCardItem(object[] cbParams)
        {
            // リストビュー関連記述
            UICardListItem item1 = cbParams[0] as UICardListItem;
            // cbParams[0] is the item view. cbParams[1] wraps the card in ListItemData.
            WebAPI.CardData item0 = (cbParams[1] as ListItemData).ItemData as WebAPI.CardData;

            // 0はヌル。枚数表記部分です
            if (item1.name == "0")
            {
                // The count row gets the detail view switched on instead of card data.
                item1.ui.SetDetail(true);
            }
            else
            {
                // 装備解放済みのカードであるか判定
                if (IsEquipCard(item0) == 0)
                {
                    // 全てのステータスで非表示になる装備解放済みカードをデフォルト使用状態に
                    item1.ui.SetStatus(UIPartsCardChild.StatusType.NON);
                    // 再選択出来るように設定
                    item1.ui.button.interactable = true;
                }
                else
                {
                    // 装備解放済みのカードは現在装備中表示
                    item1.ui.SetStatus(UIPartsCardChild.StatusType.NOW_EQUIP);
                    // 再選択出来無い様にしておく
                    item1.ui.button.interactable = false;
                }

                // カード関連の表示を更新する
                item1.ui.SetDetail(item0);
            }
        }

        /// <summary>
        /// ListType設定
        /// </summary>
        public void SetListType(MenuDefine.eCardListType listType)
        {
            // Stored even before the list view exists, so the first SetUI can apply it.
            m_ListType = listType;
            if (_listView != null)
                _listView.SetListType(listType);
        }

        /// <summary>
        /// 錬成ボタン表示/非表示
        /// </summary>
        /// <param name="visible"></param>
        public void SetVisibleRefineButton(bool visible)
        {
            // Has no effect until SetUI has run once and found the refine button.
            if (_refineButtonTrn != null)
                _refineButtonTrn.gameObject.SetActive(visible);
        }

        /// <summary>
        /// Lets equipped cards be tapped. It is reset on every OpenOneButton call.
        /// </summary>
        private bool _canSelectEquip;
        /// <summary>
        /// Run by Finish and by the closing-animation coroutine.
        /// </summary>
        private Action _closeAction;


        /// <summary>
        /// 片方に赤い枠がものであるカードを選択するパターンの時に呼ばれる関数です
        /// OneButtonでカスタム出来ます
        /// </summary>
        /// <param name="cardList"></param>
        /// <param name="listItem"></param>
        /// <param name="buttonText"></param>
        public void OpenOneButton(ref List<WebAPI.CardData> cardList, GameObject listItem, string buttonText = null, List<int> equipIndexList = null, bool canSelectEquip = false, Action closeAction = null, eDialogType type = eDialogType.SUPPORT_EDIT_SELECT)
        {
            // The options are stored before SetUI because SetCardItem, the tap handler and the
            // priority callback all read them. A null equip list becomes an empty one, so those
            // reads always have a list to search.
            _canSelectEquip = canSelectEquip;  
            _equipIndexList = equipIndexList ?? new List<int>();
            _closeAction    = closeAction;
            _dialogType     = type;

            // SetUI has to run first: SetDialogTitle needs Text_Title, and the coroutine needs
            // _animator, and both are found during the first build.
            SetUI(ref cardList, listItem);
            SetDialogTitle();
            StartCoroutine(OpenOneButtonCo(buttonText));
            return;
        }

        /// <summary>
        /// カードが装備開放済みのものであるか返す
        /// </summary>
        /// <param name="cardData"></param>
        /// <returns></returns>
        private int IsEquipCard(WebAPI.CardData cardData)
        {
            // List.Find returns the first element equal to the card's index, or the int default 0
            // when there is none. For example, the list [12, 40] gives 40 for card index 40 and 0
            // for card index 7.
            return _equipIndexList.Find( x => { return x == cardData.index; });
        }

        /// <summary>
        /// リストビューに優先的に表示させるカードの一覧を返却
        /// </summary>
        /// <returns></returns>
        private List<int> GetPriorityEquipList()
        {
            // Hands the list view the same list object the dialog keeps.
            return _equipIndexList;
        }


        // OneButtonに変更した時に実行するコルーチン
        protected IEnumerator OpenOneButtonCo(string buttonText)
        {
            // ボタン取得
            _button = FindChildGameObject("UI_Layout_Card_Select_PopUP/Content/Btn_Set/Btn_One/UI_Parts_Btn_NO_Child").GetComponentInChildren<Button>();
            // Old listeners are removed first, so reopening the dialog does not stack another back
            // handler.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() =>
            {
                if( !IsActionCheck() ) return;
				SoundPlayer.OK();
                // The back button closes through Cancel, not through the Action callback, so no
                // card is reported.
                Cancel();
            });

            // テキスト設定
            if (buttonText != null)
                _button.GetComponentInChildren<Text>().text = buttonText;

            // The triggers are set a frame apart: first the frame after the button setup, then
            // Btn_One, then Open on the next frame.
            yield return null;

            // ボタン変更トリガー
            _animator.SetTrigger("Btn_One");

            yield return null;

            // 開くアニメーション
            _animator.SetTrigger("Open");

            // 表示ステートに変更
            NowStatus = Status.Display;
        }

        // 所持数を取得、表示
        private void UpdateItemCount()
        {
			App.UserData.GetUserData info = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData;

            // Shows the number of visible items over the player's card limit. For example, 24
            // visible items with maxCard 300 reads "24/300".
            int ViewItemnum = _listView.ViewItemCount;
			Text_Num.text = string.Format("{0}/{1}", ViewItemnum, info.maxCard);
        }

        // 錬成ボタンを押した時
        private void OnRefineButton()
        {
            // Despite the refine name, this button opens the list view's filter pop-up.
            var isActionCheck = IsActionCheck();
            if (false == isActionCheck) return;

			SoundPlayer.OK();
            if (_listView != null)
                _listView.ReqFilterPopUp();
        }

        // ソートボタンを押した時
        private void OnSortButton()
        {
            // Opens the list view's sort pop-up, subject to the same action check.
            var isActionCheck = IsActionCheck();
            if (false == isActionCheck) return;

			SoundPlayer.OK();
            if (_listView != null)
                _listView.ReqSortPopUp();
        }

        /// <summary>
        /// ダイアログの種類によって、色々変える
        /// </summary>
        private void SetDialogTitle()
        {
            // Text_Title is only found during SetUI's first build. Until then the title is left
            // alone.
            if (Text_Title == null)
                return;

            var textMapper = Singleton<LocalizeManager>.GetInstance().TextMapper;
            // Any dialog type without a case here leaves the title text unchanged.
            switch (_dialogType)
            {
                case eDialogType.SUPPORT_EDIT_SELECT: Text_Title.text = textMapper.GetText("1850.EditSupportSelect_DialogTitle"); break;
                case eDialogType.ORNAMENT_EDIT_SELECT: Text_Title.text = textMapper.GetText("1850.EditOrnamentSelect_DialogTitle"); break;
                case eDialogType.ABILITY_EDIT_SELECT: Text_Title.text = textMapper.GetText("1850.EditAbilitySelect_DialogTitle"); break;
            }
        }

        #endregion
    }
}
