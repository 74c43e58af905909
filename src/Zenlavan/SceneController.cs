namespace Zenlavan
{
	/// <summary>
	/// A scene's exit result that tells the parent what to do next.
	/// </summary>
	public class SceneController
	{
		public enum Type
		{
			EntryScene,
			EntryScriptScene,
		}

		public SceneController(Type controlType)
		{
			ControlType = controlType;
		}

		public Type ControlType { get; private set; }
	}
}
