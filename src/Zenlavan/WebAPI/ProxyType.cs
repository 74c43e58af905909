namespace Zenlavan.WebAPI
{
	/// <summary>
	/// API の接続先の種類
	/// </summary>
	public enum ProxyType
	{
		None = 0,		// サーバ (HTTP)
		PriorityJson,	// JSON ファイルを優先し、無ければサーバ
		Script,			// スクリプト
	}
}
