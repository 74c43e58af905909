namespace Zenlavan.HID
{
	/// <summary>
	/// Two-finger pinch (or mouse wheel) state of a pointing device
	/// </summary>
	public struct PinchInfo
	{
		public PinchState state;
		public float distance;
		public float initialDistance;
	}
}
