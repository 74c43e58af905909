// Stands in for the Unity engine: UnityEngine.UI.Image, which keeps its sprite and fill.
using System;

namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		float m_FillAmount = 1f;

		public Sprite sprite { get; set; }

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Math.Clamp(value, 0f, 1f); }
		}

		// Sizes to the sprite, which only matters for drawing.
		public void SetNativeSize()
		{
		}

		internal override string Describe()
		{
			string fill = m_FillAmount < 1f ? "fill " + m_FillAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : null;
			return sprite != null ? (fill != null ? sprite.name + ", " + fill : sprite.name) : fill;
		}
	}
}
