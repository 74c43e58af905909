// Stands in for SLua: SLua.DoNotToLuaAttribute, which keeps a class out of the generated Lua bindings.
using System;

namespace SLua
{
	public class DoNotToLuaAttribute : Attribute
	{
	}
}
