using UnityEngine;

namespace Zenlavan
{
	/// <summary>
	/// A behaviour whose handlers a script may take over.
	/// </summary>
	public class ScriptBehaviour : MonoBehaviour, IQueryScriptModuleContext
	{
		protected ScriptModuleContext _scriptModuleContext;

		public ScriptBehaviour()
		{
			_scriptModuleContext = new ScriptModuleContext(this);
		}

		protected void Start()
		{
			_Start();
		}

		/// <summary>
		/// What the behaviour does at Start.
		/// </summary>
		protected virtual void _Start()
		{
		}

		public virtual bool?[] Query_CreateValidFunctionCache()
		{
			return new bool?[0];
		}

		public virtual string Query_GetScriptFilename(string scriptName)
		{
			return scriptName ?? GetType().FullName;
		}

		public virtual string Query_GetScriptFunctionName(string functionName)
		{
			return functionName;
		}
	}
}
