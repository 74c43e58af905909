// Stands in for the Unity engine: UnityEngine.SceneManagement.SceneManager. A scene loads (in the next frame) as an
// empty placeholder root named after it; PlayerLoop.SceneLoaded lets the host fill it.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public class SceneManager
	{
		internal static readonly List<Scene> s_loaded = new List<Scene>();
		internal static Scene s_active;
		static int s_next;

		static SceneManager()
		{
			Clear();
		}

		internal static void Clear()
		{
			s_loaded.Clear();
			s_active = new Scene { m_handle = ++s_next, m_name = "Boot" };
			s_loaded.Add(s_active);
		}

		public static Scene GetActiveScene()
		{
			return s_active;
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!s_loaded.Contains(scene))
				return false;
			s_active = scene;
			return true;
		}

		public static Scene GetSceneByName(string name)
		{
			return s_loaded.Find(s => s.m_name == name);
		}

		/// <summary>
		/// A build index becomes the name Scene plus that index (3 gives Scene3), unlike Unity,
		/// which loads the scene at that index in the build settings.
		/// </summary>
		static string NameOf(int index)
		{
			return "Scene" + index;
		}

		public static void LoadScene(string sceneName)
		{
			LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			LoadSceneAsync(sceneName, mode);
		}

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			LoadSceneAsync(NameOf(sceneBuildIndex), mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			return LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
		{
			return LoadSceneAsync(NameOf(sceneBuildIndex), mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			return new AsyncOperation(op =>
			{
				op.progress = 0.9f;
				if (!op.allowSceneActivation)
					return false;
				Load(sceneName, mode);
				return true;
			});
		}

		static void Load(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in GameObject.s_live.ToArray())
				{
					if (go.m_transform.m_parent == null && !go.m_keep)
						PlayerLoop.DestroyNow(go);
				}
				s_loaded.Clear();
			}
			Scene scene = new Scene { m_handle = ++s_next, m_name = name }, was = s_active;
			s_loaded.Add(scene);
			s_active = scene;
			GameObject root = new GameObject(name);
			root.m_placeholder = true;
			// Even for Additive, the new scene is the active one while SceneLoaded runs, unlike
			// Unity; the previous active scene is put back just after.
			if (PlayerLoop.SceneLoaded != null)
				PlayerLoop.SceneLoaded(scene, root);
			if (mode == LoadSceneMode.Additive)
				s_active = was;
		}

		public static bool UnloadScene(string sceneName)
		{
			return UnloadScene(GetSceneByName(sceneName));
		}

		public static bool UnloadScene(int sceneBuildIndex)
		{
			return UnloadScene(NameOf(sceneBuildIndex));
		}

		public static bool UnloadScene(Scene scene)
		{
			if (!s_loaded.Remove(scene))
				return false;
			foreach (GameObject go in GameObject.s_live.ToArray())
			{
				if (go.m_transform.m_parent == null && go.m_scene == scene.m_handle && !go.m_keep)
					PlayerLoop.DestroyNow(go);
			}
			if (s_active.m_handle == scene.m_handle && s_loaded.Count > 0)
				s_active = s_loaded[0];
			return true;
		}
	}
}
