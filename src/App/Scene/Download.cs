/*
 * Runs the download scene. On start it chains several steps into one serialized coroutine: a
 * loading dialog, pack downloads for the Localize, Sound and Resource groups, loader setup and
 * shared asset bundle loads. The last step sets isCompleted. UpdateScene waits for that flag, then
 * reads the DownloadPackFileManager status. Depending on the status it keeps waiting, shows a
 * retry dialog that reruns the whole sequence, or marks NowLoading as done and exits to the
 * Initialize scene. The class also receives progress callbacks from PackFileManager and
 * SoundLoader and forwards them to the NowLoading screen.
 */
using UnityEngine;

namespace App.Scene
{
	[SLua.DoNotToLua]
	public class Download : Zenlavan.SceneBase, Zenlavan.PackFileManager.IPackFileProgress
	{
		// ダウンロードするリストのファイル名
		// dl_version.txtと同じフォルダに置いておく
		const string FILE_LIST_NAME = "ODIJWLQXQNZHBK3J33VCS5BSV9";
		const string DL_VERSION_FILE_NAME = "dl_version.txt";

		// プログレス
		static readonly string PROGRESS_ROOT_NAME = "ProgressRoot";
		static readonly string PREFAB_PATH = "UI/Common/Prefabs";
		static readonly string PREFAB_BAR_NAME = "ProgressBar";
		static readonly string PREFAB_TEXT_NAME = "ProgressText";
		Zenlavan.UIPartsRoot progressRoot;
		Zenlavan.SliderBase uiSlider;
		UnityEngine.UI.Text uiText;
		float progress;
		/// <summary>
		/// Set only by the final step of the serialized sequence and reset by each startDownload;
		/// UpdateScene does nothing until it is true.
		/// </summary>
		bool isCompleted = false;
		/// <summary>
		/// True while the retry dialog is open so UpdateScene does not open a second one; the
		/// dialog's button clears it before the download is restarted.
		/// </summary>
		bool isRetryWindow = false;

		protected override void StartScene()
		{
			startDownload();
		}

		void startDownload()
		{
			string localizeDownloadURL = Settings.Alias.DownloadURL;
			// Every group reads the same version file, built as DownloadVersionURL plus
			// "/dl_version.txt"; the angle-bracket tokens in the pack URLs below are left as
			// literal text in the strings passed here.
			string localizeDownloadVersionURL = Settings.Alias.DownloadVersionURL + "/" + DL_VERSION_FILE_NAME;

			var pm = Zenlavan.Singleton<Zenlavan.PackFileManager>.GetInstance();

			// Localize is kept in its own group because LocalizeLoader.SetupDownload runs between
			// it and the Sound and Resource downloads in the sequence below.
			Zenlavan.EnhancedEnumerator[] asyncLocalizes = new Zenlavan.EnhancedEnumerator[]
			{
				pm.LoadSetupFromOuter( "Localize", localizeDownloadURL + "/<DL_LOCALIZE_NAME>" + "/Localize", localizeDownloadVersionURL,
					FILE_LIST_NAME, this ),
			};

			Zenlavan.EnhancedEnumerator[] asyncUpdates = new Zenlavan.EnhancedEnumerator[]
			{
				pm.LoadSetupFromOuter( "Sound", localizeDownloadURL + "/<DL_SOUND_NAME>" + "/Sound", localizeDownloadVersionURL,
					FILE_LIST_NAME, this ),
				pm.LoadSetupFromOuter( "Resource", localizeDownloadURL + "/<DL_RESOURCE_NAME>" + "/<platform>", localizeDownloadVersionURL,
					FILE_LIST_NAME, this ),
			};

			// Cleared before the sequence starts so that, on a retry, UpdateScene cannot act on
			// the previous run's completion.
			isCompleted = false;

			// Steps run in order: loading dialog, Localize download, localize setup, Sound and
			// Resource downloads, sound setup with this scene's Snd progress callbacks, texture
			// bundle, four shared asset bundles, sprite bundle, and finally the isCompleted flag.
			// After each download group, the callback returns a nested CoroutineManager.Break when
			// the download manager's status is anything but COMPLETED, and null otherwise.
			Zenlavan.CoroutineExtensions.AsStart( Zenlavan.CoroutineManager.BeginSerializer()
				.Add( Zenlavan.CoroutineManager.BeginSerializer()
					.Add( setupDownloadUI() )
					.Add( Zenlavan.EnhancedEnumeratorExtensions.AsEnhanced( asyncLocalizes, (_) => Zenlavan.SingletonGO< Zenlavan.DownloadPackFileManager >.GetInstance()
						.LoadStatus != Zenlavan.DownloadPackFileManager.LoadStatusType.COMPLETED
						? new Zenlavan.CoroutineManager.Break( new Zenlavan.CoroutineManager.Break( null ) ) : null ) )
					.Add( LocalizeLoader.SetupDownload() )
					.Add( Zenlavan.EnhancedEnumeratorExtensions.AsEnhanced( asyncUpdates, (_) => Zenlavan.SingletonGO< Zenlavan.DownloadPackFileManager >.GetInstance()
						.LoadStatus != Zenlavan.DownloadPackFileManager.LoadStatusType.COMPLETED
						? new Zenlavan.CoroutineManager.Break( new Zenlavan.CoroutineManager.Break( null ) ) : null ) )
					.Add( SoundLoader.SetupDownload(SndProgressUpdate,SndProgressFileUpdate) )
					.Add( Zenlavan.SingletonGO<SpriteManager>.Instance.LoadTextureBundle() )
					.Add( Zenlavan.ResourceLoader.LoadAssetBundlePPF( "system/battlecmn.assetbundle" ), (handle) => 
					{
						// Each bundle callback registers the handle with ShareBundleManager only
						// when it is an AssetBundleHandleBase; otherwise it logs the bundle name
						// as not found. It returns null either way.
						Zenlavan.AssetBundleHandleBase tBundle = handle as Zenlavan.AssetBundleHandleBase;
						if ( tBundle == null )
						{
							AppDbg.Debug.LogError( "battlecmn AssetBundle Not found" );
						}
						else
						{
							Zenlavan.SingletonGO< ShareBundleManager >.Instance.AddData( tBundle );
						}

						return null;
					} )
					.Add( Zenlavan.ResourceLoader.LoadAssetBundlePPF( "effects/cmn.assetbundle" ), (handle) => 
					{
						Zenlavan.AssetBundleHandleBase tBundle = handle as Zenlavan.AssetBundleHandleBase;
						if ( tBundle == null )
						{
							AppDbg.Debug.LogError( "effects/cmn AssetBundle Not found" );
						}
						else
						{
							Zenlavan.SingletonGO< ShareBundleManager >.Instance.AddData( tBundle );
						}

						return null;
					} )
					.Add( Zenlavan.ResourceLoader.LoadAssetBundlePPF( "effects/stage.assetbundle" ), (handle) => 
					{
						Zenlavan.AssetBundleHandleBase tBundle = handle as Zenlavan.AssetBundleHandleBase;
						if ( tBundle == null )
						{
							AppDbg.Debug.LogError( "effects/stage AssetBundle Not found" );
						}
						else
						{
							Zenlavan.SingletonGO< ShareBundleManager >.Instance.AddData( tBundle );
						}

						return null;
					} )
					.Add( Zenlavan.ResourceLoader.LoadAssetBundlePPF( "cpu/cpuparam.assetbundle" ), (handle) => 
					{
						Zenlavan.AssetBundleHandleBase tBundle = handle as Zenlavan.AssetBundleHandleBase;
						if ( tBundle == null )
						{
							AppDbg.Debug.LogError( "cpuparam AssetBundle Not found" );
						}
						else
						{
							Zenlavan.SingletonGO< ShareBundleManager >.Instance.AddData( tBundle );
						}

						return null;
					} )
					.Add( Zenlavan.SingletonGO<SpriteManager>.Instance.LoadAssetBundle() ) )
				.Add( Zenlavan.CoroutineManager.Function( () => isCompleted = true ) ), "SetupAndDownload" );
		}

		protected override void UpdateScene()
		{
			// The status below is checked only after the whole sequence has finished and while no
			// retry dialog is pending.
			if ( !isCompleted ) { return; }
			if ( isRetryWindow ) { return; }

			string message = null;
			bool isRetry = false;
			switch( Zenlavan.SingletonGO< Zenlavan.DownloadPackFileManager >.GetInstance().LoadStatus )
			{
				// NONE and LOADING return so the check repeats on the next update.
				case Zenlavan.DownloadPackFileManager.LoadStatusType.NONE:
				case Zenlavan.DownloadPackFileManager.LoadStatusType.LOADING:
					return;
				// Disk-full and the other error statuses each pick a localized message key and go
				// to the retry dialog instead of leaving the scene.
				case Zenlavan.DownloadPackFileManager.LoadStatusType.ERROR_DISKFULL:
					message = "2.Download_DiskFull";
					isRetry = true;
					break;
				case Zenlavan.DownloadPackFileManager.LoadStatusType.ERROR_ETC:
				case Zenlavan.DownloadPackFileManager.LoadStatusType.ERROR_DOWNLOAD:
					message = "2.Download_Error";
					isRetry = true;
					break;
				case Zenlavan.DownloadPackFileManager.LoadStatusType.COMPLETED:
					break;
			}

			if( isRetry )
			{
				openRetryDialog( message );
				return;
			}

			// Only a COMPLETED status reaches here: NowLoading is marked as downloaded and no
			// longer downloading before the scene exits.
			LocalSystem<NowLoading>.Instance.mIsDownloadOK = true;
			LocalSystem<NowLoading>.Instance.mbDownLoad = false;
			setupAfterDownload();
		}

		void openRetryDialog( string message )
		{
			// Set before the window is shown so UpdateScene stops checking the status while it is
			// open.
			isRetryWindow = true;
			var textMapper = Zenlavan.Singleton<LocalizeManager>.GetInstance().TextMapper;

			Zenlavan.SingletonGO<CommonWindow>.Instance.SetUp(null, textMapper.GetText( message ), 
				textMapper.GetText( "2.Download_Retry" ), ()=>
				{
					// The button clears the flag and reruns startDownload, which builds fresh
					// enumerators and resets isCompleted, then removes the window's close
					// callback.
					isRetryWindow = false;
					this.startDownload();
					Zenlavan.SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);
				}, true, false, true, true);
			Zenlavan.SingletonGO<CommonWindow>.Instance.SortCanvas(200);
		}

		void setupAfterDownload()
		{
			// Leaves this scene for Initialize, passing null for both controller arguments.
			Exit( new Zenlavan.EntrySceneController<Initialize>(null, null) );
		}

		Zenlavan.EnhancedEnumerator setupDownloadUI()
		{
			LocalSystem<NowLoading>.Instance.StartLoading();
			// StartLoading is called before the dialog enumerator is returned, so the loading
			// screen has already started when the sequence begins waiting on the dialog.
			return LocalSystem<NowLoading>.Instance.LoadDialog();
		}

		/// <summary>
		/// Returns null when obj is not a GameObject. Otherwise isAddComp chooses between adding a
		/// new T and fetching an existing one, and the fetch may itself return null.
		/// </summary>
		T prefabLoadCallback<T>( object obj, bool isAddComp ) where T : UnityEngine.Component
		{
			UnityEngine.GameObject addObj = obj as UnityEngine.GameObject;
			T uiRoot = null;
			if( null != addObj )
			{
				uiRoot = isAddComp ? addObj.AddComponent<T>() : addObj.GetComponent<T>();
			}
			return uiRoot;
		}

		public void ProgressStartUpdate( string group, System.Collections.Generic.List<Zenlavan.DownloadPackFileManager.DownloadFileData> filelist ) { }

		public void ProgressUpdate( string group, int current, int total ) {
			// Fraction of the group that is done, capped at 1 before display; for example 3 of 4
			// gives 0.75.
			this.progress = (float)current / total;
			LocalSystem<NowLoading>.Instance.setDownLoadProgress( Mathf.Min( this.progress, 1.0f ) );
		}

		public void ProgressFileUpdate( string group, int current, int total ) {
			// File counts are shown for every group, but Localize stops here, so tips and the
			// mbDownLoad flag follow only the Sound and Resource groups.
			LocalSystem<NowLoading>.Instance.setFileDownLoadProgress( current, total );
			if( group.Equals("Localize") ){ return; }

			LocalSystem<NowLoading>.Instance.startTips();

			// mbDownLoad is true while files remain and false once current equals total, for
			// example 5 of 5; a total of 0 leaves it unchanged.
			if( total >= 1 )
			{
				if( current == total )
				{
					LocalSystem<NowLoading>.Instance.mbDownLoad = false;
				}
				else
				{
					LocalSystem<NowLoading>.Instance.mbDownLoad = true;
				}
			}
		}

		public void SndProgressUpdate( float current, float total ) {
			this.progress = (float)current / total;
			LocalSystem<NowLoading>.Instance.setDownLoadProgress( Mathf.Min( this.progress, 1.0f ) );
		}
		/// <summary>
		/// Unlike ProgressFileUpdate, a total below 1 clears mbDownLoad and skips the file-count
		/// display.
		/// </summary>
		public void SndProgressFileUpdate( int current, int total ) {
			if( total >= 1 )
			{
				if( current == total )
				{
					LocalSystem<NowLoading>.Instance.mbDownLoad = false;
				}
				else
				{
					LocalSystem<NowLoading>.Instance.mbDownLoad = true;
				}
			}
			else
			{
				LocalSystem<NowLoading>.Instance.mbDownLoad = false;
				return;
			}

			LocalSystem<NowLoading>.Instance.setFileDownLoadProgress( current, total );
		}

		public void ProgressUnfileUpdate( string group, Zenlavan.DownloadPackFileManager.UnfileProgressType type, long current, long total ) {
			this.progress = (float)current / total;
			// Each UI element is updated only if it has been set; the slider value is clamped to
			// 0..1.
			if( null != this.uiSlider ) { this.uiSlider.Value = Mathf.Clamp01( this.progress ); }
			if( null != this.uiText ) { this.uiText.text = Zenlavan.Singleton<LocalizeManager>.GetInstance().TextMapper.GetText( "2.Download_Checking" ); }
		}

		/// <summary>
		/// Formats the current and total sizes in the largest unit the total reaches. Both are
		/// divided by 1024 while the total stays above 1024, and the loop count picks the unit
		/// name. For example, 524288 of 3145728 becomes "0.50 / 3.00 MB". A filesize of 0 gives an
		/// empty string.
		/// </summary>
		string _makeProgressSize( int current, int filesize )
		{
			if( filesize == 0 ) return string.Empty;
			string[] sizeName = { "Byte", "KB", "MB", "GB", "TB" };
			float nowSize = current;
			float fileSize = filesize;
			int i;
			for( i = 0; sizeName.Length > i && fileSize > 1024; i++ ) {
				fileSize /= 1024;
				nowSize /= 1024;
			}

			return string.Format( "{0:0.00} / {1:0.00} {2}", nowSize, fileSize, sizeName[ i ] );
		}
	}
}
