/*
 * Builds the Relogin request with the plain app version and version type, then in InitParam adds
 * the account ids and the locale.
 */
using System.Text;

namespace Zenlavan.WebAPI.Request
{
	/// <summary>
	/// 再ログイン API のリクエスト情報
	/// </summary>
	public class Relogin : RequestBase
	{
		/// <param name="requestNotification">リクエスト送信時の通知先インターフェース</param>
		/// <param name="responseNotification">レスポンス受信時の通知先インターフェース</param>
		public Relogin( IAPIRequestNotification requestNotification = null, IAPIResponseNotification responseNotification = null )
			: base( "Relogin", null, requestNotification, responseNotification, 0 )
		{
			// Unlike Login, no resource version or "*" suffix is appended.
			var builder = new StringBuilder( APIEnvironment.AppVersion );
			SetParam( "version", builder.ToString(), false );
			SetParam( "version_type", APIEnvironment.AppVersionType, false );
		}

		/// <summary>
		/// 初期化に必要なパラメータを持たすように Param を初期化
		/// </summary>
		public override bool InitParam()
		{
			// If the base initialization fails, no Relogin-specific parameters are added.
			if( !base.InitParam() ) return false;

			AccountData accountData = APIEnvironment.AccountData;

			SetParam( "app_id", accountData.app_id );
			SetParam( "gameuser_id", accountData.gameuser_id );

			// セッションID上書き(不要なので削除)
			SetParam( "session_id2", null );

			#region プッシュ通知ID
			string locale, push_id, push_id_type;
			// A push id and its type are produced here, but only the locale is sent.
			APIEnvironment.MakePushNotificationId( out push_id, out push_id_type, out locale );

			SetParam( "locale_iso639", locale );
			#endregion

			return true;
		}
	}
}
