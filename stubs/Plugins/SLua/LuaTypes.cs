// Stands in for SLua: LuaInterface.LuaTypes, Lua's value types (0 is nil).
namespace LuaInterface
{
	public enum LuaTypes
	{
		LUA_TTABLE = 5,
		LUA_TUSERDATA = 7,
	}
}
