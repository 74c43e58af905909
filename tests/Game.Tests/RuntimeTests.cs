using System;
using System.IO;
using System.Net;
using System.Text;
using App;
using UnityEngine;
using Xunit;
using Zenlavan;
using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Request;
using Chara = App.MasterData.Character;

namespace Game.Tests
{
	// The framework runtime: save data, the account file, the master data cache, each run
	// by the engine stand-in's player loop.
	public class RuntimeTests
	{
		public RuntimeTests()
		{
			World.NewRun();
		}

		// The file of a save class: <doc>/MD5(Unicode(name))
		static string DocFile(string name)
		{
			return Path.Combine(FileManager.DocumentPath, CommonUtility.MakeMD5String(Encoding.Unicode.GetBytes(name), 0));
		}

		// A save class saved over a longer earlier save and loaded again, from its "DC" file.
		[Fact]
		public void SaveDataRoundTrip()
		{
			ConfigSave config = new ConfigSave();
			config.atc_button_custom_info[0] = new ConfigSave.actBtnCustomInfo();
			Assert.Equal(true, World.Run(SingletonGO<SaveDataManager>.Instance.Save(config)));
			config = new ConfigSave();
			config.bgm_volume = 4;
			config.push_enable = false;
			Assert.Equal(true, World.Run(SingletonGO<SaveDataManager>.Instance.Save(config)));
			byte[] file = File.ReadAllBytes(DocFile("ConfigSave"));
			Assert.Equal(new byte[] { (byte)'D', (byte)'C', 1, 0 }, file[..4]);

			SingletonGO<SaveDataManager>.Instance.ClearAll();
			Assert.IsType<ConfigSave>(World.Run(SingletonGO<SaveDataManager>.Instance.Load<ConfigSave>()));
			ConfigSave loaded = SingletonGO<SaveDataManager>.Instance.GetData<ConfigSave>();
			Assert.Equal(4, loaded.bgm_volume);
			Assert.False(loaded.push_enable);
		}

		// A file whose MD5 doesn't match its payload, and a missing file, load nothing: either way the default instance.
		[Fact]
		public void CorruptOrMissingSaveGivesDefault()
		{
			ConfigSave config = new ConfigSave();
			config.bgm_volume = 3;
			World.Run(SingletonGO<SaveDataManager>.Instance.Save(config));
			string path = DocFile("ConfigSave");
			byte[] file = File.ReadAllBytes(path);
			file[4] ^= 1;
			File.WriteAllBytes(path, file);
			Assert.Equal(false, World.Run(SingletonGO<SaveDataManager>.Instance.Load<ConfigSave>()));
			Assert.Equal(10, SingletonGO<SaveDataManager>.Instance.GetData<ConfigSave>().bgm_volume);

			File.Delete(path);
			SingletonGO<SaveDataManager>.Instance.AddData(config);
			Assert.Equal(false, World.Run(SingletonGO<SaveDataManager>.Instance.Load<ConfigSave>()));
			Assert.Equal(10, SingletonGO<SaveDataManager>.Instance.GetData<ConfigSave>().bgm_volume);
		}

		// The account file, written as Login saves it (SaveDataHelper, its key, BinaryFormatter), is found
		// under the MD5 of the boot settings' file name and becomes the API account.
		[Fact]
		public void AccountFileLoads()
		{
			World.Start();
			Assert.Equal(false, World.Run(App.Scene.Login.LoadAccount()));
			MemoryStream stream = new MemoryStream();
			CommonUtility.BinaryFormatterSerialize(stream, new AccountData { gameuser_id = "u1", password = "p" });
			World.Run(SaveDataHelper.DataSave(App.Scene.Login.GetAccountDataFileName(), App.Scene.Login.GetAccountDataVersion(), App.Scene.Login.GetAccountCryptKey(), stream.ToArray()));
			Assert.True(File.Exists(DocFile("account")));
			Assert.Equal(true, World.Run(App.Scene.Login.LoadAccount()));
			Assert.Equal("u1", APIEnvironment.AccountData.gameuser_id);
		}

		// A table fetched from the server stand-in through the manager, its records wrapped as GetMasterData
		// wraps them, is kept in its cache file; a fresh manager loads the same version and records from it.
		[Fact]
		public void MasterDataCacheLoadsInFreshManager()
		{
			World.Start();
			HttpListener listener = new HttpListener();
			try
			{
				App.GetMasterData handler = new GameObject("GetMasterData").AddComponent<App.GetMasterData>();
				Type chara = typeof(Chara), info = typeof(Chara.CharacterInfo);
				MasterDataManager manager = new MasterDataManager();
				manager.EntryAccessObjectWithType(chara);
				World.Run(manager.GetMasterDataWithType(chara, new GetMasterDataRequest("GetCharaList", "", null, null, handler), handler.ConvertSecureInstance, info));
				bool isList;
				Chara.CharacterInfo hero = manager.GetAccessObject<Chara>().GetCharacterInfoFromID(1);
				string version = manager.GetAccessObject<Chara>().GetVersion(out isList);
				Assert.NotEmpty(version);

				MasterDataManager fresh = new MasterDataManager();
				fresh.EntryAccessObjectWithType(chara);
				Assert.Equal(true, World.Run(fresh.LoadMasterDataWithType(chara, handler.ConvertSecureInstance, info)));
				Chara loaded = fresh.GetAccessObject<Chara>();
				Assert.Equal(version, loaded.GetVersion(out isList));
				Assert.Equal(hero.name, loaded.GetCharacterInfoFromID(1).name);

				// A "same_version" answer passes the error handler and keeps the loaded table.
				GameServer.Stop();
				listener.Prefixes.Add("http://127.0.0.1:" + World.Port + "/");
				listener.Start();
				System.Threading.Tasks.Task answered = System.Threading.Tasks.Task.Run(async () =>
				{
					HttpListenerContext c = await listener.GetContextAsync();
					c.Response.OutputStream.Write(Encoding.UTF8.GetBytes("{\"result\":\"0\",\"result_info\":\"same_version\",\"result_code\":0,\"result_data\":\"\"}"));
					c.Response.Close();
				});
				World.Run(fresh.GetMasterDataWithType(chara, new GetMasterDataRequest("GetCharaList", version, null, null, handler), handler.ConvertSecureInstance, info));
				Assert.True(answered.IsCompleted);
				Assert.Equal(version, loaded.GetVersion(out isList));
				Assert.Equal(hero.name, loaded.GetCharacterInfoFromID(1).name);
			}
			finally
			{
				GameServer.Stop();
				listener.Close();
			}
		}
	}
}
