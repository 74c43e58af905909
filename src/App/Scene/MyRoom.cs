/*
 * Runs the MyRoom settings dialog as a sub scene over Home. StartScene hides Home's footer, takes
 * Home's back button and then either creates the dialog controller with isFinish or calls isFinish
 * directly; isFinish parents the dialog under UIRootMain's parent and opens it with finalizeScene,
 * which restores Home and exits. OnNameChange hides the dialog and enters ChangeName, and
 * EndSubSceneNotify re-registers the back handler when ChangeName ends.
 */
using UnityEngine;


using UnityEngine.UI;
using System;
using App.WebAPI;
using Zenlavan;

namespace App.Scene
{
	[SLua.DoNotToLua]
	public class MyRoom : SceneBase
	{
		private Home				m_HomeScene = null;
		private RectTransform		m_ContentRoot = null;
		/// <summary>
		/// Assigned only inside isFinish; until then OnBackButton and OnDispMainDialog do nothing.
		/// </summary>
		private MyRoomDialogCtrl	m_SettingDialog;

		protected override void StartScene() 
		{
			AppDbg.Debug.Log("Option");
				
			m_HomeScene = SceneManager.Instance.RootScene.GetSubScene<Home>();
			if (m_HomeScene)
			{
				m_HomeScene.OutFooterMenu();
				m_HomeScene.SetBackBtnHandler(this.OnBackButton);
			}
				
			m_ContentRoot = SingletonGO<UIManager>.GetInstance().GetRootContent() as RectTransform;

			//変数にデリゲートをセット
			Action finalizeScene = ()=>{
				if (m_HomeScene)
				{
					m_HomeScene.InFooterMenu();
					m_HomeScene.SetInteractableFooterMenu(true);
					m_HomeScene.MenuListSetDisp(true);
				}
				Exit();
			};
			
			Action isFinish = ()=>{
				m_SettingDialog = MyRoomDialogCtrl.getInstance();
				m_SettingDialog.setParent(SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent);
				m_SettingDialog.OpenDialog(finalizeScene);
			};

			// An existing controller is reattached to this scene and marked as not closing before
			// the serializer runs.
			if(MyRoomDialogCtrl.isCreateInstance()){
				MyRoomDialogCtrl.getInstance().IsCloseScene = false;
				MyRoomDialogCtrl.getInstance().ParentScene = this;
			}
		
			CoroutineManager.BeginSerializer()
				//一度閉じられている場合は起動できないようにしておく
				.Add(CoroutineManager.If (
					 condition: () => { return MyRoomDialogCtrl.isCreateInstance() == false; },
					 success: CoroutineManager.BeginSerializer()
					 .Add(()=>{
							MyRoomDialogCtrl.createInstance(this, isFinish);
						    return null;
						 }),
					 success_param: CoroutineManager.BeginSerializer()
					 .Add(()=>{ 
							   isFinish(); 
				               return null;
						 })
				)).AsStart();
		}

		private object OnBackButton( GameObject target, object[] cbParams ) {
			// Back presses close the dialog through its close button; true is always returned.
			if( m_SettingDialog ) m_SettingDialog.CloseButton();

			return true;
		}

		protected override void UpdateScene() { }

		protected override void DestroyScene() { }

		/// <summary>
		/// The dialog is hidden before ChangeName starts so the two do not show together.
		/// </summary>
		public void OnNameChange()
		{
			OnDispMainDialog( false );
			EntrySubScene<ChangeName>();
		}

		public void OnDispMainDialog( bool aDisp )
		{
			if( m_SettingDialog ) m_SettingDialog.SetDisp( aDisp );
		}

		/// <summary>
		/// Returns null when SceneManager or its root is missing or no Home sub scene exists;
		/// otherwise the root's MyRoom sub scene.
		/// </summary>
		public static MyRoom GetInstance()
		{
			//MyRoomが生成されているか、Homeがいるかどうか
			if( SceneManager.Instance != null && SceneManager.Instance.RootScene != null ){
				Home homeScene = SceneManager.Instance.RootScene.GetSubScene<Home>();
				if( homeScene ) return SceneManager.Instance.RootScene.GetSubScene<MyRoom>();
			}
			return null;
		}

		protected override void EndSubSceneNotify( SceneBase endScene, EndStatus endStatus, object resultParam )
		{
			// ChangeName takes over Home's back button while open, so the handler must be restored
			// here.
			if( endScene is ChangeName )
			{
				//設定画面に戻ったときに戻るボタンの機能を再登録
				if( m_HomeScene ) m_HomeScene.SetBackBtnHandler(this.OnBackButton);
			}
		}
	}
}
