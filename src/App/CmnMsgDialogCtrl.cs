/*
 * Runs a message-only popup. It finds its animator, text and background object at fixed child
 * paths. It plays an IN trigger to show and an Out trigger to hide. When enabled, it turns the
 * background into a button that invokes an Action callback and then closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Zenlavan;

namespace App
{
	// メッセージのみ.
	public class CmnMsgDialogCtrl : DialogBase
	{
		#region member
		private Animator m_Animator = null;
		private Text m_MainText = null;
		private GameObject m_BtnGo = null;
		#endregion

		#region DialogBase functions
		// オブジェクトの初期化.
		protected override void initializeObject()
		{
			base.initializeObject();

			m_Animator = GetComponentInChildren<Animator>();
			// The BG object doubles as the button, so when it is enabled the whole background is
			// the tap target.
			m_BtnGo = FindChildGameObject("UI_Layout_POP_Dialog/BG");
			m_MainText = 	FindComponent<Text>("UI_Layout_POP_Dialog/Window/Text");
		}

		// 表示時のアニメーションの実行
		protected override IEnumerator startDisplayAnimation(float duration)
		{
			m_Animator.ResetTrigger("IN");
			m_Animator.SetTrigger("IN");
			// Fires the trigger and ends at once, without waiting for the animation.
			yield return new EndEnumerator(null);

		}

		// 表示終了時のアニメーションの実行
		protected override IEnumerator endDisplayAnimation(float duration)
		{
			m_Animator.ResetTrigger("Out");
			m_Animator.SetTrigger("Out");
			yield return null;

			while(true)
			{
				// After one frame for the trigger to take effect, this polls layer 0 each frame
				// until it is back in the Default state.
				AnimatorStateInfo info = m_Animator.GetCurrentAnimatorStateInfo(0);
				if(info.IsName("Default") == false)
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
            // cbParam becomes null unless it is an object array. The callback runs before Finish.
            object ret = InvokeCallback(CallbackType.Action, cbParam as object[]);
            Finish();
            return ret;
		}
		#endregion

		#region public functions
		// テキストの設定
		public void SetMessage(string main)
		{
			m_MainText.text = main;
		}

		// 選択肢用ボタンの生成(テキストの設定は別)
		public void UseButton(bool b, params object[] cbParams)
		{
			if(b){
				m_BtnGo.SetActive(true);

				// Action Button 設定


				UIManager.EventInfo info = SingletonGO<UIManager>.GetInstance().SetButtonEvent(
						UIManager.LibraryType.uGUI,
						m_BtnGo.gameObject,
						onButtonCallback,
						null,
						cbParams
					);
				info.SetForceEnable(true);				
			}else{
				// When disabled, the background object is hidden entirely.
				m_BtnGo.SetActive(false);
			}
		}

		#endregion
	}
}
