// Stands in for UberLogger: UberLogger.LogStackFrame, one frame of a log entry's call stack (none are recorded).
namespace UberLogger
{
	[System.Serializable]
	public class LogStackFrame
	{
	}
}
