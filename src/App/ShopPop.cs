/*
 * Controls the shop's popup window. Awake registers it with UIManager as "ShopPop", caches its
 * in/out, tab and "Case" display animators, hooks up the close, left and right buttons, and hides
 * the popup. The left and right clicks run m_LeftBtnHandler and m_RightBtnHandler only when those
 * are set. MenuOut plays "Out", disables the buttons and runs a serial coroutine that waits a
 * frame, runs m_OnCloseProc, waits for the animator to leave "Out", and then re-enables the main
 * scene, hides the popup and resets the per-open state. Update copies m_Use5Star into the display
 * animator.
 */
using UnityEngine;
using UnityEngine.UI;

using Zenlavan;
using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Response;
using App.UserData;
using App.MasterData;
using WebAPI = App.WebAPI;
using UI = UnityEngine.UI;

namespace App
{
	public class ShopPop : MonoBehaviour
	{
		private const string Path = "UI_Layout_POP_Default/Window/";
		private const string PathUnit = "UI_Layout_POP_Default/Window/Point/UI_Parts_POP_ShopItem/Unit/";
		private const string PathItem = "UI_Layout_POP_Default/Window/Point/UI_Parts_POP_ShopItem/Item/";
		private const string PathCase = "UI_Layout_POP_Default/Window/Point/UI_Parts_POP_ShopItem/Case/";
		private UIPartsRoot m_UIPartsRoot;
		private App.Scene.ShopMain m_MainScene;
		private App.Scene.Home m_HomeScene;
		private Animator m_InOutAnimator;
		private Animator m_TabAnm;
		private bool m_IsInteractable;
		/// <summary>
		/// Starts as NOP and is reset to NOP after every close, so the close sequence always has an
		/// enumerator to run.
		/// </summary>
		private Zenlavan.EnhancedEnumerator m_OnCloseProc = Zenlavan.EnhancedEnumerator.NOP();

		private System.Action m_LeftBtnHandler; // 左のボタンの処理
		private System.Action m_RightBtnHandler; // 右のボタンの処理
		private int m_TotalBuyNum;
		private Animator m_DispAnimator;
		private bool m_Use5Star = false;
		/// <summary>
		/// Read once at the end of MenuOut, where it decides whether the main scene's list is
		/// rebuilt.
		/// </summary>
		private bool m_ReqUpdateShopList = false;
		private bool m_ReqUpdateParam = false;

		public void SetMainScene(App.Scene.ShopMain main)
		{
			m_MainScene = main;
		}
		public void SetHomeScene(App.Scene.Home home)
		{
			m_HomeScene = home;
		}
		
		public bool IsInteractable { get { return m_IsInteractable; } }
		
		void Awake()
		{
			UIManager uiMan = SingletonGO<UIManager>.GetInstance();
			m_UIPartsRoot = uiMan.AddObject("ShopPop", this.gameObject, typeof(UIPartsRoot)) as UIPartsRoot;
			m_InOutAnimator = m_UIPartsRoot.FindComponent<Animator>("UI_Layout_POP_Default");
			m_TabAnm = m_UIPartsRoot.FindComponent<Animator>("UI_Layout_POP_Default/Window/Point/UI_Parts_POP_ShopItem");
			m_DispAnimator = m_UIPartsRoot.FindComponent<Animator>(PathCase);
			
			GameObject obj = null;
			// 閉じるボタン
			obj = m_UIPartsRoot.FindChildGameObject("UI_Layout_POP_Default/Window/Button_N");
			if (null != obj)
			{
				UIUtil.AddEventHandler(obj, OnCloseButton);
			}
			// 左右ボタン
			obj = m_UIPartsRoot.FindChildGameObject("UI_Layout_POP_Default/Window/Point/UI_Parts_POP_ShopItem/Unit/Button_MAX");
			if (null != obj)
			{
				UIUtil.AddEventHandler(obj, OnLeftBtn);
			}
			obj = m_UIPartsRoot.FindChildGameObject("UI_Layout_POP_Default/Window/Point/UI_Parts_POP_ShopItem/Item/Button_Y_Child");
			if (null != obj)
			{
				UIUtil.AddEventHandler(obj, OnRightBtn);
			}

			// とりあえずポップは開いてないので
			gameObject.SetActive(false);
		}

		void Update()
		{
			if (null != m_DispAnimator)
			{
				if (m_DispAnimator.isActiveAndEnabled)
				{
					// SetBool is called only when the value differs, and it is skipped while the
					// animator is inactive. The value is applied on the first frame the animator
					// is active again.
					if (m_Use5Star != m_DispAnimator.GetBool("use5Star"))
					{
						m_DispAnimator.SetBool("use5Star", m_Use5Star);
					}
				}
			}
		}

		private object OnCloseButton(GameObject target, object[] param)
		{
			SoundPlayer.CANCEL();
			MenuOut(null, null);
			return null;
		}
		private object OnShowAvatarButton(GameObject target, object[] param)
		{
			SoundPlayer.OK();
			return null;
		}

		private void MenuIN()
		{
			if (null == m_InOutAnimator)
			{
				return;
			}
			m_InOutAnimator.ResetTrigger("IN");
			m_InOutAnimator.SetTrigger("IN");
		}
		
		public void MenuOut(GameObject target, object menuParam)
		{
			if (null == m_InOutAnimator)
			{
				return;
			}
			m_InOutAnimator.ResetTrigger("Out");
			m_InOutAnimator.SetTrigger("Out");
			SetInteractable(false);
			
			// The one-frame wait gives the animator a chance to act on the "Out" trigger before
			// IsMenuOut is polled; otherwise the check might read true before the animation
			// starts.
			CoroutineExtensions.AsStart(
				CoroutineManager.BeginSerializer() // 順次実行
				.Add( CoroutineManager.WaitForFrames(1) ) // 1Frame待機します
				.Add(m_OnCloseProc) // 閉じた時に実行するIEnumoratorがあれば優先的に実行
				.Add( CoroutineManager.While(
					() => { return IsMenuOut() ? null : new bool?(true); }, // 閉じ終わるまで何もしない
					null
				))
				.Add( CoroutineManager.Function(
					() => 
				     {
						// m_MainScene must have been set through SetMainScene.
						m_MainScene.SetInteractable(true); // 触れるようにする
						gameObject.SetActive(false); // 隠す

						// スクロールリストを更新
						m_LeftBtnHandler = null;
						m_RightBtnHandler = null;
						m_OnCloseProc = Zenlavan.EnhancedEnumerator.NOP();
						m_ReqUpdateParam = false;
						// ResetList runs only when an update was requested, and the request flag
						// is cleared either way.
						if (m_ReqUpdateShopList)
						{
							m_MainScene.ResetList();
						}
						m_ReqUpdateShopList = false;

						return null;
					}
				)
			), "MenuOut");
		}
		
		public bool IsMenuOut()
		{
			
			// Checks only the current state on layer 0: it returns false while that state is "Out"
			// and true at any other time.
			if (m_InOutAnimator.GetCurrentAnimatorStateInfo(0).IsName("Out")) {
				return false;
			}
			return true;
		}

		private object OnLeftBtn(GameObject target, object[] param)
		{
			
			if (null == m_LeftBtnHandler)
			{
				return null;
			}
			m_LeftBtnHandler();
			
			return null;
		}

		private object OnRightBtn(GameObject target, object[] param)
		{
			if (null == m_RightBtnHandler)
			{
				return null;
			}
			m_RightBtnHandler();
			
			return null;
		}
		

		public void SetInteractable(bool b)
		{
			if (null == m_UIPartsRoot)
			{
				return;
			}
			m_IsInteractable = b;
			// Unlike ShopMenu, this touches Buttons only, not Toggles.
			m_UIPartsRoot.ApplyComponentAction<Button>((Behaviour comp) =>  { (comp as Button).interactable = b; }, false);
		}
	}
}
