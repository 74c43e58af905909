namespace Zenlavan.HID
{
	/// <summary>
	/// Observer of a pointing device's events
	/// </summary>
	public interface IPointEvent
	{
		bool IsInputEnabled { get; }

		// Returns true when it took the event, so that no other event is sent this frame
		bool InputEventHandler(PointEvent kind, PointInfo pi);
	}
}
