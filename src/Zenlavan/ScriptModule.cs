using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenlavan
{
	/// <summary>
	/// One Lua script file. Scripts are read from Resources; none ship with the game, so a
	/// module made from a file answers SPResult_FileNotFound and holds no functions.
	/// </summary>
	public class ScriptModule : IDisposable
	{
		public class SPResultBase {}
		public class SPResult_Error : SPResultBase {}
		public class SPResult_FileNotFound : SPResult_Error {}

		public ScriptModule(string filename = null, Dictionary<string, object> expansion = null)
		{
			if (filename == null) return;
			byte[] bytes = LoadBytes(filename);
			ConstructorResult = bytes == null ? new SPResult_FileNotFound() : DoAddBuffer(bytes, filename, expansion);
		}

		public object ConstructorResult { get; private set; }

		public static byte[] LoadBytes(string filename)
		{
			TextAsset asset = Resources.Load<TextAsset>(filename);
			return asset != null ? asset.bytes : null;
		}

		/// <summary>
		/// Runs a chunk in the module. The build carries no Lua runtime, so this is an error.
		/// </summary>
		public object DoAddBuffer(byte[] bytes, string filename, Dictionary<string, object> expansion)
		{
			DebugLog.PrintError("Script", "No Lua runtime to run " + filename);
			return new SPResult_Error();
		}

		public bool FunctionExists(string functionName)
		{
			return false;
		}

		public object Call(string functionName, bool asCoroutine, params object[] args)
		{
			return null;
		}

		public void Dispose()
		{
		}
	}
}
