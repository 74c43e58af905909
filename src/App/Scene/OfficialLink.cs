/*
 * Runs the official-link dialog as a sub scene over Home. StartScene takes Home's back button and
 * hides its footer, then either creates the dialog controller with isFinish or calls isFinish
 * directly. isFinish parents the dialog under UIRootMain's parent and opens it with finalizeScene,
 * which restores Home's footer and menu list and then exits the scene.
 */
using UnityEngine;


using UnityEngine.UI;
using System;
using App.WebAPI;
using Zenlavan;

namespace App.Scene
{
	[SLua.DoNotToLua]
	public class OfficialLink : SceneBase
	{
		private Home				m_HomeScene = null;
		private RectTransform		m_ContentRoot = null;
		/// <summary>
		/// Assigned only inside isFinish.
		/// </summary>
		private OfficialLinkDialogCtrl	m_SettingDialog;

		protected override void StartScene() 
		{
			AppDbg.Debug.Log("Option");
				
			m_HomeScene = SceneManager.Instance.RootScene.GetSubScene<Home>();
			if (m_HomeScene)
			{
				m_HomeScene.SetBackBtnHandler(this.OnBackButton);
				m_HomeScene.OutFooterMenu();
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
			
			Action isFinish = ()=>
			{
				m_SettingDialog = OfficialLinkDialogCtrl.getInstance();
				m_SettingDialog.setParent(SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent);
				// finalizeScene is handed to the dialog so closing it restores Home and exits this
				// scene.
				m_SettingDialog.OpenDialog(finalizeScene);
			};

			CoroutineManager.BeginSerializer()
				//一度閉じられている場合は起動できないようにしておく
				.Add(CoroutineManager.If (
					 condition: () => { return OfficialLinkDialogCtrl.isCreateInstance() == false; },
					 success: CoroutineManager.BeginSerializer()
					 .Add(()=>{
							OfficialLinkDialogCtrl.createInstance(isFinish);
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
			// Back presses cancel through the controller singleton directly, whether or not
			// m_SettingDialog has been set; true is always returned.
			if( OfficialLinkDialogCtrl.getInstance() ) OfficialLinkDialogCtrl.getInstance().Cancel();

			return true;
		}

		protected override void UpdateScene() { }

		protected override void DestroyScene() { }
	}
}
