// Stands in for SpriteStudio: Library_SpriteStudio.Miscellaneousness.Asset.
using UnityEngine;

namespace Library_SpriteStudio.Miscellaneousness
{
	public static class Asset
	{
		// A copy of the prefab made under the parent.
		public static GameObject PrefabInstantiateChild(GameObject gameObjectParent, GameObject prefab, GameObject gameObjectOld, bool flagInstanceUnderControlRenew)
		{
			return Object.Instantiate(prefab, gameObjectParent.transform, false);
		}
	}
}
