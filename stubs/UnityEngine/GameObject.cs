// Stands in for the Unity engine: UnityEngine.GameObject, with its components and active state.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_live = new List<GameObject>();
		[NonSerialized] internal readonly List<Component> m_components = new List<Component>();
		[NonSerialized] internal Transform m_transform;
		// m_keep: DontDestroyOnLoad; m_placeholder: grown from a blank asset (see PlayerLoop); m_asset: not live.
		[NonSerialized] internal bool m_active = true, m_keep, m_placeholder, m_asset;
		[NonSerialized] internal int m_scene = SceneManagement.SceneManager.s_active.m_handle;
		string m_tag = "Untagged";

		public int layer { get; set; }
		public bool isStatic { get; set; }

		public GameObject() : this("New Game Object", false)
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool asset)
		{
			m_name = name;
			m_asset = asset;
			m_transform = new Transform();
			m_transform.m_go = this;
			m_components.Add(m_transform);
			if (!asset)
				s_live.Add(this);
		}

		internal bool live
		{
			get { return !m_asset && !m_destroyed; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public string tag
		{
			get { return m_tag; }
			set { m_tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_tag == tag;
		}

		public bool activeSelf
		{
			get { return m_active; }
		}

		public bool activeInHierarchy
		{
			get { return m_active && (m_transform.m_parent == null || m_transform.m_parent.m_go.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_active == value)
				return;
			bool was = activeInHierarchy;
			m_active = value;
			if (was != activeInHierarchy)
				PlayerLoop.ActiveChanged(this, !was);
		}

		public Component AddComponent(Type componentType)
		{
			return Add(componentType, false);
		}

		// A component added by code at run time is not deserialized, as in Unity; one that a placeholder grows or that
		// an asset data file gives is, as a prefab's or a scene's is (serialized lists and classes are never null).
		internal Component Add(Type componentType, bool serialized)
		{
			if (componentType == typeof(Transform))
				return m_transform;
			if (componentType == typeof(RectTransform))
				return RectTransform.Convert(this);
			if (componentType.IsAbstract || componentType.IsInterface || !componentType.IsSubclassOf(typeof(Component)) || componentType == typeof(Behaviour) || componentType == typeof(MonoBehaviour))
				return null;
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
				{
					if (t != null && Get(t) == null)
						AddComponent(t);
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_go = this;
			if (m_placeholder && serialized)
				Cloner.FillSerialized(c, 0);
			m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && live)
			{
				PlayerLoop.Register(mb);
				if (activeInHierarchy)
				{
					mb.m_awoken = true;
					mb.Message("Awake");
					if (mb.m_enabled && activeInHierarchy && !mb.m_destroyed)
						mb.Message("OnEnable");
				}
			}
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		Component Get(Type type)
		{
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
					return c;
			}
			return null;
		}

		// On a placeholder a missing concrete component is added.
		internal Component GetOrAdd(Type type)
		{
			Component c = Get(type);
			if (c == null && m_placeholder && !m_destroyed && !PlayerLoop.NotInAssets.Contains(type))
				c = Add(type, true);
			return c;
		}

		/// <summary>
		/// Unlike Unity, where a missing component gives null, a placeholder can get the component
		/// added here through GetOrAdd.
		/// </summary>
		public Component GetComponent(Type type)
		{
			return GetOrAdd(type);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetOrAdd(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
			{
				if (c.GetType().Name == type && !c.m_destroyed)
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return Cast<T>(Collect(typeof(T), false, false));
		}

		Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> list = Collect(type, true, includeInactive);
			// When nothing matches, this falls back to GetOrAdd, which on a placeholder can add a
			// component even to an inactive object, where Unity gives null.
			return list.Count > 0 ? list[0] : GetOrAdd(type);
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponents<T>());
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T), false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		// A blank UI part that has none of the UI components asked for gets one, as GetComponentInChildren does.
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> list = Collect(typeof(T), true, includeInactive);
			if (list.Count == 0 && m_placeholder && typeof(EventSystems.UIBehaviour).IsAssignableFrom(typeof(T)) && GetOrAdd(typeof(T)) != null)
				list.Add(GetOrAdd(typeof(T)));
			return Cast<T>(list);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				Component c = t.m_go.activeInHierarchy ? t.m_go.Get(typeof(T)) : null;
				if (c != null)
					return (T)(object)c;
			}
			return default(T);
		}

		static T[] Cast<T>(List<Component> list)
		{
			T[] a = new T[list.Count];
			for (int i = 0; i < a.Length; i++)
				a[i] = (T)(object)list[i];
			return a;
		}

		List<Component> Collect(Type type, bool children, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(type, children, includeInactive, list);
			return list;
		}

		void Collect(Type type, bool children, bool includeInactive, List<Component> list)
		{
			if (children && !includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
					list.Add(c);
			}
			if (children)
			{
				foreach (Transform t in m_transform.m_children.ToArray())
					t.m_go.Collect(type, true, includeInactive, list);
			}
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed)
					continue;
				MethodInfo m = MonoBehaviour.FindMethod(mb.GetType(), methodName, true);
				if (m != null)
					found |= mb.Call(m, new object[] { value });
				else
					found |= mb.Call(MonoBehaviour.FindMethod(mb.GetType(), methodName, false), null);
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			// The options argument is ignored, so no error is logged when nothing in the hierarchy
			// receives the message, unlike Unity with RequireReceiver.
			SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
			foreach (Transform t in m_transform.m_children.ToArray())
				t.m_go.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		public static GameObject Find(string name)
		{
			int i = name.IndexOf('/');
			if (name.StartsWith("/") || i > 0)
			{
				string path = name.TrimStart('/');
				i = path.IndexOf('/');
				string first = i < 0 ? path : path.Substring(0, i);
				foreach (GameObject go in s_live.ToArray())
				{
					if (go.m_transform.m_parent != null || go.m_name != first || !go.m_active)
						continue;
					Transform t = i < 0 ? go.m_transform : go.m_transform.Find(path.Substring(i + 1));
					if (t != null && t.m_go.activeInHierarchy)
						return t.m_go;
				}
				return null;
			}
			foreach (GameObject go in s_live)
			{
				if (go.m_name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// Any tag is accepted here and an unknown one just finds nothing, while Unity throws
			// for a tag that is not defined.
			return s_live.FindAll(go => go.m_tag == tag && go.activeInHierarchy).ToArray();
		}
	}
}
