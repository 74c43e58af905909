namespace SLua
{
	/// <summary>
	/// Marks a ref or out argument, which cannot be normalized
	/// </summary>
	public interface IRefOut
	{
	}
}
