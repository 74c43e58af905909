// Stands in for the Unity engine: UnityEngine.EventSystems.EventSystem, which sends the player loop's touches to the touched object.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static EventSystem s_current;
		// The object that a touch of the player loop is on.
		static GameObject s_touched;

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

		// What lies under a touch of the player loop: the touched object, then those of its parents that draw a raycast
		// target, nearest first (nothing is laid out, so the touch is over all of them).
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			for (Transform t = s_touched != null && s_touched.activeInHierarchy ? s_touched.transform : null; t != null; t = t.parent)
			{
				if (t.gameObject == s_touched || Array.Exists(t.GetComponents<Graphic>(), g => g.isActiveAndEnabled && g.raycastTarget))
					raycastResults.Add(new RaycastResult { gameObject = t.gameObject });
			}
		}

		// A touch as a finger gives it, at the screen's centre, its events sent in the frame in which the input changes, as
		// the event system does in its Update: enter and down in the frame in which the touch goes down; it is held for
		// frames frames, moving by move over them (a drag: begin, drag and end); then up, click (after no drag) and exit in
		// the frame after, in which it goes up.
		internal static bool Touch(GameObject go, int frames, Vector2 move)
		{
			PointerEventData data = new PointerEventData(current);
			data.position = data.pressPosition = new Vector2(Screen.width / 2, Screen.height / 2);
			s_touched = go;
			Input.MoveMouse(data.position);
			Input.Key(KeyCode.Mouse0, true);
			bool any = false;
			PlayerLoop.s_input = () => any |= Send(go, EventTriggerType.PointerEnter, data) | Send(go, EventTriggerType.PointerDown, data);
			PlayerLoop.RunFrames(1);
			for (int i = 1; i < frames; i++)
			{
				if (move != Vector2.zero)
				{
					data.delta = move / (frames - 1);
					data.position += data.delta;
					Input.MoveMouse(data.position);
					bool begin = i == 1;
					PlayerLoop.s_input = () =>
					{
						if (begin)
						{
							data.pointerDrag = go;
							any |= Send(go, EventTriggerType.BeginDrag, data);
						}
						any |= Send(go, EventTriggerType.Drag, data);
					};
				}
				PlayerLoop.RunFrames(1);
			}
			Input.Key(KeyCode.Mouse0, false);
			PlayerLoop.s_input = () =>
			{
				any |= Send(go, EventTriggerType.PointerUp, data);
				any |= Send(go, data.pointerDrag != null ? EventTriggerType.EndDrag : EventTriggerType.PointerClick, data);
				any |= Send(go, EventTriggerType.PointerExit, data);
			};
			PlayerLoop.RunFrames(1);
			PlayerLoop.s_input = null;
			s_touched = null;
			return any;
		}

		// One event to the object's EventTriggers and handlers; an exception in one is logged, as Unity does.
		static bool Send(GameObject go, EventTriggerType id, PointerEventData data)
		{
			bool any = false;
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
					else if (id == EventTriggerType.BeginDrag && c is IBeginDragHandler)
						((IBeginDragHandler)c).OnBeginDrag(data);
					else if (id == EventTriggerType.Drag && c is IDragHandler)
						((IDragHandler)c).OnDrag(data);
					else if (id == EventTriggerType.EndDrag && c is IEndDragHandler)
						((IEndDragHandler)c).OnEndDrag(data);
					else
						hit = false;
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				any |= hit;
			}
			return any;
		}
	}
}
