// Stands in for the Unity engine: UnityEngine.Input of a desktop player: no touches; the mouse (button 0, KeyCode.Mouse0) and
// keys are the player loop's typed touches and keys, down from the frame after they went down, up on the frame after they went up.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Input
	{
		// The frame in which each key last went down and up.
		static readonly Dictionary<KeyCode, int> s_down = new Dictionary<KeyCode, int>(), s_up = new Dictionary<KeyCode, int>();
		static Vector3 s_mousePosition;

		public static bool multiTouchEnabled { get; set; } = true;

		public static Vector3 mousePosition
		{
			get { return s_mousePosition; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch[] touches
		{
			get { return new Touch[0]; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return Frame(s_down, key) == Time.frameCount;
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return Frame(s_up, key) == Time.frameCount;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && Frame(s_down, KeyCode.Mouse0) > Frame(s_up, KeyCode.Mouse0);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && GetKeyDown(KeyCode.Mouse0);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && GetKeyUp(KeyCode.Mouse0);
		}

		public static float GetAxis(string axisName)
		{
			return 0f;
		}

		static int Frame(Dictionary<KeyCode, int> frames, KeyCode key)
		{
			int f;
			return frames.TryGetValue(key, out f) ? f : -1;
		}

		// A key (KeyCode.Mouse0: the pointer) goes down or up before the next frame.
		internal static void Key(KeyCode key, bool down)
		{
			(down ? s_down : s_up)[key] = Time.frameCount + 1;
		}

		internal static void MoveMouse(Vector2 position)
		{
			s_mousePosition = new Vector3(position.x, position.y, 0f);
		}

		internal static void Clear()
		{
			s_down.Clear();
			s_up.Clear();
			s_mousePosition = Vector3.zero;
		}
	}
}
