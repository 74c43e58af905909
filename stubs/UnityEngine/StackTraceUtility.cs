// Stands in for the Unity engine: UnityEngine.StackTraceUtility.
using System;

namespace UnityEngine
{
	public class StackTraceUtility
	{
		public static string ExtractStackTrace()
		{
			return Environment.StackTrace;
		}
	}
}
