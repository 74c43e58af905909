using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using UnityEngine;
using UObject = UnityEngine.Object;

namespace Zenlavan
{
	/// <summary>
	/// Small helpers shared by the framework and the game
	/// </summary>
	public static class CommonUtility
	{
		// Ids that currently keep the screen awake
		private static HashSet<string> _idleTimerDisabledIds = new HashSet<string>();

		public static bool BinaryFormatterSerialize( Stream stream, object obj )
		{
			try
			{
				new BinaryFormatter().Serialize( stream, obj );
				return true;
			}
			catch( Exception e )
			{
				DebugLog.PrintErrorZenlavan( "BinaryFormatterSerialize: {0}", e.ToString() );
				return false;
			}
		}

		// null when the stream holds no valid object
		public static object BinaryFormatterDeserialize( Stream stream )
		{
			try
			{
				return new BinaryFormatter().Deserialize( stream );
			}
			catch( Exception e )
			{
				DebugLog.PrintErrorZenlavan( "BinaryFormatterDeserialize: {0}", e.ToString() );
				return null;
			}
		}

		/// <summary>
		/// The screen never sleeps while any id has disabled the idle timer
		/// </summary>
		public static void IdleTimerDisabledWithId( string id, bool disabled )
		{
			if( disabled ) _idleTimerDisabledIds.Add( id );
			else _idleTimerDisabledIds.Remove( id );
			Screen.sleepTimeout = 0 < _idleTimerDisabledIds.Count ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;
		}

		public static string MakeMD5String( byte[] bytes, int offset )
		{
			return PluginInterface.CalcMD5( bytes, offset );
		}

		/// <summary>
		/// Destroys self's GameObject when another T already lives; true if destroyed
		/// </summary>
		public static bool DestroyDuplicatedBehaviour<T>( T self ) where T : MonoBehaviour
		{
			foreach( T other in UObject.FindObjectsOfType<T>() )
			{
				if( other != self )
				{
					UObject.Destroy( self.gameObject );
					return true;
				}
			}
			return false;
		}

		// Also true for a destroyed engine object
		public static bool IsNullObject( object obj )
		{
			if( obj == null ) return true;
			UObject uobj = obj as UObject;
			return (object)uobj != null && uobj == null;
		}

		// No external entities or DTDs are resolved
		public static XmlDocument newXmlDocument()
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			return doc;
		}
	}
}
