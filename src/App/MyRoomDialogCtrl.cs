/*
 * Builds and runs the player-profile popup for the my-room scene as a single shared instance.
 * createInstance loads the popup prefab under the parent of the main UI root, attaches this
 * component and runs initializeObject. initializeObject resolves the Animator, the three profile
 * texts and the name and close buttons, then fills the texts from the player data. OpenDialog and
 * Finish move m_State through Open, Active, End and back to Idle. They drive the Animator through
 * SetDisp, and Finish then runs the end callback that OpenDialog stored.
 */
using AppDbg;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Zenlavan;

namespace App
{
	public class MyRoomDialogCtrl : MonoBehaviour
	{
		//--	------------------------------------------------
		//! メンバ
		//--	------------------------------------------------
		private static MyRoomDialogCtrl m_instance;			///< 自身のインスタンス

		/// <summary>
		/// Lifecycle of one open/close cycle: Idle after creation, Open while opening, Active once
		/// shown, End while closing, and Idle again after the end callback has run.
		/// </summary>
		public enum State
		{
			Idle,
			Open,
			Active,
			End
		}

		/// <summary>
		/// Guard flag read by CloseButton; in the shown code, only initializeObject and this setter
		/// clear it.
		/// </summary>
		public bool IsCloseScene
		{
			set{ m_IsCloseScene = value;	}
			get{ return m_IsCloseScene;	}
		}

		public State m_State						= State.Idle;
		private RectTransform	m_ContentRoot			= null;		///< 画面要素に配置するルート
		private GameObject		m_MenuSetTopGameObject	= null;		///< メニュー画面TOP
		private Animator		m_Animator				= null;		///< Animator

		private Text			mTextId = null;
		private Text			mTextLogin = null;
		private Text			mTextName = null;
		private Button			m_NameButton = null;

		private Button			m_CloseButton				= null;		///< 閉じるボタン
		private System.Action	m_EndCallback				= null;
		private bool			m_IsCloseScene				= false;	// 閉じているウィンドウ？

		// マイルームシーンの参照先
		private App.Scene.MyRoom	mParentScene;
		public App.Scene.MyRoom	ParentScene{set{ mParentScene=value;}}

		public LocalizedTextMapper mTextMap;

		// 子オブジェクトを検索して見つかった場合に処理を行う
		private System.Action<GameObject, string, System.Action<GameObject>> FindAction = (GameObject aObj, string aStr, System.Action<GameObject> aAct) => {
			if (aObj && !string.IsNullOrEmpty(aStr)) {
				Transform child = aObj.transform.FindChild(aStr);
				if (child && aAct != null) {
					aAct(child.gameObject);
				}
			}
		};

		//--	------------------------------------------------
		//! パブリック関数
		//--	------------------------------------------------

		/// <summary>
		/// インスタンスの生成チェック
		/// <summary>
		public static bool isCreateInstance()
		{
			return(m_instance != null);
		}
		public static MyRoomDialogCtrl getInstance()
		{
			return m_instance;
		}
		/// <summary>
		/// When an instance already exists, the callback runs at once and nothing is loaded.
		/// Otherwise the prefab is loaded asynchronously, and the callback runs only after the
		/// component is attached and initialized. If the load yields no GameObject, the callback is
		/// never called and m_instance stays null.
		/// </summary>
		public static void createInstance(App.Scene.MyRoom aThis,System.Action callback)
		{
			// 生成済
			if (m_instance != null)
			{
				if(callback != null)
				{
					callback();
				}
				return;
			}
			
			// Menuシーンから参照するので、親は１層上
			Transform root = SingletonGO<UIManager>.GetInstance(true).GetRootContent ("UIRootMain").parent;

			// 生成
			const string name = "UI_Canvas_Menu_MyRoom_PopUP_Child";
			
			var coro = CoroutineManager.BeginSerializer ();

			coro.Add(
				ResourceLoader.LoadPrefab (
				"UI/Menu/Menu.assetbundle"
				, name, root, true), delegate(object obj) {
					
					// Registering with ShareBundleManager comes before AddComponent, and
					// initializeObject comes before the parent scene and state are set.
					GameObject obj1 = (obj as GameObject);
					if(obj1 == null)
					{
						return null;
					}
					SingletonGO<ShareBundleManager>.Instance.AddData(obj1);
					m_instance = obj1.AddComponent<MyRoomDialogCtrl>();
					m_instance.initializeObject ();
					m_instance.mParentScene = aThis;
					m_instance.m_State = State.Idle;
					
					if(callback != null)
					{
						callback();
					}
					
					return null;
				}
			);

			coro.AsStart ();
		}
		/// <summary>
		/// Reparents the shared instance's object, whatever component this call is made on.
		/// </summary>
		public void setParent(Transform parent)
		{
			m_instance.transform.SetParent (parent);
		}
		//--	------------------------------------------------
		//! プロテクト関数
		//--	------------------------------------------------
		//! 自身の初期化処理
		protected void initializeObject()
		{
			m_IsCloseScene = false;
			m_MenuSetTopGameObject = this.gameObject;
			// The Animator must be found first, because the name and close button lookups below
			// search from m_Animator's transform.
			m_Animator = this.setObject<Animator>(m_MenuSetTopGameObject.transform,"UI_Layout_Menu_MyRoom_PopUP_Child");

			FindAction (m_MenuSetTopGameObject
			            , "UI_Layout_Menu_MyRoom_PopUP_Child/Content/Point/ID/Text_MyID_Num"
			            , (GameObject aObj) => {
				mTextId = aObj.GetComponent<Text> ();
			});
			FindAction (m_MenuSetTopGameObject
			            , "UI_Layout_Menu_MyRoom_PopUP_Child/Content/Point/Login/Text_Login"
			            , (GameObject aObj) => {
				mTextLogin = aObj.GetComponent<Text> ();
			});
			FindAction (m_MenuSetTopGameObject
			            , "UI_Layout_Menu_MyRoom_PopUP_Child/Content/Point/Name/Text_Name"
			            , (GameObject aObj) => {
				mTextName = aObj.GetComponent<Text> ();
			});

			var nameButtonParent = m_Animator.transform.FindChild ("Content/Point/Name");
			if(nameButtonParent!=null)
			{
				// setObject searches every descendant, including inactive ones, so the button is
				// found even when it sits deeper than a direct child of the Name node.
				m_NameButton = this.setObject<Button>(nameButtonParent,"UI_Parts_Btn_Normal_Child");
				if (m_NameButton != null)
				{
					SingletonGO<UIManager>.GetInstance(true).SetButtonEvent(UIManager.LibraryType.uGUI,m_NameButton.gameObject, onChangeNameCallback);
				}
			}

			var closeButtonParent = m_Animator.transform.FindChild ("Content/Btn_Set/Btn_One");
			if(closeButtonParent != null)
			{
				m_CloseButton = this.setObject<Button>(closeButtonParent,"UI_Parts_Btn_NO_Child");
				if (m_CloseButton != null)
				{
					SingletonGO<UIManager>.GetInstance(true).SetButtonEvent(UIManager.LibraryType.uGUI,m_CloseButton.gameObject, onButtonCallback);
					// The close label is filled from the localized text map when the button is
					// bound.
					m_CloseButton.GetComponentInChildren<Text>().text = getText("Setting_Close");
				}
			}
			// Fills the texts once at creation; SetDisp(true) refreshes them again on each open.
			UpdateText ();
			return;
		}
		public void CloseButton()
		{
			// Ignores repeated presses: the first call sets the flag, so later calls return until
			// the flag is cleared again.
			if (m_IsCloseScene)
				return;

			m_IsCloseScene = true;
			this.onButtonCallback (null, null);
		}
		/// <summary>
		/// Has the handler signature that SetButtonEvent expects. It also serves CloseButton, which
		/// passes nulls. The Home sub-scene's back-button callback is cleared only when that
		/// sub-scene exists.
		/// </summary>
		protected virtual object onButtonCallback(GameObject target,object cbParam)
		{
			var ptn = Singleton<SceneManager>.Instance.RootScene.GetSubScene<App.Scene.Home>();
			if (ptn) {
				ptn.ClearBackBtnCB ();
			}

			Finish ();
			return null;
		}
		//--	------------------------------------------------
		//! プライベート関数
		//--	------------------------------------------------
		// 名前変更
		protected object onChangeNameCallback(GameObject target,object cbParam)
		{
			// Falls back to the scene's static instance when no parent scene was assigned. If
			// neither exists, the press does nothing, and no sound plays.
			if (mParentScene == null) {
				mParentScene = App.Scene.MyRoom.GetInstance();
			}
			
			if (mParentScene != null){
				SoundPlayer.OK();

				mParentScene.OnNameChange();
			}

			return null;
		}
		public void Cancel()
		{
			Finish ();
		}

		void Update()
		{
		}

		/// <summary>
		/// Loads the mapper lazily on first use and prefixes the id with "5000." before the lookup.
		/// For example, "Setting_Close" is looked up as "5000.Setting_Close". Returns an empty
		/// string when no mapper is available.
		/// </summary>
		public string getText(string aID)
		{
			if (mTextMap == null) {
				mTextMap = Singleton<LocalizeManager>.GetInstance(true).TextMapper;
			}

			if(mTextMap != null){
				return mTextMap.GetText("5000." + aID);
			}
			return string.Empty;
		}
		//! 設定オブジェクト取得
		protected T setObject<T>(Transform parent,string name)
		{
			if (parent == null)
			{
				AppDbg.Debug.LogError (string.Format ("{0} parent is not found. ", name));
				return default(T);
			}
			
			Transform[] transforms = parent.GetComponentsInChildren<Transform>(true);
			Transform targetTransform = Array.Find(transforms,obj => obj.name == name);
			if (targetTransform != null)
			{
				return targetTransform.GetComponent<T>();
			}
			else
			{
				AppDbg.Debug.LogError(string.Format("{0} / {1} object is not found.",parent.name, name));
			}
			
			return default(T);
		}
		//! トグル設定
		protected void setToggle(ToggleGroup toggleGroup , Toggle toggle , Action<bool> onCallback)
		{
			// Joins the toggle to the group both ways, then forwards every value change to
			// onCallback.
			toggle.group = toggleGroup;
			toggleGroup.RegisterToggle(toggle);
			toggle.onValueChanged.AddListener((isOn) =>
			                 	{
				onCallback(isOn);
			});
		}

		private void UpdateText()
		{
			// The nickname, display id and login-day count all come from the same player data, and
			// each text is skipped when its component was not found.
			if (SingletonGO<UserDataManager>.Instance) {
				if (mTextName) {
					mTextName.text = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.nickname;
				}
				if (mTextId) {
					mTextId.text = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.viewUserUid;
				}
				if (mTextLogin) {
					mTextLogin.text = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.loginCountDay.ToString()+"日";
				}
			}
		}
		
		
		//-----------------------------------------------
		// キーコンフィグックダイアログ
		//-----------------------------------------------
		public void onBtnKeyConfig()
		{
			AppDbg.Debug.Log("onclick onBtnKeyConfig.");
		}

		//! 開く
		public void OpenDialog(Action endCallback = null)
		{
			m_State = State.Open;
			m_EndCallback = endCallback;

			SingletonGO<CoroutineManager>.GetInstance(true).StartCO("OpenSettingDialog", OpenDialogCo());
		}

		private IEnumerator OpenDialogCo()
		{
			this.SetDisp(true);
			// State turns Active as soon as the open triggers are set; it does not wait for the
			// animation.
			m_State = State.Active;

			yield return new EndEnumerator(null);
		}
		
		/// <summary>
		/// Sets End and plays the confirm sound. It then starts the close animation and, through a
		/// separate serializer, runs the stored end callback and returns the state to Idle.
		/// </summary>
		public void Finish()
		{
			m_State = State.End;
			
			SoundPlayer.OK ();
			
			SingletonGO<CoroutineManager>.GetInstance(true).StartCO("CloseSettingDialog", CloseDialogCo());
			
			CoroutineManager.BeginSerializer()
				.Add(delegate(){
					
					if(m_EndCallback !=null)
					{
						m_EndCallback();
					}
					m_State = State.Idle;
					return null;
				}).AsStart("Save Option");
		}
		private IEnumerator CloseDialogCo()
		{
			this.SetDisp(false);

			// Waits one frame so the Close trigger can take effect before the state is polled.
			yield return null;

			while(true)
			{
				// Polls Animator layer 0 each frame until it reaches the state named "Hide".
				var info = m_Animator.GetCurrentAnimatorStateInfo(0);
				
				if(info.IsName("Hide"))
				{
					break;
				}
				
				yield return null;
			}

			yield return new EndEnumerator(null);
		}
		public void SetDisp(bool aFlag)
		{
			// Does nothing until initializeObject has found the Animator.
			if (m_Animator == null)
				return;

			if (aFlag) {
				m_Animator.SetTrigger ("Btn_One");
				// Resetting before setting clears any pending Open trigger before it is raised
				// again.
				m_Animator.ResetTrigger ("Open");
				m_Animator.SetTrigger ("Open");
				UpdateText ();
			} else {
				m_Animator.ResetTrigger ("Close");
				m_Animator.SetTrigger ("Close");
			}
		}
	}
}
