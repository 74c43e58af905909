/*
 * Shows a pop-up list of the player's cards and lets them pick several as materials, numbering
 * each picked card by the order in which it was chosen. GetInstance builds the dialog from an
 * asset bundle. SetData then supplies the dialog type, the base card, the candidate list, the
 * current selection and the cards the base already uses. The open animation builds or refreshes
 * the list view through SetUI. Taps on items go through SelectedItem, which adds, removes or
 * refuses a card, and UpdateSelectedListItem then renumbers the visible items. OK hands the
 * selection to the Action callback and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using System.Diagnostics;
using System.Linq;
using Zenlavan;
using App.UserData;
using App.MasterData;
using App.WebAPI;
using App.Scene;

namespace App
{
	using CardLevelUp = App.MasterData.CardLevelUp;
	public class MultiSelectCardDialogCtrl : DialogBase
	{
		/// <summary>
		/// ダイアログの種類を設定．
		/// </summary>
		public enum eDialogType
		{
			COMBINE_MATERIAL_SELECT = 0,	//!< 合成依頼：素材のカードを選択.
			EVOLUTION_MATERIAL_SELECT,		//!< 素体進化：素材のカードを選択.
			ORNAMENT_EDIT_SELECT,			//!< 特巧装飾編集：素材のカードを選択.
			ABILITY_EDIT_SELECT,			//!< 特技党服編集：素材のカードを選択.
		}

		/// <summary>
		/// リストのアイテム状態
		/// </summary>
		public enum eLIST_ITEM
		{
			NONE = 0,
			REMOVE,     //!< 選択解除
			ADD,        //!< 選択
			LV_FULL,    //!< 現在のレアリティで獲得できる限界Ｅｘｐを超える場合
			LOCKED,     //!< ロック中
			EQUIPED,    //!< 装備中
		}

		/// <summary>
		/// 素体側で入れ替えた時に参照されている個数.
		/// </summary>
		[System.NonSerialized]
		private List<int> _equipIndexList = null;

		/// <summary>
		/// 検索用のタグ
		/// </summary>
		public string freeTag;

        /// <summary>
        /// Static, so one slot is shared by every instance: each GetInstance call replaces it, and
        /// endDisplayAnimation invokes it after the close animation.
        /// </summary>
        private static Action _closeAction = null;

		/// <summary>
		/// パーツ.
		/// </summary>
		protected Canvas _topCanvas;
		/// <summary>
		/// The UI part references below are looked up by child path in initializeObject and are
		/// null until that has run.
		/// </summary>
		protected Animator _animator;
		protected Button _button;
		protected Button[] _buttons;
		protected UICardListView _listView = null;
		protected GameObject _scrollView = null;
		protected ScrollRect _scrollRect = null;
		protected Text _titleText = null;
		protected Text _countText = null;
		protected Transform _refineButtonTrn = null;

		/// <summary>
		/// 素体情報.
		/// </summary>
		protected WebAPI.CardData _baseCard = null;

        /// <summary>
        /// 素材リスト.
        /// </summary>
        protected List<WebAPI.CardData> _dataList = new List<CardData>();

        /// <summary>
        /// 選択済み素材リスト.
        /// </summary>
        protected List<WebAPI.CardData> _selectedItems = new List<CardData>();

		/// <summary>
		/// 最大選択数
		/// </summary>
		public int MaxSelectCount { get; set; }

		/// <summary>
		/// 最大所持数.
		/// </summary>
		public int MaxCount { get; set; }

		/// <summary>
		/// リストに表示する個数.
		/// </summary>
		protected int _count = 0;

		/// <summary>
		/// リストのアイテム
		/// </summary>
		public GameObject listItemPref;

		/// <summary>
		/// このダイアログを閉じた時にインスタンスを破棄するか
		/// </summary>
		public bool endWithDestroy;


		/// <summary>
		/// ダイアログの使われた箇所
		/// </summary>
		private eDialogType _dialogType;

		/// <summary>
		/// 成長タイプのダイアログのときtrue.
		/// </summary>
		private bool isGrowthType
		{
			// Only the two growth types (combine and evolution) run the level-cap check in
			// SelectedItem and can show the LIMIT status in SetCardItem.
			get { return _dialogType == eDialogType.COMBINE_MATERIAL_SELECT || _dialogType == eDialogType.EVOLUTION_MATERIAL_SELECT; }
		}


		/// <summary>
		/// インスタンスを生成.
		/// </summary>
		/// <returns>生成されたインスタンス</returns>
		public static MultiSelectCardDialogCtrl GetInstance(AssetBundleHandleBase bundle, string dlgName,
			GameObject listItem, bool isEndWithDestoy = true, Action closeAction = null)
		{

			// The prefab name is fixed, so every dialog name passed in shares the same layout; the
			// dialog is parented to the parent of the UIRootMain content.
			AssetBundleAssetObject ab = bundle.LoadAsset<GameObject>("UI_Canvas_Card_Select_PopUP");
			GameObject asset = ab.Asset as GameObject;
			MultiSelectCardDialogCtrl dialog = SingletonGO<UIManager>.GetInstance().CreateDialog<MultiSelectCardDialogCtrl>(
				asset, SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent);

			// Setting these fields right after creation means they are in place before SetUI later
			// builds the list with listItemPref.
			dialog.name = dlgName;
			dialog.listItemPref = listItem;
			dialog.endWithDestroy = isEndWithDestoy;

            // A null argument clears any close action left by an earlier dialog.
            _closeAction = closeAction;

            return dialog;
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		protected override void initializeObject()
		{
			base.initializeObject();

			// 表示中フラグを初期化.
			callbackFilterFlag = 18;

			// Each lookup below throws if the named child or component is absent, so the prefab
			// hierarchy must keep these exact paths.
			_topCanvas = gameObject.GetComponent<Canvas>();
			_animator = FindChildGameObject("UI_Layout_Card_Select_PopUP").GetComponent<Animator>();
			_scrollView = FindChildGameObject("UI_Layout_Card_Select_PopUP/Content/Point/Scroll/Scroll View");
			_scrollRect = _scrollView.GetComponent<ScrollRect>();
			_titleText = FindChildGameObject("UI_Layout_Card_Select_PopUP/Content/Point/Title/Text_Title").GetComponent<Text>();
			_countText = FindChildGameObject("UI_Layout_Card_Select_PopUP/Content/Point/Scroll/Text_Num").GetComponent<Text>();

			// Index 0 of the Btn_Two children is wired as OK and index 1 as cancel, so this
			// depends on the child order in the prefab.
			_buttons = FindChildGameObject("UI_Layout_Card_Select_PopUP/Content/Btn_Set/Btn_Two").GetComponentsInChildren<Button>();
			if (_buttons[0] != null)
            {
				_buttons[0].onClick.AddListener(() => { OnEnter(); });	//OnEnter関数（OKボタン）を設定.
            }
			if (_buttons[1] != null)
            {
				_buttons[1].onClick.AddListener(() => { OnCancelClose(); });	//OnCancelClose関数（キャンセルボタン又は戻るボタン）を設定.
			}

			//ローカライズ.
			LocalizedTextMapper mapper = Singleton<LocalizeManager>.GetInstance().TextMapper;
			FindChild("UI_Layout_Card_Select_PopUP/Content/Point/Title/Btn_Refine").GetComponentInChildren<Text>().text
				= mapper.GetText("4000.Card_Refine");
			FindChild("UI_Layout_Card_Select_PopUP/Content/Point/Title/Btn_Sort").GetComponentInChildren<Text>().text
				= mapper.GetText("4000.Card_Sort");
			FindChild("UI_Layout_Card_Select_PopUP/Content/Btn_Set/Btn_One/UI_Parts_Btn_NO_Child").GetComponentInChildren<Text>().text
				= mapper.GetText("4000.Card_Back");

			// 絞込みボタン
			Button refineButton = FindChild("UI_Layout_Card_Select_PopUP/Content/Point/Title/Btn_Refine").gameObject.GetComponent<Button>();
			// The refine handler opens the list view's filter pop-up and narrows the selection
			// through FilterSelectItem.
			refineButton.onClick.AddListener(OnRefineButton);
			_refineButtonTrn = refineButton.GetComponentInChildren<Transform>(true);
			if ((bool)_refineButtonTrn)
			{
				_refineButtonTrn.gameObject.SetActive(true);
			}

			// ソートボタン
			Button sortButton = FindChild("UI_Layout_Card_Select_PopUP/Content/Point/Title/Btn_Sort").gameObject.GetComponent<Button>();
			sortButton.onClick.AddListener(OnSortButton);
		}

		/// <summary>
		/// 開く.
		/// </summary>
		/// <param name="duration">Duration.</param>
		protected override IEnumerator startDisplayAnimation(float duration)
		{
			//ダイアログのタイトルを設定する.
			SetDialogTitle();

			//開く時のアニメーションをさせる.
			_animator.ResetTrigger("Open");
			// The Btn_Two trigger is set together with Open so the two-button footer appears in
			// the same pass.
			_animator.SetTrigger("Open");
			_animator.SetTrigger("Btn_Two");

			// One frame is yielded first so the animator has switched to the triggered state
			// before its normalizedTime is read.
			yield return null;

			while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
			{
				yield return null;
			}

			// The list is built or refreshed only after the open animation has finished, so
			// SetData has to have been called before display starts.
			SetUI(ref _dataList, ref _selectedItems);

			yield return new EndEnumerator(null);
		}

		/// <summary>
		/// 終了処理.
		/// </summary>
		/// <param name="duration">Duration.</param>
		/// <param name="endWithDestroy">終了時に破棄するか.</param>
		protected override IEnumerator endDisplayProc(float duration, bool endWithDestroy)
		{
			// The close animation is run to completion here before the Closed callback fires.
			EnhancedEnumerator proc = endDisplayAnimation(duration).AsEnhanced();
			while (proc.MoveNext())
			{
				yield return null;
			}

			animationState = AnimationState.Stop;
			InvokeCallback(CallbackType.Closed, null);

			// This uses the parameter, which Finish fills from the endWithDestroy field:
			// destroying frees the instance, while deactivating lets ResetAndStartDisplay show it
			// again.
			if (endWithDestroy)
			{
				NowStatus = Status.Destroyed;
				Destroy(gameObject);
			}
			else
			{
				NowStatus = Status.Finished;
				gameObject.SetActive(false);
			}

			yield return new EndEnumerator(proc.Current);
		}

        /// <summary>
        /// 閉じる.
        /// </summary>
        /// <param name="duration">Duration.</param>
        protected override IEnumerator endDisplayAnimation(float duration)
		{
			// The open state's hash is saved so the loop below can wait until the Close trigger
			// has actually moved the animator to another state; reading normalizedTime earlier
			// would still see the finished open state at 1.0 or more.
			int openStateHash = _animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			_animator.SetTrigger("Close");

			yield return null;
			while (_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == openStateHash)
			{
				yield return null;
			}

			// Next, the loop waits until the close state itself has finished playing.
			while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
			{
				yield return null;
			}

            if (_closeAction != null)
            {
                _closeAction();
            }

            yield return new EndEnumerator(null);
		}

		protected virtual object onButtonCallback(GameObject target, object cbParam)
		{
			
			// A cbParam that is not an object[] reaches the callback as null; the dialog closes
			// after the callback returns.
			object rev = InvokeCallback(CallbackType.Action, cbParam as object[]);
			Finish();
			return rev;
		}

		/// <summary>
		/// 削除する場合の処理．
		/// </summary>
		public override void Finish()
		{
			AppDbg.Debug.Log("MultiSelectCardDialogCtrl Finish");

			// Only a dialog that has not yet finished starts closing, so a second call does
			// nothing.
			if (NowStatus <= Status.Shown)
			{
				NowStatus = Status.Finished;
				animationState = AnimationState.Close;

				// Assigning the coroutine field hands endDisplayProc to the base class to run.
				coroutine = endDisplayProc(AnimationDuration, endWithDestroy).AsEnhanced();
                
                // The close action runs once, from endDisplayAnimation after the close animation.
            }
		}


		/// <summary>
		/// 設定.
		/// </summary>
		private void SetUI(ref List<CardData> cardDataList, ref List<CardData> selectedList)
		{
			UserDataManager udmInstance = SingletonGO<UserDataManager>.Instance;
			GetUserData udgmInstance = udmInstance.GetData<UDPlayerData>().PlayerData;

			// On a repeat display the existing list view is reloaded with the current _dataList
			// and re-sorted rather than rebuilt.
			if (null != _listView)
			{
				_listView.SetCardList(ref _dataList, listItemPref);
				_listView.ReqSort();
				_count = _listView.ViewItemCount;
			}
			else
			{
				// This value is replaced by the list view's count below when the view is created,
				// and stays only if the view cannot be created.
				_count = udmInstance.GetData<UDCardData>().GetCardAllCount();
				MaxCount = udgmInstance.maxCard;

				if (null != _scrollView)
				{
					float axisOffsetY = 0.5f;
					// Item prefab, item class and layout values are passed once here; the
					// callbacks are registered before SetCardList so that items created for the
					// list are already wired.
					_listView = FreeUtil.InitListViewEX<UICardListView>(ListViewBase.Direction.Vertical,
						_scrollView.GetComponent<RectTransform>(), "MultiSelectListView",
						listItemPref, typeof(UICardListItem), 7,
						35, axisOffsetY);

					if (_listView != null)
					{
						_listView.SetInitializeItemCallback(InitializeItemCallback);
						_listView.SetItemDataChangedCallback(ItemDataChangedCallback);

						_listView.SetCardList(ref _dataList, listItemPref);
						// After each sort or filter, UpdateSelectItemAll renumbers the visible
						// items and recounts them.
						_listView.SetSortOrFilterFinishCallback(UpdateSelectItemAll);
						_listView.ReqSort();
						_count = _listView.ViewItemCount;
					}
				}
			}

			SetCardCount(_count);
		}


		/// <summary>
		/// アイテムの初期化コールバック.
		/// </summary>
		/// <param name="target"></param>
		/// <param name="cbParams"></param>
		/// <returns></returns>
		private object InitializeItemCallback(GameObject target, object[] cbParams)
		{
			// Returning early for anything that is not a UICardListItem leaves that item without
			// tap handling.
			UICardListItem UIitem = cbParams[0] as UICardListItem;
			if (null == UIitem)
			{
				return null;
			}

			// Each pooled item gets its own button control once, and its handlers read the item's
			// current data at tap time, so recycled items act on whatever card they show.
			UIButtonCtrl button = UIitem.gameObject.AddComponent<UIButtonCtrl>();
			button.mScrollRectEx = _scrollView.GetComponent<ScrollRectEx>();

			button.onClick.AddListener(() =>
			{
				ListItemBase item = button.GetComponent<ListItemBase>();
				CardData data = (item.ItemData as ListItemData).ItemData as CardData;

				eLIST_ITEM status = SelectedItem(data);
				// Only ADD and REMOVE change the selection, so only these renumber the visible
				// items; the sound is played for every result.
				if (status == eLIST_ITEM.ADD || status == eLIST_ITEM.REMOVE)
				{
					UpdateSelectedListItem(ref _selectedItems);
				}

				PlaySelectionSE(status);
			});

			button.onLongPress.AddListener(() =>
			{
				ListItemBase item = button.GetComponent<ListItemBase>();
				if (item == null || item.ItemData == null) return;

				CardData data = (item.ItemData as ListItemData).ItemData as CardData;
				// A long press selects nothing; it passes the card to the LongPress callback.
				InvokeCallback(CallbackType.LongPress, new object[] { data });
			});

			return null;
		}

		/// <summary>
		/// アイテムのデータが変更された時に実行されるコールバック.
		/// </summary>
		/// <param name="target"></param>
		/// <param name="cbParams"></param>
		/// <returns></returns>
		private object ItemDataChangedCallback(GameObject target, object[] cbParams)
		{
			// This runs when a recycled item receives new data, so both its touch state and its
			// display must be reset here.
			UICardListItem item = cbParams[0] as UICardListItem;
			ListItemData itemData = cbParams[1] as ListItemData;

			if (null == item || itemData == null)
			{
				return null;
			}

			//アイテムのタッチをリセットして「押されていない状態」にする.
			UIButtonCtrl button = item.gameObject.GetComponent<UIButtonCtrl>();
			if(button != null)
			{
				button.Reset();
			}

			SetCardItem(item);

			return null;
		}

		/// <summary>
		/// データをセットする.
		/// </summary>
		/// <param name="item"> 対象データ.</param>
		private void SetCardItem(UICardListItem item)
		{
			// The status is chosen in a fixed order: equipped, then locked, then LIMIT, then none.
			// For example, a card that is both equipped and locked shows only NOW_EQUIP.
			if (item == null || item.ItemData == null) return;

			CardData cardData = (item.ItemData as ListItemData).ItemData as CardData;

			// 状態.
			if (IsEquipCard(cardData) != 0)
			{
				item.ui.SetStatus(UIPartsCardChild.StatusType.NOW_EQUIP);

			}
			else if (cardData.locked == 1)
			{
				item.ui.SetStatus(UIPartsCardChild.StatusType.NOW_LOCK);

			}
			else if (isGrowthType && _baseCard.awakeCnt < 4 && IsSameCategory(_baseCard, cardData))
			{
				// 覚醒回数が4回未満かつ同じカテゴリーのカードならばリミットの表示ができる
				item.ui.SetStatus(UIPartsCardChild.StatusType.LIMIT);

			}
			else
			{
				item.ui.SetStatus(UIPartsCardChild.StatusType.NON);
			}

			// カード情報.
			item.ui.SetDetail(cardData);

			// 選択番号をつける.
			int numbering = 0;
			if (_selectedItems != null && 0 < _selectedItems.Count)
			{
				// The number is the card's position in the selection plus one, matched by index.
				// With a selection of [A, B, C], card B shows 2 and an unselected card shows 0.
				int index = _selectedItems.FindIndex(c => c.index == cardData.index);
				if (0 <= index)
				{
					numbering = index + 1;
				}
			}

			item.ui.SetCount(numbering);
		}

		/// <summary>
		/// ロックカードデータの設定.
		/// </summary>
		/// <param name="id">Card Id</param>
		/// <param name="locked">Locked.</param>
		public void SetLockCardData(int id, bool locked)
		{
			// The id is compared with the card's index field, not with a list position, and only
			// the first matching visible item is changed.
			if (_listView == null) return;

			//変更するデータのindex番号
			int changeIndex = id;

			ListItemBase[] items = _listView.GetItemAll();
			if (items == null || items.Length == 0) return;

			foreach (ListItemBase item in items)
			{
				if (item == null) continue;

				//UI情報を取得する.
				UICardListItem uiItem = item as UICardListItem;

				//情報が取れない場合はスキップする.
				if (uiItem == null) continue;

				if (uiItem.ui == null || uiItem.ui.cardData == null) continue;

				//データのindex番号
				int listItemIndex = uiItem.ui.cardData.index;

				//indexが一致している.
				if (listItemIndex == changeIndex)
				{
					if(locked == true)
					{
						// Locking a selected card drops it from the selection, because
						// SelectedItem refuses locked cards.
						CardData data = GetSelectedData(listItemIndex);
						if(data != null)
						{
							_selectedItems.Remove(data);
							
							//選択中リストを更新する.
							UpdateSelectedListItem(ref _selectedItems);
						}
					}

					// The flag is written on the item's own card data, and SetCardItem then
					// redraws the item's status as well as its details.
					uiItem.ui.cardData.locked = locked == true ? 1 : 0;
					SetCardItem(uiItem);
					break;
				}
			}
		}

		/// <summary>
		/// ロックカードデータの設定.
		/// </summary>
		/// <param name="result_info">Result jsonInfo.</param>
		/// <param name="result_code">Result Code.</param>
		/// <param name="result">Results Data.</param>
		public void SetLockCardDataApiCBComplete(string result_info, int result_code, API_SetLockCardData.ResultData result)
		{
			if (_listView == null) return;

			//変更するデータのindex番号
			int changeIndex = int.Parse(result.dataList.id);

			ListItemBase[] items = _listView.GetItemAll();
			if (items == null || items.Length == 0) return;

			foreach (ListItemBase item in items)
			{
				if (item == null) continue;

				//UI情報を取得する.
				UICardListItem uiItem = item as UICardListItem;

				//情報が取れない場合はスキップする.
				if (uiItem == null) continue;

				if (uiItem.ui == null || uiItem.ui.cardData == null) continue;

				//データのindex番号
				int listItemIndex = uiItem.ui.cardData.index;

				//indexが一致している.
				if(listItemIndex == changeIndex)
				{
					if (result.dataList.locked == 1)
					{
						CardData data = GetSelectedData(listItemIndex);
						if(data != null)
						{
							_selectedItems.Remove(data);		//選択済みデータから削除する.

							//選択中リストを更新する.
							UpdateSelectedListItem(ref _selectedItems);
						}
					}

					uiItem.ui.cardData.locked = result.dataList.locked;
					// Unlike SetLockCardData, only the details are redrawn here; the status icon
					// is not reset through SetCardItem.
					uiItem.ui.SetDetail(uiItem.ui.cardData);
					break;
				}
			}
		}

		/// <summary>
		/// 選択済みのデータを取得する.
		/// </summary>
		/// <returns>The selected data.</returns>
		/// <param name="index">Index.</param>
		private CardData GetSelectedData(int index)
		{
			if(_selectedItems == null || _selectedItems.Count <= 0)
			{
				return null;
			}

			return _selectedItems.Find((CardData d) => d.index == index);
		}

		/// <summary>
		/// カードが装備中のカードかどうか.
		/// </summary>
		/// <param name="cardData"> カードデータ.</param>
		/// <returns> 0以外ならば装備中カード.</returns>
		private int IsEquipCard(CardData cardData)
		{
			// The result is the matching index value, or 0 when the index is absent from the list;
			// callers treat any value other than 0, or any value above 0, as equipped.
			return _equipIndexList.Find(x => x == cardData.index);
		}

		/// <summary>
		/// カテゴリーが同じカードかどうか.
		/// </summary>
		/// <param name="card1">比較カード1.</param>
		/// <param name="card2">比較カード2.</param>
		/// <returns>同じカテゴリーならtrue, それ以外はfalse.</returns>
		private bool IsSameCategory(CardData card1, CardData card2)
		{
			if(card1 == null || card2 == null)
			{
				return false;
			}

			if(card1.mstCardInfo == null || card2.mstCardInfo == null)
			{
				return false;
			}
			// Cards match when their master data shares the same awakeCategory; a missing card or
			// missing master info counts as no match.
			return card1.mstCardInfo.baseData.awakeCategory == card2.mstCardInfo.baseData.awakeCategory;
		}

		/// <summary>
		/// 現在パネルにあるアイテムの選択番号だけ更新する.
		/// </summary>
		/// <param name="selected">選択済みカード</param>
		private void UpdateSelectedListItem(ref List<CardData> selected)
		{
			if (_listView == null) return;

			ListItemBase[] items = _listView.GetItemAll();
			if (items == null || items.Length == 0) return;

			foreach (ListItemBase item in items)
			{
				if (item == null) continue;

				//UI情報を取得する.
				UICardListItem uiItem = item as UICardListItem;

				//情報が取れない場合はスキップする.
				if (uiItem == null) continue;

				if (uiItem.ui == null || uiItem.ui.cardData == null) continue;

				//データのindex番号
				int listItemIndex = uiItem.ui.cardData.index;

				// The loop skips null entries but still counts their positions, so numbers follow
				// the list's raw positions. For example, with [A, null, C], C shows 3.
				int numbering = 0;
				if(selected != null)
				{ 
					for (int i = 0; i < selected.Count; i++)
					{
						CardData selectedItem = selected[i];
						if(selectedItem == null)
						{
							continue;
						}

						if (selectedItem.index == listItemIndex)
						{
							numbering = i + 1;
							break;
						}
					}
				}

				uiItem.ui.SetCount(numbering);
			}
		}

		/// <summary>
		/// 状況によって変わる選択音SEの演出。
		/// </summary>
		/// <param name="status">状態.</param>
		private void PlaySelectionSE(eLIST_ITEM status)
		{
			// NONE and LV_FULL have no case here, so a tap refused because the selection is full
			// or at the level cap makes no sound.
			switch (status)
			{
				//選択
				case eLIST_ITEM.ADD:
					SoundPlayer.SELECT();
					break;

				//警告
				case eLIST_ITEM.LOCKED:
				case eLIST_ITEM.EQUIPED:
					SoundPlayer.NG();
					break;

				//解除音
				case eLIST_ITEM.REMOVE:
					SoundPlayer.CANCEL();
					break;
			}
		}

		/// <summary>
		/// データ設定.
		/// </summary>
		/// <param name="baseCard"> 素体カードデータ.</param>
		/// <param name="cardList"> 素材カードリスト.</param>
		/// <param name="selectedList"> 選択済みカードリスト.</param>
		/// <param name="equipIndexList"> 既に素体の素材になっているカードが入っているリスト</param>
		public void SetData(eDialogType type, WebAPI.CardData baseCard, ref List<WebAPI.CardData> cardList, List<WebAPI.CardData> selectedList, List<int> equipIndexList = null)
		{
			_dialogType = type;
			_baseCard = baseCard;
			// The lists are kept by reference, so adding and removing selections changes the
			// caller's list until FilterSelectItem replaces _selectedItems with a new list.
			_dataList = cardList;
			_selectedItems = selectedList;
			// A null equip list is replaced with an empty one because IsEquipCard searches this
			// list on every item.
			_equipIndexList = equipIndexList == null ? new List<int>() : equipIndexList;
		}

		/// <summary>
		/// 決定ボタン.
		/// </summary>
		public void OnEnter()
		{
			// The current selection list itself, not a copy, is passed to the Action callback
			// before the dialog starts closing.
			InvokeCallback(CallbackType.Action, new object[] { _selectedItems });
			Finish();
			SoundPlayer.OK();
		}

		/// <summary>
		/// 閉じる.
		/// </summary>
		public void OnCancelClose()
		{
			Cancel();
			SoundPlayer.CANCEL();
		}

		/// <summary>
		/// 選択処理。選択できなかった場合は選択済みレイヤーから除外する.
		/// </summary>
		/// <param name="data"> カードデータ.</param>
		/// <returns> 選択状態.</returns>
		private eLIST_ITEM SelectedItem(CardData data)
		{
			// Checks run in order: lock, equip, deselect, level cap, capacity. A locked card that
			// is already selected is therefore reported as LOCKED and stays selected.
			if (data == null) return eLIST_ITEM.NONE;

			//ロックされているかどうかをチェックする.
			if (data.locked == 1)
			{
				return eLIST_ITEM.LOCKED;
			}

			//選択する素体に使われているかどうかをチェックする.
			if (IsEquipCard(data) > 0)
			{
				return eLIST_ITEM.EQUIPED;
			}

            //選択解除.
            for (int i = 0; i < _selectedItems.Count; i++) {
				// A tap on an already selected card always deselects it, even when the selection
				// is full.
				if (_selectedItems[i].index == data.index)
                {
					_selectedItems.RemoveAt(i);
					return eLIST_ITEM.REMOVE;
				}
			}

            //レベルアップするかの確認
            List<CardData> tmp = new List<CardData>(_selectedItems);
            // tmp includes the new card, so it is counted in the awakening count, which is capped
            // at 4. The exp total below is taken from the earlier selection only.
            tmp.Add(data);

            if (isGrowthType)
            {
                //覚醒回数増加に必要なカードの枚数.
                int addAwakeCnt = CardParamUtil.GetSameAwakeCategoryCount(_baseCard, ref tmp);

                //覚醒回数.
                int awakeCan = Math.Min(4, _baseCard.awakeCnt + addAwakeCnt);

                //最大レベル.
                int maxLv = CardParamUtil.GetMaxLevelByAWakeCount(awakeCan);

                //必要経験値.
                int nextExp = _baseCard.exp + CardParamUtil.CalculateTotalMaterialExp(ref _selectedItems);

                //当該レアリティの最大経験値.
                CardLevelUp cardLevelUp = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(CardLevelUp)) as CardLevelUp;

                // The lookup uses the base card's rarity together with the max level reachable at
                // that awakening count.
                CardLevelUp.LevelUpInfo info = cardLevelUp.GetLevelUpInfoFromLevel(maxLv, _baseCard.mstCardInfo.baseData.rare);

                // LV_FULL is returned when the exp already selected has gone past the most exp allowed
                // at the level reachable with that awakening count and the base card's rarity; the
                // card that first goes past it is still taken, so the base can reach that level.
                if (info.exp < nextExp)
                {
                    return eLIST_ITEM.LV_FULL;
                }
            }


            //選択する場合.
            if (_selectedItems.Count < MaxSelectCount)
			{
				_selectedItems.Add(data);

				return eLIST_ITEM.ADD;
			}

			return eLIST_ITEM.NONE;
		}

		/// <summary>
		/// カード所持数の設定.
		/// </summary>
		/// <param name="count"> カード所持数.</param>
		public void SetCardCount(int count)
		{
			if (_countText != null)
			{
				// A negative count is shown as "--". For example, 12 cards with MaxCount 200 shows
				// "12/200", and -1 shows "--/200".
				string num = (count < 0) ? "--" : count.ToString();

				_countText.text = string.Format("{0}/{1}", num, MaxCount);
			}
		}

		/// <summary>
		/// リストの表示を更新する。外部リストの順番を変更した場合には必ずコールすること.
		/// </summary>
		private void UpdateSelectItemAll()
		{
			//選択中リストを更新する.
			UpdateSelectedListItem(ref _selectedItems);

			//外部リストをシャッフルした影響で枚数がおかしくなっているため補正をかける。
			_count = _listView.ViewItemCount;
			// This uses MaxCount as set by SetUI or by a caller; before either sets it, it is 0.
			SetCardCount(_count);
		}

		/// <summary>
		/// 選択済みカードリストの絞込み処理.
		/// </summary>
		private void FilterSelectItem(List<CardData> filterlist)
		{
			//絞込み結果をソートする.
			List<CardData> results = new List<CardData>();
			// Only selected cards that remain in the filter result are kept, and they take the
			// filter's order. For example, a selection [C, A] filtered to [A, B, C] becomes [A,
			// C], which changes their numbers.
			foreach (CardData card in filterlist)
			{
				CardData data = card;
				int index = _selectedItems.FindIndex(c => c.index == data.index);
				if (0 <= index)
				{
					results.Add(data);
				}
			}

			_selectedItems = results;
		}

		/// <summary>
		/// ダイアログの種類に応じたタイトルを設定する.
		/// </summary>
		private void SetDialogTitle()
		{
			if (null == _titleText)
			{
				return;
			}

            //ローカライズ.
			LocalizedTextMapper mapper = Singleton<LocalizeManager>.GetInstance().TextMapper;
			// No other dialog type changes the title, so the prefab's text stays as it is.
			switch (_dialogType)
			{
				case eDialogType.COMBINE_MATERIAL_SELECT:
					_titleText.text = mapper.GetText("1850.CombineMaterialSelect_DialogTitle");
					break;
				case eDialogType.EVOLUTION_MATERIAL_SELECT:
					_titleText.text = mapper.GetText("1850.EvolutionMaterialSelect_DialogTitle");
					break;
				case eDialogType.ORNAMENT_EDIT_SELECT:
					_titleText.text = mapper.GetText("1850.EditOrnamentSelect_DialogTitle");
					break;
				case eDialogType.ABILITY_EDIT_SELECT:
					_titleText.text = mapper.GetText("1850.EditAbilitySelect_DialogTitle");
					break;
			}
		}

		/// <summary>
		/// 絞込みボタン表示可否.
		/// </summary>
		/// <param name="visible">Visible.</param>
		public void SetVisibleRefineButton(bool visible)
		{
			//絞込みボタンの表示可否.
			if (_refineButtonTrn != null)
			{
				// The refine button is turned on in initializeObject, so calling this with false
				// is the only way it is hidden.
				_refineButtonTrn.gameObject.SetActive(visible);
			}
		}

		/// <summary>
		/// 絞込みボタン.
		/// </summary>
		private void OnRefineButton()
		{
			SoundPlayer.OK();
			if (null != _listView)
			{
				// FilterSelectItem is passed as the filter result handler so the selection follows
				// the narrowed list.
				_listView.ReqFilterPopUp(FilterSelectItem);
			}
		}

		/// <summary>
		/// ソートボタン.
		/// </summary>
		private void OnSortButton()
		{
			SoundPlayer.OK();
			if (null != _listView)
			{
				_listView.ReqSortPopUp();
			}
		}

		/// <summary>
		/// 表示をやり直したい場合のパブリックAPI.
		/// </summary>
		public void ResetAndStartDisplay()
		{
			// A dialog that has moved past Idle is set back to Idle so StartDisplay opens it
			// again, unless its open animation is already playing.
			if (Status.Idle < NowStatus && animationState != AnimationState.Open)
			{
				NowStatus = Status.Idle;
			}
			StartDisplay();
		}
	}
}
