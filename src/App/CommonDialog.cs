/*
 * Builds dialogs in two ways. The static CommonDialog helper creates a DebugDialog through
 * UIManager, adds a message text and buttons from Setting records localized through
 * LocalizeManager, and starts the display; its one- and two-button wrappers supply fixed layouts.
 * CommonDialogCtrl instead wraps a prefab taken from an asset bundle or passed in as a GameObject.
 * Calling OpenOneButton, OpenTwoButton or OpenThreeButton fills the title and message, wires a tap
 * on the raycast target and the close button to Cancel, and starts a coroutine. That coroutine
 * binds the buttons with CallbackButtonType payloads and fires the layout and Open triggers. A
 * button press reports its payload through the dialog callback and then finishes the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenlavan;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace App
{


	internal static class CommonDialog
	{
		/// <summary>
		/// Layout record for one text or button. _Message is read only for the text, _SpriteName
		/// only for buttons, and _TextId for button labels and as the text fallback. An _Anchor
		/// equal to DebugDialog.Anchor.None becomes MiddleCenter.
		/// </summary>
		public class Setting
		{
			public string	_Message;
			public string	_SpriteName;
			public string	_TextId;
			public Color	_TextColor;
			public Rect		_Rect;
			public DebugDialog.Anchor _Anchor;
		}

		/// <summary>
		/// Shows a dialog with at most one text and any number of buttons; a null argument skips
		/// that part. Each button's payload is its index, so with two buttons the left one reports
		/// {0} and the right one reports {1}.
		/// </summary>
		public static DialogBase CreateDialog(Setting textSetting, Setting[] buttonSettings, DialogBase.Callback callback )
		{
			var uiman	= SingletonGO<UIManager>.GetInstance();
			var locMan	= Singleton<LocalizeManager>.GetInstance();
			var mapper	= locMan.TextMapper;

			var font	= uiman.GetFont( "RictyD" );

			DebugDialog dialog = uiman.CreateDialog<DebugDialog>( null, null, 0.15f, callback );
			if( textSetting != null )
			{
				var text	= dialog.AddText( textSetting._Message, null, _getAnchor(textSetting, DebugDialog.Anchor.MiddleCenter), textSetting._Rect, font, textSetting._TextColor, 35, string.Empty, TextAnchor.MiddleCenter );
				
				// The text comes from _Message first, then from the localized _TextId, then falls
				// back to empty. The wrappers below always put their message in _Message, so the
				// lookup is reached only when that message is null.
				text.text	= textSetting._Message ?? mapper.GetText( textSetting._TextId ) ?? string.Empty;
			}
			if( buttonSettings != null )
			{
				// Sprites are cached by name for this call, so buttons that share a sprite load it
				// only once. Because names are dictionary keys, every button needs a non-null
				// _SpriteName.
				var texMap	= new Dictionary<string, Sprite>();
				for( int i = 0;i < buttonSettings.Length;i ++ )
				{
					Setting setting	= buttonSettings[ i ];

					var spriteName	= setting._SpriteName;
					if( !texMap.ContainsKey( spriteName ) ){
						texMap[ spriteName ] = ResourceLoader.LoadSpriteFromResources( "UI/Common/Resource", "common", spriteName );
					}
					var sprite = texMap[ spriteName ];
					
					dialog.AddButton( "Button", null, _getAnchor(setting, DebugDialog.Anchor.MiddleCenter), setting._Rect, sprite, true, font,  setting._TextColor, 35, mapper.GetText( setting._TextId ), new object[]{ i } );
				}
			}

			// Display starts here, so every caller receives a dialog that is already showing.
			dialog.StartDisplay();
			return dialog;
		}

		/// <summary>
		/// Message-only box of 460 by 255 with no buttons, so it never reports a button payload.
		/// </summary>
		public static DialogBase CreateNoButtonDialog(string message, DialogBase.Callback callback )
		{
			var setting	= new Setting
			{
				_Message		= message,
				_TextColor		= Color.black,
				_Rect			= new Rect( 0f, 0f, 460f, 255f ),
			};
			return CreateDialog( setting, null, callback );
		}
		/// <summary>
		/// The message is the localized textId with addText appended.
		/// </summary>
		public static DialogBase CreateNoButtonDialogWithTextId(string textId, string addText, DialogBase.Callback callback )
		{
			return CreateNoButtonDialog( _createMessage( textId, addText ), callback );
		}


		public static DialogBase CreateOneButtonDialogWithTextId(string textId, string addText, string btnTextId, DialogBase.Callback callback )
		{
			return CreateOneButtonDialog( _createMessage( textId, addText ), btnTextId, callback );
		}
		/// <summary>
		/// The message area is raised 45 units to leave room for one 200 by 80 button anchored at
		/// lower center; pressing that button reports {0}.
		/// </summary>
		public static DialogBase CreateOneButtonDialog(string message, string btnTextId, DialogBase.Callback callback )
		{
			var messageSetting	= new Setting
			{
				_Message		= message,
				_TextColor		= Color.black,
				_Rect			= new Rect( 0f, 45f, 460f, 210f ),
				_Anchor			= DebugDialog.Anchor.FullStretch,
			};
			var setting			= new Setting[]
			{
				new Setting
				{
					_SpriteName		= "button1",
					_TextId			= btnTextId,
					_TextColor		= Color.white,
					_Rect			= new Rect( 0f, 60f, 200f, 80f ),
					_Anchor			= DebugDialog.Anchor.LowerCenter,
				},
			};

			return CreateDialog( messageSetting, setting, callback );
		}

		public static DialogBase CreateTwoButtonDialogWithTextId(string textId, string addText, string leftBtnTextId, string rightBtnTextId, DialogBase.Callback callback )
		{
			return CreateTwoButtonDialog( _createMessage( textId, addText ), leftBtnTextId, rightBtnTextId, callback );
		}
		/// <summary>
		/// Left and right buttons sit 120 units in from their lower corners. The left button uses
		/// sprite button1 and reports {0}; the right uses button2 and reports {1}.
		/// </summary>
		public static DialogBase CreateTwoButtonDialog(string message, string leftBtnTextId, string rightBtnTextId, DialogBase.Callback callback )
		{
			var messageSetting	= new Setting
			{
				_Message		= message,
				_TextColor		= Color.black,
				_Rect			= new Rect( 0f, 45f, 460f, 210f ),
				_Anchor			= DebugDialog.Anchor.FullStretch,
			};
			var setting			= new Setting[]
			{
				new Setting
				{
					_SpriteName		= "button1",
					_TextId			= leftBtnTextId,
					_TextColor		= Color.white,
					_Rect			= new Rect( 120f, 60f, 200f, 80f ),
					_Anchor			= DebugDialog.Anchor.LowerLeft,
				},
				new Setting
				{
					_SpriteName		= "button2",
					_TextId			= rightBtnTextId,
					_TextColor		= Color.white,
					_Rect			= new Rect( -120f, 60f, 200f, 80f ),
					_Anchor			= DebugDialog.Anchor.LowerRight,
				},
			};

			return CreateDialog( messageSetting, setting, callback );
		}

		private static DebugDialog.Anchor _getAnchor( Setting setting, DebugDialog.Anchor defaultAnchor )
		{
			DebugDialog.Anchor	anchor	= setting._Anchor;
			if( anchor == DebugDialog.Anchor.None )
			{
				anchor	= defaultAnchor;
			}

			return anchor;
		}

		/// <summary>
		/// Appends addText unchanged, and a null addText adds nothing. For example, localized text
		/// "Items left: " with addText "3" gives "Items left: 3".
		/// </summary>
		private static string _createMessage( string textId, string addText )
		{
			var	mapper	= Singleton<LocalizeManager>.GetInstance().TextMapper;

			string	text	= mapper.GetText( textId );
			if( addText != null )
			{
				text	+= addText;
			}

			return text;
		}
	}

	/// <summary>
	/// Prefab-backed dialog whose button layout is chosen by which Open method is called. Each Open
	/// call runs SetUI, which adds a new EventTrigger and new listeners every time.
	/// </summary>
	public class CommonDialogCtrl : DialogBase
	{
		protected Animator	_animator	= null;
		protected Text		_message	= null;
		/// <summary>
		/// Filled by the Open coroutine in the child order under the Btn_One, Btn_Two or Btn_Three
		/// node; that order decides each button's label and payload.
		/// </summary>
		protected Button[]	_buttons	= null;

		protected Button	_closeButton = null;
		protected Image		_raycastTarget = null;

		protected int		callbackFlag;
		
		/// <summary>
		/// Loads the prefab from the bundle by name. When no root is given, the dialog is created
		/// under the parent of the UIRootMain content.
		/// </summary>
		public static CommonDialogCtrl GetInstance( AssetBundleHandleBase bundle, string prefabName, Transform root = null ){
			if (root == null) {
				root = UIManager.GetInstance().GetRootContent("UIRootMain").parent;
			}
			var dlg = bundle.LoadAsset<GameObject> (prefabName);
			var obj = dlg.Asset as GameObject;
			return UIManager.GetInstance().CreateDialog<CommonDialogCtrl>( obj, root );
		}
		public static CommonDialogCtrl GetInstance( GameObject gobj, Transform root = null ){
			if (root == null) {
				root = UIManager.GetInstance().GetRootContent("UIRootMain").parent;
			}
			return UIManager.GetInstance().CreateDialog<CommonDialogCtrl>( gobj, root );
		}

		private void SetUI(string title, string message){
			// The object is activated before the searches, since GetComponentInChildren skips
			// inactive objects by default.
			gameObject.SetActive( true );
			_animator = GetComponentInChildren<Animator>();
			
			_raycastTarget = FindChildGameObject( "UI_Layout_Window/Raycast_Target" ).GetComponent<Image>();
			// A pointer-down on the Raycast_Target image cancels the dialog, as the close button
			// does below; both go through the inherited Cancel.
			var event_trigger = _raycastTarget.gameObject.AddComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry ();
			entry.eventID = EventTriggerType.PointerDown;
			entry.callback.AddListener ( ( data ) => { Cancel(); } );
			event_trigger.triggers.Add(entry);

			// A null title or message leaves the text that the prefab already holds.
			if( title != null ){
				FindChildGameObject( "UI_Layout_Window/Content/Point/Text_Title" ).GetComponent<Text>().text = title;
			}
			_message = FindChildGameObject( "UI_Layout_Window/Content/Text" ).GetComponent<Text>();
			
			if( message != null ){
				_message.text = message;
			}
			
			_closeButton = FindChildGameObject("UI_Layout_Window/Content/UI_Parts_Btn_Close_Child").GetComponent<Button>();
			_closeButton.onClick.AddListener( () => { Cancel(); });
		}



		/// <summary>
		/// クローズのアニメーション開始時に呼ばれます。
		/// </summary>
		/// <returns>アニメーションのコルーチン</returns>
		protected override IEnumerator endDisplayAnimation( float duration )
		{
			// Records the state before Close so the first loop can detect the move away from it.
			// Without this, the run-through check below could pass at once on the finished open
			// state.
			int openStateHash = _animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			_animator.SetTrigger( "Close" );
			
			yield return null;
			while( _animator.GetCurrentAnimatorStateInfo(0).fullPathHash == openStateHash ){
				yield return null;
			}

			// Once the state has changed, waits until the current layer-0 state has run through once.
			while( _animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f ){
				yield return null;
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
            // The payload is the CallbackButtonType bound to the pressed button, for example
            // {CallbackButtonType.Right}.
            object result = InvokeCallback( DialogBase.CallbackType.Action, cbParam as object[]);
            Finish();

            return result;
        }


        /// <summary>
        /// Oneボタンが使用される共通ダイアログを開く
        /// </summary>
        /// <param name="message">表示メッセージ</param>
        /// <param name="buttonText">ボタンに表示するテキスト</param>
        public virtual void OpenOneButton(int callbackFlag = -1, string title = null, string message = null, string buttonText = null) {
			
			// A negative callbackFlag keeps the current callbackFilterFlag; zero or more replaces
			// it.
			if (callbackFlag >= 0) {
				callbackFilterFlag = callbackFlag;
			}

			// SetUI runs before the coroutine starts, so _animator is already set when the
			// triggers fire.
			SetUI(title, message);
	        CoroutineManager.GetInstance().StartCO("DialogOneButton", OpenOneButtonCo(message, buttonText));
		}
		private IEnumerator OpenOneButtonCo(string message, string buttonText) {
			//テキスト設定
			_buttons = new Button[]{ FindChildGameObject("UI_Layout_Window/Content/Btn_Set/Btn_One").GetComponentInChildren<Button>() };
            // The single button reports Middle.
            UIManager.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, _buttons[0].gameObject, onButtonCallback, null, new object[]{ CallbackButtonType.Middle } );
			if( buttonText != null ){
				_buttons[0].GetComponentInChildren<Text>().text = buttonText;
			}

			// One frame passes after the buttons are bound and another after the layout trigger,
			// so Open is set one frame after Btn_One.
			yield return null;

			//アニメーション開始
			_animator.SetTrigger("Btn_One");
			yield return null;
			_animator.SetTrigger("Open");
		}
		

		/// <summary>
		/// Twoボタンが使用される共通ダイアログを開く
		/// </summary>
		/// <param name="message">表示メッセージ</param>
		/// <param name="buttonLText">ボタンに表示するテキスト</param>
		/// <param name="buttonRText">ボタンに表示するテキスト</param>
		public virtual void OpenTwoButton(int callbackFlag = -1, string title = null, string message = null, string buttonLText = null, string buttonRText = null) {
			
			if (callbackFlag >= 0) {
				callbackFilterFlag = callbackFlag;
			}

			SetUI(title, message);
	        CoroutineManager.GetInstance().StartCO("DialogTwoButton", OpenTwoButtonCo(message, buttonLText, buttonRText));
		}
		private IEnumerator OpenTwoButtonCo(string message, string buttonLText, string buttonRText) {
			//テキスト設定
			_buttons = FindChildGameObject("UI_Layout_Window/Content/Btn_Set/Btn_Two").GetComponentsInChildren<Button>();
            UIManager.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, _buttons[0].gameObject, onButtonCallback, null, new object[]{ CallbackButtonType.Right } );
			if( buttonRText != null ){
	        	_buttons[0].GetComponentInChildren<Text>().text = buttonRText;
			}
            UIManager.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, _buttons[1].gameObject, onButtonCallback, null, new object[]{ CallbackButtonType.Left } );
			if( buttonLText != null ){
	        	_buttons[1].GetComponentInChildren<Text>().text = buttonLText;
			}

			yield return null;

			//アニメーション開始
			_animator.SetTrigger("Btn_Two");
			yield return null;
			_animator.SetTrigger("Open");
		}

		/// <summary>
		/// 3ボタンが使用される共通ダイアログを開く
		/// </summary>
		/// <param name="message">表示メッセージ</param>
		/// <param name="buttonLText">ボタンに表示するテキスト</param>
		/// <param name="buttonRText">ボタンに表示するテキスト</param>
		public virtual void OpenThreeButton(int callbackFlag = -1, string title = null, string message = null, string buttonLText = null, string buttonRText = null, string buttonMText = null) {
			
			if (callbackFlag >= 0) {
				callbackFilterFlag = callbackFlag;
			}

			SetUI(title, message);
	        CoroutineManager.GetInstance().StartCO("DialogThreeButton", OpenThreeButtonCo(message, buttonLText, buttonRText, buttonMText));
		}
		private IEnumerator OpenThreeButtonCo(string message, string buttonLText, string buttonRText, string buttonMText) {
			//テキスト設定
			_buttons = FindChildGameObject("UI_Layout_Window/Content/Btn_Set/Btn_Three").GetComponentsInChildren<Button>();
            UIManager.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, _buttons[0].gameObject, onButtonCallback, null, new object[]{ CallbackButtonType.Middle } );
			if( buttonMText != null ){
				_buttons[0].GetComponentInChildren<Text>().text = buttonMText;
			}
            UIManager.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, _buttons[1].gameObject, onButtonCallback, null, new object[]{ CallbackButtonType.Left } );
			if( buttonLText != null ){
	        	_buttons[1].GetComponentInChildren<Text>().text = buttonLText;
			}
            UIManager.GetInstance().SetButtonEvent(UIManager.LibraryType.uGUI, _buttons[2].gameObject, onButtonCallback, null, new object[]{ CallbackButtonType.Right } );
			if( buttonRText != null ){
	        	_buttons[2].GetComponentInChildren<Text>().text = buttonRText;
			}

			yield return null;

			//アニメーション開始
			_animator.SetTrigger("Btn_Three");
			yield return null;
			_animator.SetTrigger("Open");
		}


		

		/// <summary>
		/// メッセージ表示テキストを取得
		/// </summary>
		private Text GetMessageText() {
			return _message;
		}
		/// <summary>
		/// ボタンのテキスト一覧を取得
		/// </summary>
		private List<Text> GetButtonTextList() {
			// Collects one Text per button, taken from each button's children in _buttons order.
			// An Open method must have filled _buttons first.
			List<Text> list = new List<Text>();
			for( int i=0; i<_buttons.Length; i++ ) {
				list.Add( _buttons[i].GetComponentInChildren<Text>() );
			}
			return list;
		}
		

		/// <summary>
		/// Payload values sent by the buttons; none of the buttons in this class is bound to
		/// Cancel.
		/// </summary>
		public enum CallbackButtonType{
			Left 	= 0,
			Right 	= 1,
			Middle 	= 2,
			Cancel 	= 3,
		}
	}
}
