/*
 * Drives a pop-up shortcut menu over the Home scene. Awake registers the object with the UI
 * manager, hooks every menu button to OnChangeMenu and hides the object. MenuIN shows the menu and
 * plays the Open trigger. A button press or Close plays the Close animation and waits for it to
 * finish before hiding the object. SetHomeScene must be called before MenuIN, which uses the Home
 * reference without a null check.
 */
using UnityEngine;
using UnityEngine.UI;


using Zenlavan;

namespace App
{
	public class HomeShortCut : MonoBehaviour
	{
		private UIPartsRoot							mUIPartsRoot 		= null;
		private Scene.Home							mHomeScene			= null;
		private Animator							mInOutAnimator		= null;
		private bool								mIsInteractable		= false;
		private Button[]							mMenuButtons		= null;

		public void SetHomeScene( Scene.Home home )
		{
			mHomeScene = home;
			UIUtil.SetButtonDisable(mMenuButtons, (GameObject obj) => {
				return mHomeScene.IsDisableMenu(obj.name);
			});
		}


		public bool IsInteractable
		{
			get { return mIsInteractable; }
		}


		void Awake()
		{
			UIManager uiMngr = SingletonGO<UIManager>.GetInstance(true);
			mUIPartsRoot		= uiMngr.AddObject("HomeShortCut", gameObject, typeof(UIPartsRoot)) as UIPartsRoot;
			mInOutAnimator		= mUIPartsRoot.FindComponent<Animator>("UI_Layout_Menu_PopUP");

			GameObject content	= mUIPartsRoot.FindChildGameObject("UI_Layout_Menu_PopUP/Content/Scroll_Size/Scroll View/Viewport/Content");
			if(null != content)
			{
				mMenuButtons	= content.GetComponentsInChildren<Button>(true);

				UIUtil.AddEventHandler(mMenuButtons, this.OnChangeMenu);
			}

			gameObject.SetActive(false);
		}


		private object OnChangeMenu(GameObject target, object[] cbParams){

			if(null == mHomeScene)return null;
			if(null == target)return null;

			// The inquiry button only opens an external page; the menu stays open and no menu
			// change happens.
			if(target.name.Equals("Button_Inquiry"))
			{
				Application.OpenURL("http://support.example/contact/faq_list/1835");
				return null;
			}
			
			mHomeScene.SetRaycast(true);

			SoundPlayer.OK();

			MenuOut( target, null );

			return null;
		}
		

		public void Close()
		{
			if(null != mHomeScene)mHomeScene.SetRaycast(true);
			MenuOut(null, null);
		}
		

		public void MenuIN()
		{
			if(null == mInOutAnimator)return;
			
			gameObject.SetActive(true);
			mHomeScene.SetRaycast(false);

			SetInteractable(true);

			mInOutAnimator.ResetTrigger("Open");
			mInOutAnimator.SetTrigger("Open");
		}


		private void MenuOut( GameObject target, object menuParam )
		{
			if(null == mInOutAnimator)return;

			mInOutAnimator.ResetTrigger("Close");
			mInOutAnimator.SetTrigger("Close");
			
			SetInteractable(false);

			// The one-frame wait gives the Animator time to enter the Close state; without it
			// IsMenuOut would still see the previous state and report the menu as out at once.
			CoroutineManager.BeginSerializer()
            .Add(CoroutineManager.WaitForFrames(1))
            .Add(CoroutineManager.While(()=>{
				return IsMenuOut() ? null : (object)true;
			}))
            .Add(CoroutineManager.Function(()=>{
				gameObject.SetActive(false);

				// A pressed button switches Home to the menu named after that button; Close passes
				// no target, so it only hides the menu.
				if(null != target)
				{
					mHomeScene.ChangeMenu(target.name, null, target, true);
					mHomeScene.SetInteractableFooterMenu(false);
				}

				return null;
			}))
            .AsStart("MenuOut");
		}


		public bool IsMenuOut()
		{
			// Only the Close state on layer 0 counts as still closing; any other state, including
			// one before Close has started, reads as out.
			if( mInOutAnimator.GetCurrentAnimatorStateInfo(0).IsName("Close") )
			{
				return false;
			}
			return true;
		}


		public void SetInteractable(bool b)
		{
			if(null == mUIPartsRoot)return;

			mIsInteractable = b;
			mUIPartsRoot.ApplyComponentAction<Button>((Behaviour comp)=>{
				(comp as Button).interactable = b;
			});
		}
	}
}
