/*
 * Holds one named environment's settings as serializable Unity data, split into keyword, debug,
 * payment, network and build sections that SettingObject keeps as Current. The only logic is
 * Network_Setting.Setup. SettingObject.Setup runs it on the current environment when GetInstance
 * first caches the instance. It expands keywords in the URLs and the account file name in place,
 * and fills in default API proxy file settings when none were set.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenlavan;
using Zenlavan.WebAPI;
using static Zenlavan.FileManager;

namespace Settings
{
	/// <summary>
	/// Every section field starts as a new instance, so a fresh EnvironmentSetting, such as the
	/// "[Empty]" one SettingObject.Setup creates, has no null sections.
	/// </summary>
	[System.Serializable]
	public class EnvironmentSetting
	{
		// 環境名
		public string Name;
		// [ Keyword  ]
		public Keyword_Setting     KeywordSetting     = new Keyword_Setting();
		// [ Debug    ]
		public Debug_Setting       DebugSetting       = new Debug_Setting();
		// [ Payment  ]
		public Payment_Setting     PaymentSetting     = new Payment_Setting();
		// [ Network  ]
		public Network_Setting     NetworkSetting     = new Network_Setting();
		// [ Build    ]
		public Build_Setting       BuildSetting       = new Build_Setting();

		// [ Build    ] Build_Setting
		[System.Serializable]
		public class Build_Setting
		{
			[Tooltip("iOS 用 ATS 例外ドメイン")]
			public List<string> iOS_ATSDomains = new List<string>();
		}

		// [ Debug    ] Debug_Setting
		[System.Serializable]
		public class Debug_Setting
		{
			[Tooltip("アセットバンドルのデバッグ")]
			public bool EnableDebugAssetBundle     = false;
			[Tooltip("アセットバンドルのシミュレーション")]
			public bool EnableSimulateAssetBundle  = false;
			[Tooltip("アクセスプロキシをAPI呼び出し優先にする")]
			public bool EnableDebugPriorityAPI = false;
		}

		// [ Keyword ] Keyword_Setting
		[System.Serializable]
		public class Keyword_Setting
		{
			[Tooltip("キーワードセッティング")]
			public List<KeywordData> List = new List<KeywordData>();
		}

		// [ API Proxy Setting - Json File ]
		[System.Serializable]
		public class APIProxySetting_JsonFile
		{
			/// <summary>
			/// Network_Setting.Setup overwrites all of these fields with defaults when UsePackFile
			/// is false and FilePath is empty.
			/// </summary>
			[Tooltip("テキストエンコーディング")]
			public APIProxy_TextFile.TextEncoding TextEncoding;
			[Tooltip("パックファイルからの読み込みの有無")]
			public bool UsePackFile;
			[Tooltip("パックファイルのグループ")]
			public string PackGroup;

			[Header("Use Pack File が有効な場合")]
			[Tooltip("データパス")]
			public DataPath JsonDataPath;
			[Tooltip("ファイルパス")]
			public string FilePath;
			[Tooltip("ファイルの拡張子")]
			public string FileExtension;
		}

		// [ Network  ] Network_Setting
		[System.Serializable]
		public class Network_Setting
		{
			[Tooltip("サーバ URL")]
			public string ServerURL;
			[Tooltip("サーバ URL(SSL)")]
			public string ServerURL_SSL;
			[Tooltip("リソース URL")]
			public string DownloadURL;
			[Tooltip("リソースバージョン URL")]
			public string DownloadVersionURL;
			[Tooltip("Photonサーバ URL")]
			public string PhotonServerURL;
			[Tooltip("WordPress URL")]
			public string WordPressURL;
			[Tooltip("証明書ハッシュリストURL")]
			public string CertificateTrustedThumbprintListURL;
			[Tooltip("デフォルト HTTP の有無")]
			public bool IsDefaultHTTP;
			[Tooltip("Android SSL 証明書公開鍵リスト")]
			public string[] AndroidSSLPublicKeyCodes;
			[Tooltip("API 追加パラメータ有効化の有無\n(XDEBUG_SESSION_START=ECLIPSE_DBGP など)")]
			public bool EnableAppendAPIParam;
			[Tooltip("API 追加パラメータ")]
			public string AppendAPIParam;
			[Tooltip("アカウントデータファイル名(置き換え対応)")]
			public string AccountFilename;
			[Tooltip("ローカルからインストールするか")]
			public bool IsSoundLocalInstall;

			// SSLチェックモードタイプ
			[Tooltip("SSL チェックモードタイプ")]
			public SSLCheckModeType SSLCheckMode = SSLCheckModeType.EnableSSLRootCheck;

			[Tooltip("アカウントデータファイル名の MD5 暗号化の有無")]
			public bool EnableMD5AccountFilename = true;

			// API プロキシ セッティング
			[Tooltip("API プロキシセッティング")]
			public APIProxySetting_JsonFile ApiProxySetting = new APIProxySetting_JsonFile();

			/// <summary>
			/// Only these five URLs and AccountFilename go through keyword replacement;
			/// WordPressURL and CertificateTrustedThumbprintListURL stay as stored. Fields are
			/// rewritten in place, so a second call runs the replacement again on values that were
			/// already replaced.
			/// </summary>
			public void Setup()
			{
				ServerURL               = IOUtility.ReplaceSettingKeywordURL( ServerURL );
				ServerURL_SSL           = IOUtility.ReplaceSettingKeywordURL( ServerURL_SSL );
				DownloadURL             = IOUtility.ReplaceSettingKeywordURL( DownloadURL );
				DownloadVersionURL      = IOUtility.ReplaceSettingKeywordURL( DownloadVersionURL );
				PhotonServerURL         = IOUtility.ReplaceSettingKeywordURL( PhotonServerURL );
				AccountFilename         = IOUtility.ReplaceSettingKeyword( AccountFilename );

				// API プロキシ セッティング
				if( !ApiProxySetting.UsePackFile && string.IsNullOrEmpty(ApiProxySetting.FilePath) )
				{
					ApiProxySetting.TextEncoding        =  APIProxy_TextFile.TextEncoding.UTF8;
					ApiProxySetting.UsePackFile         =  false;
					ApiProxySetting.PackGroup           =  string.Empty;
					ApiProxySetting.JsonDataPath        =  DataPath.StreamingAsset;
					ApiProxySetting.FilePath            =  "APIProxy";
					ApiProxySetting.FileExtension       =  "json";
				}
			}

			// SSLチェックモードタイプ
			public enum SSLCheckModeType
			{
				/// <summary>
				/// Unity stores enum fields by value (Disable 0, EnableSSLCheck 1,
				/// EnableSSLRootCheck 2), so reordering members changes what saved settings mean.
				/// </summary>
				Disable,
				EnableSSLCheck,
				EnableSSLRootCheck,
			};
		}

		// [ Payment  ] Payment_Setting
		[System.Serializable]
		public class Payment_Setting
		{
			/// <summary>
			/// SettingObject.GetAndroidPaymentPublicKey Base64-decodes this value and decrypts it
			/// with GlobalParam.AndroidPaymentSecureKey, so it holds encoded, encrypted text; an
			/// empty value yields an empty key.
			/// </summary>
			[Tooltip("Android 課金公開鍵")]
			public string AndroidPaymentPublicKey;
		}

	}
}
