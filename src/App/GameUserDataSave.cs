/*
 * Stores a policy-agreement flag, a push flag, a user ID, and the birthday year, month and day as
 * strings that start empty. The save name is GameUserIDSave rather than the class name.
 */
namespace App
{
	[System.Serializable]
	public sealed class GameUserDataSave : System.ICloneable, ISaveDataBase
	{
		public bool mIsAgreePolicy;

		public bool mIsPush;

		public string gameUserID = string.Empty;
		public string gameUserBirthdayYear = string.Empty;
		public string gameUserBirthdayMonth = string.Empty;
		public string gameUserBirthdayDay = string.Empty;
		
		public string GetFileName()
		{
			return "GameUserIDSave";
		}

		public string GetVersion()
		{
			return "0.1";
		}

		public uint GetCryptKey()
		{
			return 1656893236u;
		}

		public object Clone()
		{
			return base.MemberwiseClone();
		}
	}
}
