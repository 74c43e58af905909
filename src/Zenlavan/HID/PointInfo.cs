/*
 * Holds the state of one pointer. Each frame a device writes the phase flags, then updatePosition
 * tracks the start position, current position and deltas. A drag is marked only once movement from
 * the start exceeds a pixel threshold.
 */
using UnityEngine;

namespace Zenlavan.HID
{
	public class PointInfo
	{
		/// <summary>
		/// This is the distance in screen units the pointer must move from its start before a drag
		/// begins.
		/// </summary>
		private const float		DRAG_THRESHOLD			= 4.0f;

		public Vector2	startPos;
		public Vector2	currentPos;

		public Vector2	currentDelta;
		public Vector2	totalDelta;

		public GameObject hitObject;
		public GameObject[] hitObjects;
		public Vector3	hitPointWorld;
		public Vector3	hitPointLocal;

		public bool		dragStarted;
		public bool		began;
		public bool		ended;
		public bool		canceled;
		public bool		pressed;

		/// <summary>
		/// It accumulates while the pointer is pressed, is reset by Began, and is compared against
		/// the click time limit.
		/// </summary>
		public float	pressedTime;

		private int		pointId;

		public PointInfo (int pid)
		{
			this.pointId			= pid;
		}

		public int PointId 
		{
			get {return this.pointId; }
		}

		public bool Began
		{
			get { return this.began; }
			// Setting this to true zeroes pressedTime, so click timing starts at the press.
			set { began = value; if (value) pressedTime = 0.0f; }
		}

		public bool IsDrag
		{
			get { return this.dragStarted; }
			set { this.dragStarted = value; }
		}

		public bool Ended
		{
			get { return this.ended; }
			set { this.ended = value; }
		}

		public bool Canceled
		{
			get { return this.canceled; }
			// Canceling clears begin, end and drag, so a canceled pointer raises no first-press,
			// click or release event.
			set { this.canceled = value; if (value) {this.Began = false; this.Ended = false; this.IsDrag = false; } }
		}

		public void updatePosition (Vector2 pos)
		{
			// On a new press both positions snap to pos and the deltas reset to zero.
			if (began) {
				startPos		= pos;
				currentPos		= pos;

				currentDelta	= Vector2.zero;
				totalDelta		= Vector2.zero;
			} else if (pressed) { 
				if (dragStarted == false) { 
					var initialDelta = pos - startPos;

					// For example, moving from (0,0) to (3,3) covers about 4.24, which exceeds 4,
					// so the drag starts with both deltas at (3,3).
					if (initialDelta.magnitude > DRAG_THRESHOLD) {
						dragStarted = true;

						currentDelta = initialDelta;
						totalDelta = initialDelta;
					}
				} else {
					currentDelta 	= pos - currentPos;
					totalDelta  	= pos - startPos;
				}

				// This is updated even below the threshold, so later deltas are measured from the
				// last sample, not from the start.
				currentPos = pos;
			}
		}
	}
}
