// Stands in for the Unity engine: UnityEngine.AssetBundle. Its content is not read: each asset asked for is a
// blank placeholder named after it (a TextAsset reads the data file of that name under Assets/Resources, if any),
// filled from the asset data file '<bundle>/<asset>.prefab' or '.asset' under Assets/Resources (Resources.BundleFolder).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		string m_folder;
		readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();

		// Any path gives a bundle, as no bundle files ship: its assets come from the data files of its folder under
		// Assets/Resources where there are some, else are blank placeholders (see Resources).
		public static AssetBundle LoadFromFile(string path)
		{
			return new AssetBundle { m_name = Path.GetFileName(path), m_folder = Resources.BundleFolder(path) };
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			return new AssetBundleCreateRequest(LoadFromFile(path));
		}

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			return new AssetBundleCreateRequest(new AssetBundle());
		}

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc)
		{
			return new AssetBundleCreateRequest(new AssetBundle());
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return (T)LoadAsset(name, typeof(T));
		}

		public Object LoadAsset(string name, Type type)
		{
			Object o = type == typeof(TextAsset) ? Resources.Load(name, type) : null;
			if (o != null)
				return o;
			// The same asset each time, as a bundle gives it.
			string key = name + "|" + type.FullName;
			if (!m_assets.TryGetValue(key, out o) || !o)
				o = m_assets[key] = Resources.Blank(name, type, m_folder != null ? m_folder + "/" + name : null);
			return o;
		}

		public AssetBundleRequest LoadAssetAsync(string name)
		{
			return LoadAssetAsync(name, typeof(Object));
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name)
		{
			return LoadAssetAsync(name, typeof(T));
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			return new AssetBundleRequest(new Object[] { LoadAsset(name, type) });
		}

		public AssetBundleRequest LoadAssetWithSubAssetsAsync(string name)
		{
			return LoadAssetAsync(name, typeof(Object));
		}

		public AssetBundleRequest LoadAssetWithSubAssetsAsync<T>(string name)
		{
			return LoadAssetAsync(name, typeof(T));
		}

		public AssetBundleRequest LoadAssetWithSubAssetsAsync(string name, Type type)
		{
			return LoadAssetAsync(name, type);
		}

		public AssetBundleRequest LoadAllAssetsAsync()
		{
			return new AssetBundleRequest(new Object[0]);
		}

		public AssetBundleRequest LoadAllAssetsAsync<T>()
		{
			return new AssetBundleRequest(new Object[0]);
		}

		public AssetBundleRequest LoadAllAssetsAsync(Type type)
		{
			return new AssetBundleRequest(new Object[0]);
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			m_destroyed = true;
		}
	}
}
