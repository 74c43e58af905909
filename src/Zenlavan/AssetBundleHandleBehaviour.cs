using UnityEngine;

namespace Zenlavan
{
	/// <summary>
	/// Keeps the handle of the bundle an object was made from
	/// </summary>
	public class AssetBundleHandleBehaviour : MonoBehaviour
	{
		public AssetBundleHandle Handle;
	}
}
