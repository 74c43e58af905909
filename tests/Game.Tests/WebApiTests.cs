using System;
using System.Net;
using App.WebAPI;
using Settings;
using Xunit;
using Zenlavan;
using Zenlavan.WebAPI;

namespace Game.Tests
{
	// API calls through APIAccessBase/API_Base and APIConnection to the server stand-in, with
	// AppFrame pumping APICallInterface as in the program (encoded master data: RuntimeTests).
	public class WebApiTests : IDisposable
	{
		public WebApiTests()
		{
			World.Start();
			// The API pipeline as Boot sets it up, without the error windows of the handler that EndPoint adds
			APICallInterface.Initialize();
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

		[Fact]
		public void CallReachesServerAndDecodedAnswerReachesCallback()
		{
			API_GetMaterialUserData.ResultData data = null;
			string info = null;
			API_GetMaterialUserData api = new API_GetMaterialUserData((i, c, d) => { info = i; data = d; });
			api.Call();
			World.Until(() => api.IsCompleted);
			Assert.Equal("", info);
			Assert.Equal(1, data.dataList[0].materialId);
			Assert.Equal(5, data.dataList[0].num);
			Assert.Equal("stubsessionkey", APIConnection.SessionKey);
		}

		// A result_info, a non-JSON and an empty reply reach OnError; the errors that the shared
		// handler takes (network_error) pass it by. None reaches OnComplete.
		[Fact]
		public void ErrorRepliesReachOnError()
		{
			string body = null;
			HttpListener listener = World.Answer(() => body);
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
					World.Until(() => !e.MoveNext());
					Assert.Equal(t[1] + " " + t[2], error);
				}
			}
			finally
			{
				listener.Close();
			}
			SetServer("http://127.0.0.1:" + (World.Port + 2));
			bool called = false;
			API_CheckNickname down = new API_CheckNickname((i, c, d) => called = true, (i, c) => { called = true; return null; }, null);
			EnhancedEnumerator w = down.CallCoroutine();
			World.Until(() => !w.MoveNext());
			Assert.Equal("network_error", (w.Current as APIResponse).result_info);
			Assert.False(called);
		}
	}
}
