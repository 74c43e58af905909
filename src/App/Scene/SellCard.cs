/*
 * Runs a card-selling screen: on start it fades to black, reloads user data, loads the list-item
 * and canvas prefabs, builds the list and side panel, then fades back in, running the sell
 * tutorial first if it has not been saved as seen. Tapping a list card toggles it in an ordered
 * selection of at most ten, and each change recomputes the shown sale money, rarity points, counts
 * and button states through UpdateSelectedAll. The sell button opens a confirmation dialog whose
 * callback sends the selected card indexes to the sell API. On success the owned cards and player
 * data are reloaded, the selection is cleared and the list is rebuilt.
 */
namespace App.Scene {
	using System;
	using System.Collections.Generic;
	using Zenlavan;
	using App.UserData;

	using UnityEngine;
	using UnityEngine.UI;

	using App.WebAPI;



	[System.Serializable]
	public class SellCard : SceneBase {

		//-----------------------------------------------------------------------------------
		public enum eLIST_ITEM{
			NONE,
			REMOVE,
			ADD,
			LOCKED,
			EQUIPED
		};

		//-----------------------------------------------------------------------------------
		public static readonly int INVALID_PARAM = -1;
		/// <summary>
		/// Upper bound on _selectedItems; SelectedItem refuses further additions once the count
		/// reaches this.
		/// </summary>
		public static readonly int MAX_SELL_CARD  = 10;
		public static readonly int TEST_CARD_ID	= 1;
		/// <summary>
		/// Format for list item names built from a card id, e.g. id 5 gives "item_5", used by
		/// RemoveSellCards to address list entries.
		/// </summary>
		public static readonly string LIST_ITEM_NAME  = "item_{0}";

		//-----------------------------------------------------------------------------------
		private static SellCard _instance;
		/// <summary>
		/// All owned cards, passed by ref to the list view; it is reassigned after a sale, so
		/// SetCardList is called again to pick up the new list.
		/// </summary>
		private List<CardData> _cardDataList = new List<CardData>();
		private List<int> _selectedIndexList = new List<int>();

		/// <summary>
		/// Indexes of equipped cards, read once when the canvas loads and before SetUI, because
		/// SetCardItem and SelectedItem consult it.
		/// </summary>
		private List<int> _equipIndexList;

		private AssetBundleHandleBase _dialogBundle;
		private GameObject _top;
		private Canvas _topCanvas;
		
		private GameObject _UILayoutEvolution;
		private GameObject _cardListItem;
		private UICardListView _listView;
		private GameObject _scrollView;
		
		private Button _sellButton;
		private Button _removeAllButton;
		
		private Text _ownedCardText;
		private Text _maxOwnedCardText;

		private Text _titleText;

		private Text _necessaryMoneyText;
		private Text _possessionMoneyText;
		private Text _possessionRarityPointText;
		private Text _getRarityPointText;
		
		private Text _selectedCardText;
		private Text _maxSelectText;
		
		/// <summary>
		/// Ordered sale selection; a card's position plus one is the number shown on its list item,
		/// so removal renumbers every card after it.
		/// </summary>
		private List<CardData> _selectedItems = new List<CardData>();

		private UserData.GetUserData _userData;
		private WebAPI.API_SellCardData.SellInfo _sellInfo;

		/// <summary>
		/// True when the sell tutorial has no save record yet; it decides whether the tutorial
		/// dialog is loaded and started.
		/// </summary>
		private bool IsTutorial;
		private Home mHome;

		private static readonly string DIALOG_BUNDLE_NAME = "ui/menu/doujou.assetbundle";
		private static readonly string DOJO_BUNDLE_NAME = "ui/menu/doujou.assetbundle";


		
		public static SellCard GetInstance()
		{
			return _instance;
		}

		protected override void StartScene () 
		{
			name = "SellCard";
			_instance = this;
			// Home supplies the menu title, which is set in SetUI and cleared again in
			// DestroyScene.
			mHome = SceneManager.Instance.RootScene.GetSubScene<Home>();
			if (!SingletonGO<TutorialManager>.Instance.CheckTutorialSaveData(TutorialManager.TUTORIAL_TYPE.DOJO_SELL))
			{
				IsTutorial = true;
			}

			// Steps run one after another, so each later step can rely on the fields filled by the
			// earlier ones; SetUI needs _cardListItem and _userData to be set before it runs.
			CoroutineManager.BeginSerializer()
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
				.Add(SingletonGO<UserDataManager>.Instance.GetDataSerializer())
				
				.Add(() =>
				{
					_cardDataList = CardParamUtil.GetCardListAll();
					_userData = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData;
					return null;
				})
				
				.Add(ResourceLoader.LoadAssetBundlePPF(DIALOG_BUNDLE_NAME), handle =>
				{
					_dialogBundle = handle as AssetBundleHandleBase;
					return null;
				})

				.Add(ResourceLoader.LoadPrefab(DOJO_BUNDLE_NAME, "UI_Parts_Card_Child"), obj =>
				{
					AssetBundleAssetObject abao = obj as AssetBundleAssetObject;
					if (null != abao)
					{
						_cardListItem    = abao.Asset as GameObject;
					}
					return null;
				})
				
				.Add( ResourceLoader.LoadPrefab(DOJO_BUNDLE_NAME, "UI_Canvas_CardSell", 	SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent, true), obj =>
				{
					_top = obj as GameObject;
					_topCanvas = _top.GetComponent<Canvas>();
					_UILayoutEvolution = _top.transform.FindChild("UI_Layout_CardSell").gameObject;

					_equipIndexList = CardParamUtil.GetEquipedIndexList();

					SetUI();
					return null;
				})

				.Add(CoroutineManager.If(() => IsTutorial, SingletonGO<TutorialManager>.Instance.LoadDialog(TutorialManager.TUTORIAL_TYPE.DOJO_SELL), null))

				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false), dummy =>
				{
					if (IsTutorial)
					{
						SingletonGO<TutorialManager>.Instance.StartDialog();
						SingletonGO<TutorialManager>.Instance.ApplyTutorialSave(TutorialManager.TUTORIAL_TYPE.DOJO_SELL);
					}
					return null;
				})
				.AsStart();
		}
		

		private void SetUI ()
		{
			mHome.SetMenuTitle(this);

			
			GameObject layout = _UILayoutEvolution.transform.FindChild("Left_Window" ).gameObject;
			
			GameObject buttonRefine = layout.transform.FindChild("Btn_Refine").gameObject;
			SingletonGO<UIManager>.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, buttonRefine, OnRefineButtonClick);

			GameObject buttonSort = layout.transform.FindChild("Btn_Sort").gameObject;
			SingletonGO<UIManager>.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, buttonSort, OnSortButtonClick);
			
			_titleText = layout.transform.FindChild("Point_Left/Text_Title").GetComponent<Text>();
			
			_ownedCardText 		= layout.transform.FindChild("Point_Left/Text_Count").GetComponent<Text>();
			_maxOwnedCardText 	= layout.transform.FindChild("Point_Left/Text_Number").GetComponent<Text>();
		 
			// The owned count starts at 0 and is replaced by UpdateItemCount once the list reports
			// how many items it shows.
			SetOwnedCardCount( 0, _userData.maxCard );
			
			_scrollView = layout.transform.FindChild("Scroll/Scroll View").gameObject;

			float cardScaleCoeff = 0.5f;
			// The list is built inside the scroll view using the loaded card prefab;
			// UICardListItem is the component type that the item callbacks later cast to.
			_listView = FreeUtil.InitListViewEX<UICardListView>(
					        		ListViewBase.Direction.Vertical, 
					    			_scrollView.GetComponent<RectTransform>(), 
					        		"OwnedCardListView",
					        		_cardListItem, 
					        		typeof(UICardListItem), 
					        		6, 
					        		30,
					        		cardScaleCoeff
					        	  );

			_listView.SetInitializeItemCallback (InitializeItemCallback);
			_listView.SetItemDataChangedCallback(ItemDataChangedCallback);
			_listView.SetCardList(ref _cardDataList, _cardListItem, false);
			
			// Registered before the first ReqSort so that when sorting or filtering finishes, the
			// counts and totals can be recomputed against the visible list.
			_listView.SetSortOrFilterFinishCallback(UpdateSelectedAll);
			_listView.ReqSort();

			
			GameObject right = _UILayoutEvolution.transform.FindChild("Right_Window").gameObject;
			
			GameObject buttonCancel = right.transform.FindChild("Sell/Choice/UI_Btn_Cancellation").gameObject;
			SingletonGO<UIManager>.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, buttonCancel, OnCancelAllButtonClick);
			_removeAllButton = buttonCancel.GetComponent<Button>();

			GameObject buttonStart = right.transform.FindChild("Sell/UI_Btn_OK").gameObject;
			SingletonGO<UIManager>.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, buttonStart, OnSellStartButtonClick);
			_sellButton = buttonStart.GetComponent<Button>();

			_selectedCardText 	= right.transform.FindChild("Sell/Choice/Point_Choice/Text_Count").GetComponent<Text>();
			_maxSelectText 		= right.transform.FindChild("Sell/Choice/Point_Choice/Text_Number").GetComponent<Text>();
			
			_necessaryMoneyText = right.transform.FindChild("Sell/Stone/Point_Stone/Text_Necessary_Num").GetComponent<Text>();
			_possessionMoneyText= right.transform.FindChild("Sell/Stone/Point_Stone/Text_Possession_Num").GetComponent<Text>();

			_getRarityPointText = right.transform.FindChild("Sell/Score/Point_Score/Text_Acquisition_Num").GetComponent<Text>();
			_possessionRarityPointText = right.transform.FindChild("Sell/Score/Point_Score/Text_Possession_Num").GetComponent<Text>();

			
			LocalizedTextMapper tm = Singleton<LocalizeManager>.GetInstance().TextMapper;
			
			Text necessary = right.transform.FindChild("Sell/Stone/Point_Stone/Text_Necessary").GetComponent<Text>();
			// Each label is localized only if the Text component was found, so a missing label
			// leaves the others working.
			if (null != necessary)
			{
				necessary.text = tm.GetText("1850.Get_Money");
			}
			
			Text possession = right.transform.FindChild("Sell/Stone/Point_Stone/Text_Possession").GetComponent<Text>();
			if (null != possession)
			{
				possession.text = tm.GetText("1850.Have_Money");
			}

			Text acquisition = right.transform.FindChild("Sell/Score/Point_Score/Text_Acquisition").GetComponent<Text>();
			if (null != acquisition)
			{
				acquisition.text = tm.GetText("1850.Get_RarityPoint");
			}

			Text ownedRarity = right.transform.FindChild("Sell/Score/Point_Score/Text_Possession").GetComponent<Text>();
			if (null != ownedRarity)
			{
				ownedRarity.text = tm.GetText("1850.Have_RarityPoint");
			}

			
			// Initial panel state: nothing selected, zero sale totals, the player's current money
			// and rarity points, and both buttons disabled until a card is picked.
			SetSelectedCount	( 0 );
			SetMaxSelect		( MAX_SELL_CARD );
			SetNecessaryStone	( 0 );
			SetPossessionStone	( _userData.money );
			SetGetRarityPoint	( 0 );
			SetPossessionRarityPoint( _userData.rrkPoint );
			SetStartButtonState	( false );
			SetRemoveAllButtonState( false );
		}

		///////////////////////////////////////////////////////////////////////////////////////////
		public void SetOwnedCardCount( int num, int max )
		{
			if (null != _ownedCardText)
			{
				// A negative value shows "--" instead of a number; the max is shown with a leading
				// "/", e.g. max 300 shows "/300".
				_ownedCardText.text = ( 0 > num ) ? "--" : num.ToString();
			}

			if (null != _maxOwnedCardText)
			{
				string maxstr = "/" + (( 0 > max ) ? "--" : max.ToString());
				_maxOwnedCardText.text = maxstr;
			}
		}

		public void SetSelectedCount( int num )
		{
			if (null != _selectedCardText)
			{
				_selectedCardText.text = ( 0 > num ) ? "--" : num.ToString();
			}
		}
		
		public void SetMaxSelect( int num )
		{
			if (null != _maxSelectText)
			{
				string maxstr = "/" + (( 0 > num ) ? "--" : num.ToString());
				_maxSelectText.text = maxstr;
			}
		}

		public void SetNecessaryStone( int num )
		{
			if (null != _necessaryMoneyText)
			{
				// The money fields use eight dashes and the rarity fields three dashes for
				// negative input; zero is shown as "0".
				_necessaryMoneyText.text = ( 0 > num ) ? "--------" : num.ToString();
			}
		}
		
		public void SetPossessionStone( int num )
		{
			if (null != _possessionMoneyText)
			{
				_possessionMoneyText.text = ( 0 > num ) ? "--------" : num.ToString();
			}
		}

		public void SetGetRarityPoint( int num )
		{
			if (null != _getRarityPointText)
			{
				_getRarityPointText.text = ( 0 > num ) ? "---" : num.ToString();
			}
		}
		
		public void SetPossessionRarityPoint( int num )
		{
			if (null != _possessionRarityPointText)
			{
				_possessionRarityPointText.text = ( 0 > num ) ? "---" : num.ToString();
			}
		}

		///////////////////////////////////////////////////////////////////////////////////////////
		private void OpenRefineDialog()
		{
			if (null != _listView)
			{
				// FilterSelectItem is passed as the filter callback so the selection can be cut
				// down to cards that remain after filtering.
				_listView.ReqFilterPopUp(FilterSelectItem);
			}
		}
		
		private void OpenSortDialog()
		{
			if (null != _listView)
			{
				_listView.ReqSortPopUp();
			}
		}
		
		private void OpenConfirmSellCardDialog()
		{	
			
			// The dialog receives the selection by ref, and its callback sends the sale request
			// without looking at the callback arguments.
			SellConfirmDialogCtrl sellConfirmDialog = SellConfirmDialogCtrl.GetInstance(_dialogBundle, _cardListItem);
			sellConfirmDialog.SetData(ref _selectedItems );
			sellConfirmDialog.SetCallback((dialogTarget, dialogType, dialogCbParams) => {
				CallSellAPI();
				return null;
			} );
			sellConfirmDialog.StartDisplay();
		}
		
		/// <summary>
		/// Builds the index list sent to the sell API from the selection, in selection order,
		/// skipping null entries; an empty selection gives an empty list.
		/// </summary>
		private List<int> GetSelectedIndexList()
		{
			List<int> selectedIndexes = new List<int>(0);
			foreach (CardData cd in _selectedItems)
			{
				if (null != cd)	selectedIndexes.Add( cd.index );
			}

			return selectedIndexes;
		}
		
		/// <summary>
		/// Toggles a card in the selection and reports the result; locked is checked before
		/// equipped, and both are refused without changing the selection. A new card is added only
		/// while fewer than MAX_SELL_CARD are selected, otherwise NONE is returned and nothing
		/// changes, e.g. an eleventh tap does nothing.
		/// </summary>
		private eLIST_ITEM SelectedItem( CardData data )
		{
			if (null == data)					return eLIST_ITEM.NONE;
			if (1 == data.locked)				return eLIST_ITEM.LOCKED;
			if (0 < IsEquipCard( data ) )	return eLIST_ITEM.EQUIPED;

			CardData cData = GetSelectedData( data.index );
			if (null != cData)
			{
				_selectedItems.Remove( cData );
				return eLIST_ITEM.REMOVE;

			}else{
				if (_selectedItems.Count < MAX_SELL_CARD)
				{
					_selectedItems.Add( data );
					return eLIST_ITEM.ADD;
				}
			}

			return eLIST_ITEM.NONE;
		}
		
		private CardData GetSelectedData( int index )
		{
			if (null == _selectedItems || 0 >= _selectedItems.Count)	return null;
			// Matches by card index, not by reference, because list data and selection entries can
			// be different CardData objects after a reload.
			return _selectedItems.Find (d => {	return ( d.index == index );	});
		}
		
		private int IsEquipCard( CardData cardData )
		{
			// List.Find returns the matched value, which is the card's own index, or 0 when the
			// card is not in the list; callers treat a non-zero result as equipped.
			return _equipIndexList.Find( x => { return x == cardData.index; } );
		}

		public override bool RequestCurrentDestroy()
		{
			// The scene is destroyed while the screen is black, then the fade back in runs; true
			// is returned at once, before the fades finish.
			CoroutineManager.BeginSerializer()
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true), dummy =>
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
			// Clears the Home menu title set in SetUI, removes the instantiated canvas and the
			// tutorial dialog.
			mHome.DispOffMenuTitle();
			Destroy(_top);
			_top = null;
			SingletonGO<TutorialManager>.Instance.DestroyDialog();
		}

		//=======================================================================================
		EnhancedEnumerator SellApiCBError( string result_info, int result_code )
		{
			// On failure only the loading indicator is closed, so the selection and displayed
			// totals stay as they were.
			LocalSystem<NowLoading>.Instance.EndLoading_S();
			return null;
		}

		//=======================================================================================
		private void CallSellAPI()
		{
			// Every request shows the loading indicator; SellApiCBError or the end of the reload
			// in SellApiCBComplete closes it.
			LocalSystem<NowLoading>.Instance.StartLoading_S();
			API_SellCardData _apiClass = new API_SellCardData(GetSelectedIndexList(), SellApiCBComplete, SellApiCBError);
			_apiClass.Call();
		}
		
		void SellApiCBComplete(string result_info, int result_code, API_SellCardData.ResultData result)
		{
			_sellInfo = result.dataList;
			
			SingletonGO<AppSoundManager>.GetInstance().PlaySE("Dojo_Sell_Result");
			// Deleted ids arrive as strings and are parsed to ints; a non-numeric id makes
			// int.Parse throw.
			List<int> deleteIndexes = new List<int>( Array.ConvertAll<string, int>( result.dataList.deleteIds,  s=> { return int.Parse(s); } ) );
			
			// The slot data is flagged for reload only when a sold card was in a slot and the flag
			// is not already set.
			if (CardParamUtil.IsContainsInSlot(deleteIndexes) && !SingletonGO<UserDataManager>.Instance.IsNeedUpdateF(UserDataManager.UpdateType.Slot))
			{
				SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(UserDataManager.UpdateType.Slot);
			}
			
			
			// Owned cards are flagged and fetched again, and only afterwards is the list rebuilt
			// from the fresh data.
			SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(UserDataManager.UpdateType.OwnedCard);
			CoroutineManager.BeginSerializer()
				.Add(SingletonGO<UserDataManager>.Instance.GetDataSerializer(UserDataManager.UpdateType.OwnedCard))

				.Add(() =>
				{
					_cardDataList = CardParamUtil.GetCardListAll();
					_userData = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData;

					// The selection is cleared before the list is rebuilt, so every item renders
					// with a count of 0.
					_selectedItems.Clear();
					_listView.SetCardList(ref _cardDataList, _cardListItem, false);
					_listView.ReqSort();

					SetPossessionStone( _userData.money );
					SetPossessionRarityPoint( _userData.rrkPoint );
					

					UpdateSelectedAll();
					LocalSystem<NowLoading>.Instance.EndLoading_S();
					return null;
				})
				
				.AsStart("SellCard.SellApiCBComplete");
		}

		//=======================================================================================
		// リストアイテムのイベント
		//=======================================================================================
		private object InitializeItemCallback(GameObject target, object[] cbParams)
		{
			// Each list item gets a button component when it is created; the card is looked up
			// from the item's current data on every press rather than captured here.
			UICardListItem item = cbParams [0] as UICardListItem;
			if (null == item)	return null;
			
			UIButtonCtrl button = item.gameObject.AddComponent<UIButtonCtrl>();
			button.mScrollRectEx = _scrollView.GetComponent<ScrollRectEx>();

			button.onClick.AddListener(() => {
				ListItemBase ctrl = button.GetComponent<ListItemBase>();
				CardData c = (ctrl.ItemData as ListItemData).ItemData as CardData;
				
				eLIST_ITEM eLi = SelectedItem( c );
				if (eLIST_ITEM.ADD == eLi || eLIST_ITEM.REMOVE == eLi)
				{
					// Totals and numbering are refreshed only when the selection actually changed.
					UpdateSelectedAll();
				}
				
				PlaySelectionSE ( eLi );
			});


			button.onLongPress.AddListener(() => {
				ListItemBase ctrl = button.GetComponent<ListItemBase>();
				CardData card = (ctrl.ItemData as ListItemData).ItemData as CardData;


				CardDetails.SceneEntryParam parm = new CardDetails.SceneEntryParam();
				parm.mode = CardDetails.eDetailMode.OWNED;
				parm.cardData = card;
				// The details scene is drawn one sorting order above this canvas and reports lock
				// changes back through SetLockCardData.
				parm.UpdateLockCallBack = SetLockCardData;
				parm.canvasSortingOrder = _topCanvas.sortingOrder + 1;
				EntrySubScene<CardDetails>(parm, null);
			});

			return null;
		}
		
		private object ItemDataChangedCallback(GameObject target, object[] cbParams)
		{
			UICardListItem item = cbParams [0] as UICardListItem;
			if (null == item)	return null;

			// When an item is bound to different data, its button state is reset and its status,
			// detail and selection number are redrawn.
			UIButtonCtrl button = item.gameObject.GetComponent<UIButtonCtrl>();
			if (null != button)
			{
				button.Reset();
			}

			SetCardItem( item );
			return null;
		}

		private void SetCardItem( UICardListItem item )
		{
			if (null == item || null == item.ItemData)	return;
			
			ListItemData itemCtrl = item.ItemData as ListItemData;
			CardData cardData = itemCtrl.ItemData as CardData;
			
			// Equipped takes display priority over locked; other cards show no status.
			if(IsEquipCard(cardData) != 0)
			{
				item.ui.SetStatus(UIPartsCardChild.StatusType.NOW_EQUIP);
			}
			else if(cardData.locked == 1)
			{
				item.ui.SetStatus(UIPartsCardChild.StatusType.NOW_LOCK);
			}
			else
			{
				item.ui.SetStatus(UIPartsCardChild.StatusType.NON);
			}
			
			item.ui.SetDetail(cardData);
			
			int	count = 0;
			if (null != _selectedItems && 0 < _selectedItems.Count)
			{
				int selNum = _selectedItems.FindIndex(c => { return c.index == cardData.index; });
				// FindIndex gives -1 for an unselected card, which leaves count at 0; the first
				// selected card shows 1.
				if (0 <= selNum)	count = selNum + 1;
			}

			item.ui.SetCount( count );
		}

		/// <summary>
		/// カードリストのカード所持件数の表記を更新
		/// </summary>
		private void UpdateItemCount()
		{
			UserData.GetUserData userData = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData;
			// Uses the number of items the list currently shows, so the owned count follows the
			// active filter.
			int num = _listView.ViewItemCount;

			SetOwnedCardCount( num, userData.maxCard );
		}
		
		//タッチイベント
		public object OnSellStartButtonClick( GameObject target, object[] param )
		{
			OpenConfirmSellCardDialog();
			
			SoundPlayer.SELECT();
			return null;
		}
		
		public object OnRefineButtonClick( GameObject target, object[] param )
		{
			OpenRefineDialog();
			
			SoundPlayer.SELECT();
			return null;
		}
		
		public object OnSortButtonClick( GameObject target, object[] param )
		{
			OpenSortDialog();
			
			SoundPlayer.SELECT();
			return null;
		}

		public object OnCancelAllButtonClick( GameObject target, object[] param )
		{
			CancelAll();
			
			SoundPlayer.SELECT();
			return null;
		}
		
		/// <summary>
		/// Called from the card details scene with a card index; it updates the matching list
		/// item's lock flag and redraws it.
		/// </summary>
		private void SetLockCardData( int id, bool locked )
		{
			if (null == _listView)	return;

			int index = id;
			ListItemBase[] items = _listView.GetItemAll();

			if( null == items || 0 == items.Length )	return ;
			
			foreach (ListItemBase item in items)
			{
				if (null == item)	continue;
				UICardListItem card = ((object)item) as UICardListItem;
				
				if (null == card)	continue;
				if (null == card.ui || null == card.ui.cardData)	continue;
				
				int	num = card.ui.cardData.index;
				if (num == index)
				{
					// Locking a selected card removes it from the selection and refreshes the
					// totals, so a locked card cannot stay queued for sale.
					if (locked)
					{
						CardData cData = GetSelectedData( num );
						if (null != cData)
						{
							_selectedItems.Remove( cData );
							UpdateSelectedAll();
						}
					}
					
					card.ui.cardData.locked = locked ? 1 : 0;
					SetCardItem(card);
					// Stops at the first item with that index.
					break;
				}
			}
		}

		/// <summary>
		/// 売却するカードが選択された時に、他のListItemの件数表記を更新
		/// </summary>
		private void UpdateSelectedListItem( ref List<CardData> selected )
		{
			if (null == _listView)	return;

			ListItemBase[] items = _listView.GetItemAll();
			if( null == items || 0 == items.Length )	return ;
			
			foreach (ListItemBase item in items)
			{
				if (null == item)	continue;
				UICardListItem card = ((object)item) as UICardListItem;
				if (null == card)	continue;
				if (null == card.ui || null == card.ui.cardData)	continue;

				int	num = card.ui.cardData.index;
				int count = 0;
				if (null != selected)
				{
					// Same numbering as SetCardItem: selection position plus one, or 0 if the card
					// is not selected.
					for ( int i = 0; i < selected.Count; ++i)
					{
						CardData cardData = selected[i];
						if (null == cardData)	continue;

						if (cardData.index == num)
						{
							count = i + 1;
							break;
						}
					}
				}
				card.ui.SetCount(count);
			}
		}
		
		private void PlaySelectionSE( eLIST_ITEM status )
		{
			// NONE, e.g. a tap when the selection is full, plays no sound.
			switch (status)
			{
				case eLIST_ITEM.ADD:
					SoundPlayer.SELECT();
					break;
				case eLIST_ITEM.LOCKED:
				case eLIST_ITEM.EQUIPED:
					SoundPlayer.NG();
					break;
				case eLIST_ITEM.REMOVE:
					SoundPlayer.CANCEL();
					break;
			}
		}
		
		/// <summary>
		/// Keeps only selected cards that are still in the filtered list; the new order follows the
		/// filtered list, which can change the numbers shown on items.
		/// </summary>
		private void FilterSelectItem( List<CardData> filterlist )
		{
			List<CardData> temp = new List<CardData>();
			foreach (CardData data in filterlist)
			{
				if (0  <=  _selectedItems.FindIndex( c => { return c.index == data.index; }))
				{
					temp.Add( data );
				}
			}
			
			_selectedItems = temp;
		}
		
		private void CancelAll()
		{
			_selectedItems.Clear();
			UpdateSelectedAll();
		}
		
		/// <summary>
		/// Single place that recomputes everything derived from the selection; call it after any
		/// change to _selectedItems so the labels, item numbers and buttons stay consistent.
		/// </summary>
		private void UpdateSelectedAll()
		{
			UpdateItemCount();
			UpdateSelectedListItem( ref _selectedItems );
			SetNecessaryStone( CardParamUtil.CalculateTotalSaleAmount( ref _selectedItems ) );
			SetGetRarityPoint( CardParamUtil.CalculateTotalRarityPoint( ref _selectedItems ) );
			SetSelectedCount( _selectedItems.Count );
			// Both buttons are enabled only while at least one card is selected.
			SetStartButtonState( (0 < _selectedItems.Count) );
			SetRemoveAllButtonState( (0 < _selectedItems.Count) );
		}
		
		private void RemoveSellCards(string[] deleteIds)
		{
			// A null or empty array leaves the list untouched; otherwise each named item and its
			// data are removed and the rest are repositioned once at the end.
			if (null == deleteIds || 0 >= deleteIds.Length)	return;

			for (int i = 0; i < deleteIds.Length; i++)
			{
				string name = string.Format( LIST_ITEM_NAME, deleteIds[i] );
				_listView.RemoveItemData(name);
				_listView.RemoveItem(name);
			}

			_listView.RepositionItem();
		}

		private void SetStartButtonState( bool enable )
		{
			// Does nothing if the button was not found in SetUI.
			if (null == _sellButton)	return;
			_sellButton.interactable = enable;
		}
		
		private void SetRemoveAllButtonState( bool enable )
		{
			if (null == _removeAllButton)	return;
			_removeAllButton.interactable = enable;
		}
	}
}
