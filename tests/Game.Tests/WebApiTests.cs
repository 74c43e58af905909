using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using App;
using App.MasterData;
using App.WebAPI;
using Settings;
using UnityEngine;
using Xunit;
using Zenlavan;
using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Request;

namespace Game.Tests
{
	// W1-W3: API calls through APIAccessBase/API_Base and APIConnection to the server stand-in, with
	// AppFrame pumping APICallInterface as in the program.
	public class WebApiTests : IDisposable
	{
		const int Port = 18300;

		public WebApiTests()
		{
			PlayerLoop.Reset();
			PlayerLoop.Init(Directory.CreateTempSubdirectory("webapi-").FullName);
			GameServer.Start(Port);
			SettingObject setting = new GameObject("Settings").AddComponent<SettingObject>();
			setting.Current = new EnvironmentSetting();
			SetServer("http://127.0.0.1:" + Port);
			AppInterface.SetupWebAPI();
			APICallInterface.Initialize();
			SingletonGO<AppFrame>.GetInstance();
		}

		public void Dispose()
		{
			GameServer.Stop();
		}

		static void SetServer(string url)
		{
			SettingObject.GetInstance().Current.NetworkSetting.ServerURL = url;
			SettingObject.GetInstance().Current.NetworkSetting.ServerURL_SSL = url;
		}

		// Runs frames in real time until done (the reply arrives on another thread).
		static void Pump(Func<bool> done)
		{
			for (int i = 0; i < 500 && !done(); i++)
			{
				PlayerLoop.Frame();
				Thread.Sleep(10);
			}
			Assert.True(done());
		}

		[Fact]
		public void CallReachesServerAndDecodedAnswerReachesCallback()
		{
			API_GetMaterialUserData.ResultData data = null;
			string info = null;
			API_GetMaterialUserData api = new API_GetMaterialUserData((i, c, d) => { info = i; data = d; });
			api.Call();
			Pump(() => api.IsCompleted);
			Assert.Equal("", info);
			Assert.Equal(1, data.dataList[0].materialId);
			Assert.Equal(5, data.dataList[0].num);
			Assert.Equal("stubsessionkey", APIConnection.SessionKey);
		}

		// W2: a result_info, a non-JSON and an empty reply reach OnError; the errors that the shared
		// handler takes (network_error) pass it by. None reaches OnComplete.
		[Fact]
		public void ErrorRepliesReachOnError()
		{
			string body = null;
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + (Port + 1) + "/");
			listener.Start();
			Task.Run(async () =>
			{
				while (true)
				{
					HttpListenerContext c = await listener.GetContextAsync();
					byte[] b = Encoding.UTF8.GetBytes(body);
					c.Response.OutputStream.Write(b, 0, b.Length);
					c.Response.Close();
				}
			});
			SetServer("http://127.0.0.1:" + (Port + 1));
			try
			{
				foreach (string[] t in new string[][] {
					new[] { "{\"result\":\"0\",\"result_info\":\"negative_nickname_error\",\"result_code\":3}", "negative_nickname_error", "3" },
					new[] { "Fatal error: server down", "api_exception", "0" },
					new[] { "", "server_error", "0" } })
				{
					body = t[0];
					string error = null;
					API_CheckNickname api = new API_CheckNickname((i, c, d) => error = "completed", (i, c) => { error = i + " " + c; return null; }, null);
					api.SetNickname("Name");
					EnhancedEnumerator e = api.CallCoroutine(true);
					Pump(() => !e.MoveNext());
					Assert.Equal(t[1] + " " + t[2], error);
				}
			}
			finally
			{
				listener.Close();
			}
			SetServer("http://127.0.0.1:" + (Port + 2));
			bool called = false;
			API_CheckNickname down = new API_CheckNickname((i, c, d) => called = true, (i, c) => { called = true; return null; }, null);
			EnhancedEnumerator w = down.CallCoroutine();
			Pump(() => !w.MoveNext());
			Assert.Equal("network_error", (w.Current as APIResponse).result_info);
			Assert.False(called);
		}

		// W3: the master data that the server encodes (key "version dataSize") decoded by the client.
		[Fact]
		public void EncodedMasterDataIsDecoded()
		{
			MasterDataManager manager = Singleton<MasterDataManager>.GetInstance();
			manager.EntryAccessObjectWithType(typeof(MasterMaterial));
			manager.ClearMasterData(typeof(MasterMaterial).FullName);
			EnhancedEnumerator e = manager.GetMasterDataWithType(typeof(MasterMaterial), new GetMasterDataRequest("GetMaterialList", null), null, null);
			Pump(() => !e.MoveNext());
			MasterMaterial master = (MasterMaterial)manager.GetAccessObjectWithType(typeof(MasterMaterial));
			Assert.Equal("Crystal", master.GetMaterialInfoFromID(1).name);
		}
	}
}
