using UnityEngine;
using UnityEngine.EventSystems;

namespace App
{
	/// <summary>
	/// An ability card of the party editor that can be dragged onto another ability slot.
	/// draggingObject is the card while a drag is under way.
	/// </summary>
	public class DragObjectAbility : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public GameObject draggingObject;

		public void OnBeginDrag(PointerEventData eventData)
		{
			draggingObject = gameObject;
		}

		public void OnDrag(PointerEventData eventData)
		{
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			draggingObject = null;
		}
	}
}
