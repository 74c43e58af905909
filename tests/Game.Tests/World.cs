using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using App;
using Settings;
using UnityEngine;
using Xunit;
using Zenlavan;

namespace Game.Tests
{
	// The program in the test process, run by the engine stand-in's player loop frame by frame.
	public static class World
	{
		// One server port for the process.
		public static readonly int Port = 17000 + new System.Random().Next(900);

		// A fresh player loop on a new run folder, with the sandbox folders that the host makes (FileManager
		// keeps the paths of the first run folder of the process).
		public static void NewRun()
		{
			PlayerLoop.Reset();
			PlayerLoop.Init(HostRun.NewRunFolder());
			foreach (string dir in new string[] { FileManager.DocumentPath, FileManager.TemporaryPath, FileManager.LibraryPath })
			{
				if (Directory.Exists(dir))
					Directory.Delete(dir, true);
				Directory.CreateDirectory(dir);
			}
		}

		// The start as the host makes it, on a fresh run: the server stand-in, the boot scene's objects (Settings
		// pointing at the server, UIRootMain, App.Bootstrap), run until Boot has led to the title.
		public static void Start()
		{
			NewRun();
			PlayerLoop.SceneLoaded = Host.Scenes.Fill;
			PlayerLoop.PrefabLoaded = Host.Prefabs.Fill;
			GameServer.Stop();
			GameServer.Start(Port);
			Host.BootScene.Make(Port);
			// App.AppInitialize runs once a process: a later start sets up the web API and AppFrame again
			if (AppInterface.IsInitialized)
			{
				AppInterface.SetupWebAPI();
				SingletonGO<AppFrame>.GetInstance();
			}
			Until(() => Singleton<Zenlavan.SceneManager>.Instance != null && Singleton<Zenlavan.SceneManager>.Instance.CurrentScene is App.Scene.Title);
		}

		// Runs frames in real time (the server answers on its own thread) until done(), at most 30 seconds.
		public static void Until(Func<bool> done)
		{
			bool ok;
			for (Stopwatch clock = Stopwatch.StartNew(); !(ok = done()) && clock.Elapsed.TotalSeconds < 30; Thread.Sleep(1))
				PlayerLoop.Frame();
			Assert.True(ok, "not done in time");
		}

		// What a typed command of the player loop prints, trimmed.
		public static string Command(string line)
		{
			StringWriter output = new StringWriter();
			PlayerLoop.Command(line, output);
			return output.ToString().Trim();
		}

		// Starts the routine on the CoroutineManager, as the program does, and runs frames until it ends; gives its result.
		public static object Run(IEnumerator routine)
		{
			EnhancedEnumerator e = routine.AsEnhanced();
			CoroutineManager.ExecuteCoroutine run = e.AsStart();
			Until(() => run.IsDone);
			return e.Current;
		}

		// A server on the next port that answers every call with body(), the settings pointing at it; Close stops it.
		public static HttpListener Answer(Func<string> body)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + (Port + 1) + "/");
			listener.Start();
			Task.Run(async () =>
			{
				while (true)
				{
					HttpListenerContext c = await listener.GetContextAsync();
					byte[] b = Encoding.UTF8.GetBytes(body());
					c.Response.OutputStream.Write(b, 0, b.Length);
					c.Response.Close();
				}
			});
			SettingObject.GetInstance().Current.NetworkSetting.ServerURL = "http://127.0.0.1:" + (Port + 1);
			SettingObject.GetInstance().Current.NetworkSetting.ServerURL_SSL = "http://127.0.0.1:" + (Port + 1);
			return listener;
		}
	}
}
