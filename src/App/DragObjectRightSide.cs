using UnityEngine;
using UnityEngine.EventSystems;

namespace App
{
	/// <summary>
	/// A card of the list on the right of the skill dialog: a sideways drag carries it to a slot
	/// on the left, a vertical drag scrolls the list.
	/// </summary>
	public class DragObjectRightSide : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum DragStatus
		{
			None,
			OnlyDrag,
			OnlyScroll,
		}

		private DragStatus mStatus = DragStatus.None;
		private ScrollRectEx mScrollRect;

		public DragStatus GetDragStatus()
		{
			return mStatus;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			mScrollRect = GetComponentInParent<ScrollRectEx>();
			Vector2 delta = eventData.position - eventData.pressPosition;
			mStatus = Mathf.Abs(delta.y) < Mathf.Abs(delta.x) ? DragStatus.OnlyDrag : DragStatus.OnlyScroll;
			if (mStatus == DragStatus.OnlyScroll && mScrollRect != null) mScrollRect.OnBeginDrag(eventData);
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (mStatus == DragStatus.OnlyScroll && mScrollRect != null) mScrollRect.OnDrag(eventData);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (mStatus == DragStatus.OnlyScroll && mScrollRect != null) mScrollRect.OnEndDrag(eventData);
			mStatus = DragStatus.None;
		}
	}
}
