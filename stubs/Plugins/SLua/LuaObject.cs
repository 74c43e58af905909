// Stands in for SLua: SLua.LuaObject, which moves values across the Lua stack. With no stack,
// nothing is read and nothing is pushed.
using System;

namespace SLua
{
	public class LuaObject
	{
		public static object checkVar(IntPtr l, int p)
		{
			return null;
		}

		public static void pushVar(IntPtr l, object o)
		{
		}
	}
}
