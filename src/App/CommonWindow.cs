/*
 * Singleton front end that opens a CmnWindowCtrl popup from the shared prefab with either two
 * buttons or one, and turns the popup's payloads into plain actions. Each SetUp creates a new
 * window under the UIRootMain parent and stores the caller's actions in fields that the dialog
 * callback reads. The window is opened through UIManager only when isTop is set. SetCloseCallBack,
 * SetCancelable and SortCanvas act on the most recently created window.
 */
using UnityEngine;
using Zenlavan;
using UnityEngine.UI;

namespace App
{
	public class CommonWindow : SingletonGO<CommonWindow> {


		/// <summary>
		/// These fields are read when the callback runs, not when it is created, so a later SetUp
		/// replaces the actions that an earlier window would call.
		/// </summary>
		System.Action 	CallBackLeftButton 		= null;
		System.Action 	CallBackRightButton 	= null;
		System.Action 	CallBackOneButton 	= null;

		CmnWindowCtrl mCmnWindowCtrl;

		public void SetUp( string titleId, string mainId
			, string leftId
			, string rightId
			, System.Action leftAct
			, System.Action rightAct
			, bool isOpen = true
			, bool isCloseButton = true
			, bool isTop = true
			, bool isCancelable = true
			, int closeParam = 0 ){
			// Without the UIRootMain content nothing is created, and the previous window, if any,
			// stays current.
			if( null == UIManager.GetInstance().GetRootContent("UIRootMain") )
			{
				return;
			}
			// Payload 0 runs the left action and 1 runs the right. For -1 (close button or
			// Cancel), closeParam 0 runs left, closeParam 1 runs right, and any other value runs
			// nothing. A null param runs nothing.
			mCmnWindowCtrl = UIManager.GetInstance().CreateDialog<CmnWindowCtrl>( SingletonGO<ShareBundleManager>.Instance.GetDataPrefab( "UI_Canvas_Window_PopUP" ) 
				, UIManager.GetInstance().GetRootContent("UIRootMain").parent, 0.15f, ( DialogBase dlg, DialogBase.CallbackType cbType, object[] param ) => {
				// DialogCtrlからの通知を届ける
				if (param != null && (int)param[0] == 0) {
					if( null != CallBackLeftButton ){
						CallBackLeftButton();
					}
				}else if (param != null && (int)param[0] == 1) {
					if( null != CallBackRightButton ){
						CallBackRightButton();
					}
				}else if (param != null && (int)param[0] == -1) {
					if( closeParam == 0 ){
						if( null != CallBackLeftButton ){
							CallBackLeftButton();
						}
					}else if( closeParam == 1 && null != CallBackRightButton ){
						CallBackRightButton();
					}
				}
				return null;
			} );
			// The texts are set right after creation, before any open, so the title visibility
			// chosen on open sees them.
			mCmnWindowCtrl.SetTextTwoButton( titleId, mainId, leftId, rightId );
			CallBackLeftButton 		= leftAct;
			CallBackRightButton 	= rightAct;
			mCmnWindowCtrl.SetCloseButton( isCloseButton );
			mCmnWindowCtrl.SetButtonAnime( "Btn_Two" );
			// When isTop is false, the window is created and configured but not opened here.
			if( isTop ){
				UIManager.GetInstance().OpenDialog(mCmnWindowCtrl);
			}

			// Only a false value is written; otherwise the window keeps its own setting.
			if( !isCancelable ){
				mCmnWindowCtrl.IsCancelable = isCancelable;
			}

		}
		public void SetUp( string titleId, string mainId
			, string btnId
			, System.Action btnAct
			, bool isOpen = true
			, bool isCloseButton = true
			, bool isTop = true
			, bool isCancelable = true ){
			if( null == UIManager.GetInstance().GetRootContent("UIRootMain") )
			{
				return;
			}
			// Any payload, including one from the close button or Cancel, runs the single action.
			mCmnWindowCtrl = UIManager.GetInstance().CreateDialog<CmnWindowCtrl>( SingletonGO<ShareBundleManager>.Instance.GetDataPrefab( "UI_Canvas_Window_PopUP" ) 
				, UIManager.GetInstance().GetRootContent("UIRootMain").parent, 0.15f, ( DialogBase dlg, DialogBase.CallbackType cbType, object[] param ) => {
				// DialogCtrlからの通知を届ける
				if( null != CallBackOneButton ){
					CallBackOneButton();
				}
					return null;
				} );
				mCmnWindowCtrl.SetTextOneButton( titleId, mainId, btnId );
				CallBackOneButton 	= btnAct;
				mCmnWindowCtrl.SetCloseButton( isCloseButton );
				mCmnWindowCtrl.SetButtonAnime( "Btn_One" );
				if( isTop ){
					UIManager.GetInstance().OpenDialog(mCmnWindowCtrl);
				}
				if (!isCancelable) {
					mCmnWindowCtrl.IsCancelable = isCancelable;
				}
				
			}
			/// <summary>
			/// A null act clears the current window's close callback.
			/// </summary>
			public void SetCloseCallBack( System.Action act = null ){
				if( null != mCmnWindowCtrl ){
					mCmnWindowCtrl.SetCloseCallBack( act );
				}
			}

			public void SetCancelable(bool iscancel) {
				if (null != mCmnWindowCtrl) {
					mCmnWindowCtrl.IsCancelable = iscancel;
				}
			}

			/// <summary>
			/// The OK sound plays only when a left action is set.
			/// </summary>
			private void CallLeftButton(){
			if( null != CallBackLeftButton ){
				SoundPlayer.OK();
				CallBackLeftButton();
			}
		}
		private void CallRightButton(){
			if( null != CallBackRightButton ){
				SoundPlayer.OK();
				CallBackRightButton();
			}
		}
		/// <summary>
		/// Plays the cancel sound and clears the current window's close callback.
		/// </summary>
		private void CallCloseButton(){
			SoundPlayer.CANCEL();
			SetCloseCallBack();
		}


		/// <summary>
		/// The OK sound plays only when a single-button action is set.
		/// </summary>
		private void CallOneButton(){
			if( null != CallBackOneButton ){
				SoundPlayer.OK();
				CallBackOneButton();
			}
		}
		public void SortCanvas( int sort ){
			if( null != mCmnWindowCtrl ){
				mCmnWindowCtrl.SortCanvas( sort );
			}
		}

	}

}
