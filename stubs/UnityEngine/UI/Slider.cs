// Stands in for the Unity engine: UnityEngine.UI.Slider, a value from 0 to 1.
using System;
using System.Globalization;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		float m_Value;

		public float value
		{
			get { return m_Value; }
			set { m_Value = Math.Clamp(value, 0f, 1f); }
		}

		// Typed text moves the handle.
		internal override bool SetText(string text)
		{
			float v;
			if (!IsActive() || !IsInteractable() || !float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
				return false;
			value = v;
			return true;
		}

		internal override string Describe()
		{
			return m_Value.ToString(CultureInfo.InvariantCulture);
		}
	}
}
