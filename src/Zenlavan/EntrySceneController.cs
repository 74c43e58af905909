namespace Zenlavan
{
	/// <summary>
	/// Asks the parent to enter the scene of ObjectType with the given param and argument.
	/// </summary>
	public class EntrySceneController : SceneController
	{
		public EntrySceneController(System.Type objectType, object entryParam = null, object argument = null)
			: base(SceneController.Type.EntryScene)
		{
			ObjectType = objectType;
			EntryParam = entryParam;
			Argument = argument;
		}

		public System.Type ObjectType { get; private set; }
		public object EntryParam { get; private set; }
		public object Argument { get; private set; }
	}

	public class EntrySceneController<T> : EntrySceneController where T : SceneBase
	{
		public EntrySceneController(object entryParam = null, object argument = null)
			: base(typeof(T), entryParam, argument)
		{
		}
	}
}
