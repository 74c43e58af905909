namespace Zenlavan
{
	/// <summary>
	/// Repeat units of a local notification
	/// </summary>
	public class LocalNotificationUnit
	{
		public enum CalendarUnit
		{
			None = 0,
		}
	}
}
