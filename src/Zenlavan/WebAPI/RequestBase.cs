using System.Security.Cryptography;


namespace Zenlavan.WebAPI
{
	/// <summary>
	/// API をリクエストするクラスの基底
	/// </summary>
	public class RequestBase : APIRequest
	{
		/// <param name="apiName">API の名前</param>
		/// <param name="paramList">APIParam の配列</param>
		/// <param name="requestNotification">リクエスト送信時通知をうけとるオブジェクト</param>
		/// <param name="responseNotification">レスポンス受信時通知をうけとるオブジェクト</param>
		/// <param name="dummy">引数を省略時に関数のシグネチャを区別させる</param>
		public RequestBase( string apiName, APIParam[] paramList,
			IAPIRequestNotification requestNotification, IAPIResponseNotification responseNotification, int dummy )
			: base( apiName, paramList, requestNotification, responseNotification, dummy ) {}

		/// <param name="apiName">API の名前</param>
		/// <param name="paramList">APIParam の配列</param>
		/// <param name="requestNotification">リクエスト送信時の通知先となるメソッド</param>
		/// <param name="responseNotification">レスポンス受信時の通知先となるメソッド</param>
		public RequestBase( string apiName, APIParam[] paramList,
			BindFunction requestNotification, BindFunction responseNotification )
			: base( apiName, paramList, requestNotification, responseNotification ) {}

		/// <param name="apiName">API の名前</param>
		/// <param name="paramList">APIParam の配列</param>
		/// <param name="protocol">リクエストするプロトコル</param>
		/// <param name="isEnableTimeout">レスポンスのタイムアウトを有効にするか</param>
		/// <param name="requestNotification">リクエスト送信時通知をうけとるオブジェクト</param>
		/// <param name="responseNotification">レスポンス受信時通知をうけとるオブジェクト</param>
		/// <param name="dummy">引数を省略時に関数のシグネチャを区別させる(※現在は使用されていませんが、以前からのしがらみで残してます)</param>
		public RequestBase( string apiName, APIParam[] paramList, Protocol protocol, bool isEnableTimeout,
			IAPIRequestNotification requestNotification, IAPIResponseNotification responseNotification, int dummy )
			: base( apiName, paramList, protocol, isEnableTimeout, requestNotification, responseNotification, dummy ) {}

		/// <summary>
		/// 初期化に必要なパラメータを持たすように Param を初期化
		/// </summary>
		public override bool InitParam()
		{
			// Every request shares these parameters. Derived InitParam overrides call this first
			// and stop if it returns false.
			if( !base.InitParam() ){
				return false;
			}

			// Reads the stored account data, so that data must be available before any request is
			// initialized.
			SetParam( "app_id", APIEnvironment.AccountData.app_id );
			SetParam( "session_id", null );
			SetParam( "kpi_platform", APIEnvironment.KPIPlatform );
			return true;
		}
	}
}
