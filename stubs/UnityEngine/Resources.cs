// Stands in for the Unity engine: UnityEngine.Resources. There are no assets: a data file shipped under
// Assets/Resources/<path>.<ext> loads as a TextAsset, anything else as a blank placeholder named after the asset,
// whose serialized fields a data file <path>.prefab or <path>.asset gives when there is one (AssetData).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		internal static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static string s_folder;

		static string Folder()
		{
			if (PlayerLoop.ResourcesFolder != null)
				return PlayerLoop.ResourcesFolder;
			if (s_folder == null)
			{
				foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				{
					for (DirectoryInfo d = new DirectoryInfo(start); d != null && s_folder == null; d = d.Parent)
					{
						string f = Path.Combine(d.FullName, "Assets", "Resources");
						if (Directory.Exists(f))
							s_folder = f;
					}
				}
				s_folder = s_folder ?? "";
			}
			return s_folder;
		}

		// The data file for a resource path (any extension but those of the asset data), or null.
		internal static string DataFile(string path)
		{
			string full = Path.Combine(Folder(), path);
			string dir = Path.GetDirectoryName(full);
			if (Folder().Length == 0 || !Directory.Exists(dir))
				return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
			{
				if (!f.EndsWith(".meta") && !f.EndsWith(".prefab") && !f.EndsWith(".asset"))
					return f;
			}
			return null;
		}

		// The folder under Assets/Resources that holds the asset data of a bundle file: the longest tail of its path
		// (without the extension) that is there, so that '<cache>/Resource/character/ch10001.assetbundle' reads
		// 'character/ch10001/'; null when there is none.
		internal static string BundleFolder(string bundlePath)
		{
			if (Folder().Length == 0 || string.IsNullOrEmpty(bundlePath))
				return null;
			string[] parts = Path.ChangeExtension(bundlePath, null).Replace('\\', '/').Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < parts.Length; i++)
			{
				string tail = string.Join("/", parts, i, parts.Length - i);
				if (Directory.Exists(Path.Combine(Folder(), tail)))
					return tail;
			}
			return null;
		}

		// A blank asset of the type, named after the asset: a placeholder prefab for GameObjects and components
		// (with a RectTransform, as UI prefabs have). The asset data file of the resource path, if any, fills it.
		internal static Object Blank(string name, Type type, string path = null)
		{
			string data = path != null && Folder().Length > 0 ? Path.Combine(Folder(), path) : null;
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name, true);
				go.m_placeholder = true;
				RectTransform.Convert(go);
				if (data != null && File.Exists(data + ".prefab"))
					AssetData.FillPrefab(go, data + ".prefab");
				if (PlayerLoop.PrefabLoaded != null)
					PlayerLoop.PrefabLoaded(go);
				return type == typeof(Object) || type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
			}
			if (type == typeof(TextAsset))
				return new TextAsset(name, new byte[0]);
			try
			{
				Object o = (Object)Activator.CreateInstance(type, true);
				o.m_name = name;
				if (data != null && File.Exists(data + ".asset"))
					AssetData.FillAsset(o, data + ".asset");
				return o;
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.FullName;
			Object o;
			if (s_cache.TryGetValue(key, out o) && o)
				return o;
			string file = DataFile(path);
			if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				o = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
			else if (systemTypeInstance == typeof(TextAsset))
				o = null;
			else
				o = Blank(Path.GetFileName(path), systemTypeInstance, path);
			return s_cache[key] = o;
		}

		// An atlas has no sprites without its texture.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			return new T[0];
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return new ResourceRequest(Load<T>(path));
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation(op => true);
		}
	}
}
