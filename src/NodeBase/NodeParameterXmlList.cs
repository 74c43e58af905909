/*
 * Saved node parameters: each entry pairs a node id with its parameter strings.
 */
using System.Collections.Generic;

namespace NodeBase
{
	/// <summary>
	/// 保存されたノードパラメータの一覧
	/// </summary>
	public class NodeParameterXmlList
	{
		public class NodeParameterXml
		{
			public int id;
			public string[] parameters;
		}

		public List<NodeParameterXml> List = new List<NodeParameterXml>();
	}
}
