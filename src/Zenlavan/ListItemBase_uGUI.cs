using UnityEngine;

namespace Zenlavan
{
	/// <summary>
	/// A list item made of uGUI parts.
	/// </summary>
	public class ListItemBase_uGUI : ListItemBase
	{
		protected T findComponent<T>(string path) where T : Component
		{
			Transform t = transform.Find(path);
			return t != null ? t.GetComponent<T>() : null;
		}
	}
}
