/*
 * Drives one card icon view and a shared icon and seen-card manager. The outer class wraps a card
 * prefab's child widgets, which it finds by fixed transform paths. It fills them from card data
 * and master data. The SetDetail overloads build a CardContainer through GetContainer, and Setting
 * then applies the sprites, level, power, status, rarity frame and New trigger. The nested
 * CardABManager singleton caches icon textures from asset bundles in a dict shared by all views,
 * where a null value means a load is in flight. It also keeps the marked-card list, calls each
 * registered view's RefreshNewIcon when that list changes, and batches saves into its Update.
 */
using System.Collections;
using System.Collections.Generic;
using App.WebAPI;
using App.MasterData;
using static ChrDefine;
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;

namespace App
{
	public class UIPartsCardChild
	{
		/// <summary>
		/// Singleton shared by every card view. It owns the icon texture cache, the set of
		/// requested icon ids, the view refresh callbacks and the deferred saving of
		/// MarkedCardSave.
		/// </summary>
		public class CardABManager : SingletonGO<CardABManager>
		{
			/// <summary>
			/// Maps an icon id to its loaded asset. A key whose value is null is being loaded;
			/// SetIcon polls until the value is filled, or until the key is removed.
			/// </summary>
			public Dictionary<string, AssetBundleAssetObject> dict = new Dictionary<string, AssetBundleAssetObject>();
			/// <summary>
			/// Ids whose load was already requested. LoadCardIcon uses it to start at most one load
			/// per id, until UnloadAllCardIcon or a failed load removes the id.
			/// </summary>
			private List<string> _registerIdList = new List<string>();
			/// <summary>
			/// RefreshNewIcon delegates of the views, added by Setting. RefreshCradsNewIcon calls
			/// each one with its isOnlyClear argument.
			/// </summary>
			public List<System.Action<bool>> callBackList = new List<System.Action<bool>>();
			/// <summary>
			/// Chooses which branch Setting takes: the one that tracks and cancels the previous
			/// icon coroutine, or the one that does not.
			/// </summary>
			public bool IsNewCardSetting = true;
			/// <summary>
			/// ClearCheck runs a clear-only refresh once _clearCounter exceeds this, so on the 51st
			/// call since the last refresh.
			/// </summary>
			readonly int CLEAR_COUNT = 50;
			private int _clearCounter = 0;
			/// <summary>
			/// Save currently running. Update ends it before it starts a newer one.
			/// </summary>
			private EnhancedEnumerator _saveProc;
			/// <summary>
			/// Set by every marked-list change so that several changes lead to a single save in the
			/// next Update.
			/// </summary>
			private bool _needUpdateFlag = false;

			/// <summary>
			/// Unloads every cached handle, then empties both the cache and the registry, so the
			/// next LoadCardIcon reloads from the bundle. Entries that are still null are skipped.
			/// SetIcon coroutines waiting on a removed key exit on their next poll.
			/// </summary>
			public void UnloadAllCardIcon()
			{
				foreach (var obj in dict)
				{
					if (obj.Value != null && obj.Value.Handle != null)
					{
						obj.Value.Handle.UnloadAssets();
					}
				}
				dict.Clear();
				_registerIdList.Clear();
			}

			/// <summary>
			/// Does nothing for an id that is already registered, including ids marked by
			/// RegisterId. Otherwise it registers the id and starts _LoadCardIcon without waiting
			/// for it.
			/// </summary>
			public void LoadCardIcon(string id)
			{
				if (_registerIdList.Contains(id))
				{
					return;
				}
				_registerIdList.Add(id);
				_LoadCardIcon(id).AsStart();
			}

			public bool IsRegisterId(string id)
			{
				return _registerIdList.Contains(id);
			}

			/// <summary>
			/// Marks an id as requested without loading it, so a later LoadCardIcon for that id
			/// starts nothing.
			/// </summary>
			public void RegisterId(string id)
			{
				if (_registerIdList.Contains(id))
				{
					return;
				}
				_registerIdList.Add(id);
			}

			/// <summary>
			/// Loads the icon texture for an id into dict. For id "1001" it opens
			/// "textures/card_icon/Card_1001_i.assetbundle" and then loads the asset "Card_1001_i"
			/// from it.
			/// </summary>
			IEnumerator _LoadCardIcon(string id)
			{
				var fileName = "Card_" + id + "_i";
				if (!dict.ContainsKey(id))
				{
					// The null placeholder tells Setting and SetIcon that a load is under way.
					dict[id] = null;
					var ABcoroutine = ResourceLoader.LoadAssetBundlePPF(null, "textures/card_icon/" + fileName + ".assetbundle");
					DebugLog.Print(string.Empty,"`{0}` is Load",fileName);
					while (ABcoroutine.MoveNext())
					{
						yield return ABcoroutine.Current;
					}
					// The loader's last yielded value is taken as the bundle handle.
					var handle = ABcoroutine.Current as AssetBundleHandleBase;
					// On failure both the registry entry and the placeholder are removed. A later
					// LoadCardIcon can then try again, and any waiting SetIcon stops polling.
					if (handle == null)
					{
						_registerIdList.Remove(id);
						dict.Remove(id);
						AppDbg.Debug.LogError("UIPartsCardChild LoadIcon : AssetBundle LoadError {0}", fileName);
						yield break;
					}
					var coroutine = handle.LoadAssetAsync<Texture2D>(fileName);
					while (coroutine.MoveNext())
					{
						yield return coroutine.Current;
					}
					dict[id] = coroutine.Current as AssetBundleAssetObject;
				}
			}

			/// <summary>
			/// Setting calls this on every use. Each call counts toward the periodic clear-only
			/// refresh.
			/// </summary>
			public void ClearCheck()
			{
				_clearCounter++;
				if (_clearCounter > CLEAR_COUNT)
				{
					RefreshCradsNewIcon(true);
				}
			}

			/// <summary>
			/// Resets the counter and calls every registered callback. The list is copied first
			/// because RefreshNewIcon can remove itself from callBackList, and changing a list
			/// during its own foreach would throw.
			/// </summary>
			public void RefreshCradsNewIcon(bool isOnlyClear)
			{
				_clearCounter = 0;
				var loadingList = new List<System.Action<bool>>(callBackList);
				foreach (var callBack in loadingList)
				{
					callBack.Invoke(isOnlyClear);
				}
			}

			/// <summary>
			/// Returns the marked-list initialisation for the caller to drive, for example at
			/// startup before any IsNew check.
			/// </summary>
			public EnhancedEnumerator LoadMarked()
			{
				return InitMarkedList().AsEnhanced();	
			}

			/// <summary>
			/// Loads MarkedCardSave. If its list is empty, the list is filled with every card the
			/// user owns in the four categories, each marked complete, so none of them shows as
			/// new. A save is then flagged.
			/// </summary>
			IEnumerator InitMarkedList()
			{
				var coroutine = SingletonGO<SaveDataManager>.Instance.Load<MarkedCardSave>();
				while (coroutine.MoveNext())
				{
					yield return coroutine.Current;
				}
				if(SingletonGO<SaveDataManager>.Instance.GetData<MarkedCardSave>().markedCardList.Count == 0)
				{
					var allcardList = new List<CardData>();
					allcardList.AddRange(SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetExAtkCardList());
					allcardList.AddRange(SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSpAtkCardList());
					allcardList.AddRange(SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSupportCardList());
					allcardList.AddRange(SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetOrnamentCardList());
					foreach(var cardData in allcardList)
					{
						MarkedCardData data = new MarkedCardData()
						{
							category = (CardCategory)cardData.category,
							cardId = cardData.cardId,
							isComp = true,
						};
						SingletonGO<SaveDataManager>.Instance.GetData<MarkedCardSave>().markedCardList.Add(data);
					}
					_needUpdateFlag = true;
				}
			}

			/// <summary>
			/// Matches on category (compared as int) and cardId. When the entry is already
			/// complete, it returns with no save and no refresh. Otherwise the entry is completed,
			/// or created as complete, and added to the list. A save is flagged, and all views
			/// re-evaluate New because isOnlyClear is false.
			/// </summary>
			public void AddMarkedCard(CardData cardData)
			{
				MarkedCardData matchingElement = SingletonGO<SaveDataManager>.Instance.GetData<MarkedCardSave>().markedCardList.Find(x => (int)x.category == cardData.category && x.cardId == cardData.cardId);
				if(matchingElement != null)
				{
					if (matchingElement.isComp)
					{
						return;
					}
					matchingElement.isComp = true;
				}
				else
				{
					matchingElement = new MarkedCardData()
					{
						category = (CardCategory)cardData.category,
						cardId = cardData.cardId,
						isComp = true,
					};
				}
				SingletonGO<SaveDataManager>.Instance.GetData<MarkedCardSave>().markedCardList.Add(matchingElement);
				_needUpdateFlag = true;
				RefreshCradsNewIcon(false);
			}

			/// <summary>
			/// Records a card without setting isComp, so IsNewGasha turns false for it while IsNew
			/// still depends on isComp. It returns early when any entry already exists, and it
			/// triggers no view refresh.
			/// </summary>
			public void AddMarkedCardFromGasha(CardData cardData)
			{
				if(SingletonGO<SaveDataManager>.Instance.GetData<MarkedCardSave>().markedCardList.Find(x => (int)x.category == cardData.category && x.cardId == cardData.cardId) != null)
				{
					return;
				}
				MarkedCardData matchingElement = new MarkedCardData()
				{
					category = (CardCategory)cardData.category,
					cardId = cardData.cardId,
				};
				SingletonGO<SaveDataManager>.Instance.GetData<MarkedCardSave>().markedCardList.Add(matchingElement);
				_needUpdateFlag = true;
			}
			
			/// <summary>
			/// Returns false for cards without master info or with a nonzero subRare. A card
			/// missing from the list is new, and a listed card is new while its isComp is false.
			/// </summary>
			public bool IsNew(CardData cardData)
			{
				if (cardData.mstCardInfo == null || cardData.mstCardInfo.baseData.subRare != 0)
				{
					return false;
				}
				var cardList = SingletonGO<SaveDataManager>.Instance.GetData<MarkedCardSave>().markedCardList;
				var matchingElement = cardList.Find(x => (int)x.category == cardData.category && x.cardId == cardData.cardId);
				if (matchingElement == null) //リストになかった場合
				{
					return true;
				}
				return !matchingElement.isComp;
			}

			/// <summary>
			/// Same filter as IsNew, but any list entry, complete or not, makes the card not new.
			/// </summary>
			public bool IsNewGasha(CardData cardData)
			{
				if (cardData.mstCardInfo == null || cardData.mstCardInfo.baseData.subRare != 0)
				{
					return false;
				}
				var cardList = SingletonGO<SaveDataManager>.Instance.GetData<MarkedCardSave>().markedCardList;
				var matchingElement = cardList.Find(x => (int)x.category == cardData.category && x.cardId == cardData.cardId);
				return matchingElement == null;
			}

			/// <summary>
			/// Does nothing until a change has set the flag. It clears the flag before saving so
			/// that changes made during the save flag a new one.
			/// </summary>
			void Update()
			{
				if (!_needUpdateFlag)
				{
					return;
				}
				_needUpdateFlag = false;
				if (_saveProc != null)
				{
					_saveProc.End();
				}
				// Saves a clone rather than the live object that later AddMarkedCard calls modify.
				_saveProc = SingletonGO<SaveDataManager>.Instance.Save(SingletonGO<SaveDataManager>.Instance.GetData<MarkedCardSave>().Clone() as MarkedCardSave);
				SaveDone().AsStart();
			}

			/// <summary>
			/// Runs the captured save to its end. It clears _saveProc only if no newer save has
			/// replaced it in the meantime.
			/// </summary>
			IEnumerator SaveDone()
			{
				var proc = _saveProc;
				while (proc.MoveNext())
				{
					yield return proc.Current;
				}
				if (_saveProc == proc)
				{
					_saveProc = null;
				}
			}
			
		}

		/// <summary>
		/// Chooses which stat GetContainer computes into container.power. With NON, Setting shows
		/// an empty power text.
		/// </summary>
		public enum PowerType
		{
			NON,
			HP,
			ATK,
			DEF,
			CRITICAL,
			MOVE,
		}
		
		/// <summary>
		/// Its int value indexes statusSpriteListTbl, which has six entries, one per value. NON
		/// shows the hide sprite instead of the table's empty entry.
		/// </summary>
		public enum StatusType
		{
			NON,
			NOW_USE,
			NOW_EQUIP,
			NOW_LOCK,
			LIMIT,
			UNGAINED,
		}

		/// <summary>
		/// Display values assembled by GetContainer. The locked value is filled in only by
		/// SetDetail(CardData).
		/// </summary>
		public class CardContainer
		{
			public CardCategory category;
			public int cardId;
			public string iconId;
			public int buffId;
			public int locked;
			public int level;
			public int power;
			public int rare;
		}

		public GameObject gameObject;
		public List<GameObject> inStateList = new List<GameObject>();
		public List<Image> inStateImageList = new List<Image>();
		public Button button;
		public Animator animator;
		public Image cardImage;
		public Image frameImage;
		public Image bgImage;
		public Image selectImage;
		public Text powerText;
		public Image statusImage;
		public Image buffImage;
		public Image lockImage;
		public Image categoryImage;
		public Text levelText;
		public GameObject countGO;
		public Text countText;
		public Button buttonPlus;
		public GameObject outStateObject;
		public Image outStateImage;
		public GameObject useHideGO;
		public CardData cardData = new CardData();
		public bool needShowLock = true;
		public bool needShowNew = true;
		public PowerType needShowPowerType = PowerType.NON;
		public StatusType needShowStatusType = StatusType.NON;
		/// <summary>
		/// One entry per inStateList slot. GetContainer overwrites it from the skill data of EXATK
		/// and SPATK cards, and ClearData resets it.
		/// </summary>
		public eKENGEKI_STATUS[] inState = new eKENGEKI_STATUS[3];
		public eKENGEKI_STATUS outState = eKENGEKI_STATUS.WAIT;
		/// <summary>
		/// When true, both New checks use IsNewGasha, and needShowNew is not applied.
		/// </summary>
		public bool isUsedFromGasha = false;
		/// <summary>
		/// When false, Setting leaves the card image and the New trigger untouched.
		/// </summary>
		private bool isIconLoad = true;
		/// <summary>
		/// Runner of the icon wait started in the IsNewCardSetting branch. It is kept so the next
		/// Setting can stop it before a different card's icon is shown.
		/// </summary>
		private Zenlavan.CoroutineManager.ExecuteCoroutine _lastIconSetCoroutine;

		/// <summary>
		/// Indexed by container.buffId, which is parsed from master data, so only buff ids 0 to 3
		/// have an entry.
		/// </summary>
		static readonly string[] BuffSpriteListTbl = new string[] 
		{
			"UI_BattleIcon_16_6",
			"UI_BattleIcon_16_7",
			"UI_BattleIcon_16_8",
			"UI_BattleIcon_16_9",
		};

		/// <summary>
		/// Indexed by category value minus one, so a category value of 1 selects the first entry.
		/// </summary>
		static readonly string[] categorySpriteListTbl = new string[] 
		{
			"UI_Card_Icon_Type_01",
			"UI_Card_Icon_Type_02",
			"UI_Card_Icon_Type_03",
			"UI_Card_Icon_Type_04"
		};

		/// <summary>
		/// Indexed by (int)StatusType. Index 0 matches NON, which is never looked up.
		/// </summary>
		static readonly string[] statusSpriteListTbl = new string[]
		{
			string.Empty,
			"UI_Card_Icon_Tex_Use",
			"UI_Card_Icon_Tex_Equ",
			"UI_Card_Icon_Tex_Lock",
			"UI_Card_Icon_Tex_Limit",
			"UI_Card_Icon_Tex_TBD"
		};
		
		/// <summary>
		/// Indexed by the int value of an eKENGEKI_STATUS. An empty entry hides that state slot in
		/// Setting.
		/// </summary>
		static readonly string[] IOSpriteListTbl = new string[]
		{
			string.Empty,
			"UI_Card_Icon_System_01",
			"UI_Card_Icon_System_02",
			string.Empty,
			"UI_Card_Icon_System_03",
			"UI_Card_Icon_System_04",
			"UI_Card_Icon_System_05"
		};

		/// <summary>
		/// Indexed by container.rare. Rare 4 gives "UI_Icon_Rare_SR", and rare 0 gives an empty
		/// name.
		/// </summary>
		static readonly string[] rareFrameSpriteTbl = new string[]
		{
			string.Empty,
			"UI_Icon_Rare_N",
			"UI_Icon_Rare_HN",
			"UI_Icon_Rare_R",
			"UI_Icon_Rare_SR",
			"UI_Icon_Rare_SSR"
		};
		
		/// <summary>
		/// Background counterpart of rareFrameSpriteTbl, with the same rare indices.
		/// </summary>
		static readonly string[] rareBGSpriteTbl = new string[]
		{
			string.Empty,
			"UI_Icon_Rare_N_BG",
			"UI_Icon_Rare_HN_BG",
			"UI_Icon_Rare_R_BG",
			"UI_Icon_Rare_SR_BG",
			"UI_Icon_Rare_SSR_BG"
		};
		
		/// <summary>
		/// Finds every widget by a fixed path under the target. If the prefab lacks one of these
		/// children, the lookup returns null and the GetComponent call on it throws.
		/// </summary>
		public UIPartsCardChild(Transform target)
		{
			gameObject = target.gameObject;
			animator = target.GetComponent<Animator>();
			button = target.GetComponent<Button>();
			cardImage = target.FindChild("Pos/Point/Card").GetComponent<Image>();
			frameImage = target.FindChild("Pos/Point/Frame").GetComponent<Image>();
			bgImage = target.FindChild("Pos/Point/BG").GetComponent<Image>();
			buttonPlus = target.FindChild("Pos/plus/Btn_Plus").GetComponent<Button>();
			selectImage = target.FindChild("Pos/Point/Select").GetComponent<Image>();
			powerText = target.FindChild("Pos/Point/Text_Num").GetComponent<Text>();
			statusImage = target.FindChild("Pos/Point/Icon_Center").GetComponent<Image>();
			countGO = target.FindChild("Pos/Point/Count").gameObject;
			countText = target.FindChild("Pos/Point/Count/Text_Num").GetComponent<Text>();
			buffImage = target.FindChild("Pos/Point/Bill/Icon_Support").GetComponent<Image>();
			levelText = target.FindChild("Pos/Point/Bill/Text_Lv_Num").GetComponent<Text>();
			categoryImage = target.FindChild("Pos/Point/Bill/Type").GetComponent<Image>();
			// Slot order must match the inState indices that Setting uses.
			inStateList.Add(target.FindChild("Pos/Point/Bill/BG_Start_01").gameObject);
			inStateList.Add(target.FindChild("Pos/Point/Bill/BG_Start_02").gameObject);
			inStateList.Add(target.FindChild("Pos/Point/Bill/BG_Start_03").gameObject);
			inStateImageList.Add(target.FindChild("Pos/Point/Bill/BG_Start_01/Icon_BG_Start_01").GetComponent<Image>());
			inStateImageList.Add(target.FindChild("Pos/Point/Bill/BG_Start_02/Icon_BG_Start_02").GetComponent<Image>());
			inStateImageList.Add(target.FindChild("Pos/Point/Bill/BG_Start_03/Icon_BG_Start_03").GetComponent<Image>());
			outStateObject = target.FindChild("Pos/Point/Bill/BG_End").gameObject;
			outStateImage = target.FindChild("Pos/Point/Bill/BG_End/Icon_BG_End").GetComponent<Image>();
			lockImage = target.FindChild("Pos/Point/Icon_LocK").GetComponent<Image>();
			// Root under the target that SetHide turns off and on.
			useHideGO = gameObject.transform.FindChild("Pos").gameObject;
			isIconLoad = true;
		}

		public void SetHide(bool toHide)
		{
			useHideGO.SetActive(!toHide);
		}

		/// <summary>
		/// These setters only store flags. Setting and RefreshNewIcon read them later, so call them
		/// before SetDetail.
		/// </summary>
		public void SetUsedFromGasha(bool fromGasha)
		{
			isUsedFromGasha = fromGasha;
		}

		public void SetShowNew(bool flag)
		{
			needShowNew = flag;
		}

		public void SetShowLock(bool flag)
		{
			needShowLock = flag;
		}

		public void SetButtonEnnble(bool flag)
		{
			if(button != null) {
				button.enabled = flag;
			}
		}
		
		public void SetIconLoad(bool flag)
		{
			isIconLoad = flag;
		}

		/// <summary>
		/// cardData is stored first because GetContainer reads this.cardData.level, not an
		/// argument.
		/// </summary>
		public void SetDetail(CardData cardData)
		{
			this.cardData = cardData;
			CardContainer container = GetContainer((CardCategory)cardData.category,cardData.cardId);
			container.locked = cardData.locked;
			Setting(container);
		}

		/// <summary>
		/// For a helper's support card. A cardId of 0 shows an empty rarity placeholder without
		/// calling Setting, so no callback is registered and the New trigger is left as it was.
		/// </summary>
		public void SetDetail(API_GetHelperList.SupportCardData cardData)
		{
			this.cardData = new CardData();
			if(cardData.cardId == 0)
			{
				var hide = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_HIDE);
				for(int index = 0; index < inState.Length; ++index)
				{
					inStateList[index].SetActive(false);
				}
				outStateObject.SetActive(false);

				var frame = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_CARD_RARE);
				frameImage.sprite = frame.Get("UI_Icon_Rare_None");

				var bg = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_CARD_RAREBG);
				bgImage.sprite = bg.Get("UI_Icon_Rare_None_BG");
				
				cardImage.enabled = true;
				cardImage.sprite = hide.Get(0);
				buffImage.sprite = hide.Get(0);
				categoryImage.sprite = hide.Get(0);
				statusImage.sprite = hide.Get(0);
				lockImage.gameObject.SetActive(false);
				levelText.text = string.Empty;
				powerText.text = string.Empty;
				return;
			}
			// Builds a local CardData from the helper data. locked is never copied, so the
			// container keeps 0 and the lock icon stays off.
			this.cardData.cardId = cardData.cardId;
			this.cardData.category = (int)CardCategory.SUPPORT;
			this.cardData.level = cardData.level;
			this.cardData.exp = cardData.exp;
			this.cardData.awakeCnt = (int)cardData.awakeCnt;
			CardContainer container = GetContainer(CardCategory.SUPPORT,cardData.cardId);
			Setting(container);
		}

		/// <summary>
		/// Resets the view's data, then plays the Remove_ON trigger or, if isRemoveCard is false,
		/// hides the Pos root.
		/// </summary>
		public void SetDetail(bool isRemoveCard = true)
		{
			ClearData();
			if (isRemoveCard)
			{
				FreeUtil.SetTrigger(animator, "Remove_ON", 4);
			}
			else
			{
				SetHide(true);
			}
		}

		/// <summary>
		/// For library entries. A null libraryData shows an unknown placeholder with the button
		/// disabled and New off. A state of 1 shows UNGAINED with the button not interactable and
		/// no New mark. Any other state shows a normal, interactable card.
		/// </summary>
		public void SetDetail(LibraryCardData libraryCardData)
		{
			cardData = libraryCardData.cardData;
			Button buttonComp = gameObject.GetComponent<Button>();
			UIButtonCtrl buttonCtrlComp = gameObject.GetComponent<UIButtonCtrl>();
			if (libraryCardData.libraryData == null)
			{
				var hide = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_HIDE);
				for (int index = 0; index < inState.Length; ++index)
				{
					inStateList[index].SetActive(false);
				}
				outStateObject.SetActive(false);
				var frame = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_CARD_RARE);
				frameImage.sprite = frame.Get("UI_Icon_Rare_Unknown");
				var bg = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_CARD_RAREBG);
				bgImage.sprite = bg.Get("UI_Icon_Rare_None_BG");
				cardImage.enabled = true;
				cardImage.sprite = hide.Get(0);
				buffImage.sprite = hide.Get(0);
				categoryImage.sprite = hide.Get(0);
				statusImage.sprite = hide.Get(0);
				lockImage.gameObject.SetActive(false);
				levelText.text = string.Empty;
				powerText.text = string.Empty;
				if (buttonComp != null)
				{
					buttonComp.enabled = false;
					buttonComp.interactable = true;
				}
				if(buttonCtrlComp != null)
				{
					buttonCtrlComp.BtnInteractable = false;
				}
				FreeUtil.SetTrigger(animator, "New_OFF", 3);
				needShowNew = false;
				return;
			}
			if (buttonCtrlComp != null)
			{
				buttonCtrlComp.BtnInteractable = true;
			}
			if (libraryCardData.libraryData.state == 1)
			{
				SetStatus(StatusType.UNGAINED);
				if (buttonComp != null)
				{
					buttonComp.enabled = true;
					buttonComp.interactable = false;
				}
				needShowNew = false;
			}
			else
			{
				SetStatus(StatusType.NON);
				if (buttonComp != null)
				{
					buttonComp.enabled = true;
					buttonComp.interactable = true;
				}
				needShowNew = true;
			}
			// SetStatus runs before this so that Setting picks up the new needShowStatusType.
			CardContainer container = GetContainer((CardCategory)cardData.category, cardData.cardId);
			SettingForLibrary(container);
		}

		/// <summary>
		/// Updates the sprite now and also stores the type, so the next Setting shows the same
		/// status.
		/// </summary>
		public void SetStatus(StatusType type)
		{
			needShowStatusType = type;
			var hide = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_HIDE);
			var use = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_USE);
			
			if(type == StatusType.NON)
			{
				statusImage.sprite = hide.Get(0);
			}
			else
			{
				statusImage.sprite = use.Get(statusSpriteListTbl[(int)type]);
			}
		}

		/// <summary>
		/// 0 hides the count badge. Any other value, negatives included, shows the badge and plays
		/// Count_ON.
		/// </summary>
		public void SetCount(int count)
		{
			if(count == 0)
			{
				countGO.SetActive(false);
				countText.text = string.Empty;
			}
			else
			{
				countGO.SetActive(true);
				countText.text = count.ToString();
				FreeUtil.SetTrigger(animator, "Count_ON", 2);
			}
		}

		/// <summary>
		/// Writes into the power text. The next Setting replaces it.
		/// </summary>
		public void SetStatusText(string text)
		{
			if(powerText == null)
			{
				return;
			}
			powerText.text = text;
		}

		/// <summary>
		/// Called through callBackList. A view with no animator or with a cleared card (cardId 0)
		/// removes itself. A clear-only call stops after that check, and any other call
		/// re-evaluates the New trigger.
		/// </summary>
		void RefreshNewIcon(bool isOnlyCrear)
		{
			if(animator == null || cardData.cardId == 0)
			{
				SingletonGO<CardABManager>.GetInstance().callBackList.Remove(RefreshNewIcon);
				return;
			}

			if(isOnlyCrear)
			{
				return;
			}

			// By operator precedence, needShowNew only applies in the IsNew branch and not when
			// isUsedFromGasha is true.
			bool isNew = isUsedFromGasha ? SingletonGO<CardABManager>.GetInstance().IsNewGasha(cardData) : SingletonGO<CardABManager>.GetInstance().IsNew(cardData) && needShowNew;
			if (isNew)
			{
				FreeUtil.SetTrigger(animator, "New_ON", 3);
			}
			else
			{
				FreeUtil.SetTrigger(animator, "New_OFF", 3);
			}
		}

		/// <summary>
		/// Looks up the master record for the category. If the record is missing, the container
		/// keeps its defaults: rare 0, a null iconId and power 0. For EXATK and SPATK it also
		/// overwrites this view's inState and outState as a side effect.
		/// </summary>
		public CardContainer GetContainer(CardCategory category, int cardId)
		{
			var container = new CardContainer();
			container.category = category;
			container.cardId = cardId;
			switch (category)
			{
				case CardCategory.EXATK:
				{
					var info = Singleton<MasterDataManager>.GetInstance(true).GetAccessObject<CardExatk>(null).GetExAtkInfoFromIDNew(cardId);
					if (info != null)
					{
						container.iconId = info.baseData.iconId;
						// Level comes from this.cardData, so the caller must have stored the card
						// before calling this.
						container.level = cardData.level;
						inState = info.skillData.inState;
						outState = info.skillData.outState;
						container.rare = info.baseData.rare;
						switch (needShowPowerType)
						{
							case PowerType.HP:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.hpMin, info.baseData.hpMax);
								break;
							case PowerType.ATK:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.atkMin, info.baseData.atkMax);
								break;
							case PowerType.DEF:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.defMin, info.baseData.defMax);
								break;
							case PowerType.CRITICAL:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.criticalMin, info.baseData.criticalMax);
								break;
							case PowerType.MOVE:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.movMin, info.baseData.movMax);
								break;
						}
					}
					break;
				}
				case CardCategory.SPATK:
				{
					var info = Singleton<MasterDataManager>.GetInstance(true).GetAccessObject<CardSpatk>(null).GetSpAtkInfoFromIDNew(cardId);
					if (info != null)
					{
						container.iconId = info.baseData.iconId;
						container.level = cardData.level;
						inState = info.skillData.inState;
						outState = info.skillData.outState;
						container.rare = info.baseData.rare;
						switch (needShowPowerType)
						{
							case PowerType.HP:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.hpMin, info.baseData.hpMax);
								break;
							case PowerType.ATK:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.atkMin, info.baseData.atkMax);
								break;
							case PowerType.DEF:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.defMin, info.baseData.defMax);
								break;
							case PowerType.CRITICAL:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.criticalMin, info.baseData.criticalMax);
								break;
							case PowerType.MOVE:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.movMin, info.baseData.movMax);
								break;
						}
					}
					break;
				}
				case CardCategory.SUPPORT:
				{
					var info = Singleton<MasterDataManager>.GetInstance(true).GetAccessObject<CardSupport>(null).GetSupportInfoFromIDNew(cardId);
					if (info != null)
					{
						container.iconId = info.baseData.iconId;
						if(info.baseData.buffId != null)
						{
							// int.Parse throws on a non-numeric buffId. A null buffId leaves
							// buffId at 0.
							container.buffId = int.Parse(info.baseData.buffId);
						}
						container.level = cardData.level;
						container.rare = info.baseData.rare;
						switch (needShowPowerType)
						{
							case PowerType.HP:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.hpMin, info.baseData.hpMax);
								break;
							case PowerType.ATK:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.atkMin, info.baseData.atkMax);
								break;
							case PowerType.DEF:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.defMin, info.baseData.defMax);
								break;
							case PowerType.CRITICAL:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.criticalMin, info.baseData.criticalMax);
								break;
							case PowerType.MOVE:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.movMin, info.baseData.movMax);
								break;
						}
					}
					break;
				}
				case CardCategory.ORNAMENT:
				{
					var info = Singleton<MasterDataManager>.GetInstance(true).GetAccessObject<CardOrnament>(null).GetOrnamentInfoFromIDNew(cardId);
					if (info != null)
					{
						container.iconId = info.baseData.iconId;
						// Ornaments show no level, because GetLevelString returns an empty string
						// for 0. Their power still uses cardData.level.
						container.level = 0;
						container.rare = info.baseData.rare;
						switch (needShowPowerType)
						{
							case PowerType.HP:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.hpMin, info.baseData.hpMax);
								break;
							case PowerType.ATK:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.atkMin, info.baseData.atkMax);
								break;
							case PowerType.DEF:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.defMin, info.baseData.defMax);
								break;
							case PowerType.CRITICAL:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.criticalMin, info.baseData.criticalMax);
								break;
							case PowerType.MOVE:
								container.power = Utility.CalculateCardParameterByLevel(cardData.level, info.baseData.maxLevel, info.baseData.movMin, info.baseData.movMax);
								break;
						}
					}
					break;
				}
			}
			return container;
		}

		/// <summary>
		/// Applies a container to the widgets. It registers this view for New refreshes, then
		/// handles the icon, the New mark, the category-specific state slots, the lock, level,
		/// power, status and rarity. It returns early for an empty card.
		/// </summary>
		void Setting(CardContainer container)
		{
			SingletonGO<CardABManager>.GetInstance().ClearCheck();
			// The callback is registered once per view; a repeat Setting call replaces the earlier entry.
			// ClearCheck on the line above prunes dead entries every 51 calls.
			SingletonGO<CardABManager>.GetInstance().callBackList.Remove(RefreshNewIcon);
			SingletonGO<CardABManager>.GetInstance().callBackList.Add(RefreshNewIcon);
			SetHide(false);
			// An empty card clears the view's data and plays Remove_Btn. Its callback stays
			// registered until a refresh, when RefreshNewIcon removes it because cardId is 0.
			if(container.cardId == 0)
			{
				ClearData();
				FreeUtil.SetTrigger(animator, "Remove_Btn", 4);
				return;
			}
			FreeUtil.SetTrigger(animator, "Remove_OFF", 4);
			var hide = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_HIDE);
			// The icon id comes from cardData.mstCardInfo, not from container.iconId. When it is
			// empty, no load starts and the card image keeps its previous state.
			var iconId = cardData.mstCardInfo != null? cardData.mstCardInfo.baseData.iconId : string.Empty;
			if (isIconLoad)
			{
				if (SingletonGO<CardABManager>.GetInstance().IsNewCardSetting)
				{
					// Stops the previous card's pending icon wait and destroys its runner object,
					// so a reused view does not later receive an older icon. Load_OFF resets the
					// loading animation that wait had started.
					if (_lastIconSetCoroutine != null)
					{
						_lastIconSetCoroutine.StopAllCoroutines();
						GameObject.Destroy(_lastIconSetCoroutine.gameObject);
						_lastIconSetCoroutine = null;
					
						FreeUtil.SetTrigger(animator, "Load_OFF", 5);
					}
				
					var dict = SingletonGO<CardABManager>.GetInstance().dict;
					// Cache hit: the sprite is built at once from the loaded texture.
					if (dict.ContainsKey(iconId) && dict[iconId] != null)
					{
						var tex = dict[iconId].Asset as Texture2D;
						cardImage.enabled = true;
						cardImage.sprite = Utility.CreateSpriteFromTex2D(tex);
						FreeUtil.SetTrigger(animator, "Load_OFF", 5);
					}
					else if (!string.IsNullOrEmpty(iconId))
					{
						// Cache miss: the image is hidden and a load is requested (repeat requests
						// for an id are ignored), and SetIcon waits for the texture. The
						// completion callback clears the stored runner.
						cardImage.enabled = false;
						SingletonGO<CardABManager>.GetInstance().LoadCardIcon(iconId);
						_lastIconSetCoroutine = SetIcon(iconId).AsStart("SetIcon_" + iconId, arg =>
						{
							_lastIconSetCoroutine = null;
							return null;
						});
					}
				}
				else
				{
					// Same lookup as the branch above, but the SetIcon coroutine is neither stored
					// nor stopped later.
					var dict = SingletonGO<CardABManager>.GetInstance().dict;
					if (dict.ContainsKey(iconId) && dict[iconId] != null)
					{
						var tex = dict[iconId].Asset as Texture2D;
						cardImage.enabled = true;
						cardImage.sprite = Utility.CreateSpriteFromTex2D(tex);
						FreeUtil.SetTrigger(animator, "Load_OFF", 5);
					}
					else if (!string.IsNullOrEmpty(iconId))
					{
						cardImage.enabled = false;
						SingletonGO<CardABManager>.GetInstance().LoadCardIcon(iconId);
						SetIcon(iconId).AsStart();
					}
				}
				// Same precedence as in RefreshNewIcon: needShowNew is ignored for gasha use.
				bool isNew = isUsedFromGasha ? SingletonGO<CardABManager>.GetInstance().IsNewGasha(cardData) : SingletonGO<CardABManager>.GetInstance().IsNew(cardData) && needShowNew;
				if (isNew)
				{
					FreeUtil.SetTrigger(animator, "New_ON", 3);
				}
				else
				{
					FreeUtil.SetTrigger(animator, "New_OFF", 3);
				}
			}
			switch (container.category)
			{
				case CardCategory.SPATK:
				{
					buffImage.sprite = hide.Get(0);
					var icon = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_SKILL);
					for(int index = 0; index < inStateList.Count; ++index)
					{
						// A slot past the end of inState or of IOSpriteListTbl is hidden rather
						// than indexed.
						if (inState.Length <= index || IOSpriteListTbl.Length <= index)
						{
							inStateList[index].SetActive(false);
						}
						else if (IOSpriteListTbl[(int)inState[index]] == string.Empty)
						{
							inStateList[index].SetActive(false);
						}
						else
						{
							inStateList[index].SetActive(true);
							inStateImageList[index].sprite = icon.Get(IOSpriteListTbl[(int)inState[index]]);
						}
					}
					outStateObject.SetActive(true);
					// The end-state slot is always shown for attack cards. Its sprite comes from
					// outState through the same table.
					outStateImage.sprite = icon.Get(IOSpriteListTbl[(int)outState]);
				}
				break;
			case CardCategory.EXATK:
				{
					buffImage.sprite = hide.Get(0);
					var icon = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_SKILL);
					for (int index = 0; index < inStateList.Count; ++index)
					{
						if (inState.Length <= index || IOSpriteListTbl.Length <= index)
						{
							inStateList[index].SetActive(false);
						}
						else if (IOSpriteListTbl[(int)inState[index]] == string.Empty)
						{
							inStateList[index].SetActive(false);
						}
						else
						{
							inStateList[index].SetActive(true);
							inStateImageList[index].sprite = icon.Get(IOSpriteListTbl[(int)inState[index]]);
						}
					}
					outStateObject.SetActive(true);
					outStateImage.sprite = icon.Get(IOSpriteListTbl[(int)outState]);
				}
				break;
				case CardCategory.SUPPORT:
				{
					var icon = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.BATTLE_ICON);
					// Support cards show their buff sprite and hide every state slot.
					buffImage.sprite = icon.Get(BuffSpriteListTbl[container.buffId]);
					for(int index = 0; index < inStateList.Count; ++index)
					{
						inStateList[index].SetActive(false);
					}
					outStateObject.SetActive(false);
				}
				break;
				case CardCategory.ORNAMENT:
				{
					var icon = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.BATTLE_ICON);
					buffImage.sprite = hide.Get(0);
					for(int index = 0; index < inStateList.Count; ++index)
					{
						inStateList[index].SetActive(false);
					}
					outStateObject.SetActive(false);
				}
				break;
			}
			var icons = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_TYPE);
			// Example: a category value of 2 selects "UI_Card_Icon_Type_02".
			categoryImage.sprite = icons.Get(categorySpriteListTbl[(int)container.category - 1]);
			// The lock icon needs both a nonzero locked value and needShowLock.
			if(container.locked != 0 && needShowLock)
			{
				lockImage.gameObject.SetActive(true);
			}
			else
			{
				lockImage.gameObject.SetActive(false);
			}
			
			levelText.text = GetLevelString(container.level);
			
			// Power is blank when needShowPowerType is NON; otherwise it is the value GetContainer
			// computed.
			powerText.text = ((container.cardId == 0 || needShowPowerType == PowerType.NON) ? string.Empty : container.power.ToString());

			var use = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_USE);
			if(needShowStatusType == StatusType.NON)
			{
				statusImage.sprite = hide.Get(0);
			}
			else
			{
				statusImage.sprite = use.Get(statusSpriteListTbl[(int)needShowStatusType]);
			}
			// Only the text is cleared. Whether the count badge is shown still follows the last
			// SetCount call.
			countText.text = string.Empty;
			var ratity = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_CARD_RARE);
			var rareVal = container.rare;
			// rare indexes both rarity tables, so a value of 1 selects "UI_Icon_Rare_N" and its BG
			// counterpart.
			frameImage.sprite = (container.cardId == 0) ? ratity.Get(0) : ratity.Get(rareFrameSpriteTbl[rareVal]);

			var ratityBG = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_CARD_RAREBG);
			bgImage.sprite = (container.cardId == 0) ? hide.Get(0) : ratityBG.Get(rareBGSpriteTbl[rareVal]);
		}

		/// <summary>
		/// Library cells show the full card but with level and power blanked after Setting.
		/// </summary>
		void SettingForLibrary(CardContainer container)
		{
			Setting(container);
			levelText.text = string.Empty;
			powerText.text = string.Empty;
		}

		/// <summary>
		/// Resets the per-card state that Setting and GetContainer read, including the three
		/// default in-state slots.
		/// </summary>
		void ClearData()
		{
			cardData = new CardData();
			needShowPowerType = PowerType.NON;
			needShowStatusType = StatusType.NON;
			inState = new eKENGEKI_STATUS[3];
			outState = eKENGEKI_STATUS.WAIT;
		}

		/// <summary>
		/// Waits until dict has a texture for the id, then shows it. It reads dict[id] directly, so
		/// it relies on the entry existing when it starts. It polls once per yield and stops early
		/// if the view's GameObject is destroyed or the key is removed by a failed load or an
		/// unload.
		/// </summary>
		IEnumerator SetIcon(string id)
		{
			var dict = SingletonGO<CardABManager>.GetInstance().dict;
			if (dict[id] == null)
			{
				FreeUtil.SetTrigger(animator, "Load_ON", 5);
			}
			while (dict[id] == null)
			{
				yield return null;
				if (gameObject == null || !dict.ContainsKey(id))
				{
					yield break;
				}
			}
			var fileName = "Card_" + id + "_i";
			var tex = dict[id].Asset as Texture2D;
			cardImage.enabled = true;
			cardImage.sprite = Utility.CreateSpriteFromTex2D(tex);
			FreeUtil.SetTrigger(animator, "Load_OFF", 5);
		}

		/// <summary>
		/// 0 gives an empty string. Levels up to 9 keep a space, as in "Lv. 5", and higher levels
		/// drop it, as in "Lv.12".
		/// </summary>
		string GetLevelString(int level)
		{
			var result = string.Empty;
			if (level == 0)
			{
				return result;
			}
			if (level <= 9)
			{
				result = "Lv. " + level;
			}
			else
			{
				result = "Lv." + level;
			}
			return result;
		}

		/// <summary>
		/// Loads a texture for an id straight into the given image, using dict but not the
		/// registry. When the entry is null, it starts its own bundle load rather than waiting. It
		/// disables the image if the bundle or the texture cannot be obtained.
		/// </summary>
		IEnumerator LoadImage(string id,Image image)
		{
			if(image == null)
			{
				yield break;
			}
			var dict = SingletonGO<CardABManager>.GetInstance().dict;
			
			FreeUtil.SetTrigger(animator, "Load_ON", 5);
			
			if (!dict.ContainsKey(id) || dict[id] == null)
			{
				dict[id] = null;
				var fileName = "Card_" + id + "_i";
				var ABcoroutine = ResourceLoader.LoadAssetBundlePPF(null, "textures/card_icon/" + fileName + ".assetbundle");
				DebugLog.Print(string.Empty,"`{0}` is Load",fileName);
				while (ABcoroutine.MoveNext())
				{
					yield return ABcoroutine.Current;
				}
				var handle = ABcoroutine.Current as AssetBundleHandleBase;
				if (handle == null)
				{
					image.enabled = false;
					FreeUtil.SetTrigger(animator, "Load_OFF", 5);
					yield break;
				}
				var coroutine = handle.LoadAssetAsync<Texture2D>(fileName);
				while (coroutine.MoveNext())
				{
					yield return coroutine.Current;
				}
				dict[id] = coroutine.Current as AssetBundleAssetObject;
			}
			// Waits in case the entry is still null after the load, then reads the texture.
			while (dict[id] == null)
			{
				yield return null;
			}
			var tex = dict[id].Asset as Texture2D;
			if (tex == null)
			{
				image.enabled = false;
				FreeUtil.SetTrigger(animator, "Load_OFF", 5);
				yield break;
			}
			image.enabled = true;
			image.sprite = Utility.CreateSpriteFromTex2D(tex);
			FreeUtil.SetTrigger(animator, "Load_OFF", 5);
		}

	}
}
