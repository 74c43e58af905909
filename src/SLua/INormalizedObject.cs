namespace SLua
{
	/// <summary>
	/// Marks the Normalized collections, which LuaTools pushes to Lua as tables
	/// </summary>
	public interface INormalizedObject
	{
	}
}
