// Stands in for the Unity engine: the copy that Object.Instantiate makes (serialized fields, references remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Transform parent, bool worldStays)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Component comp = original as Component;
			GameObject src = comp != null ? comp.m_go : original as GameObject;
			if (src == null)
			{
				Object o = original.Copy();
				o.m_name = original.m_name + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject root = CopyTree(src, map, made);
			foreach (KeyValuePair<Object, Object> p in map)
			{
				if (p.Key is Component)
					CopyFields(p.Key, p.Value, map, 0);
			}
			root.m_name = src.m_name + "(Clone)";
			Transform t = root.m_transform, st = src.m_transform;
			if (parent == null || worldStays)
			{
				t.m_localPosition = st.position;
				t.m_localRotation = st.rotation;
				t.m_localScale = st.lossyScale;
			}
			if (parent != null)
				t.SetParent(parent, worldStays);
			foreach (GameObject g in made)
			{
				g.m_asset = false;
				g.m_scene = SceneManagement.SceneManager.s_active.m_handle;
				GameObject.s_live.Add(g);
				foreach (Component c in g.m_components)
				{
					if (c is MonoBehaviour)
						PlayerLoop.Register((MonoBehaviour)c);
				}
			}
			if (root.activeInHierarchy)
				PlayerLoop.ActiveChanged(root, true);
			return comp != null ? map[comp] : root;
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject g = new GameObject(src.m_name, true);
			made.Add(g);
			g.m_active = src.m_active;
			g.tag = src.tag;
			g.layer = src.layer;
			g.isStatic = src.isStatic;
			g.m_placeholder = src.m_placeholder;
			if (src.m_transform is RectTransform)
				RectTransform.Convert(g);
			map[src] = g;
			map[src.m_transform] = g.m_transform;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_go = g;
				g.m_components.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in src.m_transform.m_children)
			{
				Transform ct = CopyTree(ch.m_go, map, made).m_transform;
				ct.m_parent = g.m_transform;
				g.m_transform.m_children.Add(ct);
			}
			return g;
		}

		// Unity copies what it serializes: for scripts the public or [SerializeField] fields of serializable types;
		// engine objects keep their whole state but what is marked [NonSerialized].
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsNotSerialized || f.IsLiteral)
						continue;
					if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType)))
						continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
				}
			}
		}

		// What a scene or prefab gives a script: its serialized arrays, lists and fields of serializable classes are never null
		// (a sprite list holds blank sprites, as a prefab's sprite sheet does).
		internal static void FillSerialized(object o, int depth)
		{
			for (Type t = o.GetType(); depth < 7 && t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					Type ft = f.FieldType;
					if (f.IsNotSerialized || f.IsLiteral || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !ft.IsClass || ft == typeof(string)
						|| typeof(Object).IsAssignableFrom(ft) || !Serializable(ft) || !ft.IsArray && ft.GetConstructor(Type.EmptyTypes) == null || f.GetValue(o) != null)
						continue;
					object v = ft.IsArray ? Array.CreateInstance(ft.GetElementType(), ft == typeof(Sprite[]) ? 16 : 0) : Activator.CreateInstance(ft);
					if (ft == typeof(Sprite[]))
						for (int i = 0; i < 16; i++)
							((Sprite[])v)[i] = new Sprite();
					FillSerialized(v, depth + 1);
					f.SetValue(o, v);
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
			// A list of lists or of arrays passes this check, though Unity's serializer does not
			// store such nested collections.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly || t.IsAbstract || t.IsInterface || t.IsGenericType)
				return false;
			return t.Assembly == typeof(Object).Assembly || t.IsSerializable;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is Delegate)
				return null;
			Object o = v as Object;
			if (o != null)
			{
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || v is string || depth > 7)
				return v;
			if (t.IsArray)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (v is IList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					if (!(e is Delegate))
						n.Add(CopyValue(e, map, depth + 1));
				}
				return n;
			}
			if (v is IDictionary && t.GetConstructor(Type.EmptyTypes) != null)
			{
				IDictionary n = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in (IDictionary)v)
					n[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
				return n;
			}
			if (t.Assembly == typeof(object).Assembly)
				return v;
			object c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, c, map, depth + 1);
			return c;
		}
	}
}
