using System.Collections.Generic;
using UnityEngine;

namespace App
{
	/// <summary>
	/// Which tips prefabs and textures are built in (in Resources), and the tips that the loading
	/// screen picks from.
	/// </summary>
	public class TipsDataList : ScriptableObject
	{
		public List<string> mPrefabList = new List<string>();
		public List<string> mExtendPrefabList = new List<string>();
		public List<string> mTextureList = new List<string>();
		public List<string> mTipsList = new List<string>();

		public bool checkPrefab(string prefabName)
		{
			return mPrefabList.Contains(prefabName);
		}

		public bool checkExtendPrefab(string prefabName)
		{
			return mExtendPrefabList.Contains(prefabName);
		}

		public bool checkTexture(string textureName)
		{
			return mTextureList.Contains(textureName);
		}

		public string getRandomTips()
		{
			return 0 < mTipsList.Count ? mTipsList[Random.Range(0, mTipsList.Count)] : null;
		}
	}
}
