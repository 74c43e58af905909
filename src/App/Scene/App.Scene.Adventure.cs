/*
 * Runs the adventure scene, which plays a sequence prefab through AdventureSystem. StartScene
 * takes an AdventureStartParam, shows the loading screen and fills the display strings. It then
 * drives a serialized chain that loads the Unity scene additively, attaches the canvas and popup
 * prefabs, picks a sequence by tutorial progress or quest index, and hands it to AdventureSystem.
 * Bundles registered through AddBundle are held in one dictionary until MoveNextScene starts
 * CloseScene. CloseScene unloads the scene and those bundles, destroys the canvas and routes to
 * the next scene. mInfo is read by nearly every step, so StartScene must assign it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using Zenlavan;

namespace App.Scene
{
	[SLua.DoNotToLua]
	public class Adventure : SceneBase
	{
		/// <summary>
		/// Format for the sequence bundle path, where {0} is the sequence name: AdvSequence_3a
		/// gives adventure/prefab/AdvSequence_3a.assetbundle.
		/// </summary>
		private static readonly string SEQ_BUNDLE_NAME = "adventure/prefab/{0}.assetbundle";
		public static readonly string ADV_TEXTURE_NAME = "textures/adv_tex/{0}.assetbundle";
		public static readonly string ADV_PATH = "UI/ADV";

		/// <summary>
		/// StartScene loads this scene and CloseScene unloads it by this name, so it must match the
		/// scene asset's name for GetSceneByName to find it.
		/// </summary>
		private string m_SceneName = "Adventure";

		//! 一度閉じたかどうか
		private bool isCloseScene = false;

		protected override void StartScene()
		{
			// EntryParam is whatever the previous scene passed; anything that is not an
			// AdventureStartParam becomes null and sends the player straight back to Home.
			mInfo = EntryParam as AdventureStartParam;
			if (mInfo == null)
			{
				// データなし
				Exit(new EntrySceneController<Home>(null, null));
				return;
			}

			// loadStrData runs right after this and relies on mInfo already being assigned,
			// because its tutorial branch reads mIsTutorialBoss.
			LocalSystem<NowLoading>.Instance.StartLoading(false, false);

			// 文言情報設定
			loadStrData();

			var uiManager = SingletonGO<UIManager>.GetInstance(true);

			// The steps run in order, and later steps use objects set by earlier ones; for
			// example, uiRoot from the scene step is the parent for the canvas step.
			CoroutineManager.BeginSerializer()

				.Add(ResourceUtility.SafeUnloadUnusedAssets(), null)
				// シーンロード
				.Add(LoadSceneAsync(m_SceneName), (obj) =>
				{
					// GetSceneByName only returns a scene carrying this name when it is loaded, so
					// the name comparison catches a failed additive load.
					UnityEngine.SceneManagement.Scene targetScene = SceneManager.GetSceneByName(m_SceneName);
					if (targetScene.name != m_SceneName)
					{
						AppDbg.Debug.LogError("シーンがロード出来ません!, {0}", m_SceneName);
						return new CoroutineManager.Break(null);
					}

					// Making the additive scene active means objects Unity creates afterwards
					// without a parent belong to it.
					SceneManager.SetActiveScene(targetScene);

					uiRoot = GameObject.Find("AdvUIRootMain").transform;
					if (uiRoot == null)
					{
						return new CoroutineManager.Break(null);
					}

					// チュートリアルはここで停止
					SingletonGO<TutorialManager>.Instance.EndOutGame();
					return null;
				})
			// canvasプレハブ取得
			.Add(CoroutineManager.Coroutine(() => ResourceLoader.LoadPrefab(ADV_PATH, "UI_Canvas_ADV", uiRoot, true)), (obj)=>{
				// _top is the canvas instance that DestroyObject later destroys; UI_Layout_ADV is
				// looked up by name under it.
				_top = obj as GameObject;
				UILayoutADV = _top.transform.FindChild("UI_Layout_ADV").gameObject;
				return null;
			})
			.Add(CoroutineManager.Coroutine(()=>{
				// The popup window is parented beside UIManager's UIRootMain content, outside
				// _top, so DestroyObject does not remove it. Its result is taken by the inner
				// callback, so the outer Add passes null.
				return  ResourceLoader.LoadPrefabFromResources
				("UI/Common/", "UI_Canvas_Window_PopUP", SingletonGO<UIManager>.GetInstance(true).GetRootContent("UIRootMain").parent, false);
			}, login_obj => {
				
				dialogGO = login_obj as GameObject;
				return null;
			}), null)
			.Add(CoroutineManager.Function(() =>
			{
				// The first matching branch wins: 10a while ZAKO_CLEAR is missing, 20b while
				// STORY_CLEAR is missing and mIsTutorialBoss is set, and 20a while INGAME_CLEAR is
				// missing. Otherwise the quest index is used with 'a' before battle or 'b' after,
				// so index 3 with mIsGoBattle gives AdvSequence_3a.
				string seqStr = string.Empty;
				string strTmp = string.Empty;
				if(!SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.ZAKO_CLEAR)){
					seqStr = "AdvSequence_10a";
					strTmp = "10a";
				}
				else if(!SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.STORY_CLEAR) && mInfo.mIsTutorialBoss){
					seqStr = "AdvSequence_20b";
					strTmp = "20b";
				}
				else if(!SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.INGAME_CLEAR)){
					seqStr = "AdvSequence_20a";
					strTmp = "20a";
				}
				else{
					var questTable = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(MasterData.Quest)) as MasterData.Quest;
					// Looks up the quest by map, part, quest ID and is_hard only to get its index
					// for the sequence name.
					var tmpQuestData = questTable.GetQuestInfoFromID(mInfo.mBattleStartParam.mQuestInfo.map_id,mInfo.mBattleStartParam.mQuestInfo.part_id,mInfo.mBattleStartParam.mQuestInfo.quest_id, mInfo.mBattleStartParam.mQuestInfo.is_hard );
					if(mInfo.mIsGoBattle){
						seqStr = string.Format("AdvSequence_{0}a", tmpQuestData.index);
						strTmp = string.Format("{0}a", tmpQuestData.index);
					}
					else{
						seqStr = string.Format("AdvSequence_{0}b", tmpQuestData.index);
						strTmp = string.Format("{0}b", tmpQuestData.index);
					}
				}
				// The sequence prefab loads on its own serializer started with AsStart, not as a
				// step of the outer chain.
				CoroutineManager.BeginSerializer()
				.Add(ResourceLoader.LoadPrefab(String.Format(SEQ_BUNDLE_NAME, seqStr), seqStr, null, true),(obj) =>
				{
					var tmpObj = obj as GameObject;
					AdventureSetting tmpSetting = tmpObj.GetComponent<AdventureSetting>();
					// AdventureSystem receives the sequence first, then this scene through Init,
					// then the text from the setting's XML source.
					LocalSystem<AdventureSystem>.Instance.SetSequence( tmpSetting );
					LocalSystem<AdventureSystem>.Instance.Init( this );
					LocalSystem<AdventureSystem>.Instance.SetTextFromXml(tmpSetting.GetTextSource());
					return null;
				})
				.AsStart(null, null, null, false);
				AppDbg.Debug.Log("================================== End Adventure Scene Load");
				return null;
			}), null)
			// 非同期でシーンをロード
			.AsStartBG("Adventure", null, null);
		}

		protected override void UpdateScene()
		{
		}

		protected override void DestroyScene()
		{
			DestroyObject();
		}

		private void DestroyObject()
		{
			// The null check and reset let both CloseScene and DestroyScene call this while
			// destroying the canvas only once.
			if(_top != null)
			{
				UnityEngine.Object.Destroy(_top);
				_top = null;
			}
		}

		public void MoveNextScene()
		{
			// The flag is set before the coroutine starts, so any second call returns here and
			// CloseScene runs only once per scene instance.
			if (isCloseScene)
			{
				return;
			}
			isCloseScene = true;

			StartCoroutine(CloseScene());
		}

		IEnumerator CloseScene()
		{
			SceneManager.UnloadScene(m_SceneName);

			LocalSystem<NowLoading>.Instance.StartLoading(false, false);
			SingletonGO<AppSoundManager>.Instance.StopBGM();

			yield return null;
			yield return null;

			// 使ったバンドルはすべて閉じる
			foreach (AssetBundleHandleBase bundle in bundleDict.Values)
			{
				bundle.UnloadAssets(false);
			}

			bundleDict.Clear();

			yield return null;

			DestroyObject();
			yield return null;

			//ここで削除されていない場合、強制アンロードしておく
			var operation = Utility.SafeUUAGC();

			while (operation.MoveNext())
			{
				yield return operation.Current;
			}

			LocalSystem<FadeCtrl>.Instance.FadeOff();

			if (mInfo.mIsTutorialBoss)
			{
				// After SetInGameClear, the loop waits while IsCallApi is true, so the ClearCheck
				// calls below read progress only once that call is done.
				SingletonGO<TutorialManager>.Instance.SetInGameClear();
				while (SingletonGO<TutorialManager>.Instance.IsCallApi)
				{
					yield return null;
				}
			}

			// The first match wins: quest 1 while ZAKO_CLEAR is missing, then quest 2 while
			// INGAME_CLEAR is missing. After that come mIsGoBattle, mIsGoNextQuest and
			// mIsGoQuestSelect in that order, with Home as the fallback.
			if(!SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.ZAKO_CLEAR))
			{
				NextBattle.NextBattleParam param = new NextBattle.NextBattleParam();
				var questInfo = new App.MasterData.Quest.QuestInfo();
				questInfo.questId = 1;
				param.mQuestInfo = questInfo;
				Exit(new EntrySceneController<NextBattle>(param, null));
			}
			else if(SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.ZAKO_CLEAR) && !SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.INGAME_CLEAR))
			{
				NextBattle.NextBattleParam param = new NextBattle.NextBattleParam();
				var questInfo = new App.MasterData.Quest.QuestInfo();
				questInfo.questId = 2;
				param.mQuestInfo = questInfo;
				Exit(new EntrySceneController<NextBattle>(param, null));
			}
			else if (mInfo.mIsGoBattle)
			{
				// バトルへイク
				Exit(new EntrySceneController<Battle>(mInfo.mBattleStartParam, null));
			}
			else if(mInfo.mIsGoNextQuest)
			{
				// 次へイク
				NextBattle.NextBattleParam param = new NextBattle.NextBattleParam();
				// The next quest reuses the current deck, helper and selected support card.
				param.mQuestInfo = mInfo.mBattleStartParam.mNextQuestInfo;
				param.mDdeckId = mInfo.mBattleStartParam.mQuestInfo.deck_id;
				param.mHelperData = mInfo.mBattleStartParam.mQuestInfo.helper_data;
				param.mSupportCardData = mInfo.mBattleStartParam.mSelectingSupportCard;
				Exit(new EntrySceneController<NextBattle>(param, null));
			}
			else if (mInfo.mIsGoQuestSelect)
			{
				// クエスト選択へ
				MoveSceneParam param = new MoveSceneParam();
				param.SceneName = "App.Scene.QuestCategory";
				// Home receives the target scene name and the current quest location as one
				// comma-separated string; map 2, part 1, quest 5 give '2,1,5,' followed by the
				// is_hard value.
				param.Param = string.Format("{0},{1},{2},{3}", 
                                            this.mInfo.mBattleStartParam.mQuestInfo.map_id,
                                            this.mInfo.mBattleStartParam.mQuestInfo.part_id,
                                            this.mInfo.mBattleStartParam.mQuestInfo.quest_id,
                                            this.mInfo.mBattleStartParam.mQuestInfo.is_hard);

				Exit(new EntrySceneController<Home>(param, null));
			}
			else
			{
				// ホームへイク
				Exit(new EntrySceneController<Home>(null, null));
			}
		}

		
		/// <summary>
		/// Passed in by the opening scene. The mIsGo flags pick the exit route in CloseScene, and
		/// mIsTutorialBoss affects the sequence choice, the display strings and the tutorial clear
		/// call.
		/// </summary>
		public class AdventureStartParam
		{
			public Battle.BattleStartParam mBattleStartParam;
			public bool mIsGoBattle;
			public bool mIsGoQuestSelect;
			public bool mIsGoNextQuest;
			public bool mIsTutorialBoss;
		}


		/// <summary>
		/// Holds bundles kept for unloading in CloseScene, keyed by caller-chosen strings.
		/// </summary>
		private Dictionary<string, AssetBundleHandleBase> bundleDict = new Dictionary<string, AssetBundleHandleBase>();
		private GameObject _top;
		public GameObject UILayoutADV;
		public GameObject dialogGO;
		private AdventureStartParam mInfo;

		/// <summary>
		/// バンドルをデストロイ時に破棄するためリストに保持しておく
		/// </summary>
		public void AddBundle(string key, AssetBundleHandleBase bundle)
		{
			// Null bundles and repeated keys are ignored, so the first bundle stored under a key
			// stays until CloseScene clears the dictionary.
			if (bundle == null)
			{
				return;
			}

			if (bundleDict.ContainsKey(key))
			{
				return;
			}
			bundleDict.Add(key, bundle);
		}

		/// <summary>
		/// 保存しておいたバンドルを取得
		/// </summary>
		public AssetBundleHandleBase GetBundle(string key)
		{
			// Returns null for a key that was never added, or for any key after CloseScene has
			// cleared the dictionary.
			AssetBundleHandleBase ret = bundleDict.ContainsKey(key) ? bundleDict[key] : null;
			return ret;
		}

		public void RemappingShaders(UnityEngine.SceneManagement.Scene scene)
		{
		}

		public EnhancedEnumerator LoadSceneAsync(string sceneName)
		{
			// The additive load keeps the current scenes loaded, and AsEnhanced wraps the
			// operation so the serializer can run it as a step.
			return VersionUtility.Application.LoadLevelAdditiveAsync(sceneName).AsEnhanced();
		}

		public Transform uiRoot;

		/// <summary>
		/// Display names filled by loadStrData; in the tutorial branches only the map name is set
		/// and the rest stay empty.
		/// </summary>
		public string mMapName = string.Empty;
		public string mPartName = string.Empty;
		public string mQuestName = string.Empty;
		public string mGoBattleName = string.Empty;

		public void loadStrData(){
			// The branches mirror the sequence choice in StartScene, so tutorial runs get a fixed
			// map label; the quest branch checks the quest data for null before the master-data
			// lookups.
			if(!SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.ZAKO_CLEAR)){
				mMapName = "チュートリアル";
				mPartName = string.Empty;
				mQuestName = string.Empty;
				mGoBattleName = string.Empty;
			}
			else if(!SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.STORY_CLEAR) && mInfo.mIsTutorialBoss){
				mMapName = "チュートリアル";
				mPartName = string.Empty;
				mQuestName = string.Empty;
				mGoBattleName = string.Empty;
			}
			else if(!SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.INGAME_CLEAR)){
				mMapName = "チュートリアル";
				mPartName = string.Empty;
				mQuestName = string.Empty;
				mGoBattleName = string.Empty;
			}
			else if(mInfo != null && mInfo.mBattleStartParam != null && mInfo.mBattleStartParam.mQuestInfo != null ){
				var mapTable = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(MasterData.Map)) as MasterData.Map;
				var partTable = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(MasterData.Part)) as MasterData.Part;
				var questTable = Singleton<MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(MasterData.Quest)) as MasterData.Quest;

				int mMap = mInfo.mBattleStartParam.mQuestInfo.map_id;
				int mPart = mInfo.mBattleStartParam.mQuestInfo.part_id;
				int mQuest = mInfo.mBattleStartParam.mQuestInfo.quest_id;
				var mapTmp = MasterData.Map.GetMapInfo(mapTable.GetMapList(), mMap);
				var partTmp = MasterData.Part.GetPartInfo(partTable.GetPartList(), mMap, mPart);
				var questTmp = questTable.GetQuestInfoFromID(mMap, mPart, mQuest, mInfo.mBattleStartParam.mQuestInfo.is_hard);

				mMapName = mapTmp.name;
				mPartName = partTmp.name;
				mQuestName = questTmp.name;

				// The label reads before battle when mIsGoBattle is true, otherwise after battle.
				mGoBattleName = mInfo.mIsGoBattle == true ? "戦闘前" : "戦闘後";
			}
		}

	}
}
