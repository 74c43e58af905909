/*
 * Starts SmartBeat error reporting when the component wakes, picking the production or development
 * key from isProduct, and passes application pause changes to the SDK. A separate static Init
 * turns on SDK logging and records the app and data versions as breadcrumbs. Init uses no instance
 * state.
 */
using SmartBeat;

namespace SmartBeat
{
    /// <summary>
    ///    SmartBeat.IO公式ガイド
    ///<see cref="https://assist.smartbeat.io/docs/gettingStarted#head621"/>
    /// <summary>
    public class SmartBeatBehaviour : UnityEngine.MonoBehaviour
    {
        /// ***********************************************
        /// アプリケーションID API Key (アプリケーションを識別するキー)
        /// ***********************************************
        private const string APP_KEY_DEV = "YOUR_DEV_API_KEY"; //開発用Ak
        private const string APP_KEY_PRO = "YOUR_PRODUCTION_API_KEY"; //本番用Ak

        public bool isProduct = false;  //本番かどうか

        /// <summary>
        /// isProduct must be set in the Inspector or before activation, because the key is chosen
        /// only once here.
        /// </summary>
        void Awake()
        {
            // AppKeyを指定してSmartBeatを初期化します
            SmartBeat.init(((isProduct) ? APP_KEY_PRO : APP_KEY_DEV), enabled());
        }

        /// <summary>
        /// Static, so it can be called without an instance of this component.
        /// </summary>
        public static void Init()
        { 
            //ログ有効化
            SmartBeat.enableLog();

            // パンくずのデータを入力する
            SmartBeat.leaveBreadcrumb(" AppVer : " + Zenlavan.PluginInterface.GetAppVersion()); //アプリバージョン
            SmartBeat.leaveBreadcrumb(" Ver : " + Zenlavan.WebAPI.APIEnvironment.AppVersion);  //データバージョン
        }

        /// ***********************************************
        /// 条件付きエラー送出　Trueの場合にエラーレポートを送出する。 Falseの場合はエラーレポートを送出しない。
        /// ***********************************************
        bool enabled()
        {
            // Fixed at true, so reports are always enabled at init.
            bool action = true;
            return action;
        }

        /// <summary>
        /// 一時停止したときの動作を設定します
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        { 
            //バックグラウンドイベントの送信
            // OnApplicationPauseの冒頭で設定
            SmartBeat.onPause(pauseStatus);
        }
    }
}
