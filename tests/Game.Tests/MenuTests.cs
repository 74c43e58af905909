using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using App;
using App.Scene;
using Settings;
using Xunit;
using Zenlavan;

namespace Game.Tests
{
	// The menus from Home, as a player runs them: login and event bonus, support history, presents, shop, missions,
	// friends, banners, gacha and the Dojo's card sale.
	public class MenuTests
	{
		const string Window = "UI_Canvas_Window_PopUP(Clone)/UI_Layout_Window/Content/Btn_Set/";

		// A first start to Home, followed by the given commands.
		static string Run(params string[] commands)
		{
			return HostRun.Run(HostRun.NewRunFolder(), HostRun.FirstStartToHome.Concat(commands).ToArray());
		}

		// A run folder whose server stand-in starts with its fixed player changed (each pair: a text of its file and the new text).
		static string RunFolderWithPlayer(params string[] changes)
		{
			string run = HostRun.NewRunFolder();
			string player = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "GetUserData.json"));
			for (int i = 0; i < changes.Length; i += 2)
				player = player.Replace(changes[i], changes[i + 1]);
			File.WriteAllText(Path.Combine(run, "server-player.json"), player);
			return run;
		}

		// In the test process: the start to the title, the player's data, then the menu T entered from Root.
		static T Enter<T>() where T : SceneBase
		{
			World.Start();
			bool user = false;
			SingletonGO<UserDataManager>.Instance.GetDataSerializer(1u, true).Add(() => { user = true; return null; }).AsStart();
			World.Until(() => user);
			((Root)Singleton<Zenlavan.SceneManager>.Instance.RootScene).EntrySubScene<T>(null);
			World.Until(() => Singleton<Zenlavan.SceneManager>.Instance.RootScene.GetSubScene<T>() != null);
			return Singleton<Zenlavan.SceneManager>.Instance.RootScene.GetSubScene<T>();
		}

		// A player past the tutorial, due both bonuses, closes the news and gets the day's stamp of the server's
		// login bonus; a tap closes it for the event bonus (its period shown), and closing that leads on to the notice of
		// the support history with the server's counts. Back on Home from the quest screen, the bonus doesn't come again.
		[Fact]
		public void LoginBonusesThenSupportHistory()
		{
			string run = RunFolderWithPlayer("\"tutorialStep\":\"NONE\"", "\"tutorialStep\":\"GASHA_CLEAR\"", "\"nickname\":\"\"", "\"nickname\":\"Aki\"");
			string[] start = HostRun.FirstStartToHome;
			string output = HostRun.Run(run, start.Take(6).Concat(new[] { start[start.Length - 1], "frames 60",
				"press UI_Canvas_Webview_PopUP_Child(Clone)/UI_Layout_Window/Content/UI_Parts_Btn_Close_Child",
				"wait List/stamp_00", "tree UI_Layout_LoginBonus/Content/Default", "frames 60", "press UI_Canvas_LoginBonus/UI_Layout_LoginBonus",
				"wait Limited/List/stamp_00", "tree Limited/Title", "frames 60", "press UI_Canvas_LoginBonus/UI_Layout_LoginBonus",
				"wait " + Window + "Btn_One", "tree UI_Canvas_Window_PopUP(Clone)/UI_Layout_Window/Content/Text", "press " + Window + "Btn_One", "frames 100",
				"press Button_All/Button_Quest", "wait Viewport/Content/0/Story", "frames 60", "press UI_Canvas_Footer/Button_Back",
				"wait HomeCardRoot/HomeCardImg", "wait UI_Canvas_LoginBonus/UI_Layout_LoginBonus 10" }).ToArray());
			Assert.Contains("Text [Text: Login Bonus]", output);
			Assert.Contains("Text_Num [Text: × 100]", output);
			Assert.Contains("TextNum [Text: 期間：01月01日 ～ 12月31日]", output);
			Assert.Contains(@"Text [Text: Your support card was used 3 times.\nYou got 30 friend points.\nFriend points: 50]", output);
			Assert.Contains("not found: UI_Canvas_LoginBonus/UI_Layout_LoginBonus", output);
		}

		// The shop lists the server's product; after the birthday is given, the purchase fails as unpaid. A player
		// whose paid points and the pack's 100 reach the cap of 1000 is refused before paying.
		[Theory]
		[InlineData("0", "The purchase failed.")]
		[InlineData("900", "You cannot hold more paid gems.")]
		public void ShopPurchaseFailsUnpaidOrOverCap(string paid, string message)
		{
			const string Birthday = "UI_Canvas_Window_PopUP_Child/";
			const string Product = "Viewport/Content/stub.point.100";
			string output = HostRun.Run(RunFolderWithPlayer("\"paidPoint\":0", "\"paidPoint\":" + paid), HostRun.FirstStartToHome.Concat(new[] {
				"press UI_Layout_Home/Right_Menu/Button_Shop", "wait Shop_Menu/Btn_Purchase", "frames 30",
				"press Shop_Menu/Btn_Purchase", "wait " + Product, "frames 30", "press " + Product, "frames 60",
				"set " + Birthday + "Window_Year 1990", "set " + Birthday + "Window_Month 1", "set " + Birthday + "Window_Day 1",
				"press " + Birthday + "UI_Layout_Window/Content/Btn_Set/Btn_One", "wait " + Window + "Btn_Two/UI_Parts_Btn_OK_Child",
				"press " + Window + "Btn_Two/UI_Parts_Btn_OK_Child", "frames 300", "tree " + Product, "tree UI_Canvas_Window_PopUP(Clone)" }).ToArray());
			Assert.Contains("Text_Product [Text: 100 Points]", output);
			Assert.Contains("Text [Text: " + message + "]", output);
		}

		// A birthday under the age limit opens the terms for minors, with their message and buttons. The shop is the
		// gacha's, whose draw the player's 90 gems can't pay, after a battle's retire (bundles opened for a prefab are released
		// from then on): its products show.
		[Fact]
		public void ShopShowsMinorTermsForYoungBuyer()
		{
			const string Birthday = "UI_Canvas_Window_PopUP_Child/";
			const string Product = "Viewport/Content/stub.point.100";
			string output = HostRun.Run(RunFolderWithPlayer("\"freePoint\":100", "\"freePoint\":90"), HostRun.FirstStartToHome.Concat(HostRun.Sortie).Concat(new[] {
				"press UI_Layout_Battle/Button_Pause", "frames 60", "press UI_Layout_Pause/Window/Button_Retire", "wait " + Window + "Btn_Two/UI_Parts_Btn_OK_Child",
				"press " + Window + "Btn_Two/UI_Parts_Btn_OK_Child", "wait HomeCardRoot/HomeCardImg", "press Button_All/Button_Gasya",
				"wait Btn_Two/UI_Parts_Btn_OK_Child_R", "frames 60", "press Btn_Two/UI_Parts_Btn_OK_Child_R", "frames 100", "press " + Window + "Btn_One/UI_Parts_Btn_OK_Child",
				"frames 100", "press " + Window + "Btn_Two/UI_Parts_Btn_OK_Child", "wait " + Product, "tree " + Product, "frames 30", "press " + Product, "frames 60",
				"set " + Birthday + "Window_Year 2015", "set " + Birthday + "Window_Month 1", "set " + Birthday + "Window_Day 1",
				"press " + Birthday + "UI_Layout_Window/Content/Btn_Set/Btn_One", "wait " + Window + "Btn_Two/UI_Parts_Btn_OK_Child",
				"press " + Window + "Btn_Two/UI_Parts_Btn_OK_Child", "frames 200", "tree UI_Canvas_Contract_PopUP(Clone)(Clone)" }).ToArray());
			Assert.Contains("Text_Product [Text: 100 Points]", output);
			Assert.Contains("Text [Text: Agree and Buy]", output);
			Assert.Contains("Text [Text: Don't Buy]", output);
			Assert.Contains("consent to buy", output);
		}

		// The present list shows the server's present; receiving it shows the result dialog, and receiving all
		// lists what was received in the result window.
		[Fact]
		public void PresentReceiveShowsResult()
		{
			const string Receive = "Display/Content/Btn_Receive_Child";
			string output = Run("press UI_Layout_Home/Right_Menu/Button_Present", "wait " + Receive, "frames 30",
				"tree Display/Content/Name", "press " + Receive, "frames 200", "tree " + Window + "Btn_One", "press " + Window + "Btn_One",
				"frames 100", "press Under/Btn_All_Receive_Child", "frames 200", "tree UI_Canvas_SubMenu_Pretent_PopUP_Child");
			Assert.Contains("Text [Text: Slash]", output);
			Assert.Contains("Btn_One [Button: ]", output);
			Assert.Contains("Text [Text: Coins]", output);
			Assert.Contains("Text_Num [Text: ×100]", output);
		}

		// A reload that the server answers with an empty list (the last presents received) shows the "nothing" row
		// in place of the old ones and ends the loading.
		[Fact]
		public void PresentReloadOfEmptyListShowsNothing()
		{
			Present present = Enter<Present>();
			World.Until(() => World.Command("wait Display/Content/Btn_Receive_Child 0") == "ok");
			HttpListener listener = World.Answer(() => "{\"result\":\"1\",\"result_info\":\"\",\"result_code\":0,\"result_data\":\"{\\\"dataList\\\":[]}\"}");
			try
			{
				present.ListReloadApi();
				World.Until(() => World.Command("wait Viewport/Content/9999/UI_Layout_Btn_Pretent/Nothing 0") == "ok");
				Assert.StartsWith("not found", World.Command("tree Viewport/Content/0"));
				Assert.Equal(NowLoading.eType.NONE, LocalSystem<NowLoading>.Instance.UIType);
			}
			finally
			{
				listener.Close();
			}
		}

		// The list shows the server's mission; one is claimed (the claim-all button comes back), then all (the
		// prizes' window lists the server's prize); the filter turns to the missions not cleared, and the list closes.
		[Fact]
		public void MissionsClaimFilterAndClose()
		{
			const string Prizes = "UI_Canvas_SubMenu_Mission_PopUP_Child";
			string output = Run("press UI_Layout_Home/Right_Menu/Button_Mission", "wait Btn_Receive_Child", "frames 30",
				"tree UI_Layout_Btn_Mission/Display/Content/Name", "press Btn_Receive_Child", "frames 100", "tree Btn_All_Receive_Child",
				"press Btn_All_Receive_Child", "frames 100", "tree " + Prizes, "press " + Prizes + "/UI_Layout_Window/Content/Btn_Set/Btn_One/UI_Parts_Btn_NO_Child",
				"frames 100", "press Btn_Sort_Child", "frames 30", "tree Btn_Sort_Child/Pos/Text",
				"press UI_Canvas_SubMenu_Mission_Child/UI_Layout_Window/Content/UI_Parts_Btn_Close_Child", "frames 200", "tree UI_Canvas_SubMenu_Mission_Child");
			Assert.Contains("Text [Text: Slash]", output);
			Assert.Contains("Btn_All_Receive_Child [Button: ]", output);
			Assert.Contains("Text_Num [Text: ×100]", output);
			Assert.Contains("Text [Text: Not Cleared]", output);
			Assert.Contains("not found: UI_Canvas_SubMenu_Mission_Child", output);
		}

		// The friend list shows the server's friend and a friend's support card; releasing the friend empties the
		// list, the pending request is accepted, and a search finds no one for an unknown uid and the server's other
		// player for its uid, who is sent a request.
		[Fact]
		public void FriendsSupportReleaseReplySearchRequest()
		{
			const string Row = "/UI_Layout_Btn_Friend/Display/Content/";
			const string Yes = "UI_Canvas_SubMenu_Friend_PopUP_Child(Clone)/UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child";
			const string Search = "Search/Content/";
			string output = Run("press UI_Layout_Home/Right_Menu/Button_Friend", "wait item_200002" + Row + "Btn_Support_Child", "frames 60",
				"press item_200002" + Row + "Btn_Support_Child", "wait UI_Canvas_SubMenu_Friend_Support_Child/UI_Layout_Window/Content/UI_Parts_Btn_Close_Child",
				"frames 60", "tree Window/Support2/UI_Btn_Cha/Pos/Point/Text_Lv_Num", "press UI_Canvas_SubMenu_Friend_Support_Child/UI_Layout_Window/Content/UI_Parts_Btn_Close_Child",
				"frames 100", "press item_200002" + Row + "Btn_Set/Pos_Cancel/Btn_Cancel_Child", "frames 60", "press " + Yes, "frames 100", "tree Friend_Count",
				"toggle top/Toggle/Request", "frames 60", "press item_200004" + Row + "Btn_Set/Pos_Propriety/Btn_Propriety_Child", "frames 60",
				"press " + Yes, "frames 100", "tree item_200004", "toggle top/Toggle/Search", "frames 60",
				"set " + Search + "Form/InputField 111", "press " + Search + "Btn_Search_User_Child", "frames 100", "tree Nothing/Content/Text",
				"set " + Search + "Form/InputField 987654321", "press " + Search + "Btn_Search_User_Child", "frames 100", "tree item_200003" + Row + "Name",
				"press item_200003" + Row + "Btn_Set/Pos_Request/Btn_Request_Child", "frames 60", "press " + Yes, "frames 100", "tree item_200003");
			Assert.Contains("Text_Lv_Num [Text: Lv.1]", output);
			Assert.Contains("Text_Num [Text: 00/30人]", output);
			Assert.Contains("not found: item_200004", output);
			Assert.Contains("Text [Text: No player found.]", output);
			Assert.Contains("Text [Text: Stranger]", output);
			Assert.Contains("not found: item_200003", output);
		}

		// A search of the player's own ID is answered at once; one of an ID too long for a number isn't the
		// player's own: the server is asked, and finds no one.
		[Fact]
		public void FriendSearchOfLongIdAsksServer()
		{
			const string Search = "Search/Content/";
			Enter<Friend>();
			World.Until(() => World.Command("wait " + Search + "Btn_Search_User_Child 0") == "ok");
			World.Command("toggle top/Toggle/Search");
			foreach (string[] t in new[] { new[] { "123456789", "That is your own ID." }, new[] { "12345678901", "No player found." } })
			{
				World.Command("set " + Search + "Form/InputField " + t[0]);
				World.Command("press " + Search + "Btn_Search_User_Child");
				World.Until(() => World.Command("tree Nothing/Content/Text").Contains("Text [Text: " + t[1] + "]"));
			}
		}

		// A tap on a banner of the server routes by its State: to the gacha, and to the quest choice.
		[Theory]
		[InlineData("1", "UI_Canvas_Gasha/BG_Banner")]
		[InlineData("2", "UI_Canvas_Quest_Category/UI_Layout_Quest_Category")]
		public void BannerRoutesByState(string banner, string screen)
		{
			string output = Run("wait UI_Layout_Home/Banner/Alpha/" + banner, "frames 100", "press UI_Layout_Home/Banner/Alpha/" + banner,
				"wait " + screen, "tree UIRootMain/" + screen);
			Assert.DoesNotContain("not found", output);
		}

		// The draw sends GachaMain and plays its reveal; a tap skips it to the results, which show the drawn card.
		[Fact]
		public void GachaDrawShowsResults()
		{
			string output = Run("press Button_All/Button_Gasya", "wait Btn_Two/UI_Parts_Btn_OK_Child_R", "frames 60", "press Btn_Two/UI_Parts_Btn_OK_Child_R",
				"frames 300", "tree View/anime4_Control", "press hit", "frames 60", "tree Content_Result");
			Assert.Contains("anime4_Control\n", output.Replace("\r", ""));
			Assert.Contains("Text [Text: Results]", output);
			Assert.Contains("Card [Image: Card_1_i]", output);
		}

		// The cards of the party (main, extra, support, ornament) are refused, a free card's second tap takes it out
		// and a third in again; with the other free card the two are sold, and the server's answer clears the choice. Its tips open
		// from their data (no IndexOutOfRangeException).
		[Fact]
		public void SellCardSellsChosenCards()
		{
			const string Yes = "UI_Layout_Confirmation/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child";
			string output = Run("press Button_All/Button_Dojo", "wait ModeButton/Card/Btn_CardBuy", "frames 60",
				"press ModeButton/Card/Btn_CardBuy", "wait Viewport/Content/2", "frames 60", "press Viewport/Content/1",
				"press Viewport/Content/4", "press Viewport/Content/5", "press Viewport/Content/6", "press Viewport/Content/2",
				"press Viewport/Content/2", "tree Point_Choice/Text_Count", "press Viewport/Content/2", "press Viewport/Content/3",
				"tree Point_Choice/Text_Count", "press Sell/UI_Btn_OK", "wait " + Yes, "frames 60", "press " + Yes, "frames 120", "tree Point_Choice/Text_Count");
			Assert.Equal(new[] { "0", "2", "0" }, Regex.Matches(output, @"Text_Count \[Text: (\d+)\]").Select(m => m.Groups[1].Value));
			Assert.DoesNotContain("IndexOutOfRangeException", output);
		}
	}
}
