namespace Zenlavan
{
	/// <summary>
	/// Marks the top scene that decides the next scene from its children's results.
	/// </summary>
	public interface IRootScene
	{
	}
}
