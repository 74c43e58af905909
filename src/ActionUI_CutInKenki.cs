/*
 * Waits until the battle UI object exists, finds the Kenki cut-in animator under it and marks
 * itself ready; CutInStart does nothing before then.
 */
using System.Collections;
using UnityEngine;

public partial class ActionSystemUI {

	/// <summary>
	/// The cut-in shown when a character releases its kenki.
	/// </summary>
	[System.Serializable]
	public class ActionUI_CutInKenki : ActionUI_Base
	{
		public Animator mAnimator;

		protected override IEnumerator CoroutineSetupData()
		{
			while (mObj == null) yield return null;
			mAnimator = mObj.transform.FindChild("UI_Layout_Battle/CutIn_Kenki").GetComponent<Animator>();
			mInit = true;
		}

		public void CutInStart(CharacterCore chr)
		{
			if (!mInit) return;
			mAnimator.SetTrigger("Start");
		}
	}
}
