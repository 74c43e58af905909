/*
 * One saved connection: each end names a node by id and function, plus the junction it attaches
 * at.
 */
namespace NodeBase
{
	/// <summary>
	/// 保存された接続一本
	/// </summary>
	public class ConnectorXml
	{
		public class NodeXml
		{
			public int id;
			public int function;
		}

		public NodeXml StartNode;
		public JunctionPosition StartPosition;
		public NodeXml EndNode;
		public JunctionPosition EndPosition;
	}
}
