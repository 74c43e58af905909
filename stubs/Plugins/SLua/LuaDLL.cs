// Stands in for SLua: LuaInterface.LuaDLL, the native Lua API. No Lua runtime ships: the stack is
// always empty, so every read answers nothing (no table, no next key, nil, null).
using System;

namespace LuaInterface
{
	public class LuaDLL
	{
		public static void lua_getref(IntPtr l, int reference)
		{
		}

		public static bool lua_istable(IntPtr l, int n)
		{
			return false;
		}

		public static int lua_next(IntPtr l, int index)
		{
			return 0;
		}

		public static LuaTypes lua_type(IntPtr l, int index)
		{
			return 0;
		}

		public static string lua_tostring(IntPtr l, int index)
		{
			return null;
		}

		public static IntPtr lua_topointer(IntPtr l, int index)
		{
			return IntPtr.Zero;
		}

		public static void lua_pushnil(IntPtr l)
		{
		}

		public static void lua_pushvalue(IntPtr l, int index)
		{
		}

		public static void lua_pop(IntPtr l, int amount)
		{
		}

		public static void lua_settable(IntPtr l, int index)
		{
		}
	}
}
