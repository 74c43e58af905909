using UnityEngine;

namespace App
{
	/// <summary>
	/// Mouse input of the debug camera: the pointer's move while a button is held, and the wheel.
	/// </summary>
	public static class DebugCameraInput
	{
		private static Vector2 sLastPos;
		private static Vector2 sDelta;

		/// <summary>Once a frame, before GetDelta.</summary>
		public static void Update()
		{
			Vector2 pos = Input.mousePosition;
			sDelta = pos - sLastPos;
			sLastPos = pos;
		}

		public static Vector2 GetDelta(int button)
		{
			return Input.GetMouseButton(button) ? sDelta : Vector2.zero;
		}

		public static float GetDeltaScroll()
		{
			return Input.GetAxis("Mouse ScrollWheel");
		}
	}
}
