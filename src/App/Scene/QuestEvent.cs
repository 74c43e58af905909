/*
 * Shows an event quest screen for the selected map and part. StartScene fetches the quest play
 * list, then runs one ordered coroutine chain: fade out, load the main canvas and the dialog and
 * list-item prefabs, build the UI in SetUI, fade back in. SetUI fills the stage list, the status
 * panels and the upper-right buttons according to the part's type and eventType, and wires the
 * decision button that enters QuestFriend. The selected stage is kept in the shared QuestGO, and
 * the list, the decision button and the reward and ranking dialogs all read or write it. Reward
 * and ranking views call web APIs while a loading indicator shows, and RankingUpdateManager keeps
 * ranking results and blocks refetching for 30 seconds unless the map, part or point change.
 */
using UnityEngine;
using Zenlavan;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using App.MasterData;
using App.WebAPI;

namespace App.Scene
{
	[System.Serializable]
	public class QuestEvent : SceneBase
	{
		/// <summary>
		/// The UI is built only inside the API success callback; on failure EndApiCBError runs
		/// instead, and _isLoad stays false, so SetPeriod does nothing.
		/// </summary>
		protected override void StartScene()
		{
			_questGO = LocalSystem<QuestGO>.Instance;
			// _home is used only by EndApiCBError, to make its menu title button interactable
			// again after a network error.
			_home = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>(false);

			// マップデータ取得
			API_GetQuestPlayList API = new API_GetQuestPlayList(
				_questGO.selectingMapData.mapId,
				_questGO.selectingMapData.partId,
				(string result_info, int result_code, API_GetQuestPlayList.QuestPlayList result) =>
			{
				// Stored first because GetQuestStageDataList, reached through SetUI at the end of
				// the chain, reads questPlayList.
				_questGO.questPlayList = result;
					// Serializer steps run in the order they are added, so every prefab field
					// below is set before the last step calls SetUI, which depends on
					// _UILayoutQuestEvent and _stageListItem.
					CoroutineManager.BeginSerializer()
						.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack())
						.Add(ResourceLoader.LoadPrefab(QuestGO.QUEST_BUNDLE_NAME, "UI_Canvas_Quest_Event", SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent, true),
					          (obj) => {
						// This load gets a parent transform and its callback takes the result
						// directly as a GameObject, while the later loads unwrap a prefab template
						// from an AssetBundleAssetObject; _top is the root that DestroyScene
						// destroys.
						_top			 = obj as GameObject;
						_topCanvas 		 = _top.GetComponent<Canvas>();						
						_UILayoutQuestEvent = _top.transform.FindChild("UI_Layout_Quest_Event").gameObject;
						return null;
					})
						.Add(ResourceLoader.LoadPrefab(QuestGO.QUEST_BUNDLE_NAME, "UI_Canvas_Quest_PopUP_Mission_Reward", null, false),
										 (loadobj)=> {
							// Kept as a template; QuestRewardDialogCtrl.GetInstance receives it
							// together with _rewardListItem when the reward button is pressed.
							AssetBundleAssetObject abao = (loadobj as AssetBundleAssetObject);
							_rewardDialogGO = abao.Asset as GameObject;
							return null;
						})
						.Add(ResourceLoader.LoadPrefab(QuestGO.QUEST_BUNDLE_NAME, "UI_Parts_List_Mission_Reward", null, false),
					                 (loadobj) => {
							AssetBundleAssetObject abao = (loadobj as AssetBundleAssetObject);
							_rewardListItem = abao.Asset as GameObject;
							return null;
						})
						.Add(ResourceLoader.LoadPrefab(QuestGO.QUEST_BUNDLE_NAME, "UI_Canvas_Quest_Rank_PopUP", null, false),
					     (loadobj) => {
							// Template pair for QuestRankingDialogCtrl, used by
							// OpenRankingListDialog.
							AssetBundleAssetObject abao = (loadobj as AssetBundleAssetObject);
							_rankingDialogGO = abao.Asset as GameObject;
							return null;
						})
						.Add(ResourceLoader.LoadPrefab(QuestGO.QUEST_BUNDLE_NAME, "UI_Parts_Quest_Rank", null, false),
					     (loadobj) => {
							AssetBundleAssetObject abao = (loadobj as AssetBundleAssetObject);
							_rankingListItem = abao.Asset as GameObject;
							return null;
						})						
						.Add(ResourceLoader.LoadPrefab(QuestGO.QUEST_BUNDLE_NAME, "UI_Canvas_Quest_PopUP_Event_Rank", null, false),
					     (loadobj) => {
							// Template pair for QuestRankingRewardDialogCtrl, used by
							// CallGetRankingRewardInfoAPI.
							AssetBundleAssetObject abao = (loadobj as AssetBundleAssetObject);
							_rankingRewardDialogGO = abao.Asset as GameObject;
							return null;
						})
						.Add(ResourceLoader.LoadPrefab(QuestGO.QUEST_BUNDLE_NAME, "UI_Parts_List_Event_Rank", null, false),
					     (loadobj) => {
							AssetBundleAssetObject abao = (loadobj as AssetBundleAssetObject);
							_rankingRewardListItem = abao.Asset as GameObject;
							return null;
						})
						.Add(ResourceLoader.LoadPrefab(QuestGO.QUEST_BUNDLE_NAME, "UI_Parts_Btn_Quest_Stage", null, false),
					     (obj)=>{
							AssetBundleAssetObject abao = obj as AssetBundleAssetObject;
							// SetUI still runs when the result is not an AssetBundleAssetObject,
							// leaving _stageListItem unassigned.
							if(abao != null) {
								_stageListItem = abao.Asset as GameObject;
							}
							SetUI();							
							// Set only after SetUI, so UpdateScene's per-frame SetPeriod never
							// reaches _periodText before it has been found.
							_isLoad = true;
							// Fades back in from the black screen started at the chain's first
							// step.
							LocalSystem<FadeCtrl>.Instance.FadeToBlack(false).AsStart();
							return null;
						}).
						AsStart();
				},
				EndApiCBError);
			// The request runs as a coroutine, so StartScene returns before any of the callbacks
			// above execute.
			API.CallCoroutine();
		}

		protected override void UpdateScene()
		{
			// Refreshes the remaining-time text on every frame.
			SetPeriod();
		}
		
		/// <summary>
		/// 更新
		/// </summary>
		private void SetPeriod()
		{
			// Guards frames that run before the load chain has built the UI.
			if (!_isLoad)
			{
				return;
			}
			
			var t = _questGO.selectingMapData.endDate.Parse();
			var t1 = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.nowDate.Parse();
			// Remaining time is endDate minus the player data's nowDate; for example, an end of
			// 18:00 and a now of 15:30 give a span of 2h30m, which FreeUtil formats after the "あと"
			// prefix.
			var span = _questGO.selectingMapData.endDate.Parse().Subtract(SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.nowDate.Parse());;
			_periodText.text = "あと" + FreeUtil.GetRemainingTimeString(span);
		}

		// UI作る
		void SetUI()
		{
			// ゲームオブジェクト
			_stageScrollRect = _UILayoutQuestEvent.transform.FindChild("Fade/Stage/Scroll View").GetComponent<ScrollRectEx>();
			_stageRectTransform = _UILayoutQuestEvent.transform.FindChild("Fade").GetComponent<RectTransform>();
			_titleText = _UILayoutQuestEvent.transform.FindChild("Label/Text").GetComponent<Text>();
			// The part info for the current map and part drives everything below: name, banner
			// ids, type, eventType and week.
			Part.PartInfo partInfo = Part.GetPartInfo(_questGO.partList, _questGO.selectingMapData.mapId, _questGO.selectingMapData.partId);

			// バナー
			_bannerImage = _UILayoutQuestEvent.transform.FindChild("Info/Event_Banner").GetComponent<Image>();
			_bannerImage.enabled = false;
			// For example, mapId 5 and partId 2 give "UI_EventBanner_5_2_Quest" and the path
			// "textures/banner/event/UI_EventBanner_5_2_Quest.assetbundle".
			string bannerName = string.Format(BANNER_NAME, partInfo.mapId, partInfo.partId);
			var path = string.Format(BANNER_ASSET_NAME, bannerName);
			// The image is hidden above and passed to LoadImage with _bannerABDict; DestroyScene
			// later unloads every handle kept in that dictionary.
			StartCoroutine(FreeUtil.LoadImage(_bannerABDict, path, bannerName, _bannerImage));

			_titleText.text = partInfo.name;

			// リストビューの作成
			_stageListView = FreeUtil.InitListView<ListView>
				(
					ListViewBase.Direction.Vertical,
					_stageScrollRect.GetComponent<RectTransform>(),
					"StageListView",
					_stageListItem,
					null,
					1,
					7
				);
			// Fills selectingStageData, which the eventType 4 and 2/3 branches below read for
			// their point and rank text.
			CreateStageList();
				
			for (int i = 0; i < _statuses.Length; i++)
			{
				// Children Status_1 to Status_4 go into slots 0 to 3; the branches below index all
				// four slots directly, so the array length and the child names must stay matched.
				_statuses[i] = _UILayoutQuestEvent.transform.FindChild("Status/Status_" + (i + 1)).gameObject;
			}
			
			// 各アニメーターの取得
			Animator uiAnimator = _UILayoutQuestEvent.GetComponent<Animator>();
			// Triggers on this animator choose which button group ("One", "Two", "Three" or
			// "Hide") is shown.
			Animator buttonsAnimator = _UILayoutQuestEvent.transform.FindChild("Info/Btn_All").GetComponent<Animator>();

			
			// コラボのイベントの場合
			if (partInfo.type == 2 ||
			    partInfo.type == 3)
			{
				// ボタン消す
				FreeUtil.SetTrigger(buttonsAnimator, "Hide");
				
				// ステータスウィンドウ消す
				_statuses[0].SetActive(false);
				_statuses[1].SetActive(false);
				_statuses[2].SetActive(false);
				_statuses[3].SetActive(false);
				
				// 受験・決定ボタンを真ん中にする
				uiAnimator.SetTrigger("Center");
				
				// ボタン取得
				_decisionButton = _UILayoutQuestEvent.transform.FindChild("Btn_Decision_Center").GetComponent<Button>();
			}

			// コラボ以外のイベントの場合
			if (partInfo.type == 1)
			{
				// アクセスURL作る
				var URL = MenuDefine.GetQuestEventInfoBaseURL() + string.Format(getText("Quest_Event_Suffix"), partInfo.mapId, partInfo.partId);

				// ドリームフェスのイベント
				if (partInfo.eventType == 4)
				{
					// 獲得ポイント
					_statuses[0].SetActive(true);
					// Each status panel holds a "Text" label and a "Num" value child.
					_statuses[0].transform.FindChild("Text").GetComponentInChildren<Text>().text = getText("Quest_Event_Have_Point");
					// With no selected stage, which happens only when the stage list is empty, the
					// point shows "0" through GetPointText and the rank shows an empty string.
					int getPoint = (_questGO.selectingStageData == null) ? 0 : _questGO.selectingStageData.eventPoint;
					_statuses[0].transform.FindChild("Num").GetComponentInChildren<Text>().text = GetPointText(getPoint);

					// 現在の順位
					_statuses[1].SetActive(true);
					_statuses[1].transform.FindChild("Text").GetComponentInChildren<Text>().text = getText("Quest_Event_Current_Rank");
					_statuses[1].transform.FindChild("Num").GetComponentInChildren<Text>().text =
												_questGO.selectingStageData == null ? string.Empty : _questGO.selectingStageData.rankOrder;
					
					// 非表示
					_statuses[2].SetActive(false);
					_statuses[3].SetActive(false);

					// イベントボタンを表示
					FreeUtil.SetTrigger(buttonsAnimator, "Three");
					
					// 報酬を見る
					GameObject btn1 = buttonsAnimator.transform.FindChild("Btn_Three/Btn_1").gameObject;
					btn1.GetComponentInChildren<Text>().text = getText("Quest_Event_Upper_Right_Btn_2");
					// Listeners are added, not replaced; SetUI runs once per load, so each button
					// gets a single handler per scene instance.
					btn1.GetComponentInChildren<Button>().onClick.AddListener(() => {
						SoundPlayer.OK();
						// In this branch the reward button opens the ranking reward dialog, while
						// the 2/3 branch opens the plain reward dialog.
						CallGetRankingRewardInfoAPI();
					});
					
					// 順位表を見る
					GameObject btn2 = buttonsAnimator.transform.FindChild("Btn_Three/Btn_2").gameObject;
					btn2.GetComponentInChildren<Text>().text = getText("Quest_Event_Upper_Right_Btn_3");
					btn2.GetComponentInChildren<Button>().onClick.AddListener(() => {
						SoundPlayer.OK();
						// May reuse cached ranking data instead of calling the API; see
						// StartRankingList.
						StartRankingList();
					});
					
					// ゲームの説明を見る
					GameObject btn3 = buttonsAnimator.transform.FindChild("Btn_Three/Btn_3").gameObject;
					btn3.GetComponentInChildren<Text>().text = getText("Quest_Event_Upper_Right_Btn_1");
					btn3.GetComponentInChildren<Button>().onClick.AddListener(() => {
						SoundPlayer.OK();
						// Opens a webview on the URL built above; the dialog callback ignores its
						// results.
						DialogBase qwd = CmnDialogUtil.CreateWebview((dlg, cbType, cbprm) => {
							return null;
						}, URL, getText("Quest_Webview_Event_Title"));
						
						qwd.StartDisplay();
					});
					
					// 受験ボタンを右にする
					uiAnimator.SetTrigger("Right");
					
					// ボタン取得
					_decisionButton = _UILayoutQuestEvent.transform.FindChild("Btn_Decision").GetComponent<Button>();
				}
				else if (partInfo.eventType == 2 ||
				         partInfo.eventType == 3)
				{
					// 獲得ポイント
					_statuses[0].SetActive(true);
					_statuses[0].transform.FindChild("Text").GetComponentInChildren<Text>().text = getText("Quest_Event_Have_Point");
					// Points here use plain ToString, so unlike the eventType 4 branch they are
					// not limited by the GetPointText ranges.
					_statuses[0].transform.FindChild("Num").GetComponentInChildren<Text>().text = (_questGO.selectingStageData != null) ? _questGO.selectingStageData.eventPoint.ToString() : "0";
					
					// 次の利益
					_statuses[1].SetActive(true);
					_statuses[1].transform.FindChild("Text").GetComponentInChildren<Text>().text = getText("Quest_Event_Next_Point");
					_statuses[1].transform.FindChild("Num").GetComponentInChildren<Text>().text = (_questGO.selectingStageData != null) ? _questGO.selectingStageData.nextEventPoint.ToString() : "0";
					
					// 非表示
					_statuses[2].SetActive(false);
					_statuses[3].SetActive(false);
					
					// イベントボタンを表示
					FreeUtil.SetTrigger(buttonsAnimator, "Two");
					
					// 報酬を見る
					GameObject btn1 = buttonsAnimator.transform.FindChild("Btn_Two/Btn_1").gameObject;
					btn1.GetComponentInChildren<Text>().text = getText("Quest_Event_Upper_Right_Btn_2");
					btn1.GetComponentInChildren<Button>().onClick.AddListener(() => {
						SoundPlayer.OK();
						// Uses the same reward API as the ranking reward button, but shows the
						// result in QuestRewardDialogCtrl.
						CallGetEventRewardInfoAPI();
					});
					
					// ゲームの説明を見る
					GameObject btn2 = buttonsAnimator.transform.FindChild("Btn_Two/Btn_2").gameObject;
					btn2.GetComponentInChildren<Text>().text = getText("Quest_Event_Upper_Right_Btn_1");
					btn2.GetComponentInChildren<Button>().onClick.AddListener(() => {
						SoundPlayer.OK();
						DialogBase qwd = CmnDialogUtil.CreateWebview((dlg, cbType, cbprm) => {
							return null;
						}, URL, getText("Quest_Webview_Event_Title"));
						
						qwd.StartDisplay();
					});
					
					// 受験ボタンを右にする
					uiAnimator.SetTrigger("Right");
					
					// ボタン取得
					_decisionButton = _UILayoutQuestEvent.transform.FindChild("Btn_Decision").GetComponent<Button>();
				}
				else
				{
					// イベントボタンを表示
					FreeUtil.SetTrigger(buttonsAnimator, "One");

					// ゲームの説明を見る
					GameObject btn1 = buttonsAnimator.transform.FindChild("Btn_One/Btn_1").gameObject;
					btn1.GetComponentInChildren<Text>().text = getText("Quest_Event_Upper_Right_Btn_1");
					btn1.GetComponentInChildren<Button>().onClick.AddListener(() => {
						SoundPlayer.OK();
						DialogBase qwd = CmnDialogUtil.CreateWebview((dlg, cbType, cbprm) => {
							return null;
						}, URL, getText("Quest_Webview_Event_Title"));
						
						qwd.StartDisplay();
					});
					
					// ステータスウィンドウ消す
					_statuses[0].SetActive(false);
					_statuses[1].SetActive(false);
					_statuses[2].SetActive(false);
					_statuses[3].SetActive(false);
					
					// 受験・決定ボタンを真ん中にする
					uiAnimator.SetTrigger("Center");
					
					// ボタン取得
					_decisionButton = _UILayoutQuestEvent.transform.FindChild("Btn_Decision_Center").GetComponent<Button>();
				}
			}

			// 受験・決定ボタンを押した時
			if (_decisionButton != null)
			{
				// _decisionButton stays null when partInfo.type is not 1, 2 or 3, so no handler is
				// attached in that case.
				_decisionButton.onClick.AddListener(() =>
				{
					// Clicks during a fade are ignored, which also stops repeated taps while the
					// transition below runs.
					if(LocalSystem<FadeCtrl>.Instance.isFade()) {
						return;
					}
					SoundPlayer.OK();

					// After the fade, keepQuestAtDirecSend is true only when the chosen stage is
					// not the first in the sorted list (top 101 and selected 103 give true). This
					// handler needs selectingStageData to be set, which is the case whenever the
					// list has items. The canvas disabled here is enabled again by
					// EndSubSceneNotify.
					CoroutineManager.BeginSerializer()
						.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack())
						.Add(() =>
					{
						// StageIDの一番上と各ステージIDが違う場合
						QuestGO.keepQuestAtDirecSend = _listTopQuestId != _questGO.selectingStageData.questId;
					
						// 右側を預かる
						_rightSideController.HideAnimator();
					
						// 非表示にする
						_topCanvas.enabled = false;

						// パーティ選択へ
						EntrySubScene<QuestFriend>();

						return null;
					}).
						AsStart();
				});
			}
			
			// 右側の情報パネルには自分のを使うのでUIRightSideControllerをアタッチ
			_rightSideController = (_UILayoutQuestEvent.transform.FindChild("Fade/Pos/Detail").gameObject).AddComponent<UIRightSideController>();		
			
			// SetStageItem looks up rank icons by sprite name in this list.
			_rankSpriteList = _UILayoutQuestEvent.transform.FindChild("Icon_Rank").GetComponent<UISpriteList>();

			// 期間
			_dateText = _UILayoutQuestEvent.transform.FindChild("Info/Date/Text_Date").GetComponent<Text>();
			// The ja-JP culture makes "ddd" give the Japanese weekday abbreviation whatever the
			// device locale is.
			var ci = new System.Globalization.CultureInfo("ja-JP");

			// The period date comes from QuestGO.GetMapData(), not from selectingMapData.
			var endDate = _questGO.GetMapData().endDate.Parse();
			_dateText.text = string.Format(getText("Quest_Event_Event_Duration"), endDate.Month, endDate.Day, endDate.ToString("ddd", ci));
			
			// 残り○○
			_periodTitleText = _UILayoutQuestEvent.transform.FindChild("Info/Period/Text").GetComponent<Text>();
			// week indexes QuestGO.WEEK_TBL; 0 means the label stays empty.
			if (partInfo.week == 0)
			{
				_periodTitleText.text = string.Empty;
			}
			else
			{
				_periodTitleText.text = QuestGO.WEEK_TBL[partInfo.week];
			}
				                        
			_periodText = _UILayoutQuestEvent.transform.FindChild("Info/Period/Text_Count").GetComponent<Text>();

			// Fills the countdown at once, so it does not wait for the next UpdateScene frame.
			SetPeriod();
		}

		// ステージビュー生成
		private void CreateStageList()
		{
			// Clears both item data and item objects, so rebuilding does not add stage buttons
			// twice.
			_stageListView.RemoveItemDataAll();
			_stageListView.RemoveItemAll();
			var stageDataList = GetQuestStageDataList();
			// SortQuestList returns a new sorted list; the variable is reassigned to it.
			stageDataList = SortQuestList (ref stageDataList);
			
			// ステージが開いてる
			if (_questGO.selectingStageData == null && stageDataList.Count > 0) {
				// 一番上のステージを選ぶ
				_questGO.selectingStageData = stageDataList [0];
			}
			
			// 一番上のステージID取得
			if (stageDataList.Count > 0) {
				// When the list is empty, _listTopQuestId keeps its earlier value.
				_listTopQuestId = stageDataList[0].questId;
			}
			
			// Item keys are the string indexes "0", "1" and so on, and each item carries its
			// QuestStageData, which the callbacks read back from ItemData.
			for (int i = 0; i < stageDataList.Count; i++)
			{
				// ボタン追加
				ListItemData newLIData = _stageListView.AddItemData<ListItemData>(i.ToString(), _stageListItem);
				newLIData.ItemData = stageDataList[i];
			}
			
			// データ最初の設定
			_stageListView.SetItemDataChangedCallback((GameObject target, object[] cbParams) => {
				// When the second callback parameter is null, the item is left as it is.
				if (cbParams[1] == null)
				{
					return null;
				}
				ListItemBase li = cbParams[0] as ListItemBase;
				// Resets the UIButtonCtrl added by the initialize callback before the item is
				// filled again with SetStageItem.
				UIButtonCtrl btnCtl = li.gameObject.GetComponent<UIButtonCtrl>();
				if (btnCtl != null)
				{
					btnCtl.Reset();
				}
				SetStageItem(li);
				
				return null;
			});
			
			// リストアイテムInit登録
			_stageListView.SetInitializeItemCallback((GameObject target, object[] cbParams) => {
				ListItemBase item = cbParams[0] as ListItemBase;
				// Runs once per created item object and attaches the button that handles stage
				// selection, linked to the list's scroll rect.
				UIButtonCtrl button = item.gameObject.AddComponent<UIButtonCtrl>();
				button.mScrollRectEx = _stageScrollRect;
				
				// クエストを選択を押した時選択
				button.onClick.AddListener(() => {
					SoundPlayer.OK();
					ListItemBase selectedItem = button.GetComponent<ListItemBase>();
					API_GetQuestPlayList.QuestStageData stageData = (selectedItem.ItemData as ListItemData).ItemData as API_GetQuestPlayList.QuestStageData;
					// Tapping the stage that is already selected (same map, part and quest) does
					// nothing, so its animation is not replayed.
					if(_questGO.selectingStageData != null && 
					   _questGO.selectingStageData.mapId == stageData.mapId &&
					   _questGO.selectingStageData.partId == stageData.partId &&
					   _questGO.selectingStageData.questId == stageData.questId) {
						return;
					}

					// Changing this selection decides which stage the decision button sends to
					// QuestFriend and which data the reward and ranking dialogs use.
					_questGO.selectingStageData = stageData;

					// 全アイテムのアニメーターの取得
					var array = _stageListView.GetItemAll();
					// Only the tapped item plays "Select"; every other item plays "Select_Hide".
					foreach (var itd in array)
					{
						Animator anim = itd.GetComponentInChildren<Animator>();
						
						// 押したボタンとクエスト表示しているアイテム
						if (itd == selectedItem)							
						{
							// 選択モーション
							FreeUtil.SetTrigger(anim, "Select", 1);
							
							// 情報UIの左から順に押したようにする
							_rightSideController.ResetTabIndex();
						}
						else
						{
							// 選択外モーション
							FreeUtil.SetTrigger(anim, "Select_Hide", 1);
						}
					}
				});
				return null;
			});
			
			// Items are placed first, so the scroll position below applies to the final layout.
			_stageListView.RepositionItem();
			float pos = 0.0f;
			if(stageDataList.Count > 1) {
				// The selected stage's index is mapped into 0..1; with 5 stages and the selection
				// at index 2, pos is 2/4 = 0.5. With one stage or none, pos stays 0.
				pos = 1.0f * stageDataList.FindIndex(x => x.questId == _questGO.selectingStageData.questId) / (stageDataList.Count - 1);
			}
			// Inverted so the first item maps to 1.0: index 0 gives y 1.0 and the last index gives
			// y 0.0.
			_stageListView.ScrollPosition = new Vector2(0.0f, 1.0f - pos);
			// An empty content height gets Clamped movement, so the empty list does not bounce.
			_stageScrollRect.movementType = (_stageScrollRect.content.sizeDelta.y == 0) ? ScrollRect.MovementType.Clamped : ScrollRect.MovementType.Elastic;
		}

		/// <summary>
		/// クエスト一覧のセット
		/// </summary>
		private void SetStageItem(ListItemBase item)
		{
			// Reads back the QuestStageData stored by CreateStageList.
			var stageData = (item.ItemData as ListItemData).ItemData as API_GetQuestPlayList.QuestStageData;

			// 全ステージのアニメーター取得
			Animator anim = item.GetComponent<Animator>();

			// 選択したやつは選択モーション再生
			if (stageData == _questGO.selectingStageData)
			{
				// Showing the selected item also resets the right-side panel's tab index.
				FreeUtil.SetTrigger(anim, "Select", 1);
				_rightSideController.ResetTabIndex();
			}
			else
			{
				FreeUtil.SetTrigger(anim, "Select_Hide", 1);
			}

			// ステージ名
			item.transform.FindChild("Pos/Content/Text_Quest_Name").GetComponent<Text>().text = GetQuestInfo(stageData.questId).name;

			// アイコン
			Animator uiAnim = item.transform.FindChild("Pos/UI_Parts_Quest_Icon_Child/UI_Layout_Quest_Icon").GetComponent<Animator>();
			// stageData.status indexes QuestGO.STATUS_TRIGGER_NAME to choose the icon animation
			// trigger.
			uiAnim.SetTrigger(QuestGO.STATUS_TRIGGER_NAME[stageData.status]);

			// クエストランク
			var rankImage = item.transform.FindChild("Pos/Content/Rank/Icon_Rank").GetComponent<Image>();
			// A null rank hides the icon. "A", "B" and "S" each map to their own sprite, and any
			// other non-null value uses the "Nyumon" sprite.
			if (stageData.rank == null)
			{
				rankImage.enabled = false;
			}
			else
			{
				rankImage.enabled = true;
				switch (stageData.rank)
				{
				case "A":
					rankImage.sprite = _rankSpriteList.Get("UI_Quest_Rank_Meizin");
					break;
				case "B":
					rankImage.sprite = _rankSpriteList.Get("UI_Quest_Rank_Mosa");
					break;
				case "S":
					rankImage.sprite = _rankSpriteList.Get("UI_Quest_Rank_Tatuzin");
					break;
				default:
					rankImage.sprite = _rankSpriteList.Get("UI_Quest_Rank_Nyumon");
					break;
				}
			}

			// 強さ
			QuestBattle qbscpt = Singleton<MasterDataManager>.GetInstance().GetAccessObject<QuestBattle>();
			var battle = qbscpt.GetQuestBattleList();
			// The master data battle strength decides how many of the star icons light up.
			var strength = QuestBattle.GetRankOnly(battle, stageData.mapId, stageData.partId, stageData.questId, stageData.isHard);
			// Ten star images are expected under Icon; a strength of 3 enables stars 0 to 2 and
			// disables stars 3 to 9.
			var stens = item.transform.FindChild("Pos/Content/Strength/Icon").GetComponentsInChildren<Image>();

			// 星10個分ループ
			for (int i = 0; i < 10; i++)
			{
				// 戦闘力の値以下ならTrue
				stens[i].enabled = strength > i;
			}

			// クリア数
			item.transform.FindChild("Pos/Content/Clear/Num").GetComponent<Text>().text = stageData.clearCount.ToString();
		}

		/// <summary>
		/// 選択されているマップのクエストを取得
		/// </summary>
		private List<API_GetQuestPlayList.QuestStageData> GetQuestStageDataList()
		{
			var stageList = new List<API_GetQuestPlayList.QuestStageData>();
			// The selection is rebuilt on each call: it stays null unless a stage matches
			// directSendIdList[2], and CreateStageList then falls back to the top stage.
			_questGO.selectingStageData = null;
			
			foreach (var questPlayData in _questGO.questPlayList.questList)
			{
				// The map is matched against selectingMapData, while the part is matched against
				// QuestGO.GetMapData().
				if (questPlayData.mapId != _questGO.selectingMapData.mapId)
				{
					continue;
				}
				if (questPlayData.partId != LocalSystem<QuestGO>.Instance.GetMapData().partId)
				{
					continue;
				}
				
				
				stageList.Add(questPlayData);
				// Reads index 2 of directSendIdList, so that list must have at least three
				// entries.
				if(questPlayData.questId == _questGO.directSendIdList[2]) {
					_questGO.selectingStageData = questPlayData;
				}
			}

			return stageList;
		}

		/// <summary>
		/// クエスト詳細取得
		/// </summary>
		private Quest.QuestInfo GetQuestInfo(int stageId)
		{
			// Finds the master quest info for a questId within the current map and part, and
			// returns null when none matches.
			foreach (var info in _questGO.questList)
			{
				if (info.mapId != _questGO.selectingMapData.mapId)
				{
					continue;
				}
				if (info.partId != _questGO.GetMapData().partId)
				{
					continue;
				}
				if (info.questId == stageId)
				{
					return info;
				}
			}
			return null;
		}
		
		/// <summary>
		/// クエストリスト並び変え
		/// </summary>
		private List<API_GetQuestPlayList.QuestStageData> SortQuestList(ref List<API_GetQuestPlayList.QuestStageData> questList) {
			// Sorts a copy; the list passed by ref is not reassigned.
			var ret = new List<API_GetQuestPlayList.QuestStageData>(questList);

			Comparison<API_GetQuestPlayList.QuestStageData> mapComparer = delegate(API_GetQuestPlayList.QuestStageData a, API_GetQuestPlayList.QuestStageData b) {
				var ainfo = GetQuestInfo(a.questId);
				var binfo = GetQuestInfo(b.questId);
				// Sorts by ascending questOrder; for orders 3 and 1 the comparer returns 2, which
				// puts the order-1 stage first.
				return ainfo.questOrder - binfo.questOrder;
			};
			
			ret.Sort(mapComparer);
			return ret;
		}
		
		// 子シーン移動通知
		protected override void EndSubSceneNotify(SceneBase endScene, EndStatus endStatus, object resultParam)
		{
			// Only a child scene returning to this one, and not a removal of the parent, makes the
			// canvas visible again.
			if (endStatus == EndStatus.RemoveParent)
			{
				return;
			}

			// 右側を空ける
			_rightSideController.ResetTabIndex();

			// 子が上がってきたら表示
			_topCanvas.enabled = true;
		}

		// シーンが終わる時
		public override bool RequestCurrentDestroy()
		{
			// Returns true at once while the fade, the Destroy and the fade-in run later through
			// the serializer.
			CoroutineManager.BeginSerializer()
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack())
					.Add(() =>
			     {
						Destroy(this);
						return null;
			     }).
					Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false)).
						AsStart();
			return true;
		}
		
		// シーンが消えるときに呼ばれる
		protected override void DestroyScene()
		{
			// Unloads the banner bundles that LoadImage stored in the dictionary, then clears it.
			foreach (AssetBundleHandleBase abh in _bannerABDict.Values)
			{
				abh.UnloadAssets();
			}
			
			_bannerABDict.Clear();

			// Drops the prefab template references that were loaded in StartScene.
			_rewardDialogGO = null;
			_rewardListItem = null;
			_rankingDialogGO = null;
			_rankingListItem = null;
			_rankingRewardDialogGO = null;
			_rankingRewardListItem = null;
			
			// UI消す
			Destroy(_top);

			// _top is the instantiated canvas root from the first load step.
			_top = null;
		}
		
		// APIでエラー吐いた時の処理
		private EnhancedEnumerator EndApiCBError(string result_info, int result_code)
		{
			// イベント終了してる
			if(result_code == API_StartBattle.QUEST_EVENT_ENDED)
			{
				// イベント終了ダイアログを開く
				_questGO.OpenEventEndedDialog();
				
				// API終了のデフォルト処理を上書き
				return EnhancedEnumerator.NOP();
			}

			// Homeの更新いないとき(トップから来る時)は更新したら、モードチェンジしたっていうネットワークエラー出してほしいからここに書いてる
			// ここを通るのはネットワークエラーのときのみ、パラメータエラーはここに来る前にさばかれる		
			var nwe = Zenlavan.WebAPI.APICallInterface.GetDefaultResponseNotification();
			// For other errors the default network error handler is adjusted. If Home exists
			// (checked through Unity's object truthiness), going back re-enables its title button
			// and touch input.
			if(nwe != null)
			{
				var def = nwe as DefaultNetworkErrorHandler;
				if(_home && def != null) {
					def.OnErrorBack = () => {
						_home.SetMenuTitleButtonInteractable(true);
						LocalSystem<FadeCtrl>.Instance.SetDontTouch(false);
					};
				}

				if( def != null ) {
					// Applied whenever the default handler is a DefaultNetworkErrorHandler, with
					// or without Home.
					def.IsNormalBack = true;
				}
			}
			// Returning null leaves the remaining error handling to the API's default process.
			return null;
		}

		// 報酬情報APIを呼ぶ
		private void CallGetEventRewardInfoAPI()
		{
			// Every loading indicator started here is ended in both the success path and the error
			// path.
			LocalSystem<NowLoading>.Instance.StartLoading_S ();
			API_GetEventRewardInfo API = new API_GetEventRewardInfo(
				_questGO.selectingMapData.mapId,
				_questGO.selectingMapData.partId,
				(string result_info, int result_code, API_GetEventRewardInfo.EventRewardList result) =>
				{
						// Stored in _rewardList and shared with the ranking reward path, which
						// overwrites the same field.
						_rewardList = result.dataList;
					// Builds the dialog from the reward templates preloaded in StartScene and puts
					// it at the top of the dialog list.
					var dialog = QuestRewardDialogCtrl.GetInstance(_rewardDialogGO, _rewardListItem, null);
					SingletonGO<UIManager>.GetInstance().SetDialogListTop(dialog);
					dialog.SetData(_rewardList);
					dialog.SetCallback(
						(DialogBase dialogTarget, DialogBase.CallbackType dialogType, object[] dialogCbParams) => {
							return null;
						}
						);
					LocalSystem<NowLoading>.Instance.EndLoading_S ();
				},
				GetEventRewardInfoApiCBError
				);
			API.CallCoroutine();
		}
		
		// 報酬情報APIを呼ぶエラー
		private EnhancedEnumerator GetEventRewardInfoApiCBError(string result_info, int result_code)
		{
			// Only hides the loading indicator; returning null keeps the default error handling.
			LocalSystem<NowLoading>.Instance.EndLoading_S ();
			return null;
		}
		
		private void CallGetRankingListAPI(int mapId, int partId, int point, int mode, int startRank, int endRank)
		{
			LocalSystem<NowLoading>.Instance.StartLoading_S ();

			API_GetRankingList API = new API_GetRankingList(
				mapId,
				partId,
				mode,
				startRank,
				endRank,
				(string result_info, int result_code, API_GetRankingList.ResultData result) =>
				{
					// Stores the result in RankingUpdateManager with the given mode and point,
					// then opens the dialog with its aroundRanking, so the dialog gets this result
					// only when mode matches AROUND10.
					SingletonGO<RankingUpdateManager>.GetInstance().UpdateRanking(mapId, partId, point, mode, result.dataList);
					OpenRankingListDialog (SingletonGO<RankingUpdateManager>.GetInstance().aroundRanking);
					LocalSystem<NowLoading>.Instance.EndLoading_S ();
				},
				GetGetRankingListApiCBError
				);
			API.CallCoroutine();
		}
		
		// 報酬情報APIを呼ぶエラー
		private EnhancedEnumerator GetGetRankingListApiCBError(string result_info, int result_code)
		{
			LocalSystem<NowLoading>.Instance.EndLoading_S ();
			// A result_info of "event_no_ranking_list_data" shows the localized no-data message
			// and returns NOP, which replaces the default handling; any other value returns null.
			if( !string.IsNullOrEmpty( result_info ) ) {
				string localComID = string.Empty;
				switch( result_info ) {
				case "event_no_ranking_list_data":
					localComID = "Quest_Event_ErrDialogMsg_No_Ranking_Data";
					break;
				}
				
				// データなし
				if(!string.IsNullOrEmpty(localComID)) {
					// なんでも通信エラー
					CommonWindow.Instance.SetUp( null, getText(localComID),
						getText("Quest_Close"), ()=>{SoundPlayer.OK ();}, true, false, true, true );
					return EnhancedEnumerator.NOP();
				}
			}
			return null;
		}
		
		// リワード情報APIを呼ぶ
		private void CallGetRankingRewardInfoAPI()
		{
			LocalSystem<NowLoading>.Instance.StartLoading_S ();
			API_GetEventRewardInfo API = new API_GetEventRewardInfo(
				_questGO.selectingMapData.mapId,
				_questGO.selectingMapData.partId,
				(string result_info, int result_code, API_GetEventRewardInfo.EventRewardList result) =>
				{
						_rewardList = result.dataList;
					// The same reward API feeds a different dialog, which also receives the
					// selected stage.
					var dialog = QuestRankingRewardDialogCtrl.GetInstance(_rankingRewardDialogGO, _rankingRewardListItem, null);
					SingletonGO<UIManager>.GetInstance().SetDialogListTop(dialog);
					dialog.SetData(_questGO.selectingStageData, _rewardList);
					dialog.SetCallback(
						(DialogBase dialogTarget, DialogBase.CallbackType dialogType, object[] dialogCbParams) => {
							// Callbacks without parameters are ignored.
							if( dialogCbParams == null || dialogCbParams.Length <= 0 ) return null;
							switch (dialogType)
							{
							case DialogBase.CallbackType.LongPress:{
								// A long press on a card opens CardDetails one sorting order above
								// the dialog's canvas, so the details draw in front of it.
								var card = dialogCbParams[0] as CardData;
								if (card != null) {
									var param = new CardDetails.SceneEntryParam();
									param.mode = CardDetails.eDetailMode.OTHER;
									param.cardData = card;
									var canvas = dialog.gameObject.GetComponent<Canvas>();
									param.canvasSortingOrder = canvas.sortingOrder + 1;
									EntrySubScene<CardDetails>(param);
								}
								}
								break;
							}
							return null;
						},
						null);
					dialog.StartDisplay();
					LocalSystem<NowLoading>.Instance.EndLoading_S ();
				},
				GetRankingRewardInfoApiCBError
				);
			API.CallCoroutine();
		}
		
		// リワード情報APIを呼ぶエラー
		private EnhancedEnumerator GetRankingRewardInfoApiCBError(string result_info, int result_code)
		{
			LocalSystem<NowLoading>.Instance.EndLoading_S ();
			return null;
		}

		private void StartRankingList()
		{
			// 上位10件周辺10件 更新
			if (SingletonGO<RankingUpdateManager>.GetInstance().IsUpdatableAround(_questGO.selectingStageData.mapId, _questGO.selectingStageData.partId, _questGO.selectingStageData.eventPoint))
			{
				// Passes mode 1 and the range values 10 and 9 as they are, along with the selected
				// stage's current event point.
				CallGetRankingListAPI(_questGO.selectingStageData.mapId, _questGO.selectingStageData.partId, _questGO.selectingStageData.eventPoint,1,
				                      10,9);	
			}
			else
			{
				OpenRankingListDialog (SingletonGO<RankingUpdateManager>.GetInstance().aroundRanking);
			}
		}
		
		// 順位表を開く
		private void OpenRankingListDialog(RankingBase rankingList)
		{
			// A null ranking, such as when nothing has been cached yet, opens no dialog.
			if (rankingList == null)
			{
				return;
			}
			
			var dialog = QuestRankingDialogCtrl.GetInstance(_rankingDialogGO, _rankingListItem, API_GetRankingList.eDataMode.AROUND10, null);
			SingletonGO<UIManager>.GetInstance().SetDialogListTop(dialog);
			dialog.SetData(_questGO.selectingStageData, rankingList);
			dialog.SetCallback(
				(dialogTarget, dialogType, dialogCbParams) => {
				if( dialogCbParams == null || dialogCbParams.Length <= 0 ) return null;
				// An Action callback with at least a rank string and an int point copies them into
				// status panels 0 and 1, using GetPointText for the point.
				if (dialogType == DialogBase.CallbackType.Action && dialogCbParams.Length >= 2)
				{
					string statusRank = (string)dialogCbParams[0];
					int masterPoint = (int)dialogCbParams[1];
					
					_statuses[0].transform.FindChild("Num").GetComponentInChildren<Text>().text = GetPointText(masterPoint);
					_statuses[1].transform.FindChild("Num").GetComponentInChildren<Text>().text = statusRank;
				}
				return null;
			},
				null);
			dialog.StartDisplay();
		}

		/// <summary>
		/// 文言取得
		/// </summary>
		public string getText(string aID)
		{
			// The text mapper is fetched once and cached in mTextMap.
			if(mTextMap == null) {
				mTextMap = Singleton<LocalizeManager>.GetInstance().TextMapper;
			}
			if(mTextMap != null) {
				// Every key is prefixed with "1100.", so getText("Quest_Close") looks up
				// "1100.Quest_Close"; without a mapper the result is an empty string.
				return mTextMap.GetText("1100." + aID);
			}
			return string.Empty;
		}

		public static string GetRankText(int rank, bool withUnit = false)
		{
			var rankString = string.Empty;
			
			// 0 or less gives "--" ("--位" with the unit); 100000 or more gives "10万位以下"; for
			// example, 42 with the unit gives "42位".
			if (rank <= 0)
			{
				rankString = "--";
				if (withUnit)
				{
					rankString += "位";
				}
			}
			else if (rank >= 100000)
			{
				rankString = "10万位以下";
			}
			else
			{
				rankString = rank.ToString();
				if (withUnit)
				{
					rankString += "位";
				}
			}
			
			return rankString;
		}

		public static string GetPointText(int point, bool withUnit = false)
		{
			var pointString = string.Empty;
			
			// A negative point gives "--"; 100000000 or more gives "1億EP以上"; 0 gives "0", or "0
			// EP" with the unit.
			if (point < 0)
			{
				pointString = "--";
				if (withUnit)
				{
					pointString += " EP";
				}
			}
			else if (point >= 100000000)
			{
				pointString = "1億EP以上";
			}
			else
			{
				pointString = point.ToString();
				if (withUnit)
				{
					pointString += " EP";
				}
			}
			
			return pointString;
		}
		
		/// <summary>
		/// Caches the top and around ranking results, each with the map and part it was fetched
		/// for, and blocks refetching for 30 seconds after each update.
		/// </summary>
		public class RankingUpdateManager : SingletonGO<RankingUpdateManager>
		{			
			public RankingBase topRanking; 
			public RankingBase aroundRanking;

			private int _top20MapId;
			private int _top20PartId;
			private bool _isUpdatableTop = true;
			private Coroutine _top20UpdateTimer;

			private int _around10MapId;
			private int _around10PartId;
			private bool _isUpdatableAround = true;
			private Coroutine _around10UpdateTimer;
			
			/// <summary>
			/// One point value is shared by both modes, so updating either mode changes the point
			/// that both IsUpdatable checks compare against.
			/// </summary>
			private int _point;
			
			/// <summary>
			/// Returns true when the map, part or point differ from the cached ones; otherwise it
			/// returns the timer flag.
			/// </summary>
			public bool IsUpdatableTop(int mapId, int partId, int point)
			{
				if (_top20MapId != mapId || _top20PartId != partId)
				{
					return true;
				}

				if (_point != point)
				{
					return true;
				}
				
				return _isUpdatableTop;
			}
			
			public bool IsUpdatableAround(int mapId, int partId, int point)
			{
				if (_around10MapId != mapId || _around10PartId != partId)
				{
					return true;
				}
				
				if (_point != point)
				{
					return true;
				}
				
				return _isUpdatableAround;
			}

			/// <summary>
			/// Handles only the TOP20 and AROUND10 modes; any other mode changes nothing but
			/// _point.
			/// </summary>
			public void UpdateRanking(int mapId, int partId, int point, int mode, RankingBase data)
			{
				_point = point;
				if (mode == (int)API_GetRankingList.eDataMode.TOP20)
				{
					_top20MapId = mapId;
					_top20PartId = partId;
					topRanking = data;

					_isUpdatableTop = false;
					if (_top20UpdateTimer != null)
					{
						// A running timer is stopped first, so each update restarts the full
						// 30-second block.
						StopCoroutine(_top20UpdateTimer);
					}
					_top20UpdateTimer = StartCoroutine(FreeUtil.WaitAnyTime(30.0f, () =>
					                                                        {
						_isUpdatableTop = true;
						_top20UpdateTimer = null;
					}));
				}
				else if (mode == (int)API_GetRankingList.eDataMode.AROUND10)
				{
					_around10MapId = mapId;
					_around10PartId = partId;
					aroundRanking = data;

					_isUpdatableAround = false;
					if (_around10UpdateTimer != null)
					{
						StopCoroutine(_around10UpdateTimer);
					}
					_around10UpdateTimer = StartCoroutine(FreeUtil.WaitAnyTime(30.0f, () =>
					                                                           {
						_isUpdatableAround = true;
						_around10UpdateTimer = null;
					}));
				}
			}
		}
		
		/// <summary>
		/// Format string filled with the part's mapId and partId.
		/// </summary>
		private readonly string BANNER_NAME					 = "UI_EventBanner_{0}_{1}_Quest";
		private readonly string BANNER_ASSET_NAME			 = "textures/banner/event/{0}.assetbundle";
		// ゲームオブジェクト
		bool _isLoad;

		QuestGO _questGO;
		/// <summary>
		/// クエストリスト
		/// </summary>
		ListView _stageListView;
		GameObject _stageListItem;
		GameObject _top;
		Canvas _topCanvas;
		GameObject _UILayoutQuestEvent;
		ScrollRectEx _stageScrollRect;
		GameObject _detailScrollView;
		RectTransform _stageRectTransform;
		Text _periodTitleText;
		Text _periodText;
		
		/// <summary>
		/// Four status panels, filled from Status_1 to Status_4 in SetUI.
		/// </summary>
		GameObject[] _statuses = new GameObject[4];

		Text _dateText;
		
		Button _decisionButton;
		Text _titleText;
		// ランクのスプライト
		UISpriteList _rankSpriteList;
		
		Image _bannerImage;
		/// <summary>
		/// Banner handles keyed by LoadImage; all of them are unloaded in DestroyScene.
		/// </summary>
		Dictionary<string, AssetBundleHandleBase> _bannerABDict = new Dictionary<string, AssetBundleHandleBase>();
		
		// リワードリスト格納してる変数
		GameObject _rewardDialogGO;
		GameObject _rewardListItem;
		
		// 順位表関連
		GameObject _rankingDialogGO;
		GameObject _rankingListItem;

		// ランキング報酬関連
		GameObject _rankingRewardDialogGO;
		GameObject _rankingRewardListItem;
		
		// 今のステージリストの一番上のステージID
		private int _listTopQuestId;

		// 報酬情報
		API_GetEventRewardInfo.EventRewardBase _rewardList;

		// 順位表
		RankingBase _rankingList;

		// UI右側のコントローラー
		UIRightSideController _rightSideController;
		
		Home _home;
		/// <summary>
		/// Filled lazily by getText from LocalizeManager.
		/// </summary>
		public LocalizedTextMapper mTextMap;
    }
}
