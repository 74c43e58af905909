// Stands in for UberLogger: UberLogger.LogSeverity (ForceMessage logs even where plain messages don't).
namespace UberLogger
{
	public enum LogSeverity
	{
		Message,
		Warning,
		Error,
		ForceMessage,
	}
}
