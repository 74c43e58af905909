// Stands in for UberLogger: UberLogger.Logger, the part of the logger that src/UberLogger/UberLogger.cs
// lacks. Compiled into the game assembly beside it; the log goes to standard output.
using System;
using System.Threading;
using UnityEngine;

namespace UberLogger
{
	public static class Logger
	{
		// Whether plain messages are logged; a debug build's settings may change it.
		public static bool IsDebugInfoDebugBuild = UnityEngine.Debug.isDebugBuild;
		static Thread sMainThread;
		static MainThreadLogger sMainThreadLogger;

		// Entries logged on other threads wait for the main thread's MainThreadLogger.
		public static void SetupThread()
		{
			sMainThread = Thread.CurrentThread;
			if (sMainThreadLogger == null)
			{
				GameObject go = new GameObject("UberLoggerMainThread");
				UnityEngine.Object.DontDestroyOnLoad(go);
				sMainThreadLogger = go.AddComponent<MainThreadLogger>();
			}
		}

		public static double GetTime()
		{
			return Time.realtimeSinceStartup;
		}

		public static void Log(string channel, UnityEngine.Object source, LogSeverity severity, object message, params object[] par)
		{
			if (severity == LogSeverity.Message && !IsDebugInfoDebugBuild)
				return;
			LogInfo info = new LogInfo(source, channel, severity, null, message, par);
			if (sMainThreadLogger != null && Thread.CurrentThread != sMainThread)
				sMainThreadLogger.addLogInfo(info);
			else
				AddMainThreadLogInfo(info);
		}

		public static void AddMainThreadLogInfo(LogInfo info)
		{
			Console.Out.WriteLine(info.GetTimeStampAsString() + " [" + info.Severity + "] " + (string.IsNullOrEmpty(info.Channel) ? "" : info.Channel + ": ") + info.Message);
		}

		// No custom colours are defined, so the message is unchanged.
		public static object ReplaceCustomColor(object message)
		{
			return message;
		}
	}
}
