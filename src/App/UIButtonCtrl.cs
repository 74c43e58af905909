using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace App
{
	/// <summary>
	/// Tap and long press on a UI part. A drag goes on to the scroll view behind it and cancels
	/// the press.
	/// </summary>
	public class UIButtonCtrl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		private const float LONG_PRESS_TIME = 0.5f;

		public UnityEvent onClick = new UnityEvent();
		public UnityEvent onLongPress = new UnityEvent();
		public ScrollRectEx mScrollRectEx;
		public Scene.EditParty mEditParty;
		public bool BtnInteractable = true;

		private bool mPressed;
		private bool mLongPressed;
		private float mPressTime;

		/// <summary>
		/// Forgets the press under way (for reused list items).
		/// </summary>
		public void Reset()
		{
			mPressed = false;
			mLongPressed = false;
			mPressTime = 0f;
		}

		void Update()
		{
			if (!mPressed || mLongPressed) return;
			mPressTime += Time.deltaTime;
			if (LONG_PRESS_TIME <= mPressTime)
			{
				mLongPressed = true;
				if (BtnInteractable) onLongPress.Invoke();
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			Reset();
			mPressed = true;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			mPressed = false;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (!mLongPressed && BtnInteractable) onClick.Invoke();
			Reset();
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			Reset();
			mLongPressed = true;
			if (mScrollRectEx != null) mScrollRectEx.OnBeginDrag(eventData);
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (mScrollRectEx != null) mScrollRectEx.OnDrag(eventData);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (mScrollRectEx != null) mScrollRectEx.OnEndDrag(eventData);
		}
	}
}
