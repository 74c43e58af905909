using UnityEngine;
using UnityEngine.EventSystems;

namespace App
{
	/// <summary>
	/// An ability slot: an ability card dropped on it trades places with it. Slots are named
	/// after their index.
	/// </summary>
	public class DropObjectAbility : MonoBehaviour, IDropHandler
	{
		public UIAbilityController abilityController;

		public void OnDrop(PointerEventData eventData)
		{
			GameObject dragged = eventData.pointerDrag;
			if (dragged == null || dragged == gameObject || dragged.GetComponent<DragObjectAbility>() == null) return;
			abilityController.ReplaceCard(int.Parse(dragged.name), int.Parse(name));
		}
	}
}
