using UnityEngine;
using UnityEngine.EventSystems;

namespace App
{
	/// <summary>
	/// A card in a slot on the left of the skill dialog; it can be dragged to another slot or
	/// back to the list. draggingObject is the card while a drag is under way.
	/// </summary>
	public class DragObjectLeftSide : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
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
