// Stands in for the Unity engine: UnityEngine.Application, a Windows player whose data paths lie under the run folder; OpenURL prints the URL.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class Application
	{
		internal static string s_runFolder = Path.GetFullPath("run");

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.WindowsPlayer; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static string version { get; internal set; } = "1.0.0";
		public static int targetFrameRate { get; set; } = -1;

		public static string dataPath
		{
			get { return Path.Combine(s_runFolder, "Data"); }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(dataPath, "StreamingAssets"); }
		}

		public static string persistentDataPath
		{
			get { return Path.Combine(s_runFolder, "persistent"); }
		}

		public static string temporaryCachePath
		{
			get { return Path.Combine(s_runFolder, "cache"); }
		}

		// There is no browser: the URL that would open is printed.
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}

		public static void Quit()
		{
			PlayerLoop.QuitRequested = true;
		}

		// A personal licence: no Pro features.
		public static bool HasProLicense()
		{
			return false;
		}

		public static string loadedLevelName
		{
			get { return SceneManager.GetActiveScene().name; }
		}

		public static void LoadLevel(string name)
		{
			SceneManager.LoadScene(name);
		}

		public static void LoadLevel(int index)
		{
			SceneManager.LoadScene(index);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return SceneManager.LoadSceneAsync(name);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			return SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
		}
	}
}
