/*
 * Runs the party (deck) editing screen as a scene. StartScene builds one serialized coroutine that
 * fetches card, player, character and deck data, chooses the selected deck, loads prefabs from the
 * dojo bundle and then calls SetUI, which wires every button, tab, input and drag handler and sets
 * the step to Runing. All edits, copies, resets and deck switches read and replace the shared
 * QuestGO fields deckList and selectingDeckData. SetDetail or SetDetailCurrentTab then recomputes
 * the support and skill power sums and refreshes the child controllers. m_Step keeps most detail
 * views and dialogs from opening over one another. Pending edits are saved through API_SetDeckData
 * when switching decks, when opening Kaikaban and when leaving the scene, guided by needChangeAPI
 * and _needChangeAPISceneOut.
 */
namespace App.Scene {
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;
	using System.Collections.Generic;
	using System.Linq;
	using Zenlavan;
	using App.WebAPI;
	using App.MasterData;
	
	/// <summary>
	/// StartScene stores the running instance in _instance, so code without a reference can reach
	/// the current screen through GetInstance.
	/// </summary>
	[System.Serializable]
	public class EditParty : SceneBase {
		/// <summary>
		/// Overwritten by every StartScene, so it always refers to the most recently started
		/// EditParty.
		/// </summary>
		private static EditParty _instance;
		
		/// <summary>
		/// Current interaction step. Detail, dialog and sub-scene openers return early unless it is
		/// Runing, and their close callbacks set it back to Runing. It starts at Init as the enum
		/// default and SetUI moves it to Runing once the UI exists.
		/// </summary>
		private eStep m_Step;
		public eStep EditPartyStep { get { return m_Step; } set { m_Step = value; } }//現在の進行状況
		/// <summary>
		/// Raised whenever the selected deck changes locally: a name change, a support card pick,
		/// or a copy or reset save. Deck switches and OutSceneCallAPI use it to decide whether the
		/// current deck must be sent. It is cleared when such a save is started or succeeds.
		/// </summary>
		public bool needChangeAPI = false;//DeckのAPI投げた？
		/// <summary>
		/// Raised by every deck switch, so leaving the scene resends the current deck even after
		/// the switch's own save cleared needChangeAPI. It is cleared only when OutSceneCallAPI's
		/// save succeeds.
		/// </summary>
		private bool _needChangeAPISceneOut = false;//DeckのAPI投げた？、外に出る前にAPIを投げるか変数
		/// <summary>
		/// Source for the default party name format, the name error dialog texts and the OK button
		/// text.
		/// </summary>
		private LocalizedTextMapper _textMapper;
		/// <summary>
		/// Only Init, Runing, CardList, ChaDetail and CardDetail are actually reached by this
		/// class's own code.
		/// </summary>
		public enum eStep {
			Init=0,
			Runing,
			ChaList,
			ChaDetail,
			CardList,
			CardDetail,
			Exit
		}
		
		// Bundleの格納先
		public AssetBundleHandleBase dialogBundle;				// ダイアログ
		
		// Prefabの格納先
		private GameObject _top = null;
		/// <summary>
		/// Public so its sortingOrder can place the card details scene above this screen.
		/// OpenKaikaban disables it, and EndSubSceneNotify or CanvasTrue enables it again.
		/// </summary>
		public Canvas _topCanvas = null;//Topのキャンバス
		private GameObject _UILayoutParty = null;
		private GameObject _dialogGO = null;
		private Button _editButton = null;//編集
		private Button _copyButton = null;//コピー
		private Button _resetButton = null;//リセット
		/// <summary>
		/// Card views on the trick tab. Indices 0 and 1 show the deck's two support cards. Index 2
		/// shows the quest helper card and is active only when the scene was entered from a quest.
		/// </summary>
		private UIPartsCardChild[] _billCards = new UIPartsCardChild[3];
		/// <summary>
		/// Index 0 is the main character slot and index 1 the sub slot; Init receives i == 0 to
		/// tell them apart.
		/// </summary>
		private UIDeckController[] _deckController = new UIDeckController[2];
		/// <summary>
		/// Template prefabs taken from the dojo bundle during StartScene. Each stays null if the
		/// loaded object is not an AssetBundleAssetObject.
		/// </summary>
		public GameObject charaListItem = null;
		public GameObject cardListItem = null;
		public GameObject ornamentListItem = null;
		public GameObject copyDeckListItem = null;
		
		/// <summary>
		/// supportSumPower and skillSumPower are replaced by new instances on every SetDetail or
		/// SetDetailCurrentTab pass. A reader holding an old reference therefore keeps seeing stale
		/// totals.
		/// </summary>
		public CardPower abilitySumPower = null;
		public CardPower supportSumPower = null;
		public CardPower skillSumPower = null;
		
		private Text _titleName = null;
		private Text _deckNumberText = null;
		/// <summary>
		/// _titleNameObj and _nameFormObj are always switched as a pair. The form is shown while a
		/// name is being edited and the title text is shown otherwise.
		/// </summary>
		private GameObject _titleNameObj = null;
		private GameObject _nameFormObj = null;
		private InputField _nameInputField = null;
		
		/// <summary>
		/// Its active toggle name ("0", "1" or "2", set in SetUI) decides which tab
		/// SetDetailCurrentTab refreshes and which animator a deck switch plays.
		/// </summary>
		private ToggleGroup _tabToggleGroup = null;
		/// <summary>
		/// Each BaseBG object receives the shared drag EventTrigger entries. Each Select animator
		/// plays Fade_OUT, Fade_IN or Display around deck changes.
		/// </summary>
		private GameObject _tabTrickRaycast = null;
		private Animator _tabTrickAnimator = null;
		private GameObject _tabAidRaycast = null;
		private Animator _tabAidAnimator = null;
		private GameObject _tabDecRaycast = null;
		private Animator _tabDecAnimator = null;

		/// <summary>
		/// Added as components at runtime in SetUI and given this scene through Init. DestroyScene
		/// asks the ability and ornament controllers to drop their dialogs.
		/// </summary>
		private UIAbilityController _abilityController;
		private UIOrnamentController _ornamentController;
		private UIRankController _rankController;
		
		/// <summary>
		/// Receives the previously selected deck just before a copy moves the selection to the
		/// target deck.
		/// </summary>
		private DeckData _copySrcDeckData;
		/// <summary>
		/// Pointer positions written by the shared drag triggers. IsDrag is true from BeginDrag to
		/// EndDrag on any of the three tab backgrounds.
		/// </summary>
		public Vector2 startPos;
		public Vector2 nowPos;
		public Vector2 endPos;
		public bool IsDrag = false;
		
		/// <summary>
		/// Each flag is true while its tutorial has not been saved as seen. Each is cleared and
		/// saved the first time its dialog is started: the party tutorial on load, the aux tutorial
		/// on tab "1" and the ornament tutorial on tab "2".
		/// </summary>
		private bool _isPartyTutorial = false;
		private bool _isAuxTutorial = false;
		private bool _isOrnamentTutorial = false;

		/// <summary>
		/// The Home sub-scene of the root scene, used to set and clear the menu title.
		/// </summary>
		private Home mHome;

		//Menu
		private QuestGO _questGO;
		/// <summary>
		/// Non-null when the scene was entered with a QuestPartySelect parameter. In that case
		/// deckList and selectingDeckData are left as the quest set them, the helper card slot is
		/// shown and SetHide(true) goes to the rank controller.
		/// </summary>
		private QuestPartySelect _fromQuest;

		/// <summary>
		/// Created by the first OpenSupportDialog and reused afterwards. Its freeTag says which
		/// support slot the next pick fills.
		/// </summary>
		private CardDialogCtrl supportCardDialog;//サポートカード選択ダイアログ
		/// <summary>
		/// Keeps a second press of the edit button from resetting the input while editing is
		/// already under way.
		/// </summary>
		private bool isNameEdit = false;//名称編集中か

		/// <summary>
		/// Bundle that supplies dialogBundle and every list item prefab loaded in StartScene.
		/// </summary>
		readonly static string DOJO_BUNDLE_NAME = "ui/menu/doujou.assetbundle";
		
		#region Callback function
		//=============================================================
		public static EditParty GetInstance ()
		{
			// Returns null until some EditParty has run StartScene.
			return _instance;
		}
		#endregion

		#region implements SceneBase
		/// <summary>
		/// Each step of the chain below waits for the previous one. The data fetches finish before
		/// the deck selection step reads them, and SetUI runs only inside the canvas step, after
		/// dialogBundle and all list prefabs are in place. Tutorial dialogs are loaded only if at
		/// least one tutorial is pending, and the party tutorial starts after the fade back in.
		/// </summary>
		protected override void StartScene() {
			_instance = this;
			mHome = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>();//メニューバー操作用
			_questGO = LocalSystem<QuestGO>.Instance;
			_fromQuest = this.EntryParam as QuestPartySelect;//クエストに呼ばれたか

			//チュートリアル
			_isPartyTutorial = false;
			// CheckTutorialSaveData returning false means the tutorial has not been completed, so
			// the matching flag is raised.
			if(!SingletonGO<TutorialManager>.Instance.CheckTutorialSaveData(TutorialManager.TUTORIAL_TYPE.DOJO_PARTY)) {
				_isPartyTutorial = true;
			}
			if(!SingletonGO<TutorialManager>.Instance.CheckTutorialSaveData(TutorialManager.TUTORIAL_TYPE.DOJO_AUX)) {
				_isAuxTutorial = true;
			}
			if(!SingletonGO<TutorialManager>.Instance.CheckTutorialSaveData(TutorialManager.TUTORIAL_TYPE.DOJO_ORNAMENT)) {
				_isOrnamentTutorial = true;
			}
			
			// Paired with the EndLoading_S call made right after SetUI has built the screen.
			LocalSystem<NowLoading>.Instance.StartLoading_S();//ローディングに入らないように

			_textMapper = Singleton<LocalizeManager>.GetInstance().TextMapper;

			//ロード
			this.AsStart(
				CoroutineManager.BeginSerializer()//シリアライズ化
				.Add(
					LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))//フェード
				.Add(	
					SingletonGO<UserDataManager>.Instance.GetDataSerializer(UserDataManager.EUserData.eUD_CARD))//カードリスト
				.Add(	
					SingletonGO<UserDataManager>.Instance.GetDataSerializer(UserDataManager.EUserData.eUD_PLAYER))//プレイヤーデータ
				.Add(	
					SingletonGO<UserDataManager>.Instance.GetDataSerializer(UserDataManager.EUserData.eUD_CHARACTER))//キャラクターリスト
				.Add(
					SingletonGO<UserDataManager>.Instance.GetDataSerializer(UserDataManager.EUserData.eUD_DECK))//デッキリスト
				.Add(delegate() {//デッキリストと選択中DeckDataを当てる
					// Coming from a quest, both branches are empty because the quest side already
					// filled deckList and selectingDeckData. Otherwise deckList becomes a new list
					// holding the user's decks, and the deck whose id matches the player's
					// mainDeckId is selected from it.
					if(_fromQuest != null) {//クエストから来た場合はそちらでとってくる
					} else {
						//デッキリスト設定
						_questGO.deckList = new List<DeckData>(SingletonGO<UserDataManager>.Instance.GetData<UDDeckData>().GetDeckList());
					}
					if(_fromQuest != null) {//クエストから来た場合はそちらでとってくる
					} else {
						//選択中のデッキを設定
						_questGO.selectingDeckData = API_GetDeckUserDataAllList.GetDeckDataFromId(_questGO.deckList, SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.mainDeckId);
					}
					return null;
				}
				)
				.Add(
					CoroutineManager.Coroutine(() => {
						// The popup window is placed under the parent of UIRootMain.
						// ChangeDeckError later uses it as the host for its name error dialog.
						return ResourceLoader.LoadPrefabFromResources("UI/Common/", "UI_Canvas_Window_PopUP", SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent, false);
					},
					delegate (object loadobj) {//簡単なダイアログ作成
						_dialogGO = loadobj as GameObject;
						return null;
					}))
				.Add(
					ResourceLoader.LoadAssetBundlePPF(DOJO_BUNDLE_NAME),
					delegate(object handle) {
						// Kept so the copy, reset and support card dialogs can all be created from
						// this bundle later.
						dialogBundle = handle as AssetBundleHandleBase;
						return null;
					})
				.Add(
					ResourceLoader.LoadPrefab(DOJO_BUNDLE_NAME, "UI_Parts_Cha_Child"),//キャラプレハブロード
					delegate(object obj) {
						// The same cast and null check apply to every prefab step below, so a
						// failed load leaves that template null instead of throwing here.
						AssetBundleAssetObject bundleObj = obj as AssetBundleAssetObject;
						if (bundleObj != null) {
							charaListItem = bundleObj.Asset as GameObject;
						}
						return null;
					}
				)
				.Add(
					ResourceLoader.LoadPrefab(DOJO_BUNDLE_NAME, "UI_Parts_Card_Child"),//カードプレハブロード
					delegate(object obj) {
						AssetBundleAssetObject bundleObj = obj as AssetBundleAssetObject;
						if (bundleObj != null) {
							cardListItem = bundleObj.Asset as GameObject;
						}
						return null;
					}
				)
				.Add(
					ResourceLoader.LoadPrefab(DOJO_BUNDLE_NAME, "UI_Parts_Party_Tab_Dec_List"),//おめかしプレハブロード
					delegate(object obj) {
						AssetBundleAssetObject bundleObj = obj as AssetBundleAssetObject;
						if (bundleObj != null) {
							ornamentListItem = bundleObj.Asset as GameObject;
						}
						return null;
					}
				)
				.Add(
					ResourceLoader.LoadPrefab(DOJO_BUNDLE_NAME, "UI_Parts_Party_Data_Child"),//コピー2枚表示
					delegate(object obj) {
						AssetBundleAssetObject bundleObj = obj as AssetBundleAssetObject;
						if (bundleObj != null) {
							copyDeckListItem = bundleObj.Asset as GameObject;
						}
						return null;
					}
				)
				.Add(
					ResourceLoader.LoadPrefab(DOJO_BUNDLE_NAME, "UI_Canvas_Party", SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent, true),//仮
					delegate(object obj) {
						// The party canvas is the screen root and is loaded with the last argument
						// true, unlike the list templates. SetUI needs _UILayoutParty and is
						// called only here, and the loading overlay ends right after it.
						_top = obj as GameObject;
						_topCanvas = _top.GetComponent<Canvas>();
						_UILayoutParty = _top.transform.FindChild("UI_Layout_Party").gameObject;
						SetUI();
						LocalSystem<NowLoading>.Instance.EndLoading_S();//ロードに入らないように
						return null;
					}
				)
				//チュートリアル単位でDialogをロード
				.Add(
					CoroutineManager.If(
						()=>_isPartyTutorial || _isAuxTutorial || _isOrnamentTutorial,
						SingletonGO<TutorialManager>.Instance.LoadDialog(TutorialManager.TUTORIAL_TYPE.DOJO_PARTY))
				)
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
				// チュートリアル
				.Add(delegate() {
					// The party tutorial runs once, as soon as the screen is visible. Dialog index
					// 0 is used here, index 1 for the aux tab and index 2 for the ornament tab.
					if(_isPartyTutorial) {
						_isPartyTutorial = false;
						// チュートリアルダイアログ表示開始
						SingletonGO<TutorialManager>.Instance.StartDialog(0);
						SingletonGO<TutorialManager>.Instance.ApplyTutorialSave(TutorialManager.TUTORIAL_TYPE.DOJO_PARTY , true);//チュートリアル完了記入
					}
					return null;
				}	)
				, null, null, null, false
			);
		}
		
		/// <summary>
		/// UI初期設定
		/// </summary>
		/// <returns></returns>
		private void SetUI() {
			// Builds the screen once. It finds children by path under UI_Layout_Party, hooks the
			// events, attaches the rank, deck, ability and ornament controllers, plays Fade_IN on
			// all three tabs, fills them through SetDetail and finally sets Runing. If a path is
			// missing, FindChild gives null and the chained call throws.
			mHome.SetMenuTitle(this);
			//ボタンイベント
			API_CheckNickname apiCheckNickname = new API_CheckNickname(
				delegate(string result_info, int result_code, API_CheckNickname.ResultData data) {
					_titleName.text = _nameInputField.text;
					_questGO.selectingDeckData.name = _nameInputField.text;
					needChangeAPI = true;
					isNameEdit = false;
					_titleNameObj.SetActive(true);
					_nameFormObj.SetActive(false);
					LocalSystem<NowLoading>.Instance.EndLoading_S();//ローディングに入らないように
				},
				ChangeDeckError,
				delegate() {
					LocalSystem<NowLoading>.Instance.EndLoading_S();//ローディングに入らないように
				}
			);
			
			_editButton = _UILayoutParty.transform.FindChild("Title/Btn_Edit").GetComponent<Button>();
			// Swaps the title for the input form, seeded with the current name and focused. A
			// press while already editing only plays the sound.
			_editButton.onClick.AddListener(delegate () {
				SoundPlayer.OK();
				if(!isNameEdit) {
					_titleNameObj.SetActive(false);
					_nameFormObj.SetActive(true);
					_nameInputField.text = _titleName.text;
					_nameInputField.ActivateInputField();
					isNameEdit = true;
				}
			});

			_copyButton = _UILayoutParty.transform.FindChild("Title/Btn_Copy").GetComponent<Button>();
			// The copy dialog gets the selected deck and the deck list by ref. When it reports
			// Action with a target deck as the first parameter, the selected deck's contents are
			// saved under the target's deckId, and after the save the target becomes the
			// selection.
			_copyButton.onClick.AddListener(delegate () {
				SoundPlayer.OK();
				//ダイアログを開く
				PartyCopyDialogCtrl partyCopyDlg = PartyCopyDialogCtrl.GetInstance(dialogBundle, copyDeckListItem);
				partyCopyDlg.SetData(_questGO.selectingDeckData, ref _questGO.deckList);//デッキリスト参照渡し
				//コールバック
				partyCopyDlg.SetCallback(
					delegate(DialogBase dialogTarget, DialogBase.CallbackType dialogType, object[] dialogCbParams)
					{
						// Other callback types and an empty or missing parameter array do nothing.
						if(dialogType == DialogBase.CallbackType.Action) {
							if(dialogCbParams == null || dialogCbParams.Length <= 0) {
								return null;
							}
							
							DeckData tmpDeckData = dialogCbParams[0] as DeckData;
							DeckData deckData = new DeckData();
							// Position of the target deck in deckList. After the save it is used
							// both to write the result back and to select that entry.
							int index = _questGO.deckList.IndexOf(tmpDeckData);
							
							Animator animator = _tabTrickAnimator;
							// The selected deck's main and sub slots. Below, their fields are
							// copied into new SlotData objects, so the request does not share
							// these objects.
							SlotData firstSlotData = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetSlotDataNew(_questGO.selectingDeckData.deckId, _questGO.selectingDeckData.mainId);
							SlotData secondSlotData = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetSlotDataNew(_questGO.selectingDeckData.deckId, _questGO.selectingDeckData.subId);
							
							//文字列とカードは選択中のデータから取得
							deckData.name = _questGO.selectingDeckData.name;
							// Only deckId comes from the target deck. For example, copying deck 2
							// onto deck 5 sends a DeckData with deckId 5 and deck 2's name,
							// characters, support cards, bonuses, abilities and ornaments.
							deckData.deckId = tmpDeckData.deckId;
							deckData.mainId = _questGO.selectingDeckData.mainId;
							deckData.subId = _questGO.selectingDeckData.subId;
							deckData.supportCardId1 = _questGO.selectingDeckData.supportCardId1;
							deckData.supportCardId2 = _questGO.selectingDeckData.supportCardId2;
							
							//スロットの中身も参照渡しなので作り直し
							SlotData copyFirstSlotData = new SlotData();
							if(copyFirstSlotData != null) {
								copyFirstSlotData.deckId = firstSlotData.deckId;
								copyFirstSlotData.charaId = firstSlotData.charaId;
								copyFirstSlotData.spatkId1 = firstSlotData.spatkId1;
								copyFirstSlotData.spatkId2 = firstSlotData.spatkId2;
								copyFirstSlotData.spatkId3 = firstSlotData.spatkId3;
								copyFirstSlotData.exatkId = firstSlotData.exatkId;
							}
							
							SlotData copySecondSlotData = new SlotData();
							if(copySecondSlotData != null) {
								copySecondSlotData.deckId = secondSlotData.deckId;
								copySecondSlotData.charaId = secondSlotData.charaId;
								copySecondSlotData.spatkId1 = secondSlotData.spatkId1;
								copySecondSlotData.spatkId2 = secondSlotData.spatkId2;
								copySecondSlotData.spatkId3 = secondSlotData.spatkId3;
								copySecondSlotData.exatkId = secondSlotData.exatkId;
							}
							
							// Each list and each ability or ornament entry is rebuilt, so the new
							// deck shares no list or entry object with the source deck.
							deckData.abilityBonusList = new List<int>();
							for(int i = 0; i < _questGO.selectingDeckData.abilityBonusList.Count; i++) {
								deckData.abilityBonusList.Add(_questGO.selectingDeckData.abilityBonusList[i]);
							}
							deckData.auxiliaryAbilityList = new List<DeckData.AbilityList>();
							for(int i = 0; i < _questGO.selectingDeckData.auxiliaryAbilityList.Count; i++) {
								DeckData.AbilityList aaa = new DeckData.AbilityList();
								aaa.id = _questGO.selectingDeckData.auxiliaryAbilityList[i].id;
								aaa.cardId = _questGO.selectingDeckData.auxiliaryAbilityList[i].cardId;
								aaa.isLock = _questGO.selectingDeckData.auxiliaryAbilityList[i].isLock;
								deckData.auxiliaryAbilityList.Add(aaa);
							}
							deckData.auxiliaryOrnamentList = new List<DeckData.OrnamentList>();
							for(int i = 0; i < _questGO.selectingDeckData.auxiliaryOrnamentList.Count; i++) {
								DeckData.OrnamentList ooo = new DeckData.OrnamentList();
								ooo.id = _questGO.selectingDeckData.auxiliaryOrnamentList[i].id;
								ooo.cardId = _questGO.selectingDeckData.auxiliaryOrnamentList[i].cardId;
								deckData.auxiliaryOrnamentList.Add(ooo);
							}
							
							//API
							API_SetDeckData setDeck = new API_SetDeckData(deckData, copyFirstSlotData, copySecondSlotData,
								delegate(string result_info, int result_code, API_SetDeckData.ResultData result) {
									// The success callback only raises needChangeAPI. The
									// serializer step below receives the API result and writes it
									// into deckList.
									needChangeAPI = true;
								},
								ChangeDeckError);
							
							//編集画面を閉じてから外に出るのでAPIを投げるタイミングだけ変える
							this.AsStart(
								CoroutineManager.BeginSerializer()
								.Add(FreeUtil.SetTriggerAndWaitPlus(animator, "Fade_OUT"))//アニメーション開始
								.Add(
									CoroutineManager.Coroutine(setDeck.CallCoroutine().AsEnumerator,
									delegate (object obj) {
										// If the result is not an API_SetDeckData.ResultData,
										// UpdateDeckData receives null and changes nothing.
										API_SetDeckData.ResultData resultData = obj as API_SetDeckData.ResultData;
										UpdateDeckData(index, resultData);
										return null;
									}
								))
								.Add(delegate() {
									// Runs while the tab is faded out. The old selection is kept,
									// the copied-to deck becomes the selection, and the title,
									// number and all tabs are refreshed before Fade_IN.
									_copySrcDeckData = _questGO.selectingDeckData;//退避
									_questGO.selectingDeckData = _questGO.deckList[index];
									_titleName.text = _questGO.selectingDeckData.name;
									_deckNumberText.text = _questGO.selectingDeckData.deckId.ToString();
									SetDetail();
									return null;
								})
								.Add(FreeUtil.SetTriggerAndWaitPlus(animator, "Fade_IN"))//アニメーション開始
								, "Copy Party");
						}
						return null;
					});
				partyCopyDlg.StartDisplay();
			});

			_resetButton = _UILayoutParty.transform.FindChild("Title/Btn_Reset").GetComponent<Button>();
			_resetButton.onClick.AddListener(delegate () {
				SoundPlayer.OK();
				//ダイアログを開く
				PartyResetDialogCtrl partyResetDlg = PartyResetDialogCtrl.GetInstance(dialogBundle, null);
				partyResetDlg.SetData(_questGO.selectingDeckData);
				partyResetDlg.SetCallback(
					delegate(DialogBase dialogTarget, DialogBase.CallbackType dialogType, object[] dialogCbParams)
					{
						// On Action the selected deck is replaced by a default deck. It gets a
						// localized name formatted with its deckId, main character 1, no sub
						// character or support cards, an empty bonus list, and as many blank
						// ability and ornament entries as the deck had.
						if(dialogType == DialogBase.CallbackType.Action) {
							//デッキ計算
							int index = _questGO.deckList.IndexOf(_questGO.selectingDeckData);
							
							//デッキを秘伝にリセットする
							Animator animator = _tabTrickAnimator;
							
							//文字列とカードは選択中のデータから取得
							DeckData deckData = new DeckData();
							// The deck keeps its id; only its contents are reset.
							deckData.deckId = _questGO.selectingDeckData.deckId;
							// The 1800.Def_PartyName text is the format and the deck id is
							// argument 0, so each reset deck's name carries its own number.
							string nameFormat = _textMapper.GetText("1800.Def_PartyName");
							deckData.name = string.Format(nameFormat, _questGO.selectingDeckData.deckId);
							deckData.mainId = 1;//秘伝使い
							deckData.subId = 0;
							deckData.supportCardId1 = 0;
							deckData.supportCardId2 = 0;
							
							//スロットの中身も参照渡しなので作り直し
							SlotData newFirstSlotData = new SlotData();
							// The main slot is bound to character 1 and the sub slot keeps
							// SlotData defaults, in line with mainId 1 and subId 0 above.
							if(newFirstSlotData != null) {
								newFirstSlotData.deckId = _questGO.selectingDeckData.deckId;
								newFirstSlotData.charaId = 1;//秘伝使いなので
							}
							
							SlotData newSecondSlotData = new SlotData();
							if(newSecondSlotData != null) {
								newSecondSlotData.deckId = _questGO.selectingDeckData.deckId;
							}
							
							deckData.abilityBonusList = new List<int>();
							deckData.auxiliaryAbilityList = new List<DeckData.AbilityList>();
							// Blank entries keep each list the same length as before.
							// UpdateDeckData then writes result entries into deckList's existing
							// entries by position.
							for(int i = 0; i < _questGO.selectingDeckData.auxiliaryAbilityList.Count; i++) {
								DeckData.AbilityList aaa = new DeckData.AbilityList();
								deckData.auxiliaryAbilityList.Add(aaa);
							}
							deckData.auxiliaryOrnamentList = new List<DeckData.OrnamentList>();
							for(int i = 0; i < _questGO.selectingDeckData.auxiliaryOrnamentList.Count; i++) {
								DeckData.OrnamentList ooo = new DeckData.OrnamentList();
								deckData.auxiliaryOrnamentList.Add(ooo);
							}
							
							//API
							API_SetDeckData setDeck = new API_SetDeckData(deckData, newFirstSlotData, newSecondSlotData,
								delegate(string result_info, int result_code, API_SetDeckData.ResultData result) {
									needChangeAPI = true;
								},
								ChangeDeckError);
							
							//編集画面を閉じてから外に出るのでAPIを投げるタイミングだけ変える
							this.AsStart(
								CoroutineManager.BeginSerializer()
								.Add(FreeUtil.SetTriggerAndWaitPlus(animator, "Fade_OUT"))//アニメーション開始
								.Add(
									CoroutineManager.Coroutine(setDeck.CallCoroutine().AsEnumerator,
									delegate (object obj) {
										API_SetDeckData.ResultData resultData = obj as API_SetDeckData.ResultData;
										UpdateDeckData(index, resultData);
										return null;
									}
								))
								.Add(delegate() {
									// The entry at the same index is selected again, so the UI
									// shows the values UpdateDeckData wrote back.
									_questGO.selectingDeckData = _questGO.deckList[index];
									_titleName.text = _questGO.selectingDeckData.name;
									_deckNumberText.text = _questGO.selectingDeckData.deckId.ToString();
									SetDetail();
									return null;
								})
								.Add(FreeUtil.SetTriggerAndWaitPlus(animator, "Fade_IN"))//アニメーション開始
								);
						}
						return null;
					});
				partyResetDlg.StartDisplay();
			});

			// The title and deck number are filled from the current selection. Copy, reset and
			// AfterFade refresh them the same way after each change.
			_titleName = _UILayoutParty.transform.FindChild("Title/Text_Name").GetComponent<Text>();
			_titleName.text = _questGO.selectingDeckData.name;

			_deckNumberText = _UILayoutParty.transform.FindChild("Title/No_Num/Text_Party_Num").GetComponent<Text>();
			_deckNumberText.text = _questGO.selectingDeckData.deckId.ToString();

			//タブ
			_tabToggleGroup = _UILayoutParty.transform.FindChild("Tab_All").GetComponent<ToggleGroup>();
			// Toggle names are overwritten with "0", "1" and "2" so handlers can identify the
			// active tab: "0" for Btn_Trick, "1" for Btn_Aid and "2" for Btn_Dec.
			Toggle[] toggles = new Toggle[3];
			toggles[0] = _UILayoutParty.transform.FindChild("Tab_All/Btn_Trick").GetComponent<Toggle>();
			toggles[0].name = "0";
			toggles[1] = _UILayoutParty.transform.FindChild("Tab_All/Btn_Aid").GetComponent<Toggle>();
			toggles[1].name = "1";
			toggles[2] = _UILayoutParty.transform.FindChild("Tab_All/Btn_Dec").GetComponent<Toggle>();
			toggles[2].name = "2";
			for (int i = 0; i < toggles.Length; i++) {
				// Inside a toggle group, one switch fires this handler twice: once with false for
				// the tab turned off and once with true for the tab turned on. The off call plays
				// the sound and the on call does the refresh, so each switch makes one sound and
				// one refresh.
				toggles[i].onValueChanged.AddListener(delegate(bool isOn) {
					if(isOn) {
						if(_isAuxTutorial) {//チュートリアル中なら
							// The active toggle is read from the group instead of using i. A for
							// loop variable is shared by all of these lambdas, so i would hold 3
							// by the time any of them runs.
							if(_tabToggleGroup.ActiveToggles().FirstOrDefault().name == "1") {
								_isAuxTutorial = false;
								// チュートリアルダイアログ表示開始
								SingletonGO<TutorialManager>.Instance.StartDialog(1);
								SingletonGO<TutorialManager>.Instance.ApplyTutorialSave(TutorialManager.TUTORIAL_TYPE.DOJO_AUX , true);//チュートリアル完了記入
							}
						}
						if(_isOrnamentTutorial) {//チュートリアル中なら
							if(_tabToggleGroup.ActiveToggles().FirstOrDefault().name == "2") {
								_isOrnamentTutorial = false;
								// チュートリアルダイアログ表示開始
								SingletonGO<TutorialManager>.Instance.StartDialog(2);
								SingletonGO<TutorialManager>.Instance.ApplyTutorialSave(TutorialManager.TUTORIAL_TYPE.DOJO_ORNAMENT , true);//チュートリアル完了記入
							}
						}
						SetDetailCurrentTab();
					} else {
						SoundPlayer.OK();
					}
				});
			}
			
			//名称編集
			_titleNameObj = _UILayoutParty.transform.FindChild("Title/Text_Name").gameObject;
			_nameFormObj = _UILayoutParty.transform.FindChild("Title/Form_Name").gameObject;
			_nameFormObj.SetActive(false);
			_nameInputField = _UILayoutParty.transform.FindChild("Title/Form_Name/InputField").GetComponent<InputField>();
			// Fires when input ends, including on focus loss. An empty or unchanged name just
			// closes the form. Any other name goes to the nickname check, with the loading overlay
			// shown until the check answers.
			_nameInputField.onEndEdit.AddListener(delegate(string inputName) {
				//入力値がなかったり　変更がない時はなにもしない
				if(inputName.Length > 0 && _questGO.selectingDeckData.name != inputName) {
					apiCheckNickname.SetNickname(inputName);
					apiCheckNickname.Call();
					LocalSystem<NowLoading>.Instance.StartLoading_S();//ローディングに入らないように
				} else {
					//終了時に元に戻す
					_titleNameObj.SetActive(true);
					_nameFormObj.SetActive(false);
					isNameEdit = false;
				}
			});

			//切り替え
			UIButtonCtrl btnCtrl = _UILayoutParty.transform.FindChild("Tab_Select/Triangle/Btn_Triangle_R").gameObject.AddComponent<UIButtonCtrl>();
			// The right arrow moves to the next deck and the left arrow to the previous one,
			// wrapping at both ends of deckList.
			btnCtrl.onClick.AddListener(delegate() {
				IncDecSelectingDeckData(true);
			});

			btnCtrl = _UILayoutParty.transform.FindChild("Tab_Select/Triangle/Btn_Triangle_L").gameObject.AddComponent<UIButtonCtrl>();
			btnCtrl.onClick.AddListener(delegate() {
				IncDecSelectingDeckData(false);
			});

			//おもてなしタブ
			//砲弾子  縮小
			_billCards[0] = new UIPartsCardChild(_UILayoutParty.transform.FindChild("Tab_Select/Tab_Trick/BaseBG/Select/Window/BillCard1/UI_Parts_Card_Child"));
			//新規Mark非表示
			_billCards[0].SetShowNew(false);
			// A tap opens the support card list for slot 1. A long press opens that card's
			// details, but only when no other view is open.
			btnCtrl = _billCards[0].gameObject.AddComponent<UIButtonCtrl>();
			btnCtrl.onClick.AddListener(delegate() {
				OpenSupportDialog(true);
					
			});
			btnCtrl.onLongPress.AddListener(delegate() {
				if(m_Step != eStep.Runing) {return;}//なにか開いていたら長押しで開けないように
				OpenCardDetails(_billCards[0].cardData);
			});

			_billCards[1] = new UIPartsCardChild(_UILayoutParty.transform.FindChild("Tab_Select/Tab_Trick/BaseBG/Select/Window/BillCard2/UI_Parts_Card_Child"));
			//新規Mark非表示
			_billCards[1].SetShowNew(false);
			btnCtrl = _billCards[1].gameObject.AddComponent<UIButtonCtrl>();
			btnCtrl.onClick.AddListener(delegate() {
				OpenSupportDialog(false);
				
			});
			btnCtrl.onLongPress.AddListener(delegate() {
				if(m_Step != eStep.Runing) {return;}//なにか開いていたら長押しで開けないように
				OpenCardDetails(_billCards[1].cardData);
			});
			
			//助っ人
			_billCards[2] = new UIPartsCardChild(_UILayoutParty.transform.FindChild("Tab_Select/Tab_Trick/BaseBG/Select/Window/BillCard3/UI_Parts_Card_Child"));
			//新規Mark非表示
			_billCards[2].SetShowNew(false);
			btnCtrl = _billCards[2].gameObject.AddComponent<UIButtonCtrl>();
			// The helper card has no tap action. A long press opens its details in OTHER mode, and
			// OpenCardDetails still refuses unless the step is Runing.
			btnCtrl.onLongPress.AddListener(delegate() {
				OpenCardDetails(_billCards[2].cardData, true);
			});

			//クエスト以外からの遷移は助っ人カードを消す
			if(_fromQuest == null) {
				_billCards[2].gameObject.SetActive(false);
			} else {
				_billCards[2].gameObject.SetActive(true);
			}
			//ランク部分
			_rankController = _UILayoutParty.transform.FindChild("Tab_Select/Tab_Trick/BaseBG/Select/Window/Rank").gameObject.AddComponent<UIRankController>();
			_rankController.Init(_rankController.transform, this);

			// The rank controller receives SetHide(true) when entered from a quest and
			// SetHide(false) otherwise.
			_rankController.SetHide(_fromQuest != null);
			
			//選択キャラ
			for(int i = 0; i < 2; i++) {
				// Controllers are attached to the children Cha1 and Cha2.
				_deckController[i] = _UILayoutParty.transform.FindChild("Tab_Select/Tab_Trick/BaseBG/Select/Window/Cha" + (i+1).ToString()).gameObject.AddComponent<UIDeckController>();
				_deckController[i].Init(_deckController[i].transform, i == 0);//0が主人公
			}

			//Raycast
			_tabTrickRaycast = _UILayoutParty.transform.FindChild("Tab_Select/Tab_Trick/BaseBG").gameObject;
			_tabTrickAnimator = _UILayoutParty.transform.FindChild("Tab_Select/Tab_Trick/BaseBG/Select").GetComponent<Animator>();
			
			//秘伝タブ

			//天下無双

			_tabAidRaycast = _UILayoutParty.transform.FindChild("Tab_Select/Tab_Aid/BaseBG").gameObject;
			_tabAidAnimator = _UILayoutParty.transform.FindChild("Tab_Select/Tab_Aid/BaseBG/Select").GetComponent<Animator>();

			_abilityController = _UILayoutParty.transform.FindChild("Tab_Select/Tab_Aid/BaseBG/Select").gameObject.AddComponent<UIAbilityController>();
			_abilityController.Init(_abilityController.transform, this);

			_tabDecRaycast = _UILayoutParty.transform.FindChild("Tab_Select/Tab_Dec/BaseBG").gameObject;
			_tabDecAnimator = _UILayoutParty.transform.FindChild("Tab_Select/Tab_Dec/BaseBG/Select").GetComponent<Animator>();

			//おめかしタブ
			_ornamentController = _UILayoutParty.transform.FindChild("Tab_Select/Tab_Dec/BaseBG/Select").gameObject.AddComponent<UIOrnamentController>();
			_ornamentController.Init(_ornamentController.transform, this);
			
			//イベント
			UnityEngine.EventSystems.EventTrigger.Entry eventEntryBegin = new UnityEngine.EventSystems.EventTrigger.Entry();
			eventEntryBegin.eventID = UnityEngine.EventSystems.EventTriggerType.BeginDrag;
			eventEntryBegin.callback.AddListener((BaseEventData obj) => {
				var pointerEvent = obj as PointerEventData;
				startPos = pointerEvent.position;
				IsDrag = true;
			});
			
			UnityEngine.EventSystems.EventTrigger eventTriggerTrick = _tabTrickRaycast.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
			eventTriggerTrick.triggers.Add(eventEntryBegin);
			
			UnityEngine.EventSystems.EventTrigger eventTriggerAid = _tabAidRaycast.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
			eventTriggerAid.triggers.Add(eventEntryBegin);
			
			UnityEngine.EventSystems.EventTrigger eventTriggerDec = _tabDecRaycast.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
			eventTriggerDec.triggers.Add(eventEntryBegin);
			
			UnityEngine.EventSystems.EventTrigger.Entry eventEntryDrag = new UnityEngine.EventSystems.EventTrigger.Entry();
			eventEntryDrag.eventID = UnityEngine.EventSystems.EventTriggerType.Drag;
			eventEntryDrag.callback.AddListener((BaseEventData obj) => {
				var pointerEvent = obj as PointerEventData;
				nowPos = pointerEvent.position;
			});
			
			eventTriggerTrick.triggers.Add(eventEntryDrag);
			eventTriggerAid.triggers.Add(eventEntryDrag);
			eventTriggerDec.triggers.Add(eventEntryDrag);
			
			UnityEngine.EventSystems.EventTrigger.Entry eventEntryEnd = new UnityEngine.EventSystems.EventTrigger.Entry();
			eventEntryEnd.eventID = UnityEngine.EventSystems.EventTriggerType.EndDrag;
			eventEntryEnd.callback.AddListener((BaseEventData obj) => {
				var pointerEvent = obj as PointerEventData;
				endPos = pointerEvent.position;
				IsDrag = false;
			});
			
			eventTriggerTrick.triggers.Add(eventEntryEnd);
			eventTriggerAid.triggers.Add(eventEntryEnd);
			eventTriggerDec.triggers.Add(eventEntryEnd);
			
			//初期フェードイン
			FreeUtil.SetTrigger(_tabTrickAnimator, "Fade_IN");
			FreeUtil.SetTrigger(_tabAidAnimator, "Fade_IN");
			FreeUtil.SetTrigger(_tabDecAnimator, "Fade_IN");

			SetDetail();

			// Runing is set last, so long presses and dialog openers do nothing until the whole UI
			// exists.
			m_Step = eStep.Runing;
		}
		/// <summary>
		/// サポート二枚の力計算
		/// </summary>
		/// <returns></returns>
		private void SetSupportDetail() {
			// Starts from a new CardPower, then shows each support card and adds its level-scaled
			// stats. The helper card is added only when the scene came from a quest and the chosen
			// helper has a non-zero cardId. An absent helper is shown from a blank SupportCardData
			// and adds nothing.
			supportSumPower = new CardPower();//初期化
			//サポートカード１枚目
			CardData cardData = SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSupportCardDataFromIndex(_questGO.selectingDeckData.supportCardId1);
			_billCards[0].SetDetail(cardData);
			AddSupportSumPower(cardData);

			//サポートカード２枚目
			cardData = SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSupportCardDataFromIndex(_questGO.selectingDeckData.supportCardId2);
			_billCards[1].SetDetail(cardData);
			AddSupportSumPower(cardData);

			// Outside a quest the total covers just the two support cards.
			if(_fromQuest == null) { return; }//クエスト以外なのでおさらば
			if(_questGO.selectingSupportCard.cardId == 0) {//助っ人がいない場合

				_billCards[2].SetDetail(new API_GetHelperList.SupportCardData());
			} else {
				_billCards[2].SetDetail(_questGO.selectingSupportCard);
				AddSupportSumPower(_questGO.selectingSupportCard);
			}
		}

		/// <summary>
		/// Looks up the card's support master data by cardId and adds hp, atk, def, critical and
		/// move. Each value is derived by CalculateCardParameterByLevel from the card's level, the
		/// master maxLevel and the master min and max. Calls accumulate, so supportSumPower must be
		/// reset before the first one.
		/// </summary>
		private void AddSupportSumPower(CardData cardData) {
			CardSupport.CardSupportInfo supportData = Singleton<MasterDataManager>.GetInstance().GetAccessObject<CardSupport>().GetSupportInfoFromIDNew(cardData.cardId);//カードマスター
			
			supportSumPower.hp += Utility.CalculateCardParameterByLevel(cardData.level, supportData.baseData.maxLevel,
				supportData.baseData.hpMin, supportData.baseData.hpMax);
			supportSumPower.atk += Utility.CalculateCardParameterByLevel(cardData.level, supportData.baseData.maxLevel,
				supportData.baseData.atkMin, supportData.baseData.atkMax);
			supportSumPower.def += Utility.CalculateCardParameterByLevel(cardData.level, supportData.baseData.maxLevel,
				supportData.baseData.defMin, supportData.baseData.defMax);
			supportSumPower.critical += Utility.CalculateCardParameterByLevel(cardData.level, supportData.baseData.maxLevel,
				supportData.baseData.criticalMin, supportData.baseData.criticalMax);
			supportSumPower.move += Utility.CalculateCardParameterByLevel(cardData.level, supportData.baseData.maxLevel,
				supportData.baseData.movMin, supportData.baseData.movMax);

		}
		/// <summary>
		/// The same accumulation for the quest helper card, whose data comes as
		/// API_GetHelperList.SupportCardData instead of CardData.
		/// </summary>
		private void AddSupportSumPower(API_GetHelperList.SupportCardData supportCardData) {
			CardSupport.CardSupportInfo supportData = Singleton<MasterDataManager>.GetInstance().GetAccessObject<CardSupport>().GetSupportInfoFromIDNew(supportCardData.cardId);//カードマスター

			supportSumPower.hp += Utility.CalculateCardParameterByLevel(supportCardData.level, supportData.baseData.maxLevel,
				supportData.baseData.hpMin, supportData.baseData.hpMax);
			supportSumPower.atk += Utility.CalculateCardParameterByLevel(supportCardData.level, supportData.baseData.maxLevel,
				supportData.baseData.atkMin, supportData.baseData.atkMax);
			supportSumPower.def += Utility.CalculateCardParameterByLevel(supportCardData.level, supportData.baseData.maxLevel,
				supportData.baseData.defMin, supportData.baseData.defMax);
			supportSumPower.critical += Utility.CalculateCardParameterByLevel(supportCardData.level, supportData.baseData.maxLevel,
				supportData.baseData.criticalMin, supportData.baseData.criticalMax);
			supportSumPower.move += Utility.CalculateCardParameterByLevel(supportCardData.level, supportData.baseData.maxLevel,
				supportData.baseData.movMin, supportData.baseData.movMax);
		}

		/// <summary>
		/// チャクラ計算
		/// </summary>
		/// <returns></returns>
		private void SetSkillSumPower() {
		
			// Only attack is summed. For the main and sub slots of the selected deck, the three
			// special-attack cards and the one extra-attack card each add their level-scaled atk,
			// which makes eight lookups per call.
			skillSumPower = new CardPower();//初期化
			//合計力生成
			for(int i = 0; i < 2; i++) {
				// i == 0 uses mainId as the slot number and i == 1 uses subId; both are looked up
				// under the selected deck's id.
				int slotNumber = i == 0 ? _questGO.selectingDeckData.mainId : _questGO.selectingDeckData.subId;
				SlotData slotData = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetSlotDataNew(_questGO.selectingDeckData.deckId, slotNumber);
				AddSkillSumPower(SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSpAtkCardDataFromIndex(slotData.spatkId1));
				AddSkillSumPower(SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSpAtkCardDataFromIndex(slotData.spatkId2));
				AddSkillSumPower(SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSpAtkCardDataFromIndex(slotData.spatkId3));
				AddSkillSumPower(SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetExAtkCardDataFromIndex(slotData.exatkId));
			}
		}
		private void AddSkillSumPower(CardData cardData) {
			// A null card, such as an empty slot, adds nothing.
			if(cardData == null) {
				return;
			}
			// Category 1 reads the special-attack master, and any other category is treated as
			// extra-attack. A master lookup that returns null adds nothing.
			if(cardData.category == 1) {//殺陣
				CardSpatk.CardSpatkInfo spatkData = Singleton<MasterDataManager>.GetInstance().GetAccessObject<CardSpatk>().GetSpAtkInfoFromIDNew(cardData.cardId);//カードマスター
				if(spatkData != null) {
					skillSumPower.atk += Utility.CalculateCardParameterByLevel(cardData.level, spatkData.baseData.maxLevel,
						spatkData.baseData.atkMin, spatkData.baseData.atkMax);
				}
			} else {//見得
				CardExatk.CardExatkInfo exatkData = Singleton<MasterDataManager>.GetInstance().GetAccessObject<CardExatk>().GetExAtkInfoFromIDNew(cardData.cardId);//カードマスター
				if(exatkData != null) {
					skillSumPower.atk += Utility.CalculateCardParameterByLevel(cardData.level, exatkData.baseData.maxLevel,
						exatkData.baseData.atkMin, exatkData.baseData.atkMax);
				}
			}
		}
		
		/// <summary>
		/// 詳細変更関数
		/// <summary>
		public void SetDetail () {
			//サポート枚数反映
			SetSupportDetail();
			
			//天下無双の反映
			_abilityController.SetDetail();
			// Support cards, abilities and skill sums are refreshed before AllSumPower runs on the
			// rank controller. Unlike SetDetailCurrentTab, every tab's controllers are refreshed
			// here whether visible or not.
			SetSkillSumPower();
			
			//ランク反映
			_rankController.AllSumPower();
			
			//キャラの力反映
			for(int i = 0; i < 2; i++) {
				_deckController[i].SetDetail();
			}
			
			_ornamentController.SetDetail();
		}
		
		/// <summary>
		/// アクティブなタブだけ詳細更新
		/// <summary>
		public void SetDetailCurrentTab () {			
			//サポート枚数反映
			SetSupportDetail();
			
			//天下無双の反映
			_abilityController.SetDetail();
			// The sums are the same as in SetDetail, but this also closes any name editing and
			// refreshes only the active tab's own controllers.
			SetSkillSumPower();
			
			//ランク反映
			_rankController.AllSumPower();
			
			//なにか編集中なら閉じる
			_nameInputField.DeactivateInputField();
			isNameEdit = false;
			_titleNameObj.SetActive(true);
			_nameFormObj.SetActive(false);
			
			//キャラの力反映
			switch(_tabToggleGroup.ActiveToggles().FirstOrDefault().name) {
			// Tab "0" refreshes both character slots. Tab "1" needs nothing more, because the
			// ability controller was refreshed above. Tab "2" refreshes the ornament controller.
			case "0":
				for(int i = 0; i < 2; i++) {
					_deckController[i].SetDetail();
				}
				break;
			case "1":
				break;
			case "2":
				_ornamentController.SetDetail();
				break;
			}
		}
		
		/// <summary>
		/// カードの詳細を開く
		/// <summary>
		public void OpenCardDetails(CardData cardData, bool isOther = false, System.Action action = null) {
			// The step check is bypassed when an action is given, so the support card list, which
			// holds the CardList step, can open details on a long press. Card id 0 marks an empty
			// slot and is ignored.
			if(m_Step != eStep.Runing  && action == null) {return;}
			if(cardData.cardId == 0) {return;}//指定無しは送らない
			m_Step = eStep.CardDetail;
			
			CardDetails.SceneEntryParam sceneParam = new CardDetails.SceneEntryParam();
			// The details scene sorts one above whatever dialog is on screen, or one above this
			// screen's canvas. For example, a dialog at order 10 gives 11.
			if(SingletonGO<UIManager>.GetInstance().GetDisplayDialog() != null) {//もしダイアログを開いていた場合は
				Canvas listCanvas = SingletonGO<UIManager>.GetInstance().GetDisplayDialog().GetComponent<Canvas>();
				sceneParam.canvasSortingOrder = listCanvas.sortingOrder + 1;
			} else {
				sceneParam.canvasSortingOrder = _topCanvas.sortingOrder + 1;
			}
			sceneParam.cardData = cardData;
			// After a lock change, the card's locked flag is updated in place, card data is marked
			// for refetch, the visible tab is refreshed, and the caller's action runs.
			sceneParam.LockApiCompleteCallBack = delegate(string result_info, int result_code, API_SetLockCardData.ResultData result) {
				cardData.locked = result.dataList.locked;//ロック情報更新
				SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(UserDataManager.EUserData.eUD_CARD);//カードのロックAPIを投げてあるのでカードリストのアップデートをフラグ
				SetDetailCurrentTab();//現在タブだけ更新
				if(action != null) {
					action();
				}
			};
			// Closing the details returns the step to Runing, even when the support card list is
			// still open.
			sceneParam.CloseCallBack = delegate() {
				m_Step = eStep.Runing;
			};
			//サポートの場合
			if(isOther) {
				sceneParam.mode = CardDetails.eDetailMode.OTHER;
			}
			
			EntrySubScene<CardDetails>(sceneParam);
		}
		
		/// <summary>
		/// 解カード
		/// <summary>
		public void OpenKaikaban(string charaId) {
			// Saves the selected deck before leaving, whatever needChangeAPI says. The screen
			// fades to black and the save starts without being waited on. Success clears
			// needChangeAPI, drops the tutorial dialogs, hides this canvas and enters Kaikaban
			// with charaId. Failure goes to ChangeDeckError and Kaikaban is not entered.
			if(m_Step != eStep.Runing) {return;}
			SoundPlayer.OK();

			//デッキ情報が編集されていたら送っておく
			SlotData firstSlotData = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetSlotDataNew(_questGO.selectingDeckData.deckId, _questGO.selectingDeckData.mainId);
			SlotData secondSlotData = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetSlotDataNew(_questGO.selectingDeckData.deckId, _questGO.selectingDeckData.subId);
			API_SetDeckData setDeck = new API_SetDeckData(_questGO.selectingDeckData, firstSlotData, secondSlotData
				, delegate(string result_info, int result_code, API_SetDeckData.ResultData result) {
				needChangeAPI = false;
				SingletonGO<TutorialManager>.Instance.DestroyDialog();
				// EndSubSceneNotify enables the canvas again when Kaikaban ends.
				_topCanvas.enabled = false;//編集画面を仮非活性 - EntrySubSceneでHomeのキャンバスも隠れるので
				EntrySubScene<Kaikaban>(charaId);
			},
			ChangeDeckError);
			
			//デッキ編集が終わってからなので、解カードロード前にフェードアウトさせる
			this.AsStart(
				CoroutineManager.BeginSerializer()
				.Add(	
					LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))//フェード
				.Add(delegate() {//API投げる
					setDeck.CallCoroutine();//次の画面に遷移するのでAPIを同期して投げない
					return null;
				})
			);
		}
		
		/// <summary>
		/// サポートダイアログ展開
		/// <summary>
		private void OpenSupportDialog(bool isFirstCard) {
			// A second opener is refused while a dialog is on screen. The step moves to CardList
			// until the dialog's close callback restores Runing.
			if(m_Step != eStep.Runing) {return;}
			if(SingletonGO<UIManager>.GetInstance().GetDisplayDialog() != null) {return;}//ダイアログを開いてる途中なら開かない
			m_Step = eStep.CardList;
			SoundPlayer.OK();
			
			//外部判別用に控えを作る
			List<int> saveCardId = new List<int>();
			// The current slot 1 and slot 2 indices are captured before the list opens and handed
			// to the dialog.
			saveCardId.Add(_questGO.selectingDeckData.supportCardId1);
			saveCardId.Add(_questGO.selectingDeckData.supportCardId2);
			
			//リストに入れる
			List<CardData> cardList = SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSupportCardList();
			
			// Only the first call creates the dialog and registers its callback. Later calls
			// reopen the same dialog and just update freeTag, so the single callback always reads
			// the latest slot choice.
			if(supportCardDialog != null) {
				supportCardDialog.OpenOneButton(ref cardList, cardListItem, null, saveCardId, false, delegate(){
					m_Step = eStep.Runing;
				}, CardDialogCtrl.eDialogType.SUPPORT_EDIT_SELECT);
				supportCardDialog.freeTag= isFirstCard.ToString();//送信先のボタンが一枚目のか
			} else {
				supportCardDialog = CardDialogCtrl.GetInstance(dialogBundle, "SupportCardDialog");
				supportCardDialog.freeTag= isFirstCard.ToString();
				supportCardDialog.OpenOneButton(ref cardList, cardListItem, null, saveCardId, false, delegate(){
					m_Step = eStep.Runing;
				}, CardDialogCtrl.eDialogType.SUPPORT_EDIT_SELECT);
				supportCardDialog.SetListType(MenuDefine.eCardListType.SUPPORT);
				
				//コールバック
				supportCardDialog.SetCallback(
					delegate(DialogBase dialogTarget, DialogBase.CallbackType dialogType, object[] dialogCbParams)
					{
						// dialogCbParams[0] is read before the type is checked, so every callback
						// type must supply at least one parameter.
						CardData cardData = dialogCbParams[0] as CardData;
						if(dialogType == DialogBase.CallbackType.Action) {
							//触ったので未読にするフラグ
							SingletonGO<UIPartsCardChild.CardABManager>.Instance.AddMarkedCard(cardData);
							needChangeAPI = true;
							// freeTag holds "True" or "False" from bool.ToString, so bool.Parse
							// tells whether the pick fills slot 1 or slot 2. The deck stores the
							// card's index, not its cardId.
							if(bool.Parse(supportCardDialog.freeTag)) {
								_questGO.selectingDeckData.supportCardId1 = cardData.index;
							} else {
								_questGO.selectingDeckData.supportCardId2 = cardData.index;
							}
							SetDetailCurrentTab();
						}
						// A long press passes the list item as the second parameter. After a lock
						// change in the details, its action redraws that item.
						if(dialogType == DialogBase.CallbackType.LongPress) {
							//キャラ詳細に送る
							UICardListItem uiCardList = dialogCbParams[1] as UICardListItem;
							if(uiCardList.ui.cardData.cardId == 0) {
								return null;
							}
							
							OpenCardDetails(uiCardList.ui.cardData, false, delegate() {
								uiCardList.ui.SetDetail(uiCardList.ui.cardData);
							});
						}
						return null;
					});
			}
		}
		
		/// <summary>
		/// 配役画面を開く
		/// <summary>
		public void OpenCharcterDetails(int charaId) {
			// Opens the character appearance details for the selected deck's id. The step stays
			// ChaDetail until the close callback sets Runing.
			if(m_Step != eStep.Runing) {return;}
			m_Step = eStep.ChaDetail;
			//キャラの外見詳細
			CharcterDetails.Param sceneParam = new CharcterDetails.Param();
			sceneParam.deckID = _questGO.selectingDeckData.deckId;
			sceneParam.id = charaId;
			sceneParam.CloseCallBack = delegate() {
				m_Step = eStep.Runing;
			};
			// The array carries this screen's canvas to the details scene.
			sceneParam.canvasArray = new Canvas[1]{_topCanvas};
			EntrySubScene<CharcterDetails>(sceneParam);
		}

		/// <summary>
		/// The caller builds the parameter; this screen's canvas is put in its second slot, so
		/// canvasArray must already hold at least two entries. m_Step is neither checked nor
		/// changed.
		/// </summary>
		public void OpenCharcterDetailsFromCharaDialogCtrl(CharcterDetails.Param param) {
			param.canvasArray[1] = _topCanvas;
			EntrySubScene<CharcterDetails>(param);
		}

		/// <summary>
		/// Forwards a parameter built by the caller unchanged, without checking or changing m_Step.
		/// </summary>
		public void OpenCardDetailsFromSkillSelectDialogCtrl(CardDetails.SceneEntryParam param) {
			EntrySubScene<CardDetails>(param);
		}

		/// <summary>
		/// Deck情報を送り合わせて外に出ない変更
		/// <summary>
		public void IncDecSelectingDeckData(bool isInc) {
			// _disableDeckChange blocks further switches until the Display animation after a
			// switch finishes, or until the error path has shown the old deck again.
			if(_disableDeckChange) { return; }
			_disableDeckChange = true;

			SoundPlayer.OK();
			//デッキ情報が編集されていたら送っておく
			SlotData firstSlotData = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetSlotDataNew(_questGO.selectingDeckData.deckId, _questGO.selectingDeckData.mainId);
			SlotData secondSlotData = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetSlotDataNew(_questGO.selectingDeckData.deckId, _questGO.selectingDeckData.subId);
			
			// The index wraps around. With 4 decks, "next" from index 3 gives 0 and "previous"
			// from index 0 gives 3.
			int index = _questGO.deckList.IndexOf(_questGO.selectingDeckData);
			index = isInc ? index + 1 : index - 1;//次のデータ
			if(index < 0) {
				index = _questGO.deckList.Count - 1;
			}
			if(index >= _questGO.deckList.Count) {
				index = 0;
			}
			
			//外に出る前に最後に変更した
			_needChangeAPISceneOut = true;
			
			//アニメーションを変える
			Animator animator = _tabTrickAnimator;
			// Animates whichever tab is active, falling back to the trick tab.
			if(_tabToggleGroup.ActiveToggles().FirstOrDefault().name == "1") {
				animator = _tabAidAnimator;
			}
			if(_tabToggleGroup.ActiveToggles().FirstOrDefault().name == "2") {
				animator = _tabDecAnimator;
			}

			//API
			API_SetDeckData setDeck = new API_SetDeckData(_questGO.selectingDeckData, firstSlotData, secondSlotData,
				delegate(string result_info, int result_code, API_SetDeckData.ResultData result) {
					//　デッキAPIのリザルトは使わない
					AfterFade(animator, index);
				},
				delegate(string result_info, int result_code) {
					// On success the switch completes through AfterFade. ChangeDeckError returns
					// null for any error other than a refused name, which leaves the API's default
					// handling in charge. For a refused name, needChangeAPI is restored, the faded
					// tab is shown again on the same deck, and switching is unlocked.
					EnhancedEnumerator e = ChangeDeckError(result_info, result_code);
					if(e == null) {
						return null;//既定のエラー処理(リトライ)に任せる
					}
					// 保存できなかったので編集内容を残し、現在のパーティのまま表示を戻す
					needChangeAPI = true;
					this.AsStart(
						CoroutineManager.BeginSerializer()
						.Add(FreeUtil.SetTriggerAndWait(animator, "Display"))//アニメーション開始
						.Add(delegate() {
							_disableDeckChange = false;
							return null;
						})
					);
					return e;
				});
			
			//デッキ情報が編集されていて、api投げてないときだけ投げる
			this.AsStart(
				CoroutineManager.BeginSerializer()
				.Add(FreeUtil.SetTriggerAndWaitPlus(animator, "Fade_OUT"))//アニメーション開始
				.Add(delegate() {
					// needChangeAPI is cleared before the call and set again if the save is refused
					// here (a retried save ends in AfterFade). On success the callback runs AfterFade
					// and this serializer stops at the Break; with no save, the next step runs AfterFade.
					if(needChangeAPI) {//API投げるかどうか
						needChangeAPI = false;
						setDeck.CallCoroutine();
						return new CoroutineManager.Break(null);//API通信完了まで待つ
					}
					return null;
				})
				.Add(delegate() {
					AfterFade(animator, index);
					return null;
				})
			);
		}
		/// <summary>
		/// Completes a deck switch while the tab is still faded out. It selects deckList[index],
		/// refreshes the title, number and active tab, waits one frame, plays Display and then
		/// unlocks switching.
		/// </summary>
		private void AfterFade(Animator animator, int index) {
			_questGO.selectingDeckData = _questGO.deckList[index];
			_titleName.text = _questGO.selectingDeckData.name;
			_deckNumberText.text = _questGO.selectingDeckData.deckId.ToString();
			SetDetailCurrentTab();
			this.AsStart(
				CoroutineManager.BeginSerializer()
				.Add(FreeUtil.WaitOneTime())//処理重いのでアニメーション開始前に終わらせる
				.Add(FreeUtil.SetTriggerAndWait(animator, "Display"))//アニメーション開始
				.Add(delegate() {
					_disableDeckChange = false;
					return null;
				})
			);
		}
		/// <summary>
		/// APIでエラー
		/// <summary>
		private EnhancedEnumerator ChangeDeckError(string result_info, int result_code) {
			// Only the "negative_nickname_error" result is handled. A one-button dialog opens, and
			// its Action reopens the name form with the current title, the loading overlay ends,
			// and a NOP enumerator is returned. Any other error returns null.
			if(result_info.Equals("negative_nickname_error")) {
				LocalDialogCtrl dlgCtr = LocalDialogCtrl.GetInstance(_dialogGO, null);
				dlgCtr.OpenOneButton(string.Empty, _textMapper.GetText("1800.DeckName_ERROR"), _textMapper.GetText("1800.DeckName_ERROR_OK"));
				dlgCtr.setCloseButtonVisible(false);
				dlgCtr.SetCallback(
					delegate(DialogBase dialogTarget, DialogBase.CallbackType dialogType, object[] dialogCbParams)
					{
						if(dialogType == DialogBase.CallbackType.Action) {
							//名称編集に戻す
							_titleNameObj.SetActive(false);
							_nameFormObj.SetActive(true);
							_nameInputField.text = _titleName.text;
							_nameInputField.ActivateInputField();
							isNameEdit = true;
						}
						return null;
					});
				LocalSystem<NowLoading>.Instance.EndLoading_S();//ローディングに入らないように
				return EnhancedEnumerator.NOP();
			}
			return null;
		}
		
		//外に出るときにAPIを投げる
		public void OutSceneCallAPI(System.Action callBack = null) {
			// Shows the loading overlay and fades to black. The selected deck is saved only if
			// needChangeAPI or _needChangeAPISceneOut is set. On success, AfterFade refetches the
			// data and both flags are cleared. With nothing to save, the last step calls AfterFade
			// directly. On error, OutSceneError only ends the overlay.
			LocalSystem<NowLoading>.Instance.StartLoading_S();//ローディングに入らないように

			SlotData firstSlotData = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetSlotDataNew(_questGO.selectingDeckData.deckId, _questGO.selectingDeckData.mainId);
			SlotData secondSlotData = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetSlotDataNew(_questGO.selectingDeckData.deckId, _questGO.selectingDeckData.subId);

			API_SetDeckData setDeck = new API_SetDeckData(_questGO.selectingDeckData, firstSlotData, secondSlotData,
				delegate(string result_info, int result_code, API_SetDeckData.ResultData result) {
					AfterFade(callBack);
					//APIが返って来た時からはAPIを投げないようにする
					_needChangeAPISceneOut = false;
					needChangeAPI = false;
				},
					OutSceneError);
			
			//デッキ編集が終わってからなので、フェードアウトさせる
			this.AsStart(
				CoroutineManager.BeginSerializer()
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))//フェード
				.Add(delegate() {//API投げる
					// The Break pauses this chain at this step, so the direct AfterFade below runs
					// only when nothing needed saving.
					if(needChangeAPI || _needChangeAPISceneOut) {//API投げるかどうか
						setDeck.CallCoroutine();//次の画面に遷移するのでAPIを同期して投げない
						return new CoroutineManager.Break(null);//API通信完了まで待つ
					}
					return null;
				})
				.Add(delegate() {
					AfterFade(callBack);
					return null;
				})
			);
		}
		/// <summary>
		/// Marks deck, player and character data as stale and refetches all three in order, so
		/// screens shown afterwards see the saved deck. The callback runs and the loading overlay
		/// ends only after those fetches.
		/// </summary>
		private void AfterFade(System.Action callBack) {
			//フェードが戻る前にフェードして、キャラクターかDeckの情報を更新する必要が会った時のためにデッキ情報とキャラ情報を再取得
			SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(UserDataManager.EUserData.eUD_DECK);
			SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(UserDataManager.EUserData.eUD_PLAYER);
			SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(UserDataManager.EUserData.eUD_CHARACTER);
			
			//最新データをとってきて終わる処理
			this.AsStart(
				CoroutineManager.BeginSerializer()
				.Add(SingletonGO<UserDataManager>.Instance.GetDataSerializer(
					UserDataManager.EUserData.eUD_DECK))//デッキリスト
				.Add(SingletonGO<UserDataManager>.Instance.GetDataSerializer(
					UserDataManager.EUserData.eUD_PLAYER))//PlayerDataの取得完了待ち
				.Add(SingletonGO<UserDataManager>.Instance.GetDataSerializer(
					UserDataManager.EUserData.eUD_CHARACTER))//キャラクターリスト
				.Add(delegate() {
					// Set only by RequestCurrentDestroy. Unity defers Destroy to the end of the
					// frame, so the callback and EndLoading_S below still run.
					if(_skipOutSceneCallAPI) {//勝手に消えるやつだから
						Destroy(this);
						LocalSystem<FadeCtrl>.Instance.FadeToBlack(false).AsStart();
					}
					if(callBack != null) {
						callBack();
					}
					LocalSystem<NowLoading>.Instance.EndLoading_S();//ローディングに入らないように
					return null;
				})
			);
		}
		/// <summary>
		/// APIでエラー
		/// <summary>
		private EnhancedEnumerator OutSceneError(string result_info, int result_code) {
			// Returning null leaves the failed save to the API's default handling, after the
			// loading overlay is removed.
			LocalSystem<NowLoading>.Instance.EndLoading_S();//ローディングに入らないように
			return null;
		}
		//別の画面から戻った時 & ボーナス更新だったときの強制状態更新を行わない処理を別にする場合はここ書き換え
		protected override void EndSubSceneNotify(SceneBase endScene, EndStatus endStatus, object resultParam) {
			//ここにSubで立ち上げたSceneが終わる時の処理記載
			if(endStatus == EndStatus.RemoveParent) {//HomeのスレッドにKillされる場合は何かがおかしいので放置
				return;
			}
			// Only a return from Kaikaban is handled. The menu title is restored and pending
			// tutorial dialogs are reloaded. Deck data is refetched, the same deck is selected
			// again by id from the new list, the active tab is refreshed, and the canvas hidden by
			// OpenKaikaban is shown.
			if(endScene is Kaikaban) {//解カードから戻った時だけ
				mHome.SetMenuTitle(this);
				
				this.AsStart(
					CoroutineManager.BeginSerializer()
					//チュートリアル判断
					.Add(
						CoroutineManager.If(
							()=>_isPartyTutorial || _isAuxTutorial || _isOrnamentTutorial,
							SingletonGO<TutorialManager>.Instance.LoadDialog(TutorialManager.TUTORIAL_TYPE.DOJO_PARTY))
					)
					//解カードで変更されているかもしれないので更新を待ってから
					.Add(SingletonGO<UserDataManager>.Instance.GetDataSerializer(
						UserDataManager.EUserData.eUD_DECK))//デッキリスト
					.Add(delegate() {//デッキリストと選択中DeckDataを当てる
						// The id is read before the list is replaced, because selectingDeckData
						// still belongs to the old list.
						int deckId = _questGO.selectingDeckData.deckId;//選択中のデッキID
						//デッキリスト設定
						_questGO.deckList = new List<DeckData>(SingletonGO<UserDataManager>.Instance.GetData<UDDeckData>().GetDeckList());
						//選択中のデッキを設定
						_questGO.selectingDeckData = API_GetDeckUserDataAllList.GetDeckDataFromId(_questGO.deckList, deckId);
						SetDetailCurrentTab();
						
						_topCanvas.enabled = true;//編集画面をアクティブに
						return null;
					})
				);
			}
		}
		//勝手に画面が遷移してないか
		public override bool RequestCurrentDestroy()
		{
			//サブで誰かダイアログ開いていた場合は何もしない
			if(SingletonGO<UIManager>.GetInstance().GetDisplayDialog() != null) {
				// With a dialog on screen, it reports true and does nothing else.
				return true;
			}
			//サブツリーで、現在の自身のシーンを破棄を要求
			//アイドリング中に画面が遷移したらScene内のコルーチン無効化してAPIタイミングずらす
			_skipOutSceneCallAPI = true;
			// The flag keeps DestroyScene from saving a second time. OutSceneCallAPI saves if
			// needed and, once the refetch finishes, destroys this component.
			OutSceneCallAPI();
			return true;
		}
		
		/// <summary>
		/// Saves through OutSceneCallAPI unless RequestCurrentDestroy already did. It then clears
		/// the menu title, the shared character and skill dialogs, the tutorial, the support list,
		/// the controller dialogs and the screen root.
		/// </summary>
		protected override void DestroyScene() {
			//外に出る前にAPIを投げる（そのまま戻るホーム表示や 属性画面のステータスに影響があるので）
			if(!_skipOutSceneCallAPI) {
				OutSceneCallAPI();
			}
			
			mHome.DispOffMenuTitle();
			CharaDialogCtrl.DestroyDialog();
			SkillSelectDialogCtrl.DestroyDialog();
			SingletonGO<TutorialManager>.Instance.DestroyDialog();
			if(supportCardDialog != null) {
				Destroy(supportCardDialog.gameObject);
				supportCardDialog = null;
			}
			// Unity's object test is false for a null or destroyed component, which covers a
			// teardown before SetUI attached the controllers.
			if(_abilityController) {
				_abilityController.DestroyDialog();
			}
			if(_ornamentController) {
				_ornamentController.DestroyDialog();
			}
			Destroy(_top);
			_top = null;
		}
		#endregion
		
		/// <summary>
		/// Writes a save result back into deckList at index and into character data. A null result
		/// changes nothing.
		/// </summary>
		private void UpdateDeckData(int index, API_SetDeckData.ResultData result) {
			if(result == null) {
				return;
			}
			//DeckDataを復帰
			if(_questGO.deckList[index] != null) {
				_questGO.deckList[index].deckId = result.deckData.deckId;
				// mainId and subId are taken from the slot results' charaId values.
				_questGO.deckList[index].mainId = result.mainSlotData.charaId;
				_questGO.deckList[index].subId = result.subSlotData.charaId;
				_questGO.deckList[index].supportCardId1 = result.deckData.supportCardId1;
				_questGO.deckList[index].supportCardId2 = result.deckData.supportCardId2;
				if(result.deckData.name != null)
				{
					_questGO.deckList[index].name = result.deckData.name;
				}

				// These loops run over the result's counts and index the local lists at the same
				// positions. The local lists need at least as many entries as the result.
				for(int i = 0; i < result.deckData.auxiliaryAbilityList.Count; i++) {
					_questGO.deckList[index].auxiliaryAbilityList[i].cardId = result.deckData.auxiliaryAbilityList[i].cardId;
					_questGO.deckList[index].auxiliaryAbilityList[i].id = result.deckData.auxiliaryAbilityList[i].id;
					_questGO.deckList[index].auxiliaryAbilityList[i].isLock = result.deckData.auxiliaryAbilityList[i].isLock;
				}

				for(int i = 0; i < result.deckData.auxiliaryOrnamentList.Count; i++) {
					_questGO.deckList[index].auxiliaryOrnamentList[i].cardId = result.deckData.auxiliaryOrnamentList[i].cardId;
					_questGO.deckList[index].auxiliaryOrnamentList[i].id = result.deckData.auxiliaryOrnamentList[i].id;
				}
			}
			//スロット設定
			SlotData mainSlotData = new SlotData();
			// Both slots are stored as new SlotData objects, even when the deckList entry is null.
			mainSlotData.deckId = result.mainSlotData.deckId;
			mainSlotData.charaId = result.mainSlotData.charaId;
			mainSlotData.spatkId1 = result.mainSlotData.spatkId1;
			mainSlotData.spatkId2 = result.mainSlotData.spatkId2;
			mainSlotData.spatkId3 = result.mainSlotData.spatkId3;
			mainSlotData.exatkId = result.mainSlotData.exatkId;
			SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().SetSlotData(mainSlotData);
			
			SlotData subSlotData = new SlotData();
			subSlotData.deckId = result.subSlotData.deckId;
			subSlotData.charaId = result.subSlotData.charaId;
			subSlotData.spatkId1 = result.subSlotData.spatkId1;
			subSlotData.spatkId2 = result.subSlotData.spatkId2;
			subSlotData.spatkId3 = result.subSlotData.spatkId3;
			subSlotData.exatkId = result.subSlotData.exatkId;
			SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().SetSlotData(subSlotData);
		}

		private void NameError() {
		}
		//編集画面のキャンバスを再表示
		public void CanvasTrue() {
			// Unity's null check also skips a canvas that was destroyed together with _top.
			if(_topCanvas) {
				_topCanvas.enabled = true;
			}
		}
		
		/// <summary>
		/// Set by RequestCurrentDestroy. It makes DestroyScene skip its own save and makes the end
		/// of the out-scene refetch destroy this component.
		/// </summary>
		private bool _skipOutSceneCallAPI = false;//破棄で未通信のAPIを通信しないように制御
		
		/// <summary>
		/// Set at the start of a deck switch and cleared after Display plays, on success or on a
		/// handled save error.
		/// </summary>
		private bool _disableDeckChange = false;
	}
}
