namespace Zenlavan
{
	/// <summary>
	/// Marks the framework's singletons
	/// </summary>
	public interface ISingleton
	{
	}
}
