/*
 * Defines the deck record and wraps the GetDeckUserDataAll call. That call returns every deck of
 * the user as a list of DeckData. GetDeckDataFromId then picks one deck out of that list by its
 * deckId.
 */
using System;
using System.Collections.Generic;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	/// <summary>
	/// One deck: its owner, name, main and sub ids, two support card ids, and lists of ability
	/// bonuses, auxiliary abilities and ornaments.
	/// </summary>
	public class DeckData
	{
		public string gameuserId;
		public int deckId;
		public string name;
		public int mainId;
		public int subId;
		public int supportCardId1;
		public int supportCardId2;
		public List<int> abilityBonusList;
		public List<AbilityList> auxiliaryAbilityList;
		public List<OrnamentList> auxiliaryOrnamentList;

		public class AbilityList 
		{
			public int id;
			public bool isLock;
			public int cardId;
		}
		
		public class OrnamentList 
		{
			public int id;
			public int cardId;
		}
	}

	public class API_GetDeckUserDataAllList : API_Base<API_GetDeckUserDataAllList.DeckAllList>
	{
		public API_GetDeckUserDataAllList (Action<string, int, DeckAllList> cbComplete)
		{
			this.OnComplete = cbComplete;
		}

		override public string APIName
		{
			get
			{
				return "GetDeckUserDataAll";
			}
		}
		
		protected override void setRequestParam (APIRequest request)
		{
			base.setRequestParam(request);
		}

		/// <summary>
		/// The first deck with a matching deckId is returned. With no match the result is a new
		/// DeckData, never null, so callers cannot tell a missing deck by a null check. Id 0 has no
		/// special case here.
		/// </summary>
		public static DeckData GetDeckDataFromId(List<DeckData> deckList, int id)
		{
			foreach (DeckData data in deckList)
			{
				if (data.deckId == id)
				{
					return data;
				}
			}

			return new DeckData();
		}

		[Serializable]
		public class DeckAllList
		{
			public List<DeckData> dataList;
		}
	}
}
