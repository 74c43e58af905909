namespace Zenlavan.HID
{
	public enum PinchState
	{
		None,
		Doing,
		End,		// for one frame after a pinch
	}
}
