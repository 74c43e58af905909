/*
 * Drives the home menu scene. StartScene loads player data, the additive Home scene, asset bundles
 * and UI prefabs in a coroutine chain, and its completion callback EndSetup fills the header,
 * starts the 3D character and card loads, and picks the first step. UpdateScene then moves mStep
 * through tutorial start, the automatic news (once per process), login and event login bonus
 * fetches, helper history and a final player data refresh; web dialogs, API coroutines and
 * sub-scene endings move the step on. Menu navigation goes through ChangeMenu, which resolves
 * master-data rows to sub-scene types, and OnBackButton routes the back key through the registered
 * callbacks. When a sub-scene ends, EndSubSceneNotify rebuilds the character or card if the
 * player's choice changed and reruns the bonus steps, while CloseScene and DestroyObject tear
 * everything down before battle, adventure or reboot.
 */
namespace App.Scene
{
	[SLua.DoNotToLua]
	public class Home : Zenlavan.SceneBase
	{

		/// <summary>
		/// StartScene searches for the root and model by these names, and LoadCharacter gives them
		/// to the objects it builds, so a root left alive from an earlier visit is found again.
		/// </summary>
		private const string mHomeModelRootName = "HomeModelRoot";
		private const string mHomeModelName = "HomeModel";

		/// <summary>
		/// LoadCard names the card root and its two children with these; StartScene also looks up
		/// the root by its name.
		/// </summary>
		private const string mHomeCardRootName = "HomeCardRoot";
		private const string mHomeCardImgName = "HomeCardImg";
		private const string mHomeCardBGName = "HomeCardBG";


		/// <summary>
		/// Name of the Unity scene that LoadSceneAsync adds and CloseScene unloads; StartScene
		/// checks the loaded scene's name against it.
		/// </summary>
		public const string HomeScene = "Home";

		/// <summary>
		/// Guards CreateBackToTitleDialog: while it is not NONE, a second dialog is refused, and
		/// both dialog buttons set it back to NONE.
		/// </summary>
		BtnState mBtnState = BtnState.NONE;

		/// <summary>
		/// Gallery images on the background canvas; they stay disabled from the background prefab
		/// load until LoadCard has set both sprites.
		/// </summary>
		UnityEngine.UI.Image m_HomeBGImg;
		UnityEngine.UI.Image m_HomeBGBaseImg;

		/// <summary>
		/// Set by PlayHomeBGM; CloseScene stops it, so CloseScene relies on EndSetup having run
		/// first.
		/// </summary>
		SoundPlayBack mBGMCtrl = null;

		private static readonly string DOJO_BUNDLE = "ui/menu/doujou.assetbundle";

		/// <summary>
		/// Group 1 captures the letters and digits after the final underscore; a trailing part with
		/// any other character does not match.
		/// </summary>
		private static readonly System.Text.RegularExpressions.Regex MENU_REGEX = new System.Text.RegularExpressions.Regex("_([a-zA-Z0-9]+)$");

		/// <summary>
		/// StartScene creates the first five of these and the sort-and-filter object under the UI
		/// root's parent, and DestroyObject destroys them; the three popup fields hold prefab
		/// assets that DestroyObject only clears.
		/// </summary>
		private UnityEngine.GameObject m_UIMenuHomeGo = null;
		private UnityEngine.GameObject m_UIMenuHomeBgGo = null;
		private UnityEngine.GameObject m_UIMenuFooterGo = null;
		private UnityEngine.GameObject m_UIMenuWindowGo = null;
		private UnityEngine.GameObject m_UIMenuTitleGo = null;
		private UnityEngine.GameObject m_SortAndFilterCtrlGo = null;
		private UnityEngine.GameObject m_UIChaSortPopGo = null;
		private UnityEngine.GameObject m_UICardSortPopGo = null;
		private UnityEngine.GameObject m_UICardRefinePopGo = null;

		/// <summary>
		/// The chain in StartScene stops if menuCmnHandle fails to load; menuDojoHandle is stored
		/// without a check, so a failed dojo bundle does not stop it.
		/// </summary>
		private Zenlavan.AssetBundleHandleBase menuCmnHandle = null;
		private Zenlavan.AssetBundleHandleBase menuDojoHandle = null;

		/// <summary>
		/// Set during LoadCharacter to the character bundle handle; if it is set when EndSetup
		/// runs, EndSetup unloads its assets and clears it. The HomeChr component on the model root
		/// keeps its own reference to the handle.
		/// </summary>
		private Zenlavan.AssetBundleHandleBase homeChrHandle = null;
		private Zenlavan.AssetBundleHandleBase sceneHandle = null;

		private UnityEngine.Canvas mHomeMainCanvas = null;
		private UnityEngine.Canvas mHomeBGCanvas = null;

		/// <summary>
		/// Camera position and scale factor exposed to the inspector; InitHomeChrPos and EndSetup
		/// move the character camera to this point and multiply the scale by the model's own
		/// HomeChr scale.
		/// </summary>
		[UnityEngine.SerializeField]
		private float ChrCameraPosX = -1.46f;
		[UnityEngine.SerializeField]
		private float ChrCameraPosY = 1.3f;
		[UnityEngine.SerializeField]
		private float ChrCameraPosZ = 4.01f;
		[UnityEngine.SerializeField]
		private float ChrCameraScale = 1;
		/// <summary>
		/// mChrObj is the model placed directly under mHomeModelRootObj; several methods read
		/// mChrObj.transform.parent as the root that holds HomeChr, so the model must stay a direct
		/// child of it.
		/// </summary>
		private UnityEngine.GameObject mChrObj = null;
		private UnityEngine.GameObject mHomeModelRootObj = null;
		private UnityEngine.GameObject mHomeCardRootObj = null;
		private UnityEngine.GameObject mHomeCardImgObj = null;
		private UnityEngine.GameObject mHomeCardBGObj = null;
		private UnityEngine.Camera mChrCamera = null;
		private UnityEngine.Camera mUIBGCamera = null;

		/// <summary>
		/// The character and card IDs the current model and card were built from; EndSubSceneNotify
		/// compares them with player data to decide whether to reload.
		/// </summary>
		private int m_CurrentChrID = 1;
		private int m_CurrentCardCategory = 1;
		private int m_CurrentCardId = 1;

		private HomeMainMenu m_HomeMainMenu = null;
		private HomeFooterMenu m_HomeMenuFooter = null;
		private HomeShortCut m_HomeShortCut = null;
		private SortAndFilterCtrl m_SortAndFilterCtrl = null;

		/// <summary>
		/// Back handlers registered by other screens; OnBackButton reads the tutorial and normal
		/// handlers, and ClearBackBtnCB empties all four fields.
		/// </summary>
		private UnityEngine.MonoBehaviour m_BackBtnCBTarget = null;
		private Zenlavan.UIManager.EventCallback m_BackBtnCB = null;
		private Zenlavan.UIManager.EventCallback m_TutorialBackBtnCB = null;
		private Zenlavan.UIManager.EventCallback m_CancelBtnCB = null;
		private MstMainMenu m_MstMeinMenu = null;
		private MenuTitle m_MenuTitle = null;
		private HomeChrTouchCtrl m_HomeChrTouchCtrl = null;

		/// <summary>
		/// Plain holder for the header widgets. The home canvas step of StartScene creates and
		/// fills it, and EndSetup reads it to show the name and currency totals.
		/// </summary>
		public class HeaderCtrl
		{
			public UnityEngine.GameObject mGoldObj = null;
			public UnityEngine.GameObject mPaidObj = null;
			public UnityEngine.UI.Text mNameText;
			public UnityEngine.UI.Text mGoldText;
			public UnityEngine.UI.Text mPaidText;
			public UnityEngine.UI.Button mShopButton;
			public UnityEngine.UI.Button mNewsButton;
		}

		HeaderCtrl mHeaderCtrl = null;

		/// <summary>
		/// CloseScene sets this first, so EndSubSceneNotify stops reloading models and restarting
		/// steps once teardown has begun.
		/// </summary>
		private bool m_IsCloseScene = false;
		public UnityEngine.GameObject ChrObj { get { return mChrObj; } }
		public UnityEngine.Camera ChrCamera { get { return mChrCamera; } }
		public HomeFooterMenu HomeMenuFooter { get { return m_HomeMenuFooter; } }
		public Zenlavan.UIManager.EventCallback GetBackButtonCB()
		{
			return m_BackBtnCB;
		}
		public HeaderCtrl GetHeaderCtrl { get { return mHeaderCtrl; } }

		public bool IsCloseScene { get { return m_IsCloseScene; } }


		/// <summary>
		/// Steps that UpdateScene runs while Home is the current scene. The CHECK and DISP steps
		/// act and set the next step, and AFTER_USER_DATA_UPDATE runs the refresh. The WAIT and
		/// *_UPDATE bonus and helper steps do nothing until a dialog callback, an API coroutine or
		/// EndSubSceneNotify sets the next step. UPDATE is the resting step.
		/// </summary>
		public enum HomeStep
		{
			TUTORIAL_INIT,
			NEWS_DISP,
			NEWS_WAIT,
			LOGIN_BONUS_CHECK,
			LOGIN_BONUS_UPDATE,
			EVENT_LOGIN_BONUS_CHECK,
			EVENT_LOGIN_BONUS_UPDATE,
			USED_HELPER_CHECK,
			USED_HELPER_UPDATE,
			AFTER_USER_DATA_UPDATE,
			UPDATE,
		}
		/// <summary>
		/// Starts at UPDATE, so when EndSetup opens a sub-scene from an entry parameter, the news
		/// and bonus steps never run.
		/// </summary>
		public HomeStep mStep = HomeStep.UPDATE;

		HomeChrParam mHomeChrParam = null;


		/// <summary>
		/// When both the handler and its target are set, ChangeMenu passes the menu row and name to
		/// this handler instead of navigating itself. Rows that only name a method to call are the
		/// exception.
		/// </summary>
		Zenlavan.UIManager.EventCallback m_OnChangeMenuHndl = null;
		UnityEngine.MonoBehaviour m_OnChangeMenuTarget = null;
		public void SetOnChangeMenuHndl(Zenlavan.UIManager.EventCallback hndl, UnityEngine.MonoBehaviour target)
		{
			m_OnChangeMenuHndl = hndl;
			m_OnChangeMenuTarget = target;
		}


		/// <summary>
		/// First gate in OnBackButton; while it is false, the back key does nothing here.
		/// </summary>
		private bool m_IsBackButtonEnable = true;
		public bool IsBackButtonEnable
		{
			get { return m_IsBackButtonEnable; }
			set { m_IsBackButtonEnable = value; }
		}

		/// <summary>
		/// Runs two branches in parallel. One fetches player data (the second fetch only when a
		/// nickname exists) and reloads banner data. The other loads the Home scene, the bundles
		/// and the UI prefabs in order. A Break returned from any step stops that branch, and
		/// StartCallback, handed to the parallelizer, runs EndSetup.
		/// </summary>
		protected override void StartScene()
		{
			//60FPS表示時発熱が高く部分的に30FPSとしておく　通常遷移FPS30に変更
			UnityEngine.Application.targetFrameRate = 30;

			Zenlavan.UIManager uiManage = Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance();
			//UIルートを取得
			UnityEngine.Transform contentRoot = uiManage.GetRootContent("UIRootMain");

			//ホームシーンではマルチタッチ無効
			UnityEngine.Input.multiTouchEnabled = false;

			// Kept for GetMenuInfoData and GetMenuInfoKeyFromSceneType, which look up menu rows by
			// key or by scene type name.
			m_MstMeinMenu = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObject<MstMainMenu>();

			// If a model root from an earlier visit still exists (LoadCharacter marks it
			// DontDestroyOnLoad), its model is reused, and EndSetup skips LoadCharacter because
			// mChrObj is already set.
			UnityEngine.GameObject modelObj = UnityEngine.GameObject.Find(mHomeModelRootName);
			if (modelObj != null)
			{
				mChrObj = modelObj.transform.FindChild(mHomeModelName).gameObject;
			}

			// The card root is looked up the same way, but EndSetup decides whether to load a card
			// from mHomeCardImgObj, not from this field.
			mHomeCardRootObj = UnityEngine.GameObject.Find(mHomeCardRootName);

			// Flags the same value that the second GetDataSerializer call below fetches, before
			// any fetch starts.
			Zenlavan.SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(31u);

			Zenlavan.CoroutineExtensions.AsStart(
				Zenlavan.CoroutineManager.BeginParallelizer(StartCallback, true)
				.Add(Zenlavan.CoroutineManager.BeginSerializer()
					.Add(Zenlavan.SingletonGO<UserDataManager>.Instance.GetDataSerializer(1u))
					.Add(Zenlavan.CoroutineManager.If(() =>
					{
						// The second fetch runs only for a player with a nickname; with an empty
						// nickname, only the first fetch is done.
						App.UserData.GetUserData GetUserData = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData;
						return !string.IsNullOrEmpty(GetUserData.nickname);
					},
					Zenlavan.CoroutineManager.Coroutine(() =>
					{
						return Zenlavan.SingletonGO<UserDataManager>.Instance.GetDataSerializer(31u);
					})))
					.Add(Zenlavan.SingletonGO<HomeBannerManager>.GetInstance().ReloadApi(null, false))
				)
				.Add(Zenlavan.CoroutineManager.BeginSerializer()
				.Add(Zenlavan.CoroutineManager.Coroutine(()=>{
					// The scene is loaded additively. The result step checks by name that the
					// scene is present, makes it the active scene and picks up the two cameras
					// from it.
					return LoadSceneAsync(HomeScene);
				},(obj)=>{
					UnityEngine.SceneManagement.Scene loadScene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(HomeScene);
					if (loadScene.name != HomeScene)
					{
						AppDbg.Debug.LogError("シーンがロード出来ません!, Home");
						return new Zenlavan.CoroutineManager.Break();
					}

					UnityEngine.SceneManagement.SceneManager.SetActiveScene(loadScene);
					UnityEngine.GameObject C = UnityEngine.GameObject.Find("HomeChrCamera");
					if (C)
					{
						mChrCamera = C.GetComponent<UnityEngine.Camera>();
						// The character camera starts disabled; UpdateScene's UPDATE step or
						// SetDisp(true) turns it on when the model is shown.
						mChrCamera.enabled = false;
					}

					UnityEngine.GameObject BGC = UnityEngine.GameObject.Find("UIBGCamera");
					if (BGC)
					{
						mUIBGCamera = BGC.GetComponent<UnityEngine.Camera>();
					}
					return null;
				}))
				.Add(Zenlavan.ResourceLoader.LoadAssetBundlePPF("UI/Menu/Common.assetbundle"), (handle) =>
				{
					menuCmnHandle = handle as Zenlavan.AssetBundleHandleBase;
					if (menuCmnHandle == null) { return new Zenlavan.CoroutineManager.Break(); }
					return null;
				})
				.Add(Zenlavan.ResourceLoader.LoadAssetBundlePPF(DOJO_BUNDLE), (handle) =>
				{
					menuDojoHandle = handle as Zenlavan.AssetBundleHandleBase;
					return null;
				})
				.Add(Zenlavan.ResourceLoader.LoadPrefab("UI/Menu/Home.assetbundle", "UI_Canvas_Menu_PopUP", contentRoot.parent, true), (obj) =>
				{
					//ショートカット
					m_UIMenuWindowGo = obj as UnityEngine.GameObject;
					// Each prefab loaded with the last argument true is handled as a GameObject
					// placed under the UI root's parent; a null result stops the branch.
					if (null == m_UIMenuWindowGo)
					{
						return new Zenlavan.CoroutineManager.Break();
					}
					// HomeShortCut gets a back-reference to this scene; MenuListSetDisp and
					// IsMenuShortCutIn later drive and query it.
					m_HomeShortCut = m_UIMenuWindowGo.AddComponent<HomeShortCut>();
					m_HomeShortCut.SetHomeScene(this);
					return null;
				})
				.Add(Zenlavan.ResourceLoader.LoadPrefab("UI/Menu/Home.assetbundle", "UI_Canvas_Home", contentRoot.parent, true), (obj) =>
				{
					m_UIMenuHomeGo = obj as UnityEngine.GameObject;
					if (null == m_UIMenuHomeGo)
					{
						return new Zenlavan.CoroutineManager.Break();
					}
					// Kept so that SetDisp and SetHomeMenuDisp can hide the home UI by disabling
					// the canvas without deactivating its objects.
					mHomeMainCanvas = m_UIMenuHomeGo.GetComponent<UnityEngine.Canvas>();

					mHeaderCtrl = new HeaderCtrl();

					//Home画面
					m_HomeMainMenu = m_UIMenuHomeGo.AddComponent<HomeMainMenu>();
					m_HomeMainMenu.SetHomeScene(this);

					// UpdateHomeChrRotate reads the drag state of this touch area every frame.
					m_HomeChrTouchCtrl = m_UIMenuHomeGo.transform.FindChild("UI_Layout_Home/ChrTouch").gameObject.AddComponent<HomeChrTouchCtrl>();

					// These child paths must match the prefab hierarchy; FindChild returns null
					// for a missing child, and the member access that follows then throws.
					mHeaderCtrl.mGoldObj = m_UIMenuHomeGo.transform.FindChild("UI_Layout_Home/Header/Base/CoinBase_1").gameObject;
					mHeaderCtrl.mPaidObj = m_UIMenuHomeGo.transform.FindChild("UI_Layout_Home/Header/Base/CoinBase_2").gameObject;
					mHeaderCtrl.mNameText = m_UIMenuHomeGo.transform.FindChild("UI_Layout_Home/Header/Base/NameBase/Text_Name").GetComponent<UnityEngine.UI.Text>();
					mHeaderCtrl.mGoldText = m_UIMenuHomeGo.transform.FindChild("UI_Layout_Home/Header/Base/CoinBase_1/Text_Num").GetComponent<UnityEngine.UI.Text>();
					mHeaderCtrl.mPaidText = m_UIMenuHomeGo.transform.FindChild("UI_Layout_Home/Header/Base/CoinBase_2/Text_Num").GetComponent<UnityEngine.UI.Text>();
					mHeaderCtrl.mShopButton = m_UIMenuHomeGo.transform.FindChild("UI_Layout_Home/Header/Base/CoinBase_2/Button").GetComponent<UnityEngine.UI.Button>();
					mHeaderCtrl.mNewsButton = m_UIMenuHomeGo.transform.FindChild("UI_Layout_Home/Header/UI_Parts_Btn_News_Child").GetComponent<UnityEngine.UI.Button>();

					// The header news button opens the news web view directly, separately from the
					// automatic one at the NEWS_DISP step.
					mHeaderCtrl.mNewsButton.onClick.AddListener(CallNewsWebview);

					//バナー設定
					Zenlavan.SingletonGO<HomeBannerManager>.GetInstance().SetRootObject(m_UIMenuHomeGo.transform.FindChild("UI_Layout_Home/Banner").gameObject);

					UIPartsSettingParam setting = m_UIMenuHomeGo.GetComponent<UIPartsSettingParam>();
					if (setting != null)
					{
						// Copies the prefab's IsNewCardSetting flag to the card manager when the
						// setting component is present; otherwise the manager keeps its current
						// value.
						Zenlavan.SingletonGO<UIPartsCardChild.CardABManager>.GetInstance().IsNewCardSetting = setting.IsNewCardSetting;
					}
					return null;
				})
				.Add(Zenlavan.ResourceLoader.LoadPrefab("UI/Menu/Home.assetbundle", "UI_Canvas_Home_Bg", contentRoot.parent, true), (obj) =>
				{
					//BG
					m_UIMenuHomeBgGo = obj as UnityEngine.GameObject;
					if (null == m_UIMenuHomeBgGo)
					{
						return new Zenlavan.CoroutineManager.Break();
					}
					// Kept for SetDisp and SetHomeMenuDisp; EndSetup also assigns the UI
					// background camera as this canvas's world camera.
					mHomeBGCanvas = m_UIMenuHomeBgGo.GetComponent<UnityEngine.Canvas>();

					m_HomeBGImg = m_UIMenuHomeBgGo.transform.FindChild("UI_Layout_Home_Bg/Gallery/Img").GetComponent<UnityEngine.UI.Image>();
					// Both gallery images start hidden; the last step of LoadCard enables them
					// together once the card art and its background are in place.
					m_HomeBGImg.enabled = false;
					m_HomeBGBaseImg = m_UIMenuHomeBgGo.transform.FindChild("UI_Layout_Home_Bg/Gallery/BG").GetComponent<UnityEngine.UI.Image>();
					m_HomeBGBaseImg.enabled = false;
					return null;
				})
				.Add(Zenlavan.ResourceLoader.LoadPrefab("UI/Menu/Home.assetbundle", "UI_Canvas_Footer", contentRoot.parent, true), (obj) =>
				{
					m_UIMenuFooterGo = obj as UnityEngine.GameObject;
					if (null == m_UIMenuFooterGo)
					{
						return new Zenlavan.CoroutineManager.Break();
					}

					//フッターメニュー
					m_HomeMenuFooter = m_UIMenuFooterGo.AddComponent<HomeFooterMenu>();
					// Most of the forwarding methods below target HomeFooterMenu, and ChangeMenu
					// passes it to every sub-scene it enters.
					m_HomeMenuFooter.SetHomeScene(this);
					return null;
				})
				.Add(Zenlavan.ResourceLoader.LoadPrefab("UI/Menu/Common.assetbundle", "UI_Canvas_Menu_Title_Window", contentRoot.parent, true), (obj) =>
				{
					m_UIMenuTitleGo = obj as UnityEngine.GameObject;
					if (null == m_UIMenuTitleGo)
					{
						return new Zenlavan.CoroutineManager.Break();
					}
					m_MenuTitle = m_UIMenuTitleGo.AddComponent<MenuTitle>();
					m_MenuTitle.SetHomeScene(this);
					return null;
				})
				.Add(Zenlavan.ResourceLoader.LoadPrefab("UI/Menu/Doujou.assetbundle", "UI_Canvas_Char_Sort_PopUP_Child", contentRoot.parent, false), (obj) =>
				{
					//キャラ用ソートPOP
					Zenlavan.AssetBundleAssetObject abObj = obj as Zenlavan.AssetBundleAssetObject;
					// With the last argument false, the result is an AssetBundleAssetObject whose
					// Asset is the prefab itself. The prefab is kept as it is and later handed to
					// SortAndFilterCtrl.
					m_UIChaSortPopGo = abObj.Asset as UnityEngine.GameObject;
					if (null == m_UIChaSortPopGo)
					{
						return new Zenlavan.CoroutineManager.Break();
					}
					return null;
				})
				.Add(Zenlavan.ResourceLoader.LoadPrefab("UI/Menu/Doujou.assetbundle", "UI_Canvas_Card_Sort_PopUP_Child", contentRoot.parent, false), (obj) =>
				{
					//カード用ソートPOP
					Zenlavan.AssetBundleAssetObject abObj = obj as Zenlavan.AssetBundleAssetObject;
					m_UICardSortPopGo = abObj.Asset as UnityEngine.GameObject;
					if (null == m_UICardSortPopGo)
					{
						return new Zenlavan.CoroutineManager.Break();
					}
					return null;
				})
				.Add(Zenlavan.ResourceLoader.LoadPrefab("UI/Menu/Doujou.assetbundle", "UI_Canvas_Card_Refine_PopUP_Child", contentRoot.parent, false), (obj) =>
				{
					
					//カード精錬
					Zenlavan.AssetBundleAssetObject abObj = obj as Zenlavan.AssetBundleAssetObject;
					m_UICardRefinePopGo = abObj.Asset as UnityEngine.GameObject;
					if (null == m_UICardRefinePopGo)
					{
						return new Zenlavan.CoroutineManager.Break();
					}
					return null;
				})
				.Add(Zenlavan.CoroutineManager.Function(() =>
				{
					// This step must follow the three popup loads, because Init receives the
					// prefabs they stored; the control object sits beside the other canvases under
					// the UI root's parent.
					m_SortAndFilterCtrlGo = new UnityEngine.GameObject("SortAndFilterCtrl");
					m_SortAndFilterCtrlGo.transform.SetParent(contentRoot.parent, false);
					m_SortAndFilterCtrl = m_SortAndFilterCtrlGo.AddComponent<SortAndFilterCtrl>();
					m_SortAndFilterCtrl.Init(m_UIChaSortPopGo, m_UICardSortPopGo, m_UICardRefinePopGo);
					return null;
				}))
				.Add(Zenlavan.ResourceLoader.LoadPrefab("UI/Menu/Common.assetbundle", "UI_Canvas_Window_PopUP_Character_Unlock", contentRoot.parent, false), (obj) =>
				{
					//Unlock
					if (obj != null)
					{
						// The unlock popup and the card and item parts are optional: a null result
						// is skipped and the chain continues, and each loaded prefab is registered
						// with ShareBundleManager.
						Zenlavan.AssetBundleAssetObject abObj = obj as Zenlavan.AssetBundleAssetObject;
						Zenlavan.SingletonGO<ShareBundleManager>.Instance.AddData(abObj.Asset as UnityEngine.GameObject);
					}
					return null;
				})
				.Add(Zenlavan.ResourceLoader.LoadPrefab("ui/menu/doujou.assetbundle", "UI_Parts_Card_Child", null, false), (obj) =>
				{
					//Card
					if (obj != null)
					{
						Zenlavan.AssetBundleAssetObject abObj = obj as Zenlavan.AssetBundleAssetObject;
						Zenlavan.SingletonGO<ShareBundleManager>.Instance.AddData(abObj.Asset as UnityEngine.GameObject);
					}
					return null;
				})
				.Add(Zenlavan.ResourceLoader.LoadPrefab("ui/menu/doujou.assetbundle", "UI_Parts_Item_Icon_Child", null, false), (obj) =>
				{
					//Item
					if (obj != null)
					{
						Zenlavan.AssetBundleAssetObject abObj = obj as Zenlavan.AssetBundleAssetObject;
						Zenlavan.SingletonGO<ShareBundleManager>.Instance.AddData(abObj.Asset as UnityEngine.GameObject);
					}
					return null;
				})
				.Add(Zenlavan.CoroutineManager.If(
					() => { return (bool)!Zenlavan.SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.GASHA_CLEAR); },
					Zenlavan.CoroutineManager.Coroutine(Zenlavan.ResourceLoader.LoadPrefab("UI/Tutorial/OutGame.assetbundle", "UI_Canvas_Tutorial_OutGame_Main", contentRoot.parent, true).AsEnumerator, (obj) =>
					{
						// The out-game tutorial canvas is loaded only while the gasha tutorial
						// step is not cleared, and it is handed to TutorialManager.
						Zenlavan.SingletonGO<TutorialManager>.Instance.SetOutGame(obj as UnityEngine.GameObject);
						return null;
					})))
				.Add(Zenlavan.SingletonGO<TutorialManager>.Instance.LoadTutorialSave())
				.Add(Zenlavan.SingletonGO<UIPartsCardChild.CardABManager>.GetInstance().LoadMarked())),
				"Home Load"
				);
		}

		/// <summary>
		/// Static, so they outlive this scene instance: the automatic news is shown and the helper
		/// history fetched at most once per process, since nothing here sets them back to false.
		/// The bonus checks set isRequiredUpdateUserData, and UpdateUserData's refresh clears it.
		/// </summary>
		private static bool IsNewsDisp = false;
		private static bool IsSupportHistory = false;

		private static bool isRequiredUpdateUserData = false;
		/// <summary>
		/// Completion callback given to StartScene's parallelizer; returning null adds no further
		/// work.
		/// </summary>
		private Zenlavan.EnhancedEnumerator StartCallback()
		{
			EndSetup();
			return null;
		}

		/// <summary>
		/// The drag rotation runs every frame. The step machine runs only while Home is the current
		/// scene, so it pauses while a sub-scene is on top and resumes from the step mStep holds.
		/// </summary>
		protected override void UpdateScene()
		{
			UpdateHomeChrRotate();
			if (Zenlavan.Singleton<Zenlavan.SceneManager>.GetInstance().CurrentScene == (Zenlavan.SceneBase)this)
			{
				//Homeシーンがアクティブな場合
				switch (mStep)
				{
					case HomeStep.TUTORIAL_INIT:
						InitHomeChrPos();
						// Starts the first unfinished out-game tutorial and then rests at UPDATE;
						// the loading screen is ended in either case.
						if (!Zenlavan.SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.STORY_CLEAR))
						{
							Zenlavan.SingletonGO<TutorialManager>.Instance.StartOutGame(TutorialManager.OUT_NAME.Tutorial_000);
							mStep = HomeStep.UPDATE;
							SetInteractableHomeAll(true);
						}
						else if (!Zenlavan.SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.GASHA_CLEAR))
						{
							Zenlavan.SingletonGO<TutorialManager>.Instance.StartOutGame(TutorialManager.OUT_NAME.Tutorial_001);
							mStep = HomeStep.UPDATE;
							SetInteractableHomeAll(true);
						}
						LocalSystem<NowLoading>.Instance.EndLoading();
						break;
					case HomeStep.NEWS_DISP:
						// Blocks input and marks the news as shown before opening it; the step
						// then waits in NEWS_WAIT until MoveNewsStep reacts to the web view
						// closing.
						SetInteractableHomeAll(false);
						InitHomeChrPos();
						IsNewsDisp = true;
						LocalSystem<NowLoading>.Instance.EndLoading();
						CallInitNewsWebview();
						mStep = HomeStep.NEWS_WAIT;
						break;
					case HomeStep.NEWS_WAIT:
						break;
					case HomeStep.LOGIN_BONUS_CHECK:
						InitHomeChrPos();
						LoginBonusCheck();
						break;
					case HomeStep.LOGIN_BONUS_UPDATE:
						break;
					case HomeStep.EVENT_LOGIN_BONUS_CHECK:
						EventLoginBonusCheck();
						break;
					case HomeStep.EVENT_LOGIN_BONUS_UPDATE:
						break;
					case HomeStep.USED_HELPER_CHECK:
						UsedHelperInfoCheck();
						break;
					case HomeStep.USED_HELPER_UPDATE:
						break;
					case HomeStep.AFTER_USER_DATA_UPDATE:
						UpdateUserData();
						break;
					case HomeStep.UPDATE:
						// At the resting step, a hidden model is shown again with its camera
						// enabled and its pose reset. Any hiding done while Home is the current
						// scene is therefore undone on the next frame.
						if (mChrObj && !mChrObj.activeSelf && mChrCamera)
						{
							mChrObj.SetActive(true);
							mChrCamera.enabled = true;
							InitHomeChrPos();
						}
						break;
				}
			}
		}

		/// <summary>
		/// Does nothing unless the character camera exists and Home is the current scene. The
		/// model's uniform scale is ChrCameraScale times the root's HomeChr scale, e.g. 1 × 0.8
		/// gives 0.8 on each axis. Its Y rotation is reset to 0 while X and Z are kept, which
		/// undoes any drag rotation.
		/// </summary>
		private void InitHomeChrPos()
		{
			if (mChrCamera && (Zenlavan.Singleton<Zenlavan.SceneManager>.GetInstance().CurrentScene == (Zenlavan.SceneBase)this))
			{
				UnityEngine.Vector3 position;
				position.x = ChrCameraPosX;
				position.y = ChrCameraPosY;
				position.z = ChrCameraPosZ;
				mChrCamera.transform.position = position;
				if (mChrObj)
				{
					HomeChr homeChr = mChrObj.transform.parent.GetComponent<HomeChr>();
					float ChrScale = ChrCameraScale * homeChr.homeChrScale;
					mChrObj.transform.localScale = new UnityEngine.Vector3(ChrScale, ChrScale, ChrScale);
					mChrObj.transform.eulerAngles = new UnityEngine.Vector3(mChrObj.transform.localEulerAngles.x, 0, mChrObj.transform.localEulerAngles.z);
				}
			}
		}

		/// <summary>
		/// While the touch area reports a drag, the model's Y angle moves by minus the horizontal
		/// drag distance each frame; e.g. at 30 degrees with a reported distance of 5, the new
		/// angle is 25.
		/// </summary>
		private void UpdateHomeChrRotate()
		{
			if (m_HomeChrTouchCtrl && m_HomeChrTouchCtrl.IsDrag)
			{
				if (mChrObj && (Zenlavan.Singleton<Zenlavan.SceneManager>.GetInstance().CurrentScene == (Zenlavan.SceneBase)this))
				{
					if (mChrObj)
					{
						m_HomeChrTouchCtrl.GetBetweenPosX();
						float posY = (-1) * m_HomeChrTouchCtrl.GetBetweenPosX() + mChrObj.transform.localEulerAngles.y;
						mChrObj.transform.eulerAngles = new UnityEngine.Vector3(mChrObj.transform.localEulerAngles.x, posY, mChrObj.transform.localEulerAngles.z);
					}
				}
			}
		}

		/// <summary>
		/// Runs after StartScene's loads. It blocks home input, starts the character and card loads
		/// as separate coroutines without waiting for them, fills the header, starts the BGM,
		/// installs the default back handler and chooses how the scene begins.
		/// </summary>
		private void EndSetup()
		{
			Zenlavan.SingletonGO<HomeBannerManager>.GetInstance().CreateBanner();

			SetInteractableHomeAll(false);

			// Recorded now so that EndSubSceneNotify can detect a changed choice; LoadCharacter
			// and LoadCard read these values again from player data.
			m_CurrentChrID = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.homeCharaId;
			m_CurrentCardId = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.homeCardId;

			// The character is loaded only when StartScene found no surviving model, and the card
			// only when no card image object exists yet.
			Zenlavan.CoroutineExtensions.AsStart(Zenlavan.CoroutineManager.BeginSerializer()
				.Add(Zenlavan.CoroutineManager.If(() => { return (mChrObj == null); }, Zenlavan.CoroutineManager.Coroutine(() => { return LoadCharacter(); })))
				, "LoadCharacter");
			Zenlavan.CoroutineExtensions.AsStart(Zenlavan.CoroutineManager.BeginSerializer()
				.Add(Zenlavan.CoroutineManager.If(() => { return (mHomeCardImgObj == null); }, Zenlavan.CoroutineManager.Coroutine(() => { return LoadCard(); })))
				, "LoadCard");

			// Sets the footer and main menu badges from current data before the screen is shown.
			Batching();

			UnityEngine.Canvas grc = m_UIMenuHomeBgGo.GetComponent<UnityEngine.Canvas>();
			// The background canvas gets the UIBGCamera found in the Home scene as its world
			// camera.
			grc.worldCamera = mUIBGCamera;

			#region Header
			if (!string.IsNullOrEmpty(Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.nickname))
			{
				mHeaderCtrl.mNameText.text = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.nickname;
			}
			else
			{
				mHeaderCtrl.mNameText.text = string.Empty;
			}

			mHeaderCtrl.mGoldText.text = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.money.ToString();
			// The paid display shows the free and paid points summed, e.g. 100 free and 50 paid
			// show 150.
			mHeaderCtrl.mPaidText.text = (Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.freePoint + Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.paidPoint).ToString();
			#endregion

			// Same placement as InitHomeChrPos, but without the current-scene check or the
			// rotation reset. It touches mChrObj only if a model already exists at this moment,
			// such as one found by StartScene.
			if (mChrCamera)
			{
				UnityEngine.Vector3 position;
				position.x = ChrCameraPosX;
				position.y = ChrCameraPosY;
				position.z = ChrCameraPosZ;
				mChrCamera.transform.position = position;
				if (mChrObj)
				{
					HomeChr homeChr = mChrObj.transform.parent.GetComponent<HomeChr>();
					float ChrScale = ChrCameraScale * homeChr.homeChrScale;
					mChrObj.transform.localScale = new UnityEngine.Vector3(ChrScale, ChrScale, ChrScale);
				}
			}

			// Releases the assets of any character bundle handle held at this point and clears the
			// field.
			if (homeChrHandle != null)
			{
				homeChrHandle.UnloadAssets();
				homeChrHandle = null;
			}

			PlayHomeBGM();

			// OnBackButton becomes the UI manager's default cancel handler.
			Zenlavan.SingletonGO<Zenlavan.UIManager>.Instance.SetDefaultCancelDelegate(OnBackButton);

			MoveSceneParam param = EntryParam as MoveSceneParam;
			if (param != null)
			{
				System.Type type = System.Type.GetType(param.SceneName);
				if (type != null)
				{
					m_HomeMenuFooter.SetQuest();
					SetInteractableFooterAll(true);
					this.EntrySubScene(type, param.Param);
				}
			}
			else if (!Zenlavan.SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.STORY_CLEAR) || !Zenlavan.SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.GASHA_CLEAR))
			{
				// An unfinished story or gasha tutorial sends the first frame to TUTORIAL_INIT.
				mStep = HomeStep.TUTORIAL_INIT;
			}
			else
			{
				if (!IsNewsDisp)
				{
					mStep = HomeStep.NEWS_DISP;
				}
				else
				{
					mStep = HomeStep.LOGIN_BONUS_CHECK;
				}
				// The home UI stays hidden through the news and login bonus steps;
				// EventLoginBonusCheck or GetLoginBonusDataCo shows it again.
				SetDisp(false);
			}
		}

		public void PlayHomeBGM()
		{
			mBGMCtrl = Zenlavan.SingletonGO<AppSoundManager>.GetInstance().PlayBGM("BGM_HOME_00");
		}
		/// <summary>
		/// Ignored while disabled, before the gasha tutorial is cleared, during loading or during a
		/// fade. After that the first match wins: the tutorial handler once the tutorial dialog has
		/// ended, then the normal handler if it returns non-null, then the back-to-title dialog at
		/// the root with the shortcut menu closed, and otherwise the footer's own back handling.
		/// Every path returns null.
		/// </summary>
		private object OnBackButton(UnityEngine.GameObject target, object[] cbParams)
		{
			if (!m_IsBackButtonEnable) return null;
			if (!Zenlavan.SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.GASHA_CLEAR)) { return null; }
			if (LocalSystem<NowLoading>.Instance.IsActive()) { return null; }
			if (LocalSystem<FadeCtrl>.Instance.isFade()) { return null; }

			if ((Zenlavan.SingletonGO<TutorialManager>.Instance.IsEndDialog())
				&& (m_TutorialBackBtnCB != null))
			{
				m_TutorialBackBtnCB.Invoke(target, cbParams);
				return null;
			}

			// A normal handler that returns null lets the key fall through to the root and footer
			// checks.
			if (m_BackBtnCB != null)
			{
				if (m_BackBtnCB.Invoke(target, cbParams) != null)
				{
					return null;
				}
			}

			if ((IsRootHome() == true) && (IsMenuShortCutIn() == false))
			{
				CreateBackToTitleDialog();
				return null;
			}

			if (m_HomeMenuFooter)
			{
				m_HomeMenuFooter.OnBackButton();
				return null;
			}

			return null;
		}

		/// <summary>
		/// A null menu name sends ChangeMenu down its no-row path: unless an on-change handler is
		/// set, the back handlers are cleared and, at the root, the title dialog opens or the
		/// shortcut menu closes.
		/// </summary>
		public void CallBack()
		{
			ChangeMenu(null, null, gameObject);
		}

		public void SetBackBtnHandler(Zenlavan.UIManager.EventCallback cbBack)
		{
			m_BackBtnCB = cbBack;
		}

		public void SetTutorialBackBtnHandler(Zenlavan.UIManager.EventCallback cbBack)
		{
			m_TutorialBackBtnCB = cbBack;
		}

		/// <summary>
		/// Clears every back and cancel handler, including the tutorial one; ChangeMenu calls this
		/// on its no-row path.
		/// </summary>
		public void ClearBackBtnCB()
		{
			m_BackBtnCB = null;
			m_CancelBtnCB = null;
			m_BackBtnCBTarget = null;
			m_TutorialBackBtnCB = null;
		}

		/// <summary>
		/// Fallback for names that Type.GetType cannot resolve, such as names without a namespace.
		/// It scans every loaded assembly and returns the first type whose simple Name matches, or
		/// null.
		/// </summary>
		public System.Type GetTypeByClassName(string className)
		{
			foreach (var assembly in System.AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (var t in assembly.GetTypes())
				{
					if (t.Name == className)
					{
						return t;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns true only when a sub-scene was entered, and the order of checks matters. A row
		/// with only callMe is invoked on this scene through App.MyRefretion.MethodInvoke, and the
		/// method stops. An installed on-change handler comes next, then a missing row clears the
		/// back handlers. Otherwise callMe runs, and sceneType is resolved first by Type.GetType,
		/// then by simple class name.
		/// </summary>
		public bool ChangeMenu(string menuName, object menuParam, UnityEngine.GameObject target, bool isShortCut = false)
		{
			AppDbg.Debug.Log("ChangeMenu : " + menuName);

			MainMenuInfo menuInfo = GetMenuInfoData(menuName);
			if (menuInfo != null && string.IsNullOrEmpty(menuInfo.sceneType) && !string.IsNullOrEmpty(menuInfo.callMe))
			{
				App.MyRefretion.MethodInvoke(menuInfo.callMe, this);
				AppDbg.Debug.Log("ChangeMenu : Call Method :  menuInfo.callMe");
				return false;
			}
			if (m_OnChangeMenuHndl != null && null != m_OnChangeMenuTarget)
			{
				m_OnChangeMenuHndl.Invoke(target, new object[] { menuInfo, menuName });
				return false;
			}

			if (menuInfo == null)
			{
				ClearBackBtnCB();
				if (IsRootHome())
				{
					if (IsMenuShortCutIn() == false)
					{
						CreateBackToTitleDialog();
					}
					else
					{
						m_HomeShortCut.Close();
					}
					return false;
				}
				return false;
			}

			if (!string.IsNullOrEmpty(menuInfo.callMe))
			{
				App.MyRefretion.MethodInvoke(menuInfo.callMe, this);
			}

			if (string.IsNullOrEmpty(menuInfo.sceneType))
			{
				return false;
			}

			System.Type sceneType = System.Type.GetType(menuInfo.sceneType);
			if (sceneType == null)
			{
				sceneType = GetTypeByClassName(menuInfo.sceneType);
			}

			if (sceneType == null)
			{
				AppDbg.Debug.LogWarning("SceneType Not Found : menuInfo.sceneType");
				return false;
			}

			// A shortcut entry goes through the current scene's wrappedEntrySubScene instead of
			// Home's own EntrySubScene; both pass the footer menu and the parameter along.
			if (isShortCut)
			{
				Zenlavan.Singleton<Zenlavan.SceneManager>.Instance.CurrentScene.wrappedEntrySubScene(sceneType, m_HomeMenuFooter, menuParam);
			}
			else
			{
				this.EntrySubScene(sceneType, m_HomeMenuFooter, menuParam);
			}

			return true;
		}

		/// <summary>
		/// Null or empty names give null. A name ending in an underscore and an alphanumeric run is
		/// cut to that run before the lookup, e.g. "Menu_Gasha" looks up "Gasha".
		/// </summary>
		public MainMenuInfo GetMenuInfoData(string menuName)
		{
			if (string.IsNullOrEmpty(menuName))
			{
				return null;
			}
			System.Text.RegularExpressions.Match match = MENU_REGEX.Match(menuName);
			if (match != null && match.Groups.Count > 1)
			{
				menuName = match.Groups[1].Value;
			}
			MainMenuInfo menuInfo = m_MstMeinMenu.GetMainMenuInfo(menuName);
			return menuInfo;
		}

		/// <summary>
		/// Reverse lookup from a scene type's full name to its menu key; a null type gives null.
		/// </summary>
		private string GetMenuInfoKeyFromSceneType(System.Type scene)
		{
			if (scene == null)
			{
				return null;
			}

			string key = m_MstMeinMenu.GetMenuKey(scene.FullName);
			return key;
		}

		/// <summary>
		/// Home counts as the root while _subSceneList holds no sub-scene.
		/// </summary>
		private bool IsRootHome()
		{
			return !HasSubScene();
		}

		public bool HasSubScene()
		{
			return _subSceneList.Array.Length > 0;
		}

		/// <summary>
		/// Shows or hides the whole home screen: both canvases, the footer and the model. Showing
		/// also enables the character camera, so mChrCamera must exist whenever a model does;
		/// hiding leaves the camera enabled.
		/// </summary>
		public void SetDisp(bool flag)
		{
			if (flag)
			{
				if (mHomeMainCanvas)
				{
					mHomeMainCanvas.enabled = true;
				}
				if (mHomeBGCanvas)
				{
					mHomeBGCanvas.enabled = true;
				}
				if (m_HomeMenuFooter)
				{
					m_HomeMenuFooter.SetDisp(true);
				}
				if (mChrObj != null)
				{
					mChrObj.SetActive(true);
					mChrCamera.enabled = true;
				}
			}
			else
			{
				if (mHomeMainCanvas)
				{
					mHomeMainCanvas.enabled = false;
				}
				if (mHomeBGCanvas)
				{
					mHomeBGCanvas.enabled = false;
				}
				if (m_HomeMenuFooter)
				{
					m_HomeMenuFooter.SetDisp(false);
				}
				if (mChrObj != null)
				{
					mChrObj.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Like SetDisp, but it leaves the footer alone and does not null-check the canvases, so it
		/// must only be called after StartScene has created them.
		/// </summary>
		public void SetHomeMenuDisp(bool flag)
		{
			if (flag)
			{
				mHomeMainCanvas.enabled = true;
				mHomeBGCanvas.enabled = true;
				if (mChrObj != null)
				{
					mChrObj.SetActive(true);
					mChrCamera.enabled = true;
				}
			}
			else
			{
				mHomeMainCanvas.enabled = false;
				mHomeBGCanvas.enabled = false;
				if (mChrObj != null)
				{
					mChrObj.SetActive(false);
				}
			}
		}


		private enum BtnState
		{
			NONE,
			TITLE,
			NEWS,
		}

		/// <summary>
		/// Asks whether to return to the title. No only plays the cancel sound; Yes fades to black,
		/// tears the scene down with CloseScene and then calls AppInterface.Reboot.
		/// </summary>
		private void CreateBackToTitleDialog()
		{
			if (mBtnState != BtnState.NONE)
			{
				return;
			}
			mBtnState = BtnState.TITLE;

			Zenlavan.LocalizedTextMapper textMapper = Zenlavan.Singleton<LocalizeManager>.GetInstance().TextMapper;

			// The labels are passed with No before Yes, in the same order as the cancel and OK
			// callbacks that follow.
			Zenlavan.SingletonGO<CommonWindow>.Instance.SetUp(
				textMapper.GetText("1000.Home_BackWindow_Title"),
				textMapper.GetText("1000.Home_ToTitle"),
				textMapper.GetText("1000.Home_No"),
				textMapper.GetText("1000.Home_Yes"),
				() =>
				{
					mBtnState = BtnState.NONE;
					SoundPlayer.CANCEL();
				},
				() =>
				{
					mBtnState = BtnState.NONE;
					SoundPlayer.OK();
					Zenlavan.CoroutineExtensions.AsStart(Zenlavan.CoroutineManager.BeginSerializer()
					.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
					.Add(CloseScene().AsEnhanced())
					.Add(() =>
					{
						AppInterface.Reboot();	// とりあえずタイトルに飛ばずに強制リブート
						return null;
					})
					, "FadeOut");
				});
		}

		/// <summary>
		/// Shows the loading screen and waits for its animation to end before CloseScene unloads
		/// Home, then exits to the battle scene with the given start parameters.
		/// </summary>
		public void EntryBattle(Battle.BattleStartParam info)
		{
			LocalSystem<NowLoading>.Instance.StartLoading(false,false);

			Zenlavan.CoroutineExtensions.AsStart(Zenlavan.CoroutineManager.BeginSerializer()
				.Add(WaitNowLoadingAnime().AsEnhanced())
				.Add(CloseScene().AsEnhanced())
				.Add(() =>
				{
					Exit(new Zenlavan.EntrySceneController<Battle>(info));
					return null;
				})
				, "EntryBattle");
		}
		/// <summary>
		/// Yields one frame at a time until NowLoading reports that its animation has ended.
		/// </summary>
		private System.Collections.IEnumerator WaitNowLoadingAnime()
		{
			while (!LocalSystem<NowLoading>.Instance.isEndAnim())
			{
				yield return null;
			}
		}

        /// <summary>
        /// Same sequence as EntryBattle, but it exits to the adventure scene; its coroutine is
        /// registered under the same name.
        /// </summary>
        public void EntryAdventure(Adventure.AdventureStartParam info)
        {
			LocalSystem<NowLoading>.Instance.StartLoading(false, false);

			Zenlavan.CoroutineExtensions.AsStart(Zenlavan.CoroutineManager.BeginSerializer()
				.Add(WaitNowLoadingAnime().AsEnhanced())
				.Add(CloseScene().AsEnhanced())
				.Add(() =>
				{
					Exit(new Zenlavan.EntrySceneController<Adventure>(info));
					return null;
				})
				, "EntryBattle");
		}

		/// <summary>
		/// Sets the closing flag first so that EndSubSceneNotify ignores late sub-scene endings. It
		/// then stops the BGM, unloads the Home scene, waits a frame, destroys the UI and the
		/// persistent roots, waits again, and runs Utility.SafeUUAGC to the end while passing its
		/// yields through.
		/// </summary>
		private System.Collections.IEnumerator CloseScene()
		{
			m_IsCloseScene = true;

			mBGMCtrl.Stop();

			// Homeのシーンをアンロードし、シーンオブジェクトを合わせて解放する
			UnityEngine.SceneManagement.SceneManager.UnloadScene(HomeScene);
			yield return null;

			DestroyObject();

			yield return null;

			var SafeUUAGCCoroutine = Utility.SafeUUAGC();
			while (SafeUUAGCCoroutine.MoveNext())
			{
				yield return SafeUUAGCCoroutine.Current;
			}
		}


		/// <summary>
		/// DestroyObject tolerates running again after CloseScene, because it checks each field
		/// before destroying it and nulls it afterwards.
		/// </summary>
		protected override void DestroyScene()
		{
			DestroyObject();
		}

		/// <summary>
		/// Destroys the UI instances and the model and card roots. The roots were made
		/// DontDestroyOnLoad, so unloading the scene alone would leave them in place. A
		/// DetailModelRoot object is also looked up by name and destroyed if present.
		/// </summary>
		private void DestroyObject()
		{
			if (null != m_UIMenuHomeBgGo)
			{
				UnityEngine.Object.Destroy(m_UIMenuHomeBgGo);
				m_UIMenuHomeBgGo = null;
			}
			if (null != m_UIMenuHomeGo)
			{
				UnityEngine.Object.Destroy(m_UIMenuHomeGo);
				m_UIMenuHomeGo = null;
			}
			if (null != m_UIMenuFooterGo)
			{
				UnityEngine.Object.Destroy(m_UIMenuFooterGo);
				m_UIMenuFooterGo = null;
			}
			if (null != m_UIMenuWindowGo)
			{
				UnityEngine.Object.Destroy(m_UIMenuWindowGo);
				m_UIMenuWindowGo = null;
			}

			// These hold prefab assets taken from bundle results, not objects placed under the UI
			// root, so they are only dropped, not destroyed.
			if (null != m_UIChaSortPopGo)
			{
				m_UIChaSortPopGo = null;
			}
			if (null != m_UICardSortPopGo)
			{
				m_UICardSortPopGo = null;
			}
			if (null != m_UICardRefinePopGo)
			{
				m_UICardRefinePopGo = null;
			}
			if (null != m_SortAndFilterCtrlGo)
			{
				UnityEngine.Object.Destroy(m_SortAndFilterCtrlGo);
				m_SortAndFilterCtrlGo = null;
			}

			if (null != m_UIMenuTitleGo)
			{
				UnityEngine.Object.Destroy(m_UIMenuTitleGo);
				m_UIMenuTitleGo = null;
			}

			if (null != mHomeModelRootObj)
			{
				UnityEngine.Object.Destroy(mHomeModelRootObj);
				mHomeModelRootObj = null;
			}

			if (null != mHomeCardRootObj)
			{
				UnityEngine.Object.Destroy(mHomeCardRootObj);
				mHomeCardRootObj = null;
			}

			UnityEngine.GameObject detailModelRootObj = UnityEngine.GameObject.Find("DetailModelRoot");
			if (detailModelRootObj != null)
			{
				UnityEngine.Object.Destroy(detailModelRootObj);
				detailModelRootObj = null;
			}
		}

		/// <summary>
		/// Opens or closes the shortcut menu. When the current scene is Gasha, its swipe is off
		/// while the menu is open and back on when the menu closes. Does nothing without a shortcut
		/// component.
		/// </summary>
		public void MenuListSetDisp(bool aFlag)
		{
			if (m_HomeShortCut != null)
			{
				if (aFlag)
				{
					m_HomeShortCut.MenuIN();
				}
				else
				{
					m_HomeShortCut.Close();
				}
				Zenlavan.SceneBase CurrentScene = Zenlavan.Singleton<Zenlavan.SceneManager>.GetInstance().CurrentScene;
				if ((CurrentScene != null) && (CurrentScene.name == "Gasha") && (CurrentScene as Gasha != null))
				{
					(CurrentScene as Gasha).setSwaipEnabled(!aFlag);
				}
			}
		}

		/// <summary>
		/// The footer helpers below forward to HomeFooterMenu and do nothing before StartScene has
		/// created it.
		/// </summary>
		public void SetFooterDisp(bool aFlag)
		{
			if (m_HomeMenuFooter != null)
			{
				m_HomeMenuFooter.SetDisp(aFlag);
			}
		}
		public void InFooterMenu()
		{
			if (m_HomeMenuFooter != null)
			{
				m_HomeMenuFooter.InFooterMenu();
			}
		}
		public void OutFooterMenu()
		{
			if (m_HomeMenuFooter != null)
			{
				m_HomeMenuFooter.OutFooterMenu();
			}
		}

		public void SetInteractableFooterAll(bool aflag)
		{
			if (m_HomeMenuFooter != null)
			{
				m_HomeMenuFooter.SetInteractableAll(aflag);
			}
		}
        public void SetInteractableFooterMenu(bool aflag)
        {
            if (m_HomeMenuFooter != null)
            {
                m_HomeMenuFooter.SetInteractableMenu(aflag);
            }
        }

        public void SetInteractableMainMenuAll(bool aflag)
        {
            if (m_HomeMainMenu != null)
            {
                m_HomeMainMenu.SetInteractableAll(aflag);
            }
        }

        /// <summary>
        /// Switches the main menu, footer and banner buttons together; the step machine uses it to
        /// block input during the news and bonus steps.
        /// </summary>
        public void SetInteractableHomeAll(bool aflag)
        {
            if (m_HomeMainMenu != null)
            {
                m_HomeMainMenu.SetInteractableAll(aflag);
            }
            if (m_HomeMenuFooter != null)
            {
                m_HomeMenuFooter.SetInteractableAll(aflag);
            }
            if (Zenlavan.SingletonGO<HomeBannerManager>.GetInstance() != null)
            {
                Zenlavan.SingletonGO<HomeBannerManager>.GetInstance().IsButtonInteractable = aflag;
            }
        }

		/// <summary>
		/// Loads the named scene additively through the version utility and wraps the operation as
		/// an enhanced enumerator.
		/// </summary>
		public Zenlavan.EnhancedEnumerator LoadSceneAsync(string sceneName){
			return Zenlavan.VersionUtility.Application.LoadLevelAdditiveAsync(sceneName).AsEnhanced();
		}

		/// <summary>
		/// Builds a serializer that loads the player's chosen character: the bundle, the model with
		/// its default hands and face, its animator controller and optional attachments. Its last
		/// step publishes the model, hidden, as mChrObj, and the caller starts the returned
		/// enumerator. Names come from master data, e.g. typeId 2 and bodyId "3" give the bundle
		/// "character/ch12.assetbundle" and the model "mdl12_03".
		/// </summary>
		public Zenlavan.EnhancedEnumerator LoadCharacter()
		{
			m_CurrentChrID = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.homeCharaId;
			App.MasterData.Character mstChar = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(App.MasterData.Character)) as App.MasterData.Character;
			App.MasterData.Character.CharacterInfo chrInfo = mstChar.GetCharacterInfoFromID(m_CurrentChrID);

			string assetbundle = "character/ch1" + chrInfo.typeId + ".assetbundle";
			// bodyId is parsed as an integer and padded to two digits; a non-numeric bodyId makes
			// int.Parse throw.
			string chrname = "mdl1" + chrInfo.typeId + string.Format("_{0:D2}", int.Parse(chrInfo.bodyId));

			Zenlavan.CoroutineManager.Serializer coroutine = Zenlavan.CoroutineManager.BeginSerializer();
			UnityEngine.GameObject tmpChrObj = null;

			Zenlavan.AssetBundleHandleBase tmphundle = null;

			coroutine.Add(Zenlavan.ResourceLoader.LoadAssetBundlePPF(assetbundle), (handle) =>
				{
					tmphundle = handle as Zenlavan.AssetBundleHandleBase;
					// Without a bundle the serializer stops, and mChrObj stays null.
					if (tmphundle == null) { return new Zenlavan.CoroutineManager.Break(); }

					return null;
				})
				.Add(Zenlavan.CoroutineManager.Coroutine(() =>
				{
					homeChrHandle = tmphundle;
					return homeChrHandle.LoadAssetAsync<UnityEngine.GameObject>(chrname);
				}, (at) =>
				{
					Zenlavan.AssetBundleAssetObject chrProtObj = at as Zenlavan.AssetBundleAssetObject;
					if (chrProtObj != null)
					{
						UnityEngine.GameObject chrProt = chrProtObj.Asset as UnityEngine.GameObject;
						if (null != chrProt)
						{
							//ルート
							UnityEngine.GameObject parentObj = new UnityEngine.GameObject(mHomeModelRootName);
							// The root carries HomeChr with the bundle handle and survives scene
							// loads. It sits at the origin with identity rotation and unit scale,
							// which keeps the model's local and world angles equal for the
							// rotation code.
							HomeChr homeChr = parentObj.AddComponent<HomeChr>();
							homeChr.homeChrHandle = tmphundle;
							mHomeModelRootObj = parentObj;
							UnityEngine.GameObject.DontDestroyOnLoad(parentObj);
							parentObj.transform.position = UnityEngine.Vector3.zero;
							parentObj.transform.eulerAngles = UnityEngine.Vector3.zero;
							parentObj.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
							//キャラボディ
							tmpChrObj = UnityEngine.GameObject.Instantiate(chrProt);
							tmpChrObj.transform.parent = parentObj.transform;
							tmpChrObj.name = mHomeModelName;
							tmpChrObj.transform.position = UnityEngine.Vector3.zero;
							tmpChrObj.transform.eulerAngles = UnityEngine.Vector3.zero;
							// A tiny placeholder scale; InitHomeChrPos in the final step sets the
							// real scale when Home is the current scene.
							tmpChrObj.transform.localScale = new UnityEngine.Vector3(0.001f, 0.001f, 0.001f);

							mHomeChrParam = tmpChrObj.GetComponent<HomeChrParam>();
							// HomeChrParam on the model supplies the per-character scale that
							// InitHomeChrPos multiplies with ChrCameraScale.
							homeChr.homeChrScale = mHomeChrParam.mCameraScale;

							HandList listHand = tmpChrObj.GetComponent<HandList>();
							// For each hand entry with a left name, only the left renderer at
							// DefaultHandLeft and the right renderer at DefaultHandRight stay
							// enabled; e.g. with DefaultHandLeft 1 and three entries, left hands 0
							// and 2 are turned off. An entry with an empty left name is skipped
							// for both sides.
							for (int n = 0; n < listHand.mHandsList.Count; n++)
							{
								if (!listHand.mHandsList[n].LeftHandName.Equals(string.Empty))
								{
									//hand
									UnityEngine.GameObject LHandObj = tmpChrObj.transform.Find("model/" + listHand.mHandsList[n].LeftHandName) ? tmpChrObj.transform.Find("model/" + listHand.mHandsList[n].LeftHandName).gameObject : null;
									if (LHandObj != null)
									{
										UnityEngine.SkinnedMeshRenderer Render = LHandObj.GetComponent<UnityEngine.SkinnedMeshRenderer>();
										if ((int)listHand.DefaultHandLeft == n)
										{
											Render.enabled = true;
										}
										else
										{
											Render.enabled = false;
										}
									}
									else
									{
										// A missing hand object is only logged, and the loop goes
										// on.
										AppDbg.Debug.LogError("Not Found Hand : " + listHand.mHandsList[n].LeftHandName);
									}
									//リギットハンド
									LHandObj = tmpChrObj.transform.Find("model/" + listHand.mHandsList[n].rigitHandName) ? tmpChrObj.transform.Find("model/" + listHand.mHandsList[n].rigitHandName).gameObject : null;
									if (LHandObj != null)
									{
										UnityEngine.SkinnedMeshRenderer Render = LHandObj.GetComponent<UnityEngine.SkinnedMeshRenderer>();
										if ((int)listHand.DefaultHandRight == n)
										{
											Render.enabled = true;
										}
										else
										{
											Render.enabled = false;
										}
									}
									else
									{
										AppDbg.Debug.LogError("Not Found Hand : " + listHand.mHandsList[n].rigitHandName);
									}
								}
							}

							//face
							FaceList listFace = tmpChrObj.GetComponent<FaceList>();
							for (int n = 0; n < listFace.mEyeList.Count; n++)
							{
								if (!listFace.mEyeList[n].Equals(string.Empty))
								{
									UnityEngine.GameObject FaceObj = tmpChrObj.transform.Find("model/" + listFace.mEyeList[n]) ? tmpChrObj.transform.Find("model/" + listFace.mEyeList[n]).gameObject : null;
									if (FaceObj != null)
									{
										UnityEngine.SkinnedMeshRenderer FRender = FaceObj.GetComponent<UnityEngine.SkinnedMeshRenderer>();
										if ((int)listFace.DefaultFace.Eye == n)
										{
											FRender.enabled = true;
										}
										else
										{
											FRender.enabled = false;
										}
									}
									else
									{
										AppDbg.Debug.LogError("Not Found Face Eye : " + listFace.mEyeList[n]);
									}
								}
							}
							for (int n = 0; n < listFace.mEyeLineList.Count; n++)
							{
								if (!listFace.mEyeLineList[n].Equals(string.Empty))
								{
									UnityEngine.GameObject FaceObj = tmpChrObj.transform.Find("model/" + listFace.mEyeLineList[n]) ? tmpChrObj.transform.Find("model/" + listFace.mEyeLineList[n]).gameObject : null;
									if (FaceObj != null)
									{
										UnityEngine.SkinnedMeshRenderer FRender = FaceObj.GetComponent<UnityEngine.SkinnedMeshRenderer>();
										if ((int)listFace.DefaultFace.EyeLine == n)
										{
											FRender.enabled = true;
										}
										else
										{
											FRender.enabled = false;
										}
									}
									else
									{
										AppDbg.Debug.LogError("Not Found Face EyeLine : " + listFace.mEyeLineList[n]);
									}
								}
							}
							for (int n = 0; n < listFace.mMouthList.Count; n++)
							{
								if (!listFace.mMouthList[n].Equals(string.Empty))
								{
									UnityEngine.GameObject FaceObj = tmpChrObj.transform.Find("model/" + listFace.mMouthList[n]) ? tmpChrObj.transform.Find("model/" + listFace.mMouthList[n]).gameObject : null;
									if (FaceObj != null)
									{
										UnityEngine.SkinnedMeshRenderer FRender = FaceObj.GetComponent<UnityEngine.SkinnedMeshRenderer>();
										if ((int)listFace.DefaultFace.Mouth == n)
										{
											FRender.enabled = true;
										}
										else
										{
											FRender.enabled = false;
										}
									}
									else
									{
										AppDbg.Debug.LogError("Not Found Face Mouth : " + listFace.mMouthList[n]);
									}
								}
							}
						}
					}
					else
					{
						AppDbg.Debug.Log(string.Empty + chrname + " MDL LOAD  DATA NOTTING");
					}
					return null;
				}))
				.Add(Zenlavan.CoroutineManager.Coroutine(() =>
				{
					UnityEngine.GameObject animProtObj = null;
					// The animator controller is read synchronously from the same bundle; if the
					// asset or its Animator is missing, the model keeps its own controller.
					Zenlavan.AssetBundleAssetObject at = homeChrHandle.LoadAsset<UnityEngine.GameObject>("Animator" + chrInfo.typeId);
					if (at != null)
					{
						animProtObj = at.Asset as UnityEngine.GameObject;
					}
					if (animProtObj == null) { return null; }

					UnityEngine.Animator srcAnim = animProtObj.GetComponent<UnityEngine.Animator>();
					if (srcAnim == null) { return null; }

					UnityEngine.Animator dstAnim = tmpChrObj.GetComponent<UnityEngine.Animator>();
					dstAnim.runtimeAnimatorController = srcAnim.runtimeAnimatorController;
					return null;
				}))
				.Add(Zenlavan.CoroutineManager.Coroutine(() =>
				{
					// The option list prefab is named from typeId and the padded bodyId, e.g.
					// "OptionList2_03".
					string folda = "OptionList" + chrInfo.typeId + string.Format("_{0:D2}", int.Parse(chrInfo.bodyId));
					return homeChrHandle.LoadAssetAsync<UnityEngine.GameObject>(folda);
				}, (at) =>
				{
					Zenlavan.AssetBundleAssetObject optionListObjAb = at as Zenlavan.AssetBundleAssetObject;
					UnityEngine.GameObject optionListObj = null;
					if (optionListObjAb != null)
					{
						optionListObj = optionListObjAb.Asset as UnityEngine.GameObject;
					}
					string folda = "OptionList" + chrInfo.typeId + string.Format("_{0:D2}", int.Parse(chrInfo.bodyId));
					if (optionListObj != null)
					{
						OptionList optlist = optionListObj.GetComponent<OptionList>();
						if (optlist)
						{
							// Each option starts its own coroutine that the serializer does not
							// wait for, so attachments may appear after mChrObj has been
							// published.
							for (int Op = 0; Op < optlist.mOptionInfo.Count; ++Op)
							{
								// Copy of the loop index. A for-loop variable is shared across
								// iterations, so the lambdas, which run later, must capture this
								// per-iteration copy.
								int optIndex = Op;
								string optionmdlname = "mdl" + optlist.mOptionInfo[Op].optionName + string.Format("_{0:D2}", int.Parse(chrInfo.bodyId));
								string optionRoot = "OptionAnimator" + optlist.mOptionInfo[Op].optionName;

								Zenlavan.CoroutineExtensions.AsStart(Zenlavan.CoroutineManager.BeginParallelizer()
									.Add(Zenlavan.CoroutineManager.BeginSerializer()
										.Add(Zenlavan.CoroutineManager.Coroutine(() =>
										{
											return homeChrHandle.LoadAssetAsync<UnityEngine.GameObject>(optionmdlname);
										}, (wat) =>
										{
											Zenlavan.AssetBundleAssetObject optionModelObjAb = wat as Zenlavan.AssetBundleAssetObject; ;
											if (optionModelObjAb != null)
											{
												UnityEngine.GameObject optionModelObj = optionModelObjAb.Asset as UnityEngine.GameObject;
												if (null != optionModelObj)
												{
													UnityEngine.GameObject tmpOpObj = UnityEngine.GameObject.Instantiate(optionModelObj);
													tmpOpObj.name = optionmdlname;
													UnityEngine.Vector3 pos = tmpOpObj.transform.localPosition;
													UnityEngine.Quaternion rot = tmpOpObj.transform.localRotation;
													UnityEngine.Vector3 scale = tmpOpObj.transform.localScale;
													// The attachment is parented to the joint from
													// ChrDefine.JointTbl or, if that path is not found,
													// to the model itself. Assigning transform.parent
													// keeps the world placement, so the prefab's local
													// position, rotation and scale are restored
													// afterwards.
													UnityEngine.Transform Joint = tmpChrObj.transform.Find(ChrDefine.JointTbl(optlist.mOptionInfo[optIndex].joint).jpath);
													if (Joint != null)
													{
														tmpOpObj.transform.parent = Joint;
													}
													else
													{
														tmpOpObj.transform.parent = tmpChrObj.transform;
													}
													tmpOpObj.transform.localPosition = pos;
													tmpOpObj.transform.localRotation = rot;
													tmpOpObj.transform.localScale = scale;

													// The attachment's model/weapon renderer follows the
													// option's disp flag.
													string GameObjpath = "model/weapon";
													UnityEngine.GameObject weaponObj = tmpOpObj.transform.Find(GameObjpath) ? tmpOpObj.transform.Find(GameObjpath).gameObject : null;
													if (weaponObj != null)
													{
														UnityEngine.SkinnedMeshRenderer Render = weaponObj.GetComponent<UnityEngine.SkinnedMeshRenderer>();
														Render.enabled = optlist.mOptionInfo[optIndex].disp;
													}
													else
													{
														AppDbg.Debug.LogError("OPTION_DEFAULT Not Found OptionModel : " + GameObjpath);
													}
												}
											}
											return null;
										}))
									), "Optlist Load" + Op);
							}
						}
					}
					return null;
				}))
				.Add(Zenlavan.CoroutineManager.Coroutine(() =>
				{
					// Published last: the model gets its pose and scale from InitHomeChrPos and is
					// then hidden, until the UPDATE step or SetDisp(true) shows it.
					mChrObj = tmpChrObj;
					InitHomeChrPos();
					mChrObj.SetActive(false);
					return null;
				}));
			return coroutine.GetEnumerator();

		}

		/// <summary>
		/// Picks the master table by homeCardCategory (1 CardSpatk, 2 CardExatk, 3 CardSupport) and
		/// derives the bundle and asset names from the card's iconId, e.g. iconId 123 gives
		/// "textures/card_gallery/Card_123_g.assetbundle". It returns a serializer that loads the
		/// art and a rarity background. It returns null when the category is none of these or the
		/// card is missing from master data.
		/// </summary>
		public Zenlavan.EnhancedEnumerator LoadCard()
		{
			m_CurrentCardCategory = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.homeCardCategory;
			m_CurrentCardId = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.homeCardId;

			HomeCard homeCard = null;
			UnityEngine.GameObject homecard_parent = null;

			// Cleared here and set again only once the card texture has loaded.
			mHomeCardRootObj = null;

			string assetbundle = string.Empty;
			string cardname = string.Empty;

			string bgPath = string.Empty;
			string bgname = string.Empty;

			int rare = 0;

			UnityEngine.UI.Image card_image = null;
			UnityEngine.UI.Image bg_image = null;

			Zenlavan.AssetBundleHandleBase tmphundle = null;

			Zenlavan.CoroutineManager.Serializer coroutine = Zenlavan.CoroutineManager.BeginSerializer();
			if (m_CurrentCardCategory == 1)
			{
				App.MasterData.CardSpatk mstSpAtk = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(App.MasterData.CardSpatk)) as App.MasterData.CardSpatk;
				App.MasterData.CardSpatk.CardSpatkInfo spInfo = mstSpAtk.GetSpAtkInfoFromID(m_CurrentCardId);
				if (spInfo == null) { return null; }
				rare = spInfo.baseData.rare;
				assetbundle = string.Format("textures/card_gallery/Card_{0}_g.assetbundle", spInfo.baseData.iconId);
				cardname = string.Format("Card_{0}_g", spInfo.baseData.iconId);
			}
			else if (m_CurrentCardCategory == 2)
			{
				App.MasterData.CardExatk mstExAtk = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(App.MasterData.CardExatk)) as App.MasterData.CardExatk;
				App.MasterData.CardExatk.CardExatkInfo exInfo = mstExAtk.GetExAtkInfoFromID(m_CurrentCardId);
				if (exInfo == null) { return null; }
				rare = exInfo.baseData.rare;
				assetbundle = string.Format("textures/card_gallery/Card_{0}_g.assetbundle", exInfo.baseData.iconId);
				cardname = string.Format("Card_{0}_g", exInfo.baseData.iconId);
			}
			else if (m_CurrentCardCategory == 3)
			{
				App.MasterData.CardSupport mstSup = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(App.MasterData.CardSupport)) as App.MasterData.CardSupport;
				App.MasterData.CardSupport.CardSupportInfo supInfo = mstSup.GetSupportInfoFromID(m_CurrentCardId);
				if (supInfo == null) { return null; }
				rare = supInfo.baseData.rare;
				assetbundle = string.Format("textures/card_gallery/Card_{0}_g.assetbundle", supInfo.baseData.iconId);
				cardname = string.Format("Card_{0}_g", supInfo.baseData.iconId);
			}

			if (!string.IsNullOrEmpty(assetbundle))
			{
				string[] formats = new string[4] {
				"UI_Gallery_BG_Rare_{0:D2}_Horizontal",
				"UI_Gallery_BG_Rare_{0:D2}_MAX",
				"UI_Gallery_BG_Rare_{0:D2}_Square",
				"UI_Gallery_BG_Rare_{0:D2}_Vertical"
				};
		
				// Builds a persistent root with HomeCard holding the bundle handle, an image child
				// whose Image starts disabled, and an empty background child.
				coroutine.Add(Zenlavan.ResourceLoader.LoadAssetBundlePPF(assetbundle), (handle) =>
				{
					tmphundle = handle as Zenlavan.AssetBundleHandleBase;
					if (tmphundle == null) { return new Zenlavan.CoroutineManager.Break(); }
					homecard_parent = new UnityEngine.GameObject(mHomeCardRootName);
					UnityEngine.GameObject.DontDestroyOnLoad(homecard_parent);
					homeCard = homecard_parent.AddComponent<HomeCard>();
					mHomeCardImgObj = new UnityEngine.GameObject(mHomeCardImgName);
					mHomeCardImgObj.transform.SetParent(homecard_parent.transform);
					card_image = mHomeCardImgObj.AddComponent<UnityEngine.UI.Image>();
					card_image.enabled = false;
					mHomeCardBGObj = new UnityEngine.GameObject(mHomeCardBGName);
					mHomeCardBGObj.transform.SetParent(homecard_parent.transform);
					homeCard.homeCardHandle = tmphundle;
					return null;
				})
				.Add(Zenlavan.CoroutineManager.Coroutine(() => { return homeCard.homeCardHandle.LoadAssetAsync<UnityEngine.Texture2D>(cardname); }, (at) =>
				{
					Zenlavan.AssetBundleAssetObject texAbObj = at as Zenlavan.AssetBundleAssetObject;
					if (texAbObj == null) { return new Zenlavan.CoroutineManager.Break(); }

					UnityEngine.Texture2D tex = texAbObj.Asset as UnityEngine.Texture2D;
					if (tex != null)
					{
						card_image.sprite = UnityEngine.Sprite.Create(tex, new UnityEngine.Rect(0, 0, tex.width, tex.height), UnityEngine.Vector2.zero);
						// The same sprite goes to the home background gallery image, sized to the
						// texture's pixels.
						m_HomeBGImg.sprite = card_image.sprite;
						m_HomeBGImg.GetComponent<UnityEngine.RectTransform>().sizeDelta = new UnityEngine.Vector2(tex.width, tex.height);
						mHomeCardRootObj = homecard_parent;
						// The background style follows the art's pixel size, e.g. rare 3 with
						// 580×580 art gives "UI_Gallery_BG_Rare_03_Square". Any other size leaves
						// bgname empty and stops the serializer.
						if (tex.width == 1024 && tex.height == 360)
						{
							bgname = string.Format(formats[0], rare);
						}
						else if (tex.width == 1024 && tex.height == 580)
						{
							bgname = string.Format(formats[1], rare);
						}
						else if (tex.width == 580 && tex.height == 580)
						{
							bgname = string.Format(formats[2], rare);
						}
						else if (tex.width == 360 && tex.height == 580)
						{
							bgname = string.Format(formats[3], rare);
						}
						if (string.IsNullOrEmpty(bgname)) { return new Zenlavan.CoroutineManager.Break(); }
					}
					return null;
				}))
				.Add(Zenlavan.CoroutineManager.Coroutine(() =>
				{
					// The background bundle path is built from the chosen name, e.g.
					// "textures/card_gallery_bg/UI_Gallery_BG_Rare_03_Square.assetbundle".
					bgPath = string.Format("textures/card_gallery_bg/{0}.assetbundle", bgname);
					return Zenlavan.ResourceLoader.LoadAssetBundlePPF(bgPath);
				}, (handle) =>
				{
					tmphundle = handle as Zenlavan.AssetBundleHandleBase;
					if (tmphundle == null) { return new Zenlavan.CoroutineManager.Break(); }
					bg_image = mHomeCardBGObj.AddComponent<UnityEngine.UI.Image>();
					bg_image.enabled = false;
					homeCard.homeCardBGHandle = tmphundle;
					return null;
				}))
				.Add(Zenlavan.CoroutineManager.Coroutine(() => { return homeCard.homeCardBGHandle.LoadAssetAsync<UnityEngine.Texture2D>(bgname); }, (at) =>
				{
					Zenlavan.AssetBundleAssetObject texAbObj = at as Zenlavan.AssetBundleAssetObject;
					if (texAbObj == null) { return new Zenlavan.CoroutineManager.Break(); }
					UnityEngine.Texture2D tex = texAbObj.Asset as UnityEngine.Texture2D;
					if (tex != null)
					{
						bg_image.sprite = UnityEngine.Sprite.Create(tex, new UnityEngine.Rect(0, 0, tex.width, tex.height), UnityEngine.Vector2.zero);
						m_HomeBGBaseImg.sprite = bg_image.sprite;
						// Both gallery images are enabled only here, so the card art and its
						// background appear together.
						m_HomeBGImg.enabled = true;
						m_HomeBGBaseImg.enabled = true;
						m_HomeBGBaseImg.GetComponent<UnityEngine.RectTransform>().sizeDelta = new UnityEngine.Vector2(tex.width, tex.height);
					}
					return null;
				}));
				return coroutine.GetEnumerator();;
			}
			return null;
		}

		/// <summary>
		/// Header news button handler; its dialog callback ignores every event, so closing this
		/// view does not change mStep.
		/// </summary>
		public void CallNewsWebview()
		{
			SoundPlayer.OK();
			Zenlavan.LocalizedTextMapper textMapper = Zenlavan.Singleton<LocalizeManager>.GetInstance().TextMapper;
			Zenlavan.DialogBase webview = CmnDialogUtil.CreateWebview((dlg, cbType, cbprm) =>
				{
					return null;
				}, MenuDefine.GetNewsURL(), textMapper.GetText("10.WebView_Title_News"));
			webview.StartDisplay();
		}

		/// <summary>
		/// The automatic news at NEWS_DISP; closing it advances the step machine through
		/// MoveNewsStep.
		/// </summary>
		public void CallInitNewsWebview()
		{
			Zenlavan.LocalizedTextMapper textMapper = Zenlavan.Singleton<LocalizeManager>.GetInstance().TextMapper;
			Zenlavan.DialogBase webview = CmnDialogUtil.CreateWebview(MoveNewsStep, MenuDefine.GetNewsURL(), textMapper.GetText("10.WebView_Title_News"));
			webview.StartDisplay();
		}

		/// <summary>
		/// Only the Closed callback moves on, to LOGIN_BONUS_CHECK; other callback types leave the
		/// step in NEWS_WAIT.
		/// </summary>
		private object MoveNewsStep(Zenlavan.DialogBase dlg, Zenlavan.DialogBase.CallbackType cbType, object[] cbParams)
		{
			if (cbType == Zenlavan.DialogBase.CallbackType.Closed)
			{
				mStep = HomeStep.LOGIN_BONUS_CHECK;
			}
			return null;
		}

		private void RemappingShaders()
		{

		}

		/// <summary>
		/// Hides the model and the home canvases, keeping the footer visible, then enters sub-scene
		/// T.
		/// </summary>
		public void OnChangeFooterMenu<T>() where T : Zenlavan.SceneBase
		{
			if (mChrObj != null)
			{
				mChrObj.SetActive(false);
			}
			SetHomeMenuDisp(false);

			EntrySubScene<T>();
		}

		/// <summary>
		/// Called when a sub-scene ends, and refreshes the badges first. Mission, Present, Friend
		/// and ArchiveCardList endings only restore input. Other endings, while Home is current,
		/// not closing and not in a shortcut move, rebuild the character or card if the player
		/// changed them, then hide home and rerun the news and bonus steps. For example, after the
		/// LoginBonus sub-scene, LOGIN_BONUS_CHECK finds the bonus flag already cleared and moves
		/// on to the event bonus.
		/// </summary>
		protected override void EndSubSceneNotify(Zenlavan.SceneBase endScene, Zenlavan.SceneBase.EndStatus endStatus, object resultParam)
		{
			Zenlavan.UIManager uiManage = Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance();
			UnityEngine.Transform contentRoot = uiManage.GetRootContent("UIRootMain");
			if (uiManage && contentRoot)
			{
				Batching();
				if (!checkThroughEndScene(endScene))
				{
					if ((Zenlavan.Singleton<Zenlavan.SceneManager>.GetInstance().CurrentScene == (Zenlavan.SceneBase)this) && !m_IsCloseScene && !m_HomeMenuFooter.IsShortCutMove)
					{
						if (mChrObj && m_CurrentChrID != Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.homeCharaId)
						{
							HomeChr homeChr = mChrObj.transform.parent.GetComponent<HomeChr>();
							// The HomeChr handle reference is cleared before the root is
							// destroyed, and the reload starts at once without being waited for.
							homeChr.homeChrHandle = null;
							UnityEngine.Object.Destroy(mChrObj.transform.parent.gameObject);
							mChrObj = null;
							Zenlavan.CoroutineExtensions.AsStart(Zenlavan.CoroutineManager.BeginSerializer()
								.Add(LoadCharacter())
								, "LoadCharacter");
						}
						else
						{
							InitHomeChrPos();
						}

						// A change in either the category or the ID rebuilds the card; the gallery
						// images stay hidden until the new load enables them.
						if ((m_CurrentCardCategory != Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.homeCardCategory) || (m_CurrentCardId != Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.homeCardId))
						{
							m_HomeBGImg.enabled = false;
							m_HomeBGBaseImg.enabled = false;

							if (mHomeCardRootObj)
							{
								mHomeCardRootObj.GetComponent<HomeCard>().homeCardHandle = null;
								mHomeCardRootObj.GetComponent<HomeCard>().homeCardBGHandle = null;
								UnityEngine.GameObject.Destroy(mHomeCardRootObj);
							}
							mHomeCardRootObj = null;
							Zenlavan.CoroutineExtensions.AsStart(Zenlavan.CoroutineManager.BeginSerializer()
								.Add(LoadCard())
								, "LoadCard");

						}
						m_HomeMenuFooter.OpenFooterAnimator();
						SetInteractableHomeAll(true);

						if (mChrObj != null)
						{
							mChrObj.SetActive(false);
						}
						SetDisp(false);
						// News that has already been shown is skipped on the rerun.
						if (IsNewsDisp)
						{
							mStep = HomeStep.LOGIN_BONUS_CHECK;
						}
						else
						{
							mStep = HomeStep.NEWS_DISP;
						}

						Zenlavan.CoroutineManager.Serializer coroutine = Zenlavan.SingletonGO<HomeBannerManager>.Instance.ReloadApi(null, true);
						Zenlavan.CoroutineExtensions.AsStart(coroutine, "HomeBannerManager : ReloadApi");
					}
				}
				else
				{
					SetInteractableHomeAll(true);
				}
				// The shortcut-move flag is reset after every ending handled here, whichever
				// branch ran.
				m_HomeMenuFooter.IsShortCutMove = false;
			}
		}

		/// <summary>
		/// The footer quest and gasha badges follow BatchManager. The main menu badges for
		/// presents, missions and friend requests play Display with the count when it is above
		/// zero, and Hide otherwise; each trigger is reset before it is set.
		/// </summary>
		public void Batching()
		{
			if (m_HomeMenuFooter)
			{
				m_HomeMenuFooter.SetBatch(HomeFooterMenu.BUTTON_TYPE.QUEST, Zenlavan.SingletonGO<BatchManager>.Instance.IsBatchQuest);
				m_HomeMenuFooter.SetBatch(HomeFooterMenu.BUTTON_TYPE.GASHA, Zenlavan.SingletonGO<BatchManager>.Instance.IsBatchGasha);
			}
			if (m_HomeMainMenu)
			{
                if (Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.presentNum > 0)
                {
                    m_HomeMainMenu.m_PresentBatchAnimator.ResetTrigger("Display");
                    m_HomeMainMenu.m_PresentBatchAnimator.SetTrigger("Display");
                    m_HomeMainMenu.m_PresentBatchNum.text = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.presentNum.ToString();
                    // The text is capped at 99: 120 presents show "99+", while 5 show "5".
                    if (Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.presentNum > 99)
                    {
                        m_HomeMainMenu.m_PresentBatchNum.text = "99+";
                    }
                }
                else
                {
                    m_HomeMainMenu.m_PresentBatchAnimator.ResetTrigger("Hide");
                    m_HomeMainMenu.m_PresentBatchAnimator.SetTrigger("Hide");
                }

                if (Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.clearStateMissionNum > 0)
                {
                    m_HomeMainMenu.m_MissionBatchAnimator.ResetTrigger("Display");
                    m_HomeMainMenu.m_MissionBatchAnimator.SetTrigger("Display");
                    m_HomeMainMenu.m_MissionBatchNum.text = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.clearStateMissionNum.ToString();
                }
                else
                {
                    m_HomeMainMenu.m_MissionBatchAnimator.ResetTrigger("Hide");
                    m_HomeMainMenu.m_MissionBatchAnimator.SetTrigger("Hide");
                }

                if (Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.friendRequestNum > 0)
                {
                    m_HomeMainMenu.m_FriendBatchAnimator.ResetTrigger("Display");
                    m_HomeMainMenu.m_FriendBatchAnimator.SetTrigger("Display");
                    m_HomeMainMenu.m_FriendBatchNum.text = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.friendRequestNum.ToString();
                }
                else
                {
                    m_HomeMainMenu.m_FriendBatchAnimator.ResetTrigger("Hide");
                    m_HomeMainMenu.m_FriendBatchAnimator.SetTrigger("Hide");
                }
			}
		}

		/// <summary>
		/// Consumes the login bonus flag so that the next pass moves on, starts the bonus fetch and
		/// waits in LOGIN_BONUS_UPDATE. It also marks player data for the refresh at
		/// AFTER_USER_DATA_UPDATE. With no pending bonus, it goes straight to the event bonus
		/// check.
		/// </summary>
		public void LoginBonusCheck()
		{
			if (Zenlavan.SingletonGO<UserDataManager>.Instance.IsLoginBonus)
			{
				Zenlavan.SingletonGO<UserDataManager>.Instance.IsLoginBonus = false;
				GetLoginBonusData();
				mStep = HomeStep.LOGIN_BONUS_UPDATE;
				isRequiredUpdateUserData = true;

				LocalSystem<NowLoading>.Instance.EndLoading();
			}
			else
			{
				mStep = HomeStep.EVENT_LOGIN_BONUS_CHECK;

				LocalSystem<NowLoading>.Instance.EndLoading();
			}
		}

		public void LoginBonusUpdate()
		{

		}

		/// <summary>
		/// Same pattern for the event bonus; without one, the home screen is shown and the helper
		/// history check follows.
		/// </summary>
		public void EventLoginBonusCheck()
		{
			if (Zenlavan.SingletonGO<UserDataManager>.Instance.IsEventLoginBonus)
			{
				Zenlavan.SingletonGO<UserDataManager>.Instance.IsEventLoginBonus = false;
				GetEventLoginBonusData();
				mStep = HomeStep.EVENT_LOGIN_BONUS_UPDATE;
				isRequiredUpdateUserData = true;

				LocalSystem<NowLoading>.Instance.EndLoading();
			}
			else
			{
				mStep = HomeStep.USED_HELPER_CHECK;
				SetDisp(true);

				LocalSystem<NowLoading>.Instance.EndLoading();
			}
		}

		public void EventLoginBonusUpdate()
		{

		}

		/// <summary>
		/// GetLoginBonusData passes type 0 and falls back to EVENT_LOGIN_BONUS_CHECK; the event
		/// variant passes 1 and falls back to USED_HELPER_CHECK. Each enters its own sub-scene with
		/// the fetched info.
		/// </summary>
		private void GetLoginBonusData()
		{
			StartCoroutine(GetLoginBonusDataCo(() =>
			{
				EntrySubScene<LoginBonus>(mLoginBonusInfo);
			}, 0, HomeStep.EVENT_LOGIN_BONUS_CHECK));
		}

		private void GetEventLoginBonusData()
		{
			StartCoroutine(GetLoginBonusDataCo(() =>
			{
				EntrySubScene<EventLoginBonus>(mLoginBonusInfo);
			}, 1, HomeStep.USED_HELPER_CHECK));
		}

		private App.WebAPI.LoginBonusInfo mLoginBonusInfo = null;

		/// <summary>
		/// Clears the previous result and runs the API call to the end, passing its yields through.
		/// With no data it moves to the fallback step, showing home again when that step is the
		/// helper check. Otherwise cbEnd enters the bonus sub-scene, and mStep stays at
		/// LOGIN_BONUS_UPDATE or EVENT_LOGIN_BONUS_UPDATE until EndSubSceneNotify restarts the
		/// checks.
		/// </summary>
		private System.Collections.IEnumerator GetLoginBonusDataCo(System.Action cbEnd, int type, HomeStep next)
		{
			mLoginBonusInfo = null;
			App.WebAPI.API_GetLoginBonus api = new App.WebAPI.API_GetLoginBonus(type,
				ApiGetLoginBonusCBComplete,
				ApiGetLoginBonusCBError);
			Zenlavan.EnhancedEnumerator coroutine = api.CallCoroutine(false);
			while (coroutine.MoveNext())
			{
				yield return coroutine.Current;
			}
			if (mLoginBonusInfo == null)
			{
				mStep = next;
				if (next == HomeStep.USED_HELPER_CHECK) {
					this.SetDisp(true);
				}
				yield break;
			}
			if (cbEnd != null)
			{
				cbEnd();
			}
		}

		void ApiGetLoginBonusCBComplete(string result_info, int result_code, App.WebAPI.API_GetLoginBonus.ResultData result)
		{
			// The local present count raised below reaches the badge on the next Batching call.
			mLoginBonusInfo = result.dataList;
			//プレゼント箱のステータスに+1
			Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData.presentNum++;
		}

		/// <summary>
		/// The error handler adds no recovery; mLoginBonusInfo stays null, so GetLoginBonusDataCo
		/// takes its fallback step.
		/// </summary>
		Zenlavan.EnhancedEnumerator ApiGetLoginBonusCBError(string result_info, int result_code)
		{
			return null;
		}

		/// <summary>
		/// Fetches the helper history once per process; later passes go straight to the final
		/// refresh with input enabled.
		/// </summary>
		public void UsedHelperInfoCheck()
		{
			if (!IsSupportHistory)
			{
				GetUsedHelperData();
				mStep = HomeStep.USED_HELPER_UPDATE;
				IsSupportHistory = true;
			}
			else
			{
				mStep = HomeStep.AFTER_USER_DATA_UPDATE;
				SetInteractableHomeAll(true);
			}

			LocalSystem<NowLoading>.Instance.EndLoading();
		}

		public void UsedHelperInfoUpdate()
		{

		}

		private void GetUsedHelperData()
		{
			// When helpers were used, a one-button dialog receives helperCount, helperPoint and
			// the player's friendPoint as format arguments in that order, and the step advances
			// only when the dialog calls back. With zero helpers it advances at once.
			StartCoroutine(GetUsedHelperDataCo(() =>
			{
				if (mUsedHelperInfo != null && mUsedHelperInfo.helperCount > 0)
				{
					App.UserData.GetUserData userData = Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<App.UDPlayerData>().PlayerData;
					Zenlavan.LocalizedTextMapper textMapper = Zenlavan.Singleton<LocalizeManager>.GetInstance().TextMapper;
					string title = textMapper.GetText("1000.Home_Helper_History_Dialog_Title");
					string messageFormat = textMapper.GetText("1000.Home_Helper_History_Dialog_Msg");
					string message = string.Format(messageFormat, mUsedHelperInfo.helperCount, mUsedHelperInfo.helperPoint, userData.friendPoint);
					string okMsg = textMapper.GetText("1000.Home_Helper_History_Dialog_Close");

					var localDialog = LocalDialogCtrl.GetInstance(Zenlavan.SingletonGO<ShareBundleManager>.Instance.GetDataPrefab("UI_Canvas_Window_PopUP") as UnityEngine.GameObject);
					localDialog.OpenOneButton(title, message, okMsg);
					localDialog.setCloseButtonVisible(false);
					localDialog.SetCallback((dialogTarget, dialogType, dialogCbParams) =>
					{
						mStep = HomeStep.AFTER_USER_DATA_UPDATE;
						SetInteractableHomeAll(true);
						return null;
					});
					LocalSystem<NowLoading>.Instance.EndLoading();
					return;
				}

				mStep = HomeStep.AFTER_USER_DATA_UPDATE;
				SetInteractableHomeAll(true);
				LocalSystem<NowLoading>.Instance.EndLoading();
			}, 1, HomeStep.AFTER_USER_DATA_UPDATE));
		}

		/// <summary>
		/// Same shape as GetLoginBonusDataCo: on a null result it moves to the fallback step and
		/// re-enables input there.
		/// </summary>
		private System.Collections.IEnumerator GetUsedHelperDataCo(System.Action cbEnd, int type, HomeStep next)
		{
			mUsedHelperInfo = null;
			App.WebAPI.API_GetUsedHelperData api = new App.WebAPI.API_GetUsedHelperData(
				ApiGetUsedHelperCBComplete,
				ApiGetUsedHelperCBError);
			Zenlavan.EnhancedEnumerator coroutine = api.CallCoroutine(false);
			while (coroutine.MoveNext())
			{
				yield return coroutine.Current;
			}
			if (mUsedHelperInfo == null)
			{
				mStep = next;
				if (mStep == HomeStep.AFTER_USER_DATA_UPDATE)
				{
					SetInteractableHomeAll(true);
				}
				yield break;
			}
			if (cbEnd != null)
			{
				cbEnd();
			}
		}

		void ApiGetUsedHelperCBComplete(string result_info, int result_code, App.WebAPI.API_GetUsedHelperData.ResultData result)
		{
			mUsedHelperInfo = result.dataList;
		}

		Zenlavan.EnhancedEnumerator ApiGetUsedHelperCBError(string result_info, int result_code)
		{
			return null;
		}

		private App.WebAPI.UsedHelperInfo mUsedHelperInfo = null;

		/// <summary>
		/// Sets UPDATE first so this runs only once. If a bonus was received, player data is
		/// fetched again behind StartLoading_S, then the badges refresh and the flag is cleared.
		/// </summary>
		private void UpdateUserData()
		{
			mStep = HomeStep.UPDATE;
			if (isRequiredUpdateUserData)
			{
				LocalSystem<NowLoading>.Instance.StartLoading_S();

				Zenlavan.SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(1u);
				Zenlavan.CoroutineExtensions.AsStart(Zenlavan.CoroutineManager.BeginSerializer()
					.Add(Zenlavan.SingletonGO<UserDataManager>.Instance.GetDataSerializer(1u))
					.Add(() =>
					{
						Batching();
						isRequiredUpdateUserData = false;

						LocalSystem<NowLoading>.Instance.EndLoading_S();
						return null;
					}));
			}
		}

		/// <summary>
		/// The menu title helpers below forward to MenuTitle and do nothing when it is missing, in
		/// which case IsActiveMenuTitle reports false.
		/// </summary>
		public void SetMenuTitle(Zenlavan.SceneBase scene)
		{
			if (m_MenuTitle)
			{
				m_MenuTitle.SetMenuTitle(scene);
			}
		}

		public void DispOffMenuTitle()
		{
			if (m_MenuTitle)
			{
				m_MenuTitle.DispOffMenuTitle();
			}
		}

		public void DispOnMenuTitle()
		{
			if (m_MenuTitle)
			{
				m_MenuTitle.DispOnMenuTitle();
			}
		}

		public void SetBtnMenuTitle(bool flag)
		{
			if (m_MenuTitle)
			{
				m_MenuTitle.IsClickEnable = flag;
			}
		}

		public void SetMenuTitleButtonInteractable(bool flag)
		{
			if (m_MenuTitle)
			{
				m_MenuTitle.SetButtonInteractable(flag);
			}
		}

		public bool IsActiveMenuTitle()
		{
			if (m_MenuTitle)
			{
				return m_MenuTitle.IsActive();
			}
			return false;
		}

		/// <summary>
		/// True when the ended scene's exact type is one of these four; derived types do not match,
		/// because the types are compared with ==.
		/// </summary>
		private bool checkThroughEndScene(Zenlavan.SceneBase scene)
		{
			var Find = new System.Collections.Generic.List<System.Type>
			{
				typeof(App.Scene.Mission),
				typeof(App.Scene.Present),
				typeof(App.Scene.Friend),
				typeof(App.Scene.ArchiveCardList)
			};

			return !(Find.Find(type => type == scene.GetType()) == null);
		}

		/// <summary>
		/// The shortcut menu counts as open while its object is active.
		/// </summary>
		public bool IsMenuShortCutIn()
		{
			if (null == m_HomeShortCut)
			{
				return false;
			}
			return m_HomeShortCut.gameObject.activeSelf;
		}

		public void SetRaycast(bool flag)
		{
			if (null == m_HomeMenuFooter)
			{
				return;
			}
			m_HomeMenuFooter.SetRayCast(flag);
		}

		/// <summary>
		/// True only for a found row marked isDisable; unknown names count as enabled.
		/// </summary>
		public bool IsDisableMenu(string menuName)
		{
			MainMenuInfo info = GetMenuInfoData(menuName);
			if (info == null)
			{
				return false;
			}
			if (info.isDisable)
			{
				return true;
			}
			return false;
		}
	}
}
