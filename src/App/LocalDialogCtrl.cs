/*
 * Shows a dialog with one, two or three choice buttons and reports which one was pressed. A caller
 * gets an instance from GetInstance, sets sortingOrder and needShowCloseButton, then calls one of
 * the Open methods. Each Open method runs SetUI, which caches the animator and message text and
 * wires the optional close button, then binds each button to onButtonCallback with its
 * CallbackButtonType, and fires a button-set trigger and then "Open". A choice press plays a
 * sound, runs the Action callback and finishes the dialog, while the close button cancels it.
 * Closing plays the "Close" state in endDisplayAnimation, which needs the animator that SetUI
 * found.
 */
using UnityEngine;
using System;
using System.Collections;
using Zenlavan;
using System.Collections.Generic;
using UnityEngine.UI;

namespace App 
{
	/// <summary>
	/// 2or3択ダイアログの親クラス
	/// </summary>
	public class LocalDialogCtrl : DialogBase
	{
		/// <summary>
		/// Tag bound to each button by the Open methods and handed back to the Action callback when
		/// that button is pressed; Left is 0, Right 1, Middle 2 and Cancel 3.
		/// </summary>
		public enum CallbackButtonType{
			Left,
			Right,
			Middle,
			Cancel
		}

		// Result of a two-button dialog: the button pressed (param[0] of the callback).
		public enum DialogResult{
			/// <summary>
			/// Values come from CallbackButtonType, so No is 0 and Yes is 1, matching the Left and
			/// Right tags that OpenTwoButton binds to its two buttons.
			/// </summary>
			No = CallbackButtonType.Left,
			Yes = CallbackButtonType.Right
		}

		/// <summary>
		/// Assigned in SetUI from the first Animator among the children, so endDisplayAnimation and
		/// setCloseButtonVisible need an Open method to have run first.
		/// </summary>
		private Animator _animator;

		Text _message;
		Button[] _buttons;
		Button _closeButton;

		Image _raycastTarget;

		/// <summary>
		/// Applied to the Canvas only when non-zero, so 0 keeps the prefab's own order; SetUI reads
		/// it, so set it before calling an Open method.
		/// </summary>
		public int sortingOrder = 0;
		/// <summary>
		/// Read in SetUI to show or hide the close button and pick its animator trigger, so set it
		/// before opening.
		/// </summary>
		public bool needShowCloseButton = true;

		protected override void initializeObject()
		{
			base.initializeObject ();
			this.callbackFilterFlag = 6;
		}

		/// <summary>
		/// With no root given, the dialog is created under the parent of the "UIRootMain" root
		/// content.
		/// </summary>
		public static LocalDialogCtrl GetInstance(GameObject gobj, Transform root = null)
		{
			if( root == null )
			{
				root = SingletonGO<Zenlavan.UIManager>.GetInstance(true).GetRootContent("UIRootMain").parent;
			}
			return SingletonGO<Zenlavan.UIManager>.GetInstance(true).CreateDialog<LocalDialogCtrl>(gobj, root, 0.0f, null, null );
		}

		/// <summary>
		/// Common setup for every Open method. A null title or message leaves the text already in
		/// the prefab, and the close-button part runs only when that child exists, so a prefab
		/// without it has no cancel button.
		/// </summary>
		void SetUI(string title, string message)
		{
			this.gameObject.SetActive(true);
			if(0 != sortingOrder)
			{
				this.gameObject.GetComponent<Canvas>().sortingOrder = sortingOrder;
			}
			_animator = GetComponentInChildren<Animator>();

			_raycastTarget = FindChildGameObject("UI_Layout_Window/Raycast_Target").GetComponent<Image>();

			if(title != null)
			{
				FindChildGameObject("UI_Layout_Window/Content/Point/Text_Title").GetComponent<Text>().text = title;
			}
			
			_message = FindChildGameObject("UI_Layout_Window/Content/Text").GetComponent<Text>();
			if(message != null)
			{
				_message.text = message;
			}

			//close ボタンの状態を決める
			GameObject devCloseButton = FindChildGameObject("UI_Layout_Window/Content/UI_Parts_Btn_Close_Child");
			if(devCloseButton != null)
			{
				//closeボタンはanimatorに作用する
				if(this.needShowCloseButton)
				{
					FreeUtil.SetTrigger( _animator, "Btn_Close_Open", 2 );
				}
				else
				{
					FreeUtil.SetTrigger( _animator, "Btn_Close_Hide", 2 );	
				}

				_closeButton = devCloseButton.GetComponent<Button>();
				_closeButton.gameObject.SetActive(this.needShowCloseButton);
				// The close button cancels the dialog rather than reporting a choice through
				// onButtonCallback.
				_closeButton.onClick.AddListener(() => Cancel() );
			}
			
		}

		protected override IEnumerator endDisplayAnimation(float duration)
		{
			int openStateHash = _animator.GetCurrentAnimatorStateInfo (0).fullPathHash;
			_animator.SetTrigger ("Close");
			// The state read stays the one before "Close" until its transition is over, so the
			// wait first lets it change.
			yield return null;
			while(_animator.GetCurrentAnimatorStateInfo (0).fullPathHash == openStateHash)
			{
				yield return null;
			}
			// Once the animator has left the open state, waits until the new state has played
			// through once, that is, until normalizedTime reaches 1.0.
			while(_animator.GetCurrentAnimatorStateInfo (0).normalizedTime < 1.0f)
			{
				yield return null;
			}
			yield return new EndEnumerator(null);
		}

		/// <summary>
		/// Shared handler for every choice button. cbParam goes to the Action callback as object[],
		/// or as null if it is anything else; the callback runs before Finish, so the dialog is
		/// still open, and its return value is passed back.
		/// </summary>
		object onButtonCallback(GameObject target, object cbParam)
		{
			SoundPlayer.OK ();
			object ret = InvokeCallback (CallbackType.Action, cbParam as object[]);
			Finish ();
			return ret;
		}

		public void OpenOneButton(string title= null, string message = null, string buttonText = null)
		{
			SetUI(title, message);

			// _buttons is replaced on each Open call, so GetButtonTextList reads whichever layout
			// was opened last.
			_buttons = new Button[1];
			_buttons[0] =FindChildGameObject("UI_Layout_Window/Content/Btn_Set/Btn_One").GetComponentInChildren<Button>();
			SingletonGO<Zenlavan.UIManager>.GetInstance(true).SetButtonEvent(Zenlavan.UIManager.LibraryType.uGUI, _buttons[0].gameObject, onButtonCallback, null, CallbackButtonType.Middle);
			if(buttonText != null)
			{
				 _buttons[0].GetComponentInChildren<Text>().text = buttonText;
			}

			// Same order as the other Open methods: the button-set trigger first, then "Open".
			FreeUtil.SetTrigger( _animator, "Btn_One", 0 );
			FreeUtil.SetTrigger( _animator, "Open", 0 );
		}

		public void OpenTwoButton(string title = null, string message = null, string buttonLText = null, string buttonRText = null)
		{
			SetUI(title, message);
			// Buttons come back in hierarchy order, so the Btn_Two prefab must keep its right
			// button before its left one for the bindings below to match.
			_buttons = FindChildGameObject("UI_Layout_Window/Content/Btn_Set/Btn_Two").GetComponentsInChildren<Button>();
			// _buttons[0]==Right _buttons[1]==Left
			SingletonGO<Zenlavan.UIManager>.GetInstance(true).SetButtonEvent(Zenlavan.UIManager.LibraryType.uGUI, _buttons[0].gameObject, onButtonCallback, null, CallbackButtonType.Right);
			if(buttonRText != null)
			{
				_buttons[0].GetComponentInChildren<Text>().text = buttonRText;
			}
			SingletonGO<Zenlavan.UIManager>.GetInstance(true).SetButtonEvent(Zenlavan.UIManager.LibraryType.uGUI, _buttons[1].gameObject, onButtonCallback, null, CallbackButtonType.Left);
			if(buttonLText != null)
			{
				_buttons[1].GetComponentInChildren<Text>().text = buttonLText;
			}
			
			FreeUtil.SetTrigger( _animator, "Btn_Two", 0 );
			FreeUtil.SetTrigger( _animator, "Open", 0 );
		}

		public void OpenThreeButton(string title = null, string message = null, string buttonLText = null, string buttonRText = null, string buttonMText = null)
		{
			SetUI(title, message);
			// The three-button prefab is read the same way, so its children must stay in the order
			// middle, left, right.
			_buttons = FindChildGameObject("UI_Layout_Window/Content/Btn_Set/Btn_Three").GetComponentsInChildren<Button>();
			// _buttons[0]==Middle _buttons[1]==Left _buttons[2]==Right
			SingletonGO<Zenlavan.UIManager>.GetInstance(true).SetButtonEvent(Zenlavan.UIManager.LibraryType.uGUI, _buttons[0].gameObject, onButtonCallback, null, CallbackButtonType.Middle);
			if(buttonMText != null)
			{
				_buttons[0].GetComponentInChildren<Text>().text = buttonMText;
			}
			SingletonGO<Zenlavan.UIManager>.GetInstance(true).SetButtonEvent(Zenlavan.UIManager.LibraryType.uGUI, _buttons[1].gameObject, onButtonCallback, null, CallbackButtonType.Left);
			if(buttonLText != null)
			{
				_buttons[1].GetComponentInChildren<Text>().text = buttonLText;
			}
			SingletonGO<Zenlavan.UIManager>.GetInstance(true).SetButtonEvent(Zenlavan.UIManager.LibraryType.uGUI, _buttons[2].gameObject, onButtonCallback, null, CallbackButtonType.Right);
			if(buttonRText != null)
			{
				_buttons[2].GetComponentInChildren<Text>().text = buttonRText;
			}

			FreeUtil.SetTrigger( _animator, "Btn_Three", 0 );
			FreeUtil.SetTrigger( _animator, "Open", 0 );
		}

		Text GetMessageText()
		{
			return _message;
		}

		/// <summary>
		/// Returns one Text per button in _buttons order, so it needs an Open method to have run
		/// first.
		/// </summary>
		List<Text> GetButtonTextList()
		{
			List<Text> textList = new List<Text>();
			for(int i = 0; i < _buttons.Length; i++)
			{
				textList.Add(_buttons[i].GetComponentInChildren<Text>());
			}
			return textList;
		}


		/// <summary>
		/// Fires only the animator trigger and leaves the close button's active state, set in
		/// SetUI, unchanged.
		/// </summary>
		public void setCloseButtonVisible(bool visible){
			if (visible) {
				FreeUtil.SetTrigger(_animator,"Btn_Close_Open", 0);
			} else {
				FreeUtil.SetTrigger(_animator,"Btn_Close_Hide", 0);
			}
		}
	}
}
