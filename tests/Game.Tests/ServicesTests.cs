using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using App;
using App.Scene;
using App.UserData;
using Settings;
using UnityEngine;
using Xunit;
using Zenlavan;
using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Response;

namespace Game.Tests
{
	// Services of the menus (issue 10): tutorial progress (O3), the shop's spending limit (M10), the card sale's
	// selection (M18) and the story text (O1).
	public class ServicesTests
	{
		// A fresh world as Boot leaves it: the run folder, the player data modules, the built-in texts.
		static UDPlayerData NewWorld()
		{
			PlayerLoop.Reset();
			PlayerLoop.Init(HostRun.NewRunFolder());
			PlayerLoop.ResourcesFolder = Path.Combine(Here(), "..", "..", "Assets", "Resources");
			SingletonGO<UserDataManager>.Instance.Init();
			EnhancedEnumerator texts = LocalizeLoader.SetupBuiltin();
			while (texts.MoveNext()) { }
			return SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>();
		}

		static string Here([CallerFilePath] string file = "")
		{
			return Path.GetDirectoryName(file);
		}

		static void Until(Func<bool> done)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!done() && clock.Elapsed.TotalSeconds < 20)
			{
				PlayerLoop.Frame();
				Thread.Sleep(5);
			}
		}

		[Fact]
		public void TutorialKeepsHighestStepAndMovesOnlyWhenServerAnswers()
		{
			UDPlayerData player = NewWorld();
			GameServer.Start(18577);
			try
			{
				// The Settings object as the boot scene holds it, pointing at the server stand-in.
				SettingObject setting = new GameObject("Settings").AddComponent<SettingObject>();
				setting.Current = new EnvironmentSetting();
				setting.Current.NetworkSetting.ServerURL = setting.Current.NetworkSetting.ServerURL_SSL = "http://127.0.0.1:18577";
				APICallInterface.Initialize();
				AppInterface.SetupWebAPI();
				SingletonGO<AppFrame>.GetInstance();
				player.PlayerData = new GetUserData { tutorialStep = "STORY_CLEAR,ZAKO_CLEAR" };
				TutorialManager tutorial = SingletonGO<TutorialManager>.Instance;
				tutorial.Init();
				Assert.Equal(TutorialManager.TUTORIAL_STEP.STORY_CLEAR, tutorial.Step);
				Assert.True(tutorial.ClearCheck(TutorialManager.TUTORIAL_STEP.INGAME_SKIP));
				Assert.False(tutorial.CheckTIPSExtend());

				tutorial.SetGashaClear();
				Assert.True(tutorial.IsCallApi);
				Assert.False(tutorial.ClearCheck(TutorialManager.TUTORIAL_STEP.GASHA_CLEAR));
				Until(() => !tutorial.IsCallApi);
				Assert.True(tutorial.CheckTIPSExtend());
			}
			finally
			{
				GameServer.Stop();
			}
		}

		[Fact]
		public void ShopRefusesOverPointCapAndOverMonthlyLimitOfAgeBand()
		{
			UDPlayerData player = NewWorld();
			ShopMain shop = new GameObject("ShopMain").AddComponent<ShopMain>();
			ProductDetail pack = new ProductDetail { item_quantity = 10, price = 1000 };
			// The pack that the player picked in the list (the list item's click sets it).
			typeof(ShopMain).GetField("mCurrentPaymentData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(shop, pack);
			Func<int, int, string, bool> limited = (paid, spent, birthday) =>
			{
				player.PlayerData = new GetUserData { paidPoint = paid, periodPaymentPrice = spent, nowDate = new DateTimePHP { date = "2026-06-15 10:00:00" } };
				string[] ymd = birthday.Split('-');
				SingletonGO<SaveDataManager>.Instance.AddData(new GameUserDataSave { gameUserBirthdayYear = ymd[0], gameUserBirthdayMonth = ymd[1], gameUserBirthdayDay = ymd[2] });
				return shop.CheckPaymentLimit();
			};
			// 990 owned + 10 reaches the cap of 1000 paid points, whatever the age.
			Assert.True(limited(990, 0, "1980-01-01"));
			// Turning 20 today: no monthly limit; turning 20 tomorrow (still 19): 9500 + 1000 is over 10000.
			Assert.False(limited(0, 9500, "2006-06-15"));
			Assert.True(limited(0, 9500, "2006-06-16"));
			// 16 to 19: 4500 + 1000 is within 10000; under 16: over 5000.
			Assert.False(limited(0, 4500, "2008-01-01"));
			Assert.True(limited(0, 4500, "2011-01-01"));
		}

		[Fact]
		public void CardSaleTakesAtMostTenAndRefusesLockedOrEquippedCards()
		{
			NewWorld();
			SellCard sale = new GameObject("SellCard").AddComponent<SellCard>();
			// The equipped card indexes as StartScene caches them from the decks.
			typeof(SellCard).GetField("_equipIndexList", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sale, new List<int> { 3 });
			MethodInfo select = typeof(SellCard).GetMethod("SelectedItem", BindingFlags.NonPublic | BindingFlags.Instance);
			Func<int, int, SellCard.eLIST_ITEM> tap = (index, locked) => (SellCard.eLIST_ITEM)select.Invoke(sale, new object[] { new App.WebAPI.CardData { index = index, locked = locked } });
			Assert.Equal(SellCard.eLIST_ITEM.LOCKED, tap(2, 1));
			Assert.Equal(SellCard.eLIST_ITEM.EQUIPED, tap(3, 0));
			for (int i = 10; i < 20; i++)
				Assert.Equal(SellCard.eLIST_ITEM.ADD, tap(i, 0));
			Assert.Equal(SellCard.eLIST_ITEM.NONE, tap(20, 0));
			Assert.Equal(SellCard.eLIST_ITEM.REMOVE, tap(15, 0));
			Assert.Equal(SellCard.eLIST_ITEM.ADD, tap(20, 0));
		}

		[Fact]
		public void StoryTextKeepsNameAndTextOfEachContent()
		{
			NewWorld();
			AdventureSystem adv = new GameObject("AdventureSystem").AddComponent<AdventureSystem>();
			adv.SetTextFromXml("<root><content id=\"t1\">Hero,\nHello</content><title id=\"t2\">A,B</title><content id=\"t3\"></content></root>");
			IDictionary texts = (IDictionary)typeof(AdventureSystem).GetField("mAdvTxtDic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(adv);
			Assert.Equal(new object[] { "t1" }, new ArrayList(texts.Keys).ToArray());
			object text = texts["t1"];
			Assert.Equal("Hero", text.GetType().GetField("name").GetValue(text));
			Assert.Equal("Hello", text.GetType().GetField("text").GetValue(text));
		}
	}
}
