/*
 * Builds and runs a single help menu. createInstance loads the help_list data and the menu prefab,
 * attaches this controller to the prefab root, and then loads one button prefab to use as the row
 * template. Only after that does initializeObject set up the scroll list, the title and the close
 * button. The list is filled after a delay with one row per help_list entry, and each row opens
 * the tutorial dialog named by its entry's prefab_name. OpenDialog and Finish drive the Animator,
 * and m_Animator is only set once initialization has reached that inner callback. Until then,
 * SetDisp does nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using AppDbg;
using App.Scene;
using Zenlavan;
using App;
using System.Linq;


namespace App {
public class HowToDialogCtrl : MonoBehaviour {
	/// <summary>
	/// Passed as the object name to the list-view setup in createList.
	/// </summary>
	static readonly string 		PRESENT_LISTVIEW_NAME = "HowToListView";			// 受取るリストのオブジェクト名
	/// <summary>
	/// The one live controller. It is set inside createInstance's prefab callback and cleared at
	/// the end of CloseDialogCo, so isCreateInstance is true from the prefab load until the close
	/// animation has finished.
	/// </summary>
	private static HowToDialogCtrl		m_instance;         // インスタンス

	// ウィンドウ用データ
	public HowToDialogCtrl.UIWork mUIWork = new HowToDialogCtrl.UIWork();

	// データの管理用
	public State			m_State;        // 状態管理

	private RectTransform	m_ContentRoot;      // コンテンツ

	private GameObject		m_MenuSetTopGameObject;     // 本体

	/// <summary>
	/// Template row loaded under the scroll content and kept inactive; mUIWork.objSrcItem refers to
	/// the same object.
	/// </summary>
	private GameObject		m_BtnBaseObject;
	private GameObject		m_ChildTop;
	private Animator		m_Animator;         

	private Text			mTextId;        // サーバから来る語源となった ID 

	private Text			mTextLogin;     // サーバから来る、最後にログインしたSEQ 

	private Text			mTextName;      // サーバから来る、名前情報 
	private Button			m_NameButton;       // 名前編集ボタン 
	private Button			m_CloseButton;      // 戻る 

	private Action			m_EndCallback;      // 終了後のコールバック

	/// <summary>
	/// The createInstance caller's callback. It runs only after the template row has loaded and
	/// initializeObject has completed.
	/// </summary>
	private Action			m_CreateCallBack;

	public LocalizedTextMapper	mTextMap = null;

	/// <summary>
	/// The help_list rows, loaded on the first getMaxList call. A row's index is the count stored
	/// in its ReceiveDataOne.
	/// </summary>
	private List<help_list> mList;

	/// <summary>
	/// Finds a descendant of aObj by relative path and passes it to aAct. It silently does nothing
	/// if the object, path, child or action is missing, so callers cannot tell a missing child from
	/// success.
	/// </summary>
	private Action<GameObject, string, Action<GameObject>>	FindAction = (aObj, aStr, aAct)=>{
		if ( !aObj ) return;
		if ( String.IsNullOrEmpty( aStr )) return;
		var	xTrans = aObj.transform.FindChild( aStr );
		if ( !xTrans ) return;
		if ( aAct == null ) return;
		aAct( xTrans.gameObject ); };

	//------------------------------------------------------------------
	/** isCreateInstance
	 */
	public static bool isCreateInstance()
	{
		return (m_instance != null);
	}
	/** getInstance
	 */
	public static HowToDialogCtrl getInstance()
	{
		return m_instance;
	}

	/** createInstance
	 * シーンに与えられたTransformにオブジェクト作成
	 */
	public static void createInstance( Action	callback )
	{
		// If a controller already exists, no second menu is loaded and the callback runs at once.
		// m_instance is assigned before the template row finishes loading, so a call made during
		// that window also returns at once, before initializeObject has run.
		if ( m_instance != null ){
			if ( callback != null ){ callback(); }
			return;
		}

		UIManager	xUIManager	= SingletonGO<UIManager>.GetInstance();
		// The menu is parented to the parent of the UIRootMain content, not to that content
		// itself.
		Transform xNewparent					= xUIManager.GetRootContent( "UIRootMain").parent;

		string 	xPrefabName			= "UI_Canvas_Menu_List";
		string 	xItemPrefabName		= "UI_Parts_Btn_Menu_List_Child";
		
		// Queues help_list loading ahead of the menu prefab load; getMaxList reads that data when
		// the list is built.
		CoroutineManager.Serializer xCoroutine = CoroutineManager.BeginSerializer();
		xCoroutine.Add( SingletonGO<LocalParamManager>.GetInstance().LoadData<help_list>(null ));
		xCoroutine.Add( ResourceLoader.LoadPrefab( "UI/Menu/Menu.assetbundle", xPrefabName, xNewparent ), obj=> {
			GameObject xObj = obj as GameObject;
			if( null == xObj ) return null;
			SingletonGO<ShareBundleManager>.Instance.AddData( xObj );
			
			m_instance = xObj.AddComponent<HowToDialogCtrl>();
			m_instance.m_CreateCallBack = callback;
			
			// The template load and the rest of initialization happen only if this content path
			// exists. If it is missing, the callback never runs and m_State keeps its default
			// value, Idle.
			m_instance.FindAction( xObj, "UI_Layout_Menu_List/Content/Scroll View/Viewport/Content", (aObj)=>{
				m_instance.m_ChildTop = aObj;
				var xLoad = CoroutineManager.BeginSerializer();
				xLoad.Add( ResourceLoader.LoadPrefab( "UI/Menu/Menu.assetbundle", xItemPrefabName, m_instance.m_ChildTop.transform ), obj2=>{
					m_instance.m_BtnBaseObject = obj2 as GameObject;
					if ( m_instance.mUIWork != null ){
						// objSrcItem is assigned even when the load returned null. The next check
						// then stops initialization and leaves the create callback uncalled.
						m_instance.mUIWork.objSrcItem = m_instance.m_BtnBaseObject;
					}
					if( null == m_instance.m_BtnBaseObject ) return null;
					// The template is hidden; it only serves as the item source handed to the list
					// view.
					m_instance.m_BtnBaseObject.SetActive( false );
					// initializeObject needs m_ChildTop and the template row to be set, which is
					// why it runs inside this innermost callback.
					m_instance.initializeObject();
					m_instance.m_State	= State.Idle;
					if ( m_instance.m_CreateCallBack != null ){
						m_instance.m_CreateCallBack();
					}
					return null;
				}).AsStart();
			});
			return null; } ).AsStart();
	}

	//------------------------------------------------------------------
	/** setParent
	 * 親オブジェクトの登録
	 */
	public void setParent( Transform parent )
	{
		// Moves the whole menu, since the controller sits on the prefab root.
		m_instance.transform.SetParent( parent );
	}

	//------------------------------------------------------------------
	/** initializeObject
	 * オブジェクトの初期化
	 */
	protected void	initializeObject()
	{
		// The controller was added to the prefab root, so the root is this component's own
		// gameObject.
		m_MenuSetTopGameObject	= gameObject;

		// setObject searches every descendant by name, inactive ones included.
		m_Animator				= setObject<Animator>( m_MenuSetTopGameObject.transform, "UI_Layout_Menu_List");

		// The scroll view must be stored before createList runs, because createList passes it to
		// the list-view setup.
		m_instance.FindAction( m_MenuSetTopGameObject, "UI_Layout_Menu_List/Content/Scroll View", (aSv)=>{
			if ( mUIWork != null ){
				mUIWork.scrollView = aSv.GetComponent<RectTransform>();
			}
		});

		createList();

		// HowToGetText adds the "5000." key prefix, so this looks up "5000.HowTo_Title".
		FindAction(m_MenuSetTopGameObject, "UI_Layout_Menu_List/Content/Point/Title/Text_Title", aObj=>{
			var xText = aObj.GetComponent<Text>();
			if ( xText ){
				xText.text = HowToGetText( "HowTo_Title"); }});

		// 戻るボタンのセットアップ 
		var xOne = m_Animator.transform.FindChild( "Content/Btn_Set/Btn_One" );
		// The close button is optional. If Btn_One is missing, no close handler is attached and
		// the menu can only be closed through Cancel or Finish.
		if( xOne != null )
		{
			m_CloseButton		= setObject<Button>( xOne, "UI_Parts_Btn_NO_Child" );
			if( m_CloseButton != null ){
				// Pressing the button calls onButtonCallback, which runs Finish.
				SingletonGO<UIManager>.GetInstance().SetButtonEvent( UIManager.LibraryType.uGUI, m_CloseButton.gameObject, onButtonCallback );
				m_CloseButton.GetComponentInChildren<Text>().text = getText( "Setting_Close" );
			}
		}

		// テキストの 反映
		UpdateText();
	}

	// リストアイテム生成
	object itemDataChangedCallback(GameObject target, object[] cbParams)
	{
		// cbParams comes from ListView.OnItemDataChanged as {listItem, itemData}. Rows whose data
		// is not a ReceiveDataOne are left untouched.
		var item = cbParams[0] as PresentItem;
		var itemData = cbParams[1] as ListItemData;
		if( item == null || itemData == null ) return null;
		var data = itemData.ItemData as ReceiveDataOne;
		if( data == null ) return null;
		
		GameObject go = item.gameObject;
		if( go == null ) return null;

		var xButton = go.GetComponent<Button>();
		if ( xButton ){
			// This callback can run again for the same row, so earlier listeners are removed
			// first. Without this, one click would call onBtnReceiveOne once for every binding.
			xButton.onClick.RemoveAllListeners();
			xButton.onClick.AddListener( ()=>{
				onBtnReceiveOne( data );
			});
		}
		FindAction( go, "Pos/Text ", (aObj)=>{
			Text xText = aObj.GetComponent<Text>();
			if ( xText ){
				xText.alignment = TextAnchor.MiddleLeft;
				// The label is the help_list title at index count; an index past the list gives an
				// empty label.
				xText.text = getButtonName( data.count );
			}
		});

		go.SetActive( true );
		
		return null;
	}

	// リスト作成:遅延実行
	public void createListWaitExec()
	{
		//1対1でデータ生成
		var xWork = mUIWork;
		// Does nothing if createList did not produce a list view.
		var xListView = xWork.listView;
		if( xListView == null ) return;

		// Adds one row per help_list entry. With 5 entries, keys "0" to "4" carry counts 0 to 4,
		// so row i maps to mList[i].
		for (int i=0; i < getMaxList(); ++i) {
			xListView.AddItemData<ListItemData>( i.ToString(), new ReceiveDataOne() {
				count = i,
			});
		}
		//整列
		xListView.RepositionItem();
		xListView.ScrollPosition = new Vector2( 0, 1 );
	}

	//------------------------------------------------------------------
	/** createList
	 */
	protected void createList()
	{
		var xUIManager		= SingletonGO<UIManager>.GetInstance();
		if( xUIManager == null ) return;

		var xWork			= mUIWork;
		if ( xWork == null ) return;
		// A second call on the same instance keeps the existing list view.
		if( xWork.listView != null ) return;
		// Sets up a vertical list with one item per line and capacity equal to the help_list
		// count. It uses the hidden template row as the item source and PresentItem as the item
		// component.
		xWork.listView 		= FreeUtil.InitListView<ListView>( ListViewBase.Direction.Vertical
														, xWork.scrollView
														, PRESENT_LISTVIEW_NAME
														, xWork.objSrcItem
														, typeof(PresentItem)
														, 1, getMaxList());
		if( xWork.listView ){
			// Data changes on rows are routed to itemDataChangedCallback, which sets each row's
			// label and click handler.
			xWork.listView.SetItemDataChangedCallback( itemDataChangedCallback );
		}

		var xListView = xWork.listView;
		if( xListView == null ) return;

		//登録されているオブジェクトとデータ
		xListView.RemoveItemDataAll();
		// Rows and data are cleared so the delayed fill starts from an empty list. Invoke then
		// finds createListWaitExec by its name string 0.3 seconds later, so renaming that method
		// stops the list from filling.
		xListView.RemoveItemAll();

		//作成はすぐに行わない
		Invoke( "createListWaitExec", 0.3f );
	}

	// Btn_Receive_One
	public void onBtnReceiveOne( ReceiveDataOne aData ){
		if ( aData == null ) return;
		// Returns without doing anything while the tutorial manager's IsEndDialog is true.
		if ( SingletonGO<TutorialManager>.Instance.IsEndDialog()) return;
		var xName = getHelpName( aData.count );
		Present.dbgLog( " [Btn] : HowTo >> onBtnReceiveOne >> Call [" + xName + "] No [" + aData.count.ToString() + "]");
		// Any current tutorial dialog is destroyed. The selected one is then loaded by prefab name
		// and started at index 0 once loading completes.
		SingletonGO<TutorialManager>.Instance.DestroyDialog();
		SoundPlayer.OK();
		CoroutineManager.BeginSerializer()
					.Add( CoroutineManager.Coroutine( ()=> SingletonGO<TutorialManager>.Instance.LoadDialog( xName ), null ))
					.Add( ()=>{
						SingletonGO<TutorialManager>.Instance.StartDialog( 0 );
						return null; } )
					.AsStart();
	}

	
	//------------------------------------------------------------------
	/** onButtonCallback
	 */
	protected virtual object onButtonCallback( GameObject target, object cbParam ){
		Finish();
		return null;
	}
	//------------------------------------------------------------------
	/** Cancel
	 * キャンセルの処理 => 戻るボタンと等価
	 */
	public void Cancel()
	{
		// Clears the Home sub-scene's back-button callback, if that scene exists, and then takes
		// the same Finish path as the close button.
		var xScene = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>( false );
		if ( xScene ){
			xScene.ClearBackBtnCB();
		}
		Finish();
	}
	
	//------------------------------------------------------------------
	/** Update
	 */
	void Update()
	{

	}

	//------------------------------------------------------------------
	/** setObject
	 */
	protected T setObject<T>( Transform parent, string name )
	{
		// Logs an error and returns default (null for components) when the parent is missing or no
		// descendant has exactly that name.
		if( parent == null )
		{
			AppDbg.Debug.LogError( string.Format( "{0} parent is not found. ", name ));
			return default(T);
		}

		// Inactive children are included; if names are duplicated, the first match in this array
		// wins.
		Transform[] strms	= parent.GetComponentsInChildren<Transform>( true );

		Transform trans		= System.Array.Find( strms, (obj)=>( obj.name == name ));
		if( trans != null )
		{
			return trans.GetComponent<T>();
		}

		AppDbg.Debug.LogError( string.Format( "{0} / {1} object is not found.", parent.name, name ));
		return default(T);
	}

	/** UpdateText
	 */
	private void UpdateText()
	{
	}

	//------------------------------------------------------------------
	/** OpenDialog
	 * 設定UIを開く処理
	 * @param endCallback[in]  終了時に呼ばれるコールバック
	 */
	public void OpenDialog( Action endCallback = null )
	{
		// State goes to Open here, to Active once the open coroutine runs, to End in Finish, and
		// back to Idle after the end callback.
		m_State				= State.Open;
		m_EndCallback		= endCallback;

		// コルーチンを 登録する
		SingletonGO<CoroutineManager>.GetInstance().StartCO( "OpenSettingDialog", OpenDialogCo() );
	}

	/** OpenDialogCo
	 * 設定UIを開く コルーチン処理
	 */
	private IEnumerator OpenDialogCo()
	{
		// Fires the Animator's Open trigger; nothing is shown if m_Animator was never found.
		SetDisp( true );

		m_State					= State.Active;

		yield return new EndEnumerator();
	}

	//------------------------------------------------------------------
	/** Finish
	 * 処理を終了して、ウィンドウを消す
	 */
	public void Finish()
	{
		// The close coroutine is started here, and the end callback is queued in a separate
		// serializer, not after CloseDialogCo. So this code does not order the callback after the
		// close animation.
		m_State					= State.End;

		SoundPlayer.OK();

		SingletonGO<CoroutineManager>.GetInstance().StartCO( "CloseSettingDialog", CloseDialogCo() );
		CoroutineManager.BeginSerializer()
						.Add( ()=>{
							if( m_EndCallback != null ) m_EndCallback();
							m_State = State.Idle;
							return null; } )
						.AsStart( "Save Option" );
	}

	/** CloseDialogCo
	 * 設定UIを閉じる コルーチン処理
	 */
	private IEnumerator CloseDialogCo()
	{
		// Fires the Close trigger and waits one frame before polling the Animator.
		SetDisp( false );

		yield return null;

		// Polls layer 0 every frame until it is in the Hide state. If Hide is never reached, the
		// menu is never destroyed and m_instance stays set.
		while( true )
		{
			AnimatorStateInfo animatorStateInfo = m_Animator.GetCurrentAnimatorStateInfo( 0 );
			if( animatorStateInfo.IsName( "Hide" ) == false )
			{
				yield return null;
				continue;
			}

			break;
		}

		if( m_MenuSetTopGameObject )
		{
			Destroy( m_MenuSetTopGameObject );
			m_MenuSetTopGameObject = null;
		}

		// Clearing m_instance lets the next createInstance call load a fresh menu.
		Destroy( m_instance );
		m_instance = null;

		yield return new EndEnumerator();
	}

	public void SetDisp( bool aFlag ){
		if( m_Animator == null ){
			return;
		}

		if( aFlag ){
			m_Animator.SetTrigger( "Btn_One" );
			m_Animator.ResetTrigger( "Open" );
			m_Animator.SetTrigger( "Open" );
			UpdateText();
		}
		else{
			m_Animator.ResetTrigger( "Close" );
			m_Animator.SetTrigger( "Close" );
		}
	}

	public string getText( string aID ){
		// The text mapper is fetched on first use and then cached. getText("Setting_Close") looks
		// up "5000.Setting_Close", and the method returns an empty string when no mapper is
		// available.
		if ( mTextMap == null ) mTextMap = Singleton<LocalizeManager>.GetInstance().TextMapper;
		if ( mTextMap != null ){
			return mTextMap.GetText( "5000." + aID );
		}
		return string.Empty;
	} // get

	public string HowToGetText( string aKey, params object[] args )
	{
		string ret	= string.Empty;
		if ( mTextMap == null ) mTextMap = Singleton<LocalizeManager>.GetInstance().TextMapper;
		if ( mTextMap != null ){
			ret		= mTextMap.GetText( "5000." + aKey );
		}
		
		if ( !String.IsNullOrEmpty( ret ) && ret != string.Empty ){
			// Formats the text with args; for example, "{0} items" with 3 gives "3 items". Missing
			// or empty text gives an empty string.
			return String.Format( ret, args );
		}
		return string.Empty;
	} // get
	
	public int getMaxList(){
		if ( mList == null ){
			// Loaded once and cached, so later changes to the help_list data are not seen by this
			// instance.
			mList = new LocalParamGetter<help_list>().ToList();
		}
		return mList.Count;
	}

	public string getButtonName( int aOfs ){
		// Any index at or past the list size returns an empty string.
		if ( getMaxList() <= aOfs ) return string.Empty;
		return mList[aOfs].title;
	}

	public string getHelpName( int aOfs ){
		if ( getMaxList() <= aOfs ) return string.Empty;
		return mList[aOfs].prefab_name;
	}

	/** ReceiveDataOne
	 * 受取りデータ
	 */
	public class ReceiveDataOne
	{
		/// <summary>
		/// Index into mList for this row, set in createListWaitExec.
		/// </summary>
		public int	count;
	}

	//------------------------------------------------------------------
	/** PresentItem
	 */
	public class PresentItem : ListItem
	{
		/** initializeItem
		 */
		protected override void initializeItem()
		{
			// Unlike ListItem.initializeItem, this does not fill graphicComponent, so
			// GetCachedGraphic returns null on these rows. It still registers click notification
			// and reports to the owning ListView.
			AddEventNotifier<UIClickEventNotifier>( gameObject, this );
			
			listView	= OwnerListView as ListView;
			if( null != listView ){
				listView.OnItemInitialize( this );
			}
		}
	}

	/** UIWork
	 */
	public class UIWork
	{
		public ListView			listView;
		public RectTransform	scrollView;
		public GameObject		objSrcItem;
	}

	/** State
	 */
	public enum State
	{
		/// <summary>
		/// Idle is also the default before initialization finishes.
		/// </summary>
		Idle	= 0,
		Open	= 1,
		Active	= 2,
		End		= 3,
	}
}

}
