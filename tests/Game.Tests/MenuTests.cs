using System;
using System.IO;
using System.Linq;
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

		// M2: a player past the tutorial, due a bonus, closes the news and gets the day's stamp of the server's login bonus.
		[Fact]
		public void LoginBonusShowsStamp()
		{
			string run = HostRun.NewRunFolder();
			File.WriteAllText(Path.Combine(run, "server-player.json"), File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "GetUserData.json"))
				.Replace("\"tutorialStep\":\"NONE\"", "\"tutorialStep\":\"GASHA_CLEAR\"").Replace("\"nickname\":\"\"", "\"nickname\":\"Aki\""));
			string[] start = HostRun.FirstStartToHome;
			string output = HostRun.Run(run, start.Take(6).Concat(new[] { start[start.Length - 1], "frames 60",
				"press UI_Canvas_Webview_PopUP_Child(Clone)/UI_Layout_Window/Content/UI_Parts_Btn_Close_Child",
				"wait List/stamp_00", "tree UI_Layout_LoginBonus/Content/Default" }).ToArray());
			Assert.Contains("Text [Text: Login Bonus]", output);
			Assert.Contains("Text_Num [Text: × 100]", output);
		}

		// M10: the shop lists the server's product; after the birthday is given, the purchase fails as unpaid.
		[Fact]
		public void ShopPurchaseFailsUnpaid()
		{
			const string Birthday = "UI_Canvas_Window_PopUP_Child/";
			const string Product = "Viewport/Content/stub.point.100";
			string output = Run("press UI_Layout_Home/Right_Menu/Button_Shop", "wait Shop_Menu/Btn_Purchase", "frames 30",
				"press Shop_Menu/Btn_Purchase", "wait " + Product, "frames 30", "press " + Product, "frames 60",
				"set " + Birthday + "Window_Year 1990", "set " + Birthday + "Window_Month 1", "set " + Birthday + "Window_Day 1",
				"press " + Birthday + "UI_Layout_Window/Content/Btn_Set/Btn_One", "wait " + Window + "Btn_Two/UI_Parts_Btn_OK_Child",
				"press " + Window + "Btn_Two/UI_Parts_Btn_OK_Child", "frames 300", "tree " + Product, "tree UI_Canvas_Window_PopUP(Clone)");
			Assert.Contains("Text_Product [Text: 100 Points]", output);
			Assert.Contains("Text [Text: The purchase failed.]", output);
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

		// M18: a free card is chosen (the equipped ones are refused) and sold; the server's answer clears the choice.
		[Fact]
		public void SellCardSellsChosenCard()
		{
			const string Yes = "UI_Layout_Confirmation/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child";
			string output = Run("press Button_All/Button_Dojo", "wait ModeButton/Card/Btn_CardBuy", "frames 60",
				"press ModeButton/Card/Btn_CardBuy", "wait Viewport/Content/2", "frames 60", "press Viewport/Content/1",
				"press Viewport/Content/2", "tree Point_Choice/Text_Count", "press Sell/UI_Btn_OK", "wait " + Yes, "frames 60",
				"press " + Yes, "frames 120", "tree Point_Choice/Text_Count");
			int sold = output.LastIndexOf("Text_Count");
			Assert.Contains("Text_Count [Text: 1]", output.Substring(0, sold));
			Assert.Contains("Text_Count [Text: 0]", output.Substring(sold));
		}
	}
}
