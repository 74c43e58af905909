/*
 * Keeps the saved connections in one list, empty when created.
 */
using System.Collections.Generic;

namespace NodeBase
{
	/// <summary>
	/// 保存された接続の一覧
	/// </summary>
	public class ConnectorXmlList
	{
		public List<ConnectorXml> List = new List<ConnectorXml>();
	}
}
