// Stands in for the Unity engine: UnityEngine.Debug, a release player's log on standard error; drawing does nothing.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		public static bool isDebugBuild
		{
			get { return false; }
		}

		static void Write(string kind, object message)
		{
			Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message)
		{
			Write("", message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message)
		{
			Write("Error: ", message);
		}

		public static void LogException(Exception exception)
		{
			Write("Exception: ", exception);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}
	}
}
