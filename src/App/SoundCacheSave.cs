/*
 * Stores a string-to-string file list under the save name SoundCacheSave. Because Clone is a
 * shallow MemberwiseClone, the clone and the original share one dictionary.
 */
using System.Collections.Generic;

namespace App
{
	[System.Serializable]
	public sealed class SoundCacheSave : System.ICloneable, ISaveDataBase
	{
		public Dictionary<string, string> file_list = new Dictionary<string, string>();
		
		public string GetFileName()
		{
			return "SoundCacheSave";
		}

		public string GetVersion()
		{
			return "0.1";
		}

		public uint GetCryptKey()
		{
			return 3507885948u;
		}

		public object Clone()
		{
			return base.MemberwiseClone();
		}
	}
}
