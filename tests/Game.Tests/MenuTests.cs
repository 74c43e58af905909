using System.Linq;
using Xunit;

namespace Game.Tests
{
	// The menus from Home, as a player runs them: presents, shop, missions and the Dojo's card menus.
	public class MenuTests
	{
		const string Window = "UI_Canvas_Window_PopUP(Clone)/UI_Layout_Window/Content/Btn_Set/";

		// A first start to Home, followed by the given commands.
		static string Run(params string[] commands)
		{
			return HostRun.Run(HostRun.NewRunFolder(), HostRun.FirstStartToHome.Concat(commands).ToArray());
		}

		// M10: the shop lists the server's product; after the birthday is given, the purchase fails as unpaid.
		[Fact]
		public void ShopPurchaseFailsUnpaid()
		{
			const string Birthday = "UI_Canvas_Window_PopUP_Child(Clone)/";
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
	}
}
