using UnityEngine;
using UnityEngine.EventSystems;
using App.WebAPI;

namespace App
{
	/// <summary>
	/// A slot on the left of the skill dialog. A list card of gettableCategory dropped on it is
	/// set in the slot; a card from another slot trades places. The slot's card is named after
	/// the slot index.
	/// </summary>
	public class DropObjectLeftSide : MonoBehaviour, IDropHandler
	{
		public CardCategory gettableCategory = CardCategory.SPATK;

		public void OnDrop(PointerEventData eventData)
		{
			GameObject dragged = eventData.pointerDrag;
			SkillSelectDialogCtrl dialog = GetComponentInParent<SkillSelectDialogCtrl>();
			if (dragged == null || dialog == null) return;
			int slotIndex = int.Parse(GetComponentInChildren<UICardController>().name);
			if (dragged.GetComponent<DragObjectRightSide>() != null)
			{
				UICardListItem item = dragged.GetComponent<UICardListItem>();
				if (item != null && item.ui.cardData.category == (int)gettableCategory)
					dialog.ChangeSettingCards(slotIndex, item);
			}
			else if (dragged.GetComponent<DragObjectLeftSide>() != null)
			{
				int fromIndex = int.Parse(dragged.name);
				if (fromIndex != slotIndex) dialog.ChangeLeftToLeftCard(fromIndex, slotIndex);
			}
		}
	}
}
