/*
 * Stores the friend-list sort type, card category and sort direction (descending by default) under
 * the save name FriendSave, version 0.1, with a fixed key.
 */
namespace App
{
	[System.Serializable]
	public sealed class FriendSave : System.ICloneable, ISaveDataBase
	{
		public int sort_type;
		public int card_category;
		public bool sort_descending = true;
		
		public string GetFileName()
		{
			return "FriendSave";
		}

		public string GetVersion()
		{
			return "0.1";
		}

		public uint GetCryptKey()
		{
			return 227052517u;
		}

		public object Clone()
		{
			return base.MemberwiseClone();
		}
	}
}
