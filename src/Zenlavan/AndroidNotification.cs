namespace Zenlavan
{
	/// <summary>
	/// A local notification as handed to the native plug-in
	/// </summary>
	public class AndroidNotification
	{
		public int id;
		public string tag;
		public long alarmEpochTime;		// milliseconds since the Unix epoch (UTC)
		public string title;
		public string message;
		public bool sound;
		public string data;
		public int repeatInterval;		// LocalNotificationUnit.CalendarUnit
	}
}
