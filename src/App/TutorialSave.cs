/*
 * Stores twelve boolean tutorial flags, all false until set, under the save name TutorialSave,
 * version 0.1, with a fixed key; Clone copies them with MemberwiseClone.
 */
namespace App
{
	[System.Serializable]
	public sealed class TutorialSave : System.ICloneable, ISaveDataBase
	{
		public bool mDojoTop;

		public bool mDojoParty;

		public bool mDojoAuxiliary;

		public bool mDojoOrnament;

		public bool mDojoCombine;

		public bool mDojoEvolution;

		public bool mDojoSell;

		public bool mDojoSupport;

		public bool mDojoKaika;

		public bool mHageki;
		
		public bool mJust;

		public bool mHomeMisson;

		public string GetFileName()
		{
			return "TutorialSave";
		}

		public string GetVersion()
		{
			return "0.1";
		}

		public uint GetCryptKey()
		{
			return 709941258u;
		}

		public object Clone()
		{
			return base.MemberwiseClone();
		}
	}
}
