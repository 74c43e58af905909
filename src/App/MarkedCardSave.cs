/*
 * Stores a list of marked cards, each with a category, a card ID and an isComp flag. Clone uses
 * MemberwiseClone, which is a shallow copy, so the clone shares the same list instance.
 */
using System.Collections.Generic;

namespace App
{
	[System.Serializable]
	public sealed class MarkedCardSave : System.ICloneable, ISaveDataBase
	{
		public List<MarkedCardData> markedCardList = new List<MarkedCardData>();
		
		public string GetFileName()
		{
			return "MarkedCardSave";
		}

		public string GetVersion()
		{
			return "0.1";
		}

		public uint GetCryptKey()
		{
			return 385691059u;
		}

		public object Clone()
		{
			return base.MemberwiseClone();
		}
	}

	[System.Serializable]
	public class MarkedCardData
	{
		public WebAPI.CardCategory category;
		public int cardId;
		public bool isComp;
	}
}
