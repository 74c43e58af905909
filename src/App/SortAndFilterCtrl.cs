/*
 * Owns one character sort pop-up, one card sort pop-up and one card filter pop-up, which Init
 * creates as dialogs under this object. Each open method passes its list view and current settings
 * to the matching pop-up. Init must run before any open method is called.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenlavan;

namespace App
{
	/// <summary>
	/// Keeps the sort and filter pop-ups of the menus and opens them for a list view.
	/// </summary>
	public class SortAndFilterCtrl : LocalSystem<SortAndFilterCtrl>
	{
		private UIChaSortPopUp mChaSortPopUp;
		private UICardSortPopUp mCardSortPopUp;
		private UICardFilterPopUp mCardFilterPopUp;

		/// <summary>
		/// Makes the pop-ups from their prefabs.
		/// </summary>
		public void Init(GameObject chaSortPrefab, GameObject cardSortPrefab, GameObject cardFilterPrefab)
		{
			mChaSortPopUp = createPopUp<UIChaSortPopUp>(chaSortPrefab);
			mCardSortPopUp = createPopUp<UICardSortPopUp>(cardSortPrefab);
			mCardFilterPopUp = createPopUp<UICardFilterPopUp>(cardFilterPrefab);
		}

		private T createPopUp<T>(GameObject prefab) where T : DialogBase
		{
			// A null prefab leaves that pop-up unset, and its open method needs it set.
			return prefab != null ? SingletonGO<UIManager>.GetInstance().CreateDialog<T>(prefab, transform) : null;
		}

		public void ChaSortDialogOepn(UIChaListView listView, MenuDefine.eCharSortType sortType, bool isDescending)
		{
			mChaSortPopUp.Oepn(listView, sortType, isDescending);
		}

		public void CardSortDialogOepn(UICardListView listView, MenuDefine.eCardListType listType, MenuDefine.eCardSortType sortType, bool isDescending)
		{
			mCardSortPopUp.Oepn(listView, listType, sortType, isDescending);
		}

		/// <summary>
		/// The three flag lists carry the current category, action and type filter choices to the
		/// pop-up.
		/// </summary>
		public void CardFilterDialogOepn(UICardListView listView, MenuDefine.eCardListType listType, List<bool> flgCategory, List<bool> flgAction, List<bool> flgType)
		{
			mCardFilterPopUp.Oepn(listView, listType, flgCategory, flgAction, flgType);
		}
	}
}
