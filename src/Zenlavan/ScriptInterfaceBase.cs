namespace Zenlavan
{
	/// <summary>
	/// Makes the script module for a script name; the game says how names map to files
	/// </summary>
	public abstract class ScriptInterfaceBase
	{
		protected abstract ScriptInfo getScriptInfo( string name );

		protected abstract ScriptModule createScriptModule( ScriptInfo scriptInfo );
	}
}
