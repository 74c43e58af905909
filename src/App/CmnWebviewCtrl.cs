/*
 * Shows a web page in a popup. initializeObject finds the window parts and attaches a UniWebView
 * to the Web area. The open animation plays Open, fits the web view's insets to that area, loads
 * the URL, mutes the BGM, enables closing after half a second, and waits for the load result.
 * Closing restores the saved BGM volume, hides the web view, and waits for the Close animation to
 * reach the Hide state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Zenlavan;
using AppDbg;
using Debug = AppDbg.Debug;

namespace App
{
	public class CmnWebviewCtrl : DialogBase
	{
		private Animator m_Animator = null;
		private GameObject m_CloseBtnGo = null;
		private RectTransform m_WebImageRect = null;
		private UniWebView m_WebviewObj = null;
		private string m_Url = null;
		private Rect m_ViewSize;
		private Canvas m_Canvas = null;
		private Text m_TitleText = null;
		/// <summary>
		/// Advances only during the load wait and stops adding once it reaches mCloseEnableTime. It
		/// gates closing before the Display status.
		/// </summary>
		private float mTimer = 0.0f;			// 閉じられるまでのタイマ.
		private float mCloseEnableTime = 1.5f;   // 閉じられる時間.
		private bool m_IsLoaded = false;
		/// <summary>
		/// Holds the BGM volume from before muting, so it can be restored on close.
		/// </summary>
		private float bgm_vol = 0f;

		protected override void  initializeObject()
		{
			base.initializeObject();
			// Builds a mask with one bit at the position of each of Action, Cancel and Error.
			callbackFilterFlag = ((1 << (int)CallbackType.Action) + (1 << (int)CallbackType.Cancel) + (1 << (int)CallbackType.Error));

			m_Animator = transform.FindChild("UI_Layout_Window").GetComponent<Animator>();
			m_TitleText = transform.FindChild("UI_Layout_Window/Content/Title/Text").GetComponent<Text>();
			m_TitleText.text = string.Empty;

			// 閉じるボタン処理を生やす
			m_CloseBtnGo = FindChildGameObject("UI_Layout_Window/Content/UI_Parts_Btn_Close_Child");
			if(null != m_CloseBtnGo){
				UIManager.EventInfo velInfo = SingletonGO<UIManager>.GetInstance().SetButtonEvent(
						UIManager.LibraryType.uGUI,
						m_CloseBtnGo.gameObject,
						onButtonCallback,
						null,
						null
					);
				velInfo.SetForceEnable(true);
			}
			// The close button starts disabled and is enabled 0.5 seconds after the page begins
			// loading.
			if(null != m_CloseBtnGo){
				m_CloseBtnGo.GetComponent<Button>().interactable = false;
			}
			m_Canvas = base.GetComponent<Canvas>();

			// 表示スペースを作る
			m_WebImageRect = transform.Find("UI_Layout_Window/Content/Web") as RectTransform;
			if(null != m_WebImageRect)
			{
				m_WebviewObj = m_WebImageRect.gameObject.AddComponent<UniWebView>();
				// OnLoadComplete sets m_IsLoaded, which ends the wait at the end of the open
				// animation.
				m_WebviewObj.OnLoadComplete += OnLoadComplete;
			}
		}
		
		// 表示時のアニメーションの実行
		protected override IEnumerator startDisplayAnimation(float duration)
		{
			m_IsLoaded = false;

			m_Animator.ResetTrigger("Open");
			m_Animator.SetTrigger("Open");
			yield return null;

			while(true)
			{
				AnimatorStateInfo info = m_Animator.GetCurrentAnimatorStateInfo(0);
				// Waits until layer 0's normalizedTime reaches 1, meaning the Open clip has played
				// through once.
				if(info.normalizedTime < 1.0f)
				{
					yield return null;
				}else{
					break;
				}
			}
			yield return null;
			
			// wait frame to get the real rect because object size changed after the animation
			if(null != m_WebviewObj && null != m_WebImageRect)
			{
				Rect rect = m_WebImageRect.GetScreenRect(m_Canvas);  
				m_ViewSize = rect;       

				Resolution defResolution = Screen.currentResolution;
				float wScale = (float)defResolution.width  / (float)Screen.width;
				float hScale = (float)defResolution.height / (float)Screen.height;
				// Scales the rect by the ratio of current resolution to screen size. For example,
				// with both at 1080 wide, a rect with xMin 40 and xMax 1040 gives l = 40 and r =
				// 1080 - 1040 = 40.
				int l = (int)(m_ViewSize.xMin * wScale);
				int t = (int)(m_ViewSize.yMin * hScale);
				int r = (int)((Screen.width - m_ViewSize.xMax) * wScale);
				int b = (int)((Screen.height - m_ViewSize.yMax) * hScale);
				m_WebviewObj.insets = new UniWebViewEdgeInsets(t, l, b, r);
				Debug.Log("Screen:{0},{1}", Screen.width, Screen.height);
				Debug.Log("m_ViewSize:{0}", m_ViewSize);
				Debug.Log("wScale:{0}, hScale:{1}", wScale, hScale);
				Debug.Log("l:{0}, t:{1}, r:{2}, b:{3}", l, t, r, b);

				m_WebviewObj.Load(m_Url);
				bgm_vol = SingletonGO<AppSoundManager>.Instance.GetVolumeBGM();
				SingletonGO<AppSoundManager>.Instance.SetVolumeBGM(0);

				// 動く前に消されても困る.
				IEnumerator wait = CoroutineManager.WaitForSeconds(0.5f);
				// Steps the wait enumerator by hand and forwards each value it yields, so this
				// coroutine itself pauses for the 0.5 seconds.
				while(wait.MoveNext()) {
					yield return wait.Current;
				}
				if(null != m_CloseBtnGo){
					m_CloseBtnGo.GetComponent<Button>().interactable = true;
				}
				
				// Waits for OnLoadComplete. mTimer counts up meanwhile, stopping once it passes
				// 1.5 seconds.
				while (!m_IsLoaded) {
					if(mTimer < mCloseEnableTime) {
						mTimer += Time.deltaTime;
					}
					yield return null;
				}
			}
			// If the web view or Web area is missing, nothing loads and the close button stays
			// non-interactable.
			yield return new EndEnumerator(null);
		}

		void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
			if (success) {
				webView.Show(true, UniWebViewTransitionEdge.None, 0.1f, null);
			} else {
				Debug.LogError("Something wrong in web view loading: " + errorMessage);
			}
			// Set on failure as well as success, so the display wait still ends after a load
			// error.
			m_IsLoaded = true;
		}

		// 表示終了時のアニメーションの実行
		protected override IEnumerator endDisplayAnimation(float duration)
		{
			// Restores the volume saved when the page load started.
			SingletonGO<AppSoundManager>.Instance.SetVolumeBGM(bgm_vol);
			if(null != m_WebviewObj){
				m_WebviewObj.Hide(true, UniWebViewTransitionEdge.None, 0.1f, null);
			}
			m_Animator.ResetTrigger("Close");
			m_Animator.SetTrigger("Close");

			yield return null;

			while(true)
			{
				AnimatorStateInfo info = m_Animator.GetCurrentAnimatorStateInfo(0);
				if (!info.IsName("Hide"))
				{
					yield return null;
				}else{
					break;
				}
			}

			yield return new EndEnumerator(null);
		}
		
		// ボタンの応答.
		protected virtual object onButtonCallback(GameObject target, object cbParam)
		{
			if (NowStatus == Status.Finished)
				return null;
			
			// Before the Display status, a close is accepted only once mTimer reaches 1.5 seconds,
			// and mTimer grows only during the load wait. In Display it is always accepted, and
			// after Finished it is always ignored.
			if (NowStatus != Status.Display && mTimer < mCloseEnableTime)
				return null;

			SoundPlayer.CANCEL();
			SingletonGO<AppSoundManager>.Instance.SetVolumeBGM(bgm_vol);
			Finish();
			
			return null;
		}

		/// <summary>
		/// RootCanvas 上にあるOkayボタンに対応したBackButtonを処理
		/// </summary>
		public void onBackButtonCallbackAndroid()
		{
			// Goes through the same status and timer checks as the close button.
			onButtonCallback(null, null);
		}

		// URL 指定.
		public void SetUrl(string url)
		{
			if(string.IsNullOrEmpty(url))
				return;
			// Empty input keeps the previous URL. Otherwise the value is trimmed and stored for
			// the Load call in the display animation.
			m_Url = url.Trim();

			Debug.Log("====================== WEBVIEW SetUrl : {0}", m_Url);
		}

		// TITLE 指定.
		public void SetTitle(string tname)
		{
			if(string.IsNullOrEmpty(tname))
				return;

			// An empty title leaves the text that initializeObject cleared.
			m_TitleText.text = tname;

		}
	}
}
