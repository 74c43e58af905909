/*
 * A computation node links to at most four next nodes, one per junction side, and holds string
 * parameters. Unset sides point at the shared none node (id 0, function 0) instead of null, and
 * Parameters stays null until SetParameters is called.
 */
namespace NodeBase
{
	/// <summary>
	/// 計算用のノード。接続口ごとに次のノードを持つ
	/// </summary>
	public class NodeFunction
	{
		// 接続口ごとの分岐(JunctionPositionと同じ並び)
		public enum eFunc
		{
			Top,
			Right,
			Bottom,
			Left,
			Max,
		}

		// 接続なし
		public static readonly NodeFunction none = new NodeFunction( 0, 0 );

		public int Id { get; private set; }
		public int Function { get; private set; }
		public NodeFunction[] Nodes { get; private set; }
		public string[] Parameters { get; private set; }

		public NodeFunction( int id, int function )
		{
			Id = id;
			Function = function;
			Nodes = new NodeFunction[(int)eFunc.Max];
			for( int i = 0; i < Nodes.Length; i ++ ) Nodes[i] = none;
		}

		public void SetNode( JunctionPosition position, NodeFunction node )
		{
			// The JunctionPosition is cast straight to an index, which works only while its order
			// matches eFunc.
			Nodes[(int)position] = node;
		}

		public void SetParameters( string[] parameters )
		{
			Parameters = parameters;
		}
	}
}
