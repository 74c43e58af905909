// Stands in for the Unity engine: UnityEngine.RectTransform, a transform with a rectangle (no layout).
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		internal RectTransform()
		{
		}

		/// <summary>
		/// Simply the local x and y in this stub; Unity measures it from the anchor reference
		/// point, so the two differ when that point isn't the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(m_localPosition.x, m_localPosition.y); }
			set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
		}

		public Rect rect
		{
			get
			{
				RectTransform p = m_parent as RectTransform;
				float w = sizeDelta.x, h = sizeDelta.y;
				if (p != null)
				{
					Rect pr = p.rect;
					w += pr.width * (anchorMax.x - anchorMin.x);
					h += pr.height * (anchorMax.y - anchorMin.y);
				}
				return new Rect(-pivot.x * w, -pivot.y * h, w, h);
			}
		}

		// Turns the plain transform of go into a RectTransform in its place.
		internal static RectTransform Convert(GameObject go)
		{
			Transform old = go.m_transform;
			RectTransform rt = old as RectTransform;
			if (rt != null)
				return rt;
			rt = new RectTransform();
			rt.m_go = go;
			rt.m_localPosition = old.m_localPosition;
			rt.m_localRotation = old.m_localRotation;
			rt.m_localScale = old.m_localScale;
			rt.m_parent = old.m_parent;
			rt.m_children = old.m_children;
			if (old.m_parent != null)
				old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
			foreach (Transform c in rt.m_children)
				c.m_parent = rt;
			go.m_components[go.m_components.IndexOf(old)] = rt;
			go.m_transform = rt;
			old.m_destroyed = true;
			return rt;
		}
	}
}
