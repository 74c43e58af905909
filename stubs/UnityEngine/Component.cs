// Stands in for the Unity engine: UnityEngine.Component.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_go;

		public GameObject gameObject
		{
			get { return m_go; }
		}

		public Transform transform
		{
			get { return m_go != null ? m_go.transform : null; }
		}

		public string tag
		{
			get { return m_go.tag; }
			set { m_go.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_go.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return m_go.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_go.GetComponents<T>();
		}

		public void GetComponents<T>(List<T> results)
		{
			m_go.GetComponents<T>(results);
		}

		public T GetComponentInChildren<T>()
		{
			return m_go.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return m_go.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_go.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_go.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_go.GetComponentInParent<T>();
		}

		// Hooks of the player loop's commands, overridden by the UI components.
		internal virtual string Describe() { return null; }
		internal virtual bool SetText(string text) { return false; }
		internal virtual bool Flip() { return false; }
	}
}
