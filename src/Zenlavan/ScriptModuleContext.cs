using System.Collections.Generic;

namespace Zenlavan
{
	/// <summary>
	/// The script side of a scene or behaviour: a call goes to the script function of the same
	/// name when the script has one, else to the C# method.
	/// </summary>
	public class ScriptModuleContext
	{
		public delegate void CallFunctionDelegate();

		private readonly IQueryScriptModuleContext _owner;
		private readonly Dictionary<string, object> _params = new Dictionary<string, object>();
		private bool?[] _validFunction;

		public ScriptModuleContext(IQueryScriptModuleContext owner)
		{
			_owner = owner;
		}

		public ScriptModule ScriptModule { get; private set; }

		public bool ScriptLoaded { get { return ScriptModule != null; } }

		/// <summary>
		/// Reads the owner's script file and sets up the module that will run it.
		/// </summary>
		public bool CreateScript(out string filename, out byte[] bytes, ScriptModule scriptModule, string scriptName, bool fileNotFoundError)
		{
			filename = _owner.Query_GetScriptFilename(scriptName);
			bytes = ScriptModule.LoadBytes(filename);
			if (bytes == null)
			{
				if (fileNotFoundError) DebugLog.PrintError("Script", "Script not found : " + filename);
				return false;
			}
			ScriptModule = scriptModule ?? new ScriptModule();
			_validFunction = _owner.Query_CreateValidFunctionCache();
			return true;
		}

		public void ClearScriptModule()
		{
			if (ScriptModule != null) ScriptModule.Dispose();
			ScriptModule = null;
			_validFunction = null;
		}

		public void CallFunctionWithScript(CallFunctionDelegate function, string functionName, int index)
		{
			if (!CallScript(functionName, index)) function();
		}

		/// <summary>
		/// Calls the script function; false when the script has none. index caches the answer.
		/// </summary>
		public bool CallScript(string functionName, int index, params object[] args)
		{
			if (ScriptModule == null) return false;
			string name = _owner.Query_GetScriptFunctionName(functionName);
			bool? valid = (_validFunction != null && 0 <= index && index < _validFunction.Length) ? _validFunction[index] : null;
			if (valid == null)
			{
				valid = ScriptModule.FunctionExists(name);
				if (_validFunction != null && 0 <= index && index < _validFunction.Length) _validFunction[index] = valid;
			}
			if (!valid.Value) return false;
			ScriptModule.Call(name, false, args);
			return true;
		}

		public object GetParam(string name)
		{
			object obj;
			return _params.TryGetValue(name, out obj) ? obj : null;
		}

		public bool ParamExists(string name)
		{
			return _params.ContainsKey(name);
		}

		public void SetParam(string name, object obj)
		{
			_params[name] = obj;
		}
	}
}
