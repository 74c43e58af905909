using System.Collections;
using UnityEngine;

public partial class ActionSystemUI {

	/// <summary>
	/// The ex skill name cut-in; mRootObj is its loaded UI, shown while the cut-in plays.
	/// </summary>
	[System.Serializable]
	public class ActionUI_CutInExName : ActionUI_Base
	{
		public GameObject mRootObj;

		protected override IEnumerator CoroutineSetupData()
		{
			while (mRootObj == null) yield return null;
			mRootObj.SetActive(false);	// hidden until a cut-in plays
			mInit = true;
		}

		public bool CheckCutInUpdate()
		{
			return mRootObj != null && mRootObj.activeSelf;
		}
	}
}
