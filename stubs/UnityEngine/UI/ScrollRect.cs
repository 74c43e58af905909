// Stands in for the Unity engine: UnityEngine.UI.ScrollRect, which keeps its settings; nothing scrolls on screen.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum MovementType
		{
			Unrestricted, Elastic, Clamped
		}

		public enum ScrollbarVisibility
		{
			Permanent, AutoHide, AutoHideAndExpandViewport
		}

		RectTransform m_Content, m_Viewport;
		Scrollbar m_HorizontalScrollbar, m_VerticalScrollbar;

		// A blank placeholder grows the parts of Unity's default scroll view when they are asked for.
		T Part<T>(T part, string path) where T : Component
		{
			if (part == null && gameObject.m_placeholder && !m_destroyed)
				part = transform.Find(path).GetComponent<T>();
			return part;
		}

		public RectTransform content
		{
			get { return m_Content = Part(m_Content, "Viewport/Content"); }
			set { m_Content = value; }
		}

		public RectTransform viewport
		{
			get { return m_Viewport = Part(m_Viewport, "Viewport"); }
			set { m_Viewport = value; }
		}

		public Scrollbar horizontalScrollbar
		{
			get { return m_HorizontalScrollbar = Part(m_HorizontalScrollbar, "Scrollbar Horizontal"); }
			set { m_HorizontalScrollbar = value; }
		}

		public Scrollbar verticalScrollbar
		{
			get { return m_VerticalScrollbar = Part(m_VerticalScrollbar, "Scrollbar Vertical"); }
			set { m_VerticalScrollbar = value; }
		}

		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public MovementType movementType { get; set; } = MovementType.Elastic;
		public float elasticity { get; set; } = 0.1f;
		public bool inertia { get; set; } = true;
		public float decelerationRate { get; set; } = 0.135f;
		public float scrollSensitivity { get; set; } = 1f;
		public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
		public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
		public float horizontalScrollbarSpacing { get; set; }
		public float verticalScrollbarSpacing { get; set; }
		/// <summary>
		/// Kept as set and never moved by drags or by the content's size, unlike Unity, which
		/// derives it from where the content sits in the viewport.
		/// </summary>
		public Vector2 normalizedPosition { get; set; } = new Vector2(0f, 1f);

		public float verticalNormalizedPosition
		{
			get { return normalizedPosition.y; }
			set { normalizedPosition = new Vector2(normalizedPosition.x, value); }
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
		}
	}
}
