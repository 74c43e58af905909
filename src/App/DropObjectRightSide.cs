using UnityEngine;
using UnityEngine.EventSystems;

namespace App
{
	/// <summary>
	/// The list area of the skill dialog: a slot card dropped on it is taken off its slot.
	/// </summary>
	public class DropObjectRightSide : MonoBehaviour, IDropHandler
	{
		public void OnDrop(PointerEventData eventData)
		{
			GameObject dragged = eventData.pointerDrag;
			SkillSelectDialogCtrl dialog = GetComponentInParent<SkillSelectDialogCtrl>();
			if (dragged == null || dialog == null || dragged.GetComponent<DragObjectLeftSide>() == null) return;
			dialog.RemoveSettingCards(int.Parse(dragged.name));
		}
	}
}
