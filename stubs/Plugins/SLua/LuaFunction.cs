// Stands in for SLua: SLua.LuaFunction, a script function (none exists without a Lua runtime).
namespace SLua
{
	public class LuaFunction
	{
	}
}
