/*
 * An editor node known only by an id fixed at construction.
 */
namespace NodeBase
{
	/// <summary>
	/// エディタ上のノード
	/// </summary>
	public class Node
	{
		public int Id { get; private set; }

		public Node( int id )
		{
			Id = id;
		}
	}
}
