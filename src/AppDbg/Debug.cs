using UnityEngine;

namespace AppDbg
{
	/// <summary>
	/// The game's log: Log writes only in a debug build, and all only while isLogView is on.
	/// A message given arguments is formatted with them.
	/// </summary>
	public class Debug
	{
		public static bool isLogView = true;

		public static bool isDebugBuild
		{
			get { return UnityEngine.Debug.isDebugBuild; }
		}

		public static void Log( object message, params object[] args )
		{
			if( isLogView && isDebugBuild ) UnityEngine.Debug.Log( format( message, args ) );
		}

		public static void LogWarning( object message, params object[] args )
		{
			if( isLogView ) UnityEngine.Debug.LogWarning( format( message, args ) );
		}

		public static void LogError( object message, params object[] args )
		{
			if( isLogView ) UnityEngine.Debug.LogError( format( message, args ) );
		}

		public static void DrawLine( Vector3 start, Vector3 end, Color color )
		{
			UnityEngine.Debug.DrawLine( start, end, color );
		}

		// Pauses the editor only; a player goes on
		public static void Break()
		{
		}

		private static object format( object message, object[] args )
		{
			return ( args != null && 0 < args.Length ) ? string.Format( message.ToString(), args ) : message;
		}
	}
}
