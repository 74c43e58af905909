/*
 * Drives a prefab-based popup window with one or two labelled buttons, a close button and an
 * optional title. initializeObject looks up the animator, buttons and texts by fixed child paths.
 * It registers each button with UIManager so that a press reaches onButtonCallback with a payload
 * of 0, 1 or -1. Callers set the texts, the close-button visibility and the button trigger name
 * before the window opens. startDisplayAnimation reads these to fire animator triggers, and
 * endDisplayAnimation waits for the Hide state before running the one-shot close callback.
 */
using Zenlavan;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace App
{
		public class CmnWindowCtrl : DialogBase
		{

			/// <summary>
			/// Animator found under the UI_Layout_Window child; every open and close step in this
			/// class is driven through its triggers and layer-0 state.
			/// </summary>
			private Animator	animator	= null;
			private bool		isInAnim	= false;

			/// <summary>
			/// Canvas on this same object and its sorting order as read at initialization;
			/// SortCanvas later overwrites the order.
			/// </summary>
			private Canvas	mCanvas;
			private int		mDefSort;
		
			private UnityEngine.UI.Text 	MainText 	= null;
			private UnityEngine.UI.Text 	LeftText 	= null;
			private UnityEngine.UI.Text 	RightText 	= null;
			private UnityEngine.UI.Text 	OneText 	= null;
			private UnityEngine.UI.Text 	TitleText 	= null;
			private UnityEngine.UI.Button 	LeftButton 	= null;
			private UnityEngine.UI.Button 	RightButton 	= null;
			private UnityEngine.UI.Button 	CloseButton 	= null;
			private UnityEngine.UI.Button 	OneButton 	= null;

			/// <summary>
			/// Animator trigger that picks the button layout on open; CommonWindow sets it to
			/// Btn_One or Btn_Two. It must be set before the window opens, because
			/// startDisplayAnimation passes it straight to ResetTrigger and SetTrigger.
			/// </summary>
			string		mButtonAnimeName;

			/// <summary>
			/// Runs once, after the close animation reaches Hide, and is then cleared so a later
			/// close does not repeat it.
			/// </summary>
			System.Action CallBackClose = null;
			/// <summary>
			/// Chooses between the Btn_Close_Open and Btn_Close_Hide triggers on open; it stays
			/// false unless SetCloseButton is called.
			/// </summary>
			bool		mbCloseButton = false;

			protected override void initializeObject(){
				base.initializeObject();
				{
					// Needs a Canvas on this object; SortCanvas writes to it later.
					mCanvas = gameObject.GetComponent<Canvas>();
					mDefSort = mCanvas.sortingOrder;
				}
				animator = transform.FindChild( "UI_Layout_Window" ).GetComponentInChildren<Animator>();

				animator = transform.FindChild( "UI_Layout_Window" ).GetComponentInChildren<Animator>();
				// Paths are relative to this object. If a child is renamed, FindChild returns null
				// and the chained GetComponent call fails during initialization.
				LeftButton 		= transform.FindChild( "UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_NO_Child" ).GetComponent<Button>();
				RightButton 	= transform.FindChild( "UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child" ).GetComponent<Button>();
				CloseButton 	= transform.FindChild( "UI_Layout_Window/Content/UI_Parts_Btn_Close_Child" ).GetComponent<Button>();
				OneButton 		= transform.FindChild( "UI_Layout_Window/Content/Btn_Set/Btn_One/UI_Parts_Btn_OK_Child" ).GetComponent<Button>();
				MainText 		= transform.FindChild( "UI_Layout_Window/Content/Text" ).GetComponent<Text>();
				LeftText 		= transform.FindChild( "UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_NO_Child/Pos/Text" ).GetComponent<Text>();
				RightText 		= transform.FindChild( "UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child/Pos/Text" ).GetComponent<Text>();
				OneText 		= transform.FindChild( "UI_Layout_Window/Content/Btn_Set/Btn_One/UI_Parts_Btn_OK_Child/Pos/Text" ).GetComponent<Text>();
				TitleText 		= transform.FindChild( "UI_Layout_Window/Content/Point/Text_Title" ).GetComponent<Text>();

				// The title starts empty, so the open animation hides it unless a non-empty title
				// is passed to SetTextTwoButton or SetTextOneButton.
				TitleText.text = string.Empty;
		
				this.callbackFilterFlag = 6;

				if( null != OneButton )
				{
					// The single button and the left button both send 0, so a listener cannot tell
					// them apart by payload; the right button sends 1 and the close button sends
					// -1.
					UIManager.EventInfo info = UIManager.GetInstance().SetButtonEvent( UIManager.LibraryType.uGUI, OneButton.gameObject, onButtonCallback, null, new object[]{ 0 } );
					info.SetForceEnable( true ); // 無効でも反応する
				}
				if( null != LeftButton )
				{
					UIManager.EventInfo info = UIManager.GetInstance().SetButtonEvent( UIManager.LibraryType.uGUI, LeftButton.gameObject, onButtonCallback, null, new object[]{ 0 } );
					info.SetForceEnable( true ); // 無効でも反応する
				}
				if( null != RightButton )
				{
					UIManager.EventInfo info = UIManager.GetInstance().SetButtonEvent( UIManager.LibraryType.uGUI, RightButton.gameObject, onButtonCallback, null, new object[]{ 1 } );
					info.SetForceEnable( true ); // 無効でも反応する
				}
				if( null != CloseButton )
				{
					UIManager.EventInfo info = UIManager.GetInstance().SetButtonEvent( UIManager.LibraryType.uGUI, CloseButton.gameObject, onButtonCallback, null, new object[]{ -1 } );
					info.SetForceEnable( true ); // 無効でも反応する
				}
			}

			/// <summary>
			/// オープンのアニメーション開始時に呼ばれます。
			/// </summary>
			/// <returns>アニメーションのコルーチン</returns>
			protected override IEnumerator startDisplayAnimation( float duration )
			{
				// Each trigger is reset before it is set, so a trigger still pending from an
				// earlier open does not fire a second time.
				if( mbCloseButton )
				{
					animator.ResetTrigger( "Btn_Close_Open" );
					animator.SetTrigger( "Btn_Close_Open" );
				}
				else
				{
					animator.ResetTrigger( "Btn_Close_Hide" );
					animator.SetTrigger( "Btn_Close_Hide" );
				}
				// Title visibility follows whatever the title text holds at this moment, so the
				// texts must be set before the window opens.
				if( string.IsNullOrEmpty( TitleText.text ) ){
					animator.SetTrigger( "Title_Hide" );
				}else{
					animator.SetTrigger( "Title_Open" );
				}
				animator.ResetTrigger( "Open" );
				animator.SetTrigger( "Open" );
				animator.ResetTrigger( mButtonAnimeName );
				animator.SetTrigger( mButtonAnimeName );
				// Polls layer 0 once per frame until its current state has played through once
				// (normalizedTime reaches 1.0). For example, a 0.3 s state at 60 fps takes about
				// 18 frames.
				while( true ){
					var info = animator.GetCurrentAnimatorStateInfo( 0 );
					if( info.normalizedTime < 1.0f ){
						yield return null;
						continue;
					}
					break;
				}
				yield return null;
				yield return new EndEnumerator();
			}

			/// <summary>
			/// クローズのアニメーション開始時に呼ばれます。
			/// </summary>
			/// <returns>アニメーションのコルーチン</returns>
			protected override IEnumerator endDisplayAnimation( float duration )
			{
				animator.ResetTrigger( "Close" );
				animator.SetTrigger( "Close" );	
				// Waits one frame after setting Close, then loops until layer 0 is in the state
				// named Hide.
				yield return null;
				while( true ){
					var info = animator.GetCurrentAnimatorStateInfo( 0 );
					if( info.IsName( "Hide" ) == false ){
						yield return null;
						continue;
					}
					break;
				}
				// The close callback runs only after the Hide state is reached and is cleared
				// after its single use.
				if( null != CallBackClose ){
					CallBackClose();
					CallBackClose = null;
				}
				yield return new EndEnumerator();
			}


			/// <summary>
			/// ボタンの押下通知
			/// </summary>
			/// <param name="target">押されたボタンのオブジェクト</param>
			/// <param name="cbParam">ボタンに登録しておいたパラメータ（今回は押されたボタンタイプ）</param>
			protected virtual object onButtonCallback( GameObject target, object cbParam )
			{
				// Forwards the button's payload array to the dialog callback as an Action (for
				// example {1} for the right button), then finishes the dialog. The callback's
				// return value is passed back to the caller.
				object result = InvokeCallback( DialogBase.CallbackType.Action, cbParam as object[]);
				Finish();

				return result;
			}

			/// <summary>
			/// Dialogのキャンセル処理
			/// </summary>
			public override void Cancel()
			{
				// If the dialog is not cancelable or has already finished, nothing happens, so no
				// notification follows Finish.
				if( this.IsCancelable == false ) {
					return;
				}
				if( this.NowStatus == Status.Finished ) {
					return;
				}

				this.isCanceled = true;
				// Cancel sends {-1}, the same payload as the close button, so CommonWindow's
				// handler treats the two alike.
				this.InvokeCallback( DialogBase.CallbackType.Canceled, new object[]{-1});

				//このDialogを削除する。
				this.Finish();
			}
			#region 文字設定
			/// <summary>
			/// A null or empty titleId keeps the current title, so a title that was never set stays
			/// hidden on open. Null or empty body and label values become empty text, and the ids
			/// are written as display text with no lookup.
			/// </summary>
			public void SetTextTwoButton( string titleId, string mainId, string leftId, string rightId ){
				if( !string.IsNullOrEmpty( titleId ) ){
					TitleText.text 	= titleId;
				}
				MainText.text 	= string.IsNullOrEmpty( mainId ) 	? string.Empty : mainId;
				LeftText.text 	= string.IsNullOrEmpty( leftId ) 	? string.Empty : leftId;
				RightText.text 	= string.IsNullOrEmpty( rightId ) 	? string.Empty : rightId;
			}
			public void SetTextOneButton( string titleId, string mainId, string btnId ){
				if( !string.IsNullOrEmpty( titleId ) ){
					TitleText.text 	= titleId;
				}
				MainText.text 	= string.IsNullOrEmpty( mainId ) 	? string.Empty : mainId;
				OneText.text 	= string.IsNullOrEmpty( btnId ) 	? string.Empty : btnId;
			}
			#endregion
			/// <summary>
			/// Replaces the sorting order that was read at initialization.
			/// </summary>
			public void SortCanvas( int sort ){
				mCanvas.sortingOrder = sort;
			}

			public void SetCloseCallBack( System.Action act ){
				CallBackClose = act;
			}
			public void SetCloseButton( bool isCloseButton ){
				mbCloseButton = isCloseButton;
			}
			/// <summary>
			/// Trigger name for the button layout used on the next open.
			/// </summary>
			public void SetButtonAnime( string buttonanim ){
				mButtonAnimeName = buttonanim;
			}

		}
}
