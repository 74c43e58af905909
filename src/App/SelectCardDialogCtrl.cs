/*
 * Shows a popup list of cards in one of four selection modes and reports the picked card back
 * through dialog callbacks. A caller creates it with GetInstance, then passes the mode, the card
 * list and the equipped card indexes to SetData, and may set a list type before display starts.
 * The open animation sets the title and, once it has finished, builds or refreshes the card list.
 * Each row is drawn by SetCardItem according to the mode and the equipped index list. Tapping an
 * allowed row fires the Action callback and closes the dialog, while a long press fires LongPress
 * and leaves it open; closing either destroys the object or only hides it so ResetAndStartDisplay
 * can reopen the same instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Zenlavan;
using App.UserData;

namespace App
{
	// ========================================

	/// <summary>
	/// カード選択
	/// </summary>
	public class SelectCardDialogCtrl : DialogBase
	{
		/// <summary>
		/// ダイアログタイプ
		/// </summary>
		public enum eDialogType
		{
			SUPPORT_SELECT = 0,			//!< サポート選択
			COMBINE_BASE_SELECT = 1,	//!< 合成ベース選択
			EVOLUTION_BASE_SELECT = 2,	//!< 進化ベース選択
			SUPPORT_SELECT_FREE = 3,	//!< サポート選択(絞込み時にサポート以外も表示)
		};

		/// <summary>
		/// Indexes of cards shown as equipped; SetData replaces null with an empty list, so after
		/// SetData this is never null.
		/// </summary>
		[System.NonSerialized]
		List<int> _equipIndexList;

		public string freeTag;
		/// <summary>
		/// When false, a tap on a row whose status is NOW_EQUIP is ignored by the click handler in
		/// SetUI.
		/// </summary>
		bool _canSelectEquip;

		/// <summary>アニメーター.</summary>
		protected Animator _animator = null;
		/// <summary>ボタン.</summary>
		protected Button _button = null;
		/// <summary>カードリストビュー.</summary>
		protected UICardListView _listView = null;
		/// <summary>スクロールビュー.</summary>
		protected GameObject _scrollView = null;
		/// <summary>ScrollRect.</summary>
		protected ScrollRect _scrollRect = null;
		/// <summary>所持数.</summary>
		protected Text Text_Num = null;
		/// <summary>タイトルテキスト</summary>
		protected Text Text_Title = null;

		/// <summary>　所持カードリスト．</summary>
		protected List<WebAPI.CardData> _cardList = null;
		/// <summary>精錬ボタン</summary>
		protected GameObject _refineButton = null;

		/// <summary>リストタイプ.</summary>
		protected MenuDefine.eCardListType m_ListType = MenuDefine.eCardListType.NONE;

		/// <summary>表示に使う prefab.</summary>
		public GameObject listItemPref = null;

		/// <summary>クローズ時に破棄するかどうか.</summary>
		public bool needRemoveItem = false;

		/// <summary>クローズ時にオブジェクトを破棄する場合.</summary>
		public bool endWithDestroy = true;

		/// <summary>ダイアログタイプ.</summary>
		eDialogType _dialogType = eDialogType.SUPPORT_SELECT;

		//////////////////////

		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="bundle">ダイアログ読み込んでるバンドル</param>
		/// <param name="dlgName">アセット名</param>
		/// <param name="listItem">リストアイテム</param>
		/// <param name="isEndWithDestoy">消滅時オブジェクト破棄</param>
		/// <param name="needRemoveItem">不要なアイテムの削除</param>
		public static SelectCardDialogCtrl GetInstance(AssetBundleHandleBase bundle, string dlgName, GameObject listItem, bool isEndWithDestoy = true, bool needRemoveItem = true)
		{
			// The asset name is fixed, so dlgName only becomes the object's name and does not
			// choose the prefab.
			AssetBundleAssetObject assetObject = bundle.LoadAsset<GameObject>("UI_Canvas_Card_Select_PopUP");
			GameObject dialogObj = assetObject.Asset as GameObject;

			// The dialog is parented to the parent of the "UIRootMain" root content, not to that
			// root itself.
			SelectCardDialogCtrl ctrl = UIManager.GetInstance().CreateDialog<SelectCardDialogCtrl>(dialogObj, UIManager.GetInstance().GetRootContent("UIRootMain").parent);
			ctrl.name = dlgName;
			// These values are read later, when the open animation calls SetUI, so they take
			// effect for the first display.
			ctrl.listItemPref = listItem;
			ctrl.endWithDestroy = isEndWithDestoy;
			ctrl.needRemoveItem = needRemoveItem;
			return ctrl;
		}

		/// <summary>
		/// ゲームオブジェクト初期化.
		/// </summary>
		protected override void initializeObject ()
		{
			base.initializeObject ();

			// Builds a bit mask with one bit per callback type, setting only the bits for
			// LongPress and Action.
			callbackFilterFlag = (1 << (int)DialogBase.CallbackType.LongPress) | (1 << (int)DialogBase.CallbackType.Action);

			// These child paths must match the hierarchy of the popup prefab loaded in
			// GetInstance.
			_animator = this.FindChildGameObject ("UI_Layout_Card_Select_PopUP").GetComponent<Animator> ();
			_scrollView = FindChildGameObject ("UI_Layout_Card_Select_PopUP/Content/Point/Scroll/Scroll View");
			_scrollRect = FindChild ("UI_Layout_Card_Select_PopUP/Content/Point/Scroll/Scroll View").GetComponent<ScrollRect> ();
			Text_Num = FindChildGameObject ("UI_Layout_Card_Select_PopUP/Content/Point/Scroll/Text_Num").GetComponent<Text>();

			_button = this.FindChildGameObject ("UI_Layout_Card_Select_PopUP/Content/Btn_Set/Btn_One/UI_Parts_Btn_NO_Child").GetComponentInChildren<Button> ();
			// The back button closes the dialog through Cancel, without any Action callback.
			_button.onClick.AddListener (() =>
			{
				Cancel();
			});

			LocalizedTextMapper tm = LocalizeManager.GetInstance ().TextMapper;
			FindChild ("UI_Layout_Card_Select_PopUP/Content/Point/Title/Btn_Refine").GetComponentInChildren<Text> ().text = tm.GetText( "4000.Card_Refine" );
			FindChild ("UI_Layout_Card_Select_PopUP/Content/Point/Title/Btn_Sort").GetComponentInChildren<Text> ().text = tm.GetText( "4000.Card_Sort" );
			FindChild ("UI_Layout_Card_Select_PopUP/Content/Btn_Set/Btn_One/UI_Parts_Btn_NO_Child").GetComponentInChildren<Text> ().text = tm.GetText( "4000.Card_Back" );

			Text_Title = FindChild ("UI_Layout_Card_Select_PopUP/Content/Point/Title/Text_Title").GetComponent<Text> ();

			// The refine button is kept in a field so SetDialogTitle can show or hide it per
			// dialog type.
			var btn = FindChild( "UI_Layout_Card_Select_PopUP/Content/Point/Title/Btn_Refine" ).gameObject.GetComponent<Button> ();
			btn.onClick.AddListener (OnRefineButton);
			this._refineButton = btn.gameObject;

			btn = FindChild( "UI_Layout_Card_Select_PopUP/Content/Point/Title/Btn_Sort" ).gameObject.GetComponent<Button> ();
			btn.onClick.AddListener (OnSortButton);
		}

		/// <summary>アニメーション開始.</summary>
		/// <param name="duration">時間</param>
		protected override IEnumerator startDisplayAnimation (float duration)
		{
			// The title and the refine button's visibility are set before the animation, so they
			// are already right while the popup opens.
			this.SetDialogTitle();

			// Clearing the trigger first drops any "Open" left pending from an earlier display
			// before it is set again.
			_animator.ResetTrigger ("Open");
			_animator.SetTrigger ("Open");
			_animator.SetTrigger ("Btn_One");

			// One frame is skipped so the animator has taken the trigger before the state's
			// progress is read.
			yield return null;
			// A normalizedTime of 1.0 means the current state has played once through.
			while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
			{
				yield return null;
			}

			// UI 設定
			this.SetUI (ref _cardList, listItemPref);

			yield return new EndEnumerator(null);
		}

		/// <summary>表示終了の処理.</summary>
		/// <param name="duration">時間</param>
		/// <param name="endWithDestroy">終了時にオブジェクトを破棄するかどうか</param>
		protected override IEnumerator endDisplayProc (float duration, bool endWithDestroy)
		{
			// 表示終了アニメーション.
			var proc = endDisplayAnimation (duration).AsEnhanced();
			// Steps the close animation one frame at a time until it finishes.
			while (proc.MoveNext())
			{
				yield return null;
			}

			animationState = AnimationState.Stop;

			// Closed is raised before the object is destroyed or hidden, so listeners still see
			// it.
			InvokeCallback (DialogBase.CallbackType.Closed);

			// This parameter hides the field of the same name; Finish passes the field's value.
			if ( endWithDestroy ) {
				NowStatus = Status.Destroyed;
				GameObject.Destroy (this.gameObject);
			} else {
				NowStatus = Status.Finished;
				// A hidden dialog keeps its list view, and SetUI refreshes that list on the next
				// display.
				this.gameObject.SetActive (false);
			}

			yield return new EndEnumerator(proc.Current);
		}

		/// <summary>表示終了時のアニメーション.</summary>
		/// <param name="duration">時間</param>
		protected override IEnumerator endDisplayAnimation (float duration)
		{
			// The state hash from before "Close" lets the first loop detect when the animator has
			// moved on.
			int openStateHash = _animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			_animator.SetTrigger ("Close");

			// The state read stays the one before "Close" until its transition is over, so the
			// wait first lets it change.
			yield return null;
			while (_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == openStateHash)
			{
				yield return null;
			}
			// After the switch, this waits for the closing state to play once through.
			while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
			{
				yield return null;
			}

			yield return new EndEnumerator(null);
		}

		/// <summary>表示終了処理.</summary>
		public override void Finish ()
		{
			// Status is compared by enum order, so only states up to Opening start closing; a
			// second Finish after the status becomes Finished does nothing.
			if (this.NowStatus <= Status.Opening) {
				this.NowStatus = Status.Finished;
				this.animationState = AnimationState.Close;
				// The close coroutine goes into the shared coroutine field, with the field
				// endWithDestroy choosing destroy or hide.
				this.coroutine = endDisplayProc (this.AnimationDuration, endWithDestroy).AsEnhanced();
			}
		}

		//////////////////////

		/// <summary>
		/// UI 設定
		/// </summary>
		bool SetUI (ref List<WebAPI.CardData> cardDataList, GameObject listItem)
		{
			//初期化済みならリストのみ更新して終了
			if (_listView != null)
			{
				// Reuse path on a later display: the existing view gets the current card list and
				// is sorted again.
				_listView.SetCardList(ref cardDataList, listItem, needRemoveItem);
				_listView.ReqSort();

				// リストの内容が空の場合は縦スクロール出来ないように.
				_scrollRect.movementType = _scrollRect.content.sizeDelta.y == 0f ? ScrollRect.MovementType.Clamped : ScrollRect.MovementType.Elastic;

				// False tells the caller the view already existed; true means it was created here.
				return false;
			}

			//余白
			float itemMargin = 0.5f;

			//リストView初期化
			_listView = FreeUtil.InitListViewEX<UICardListView>
				(
					ListViewBase.Direction.Vertical,
					_scrollView.GetComponent<RectTransform>(),
					name + ".CardListView",
					listItem, typeof(UICardListItem),
					7, 35,
					itemMargin
				);

			// The list type is applied before the cards, so a type stored by SetListType before
			// the view existed still takes effect.
			_listView.SetListType( m_ListType );
			_listView.SetCardList( ref cardDataList, listItem, needRemoveItem );

			//リストアイテム更新用
			_listView.SetUpdateItemCallback ((GameObject target, object[] cbParams) =>
			{
				// The update callback does nothing.
				return null;
			});

			//リストアイテム表示内容変更用
			_listView.SetItemDataChangedCallback ((GameObject target, object[] cbParams) =>
			{
				// cbParams holds the list item at 0 and its data at 1; if either cast fails the
				// row is left as it is.
				UICardListItem item = cbParams[0] as UICardListItem;
				ListItemData data = cbParams[1] as ListItemData;
				if (null == item || data == null)
				{
					return null;
				}
				UIButtonCtrl btnCtrl = listItem.gameObject.GetComponent<UIButtonCtrl> ();
				if ( btnCtrl != null)
				{
					btnCtrl.Reset ();
				}
				// The row is redrawn for the current dialog type.
				this.SetCardItem (item);
				return null;
			});

			//イニシャライズ処理
			_listView.SetInitializeItemCallback ((GameObject target, object[] cbParams) =>
			{
				UICardListItem item = cbParams[0] as UICardListItem;
				// Each row gets its own UIButtonCtrl once, when the view initializes it.
				var btn = item.gameObject.AddComponent<UIButtonCtrl>();
				btn.mScrollRectEx = _scrollRect.GetComponent<ScrollRectEx>();
				btn.onClick.AddListener(() =>
				{
					// The card is read when the row is tapped, so the card bound to the row at
					// that moment is the one reported.
					WebAPI.CardData cardData = (btn.GetComponent<UICardListItem>().ItemData as ListItemData).ItemData as WebAPI.CardData;
					if(item.ui.needShowStatusType == UIPartsCardChild.StatusType.NOW_EQUIP && !_canSelectEquip) return;

					//合成ベースで最大LvはSelect出来ない。
					if( _dialogType == eDialogType.COMBINE_BASE_SELECT && cardData.mstCardInfo != null && cardData.level >= cardData.mstCardInfo.baseData.maxLevel ) {
						return;
					}

					// The Action callback gets the card before Finish starts closing the dialog.
					InvokeCallback(DialogBase.CallbackType.Action, cardData);
					Finish();
				});
				btn.onLongPress.AddListener(() =>
				{
					if(btn.name == "0") return; //外す対応(0スタートな事からきてるだけ, 0は外すボタン)
					// A long press reports the card through LongPress and leaves the dialog open.
					InvokeCallback(DialogBase.CallbackType.LongPress, (btn.GetComponent<UICardListItem>().ItemData as ListItemData).ItemData as WebAPI.CardData);
				});
				return null;
			});

			// ソート順取得用コールバック.
			_listView.SetCallBackGetPriorityEquipList (GetPriorityEquipList);

			//ソート＆フィルター終了時に呼ばれるコールバック
			_listView.SetSortOrFilterFinishCallback (UpdateItemCount);

			//表示更新
			_listView.ReqSort ();

			// リストの内容が空の場合は縦スクロール出来ないように.
			_scrollRect.movementType = _scrollRect.content.sizeDelta.y == 0f ? ScrollRect.MovementType.Clamped : ScrollRect.MovementType.Elastic;

			return true;
		}

		private readonly Dictionary<string, string> _updateDict = new Dictionary<string, string>();

		/// <summary>
		/// Draws one row: guards against missing data, handles the "0" row, then picks the layout
		/// by dialog type.
		/// </summary>
		private void SetCardItem(UICardListItem item)
		{
			if (item == null || item.ItemData == null)
			{
				return;
			}

			// The row named "0" is the remove entry, the same one the long-press handler skips, so
			// it gets no card status.
			if (item.name == "0")
			{
				item.ui.SetDetail(true);
			}
			else
			{
				switch (_dialogType)
				{
				case eDialogType.SUPPORT_SELECT:
				// The free support mode uses the same row layout as plain support selection.
				case eDialogType.SUPPORT_SELECT_FREE:
					SetCardItemForSupportSelect (item);
					break;
				case eDialogType.COMBINE_BASE_SELECT:
					SetCardItemForCombineBaseSelect (item);
					break;
				case eDialogType.EVOLUTION_BASE_SELECT:
					SetCardItemForEvolutionBaseSelect (item);
					break;
				}
			}
		}

		/// <summary>
		/// Support layout: equipped cards are shown and disabled, while locked and normal cards
		/// stay tappable.
		/// </summary>
		void SetCardItemForSupportSelect(UICardListItem item)
		{
			WebAPI.CardData data = (item.ItemData as ListItemData).ItemData as WebAPI.CardData;

			if (IsEquipCard(data) != 0)
			{
				item.ui.SetStatus(UIPartsCardChild.StatusType.NOW_EQUIP);
				if (item.ui.button.interactable)
				{
					item.ui.button.interactable = false;
				}
			}
			else if (data.locked == 1)
			{
				item.ui.SetStatus(UIPartsCardChild.StatusType.NOW_LOCK);

				if ( !item.ui.button.interactable )
				{
					item.ui.button.interactable = true;
				}
			}
			else
			{
				item.ui.SetStatus(UIPartsCardChild.StatusType.NON);

				if ( !item.ui.button.interactable )
				{
					item.ui.button.interactable = true;
				}
			}
			// The card details are set after the status in every branch.
			item.ui.SetDetail(data);
		}

		/// <summary>
		/// Combine-base layout: the status shows equip or lock, but whether the row can be tapped
		/// depends only on level against maxLevel.
		/// </summary>
		void SetCardItemForCombineBaseSelect(UICardListItem item)
		{
			WebAPI.CardData data = (item.ItemData as ListItemData).ItemData as WebAPI.CardData;

			if (IsEquipCard(data) != 0)
			{
				item.ui.SetStatus(UIPartsCardChild.StatusType.NOW_EQUIP);
			}
			else if (data.locked == 1)
			{
				item.ui.SetStatus(UIPartsCardChild.StatusType.NOW_LOCK);
			}
			else
			{
				item.ui.SetStatus(UIPartsCardChild.StatusType.NON);
			}
			if (data.mstCardInfo != null) {
				if (data.level >= data.mstCardInfo.baseData.maxLevel) {
					if (item.ui.button.interactable) {
						item.ui.button.interactable = false;
					}
				} else if (!item.ui.button.interactable) {
					item.ui.button.interactable = true;
				}
			} else {
				// Without master data there is no max level to compare against, so the row is
				// disabled.
				item.ui.button.interactable = false;
			}

			item.ui.SetDetail(data);
		}

		/// <summary>
		/// Evolution-base layout sets only the status and details, and leaves the button's
		/// interactable state as it was.
		/// </summary>
		void SetCardItemForEvolutionBaseSelect(UICardListItem item)
		{
			WebAPI.CardData data = (item.ItemData as ListItemData).ItemData as WebAPI.CardData;

			if (IsEquipCard(data) != 0)
			{
				item.ui.SetStatus(UIPartsCardChild.StatusType.NOW_EQUIP);
			}
			else if (data.locked == 1)
			{
				item.ui.SetStatus(UIPartsCardChild.StatusType.NOW_LOCK);
			}
			else
			{
				item.ui.SetStatus(UIPartsCardChild.StatusType.NON);
			}
			item.ui.SetDetail(data);
		}

		/// <summary>
		/// 指定のカードのロック状態をセット
		/// </summary>
		/// <param name="id">カードID</param>
		/// <param name="locked">ロック状態</param>
		public void SetLockCardData( int id, bool locked ) {

			// Before the first display builds the view there are no rows, so the call does
			// nothing.
			if( this._listView == null ) {
				return;
			}

			// The id is matched against each row's card index field.
			int cardIndex = id;

			ListItemBase[] items = this._listView.GetItemAll();
			if( items == null || items.Length == 0) {
				return;
			}

			foreach (var eachItem in items) {

				if (eachItem == null) {
					continue;
				}
				UICardListItem item = eachItem as UICardListItem;
				if (item == null) {
					continue;
				}
				if (item.ui == null || item.ui.cardData == null) {
					continue;
				}

				int currentCardIndex = item.ui.cardData.index;
				// Only the first row with a matching index is updated and redrawn; the loop stops
				// there.
				if (currentCardIndex == cardIndex) {
					// The lock flag is stored as 1 for locked and 0 for unlocked, the values the
					// row layouts compare against.
					item.ui.cardData.locked = locked ? 1 : 0;
					SetCardItem(item);
					break;
				}
			}
		}

		/// <summary>
		/// 精錬画面用に画面によって初期フィルタを設定
		/// </summary>
		public void SetListType(MenuDefine.eCardListType listType)
		{
			// Kept for SetUI when the view does not exist yet; otherwise it is also passed to the
			// view right away.
			m_ListType = listType;
			if ( this._listView != null )
			{
				this._listView.SetListType (listType);
			}
		}

		/// <summary>
		/// Must run before display starts, because the open animation reads the mode and the cards
		/// set here.
		/// </summary>
		public void SetData(eDialogType type, ref List<WebAPI.CardData> cardList, List<int> equipIndexList = null, bool canSelectEquip = false)
		{
			_dialogType = type;
			_canSelectEquip = canSelectEquip;
			_equipIndexList = equipIndexList == null ? new List<int>() : equipIndexList;
			// The list reference is kept and later passed by ref to the list view's SetCardList.
			_cardList = cardList;
		}

		int IsEquipCard(WebAPI.CardData cardData)
		{
			// Find returns the first matching value, or 0 when none matches, so callers treat any
			// non-zero result as equipped.
			return _equipIndexList.Find(x => x == cardData.index);
		}

		private List<int> GetPriorityEquipList()
		{
			// Returns the same list instance, not a copy.
			return _equipIndexList;
		}

		/// <summary>
		/// ダイアログのタイトルをセット
		/// </summary>
		void SetDialogTitle()
		{
			if (Text_Title == null) {
				return;
			}

			//精錬ボタンの初期化
			bool needRefineButton = _dialogType == eDialogType.SUPPORT_SELECT_FREE || _dialogType == eDialogType.COMBINE_BASE_SELECT || _dialogType == eDialogType.EVOLUTION_BASE_SELECT;
			// Relies on initializeObject having found the refine button.
			_refineButton.SetActive( needRefineButton );

			LocalizedTextMapper tm = LocalizeManager.GetInstance ().TextMapper;
			switch (_dialogType)
			{
			case eDialogType.SUPPORT_SELECT:
			case eDialogType.SUPPORT_SELECT_FREE:
				Text_Title.text = tm.GetText( "1850.SupportSelect_DialogTitle" );
				break;
			case eDialogType.COMBINE_BASE_SELECT:
				Text_Title.text = tm.GetText( "1850.CombineBaseSelect_DialogTitle" );
				break;
			case eDialogType.EVOLUTION_BASE_SELECT:
				Text_Title.text = tm.GetText( "1850.EvolutionBaseSelect_DialogTitle" );
				break;
			}
		}

		/// <summary>
		/// カードアイテム数更新
		/// </summary>
		void UpdateItemCount () {
			// Shows the rows left after sort and filter against the player's card limit, for
			// example "45/200".
			GetUserData playerData = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData;
			int itemCount = this._listView.ViewItemCount;
			Text_Num.text = string.Format( "{0}/{1}", itemCount, playerData.maxCard );
		}

		/// <summary>
		/// 絞込みボタンを押した時の処理
		/// </summary>
		void OnRefineButton() {
			// The OK sound plays even if the list view has not been built yet.
			SoundPlayer.OK();

			if( this._listView != null ) {
				this._listView.ReqFilterPopUp();
			}
		}

		/// <summary>
		/// ソートボタンを押した時の処理
		/// </summary>
		void OnSortButton() {
			SoundPlayer.OK();

			if( this._listView != null ) {
				this._listView.ReqSortPopUp();
			}
		}

		/// <summary>
		/// ダイアログのステータスをリセットして開く処理をする
		/// </summary>
		public void ResetAndStartDisplay()
		{
			// A dialog past Idle that is not in its open animation, such as one hidden with status
			// Finished, is set back to Idle before StartDisplay runs.
			if (Status.Idle < NowStatus && animationState != AnimationState.Open)
			{
				NowStatus = Status.Idle;
			}
			StartDisplay();
		}
	}
}
