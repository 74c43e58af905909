// Stands in for the Unity engine: UnityEngine.EventSystems.EventSystem. Nothing is drawn, so a raycast hits nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static EventSystem s_current;

		// The scene would hold one; without assets the first call makes it.
		public static EventSystem current
		{
			get
			{
				if (s_current == null)
				{
					GameObject go = new GameObject("EventSystem");
					DontDestroyOnLoad(go);
					s_current = go.AddComponent<EventSystem>();
				}
				return s_current;
			}
			set { s_current = value; }
		}

		protected override void OnEnable()
		{
			s_current = this;
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
		}

		// A tap as a touch gives it: enter, down, up, click and exit reach the object's EventTriggers and pointer handlers.
		// A long press holds the touch down for holdFrames frames.
		internal static bool Tap(GameObject go, int holdFrames = 0)
		{
			PointerEventData data = new PointerEventData(current);
			bool any = false;
			foreach (EventTriggerType id in new[] { EventTriggerType.PointerEnter, EventTriggerType.PointerDown, EventTriggerType.PointerUp, EventTriggerType.PointerClick, EventTriggerType.PointerExit })
			{
				if (id == EventTriggerType.PointerUp && holdFrames > 0)
					PlayerLoop.RunFrames(holdFrames);
				foreach (Behaviour c in go.GetComponents<Behaviour>())
				{
					if (!c.isActiveAndEnabled)
						continue;
					bool hit = true;
					try
					{
						if (c is EventTrigger)
							hit = ((EventTrigger)c).Execute(id, data);
						else if (id == EventTriggerType.PointerDown && c is IPointerDownHandler)
							((IPointerDownHandler)c).OnPointerDown(data);
						else if (id == EventTriggerType.PointerUp && c is IPointerUpHandler)
							((IPointerUpHandler)c).OnPointerUp(data);
						else if (id == EventTriggerType.PointerClick && c is IPointerClickHandler)
							((IPointerClickHandler)c).OnPointerClick(data);
						else
							hit = false;
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
					any |= hit;
				}
			}
			return any;
		}
	}
}
