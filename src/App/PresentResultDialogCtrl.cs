/*
 * Shows a popup with one row per entry of the list passed to createInstance, each row showing that
 * entry's text and count. createInstance loads the popup prefab once and attaches this component.
 * It then builds the rows by cloning a hidden Element template and calls the callback. OpenDialog
 * plays the open animation. Finish or Cancel triggers the close animation, waits for the Animator
 * to reach Hide, then destroys the window and clears the static instance so another popup can be
 * created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;

namespace App
{
	/// <summary>
	/// PresentResultDialog.
	/// </summary>
	public class PresentResultDialogCtrl : MonoBehaviour
	{
		private static readonly string PRESENT_BUNDLE_NAME = "ui/menu/submenu_pretent.assetbundle";
		private static readonly string PRESENT_PREFAB_NAME = "UI_Canvas_SubMenu_Pretent_PopUP_Child";


		//---------------------------------------------------
		// インスタンス生成有無.
		public static bool isCreateInstance(){
			return m_instance != null;
		}

		// インスタンス取得.
		public static PresentResultDialogCtrl getInstance(){
			return m_instance;
		}

		// インスタンス生成.
		public static void createInstance( Action callback, List<App.Scene.Present.PresentResultList> aList ){
			// If a popup already exists, aList is ignored and the callback runs at once.
			if (m_instance != null) {
				if(null != callback){ callback(); }
				return;
			}

			Transform parent = SingletonGO<UIManager>.GetInstance().GetRootContent( "UIRootMain" ).parent;

			// リソースパス.
			// ロード順管理のためシリアライザを使用する
			CoroutineManager.Serializer seriarizer = CoroutineManager.BeginSerializer();
			seriarizer.Add(
				ResourceLoader.LoadPrefab( PRESENT_BUNDLE_NAME, PRESENT_PREFAB_NAME,
					SingletonGO<UIManager>.GetInstance().GetRootContent( "UIRootMain" ).parent ), (obj)=>{

					// 生成したプレハブを取得する.
					GameObject gameObj = obj as GameObject;
					// A failed load ends here without calling the callback.
					if(null == gameObj){return null;}

					SingletonGO<ShareBundleManager>.Instance.AddData(gameObj);

					// リストにアタッチ.
					m_instance = gameObj.AddComponent<PresentResultDialogCtrl>();

					// Rows are built before the state is set and the callback runs, so the caller
					// receives a filled popup.
					m_instance.initializeObject( aList );
					m_instance.m_State = State.Idle;

					// コールバックの呼び出し
					if(null != callback)
					{
						callback();
					}

					return null;
				}
			);

			seriarizer.AsStart();
		}

		public void setParent( Transform parent ){
			m_instance.transform.SetParent( parent );
		}


		/// <summary>
		/// 生成後のオブジェクトの初期化設定
		/// </summary>
		protected void initializeObject( List<App.Scene.Present.PresentResultList> aList )
		{
			m_RootGameObject		= this.gameObject;
			m_Animator				= setObject<Animator>(m_RootGameObject.transform,"UI_Layout_Window");

			FindAction (m_RootGameObject,"UI_Layout_Window/Content/UI_Parts_Btn_Close_Child", (aObj) => {
				// The window's close child is removed immediately; closing goes through the
				// Btn_One button set up below.
				UnityEngine.GameObject.DestroyImmediate (aObj);
			});
			FindAction (m_RootGameObject,"UI_Layout_Window/Content/Point/Scroll View/Viewport/Content/Element", (aObj) => {
				m_SrcObj					= aObj;
				// The template stays hidden; only its clones are shown.
				m_SrcObj.SetActive (false);
			});
			for (Int32 i = 0; i < aList.Count; i ++){
				// Each clone goes under the template's parent and is named by its index ("0", "1",
				// …); the Element template must have been found above, and an empty list adds no
				// rows.
				GameObject addItem = UnityEngine.GameObject.Instantiate (m_SrcObj,m_SrcObj.transform.parent) as GameObject;
				addItem.name = i.ToString();
				addItem.SetActive (true);
				FindAction (addItem,"pos/Text", (aObj) => {
					Text t = aObj.GetComponent<Text>();
					if(t)
					{
						// FindAction runs the lambda before returning, so i is still the current
						// iteration's index when it is read here.
						t.text = aList[i].text;
					}
				});
				FindAction (addItem,"pos/Text_Num", (aObj) => {
					Text t = aObj.GetComponent<Text>();
					if(t)
					{
						// count is assigned straight to Text.text, so it is already a string.
						t.text = aList[i].count;
					}
				});
			}
			// ボタン
			var sceneBtnSet = m_Animator.transform.FindChild("Content/Btn_Set/Btn_One");
			if( sceneBtnSet != null ){
				m_CloseButton = setObject<Button>( sceneBtnSet, "UI_Parts_Btn_NO_Child" );
				if(m_CloseButton!=null){
					// A click on this button goes through onButtonCallback to Finish.
					SingletonGO<UIManager>.GetInstance().SetButtonEvent( UIManager.LibraryType.uGUI, m_CloseButton.gameObject, onButtonCallback );
				}
			}

			FindAction (m_RootGameObject,"UI_Layout_Window/Content/Point/Text", (aFind) => {
				Text t = aFind.GetComponent<Text>();
				// getText adds the 1350. prefix, so this looks up 1350.Present_ResultDialogTitle.
				if( t ){ t.text = getText( "Present_ResultDialogTitle" ); }
			});

			UpdateText();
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
			m_State = State.End;


			SoundPlayer.OK();

			SingletonGO<CoroutineManager>.GetInstance().StartCO( "CloseSettingDialog", CloseDialogCo() );

			// The end callback is queued on its own serializer and is not chained after
			// CloseDialogCo.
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
			yield return null;


			while(true)
			{
				// Polls layer 0 every frame with no timeout until a state named Hide is reached.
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

			if(m_RootGameObject){
				GameObject.Destroy( m_RootGameObject );
				m_RootGameObject = null;
			}
			// Clearing m_instance lets createInstance build a new popup.
			GameObject.Destroy (m_instance);
			m_instance = null;
			yield return new EndEnumerator();
		}

		public void SetDisp( Boolean aFlag ){
			if( m_Animator == null ) return;

			if (aFlag)
			{
				m_Animator.SetTrigger ("Btn_One");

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

		public String getText(string aKey,params object[] args){
			string str = string.Empty;
			if(mTextMap==null)
			{
				mTextMap = Singleton<LocalizeManager>.GetInstance().TextMapper;
			}
			if(mTextMap!=null)
			{
				str = mTextMap.GetText("1350." + aKey);
			}

			// With no args, String.Format returns text without placeholders unchanged but throws
			// on placeholders such as {0}.
			if(!String.IsNullOrEmpty(str) && str!=string.Empty)
			{
				return String.Format(str,args);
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
			// The bool casts treat destroyed objects as missing; the lambda runs synchronously
			// only when both the object and the child path exist.
			if( ((bool)aObj) && (!String.IsNullOrEmpty(aStr)) ){
				Transform aTgt = aObj.transform.FindChild( aStr );
				if( ((bool)aTgt) && (aAct!=null) )
				{
					aAct.Invoke( aTgt.gameObject );
				}
			}
		};

	#region PresentResultDialog
	// 静的インスタンス.
		private static PresentResultDialogCtrl m_instance = null;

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
		private GameObject							m_RootGameObject;

		private Animator							m_Animator;			// bite制御用animator

		private GameObject							m_SrcRoot;
		private GameObject							m_SrcObj;

		private Button								m_CloseButton	= null;
		private Action								m_EndCallback	= null;

		public Zenlavan.LocalizedTextMapper			mTextMap;

	#endregion

	}
}
