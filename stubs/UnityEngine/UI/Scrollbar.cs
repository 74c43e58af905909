// Stands in for the Unity engine: UnityEngine.UI.Scrollbar, a position from 0 to 1.
using System;

namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		float m_Value;

		public float value
		{
			get { return m_Value; }
			set { m_Value = Math.Clamp(value, 0f, 1f); }
		}
	}
}
