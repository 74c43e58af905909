/*
 * Runs the app's startup sequence and then moves on to the EndPoint scene. Initialize first resets
 * the web API and clears the singleton managers. StartScene then builds one serializer whose steps
 * run strictly in order: it takes the static semaphore, initializes UIManager, loads localization
 * and sound data, and sets up the UI root. It then loads the loading screen, popup window, fade
 * canvas, debug dialog and webview prefabs, followed by account, config and user save data, with
 * the config applied only after it has been loaded. The last step releases the semaphore, ends the
 * loading display and exits.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;
using AppDbg;
using DebugLog = AppDbg.DebugLog;

namespace App.Scene
{
	/**
	 * 起動状態にシーンを管理するクラス
	 */
	[SLua.DoNotToLua]
	public class Boot : SceneBase
	{
		// UI Prefab格納場所
		private static readonly string UI_COMMON_PATH = "UI/Common/Prefabs";
		// UI Prefab名
		private static readonly string ROOT_PREFAB_NAME = "UIRootMain";
		// ダイアログ Prefab名
		private static readonly string DIALOG_PREFAB_NAME = "DebugDialog";

		// 初期化を同時に行うと危ない処理を行うのに利用する
		private static Zenlavan.Semaphore					_semaphore = new Zenlavan.Semaphore(1);

		// 初期化開始
		protected override void StartScene()
		{
			// Set by the first serializer step once the semaphore is taken; the semaphore is
			// static with a count of 1, so a second Boot running at the same time waits there
			// until the last step disposes this entry.
			Zenlavan.Semaphore.AutoEntry	autoEntry = null;				// 排他制御用ハンドラ

			// Runs synchronously before any serializer step, so the managers are reset before the
			// prefabs and save data below are loaded into them.
			Initialize();

			UIManager	uiMng = UIManager.GetInstance();

			Zenlavan.CoroutineManager.BeginSerializer()
				// 排他制御開始
				.Add(_semaphore.AsEnhanced((entry) => autoEntry = entry, 1))
				.Add(Zenlavan.CoroutineManager.Null(() => uiMng.Initialize()))
				//バグ報告ダイアログの現地化対応のため先にDLをかける
				.Add(LocalizeLoader.SetupBuiltin())

				// SEの見出しデータ読み込み
				.Add(SoundLoader.SetupBuiltin())

				//UIRoot直下の設定
				.Add(Zenlavan.CoroutineManager.Function(() => {
					// The root is found by object name; InitUIRoot registers its canvas with
					// UIManager, and the later steps parent their prefabs under GetRootContent of
					// this same root.
					UnityEngine.GameObject uiRoot = UnityEngine.GameObject.Find(ROOT_PREFAB_NAME);
					if (null == uiRoot)
					{
						Debug.LogError(ROOT_PREFAB_NAME + " Not Found!!");
						Debug.Break();
					}
					InitUIRoot(uiRoot.gameObject);
					return null;
				}))

	            // ロード画面の生成
	            .Add(Zenlavan.CoroutineManager.Coroutine(() => ResourceLoader.LoadPrefabFromResources(
			            "UI/Common/",
			            "UI_Canvas_Load",
			            uiMng.GetRootContent(ROOT_PREFAB_NAME).parent, true), loadobj => {
				            UnityEngine.GameObject obj = loadobj as UnityEngine.GameObject;
				            if (null == obj)
				            {
					            DebugLog.PrintErrorNC("Loading resource is null : " + "UI_Canvas_Load");
					            return null;
				            }
				            // The loading display starts as soon as its canvas exists and is ended
				            // only in the final step, so it stays up through every later load.
				            obj.AddComponent<NowLoading>();
						    LocalSystem<NowLoading>.Instance.StartLoading();
						    return null;
		            }))

				// ウィンドウの生成
				.Add(Zenlavan.CoroutineManager.Coroutine(() => ResourceLoader.LoadPrefabFromResources(
						"UI/Common/",
						"UI_Canvas_Window_PopUP"), arg => {
							// The popup window prefab is not given a parent under the UI root; it
							// is handed to ShareBundleManager, as the webview prefab is below.
							SingletonGO<ShareBundleManager>.Instance.AddData(arg as UnityEngine.GameObject);
							return null;
						}))

	            // ホワイトアウトの生成
	            .Add(Zenlavan.CoroutineManager.Coroutine(() => ResourceLoader.LoadPrefabFromResources(
			            "UI/Common/",
			            "UI_Canvas_Black",
			            uiMng.GetRootContent(ROOT_PREFAB_NAME).parent, true), loadobj => {
							UnityEngine.GameObject obj = loadobj as UnityEngine.GameObject;
							if (null == obj)
							{
								DebugLog.PrintErrorNC("Fade resource is null : UI_Canvas_Black");
								return null;
							}
							obj.AddComponent<FadeCtrl>();
							return null;
            			}))

				// ダイアログの生成
				.Add(ResourceLoader.LoadPrefabFromResources(UI_COMMON_PATH, DIALOG_PREFAB_NAME), Zenlavan.CoroutineManager.Null((object arg) => {
					// The object produced by the load enumerator arrives here as arg and becomes
					// UIManager's dialog prefab.
					uiMng.InitDialog(arg as UnityEngine.GameObject);
				}))

				// webダイアログの生成
				.Add(Zenlavan.CoroutineManager.Coroutine(() => ResourceLoader.LoadPrefabFromResources(
			            "UI/Common/",
			            "UI_Canvas_Webview_PopUP_Child"), arg => {
				            SingletonGO<ShareBundleManager>.Instance.AddData(arg as UnityEngine.GameObject);
				            return null;
			            }))

				// アカウント読み込み
				.Add(Login.LoadAccount())

				// コンフィグ読込
				.Add(SingletonGO<SaveDataManager>.Instance.Load<ConfigSave>())
				// コンフィグ反映
				.Add(Zenlavan.CoroutineManager.Coroutine(() => SingletonGO<ConfigManager>.Instance.ApplyConfig(SingletonGO<SaveDataManager>.Instance.GetData<ConfigSave>()), null))

				// ユーザーデータ読込
				.Add(SingletonGO<SaveDataManager>.Instance.Load<GameUserDataSave>())

				.Add(Zenlavan.CoroutineManager.Function(() => 
				{
					// Disposing the entry releases the semaphore so a later Boot can proceed.
					if (autoEntry != null)
					{
						autoEntry.Dispose();
					}
					
					LocalSystem<NowLoading>.Instance.EndLoading();
					Exit(new Zenlavan.EntrySceneController<EndPoint>());
					return null;
				}))
				.AsStart("Boot");
		}

		protected override void UpdateScene()
		{
		}

		/// <summary>
		/// 読み込んだUIRoot系のPrefabの初期化
		/// </summary>
		/// <param name="uiRoot">UIルート</param>
		private void InitUIRoot(UnityEngine.GameObject uiRoot)
		{
			if (null == uiRoot) return;

			// 破棄対象から外す（アプリ終了まで破棄されなくなる）
			UnityEngine.Object.DontDestroyOnLoad(uiRoot);

			// UIのサブルートをマネージャーに登録
			UnityEngine.Canvas canvas = uiRoot.GetComponentInChildren<UnityEngine.Canvas>();
			// Both guards return without error, so a root with no Canvas is kept across scene
			// loads but is not registered with UIManager and its asset bundle is not unloaded.
			if (null == canvas) return;

			UIManager mng = UIManager.GetInstance();
			mng.AddRootObject(uiRoot, canvas.transform);

			// デバッグ用カバー画面を生成
			if (AppDbg.Debug.isDebugBuild)
			{
				// The debug cover content is created only in debug builds.
				mng.CreateDebugContent(uiRoot);
			}
			// UIRootの破棄はしないのでここでアセットバンドルの解放処理を走らせてよい
			var handler = uiRoot.GetComponent<AssetBundleHandleBehaviour>();
			if (null != handler)
			{
				handler.Handle.UnloadAssets();
			}
		}

		//シーン遷移間に持ち越してはいけないものの初期化
		//これをしないと、負の遺産になる
		private void Initialize()
		{
			// WEB API初期化
			APICallInterface.Initialize();

			// 各マネージャーの破棄
			SingletonGO<SaveDataManager>.Instance.ClearAll();
			// UserDataManager is reset with Init while every other manager uses ClearAll; each
			// call resets one singleton before the serializer loads new data into it.
			SingletonGO<UserDataManager>.Instance.Init();
			SingletonGO<ShareBundleManager>.Instance.ClearAll();
			SingletonGO<AppSoundManager>.Instance.ClearAll();
			SingletonGO<LocalParamManager>.Instance.ClearAll();
			SingletonGO<SpriteManager>.Instance.ClearAll();
			SingletonGO<ConfigManager>.Instance.ClearAll();
			SingletonGO<BatchManager>.Instance.ClearAll();
		}
	}
}
