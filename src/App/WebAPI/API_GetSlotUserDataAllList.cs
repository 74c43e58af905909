/*
 * Fetches every character slot setting the user has. It also gives static helpers for finding or
 * updating one entry in the returned list. Each entry is keyed by the pair of deckId and charaId.
 * GetSlotData, GetSlotDataNew and SetSlotData all match on both fields and act on the first match
 * only.
 */
using System;
using System.Collections.Generic;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
	/// <summary>
	/// -SLOT管理情報を全部取得.
	/// </summary>
	public class API_GetSlotUserDataAllList : API_Base<API_GetSlotUserDataAllList.SlotAllList>
	{

		/// <summary>
		/// Only the completion callback is set; OnError is left unassigned.
		/// </summary>
		public API_GetSlotUserDataAllList(Action<string,int,SlotAllList > cbComplete)
		{
			this.OnComplete = cbComplete;
		}
		
		public override string APIName{
			get{ return "GetSlotUserDataAll";}
		}
		
		protected override void setRequestParam (APIRequest request)
		{
			base.setRequestParam (request);
		}

		//-----------------------------------------
		#region 独自定義
		//-----------------------------------------
		/// <summary>
		/// データのリスト
		/// </summary>
		[Serializable]
		public class SlotAllList
		{
			public List<SlotData> dataList; // データのリスト
		}
		
		/// <summary>
		/// データのリスト
		/// </summary>
		public class SlotData
		{
			public int	charaId;	// キャラID
			public int	deckId;		// デッキID
			public int spatkId1;   	// 必殺技1
			public int spatkId2;    // 必殺技2
			public int spatkId3;    // 必殺技3
			public int exatkId;     // 必殺技4
		}

		/// <summary>
		/// Returns the first entry matching both deckId and charaId, or null if none matches.
		/// </summary>
		static public SlotData	GetSlotData(List<SlotData> list, int deckId, int charaId)
		{
			foreach(SlotData data in list)
			{
				if(data.deckId == deckId){
					if(data.charaId == charaId)
					{
						return data;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Same search as GetSlotData, but when nothing matches it returns a new all-zero SlotData.
		/// That object is not added to the list.
		/// </summary>
		static public SlotData	GetSlotDataNew(List<SlotData> list, int deckId, int charaId)
		{
			foreach(SlotData data in list)
			{
				if(data.deckId == deckId){
					if(data.charaId == charaId)
					{
						return data;
					}
				}
			}
			return new SlotData();
		}
		/// <summary>
		/// This is an upsert. The first entry with the same deckId and charaId is replaced in
		/// place; otherwise slotData is appended. For example, with a list holding (deck 1, chara
		/// 5), passing (deck 1, chara 5) replaces that entry and passing (deck 2, chara 5) adds a
		/// new one.
		/// </summary>
		static public void	SetSlotData(List<SlotData> list, SlotData slotData)
		{	
			for(int i = 0; i < list.Count; i++)
			{
				if(list[i].deckId != slotData.deckId){
					continue;	
				}
				if(list[i].charaId != slotData.charaId)
				{
					continue;	
				}
				list[i] = slotData;
				return;
			}	
			list.Add(slotData);
		}
		//-----------------------------------------
		#endregion
		//-----------------------------------------
	}


}
