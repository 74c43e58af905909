/*
 * Runs the shop scene. It loads the shop, purchase, history, birthday and minor-warning UI prefabs
 * in parallel and fills the purchase list from the shop-list API. A purchase runs from an item tap
 * through a birthday prompt, an age and spending-limit check, a Prepayment request, the store
 * purchase and finally a receipt request to the server. The scene registers itself with
 * InAppPurchaseManager on start and unregisters on destroy, receiving store callbacks through
 * IPaymentNotification and request and response hooks through the WebAPI interfaces.
 * _purchasePhase and _isStartPayment carry purchase state between those callbacks, and
 * _endPaymentProcess is the shared exit that resets them and passes the outcome to
 * PaymentEndCallback. The scene also shows a point history merged from two API calls and spends
 * paid points to raise the card capacity.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;
using Zenlavan.WebAPI.Response;
using System.Collections;
using System.Collections.Generic;
using App.WebAPI;
using App.UserData;

namespace App.Scene
{

	[SLua.DoNotToLua]
	public class		ShopMain :	Zenlavan.SceneBase,
									IPaymentNotification,
									Zenlavan.WebAPI.IAPIRequestNotification,
									Zenlavan.WebAPI.IAPIResponseNotification
	{
		#region Constant
		/// <summary>
		/// Pairs one payment-history record with the history API type it came from; SetHistoryItem
		/// uses the type to decide whether quantities are shown as gains or as negative uses.
		/// </summary>
		public class HistoryDataList
		{
			public API_GetPaymentHistoryList.ResultList historyDataList;

			/// <summary>
			/// Holds either ApiType.STONE (acquisitions) or ApiType.STONE_USE (spending), cast to
			/// int, as set by the two history completion callbacks.
			/// </summary>
			public int type;
		}


		/// <summary>
		/// Cap on paid points: a purchase is refused when paidPoint plus the product's
		/// item_quantity reaches this value or more, e.g. 950 + 60 = 1010 &gt;= 1000 blocks the
		/// purchase.
		/// </summary>
		private const	int		LimitPaid						=	1000;
		/// <summary>
		/// Card capacity at or above this value makes the expansion button show the limit message
		/// instead of offering an expansion.
		/// </summary>
		private const	int		CardExpansionMax				=	900;
		/// <summary>
		/// Paid points one card expansion needs; it is also the first value formatted into the
		/// expansion confirmation text.
		/// </summary>
		private const	int		CardExpansionNeedPayed			=	1;
		private const	int		CardExpansionNum				=	5;
		/// <summary>
		/// Purchase phases stored in _purchasePhase: ACCEPT once the list is ready, WAIT_MANAGER
		/// after the store purchase starts, WAIT_SEND_RECEIPT while the receipt request is out,
		/// DISP_DIALOG while a result dialog is up; _endPaymentProcess returns to ACCEPT.
		/// </summary>
		private	const	int PHASE_IDLE = 0;
		private	const	int PHASE_ACCEPT = 1;
		private	const	int PHASE_WAIT_MANAGER = 2;
		private	const	int PHASE_WAIT_SEND_RECEIPT = 3;
		private	const	int PHASE_DISP_DIALOG = 4;
		/// <summary>
		/// Upper bound, in seconds of accumulated frame time, that _waitManager waits for the
		/// purchase manager before reporting failure.
		/// </summary>
		private const	float TEST_MODE_TIME_LIMIT_SEC = 60f;
		/// <summary>
		/// Upper bound _CorrectLatestPrice waits for a running payment to finish before it gives up
		/// on price fetching.
		/// </summary>
		private const	float GET_PRICE_TIME_LIMIT_SEC = 60f;
		private const	float GET_PRODUCT_LIST_SEC = 900f;
		private const	float REFRESH_AFTER_SALE_END_SEC = 3f;
		
		#endregion Constant




		#region Fields
		bool m_IsInteractable = false;

		ListView		m_ListView;
		ListView		m_HistoryListView;

		UIPartsRoot		m_UIPartsRoot;

		RectTransform	m_ContentRoot;

		GameObject		m_ShopScrollGo;
		GameObject		m_ShopHistoryScrollGo;

		Text			m_ShopHistoryBuyNum;
		Text			m_ShopHistoryPresentNum;

		GameObject		m_ShopTopGo;
		GameObject		m_ShopBuyGo;
		GameObject		m_ShopHistoryGo;
		GameObject		m_ShopPopGo;
		GameObject		m_MinorPopGo;

		ShopMenu		m_ShopMenu;
		ShopPop			m_ShopPop;

		Home			m_HomeScene;
		Battle			m_BattleScene;

		GameObject		m_ShopItemOrg;
		GameObject		m_HistoryItemOrg;
		Animator			m_ShopTopAnimator;
		Animator			m_ShopBuyAnimator;
		Animator			m_ShopPopAnimator;

		Animator			m_ShopHistoryAnimator;

		GameObject	m_UIMenuTitleGo		= null;
		MenuTitle	m_MenuTitle			= null;
		GameObject m_BattleBackButton = null;
		GameObject	m_ShopMenuObj;

		Text		 m_PaymetStoneNum;


		/// <summary>
		/// Parts root of the birthday popup; its InputField children are collected once so the
		/// year, month and day fields can be looked up by name.
		/// </summary>
		UIPartsRoot			birthdayUI;
		InputField			m_inputYear;
		InputField			m_inputMonth;
		InputField			m_inputDay;

		Button			m_SpecifiedButton;

		Button			m_GoPaymentButton;
		Button			m_GoCardExpansionButton;



		/// <summary>
		/// While IsDispMinorDialog is true, list taps and most purchase-window buttons return
		/// early, so nothing else can open over the minor warning.
		/// </summary>
		MinorDialogCtrl mMinorDialogCtrl = null;
		bool			IsDispMinorDialog = false;

		/// <summary>
		/// Product chosen by the last list tap; the limit checks and StartPayment read it later
		/// from asynchronous callbacks, so it must be set before any of those run.
		/// </summary>
		ProductDetail	mCurrentPaymentData = null;
		/// <summary>
		/// Reset to null before each shop-list request; a null after the request is how callers
		/// detect that the request failed.
		/// </summary>
		API_GetShopList.ResultList mShopData = null;

		/// <summary>
		/// True when the scene was entered with a non-empty string EntryParam; such entries open
		/// the purchase window directly, hide the shop menu and leave the scene on back.
		/// </summary>
		bool IsFromOher = false;

		/// <summary>
		/// Tracks which window is open so OnBackButton can close the innermost one first.
		/// </summary>
		bool IsShopWindowOpen		= false;
		bool IsHistoryWindowOpen	= false;
		bool IsAgeWindowOpen		= false;

		#endregion Fields



		#region Member Variables
		

		/// <summary>
		/// Pending user-data refresh started by a list tap; DestroyScene ends it so its callback
		/// cannot run after the scene is gone.
		/// </summary>
		EnhancedEnumerator		mWaitUserDataLoad	= null;

		/// <summary>
		/// Set while PaymentSuccessProc refreshes user data and the list, so list taps are ignored
		/// until the new data is shown.
		/// </summary>
		bool			IsNotPayedBtn = false;

		/// <summary>
		/// Combined acquisition and usage history, cleared when the acquisition history arrives and
		/// appended to when the usage history arrives.
		/// </summary>
		List<HistoryDataList> mHistoryDataList = new List<HistoryDataList>();

		/// <summary>
		/// Platform used to choose the receipt endpoint in _callPayment; StartScene overrides it in
		/// the editor.
		/// </summary>
		RuntimePlatform	_platform			= Application.platform;
		/// <summary>
		/// Current purchase phase, one of the PHASE_ constants; PaymentInfo, _lastCancelInfoIn and
		/// LastDeferredInfo act only in certain phases.
		/// </summary>
		int				_purchasePhase;
		/// <summary>
		/// True from StartPayment until the purchase ends or is cancelled; PaymentInfo uses it to
		/// tell receipts from a purchase started here apart from receipts arriving without one.
		/// </summary>
		bool			_isStartPayment;
		/// <summary>
		/// Outcome handler invoked by _endPaymentProcess; AcceptPaymentProcess sets it to
		/// PaymentEndCallback.
		/// </summary>
		Action<bool, string, string, uint>	_startPaymentCallback;
		DialogBase		_purchaseDialog;
		DialogBase		_informationDialog;
		/// <summary>
		/// Receipts handed over by the purchase manager; _callPayment sends only the first entry.
		/// </summary>
		PaymentReceiptData[]	_receiptDatas;
		/// <summary>
		/// Product details keyed by product_id, rebuilt from each shop list, so _showSuccessDialog
		/// can look up the name and price of a finished purchase.
		/// </summary>
		Dictionary<string, ProductDetail>	_productDetailInfo	= new Dictionary<string, ProductDetail>();
		string			_transactionIds		= string.Empty;
		int				_debugPaymentFormat;
		#endregion Member Variables




		#region SceneBase implement

		/// <summary>
		/// Wires the scene into its host (Home or Battle), registers with the purchase manager,
		/// then starts a fade or loading screen and calls LoadUI when it completes.
		/// </summary>
		protected override void		StartScene()
		{
			IsNotPayedBtn = false;

			// In the editor the platform is treated as Android, so editor purchases take the
			// PaymentGoogle path in _callPayment.
			if(Application.isEditor)
			{
				_platform	= RuntimePlatform.Android;
			}


			// Either sub scene may be absent; when Home is missing the shop is treated as opened
			// from battle for back handling, UI loading and the first window shown.
			m_HomeScene = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>();
			m_BattleScene = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Battle>();
			if(m_HomeScene)
			{
				m_HomeScene.OutFooterMenu();
			}
			//スマセリのメソッド呼ぶ
			StartInAppPurchaseManager();

			m_ContentRoot	= SingletonGO<UIManager>.GetInstance().GetRootContent() as RectTransform;

			// Any non-empty string entry parameter marks the scene as opened from elsewhere; a
			// null or non-string parameter leaves IsFromOher false.
			var param = EntryParam as string;

			if(!string.IsNullOrEmpty(param))
			{
				IsFromOher = true;
			}
			if( m_HomeScene ) {
				m_HomeScene.SetBackBtnHandler( OnBackButton );
			}
			else if(m_BattleScene)
			{
				m_BattleScene.SetBackBtnHandler(OnBackButton);
			}
			// Home entries fade to black before loading, other entries show the loading screen;
			// both paths end in LoadUI.
			if(m_HomeScene)
			{
				CoroutineExtensions.AsStart( CoroutineManager.BeginSerializer()
				.Add( LocalSystem<FadeCtrl>.Instance.FadeToBlack(true), delegate(object obj) {
					LoadUI();
					return null;
				} )
				, "FadeOut" ) ;
			}
			else
			{
				CoroutineExtensions.AsStart( CoroutineManager.BeginSerializer()
				.Add( LocalSystem<NowLoading>.Instance.CoroutineStartLoding(), delegate(object obj) {

					LoadUI();
					return null;
				} )
				, "FadeOut" ) ;
			}
			
		}
		/// <summary>
		/// Loads every shop prefab in parallel and binds their texts and buttons; parallelCallback
		/// runs only after all loads finish, and a missing prefab returns Break for its branch.
		/// </summary>
		void LoadUI()
		{

			if(m_HomeScene)
			{
				m_HomeScene.SetMenuTitle(this);
			}

			UIManager			uiMng			=	SingletonGO<UIManager>.GetInstance();
			LocalizedTextMapper		locMap			=	LocalizeManager.GetInstance().TextMapper;
			CoroutineExtensions.AsStart(
				CoroutineManager.BeginParallelizer(parallelCallback)
					.Add(CoroutineManager.If( delegate {return !m_HomeScene;}, 
						CoroutineManager.Coroutine( ResourceLoader.LoadPrefab("UI/Menu/Common.assetbundle","UI_Canvas_Menu_Title_Window", m_ContentRoot.parent, true).AsEnumerator,
						delegate(object obj) {
						m_UIMenuTitleGo = obj as GameObject;
						// Returning Break stops this branch when the prefab failed to load, so
						// later lines never touch a null object.
						if(null == m_UIMenuTitleGo)	return new CoroutineManager.Break(null);
						m_MenuTitle = m_UIMenuTitleGo.AddComponent<MenuTitle>();
							m_MenuTitle.SetMenuTitle(this);
							m_MenuTitle.SetBattle();
						return null;
						} )
						), null
					)
					.Add(ResourceLoader.LoadPrefab("UI/Menu/Shop.assetbundle","UI_Parts_Purchase_List", null, false) ,delegate(object obj) {
							AssetBundleAssetObject asset = obj as AssetBundleAssetObject;
							if (asset!= null){
								m_ShopItemOrg = asset.Asset as GameObject;
							}
							return null;
					})
					.Add(ResourceLoader.LoadPrefab("UI/Menu/Shop.assetbundle","UI_Parts_History_List", null, false) ,delegate(object obj) {
							AssetBundleAssetObject asset = obj as AssetBundleAssetObject;
							if (asset!= null){
								m_HistoryItemOrg = asset.Asset as GameObject;
							}
							return null;
					})
					.Add(ResourceLoader.LoadPrefab("UI/Menu/Shop.assetbundle","UI_Canvas_Shop",m_ContentRoot.parent, true), 
					delegate(object go)
					{
						m_ShopTopGo = go as GameObject;
						if(null == m_ShopTopGo)	return new CoroutineManager.Break(null);
						m_ShopTopAnimator = m_ShopTopGo.transform.FindChild("UI_Layout_Shop").GetComponent<Animator>();

						m_ShopMenuObj = m_ShopTopGo.transform.FindChild("UI_Layout_Shop/Shop_Menu").gameObject;

						Text title = m_ShopTopGo.transform.FindChild("UI_Layout_Shop/Shop_Menu/Btn_Purchase/Pos/Text").GetComponent<Text>();
						title.text = locMap.GetText("1400.Shop_SellTitle");

						Text expansion = m_ShopTopGo.transform.FindChild("UI_Layout_Shop/Shop_Menu/Btn_Expansion/Pos/Text").GetComponent<Text>();
						expansion.text = locMap.GetText("1400.Shop_ExpansionTitle");

						m_GoPaymentButton     = m_ShopTopGo.transform.FindChild("UI_Layout_Shop/Shop_Menu/Btn_Purchase").GetComponent<Button>();
						m_GoCardExpansionButton = m_ShopTopGo.transform.FindChild("UI_Layout_Shop/Shop_Menu/Btn_Expansion").GetComponent<Button>();
						m_SpecifiedButton     = m_ShopTopGo.transform.FindChild("UI_Layout_Shop/Shop_Menu/UI_Btn_LawDisplay_01").GetComponent<Button>();

						// The top menu buttons are bound only for a normal entry from Home;
						// otherwise the whole menu is hidden, because the purchase window is
						// opened directly.
						if(this.m_HomeScene != null && IsFromOher == false)
						{
							uiMng.SetButtonEvent(UIManager.LibraryType.uGUI, m_GoPaymentButton.gameObject, onPayBuyButtonHandler);
							uiMng.SetButtonEvent(UIManager.LibraryType.uGUI, m_GoCardExpansionButton.gameObject, onExtensionButtonHandler);
							uiMng.SetButtonEvent(UIManager.LibraryType.uGUI, m_SpecifiedButton.gameObject, OnSpecifiedButtonClick);
						}else
						{
							m_ShopMenuObj.SetActive(false);
						}

						return null;
					}
					)
					.Add(ResourceLoader.LoadPrefab("UI/Menu/Shop.assetbundle","UI_Canvas_Shop_Purchase_PopUP2",m_ContentRoot.parent, true), 
					delegate(object go)
					{
						m_ShopBuyGo = go as GameObject;
						if(null == m_ShopBuyGo)	return new CoroutineManager.Break(null);

						m_ShopScrollGo		=	m_ShopBuyGo.transform.GetComponentInChildren<ScrollRect>().gameObject;
						m_UIPartsRoot =			uiMng.AddObject("ShopMenu", m_ShopBuyGo, typeof(UIPartsRoot))	;

						m_ShopBuyAnimator = m_ShopBuyGo.transform.FindChild("UI_Layout_Window").GetComponent<Animator>();

						// The close button of the purchase window only animates it closed for a
						// normal Home entry; every other entry closes by destroying the scene.
						if(this.m_HomeScene != null && IsFromOher == false)
						{
							uiMng.SetButtonEvent(UIManager.LibraryType.uGUI, m_ShopBuyGo.transform.FindChild("UI_Layout_Window/Content/Btn_Set/UI_Parts_Btn_Close_Child").gameObject, onTopBackButtonHandler);
						}else
						{
							uiMng.SetButtonEvent(UIManager.LibraryType.uGUI, m_ShopBuyGo.transform.FindChild("UI_Layout_Window/Content/Btn_Set/UI_Parts_Btn_Close_Child").gameObject, onBattleBackButtonHandler);
						}

						Text title = m_ShopBuyGo.transform.FindChild("UI_Layout_Window/Content/Title/Text").GetComponent<Text>();
						title.text = locMap.GetText("1400.Shop_Title");
						
						m_PaymetStoneNum = m_ShopBuyGo.transform.FindChild("UI_Layout_Window/Content/Btn_Set/Possession/Text_Possession_Num").GetComponent<Text>();
						// Shows the player's total paid points; SetPaidPoint refreshes this text
						// after purchases and expansions.
						m_PaymetStoneNum.text = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.GetPaidTotalPoint().ToString();
						uiMng.SetButtonEvent(UIManager.LibraryType.uGUI, m_ShopBuyGo.transform.FindChild("UI_Layout_Window/Content/Btn_Set/UI_Btn_LawDisplay_01").gameObject, onSpecifiedButtonHandler);
						uiMng.SetButtonEvent(UIManager.LibraryType.uGUI, m_ShopBuyGo.transform.FindChild("UI_Layout_Window/Content/Btn_Set/UI_Btn_LawDisplay_02").gameObject, onSettlementButtonHandler);
						uiMng.SetButtonEvent(UIManager.LibraryType.uGUI, m_ShopBuyGo.transform.FindChild("UI_Layout_Window/Content/Btn_Set/UI_Btn_History").gameObject, onHistoryButtonHandler);
						uiMng.SetButtonEvent(UIManager.LibraryType.uGUI, m_ShopBuyGo.transform.FindChild("UI_Layout_Window/Content/Btn_Set/UI_Btn_Inquiry").gameObject, onContactButtonHandler);
						return null;
					}
					)
					.Add(ResourceLoader.LoadPrefab("UI/Menu/Shop.assetbundle","UI_Canvas_Shop_History_PopUP",m_ContentRoot.parent, true), 
					delegate(object go)
					{
						m_ShopHistoryGo = go as GameObject;
						if(null == m_ShopHistoryGo)	return new CoroutineManager.Break(null);

						m_ShopHistoryScrollGo		=	m_ShopHistoryGo.transform.GetComponentInChildren<ScrollRectEx>().gameObject;

						m_ShopHistoryAnimator = m_ShopHistoryGo.transform.FindChild("UI_Layout_Window").GetComponent<Animator>();
						m_ShopHistoryBuyNum = m_ShopHistoryGo.transform.FindChild("UI_Layout_Window/Content/History/Ownership/Purchase/Text_Purchase_Num").GetComponent<Text>();
						m_ShopHistoryPresentNum = m_ShopHistoryGo.transform.FindChild("UI_Layout_Window/Content/History/Ownership/Present/Text_Present_Num").GetComponent<Text>();

						uiMng.SetButtonEvent(UIManager.LibraryType.uGUI, m_ShopHistoryGo.transform.FindChild("UI_Layout_Window/Content/History/Btn_Close/UI_Parts_Btn_Close_Child").gameObject, onHistoryCloseButtonHandler);
						return null;
					}
					)
					.Add(ResourceLoader.LoadPrefab("UI/Menu/Shop.assetbundle","UI_Canvas_Window_PopUP_Child",m_ContentRoot.parent, true), 
						delegate(object go)
						{
							m_ShopPopGo = go as GameObject;
							if(null == m_ShopPopGo)	return new CoroutineManager.Break(null);

							m_ShopPopAnimator = m_ShopPopGo.transform.FindChild("UI_Layout_Window").GetComponent<Animator>();
							// The one-button layout is chosen before the decision button is bound,
							// since that button lives under the Btn_One path.
							m_ShopPopAnimator.SetTrigger("Btn_One");
							Button set_button = m_ShopPopGo.transform.FindChild("UI_Layout_Window/Content/Btn_Set/Btn_One").GetComponentInChildren<Button>();
							uiMng.SetButtonEvent(UIManager.LibraryType.uGUI, set_button.gameObject, onCheckBirthdayDecisionButtonHandler);
							Text setTextObj = m_ShopPopGo.transform.FindChild("UI_Layout_Window/Content/Btn_Set/Btn_One").GetComponentInChildren<Text>();
							setTextObj.text = locMap.GetText("1400.Shop_Decision");


							
							Text titleTextObj = m_ShopPopGo.transform.FindChild("UI_Layout_Window/Content/Text").GetComponentInChildren<Text>();
							titleTextObj.text = locMap.GetText("1400.Shop_CheckBirthday");

							
							Text messageTextObj = m_ShopPopGo.transform.FindChild("UI_Layout_Window/Content/Point/Scroll View/Viewport/Content/Confirmation_Window").GetComponentInChildren<Text>();
							messageTextObj.text = locMap.GetText("1400.Shop_CheckBirthdayMessage");

							set_button = m_ShopPopGo.transform.FindChild("UI_Layout_Window/Content/UI_Parts_Btn_Close_Child").GetComponent<Button>();
							uiMng.SetButtonEvent(UIManager.LibraryType.uGUI, set_button.gameObject, onCheckBirthdayCloseButtonHandler);

							set_button = m_ShopPopGo.transform.FindChild("UI_Layout_Window/Content/Point/UI_Parts_Btn_Normal_Child").GetComponent<Button>();
							uiMng.SetButtonEvent(UIManager.LibraryType.uGUI, set_button.gameObject, onAgreePolicyButtonHandler);
							// Registers the popup as a parts root so its InputFields can be
							// collected and fetched by child name in the next lines.
							birthdayUI = uiMng.AddObject<UIPartsRoot>("UI_Canvas_Window_PopUP_Child", m_ShopPopGo);
							birthdayUI.CollectChildComponent<InputField>(false);


							m_inputYear = birthdayUI.GetChildComponent<InputField>("Window_Year");
							m_inputMonth = birthdayUI.GetChildComponent<InputField>("Window_Month");
							m_inputDay = birthdayUI.GetChildComponent<InputField>("Window_Day");

							
							return null;
						}
					)
				.Add(ResourceLoader.LoadPrefabFromResources("UI/Setting","UI_Canvas_Contract_PopUP",m_ContentRoot.parent, true), 
						delegate(object go)
						{
							// Kept as the template that CreateDialog uses for the minor warning;
							// it is not shown by itself.
							m_MinorPopGo = go as GameObject;
							if(null == m_MinorPopGo)	return new CoroutineManager.Break(null);
							return null;
						}
					)
				, "Shop Load")	;
		}
		//■ Private Functions
		object		OnBackButton( GameObject target, object[] cbParams )
		{
			// Closes the innermost open window first, in the order age popup, history, purchase
			// window, and returns true when the back press was handled here.
			if(IsAgeWindowOpen) {
				onCheckBirthdayCloseButtonHandler(null, null);
				return true;
			}
			if(IsHistoryWindowOpen) {
				onHistoryCloseButtonHandler(null, null);
				return true;
			}
			if(IsShopWindowOpen) {
				// Returning null leaves the back press to the host scene while the shop was opened
				// from elsewhere.
				if(IsFromOher) {
					return null;
				}
				if(m_HomeScene)
				{
					onTopBackButtonHandler(null,null);
				}else
				{
					onBattleBackButtonHandler(null,null);
				}
				
				return true;

			}
			return null;
		}
		/// <summary>
		/// Runs after every parallel load has finished, so all windows exist; battle and external
		/// entries open the purchase window at once, a normal Home entry re-enables Home and fades
		/// in.
		/// </summary>
		private object		parallelCallback()
		{
			if(!m_HomeScene)
			{
				LocalSystem<NowLoading>.Instance.EndLoading();
				onPayBuyButtonHandler(null,null);
			}else if(IsFromOher == true)
			{
				LocalSystem<FadeCtrl>.Instance.FadeIn();
				onPayBuyButtonHandler(null,null);
			}else{
				m_HomeScene.SetInteractableHomeAll(true);
				LocalSystem<FadeCtrl>.Instance.FadeIn();
			}
			// The history window's purchased and gifted counters are filled here, so they are
			// correct before history is first opened.
			m_ShopHistoryBuyNum.text = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.paidPoint.ToString() ;
			m_ShopHistoryPresentNum.text = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.freePoint.ToString() ;


			return null;
		}

		protected override void		UpdateScene()
		{
		}


		/// <summary>
		/// Ends any pending user-data wait, releases back-button handlers, destroys every loaded
		/// window and unregisters from the purchase manager.
		/// </summary>
		protected override void		DestroyScene()
		{

			// Ending the wait first keeps its completion callback from touching windows destroyed
			// below.
			if(mWaitUserDataLoad != null)
			{
				mWaitUserDataLoad.End();
				mWaitUserDataLoad = null;
			}

			if(m_HomeScene)
			{
				m_HomeScene.ClearBackBtnCB();
			}
			if(m_BattleScene)
			{
				m_BattleScene.ClearBackBtnCB();
			}

			if(m_HomeScene)
			{
				m_HomeScene.DispOffMenuTitle();
			}

			if(m_UIMenuTitleGo)
			{
				GameObject.Destroy(m_UIMenuTitleGo);
				m_UIMenuTitleGo	=	null;
			}

			if(null != m_ShopTopGo)
			{
				GameObject.Destroy(m_ShopTopGo);
				m_ShopTopGo	=	null;
			}

			if(null != m_ShopBuyGo)
			{
				GameObject.Destroy(m_ShopBuyGo);
				m_ShopBuyGo	=	null;
			}

			if(null != m_ShopHistoryGo)
			{
				GameObject.Destroy(m_ShopHistoryGo);
				m_ShopHistoryGo	=	null;
			}

			if(null != m_ShopPopGo)
			{
				GameObject.Destroy(m_ShopPopGo);
				m_ShopPopGo	=	null;
			}

			if(null != m_MinorPopGo)
			{
				GameObject.Destroy(m_MinorPopGo);
				m_MinorPopGo	=	null;
			}


			// Unregistering after teardown stops store callbacks from reaching a destroyed scene.
			StopInAppPurchaseManager();
		}

		//フェードにしてシーンを破棄
		public override bool		RequestCurrentDestroy()
		{
			// Fades out, then destroys this component; it always returns true, and the actual
			// teardown happens later in DestroyScene.
			CoroutineExtensions.AsStart(
			CoroutineManager.BeginSerializer()
			.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true), null)
			.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false),(object dummy)=>{
				GameObject.Destroy(this);
				return null;
			}), "DestroyScene : shop") ;

			return true;
		}
		/// <summary>
		/// Shows the small loading indicator and starts the initial list build; SetupListView ends
		/// the indicator on every path.
		/// </summary>
		void		CreateListView()
		{
			LocalSystem<NowLoading>.Instance.StartLoading_S();
			StartCoroutine(SetupListView(()=>
			{
				
			}));
		}
		
		//リストを作成 初期化の時だけ呼ぶこと
		private IEnumerator	SetupListView( System.Action cbEnd)
		{


			// Cleared so that a failed request, which never calls the completion callback, leaves
			// it null for the check below.
			mShopData = null;

			if(m_ListView)
			{
				m_ListView.RemoveItemDataAll();
				m_ListView.RemoveItemAll();
			}

			API_GetShopList	api	=	new API_GetShopList( ApiShopListCBComplete, ApiShopListCBError);
			EnhancedEnumerator fncGetData	=	api.CallCoroutine();
			while(fncGetData.MoveNext())
			{
				yield return fncGetData.Current;
			}

			// With no shop data the scene cannot sell anything, so it closes itself.
			if(	mShopData == null ) {
				LocalSystem<NowLoading>.Instance.EndLoading_S();
				RequestCurrentDestroy();
				yield break;
			}

			//先に課金マネージャに商品情報を入れるようにする
            CreateProductDetailDic(mShopData.data);

			// The list is built only after the product dictionary exists, then
			// AcceptPaymentProcess moves the phase out of IDLE so store callbacks are processed.
			SetupPaymentList();
			AcceptPaymentProcess ();
			if( null != cbEnd ) {
				cbEnd();
			}
			LocalSystem<NowLoading>.Instance.EndLoading_S();

		}

		//課金での更新の時に呼ぶこと
		private IEnumerator ReloadListView()
		{

			// Used after a purchase: it only fetches the shop list, leaving dictionary and list
			// rebuilding to PaymentSuccessProc, which checks mShopData afterwards.
			mShopData = null;
			
			if(m_ListView)
			{
				m_ListView.RemoveItemDataAll();
				m_ListView.RemoveItemAll();
			}
			
			API_GetShopList	api	=	new API_GetShopList( ApiShopListCBComplete, ApiShopListCBError);
			EnhancedEnumerator fncGetData	=	api.CallCoroutine();
			while(fncGetData.MoveNext())
			{
				yield return fncGetData.Current;
			}
		}

		/// <summary>
		/// Stores the result for SetupListView or PaymentSuccessProc; the result is read after the
		/// request coroutine finishes.
		/// </summary>
		void ApiShopListCBComplete(string result_info, int result_code, API_GetShopList.ResultList result)
		{
			mShopData = result;
		}

		/// <summary>
		/// Only ends the loading indicator; mShopData stays null, which makes the caller close the
		/// scene.
		/// </summary>
		EnhancedEnumerator ApiShopListCBError(string result_info, int result_code)
		{
			LocalSystem<NowLoading>.Instance.EndLoading_S();
			return null;
		}

		/// <summary>
		/// Creates the list view once, then adds one row per product and registers the callbacks
		/// that fill and wire each row.
		/// </summary>
		void SetupPaymentList()
		{

			ProductData[]	dataList	=	mShopData.data;
			if(m_ListView == null)
			{
				m_ListView	=	FreeUtil.InitListView<ListView>(ListViewBase.Direction.Vertical, m_ShopScrollGo.GetComponent<RectTransform>(),
				                                               "ShopListView", m_ShopItemOrg, typeof(ListItem), 1, 15);
			}
			foreach(ProductData data in dataList)
			{
				// Each product contributes only its first detail, keyed by product_id, matching
				// what CreateProductDetailDic stores.
				ListItemData	itemData	=	m_ListView.AddItemData<ListItemData>(data.detail[0].product_id, m_ShopItemOrg);
				itemData.ItemData			=	data.detail[0];
			}

			m_ListView.SetItemDataChangedCallback( delegate(GameObject target, object[] cbParams)
			                                      {
				// A null data parameter means the row has nothing bound yet, so it is left
				// untouched.
				if(cbParams[1] == null)	return null;

				ListItem	item	=	cbParams[0] as ListItem;
				UIButtonCtrl	button_ctrl	=	item.gameObject.GetComponent<UIButtonCtrl>();
				if(button_ctrl != null)
				{
					button_ctrl.Reset();
				}
				
				ProductDetail forData	=	(item.ItemData as ListItemData).ItemData as ProductDetail;
				SetPaymentItem(forData,item.gameObject);
				
				return null;
			} );

		
			// Runs once per created row: adds a UIButtonCtrl tied to the shop scroll view and
			// binds the tap that starts the purchase flow.
			m_ListView.SetInitializeItemCallback(delegate(GameObject target, object[] cbParams){
				ListItemBase item = cbParams[0] as ListItemBase;
				
				GameObject set_button = item.GetComponentInChildren<Button>().gameObject;
				UIButtonCtrl	button_ctrl	=	set_button.AddComponent<UIButtonCtrl>();
				button_ctrl.mScrollRectEx	=	m_ShopScrollGo.GetComponent<ScrollRectEx>();
				button_ctrl.onClick.AddListener(delegate
				{
					//ダイアログ操作禁止状態の場合は何もしない
					if (IsDispMinorDialog)
					{ return; }

					// Taps are ignored while PaymentSuccessProc is refreshing, so a purchase
					// cannot start on stale point totals.
					if(IsNotPayedBtn)
					{return;}

					ListItemBase selected = item.gameObject.GetComponent<ListItemBase>();
					ProductDetail	forData	=	(selected.ItemData as ListItemData).ItemData as ProductDetail;
					
					//発注と支払いId準備
					string product_code = forData.product_id;
					
					LocalizedTextMapper		locMap			=	LocalizeManager.GetInstance().TextMapper;
					string txtfmt = Utility.GetText(1400, "Shop_Confirmation");
					string contents = string.Format(txtfmt, forData.name);
					SoundPlayer.OK();

					// Saved so the minor dialog, the limit check and StartPayment all act on this
					// product even though they run later in callbacks.
					mCurrentPaymentData = forData;


					//生年月日未設定はショップに来た時にしか来ない
					if (string.IsNullOrEmpty(SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave>().gameUserBirthdayYear))
					{
						// With no birthday saved the purchase waits for the age popup;
						// WaitBirthdaySave continues the same flow once a birthday is stored.
						this.OpenAgeDialog();
					}else
					{
						// Runs after user data has been refreshed, so GetAge and the limit checks
						// use the latest server date and payment totals.
						Action cb = delegate() {
							LocalSystem<NowLoading>.Instance.EndLoading_S();
							
							//未成年チェック
							if(CheckMinor()) {
								
								UIManager uiMng = SingletonGO<UIManager>.GetInstance();
								Transform uiRoot = uiMng.GetRootContent( "UIRootMain" );


								//アラート表示
								IsDispMinorDialog = true;
								// The dialog is created only if both the UI manager and the root
								// exist; otherwise nothing opens, yet IsDispMinorDialog stays
								// true.
								if( uiMng && uiRoot )
								{
									mMinorDialogCtrl = uiMng.CreateDialog<MinorDialogCtrl>(m_MinorPopGo,
									                                             uiRoot.parent,
									                                             0.15f,
									                                             delegate(DialogBase dlg, DialogBase.CallbackType cbType, object[] param) {
										
										// The minor dialog reports 0 to leave for parental
										// consent, 1 to continue the purchase and -1 to cancel;
										// both 0 and -1 close the shop window.
										if(param != null && (int)param[0] == 0) //親の許可を得る
										{
											IsDispMinorDialog = false;
											SoundPlayer.OK();
											if(m_BattleScene == null && IsFromOher == false) {
												onTopBackButtonHandler(null,null);
											}else
											{
												onBattleBackButtonHandler(null,null);
											}
											return null;
										}

										if ( param != null && (int)param[0] == 1 ) //自分で決済開始
										{
											IsDispMinorDialog = false;
											SoundPlayer.OK();

											//購入.
											if (this.CheckPaymentLimit())
											{

												string emessage = string.Empty;


												// The message separates the two refusals: the
												// paid-point cap from LimitPaid, or otherwise the
												// age-based spending limit.
												if (SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.paidPoint + mCurrentPaymentData.item_quantity >= ShopMain.LimitPaid)
												{
													emessage = locMap.GetText("1400.Shop_PayNumLimitMessage");
												}
												else
												{
													emessage = locMap.GetText("1400.Shop_PayLimitMessage");
												}										
												SingletonGO<CommonWindow>.Instance.SetUp(null, emessage, locMap.GetText("1400.Shop_Close"), delegate() {
													SoundPlayer.OK();
												}, true, false, true);
											}else
											{
												LocalSystem<NowLoading>.Instance.StartLoading_S();

												// Loading stays visible while Prepayment and the
												// store purchase run; the result dialogs end it.
												StartPayment(mCurrentPaymentData.product_id,string.Empty);
											}
											return null;
										}

										if ( param != null && (int)param[0] == -1 ) //キャンセル
										{
											IsDispMinorDialog = false;
											SoundPlayer.OK();

											if(m_BattleScene == null && IsFromOher == false) {
												onTopBackButtonHandler(null,null);
											}else
											{
												onBattleBackButtonHandler(null,null);
											}	
										}
										return null;
									},
									null
									);
									uiMng.OpenDialog(mMinorDialogCtrl);
								}
								return;
							}
							

							// Adults at or above the first age threshold skip the warning but
							// still hit the paid-point cap check inside CheckPaymentLimit.
							if (this.CheckPaymentLimit())
							{
								
								string emessage = string.Empty;
								

								if (SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.paidPoint + mCurrentPaymentData.item_quantity >= ShopMain.LimitPaid)
								{
									emessage = locMap.GetText("1400.Shop_PayNumLimitMessage");
								}
								else
								{
									emessage = locMap.GetText("1400.Shop_PayLimitMessage");
								}										
								SingletonGO<CommonWindow>.Instance.SetUp(null, emessage, locMap.GetText("1400.Shop_Close"), delegate() {
									SoundPlayer.OK();
								}, true, false, true);
							}else
							{
								LocalSystem<NowLoading>.Instance.StartLoading_S();
								StartPayment(mCurrentPaymentData.product_id,string.Empty);
							}
						};



						// User data is marked for refresh and reloaded before the callback runs;
						// the enumerator is kept so DestroyScene can stop it.
						LocalSystem<NowLoading>.Instance.StartLoading_S();

						mWaitUserDataLoad = WaitUserDataLoad(cb).AsEnhanced();
						mWaitUserDataLoad.AsStart();
						
					}


					
				});	
				return null;
			});




			
			//リストの設置//でないと、リストが後ろにかくれてしまふ//リストの設置//でないと、リストが後ろにかくれてしまふ
			SingletonGO<CoroutineManager>.GetInstance().StartCO(null, FreeUtil.WaitOneTime(()=>
			                                                                             {
				m_ListView.RepositionItem();
				m_ListView.ScrollPosition = new Vector2(0f, 1f);
				return;
			}));

		}


		/// <summary>
		/// Opens the birthday popup and marks it for back handling; the popup's close and decision
		/// handlers clear the flag.
		/// </summary>
		void OpenAgeDialog() {
			IsAgeWindowOpen	= true;
			m_ShopPopAnimator.SetTrigger("Open");
		}

		/// <summary>
		/// Returns true when the purchase of mCurrentPaymentData must be refused, based on the
		/// paid-point cap and on age thresholds and spending limits read as integers from localized
		/// text; those texts must parse as int.
		/// </summary>
		public bool CheckPaymentLimit()
		{
			LocalizedTextMapper		locMap			=	LocalizeManager.GetInstance().TextMapper;
			
			// The paid-point cap applies at every age and is checked first.
			if(SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.paidPoint + mCurrentPaymentData.item_quantity >= ShopMain.LimitPaid)
			{
				return true;
			}	

			// At or above Shop_PayLimitAge_1 there is no spending limit.
			if (this.GetAge() >= int.Parse(locMap.GetText("1400.Shop_PayLimitAge_1")))
			{
				return false;
			}else if(this.GetAge() >= int.Parse(locMap.GetText("1400.Shop_PayLimitAge_2")) && this.GetAge() < int.Parse(locMap.GetText("1400.Shop_PayLimitAge_1")))
			{
				// Between the two ages the period spending plus this price must not exceed
				// Shop_PayLimitNum_1; e.g. 4000 spent plus a 1200 price is 5200, refused when that
				// limit is 5000.
				if(SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.periodPaymentPrice + mCurrentPaymentData.price > int.Parse(locMap.GetText("1400.Shop_PayLimitNum_1")))
				{
					return true;
				}
			}
			else
			{
				// Below Shop_PayLimitAge_2 the same sum is compared against Shop_PayLimitNum_2.
				if (SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.periodPaymentPrice + mCurrentPaymentData.price > int.Parse(locMap.GetText("1400.Shop_PayLimitNum_2")))
				{
					return true;
				}
			}
			return false;
		}
		
		//支払い項目を作成する//支払い項目を作成する
		public void SetPaymentItem(ProductDetail paymentData, GameObject obj)
		{
			// Fills a list row with name, description and price, the price prefixed by a currency
			// symbol.
			Text title = obj.transform.FindChild("Text01/Text_Product").GetComponent<Text>();
			title.text = paymentData.name;
			
			Text introduction = obj.transform.FindChild("Text01/Text_Introduction").GetComponent<Text>();
			introduction.text = paymentData.comment;
			
			Text price = obj.transform.FindChild("Text02/Text_Price_Num").GetComponent<Text>();
			price.text = "￥" + paymentData.price;
		}

		//情報の再取得を行う//情報の再取得を行う
		public void ResetList()
		{
			CloseInfoPop();

			m_ShopMenu.ResetupList();
		}
		
		//情報ポップの終了//情報ポップの終了
		public void CloseInfoPop()
		{
			m_ShopPop.MenuOut(null,null);

		}
		
		/// <summary>
		/// Does nothing until the purchase window has loaded; otherwise it enables or disables
		/// every Button under that window.
		/// </summary>
		public void SetInteractable( bool b )
		{
			if( m_UIPartsRoot == null )	return;

			m_IsInteractable	=	b;

			(m_UIPartsRoot).ApplyComponentAction<Button>(delegate(Behaviour comp) {
				(comp as Button).interactable	=	b;
			});

		}

		/// <summary>
		/// Refreshes user data and the shop list after a successful purchase, then re-enables the
		/// window and updates the point counters.
		/// </summary>
		private void PaymentSuccessProc()
		{
			LocalSystem<NowLoading>.Instance.StartLoading_S();

			// Blocks list taps until the refresh below completes; the last step clears it.
			IsNotPayedBtn = true;
			//ユーザデータを取り直してくる
			SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(1u);

			// Steps run in order: wait for user data, reload the shop list, rebuild dictionary and
			// list, then restore the UI.
			CoroutineExtensions.AsStart(
			CoroutineManager.BeginSerializer()
			.Add( CoroutineManager.Coroutine( delegate{ return SingletonGO<UserDataManager>.Instance.GetDataSerializer(1u); }, null), null) //userdataを待つ
			.Add( ReloadListView().AsEnhanced(), delegate(object dummy) {

					// A failed reload closes the scene and breaks the chain, so the final step
					// does not run.
					if(	mShopData == null ) {
						LocalSystem<NowLoading>.Instance.EndLoading_S();
						RequestCurrentDestroy();
						return new CoroutineManager.Break(null);
					}

					CreateProductDetailDic(mShopData.data);
					SetupPaymentList();
					return null;
				})
			.Add( CoroutineManager.Function(delegate {
				// Re-enables the buttons disabled earlier and shows the new paid totals from the
				// refreshed user data.
				this.SetInteractable(true);
				LocalSystem<NowLoading>.Instance.EndLoading_S();
				this.SetPaidPoint();
				IsNotPayedBtn = false;
				return null;
			}), null)
			, "PaymentSuccessProc" ) ;
		}
		#endregion SceneBase implement

#region Event Function
		/*
		 * 押下検知用
		 * */
		object onPayBuyButtonHandler( GameObject target, object[] cbParams )
		{

			// Opens the purchase window and builds its list from a fresh shop-list request;
			// parallelCallback also calls it directly for battle and external entries.
			SoundPlayer.OK();

			IsShopWindowOpen = true;

			m_ShopBuyAnimator.SetTrigger("Open");
			CreateListView();

			return null;
		}
		object OnSpecifiedButtonClick( GameObject target, object[] cbParams )
		{
			SoundPlayer.OK();
			// The two menu buttons stay disabled while the web view is shown; its close callback
			// turns them back on.
			m_GoPaymentButton.interactable = false;
			m_GoCardExpansionButton.interactable = false;
			LocalizedTextMapper locMap = LocalizeManager.GetInstance().TextMapper;

			DialogBase dlg = CmnDialogUtil.CreateWebview(delegate(DialogBase dialog, DialogBase.CallbackType cbType, object[] cbprm) {
				m_GoPaymentButton.interactable = true;
				m_GoCardExpansionButton.interactable = true;
				return null;
			} , MenuDefine.GetSpecifiedLawURL(), locMap.GetText("10.WebView_Title_SpecifiedLaw")
			);
			dlg.StartDisplay();
			return null;
		}

		/// <summary>
		/// Offers a card-capacity expansion paid with CardExpansionNeedPayed paid points, or the
		/// limit message when capacity is at CardExpansionMax.
		/// </summary>
		object onExtensionButtonHandler( GameObject target, object[] cbParams )
		{
			SoundPlayer.OK();

			UserData.GetUserData udata = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData;
			LocalizedTextMapper locMap = LocalizeManager.GetInstance().TextMapper;
			string tmp = locMap.GetText("1400.Shop_ExpansionMessage");

			//最大数
			if(udata.maxCard >= CardExpansionMax)
			{
				SingletonGO<CommonWindow>.Instance.SetUp(null, locMap.GetText("1400.Shop_Limit"), locMap.GetText("1400.Shop_Close"), delegate() {
					SoundPlayer.OK();
					SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);
				}, true, false, true);
			}else
			{
				// The confirmation text is formatted with the cost, the current paid total and the
				// current capacity.
				SingletonGO<CommonWindow>.Instance.SetUp(null, string.Format(tmp, CardExpansionNeedPayed, udata.GetPaidTotalPoint(),udata.maxCard), locMap.GetText("1400.Shop_Cancel"), locMap.GetText("1400.Shop_ExpansionDecision"), delegate() {
					SoundPlayer.OK();
					SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);
				}, delegate() {
					SoundPlayer.OK();
					// With too few paid points, a follow-up prompt opens after this window closes
					// and, on yes, opens the purchase window.
					if(udata.GetPaidTotalPoint() < CardExpansionNeedPayed)
					{
						SingletonGO<CommonWindow>.Instance.SetCloseCallBack(delegate() {
							SingletonGO<CommonWindow>.Instance.SetUp(null, locMap.GetText("1400.Shop_GoPayMessage"), locMap.GetText("1400.Shop_No"), locMap.GetText("1400.Shop_Yes"), delegate() {
								SoundPlayer.OK();
								SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);
							}, delegate() {
								SoundPlayer.OK();
								SingletonGO<CommonWindow>.Instance.SetCloseCallBack(delegate() {
									onPayBuyButtonHandler(null, null);
								});
							}, true, false, true, true, 0);
						});
					}else
					{
						SoundPlayer.OK();

						LocalSystem<NowLoading>.Instance.StartLoading_S();

						// The expansion request is deferred to the window's close callback;
						// StartApiCBComplete then refreshes data and shows the new capacity.
						SingletonGO<CommonWindow>.Instance.SetCloseCallBack(delegate() {
							API_ExtendCard	api	=	new API_ExtendCard(StartApiCBComplete, StartApiCBError);
							
							api.Call();
						});
					}
				}, true, false, true, true, 0);
			}
			
			return null;
		}

		/// <summary>
		/// Ignored while the minor warning is open; otherwise it only animates the purchase window
		/// closed and leaves the scene running.
		/// </summary>
		object onTopBackButtonHandler( GameObject target, object[] cbParams )
		{
			if(IsDispMinorDialog == true)
			{
				return null;
			}

			SoundPlayer.OK();
            IsShopWindowOpen = false;

			m_ShopBuyAnimator.SetTrigger("Close");

			return null;
		}
		/// <summary>
		/// Closes the shop by destroying the whole scene, used for battle and external entries.
		/// </summary>
		object onBattleBackButtonHandler( GameObject target, object[] cbParams )
		{
			if(IsDispMinorDialog == true)
			{
				return null;
			}

			SoundPlayer.OK();
			IsShopWindowOpen = false;
			RequestCurrentDestroy();

			return null;
		}

		
		/// <summary>
		/// Clears the history list, then requests acquisition history; the usage history request
		/// and the list build follow from its callbacks.
		/// </summary>
		object onHistoryButtonHandler( GameObject target, object[] cbParams )
		{
			if(IsDispMinorDialog == true)
			{
				return null;
			}
			
			SoundPlayer.OK();

			if(m_HistoryListView)
			{
				m_HistoryListView.RemoveItemDataAll();
				m_HistoryListView.RemoveItemAll();
			}

			LocalSystem<NowLoading>.Instance.StartLoading_S();

			API_GetPaymentHistoryList	api	=	new API_GetPaymentHistoryList((int)API_GetPaymentHistoryList.ApiType.STONE, StartHistoryGetApiCBComplete, StartHistoryGetApiCBError);
			api.Call();

			return null;
		}

		object onSpecifiedButtonHandler( GameObject target, object[] cbParams )
		{
			if(IsDispMinorDialog == true)
			{
				return null;
			}

			SoundPlayer.OK();
			// Buttons stay disabled until endDialogCallback runs when the web view closes.
			this.SetInteractable(false);			
			LocalizedTextMapper		locMap			=	LocalizeManager.GetInstance().TextMapper;	
			DialogBase dlg = CmnDialogUtil.CreateWebview(endDialogCallback, MenuDefine.GetSpecifiedLawURL(), locMap.GetText("10.WebView_Title_SpecifiedLaw"));
			dlg.StartDisplay();

			return null;
		}

		object onSettlementButtonHandler( GameObject target, object[] cbParams )
		{
			if(IsDispMinorDialog == true)
			{
				return null;
			}

			SoundPlayer.OK();
			this.SetInteractable(false);		
			LocalizedTextMapper		locMap			=	LocalizeManager.GetInstance().TextMapper;	
			DialogBase dlg = CmnDialogUtil.CreateWebview( endDialogCallback, MenuDefine.GetSettlementLawURL(), locMap.GetText("10.WebView_Title_SettlementLaw"));
			dlg.StartDisplay();

			return null;
		}

		/// <summary>
		/// Opens the support page in the external browser; no sound is played here, unlike the
		/// other buttons.
		/// </summary>
		object onContactButtonHandler( GameObject target, object[] cbParams )
		{
			if(IsDispMinorDialog == true)
			{
				return null;
			}

			Application.OpenURL("http://support.example/contact/faq_list/1835");

			return null;
		}

		object onAgreePolicyButtonHandler( GameObject target, object[] cbParams )
		{
			SoundPlayer.OK();
			this.SetInteractable(false);
			LocalizedTextMapper		locMap			=	LocalizeManager.GetInstance().TextMapper;
			DialogBase dlg = CmnDialogUtil.CreateWebview(endDialogCallback, MenuDefine.GetAgreePolicyURL(), locMap.GetText("10.WebView_Title_AgreePolicy"));
			dlg.StartDisplay();

			return null;
		}

		/// <summary>
		/// Shared close callback of the web views opened from the purchase window; it re-enables
		/// that window's buttons.
		/// </summary>
		protected object endDialogCallback(DialogBase dlg, DialogBase.CallbackType cbType, object[] cbParams)
		{
			this.SetInteractable(true);

			return null;
		}

		object onHistoryCloseButtonHandler( GameObject target, object[] cbParams )
		{
			SoundPlayer.OK();

			IsHistoryWindowOpen = false;

			m_ShopHistoryAnimator.SetTrigger("Close");

			return null;
		}

		object onCheckBirthdayCloseButtonHandler( GameObject target, object[] cbParams )
		{
			this.IsAgeWindowOpen = false;
			SoundPlayer.OK();

			m_ShopPopAnimator.SetTrigger("Close");
			return null;
		}

		/// <summary>
		/// Closes the birthday popup and starts WaitClose, which validates the entry after the
		/// close animation ends.
		/// </summary>
		object onCheckBirthdayDecisionButtonHandler( GameObject target, object[] cbParams )
		{
			this.IsAgeWindowOpen = false;
			SoundPlayer.OK();

			m_ShopPopAnimator.SetTrigger("Close");

			//全部チェック
			LocalSystem<NowLoading>.Instance.StartLoading_S();
			SingletonGO<CoroutineManager>.GetInstance().StartCO("WaitClose",this.WaitClose());
			return null;
		}

		/** 年月日の検証 */
		 private bool  CheckBirthday()
		 {

			// February allows 29 here; the leap-year rule is applied separately below.
			int[] max_day_of_months = { 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
			int _birthday_year_num = 0;
			// The year must parse, be exactly four characters and be positive, so "0999" passes
			// while "999" is rejected.
			if(!int.TryParse(this.m_inputYear.text, out _birthday_year_num) ) return false;
			
			//生年月日チェック
			if(this.m_inputYear.text.Length != 4 || _birthday_year_num <= 0) return false;
			
			int _birthday_month_num = 0;
			if(!int.TryParse(this.m_inputMonth.text, out _birthday_month_num)) return false;
			// Month and day accept one or two characters, so "3" and "03" both pass; the month
			// must lie in 1..12 and the day must be at least 1.
			if(this.m_inputMonth.text.Length > 2 || _birthday_month_num > 12 || _birthday_month_num <= 0) return false;
			
			int _birthday_day_num = 0;
			if(!int.TryParse(this.m_inputDay.text, out _birthday_day_num)) return false;
			if(this.m_inputDay.text.Length > 2 || _birthday_day_num <= 0) return false;
			
			//まぁそんなもんだよな的なチェック
			if(max_day_of_months[_birthday_month_num - 1] < _birthday_day_num) return false;
			// Example: month 2, day 29 passes the table check but is refused when the year is not
			// a leap year.
			if( _birthday_month_num == 2 && _birthday_day_num == 29 && !DateTime.IsLeapYear(_birthday_year_num) ) return false;

			//今日や未来の生年月日
			string[] today = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.nowDate.date.Split('-');
			int _current_year_num = 0;
			// The current year comes from the first part of the server date split on '-'; a
			// birthday year equal to or later than it is rejected, as is a date that does not
			// parse.
			if(!string.IsNullOrEmpty(today[0]) && int.TryParse(today[0], out _current_year_num) )
			{
				if(_birthday_year_num >= _current_year_num)
				{
					return false;
				}
			}else
			{
				return false;
			}
			
			return true;
		 }

		 /// <summary>
		 /// Refreshes the paid-point total in the purchase window and the purchased and gifted
		 /// counters in the history window from user data.
		 /// </summary>
		 private void SetPaidPoint()
		 {
			m_PaymetStoneNum.text		=	SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.GetPaidTotalPoint().ToString();
			m_ShopHistoryBuyNum.text = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.paidPoint.ToString();
			m_ShopHistoryPresentNum.text = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.freePoint.ToString();
		 }


		/** ユーザの年齢を返す */
		 private int GetAge()
		 {

			//今日の日付
			string[] today = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.nowDate.date.Split('-');

				 //生まれた月日を計算する
			System.DateTime birthday = new System.DateTime(
			                                               int.Parse(SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave>().gameUserBirthdayYear),
			                                               int.Parse(SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave>().gameUserBirthdayMonth),
			                                               int.Parse(SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave>().gameUserBirthdayDay)
			                                               );

			// Starts from the difference of years, then subtracts one if the birthday has not come
			// yet this year; e.g. born in month 6 and checked in month 3 with a year difference of
			// 17, the server date minus 17 years lies before the birthday, so the age is 16.
			int age = int.Parse(today[0]) - birthday.Year;

			if(SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.nowDate.Parse().AddYears(-age) < birthday)
			{
				--age;
			}
			return age;
		 }

		//未成年かどうか
		private bool CheckMinor()
		{
			// A minor is anyone younger than Shop_PayLimitAge_1, the same threshold above which
			// CheckPaymentLimit applies no spending limit.
			LocalizedTextMapper		locMap			=	LocalizeManager.GetInstance().TextMapper;
			return this.GetAge() < int.Parse(locMap.GetText("1400.Shop_PayLimitAge_1"));
		}

		/// <summary>
		/// Waits for the popup to reach its hidden state, refreshes user data for the server date,
		/// then validates the entry and asks the user to confirm or re-enter it.
		/// </summary>
		private IEnumerator WaitClose()
		{
			// isEndCloseAnim returns true while the popup is not yet in its Hide state, so this
			// loop waits out the close animation.
			while ( this.isEndCloseAnim() ) {
				yield return true;
			}
			// User data is reloaded so CheckBirthday compares against the current server date.
			SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(1u);
			EnhancedEnumerator emu = SingletonGO<UserDataManager>.Instance.GetDataSerializer(1u).GetEnumerator();
			while (emu.MoveNext()) {
				yield return emu.Current;
			}
			LocalSystem<NowLoading>.Instance.EndLoading_S();

			LocalizedTextMapper		locMap			=	LocalizeManager.GetInstance().TextMapper;
			// The confirmation shows month and day as integers, so "03" is displayed as 3;
			// choosing no reopens the popup, yes saves the birthday.
			if (this.CheckBirthday()) {
				SingletonGO<CommonWindow>.Instance.SetUp(locMap.GetText("1400.Shop_CheckResultBirthday"),
				string.Format(locMap.GetText("1400.Shop_CheckResultBirthdayMessage"), m_inputYear.text, int.Parse(m_inputMonth.text), int.Parse(m_inputDay.text)), 
				locMap.GetText("1400.Shop_No"),
				locMap.GetText("1400.Shop_Yes"),
				delegate() {
					SoundPlayer.OK();
					SingletonGO<CommonWindow>.Instance.SetCloseCallBack(delegate() {
						this.OpenAgeDialog();
					});
				},
				delegate() {
					LocalSystem<NowLoading>.Instance.StartLoading_S();
					SoundPlayer.OK();
					SingletonGO<CoroutineManager>.GetInstance().StartCO("WaitBirthdaySave",WaitBirthdaySave());
					SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);
				}, true, false, true, true, 0);
			} else {
				SingletonGO<CommonWindow>.Instance.SetUp(null, locMap.GetText("1400.Shop_CheckBirthdayErrorMessage"), locMap.GetText("1400.Shop_Close"),
				delegate() {
					SoundPlayer.OK();
					SingletonGO<CommonWindow>.Instance.SetCloseCallBack(delegate() {
						this.OpenAgeDialog();
					});
				}, true, false, true);
			}


			yield break;
		}
		/// <summary>
		/// Compares the current state of layer 0 with the Hide state; true means the close
		/// animation has not finished.
		/// </summary>
		private bool isEndCloseAnim() {
			if(this.m_ShopPopAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("Base Layer.Hide")) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Saves the entered birthday, then runs the same minor warning or limit check and purchase
		/// start that a list tap runs when a birthday already exists.
		/// </summary>
		private IEnumerator WaitBirthdaySave()
		{
			//保存作業


			GameUserDataSave	save	=	SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave>().Clone() as GameUserDataSave;
			// The raw field texts are stored unchanged; GetAge later parses them with int.Parse.
			save.gameUserBirthdayYear = m_inputYear.text;
			save.gameUserBirthdayMonth = m_inputMonth.text;
			save.gameUserBirthdayDay = m_inputDay.text;
			
			// Saves a clone with the new fields and waits for the save to finish before any age
			// check reads the stored birthday.
			EnhancedEnumerator saveProc		=	SingletonGO<SaveDataManager>.Instance.Save<GameUserDataSave>(save);
			while(saveProc.MoveNext())	yield return saveProc.Current;
			LocalSystem<NowLoading>.Instance.EndLoading_S();

			LocalizedTextMapper		locMap			=	LocalizeManager.GetInstance().TextMapper;
			
			// Minors get the warning dialog and the coroutine stops; the dialog's callback
			// continues or cancels the purchase.
			if(CheckMinor()) {
				UIManager uiMng = SingletonGO<UIManager>.GetInstance();
				Transform uiRoot = uiMng.GetRootContent( "UIRootMain" );
				
				
				//アラート表示
				IsDispMinorDialog = true;

				mMinorDialogCtrl = uiMng.CreateDialog<MinorDialogCtrl>(m_MinorPopGo,
				                           uiRoot.parent,
				                           0.15f,
				                           delegate(DialogBase dlg, DialogBase.CallbackType cbType, object[] param)
				                           {
					if(param != null && (int)param[0] == 0)		//親の許可を得る
					{
						IsDispMinorDialog = false;
						SoundPlayer.OK();
						if(m_BattleScene == null && IsFromOher == false)
						{
							onTopBackButtonHandler(null,null);
						}else
						{
							onBattleBackButtonHandler(null,null);
						}
					}else if(param != null && (int)param[0] == 1) //自分で決済開始
					{
						IsDispMinorDialog = false;
						SoundPlayer.OK();
						
						//購入.
						if (this.CheckPaymentLimit())
						{
							
							string emessage = string.Empty;
							
							
							if (SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.paidPoint + mCurrentPaymentData.item_quantity >= ShopMain.LimitPaid)
							{
								emessage = locMap.GetText("1400.Shop_PayNumLimitMessage");
							}
							else
							{
								emessage = locMap.GetText("1400.Shop_PayLimitMessage");
							}										
							SingletonGO<CommonWindow>.Instance.SetUp(null, emessage, locMap.GetText("1400.Shop_Close"), delegate() {
								SoundPlayer.OK();
							}, true, false, true);
						}else
						{
							LocalSystem<NowLoading>.Instance.StartLoading_S();
							
							StartPayment(mCurrentPaymentData.product_id,string.Empty);
						}
					} else if(param != null && (int)param[0] == -1) //キャンセル
					{
						IsDispMinorDialog = false;
						SoundPlayer.OK();
						
						if(m_BattleScene == null && IsFromOher == false)
						{
							onTopBackButtonHandler(null,null);
						}else
						{
							onBattleBackButtonHandler(null,null);
						}	
					}

					return null;
				},
				null
				);
				uiMng.OpenDialog(mMinorDialogCtrl);
				yield break;
			}
			
			
			// Non-minors go straight to the limit check and, if allowed, to StartPayment for the
			// product chosen before the popup opened.
			if (this.CheckPaymentLimit())
			{
				
				string emessage = string.Empty;
				
				
				if (SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.paidPoint + mCurrentPaymentData.item_quantity >= ShopMain.LimitPaid)
				{
					emessage = locMap.GetText("1400.Shop_PayNumLimitMessage");
				}
				else
				{
					emessage = locMap.GetText("1400.Shop_PayLimitMessage");
				}										
				SingletonGO<CommonWindow>.Instance.SetUp(null, emessage, locMap.GetText("1400.Shop_Close"), delegate() {
					SoundPlayer.OK();
				}, true, false, true);
			}else
			{
				LocalSystem<NowLoading>.Instance.StartLoading_S();
				StartPayment(mCurrentPaymentData.product_id,string.Empty);
			}
		}
		/// <summary>
		/// Marks user data for refresh, steps through the reload, then runs the callback; a null
		/// callback only refreshes.
		/// </summary>
		private IEnumerator WaitUserDataLoad(Action cb)
		{
			SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(1u);

			EnhancedEnumerator emu = SingletonGO<UserDataManager>.Instance.GetDataSerializer(1u).GetEnumerator();
			while (emu.MoveNext()) {
				yield return emu.Current;
			}

			if(cb != null)
			{
				cb();

			}
		}
		#endregion Event Function


		#region API functions
		/// <summary>
		/// After a successful expansion, refreshes user data before showing the new capacity so the
		/// paid counters shown are current.
		/// </summary>
		void StartApiCBComplete(string result_info, int result_code, API_ExtendCard.ResultData result)
		{
			LocalizedTextMapper locMap			=	LocalizeManager.GetInstance().TextMapper;
			Action cb = delegate() {
				SetPaidPoint();
				LocalSystem<NowLoading>.Instance.EndLoading_S();
				SingletonGO<CommonWindow>.Instance.SetUp(null, string.Format(locMap.GetText("1400.Shop_ExpansionResult"), result.dataList.maxCard), locMap.GetText("1400.Shop_Close"), delegate() {
					SoundPlayer.OK();
					SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);
				}, true, false, true);
			};


			SingletonGO<CoroutineManager>.GetInstance().StartCO("WaitUserDataLoad",WaitUserDataLoad(cb));
		}

		EnhancedEnumerator StartApiCBError(string result_info, int result_code)
		{
			return null;
		}
		/*
		 * 購入履歴取得
		 * */
		void StartHistoryGetApiCBComplete(string result_info, int result_code, API_GetPaymentHistoryList.ResultData result)
		{
			// Clearing here, at the first of the two history responses, keeps repeated openings
			// from piling up old rows.
			mHistoryDataList.Clear();

			foreach(API_GetPaymentHistoryList.ResultList data in result.dataList)
			{
				HistoryDataList historyData = new HistoryDataList();
				historyData.historyDataList = data;
				historyData.type = (int)API_GetPaymentHistoryList.ApiType.STONE;
				mHistoryDataList.Add(historyData);
			}

			// The window opens on the acquisition result, and the usage history is requested next
			// so both sets are merged before the list is built.
			IsHistoryWindowOpen	= true;
			
			m_ShopHistoryAnimator.SetTrigger("Open");

			API_GetPaymentHistoryList	api	=	new API_GetPaymentHistoryList((int)API_GetPaymentHistoryList.ApiType.STONE_USE, StartHistoryUseApiCBComplete, StartHistoryUseApiCBError);
			api.Call();
		}
		
		EnhancedEnumerator StartHistoryGetApiCBError(string result_info, int result_code)
		{
			// Maintenance errors return null with no further handling here.
			if(result_info.Equals("maintenance"))
			{
				return null;
			}

			// This error code still opens the window and moves on to the usage history; NOP marks
			// the error as handled.
			if(result_code == (int)NetworkApi.API_ERROR.ERR_270000)
			{
				IsHistoryWindowOpen = true;
				
				m_ShopHistoryAnimator.SetTrigger("Open");

				API_GetPaymentHistoryList	api	=	new API_GetPaymentHistoryList((int)API_GetPaymentHistoryList.ApiType.STONE_USE, StartHistoryUseApiCBComplete, StartHistoryUseApiCBError);
				api.Call();
				return EnhancedEnumerator.NOP();
			}
			
			// For other errors the default network handler is set to end the loading indicator
			// when it backs out.
			Zenlavan.WebAPI.IAPIResponseNotification defaultResponses = Zenlavan.WebAPI.APICallInterface.GetDefaultResponseNotification();
			if(defaultResponses != null)
			{
				DefaultNetworkErrorHandler defaultError = defaultResponses as DefaultNetworkErrorHandler;
				if(defaultError != null)
				{
					defaultError.IsNormalBack = true;
					defaultError.OnErrorBack = delegate() {
						LocalSystem<NowLoading>.Instance.EndLoading_S();
					};
				}
			}

			return null;
		}

		void StartHistoryUseApiCBComplete(string result_info, int result_code, API_GetPaymentHistoryList.ResultData result)
		{
			// Appends usage rows after the acquisition rows; SetupHistoryPaymentList sorts the
			// combined set.
			foreach(API_GetPaymentHistoryList.ResultList data in result.dataList)
			{
				HistoryDataList historyData = new HistoryDataList();
				historyData.historyDataList = data;
				historyData.type = (int)API_GetPaymentHistoryList.ApiType.STONE_USE;
				mHistoryDataList.Add(historyData);
			}


			StartCoroutine(SetupHistoryListView(()=>
			                                    {
				
			}));
		}

		EnhancedEnumerator StartHistoryUseApiCBError(string result_info, int result_code)
		{
			if(result_info.Equals("maintenance"))
			{
				return null;
			}

			// This error code still builds the list from the acquisition rows collected so far.
			if(result_code == (int)NetworkApi.API_ERROR.ERR_270001)
			{
				StartCoroutine(SetupHistoryListView(()=>
				                                    {
					
				}));
				return EnhancedEnumerator.NOP();
			}

			Zenlavan.WebAPI.IAPIResponseNotification defaultResponses = Zenlavan.WebAPI.APICallInterface.GetDefaultResponseNotification();
			if(defaultResponses != null)
			{
				DefaultNetworkErrorHandler defaultError = defaultResponses as DefaultNetworkErrorHandler;
				if(defaultError != null)
				{
					defaultError.IsNormalBack = true;
					defaultError.OnErrorBack = delegate() {
						LocalSystem<NowLoading>.Instance.EndLoading_S();
					};
				}
			}
			return null;
		}

		/// <summary>
		/// Builds the history list synchronously, then ends the loading indicator started by
		/// onHistoryButtonHandler.
		/// </summary>
		private IEnumerator	SetupHistoryListView( System.Action cbEnd)
		{
			SetupHistoryPaymentList();

			LocalSystem<NowLoading>.Instance.EndLoading_S();
			if( null != cbEnd ) {
				cbEnd();
			}
			yield break;
		}

		/// <summary>
		/// Creates the history list view once, then adds every history entry sorted newest first
		/// and registers the row callbacks.
		/// </summary>
		void SetupHistoryPaymentList()
		{			
			if(m_HistoryListView == null)
			{
				m_HistoryListView	=	FreeUtil.InitListView<ListView>(ListViewBase.Direction.Vertical, m_ShopHistoryScrollGo.GetComponent<RectTransform>(),
				                                               "HistoryListView", UnityEngine.Object.Instantiate<GameObject>(m_HistoryItemOrg), typeof(ListItem), 1, 15);
			}
			// Sorting a copy leaves mHistoryDataList in arrival order, acquisitions first.
			var sortdata = mHistoryDataList.ToArray();
			//ソートをここで行う
			
			Array.Sort(sortdata, CompareLastTime);


			foreach(HistoryDataList data in sortdata)
			{
				// All rows share one key; each row's data is the HistoryDataList itself, read back
				// in the data-changed callback.
				ListItemData	itemData	=	m_HistoryListView.AddItemData<ListItemData>("historyitem", m_HistoryItemOrg);
				itemData.ItemData = data;
			}
			
			m_HistoryListView.SetItemDataChangedCallback( delegate(GameObject target, object[] cbParams)
			                                      {
				if(cbParams[1] == null)	return null;
				
				ListItem	item	=	cbParams[0] as ListItem;
				UIButtonCtrl	button_ctrl	=	item.gameObject.GetComponent<UIButtonCtrl>();
				if(button_ctrl != null)
				{
					button_ctrl.Reset();
				}
				HistoryDataList	forData	=	(item.ItemData as ListItemData).ItemData as HistoryDataList;
				SetHistoryItem(forData,item.gameObject);
				
				return null;
			} );
			
			
			m_HistoryListView.SetInitializeItemCallback(delegate(GameObject target, object[] cbParams){
				ListItemBase item = cbParams[0] as ListItemBase;
				
				GameObject set_button = item.GetComponentInChildren<Button>().gameObject;
				UIButtonCtrl	button_ctrl	=	set_button.AddComponent<UIButtonCtrl>();
				button_ctrl.mScrollRectEx	=	m_ShopHistoryScrollGo.GetComponent<ScrollRectEx>();
				return null;
			});
			
			//リストの設置//でないと、リストが後ろにかくれてしまふ//リストの設置//でないと、リストが後ろにかくれてしまふ
			SingletonGO<CoroutineManager>.GetInstance().StartCO(null, FreeUtil.WaitOneTime(()=>
			                                                                             {
				m_HistoryListView.RepositionItem();
				m_HistoryListView.ScrollPosition = new Vector2(0f, 1f);
				return;
			}));
			
		}

		/// <summary>
		/// Compares y against x, which orders by createDate from newest to oldest.
		/// </summary>
		static int CompareLastTime(HistoryDataList x, HistoryDataList y) {
			return DateTime.Compare(y.historyDataList.createDate.Parse(), x.historyDataList.createDate.Parse());
		}
        
        /// <summary>
        /// Writes date, name and quantity of one history row; the date's '-' separators are shown
        /// as '/'.
        /// </summary>
        public void	SetHistoryItem( HistoryDataList historyData, GameObject obj)
        {
			Text date = obj.transform.FindChild("UI_Btn_History/Pos/Text_group/Text_Obtain_Use").GetComponent<Text>();
			date.text = historyData.historyDataList.createDate.date.Replace('-', '/');
			
			Text use = obj.transform.FindChild("UI_Btn_History/Pos/Text_group/Text_Usefulness").GetComponent<Text>();
			use.text = historyData.historyDataList.name;
			
			// For acquisitions, a positive price counts the quantity as purchased, otherwise as
			// gifted; the other column shows 0.
			if (historyData.type == (int)API_GetPaymentHistoryList.ApiType.STONE)
			{
				if (historyData.historyDataList.price > 0)
				{
					Text price_num = obj.transform.FindChild("UI_Btn_History/Pos/Text_group/Text_PurchaseQuantity").GetComponent<Text>();
					price_num.text = historyData.historyDataList.itemQuantity.ToString();
					
					Text present_num = obj.transform.FindChild("UI_Btn_History/Pos/Text_group/Text_PresentQuantity").GetComponent<Text>();
					present_num.text = "0";
				}
				else
				{
					Text price_num = obj.transform.FindChild("UI_Btn_History/Pos/Text_group/Text_PurchaseQuantity").GetComponent<Text>();
					price_num.text = "0";
					
					Text present_num = obj.transform.FindChild("UI_Btn_History/Pos/Text_group/Text_PresentQuantity").GetComponent<Text>();
					present_num.text = historyData.historyDataList.itemQuantity.ToString();
				}
			}
			else
			{
				// Usage rows use the same price rule but prefix the quantity with a minus sign.
				if (historyData.historyDataList.price > 0)
				{
					Text price_num = obj.transform.FindChild("UI_Btn_History/Pos/Text_group/Text_PurchaseQuantity").GetComponent<Text>();
					price_num.text = "-" + historyData.historyDataList.itemQuantity;
					
					Text present_num = obj.transform.FindChild("UI_Btn_History/Pos/Text_group/Text_PresentQuantity").GetComponent<Text>();
					present_num.text = "0";
				}
				else
				{
					Text price_num = obj.transform.FindChild("UI_Btn_History/Pos/Text_group/Text_PurchaseQuantity").GetComponent<Text>();
					price_num.text = "0";
					
					Text present_num = obj.transform.FindChild("UI_Btn_History/Pos/Text_group/Text_PresentQuantity").GetComponent<Text>();
					present_num.text = "-" + historyData.historyDataList.itemQuantity;
				}
			}
        }

		#endregion API functions
		
		#region InAppPurchase functions

		/*
* セリを開始する為の処理を準備 
*/ 
		public void StartInAppPurchaseManager() {
			// Registers this scene as the purchase manager's notification target;
			// StopInAppPurchaseManager clears it again with null.
			Singleton<InAppPurchaseManager>.GetInstance().SetInterface(this);
		}
		/*
* セリを終了する為の処理を準備 
*/ 
		public void StopInAppPurchaseManager() {
			Singleton<InAppPurchaseManager>.GetInstance().SetInterface(null);
		}

		/*
* マーチャントIdを作成
*/ 
		public string NewGuidString() {
			// Returns a new GUID as 32 hex digits without hyphens.
			return System.Guid.NewGuid().ToString("N");
		}
		/*
* ユーザがセリを開始してくる際に、マネージャに購入開始って教えておく
*/ 
		public void AcceptPaymentProcess() {
			// Moves the phase out of IDLE only the first time, and always points the outcome
			// handler at PaymentEndCallback.
			if ( _purchasePhase == PHASE_IDLE ) {
				_purchasePhase = PHASE_ACCEPT;
			}
			_startPaymentCallback = this.PaymentEndCallback;
		}

		/// <summary>
		/// On success refreshes data and list; a failure whose phase is Payment closes the scene,
		/// while Prepayment failures keep it open.
		/// </summary>
		private void PaymentEndCallback(bool isSuccess, string phase, string reason, uint paidPoint) {
			if (isSuccess) {
				this.PaymentSuccessProc();
			}else
			{
				if ("Payment" == phase)
				{
					AppDbg.Debug.Log("***************************************************** End Payment");
					LocalSystem<NowLoading>.Instance.EndLoading_S();
					this.StopInAppPurchaseManager();
					this.RequestCurrentDestroy();
				}

			}
		}

#region StartPaymentLib

		//=================================================
		// SlgPayments
		//=================================================
		public void	StartPayment( string productId, string dataCode ) {
			// UI events stay disabled until _endPaymentProcess or a success dialog turns them back
			// on.
			SingletonGO<UIManager>.GetInstance().EventEnabled = false;
			_isStartPayment = true;
			_callPrepayment(productId, dataCode);
		}

		/// <summary>
		/// Ends the full-screen loading and finishes the purchase dialog if one is set.
		/// </summary>
		private void _closePurchaseDialog() {
			LocalSystem<NowLoading>.Instance.EndLoading();
			if ( null != _purchaseDialog ) {

				_purchaseDialog.Finish();
				_purchaseDialog = null;

			}
		}

		/// <summary>
		/// Common exit for every purchase outcome: closes dialogs, re-enables input, returns to
		/// ACCEPT, clears the start flag and then reports to _startPaymentCallback.
		/// </summary>
		private void _endPaymentProcess(bool isSuccess, string phase, string reason, uint paidPoint) {
			_closePurchaseDialog();
			SingletonGO<UIManager>.GetInstance().EventEnabled = true;
			
			_purchasePhase			= PHASE_ACCEPT;
			_isStartPayment			= false;

			if( null != _startPaymentCallback ) {
				_startPaymentCallback(isSuccess, phase, reason, paidPoint);
			}
		}

		/// <summary>
		/// Starts the store purchase and enters WAIT_MANAGER; returns false only when the manager
		/// refuses to start outside the editor.
		/// </summary>
		private bool _startPurchase(string product_id){
			InAppPurchaseManager manager = Singleton<InAppPurchaseManager>.GetInstance();
			// In the editor no store is used: _testPayment delivers a fake receipt after a second,
			// after this method has already set the phase below.
			if(Application.isEditor) {
				CoroutineExtensions.AsStart( CoroutineManager.Function( delegate() {
					CoroutineManager.DelayResult result = new CoroutineManager.DelayResult();
					StartCoroutine( _testPayment( result, product_id ) );
					return result;
				}) , "WaitManager") ;
			} else {


				manager.SetTestMode(false);
				if ( !manager.StartPayment(product_id) ) {
					DebugLog.PrintErrorNC("BuyMino::StartPayment error");
					return false;

				}
			}
			// PaymentInfo only acts in WAIT_MANAGER or ACCEPT, so the phase must be set before the
			// receipt comes back.
			_purchasePhase	= PHASE_WAIT_MANAGER;
			return true;
		}

		/// <summary>
		/// Editor-only receipt: the product id stands in the receipt string and is sent to
		/// PaymentInfo with no transaction ids.
		/// </summary>
		private IEnumerator _testPayment(CoroutineManager.DelayResult dr, string product_id) {
			InAppPurchaseManager manager = Singleton<InAppPurchaseManager>.GetInstance();
			yield return new WaitForSeconds(1f);
			PaymentReceiptData receipt = default(PaymentReceiptData);
			receipt._receiptStr = product_id;
			PaymentReceiptData[] receipts = { receipt };
			this.PaymentInfo(manager, receipts, string.Empty);
			dr.SetComplete(null);
			yield break;
		}
		/// <summary>
		/// Sends Prepayment with provider, product and data code; only an empty result_info
		/// continues to the store purchase, and every other outcome ends the purchase as failed.
		/// </summary>
		private void _callPrepayment(string productId, string dataCode) {
			Zenlavan.WebAPI.APIParam[] prms = new Zenlavan.WebAPI.APIParam[] {
				new Zenlavan.WebAPI.APIParam("provider_id", Zenlavan.WebAPI.APIEnvironment.ProviderId.ToString() ),
				new Zenlavan.WebAPI.APIParam("product_id", productId ),
				new Zenlavan.WebAPI.APIParam("data_code", dataCode ),
			};
			Zenlavan.WebAPI.RequestBase request = new Zenlavan.WebAPI.RequestBase( "Prepayment", prms,
			                                                    null, this, 0 );
			Zenlavan.WebAPI.APICallInterface.EntryRequest( request, delegate(Zenlavan.WebAPI.APIResponse res) {
				string result_info = res.result_info;
				LocalizedTextMapper		locMap			=	LocalizeManager.GetInstance().TextMapper;
				// If the store purchase cannot start, the failure is reported after the message
				// window closes, so the user sees it first.
				if ( string.Empty == result_info ) {
					if ( !this._startPurchase(productId) ) {
						SingletonGO<CommonWindow>.Instance.SetUp(null, locMap.GetText("1400.Shop_NetworkDisableOrRestrict"), locMap.GetText("1400.Shop_Back"),
						delegate() {
							SoundPlayer.OK();

							LocalSystem<NowLoading>.Instance.EndLoading_S();

							SingletonGO<CommonWindow>.Instance.SetCloseCallBack(delegate() {
								
								this._endPaymentProcess( false, "Prepayment", "disableNetworkOrRestrict" , 0);
							});
						}, true, false, true);
						SingletonGO<CommonWindow>.Instance.SortCanvas(200);
					}
				} else if ( "invalid_code" == result_info ) {

					SingletonGO<CommonWindow>.Instance.SetUp(null, locMap.GetText("1400.Shop_ErrPrepaymentInvalidCode"), locMap.GetText("1400.Shop_Back"),
					                                         delegate() {
						SoundPlayer.OK();

						LocalSystem<NowLoading>.Instance.EndLoading_S();

						SingletonGO<CommonWindow>.Instance.SetCloseCallBack(delegate() {
							this._endPaymentProcess( false, "Prepayment", "invalid_code", 0 );
						});
					}, true, false, true);
					SingletonGO<CommonWindow>.Instance.SortCanvas(200);


				} else {
					// エラー。支払いをしくじったのでフラグを戻す
					this._endPaymentProcess( false, "Prepayment", result_info, 0 );
				}
				return null;

			}, Zenlavan.WebAPI.ProxyType.None );
		}

		/// <summary>
		/// Sends the first receipt to the server endpoint for the platform; unsupported platforms
		/// end the purchase as failed.
		/// </summary>
		private void _callPayment(string transactionIds){
			Zenlavan.WebAPI.RequestBase request = null;
			// Android sends the receipt string as the data parameter, which RequestNotifyHandler
			// compresses and encrypts outside the editor.
			if(_platform == RuntimePlatform.Android) {
				request = new Zenlavan.WebAPI.RequestBase("PaymentGoogle", null, this, this, 0 );
				request.SetParam("data", _receiptDatas[0]._receiptStr );
			} else if( _platform == RuntimePlatform.IPhonePlayer ) {
				request = new Zenlavan.WebAPI.RequestBase("PaymentApple", null, this, this, 0 );
				int formatParam = 0;
				if(Application.isEditor) {
					_debugPaymentFormat = ++_debugPaymentFormat % 2;
					formatParam = _debugPaymentFormat;
				} else {
					// format is 0 when the first receipt has a transaction id and 1 when it does
					// not.
					if( null != _receiptDatas[0]._transactionId ) {
						formatParam = 0;
					} else {
						formatParam = 1;
					}
				}
				request.SetParam("format", formatParam );
				request.SetParam("receiptdata", _receiptDatas[0]._receiptStr );

				// Transaction ids from the manager are added only when present.
				if ( !string.IsNullOrEmpty( transactionIds ) ) {
					request.SetParam("transaction_ids", transactionIds );
				}

			}else {
				DebugLog.PrintErrorNC("not supported platform");
				this._endPaymentProcess( false, "Payment", "notSupportedPlatform" , 0);
				
			}

			if ( null != request ) {
				// Every receipt request carries ignore_svc set to 1 and is answered by
				// _paymentDelegate.
				request.SetParam( "ignore_svc", "1", true );
				Zenlavan.WebAPI.APICallInterface.EntryRequest( request, this._paymentDelegate, Zenlavan.WebAPI.ProxyType.None );
			} else {
				this._endPaymentProcess( false, "Payment", "notSupportedPlatform", 0 );
			}
		}
		
		/// <summary>
		/// Handles the receipt response: confirms each accepted order with the manager, shows
		/// success or already-processed dialogs, and ends the purchase as failed when nothing could
		/// be finished.
		/// </summary>
		object _paymentDelegate(Zenlavan.WebAPI.APIResponse res) {
			string result_info		=	res.result_info;
			// Only these three result values carry a payment result body; the failure set below
			// shows an error, and any other value does nothing here.
			if ( string.Empty == result_info
			    || "payment_processed" == result_info
			    || "errors" == result_info
			    ) {
				InAppPurchaseManager manager = Singleton<InAppPurchaseManager>.GetInstance();
				// スマセリ
				Zenlavan.WebAPI.Response.PaymentResult result = res.GetObject<Zenlavan.WebAPI.Response.PaymentResult>();
				bool isFinished = false;
				
				if ( null == result ) {
					this._endPaymentProcess( false, "Payment", "payment_error", 0 );
					return null;
				}
				// In the editor nothing is confirmed with a store; the first payment entry, or the
				// top-level result, is shown as a success.
				if(Application.isEditor) {
					isFinished = true;
					if( null != result.paymentList ) {
						Zenlavan.WebAPI.Response.PaymentResultInfo paymentInfo = result.paymentList[0];
						this._showSuccessDialog( paymentInfo.product_id, result.paidPoint, paymentInfo.addPaidPoint, 0, true );
					} else {
						this._showSuccessDialog( result.product_id, result.paidPoint, result.addPaidPoint, 0, true );
					}
				} else if( null != result.paymentList ) {
					// Each entry is either logged as a server error, left unconfirmed when
					// FinishPayment fails, or confirmed; confirmed entries the server had not
					// processed before are queued for a success dialog.
					List<Zenlavan.WebAPI.Response.PaymentResultInfo> showDialogList = new List<Zenlavan.WebAPI.Response.PaymentResultInfo>();
					for ( int l = 0; l < result.paymentList.Length; l++ ) {
						Zenlavan.WebAPI.Response.PaymentResultInfo paymentInfo = result.paymentList[l];
						bool isProcessed = ( "payment_processed" == paymentInfo.info );
						if ( !string.IsNullOrEmpty( paymentInfo.info ) && false == isProcessed ) {
							DebugLog.PrintErrorNC("productId:{0}, info:{1}, order_id:{2}", paymentInfo.product_id, paymentInfo.info, paymentInfo.order_id);
						} else if ( !manager.FinishPayment( paymentInfo.order_id ) ) {
							DebugLog.PrintWarningNC("Finish NG (product_id:{0}, order_id:{1})", paymentInfo.product_id, paymentInfo.order_id);
						} else {
							if ( !isProcessed ) {
								showDialogList.Add( paymentInfo );
							}
							isFinished = true;
							DebugLog.PrintNC("{0} Finish OK (order_id:{1})", paymentInfo.product_id, paymentInfo.order_id);
						}
					}
					if ( showDialogList.Count > 0 ) {
						for ( int l = 0; l < showDialogList.Count; l++ ) {
							Zenlavan.WebAPI.Response.PaymentResultInfo paymentInfo = showDialogList[l];
							// Only the last dialog ends the purchase; e.g. with three new entries,
							// l = 0 and 1 pass false and l = 2 passes true.
							this._showSuccessDialog( paymentInfo.product_id, result.paidPoint, paymentInfo.addPaidPoint, 0, l >= showDialogList.Count -1 );
						}
					} else if( isFinished ) {
						this._showDialog("Shop_BoughtProcessed", null, "Shop_OK", delegate() {
							this._endPaymentProcess( true, "Payment", string.Empty, result.paidPoint );
						} );
					} else {
						//エラー
						this._closePurchaseDialog();
						this._showDialog("Shop_PaymentAPIFailed", null, "Shop_Back", delegate() {
							// エラー。支払いをしくじったのでフラグを戻す
							this._endPaymentProcess( false, "Payment", result_info, 0 );
						} );
						// Returns early so the !isFinished fallback below does not end the
						// purchase a second time.
						return null;
					}
				} else {
					// Single-payment response: the one order is confirmed, and an
					// already-processed result gets the bought-processed dialog instead of the
					// success one.
					manager = Singleton<InAppPurchaseManager>.GetInstance();
					if ( !manager.FinishPayment( result.order_id ) ) {
						AppDbg.Debug.LogWarning("{0} Finish NG (order_id:{1})", result.product_id, result.order_id);
					} else {
						isFinished = true;
						if ( "payment_processed" == result_info ) {
							this._showDialog("Shop_BoughtProcessed", null, "Shop_OK", delegate() {
								this._endPaymentProcess( true, "Payment", string.Empty, result.paidPoint );
							} );
						} else {
							this._showSuccessDialog( result.product_id, result.paidPoint, result.addPaidPoint, 0, true );
						}
					}
				}
				// When no order could be confirmed the purchase ends as failed with reason Finish.
				if ( !isFinished ) {
					this._endPaymentProcess( false, "Payment", "Finish", 0 );
				}
			} else {
				// These results close loading and show the failure dialog, which ends the purchase
				// when dismissed.
				if ( "failed_access" == result_info
				    || "invalid_response" == result_info
				    || "invalid_status" == result_info
				    || "unknown_productid" == result_info ) {
					this._closePurchaseDialog();
					
					// 支払いAPIが失敗した！//エラー
					this._showDialog("Shop_PaymentAPIFailed", null, "Shop_Back", delegate() {
						// エラー。支払いをしくじったのでフラグを戻す
						this._endPaymentProcess( false, "Payment", result_info, 0 );
					} );
				}
			}
			return null;
		}
		/*
		 * ダイアログ表示
		 * */
		private void _showDialog( string textId, string[] messages, string btnTextId, System.Action callback ) {
			// Builds the message from text id 1400 plus any non-null extra lines joined after a
			// newline, sets DISP_DIALOG, and runs the callback when the button is pressed.
			string mes = null;
			string addMes = string.Empty;
			if ( String.IsNullOrEmpty( textId ) ) {
				mes = String.Empty;
			} else {
				mes = Utility.GetText(1400, textId);
			}
			if ( null != messages ) {
				for ( int i = 0; i < messages.Length; i++ ) {
					if ( null != messages[i] ) {
						addMes += messages[i];
					}
				}
				mes += "\n" + addMes;
			}
			_purchasePhase = PHASE_DISP_DIALOG;
			LocalizedTextMapper		locMap			=	LocalizeManager.GetInstance().TextMapper;

			SingletonGO<CommonWindow>.Instance.SetUp(null, mes, locMap.GetText(string.Format("1400.{0}", btnTextId)), delegate() {
				SoundPlayer.OK();
				callback();
				SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);

				LocalSystem<NowLoading>.Instance.EndLoading_S();
			}, true, false, true);
	
			SingletonGO<CommonWindow>.Instance.SortCanvas(200);
		}

		/*
		 * ダイアログ表示
		 * */
		private void _showSuccessDialog( string productId, uint paidPoint, int addPaidPoint, int bonusPoint, bool isCallback ) {
			
			// Looks up the product's name and price in _productDetailInfo; an unknown or empty id
			// leaves an empty name and a price of 0.
			ProductDetail	productData		=	null;

			string productName = string.Empty;
			int price = 0;
			if (!String.IsNullOrEmpty(productId))
			{
				_productDetailInfo.TryGetValue(productId, out productData);
				if(productData != null)
				{
					productName = productData.name;
					price = productData.price;
				}
			}

			string textId;
			string tmp;

			textId = "Shop_BoughtWithItemName";
			tmp = Utility.GetText(1400, textId);
			string	mes			=	string.Format(tmp, productName);

			LocalizedTextMapper		locMap			=	LocalizeManager.GetInstance().TextMapper;
			// Input is enabled here because the success dialog must be pressable before
			// _endPaymentProcess runs.
			SingletonGO<UIManager>.GetInstance().EventEnabled = true;

			SingletonGO<CommonWindow>.Instance.SetUp(null, mes, locMap.GetText("1400.Shop_OK"), delegate() {
				SoundPlayer.OK();
				if(isCallback) {
					this._endPaymentProcess( true, "Payment", string.Empty, paidPoint );
				}
				SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);

			}, true, false, true);
			SingletonGO<CommonWindow>.Instance.SortCanvas(200);
			_purchasePhase = PHASE_DISP_DIALOG;
			
			// Reports the looked-up price to the SDK's purchase event, which receives 0 when the
			// product was not found.
			com.adjust.sdk.Adjust.SetPurchaseEvent(price);
		}

		/**
	 * 購入アクションのキャンセル情報が通知されます。
	 * この関数はモード変更時に呼び出されます。
	 * manager マネージャプラグイン
	 * stopped ユーザから連続での支払いを止めた場合、true
	 * trueを返すとマネージャ制御しません。自分で管理します。
	 */
		private bool _lastCancelInfoIn(InAppPurchaseManager manager, bool stopped) {
			// Always clears the start flag and closes the purchase dialog, but shows the cancel or
			// stopped message only while waiting on the manager; it always returns true.
			this.cancelDeferred();
			if ( PHASE_WAIT_MANAGER == _purchasePhase ) {
				string mesId = null;
				if(stopped) {
					mesId = "Shop_Stopped";
				} else {
					mesId = "Shop_Canceled";
				}

				LocalizedTextMapper		locMap			=	LocalizeManager.GetInstance().TextMapper;

				SingletonGO<CommonWindow>.Instance.SetUp(null, locMap.GetText("1400." + mesId ), locMap.GetText("1400.Shop_Back"), delegate() {
					SoundPlayer.OK();
					this._endPaymentProcess( false, "Payment", "Cancel" , 0);
					SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);
					LocalSystem<NowLoading>.Instance.EndLoading_S();
				}, true, false, true);
				SingletonGO<CommonWindow>.Instance.SortCanvas(200);
			}
			return true;
		}
		//課金キャンセル
		private void cancelDeferred() {
			// Clearing _isStartPayment makes any later receipt go through the resume prompt in
			// PaymentInfo instead of being sent at once.
			_isStartPayment = false;
			this._closePurchaseDialog();
		}


		//------------------------------------
		// IPaymentNotification
		//------------------------------------
		//現在のプロセスを渡して、課金中を通知する
		public void Processing(InAppPurchaseManager manager, bool paymenting) {
		}

		//支払い情報を取得してくる//支払い情報を取得してくる
		public void PaymentInfo(InAppPurchaseManager manager, PaymentReceiptData[] payments, string transactionIds) {
			// Receives receipts from the manager; depending on phase and start flag it reports a
			// lost network, sends them, asks whether to resume, or ignores them.
			_transactionIds = transactionIds;

			LocalizedTextMapper		locMap			=	LocalizeManager.GetInstance().TextMapper;
			// Without network while waiting on the manager, the purchase ends as failed after the
			// message window closes.
			if ( PHASE_WAIT_MANAGER == _purchasePhase && false == PluginInterface.IsNetworkReachable() ) {
				// ネットワーク接続エラーの場合の処理
				this._purchasePhase = PHASE_DISP_DIALOG;
				SingletonGO<CommonWindow>.Instance.SetUp(null, locMap.GetText("1400.Shop_NetworkNotReachability"), locMap.GetText("1400.Shop_Back"), delegate() {
					SoundPlayer.OK();
					LocalSystem<NowLoading>.Instance.EndLoading_S();
					SingletonGO<CommonWindow>.Instance.SetCloseCallBack(delegate() {
						this._endPaymentProcess( false, "Payment", "networkNotReachable" , 0);
					});
				}, true, false, true);
				SingletonGO<CommonWindow>.Instance.SortCanvas(200);
				return;
			}

			// A null receipt array is ignored and the phase stays unchanged.
			if ( null == payments ) {
				return;
			}
			// Receipts are accepted only in WAIT_MANAGER or ACCEPT; during sending or a dialog
			// they are dropped.
			if ( PHASE_WAIT_MANAGER == _purchasePhase || PHASE_ACCEPT == _purchasePhase ) {
				_receiptDatas = payments;
				if ( _isStartPayment ) {
					_purchasePhase = PHASE_WAIT_SEND_RECEIPT;
					this._callPayment(transactionIds);
				} else {
					// Receipts arriving when no purchase was started here are sent only after the
					// user confirms, with input blocked until then.
					this._purchasePhase = PHASE_DISP_DIALOG;
					SingletonGO<UIManager>.GetInstance().EventEnabled = false;
					// 決済を終えずに課金画面を抜けた場合の処理 購入処理を再開するか
					SingletonGO<CommonWindow>.Instance.SetUp(null, locMap.GetText("1400.Shop_ResumePayment"), locMap.GetText("1400.Shop_OK"), delegate() {
						SoundPlayer.OK();

						this._purchasePhase = PHASE_WAIT_SEND_RECEIPT;
						LocalSystem<NowLoading>.Instance.StartLoading_S();

						SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);
						this._callPayment(transactionIds);
					}, true, false, true);
					SingletonGO<CommonWindow>.Instance.SortCanvas(200);
				}
			}
		}
		//エラーの中身を通知する//エラーの中身を通知する
		public bool LastErrorInfo(InAppPurchaseManager manager, string[] lastErrorMessages, string[] lastErrorInvalidProductIds) {
			// Maps manager errors to dialogs: no detail at all counts as a stopped cancel,
			// messages give the failure dialog, invalid product ids the invalid-product dialog; it
			// returns true in every case.
			SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);
			LocalizedTextMapper		locMap			=	LocalizeManager.GetInstance().TextMapper;
			if (lastErrorMessages == null && lastErrorInvalidProductIds == null) {
				// 処理中にネットワークが切れた場合のケースなど、キャンセルだった事にする
				DebugLog.PrintWarningNC("Error!!");
				this._lastCancelInfoIn(manager, true);
				return true;
			}
			if (lastErrorMessages != null) {
				for ( int i = 0; i < lastErrorMessages.Length; i++ ) {
					DebugLog.PrintWarningNC("lastErrorMessages Error:{0}", lastErrorMessages[i]);
				}
				SingletonGO<CommonWindow>.Instance.SetUp(null, locMap.GetText("1400.Shop_PaymentFailed"), locMap.GetText("1400.Shop_Back"), delegate() {
					SoundPlayer.OK();
					this._endPaymentProcess( false, "Payment", "Error", 0 );
					SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);
					LocalSystem<NowLoading>.Instance.EndLoading_S();
				}, true, false, true);
				SingletonGO<CommonWindow>.Instance.SortCanvas(200);
				return true;
			}
			if (lastErrorInvalidProductIds != null) {
				for ( int i = 0; i < lastErrorInvalidProductIds.Length; i++ ) {
					DebugLog.PrintWarningNC("InvalidProductId:{0}", lastErrorInvalidProductIds[i]);
				}
				SingletonGO<CommonWindow>.Instance.SetUp(null, locMap.GetText("1400.Shop_InvalidProduct"), locMap.GetText("1400.Shop_Back"), delegate() {
					SoundPlayer.OK();
					this._endPaymentProcess( false, "Payment", "Error", 0 );
					SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);
					LocalSystem<NowLoading>.Instance.EndLoading_S();
				}, true, false, true);
				SingletonGO<CommonWindow>.Instance.SortCanvas(200);
				return true;
			}
			return true;
		}
		//購入アクション//購入アクション
		public bool LastCancelInfo(InAppPurchaseManager manager) {
			//ユーザが購入をキャンセルした場合に呼ばれる
			return this._lastCancelInfoIn(manager, false);
		}
		//支払い中断//支払い中断
		public bool LastDeferredInfo(InAppPurchaseManager manager) {
			// A deferred payment ends the purchase as failed only while waiting on the manager; in
			// other phases it is only acknowledged.
			if ( PHASE_WAIT_MANAGER == _purchasePhase ) {
				this.cancelDeferred();
				
				this._endPaymentProcess( false, "Payment","Deferred", 0 );
			}
			return true;
		}

#endregion StartPaymentLib

#region WebAPI

		/// <summary>
		/// Builds the form for outgoing requests: session_id comes from the session instead of the
		/// request, and outside the editor the data value is compressed, encrypted in place with
		/// the session key and Base64-encoded.
		/// </summary>
		public WWWForm RequestNotifyHandler( Zenlavan.WebAPI.APIRequest request, Zenlavan.WebAPI.SessionData session,
		                                        System.Text.StringBuilder outDebugLog )
		{
			WWWForm wwwForm = new WWWForm();
			foreach( KeyValuePair<string, string> pair in request.GetParams() ) {
				// The debug log gets a masked value instead of the session id.
				if ( "session_id" == pair.Key ) {
					wwwForm.AddField( "session_id", session.session_id );
					outDebugLog.AppendFormat( "session_id : {0}\n", "***" );
				} else if ( "data" == pair.Key && !UnityEngine.Application.isEditor ) {
					// The buffer size and the last argument are passed to the plugin as they
					// stand; the encrypted bytes replace dataArray in place before encoding.
					int bufSize = 4096;
					byte[] data = System.Text.Encoding.UTF8.GetBytes( pair.Value );
					byte[] dataArray = PluginInterface.GZDeflate( bufSize, data, data.Length, 3 );
					PackUtility.CryptDataFromKey( true, dataArray, 0, dataArray.Length, session.session_key, true, PackUtility.Version.Default );
					string strBase64 = System.Convert.ToBase64String( dataArray );
					wwwForm.AddField( "data", strBase64 );
					outDebugLog.AppendFormat( "{0} : {1}\n", pair.Key, strBase64 );
				} else {
					wwwForm.AddField( pair.Key, pair.Value );
					outDebugLog.AppendFormat( "{0} : {1}\n", pair.Key, pair.Value );
				}
			}
			return wwwForm;
		}

		public EnhancedEnumerator ResponseNotifyHandler( string apiName, Zenlavan.WebAPI.APIContext context )
		{
			// All four handlers are created on each call, and apiName must be one of these keys,
			// since the dictionary indexer throws for any other name.
			Dictionary<string, EnhancedEnumerator> functionDic = new Dictionary<string, EnhancedEnumerator> {
				{ "GetPaymentProductList", this._GetPaymentProductList_Handler(context) },
				{ "Prepayment", this._Prepayment_Handler(context) },
				{ "PaymentApple", this._PaymentApple_Handler(context) },
				{ "PaymentGoogle", this._PaymentGoogle_Handler(context) },
			};
			// The handler found for the name is returned as is, null included.
			EnhancedEnumerator f = functionDic[apiName];
			EnhancedEnumerator o = null;
			if ( null != f ) {
				o = f;
			}
			return o;
		}

		/// <summary>
		/// Product-list responses get no custom handling.
		/// </summary>
		private EnhancedEnumerator _GetPaymentProductList_Handler( Zenlavan.WebAPI.APIContext apiContext ) {
			return null;
		}

		/// <summary>
		/// Only an invalid_code result gets a no-op enumerator; every other result returns null.
		/// </summary>
		private EnhancedEnumerator _Prepayment_Handler( Zenlavan.WebAPI.APIContext apiContext ) {
			if ( "invalid_code" == apiContext.ResultInfo ) {
				return CoroutineManager.Function( delegate() {
					return null;
				} );
			}
			return null;
		}

		private EnhancedEnumerator _PaymentApple_Handler( Zenlavan.WebAPI.APIContext apiContext ) {
			return _Payment_Handler( apiContext );
		}

		private EnhancedEnumerator _PaymentGoogle_Handler( Zenlavan.WebAPI.APIContext apiContext ) {
			return _Payment_Handler( apiContext );
		}

		/// <summary>
		/// Payment responses whose result is in this list get a no-op enumerator, and all others,
		/// an empty result included, return null.
		/// </summary>
		private EnhancedEnumerator _Payment_Handler( Zenlavan.WebAPI.APIContext apiContext ) {
			string[] resultList = {
				"payment_processed",
				"errors",
				"failed_access",
				"invalid_response",
				"invalid_status",
				"unknown_productid"
			};
			string resultInfo = apiContext.ResultInfo;
			bool isValidError = false;
			for ( int l = 0; l < resultList.Length; l++ ) {
				if ( resultInfo == resultList[l] ) {
					isValidError = true;
					break;
				}
			}
			if ( !isValidError ) {
				return null;
			}
			return CoroutineManager.Function( delegate() {
				return null;
			} );
		}
        
        #endregion WebAPI

        #region Price
        /**
		 * 現在の支払い情報の価格を整える。
		 */
		public EnhancedEnumerator	CorrectLatestPrice( ProductDetail[] list ){
			// Wraps _CorrectLatestPrice so callers can run it as an EnhancedEnumerator; the last
			// step yields an EndEnumerator holding the list.
			return _CorrectLatestPrice(list).AsEnhanced();
		}

		/// <summary>
		/// Updates each product's price from the store: waits for any running payment, runs the
		/// platform price getter, and turns test mode off when the getter succeeds.
		/// </summary>
		private IEnumerator _CorrectLatestPrice( ProductDetail[] list ) {
			if(list == null || 0 >= list.Length) {
				AppDbg.Debug.LogError("Empty ProductList");
				yield break;
			}
			InAppPurchaseManager manager = Singleton<InAppPurchaseManager>.GetInstance();
			// 支払い中、開始直後は取得を行えないので、全ての処理が終わるまで待つ
			// 支払い手続き中の場合でもTestMode時の場合のみ以下の処理を行えるようにする
			float getPriceTimer = 0f;
			// Waits frame by frame while a real payment runs, giving up once the accumulated time
			// reaches GET_PRICE_TIME_LIMIT_SEC.
			while(manager.IsPaymentProcessing && false == manager.IsTestMode) {
				yield return null;
				getPriceTimer += Time.deltaTime;
				if(GET_PRICE_TIME_LIMIT_SEC <= getPriceTimer) {
					AppDbg.Debug.LogError("Error TestMode PaymentProcessing");
					yield break;
				}
			}
			// Unlike _callPayment this uses Application.platform directly, so the editor takes the
			// PC getter.
			RuntimePlatform platform = Application.platform;
			IEnumerator getter = null;
			if( RuntimePlatform.Android == platform ) {
				getter = _getPriceAndroid(manager, list);
			} else if ( RuntimePlatform.IPhonePlayer == platform ) {
				getter = _getPriceiOS(manager, list);
			} else {
				getter = _getPricePC(manager, list);
			}
			if ( null == getter ) {
				AppDbg.Debug.LogError("getPrice function is nil");
				yield break;
			}
			while ( getter.MoveNext() ) {
				yield return getter.Current;
			}
			// After MoveNext returns false, Current still holds the getter's last yield; a final
			// false stops here without turning test mode off.
			bool? getResult = getter.Current as bool?;
			if ( getResult.HasValue && !getResult.Value ) {
				yield break;
			}

			// 通信終わったら。
			// TestModeを解除して終了。
			_endGetPrice();
			// 通信終わった後の調整
			yield return new EndEnumerator(list);
			yield break;
		}

		/*
		 * 処理終了
		 * */
		private void	_endGetPrice() {
			// Turns the manager's test mode off after a successful price fetch.
			Singleton<InAppPurchaseManager>.GetInstance().SetTestMode(false);
		}

		/*
		 * AsyncのAndroid用関数
		 * Androidは、一括でProductを受け取る
		 * */
		private IEnumerator _getPriceAndroid(InAppPurchaseManager manager, ProductDetail[] list) {

			// Requests details for every product id in one call, waits for the manager, then
			// copies each price that is non-negative and different from the current one.
			ProductDetail[]	dataList		=	list;
			ProductDetail	detail			=	null;
			int				price			=	0;
			string[]		productIds		=	new string[dataList.Length];

			for ( int i = 0; i < dataList.Length; i++ ) {
				detail				=	dataList[i];
				productIds[i]		=	detail.product_id;
			}
			// A refused request yields false so the caller stops.
			bool requestRet = manager.RequestProductDetails( productIds );
			if(false == requestRet) {
				DebugLog.PrintErrorNC("requestProductDetails() failed");
				yield return false;
				yield break;
			}
			IEnumerator waiter = _waitManager(manager);
			while ( waiter.MoveNext() ) {
				yield return waiter.Current;
			}
			bool? waitResult = waiter.Current as bool?;
			if ( waitResult.HasValue && !waitResult.Value ) {
				yield return false;
				yield break;
			}
			for ( int i = 0; i < dataList.Length; i++ ) {
				detail				=	dataList[i];
				price				=	manager.GetTestProductPrice(detail.product_id);
				// A negative price means the manager returned no price for that product, so it is
				// skipped.
				if( 0 > price || detail.price == price ) {
					continue;
				}
				detail.price		=	price;
			}
			yield return true;
			yield break;
		}


		/*
		 * AsyncのiOS用関数
		 * 一つづつProductを受け取る
		 * */
		private IEnumerator _getPriceiOS(InAppPurchaseManager manager, ProductDetail[] list) {

			// Fetches prices one product at a time by starting a test-mode purchase for each and
			// reading back the price the manager reports.
			ProductDetail[]	dataList	=	list;
			ProductDetail	detail		=	null;
			int				price		=	0;
			
			int				index		=	0;
			string 			productId	= string.Empty;
			int				productPrice	=	0;

			// Test mode stays on after this getter; _endGetPrice turns it off only after a
			// successful run.
			manager.SetTestMode(true);
			do {

				detail				=	list[index];
				productId			=	detail.product_id;
				productPrice		=	detail.price;
				// Products the manager refuses to start are skipped, leaving their price
				// unchanged.
				if ( manager.StartPayment( productId ) ) {
					IEnumerator waiter = _waitManager(manager);
					while ( waiter.MoveNext() ) {
						yield return waiter.Current;
					}
					bool? waitResult = waiter.Current as bool?;
					if ( waitResult.HasValue && !waitResult.Value ) {
						yield return false;
						yield break;
					}
					price				=	manager.GetTestProductPrice(productId);
					/*----
					 * 現在の支払い情報を最新の情報に更新する。
					 */
					if ( 0 == index ) {
						// If the first product's price is missing or unchanged, the rest are not
						// queried and the run reports success.
						if ( 0 > price || productPrice == price ) {
							// Phaseをフォームに戻して終了。
							yield return true;
							yield break;	
						}
					}
					// A changed price is written only when the product at this index still has the
					// id that was queried.
					if ( 0 <= price && productPrice != price ) {
						if( dataList.Length < index ) {
							DebugLog.PrintErrorNC( "Invalid TestModeIndex {0}", index);
							yield return false;
							yield break;	
						}
						detail			=	dataList[index];
						if ( productId != detail.product_id ) {
							DebugLog.PrintErrorNC( "Diff TestMode product_id {0} != {1}", productId, detail.product_id);
							yield return false;
							yield break;
						}
						detail.price			=	price;
					}
				}
				index++;
			} while ( index != dataList.Length );
			yield return true;
			yield break;
		}

		/*
		 * AsyncのPC用関数
		 * */
		private IEnumerator _getPricePC(InAppPurchaseManager manager, ProductDetail[] list) {
			// PC has no store prices, so this only waits briefly and reports success.
			yield return new WaitForSeconds(0.3f);
			yield return true;
			yield break;
		}
		private IEnumerator _waitManager(InAppPurchaseManager manager) {
			// Each frame adds deltaTime and yields true; it fails on timeout or when payment is
			// disabled, and after processing stops the result depends on IsLastError.
			float testModeTimer = 0f;
			do {
				testModeTimer += Time.deltaTime;
				if(TEST_MODE_TIME_LIMIT_SEC < testModeTimer) {
					DebugLog.PrintErrorNC("Timeout TestMode");
					yield return false;
					yield break;
				}
				if ( false == manager.IsEnablePayment ) {
					DebugLog.PrintErrorNC("Disable Payment");
					yield return false;
					yield break;
				}
				yield return true;
			} while ( manager.IsPaymentProcessing );

			// Current after the loop is the final value, true or false, which the price getters
			// read through waiter.Current.
			if ( manager.IsLastError ) {
				DebugLog.PrintErrorNC("Error GetPrice");
				yield return false;
				yield break;
			} else {
				yield return true;
				yield break;
			}
		}
#endregion

		//スマセリが使用するものを突っ込む
		public void CreateProductDetailDic(ProductData[] list)
		{

			// Rebuilds the product dictionary from the first detail of each product, skipping
			// empty ids; a duplicate id keeps the later entry, and an empty or null list leaves
			// the dictionary empty.
			_productDetailInfo.Clear();
			if(list == null || 0 >= list.Length) {
				AppDbg.Debug.LogError("Empty ProductList");
				return;
			}
			
			for ( int i = 0; i < list.Length; i++ ) {
				ProductData productData = list[i];
				if ( string.IsNullOrEmpty(productData.detail[0].product_id) ) {
					continue;
				}
				_productDetailInfo[productData.detail[0].product_id] = productData.detail[0];
			}
		}

		
		/// <summary>
		/// Names the five IPaymentNotification callbacks in order, with _Max equal to their count.
		/// </summary>
		protected enum PurchaseValidFunctionName
		{
			processing,
			paymentInfo,
			lastErrorInfo,
			lastCancelInfo,
			lastDeferredInfo,
			_Max,
		}
		#endregion InAppPurchase functions
	}
}
