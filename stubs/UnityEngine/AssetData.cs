// Stands in for the Unity engine: what a prefab or a ScriptableObject asset holds. There are no asset files; a data
// file of the asset's name (JSON) gives the serialized fields that Unity would read from it:
//   <name>.prefab   {"components": [{"type": "ChrParam", "field": value, ...}], "children": [{"name": "Child", "components": [...], "children": [...]}]}
//   <name>.asset    {"field": value, ...}   (a ScriptableObject)
// A value is what the field's type takes: a number, a string, true/false, an enum's name (or "A, B" of a flags enum)
// or number, an array (arrays and lists), an object (serializable classes and structs such as Vector3 {"x": 1}).
// A field of an engine object type (TextAsset, GameObject, ...) names that asset by its Resources path, or gives an
// asset that is no GameObject or component in place as an object ({"type": "UnityEngine.AnimatorOverrideController", ...}).
// Fields that the file doesn't name keep their defaults.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	static class AssetData
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// Builds the parts of a blank prefab from its data file.
		internal static void FillPrefab(GameObject go, string file)
		{
			using (JsonDocument doc = Read(file))
			{
				if (doc != null)
					FillObject(go, doc.RootElement, file);
			}
		}

		// Sets the fields of a blank ScriptableObject from its data file.
		internal static void FillAsset(Object asset, string file)
		{
			using (JsonDocument doc = Read(file))
			{
				if (doc != null)
					Fill(asset, doc.RootElement, file);
			}
		}

		static JsonDocument Read(string file)
		{
			try
			{
				return JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
			}
			catch (JsonException e)
			{
				Debug.LogError("Asset data " + file + ": " + e.Message);
				return null;
			}
		}

		static void FillObject(GameObject go, JsonElement data, string file)
		{
			JsonElement list;
			if (data.TryGetProperty("components", out list))
			{
				foreach (JsonElement c in list.EnumerateArray())
				{
					string name = c.GetProperty("type").GetString();
					Type type = FindType(name);
					Component comp = type != null ? go.Add(type, true) : null;
					if (comp == null)
						Debug.LogError("Asset data " + file + ": no component type " + name);
					else
						Fill(comp, c, file);
				}
			}
			if (data.TryGetProperty("children", out list))
			{
				foreach (JsonElement c in list.EnumerateArray())
				{
					GameObject child = new GameObject(c.GetProperty("name").GetString(), go.m_asset);
					child.m_placeholder = go.m_placeholder;
					if (go.m_transform is RectTransform)
						RectTransform.Convert(child);
					child.m_transform.SetParent(go.m_transform, false);
					FillObject(child, c, file);
				}
			}
		}

		static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null)
					return t;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (Type t in a.GetTypes())
				{
					if (t.Name == name && typeof(Component).IsAssignableFrom(t))
						return t;
				}
			}
			return null;
		}

		static void Fill(object target, JsonElement data, string file)
		{
			foreach (JsonProperty p in data.EnumerateObject())
			{
				if (p.Name == "type" && target is Object)
					continue;
				FieldInfo f = null;
				for (Type t = target.GetType(); f == null && t != null; t = t.BaseType)
					f = t.GetField(p.Name, Fields | BindingFlags.DeclaredOnly);
				if (f == null || f.IsStatic || f.IsLiteral)
				{
					Debug.LogError("Asset data " + file + ": " + target.GetType().Name + " has no field " + p.Name);
					continue;
				}
				try
				{
					f.SetValue(target, Value(p.Value, f.FieldType, file));
				}
				catch (Exception e)
				{
					Debug.LogError("Asset data " + file + ": " + target.GetType().Name + "." + p.Name + ": " + e.Message);
				}
			}
		}

		static object Value(JsonElement v, Type type, string file)
		{
			if (v.ValueKind == JsonValueKind.Null)
				return null;
			if (type == typeof(string))
				return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (type.IsEnum)
				return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt64());
			if (type == typeof(bool))
				return v.GetBoolean();
			if (type.IsPrimitive || type == typeof(decimal))
				return Convert.ChangeType(v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText(), type, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(type) && v.ValueKind == JsonValueKind.String)
				return Resources.Load(v.GetString(), type);
			if (typeof(Object).IsAssignableFrom(type))
			{
				// An asset given in place (a controller, not a GameObject or component), of the type that its "type" names
				JsonElement t;
				Object asset = (Object)Activator.CreateInstance(v.TryGetProperty("type", out t) ? FindType(t.GetString()) : type, true);
				Fill(asset, v, file);
				return asset;
			}
			if (type.IsArray)
			{
				Array a = Array.CreateInstance(type.GetElementType(), v.GetArrayLength());
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray())
					a.SetValue(Value(e, type.GetElementType(), file), i++);
				return a;
			}
			if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement e in v.EnumerateArray())
					list.Add(Value(e, type.GetGenericArguments()[0], file));
				return list;
			}
			object o = type.GetConstructor(Fields, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
			Fill(o, v, file);
			Cloner.FillSerialized(o, 0);	// as Unity gives the serializable fields that the file doesn't name
			return o;
		}
	}
}
