/*
 * Static wrappers named after older Unity APIs that forward to current calls: asset bundles load
 * from memory through LoadFromMemoryAsync, and level loading, unloading and the level name go
 * through SceneManager. The nested classes share names with Unity types, so inside them Unity's
 * own types are written fully qualified.
 */
using UnityEngine;

namespace Zenlavan {
public static class VersionUtility
{
	public static class Debug
	{
		public static void Assert (bool condition, string format, params object[] args)
		{
		}
	}
	
	public static class AssetBundle
	{
		/// <summary>
		/// Returns the asynchronous request at once; the bundle is ready only when that request
		/// completes.
		/// </summary>
		public static AssetBundleCreateRequest CreateFromMemory (byte[] binary)
		{
			return UnityEngine.AssetBundle.LoadFromMemoryAsync (binary);
		}
		
		public static AssetBundleCreateRequest CreateFromMemory (byte[] binary, uint crc)
		{
			return UnityEngine.AssetBundle.LoadFromMemoryAsync (binary, crc);
		}
	}
	
	public static class Application
	{
		public static void LoadLevel (int index)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene (index);
		}
		
		public static void LoadLevel (string name)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene (name);
		}
				
		/// <summary>
		/// Additive mode keeps already loaded scenes open instead of replacing them.
		/// </summary>
		public static void LoadLevelAdditive (int index)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene (index, UnityEngine.SceneManagement.LoadSceneMode.Additive);
		}

		public static void LoadLevelAdditive (string name)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene (name, UnityEngine.SceneManagement.LoadSceneMode.Additive);
		}
		
		/// <summary>
		/// Returns the AsyncOperation so callers can yield it or poll its progress.
		/// </summary>
		public static AsyncOperation LoadLevelAsync (int index)
		{		
			return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (index);
		}
		
		public static AsyncOperation LoadLevelAsync (string name)
		{		
			return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (name);
		}
		
		public static AsyncOperation LoadLevelAdditiveAsync (int index)
		{		
			return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (index, UnityEngine.SceneManagement.LoadSceneMode.Additive);
		}
		
		public static AsyncOperation LoadLevelAdditiveAsync (string name)
		{		
			return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (name, UnityEngine.SceneManagement.LoadSceneMode.Additive);
		}
		
		public static void UnloadLevel (int index)
		{
			UnityEngine.SceneManagement.SceneManager.UnloadScene (index);
		}
		
		public static void UnloadLevel (string name)
		{
			UnityEngine.SceneManagement.SceneManager.UnloadScene (name);
		}
		
		public static string loadedLevelName
		{
			// Reports the active scene's name, which after additive loads can differ from the most
			// recently loaded scene.
			get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name; }
		}
	}
}
}
