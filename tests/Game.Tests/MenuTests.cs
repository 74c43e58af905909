using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	// The menus from Home, as a player runs them: login bonus, presents, shop and the Dojo's card sale.
	public class MenuTests
	{
		const string Window = "UI_Canvas_Window_PopUP(Clone)/UI_Layout_Window/Content/Btn_Set/";

		// A first start to Home, followed by the given commands.
		static string Run(params string[] commands)
		{
			return HostRun.Run(HostRun.NewRunFolder(), HostRun.FirstStartToHome.Concat(commands).ToArray());
		}

		// A run folder whose server stand-in starts with its fixed player changed (each pair: a text of its file and the new text).
		static string RunWithPlayer(params string[] changes)
		{
			string run = HostRun.NewRunFolder();
			string player = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "GetUserData.json"));
			for (int i = 0; i < changes.Length; i += 2)
				player = player.Replace(changes[i], changes[i + 1]);
			File.WriteAllText(Path.Combine(run, "server-player.json"), player);
			return run;
		}

		// M2: a player past the tutorial, due a bonus, closes the news and gets the day's stamp of the server's login bonus.
		[Fact]
		public void LoginBonusShowsStamp()
		{
			string run = RunWithPlayer("\"tutorialStep\":\"NONE\"", "\"tutorialStep\":\"GASHA_CLEAR\"", "\"nickname\":\"\"", "\"nickname\":\"Aki\"");
			string[] start = HostRun.FirstStartToHome;
			string output = HostRun.Run(run, start.Take(6).Concat(new[] { start[start.Length - 1], "frames 60",
				"press UI_Canvas_Webview_PopUP_Child(Clone)/UI_Layout_Window/Content/UI_Parts_Btn_Close_Child",
				"wait List/stamp_00", "tree UI_Layout_LoginBonus/Content/Default" }).ToArray());
			Assert.Contains("Text [Text: Login Bonus]", output);
			Assert.Contains("Text_Num [Text: × 100]", output);
		}

		// M10: the shop lists the server's product; after the birthday is given, the purchase fails as unpaid. A player
		// whose paid points and the pack's 100 reach the cap of 1000 is refused before paying.
		[Theory]
		[InlineData("0", "The purchase failed.")]
		[InlineData("900", "You cannot hold more paid gems.")]
		public void ShopPurchaseFailsUnpaidOrOverCap(string paid, string message)
		{
			const string Birthday = "UI_Canvas_Window_PopUP_Child/";
			const string Product = "Viewport/Content/stub.point.100";
			string output = HostRun.Run(RunWithPlayer("\"paidPoint\":0", "\"paidPoint\":" + paid), HostRun.FirstStartToHome.Concat(new[] {
				"press UI_Layout_Home/Right_Menu/Button_Shop", "wait Shop_Menu/Btn_Purchase", "frames 30",
				"press Shop_Menu/Btn_Purchase", "wait " + Product, "frames 30", "press " + Product, "frames 60",
				"set " + Birthday + "Window_Year 1990", "set " + Birthday + "Window_Month 1", "set " + Birthday + "Window_Day 1",
				"press " + Birthday + "UI_Layout_Window/Content/Btn_Set/Btn_One", "wait " + Window + "Btn_Two/UI_Parts_Btn_OK_Child",
				"press " + Window + "Btn_Two/UI_Parts_Btn_OK_Child", "frames 300", "tree " + Product, "tree UI_Canvas_Window_PopUP(Clone)" }).ToArray());
			Assert.Contains("Text_Product [Text: 100 Points]", output);
			Assert.Contains("Text [Text: " + message + "]", output);
		}

		// M11: the present list shows the server's present; receiving it shows the result dialog.
		[Fact]
		public void PresentReceiveShowsResult()
		{
			const string Receive = "Display/Content/Btn_Receive_Child";
			string output = Run("press UI_Layout_Home/Right_Menu/Button_Present", "wait " + Receive, "frames 30",
				"tree Display/Content/Name", "press " + Receive, "frames 200", "tree " + Window + "Btn_One");
			Assert.Contains("Text [Text: Slash]", output);
			Assert.Contains("Btn_One [Button: ]", output);
		}

		// M18: the cards of the party (main, support, ornament) are refused, a free card's second tap takes it out and a
		// third in again; it is sold, and the server's answer clears the choice.
		[Fact]
		public void SellCardSellsChosenCard()
		{
			const string Yes = "UI_Layout_Confirmation/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child";
			string output = Run("press Button_All/Button_Dojo", "wait ModeButton/Card/Btn_CardBuy", "frames 60",
				"press ModeButton/Card/Btn_CardBuy", "wait Viewport/Content/2", "frames 60", "press Viewport/Content/1",
				"press Viewport/Content/3", "press Viewport/Content/4", "press Viewport/Content/2", "press Viewport/Content/2",
				"tree Point_Choice/Text_Count", "press Viewport/Content/2", "tree Point_Choice/Text_Count", "press Sell/UI_Btn_OK",
				"wait " + Yes, "frames 60", "press " + Yes, "frames 120", "tree Point_Choice/Text_Count");
			Assert.Equal(new[] { "0", "1", "0" }, Regex.Matches(output, @"Text_Count \[Text: (\d+)\]").Select(m => m.Groups[1].Value));
		}
	}
}
