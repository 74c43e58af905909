using UnityEngine;

namespace Zenlavan
{
	/// <summary>
	/// Holds the root scene; the current scene is the front-most scene below it.
	/// </summary>
	public class SceneManager : Singleton<SceneManager>
	{
		public SceneBase RootScene { get; private set; }

		public SceneBase CurrentScene
		{
			get { return RootScene != null ? RootScene.GetCurrentScene() : null; }
		}

		/// <summary>
		/// Makes the root scene on its own GameObject and enters the boot scene below it.
		/// </summary>
		public void EntryBootScene<TRoot, TBoot>() where TRoot : SceneBase where TBoot : SceneBase
		{
			GameObject go = new GameObject(typeof(TRoot).Name);
			Object.DontDestroyOnLoad(go);
			RootScene = go.AddComponent<TRoot>();
			RootScene.wrappedEntrySubScene<TBoot>();
		}
	}
}
