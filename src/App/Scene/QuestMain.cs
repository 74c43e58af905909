/*
 * Runs the quest menu scene. StartScene switches off the top menu's input, picks the parent for
 * content and shows a loading indicator. It then loads the quest asset bundle and the list prefabs
 * in a serial chain inside a parallelizer. When everything has loaded, parallelCallback builds
 * three list views from those prefabs, enters the SelectQuest sub-scene and ends the loading
 * display. Footer and left-button presses first slide out any active list view and then leave
 * through EndScene. questUI holds the loaded assets and views that these steps share, and
 * activeListView is set by easeInRequest and cleared by easeOutRequest.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using static App.MenuTop;
using Zenlavan;
using SLua;
using App.WebAPI;
using App.MasterData;

namespace App.Scene {
	[DoNotToLua]
	public class QuestMain : SceneBase {

		/// <summary>
		/// Filled step by step: the load callbacks in StartScene set the prefab fields,
		/// createListView sets the three views, and the ease helpers track which view is on screen.
		/// </summary>
		public class QuestUI {
			public RectTransform contentRoot = null;
			public AssetBundleHandleBase assetBundle = null;
			public ListView questListView = null;
			public ListView missionListView = null;
			public ListView helperListView = null;
			public ListView activeListView = null;
			public GameObject commonList = null;
			public GameObject questListItem = null;
			public GameObject missionListItem = null;
			public GameObject helperListItem = null;
		}

		/// <summary>
		/// Passed to sub-scenes as part of this scene; selectPhase is set to "Quest" just before
		/// SelectQuest is entered.
		/// </summary>
		public class QuestSelectInfo {
			public int category = 2;
			public string questId = null;
			public string missionId = null;
			public string helperId = null;
			public string selectPhase = null;
		}


		public UIMenuTop uiMainMenu = null;
		public QuestSelectInfo questSelectInfo = new QuestSelectInfo();
		public QuestUI questUI = new QuestUI();

		/// <summary>
		/// Assigned at the start of StartScene and handed to the top menu as its footer handler.
		/// </summary>
		private UIManager.EventCallback footerButtonHandler = null;

		protected override void StartScene() {
			footerButtonHandler = onFooterButton;

			this.gameObject.name = "QuestMain";

			UIManager uiMan = SingletonGO<UIManager>.GetInstance();
			// If EntryParam is not a UIMenuTop, the cast yields null and the UI manager's root
			// content becomes the parent for the list views.
			uiMainMenu = EntryParam as UIMenuTop;
			if(null != uiMainMenu) {
				// Input stays off while assets load; both the last serial step and
				// parallelCallback switch it back on.
				uiMainMenu.SetInteractable(false);
				uiMainMenu.SetButtonHandler(null, null, footerButtonHandler);
				questUI.contentRoot = uiMainMenu.contentRoot;
			} else {
				questUI.contentRoot = uiMan.GetRootContent() as RectTransform;
			}

			LocalSystem<NowLoading>.Instance.StartLoading();
			// The parallelizer runs both serializers and calls parallelCallback once they have all
			// finished.
			CoroutineManager.BeginParallelizer(parallelCallback)
			.Add(
				CoroutineManager.BeginSerializer()
				.Add(() => {
					return null;
				})
			)
			.Add(
				CoroutineManager.BeginSerializer()
				.Add(ResourceLoader.LoadAssetBundlePPF(
						"UI/Menu/Quest.assetbundle"),
						(obj) => {
							AssetBundleHandleBase asset = obj as AssetBundleHandleBase;
							questUI.assetBundle = asset;
							return null;
						}
				)
				.Add(ResourceLoader.LoadPrefab(
						"UI/Menu/Common.assetbundle",
						"CommonListView"),
						(obj) => {
							// Each prefab callback leaves its field null when the result is not an
							// AssetBundleAssetObject; if commonList stays null, createListView
							// builds no views at all.
							AssetBundleAssetObject asset = obj as AssetBundleAssetObject;
							if(null != asset) {
								questUI.commonList = asset.Asset as GameObject;
							}
							return null;
						}
				)
				.Add(ResourceLoader.LoadPrefab(
						"UI/Menu/Quest.assetbundle",
						"QuestListItem"),
						(obj) => {
							AssetBundleAssetObject asset = obj as AssetBundleAssetObject;
							if(null != asset) {
								questUI.questListItem = asset.Asset as GameObject;
							}
							return null;
						}
				)
				.Add(ResourceLoader.LoadPrefab(
						"UI/Menu/Quest.assetbundle",
						"MissionListItem"),
						(obj) => {
							AssetBundleAssetObject asset = obj as AssetBundleAssetObject;
							if(null != asset) {
								questUI.missionListItem = asset.Asset as GameObject;
							}
							return null;
						}
				)
				.Add(ResourceLoader.LoadPrefab(
						"UI/Menu/Quest.assetbundle",
						"HelperListItem"),
						(obj) => {
							AssetBundleAssetObject asset = obj as AssetBundleAssetObject;
							if(null != asset) {
								questUI.helperListItem = asset.Asset as GameObject;
							}
							return null;
						}
				)
				.Add(() => {
					if(null != uiMainMenu) {
						uiMainMenu.SetInteractable(true);
					}
					
					return null;
				})
			)
			.AsStart("Quest Load");
		}

		/// <summary>
		/// By the time this runs, the load callbacks have stored the prefabs, so the list views can
		/// be built before SelectQuest is entered with this scene as its parameter.
		/// </summary>
		private object parallelCallback() {
			if(null != uiMainMenu) {
				uiMainMenu.SetInteractable(true);
			}

			createListView();

			questSelectInfo.selectPhase = "Quest";
			EntrySubScene<SelectQuest>(this);
			LocalSystem<NowLoading>.Instance.EndLoading();

			return null;
		}

		protected override void DestroyScene() {
			
			var uiMan = SingletonGO<UIManager>.GetInstance();
			// Uses the same names that createListView registers the views under.
			uiMan.DestroyObject("QuestListView");
			uiMan.DestroyObject("MissionListView");
			uiMan.DestroyObject("HelperListView");
		}

		protected override void EndSubSceneNotify(SceneBase endScene, EndStatus endStatus, object resultParam) {
			// Only a normal end of a sub-scene closes this scene; any other status leaves it
			// running.
			if(endStatus != SceneBase.EndStatus.Normal) {
				return;
			}

			if(null == resultParam) {
				Exit(null);
			} else {
				Exit(null);
			}
		}

		private void EndScene(object resultParam) {
			if(null != uiMainMenu) {
				// Clears the footer handler before the exit is queued, so further menu presses are
				// not handled while the scene closes.
				uiMainMenu.SetButtonHandler(null, null, null);
			}
			CoroutineManager.BeginSerializer()
			.Add(() => {
				Exit(resultParam);
				return null;
			})
			.AsStart("EndScene");
		}

		private object onLeftButtonHandler(GameObject target, object[] cbParams){
			// With a list on screen, it slides out over 0.25 s before the scene ends;
			// easeOutRequest also clears activeListView.
			if(null != questUI.activeListView) {
				easeOutRequest(
					true,
					questUI.activeListView,
					0.25f,
					() => {
						EndScene(null);
					}
				);
			} else {
				EndScene(null);
			}
			return null;
		}

		private object onFooterButton(GameObject target, object[] cbParams) {
			if(null == target) {
				return null;
			}
			// The pressed object's name is the menu to switch to and becomes the result passed to
			// Exit; pressing this scene's own entry does nothing.
			string nextMenu = target.name;
			if("QuestMain" == nextMenu) {
				return null;
			}
			if(null != questUI.activeListView) {
				if(null != uiMainMenu) {
					// Handlers are removed before the slide-out, so a second press cannot start
					// another exit during the animation.
					uiMainMenu.SetButtonHandler(null, null, null);
				}
				easeOutRequest(
					true,
					questUI.activeListView,
					0.25f,
					() => {
						EndScene(nextMenu);
					}
				);
			} else {
				EndScene(nextMenu);
			}
			return null;
		}

		private void createListView(){

			GameObject commonList = questUI.commonList;

			if(null == commonList)
			{
				return;
			}

			var uiMan = SingletonGO<UIManager>.GetInstance();

			// Each view goes under contentRoot and shares the CommonListView prefab, with its own
			// item prefab.
			questUI.questListView = ListViewUtility.LVUtil_initListView<ListView>(
				uiMan, 
				questUI.contentRoot, 
				"QuestListView", 
				commonList, 
				questUI.questListItem, 
				536,
				128
			);

			questUI.missionListView = ListViewUtility.LVUtil_initListView<ListView>(
				uiMan, 
				questUI.contentRoot, 
				"MissionListView", 
				commonList, 
				questUI.missionListItem, 
				536,
				128
			);

			questUI.helperListView = ListViewUtility.LVUtil_initListView<ListView>(
				uiMan, 
				questUI.contentRoot, 
				"HelperListView", 
				commonList, 
				questUI.helperListItem, 
				536,
				128
			);
		}

		private void easeInRequest(bool isReverse, ListView listView, float time, Action callback) {
			// Marks listView as the one on screen, so the button handlers know to slide it out
			// before leaving.
			questUI.activeListView = listView;
			ListViewUtility.LVUtil_easeInRequest(this, questUI.contentRoot.rect.width, isReverse, listView, time, callback);
		}

		private void easeOutRequest(bool isReverse, ListView listView, float time, Action callback) {
			questUI.activeListView = null;
			ListViewUtility.LVUtil_easeOutRequest(this, questUI.contentRoot.rect.width, isReverse, listView, time, callback);
		}
	}

}
