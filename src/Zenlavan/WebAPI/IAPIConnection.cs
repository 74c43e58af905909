namespace Zenlavan.WebAPI
{
	/// <summary>
	/// API の接続 (サーバ、プロキシ) のインターフェース
	/// </summary>
	public interface IAPIConnection
	{
		EnhancedEnumerator StartConnect( APIContext context );
	}
}
