namespace Zenlavan.WebAPI
{
	/// <summary>
	/// レスポンス受信時の通知: null を返すとデフォルトの通知に任せる
	/// </summary>
	public interface IAPIResponseNotification
	{
		EnhancedEnumerator ResponseNotifyHandler( string apiName, APIContext context );
	}
}
