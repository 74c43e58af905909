/*
 * Builds the Login request. The constructor fixes the version fields, and InitParam later adds
 * account credentials, push notification fields and, in debug builds, one extra flag.
 */
using System.Text;
using Settings;
using UnityEngine;

namespace Zenlavan.WebAPI.Request
{
	/// <summary>
	/// ログイン API のリクエスト情報
	/// </summary>
	public class Login : RequestBase
	{
		/// <param name="isResourceCheck">リソースをチェックするかどうか</param>
		/// <param name="requestNotification">リクエスト送信時の通知先インターフェース</param>
		/// <param name="responseNotification">レスポンス受信時の通知先インターフェース</param>
		public Login( bool isResourceCheck, IAPIRequestNotification requestNotification = null, IAPIResponseNotification responseNotification = null )
			: base( "Login", null, requestNotification, responseNotification, 0 )
		{
			// With AppVersion "1.2.0" and DataVersion "45" the version becomes "1.2.0*45". With no
			// DataVersion it is still "1.2.0*", and without the resource check it is just "1.2.0".
			var builder = new StringBuilder( APIEnvironment.AppVersion );
			if( isResourceCheck ){
				builder.AppendFormat( "*{0}", getResourceVersion() );
			}
			SetParam( "version", builder.ToString(), false );
			SetParam( "version_type", APIEnvironment.AppVersionType, false );
		}

		/// <summary>
		/// DataVersionの取得に失敗した場合でも、取得できた場合でも {app_version}* までは絶対に付与する（サーバー管理情報にDataVersionが未登録のアプリの場合\nや環境のバージョン情報が更新されていない場合、DataVersionを取得できずにサーバー落ちするため）
		/// </summary>
		protected virtual string getResourceVersion()
		{
			// VersionInfo that is not an OrthodoxVersionInfo counts as having no data version and
			// gives an empty string.
			OrthodoxVersionInfo versionInfo = APIConnection.VersionInfo as OrthodoxVersionInfo;

			var resVersion = string.Empty;
			if( versionInfo != null && !string.IsNullOrEmpty( versionInfo.DataVersion ) ){
				resVersion = versionInfo.DataVersion;
			}
			return resVersion;
		}

		/// <summary>
		/// 初期化に必要なパラメータを持たすように Param を初期化
		/// </summary>
		public override bool InitParam()
		{
			// The base parameters are set first; if the base refuses, nothing more is added and
			// the request reports failure.
			if( !base.InitParam() ) return false;

			AccountData accountData = APIEnvironment.AccountData;

			SetParam( "app_id", accountData.app_id );
			SetParam( "gameuser_id", accountData.gameuser_id );
			SetParam( "password", accountData.password );

			#region プッシュ通知ID
			string locale, push_id, push_id_type;
			// The locale comes from the same call that produces the push id and its type.
			APIEnvironment.MakePushNotificationId( out push_id, out push_id_type, out locale );

			SetParam( "locale_iso639", locale );
			SetParam( "push_id", push_id );
			SetParam( "push_id_type", push_id_type );
			#endregion

			#region 課金処理検証用 ※(デバッグ時のみセットする!!)
			if( Debug.isDebugBuild ){
				SetParam( "efcvh_cvjme", "1" );
			}
			#endregion

			return true;
		}
	}
}
