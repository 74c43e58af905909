namespace Zenlavan.WebAPI
{
	/// <summary>
	/// 通信完了通知
	/// </summary>
	public delegate void EndConnectCallback( string apiName, APIResponse response );
}
