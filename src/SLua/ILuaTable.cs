namespace SLua
{
	/// <summary>
	/// Marks a Normalized collection that stands for a Lua table
	/// </summary>
	public interface ILuaTable
	{
	}
}
