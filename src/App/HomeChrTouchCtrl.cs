using UnityEngine;
using UnityEngine.EventSystems;

namespace App
{
	/// <summary>
	/// The touch area over the home character: a horizontal drag turns the character.
	/// </summary>
	public class HomeChrTouchCtrl : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public bool IsDrag { get; private set; }
		private float mBetweenX;

		/// <summary>
		/// How far the pointer moved across this frame.
		/// </summary>
		public float GetBetweenPosX()
		{
			return mBetweenX;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			IsDrag = true;
		}

		public void OnDrag(PointerEventData eventData)
		{
			mBetweenX = eventData.delta.x;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			IsDrag = false;
		}

		void LateUpdate()
		{
			mBetweenX = 0f;
		}
	}
}
