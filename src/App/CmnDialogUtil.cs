/*
 * Builds and shows the app's common dialogs through the UIManager singleton: text-and-button
 * dialogs, message-only popups, a web view popup and a character unlock popup. The message and
 * button helpers pack their arguments into Setting objects and pass them to CreateWithPrefab or
 * CreateMsg. Those two resolve the text, place the dialog under the main root's parent, fill it
 * in, and call StartDisplay last. Each builder returns null instead of a dialog when the main root
 * or the given parent is missing. The coroutine variants wrap the caller's callback so that it
 * raises a flag, then yield one frame at a time until the dialog first calls back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic ;
using Zenlavan;

namespace App
{
	// ダイアログ生成関係をまとめました。
	// 	ライブラリではないので、利用せずに直接生成しても構いません。
	internal static class CmnDialogUtil
	{
		// 設定用構造体
		public class Setting
		{
			// Direct Message かローカライズされたものを使用するかのフラグの役割も兼用
			public string _Message = null;
			// Localize されたテキスト
			public int _TextCateg = 0;
			/// <summary>
			/// Used only when _Message is null or empty. For message text it is looked up together
			/// with _TextCateg. For button settings it is the only source of the label, and
			/// _Message is ignored there.
			/// </summary>
			public string _TextId = null;
			public Color _TextColor;
		}
		
		/// <summary>
		/// テキストと複数のボタンを持ったダイアログ生成.
		/// </summary>
		/// <returns>生成したダイアログ.</returns>
		/// <param name="textSetting">テキストの設定.</param>
		/// <param name="buttonSettings">ボタンの設定配列.</param>
		/// <param name="callback">コールバック.</param>
		public static DialogBase Create(Setting textSetting, Setting[] buttonSettings, DialogBase.Callback callback)
		{
			// Passes a null prefab straight through to UIManager.CreateDialog.
			return CreateWithPrefab(null, textSetting, buttonSettings, callback);
		}

		/// <summary>
		/// テキストと複数のボタンを持ったダイアログ生成(Prefab の詳細な指定).
		/// </summary>
		/// <returns>生成したダイアログ.</returns>
		/// <param name="prefab">生成するダイアログに使用する Prefab.</param>
		/// <param name="textSetting">テキストの設定.</param>
		/// <param name="buttonSettings">ボタンの設定配列.</param>
		/// <param name="callback">コールバック.</param>
		private static DialogBase CreateWithPrefab(GameObject prefab, Setting textSetting, Setting[] buttonSettings, DialogBase.Callback callback)
		{
			UIManager uim        = SingletonGO<UIManager>.GetInstance();
			// The text mapper is fetched before the root check, so it is read even when no dialog
			// gets built.
			LocalizedTextMapper ltm = Singleton<LocalizeManager>.GetInstance().TextMapper;

			Transform rootTransform = uim.GetRootContent(UIManager.RootContentType.RootMain);
			// With no main root the dialog is not built, so callers must handle a null return;
			// the coroutine helpers then end at once.
			if(null == rootTransform){
				return null;
			}
			// The dialog is parented to the main root's parent, not to the root itself, so it
			// becomes a sibling of the main content. 0.15f and the callback are passed through
			// unchanged.
			CmnDialogCtrl dialog = uim.CreateDialog<CmnDialogCtrl>(prefab, rootTransform.parent, 0.15f, callback);
			if(textSetting != null){
				string disp = textSetting._Message;
				// A non-empty _Message wins. The localized text is used only when _Message is
				// empty and _TextId is set. With neither set, the dialog receives a null or empty
				// message.
				if(string.IsNullOrEmpty(disp) && string.IsNullOrEmpty(textSetting._TextId) == false){
					disp = ltm.GetText(textSetting._TextCateg, textSetting._TextId);
				}
				// The first argument is always empty, so only the second text slot of
				// CmnDialogCtrl gets content.
				dialog.SetMessage(string.Empty, disp);
			}
			if(buttonSettings != null){
				// Only arrays of length 1 or 2 configure buttons. An empty array, or three or more
				// settings, leaves the buttons untouched.
				if(buttonSettings.Length == 1){
					// OK のみのダイアログ.
					Setting buttonSetting = buttonSettings[0];
					if(string.IsNullOrEmpty(buttonSetting._TextId) == false){
						// Button labels always come from the text mapper. An empty _TextId skips
						// the setup for this button.
						dialog.SetOneButton(ltm.GetText(buttonSetting._TextCateg, buttonSetting._TextId), 0);
					}
				}else if(buttonSettings.Length == 2){
					// OK Cancel のダイアログ.
					// Yes_No は直接使ってくんなってことにします。
					Setting nSetting = buttonSettings[0]; // No/Cancel
					Setting ySetting = buttonSettings[1]; // Yes/OK
					// Element 0 becomes the No/Cancel button with value 0, and element 1 becomes
					// the Yes/OK button with value 1.
					if(string.IsNullOrEmpty(nSetting._TextId) == false){
						dialog.SetTwoButtonN(ltm.GetText(nSetting._TextCateg, nSetting._TextId), 0);
					}if(string.IsNullOrEmpty(ySetting._TextId) == false){
						dialog.SetTwoButtonY(ltm.GetText(ySetting._TextCateg, ySetting._TextId), 1);
					}
				}
			}
			// StartDisplay is called only after the text and buttons are set.
			dialog.StartDisplay();
			
			return dialog;
		}

		/// <summary>
		/// メッセージのみのダイアログ生成.
		/// </summary>
		/// <returns>生成したダイアログ.</returns>
		/// <param name="textSetting">テキストの設定.</param>
		/// <param name="callback">コールバック.</param>
		public static DialogBase CreateMsg(Setting textSetting, DialogBase.Callback callback, bool useButton=true)
		{
			UIManager uim        = SingletonGO<UIManager>.GetInstance();
			LocalizedTextMapper ltm = Singleton<LocalizeManager>.GetInstance().TextMapper;

			Transform rootTransform = uim.GetRootContent(UIManager.RootContentType.RootMain);
			if(null == rootTransform){
				return null;
			}
			// Unlike Create, this loads its prefab by name from the shared bundle.
			CmnMsgDialogCtrl dialog = uim.CreateDialog<CmnMsgDialogCtrl>(
				SingletonGO<ShareBundleManager>.Instance.GetDataPrefab("UI_Canvas_Window_PopUP"), rootTransform.parent, 0.15f, callback);
			// The button state is set before the message, on the freshly created popup.
			dialog.UseButton(useButton);
			if(textSetting != null){
				string disp = textSetting._Message;
				if(string.IsNullOrEmpty(disp) && string.IsNullOrEmpty(textSetting._TextId) == false){
					disp = ltm.GetText(textSetting._TextCateg, textSetting._TextId);
				}
				dialog.SetMessage(disp);
			}
			dialog.StartDisplay();

			return dialog;
			
		}

		/// <summary>
		/// WebView のダイアログ生成
		/// </summary>
		/// <returns></returns>
		/// <param name="callback">コールバック.</param>
		/// <param name="url">開く URL</param>
		/// <param name="title">Web View のタイトル</param>
		public static DialogBase CreateWebview(DialogBase.Callback callback, string url, string title)
		{
			// An empty URL returns null before any UI work is done.
			if(string.IsNullOrEmpty(url)) {
				return null;
			}

			UIManager uim        = SingletonGO<UIManager>.GetInstance();
			Transform rootTransform = uim.GetRootContent(UIManager.RootContentType.RootMain);
			if(null == rootTransform){
				return null;
			}

			CmnWebviewCtrl dialog = uim.CreateDialog<CmnWebviewCtrl>(
				SingletonGO<ShareBundleManager>.Instance.GetDataPrefab("UI_Canvas_Webview_PopUP_Child"), rootTransform.parent, 0.15f, callback);

			// The URL and title must be set before StartDisplay, because CmnWebviewCtrl reads the
			// URL and loads it when its open animation ends.
			dialog.SetUrl(url);
			dialog.SetTitle(title);
			dialog.StartDisplay();
			
			return dialog;
		}

		// direct message を利用するタイプのダイアログ関係.
		public static DialogBase CreateMsgButton(string message, DialogBase.Callback callback, bool useButton=true)
		{
			// The text goes in as a direct message, so CreateMsg performs no lookup.
			Setting textSetting = new Setting() {
				_Message = message,
				_TextColor = Color.black
			};
			return CmnDialogUtil.CreateMsg(textSetting, callback, useButton);
		}
		public static DialogBase CreateMsgWithTextId(int textCateg, string textId, DialogBase.Callback callback, bool useButton=true)
		{
			// The text is resolved up front by Utility.GetText, not by the LocalizeManager mapper,
			// and is then shown as a direct message.
			return CreateMsgButton(_createMessage(textCateg, textId), callback, useButton);
		}
		public static DialogBase CreateOneButtonWithTextId(int textCateg, string textId, int btnCateg, string btnTextId, DialogBase.Callback callback)
		{
			return CmnDialogUtil.CreateOneButton(_createMessage(textCateg, textId), btnCateg, btnTextId, callback);
		}
		public static DialogBase CreateOneButton(string message, int btnCateg, string btnTextId, DialogBase.Callback callback)
		{
			Setting textSetting = new Setting() {
				_Message = message,
				_TextColor = Color.black
			};
			// The button label stays a category and id pair and is looked up later in
			// CreateWithPrefab.
			Setting[] buttonSetting = new Setting[]{
				new CmnDialogUtil.Setting() {_TextCateg = btnCateg, _TextId=btnTextId, _TextColor = Color.white}
			};
			return CmnDialogUtil.Create(textSetting, buttonSetting, callback);
		}
		public static DialogBase CreateTwoButtonWithTextId(int textCateg, string textId, int leftBtnCateg, string leftBtnTextId, int rightBtnCateg, string rightBtnTextId, DialogBase.Callback callback)
		{
			return CmnDialogUtil.CreateTwoButton(_createMessage(textCateg, textId), leftBtnCateg, leftBtnTextId, rightBtnCateg, rightBtnTextId, callback);
		}
		public static DialogBase CreateTwoButton(string message, int leftBtnCateg, string leftBtnTextId, int rightBtnCateg, string rightBtnTextId, DialogBase.Callback callback)
		{
			Setting textSetting = new Setting() {
				_Message = message,
				_TextColor = Color.black
			};
			// The left button goes first, so it becomes the No/Cancel button with value 0. The
			// right button becomes Yes/OK with value 1.
			Setting[] buttonSetting = new Setting[]{
				new CmnDialogUtil.Setting() {_TextCateg = leftBtnCateg, _TextId=leftBtnTextId, _TextColor = Color.white},
				new CmnDialogUtil.Setting() {_TextCateg = rightBtnCateg, _TextId=rightBtnTextId, _TextColor = Color.white}
			};
			return CmnDialogUtil.Create(textSetting, buttonSetting, callback);
		}
		private static string _createMessage(int category, string textId)
		{
			return Utility.GetText(category, textId);
		}

		/// <summary>
		/// ダイアログ表示後、閉じられるまで待つコルーチンを作成する.
		/// </summary>
		/// <param name="message">メッセージ.</param>
		/// <param name="btnCateg">ボタンのカテゴリ.</param>
		/// <param name="btnTextId">ボタンのテキストID.</param>
		/// <param name="callback">コールバック.終了後、呼ばれます</param>
		public static EnhancedEnumerator CreateOneButtonCoroutine(string message, int btnCateg, string btnTextId, DialogBase.Callback callback)
		{
			// The IEnumerator is converted with AsEnhanced so callers receive an
			// EnhancedEnumerator.
			return _CreateOneButtonCoroutine(message, btnCateg, btnTextId, callback).AsEnhanced();
		}
		/// <summary>
		/// ダイアログ表示後、閉じられるまで待つコルーチンを作成する.
		/// </summary>
		/// <param name="texCateg">テキストの参照先カテゴリ番号</param>
		/// <param name="textId">テキストの参照先名</param>
		/// <param name="btnCateg">ボタンのカテゴリ番号</param>
		/// <param name="btnTextId">ボタンの参照先名</param>
		/// <param name="callback">コールバック.終了後、呼ばれます.(UIManager の機能を流用(もう使わない方がいいかもです。))</param>
		public static EnhancedEnumerator CreateOneButtonWithTextIdCoroutine(int texCateg, string textId, int btnCateg, string btnTextId, DialogBase.Callback callback)
		{
			return _CreateOneButtonCoroutine(_createMessage(texCateg, textId), btnCateg, btnTextId, callback).AsEnhanced();
		}
		private static IEnumerator _CreateOneButtonCoroutine(string message, int btnCateg, string btnTextId, DialogBase.Callback callback)
		{
			Setting textSetting = new Setting() {
				_Message = message,
				_TextColor = Color.black
			};
			Setting[] buttonSetting = new Setting[]{
				new CmnDialogUtil.Setting() {_TextCateg = btnCateg, _TextId=btnTextId, _TextColor = Color.white}
			};

			// The wrapper below sets this flag on the first callback of any type, which ends the
			// wait loop.
			bool isEnd = false;
			DialogBase created = CmnDialogUtil.Create(textSetting, buttonSetting,
				(dlg, cbType, param)=>{
					isEnd = true;
					if(callback != null){
						callback(dlg, cbType, param);
					}
					// The wrapper always returns null, so any value returned by the caller's
					// callback is dropped.
					return null;
				}
			);
			// When no dialog was created, no callback can arrive, so the flag is raised at once.
			if(null == created){
				isEnd = true;
			}
			
			// The do-while yields at least one frame even when no dialog was created, then checks
			// the flag once per frame.
			do {
				yield return null;
			} while(isEnd != true);
			
			// The last value yielded is EndEnumerator(false).
			yield return new EndEnumerator(false);
		}
		/// <summary>
		/// ダイアログ表示後、閉じられるまで待つコルーチンを作成する.
		/// </summary>
		/// <param name="message">メッセージ.</param>
		/// <param name="leftBtnCateg">左のボタンのカテゴリ.</param>
		/// <param name="leftBtnTextId">左のボタンのテキストID.</param>
		/// <param name="rightBtnCateg">右のボタンのカテゴリ.</param>
		/// <param name="rightBtnTextId">右のボタンのテキストID.</param>
		/// <param name="callback">コールバック.終了後、呼ばれます.(UIManager の機能を流用(もう使わない方がいいかもです。))</param>
		public static EnhancedEnumerator CreateTwoButtonCoroutine(string message, int leftBtnCateg, string leftBtnTextId, int rightBtnCateg, string rightBtnTextId, DialogBase.Callback callback)
		{
			return _CreateTwoButtonCoroutine(message, leftBtnCateg, leftBtnTextId, rightBtnCateg, rightBtnTextId, callback).AsEnhanced();
		}
		/// <summary>
		/// ダイアログ表示後、閉じられるまで待つコルーチンを作成する.
		/// </summary>
		/// <param name="textCateg">テキストの参照先カテゴリ番号</param>
		/// <param name="textId">テキストの参照先名</param>
		/// <param name="leftBtnCateg">左のボタンのカテゴリ.</param>
		/// <param name="leftBtnTextId">左のボタンのテキストID.</param>
		/// <param name="rightBtnCateg">右のボタンのカテゴリ.</param>
		/// <param name="rightBtnTextId">右のボタンのテキストID.</param>
		/// <param name="callback">コールバック.終了後、呼ばれます.(UIManager の機能を流用(もう使わない方がいいかもです。))</param>
		public static EnhancedEnumerator CreateTwoButtonWithTextIdCoroutine(int textCateg, string textId, int leftBtnCateg, string leftBtnTextId, int rightBtnCateg, string rightBtnTextId, DialogBase.Callback callback)
		{
			return _CreateTwoButtonCoroutine(_createMessage(textCateg, textId), leftBtnCateg, leftBtnTextId, rightBtnCateg, rightBtnTextId, callback).AsEnhanced();
		}
		private static IEnumerator _CreateTwoButtonCoroutine(string message, int leftBtnCateg, string leftBtnTextId, int rightBtnCateg, string rightBtnTextId, DialogBase.Callback callback)
		{
			Setting textSetting = new Setting() {
				_Message = message,
				_TextColor = Color.black
			};
			Setting[] buttonSetting = new Setting[]{
				new CmnDialogUtil.Setting() {_TextCateg = leftBtnCateg, _TextId=leftBtnTextId, _TextColor = Color.white},
				new CmnDialogUtil.Setting() {_TextCateg = rightBtnCateg, _TextId=rightBtnTextId, _TextColor = Color.white}
			};
			bool isEnd = false;
			// Same flow as the one-button coroutine: the first callback of any type ends the wait,
			// and a null dialog ends it after one frame.
			DialogBase created = CmnDialogUtil.Create(textSetting, buttonSetting,
				(dlg, cbType, param)=>{
					isEnd = true;
					if(callback != null){
						callback(dlg, cbType, param);
					}
					return null;
				}
			);
			if(null == created){
				isEnd = true;
			}
			
			do {
				yield return null;
			} while(isEnd != true);
			
			yield return new EndEnumerator(false);
		}
		/// <summary>
		/// ダイアログ表示後、閉じられるまで待つコルーチンを作成する.
		/// </summary>
		/// <param name="message">メッセージ.</param>
		/// <param name="callback">コールバック.終了後、呼ばれます.(UIManager の機能を流用(もう使わない方がいいかもです。))</param>
		public static EnhancedEnumerator CreateMsgCoroutine(string message, DialogBase.Callback callback)
		{
			return _CreateMsgCoroutine(message, callback).AsEnhanced();
		}
		/// <summary>
		/// ダイアログ表示後、閉じられるまで待つコルーチンを作成する.
		/// </summary>
		/// <param name="textCateg">テキストの参照先カテゴリ番号</param>
		/// <param name="textId">テキストの参照先名</param>
		/// <param name="callback">コールバック.終了後、呼ばれます.(UIManager の機能を流用(もう使わない方がいいかもです。))</param>
		public static EnhancedEnumerator CreateMsgWithTextIdCoroutine(int textCateg, string textId, DialogBase.Callback callback)
		{
			return _CreateMsgCoroutine(_createMessage(textCateg, textId), callback).AsEnhanced();
		}
		private static IEnumerator _CreateMsgCoroutine(string message, DialogBase.Callback callback)
		{
			Setting textSetting = new Setting() {
				_Message = message,
				_TextColor = Color.black
			};
			bool isEnd = false;
			// Uses CreateMsg's default useButton of true, so the popup's tap area is enabled.
			DialogBase created = CmnDialogUtil.CreateMsg(
				textSetting,
				(dlg, cbType, param)=>{
					isEnd = true;
					if(callback != null){
						callback(dlg, cbType, param);
					}
					return null;
				}
			);
			if(null == created){
				isEnd = true;
			}
			
			do {
				yield return null;
			} while(isEnd != true);
			
			yield return new EndEnumerator(false);
		}
		#region キャラ解放

		/// <summary>
		/// キャラ解放ダイアログ生成
		/// </summary>
		/// <returns>生成したダイアログ.</returns>
		/// <param name="charaData">キャラクターデータ.</param>
		/// <param name="callback">コールバック.</param>
		public static DialogBase CreateCharacterUnlockDialog(WebAPI.CharaData charaData, DialogBase.Callback callback, Transform parent = null, int sortOrder = 50)
		{
			// A null charaData returns null before anything is created.
			if(charaData == null){
				return null;
			}

			UIManager uim        = SingletonGO<UIManager>.GetInstance();

			Transform _parentTransform;
			// An explicit parent is used as given. Otherwise the main root's parent is used, as
			// for the other dialogs.
			if(parent == null){
				Transform rootTransform = uim.GetRootContent(UIManager.RootContentType.RootMain);
				if(null == rootTransform){
					return null;
				}
				_parentTransform = rootTransform.parent;
			}else {
				_parentTransform = parent;
			}
			if(null == _parentTransform){
				return null;
			}

			CharacterUnlockDialogCtrl dialog = uim.CreateDialog<CharacterUnlockDialogCtrl>(
				SingletonGO<ShareBundleManager>.Instance.GetDataPrefab("UI_Canvas_Window_PopUP_Character_Unlock"), _parentTransform, 0.15f, callback);

			dialog.SetCharacter(charaData);
			dialog.StartDisplay();
			// The sorting order is applied after StartDisplay. It defaults to 50.
			dialog.SetSortingOrder(sortOrder);

			return dialog;
		}
		#endregion
	}
}
