using UnityEngine;
using Zenlavan;

namespace Zenlavan
{
	/// <summary>
	/// プロジェクトグローバルパラメータ
	/// </summary>
	public static class GlobalParam
	{
		// PhotonID データ ページ番号定義
		public const int GameId = 1000;

		// iOSバージョン 2.13.x 未満の ローカルのみでDL展開する為の設定
		public const bool IsPersistentTemporary = false;

		// マスタデータ暗号化キー(マスタ生成ツールで生成された値を入力)
		public const uint MasterDataCryptKey = 1809495169;

		// Android 課金 共通キー 暗号キー
		public static readonly string AndroidPaymentSecureKey		=  "YOUR_PAYMENT_SECURE_KEY";

		// Android 証明書ピン止め 共通キー 暗号キー
		public static readonly string AndroidSSLSecureKey			=  "YOUR_SSL_SECURE_KEY";

		// iOS TempDownload ルートフォルダ名(空文字設定でルートフォルダを使用)
		public static readonly string iOSCacheSubDirectory			=  "App";

		// Android 公式ストリーミングアセットのサポート
		private static bool	supportedAndroidStreamingAsset		    =  true;
		/// <summary>
		/// Read-only; the private field behind it is never changed in this class, so this always
		/// returns true.
		/// </summary>
		public static bool SupportedAndroidStreamingAsset             {  get { return supportedAndroidStreamingAsset; } }

	}
}
