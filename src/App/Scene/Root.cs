/*
 * Acts as the top-level scene. Unity's Start and Update hand control to the base scene's start and
 * per-frame steps. Whenever a sub-scene ends, its result decides whether another sub-scene is
 * entered or the application quits. The generic and Type-based EntrySubScene overloads re-declare
 * the base entry calls as public members.
 */
using System;
using UnityEngine;
using SLua;
using Zenlavan;

namespace App.Scene
{
	public class Root : SceneBase, IRootScene {
		private void Start() {
			ExecuteStartScene();
		}

		private void Update() {
			ExecuteUpdateScene();
		}

		public T EntrySubScene<T>(object entryParam = null, object argument = null) where T : SceneBase {
			return base.EntrySubScene<T>(entryParam, argument);
		}

		[DisableAmbiguousWarning]
		public SceneBase EntrySubScene(Type type, object entryParam = null, object argument = null) {
			return base.EntrySubScene(type, entryParam, argument);
		}

		protected void exitApp() {
			Application.Quit();
		}

		public void ExitScene() {
			Exit(null);
		}

		/// <summary>
		/// The result is read as a SceneController. Each of these ends in exitApp: a null result, a
		/// non-controller result, an unrecognised ControlType, or a controller whose concrete class
		/// does not match its ControlType.
		/// </summary>
		protected override void EndSubSceneNotify(SceneBase endScene, SceneBase.EndStatus endStatus, object resultParam)
		{
			//既に終了扱いに入っている場合は無視.
			if(SceneBase.SceneStatus.End == Status)
			{
				return;
			}
		
			//まずnullな場合はアプリケーションを終了させる
			SceneController controller = resultParam as SceneController;
			if (null == controller) {
				DebugLog.Print("Scene", "Quit the application for Root scene has been completed.");
				exitApp();
				return;
			}
			switch (controller.ControlType) {
			//指定されたタイプのシーンに遷移する
			case SceneController.Type.EntryScene:
				{
					EntrySceneController entryScene = controller as EntrySceneController;
					if (null != entryScene) {
						EntrySubScene(entryScene.ObjectType, entryScene.EntryParam, entryScene.Argument);
					} else {
						DebugLog.PrintError("Scene", "Invalid EntryScene");
						exitApp();
					}
					break;
				}
			//スクリプトの指定画面に遷移する
			case SceneController.Type.EntryScriptScene:
				{
					EntryScriptSceneControllerEx entryScriptScene = controller as EntryScriptSceneControllerEx;
					if (null != entryScriptScene) {
						// The script's module, file name and script name are packed into a
						// ScriptParam that becomes the entry parameter, and the controller's
						// Argument passes through as the argument.
						EntrySubScene<DefaultScriptScene>(new DefaultScriptScene.ScriptParam(entryScriptScene.Module, entryScriptScene.Filename, entryScriptScene.ScriptName), entryScriptScene.Argument);
					} else {
						DebugLog.PrintError("Scene", "Invalid EntryScriptScene");
						exitApp();
					}
					break;
				}
			default:
				exitApp();
				break;
			}
		}
	}
}
