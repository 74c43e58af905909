using System.Collections;
using UnityEngine;

public partial class ActionSystemUI {

	/// <summary>
	/// The cut-in shown when a support card is used.
	/// </summary>
	[System.Serializable]
	public class ActionUI_CutInSupport : ActionUI_Base
	{
		public Animator mAnimator;

		protected override IEnumerator CoroutineSetupData()
		{
			while (mObj == null) yield return null;
			mAnimator = mObj.transform.FindChild("UI_Layout_Battle/CutIn_Support").GetComponent<Animator>();
			mInit = true;
		}

		/// <summary>
		/// Plays the cut-in for the card category of the user.
		/// </summary>
		public void CutInStart(CharacterCore chr, int category)
		{
			if (!mInit) return;
			mAnimator.SetInteger("Category", category);
			mAnimator.SetTrigger("Start");
		}
	}
}
