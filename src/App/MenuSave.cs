/*
 * Stores a single mission filter type under the save name MenuSave, version 0.1, with a fixed key.
 */
namespace App
{
	[System.Serializable]
	public sealed class MenuSave : System.ICloneable, ISaveDataBase
	{
		public int mission_filter_type;
		
		public string GetFileName()
		{
			return "MenuSave";
		}

		public string GetVersion()
		{
			return "0.1";
		}

		public uint GetCryptKey()
		{
			return 2289535478u;
		}

		public object Clone()
		{
			return base.MemberwiseClone();
		}
	}
}
