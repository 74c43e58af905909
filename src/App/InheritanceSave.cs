/*
 * Stores one inheritance pass string, empty by default, under the save name InheritanceSave,
 * version 0.1, with a fixed key.
 */
namespace App
{
	[System.Serializable]
	public sealed class InheritanceSave : System.ICloneable, ISaveDataBase
	{
		public string inheritance_pass = string.Empty;

		public string GetFileName()
		{
			return "InheritanceSave";
		}

		public string GetVersion()
		{
			return "0.1";
		}

		public uint GetCryptKey()
		{
			return 313515001u;
		}

		public object Clone()
		{
			return base.MemberwiseClone();
		}
	}
}
