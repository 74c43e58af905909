using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenlavan
{
	/// <summary>
	/// Root of a loaded UI part: finds children by path, and keeps the components collected by
	/// CollectChildComponent by object name.
	/// </summary>
	public class UIPartsRoot : UIComponentBase
	{
		private readonly Dictionary<Type, List<Behaviour>> _collected = new Dictionary<Type, List<Behaviour>>();

		public Transform FindChild(string path)
		{
			return transform.Find(path);
		}

		public GameObject FindChildGameObject(string path)
		{
			Transform t = FindChild(path);
			return t != null ? t.gameObject : null;
		}

		public T FindComponent<T>(string path) where T : Component
		{
			Transform t = FindChild(path);
			return t != null ? t.GetComponent<T>() : null;
		}

		/// <summary>
		/// Collects every T below the root (inactive ones too when asked).
		/// </summary>
		public List<Behaviour> CollectChildComponent<T>(bool includeInactive = false) where T : Behaviour
		{
			List<Behaviour> list = new List<Behaviour>(GetComponentsInChildren<T>(includeInactive));
			_collected[typeof(T)] = list;
			return list;
		}

		/// <summary>
		/// A collected T of that name, else the T on the child of that name.
		/// </summary>
		public T GetChildComponent<T>(string name) where T : Behaviour
		{
			List<Behaviour> list;
			if (_collected.TryGetValue(typeof(T), out list))
			{
				foreach (Behaviour comp in list)
				{
					if (comp != null && comp.name == name) return comp as T;
				}
			}
			return FindComponent<T>(name);
		}

		public void ApplyComponentAction<T>(Action<Behaviour> action, bool includeInactive = true) where T : Behaviour
		{
			foreach (T comp in GetComponentsInChildren<T>(includeInactive))
			{
				action(comp);
			}
		}
	}
}
