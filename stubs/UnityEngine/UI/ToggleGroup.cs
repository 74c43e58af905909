// Stands in for the Unity engine: UnityEngine.UI.ToggleGroup; turning one toggle on turns the others off.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff { get; set; }
		[System.NonSerialized] readonly List<Toggle> m_Toggles = new List<Toggle>();

		/// <summary>
		/// Accepts any toggle, unlike Unity, which throws when the toggle is not registered in this
		/// group.
		/// </summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (t != toggle)
					t.isOn = false;
			}
		}

		public void UnregisterToggle(Toggle toggle)
		{
			m_Toggles.Remove(toggle);
		}

		public void RegisterToggle(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
				m_Toggles.Add(toggle);
		}

		public bool AnyTogglesOn()
		{
			return m_Toggles.Exists(t => t.isOn);
		}

		public IEnumerable<Toggle> ActiveToggles()
		{
			return m_Toggles.Where(t => t.isOn);
		}

		public void SetAllTogglesOff()
		{
			bool old = allowSwitchOff;
			allowSwitchOff = true;
			foreach (Toggle t in m_Toggles.ToArray())
				t.isOn = false;
			allowSwitchOff = old;
		}
	}
}
