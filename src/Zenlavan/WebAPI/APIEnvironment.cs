/*
 * Holds the process-wide API environment: the platform, version type and locale set by Initialize,
 * the account data, and server URLs read from the current settings on every call.
 */
using System;
using Settings;

namespace Zenlavan.WebAPI
{
	/// <summary>
	/// API の環境 (端末、アカウント、サーバ URL)
	/// </summary>
	public static class APIEnvironment
	{
		private static AccountData _accountData = new AccountData();
		private static string _locale = string.Empty;

		public static AccountData AccountData { get { return _accountData; } }
		/// <summary>
		/// Read from the settings each time, so it follows a settings change without another
		/// Initialize.
		/// </summary>
		public static string AppVersion { get { return SettingObject.GetInstance().AppSetting.AppVersion; } }
		public static string AppVersionType { get; private set; }
		public static string KPIPlatform { get; private set; }
		public static int ProviderId { get; private set; }		// 決済プロバイダ 1:Apple 2:Google

		/// <summary>
		/// 現在の環境のネットワーク設定
		/// </summary>
		public static EnvironmentSetting.Network_Setting CurrentSetting
		{
			get { return SettingObject.GetInstance().Current.NetworkSetting; }
		}

		/// <param name="platform">KPI プラットフォーム名 (android, ios)</param>
		/// <param name="versionType">バージョン種別</param>
		/// <param name="locale">ISO 639 の言語コード</param>
		public static void Initialize( string platform, string versionType, string locale )
		{
			KPIPlatform = platform;
			AppVersionType = versionType;
			_locale = locale;
			// Only the exact string "ios" gives 1; "android", null or any other name gives 2.
			ProviderId = ( platform == "ios" ) ? 1 : 2;
		}

		public static void SetAccountData( AccountData accountData )
		{
			_accountData = accountData;
		}

		/// <summary>
		/// プッシュ通知 ID (デバイストークンの 16 進、無ければ null) と言語
		/// </summary>
		public static void MakePushNotificationId( out string push_id, out string push_id_type, out string locale )
		{
			byte[] token = Singleton<NotificationManager>.GetInstance().GetDeviceToken();
			// For a token of bytes 0x0A and 0xFF, BitConverter gives "0A-FF", which becomes
			// "0aff"; an empty token gives null.
			push_id = ( token != null && token.Length > 0 ) ? BitConverter.ToString( token ).Replace( "-", "" ).ToLowerInvariant() : null;
			push_id_type = KPIPlatform;
			locale = _locale;
		}

		/// <summary>
		/// API サーバの URL
		/// </summary>
		public static string GetServerURL( Protocol protocol )
		{
			var setting = CurrentSetting;
			// Default is resolved here by IsDefaultHTTP; after that only HTTP picks ServerURL, and
			// HTTPS or any other value picks ServerURL_SSL.
			if( protocol == Protocol.Default ) protocol = setting.IsDefaultHTTP ? Protocol.HTTP : Protocol.HTTPS;
			return ( protocol == Protocol.HTTP ) ? setting.ServerURL : setting.ServerURL_SSL;
		}
	}
}
