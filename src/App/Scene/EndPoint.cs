/*
 * Fetches the server endpoints at startup and writes any returned URLs into the current network
 * settings. It then installs the default network error handler and moves on to the Title scene.
 * The API call runs on a background serializer, and everything after it happens in the completion
 * callback.
 */
namespace App.Scene
{
	[SLua.DoNotToLua]
	public class EndPoint : Zenlavan.SceneBase
	{
		protected override void StartScene()
		{
			this.CallAPI();
		}

		protected override void UpdateScene()
		{
		}
		
		// APIを叩く
		void CallAPI()
		{
			Zenlavan.CoroutineExtensions.AsStartBG( Zenlavan.CoroutineManager.BeginSerializer()
				.Add( Zenlavan.CoroutineManager.Coroutine( () 
				=>			
				{
					var apiEndPoint = new WebAPI.API_GetApiEndpoint( this.ApiEndpointCBComplete );
					return apiEndPoint.CallCoroutine();
				})), "EndPoint");
		}

		// APIの完了コールバック
		void ApiEndpointCBComplete( string result_info, int result_code, WebAPI.GetApiEndpointData result )
		{
			// Ends the loading display and passes the response on; result_info and result_code are
			// not examined.
			LocalSystem<NowLoading>.Instance.EndLoading();

			CompleteProc( result );
		}

		// 終了時の処理
		void CompleteProc( WebAPI.GetApiEndpointData data )
		{
			LocalSystem<NowLoading>.Instance.EndLoading();

			var network_setting = Settings.SettingObject.GetInstance().Current.NetworkSetting;

			// Each setting is overwritten only when the response field is non-empty, so missing
			// fields keep the values already in NetworkSetting.
			if( ! string.IsNullOrEmpty(data.api_endpoint) )
			{
				network_setting.ServerURL = data.api_endpoint;
			}
			if( ! string.IsNullOrEmpty(data.api_endpoint2) )
			{
				network_setting.ServerURL_SSL = data.api_endpoint2;
			}
			if( ! string.IsNullOrEmpty(data.photon_endpoint) )
			{
				network_setting.PhotonServerURL = data.photon_endpoint;
			}
			if( !string.IsNullOrEmpty(data.resource_path ) )
			{
				network_setting.DownloadURL = data.resource_path;
			}
			if( !string.IsNullOrEmpty(data.resource_version_path ) )
			{
				network_setting.DownloadVersionURL = data.resource_version_path;
			}
			if( !string.IsNullOrEmpty( data.wordpress_endpoint ) )
			{
				network_setting.WordPressURL = data.wordpress_endpoint;
			}

			Zenlavan.DebugLog.PrintNC("EndPoint {0},\n{1},\n{2},\n{3},\n{4}", 
				network_setting.ServerURL, network_setting.ServerURL_SSL, network_setting.PhotonServerURL,
				network_setting.DownloadURL, network_setting.DownloadVersionURL );

			// SetupWebAPI is called only after all the settings above have been written.
			AppInterface.SetupWebAPI();

			// APIエラー表示のセットアップ
			var smgr = Zenlavan.Singleton<Zenlavan.SceneManager>.Instance;
			// The handler is added to the root scene's GameObject rather than this scene's, then
			// registered as the default response notification for web API calls.
			var defaultNwErrHandler =smgr.RootScene.gameObject.AddComponent<DefaultNetworkErrorHandler>();
			Zenlavan.WebAPI.APICallInterface.SetDefaultResponseNotification(defaultNwErrHandler);

			Zenlavan.DebugLog.PrintNC("EndPoint end");

			Exit(new Zenlavan.EntrySceneController<Title>(null,null));


		}
	}
}
