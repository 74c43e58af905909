/*
 * Lets the player edit their own five-slot support deck, with one slot per category ("free",
 * "atk", "heal", "up", "down"), and saves it when the scene closes. StartScene fetches the deck
 * and the owned support cards. It builds _slotDataList in category order and records each slot's
 * starting card id in _originIds, then loads assets and builds the slot displays. Tapping a slot
 * opens a shared selection dialog filtered to that slot's category, and a choice goes through
 * UpdateSlotDisp, which rewrites and redraws the slot. RequestCurrentDestroy gathers the slot card
 * indices, calls the save API only when IsDeckChanged finds a difference, then destroys the scene,
 * and DestroyScene frees the dialog and canvas.
 */
using System;
using System.Collections.Generic;

using App.MasterData;
using App.WebAPI;

namespace App.Scene
{
	[Serializable]
	public class EditSupport : Zenlavan.SceneBase
	{

		/// <summary>
		/// Used as the slot count when building the save list. RequestCurrentDestroy indexes
		/// _slotDataList up to this value, so it must not exceed the number of categories.
		/// </summary>
		public readonly int MAX_SUPPORT_DECK_SLOT = 5;
		/// <summary>
		/// Returned by CheckEquippedSlot when no slot holds the card.
		/// </summary>
		public readonly int INVALID_PARAM = -1;
		Zenlavan.AssetBundleHandleBase _dialogBundle;

		// Asset
		const string DIALOG_BUNDLE_NAME = "ui/menu/doujou.assetbundle";
		const string DOJO_BUNDLE_NAME = "ui/menu/doujou.assetbundle";
		const string SUPPORT_BUNDLE_NAME = "ui/menu/support.assetbundle";

		// UI GameObject
		UnityEngine.GameObject _top;
		UnityEngine.GameObject _UILayoutParty;
		UnityEngine.GameObject _cardListItem;
		UnityEngine.Canvas _topCanvas;

		/// <summary>
		/// Slot order: position i here is slot i in _slotDataList, _originIds, the "SupportN"
		/// display objects and the dialog's slotindex, so reordering this array moves cards between
		/// slots. Slot 0 ("free") gets the unrestricted dialog type.
		/// </summary>
		private readonly string[] _supportCategory = new string[] {
		"free", "atk", "heal", "up", "down"
	};


		/// <summary>
		/// Maps a category to the master-data buffId its cards must carry; for example, "heal"
		/// keeps only cards whose buffId parses to 2. The "free" value is never read, because
		/// GetSupportCardListByCategory returns the full list for "free" before the lookup.
		/// </summary>
		private readonly Dictionary<string, int> _buffIdTable = new Dictionary<string, int>
		{
			{ "free", int.MaxValue },
			{ "atk", 3 },
			{ "heal", 2 },
			{ "up", 0 },
			{ "down", 1 },
		};

		// 選択肢保持
		private List<SlotData> _slotDataList;

		// サーバーデータのポインタ保持
		private List<App.WebAPI.CardData> _cardDataList;
		/// <summary>
		/// Deck slots and owned support cards as fetched in StartScene. The lookup helpers below
		/// scan these lists and assume they are already filled.
		/// </summary>
		private List<App.WebAPI.SupportDeckSlot> _supportDeckList;
		/// <summary>
		/// Card id recorded per slot at scene start, or 0 when the server has no slot for that
		/// category. IsDeckChanged compares against this list to decide whether to save.
		/// </summary>
		private List<int> _originIds;

		// スロット表示用
		private Dictionary<string, SupportDeckSlotDisp> _slotDic;

		/// <summary>
		/// One slot's category and card. A slot with no server entry keeps a null category and a
		/// null card.
		/// </summary>
		public class SlotData
		{
			public string category;
			public App.WebAPI.CardData cardData;
		}

		Home mHome;

		private SelectCardDialogCtrl editSupportCardDialog;

		UISpriteList _supportTypeIconList;
		bool IsTutorial;

		public UISpriteList GetSupportTypeIconList()
		{
			return _supportTypeIconList;
		}

		//
		// Singleton
		//

		private static EditSupport _instance;
		/// <summary>
		/// Set in StartScene, so this returns null before the scene has started.
		/// </summary>
		public static EditSupport GetInstance()
		{
			return _instance;
		}

		//
		// SceneBase
		//
		/// <summary>
		/// シーン再開処理.
		/// </summary>
		protected override void StartScene()
		{
			// GameObject名をつけておくことでペアレントから本スクリプトのインスタンスをGetCompornentで取り出しやすくする
			gameObject.name = "EditSupport";

			_instance = this;

			mHome = Zenlavan.Singleton <Zenlavan.SceneManager>.Instance.RootScene.GetSubScene<Home>();

			// The tutorial runs only when no save record exists yet for the support tutorial; it
			// is marked as seen after the fade-in at the end of the sequence.
			if (!Zenlavan.SingletonGO<TutorialManager>.Instance.CheckTutorialSaveData
			   (TutorialManager.TUTORIAL_TYPE.DOJO_SUPPORT))
			{
				IsTutorial = true;
			}
			// Marks card data as stale so the serializer step below refetches all cards instead of
			// using cached data.
			Zenlavan.SingletonGO<UserDataManager>.Instance.SetNeedUpdateF((uint)UserDataManager.UPDATE_FLAG.API_CARD_GET_ALL);

			LocalSystem<NowLoading>.Instance.StartLoading_S();

			// Steps run strictly in order: fade out, fetch, build slots, load the dialog bundle,
			// the card list item and the canvas, build the UI, optional tutorial, fade in. SetUI
			// must stay after the slot-building step because it reads _slotDataList.
			Zenlavan.CoroutineManager.BeginSerializer()
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
				.Add(Zenlavan.SingletonGO<UserDataManager>.Instance.GetDataSerializer((uint)UserDataManager.UPDATE_FLAG.API_CARD_GET_ALL))
				.Add(() =>
				{
					_supportDeckList = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData <UDSupportDeckData>().GetSupportDeck();
				_cardDataList = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData <UDCardData>().GetSupportCardList();

					_slotDataList = new List<SlotData>(_supportCategory.Length);
					_originIds = new List <int>(_supportCategory.Length);
					// For each category, the matching server slot supplies the card id, which is
					// looked up by index among the owned cards. If no owned card matches, an empty
					// CardData is used so the slot still draws.
					for (int i = 0; i < _supportCategory.Length; ++i)
					{

						var slotdata = new SlotData();
						int originindex = 0;
						var supportdattaslot = GetSlotInfoFromCategory(_supportCategory[i]);
						if (supportdattaslot != null)
						{
							slotdata.category = supportdattaslot.category;
							originindex = supportdattaslot.cardId;
							var data = GetCardDataFromIndex(supportdattaslot.cardId);
							slotdata.cardData = data != null ? data : new App.WebAPI.CardData();
						}
						_originIds.Add(originindex);
						_slotDataList.Add(slotdata);
					}
					return null;
				})
				.Add(Zenlavan.ResourceLoader.LoadAssetBundlePPF(DIALOG_BUNDLE_NAME), (object handle) =>
				{
					_dialogBundle = handle as Zenlavan.AssetBundleHandleBase;
					return null;
				})
				.Add(Zenlavan.ResourceLoader.LoadPrefab(DOJO_BUNDLE_NAME, "UI_Parts_Card_Child"), (object obj) =>
				{
				// 本体
				var assetObject = obj as Zenlavan.AssetBundleAssetObject;
					if (assetObject != null)
					{
						_cardListItem = assetObject.Asset as UnityEngine.GameObject;
					}
					return null;
				})
			.Add(Zenlavan.ResourceLoader.LoadPrefab(SUPPORT_BUNDLE_NAME, "UI_Canvas_Support",
			Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance()
			.GetRootContent("UIRootMain").parent), (object obj) =>
			{
				// canvas
				_top = obj as UnityEngine.GameObject;
				_topCanvas = _top.GetComponent<UnityEngine.Canvas>();

				_UILayoutParty = _top.transform.FindChild("UI_Layout_Party").gameObject;
				SetUI();

				// The loading indicator is hidden once the UI exists, before the tutorial and the
				// fade-in.
				LocalSystem<NowLoading>.Instance.EndLoading_S();


				return null;
			})
			.Add(Zenlavan.CoroutineManager.If(() => IsTutorial,
			Zenlavan.SingletonGO<TutorialManager>.Instance.LoadDialog(TutorialManager.TUTORIAL_TYPE.DOJO_SUPPORT)))
			.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false), dummy =>
			{
				if (IsTutorial)
				{
					Zenlavan.SingletonGO<TutorialManager>.Instance.StartDialog(0);
					Zenlavan.SingletonGO<TutorialManager>.Instance.ApplyTutorialSave(TutorialManager.TUTORIAL_TYPE.DOJO_SUPPORT);
				}
				return null;
			})
			.AsStart();
		}

		/// <summary>
		/// Binds each "SupportN" child to the category at the same position, wiring tap to the
		/// selection dialog and long press to card details, then draws each slot's current card.
		/// The second loop looks up every category, so all five slot objects must have been found.
		/// </summary>
		private void SetUI()
		{
			mHome.SetMenuTitle(this);

			_supportTypeIconList = _UILayoutParty.transform.FindChild("Icon_Battle").GetComponent<UISpriteList>();

			// スロット作成
			_slotDic = new Dictionary<string, SupportDeckSlotDisp>();
			var keys = new string[5] { "Support1", "Support2", "Support3", "Support4", "Support5" };
			var window = _UILayoutParty.transform.FindChild("Tab_Selectl/Tab_Trick/Select/Window").gameObject;
			for (int i = 0; i < _supportCategory.Length; i++)
			{
				var supportgo = window.transform.FindChild(keys[i]).gameObject;

				if (supportgo != null)
				{
					var disp = new SupportDeckSlotDisp(supportgo, i, SupportDeckSlotDisp.OwnerType.MINE);
					disp.ClickAction = OpenSupportSelectDialog;
					disp.LongPressAction = OpenCardDetail;
					_slotDic.Add(_supportCategory[i], disp);
				}
			}

			for (int i = 0; i < _supportCategory.Length; i++)
			{

				_slotDic[_supportCategory[i]].SetUI(_slotDataList[i].cardData);
			}
		}

		/// <summary>
		/// Ignores out-of-range indices and replaces a null slot with an empty one. The card is
		/// swapped only when the new index differs from the current one, using an empty CardData if
		/// the index is not owned, and then the slot is redrawn and the card-set sound plays.
		/// Re-picking the same card does nothing.
		/// </summary>
		private void UpdateSlotDisp(int slotindex, int cardIndex)
		{
			if (_slotDataList == null || 0 > slotindex || _slotDataList.Count <= slotindex)
				return;

			var slot = _slotDataList[slotindex];
			if (slot == null)
			{
				_slotDataList[slotindex] = new SlotData();
				slot = _slotDataList[slotindex];
			}

			if (slot.cardData == null || slot.cardData.index != cardIndex)
			{
				var data = GetCardDataFromIndex(cardIndex);
				_slotDataList[slotindex].cardData = data != null ? data : new App.WebAPI.CardData();

				_slotDic[_supportCategory[slotindex]].SetUI(_slotDataList[slotindex].cardData);

				Zenlavan.SingletonGO<AppSoundManager>.GetInstance().PlaySE("Dojo_Deck_CardSet");
			}
		}


		/// <summary>
		/// Returns the first slot whose card index matches, or INVALID_PARAM (-1) if none does.
		/// </summary>
		private int CheckEquippedSlot(int index)
		{
			for (int i = 0; i < _slotDataList.Count; ++i)
			{
				if (_slotDataList[i].cardData != null && _slotDataList[i].cardData.index == index)
				{
					return i;
				}
			}
			return INVALID_PARAM;
		}


		// カード選択ダイアログ生成
		private void OpenSupportSelectDialog(int slotindex)
		{

			// Fetched afresh on every open, then narrowed to the tapped slot's category.
			var cardlist = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData <UDCardData>().GetSupportCardList();

			cardlist = GetSupportCardListByCategory(ref cardlist, _supportCategory[slotindex]);

			List<int> disableIndexList;
			//今装備中のやつは省くように処理する
			disableIndexList = GetEquipedIndexList();

			// The dialog is created once and reused. SetData and SetCallback run on every open so
			// that the list and the captured slotindex match the slot just tapped.
			if (editSupportCardDialog == null)
			{
				editSupportCardDialog = SelectCardDialogCtrl.GetInstance(_dialogBundle, "EditSupportCardDialog", _cardListItem);
				//ユニット以外だったらサポート個人編成として表示制御
				editSupportCardDialog.SetListType(MenuDefine.eCardListType.SUPPORT);
			}

			if (slotindex == 0)
			{
				editSupportCardDialog.SetData(SelectCardDialogCtrl.eDialogType.SUPPORT_SELECT_FREE, ref cardlist, disableIndexList);
			}
			else
			{
				editSupportCardDialog.SetData(SelectCardDialogCtrl.eDialogType.SUPPORT_SELECT, ref cardlist, disableIndexList);
			}
			// Action puts the chosen card into this slot and marks it. LongPress opens the card's
			// details one sorting order above the dialog, with lock changes reported back to the
			// dialog.
			editSupportCardDialog.SetCallback((dialogTarget, dialogType, dialogCbParams) =>
			{
				switch (dialogType)
				{
					case Zenlavan.DialogBase.CallbackType.Action:
						{
							var cardData = dialogCbParams[0] as App.WebAPI.CardData;
							if (cardData != null)
							{
                                UpdateSlotDisp(slotindex, cardData.index);
                                Zenlavan.SingletonGO<UIPartsCardChild.CardABManager>.GetInstance().AddMarkedCard(cardData);
                            }
						}
						break;
					case Zenlavan.DialogBase.CallbackType.LongPress:
						{
							var cardData = dialogCbParams[0] as App.WebAPI.CardData;
							if (cardData != null)
							{
								var entryParam = new CardDetails.SceneEntryParam();

								entryParam.mode = CardDetails.eDetailMode.OWNED;
								entryParam.cardData = cardData;
								entryParam.UpdateLockCallBack = editSupportCardDialog.SetLockCardData;

								//ダイアログの子にする
								var parent = editSupportCardDialog.gameObject.GetComponent<UnityEngine.Canvas>();
								entryParam.canvasSortingOrder = parent.sortingOrder + 1;

								EntrySubScene<CardDetails>(entryParam);
							}
						}
						break;
				}
				return null;
			});

			editSupportCardDialog.StartDisplay();
		}

		/// <summary>
		/// Opens details only when the slot holds a real card (cardId above 0). Lock changes are
		/// written back to _cardDataList through SetLockCardData.
		/// </summary>
		private void OpenCardDetail(int slotindex)
		{
			var _linksup = _slotDataList[slotindex];

			if (_linksup != null && _linksup.cardData != null && 0 < _linksup.cardData.cardId)
			{
				var entryParam = new CardDetails.SceneEntryParam();

				entryParam.mode = CardDetails.eDetailMode.OWNED;
				entryParam.cardData = _linksup.cardData;
				entryParam.UpdateLockCallBack = SetLockCardData;

				//ダイアログの子にする
				entryParam.canvasSortingOrder = _topCanvas.sortingOrder + 1;

				EntrySubScene<CardDetails>(entryParam);
			}
		}

		public List<App.WebAPI.CardData> GetIgnoredCardList(ref List<App.WebAPI.CardData> cardDataList)
		{
			var ret = new List<App.WebAPI.CardData>();

			foreach (var cardData in cardDataList)
			{
				// Keeps only cards whose index does not match any slot's card index.
				if (CheckEquippedSlot(cardData.index) == INVALID_PARAM)
				{
					ret.Add(cardData);
				}
			}

			return ret;
		}

		/// <summary>
		/// Always returns a new list. A null input gives an empty list, "free" gives a copy of
		/// everything, and any other category keeps only cards whose master-data buffId matches the
		/// table value. An unknown category gives an empty list, and a buffId that is not an
		/// integer makes int.Parse throw.
		/// </summary>
		public List<App.WebAPI.CardData> GetSupportCardListByCategory(ref List<App.WebAPI.CardData> dataList, string category)
		{
			if (dataList == null)
				return new List<App.WebAPI.CardData>();

			if (category == "free")
				return new List<App.WebAPI.CardData>(dataList);

			var ret = new List<App.WebAPI.CardData>();
			foreach (var data in dataList)
			{
				if (_buffIdTable.ContainsKey(category))
				{
					var typeid = _buffIdTable[category];

					var cardSupport = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(CardSupport)) as CardSupport;
					var supportInfo = cardSupport.GetSupportInfoFromID(data.cardId);
					if (supportInfo != null && typeid == int.Parse(supportInfo.baseData.buffId))
					{

						ret.Add(data);
					}
				}

			}
			return ret;
		}
		/// <summary>
		/// Indices of the cards held by non-null slots, passed to the dialog as disabled entries so
		/// that one card cannot fill two slots. A slot holding an empty CardData also contributes
		/// its index value.
		/// </summary>
		public List<int> GetEquipedIndexList()
		{
			var listent = new List<int>();

			foreach (var slotdata in _slotDataList)
			{
				if (slotdata == null)
				{
					continue;
				}
				if (slotdata.cardData != null)
				{
					listent.Add(slotdata.cardData.index);
				}
			}
			return listent;
		}


		/// <summary>
		/// Linear search of the owned cards by index; returns null when none matches.
		/// </summary>
		public App.WebAPI.CardData GetCardDataFromIndex(int index)
		{
			foreach (var data in _cardDataList)
			{
				if (data.index == index)
				{
					return data;
				}
			}

			return null;
		}

		/// <summary>
		/// First server slot whose category matches, or null if none does.
		/// </summary>
		public App.WebAPI.SupportDeckSlot GetSlotInfoFromCategory(string category)
		{
			foreach (var data in _supportDeckList)
			{
				if (data.category == category)
					return data;
			}

			return null;
		}


		// 変更されているかどうか
		private bool IsDeckChanged(ref List<int> ids)
		{
			// The same list object means unchanged, and a null list or a different length means
			// changed. Otherwise the lists are compared position by position; for example,
			// {5,0,0,0,0} against {5,7,0,0,0} counts as changed at position 1.
			bool result = false;

			if (System.Object.ReferenceEquals(this._originIds, ids))
			{
				result = false;
			}
			else if (this._originIds == null || ids == null || this._originIds.Count != ids.Count)
			{
				result = true;
			}
			else
			{
				for (var i = 0; i < this._originIds.Count; ++i)
				{
					if (!this._originIds[i].Equals(ids[i]))
					{
						result = true;
						break;
					}
				}
			}

			return result;
		}

		//
		// SceneBase
		//
		/// <summary>
		/// シーン破棄可能判定.
		/// </summary>
		public override bool RequestCurrentDestroy()
		{
			// Each slot's card index in category order, with 0 for an empty slot. This list is
			// both the save request and the input to IsDeckChanged.
			var ids = new List<int>(MAX_SUPPORT_DECK_SLOT);
			for (int i = 0; i < MAX_SUPPORT_DECK_SLOT; ++i)
			{
				ids.Add(_slotDataList[i] != null && _slotDataList[i].cardData != null ? _slotDataList[i].cardData.index : 0);
			}

			// サポートデッキ保存API
			var api = new API_SetSupportCardData
			(
				ids,
				(result_info, result_code, result) =>
				{
					//レスポンス情報受取
					var setSupportDeckData = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<UDSupportDeckData>();
					// On success, the returned deck replaces the cached support deck data.
					setSupportDeckData.SetSupportDeck(result.dataList);
				},
				EndApiCBError
			);

			// Fades out, saves only if the deck changed (with the loading indicator shown around
			// the call), destroys the scene, then fades back in. The method returns true without
			// waiting for these steps.
			Zenlavan.CoroutineManager.BeginSerializer()
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
				.Add(Zenlavan.CoroutineManager.If(() => IsDeckChanged(ref ids), Zenlavan.CoroutineManager.Coroutine(() =>
				{
					LocalSystem<NowLoading>.Instance.StartLoading_S();
					return api.CallCoroutine();
				},
				(object at) =>
				{
					LocalSystem<NowLoading>.Instance.EndLoading_S();
					return null;
				})))
				.Add(() =>
				{
					UnityEngine.Object.Destroy(this);
					return null;
				})
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
				.AsStart();
			return true;
		}
		/// <summary>
		/// シーン破棄時の呼び出し.
		/// </summary>
		protected override void DestroyScene()
		{
			// The selection dialog is destroyed and cleared here along with the canvas and the
			// tutorial dialog.
			if (editSupportCardDialog != null)
			{
				UnityEngine.Object.Destroy(editSupportCardDialog.gameObject);
				editSupportCardDialog = null;
			}
			mHome.DispOffMenuTitle();
			// Canvasの破棄指示
			UnityEngine.Object.Destroy(_top);
			_top = null;

			Zenlavan.SingletonGO<TutorialManager>.Instance.DestroyDialog();
		}

		/// <summary>
		/// Hides the loading indicator shown by the save step, so a failed save does not leave it
		/// on screen.
		/// </summary>
		private Zenlavan.EnhancedEnumerator EndApiCBError(string result_info, int result_code)
		{
			LocalSystem<NowLoading>.Instance.EndLoading_S();
			return null;
		}

		private void EndApiCBComplete(string result_info, int result_code, API_SetSupportCardData.ResultData result)
		{
		}

		/// <summary>
		/// Passed to card details as the lock callback. It sets locked to 1 or 0 on the first owned
		/// card with the given index, skips null entries, and does nothing before the list is
		/// loaded.
		/// </summary>
		public void SetLockCardData(int id, bool locked)
		{
			if (_cardDataList == null)
				return;

			foreach (var data in _cardDataList)
			{
				if (data == null)
					continue;

				if (data.index == id)
				{
					data.locked = locked ? 1 : 0;
					break;
				}
			}
		}
	}
}
