/*
 * Builds and runs a menu dialog with six buttons that open web pages, text windows and the saved
 * birthday. createInstance loads the window prefab first, then the button template prefab into the
 * scroll content. Only after both loads does it attach this component, build the list and call the
 * caller's callback. OpenDialog plays the open animation. Finish or Cancel plays the close
 * animation, waits for the Animator to reach Hide, then destroys the window and clears the static
 * m_instance, which holds the single live dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;


/// <summary>
/// OtherDialog
/// </summary>
namespace App
{

	/// <summary>
	/// Added at runtime to the loaded window prefab; the static members guard creation and hand out
	/// the single live instance.
	/// </summary>
	public class OtherDialogCtrl : MonoBehaviour{

		// 受け取り
		public class ReceiveDataOne{
			/// <summary>
			/// Row index, 0 through 5 as set in createListWaitExec; it selects both the button
			/// label key and the branch taken in onBtnReceiveOne.
			/// </summary>
			public Int32 count = 0;
		}

		// プレゼントリストアイテム
		public class PresentItem : ListItem{
			// UIClickEventNotifierコンポーネントの追加
			protected override void initializeItem()
			{
				// Adds a click notifier to each row, then hands the row to its owner; if the owner
				// is not a ListView the cast gives null and that step is skipped.
				AddEventNotifier<UIClickEventNotifier>(gameObject,this);
				listView = OwnerListView as ListView;
				if(null != listView){listView.OnItemInitialize(this);}
			}
		}



		////////////////////////////////////////////////////////////
		private static readonly string PRESENT_LISTVIEW_NAME = "HowToListView";
		/// <summary>
		/// Shared between the load callbacks and createList: objSrcItem is the row template and
		/// scrollView the rect the list is built in, and createList needs both set before it runs.
		/// </summary>
		public class UIWork {
			public ListView						listView		= null;
			public RectTransform				scrollView		= null;
			public GameObject					objSrcItem		= null;
		}

		//---------------------------------------------------
		// インスタンス生成有無.
		public static bool isCreateInstance(){
			return m_instance != null;
		}

		// インスタンス取得.
		public static OtherDialogCtrl getInstance(){
			return m_instance;
		}

		// インスタンス生成.
		public static void createInstance( Action callback){
			// A call while an instance exists does not load again; it only runs the callback at
			// once.
			if (m_instance != null) {
				if(null != callback){ callback(); }
				return;
			}

			Transform parent = SingletonGO<UIManager>.GetInstance().GetRootContent( "UIRootMain" ).parent;

			// リソースパス.
			string name01 = "UI_Canvas_Menu_List";
			string prefabName01 = "UI_Parts_Btn_Menu_List_Child";

			//---------------------------------------------------
			CoroutineManager.Serializer seriarizer = CoroutineManager.BeginSerializer();
			// The load completes asynchronously and the lambda receives the instantiated object; a
			// null result ends creation without calling the callback.
			seriarizer.Add(
				ResourceLoader.LoadPrefab("UI/Menu/Menu.assetbundle", name01, parent), (obj)=>{
				// 生成したプレハブを取得する.
				GameObject gameObj = obj as GameObject;
				if(null == gameObj){return null;}

				SingletonGO<ShareBundleManager>.Instance.AddData(gameObj);

				// リストにアタッチ.
				m_instance = gameObj.AddComponent<OtherDialogCtrl>();
				// The callback is stored on the instance because it is invoked only inside the
				// nested load below, after the button template exists.
				m_instance.m_CreateCallBack = callback;

				// If this content path is not found, FindAction skips the lambda, so the template
				// is never loaded and the creation callback never runs.
				m_instance.FindAction (gameObj,"UI_Layout_Menu_List/Content/Scroll View/Viewport/Content", (aObj) => {
					m_instance.m_ChildTop = aObj;

					// ロード順管理のためシリアライザを使用する
					CoroutineManager.Serializer seriarizer2 = CoroutineManager.BeginSerializer();
					seriarizer2.Add(
						ResourceLoader.LoadPrefab("UI/Menu/Menu.assetbundle", prefabName01, m_instance.m_ChildTop.transform), (obj2) => {

							// 生成したプレハブを取得する.
							m_instance.m_BtnBaseObject = obj2 as GameObject;
							if( m_instance.mUIWork != null ){
								// objSrcItem is set before the null check, so createList later
								// sees the same template, or null, as m_BtnBaseObject.
								m_instance.mUIWork.objSrcItem	= m_instance.m_BtnBaseObject;
							}
							if(null == m_instance.m_BtnBaseObject){return null;}


							// 生成したオブジェクトは非アクティブにしておく
							m_instance.m_BtnBaseObject.SetActive(false);
							// initializeObject runs here so the list is built only after the row
							// template has been assigned.
							m_instance.initializeObject();
							m_instance.m_State = State.Idle;

							// コールバックの呼び出し
							if(null != m_instance.m_CreateCallBack)
							{
								m_instance.m_CreateCallBack();
							}

							return null;
						}
					).AsStart();
				});

				return null;
			});

			seriarizer.AsStart();
		}

		public void setParent( Transform parent ){
			// Reparents the static instance, which is this same object while one dialog exists.
			m_instance.transform.SetParent( parent );
		}


		/// <summary>
		/// 生成後のオブジェクトの初期化設定
		/// </summary>
		protected void initializeObject()
		{
			m_MenuSetTopGameObject		= this.gameObject;
			// setObject searches every descendant, inactive ones included, and takes the first
			// child with a matching name.
			m_Animator					= setObject<Animator>(m_MenuSetTopGameObject.transform,"UI_Layout_Menu_List");

			// The scroll view rect is stored before createList runs, because createList passes it
			// to InitListView.
			FindAction (m_MenuSetTopGameObject,"UI_Layout_Menu_List/Content/Scroll View", (aSv) => {
				if( mUIWork != null ){
					mUIWork.scrollView = aSv.GetComponent<RectTransform>();
				}
			});

			createList();

			// タイトル
			FindAction (m_MenuSetTopGameObject,"UI_Layout_Menu_List/Content/Point/Title/Text_Title", (aObj) => {
				Text t = aObj.GetComponent<Text>();
				if(t)
				{
					// OtherToGetText adds the 5000. prefix, so this looks up 5000.Other_Title.
					t.text = OtherToGetText("Other_Title");
				}
			});


			// ボタン
			var sceneBtnSet = m_Animator.transform.FindChild("Content/Btn_Set/Btn_One");
			if( sceneBtnSet != null ){
				m_CloseButton = setObject<Button>( sceneBtnSet, "UI_Parts_Btn_NO_Child" );
				if(m_CloseButton!=null){
					// A click on this button goes through onButtonCallback to Finish.
					SingletonGO<UIManager>.GetInstance().SetButtonEvent( UIManager.LibraryType.uGUI, m_CloseButton.gameObject, onButtonCallback );
					m_CloseButton.GetComponentInChildren<Text>().text = getText("Setting_Close");
				}
			}

			UpdateText();
		}

		/// <summary>
		/// Called by the ListView when a row is bound to data: cbParams holds the row, then its
		/// ListItemData, and rows whose data is not a ReceiveDataOne are left unchanged.
		/// </summary>
		private object itemDataChangedCallback( GameObject target, object[] cbParams ){
			PresentItem				listItem	= cbParams[ 0 ] as PresentItem;
			ListItemData			itemData	= cbParams[ 1 ] as ListItemData;
			if( null == listItem || null == itemData ){	return null;	}

			var data = ( itemData.ItemData as ReceiveDataOne );
			if (data == null) return null;

			GameObject listItemObject	= listItem.gameObject;
			if( listItemObject == null ){return null;}

			Button btn = listItemObject.GetComponent<Button>();
			if(btn)
			{
				// If a row is bound again, its old listener is cleared first; otherwise one click
				// would also run the actions of its earlier data.
				btn.onClick.RemoveAllListeners();
				btn.onClick.AddListener(()=>{
					onBtnReceiveOne(data);
				});
			}

			FindAction (listItemObject,"Pos/Text ", (aObj) => {
				Text t = aObj.GetComponent<Text>();
				if(t)
				{
					// The label key is built from the count; for count 3 the lookup is
					// 5000.Other_Btn_3.
					t.text = OtherToGetText("Other_Btn_"+data.count.ToString());
				}
			});

			listItemObject.SetActive( true );
			return null;
		}

		public void createListWaitExec(){
			var listView = mUIWork.listView;
			if( listView == null ){ return; }

			// Adds six rows with counts 0 to 5, each keyed by its index string; each count maps to
			// one branch of onBtnReceiveOne.
			for( Int32 i=0; i < 6; ++i ){
				listView.AddItemData<ListItemData>( i.ToString(), new ReceiveDataOne(){count = i} );
			}
			listView.RepositionItem();
			listView.ScrollPosition  = new Vector2( 0.0f , 1.0f );

		}

		protected void createList(){
			UIManager uiMgr = SingletonGO<UIManager>.GetInstance();
			if(uiMgr==null){return;}

			if( mUIWork == null ){return;}

			// Returns if the list already exists, so a repeated call does not create a second
			// ListView.
			if( mUIWork.listView != null ){return;}


			// Uses objSrcItem as the row template and PresentItem as the row type, which is why
			// itemDataChangedCallback can cast cbParams[0] to PresentItem.
			mUIWork.listView =  FreeUtil.InitListView<ListView>(ListViewBase.Direction.Vertical, mUIWork.scrollView, PRESENT_LISTVIEW_NAME, mUIWork.objSrcItem, typeof(PresentItem), 1, 30);
			if( mUIWork.listView ){
				mUIWork.listView.SetItemDataChangedCallback( itemDataChangedCallback );
			}

			var listView = mUIWork.listView;
			if( listView == null ){ return; }

			// Clears data and rows so the delayed fill starts from an empty list.
			listView.RemoveItemDataAll();
			listView.RemoveItemAll();

			// Invoke finds the method by its name string, so renaming createListWaitExec would
			// stop the fill without a compile error.
			Invoke("createListWaitExec", 0.3f);//次フレーム処理しないと位置ぐちゃる
		}



		/// <summary>
		/// 各ボタン押下されたときの処理
		/// </summary>
		public void onBtnReceiveOne(ReceiveDataOne aData){
			SoundPlayer.OK ();
			App.Scene.Present.dbgLog (" [Btn] : Other >> onBtnReceiveOne " + aData.count.ToString ());
			if (aData == null) { return; }


			var textMapper = Singleton<LocalizeManager>.GetInstance().TextMapper;

			// 利用規約
			if (aData.count == 0) {
				var webView = CmnDialogUtil.CreateWebview (
					              null, MenuDefine.GetAgreePolicyURL (), textMapper.GetText ("10.WebView_Title_AgreePolicy"));
				webView.StartDisplay ();

			} else {
				// 各お知らせ系
				if (aData.count == 1) {
					SingletonGO<CommonWindow>.Instance.SetUp (textMapper.GetText ("5000.Other_Btn_1"), textMapper.GetText ("5000.Other_Copy_Message"), textMapper.GetText ("5000.Other_Btn_Close"), 
						delegate {
							SoundPlayer.CANCEL();
						}
					);
				} else if (aData.count == 2) {
					SingletonGO<CommonWindow>.Instance.SetUp (textMapper.GetText ("5000.Other_Btn_2"), textMapper.GetText ("5000.Other_Credit_Message"), textMapper.GetText ("5000.Other_Btn_Close"), 
						delegate {
							SoundPlayer.CANCEL();
						}
					);
				}
				// 特定商取引法
				else if (aData.count == 3) {
					var webView = CmnDialogUtil.CreateWebview (
						null, MenuDefine.GetSettlementLawURL (), textMapper.GetText ("10.WebView_Title_SettlementLaw"));
					webView.StartDisplay ();
				}
				// 資金決済
				else if (aData.count == 4) {
					var webView = CmnDialogUtil.CreateWebview (
						null, MenuDefine.GetSpecifiedLawURL (), textMapper.GetText ("10.WebView_Title_SpecifiedLaw"));
					webView.StartDisplay ();
				} else if (aData.count == 5) {

					// Only the year is checked: if it is non-empty, the message is formatted with
					// year, month and day as arguments {0}, {1} and {2}; if not, the unregistered
					// error text is shown.
					var birthString = SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave> ().gameUserBirthdayYear;
					if(!String.IsNullOrEmpty(birthString))
					{
						var gettext = textMapper.GetText ("5000.Other_Birthday_Message");
						var text = String.Format(gettext, 
							SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave> ().gameUserBirthdayYear,
							SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave> ().gameUserBirthdayMonth,
							SingletonGO<SaveDataManager>.Instance.GetData<GameUserDataSave> ().gameUserBirthdayDay);

						SingletonGO<CommonWindow>.Instance.SetUp (textMapper.GetText ("5000.Other_Btn_5"), text, textMapper.GetText ("5000.Other_Btn_Close"), 
							delegate {
								SoundPlayer.CANCEL();
						}
						);
					}
					else
					{
						// 未登録
						SingletonGO<CommonWindow>.Instance.SetUp (textMapper.GetText ("5000.Other_Btn_5"), textMapper.GetText ("5000.Other_Birthday_Error"), textMapper.GetText ("5000.Other_Btn_Close"), 
							delegate {
								SoundPlayer.CANCEL();
						}
						);
					}
				}
			}
		}


		/// <summary>
		/// クリックされたイベントの取得
		/// </summary>
		protected virtual object onButtonCallback(GameObject target, object cbParam){
			// 終了時処理追加
			Finish();

			return null;
		}

		//終了処理
		public void Cancel()
		{
			// Clears the Home sub-scene's back-button callback, if that sub-scene exists, before
			// closing.
			var mainScene = Singleton<SceneManager>.Instance.RootScene.GetSubScene<App.Scene.Home>();
			if (mainScene) {
				mainScene.ClearBackBtnCB();
			}
			Finish();
		}
		private void Update(){
		}
		/// <summary>
		/// オブジェクトの取得
		/// </summary>
		protected T setObject<T>(Transform parent, string name)
			{
				// Returns default, which is null for components, and logs when the parent or named
				// child is missing; a child found without a T also gives null but is not logged.
				if (parent == null)
				{
					AppDbg.Debug.LogError(string.Format("{0} parent is not found. ", name));
					return default(T);
				}
				var child = parent.GetComponentsInChildren<Transform>(true);
				var findobj = System.Array.Find(child, (obj) => { return obj.name == name; });
				if (findobj != null)
				{

					return findobj.GetComponent<T>();
				}
				else
				{
					AppDbg.Debug.LogError(string.Format("{0} / {1} object is not found.", parent.name, name));
					return default(T);
				}
			}
		
		/// <summary>
		/// 文字設定
		/// </summary>
		private void UpdateText()
		{
		}
			
		
		/// <summary>
		/// ダイアログを表示する
		/// </summary>
		public void OpenDialog( Action endCallback = null ){
			// m_State becomes Open here, Active in OpenDialogCo, End in Finish and Idle again
			// after the end callback.
			m_State = State.Open;
			m_EndCallback = endCallback;

			SingletonGO<CoroutineManager>.GetInstance().StartCO( "OpenSettingDialog", OpenDialogCo() );
		}

		private IEnumerator OpenDialogCo(){
			// ダイアログ表示
			SetDisp( true );

			m_State = State.Active;

			yield return new EndEnumerator();
		}

		/// <summary>
		/// ダイアログを閉じる
		/// </summary>
		public void Finish(){
			// The close coroutine and the end-callback step are started separately; the callback
			// is not chained after CloseDialogCo.
			m_State = State.End;


			SoundPlayer.OK();

			SingletonGO<CoroutineManager>.GetInstance().StartCO( "CloseSettingDialog", CloseDialogCo() );

			CoroutineManager.BeginSerializer().Add(() => {
				if(null != m_EndCallback){m_EndCallback();}
				this.m_State = State.Idle;

				return null;
			}).AsStart("Save Option");
		}

		/// <summary>
		/// ダイアログ非表示アニメーション
		/// </summary>
		private IEnumerator CloseDialogCo(){


			SetDisp( false );
			// Waiting one frame lets the Close trigger be processed before the state is polled.
			yield return null;


			// Polls layer 0 every frame with no timeout; the window is destroyed only after the
			// Animator enters a state named Hide.
			while(true)
			{
				AnimatorStateInfo info = m_Animator.GetCurrentAnimatorStateInfo(0);
				if(info.IsName("Hide"))
				{
					break;
				}
				else
				{
					yield return null;
				}
			}

			if(m_MenuSetTopGameObject){
				GameObject.Destroy( m_MenuSetTopGameObject );
				m_MenuSetTopGameObject = null;
			}
			// Destroying the component and clearing m_instance lets a later createInstance build a
			// new dialog.
			GameObject.Destroy (m_instance);
			m_instance = null;
			yield return new EndEnumerator();
		}

		public void SetDisp( Boolean aFlag ){
			if( m_Animator == null ) return;

			if (aFlag)
			{
				m_Animator.SetTrigger ("Btn_One");

				// Btn_One is set first, then Open is reset and set again so that only one Open
				// trigger is pending.
				m_Animator.ResetTrigger("Open");
				m_Animator.SetTrigger ("Open");
				UpdateText ();

			}
			else
			{
				m_Animator.ResetTrigger ("Close");
				m_Animator.SetTrigger ("Close");
			}
		}

		public string getText(string aID)
		{
			// The mapper is fetched once and cached; if none is found, the method returns an empty
			// string.
			if(mTextMap==null)
			{
				mTextMap = Singleton<LocalizeManager>.GetInstance().TextMapper;
			}
			if(mTextMap!=null)
			{
				return mTextMap.GetText("5000." + aID);
			}

			return string.Empty;
		}

		public String OtherToGetText(String aKey,params object[] args){
			string str = string.Empty;
			if(mTextMap==null)
			{
				mTextMap = Singleton<LocalizeManager>.GetInstance().TextMapper;
			}
			if(mTextMap!=null)
			{
				str = mTextMap.GetText("5000." + aKey);
			}

			// String.Format with no args returns text without placeholders unchanged, but throws a
			// FormatException if the text has placeholders such as {0}.
			if(!String.IsNullOrEmpty(str) && str!=string.Empty)
			{
				return String.Format (str,args);
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// 初期化用の delegate
		/// </summary>
		private Action<GameObject,String,Action<GameObject>> FindAction = (aObj, aStr, aAct) => {	
			// The bool casts use Unity's object check, so destroyed objects count as missing; the
			// path is slash-separated and relative to aObj, and the action runs before FindAction
			// returns.
			if( ((bool)aObj) && (!String.IsNullOrEmpty(aStr)) ){
				Transform aTgt = aObj.transform.FindChild( aStr );
				if( ((bool)aTgt) && (aAct!=null) )
				{
					aAct.Invoke( aTgt.gameObject );
				}
			}

		};

	#region OtherDialog
	// 静的インスタンス.
		private static OtherDialogCtrl m_instance = null;

		// UI制御ステート.
		public enum State
		{
			Idle,
			Open,
			Active,
			End,
		}

		public State m_State;

		// UI処理.
		public UIWork								mUIWork						= new UIWork();
		private RectTransform						m_ContentRoot;
		private GameObject							m_MenuSetTopGameObject; //メニュー最上部

		private GameObject							m_BtnBaseObject;	// ボタンのベースオブジェクト
		private GameObject							m_ChildTop;			// ベースボタンの格納場所

		private Animator							m_Animator;			// bite制御用animator

		private Text								mTextId;
		private Text								mTextLogin;
		private Text								mTextName;

		private Button								m_NameButton	= null;
		private Button								m_CloseButton	= null;
		private Action								m_EndCallback	= null;
		private Action								m_CreateCallBack= null;

		public Zenlavan.LocalizedTextMapper			mTextMap;

	#endregion

	}
}
