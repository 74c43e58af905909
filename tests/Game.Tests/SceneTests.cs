using System.Collections.Generic;
using System.IO;
using App;
using App.Scene;
using UnityEngine;
using Xunit;
using Zenlavan;

namespace Game.Tests
{
	// Issue 7, the scene and UI framework: the Root scene chain and a dialog's callback, run by the engine
	// stand-in's player loop.
	public class SceneTests
	{
		public SceneTests()
		{
			RuntimeTests.NewRun();
		}

		// UIRootMain registered as Boot registers it, and the window prefab as Boot keeps it.
		static void BootUI()
		{
			GameObject canvas = new GameObject("Canvas");
			canvas.AddComponent<Canvas>();
			canvas.transform.SetParent(new GameObject("UIRootMain").transform, false);
			SingletonGO<UIManager>.Instance.AddRootObject(canvas.transform.parent.gameObject, canvas.transform);
			SingletonGO<ShareBundleManager>.Instance.AddData(RuntimeTests.Run(ResourceLoader.LoadPrefabFromResources("UI/Common/", "UI_Canvas_Window_PopUP")) as GameObject);
		}

		static void Press(string path)
		{
			StringWriter output = new StringWriter();
			PlayerLoop.Command("press " + path, output);
			Assert.Equal("ok", output.ToString().Trim());
		}

		// A sub-scene's Exit(EntrySceneController<X>) makes Root enter X (NextBattle without its param goes Home).
		[Fact]
		public void ExitWithControllerEntersNextScene()
		{
			SceneManager.Instance.EntryBootScene<Root, NextBattle>();
			PlayerLoop.RunFrames(1);
			Assert.NotNull(SceneManager.Instance.RootScene.GetSubScene<Home>());
			Assert.Null(SceneManager.Instance.RootScene.GetSubScene<NextBattle>());
			Assert.False(PlayerLoop.QuitRequested);
		}

		// CheckPushNotification under Root: its CommonWindow's left button reaches the No action, which
		// saves push off; the scene's Exit() with no controller then quits the app.
		[Fact]
		public void PushChoiceSavesAndNullExitQuits()
		{
			BootUI();
			SceneManager.Instance.EntryBootScene<Root, CheckPushNotification>();
			PlayerLoop.RunFrames(5);
			Press("Btn_Two/UI_Parts_Btn_NO_Child");
			PlayerLoop.RunFrames(30);
			Assert.True(PlayerLoop.QuitRequested);
			Assert.False(SingletonGO<ConfigManager>.Instance.Cache.push_enable);
			Assert.False(SingletonGO<SaveDataManager>.Instance.GetData<ConfigSave>().push_enable);
		}

		// LocalDialogCtrl: a button press reaches the caller with Action and the button; its filter drops Closed.
		[Fact]
		public void DialogButtonReachesCallbackAndFilterDropsClosed()
		{
			BootUI();
			LocalDialogCtrl dialog = LocalDialogCtrl.GetInstance(SingletonGO<ShareBundleManager>.Instance.GetDataPrefab("UI_Canvas_Window_PopUP"));
			dialog.OpenOneButton("", "message", "OK");
			List<string> calls = new List<string>();
			dialog.SetCallback((d, type, cbParams) => { calls.Add(type + (cbParams != null ? " " + cbParams[0] : "")); return null; });
			PlayerLoop.RunFrames(2);
			Press("Btn_Set/Btn_One");
			PlayerLoop.RunFrames(10);
			Assert.False(dialog);
			Assert.Equal(new[] { "Action Middle" }, calls);
		}
	}
}
