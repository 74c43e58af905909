/*
 * Wraps UberLogger's Logger.Log in short static calls that fix the severity and the channel. Each
 * severity comes in three forms: one taking a channel, an NC form that logs on the empty channel,
 * and a form on the Zenlavan channel, and most forms accept an optional UnityEngine.Object
 * context. The Unity* methods bypass Logger.Log and write straight to UnityEngine.Debug.
 */
using System;
using UberLogger;

namespace Zenlavan
{
    public static class DebugLog
    {
        /// <summary>
        /// StackTraceIgnore marks these wrappers so that UberLogger leaves their frames out of the
        /// recorded call stack, and the entry points at the caller instead.
        /// </summary>
        [StackTraceIgnore]
        public static void Print(UnityEngine.Object context, string channel, string message, params object[] par)
        {
            Logger.Log(channel, context, LogSeverity.Message, message, par);
        }

        /// <summary>
        /// Same as the overload above, but passes null as the context.
        /// </summary>
        [StackTraceIgnore]
        public static void Print(string channel, string message, params object[] par)
        {
            Logger.Log(channel, null, LogSeverity.Message, message, par);
        }


        /// <summary>
        /// Passes ForceMessage severity in place of Message; everything else matches Print.
        /// </summary>
        [StackTraceIgnore]
        public static void PrintForce(UnityEngine.Object context, string channel, string message, params object[] par)
        {
            Logger.Log(channel, context, LogSeverity.ForceMessage, message, par);
        }

        [StackTraceIgnore]
        public static void PrintForce(string channel, string message, params object[] par)
        {
            Logger.Log(channel, null, LogSeverity.ForceMessage, message, par);
        }


        /// <summary>
        /// Warning severity, with the same context and channel order as Print.
        /// </summary>
        [StackTraceIgnore]
        public static void PrintWarning(UnityEngine.Object context, string channel, string message, params object[] par)
        {
            Logger.Log(channel, context, LogSeverity.Warning, message, par);
        }

        [StackTraceIgnore]
        public static void PrintWarning(string channel, string message, params object[] par)
        {
            Logger.Log(channel, null, LogSeverity.Warning, message, par);
        }


        /// <summary>
        /// Error severity, with the same parameter order as Print: context, then channel, message
        /// and arguments.
        /// </summary>
        [StackTraceIgnore]
        public static void PrintError(UnityEngine.Object context, string channel, string message, params object[] par)
        {
            Logger.Log(channel, context, LogSeverity.Error, message, par);
        }

        [StackTraceIgnore]
        public static void PrintError(string channel, string message, params object[] par)
        {
            Logger.Log(channel, null, LogSeverity.Error, message, par);
        }

        /// <summary>
        /// A null exception logs nothing. Otherwise the exception's ToString text, which holds its
        /// type, message and stack trace, is logged at Error severity with an empty argument array.
        /// </summary>
        [StackTraceIgnore]
        public static void PrintException(string channel, Exception exception, UnityEngine.Object context = null)
        {
            if (null != exception)
            {
                Logger.Log(channel, null, LogSeverity.Error, exception.ToString(), new object[] { });
            }
        }


        /// <summary>
        /// NC variants pass string.Empty as the channel, so the caller supplies only a format and
        /// its arguments.
        /// </summary>
        [StackTraceIgnore]
        public static void PrintNC(string format, params object[] arg)
        {
            Logger.Log(string.Empty, null, LogSeverity.Message, format, arg);
        }

        [StackTraceIgnore]
        public static void PrintNC(UnityEngine.Object context, string format, params object[] arg)
        {
            Logger.Log(string.Empty, context, LogSeverity.Message, format, arg);
        }


        /// <summary>
        /// ForceMessage severity on the empty channel, with or without a context.
        /// </summary>
        [StackTraceIgnore]
        public static void PrintForceNC(string format, params object[] arg)
        {
            Logger.Log(string.Empty, null, LogSeverity.ForceMessage, format, arg);
        }

        [StackTraceIgnore]
        public static void PrintForceNC(UnityEngine.Object context, string format, params object[] arg)
        {
            Logger.Log(string.Empty, context, LogSeverity.ForceMessage, format, arg);
        }


        /// <summary>
        /// Warning severity on the empty channel.
        /// </summary>
        [StackTraceIgnore]
        public static void PrintWarningNC(string format, params object[] arg)
        {
            Logger.Log(string.Empty, null, LogSeverity.Warning, format, arg);
        }

        [StackTraceIgnore]
        public static void PrintWarningNC(UnityEngine.Object context, string format, params object[] arg)
        {
            Logger.Log(string.Empty, context, LogSeverity.Warning, format, arg);
        }


        /// <summary>
        /// Error severity on the empty channel.
        /// </summary>
        [StackTraceIgnore]
        public static void PrintErrorNC(string format, params object[] arg)
        {
            Logger.Log(string.Empty, null, LogSeverity.Error, format, arg);
        }

        [StackTraceIgnore]
        public static void PrintErrorNC(UnityEngine.Object context, string format, params object[] arg)
        {
            Logger.Log(string.Empty, context, LogSeverity.Error, format, arg);
        }

        /// <summary>
        /// These variants log on the fixed "Zenlavan" channel.
        /// </summary>
        [StackTraceIgnore]
        public static void PrintZenlavan(string message, params object[] par)
        {
            Logger.Log("Zenlavan", null, LogSeverity.Message, message, par);
        }

        [StackTraceIgnore]
        public static void PrintForceZenlavan(string message, params object[] par)
        {
            Logger.Log("Zenlavan", null, LogSeverity.ForceMessage, message, par);
        }

        [StackTraceIgnore]
        public static void PrintWarningZenlavan(string message, params object[] par)
        {
            Logger.Log("Zenlavan", null, LogSeverity.Warning, message, par);
        }

        [StackTraceIgnore]
        public static void PrintErrorZenlavan(string message, params object[] par)
        {
            Logger.Log("Zenlavan", null, LogSeverity.Error, message, par);
        }

        /// <summary>
        /// Works like PrintException but on the Zenlavan channel, and a null exception again logs
        /// nothing.
        /// </summary>
        [StackTraceIgnore]
        public static void PrintExceptionZenlavan(Exception exception, UnityEngine.Object context = null)
        {
            if (null != exception)
            {
                Logger.Log("Zenlavan", null, LogSeverity.Error, exception.ToString(), new object[] { });
            }
        }

        /// <summary>
        /// Runs the message through Logger.ReplaceCustomColor before Debug.Log, so it reaches
        /// Unity's console without passing through Logger.Log.
        /// </summary>
        [LogUnityOnly]
        public static void UnityLog(object message)
        {
            UnityEngine.Debug.Log(Logger.ReplaceCustomColor(message));
        }

        [LogUnityOnly]
        public static void UnityLogWarning(object message)
        {
            UnityEngine.Debug.LogWarning(Logger.ReplaceCustomColor(message));
        }

        [LogUnityOnly]
        public static void UnityLogError(object message)
        {
            UnityEngine.Debug.LogError(Logger.ReplaceCustomColor(message));
        }

        /// <summary>
        /// Hands the exception to Debug.LogException unchanged; unlike the other Unity* calls, it
        /// skips ReplaceCustomColor.
        /// </summary>
        [LogUnityOnly]
        public static void UnityLogException(Exception exception)
        {
            UnityEngine.Debug.LogException(exception);
        }
    }
}
