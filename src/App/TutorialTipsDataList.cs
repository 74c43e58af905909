using System.Collections.Generic;
using UnityEngine;

namespace App
{
	/// <summary>
	/// The pages of one tutorial, set on its prefab; mTitleID is the title's text id.
	/// </summary>
	public class TutorialTipsDataList : MonoBehaviour
	{
		public string mTitleID;
		public List<TutorialTipsData> mTutorialTipsData = new List<TutorialTipsData>();
	}
}
