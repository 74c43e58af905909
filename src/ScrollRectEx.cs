/*
 * Extends ScrollRect to record drag state while scrolling: IsDrag plus the pointer's screen
 * position at drag start, on each drag move and at drag end, each stored before the base handler
 * runs. SetParam applies a whole ScrollRectExParam at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// ScrollRect 内容を　ScrollRect的な動作を実行中に 参照あるいは編集するクラス
/// </summary>
public class ScrollRectEx : ScrollRect{

	public const float MAX_DISTANCE = 20f;
	public bool IsDrag = false;
	/// <summary>
	/// Positions are PointerEventData.position values in screen pixels, and they keep their last
	/// values after a drag ends.
	/// </summary>
	public Vector2 startPos = Vector2.zero;
	public Vector2 nowPos = Vector2.zero;
	public Vector2 endPos = Vector2.zero;
	//-------------------------------
	/// <summary>
	/// ExtendScrollRectのパラメータ
	/// </summary>
	public class ScrollRectExParam
	{
		public RectTransform content = null;
		public float elasticity;
		public bool horizontal;
		public Scrollbar horizontalScrollbar = null;
		public float horizontalScrollbarSpacing;
		public ScrollRect.ScrollbarVisibility horizontalScrollbarVisibility;
		public bool inertia;
		public float decelerationRate;
		/// <summary>
		/// Only movementType starts with a non-default value; any field left unset stays 0, false
		/// or null.
		/// </summary>
		public ScrollRect.MovementType movementType = ScrollRect.MovementType.Unrestricted;
		public float scrollSensitivity; // 乗算値
		public bool vertical;
		public Scrollbar verticalScrollbar = null;
		public float verticalScrollbarSpacing;
		public ScrollRect.ScrollbarVisibility verticalScrollbarVisibility;
		public RectTransform viewport;
	}

	/// <summary>
	/// ExtendScrollRectのパラメータを変更する
	/// </summary>
	/// <param name="rect">Scroll rect.</param>
	public void SetParam( ScrollRectExParam rect ) {
		// A null argument changes nothing. Otherwise every field is copied, unset ones included,
		// so an unassigned scrollSensitivity, for example, sets the scroll rect's sensitivity to
		// 0.
		if( rect != null ) {
			content = rect.content;
			elasticity = rect.elasticity;
			horizontal = rect.horizontal;
			horizontalScrollbar = rect.horizontalScrollbar;
			horizontalScrollbarSpacing = rect.horizontalScrollbarSpacing;
			horizontalScrollbarVisibility = rect.horizontalScrollbarVisibility;
			inertia = rect.inertia;
			decelerationRate = rect.decelerationRate;
			movementType = rect.movementType;
			scrollSensitivity = rect.scrollSensitivity;
			vertical = rect.vertical;
			verticalScrollbar = rect.verticalScrollbar;
			verticalScrollbarSpacing = rect.verticalScrollbarSpacing;
			verticalScrollbarVisibility = rect.verticalScrollbarVisibility;
			viewport = rect.viewport;
		}
	}

	void Start(){
		base.Start();
	}

	public override void OnBeginDrag (PointerEventData eventData)
	{
		IsDrag = true;
		startPos = eventData.position;
		base.OnBeginDrag (eventData);
	}

	public override void OnDrag (PointerEventData eventData)
	{
		nowPos = eventData.position;
		base.OnDrag (eventData);
	}

	public override void OnEndDrag (PointerEventData eventData)
	{
		// IsDrag is cleared before the base handler runs, so that handler already sees false.
		IsDrag = false;
		endPos = eventData.position;
		base.OnEndDrag (eventData);
	}


}
