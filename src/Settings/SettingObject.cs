using System.Text;

#if UNITY_EDITOR || UNITY_IOS
#endif	// #if UNITY_EDITOR || UNITY_IOS

using UnityEngine;
using Zenlavan;
using System.Security.Cryptography.X509Certificates;

namespace Settings
{
	/// <summary>
	/// 環境セッティング基本クラス
	/// </summary>
	[System.Serializable]
	public class SettingObject : MonoBehaviour
	{
		// カレント環境
		[Tooltip("カレント(非 null 保証)")]
		public EnvironmentSetting Current;

		private static SettingObject _settingObject		=  null;

        // アプリケーション設定
		[Tooltip("アプリセッティング")]
        public App_Setting                     AppSetting								=  new App_Setting();
        // デバッグ設定
		[Tooltip("デバッグセッティング")]
        public Debug_Setting                   DebugSetting								=  new Debug_Setting();
        // 決済設定
		[Tooltip("課金セッティング")]
        public Payment_Setting                 PaymentSetting							=  new Payment_Setting();
        // ネットワーク設定
		[Tooltip("ネットワークセッティング")]
        public Network_Setting                 NetworkSetting							=  new Network_Setting();
        // システム設定
		[Tooltip("システムセッテイング")]
        public System_Setting                  SystemSetting							=  new System_Setting();
        // スクリプト設定
		[Tooltip("スクリプトセッテイング")]
		public Script_Setting                  ScriptSetting							=  new Script_Setting();
        // キーワード設定
		[Tooltip("キーワードセッテイング")]
        public Keyword_Setting                 KeywordSetting							=  new Keyword_Setting();
        // ビルド設定
        [Tooltip("ビルドセッテイング")]
        public Build_Setting                   BuildSetting    							=  new Build_Setting();
		// 環境設定リスト
		[Tooltip("各環境セッティング")]
		public Environments                    Environments								=  new Environments();

		void Awake()
		{
			CommonUtility.DestroyDuplicatedBehaviour<SettingObject>( this );

			GameObject.DontDestroyOnLoad( gameObject );
			return;
		}


		/// <summary>
		/// Android 課金公開鍵取得
		/// </summary>
		public string GetAndroidPaymentPublicKey()
		{
			if( Current == null )
			{
				return string.Empty;
			}

			string base64EncodedAndroidPaymentPublicKey =  Current.PaymentSetting.AndroidPaymentPublicKey;
			if( string.IsNullOrEmpty(base64EncodedAndroidPaymentPublicKey) )
			{
				return string.Empty;
			}
			byte[] encrypeedBytes  =  System.Convert.FromBase64String(base64EncodedAndroidPaymentPublicKey);
			PackUtility.CryptDataFromKey( false, encrypeedBytes, 0, encrypeedBytes.Length, GlobalParam.AndroidPaymentSecureKey );
			return Encoding.UTF8.GetString( encrypeedBytes );

		}


		/// パックファイルロードをスキップする
		public bool CheckIgnorePackFileLoadPPF(string groupId, string fileId)
		{
            return false;
         }


		// セットアップ
		public void Setup()
		{
			if( Current == null )
			{
				Current =  new EnvironmentSetting();
				DebugLog.Print( "Settings", "Create Empty EnvironmentSetting" );
				Current.Name         =  "[Empty]";
			}
			Current.NetworkSetting.Setup();
		}


		public static SettingObject GetInstance()
		{
			lock( typeof(SettingObject) )
			{
				if( null == _settingObject )
				{
					_settingObject = FindObjectOfType<SettingObject>();
					if(null == _settingObject)
					{
						GameObject obj	=  new GameObject( "Settings" );
						DebugLog.Print( "Settings", "Create Empty Settings" );
						_settingObject = (SettingObject) obj.AddComponent( typeof(SettingObject) );
					}
					_settingObject.Setup();
				}
				return _settingObject;
			}
		}

	
		private void Update()
		{
			if(Debug.isDebugBuild)
			{
				UberLogger.Logger.IsDebugInfoDebugBuild			=  ! this.DebugSetting.EnableNonDebugLogMode;
			}
		}

    }



	/// <summary>
	/// 簡易エイリアス・アクセス用クラス
	/// </summary>
    public static class Alias
    {
		public static string ServerURL																										{  get { return SettingObject.GetInstance().Current.NetworkSetting.ServerURL; } }
		public static string ServerURL_SSL																									{  get { return SettingObject.GetInstance().Current.NetworkSetting.ServerURL_SSL; } }
		public static string DownloadURL																									{  get { return SettingObject.GetInstance().Current.NetworkSetting.DownloadURL; } }
		public static string DownloadVersionURL																								{  get { return SettingObject.GetInstance().Current.NetworkSetting.DownloadVersionURL; } }
		public static bool	 EnableSimulateAssetBundle																						{  get { return SettingObject.GetInstance().Current.DebugSetting.EnableSimulateAssetBundle; } }
		public static string CertificateTrustedThumbprintListURL																			{  get { return SettingObject.GetInstance().Current.NetworkSetting.CertificateTrustedThumbprintListURL; } }
    }


}
