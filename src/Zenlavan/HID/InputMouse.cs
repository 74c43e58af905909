/*
 * Feeds mouse state into the shared pointing pipeline. The left button appears as a single point,
 * and the scroll wheel drives the pinch state.
 */
using UnityEngine;

namespace Zenlavan.HID
{
	/// <summary>
	/// Input mouse.
	/// </summary>
	public class InputMouse : PointingDevice
	{
		public InputMouse()
		{
		}
		
		protected override int getPointingCount ()
		{
			bool pressed	= Input.GetMouseButton(0);
			bool ended		= Input.GetMouseButtonUp(0);
			// One point is counted while the button is held and also on the frame it is released,
			// so the base loop still sees the release; otherwise the count is zero.
			return (!pressed && !ended) ? 0 : 1;
		}
		
		protected override PointInfo updatePoint (int pointIndex)
		{
			// The count is at most one, so the index is 0 here and serves as both the point id and
			// the mouse button.
			int id			= pointIndex;
			
			var pinfo		= getPointInfo (id);
			pinfo.Began		= Input.GetMouseButtonDown (id);
			pinfo.Ended		= Input.GetMouseButtonUp (id);
			pinfo.pressed	= Input.GetMouseButton (id);
			
			if (pinfo.pressed)
				pinfo.updatePosition (Input.mousePosition);

			return pinfo;
		}

		protected override void preprocess ()
		{
			float wheelForce = Input.GetAxis("Mouse ScrollWheel");

			// A wheel at rest ends an active pinch. Any movement starts or continues one, with the
			// raw axis value used as the distance.
			if (Mathf.Epsilon >= Mathf.Abs(wheelForce)) {
				if(_pinchInfo.state == PinchState.Doing)
					_pinchInfo.state = PinchState.End;
			} else {
				if (_pinchInfo.state == PinchState.None)
					_pinchInfo.initialDistance	= wheelForce;
				_pinchInfo.state = PinchState.Doing;
				_pinchInfo.distance = wheelForce;
			}
		}
	}
}
