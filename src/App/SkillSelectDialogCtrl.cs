/*
 * Lets the player assign skill cards to four slots for one character: three SPATK slots and a
 * fourth slot whose drop target is tagged EXATK, plus a scrolling list of owned cards on the other
 * side. OpenTwoButton stores the caller's slot list and card list, looks up the character's master
 * info, builds the UI through SetUI and then starts a coroutine that wires OK/Cancel and plays the
 * open animation. Recommend, Reset and the public ChangeSettingCards, ChangeLeftToLeftCard and
 * RemoveSettingCards all edit _settingCardDataList and finish in RefreshLeftItems, which redraws
 * the slots, the equip marks on list items and the arrows. OK hands the edited list to the Action
 * callback and closes the dialog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Zenlavan;
using System.Linq;
using App.MasterData;
using static ChrDefine;
using App.WebAPI;

namespace App
{
	public class SkillSelectDialogCtrl : Zenlavan.DialogBase
	{
		public string freeTag;

		private Animator _animator;

		/// <summary>
		/// Card controllers for the four slots, created in SetUI; slot i here always pairs with
		/// entry i of _settingCardDataList.
		/// </summary>
		private UICardController[] _leftSlots = new UICardController[4];
		/// <summary>
		/// SP arrow i joins slot i to slot i+1 and is switched on in ChangeLineAnimator when slot
		/// i's out-state is among slot i+1's in-states.
		/// </summary>
		private Animator[] _arrowAnimator_SP = new Animator[3];
		/// <summary>
		/// AT arrow i is switched on when the character's end-attack state is among slot i's
		/// in-states; unlike the SP arrows, there is one for every slot, including the fourth.
		/// </summary>
		private Animator[] _arrowAnimator_AT = new Animator[4];
		private UICardListView _listView;
		private GameObject _scrollView;
		private ScrollRect _scrollRect;
		/// <summary>
		/// The caller's list, held as the same object passed to OpenTwoButton, so edits here are
		/// visible to the caller; the code indexes entries 0 to 3, so it must hold at least four.
		/// Slots are cleared by writing new CardData() and are treated as empty when cardId is 0.
		/// </summary>
		private List<CardData> _settingCardDataList;
		/// <summary>
		/// The whole card pool shown in the list view and used by AutoSettingCards.
		/// </summary>
		private List<CardData> _cardDataList;
		private Animator _configEffAnimator;

		private GameObject _listItem;

		private Action _closeCallBack;

		private Dictionary<string, string> _updateDict = new Dictionary<string, string> ();

		/// <summary>
		/// Icon for the character's end-attack state, set in ChangeLineAnimator.
		/// </summary>
		private Image _chrOutStateMark;
		private Image[] _leftOutStateMark = new Image[4];
		private Image[] _leftInStateMark = new Image[4];
		/// <summary>
		/// Master info for the chrId given to OpenTwoButton; when it is null, the end-attack state
		/// is parsed from string.Empty instead.
		/// </summary>
		private App.MasterData.Character.CharacterInfo _mstChrInfo;

		/// <summary>
		/// Sprite names indexed by the integer value of eKENGEKI_STATUS; ChangeLineAnimator reads
		/// it for the character's end-attack state.
		/// </summary>
		private string[] IOSpriteListTbl = 
		{
			"", 
			"UI_Card_Icon_System_01", 
			"UI_Card_Icon_System_02", 
			"", 
			"UI_Card_Icon_System_03", 
			"UI_Card_Icon_System_04", 
			"UI_Card_Icon_System_05"
		};

		/// <summary>
		/// Blocks repeated Recommend/Reset presses: each press clears it, and button_wait sets it
		/// back after 0.3 seconds. SetUI first sets it true once the list view is built.
		/// </summary>
		private bool isChangeable;

		private static SkillSelectDialogCtrl _Instance = null;

		/// <summary>
		/// Creates the dialog from the bundle prefab on first use, under the parent of UIRootMain;
		/// later calls return the same instance and ignore both arguments until DestroyDialog
		/// clears it.
		/// </summary>
		public static SkillSelectDialogCtrl GetInstance (AssetBundleHandleBase bundle, string prefabName)
		{
			if (_Instance == null) {
				AssetBundleAssetObject assetObj = bundle.LoadAsset<GameObject>(prefabName);
				GameObject prefab = assetObj.Asset as GameObject;
				
				_Instance = SingletonGO<UIManager>.GetInstance(true).CreateDialog<SkillSelectDialogCtrl>(prefab, SingletonGO<UIManager>.GetInstance(true).GetRootContent("UIRootMain").parent, 0.0f, null, null);	
			}

			return _Instance;
		}

		/// <summary>
		/// Destroys the dialog object and clears the static, so the next GetInstance builds a fresh
		/// dialog.
		/// </summary>
		public static void DestroyDialog ()
		{
			AppDbg.Debug.Log("SkillSelectDialogCtrl Destroy");
			if (_Instance != null) {
				GameObject.Destroy (_Instance.gameObject);
			}
			
			_Instance = null;
		}
		
		/// <summary>
		/// OK handler: passes the slot list as the single argument of the Action callback, closes
		/// the dialog and returns whatever the callback returned.
		/// </summary>
		protected object onButtonCallback(GameObject target, object cbParam)
		{
			AppDbg.Debug.Log("onButtonCallback");
			SoundPlayer.OK ();			// オーケーの音。

			object retObj = InvokeCallback(CallbackType.Action, new object[]{_settingCardDataList});
			Finish();

			return retObj;
		}

		/// <summary>
		///     表示を終了する
		/// </summary>
		public override void Finish()
		{
			// Acts only while the status is at or below Display; setting Finished first makes a
			// second call do nothing, so Close and the close callback each run once.
			if ((int)NowStatus <= (int)Status.Display)
			{
				NowStatus = Status.Finished;
				_animator.SetTrigger("Close");

				if (_closeCallBack != null) _closeCallBack();
			}
		}

		/// <summary>
		/// Returns false when the dialog is reused (the list view already exists): it only reloads
		/// the card list and re-sorts. Returns true after the first full build, and OpenTwoButtonCo
		/// uses that to add OK/Cancel listeners only once.
		/// </summary>
		private bool SetUI()
		{
			if (_listView != null)
			{
				base.gameObject.SetActive(true);
				_listView.SetCardList(ref _cardDataList, _listItem, false);
				_listView.ReqSort();
				return false;
			}
			
			// 上のリストをスクロールするやつ。
			this._scrollView = this.FindChildGameObject("UI_Layout_PartySelect/Content/Point/Scroll/Scroll View");
			this._scrollRect = this.FindChildGameObject("UI_Layout_PartySelect/Content/Point/Scroll/Scroll View").GetComponent<ScrollRect>();

			this._animator = this.FindChild("UI_Layout_PartySelect").GetComponent<Animator>();

			//遷移図背景のエフェクト
			this._configEffAnimator = FindChild("UI_Layout_PartySelect/Content/Point/ConfigEff").GetComponent<Animator>();

			// SP矢印
			this._arrowAnimator_SP[0] = FindChild("UI_Layout_PartySelect/Content/Point/ConfigEff/Arrow_1_2").GetComponent<Animator>();
			this._arrowAnimator_SP[1] = FindChild("UI_Layout_PartySelect/Content/Point/ConfigEff/Arrow_2_3").GetComponent<Animator>();
			this._arrowAnimator_SP[2] = FindChild("UI_Layout_PartySelect/Content/Point/ConfigEff/Arrow_3_SP").GetComponent<Animator>();

			// 通常矢印
			this._arrowAnimator_AT[0] = FindChild("UI_Layout_PartySelect/Content/Point/ConfigEff/Arrow_AT_1").GetComponent<Animator>();
			this._arrowAnimator_AT[1] = FindChild("UI_Layout_PartySelect/Content/Point/ConfigEff/Arrow_AT_2").GetComponent<Animator>();
			this._arrowAnimator_AT[2] = FindChild("UI_Layout_PartySelect/Content/Point/ConfigEff/Arrow_AT_3").GetComponent<Animator>();
			this._arrowAnimator_AT[3] = FindChild("UI_Layout_PartySelect/Content/Point/ConfigEff/Arrow_AT_SP").GetComponent<Animator>();


			//////////////////////////////////
			//// テキスト表示
			//////////////////////////////////
			LocalizedTextMapper mapper = Singleton<LocalizeManager>.GetInstance(true).TextMapper;
			
			//キャンセルボタン
			this.FindChildGameObject("UI_Layout_PartySelect/Content/Btn_Two/UI_Parts_Btn_NO_Child").GetComponentInChildren<Text>().text = mapper.GetText("1800.Sel_Cancel");
			
			//Commonの方を使ってしまうとサイズが怪しくなる。Childにズレを吸収してみる。
			//OKボタン
			this.FindChildGameObject("UI_Layout_PartySelect/Content/Btn_Two/UI_Parts_Btn_OK_Child").GetComponentInChildren<Text>().text = mapper.GetText("1800.Sel_OK");
			
			//おすすめで右に適正なスキルを装備させる
			this.FindChildGameObject("UI_Layout_PartySelect/Content/Point/Title/Btn_Best").GetComponentInChildren<Text>().text = mapper.GetText("1800.Sel_Best");
			this.FindChild("UI_Layout_PartySelect/Content/Point/Title/Btn_Best").GetComponent<Button>().onClick.AddListener(this.OnButtonRecommendSkill);
			
			//全てのスキルを解除
			this.FindChildGameObject("UI_Layout_PartySelect/Content/Point/Title/Btn_Reset").GetComponentInChildren<Text>().text = mapper.GetText("1800.Sel_Reset");
			this.FindChild("UI_Layout_PartySelect/Content/Point/Title/Btn_Reset").GetComponent<Button>().onClick.AddListener(this.OnButtonRemoveAll);

			// 精錬・並び替えボタン
			this.FindChildGameObject("UI_Layout_PartySelect/Content/Point/Title/Btn_Refine").GetComponentInChildren<Text>().text = mapper.GetText("1800.Sel_Refine");
			this.FindChildGameObject("UI_Layout_PartySelect/Content/Point/Title/Btn_Sort").GetComponentInChildren<Text>().text = mapper.GetText("1800.Sel_Sort");

			Button filterButton = this.FindChild("UI_Layout_PartySelect/Content/Point/Title/Btn_Refine").gameObject.GetComponent<Button>();
			filterButton.onClick.AddListener(this.OnRefineButton);
			Button sortButton = this.FindChild("UI_Layout_PartySelect/Content/Point/Title/Btn_Sort").gameObject.GetComponent<Button>();
			sortButton.onClick.AddListener(this.OnSortButton);
			
			//////////////////////////////////


			// 右側設定エリアの準備。
			for (int iIdx = 0; iIdx < 4; iIdx++)
			{
				// Slot i lives under Point_Card(i+1); only the fourth slot's drop target gets
				// gettableCategory set to EXATK.
				GameObject obj = this.FindChild("UI_Layout_PartySelect/Content/Point/Config/Point_Card" + (iIdx+1).ToString()).gameObject;
				DropObjectLeftSide drop = obj.AddComponent<DropObjectLeftSide>();
				if(iIdx==3) drop.gettableCategory = CardCategory.EXATK;

				GameObject tmpCardObj = obj.transform.FindChild("UI_Parts_Card_Child").gameObject;
				// The slot child is renamed to its index, so slot 2's object becomes "2".
				tmpCardObj.name = iIdx.ToString();
				_leftSlots[iIdx] = tmpCardObj.AddComponent<UICardController>();
				_leftSlots[iIdx].Init(tmpCardObj.transform);
				_leftSlots[iIdx].ui.SetShowNew(false);
				
				// Reads the slot list here, so OpenTwoButton must assign it before calling SetUI.
				if(_settingCardDataList[iIdx].cardId==0)
				{
					_leftSlots[iIdx].ui.SetDetail(false);
				}
				else
				{
					_leftSlots[iIdx].ui.SetDetail(_settingCardDataList[iIdx]);
				}
				
				tmpCardObj.AddComponent<DragObjectLeftSide>();

				UIButtonCtrl addButton = _leftSlots[iIdx].gameObject.AddComponent<UIButtonCtrl> ();
				// A long press reports the card currently in this slot through the LongPress
				// callback, unless the slot is being dragged.
				addButton.onLongPress.AddListener (() => {
					if (addButton.GetComponent<DragObjectLeftSide>().draggingObject != null){
						return;	//ドラッグ中は何もしない
					}
					InvokeCallback(CallbackType.LongPress, new object[] {
						addButton.GetComponent<UICardController>().ui.cardData
					});
					SoundPlayer.SELECT();
				});
			}

			this._chrOutStateMark = FindChild("UI_Layout_PartySelect/Content/Point/Config/BG_End/Icon_BG_End").GetComponent<Image>();

			float edgeScale = 0.5f;


			// Built once, sized to the scroll view, with the list type set to show SPATK and EXATK
			// cards.
			this._listView = FreeUtil.InitListViewEX<UICardListView>(ListViewBase.Direction.Vertical, this._scrollView.GetComponent<RectTransform>(), "SkillRightListView", this._listItem, typeof(UICardListItem), 4, 24, edgeScale);
			this._listView.SetListType(MenuDefine.eCardListType.SPATKAndEXATK);

			// SetDetail uses _listView, so it can only run after the assignment above.
			SetDetail();

			isChangeable = true;

			return true;
		}

		private void SetDetail ()
		{
			this._listView.SetCardList(ref this._cardDataList, _listItem, false);
			// Runs when a list item is given data: null data is skipped, the item's long-press
			// state is reset because it now shows a different card, and SetCardItem redraws it
			// with its equip mark.
			this._listView.SetItemDataChangedCallback (delegate(GameObject target, object[] cbParams) {
				if(cbParams[1] == null){
					return null;
				}

				UICardListItem item = cbParams[0] as UICardListItem;
				UIButtonCtrl addButton = item.gameObject.GetComponent<UIButtonCtrl> ();
				if (addButton != null) {
					addButton.Reset();
				}
				SetCardItem(cbParams);

				return null;
			});
			
			// Runs once for each created list item to add the drag and long-press handlers; a long
			// press is ignored when the drag status is OnlyDrag or OnlyScroll.
			this._listView.SetInitializeItemCallback(delegate(GameObject target, object[] cbParams) {
				UICardListItem item = cbParams[0] as UICardListItem;
				DragObjectRightSide drag = item.gameObject.AddComponent<DragObjectRightSide> ();

				UIButtonCtrl button = item.gameObject.AddComponent<UIButtonCtrl> ();
				button.onLongPress.AddListener (delegate {
					//ドラッグ中で移動している場合はスルー
					var dragObj = item.gameObject.GetComponent<DragObjectRightSide>();
					if(dragObj.GetDragStatus() == DragObjectRightSide.DragStatus.OnlyDrag || dragObj.GetDragStatus() == DragObjectRightSide.DragStatus.OnlyScroll)
					{
						return;
					}

					ListItemBase slot = button.GetComponent<ListItemBase> ();
					CardData data = (slot.ItemData as ListItemData).ItemData as CardData;
					InvokeCallback(CallbackType.LongPress, new object[] {
						data
					});
					SoundPlayer.SELECT();
				});
				return null;
			});


			this.gameObject.SetActive(true);

			// The list view gets the indices of the equipped cards, and when a sort or filter
			// finishes it calls RefreshLeftItems so the marks and slots are drawn again.
			this._listView.SetCallBackGetPriorityEquipList(this.GetPriorityEquipList);
			this._listView.SetSortOrFilterFinishCallback(this.RefreshLeftItems);
			
			//Defaultはリストを全部並べる
			this._listView.ReqSort();


			//余白となる部分をタップした時に外したりする
			GameObject scrool = this.FindChildGameObject("UI_Layout_PartySelect/Content/Point/Scroll");
			scrool.AddComponent<DropObjectRightSide>();
		}

		//スロットの内容を更新。
		private void SetCardItem (object[] cbParams)
		{
			// A card is marked NOW_EQUIP when its index, not its cardId, matches the index of any
			// slot entry.
			var cardItem = cbParams[0] as UICardListItem;
			var item = cbParams[1] as ListItemData;
			CardData data = item.ItemData as CardData;

			bool isNowEquiped = false;
			for(int i=0;i<this._settingCardDataList.Count;i++){
				if(this._settingCardDataList[i].index == data.index){
					isNowEquiped = true;
					break;
				}
			}

			if(isNowEquiped){
				cardItem.ui.needShowStatusType = UIPartsCardChild.StatusType.NOW_EQUIP;
			}else{
				cardItem.ui.needShowStatusType = UIPartsCardChild.StatusType.NON;
			}

			
			//描画
			cardItem.ui.SetDetail(data);
		}




		/// <summary>
		/// Greedy chain fill: the pool is split into SPATK and EXATK, and each part is sorted by
		/// RecommendOrder. Slot 0 takes the best SPATK card that FindAllStateMatch returns for the
		/// character's end-attack state; each later slot prefers cards that FindAllStateMatch
		/// returns for the previous pick's outState, and slot 3 draws only from the EXATK cards.
		/// When no card matches, the slot falls back to the best one left. An empty card list
		/// returns at once and leaves the slots unchanged.
		/// </summary>
		private void AutoSettingCards ()
		{
			if (this._cardDataList.Count <= 0)
				return;

			List<CardData> workList = new List<CardData>(this._cardDataList);
			List<CardData> workListEx = workList.FindAll (delegate(CardData x) {
				return x.category == (int)CardCategory.EXATK;
			});
			workList = workList.FindAll (delegate(CardData x) {
				return x.category == (int)CardCategory.SPATK;
			});

			workList.Sort (SkillCardListUtils.RecommendOrder);
			workListEx.Sort (SkillCardListUtils.RecommendOrder);

			string chrEndAtkState = (this._mstChrInfo != null) ? this._mstChrInfo.endAttackState : string.Empty;
			eKENGEKI_STATUS chrEndAtkStateEnum = MyRefretion.parseEnum<ChrDefine.eKENGEKI_STATUS>(chrEndAtkState);
			List<CardData> workList_original = null;
			workList_original = SkillCardListUtils.FindAllStateMatch(ref workList, chrEndAtkStateEnum);

			CardData tmp_card1 = null;
			if (workList_original == null || workList_original.Count <= 0)
			{
				tmp_card1 = SkillCardListUtils.First(workList);
			}
			else
			{
				workList_original.Sort (SkillCardListUtils.RecommendOrder);
				tmp_card1 = SkillCardListUtils.First(workList_original);
				// The pick is removed from the pool so a later slot cannot choose the same card
				// again. On the fallback branches First() has already taken it out of the pool.
				workList.Remove (tmp_card1);
			}
			// A null pick, which happens when the pool is exhausted, is stored as new CardData()
			// and shows as an empty slot.
			this._settingCardDataList[0] = (tmp_card1) != null ? tmp_card1 : new CardData();


			// If slot 0 stayed empty, findList stays null and slot 1 falls back to the best
			// remaining SPATK card.
			List<CardData> findList = null;
			if (tmp_card1 != null)
			{
				CardSpatk.CardSpatkInfo spInfo = Singleton<MasterDataManager>.GetInstance(true).GetAccessObject<CardSpatk>().GetSpAtkInfoFromIDNew(tmp_card1.cardId);
				// Example: if the card in slot 0 has outState S, slot 1 gets the highest
				// RecommendOrder card among those FindAllStateMatch returns for S.
				findList = SkillCardListUtils.FindAllStateMatch(ref workList, spInfo.skillData.outState);

			}
			
			CardData tmp_card2 = null;
			if (findList == null || findList.Count <= 0)
			{
				tmp_card2 = SkillCardListUtils.First(workList);
			}
			else
			{
				findList.Sort (SkillCardListUtils.RecommendOrder);
				tmp_card2 = SkillCardListUtils.First(findList);
				workList.Remove (tmp_card2);
			}
			this._settingCardDataList[1] = (tmp_card2) != null ? tmp_card2 : new CardData();



			List<CardData> findList2 = null;
			if (tmp_card2 != null)
			{
				CardSpatk.CardSpatkInfo spInfo = Singleton<MasterDataManager>.GetInstance(true).GetAccessObject<CardSpatk>().GetSpAtkInfoFromIDNew(tmp_card2.cardId);
				findList2 = SkillCardListUtils.FindAllStateMatch(ref workList, spInfo.skillData.outState);

			}
			
			CardData tmp_card3 = null;
			if (findList2 == null || findList2.Count <= 0)
			{
				tmp_card3 = SkillCardListUtils.First(workList);
			}
			else
			{
				findList2.Sort (SkillCardListUtils.RecommendOrder);
				tmp_card3 = SkillCardListUtils.First(findList2);
				workList.Remove (tmp_card3);
			}
			this._settingCardDataList[2] = (tmp_card3) != null ? tmp_card3 : new CardData();



			// Slot 3 is chained from slot 2's outState but searches workListEx, so only an EXATK
			// card can land there.
			List<CardData> findListEx = null;
			if (tmp_card3 != null)
			{
				CardSpatk.CardSpatkInfo spInfo = Singleton<MasterDataManager>.GetInstance(true).GetAccessObject<CardSpatk>().GetSpAtkInfoFromIDNew(tmp_card3.cardId);
				findListEx = SkillCardListUtils.FindAllStateMatch(ref workListEx, spInfo.skillData.outState);
			}
			
			CardData tmp_card4 = null;
			if (findListEx == null || findListEx.Count <= 0)
			{
				tmp_card4 = SkillCardListUtils.First(workListEx);
			}
			else
			{
				findListEx.Sort (SkillCardListUtils.RecommendOrder);
				tmp_card4 = SkillCardListUtils.First(findListEx);
				workListEx.Remove (tmp_card4);
			}
			this._settingCardDataList[3] = (tmp_card4) != null ? tmp_card4 : new CardData();
		
			
			this.RefreshLeftItems();
		}
		
		/// <summary>
		/// Plays the card-set sound, fills the slots, then locks both buttons for 0.3 seconds;
		/// Reset starts its wait under the same "button_wait" key.
		/// </summary>
		private void OnButtonRecommendSkill ()
		{
			//「おすすめ」。
			if (!isChangeable)
				return;
			SingletonGO<AppSoundManager>.GetInstance().PlaySE("Dojo_Deck_CardSet");
			AutoSettingCards ();
			isChangeable = false;

			SingletonGO<CoroutineManager>.GetInstance(true).StartCO("button_wait", button_wait(0.3f));
		}
		
		private void RemoveAllCards ()
		{
			//全部外す。
			for (int i = 0; i < 4; i++) {
				// Each entry is replaced rather than removed, so the list keeps the four entries
				// that the rest of the code indexes.
				this._settingCardDataList[i] = new CardData();
			}
			
			this.RefreshLeftItems();
		}
		
		private void OnButtonRemoveAll ()
		{
			//「リセット」
			if (!isChangeable)
				return;
			SoundPlayer.OK();
			RemoveAllCards ();
			isChangeable = false;

			SingletonGO<CoroutineManager>.GetInstance(true).StartCO("button_wait", button_wait(0.3f));
		}

		/// <summary>
		/// Returns the index of every slot, empty ones included, in slot order.
		/// </summary>
		private List<int> GetPriorityEquipList(){
			if(this._settingCardDataList != null){
				List<int> ret = this._settingCardDataList.Select (c => c.index).ToList ();
				return ret;
			}
			return null;
		}

		/// <summary>
		/// Puts the dropped list item's card into slot index. Every list item is then reset to NON
		/// and marked NOW_EQUIP if its index matches any of the four slots.
		/// </summary>
		public void ChangeSettingCards (int index, UICardListItem cardListItem)
		{
			SingletonGO<AppSoundManager>.GetInstance().PlaySE("Dojo_Deck_CardSet");
			this._settingCardDataList[index] = cardListItem.ui.cardData;

			//デッキのカードの色の変更
			ListItemBase[] itemAll = this._listView.GetItemAll ();
			for(int i=0;i<itemAll.Length;i++){

				UICardListItem item = itemAll [i] as UICardListItem;
				item.ui.SetStatus(UIPartsCardChild.StatusType.NON);
				for(int j=0;j<4;j++){
					if (item.ui.cardData.index == this._settingCardDataList[j].index) {
						item.ui.SetStatus(UIPartsCardChild.StatusType.NOW_EQUIP);
						break;
					}
				}


			}

			RefreshLeftItems();
		}

		/// <summary>
		/// Swaps two slots by reading the cards the slot controllers currently display. Those are
		/// not redrawn until RefreshLeftItems, so both reads see the old values: with slot 0 = A
		/// and slot 1 = B, moving 0 to 1 gives slot 0 = B and slot 1 = A.
		/// </summary>
		public void ChangeLeftToLeftCard (int fromSlotIndex, int toSlotIndex)
		{
			SingletonGO<AppSoundManager>.GetInstance().PlaySE("Dojo_Deck_CardSet");

			this._settingCardDataList[fromSlotIndex] = this._leftSlots[toSlotIndex].ui.cardData;
			this._settingCardDataList[toSlotIndex] = this._leftSlots[fromSlotIndex].ui.cardData;

			RefreshLeftItems();
		}


		
		/// <summary>
		/// List items are unmarked before the slot entry is replaced, because after the replacement
		/// the old card's index can no longer be compared.
		/// </summary>
		public void RemoveSettingCards (int slotIndex)
		{
			//デッキのカードの色の変更
			ListItemBase[] itemAll = this._listView.GetItemAll ();
			for(int i=0;i<itemAll.Length;i++){
				UICardListItem item = itemAll [i] as UICardListItem;
				if (item.ui.cardData.index == this._settingCardDataList[slotIndex].index) {
					item.ui.SetStatus(UIPartsCardChild.StatusType.NON);
				}
			}
			
			this._settingCardDataList[slotIndex] = new CardData();


			RefreshLeftItems();
		}

		/// <summary>
		/// Redraws each slot from the list and registers each filled slot's card with
		/// CardABManager; then the list items' equip marks and the arrows are updated.
		/// </summary>
		private void RefreshLeftItems ()
		{
			for (int i = 0; i < 4; i++) {
				Image outStateImg = (i < 3) ? this._leftSlots[i].transform.parent.FindChild("Action/Top").GetComponent<Image>() : null;
				Image outStateImg_ = (i < 3) ? this._leftSlots[i].transform.parent.FindChild("Action/Top/Icon").GetComponent<Image>() : null;
				UISpriteList spriteList = SingletonGO<SpriteManager>.GetInstance(true).GetData(SpriteManager.SPRITE_TYPE.ICON_HIDE);
				if (this._settingCardDataList[i].cardId == 0) {
					this._leftSlots[i].ui.SetDetail(false);
					
				} else {
					this._leftSlots[i].ui.SetDetail(this._settingCardDataList[i]);

					var cardABManager = SingletonGO<UIPartsCardChild.CardABManager>.GetInstance();
					cardABManager.AddMarkedCard(this._settingCardDataList[i]);
				}
			}
			this.UpdateEquiped();
			this.ChangeLineAnimator();
		}

		private void ChangeLineAnimator ()
		{
			List<eKENGEKI_STATUS[]> inStates = new List<eKENGEKI_STATUS[]>();
			List<eKENGEKI_STATUS> outState = new List<eKENGEKI_STATUS>();
			for (int i=0; i<4; i++) 
			{
				// Each slot's in-state array and out-state come from its category and cardId.
				inStates.Add(API_GetCardUserDataAllList.GetInStateFromCategory((CardCategory)_settingCardDataList[i].category, _settingCardDataList[i].cardId));
				outState.Add(API_GetCardUserDataAllList.GetOutStateFromCategory((CardCategory)_settingCardDataList[i].category, _settingCardDataList[i].cardId));
			}

			string chrEndAtkState = (this._mstChrInfo != null) ? this._mstChrInfo.endAttackState : string.Empty;
			eKENGEKI_STATUS chrEndAtkStateEnum = MyRefretion.parseEnum<ChrDefine.eKENGEKI_STATUS>(chrEndAtkState);

			UISpriteList skillIconSpritelist = SpriteManager.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_SKILL);
			if (_chrOutStateMark != null)
			{
				// The character's state icon is chosen by the enum's integer value: a value of 4
				// reads the fifth table entry.
				_chrOutStateMark.sprite = skillIconSpritelist.Get(IOSpriteListTbl[(int)chrEndAtkStateEnum]);
			}

			for (int i = 0; i < 4; i++) 
			{
				eKENGEKI_STATUS[] STATUSes = inStates[i];
				int findIndex = Array.FindIndex(STATUSes, s => s == chrEndAtkStateEnum);
				// A state whose integer value is 0 never lights an arrow, even when it is found in
				// the in-states.
				string onOffStr = ((int)chrEndAtkStateEnum != 0 && findIndex >= 0) ? "ON" : "OFF";
				FreeUtil.SetTrigger(_arrowAnimator_AT[i], onOffStr, 0);
			}
			for (int i = 0; i < 3; i++) 
			{
				// SP arrow i compares slot i's out-state with slot i+1's in-states. Example: slot
				// 1 with out-state S and slot 2 accepting S gives SP arrow 1 "ON".
				eKENGEKI_STATUS[] STATUSes = inStates[i + 1];
				int findIndex = Array.FindIndex(STATUSes, s => s == outState[i]);
				string onOffStr = ((int)outState[i] != 0 && findIndex >= 0) ? "ON" : "OFF";
				FreeUtil.SetTrigger(_arrowAnimator_SP[i], onOffStr, 0);
			}
		}

		/// <summary>
		/// Same equip marking as SetCardItem, applied to every existing list item at once; items
		/// that are null, not UICardListItem, or have no ui or cardData are skipped.
		/// </summary>
		private void UpdateEquiped ()
		{
			if (this._listView == null)
			{
				return;
			}

			ListItemBase[] items = this._listView.GetItemAll();

			if (items == null || items.Length == 0) 
			{
				return;
			}

			foreach( ListItemBase temp in items )
			{
				if( temp == null )continue;

				UICardListItem item = temp as UICardListItem;
				if( item == null ) continue;
			
				if( item.ui==null || item.ui.cardData==null ) continue;

					int index = item.ui.cardData.index;


					bool isEquipep = false;
					foreach(CardData data in this._settingCardDataList){
						if(data.index == index){
							item.ui.SetStatus(UIPartsCardChild.StatusType.NOW_EQUIP);
							isEquipep = true;
							break;
						}
					}

					if(!isEquipep){
						item.ui.SetStatus(UIPartsCardChild.StatusType.NON);
					}
				

			}

		}

		public void SetLockCardDataApiCBComplete (string result_info, int result_code, API_SetLockCardData.ResultData result)
		{
			if (this._listView == null)
			{
				return;
			}
			
			// The server id is parsed as an int to match cardData.index; Int32.Parse throws if the
			// id is not numeric.
			int index = Int32.Parse( result.dataList.id );
			
			ListItemBase[] items = this._listView.GetItemAll();
			
			if (items == null || items.Length == 0) 
			{
				return;
			}
			
			foreach( ListItemBase temp in items )
			{
				if( temp == null )continue;
				
				UICardListItem item = temp as UICardListItem;
				if( item == null ) continue;
				
				if( item.ui==null || item.ui.cardData==null ) continue;
				int Cindex = item.ui.cardData.index;

				// Only the first item with that index gets the new locked flag and is redrawn.
				if( Cindex == index ){
					item.ui.cardData.locked = result.dataList.locked;
					item.ui.SetDetail( item.ui.cardData );
					break;
				}


			}





			RefreshLeftItems();
		}

		/// <summary>
		/// The lists and the character info are stored before SetUI because SetUI reads them. The
		/// caller's lists are kept as they are, so the caller sees the slot edits.
		/// </summary>
		public void OpenTwoButton( ref List<CardData> settingCardDataList, ref List<CardData> cardDataList, GameObject listItem, int chrId, Action closeCallBack = null)
		{
			callbackFilterFlag |= 0x10; //自身の使うフィルターを有効にする

			this._settingCardDataList = settingCardDataList;
			this._cardDataList = cardDataList;

			this._listItem = listItem;

			this._closeCallBack = closeCallBack;

			var mstChrData = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(App.MasterData.Character)) as App.MasterData.Character;
			this._mstChrInfo = mstChrData.GetCharacterInfoFromID(chrId);

			bool init = this.SetUI ();
			
			// The coroutine runs under the key "DialogOneButton".
			SingletonGO<CoroutineManager>.GetInstance(true).StartCO("DialogOneButton", this.OpenTwoButtonCo(init));
		}

		private IEnumerator OpenTwoButtonCo(bool init)
		{
			// init is true only on the first build, so the listeners are not added twice when the
			// dialog is reused.
			if (init == true)
			{
				//キャンセルボタン
				Button noButton = this.FindChildGameObject("UI_Layout_PartySelect/Content/Btn_Two/UI_Parts_Btn_NO_Child").GetComponentInChildren<Button>();
				noButton.onClick.AddListener(() =>
				                             {
					SoundPlayer.OK ();
					this.Cancel();
				});
				
				//OKボタン
				Button okButton = this.FindChildGameObject("UI_Layout_PartySelect/Content/Btn_Two/UI_Parts_Btn_OK_Child").GetComponentInChildren<Button>();
				// OK goes through UIManager.SetButtonEvent to onButtonCallback, so the callback's
				// return value comes back to that event.
				SingletonGO<UIManager>.GetInstance(true).SetButtonEvent(UIManager.LibraryType.uGUI, okButton.gameObject, this.onButtonCallback);
			}
			
			//アニメーション開始
			yield return null;
			// Each trigger is set one frame after the previous step; the status becomes Display
			// only after Open, so input is accepted from then on.
			this._animator.SetTrigger("Btn_Two");
			
			yield return null;
			this._animator.SetTrigger("Open");
			
			//入力を受け付ける
			this.NowStatus = Status.Display;
		}

		/// <summary>
		/// Opens the list view's filter popup; once the filter finishes, the list view calls
		/// RefreshLeftItems through the callback set in SetDetail.
		/// </summary>
		private void OnRefineButton ()
		{
			SoundPlayer.OK();
			if (this._listView != null){
				this._listView.ReqFilterPopUp();
			}
		}
		
		private void OnSortButton ()
		{
			SoundPlayer.OK();
			if (this._listView != null){
				this._listView.ReqSortPopUp();
			}
		}

		/// <summary>
		/// Waits the given number of seconds (0.3 from both callers) before Recommend and Reset
		/// work again.
		/// </summary>
		private IEnumerator button_wait(float time)
		{
			yield return new WaitForSeconds(time);

			isChangeable = true;
		}
	}
}
