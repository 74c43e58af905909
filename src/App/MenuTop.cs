/*
 * Builds the top menu from three child sections (UserStatus, NavigationBar and FooterButton),
 * registers each with UIManager, and collects them in one UIMenuTop holder. Awake always creates
 * all three section objects, but a section whose child object is missing keeps a null uiPartsRoot
 * and no button list. The menu starts non-interactable, and the UI manager's default cancel action
 * is routed to the navigation bar's left-button handler. Callers fetch the holder with
 * GetMenuTopInterface, install callbacks through SetButtonHandler and enable input with
 * SetInteractable. Each button click reaches its section's OnButtonClick, which forwards it to the
 * stored callback.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Zenlavan;

namespace App
{
	/// <summary>
	/// トップメニュー
	/// </summary>
	public class MenuTop : MonoBehaviour
	{
		///	エントリ
		public class UIMenuTop
		{
			/// Top
			public UIPartsRoot uiTop = null;
			/// Content
			public RectTransform contentRoot = null;
			/// ユーザーステータス
			public UserStatus userStatus = null;
			/// ナビゲーションバー
			public NavigationBar navigationBar = null;
			/// フッターボタン
			public FooterButton footerButton = null;

			//==================================================================

			/// <summary>
			/// 操作の有効/無効を設定が出来ます。
			/// </summary>
			public void SetInteractable(bool enable)
			{
				// The null checks cover a holder used before Awake has filled it; after Awake,
				// both sections always exist.
				if (navigationBar != null)
				{
					navigationBar.SetInteractable(enable);
				}

				if (footerButton != null)
				{
					footerButton.SetInteractable(enable);
				}
			}

			/// <summary>
			/// 指定されたハンドラを各ボタンに登録します。
			/// </summary>
			public void SetButtonHandler(UIManager.EventCallback navLeft, UIManager.EventCallback navRight, UIManager.EventCallback footer)
			{
				// No null checks: this relies on Awake having created both sections, which the
				// factories always do, even when their child objects are missing.
				navigationBar.SetLeftButtonHandler(navLeft);
				navigationBar.SetRightButtonHandler(navRight);
				footerButton.SetClickHandler(footer);
			}

			/// <summary>
			/// キャンセル時にコールされる関数
			/// </summary>
			public object CancelButtonHandler(GameObject target, object[] cbParams)
			{
				// Reads the navigation bar's flag, so cancel does nothing until
				// SetInteractable(true) has reached a bar that has a uiPartsRoot; a bar with none
				// keeps isInteractable false, and cancel then always returns null.
				if (!navigationBar.isInteractable)
				{
					return null;
				}

				if (navigationBar.OnLeftButtonClick != null)
				{
					// Unlike OnButtonClick, this forwards the caller's cbParams and returns the
					// callback's result.
					return navigationBar.OnLeftButtonClick(target, cbParams);
				}

				return null;
			}
		}
		
		/// <summary>
		/// ユーザーステータス
		/// </summary>
		public class UserStatus
		{
			/// UIPartsRoot
			public UIPartsRoot uiPartsRoot = null;

			/// タップ等できるかどうか
			public bool isInteractable = false;
		}

		/// <summary>
		/// Holds the left and right callbacks; its OnButtonClick chooses between them by the
		/// clicked object's name.
		/// </summary>
		public class NavigationBar
		{
			/// UIPartsRoot
			public UIPartsRoot uiPartsRoot = null;

			/// ボタン
			public List<UnityEngine.Behaviour> uiBtnList = null;

			/// タップ等できるかどうか
			public bool isInteractable = false;

			/// 左ボタン押下コールバック
			public UIManager.EventCallback OnLeftButtonClick = null;

			/// 右ボタン押下コールバック
			public UIManager.EventCallback OnRightButtonClick = null;


			/// <summary>
			/// 左右ボタンのハンドラを登録します。
			/// </summary>
			public void SetButtonHandler(UIManager.EventCallback leftBtn, UIManager.EventCallback rightBtn)
			{
				this.OnLeftButtonClick = leftBtn;
				this.OnRightButtonClick = rightBtn;
			}

			/// <summary>
			/// 左ボタンにハンドラを登録します。
			/// </summary>
			public void SetLeftButtonHandler(UIManager.EventCallback handler)
			{
				this.OnLeftButtonClick = handler;
			}

			/// <summary>
			/// 右ボタンにハンドラを登録します。
			/// </summary>
			public void SetRightButtonHandler(UIManager.EventCallback handler)
			{
				this.OnRightButtonClick = handler;
			}

			/// <summary>
			/// 左ボタンと右ボタンの有効/無効を設定します。
			/// </summary>
			public void SetInteractable(bool enable)
			{
				// With no uiPartsRoot, isInteractable is left at its current value, which is false
				// unless it was set directly.
				if (null == uiPartsRoot)
				{
					return;
				}

				this.isInteractable = enable;
				// Applies to every Button that ApplyComponentAction reaches under the bar's root,
				// not only the left and right ones.
				uiPartsRoot.ApplyComponentAction<Button>(comp =>
				{
					(comp as UnityEngine.UI.Button).interactable = enable;
				});
			}

			/// <summary>
			/// ボタン押下時の処理
			/// </summary>
			public object OnButtonClick(GameObject target, object[] param)
			{
				string name = target.name;

				// Only objects named exactly "Btn_Left" or "Btn_Right" dispatch; clicks on any
				// other button in the bar are ignored. The callback receives null instead of the
				// click parameters.
				if ("Btn_Left" == name)
				{
					if (this.OnLeftButtonClick != null)
						this.OnLeftButtonClick(target, null);
				}
				else if ("Btn_Right" == name)
				{
					if (this.OnRightButtonClick != null)
						this.OnRightButtonClick(target, null);
				}

				return null;
			}
		}

		/// <summary>
		/// フッターボタン
		/// </summary>
		public class FooterButton
		{
			/// UIPartsRoot
			public UIPartsRoot uiPartsRoot = null;

			/// ボタン
			public List<UnityEngine.Behaviour> uiBtnList = null;

			/// タップ等できるかどうか
			public bool isInteractable = false;

			/// ボタン押下コールバック
			public UIManager.EventCallback OnButtonCallback = null;


			/// <summary>
			/// コールバックを設定します。
			/// </summary>
			public void SetClickHandler(UIManager.EventCallback callback)
			{
				this.OnButtonCallback = callback;
			}

			/// <summary>
			/// 有効/無効を設定します。
			/// </summary>
			public void SetInteractable(bool enable)
			{
				// Same rule as the navigation bar: a missing root leaves the flag unchanged.
				if (null == uiPartsRoot)
				{
					return;
				}

				this.isInteractable = enable;
				uiPartsRoot.ApplyComponentAction<Button>(comp =>
				{
					(comp as UnityEngine.UI.Button).interactable = enable;
				});
			}

			/// <summary>
			/// ボタン押下時の処理
			/// </summary>
			public object OnButtonClick(GameObject target, object[] param)
			{
				// Every button under the footer calls the same single callback; they are told
				// apart only by the target argument.
				if (this.OnButtonCallback != null)
				{
					this.OnButtonCallback(target, null);
				}

				return null;
			}
		}

		//----------------------------------------------------------------------

		/// ターゲットUI
		private UIMenuTop uiMenuTop = new UIMenuTop();


		//----------------------------------------------------------------------
		// MonoBehaviour
		void Awake()
		{
			UIManager uiMan = SingletonGO<UIManager>.GetInstance();
			// Registers this object with UIManager under "MenuTop"; the returned root is used to
			// find each section below.
			UIPartsRoot uiTop = uiMan.AddObject("MenuTop", this.gameObject, typeof(UIPartsRoot));

			Transform content = uiTop.FindChild("Content");
			if (null == content)
			{
				// If there is no child named "Content", the manager's root content is used
				// instead. The cast below yields null when that transform is not a RectTransform.
				content = uiMan.GetRootContent();
			}

			// 各要素
			this.uiMenuTop.uiTop = uiTop;
			this.uiMenuTop.contentRoot = content as RectTransform;

			// The three factories run in this order and each registers its own child with
			// UIManager; a missing child object gives a section with a null root.
			this.uiMenuTop.userStatus = this.UserStatus_New(uiTop.FindChildGameObject("UserStatus"));
			this.uiMenuTop.navigationBar = this.NavigationBar_New(uiTop.FindChildGameObject("NavigationBar"));
			this.uiMenuTop.footerButton = this.FooterButton_New(uiTop.FindChildGameObject("FooterButton"));

			// 操作不能で作成
			this.uiMenuTop.SetInteractable(false);

			// キャンセル時の処理を登録
			uiMan.SetDefaultCancelDelegate(new UIManager.EventCallback(this.uiMenuTop.CancelButtonHandler));
		}


		//----------------------------------------------------------------------

		/// <summary>
		/// 作成しているインターフェースを返します
		/// </summary>
		public UIMenuTop GetMenuTopInterface()
		{
			// Returns the same holder instance each time, so handlers and interactable state set
			// through it are shared by all callers.
			return this.uiMenuTop;
		}



		//----------------------------------------------------------------------

		/// <summary>
		/// MenuTop の中のユーザーステータスを作成します
		/// </summary>
		private UserStatus UserStatus_New(GameObject usGO)
		{
			UIManager uiMan = SingletonGO<UIManager>.GetInstance();
			UserStatus userStatus = new UserStatus();

			if (null != usGO)
			{
				userStatus.uiPartsRoot = uiMan.AddObject("UserStatus", usGO, typeof(UIPartsRoot));
			}

			return userStatus;
		}

		/// <summary>
		/// MenuTop の中のナビゲーションバーを作成します
		/// </summary>
		private NavigationBar NavigationBar_New(GameObject nbGO)
		{
			UIManager uiMan = SingletonGO<UIManager>.GetInstance();
			NavigationBar navBar = new NavigationBar();

			if (null != nbGO)
			{
				navBar.uiPartsRoot = uiMan.AddObject("NavigationBar", nbGO, typeof(UIPartsRoot));
				// Collects the Button components under the bar; these become the targets of the
				// click registration below.
				navBar.uiBtnList = navBar.uiPartsRoot.CollectChildComponent<Button>();
				// Each bar button is bound to navBar.OnButtonClick, with the bar itself passed as
				// the callback parameter.
				this.cmn_setEventHandler(UIManager.LibraryType.uGUI, ref navBar.uiBtnList, navBar.OnButtonClick, navBar);
			}
			return navBar;
		}

		/// <summary>
		/// MenuTop の中にフッターボタンを作成します
		/// </summary>
		private FooterButton FooterButton_New(GameObject fbGO)
		{
			UIManager uiMan = SingletonGO<UIManager>.GetInstance();
			FooterButton footer = new FooterButton();

			if (null != fbGO)
			{
				footer.uiPartsRoot = uiMan.AddObject("FooterButton", fbGO, typeof(UIPartsRoot));
				footer.uiBtnList = footer.uiPartsRoot.CollectChildComponent<Button>();
				// Binds every footer button to footer.OnButtonClick, with the footer itself passed
				// as the callback parameter.
				this.cmn_setEventHandler(UIManager.LibraryType.uGUI, ref footer.uiBtnList, footer.OnButtonClick, footer);
			}

			return footer;
		}

		/// <summary>
		/// 共通で、ウィジット群にイベントハンドラを設定します。
		/// </summary>
		private void cmn_setEventHandler(UIManager.LibraryType libType, ref List<UnityEngine.Behaviour> uiList, UIManager.EventCallback handler, object obj)
		{
			// A null list means the section had no child object, so no events are registered.
			if (null == uiList)
			{
				return;
			}

			UIManager uiMan = SingletonGO<UIManager>.GetInstance();

			for (int i = 0; i < uiList.Count; ++i)
			{
				GameObject go = uiList[i].gameObject;

				// Each widget gets a new one-element parameter array holding the owning section
				// object.
				uiMan.SetButtonEvent(libType, go, handler, null, new object[] { obj });
			}
		}

	}
}
