/*
 * Static wrappers send log text either straight to Unity's console through UnityEngine.Debug or to
 * UberLogger's Logger with a channel, source object and severity. Each level has its own gate,
 * read from flags on the AppDbg Debug class. Plain messages need both isLogView and isDebugBuild,
 * warnings and errors need only isLogView, Force variants are never gated, and exception variants
 * only skip a null exception. The NC variants log with an empty channel name, the Zenlavan
 * variants with a fixed channel, and the Unity variants check no flags at all. The class keeps no
 * fields, so calls share no state and may come in any order.
 */
using UnityEngine;
using UberLogger;


namespace AppDbg
{
	/// <summary>
	/// All members are static, so the class is only used through its type name.
	/// </summary>
	public class DebugLog
	{
		//	ローカルビルドにしかログを出さない版
		//---------------------------------------------------
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void Print( Object context, string channel, string message, params object[] par )
		{
			// Inside namespace AppDbg the bare name Debug binds to AppDbg.Debug, not
			// UnityEngine.Debug, so these flags come from that class and Unity's logger has to be
			// written fully qualified on the next line.
			if( Debug.isLogView && Debug.isDebugBuild ) {	//	ログビューしかないのでほかはDebug
				UnityEngine.Debug.Log( message );
			}
		}
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void Print( string channel, string message, params object[] par )
		{
			if( Debug.isLogView && Debug.isDebugBuild ) {	//	ログビューしかないのでほかはDebug
				UnityEngine.Debug.Log( message );
			}
		}
		//---------------------------------------------------
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintForce( Object context, string channel, string message, params object[] par )
		{
			// No flag is checked, so forced messages still appear in non-debug builds and with the
			// log view turned off.
			UnityEngine.Debug.Log( message );
		}
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintForce( string channel, string message, params object[] par )
		{
			UnityEngine.Debug.Log( message );
		}
		//---------------------------------------------------
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintWarning( Object context, string channel, string message, params object[] par )
		{
			// Warnings skip the isDebugBuild check, so they still reach the console in non-debug
			// builds whenever the view flag is set.
			if( Debug.isLogView ) {
				UnityEngine.Debug.LogWarning( message );
			}
		}
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintWarning( string channel, string message, params object[] par )
		{
			if( Debug.isLogView ) {
				UnityEngine.Debug.LogWarning( message );
			}
		}
		//---------------------------------------------------
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintError( Object context, string channel, string message, params object[] par )
		{
			// Errors use the same single isLogView gate as warnings.
			if( Debug.isLogView ) {
				UnityEngine.Debug.LogError( message );
			}
		}
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintError( string channel, string message, params object[] par )
		{
			if( Debug.isLogView ) {
				UnityEngine.Debug.LogError( message );
			}
		}
		//---------------------------------------------------
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintException( string channel, System.Exception exception, Object context = null )
		{
			// Only a null exception is filtered out; neither the view flag nor the build flag is
			// consulted, so any real exception is always written.
			if( exception != null ) {
				// ToString puts the exception type, message and stack trace into one error line
				// instead of logging it as an exception object.
				UnityEngine.Debug.LogError( exception.ToString() );
			}
		}

		//	関数名・行決めを省いた版
		//---------------------------------------------------
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintNC( string format, params object[] arg )
		{
			if( Debug.isLogView && Debug.isDebugBuild ) {	//	ログビューしかないのでほかはDebug
				// The NC variants go through Logger.Log with an empty channel name, while the
				// gating matches the Print variants above.
				Logger.Log( string.Empty, null, LogSeverity.Message, format, arg );
			}
		}
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintNC( Object context, string format, params object[] arg )
		{
			if( Debug.isLogView && Debug.isDebugBuild ) {	//	ログビューしかないのでほかはDebug
	            Logger.Log( string.Empty, context, LogSeverity.Message, format, arg );
			}
		}
		//---------------------------------------------------
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintForceNC( string format, params object[] arg )
		{
			// Like PrintForce this has no gate, but it goes through the Logger with ForceMessage
			// severity instead of straight to Unity.
			Logger.Log( string.Empty, null, LogSeverity.ForceMessage, format, arg );
		}
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintForceNC( Object context, string format, params object[] arg )
		{
			Logger.Log( string.Empty, context, LogSeverity.ForceMessage, format, arg );
		}
		//---------------------------------------------------
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintWarningNC( string format, params object[] arg )
		{
			// Same rule as PrintWarning: only isLogView is needed, whatever the build type.
			if( Debug.isLogView ) {
				Logger.Log( string.Empty, null, LogSeverity.Warning, format, arg );
			}
		}
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintWarningNC( Object context, string format, params object[] arg )
		{
			if( Debug.isLogView ) {
				Logger.Log( string.Empty, context, LogSeverity.Warning, format, arg );
			}
		}
		//---------------------------------------------------
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintErrorNC( string format, params object[] arg )
		{
			if( Debug.isLogView ) {
				// Error severity, gated by isLogView alone.
				Logger.Log( string.Empty, null, LogSeverity.Error, format, arg );
			}
		}
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintErrorNC( Object context, string format, params object[] arg )
		{
			if( Debug.isLogView ) {
				Logger.Log( string.Empty, context, LogSeverity.Error, format, arg );
			}
		}


		#region セクションごとのログ出力 / Log output by section
		/// <summary>
		/// 情報をログ画面に表示する
		/// </summary>
		/// <param name="message">出力文字列。書式指定可</param>
		/// <param name="par">書式指定引数</param>
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintZenlavan( string message, params object[] par )
		{
			if( Debug.isLogView && Debug.isDebugBuild ) {	//	ログビューしかないのでほかはDebug
				// The Zenlavan variants tag entries with the "Zenlavan" channel so they can be
				// filtered as one group; the flag rules match the NC variants.
				Logger.Log( "Zenlavan", null, LogSeverity.Message, message, par );
			}
		}

		/// <summary>
		/// 情報をログ画面に表示する
		/// </summary>
		/// <param name="message">出力文字列。書式指定可</param>
		/// <param name="par">書式指定引数</param>
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintForceZenlavan( string message, params object[] par )
		{
			// For example, PrintForceZenlavan("hp {0}", 5) hands "hp {0}" and the argument 5 to
			// Logger.Log unchanged, on the Zenlavan channel, with no flag check.
			Logger.Log( "Zenlavan", null, LogSeverity.ForceMessage, message, par );
		}

		/// <summary>
		/// 警告をログ画面に表示する
		/// </summary>
		/// <param name="message">出力文字列。書式指定可</param>
		/// <param name="par">書式指定引数</param>
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintWarningZenlavan( string message, params object[] par )
		{
			if( Debug.isLogView ) {
				// Zenlavan warnings keep the single isLogView gate of the other warning methods.
				Logger.Log( "Zenlavan", null, LogSeverity.Warning, message, par );
			}
		}

		/// <summary>
		/// エラーをログ画面に表示する
		/// </summary>
		/// <param name="message">出力文字列。書式指定可</param>
		/// <param name="par">書式指定引数</param>
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintErrorZenlavan( string message, params object[] par )
		{
			if( Debug.isLogView ) {
				// Zenlavan errors follow the same isLogView rule as PrintErrorNC.
				Logger.Log( "Zenlavan", null, LogSeverity.Error, message, par );
			}
		}

		/// <summary>
		/// 例外をログ画面に表示する
		/// </summary>
		/// <param name="exception">例外</param>
		/// <param name="context">省略可: 出力時のコンテキスト</param>
		[StackTraceIgnore]	//	例外的に関数名・ソース情報をのせない記述
		public static void PrintExceptionZenlavan( System.Exception exception, Object context = null )
		{
			// Like PrintException, only a null exception is skipped; no view or build flag
			// applies.
			if( exception != null ) {
				// The exception becomes one text entry of Error severity on the Zenlavan channel,
				// including its stack trace from ToString.
				Logger.Log( "Zenlavan", null, LogSeverity.Error, exception.ToString() );
			}
		}
		#endregion

		#region 記録する必要のないログ出力 / Unrecorded log output
		/// <summary>
		/// Unityにログを出力する
		/// </summary>
		/// <param name="message">メッセージ</param>
		[LogUnityOnly]	//	Unityに強制送信する記述
		public static void UnityLog( object message )
		{
			// Written to Unity's console with no flag gate; the message first passes through
			// Logger.ReplaceCustomColor.
			UnityEngine.Debug.Log( Logger.ReplaceCustomColor( message ) );
		}

		/// <summary>
		/// Unityに警告を出力する
		/// </summary>
		/// <param name="message">メッセージ</param>
		[LogUnityOnly]	//	Unityに強制送信する記述
		public static void UnityLogWarning( object message )
		{
			// Same path as UnityLog, but at warning level.
			UnityEngine.Debug.LogWarning( Logger.ReplaceCustomColor( message ) );
		}

		/// <summary>
		/// Unityにエラーを出力する
		/// </summary>
		/// <param name="message">メッセージ</param>
		[LogUnityOnly]	//	Unityに強制送信する記述
		public static void UnityLogError( object message )
		{
			// Same path as UnityLog, but at error level.
			UnityEngine.Debug.LogError( Logger.ReplaceCustomColor( message ) );
		}

		/// <summary>
		/// Unityに例外を出力する
		/// </summary>
		/// <param name="exception">例外</param>
		[LogUnityOnly]	//	Unityに強制送信する記述
		public static void UnityLogException( System.Exception exception )
		{
			// Unlike the other Unity variants, the exception is passed on as it is, without
			// ReplaceCustomColor, so Unity records it as an exception entry.
			UnityEngine.Debug.LogException( exception );
		}
		#endregion
	}
}
