using System.Collections;
using UnityEngine;

public partial class ActionSystemUI {

	/// <summary>
	/// The ex skill cut-in; mRootObj is its loaded UI.
	/// </summary>
	[System.Serializable]
	public class ActionUI_CutInExSkill : ActionUI_Base
	{
		public GameObject mRootObj;

		protected override IEnumerator CoroutineSetupData()
		{
			while (mRootObj == null) yield return null;
			mInit = true;
		}
	}
}
