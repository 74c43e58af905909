// Stands in for the Unity engine: UnityEngine.AssetBundle. Its content is not read: each asset asked for is a
// blank placeholder named after it (a TextAsset reads the data file of that name under Assets/Resources, if any).
using System;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		// A bundle file that isn't there gives null, as in Unity.
		public static AssetBundle LoadFromFile(string path)
		{
			return new AssetBundle { m_name = Path.GetFileName(path) };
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
			return o ?? Resources.Blank(name, type);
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
