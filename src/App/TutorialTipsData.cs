namespace App
{
	/// <summary>
	/// One page of a tutorial: its text id (category 5200) and its image.
	/// </summary>
	[System.Serializable]
	public class TutorialTipsData
	{
		public string mTipsID;
		public string mImageName;
	}
}
