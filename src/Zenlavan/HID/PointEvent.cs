namespace Zenlavan.HID
{
	/// <summary>
	/// Events of a pointer, in the order PressFirst, Pressed or Drag, Click, Release
	/// </summary>
	public enum PointEvent
	{
		PressFirst,
		Pressed,
		Drag,
		Click,
		Release,
	}
}
