using System.Collections;
using UnityEngine;

namespace App
{
	/// <summary>
	/// The black screen over the UI. FadeToBlack(true) darkens it, FadeToBlack(false) clears it;
	/// touches are blocked while it is dark or fading.
	/// </summary>
	public class FadeCtrl : LocalSystem<FadeCtrl>
	{
		private Animator animator;
		private bool mIsFade;

		protected override void Awake()
		{
			base.Awake();
			animator = GetComponentInChildren<Animator>();
		}

		public bool isFade()
		{
			return mIsFade;
		}

		public IEnumerator FadeToBlack(bool toBlack = true)
		{
			mIsFade = true;
			SetDontTouch(true);
			animator.SetTrigger(toBlack ? "Fade_OUT" : "Fade_IN");
			yield return null;
			while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
			{
				yield return null;
			}
			mIsFade = false;
			if (!toBlack) SetDontTouch(false);
		}

		public void FadeIn()
		{
			StartCoroutine(FadeToBlack(false));
		}

		public void FadeOut()
		{
			StartCoroutine(FadeToBlack(true));
		}

		/// <summary>
		/// Clears the screen at once.
		/// </summary>
		public void FadeOff()
		{
			StopAllCoroutines();
			mIsFade = false;
			animator.SetTrigger("Fade_OFF");
			SetDontTouch(false);
		}

		public void SetDontTouch(bool dontTouch)
		{
			GetComponent<CanvasGroup>().blocksRaycasts = dontTouch;
		}
	}
}
