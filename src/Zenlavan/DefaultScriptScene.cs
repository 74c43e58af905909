namespace Zenlavan
{
	/// <summary>
	/// The scene a script entry opens: its script comes from the ScriptParam it is entered with.
	/// </summary>
	public class DefaultScriptScene : ScriptSceneBase
	{
		public class ScriptParam
		{
			public ScriptParam(ScriptModule module, string filename, string scriptName)
			{
				Module = module;
				Filename = filename;
				ScriptName = scriptName;
			}

			public ScriptModule Module { get; private set; }
			public string Filename { get; private set; }
			public string ScriptName { get; private set; }
		}

		public override bool SetupScript()
		{
			ScriptParam param = EntryParam as ScriptParam;
			if (param == null) return false;
			return !(AwakeScript(param.Module, param.Filename ?? param.ScriptName) is ScriptModule.SPResultBase);
		}
	}
}
