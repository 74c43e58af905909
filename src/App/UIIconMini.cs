using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenlavan;

namespace App
{
	/// <summary>
	/// A small reward icon: SetDetail shows the icon of category and id (category 0 shows none).
	/// The icon bundles stay loaded in IconMiniABManager until UnloadAll.
	/// </summary>
	public class UIIconMini : MonoBehaviour
	{
		public class IconMiniABManager : SingletonGO<IconMiniABManager>
		{
			public Dictionary<string, AssetBundleHandleBase> dict = new Dictionary<string, AssetBundleHandleBase>();

			public void UnloadAll()
			{
				foreach (AssetBundleHandleBase handle in dict.Values)
				{
					if (handle != null) handle.UnloadAssets();
				}
				dict.Clear();
			}
		}

		private const string ICON_NAME = "UI_IconMini_{0}_{1}";
		private const string ICON_BUNDLE = "textures/icon_mini/{0}.assetbundle";

		public int category;
		public int id;
		private Image mImage;

		public void Init(Image image)
		{
			mImage = image;
		}

		public void SetDetail()
		{
			mImage.enabled = false;
			if (category == 0) return;
			string name = string.Format(ICON_NAME, category, id);
			StartCoroutine(FreeUtil.LoadImage(IconMiniABManager.GetInstance(true).dict, string.Format(ICON_BUNDLE, name), name, mImage));
		}
	}
}
