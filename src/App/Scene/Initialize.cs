/*
 * Loads the shared font asset bundle in the background, then routes the player to the tutorial,
 * the adventure scene or home. StartScene runs a serialized coroutine whose last step moves mStep
 * from NONE to INIT. UpdateScene polls mStep each frame: INIT reads the tutorial clear flags, and
 * TUTORIAL shows a skip-confirmation window once and then parks in WAIT_TUTORIAL_SKIP. From there
 * the window's buttons decide the exit, either GoTutorialAdv or the CallAPI coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenlavan;

namespace App.Scene
{
	
	[SLua.DoNotToLua]
	public class Initialize : SceneBase
	{
		/// <summary>
		/// Scene state polled by UpdateScene. It stays NONE until the font bundle step has
		/// finished.
		/// </summary>
		enum STEP
		{
			NONE = 0,
			INIT,
			TUTORIAL,
			WAIT_TUTORIAL_SKIP,
		}

		STEP mStep = STEP.NONE;

		protected override void StartScene()
		{
			int objLayer = ObjectLayer.Default;
			Debug.Log(objLayer);

			// The serializer runs its steps in order, so INIT is only set after the font callback
			// has run. That callback returns null whether or not the bundle was found, so the
			// chain continues even when the bundle is missing.
			CoroutineExtensions.AsStartBG( CoroutineManager.BeginSerializer()
				.Add( ResourceLoader.LoadAssetBundlePPF("UI/Font.assetbundle"), (handle) =>
				{
					var bundle = handle as AssetBundleHandleBase;
					if(bundle == null)
					{
						Debug.LogError( "Font AssetBundle Not found" );
					}else
					{
						SingletonGO<ShareBundleManager>.Instance.mFontABundle = bundle;
					}
					return null;
				})
				.Add( () =>
				{
					mStep = STEP.INIT;
					return null;
				})
			,"Initialize");
		}

		protected override void UpdateScene()
		{
			switch(mStep)
			{
				case STEP.NONE:
				break;

				case STEP.INIT:
				{	//ゼコタッグマッチ、下積み終了状態であれば、チュートリアルをスキップする
					// There are three routes. If ZAKO_CLEAR is not set, the skip prompt is shown.
					// If ZAKO_CLEAR is set but INGAME_CLEAR is not, the Adventure scene opens. If
					// both are set, Home opens.
					if( !SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.ZAKO_CLEAR) )
					{	//チュートリアル進行
						mStep = STEP.TUTORIAL;
					}
					else if( !SingletonGO<TutorialManager>.Instance.ClearCheck(TutorialManager.TUTORIAL_STEP.INGAME_CLEAR) )
					{	//進行中チュートリアル進行
						LocalSystem<NowLoading>.Instance.StartLoading(false, false);
						Adventure.AdventureStartParam param = new Adventure.AdventureStartParam();
						// The Adventure entry is nested inside the GetMasterData entry rather than
						// passed to Exit directly.
						Exit(new EntrySceneController<GetMasterData>( new EntrySceneController<Adventure>(param) ));
					}
					else
					{	//ホーム
						LocalSystem<NowLoading>.Instance.StartLoading(false, false);
						Exit(new EntrySceneController<GetMasterData>( new EntrySceneController<Home>() ));
					}
				}
				break;

				case STEP.TUTORIAL:
				{
					// Hides the loading overlay before the skip window is shown.
					LocalSystem<NowLoading>.Instance.EndLoading();
					var text = Singleton<LocalizeManager>.GetInstance(true).TextMapper;
					
					//チュートリアルスキップ確認
					SingletonGO<CommonWindow>.Instance.SetUp(
						text.GetText("5200.SKIP_TITLE")
						, text.GetText("5200.SKIP_MAIN")
						, text.GetText("5200.SKIP_BTN_NO")
						, text.GetText("5200.SKIP_BTN_YES")
						, () =>
						{
							SoundPlayer.CANCEL();

							// The tutorial starts only once the window has closed, not when the
							// button is pressed.
							SingletonGO<CommonWindow>.Instance.SetCloseCallBack(() =>
							{	//チュートリアル開始
								GoTutorialAdv();
							});
						}, () =>
						{	//チュートリアルスキップ
							SoundPlayer.OK();

							SingletonGO<CoroutineManager>.GetInstance(true).StartCO("CallAPI", CallAPI() );
							// The close callback is cleared so that closing the window does not
							// also start the tutorial adventure.
							SingletonGO<CommonWindow>.Instance.SetCloseCallBack(null);
						}
						, true
						, false
						, true
						, true
					);


					// Leaves TUTORIAL at once so the window is set up only once.
					// WAIT_TUTORIAL_SKIP does nothing; the button callbacks take over.
					mStep = STEP.WAIT_TUTORIAL_SKIP;
				}
				break;

				case STEP.WAIT_TUTORIAL_SKIP:
				break;
			}
		}

		//チュートリアルアドベンチャー移行
		void GoTutorialAdv()
		{
			LocalSystem<NowLoading>.Instance.StartLoading(false, false);
			Adventure.AdventureStartParam param = new Adventure.AdventureStartParam();
			Exit(new EntrySceneController<GetMasterData>( new EntrySceneController<Adventure>(param) ));
		}

		//チュートリアルAPI呼び出して、ホーム画面移行
		IEnumerator CallAPI()
		{
			//前提クエスト終了を呼び出し
			SingletonGO<TutorialManager>.Instance.SetInGameSkip();

			// Polls once per frame until TutorialManager reports that its API call has ended.
			while( SingletonGO<TutorialManager>.Instance.IsCallApi )
			{
				yield return null;
			}

			LocalSystem<NowLoading>.Instance.StartLoading(false, false);
			Exit(new EntrySceneController<GetMasterData>( new EntrySceneController<Home>() ));
		}
	}
}
