// Stands in for the Unity engine: UnityEngine.EventSystems.EventTrigger, callbacks by event type.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		List<Entry> m_Delegates;

		public List<Entry> triggers
		{
			get
			{
				if (m_Delegates == null)
					m_Delegates = new List<Entry>();
				return m_Delegates;
			}
			set { m_Delegates = value; }
		}

		/// <summary>
		/// Unity gives one virtual handler per event, such as OnPointerClick; this stub has none.
		/// </summary>
		internal bool Execute(EventTriggerType id, BaseEventData eventData)
		{
			bool any = false;
			foreach (Entry entry in triggers.ToArray())
			{
				if (entry.eventID == id && entry.callback != null)
				{
					entry.callback.Invoke(eventData);
					any = true;
				}
			}
			return any;
		}
	}
}
