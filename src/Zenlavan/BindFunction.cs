namespace Zenlavan
{
	/// <summary>
	/// A function of a script module, bound for later calls
	/// </summary>
	public class BindFunction
	{
		private ScriptModule _module;
		private string _functionName;

		public BindFunction( ScriptModule module, string functionName )
		{
			_module = module;
			_functionName = functionName;
		}

		public object Call( params object[] args )
		{
			return _module.Call( _functionName, false, args );
		}
	}
}
