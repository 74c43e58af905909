/*
 * Carries the parameters for starting an entry-script scene: a script module, a filename, a script
 * name and an argument, all tagged with the EntryScriptScene controller type. Each subclass only
 * fixes which of these it passes and leaves the rest null. The New variant has no module at all.
 */
using System;
using UnityEngine;

namespace Zenlavan
{
	public class EntryScriptSceneControllerEx : Zenlavan.SceneController
	{
		public EntryScriptSceneControllerEx( Zenlavan.ScriptModule module, string filename, string scriptName = null, object argument = null )
			: base( Zenlavan.SceneController.Type.EntryScriptScene )
		{
			Module = module;
			Filename = filename;
			ScriptName = scriptName;
			Argument = argument;
		}

		public Zenlavan.ScriptModule Module{ get; protected set; }

		public string Filename{ get; protected set; }

		public string ScriptName{ get; protected set; }

		public object Argument{ get; protected set; }
	}

	public class EntryScriptSceneController : EntryScriptSceneControllerEx
	{
		/// <summary>
		/// Module and filename are set and ScriptName stays null.
		/// </summary>
		public EntryScriptSceneController( Zenlavan.ScriptModule module, string filename, object argument = null ) :
			base( module, filename, null, argument )
		{
		}
	}

	public class EntryScriptSceneControllerThis : EntryScriptSceneControllerEx
	{
		/// <summary>
		/// Passes scriptName with a null filename, the reverse of the filename-based variants.
		/// </summary>
		public EntryScriptSceneControllerThis( Zenlavan.ScriptModule module, string scriptName, object argument = null ) :
			base( module, null, scriptName, argument )
		{
		}
	}

	public class EntryScriptSceneControllerLoad : EntryScriptSceneControllerEx
	{
		public EntryScriptSceneControllerLoad( Zenlavan.ScriptModule module, string filename, object argument = null ) :
			base( module, filename, null, argument )
		{
		}
	}

	public class EntryScriptSceneControllerNew : EntryScriptSceneControllerEx
	{
		public EntryScriptSceneControllerNew( string filename, object argument = null ) :
			base( null, filename, null, argument )
		{
		}
	}
}
