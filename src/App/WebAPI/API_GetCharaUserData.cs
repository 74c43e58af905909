/*
 * Fetches character ownership data. API_GetCharaUserData asks for one character by id and returns
 * its stats with its slot entries. API_GetCharaUserDataAllList returns the lists for all
 * characters, and GetCharaDataFromId searches them. Both wrappers take an optional error callback
 * that defaults to null.
 */
using System;
using System.Collections.Generic;
using Zenlavan;
using Zenlavan.WebAPI;
using static App.MasterData.Character;

namespace App.WebAPI
{
	/// <summary>
	/// A single character's reply: its stats plus the slot entries that belong to it.
	/// </summary>
	public class CharaDataSet
	{
		public CharaData charaData;
		public List<SlotData> slotData;
	}

	public class API_GetCharaUserData : API_Base<API_GetCharaUserData.ResultData>
	{
		public API_GetCharaUserData (int id, Action<string, int, ResultData> cbComplete, Func<string, int, EnhancedEnumerator> cbError = null)
		{
			sendID = id;
			this.OnComplete = cbComplete;
			this.OnError = cbError;
		}

		override public string APIName
		{
			get
			{
				return "GetCharaUserData";
			}
		}
		
		protected override void setRequestParam (APIRequest request)
		{
			base.setRequestParam(request);
			// The id goes out under "chara_id", not "id".
			request.SetParam("chara_id", sendID);
		}

		int sendID;
		
		[Serializable]
		public class ResultData
		{
			public CharaDataSet dataList;
		}

		public struct ERR
		{
            public const int _ERR00 = 160009; // キャラクターが存在しない
		}		
	}
	
public class CharaData
{
	public int level;
	public int charaId;
	public int hp;
	public int attack;
	public int defence;
	public int move;
	public int gauge;
	public int critical;
	public int combo;
	public int abilitySlot;
	public int auxiliarySlot;
	public List<int> unlockGrowthSkillId;

	/// <summary>
	/// Master record for the character. This class never sets it.
	/// </summary>
	public CharacterInfo mstData;
}

public class SlotData
{
	public int charaId;
	public int deckId;
	public int spatkId1;
	public int spatkId2;
	public int spatkId3;
	public int exatkId;
}

/// <summary>
/// Reply body for the all-characters call. It holds parallel lists of stats and slot entries, both
/// keyed by charaId.
/// </summary>
public class DataList
{
	public List<CharaData> charaData;
	public List<SlotData> slotData;
}	

	public class API_GetCharaUserDataAllList : API_Base<API_GetCharaUserDataAllList.CharaAllList>
	{
		public API_GetCharaUserDataAllList (Action<string, int, CharaAllList> cbComplete, Func<string, int, EnhancedEnumerator> cbError = null)
		{
			this.OnComplete = cbComplete;
			this.OnError = cbError;
		}

		override public string APIName
		{
			get
			{
				return "GetCharaUserDataAll";
			}
		}
		
		protected override void setRequestParam (APIRequest request)
		{
			base.setRequestParam(request);
		}

		/// <summary>
		/// Follows the same rules as the card lookup. Id 0 gives a new CharaData with zeros, the
		/// first entry with a matching charaId is returned, and no match gives null.
		/// </summary>
		public static CharaData GetCharaDataFromId(List<CharaData> charaDataList, int id)
		{
			if (id == 0)
			{
				return new CharaData();
			}

			foreach (CharaData data in charaDataList)
			{
				if (data.charaId == id)
				{
					return data;
				}
			}

			return null;
		}

		[Serializable]
		public class CharaAllList
		{
			public DataList dataList;
		}

		public struct ERR
		{
            public const int _ERR00 = 160009; // キャラクターが存在しない
		}
	}
}
