namespace Zenlavan
{
	/// <summary>
	/// Which script file, and which mode of it, a script name stands for
	/// </summary>
	public class ScriptInfo
	{
		public ScriptInfo( string filename, string mode )
		{
			Filename = filename;
			Mode = mode;
		}

		public string Filename { get; private set; }

		public string Mode { get; private set; }
	}
}
