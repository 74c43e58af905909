// Unity's part in loading the game's scenes: the stand-in loads a scene as a blank placeholder, and this
// puts on it the objects with scripts that the code finds there by name or type.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	public static class Scenes
	{
		public static void Fill(Scene scene, GameObject root)
		{
			Assembly game = Assembly.Load("Assembly-CSharp");
			switch (scene.name)
			{
			case "Boot":	// AppInterface.Reboot loads the first scene again
				BootScene.Make(BootScene.Port);
				break;
			case "Home":
				Add(root, "QuestGO", game.GetType("App.Scene.QuestGO"));
				Add(root, "HomeChrCamera", typeof(Camera));
				Add(root, "UIBGCamera", typeof(Camera));
				break;
			case "action":
				root.transform.Find("System(シングルン配置必須)/GameCamera").gameObject.tag = "MainCamera";
				// Added by the code when it finds none, as the scene and the models hold none: CharacterSystem's
				// pre and post steps, and a character's CPU (which then takes the default sequence list)
				foreach (string added in new string[] { "CharacterPre", "CharacterPost", "CPUCore" })
					PlayerLoop.NotInAssets.Add(game.GetType(added));
				// The pad takes this frame's taps before the battle UI clears them and sets the held buttons
				Add(root, "pad", game.GetType("PadCore"));
				Add(root, "System(シングルン配置必須)", game.GetType("ActionSystem"));
				break;
			case "Adventure":
				root.transform.Find("AdvUIRootMain");
				Add(root, "AdventureSystem", game.GetType("App.AdventureCommonSetting"));
				Add(root, "AdventureSystem", game.GetType("App.AdventureSystem"));
				break;
			}
		}

		static void Add(GameObject root, string path, Type script)
		{
			GameObject go = root.transform.Find(path).gameObject;
			if (script != null)
				go.GetComponent(script);	// grown on the blank scene as the scene's own component, with its serialized fields
		}
	}
}
