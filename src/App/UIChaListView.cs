/*
 * Character list view that keeps the current sort type and direction, passes them to the sort
 * dialog, and reorders its item data when a sort is requested. ReqSort stores the new settings,
 * rebuilds the list through chained stable sorts and repositions the items. Sort keys come from
 * CalcSortValue, which reads each character's data and fills in master data lazily from the table
 * fetched in initializeListView.
 */
using System.Linq;
using UnityEngine;
using Zenlavan;
using SLua;

namespace App
{
	[DoNotToLua]
	public class UIChaListView : ListView
	{
		private MasterData.Character MstCharacter;

		/// <summary>
		/// Current sort settings, reused by ReqSortPopUp and by the parameterless ReqSort.
		/// </summary>
		private MenuDefine.eCharSortType m_SortType;
		private bool m_IsDescending;

		public void ReqSortPopUp()
		{
			LocalSystem<SortAndFilterCtrl>.Instance.ChaSortDialogOepn(this, this.m_SortType, this.m_IsDescending);	
		}

		public void ReqSort()
		{
			this.ReqSort(this.m_SortType, this.m_IsDescending);
		}

		public void ReqSort(MenuDefine.eCharSortType sortType, bool isDescending)
		{
			this.m_SortType = sortType;
			this.m_IsDescending = isDescending;


			// Each OrderBy re-sorts the whole sequence, and LINQ ordering is stable, so the last
			// key is primary and earlier keys break ties: empty slots first, then the chosen
			// value, then ID ascending. Example: an empty slot, A(id 5, Lv 10), B(id 2, Lv 10) and
			// C(id 9, Lv 30), sorted by Lv descending, give empty, C, B, A.
			if (isDescending)
			{
				//並び順2順目
				var data = this._itemDataList.OrderBy (c => CalcSortValue (c, MenuDefine.eCharSortType.ID))
					.OrderByDescending (c => CalcSortValue (c, sortType))
					.OrderBy (c => CheckRemoveBtn (c) ? 0 : 1); 

				this._itemDataList = data.ToList ();
			}
			else
			{

				//並び順2順目
				var data = this._itemDataList.OrderBy (c => CalcSortValue (c, MenuDefine.eCharSortType.ID))
					.OrderBy (c => CalcSortValue (c, sortType))
					.OrderBy (c => CalcSortValue (c, sortType))
					.OrderBy (c => CheckRemoveBtn (c) ? 0 : 1); 
				this._itemDataList = data.ToList ();
			}

			this.RepositionItem ();
		}
	
		/// <summary>
		/// True for slots with no character data or a charaId of 0; these sort to the front in both
		/// directions.
		/// </summary>
		private bool CheckRemoveBtn(ListItemData itemdata)
		{
			App.WebAPI.CharaData data = itemdata.ItemData as App.WebAPI.CharaData;
			if (data == null || data.charaId == 0)
				return true;

			return false;
		}

		/// <summary>
		/// Empty slots score 0. Stat sort types combine the character's stat with the master base
		/// value through Utility.CalculateCharParameter. Any type not listed also gives 0, which
		/// leaves ID order as the result.
		/// </summary>
		private int CalcSortValue(ListItemData itemdata, MenuDefine.eCharSortType sortType)
		{
			int value = 0;
			App.WebAPI.CharaData data = itemdata.ItemData as App.WebAPI.CharaData;
			if (data == null || data.charaId == 0)
				return 0;

			// Master data is looked up once and cached on the item, so MstCharacter must be set by
			// initializeListView before any sort.
			if(data.mstData == null)
				data.mstData = this.MstCharacter.GetCharacterInfoFromID(data.charaId);
			
			
			switch (sortType) 
			{
				case MenuDefine.eCharSortType.ID:
					value = data.charaId;
					break;
				case MenuDefine.eCharSortType.Genre:
					value = data.mstData.attribute;
					break;
				case MenuDefine.eCharSortType.Lv:
					value = data.level;
					break;
				case MenuDefine.eCharSortType.Power:
					value = Utility.CalculateCharParameter (data.hp, data.mstData.hpBase);
					break;
				case MenuDefine.eCharSortType.Defense:
					value = Utility.CalculateCharParameter (data.defence, data.mstData.defBase);
					break;
				case MenuDefine.eCharSortType.Attack:
					value = Utility.CalculateCharParameter (data.attack, data.mstData.atkBase);
					break;
				case MenuDefine.eCharSortType.Blow:
					value = Utility.CalculateCharParameter (data.critical, data.mstData.criticalBase);
					break;
				case MenuDefine.eCharSortType.Speed:
					value = Utility.CalculateCharParameter (data.move, data.mstData.moveBase);
					break;
			}

			return value;
		}

		#region implemented abstract members of ListView

		protected override void initializeListView ()
		{
			AppDbg.Debug.Log ("initializeListView");
			this.MstCharacter = Singleton<MasterDataManager>.GetInstance (true).GetAccessObjectWithType (typeof(MasterData.Character)) as MasterData.Character;


			base.initializeListView ();
		}

		#endregion

	}
}
