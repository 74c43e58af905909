/*
 * Holds the static start-up and restart entry points. AppInitialize runs once: it records the
 * scene loaded at start, routes exception and security errors to configured scenes, sets up the
 * web API and certificate validation, and touches the global singletons. Reboot later reloads that
 * recorded scene after clearing UI, master data and the home display objects.
 */
using UnityEngine;
using Zenlavan;


namespace App
{
	 public class AppInterface
	{
		public static bool IsInitialized { get; protected set; }

		// 起動シーン
		public static string LoadedLevelName { get; protected set; }


		public static void AppInitialize()
		{
			// The flag is set before any other step, so a later call returns here even if an
			// earlier call threw part-way through.
			if (IsInitialized) {
				return;
			}
			IsInitialized = true;
			// Reboot reloads exactly this scene and refuses to run while it is empty.
			LoadedLevelName = VersionUtility.Application.loadedLevelName;

			UberLogger.Logger.SetupThread();

			GameObject work = GameObject.Find("CriWareInitializer");
			if (work != null) {
				GameObject.DontDestroyOnLoad (work);
			}
			UberLogger.Logger.SetupThread();

			System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
			if (Debug.isDebugBuild) {
				PluginInterface.ClearShowWhenLockedFlags();
			}

			var	settings   = Settings.SettingObject.GetInstance();
			var	systemSetting = settings.SystemSetting;

		// UncaughtException
			if (systemSetting.EnableUncaughtException) {
				PluginInterface.UncaughtException();
			}

			var	jobMan   = JobManager.GetInstance();
			jobMan.SetupMainThreadId();

		// 例外発生シーン
			if (!string.IsNullOrEmpty(systemSetting.ExceptionSceneName)) {
				// One handler is shared by the coroutine, scene and UI managers, so an exception
				// in any of them loads the same exception scene; nothing is assigned when the
				// scene name is empty.
				ExceptionDelegateType exceptionAction = (e) => {
					VersionUtility.Application.LoadLevel(systemSetting.ExceptionSceneName);
				};
				CoroutineManager.ExceptionDelegate = exceptionAction;
				SceneBase.ExceptionDelegate        = exceptionAction;
				UIManager.ExceptionDelegate        = exceptionAction;
			}


			ResourceLoader.PackGroup = "Resource";


		// セキュリティフレームワーク
			if (!string.IsNullOrEmpty(settings.SystemSetting.SecurityErrorSceneName)) {
				SecurityManager.GetInstance()
					.SecurityErrorDelegate = (object secure) => {
						VersionUtility.Application.LoadLevel(settings.SystemSetting.SecurityErrorSceneName);
						return true;
					};
			}

			SetupWebAPI();

			SmartBeat.SmartBeatBehaviour.Init();
			Singleton<NotificationManager>.GetInstance().ClearLocalNotifications();
			Singleton<InAppPurchaseManager>.GetInstance();

		// Singleton 保持のため、一時的に参照する
			var	appFrameMan             = SingletonGO<AppFrame>.GetInstance();
			var	appSoundMan             = SingletonGO<AppSoundManager>.GetInstance();
			var	tutorialManager         = SingletonGO<TutorialManager>.GetInstance();
			var	saveDataMan             = SingletonGO<SaveDataManager>.GetInstance();
			var	userDataMan             = SingletonGO<UserDataManager>.GetInstance();
			var	shareBundleMan          = SingletonGO<ShareBundleManager>.GetInstance();
			var	localParamManager       = SingletonGO<LocalParamManager>.GetInstance();
			var	spriteManager           = SingletonGO<SpriteManager>.GetInstance();
			var configManager           = SingletonGO<ConfigManager>.GetInstance();
			var batchManager            = SingletonGO<BatchManager>.GetInstance();
			var	bannerManager           = SingletonGO<HomeBannerManager>.GetInstance();
			var commonWindow            = SingletonGO<CommonWindow>.GetInstance();
		} // AppInitialize ()


		public static bool Reboot()
		{
			// Returns false with no side effects when AppInitialize has not recorded a start
			// scene.
			if (string.IsNullOrEmpty(LoadedLevelName)) {
				return false;
			}

			// ダウンロードエラー起動時再起動防止
			if (null != SingletonGO<UIManager>.Instance) {
				SingletonGO<UIManager>.GetInstance().Initialize();
			}
			if (MasterDataManager.Instance!=null){
				MasterDataManager.Instance.ClearMasterData();
			}


			// 指定の名前のGameObjectが存在し
			if(GameObject.Find("HomeModelRoot")){
				// そのGameObjectにHomeChrコンポーネントがアタッチされていたら
				if(GameObject.Find("HomeModelRoot").GetComponent<HomeChr>()){
					// テクスチャのロード済みフラグを落とす
					GameObject.Find("HomeModelRoot").GetComponent<HomeChr>().homeChrHandle = null;
				}
				// 指定のGameObjectを消す
				GameObject.Destroy(GameObject.Find("HomeModelRoot"));
			}

			// 指定の名前のGameObjectが存在し
			if(GameObject.Find("HomeCardRoot")){
				// そのGameObjectにHomeCardがアタッチされていたら
				if(GameObject.Find("HomeCardRoot").GetComponent<HomeCard>()){
					// テクスチャのロード済みフラグを落とす
					GameObject.Find("HomeCardRoot").GetComponent<HomeCard>().homeCardHandle = null;
				}
				// 指定のGameObjectを消す
				GameObject.Destroy(GameObject.Find("HomeCardRoot"));
			}


			// Returns true as soon as the reload is requested.
			VersionUtility.Application.LoadLevel(LoadedLevelName);
			return true;
		} // Reboot ()


		public static void SetupWebAPI()
		{
			string osName = string.Empty;
			string osVersion = string.Empty;

			// OS name and version are both fixed to "android" and the region to "jpn" before the
			// API environment is initialized; the certificate validator is configured afterwards.
			osName = "android";
			osVersion = "android";

		// 主要部の Key/Value
			Zenlavan.WebAPI.APIEnvironment.Initialize(osName, osVersion, "jpn");

			setupNetwork();
		} // SetupWebAPI ()


	// 通信
		protected static void setupNetwork()
		{
			var	validator = CertificateValidationManager.GetInstance();

		// サーバクライアント認証を利用しない場合
			if (Settings.SettingObject.GetInstance().Current.NetworkSetting.SSLCheckMode == Settings.EnvironmentSetting.Network_Setting.SSLCheckModeType.EnableSSLCheck
			&& string.IsNullOrEmpty(Settings.Alias.CertificateTrustedThumbprintListURL)) {
				validator.AddTrustedHostName("*");
			}
			validator.EnableCertificateValidation(true);
		} // setupNetwork ()


	// シーン起動
		public static void EntryBootScene()
		{
			var	sceneMan = SceneManager.GetInstance();
			// Bootstrap calls this right after AppInitialize, so the managers set up there already
			// exist when the Root and Boot scene types are entered.
			sceneMan.EntryBootScene<App.Scene.Root, App.Scene.Boot>();
		}     
	} // class AppInterface
}
