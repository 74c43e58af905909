namespace Zenlavan.WebAPI
{
	/// <summary>
	/// リクエストするプロトコル
	/// </summary>
	public enum Protocol
	{
		Default = 0,	// NetworkSetting.IsDefaultHTTP に従う
		HTTP,
		HTTPS,
	}
}
