using System.Collections.Generic;
using App;
using App.Scene;
using UnityEngine;
using Xunit;
using Zenlavan;

namespace Game.Tests
{
	// The scene and UI framework: the Root scene chain and a dialog's callback, run by the engine
	// stand-in's player loop.
	public class SceneTests
	{
		// Waits for an active object at path, then presses it, as a player does.
		static void Press(string path)
		{
			World.Until(() => World.Command("wait " + path + " 0") == "ok");
			Assert.Equal("ok", World.Command("press " + path));
		}

		// A sub-scene's Exit(EntrySceneController<X>) makes Root enter X (NextBattle without its param goes Home).
		[Fact]
		public void ExitWithControllerEntersNextScene()
		{
			World.NewRun();
			SceneManager.Instance.EntryBootScene<Root, NextBattle>();
			PlayerLoop.RunFrames(1);
			Assert.NotNull(SceneManager.Instance.RootScene.GetSubScene<Home>());
			Assert.Null(SceneManager.Instance.RootScene.GetSubScene<NextBattle>());
			Assert.False(PlayerLoop.QuitRequested);
		}

		// The title's push question (CheckPushNotification): its CommonWindow's left button reaches the No action,
		// which saves push off, and the scene's Exit() gives the title back, which goes on to the name.
		[Fact]
		public void PushChoiceNoSavesPushOff()
		{
			World.Start();
			Press("UI_Canvas_Title/Start");
			Press("UI_Canvas_Contract_PopUP(Clone)/UI_Parts_Btn_OK_Child");
			Press("UI_Canvas_Window_PopUP(Clone)/UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_NO_Child");
			World.Until(() => World.Command("wait UI_Canvas_Name_PopUP(Clone)/InputField 0") == "ok");
			Assert.False(SingletonGO<ConfigManager>.Instance.Cache.push_enable);
			Assert.False(SingletonGO<SaveDataManager>.Instance.GetData<ConfigSave>().push_enable);
		}

		// LocalDialogCtrl, on the window prefab that Boot keeps: a button press reaches the caller with Action and the
		// button; its filter drops Closed. The two-button window counts its buttons: the first (OK) is the right one.
		[Fact]
		public void DialogButtonReachesCallbackAndFilterDropsClosed()
		{
			World.Start();
			List<string> calls = new List<string>();
			foreach (string button in new[] { "Btn_Set/Btn_One", "Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child" })
			{
				LocalDialogCtrl dialog = LocalDialogCtrl.GetInstance(SingletonGO<ShareBundleManager>.Instance.GetDataPrefab("UI_Canvas_Window_PopUP"));
				if (button == "Btn_Set/Btn_One")
					dialog.OpenOneButton("", "message", "OK");
				else
					dialog.OpenTwoButton("", "message", "No", "Yes");
				dialog.SetCallback((d, type, cbParams) => { calls.Add(type + (cbParams != null ? " " + cbParams[0] : "")); return null; });
				PlayerLoop.RunFrames(2);
				Press(button);
				PlayerLoop.RunFrames(10);
				Assert.False(dialog);
			}
			Assert.Equal(new[] { "Action Middle", "Action Right" }, calls);
		}

		// The sale's confirmation sets no filter of its own: DialogBase's default lets its Yes reach the owner, who sells,
		// and neither its No (Canceled) nor its closing (Closed), so one Yes sells once.
		[Fact]
		public void ConfirmationReachesOwnerOnlyWithYes()
		{
			World.Start();
			AssetBundleHandleBase bundle = World.Run(ResourceLoader.LoadAssetBundlePPF("ui/menu/doujou.assetbundle")) as AssetBundleHandleBase;
			List<string> calls = new List<string>();
			List<App.WebAPI.CardData> cards = new List<App.WebAPI.CardData>();
			foreach (string button in new[] { "UI_Parts_Btn_NO_Child", "UI_Parts_Btn_OK_Child" })
			{
				SellConfirmDialogCtrl dialog = SellConfirmDialogCtrl.GetInstance(bundle, null);
				dialog.SetData(ref cards);
				dialog.SetCallback((d, type, cbParams) => { calls.Add(type.ToString()); return null; });
				dialog.StartDisplay();
				Press("UI_Layout_Confirmation/Content/Btn_Set/Btn_Two/" + button);
				PlayerLoop.RunFrames(10);
				Assert.False(dialog);
			}
			Assert.Equal(new[] { "Action" }, calls);
		}
	}
}
