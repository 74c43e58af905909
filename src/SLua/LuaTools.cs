/*
 * Converts values between Lua tables and .NET containers, and provides debug helpers.
 * NormalizeObject wraps Lua tables and reference-typed collections in the Normalized* containers.
 * Their writes call back into NormalizeObject, so a nested structure is converted as it is copied.
 * TableizeObject goes the other way: it turns dictionaries and collections into LuaTable objects
 * and rewrites table or userdata fields of an existing Lua table in place. The remaining helpers
 * log a raw Lua table, strip a UTF-8 byte order mark, or log an indented dump of a value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LuaInterface;


namespace SLua
{
	[DoNotToLua]
    public class LuaTools 
    {
		// Tables already entered during the current TableizeObject call, so shared or cyclic
		// tables are walked once.
		static private HashSet<IntPtr> tableizeVisited = new HashSet<IntPtr>();

		/// <summary>
		/// Value types and strings need no conversion, so every path returns them as they are.
		/// </summary>
		static protected bool IsUnnormalizeObjectType(Type type)
		{
			return type.IsValueType || type == typeof(string);
		}

		/// <summary>
		/// Returns obj unchanged for null, already normalized objects, value types, strings and
		/// anything unmatched. Lua tables and non-empty collections of reference types get a new
		/// wrapper. Lua functions and IRefOut values log an error and give null; objKey only labels
		/// that message.
		/// </summary>
		static public object NormalizeObject(object obj, object objKey)
		{
			if (obj == null)
				return obj;

			if (obj is INormalizedObject)
				return obj;
			
			Type objType = obj.GetType();
			if (IsUnnormalizeObjectType(objType))
				return obj;

			if (obj is LuaTable)
			{
				LuaTable lt = obj as LuaTable;
				// Each Add runs NormalizeObject on the value again, so nested tables are converted
				// recursively.
				NormalizedLuaTable<object,object> nlt = new NormalizedLuaTable<object, object>();
				foreach (LuaTable.TablePair pair in lt)
				{
					nlt.Add(pair.key, pair.value);
				}

				return nlt;
			}

			if (objType.IsGenericType)
			{
				if (obj is IDictionary)
				{
					// A value type or string as the dictionary's value type means nothing to
					// convert: Dictionary<string,int> is returned as is, while
					// Dictionary<string,List<int>> becomes a NormalizedDictionary.
					if (IsUnnormalizeObjectType(objType.GetGenericArguments()[1]))
						return obj;
					
					IDictionary lt = obj as IDictionary;
					if (lt.Count == 0)
						return obj;

					NormalizedDictionary<object, object> nlt = new NormalizedDictionary<object, object>();
					IDictionaryEnumerator ct = lt.GetEnumerator();
					while (ct.MoveNext())
					{
						nlt.Add(ct.Key, ct.Value);
					}
					IDisposable disposable = ct as IDisposable;
					if (disposable != null)
						disposable.Dispose();
					return nlt;
				}
				else if (obj is IList)
				{
					if (IsUnnormalizeObjectType(objType.GetGenericArguments()[0]))
						return obj;

					IList lt = obj as IList;
					if (lt.Count == 0)
						return obj;

					NormalizedList<object> nlt = new NormalizedList<object>();
					int i = 0;
					foreach (object element in lt)
					{
						// The element's index is passed as the key so an error message can name
						// its position.
						nlt.Add(element, i++);
					}

					return nlt;
				}
			}

			// Reached by arrays and by collections that matched neither generic branch. The
			// enumeration order is kept in the fixed-size NormalizedArray.
			if (obj is ICollection)
			{
				if ((objType.IsArray || objType.IsPointer || objType.IsByRef) && IsUnnormalizeObjectType(objType.GetElementType()))
					return obj;
				

				ICollection lt = obj as ICollection;
				int nltSize = lt.Count;
				if (nltSize == 0)
					return obj;

				NormalizedArray<object> nlt = new NormalizedArray<object>(nltSize);

				int i = 0;
				foreach (object element in lt)
				{
					nlt[i] = element;
					i++;
				}

				return nlt;
			}

			bool objIsLuaFunction = obj is LuaFunction;
			if (objIsLuaFunction || obj is IRefOut)
			{
				string objKeyAsString;
				if (objKey == null)
					objKeyAsString = "";
				else
					objKeyAsString = "[" + objKey.ToString() + "]";

				UnityEngine.Debug.LogError((objIsLuaFunction ? "Function" : "Ref/Out") + " does not supported to normalize." + objKeyAsString);
				return null;
			}

			return obj;
		}

		/// <summary>
		/// Non-empty or empty dictionaries and collections become new LuaTable objects bound to
		/// state, with their values converted recursively. An existing LuaTable keeps its identity
		/// and has its table and userdata fields converted in place.
		/// </summary>
		static public object TableizeObject(LuaState state, object obj)
		{
			if (obj == null)
				return obj;
			
			Type objType = obj.GetType();
			if (IsUnnormalizeObjectType(objType))
				return obj;

			if (obj is LuaTable)
			{
				LuaTable lt = obj as LuaTable;
				IntPtr l = lt.L;
				LuaDLL.lua_getref(l, lt.Ref);
				if (LuaDLL.lua_istable(l, -1) == false)
					return obj;
				IntPtr tablePtr = LuaDLL.lua_topointer(l, -1);
				if (tableizeVisited.Contains(tablePtr))
				{
					LuaDLL.lua_pop(l, 1);
					return obj;
				}
				// Only the outermost table call clears the set, so a table reached again anywhere
				// in the nested walk is skipped.
				bool isOuterTable = tableizeVisited.Count == 0;
				tableizeVisited.Add(tablePtr);
				try
				{
				LuaDLL.lua_pushnil(l);
				while (LuaDLL.lua_next(l, -2) != 0)
				{
					LuaTypes vType = LuaDLL.lua_type(l, -1);
					// Only tables and userdata can hold convertible objects. Other values are
					// popped, leaving the key for the next lua_next.
					if (vType != LuaTypes.LUA_TTABLE && vType != LuaTypes.LUA_TUSERDATA)
					{
						LuaDLL.lua_pop(l, 1);
						continue;
					}
					object value = LuaObject.checkVar(l, -1);
					object normalized = TableizeObject(state, value);
					if (value != normalized)
					{
						// The stack goes from table, key to table, key, key, converted value.
						// lua_settable at -4 then assigns table[key] and pops two, leaving table,
						// key again.
						LuaDLL.lua_pop(l, 1);
						LuaDLL.lua_pushvalue(l, -1);
						LuaObject.pushVar(l, normalized);
						LuaDLL.lua_settable(l, - 4);
					}
					else
					{
						LuaDLL.lua_pop(l, 1);
					}
				}
				// Pops the table pushed by lua_getref; lua_next already popped the last key.
				LuaDLL.lua_pop(l, 1);
				}
				finally
				{
					if (isOuterTable)
						tableizeVisited.Clear();
				}
				
				return obj;
			}
			else if (obj is IDictionary)
			{
				IDictionary dic = obj as IDictionary;
				LuaTable lt = new LuaTable(state, 0, dic.Count);
				IDictionaryEnumerator ct = dic.GetEnumerator();
				while (ct.MoveNext())
				{
					// Keys become their ToString() text, so integer key 1 and string key "1" write
					// the same field and the later one wins.
					lt[ct.Key.ToString()] = TableizeObject(state, ct.Value);
				}
				IDisposable disposable = ct as IDisposable;
				if (disposable != null)
					disposable.Dispose();

				return lt;
			}
			else if (obj is ICollection)
			{
				ICollection col = obj as ICollection;
				LuaTable lt = new LuaTable(state, col.Count, 0);

				int i = 1;
				foreach (object element in col)
				{
					// Lua sequences start at 1, so the collection's first element goes to lt[1].
					lt[i++] = TableizeObject(state, element);
				}

				return lt;
			}


			return obj;
		}

		static public void DebugDumpLuaTable(IntPtr l, int tablePos)
		{
			if (LuaDLL.lua_istable(l, tablePos) == false)
			{
				UnityEngine.Debug.LogError("not table");
				return;
			}

			// A copy on top lets the loop address the table at -2 even when tablePos is a relative
			// index; the stack ends as it began.
			LuaDLL.lua_pushvalue(l, tablePos);

			LuaDLL.lua_pushnil(l);
			while (LuaDLL.lua_next(l, -2) != 0)
			{
				LuaTypes valueType = LuaDLL.lua_type(l, -1);
				string value = LuaDLL.lua_tostring(l, -1);

				// The key is copied first because lua_tostring converts a number in place, which
				// would break lua_next.
				LuaDLL.lua_pushvalue(l, -2);
				string key = LuaDLL.lua_tostring(l, -1);
				LuaDLL.lua_pop(l, 1);

				UnityEngine.Debug.Log(key + ":" + value + "(" + valueType.ToString() + ")");

				LuaDLL.lua_pop(l, 1);
			}
			LuaDLL.lua_pop(l, 1);
		}

		/// <summary>
		/// Strips a leading UTF-8 byte order mark. A 5-byte input starting with EF BB BF returns
		/// its last 2 bytes in a new array; any other input is returned as the same array.
		/// </summary>
		static public byte[] DeleteBOM(byte[] bytes)
		{
			if (bytes.Length < 3)
				return bytes;

			if (bytes[0] == 0xef && bytes[1] == 0xbb && bytes[2] == 0xbf)
			{
				byte[] rb = new byte[bytes.Length - 3];
				Array.Copy(bytes, 3, rb, 0, rb.Length);
				return rb;
			}

			return bytes;
		}

		/// <summary>
		/// Each nesting level indents four more spaces and prints a [name]=&gt; line. Containers
		/// print their kind and element count, then their children in braces.
		/// </summary>
		static private string makeVarDump(object valueObj, object nameObj, int nest, string space)
		{
			string nameObjAsString;
			if (nameObj == null)
			{
				if (0 < nest)
					nameObjAsString = "NULL";
				else
					nameObjAsString = "";
			}
			else
			{
				if (nameObj.GetType() == typeof(string))
					nameObjAsString = "\"" + nameObj.ToString() + "\"";
				else
					nameObjAsString = nameObj.ToString();
			}

			if (100 < nest)
			{
				UnityEngine.Debug.LogError("We've reached the nest limit.[" + nameObjAsString + "]");
				return "";
			}

			string prefix;
			if (0 < nest)
				prefix = space + "[" + nameObjAsString + "]=>\n";
			else
				prefix = "";

			if (valueObj == null)
				return prefix + space + "NULL" + "\n";

			// LuaTable is tested before IDictionary, and object[] before ICollection, so the more
			// specific label is used.
			if (valueObj is LuaTable)
			{
				LuaTable lt = valueObj as LuaTable;
				string dumpText = "";

				int eleNum = 0;
				foreach (LuaTable.TablePair pair in lt)
				{
					dumpText += makeVarDump(pair.value, pair.key, nest + 1, space + "    ");
					eleNum++;
				}
				return prefix + space + "Table(" + eleNum + ") {\n" + dumpText + space + "}\n";
			}
			else if (valueObj is object[])
			{
				string dumpText = "";
				int eleNum = 0;
				foreach (object element in (valueObj as object[]))
				{
					dumpText += makeVarDump(element, eleNum, nest + 1, space + "    ");
					eleNum++;
				}
				return prefix + space + "Array(" + eleNum + ") {\n" + dumpText + space + "}\n";
			}
			else if (valueObj is IDictionary)
			{
				string dumpText = "";
				int eleNum = 0;
				IDictionary dic = valueObj as IDictionary;
				foreach (object key in dic.Keys)
				{
					dumpText += makeVarDump(dic[key], key, nest + 1, space + "    ");
					eleNum++;
				}
				return prefix + space + "Dictionary(" + eleNum + ") {\n" + dumpText + space + "}\n";
			}
			else if (valueObj is ICollection)
			{
				string dumpText = "";
				int eleNum = 0;
				foreach (object element in (valueObj as ICollection))
				{
					dumpText += makeVarDump(element, eleNum, nest + 1, space + "    ");
					eleNum++;
				}
				return prefix + space + "Collection(" + eleNum + ") {\n" + dumpText + space + "}\n";
			}


			Type type = valueObj.GetType();
			string valueTypeName;
			string valueObjAsString;
			if (type == typeof(string) || type == typeof(char))
			{
				string valueObjText = valueObj.ToString();
				// Strings show their length, e.g. "ab" prints System.String(2) "ab"; NUL
				// characters are written as \0 so they stay visible.
				valueTypeName = type.ToString() + "(" + valueObjText.Length + ")";
					
				if (valueObjText != null)
					valueObjText = valueObjText.Replace("\0", "\\0");

				if (type == typeof(string))
					valueObjAsString = "\"" + valueObjText + "\"";
				else
					valueObjAsString = "'" + valueObjText + "'";
			}
			else
			{
				valueTypeName = type.ToString();
				valueObjAsString = valueObj.ToString();
			}

			return prefix + space + valueTypeName + " " + valueObjAsString + "\n";
		}

		static public void VarDump(object obj)
		{
			UnityEngine.Debug.Log(makeVarDump(obj, null, 0, ""));
		}
    }
}
