// Stands in for SLua: SLua.LuaTable, kept as a plain key/value table since no Lua state holds it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace SLua
{
	public class LuaTable : IEnumerable<LuaTable.TablePair>
	{
		public struct TablePair
		{
			public object key;
			public object value;
		}

		Dictionary<object, object> m_values = new Dictionary<object, object>();

		public LuaTable(LuaState state, int narr, int nrec)
		{
		}

		// No native state: the pointer is null and there is no reference.
		public IntPtr L
		{
			get { return IntPtr.Zero; }
		}

		public int Ref
		{
			get { return 0; }
		}

		public object this[object key]
		{
			set { m_values[key] = value; }
		}

		public IEnumerator<TablePair> GetEnumerator()
		{
			foreach (KeyValuePair<object, object> kv in m_values)
				yield return new TablePair { key = kv.Key, value = kv.Value };
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
