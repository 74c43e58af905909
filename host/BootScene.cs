// The boot scene that Unity would load first: the objects that the scripts find there.
using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static class BootScene
	{
		// The server stand-in's port of the last boot scene, made again on a reboot.
		public static int Port { get; private set; }

		// Makes the Settings object (its environment pointing at the server stand-in), UIRootMain with a Canvas,
		// and the object carrying App.Bootstrap. A class that isn't in the build yet is left out.
		public static void Make(int port)
		{
			Port = port;
			Assembly game = Assembly.Load("Assembly-CSharp");
			string url = "http://127.0.0.1:" + port;
			Type settingType = game.GetType("Settings.SettingObject");
			if (settingType != null)
			{
				Component setting = new GameObject("Settings").AddComponent(settingType);
				object env = Activator.CreateInstance(game.GetType("Settings.EnvironmentSetting"));
				Set(env, "Name", "Local");
				object network = env.GetType().GetField("NetworkSetting").GetValue(env);
				Set(network, "ServerURL", url);
				Set(network, "ServerURL_SSL", url);
				Set(network, "DownloadURL", url + "/dl");
				Set(network, "DownloadVersionURL", url + "/dl");
				Set(network, "WordPressURL", url + "/wp");
				Set(network, "AccountFilename", "account");
				// The keywords of the download paths (Download scene).
				System.Collections.IList keywords = ((dynamic)env).KeywordSetting.List;
				foreach (string[] kv in new string[][] { new[] { "DL_LOCALIZE_NAME", "localize" }, new[] { "DL_SOUND_NAME", "sound" }, new[] { "DL_RESOURCE_NAME", "resource" }, new[] { "platform", "Windows" } })
					keywords.Add(Activator.CreateInstance(game.GetType("Settings.KeywordData"), kv[0], kv[1]));
				Set(setting, "Current", env);
			}
			// The UI root: its Canvas child is the root content of the screens (Boot.InitUIRoot).
			GameObject canvas = new GameObject("Canvas");
			canvas.AddComponent<Canvas>();
			canvas.transform.SetParent(new GameObject("UIRootMain").transform, false);
			Type bootstrap = game.GetType("App.Bootstrap");
			if (bootstrap != null)
				new GameObject("Bootstrap").AddComponent(bootstrap);
		}

		static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field).SetValue(target, value);
		}
	}
}
