namespace Zenlavan
{
	/// <summary>
	/// What a ScriptModuleContext asks its owner: file and function names, and the cache of
	/// which script functions exist.
	/// </summary>
	public interface IQueryScriptModuleContext
	{
		bool?[] Query_CreateValidFunctionCache();
		string Query_GetScriptFilename(string scriptName);
		string Query_GetScriptFunctionName(string functionName);
	}
}
