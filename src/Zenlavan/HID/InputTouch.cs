/*
 * Maps touches onto tracked points keyed by finger id. After the base loop has run, it measures
 * the distance between the first two touches as a pinch. With fewer than two touches, canceled
 * fingers are dropped and an active pinch ends.
 */
using UnityEngine;

namespace Zenlavan.HID
{
	/// <summary>
	/// Input touch.
	/// </summary>
	public class InputTouch : PointingDevice
	{
		public InputTouch()
		{
		}
		
		protected override int getPointingCount ()
		{
			return Input.touchCount;
		}
		
		protected override PointInfo updatePoint (int pointIndex)
		{
			var tn			= Input.GetTouch(pointIndex);
			var pid			= tn.fingerId;
			
			// Looking the record up by fingerId rather than by index keeps each finger's record
			// across frames even when the touch order changes.
			var pinfo		= getPointInfo(pid);
			pinfo.Began		= (TouchPhase.Began == tn.phase);
			pinfo.Ended		= (TouchPhase.Ended == tn.phase);
			pinfo.Canceled	= TouchPhase.Canceled == tn.phase;
			// Ended and canceled touches are not pressed, so updatePosition leaves their positions
			// and deltas unchanged.
			pinfo.pressed	= pinfo.began || TouchPhase.Moved == tn.phase || TouchPhase.Stationary == tn.phase;
			pinfo.updatePosition(tn.position);
			
			return pinfo;
		}

		protected override void postprocess ()
		{
			int cnt						= Input.touchCount;

			if (2 <= cnt) {
				PointInfo[] newest		= new PointInfo[2];
				for(int i=0; i<2; i++) {
					int pid				= Input.GetTouch(i).fingerId;
					var pi				= getPointInfo(pid);

					// If process already removed an ended finger, getPointInfo recreates a blank
					// record whose pressed flag is false. That record is dropped again, and pinch
					// measuring is skipped this frame.
					if (!pi.pressed)
					{
						removePointInfo(pid);
						return;
					}

					newest[i]			= pi;
				}

				// The distance is in screen pixels; for example, touches at (100,200) and
				// (400,600) give 500.
				var posDelta			= newest[0].currentPos - newest[1].currentPos;
				float dist				= posDelta.magnitude;
				switch (_pinchInfo.state)
				{
				case PinchState.None:
					_pinchInfo.state					= PinchState.Doing;
					_pinchInfo.initialDistance			= dist;
					_pinchInfo.distance					= dist;
					break;
					
				case PinchState.Doing:
					_pinchInfo.distance					= dist;
					break;
					
				// Update resets End to None at the start of the next frame, so a new pinch can
				// begin after that.
				case PinchState.End:
						// nothing process.
					break;
				}
			}
			else {
				for(int i=0; i<cnt; i++) {
					var t				= Input.GetTouch(i);
					if (TouchPhase.Canceled == t.phase)
						removePointInfo(t.fingerId);
				}
				if (_pinchInfo.state == PinchState.Doing)
					_pinchInfo.state	= PinchState.End;
			}
		}
	}
}
