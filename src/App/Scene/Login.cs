/*
 * Logs the player in to the web API and creates a new account first when needed. StartScene
 * creates an account if the entry parameter is "TakeOver" or if any stored credential is empty;
 * otherwise it logs in directly. CreateAccount either saves the new account and logs in, or first
 * goes through FixCreateAccount when the result is "need_fix". Account data is binary-serialized
 * and written through SaveDataHelper under a name taken from settings. LoadAccount reads it back
 * into APIEnvironment. The scene passes itself as the notification handler for each request, and
 * ResponseNotifyHandler maps each result_info to a coroutine result, plus an error dialog for any
 * failure. Every path ends in Exit with one of the three RESULT strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Zenlavan;
using Zenlavan.WebAPI;
using Settings;

namespace App.Scene
{
    public class Login : SceneBase, IAPIResponseNotification
    {
		//Exit時にIDで返される引数
        public static readonly string RESULT_SUCCESS = "SUCCESS";
		/// <summary>
		/// Used when the new account could not be stored locally.
		/// </summary>
		public static readonly string RESULT_ERROR_SAVE = "Error_Save";
		/// <summary>
		/// Used for any server-side failure, and after any error, lock, maintenance or
		/// end-of-service dialog.
		/// </summary>
		public static readonly string RESULT_ERROR_API = "Error_API";
		
		/// <summary>
		/// _loadAccount and _saveAccountData both pass this same key to SaveDataHelper.
		/// </summary>
		private const UInt32 ACCOUNT_DATA_CRYPT_KEY = 0xA212E38F;
        /// <summary>
        /// Written into the save file by DataSave alongside the data.
        /// </summary>
        private static readonly string ACCOUNT_DATA_VERSION = "0.1";	//バージョンチェック用


		public static string GetAccountDataVersion()
		{
			return ACCOUNT_DATA_VERSION;
		}

        public static UInt32 GetAccountCryptKey()
        {
            return ACCOUNT_DATA_CRYPT_KEY;
        }

        public static EnhancedEnumerator LoadAccount()
        {
            return _loadAccount().AsEnhanced();
        }

        /// <summary>
        /// Drains DataLoad, yielding null on each step, then ends with EndEnumerator(false) if
        /// there is no data or deserialization fails. It ends with EndEnumerator(true) only after
        /// the account has been stored in APIEnvironment.
        /// </summary>
        private static IEnumerator _loadAccount()
        {
            MemoryStream memstm;
            
            var filename = GetAccountDataFileName();

            // Passes 4 * 1024 * 1024 = 4,194,304 as the size argument.
            var ee = SaveDataHelper.DataLoad(filename, ACCOUNT_DATA_CRYPT_KEY, 4 * 1024 * 1024);
            while (ee.MoveNext()) yield return null;
            // The loader's final yielded value carries the loaded container.
            var container = ee.Current as SaveDataHelper.DataContainer;
            if (container == null || container.data == null)
            {
                yield return new EndEnumerator(false);
                yield break;
            }

            using (memstm = new MemoryStream(container.data))
            {
                var ad = CommonUtility.BinaryFormatterDeserialize(memstm) as AccountData;
                if (ad == null)
                {
                    DebugLog.PrintErrorZenlavan("Deserialize error : AccountData");
                    yield return new EndEnumerator(false);
                    yield break;
                }

                APIEnvironment.SetAccountData(ad);
            }

            yield return new EndEnumerator(true);
        }

        /// <summary>
        /// Throws if no filename is configured. When MD5 is enabled, the name is hashed from its
        /// UTF-16 bytes (Encoding.Unicode), not UTF-8, so switching the encoding would change the
        /// file name.
        /// </summary>
        public static string GetAccountDataFileName()
        {
            var env = SettingObject.GetInstance().Current;
            var basename = env.NetworkSetting.AccountFilename;
            if (string.IsNullOrEmpty(basename)) throw new Exception("Account filename is empty");

            if (env.NetworkSetting.EnableMD5AccountFilename)
            {
                var bytes = Encoding.Unicode.GetBytes(basename);
                basename = CommonUtility.MakeMD5String(bytes, 0);
            }

            return "<doc>/" + basename;
        }

        protected override void StartScene()
        {
			//xperia対策　引き継ぎゲーム入れてる　ダミーでアカウント新規作る
			var ad = APIEnvironment.AccountData;
			// Null when EntryParam is not a string.
			string takeover = EntryParam as string;

			// A take-over always forces a new account, even when the stored credentials are
			// complete.
			if ( !string.IsNullOrEmpty(takeover) 
				&& takeover.Equals("TakeOver")
				)
			{
				createAccountRequest();
				return;
			}

			//init api_envの情報が一つでもなかったら、新規アカウント作成をする
			if( string.IsNullOrEmpty(ad.app_id)
				|| string.IsNullOrEmpty(ad.gameuser_id)
				|| string.IsNullOrEmpty(ad.password)
				)
			{	//新規アカウント作成
				createAccountRequest();
				return;
			}

			//ログイン
            loginRequest().AsEnhanced().AsStart("Login");
        }


		//新規アカウント作成
		void createAccountRequest()
		{
			var parameters = new APIParam[] {
				new APIParam("kpi_platform",APIEnvironment.KPIPlatform),
				new APIParam("backup_id",Scene.Title.AdvertisementID),
			};

			var req = new APIRequest("CreateAccount", parameters, null, this);

			APICallInterface.Request( req, (axresp) => {

				var resp = axresp;
				AccountData ad;

				// An empty result_info is a plain success, "need_fix" needs a follow-up request,
				// and anything else ends the scene.
				switch(resp.result_info)
				{
					case "":
					{	//アカウント新規作成
						// Copies the six credential fields from the response; nothing is saved
						// yet.
						ad = createTmpAccountData(resp);
						execSaveAccountAndLogin(ad);
						break;
					}

					case "need_fix":
					{
						ad = createTmpAccountData(resp);
						// The app_id and code from the first response are sent back, and this same
						// object is saved if the fix succeeds.
						fixCreateAccountRequest(ad);
						break;
					}

					default:
					{
						exitWithResult(RESULT_ERROR_API);
						break;
					}
				}
				return null;	
			}, ProxyType.None);
		}

		void fixCreateAccountRequest(AccountData ad)
		{
			//FixCreateAccountにリクエスト
			//少し書き方が変わる
			var parameters = new APIParam[] {
				new APIParam("app_id",ad.app_id),
				new APIParam("code",ad.code),
				new APIParam("kpi_platform",APIEnvironment.KPIPlatform),
				new APIParam("backup_id",Scene.Title.AdvertisementID),
			};

			var req = new APIRequest("FixCreateAccount", parameters, null, this);

			APICallInterface.Request( req, (axresp) => {

				var resp = axresp;
				if(string.Empty == resp.result_info)
				{	//成功
					 execSaveAccountAndLogin(ad); //新規アカウント作成成功
				}
				else
				{	//失敗
					exitWithResult(RESULT_ERROR_API);
				}

				return null;
			}, ProxyType.None);
		}

		//アカウント登録して、ログインに飛ばす
		void execSaveAccountAndLogin(AccountData ad)
		{
			// Saves first and then logs in. If the save fails, the dialog is shown and Break ends
			// the chain, so loginRequest never runs.
			CoroutineManager.BeginSerializer()
			.Add( _saveAccountData(ad).AsEnhanced(), (a) =>
			{
				// Anything that is not a true bool, including null, counts as a failed save.
				if( !(a as bool?).GetValueOrDefault(false) )
				{	//アカウント保存失敗
					loginErrorDialog("4.Login_DiskFull", () =>
					{
						exitWithResult(RESULT_ERROR_SAVE);
					});
					return new CoroutineManager.Break();
				}

				// The new account enters APIEnvironment only after it has been written to disk.
				APIEnvironment.SetAccountData(ad);

				return null;
			})
			.Add( loginRequest().AsEnhanced() )
			.AsStart("SaveAccountAndLogin");
		}


		/// <summary>
		/// Ends with EndEnumerator(false) if serialization fails. Otherwise it passes DataSave's
		/// final value through EndEnumerator, and execSaveAccountAndLogin reads that value as a
		/// bool.
		/// </summary>
		private IEnumerator _saveAccountData(AccountData ad)
		{
			using( MemoryStream memstm = new MemoryStream() )
			{
				if( !CommonUtility.BinaryFormatterSerialize( memstm, ad ) ) 
				{
					yield return new EndEnumerator(false);
					yield break;
				}
				
				//暗号化して保存
				var filename = GetAccountDataFileName();

				var ee = SaveDataHelper.DataSave(
					filename,
					ACCOUNT_DATA_VERSION,
					ACCOUNT_DATA_CRYPT_KEY,
					memstm.ToArray() );

				while(ee.MoveNext()) yield return null;
				yield return new EndEnumerator( ee.Current );
			}
		}

		//ログインリクエスト
		private IEnumerator loginRequest()
		{
			var apiRequest = new Zenlavan.WebAPI.Request.Login(false, null, this);
			apiRequest.SetParam("backup_id", Scene.Title.AdvertisementID);

			// Reads the Android secure android_id through the current UnityPlayer activity using
			// Unity's Java bridge.
			var up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			var currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");

			var contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
			var secure = new AndroidJavaClass("android.provider.Settings$Secure");
			string ad_id = secure.CallStatic<string>("getString", contentResolver, "android_id");

			// An empty id is sent as "0".
			if(string.IsNullOrEmpty(ad_id))
				ad_id = "0";

			apiRequest.SetParam("ad_id", ad_id);

			// The response callback performs the Exit. The coroutine itself does not wait for it
			// and finishes straight after issuing the request.
			APICallInterface.Request(apiRequest,(axresp) =>
			{
				var resp = axresp;
				if(string.Empty == resp.result_info)
				{
					exitWithResult(RESULT_SUCCESS);
				}
				else
				{
					exitWithResult(RESULT_ERROR_API);
				}
				return null;
			}, ProxyType.None);

			//この１行いる　Void用　エラーになる
			yield return new EndEnumerator(null);
		}


		AccountData createTmpAccountData(APIResponse response)
		{
			AccountData ad = new AccountData
			{
		        app_id = response.app_id,
		        gameuser_id = response.gameuser_id,
		        password = response.password,
		        secret_code = response.secret_code,
		        secure_token = response.secure_token,
		        code = response.code
    		};

			return ad;
		}
		
		//エラーダイアログ作成
		private void loginErrorDialog(string textId, Action callback, bool update = false)
		{
			// When update is true, the button label switches to the download text. The callback
			// runs before the cancel sound plays.
			var ui = SingletonGO<UIManager>.GetInstance(true);
			
			//ローカライズ
			var text_mapper = Singleton<LocalizeManager>.GetInstance(true).TextMapper;
			
			var Frame = ResourceLoader.LoadSpriteFromResources("UI/Common/Resource", "common", "button1");
			var cencelbtn = text_mapper.GetText("4.Login_Close");
			if(update)
				cencelbtn = text_mapper.GetText("6.Network_Download");

			//ダイアログ作成
			SingletonGO<CommonWindow>.Instance.SetUp(null,text_mapper.GetText(textId),cencelbtn,()
				=> {
					callback();
					SoundPlayer.CANCEL();
				},true,false,true,true);
		}

		//取り合えず、失敗ワーニングが出る時
		void exitWithResult(string result)
		{
			Exit(result);
		}

        public EnhancedEnumerator ResponseNotifyHandler(string apiName, APIContext context)
        {
            // A missing context or response returns null and shows no dialog.
            APIResponse resp = context != null ? context.Response : null;
            EnhancedEnumerator coroutine = null;
            if (resp == null)
            {
                return null;
            }

            switch (resp.result_info)
            {
                // Only "" and "need_fix" yield true; every other case yields false and opens a
                // dialog.
                case "":
                {
                	//セットアップ完了
                    coroutine = _nopEnumerator(true).AsEnhanced();
                    break;
                }
                case "need_fix":
                {
                	//初回通信時にコード値返却
                    coroutine = _nopEnumerator(true).AsEnhanced();
                    break;
                }
                case "lock":
                {
                	//今回はゲームを起動できません警告
                    coroutine = _nopEnumerator(false).AsEnhanced();
					loginErrorDialog("4.Login_Lock", () => {
						exitWithResult(RESULT_ERROR_API);
					});
                    break;
                }
                case "account_lock":
                {
					//今回はゲームを起動できません警告
                    coroutine = _nopEnumerator(false).AsEnhanced();
					loginErrorDialog("4.Login_AccountLock", () => {
						exitWithResult(RESULT_ERROR_API);
					});
                    break;
                }
                case "maintenance":
                {
					//メンテナンスダイアログ
                    coroutine = _nopEnumerator(false).AsEnhanced();

					// Any callback from the maintenance web view ends the scene with the API error
					// result.
					var dlg = CmnDialogUtil.CreateWebview(
						(dlgParam, cbType, cbprm) =>
						{
							exitWithResult(RESULT_ERROR_API);
							return null;
					}, MenuDefine.GetMaintenanceURL()
					, Singleton<LocalizeManager>.GetInstance(true).TextMapper.GetText("4.Login_MaintenanceTitle"));
					dlg.StartDisplay();
                    break;
                }
                case "app_end":
                {
					//アプリ終了ダイアログ
                    coroutine = _nopEnumerator(false).AsEnhanced();

					// Builds "gameuser_id=…&password=…" from the current account, encrypts it with
					// EncryptRJ256, URL-escapes the Base64 output and appends it as the send query
					// parameter.
					string send = "gameuser_id=" + APIEnvironment.AccountData.gameuser_id + "&"
						+ "password=" + APIEnvironment.AccountData.password;

					send = WWW.EscapeURL(EncryptRJ256(send));

					var dlg = CmnDialogUtil.CreateWebview(
						(dlgParam, cbType, cbprm) =>
						{
							exitWithResult(RESULT_ERROR_API);
							return null;
					}, MenuDefine.GetAppEndURL() + "?send=" + send
					, Singleton<LocalizeManager>.GetInstance(true).TextMapper.GetText("4.Login_AppEndTitle"));
					dlg.StartDisplay();
                    break;
                }
                case "invalid_version":
                {
                	//バージョン違い
                    coroutine = _nopEnumerator(false).AsEnhanced();
					loginErrorDialog("6.Network_InvalidVersion", () => {
						var setting = SettingObject.GetInstance();
						// Opens the store page for the configured AppID, then ends the scene.
						PluginInterface.LaunchAppStore(setting.AppSetting.AppID);
						exitWithResult(RESULT_ERROR_API);
					}, true);
                    break;
                }
                default:
                {
                	//エラーダイアログ
                    coroutine = _nopEnumerator(false).AsEnhanced();
					loginErrorDialog("4.Login_Error", () => {
						exitWithResult(RESULT_ERROR_API);
					});
                    break;
                }
            }
            

            return coroutine;
        }

        /// <summary>
        /// Yields a single EndEnumerator carrying ret, so the handler can return its result as a
        /// coroutine.
        /// </summary>
        private IEnumerator _nopEnumerator(bool ret)
        {
            yield return new EndEnumerator(ret);
        }

		//暗号化
		public string EncryptRJ256(string prm_text_to_encrypt){

			string SecretKey = "YOUR_32_CHAR_SECRET_KEY_HERE_XXX";
			string SecretIV = "YOUR_16_CHAR_IV_";
			string Source = prm_text_to_encrypt;

			RijndaelManaged RijndaelCipher = new RijndaelManaged();
			RijndaelCipher.Padding = PaddingMode.PKCS7;
			RijndaelCipher.Mode = CipherMode.CBC;
			RijndaelCipher.KeySize = 256;

			// The block size in bits is the IV's UTF-8 byte count times 8, so a 16-byte IV gives a
			// 128-bit block.
			int Bsize = Encoding.UTF8.GetBytes(SecretIV).Length * 8;
			RijndaelCipher.BlockSize = Bsize;
	
			byte[] Encrypted;
			
			byte[] KeyByte = new byte[0];
			byte[] IVByte = new byte[0];
			
			KeyByte = Encoding.UTF8.GetBytes(SecretKey);
			IVByte = Encoding.UTF8.GetBytes(SecretIV);

			ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor(KeyByte, IVByte);
			
			MemoryStream MemStream = new MemoryStream();
			CryptoStream CryptStream = new CryptoStream(MemStream, Encryptor, CryptoStreamMode.Write);
			
			byte[] SourceByte = Encoding.UTF8.GetBytes(Source);
			
			CryptStream.Write(SourceByte, 0, SourceByte.Length);
			// Writes the final padded block. Without this call, MemStream would lack the last
			// block.
			CryptStream.FlushFinalBlock();
			
			Encrypted = MemStream.ToArray();

			return Convert.ToBase64String(Encrypted);
		}
    }
}
