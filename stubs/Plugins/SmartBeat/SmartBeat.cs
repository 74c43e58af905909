// Stands in for the SmartBeat SDK: SmartBeat.SmartBeat. No crash report or breadcrumb is sent.
namespace SmartBeat
{
	public static class SmartBeat
	{
		public static void init(string apiKey, bool enabled)
		{
		}

		public static void enableLog()
		{
		}

		public static void leaveBreadcrumb(string breadcrumb)
		{
		}

		public static void onPause(bool pause)
		{
		}

		public static void setUserId(string userId)
		{
		}
	}
}
