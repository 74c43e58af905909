// Stands in for SLua: SLua.LuaState. No Lua runtime ships, so no state runs a script.
namespace SLua
{
	public class LuaState
	{
	}
}
