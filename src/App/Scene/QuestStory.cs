/*
 * Runs a quest story screen where the player picks a chapter (part) and then a stage within it, in
 * a normal or hard variant. On start it requests quest progress for the selected map and part,
 * then fades out, loads the screen canvas and two list-item prefabs, builds the UI and fades back
 * in. Selection state is shared with the QuestGO system through selectingStageData, questPlayList
 * and directSendIdList. Rebuilding the chapter list picks a part, turning its toggle on builds
 * that part's stage list, and the decision button hands the chosen stage to the QuestFriend
 * sub-scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;
using System.Collections.Generic;
using System.Linq;
using App.WebAPI;
using App.MasterData;

namespace App.Scene
{
//================================================
// 簡易版ストーリー画面.
//================================================
[System.Serializable]
public class QuestStory : SceneBase
{
	/// <summary>
	/// Prefab templates for chapter and stage list items, loaded in StartScene; SetUI runs only
	/// after both loads have finished, because it runs inside the stage prefab callback.
	/// </summary>
	private GameObject _chapterListItem;
	private GameObject _stageListItem;

	private QuestGO			_questGO			= null;
	private API_GetQuestPlayList.QuestPartData	_selectingPartData	= null;
	/// <summary>
	/// Difficulty flag compared directly against the isHard values in the API data: 0 is normal, 1
	/// is hard.
	/// </summary>
	private int				_isHard				= 0;

	private ListView			_chapterListView	= null;
	private ListView			_stageListView		= null;

	private GameObject		_top				= null;
	private Canvas			_topCanvas			= null;

	private GameObject		_UILayoutQuestStory	= null;

	private ScrollRectEx	_chapterScrollRect	= null;
	private ScrollRectEx	_stageScrollRect	= null;
	private Animator		_stageFadeAnimator	= null;

	private ToggleGroup		_chapterToggleGroup	= null;
	private ToggleGroup		_stageToggleGroup	= null;

	private RectTransform	_stageRectTransform	= null;
	
	private Button 			_decisionButton		= null;
	
	private Animator		_isHardAnimator		= null;
	private Button			_isHardButton		= null;

	private Text				_titleText		= null;
	private UISpriteList		_rankSpriteList	= null;

	/// <summary>
	/// Quest id of the first stage after sorting and the id of the last unlocked part; the decision
	/// button compares the selected stage with these to set QuestGO.keepQuestAtDirecSend.
	/// </summary>
	private int				_listTopQuestId	= 0;
	private int				_endPartId		= 0;

	/// <summary>
	/// Toggle to turn back on after a locked chapter is picked and its dialog is closed.
	/// </summary>
	private Toggle			_lastChapterToggle = null;
	
	/// <summary>
	/// Chapter toggles in list order, rebuilt on each CreateChapterList; IncDecChapterIndex finds
	/// the current index here.
	/// </summary>
	private List<Toggle>	_chapterToggleList	= new List<Toggle>();
	
	private UIRightSideController _rightSideController = null;

	private List<int> _normalIdsList = new List<int>{0, 0}; //通常版のクエストID(0=マップ0=パート)
	private List<int> _hardIdsList   = new List<int>{0, 0}; //赤版のクエストID(0は指定なし)

	/// <summary>
	/// Used only by the API error handler to re-enable the home menu buttons.
	/// </summary>
	private Home _home;

	//------------------------------------
	// 初回シーン開始.
	//------------------------------------
	protected override void StartScene()
	{
		// The progress request is built from the map and part already chosen in QuestGO; the whole
		// UI setup waits for its success callback.
		_questGO = LocalSystem<QuestGO>.Instance;
		_home = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>();

		// クエスト進捗取得
		API_GetQuestPlayList api = new API_GetQuestPlayList(_questGO.selectingMapData.mapId, _questGO.selectingMapData.partId, (result_info, result_code, result)=>
		{
			_questGO.questPlayList = result;

			CoroutineManager.BeginSerializer()
				.Add( LocalSystem<FadeCtrl>.Instance.FadeToBlack( true ) )
				.Add( ResourceLoader.LoadPrefab( QuestGO.QUEST_BUNDLE_NAME, "UI_Canvas_Quest_Story", SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent, true ), (assetObj)=> {
					// The canvas prefab arrives as a GameObject placed under the parent of
					// UIRootMain, whereas the item prefabs arrive wrapped in
					// AssetBundleAssetObject.
					_top = assetObj as GameObject;
					_topCanvas = _top.GetComponent<Canvas> ();

					_UILayoutQuestStory = _top.transform.FindChild("UI_Layout_Quest_Story").gameObject;
					return null;
				} )
				.Add(ResourceLoader.LoadPrefab(QuestGO.QUEST_BUNDLE_NAME, "UI_Parts_Btn_Quest_Chapter", null, false), (assetObj) =>
				{
					AssetBundleAssetObject asset = assetObj as AssetBundleAssetObject;
					if (asset != null)
						this._chapterListItem = asset.Asset as GameObject;
					return null;
				})
				.Add( ResourceLoader.LoadPrefab( QuestGO.QUEST_BUNDLE_NAME, "UI_Parts_Btn_Quest_Stage", null, false ), (assetObj)=> {
					AssetBundleAssetObject asset = assetObj as AssetBundleAssetObject;
					if (asset != null)
						this._stageListItem = asset.Asset as GameObject;

					// SetUI is called here because both item templates are set by this point and
					// the list views need them.
					this.SetUI();
					return null;
				} )
				.Add( LocalSystem<FadeCtrl>.Instance.FadeToBlack( false ) )
				.AsStart(null, null, null, false);
		}, EndApiCBError);
		// Failures go to EndApiCBError, and no UI is built in that case.
		api.CallCoroutine(false);
	}

	private void SetUI()
	{
		//TutorialManager チュートリアル
		if (!SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.STORY_CLEAR))
		{
			SingletonGO<TutorialManager>.Instance.StartOutGame(TutorialManager.OUT_NAME.Tutorial_003);
		}

		// スクロールバー
		_chapterScrollRect = this._UILayoutQuestStory.transform.FindChild("Chapter/Scroll View").GetComponent<ScrollRectEx>();

		// ステージ一覧
		_stageScrollRect = this._UILayoutQuestStory.transform.FindChild("RaycastTarget/Fade/Stage/Scroll View").GetComponent<ScrollRectEx>();
		_stageFadeAnimator = this._UILayoutQuestStory.GetComponent<Animator>();
		FreeUtil.SetTrigger( _stageFadeAnimator, "FadeIN", 0 );
		
		// チャプター選択追加
		this._chapterToggleGroup = this._chapterScrollRect.GetComponent<ToggleGroup>();

		// ステージ一覧追加
		this._stageRectTransform = this._UILayoutQuestStory.transform.FindChild("RaycastTarget/Fade").GetComponent<RectTransform>();

		this._isHardAnimator = this._UILayoutQuestStory.transform.FindChild("RaycastTarget/Fade/Stage").GetComponent<Animator>();
		// directSendIdList is read here before CreateStageList clears it to zeros, so only the
		// first build starts in the difficulty passed in from outside.
		this._isHard = _questGO.directSendIdList[3]; //初めだけはdirectSendから持ってくる
		this._isHardButton = this._UILayoutQuestStory.transform.FindChild("RaycastTarget/Fade/Stage/Btn_Difficulty").GetComponent<Button>();
		// Switching difficulty does nothing unless some part in the play list is hard.
		// ReplaceListUseNowIds then rebuilds both lists for the new flag and tries to keep the
		// same part and quest ids.
		_isHardButton.onClick.AddListener(() => {
			//赤クエストがなければ動作しない
			if (_questGO.questPlayList.partList.Find(x => x.isHard == 1) == null) return;

			SoundPlayer.OK();
			this._isHard = (this._isHard == 0) ? 1 : 0;
			this.ReplaceListUseNowIds();
		});

		this._titleText = this._UILayoutQuestStory.transform.FindChild("Label/Text").GetComponent<Text>();
		MasterData.Map.MapInfo info = MasterData.Map.GetMapInfo(_questGO.mapList, _questGO.selectingMapData.mapId);
		this._titleText.text = info.name;
		//左ボタン
		this._UILayoutQuestStory.transform.FindChild("Chapter/Side_L/Btn_Triangle_L").GetComponent<Button>().onClick.AddListener( ()=>
		{
			this.IncDecChapterIndex(false);
		} );

		//右ボタン
		this._UILayoutQuestStory.transform.FindChild("Chapter/Side_R/Btn_Triangle_R").GetComponent<Button>().onClick.AddListener( ()=>
		{
			this.IncDecChapterIndex(true);
		} );

		// 決定ボタン
		Button btn = this._UILayoutQuestStory.transform.FindChild("Btn_Decision").GetComponent<Button>();
		this._decisionButton = btn;
		btn.onClick.AddListener( ()=>
		{
			// With no stage selected, the button only plays the NG sound; taps during a fade are
			// ignored.
			if (_questGO.selectingStageData == null) {
				SoundPlayer.NG();
				return;
			}

			if (LocalSystem<FadeCtrl>.Instance.isFade())
				return;

			SoundPlayer.OK();
			CoroutineManager.BeginSerializer()
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
				.Add( () => {
					// keepQuestAtDirecSend is false only when the chosen stage is the first sorted
					// quest of the last unlocked part. For example, with _endPartId 3 and
					// _listTopQuestId 10, choosing part 3 quest 10 gives false, and anything else
					// gives true.
					if (this._listTopQuestId == _questGO.selectingStageData.questId && this._endPartId == _questGO.selectingStageData.partId)
						QuestGO.keepQuestAtDirecSend = false;
					else
						QuestGO.keepQuestAtDirecSend = true;

					this._rightSideController.HideAnimator();
					// The canvas is hidden rather than destroyed; EndSubSceneNotify enables it
					// again when the sub-scene returns.
					this._topCanvas.enabled = false;

					EntrySubScene<QuestFriend>();
					return null;
				} )
				.AsStart(null, null, null, false);
		} );

		//RightSideController
		this._rightSideController = this._UILayoutQuestStory.transform.FindChild("RaycastTarget/Fade/Pos/Detail").gameObject.AddComponent<UIRightSideController>();

		this._rankSpriteList = this._UILayoutQuestStory.transform.FindChild("Icon_Rank").GetComponent<UISpriteList>();

		// チャプターListView
		this._chapterListView = FreeUtil.InitListView<ListView>(ListViewBase.Direction.Horizontal, this._chapterScrollRect.GetComponent<RectTransform>(), "ChapterListView", this._chapterListItem, null, 1, 10);
		this._chapterListView.SetGridLayout(ListViewBase.Direction.Horizontal, (int)this._chapterListItem.GetComponent<RectTransform>().sizeDelta.x, (int)this._chapterListItem.GetComponent<RectTransform>().sizeDelta.y, 1);

		// ステージListView
		this._stageListView = FreeUtil.InitListView<ListView>(ListViewBase.Direction.Vertical, this._stageScrollRect.GetComponent<RectTransform>(), "StageListView", this._stageListItem, null, 1, 7);

		// The first chapter build uses the ids in directSendIdList to choose the initial part and
		// stage.
		this.CreateChapterList(); //初めてチャプターリスト作る
	}

	//鍵IDなどが変更された際にリストを作り直す
	private void ReplaceListUseNowIds()
	{
		// Storing the current stage ids and difficulty lets GetQuestPartDataList and
		// GetQuestStageDataList select the same part id and quest id again after the rebuild, if
		// they exist under the new difficulty. Otherwise the last unlocked part is used. This
		// reads selectingStageData, so it expects a stage to be selected.
		_questGO.directSendIdList[0] = _questGO.selectingStageData.mapId;
		_questGO.directSendIdList[1] = _questGO.selectingStageData.partId;
		_questGO.directSendIdList[2] = _questGO.selectingStageData.questId;
		_questGO.directSendIdList[3] = _isHard;
		
		//チャプターリストを初めから作る
		this.CreateChapterList();
	}

	//dirctSend用IDを使用し,　なければ作った後にチャプターリストを初めから作る
	private void CreateChapterList()
	{
		//オブジェクト破棄
		_chapterListView.RemoveItemDataAll();
		// The toggle list is cleared too, because the initialize callback appends to it again for
		// each new item.
		_chapterListView.RemoveItemAll();

		//リスト初期化
		_chapterToggleList.Clear();

		//予めリストを作る
		List<API_GetQuestPlayList.QuestPartData> partList = this.GetQuestPartDataList();

		//データ挿入
		for( int i = 0; i < partList.Count; ++i )
		{
			// Item data keys are the index as a string; IncDecChapterIndex finds items by a name
			// equal to that same string.
			ListItemData itemData = _chapterListView.AddItemData<ListItemData>(i.ToString(), this._chapterListItem);
			itemData.ItemData = partList[i];
		}

		//チャプターの中身を設定
		this._chapterListView.SetItemDataChangedCallback( (target, cbParams)=>
		{
			// Items with no data in cbParams[1] are left untouched.
			if (cbParams[ 1 ] == null) {
				return null;
			}
			ListItemBase item = cbParams [ 0 ] as ListItemBase;
			
			// チャプター選択用のインスタンスを一覧に追加.
			if ( (item.ItemData as ListItemData).ItemData == this._selectingPartData ) {
				// Turning on the selected part's toggle sets _lastChapterToggle. When the isOn
				// value changes, it also runs the handler added in the initialize callback, and
				// that handler builds the stage list.
				item.GetComponent<Toggle>().isOn = true;
				this._lastChapterToggle = item.GetComponent<Toggle>();
			}
			this.SetChapterItem( item );
			return null;
		} );

		//チャプターのリストを作成したタイミングで呼ばれる.
		_chapterListView.SetInitializeItemCallback( (target, cbParams)=>
		{
			ListItemBase item = cbParams[ 0 ] as ListItemBase;
			var toggle = item.GetComponent<Toggle>();

			//ToggleGroupはチャプターを作った時に登録しないと反応しなかった
			this._chapterToggleList.Add( toggle );
			this._chapterToggleGroup.RegisterToggle(toggle);
			toggle.group = this._chapterToggleGroup;

			// チャプター選択時の処理
			toggle.onValueChanged.AddListener( ( isON )=>
			{
				// チャプター選択前(off)にも呼ばれるので、withでValueがtrueのものを選択対象とする
				Toggle selectionToggle = this._chapterToggleGroup.ActiveToggles().FirstOrDefault();

				if (selectionToggle == null)
					return;

				ListItemBase itemTmp = selectionToggle.GetComponent<ListItemBase>();				
				API_GetQuestPlayList.QuestPartData questPartData = (itemTmp.ItemData as ListItemData).ItemData as API_GetQuestPlayList.QuestPartData;

				if( isON == true ) //ONの時
				{
					//選択できないチャプター
					if( MasterData.Part.GetPartInfo(_questGO.partList, questPartData.mapId, questPartData.partId).isLock == true )
					{
						// SEStop cuts any OK sound just played by the off branch of the toggle
						// being switched off. The dialog callback then switches _lastChapterToggle
						// back on, so the locked chapter does not stay selected.
						SoundPlayer.SEStop();
						SoundPlayer.NG();

						LocalizedTextMapper textMapper = Singleton<LocalizeManager>.GetInstance().TextMapper;
						LocalDialogCtrl dialogCtrl = LocalDialogCtrl.GetInstance(_questGO.dialogGO);
						dialogCtrl.needShowCloseButton = false;
						dialogCtrl.OpenOneButton(string.Empty, textMapper.GetText("1100.Quest_Locked"), textMapper.GetText("1100.Quest_Close"));
						dialogCtrl.SetCallback( (dialogTarget, dialogType, dialogCbParams)=>
						{
							if (this._lastChapterToggle != toggle)
								this._lastChapterToggle.isOn = true;

							return null;
						});

						return ;
					}

					// Only an unlocked chapter becomes the selected part; the stage list and the
					// right-side tabs are reset for it.
					this._selectingPartData = questPartData;
					//ステージを作る
					this.CreateStageList();

					//RightSideController
					_rightSideController.ResetTabIndex();
				}else //OFFの時
				{
					//ここでOFFにすべきでない系
					this._lastChapterToggle = toggle;

					if (this._selectingPartData != questPartData)
						SoundPlayer.OK();
				}
			});
			return null;
		});

		//リストを作る
		this._chapterListView.RepositionItem();

		// チャプタースクロール位置
		float chapterIndex = 0.0f;
		// The scroll position is the selected part's index divided by the last index. For example,
		// 5 parts with the selection at index 2 gives 2/4 = 0.5; a single part stays at 0.
		if( partList.Count - 1 != 0 )
			chapterIndex = (float)partList.FindIndex(x => x.partId == _selectingPartData.partId) / (float)( partList.Count - 1 );
		this._chapterListView.ScrollPosition = new Vector2(chapterIndex, 0);
		// Content with zero width uses clamped movement, and any other width scrolls elastically.
		this._chapterScrollRect.movementType = (this._chapterScrollRect.content.sizeDelta.x == 0 ) ? ScrollRect.MovementType.Clamped : ScrollRect.MovementType.Elastic;
	}

	private void SetChapterItem(ListItemBase item)
	{
		API_GetQuestPlayList.QuestPartData qpd = (item.ItemData as ListItemData).ItemData as API_GetQuestPlayList.QuestPartData;

		// 表示非表示部分
		MasterData.Part.PartInfo partData = MasterData.Part.GetPartInfo(this._questGO.partList, qpd.mapId, qpd.partId);

		item.GetComponentInChildren<Text>().text = partData.name;
		Animator icon_quest_animator = item.transform.FindChild("Pos/UI_Parts_Quest_Icon_Child/UI_Layout_Quest_Icon").GetComponent<Animator>();
		Image fade = item.transform.FindChild("Pos/Fade").GetComponent<Image>();
		// Locked parts show the Lock trigger and the fade overlay. Other parts pick their icon
		// trigger by using status as an index into QuestGO.STATUS_TRIGGER_NAME.
		if (partData.isLock) {
			icon_quest_animator.SetTrigger("Lock");
			fade.enabled = true;
		} else {
			icon_quest_animator.SetTrigger(QuestGO.STATUS_TRIGGER_NAME[qpd.status]);
			fade.enabled = false;
		}
	}

	//ステージリストを作る
	private void CreateStageList()
	{
		// オブジェクト破棄
		this._stageListView.RemoveItemDataAll();
		this._stageListView.RemoveItemAll();

		// GetQuestStageDataList clears selectingStageData and sets it again only when a quest id
		// matches directSendIdList[2]. When there is no match, the check below falls back to the
		// first quest after sorting.
		List<API_GetQuestPlayList.QuestStageData> questList = this.GetQuestStageDataList();
		questList = SortQuestList(ref questList);

		// 初回アクセス時、先頭のクエストを選択状態とする
		if( _questGO.selectingStageData == null && questList.Count > 0 ) {
			_questGO.selectingStageData = questList[0];
		}
		
		// The first quest after sorting is recorded for the keepQuestAtDirecSend check in the
		// decision button.
		if( questList.Count > 0 )
			_listTopQuestId = questList[0].questId;

		// データ挿入
		for( int i = 0; i < questList.Count; ++i )
		{
			ListItemData itemData = this._stageListView.AddItemData<ListItemData>(i.ToString(), this._stageListItem);
			itemData.ItemData = questList[i];
		}

		//ステージの中身を設定
		this._stageListView.SetItemDataChangedCallback( (target, cbParams)=>
		{
			if (cbParams [ 1 ] == null) {
				return null;
			}

			API_GetQuestPlayList.QuestStageData questStageData = (cbParams [ 1 ] as ListItemData).ItemData as API_GetQuestPlayList.QuestStageData;
			ListItemBase item = cbParams [ 0 ] as ListItemBase;
			UIButtonCtrl buttonCtrl = item.gameObject.GetComponent<UIButtonCtrl>();
			// Item objects are reused across data changes, so the button state is reset before the
			// item is shown again.
			if( buttonCtrl != null )
				buttonCtrl.Reset();

			Animator an = item.GetComponent<Animator>();
			// Items are compared by reference with the selected stage object to choose between the
			// Select and Select_Hide triggers.
			if (questStageData == this._questGO.selectingStageData) {
				FreeUtil.SetTrigger(an, "Select", 1);
				this._rightSideController.ResetTabIndex();
			}
			else
				FreeUtil.SetTrigger(an, "Select_Hide", 1);

			this.SetStageItem( item );
			return null;
		} );

		//ステージのリストを作成したタイミングで呼ばれる.
		this._stageListView.SetInitializeItemCallback( (target, cbParams)=>
		{
			ListItemBase item = cbParams[ 0 ] as ListItemBase;

			// Each stage item gets a UIButtonCtrl tied to the stage scroll rect.
			UIButtonCtrl button = item.gameObject.AddComponent<UIButtonCtrl>();
			button.mScrollRectEx = this._stageScrollRect;

			button.onClick.AddListener( ()=>
			{
				SoundPlayer.OK();

				ListItemBase myItem = button.GetComponent<ListItemBase>();
				API_GetQuestPlayList.QuestStageData questStageData = ( myItem.ItemData as ListItemData).ItemData as API_GetQuestPlayList.QuestStageData;

				//既に選択してたら動作しない
				if (this._questGO.selectingStageData != null
				  && this._questGO.selectingStageData.mapId == questStageData.mapId
				  && this._questGO.selectingStageData.partId == questStageData.partId
				  && this._questGO.selectingStageData.questId	== questStageData.questId)
					return;

				this._questGO.selectingStageData = questStageData;

				// Selection is shown by re-triggering every existing item: Select on the tapped
				// item and Select_Hide on all the others.
				foreach (var other in this._stageListView.GetItemAll())
				{
					var an = other.GetComponentInChildren<Animator>();
					if (other == myItem)
					{
						FreeUtil.SetTrigger(an, "Select", 1);
						this._rightSideController.ResetTabIndex();
					}
					else
						FreeUtil.SetTrigger(an, "Select_Hide", 1);
				}
			} );
			return null;
		} );

		//リストを作る
		this._stageListView.RepositionItem();

		// ステージスクロール位置
		float stageIndex = 0.0f;
		// The vertical position is inverted because y = 1 is the top of the list. For example, 4
		// quests with the selection at index 1 gives 1/3, so y = 1 - 0.333 = 0.667.
		if( questList.Count - 1 != 0 )
			stageIndex = (float)questList.FindIndex(x => x.questId == _questGO.selectingStageData.questId) / (float)( questList.Count - 1 );
		this._stageListView.ScrollPosition = new Vector2(0, 1 - stageIndex);
		this._stageScrollRect.movementType = this._stageScrollRect.content.sizeDelta.y == 0 ? ScrollRect.MovementType.Clamped : ScrollRect.MovementType.Elastic;
		// Clearing directSendIdList means later rebuilds no longer match the direct-send ids;
		// ReplaceListUseNowIds writes them again before it rebuilds.
		_questGO.directSendIdList = new List<int>{0,0,0,0};
	}

	//ステージリストの項目を設定
	private void SetStageItem(ListItemBase item)
	{
		API_GetQuestPlayList.QuestStageData questData = (item.ItemData as ListItemData).ItemData as API_GetQuestPlayList.QuestStageData ;
		item.transform.FindChild("Pos/Content/Text_Quest_Name").GetComponent<Text>().text = this.GetQuestInfo(questData.questId).name;
		Animator icon_quest_animator = item.transform.FindChild("Pos/UI_Parts_Quest_Icon_Child/UI_Layout_Quest_Icon").GetComponent<Animator>();
		icon_quest_animator.SetTrigger(QuestGO.STATUS_TRIGGER_NAME[questData.status]);
		// ランク
		Image rankImg = item.transform.FindChild("Pos/Content/Rank/Icon_Rank").GetComponent<Image>();
		// A null rank hides the icon. B, A and S each have their own sprite, and any other
		// non-null rank uses the default sprite.
		if (questData.rank == null) {
			rankImg.enabled = false ;
		} else {
			rankImg.enabled = true ;
			switch (questData.rank) {
				default:
					rankImg.sprite = _rankSpriteList.Get("UI_Quest_Rank_Nyumon");
					break;
				case "B":
					rankImg.sprite = _rankSpriteList.Get("UI_Quest_Rank_Mosa");
					break;
				case "A":
					rankImg.sprite = _rankSpriteList.Get("UI_Quest_Rank_Meizin");
					break;
				case "S":
					rankImg.sprite = _rankSpriteList.Get("UI_Quest_Rank_Tatuzin");
					break;
			}
		}
		
		//Rank比較
		QuestBattle questBattle = Singleton<MasterDataManager>.GetInstance().GetAccessObject<QuestBattle>();
		QuestBattle.QuestBattleInfo[] battleInfos = questBattle.GetQuestBattleList();
		// The rank value from QuestBattle master data sets how many of the first ten strength
		// icons are lit; for example, a score of 3 lights icons 0 to 2.
		int score = QuestBattle.GetRankOnly(battleInfos, questData.mapId, questData.partId, questData.questId, questData.isHard);
		Image[] imgs = item.transform.FindChild("Pos/Content/Strength/Icon").GetComponentsInChildren<Image>() ;
		for (int i = 0; i < 10; i++) {
			imgs [ i ].enabled = score > i;
		}

		item.transform.FindChild("Pos/Content/Clear/Num").GetComponent<Text>().text = questData.clearCount.ToString();
	}

	//API情報が存在するチャプターだけを取得する
	private List<API_GetQuestPlayList.QuestPartData> GetQuestPartDataList()
	{
		// Returns the parts of the selected map that match the current difficulty. As a side
		// effect it sets _selectingPartData and _endPartId, which IncDecChapterIndex also relies
		// on when it calls this method.
		List<API_GetQuestPlayList.QuestPartData> questPartDataList = new List<API_GetQuestPlayList.QuestPartData>();

		this._selectingPartData = null;
		foreach (API_GetQuestPlayList.QuestPartData api in this._questGO.questPlayList.partList)
		{
			if (api.mapId != this._questGO.selectingMapData.mapId)
				continue;
			if (api.isHard != this._isHard)
				continue;

			questPartDataList.Add(api);

			//選択系
			if (api.partId == this._questGO.directSendIdList[1])
				this._selectingPartData = api;
		}

		//後ろから見て一番後ろの解除されたチャプターを選択ステージにする？
		for (int i = (questPartDataList.Count - 1); i >= 0; i--) {
			// This scans from the end to find the last unlocked part and stores its id as
			// _endPartId. For example, with parts 1, 2 and 3 where part 3 is locked, _endPartId
			// becomes 2. If every part is locked, _endPartId keeps its old value.
			if (MasterData.Part.GetPartInfo(_questGO.partList, questPartDataList[i].mapId, questPartDataList[i].partId).isLock)
				continue; //ロックされているパートならスキップ
			
			this._endPartId = questPartDataList[i].partId;

			//選択中のパートがなければここで,dirctSendIdListをリセットし,確認した最後のパートを見始める
			if (this._selectingPartData == null)
			{
				// When no direct-send part matched, the last unlocked part is selected and the
				// quest id is cleared, so the stage list falls back to its first sorted quest.
				this._questGO.directSendIdList[2] = 0;
				this._selectingPartData = questPartDataList[i];
			}
			break;
		}

		return questPartDataList;
	}

	//API情報が存在するステージだけを取得する
	private List<API_GetQuestPlayList.QuestStageData> GetQuestStageDataList()
	{
		List<API_GetQuestPlayList.QuestStageData> questStageDataList = new List<API_GetQuestPlayList.QuestStageData>();

		this._questGO.selectingStageData = null;
		// With no selected part, the list is empty and no stage stays selected.
		if (this._selectingPartData == null)
			return questStageDataList;

		foreach (API_GetQuestPlayList.QuestStageData api in this._questGO.questPlayList.questList)
		{
			if (api.mapId != this._questGO.selectingMapData.mapId)
				continue;
			if (api.partId != this._selectingPartData.partId)
				continue;
			if (api.isHard != this._isHard)
				continue;
			
			questStageDataList.Add(api);

			//選択系
			if (api.questId == this._questGO.directSendIdList[2])
				this._questGO.selectingStageData = api;
		}

		return questStageDataList;
	}

	//ステージの詳細を取得する
	private MasterData.Quest.QuestInfo GetQuestInfo(int stageId)
	{
		// Linear search of master quest data by the current map, the selected part and the given
		// quest id; returns null when nothing matches.
		foreach (MasterData.Quest.QuestInfo info in this._questGO.questList)
		{
			if (info.mapId == this._questGO.selectingMapData.mapId
				&& info.partId == this._selectingPartData.partId
				&& info.questId == stageId)
			{
				return info;
			}
		}

		return null;
	}

	private void IncDecChapterIndex(bool isInc)
	{
		//Partリストを見て選択しないもの
		List<API_GetQuestPlayList.QuestPartData> partList = this.GetQuestPartDataList();

		//現在のインデックスを出力し,増減する
		int nowIndex = this._chapterToggleList.FindIndex(x => x.isOn);

		//変えても良いインデックスになるまで変える
		for (int index = 0; index < partList.Count; index++)
		{
			//次に見るIDを設定
			nowIndex = isInc ? (nowIndex + 1) : (nowIndex - 1);
			// The index wraps at both ends; for example, with 4 parts, moving right from index 3
			// goes to 0. Locked parts are skipped, and the loop takes at most Count steps.
			if (nowIndex >= partList.Count) nowIndex = 0;
			if (nowIndex <  0)              nowIndex = (partList.Count - 1);

			//条件を見て鍵がかかってなければ選択できるかも知れないのでbreak
			if (MasterData.Part.GetPartInfo(_questGO.partList, partList[nowIndex].mapId, partList[nowIndex].partId).isLock)
				continue; //ロックされているパートならばスキップ

			break;
		}

		//選択
		foreach (ListItemBase item in this._chapterListView.GetItemAll())
		{
			// Turning the matching toggle on runs the chapter handler, which sets the selected
			// part and rebuilds the stage list.
			if (item.name == nowIndex.ToString())
				item.GetComponent<Toggle>().isOn = true;
		}
	}


	//クエストリストを動的に参考通りにソート
	private List<API_GetQuestPlayList.QuestStageData> SortQuestList(ref List<API_GetQuestPlayList.QuestStageData> questList){
		// Sorts a copy by questOrder in ascending order and returns it; the caller replaces its
		// own list with the result.
		List<API_GetQuestPlayList.QuestStageData> returnQuestList = new List<API_GetQuestPlayList.QuestStageData>(questList);	//戻り値変数

		//クエストリストを動的にソート.
		returnQuestList.Sort((questA, questB) => 
		{
			MasterData.Quest.QuestInfo questInfoA = GetQuestInfo(questA.questId);
			MasterData.Quest.QuestInfo questInfoB = GetQuestInfo(questB.questId);
			return (questInfoA.questOrder - questInfoB.questOrder);
		});

		return returnQuestList;
	}

	// 更新処理.
	//------------------------------------
	protected override void UpdateScene()
	{
		// Runs every frame. It fires the Hard or Easy trigger only while the animator's current
		// state does not match _isHard.
		if (this._isHardAnimator != null)
		{
			AnimatorStateInfo st = this._isHardAnimator.GetCurrentAnimatorStateInfo(0);
			if (this._isHard == 1)
			{
				if (st.fullPathHash != Animator.StringToHash("Base Layer.Hard"))
					FreeUtil.SetTrigger(this._isHardAnimator, "Hard", 0);
			}
			else if (st.fullPathHash != Animator.StringToHash("Base Layer.Easy"))
				FreeUtil.SetTrigger(this._isHardAnimator, "Easy", 0);
		}
	}

	//------------------------------------
	// サブシーン復帰シーン終了通知.
	//------------------------------------
	protected override void EndSubSceneNotify(SceneBase endScene, EndStatus endStatus, object resultParam)
	{
		// A RemoveParent end status is ignored. Otherwise the tabs are reset and the canvas hidden
		// by the decision button is shown again.
		if (endStatus == EndStatus.RemoveParent)
			return;

		//RightSideController
		_rightSideController.ResetTabIndex();

		this._topCanvas.enabled = true;		
	}

	//------------------------------------
	// シーン破棄確認付き.
	//------------------------------------
	public override bool RequestCurrentDestroy()
	{
		// Destruction happens inside a fade-to-black sequence, but the method returns true at
		// once, before the sequence finishes.
		CoroutineManager.BeginSerializer()
			.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
			.Add(() => {
				Destroy(this);
				return null;
			})
			.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
			.AsStart(null, null, null, false);

		return true;
	}

	//------------------------------------
	// 終了時処理.
	//------------------------------------
	protected override void DestroyScene()
	{
		this._chapterListItem = null;
		this._stageListItem = null;

		// The instantiated canvas is destroyed here; the prefab templates are only dereferenced.
		GameObject.Destroy( this._top );
		this._top = null;
	}

	private EnhancedEnumerator EndApiCBError(string result_info, int result_code)
	{
		// An ended-event code opens the event-ended dialog and returns a no-op enumerator instead
		// of using the default error handling.
		if ( result_code == API_StartBattle.QUEST_EVENT_ENDED )
		{
			// クエストが全ルート終了していた場合
			_questGO.OpenEventEndedDialog ();

			return EnhancedEnumerator.NOP ();
		}
		var responseNotify = Zenlavan.WebAPI.APICallInterface.GetDefaultResponseNotification ();
		if (responseNotify != null){
			DefaultNetworkErrorHandler handler = responseNotify as DefaultNetworkErrorHandler;
			if(_home && handler != null){
				// When the home scene exists, closing the error re-enables its menu buttons and
				// lifts the DontTouch lock.
				handler.OnErrorBack = ()=>{
					//ホームのボタンを有効にしてDontTouch解除
					_home.SetMenuTitleButtonInteractable(true);
					LocalSystem<FadeCtrl>.Instance.SetDontTouch(false);
				};
			}
			if (handler != null) {
				handler.IsNormalBack = true;
			}
		}
		return null;
	}
}
}
