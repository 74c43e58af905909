/*
 * Holds one log entry and a Unity component that moves entries queued from any thread onto the
 * main thread. A LogInfo formats its message and time stamp once, when it is created, and is
 * passed to MainThreadLogger.addLogInfo. Each frame, Update drains that queue and hands every
 * entry to Logger.AddMainThreadLogInfo in arrival order.
 */
using System;
using System.Collections.Generic;
using UberLogger;
using UnityEngine;

namespace UberLogger
{
	/// <summary>
	/// Marker attributes for methods; they carry no data.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class StackTraceIgnore : Attribute { }

	[AttributeUsage(AttributeTargets.Method)]
	public class LogUnityOnly : Attribute { }

    [Serializable]
    public class LogInfo
    {
        public UnityEngine.Object Source;
        public string Channel;
        public LogSeverity Severity;
        public string Message;
        public List<LogStackFrame> Callstack;
        public double TimeStamp;
        private string TimeStampAsString;

        /// <summary>
        /// A string message is formatted with par only when par has items, e.g. ("x={0}", 3) gives
        /// "x=3". Any other message uses ToString and ignores par. A null message leaves an empty
        /// string.
        /// </summary>
        public LogInfo(UnityEngine.Object source, string channel, LogSeverity severity, List<LogStackFrame> callstack, object message, params object[] par)
        {
            this.Source = source;
            this.Channel = channel;
            this.Severity = severity;
            this.Message = string.Empty;

            if (message != null)
            {
                string messageAsString = message as string;
                if (messageAsString != null)
                {
                    if (0 < par.Length)
                        Message = String.Format(messageAsString, par);
                    else
                        Message = messageAsString;
                }
                else
                {
                    Message = message.ToString();
                }
            }

            this.Callstack = callstack;
            this.TimeStamp = Logger.GetTime();
            // Formatted once here to four decimals, e.g. 1.5 becomes "1.5000", so
            // GetTimeStampAsString does no work per call.
            this.TimeStampAsString = String.Format("{0:0.0000}", this.TimeStamp);
        }
        
        public string GetTimeStampAsString()
        {
            return TimeStampAsString;
        }
    }

    /// <summary>
    /// MonoBehaviour class that executes logging on the main thread of unity
    /// </summary>
    public class MainThreadLogger : MonoBehaviour
    {
        /// <summary>
        /// Entries waiting for the main thread, guarded by locking the list itself.
        /// </summary>
        private LinkedList<LogInfo> _loggers = new LinkedList<LogInfo>();

        public void addLogInfo(LogInfo logInfo)
        {
            lock (_loggers)
            {
                _loggers.AddLast(logInfo);
            }
        }

        void Update()
        {
            updateLogInfo();
        }

        /// <summary>
        /// Copies and clears the queue under the lock, then forwards the entries outside it.
        /// Producers are not blocked while the logger handles them.
        /// </summary>
        public void updateLogInfo()
        {
            LinkedList<LogInfo> list = null;
            lock (_loggers)
            {
                if (0 < _loggers.Count)
                {
                    list = new LinkedList<LogInfo>();
                    foreach (LogInfo loginfo in _loggers)
                    {
                        list.AddLast(loginfo);
                    }
                    _loggers.Clear();
                }
            }

            if (list == null)
                return;

            foreach (LogInfo loginfo in list)
            {
                Logger.AddMainThreadLogInfo(loginfo);
            }
        }
    }
}
