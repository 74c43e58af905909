using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	// The growth menus of the Dojo from Home, as a player runs them: combining and evolving a card and growing a
	// character on its sphere board; and the rows of Home's shortcut menu: info pages, items, profile, settings, takeover.
	public class GrowthMenuTests
	{
		// Home's Dojo button, then the given commands.
		static string Run(params string[] commands)
		{
			string[] dojo = { "press UI_Canvas_Footer/UI_Layout_Footer/Button_All/Button_Dojo", "wait Btn_Kaikaban", "frames 60" };
			return HostRun.Run(HostRun.NewRunFolder(), HostRun.FirstStartToHome.Concat(dojo).Concat(commands).ToArray());
		}

		// The base card picked from the evolution list shows its material and cost; the evolve button and the
		// confirmation call EvolutionCardData, and the result screen shows the evolved card of the server's answer.
		[Fact]
		public void EvolutionCardShowsServersEvolvedCard()
		{
			const string OK = "UI_Canvas_Confirmation_PopUP_Child(Clone)/UI_Layout_Confirmation/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child";
			string output = Run("press Btn_CardEvolution", "frames 60", "press Viewport/Content/2", "wait Right_Window/UI_Btn_OK", "frames 30",
				"tree Right_Window/Stone", "press Right_Window/UI_Btn_OK", "wait " + OK, "frames 30", "press " + OK,
				"wait UI_Canvas_CardResult/UI_Layout_Result", "frames 60", "tree UI_Canvas_CardResult/UI_Layout_Result/Text_Name");
			Assert.Contains("Text_Necessary_Num [Text: 100]", output);
			Assert.Contains("Text_Name [Text: Slash+]", output);
		}

		// A free card picked as the base, the other free card picked in the material dialog (its cost shown); the
		// combine and its confirmation call CombineCardData, and the result screen shows the card.
		[Fact]
		public void CombineCardWithPickedMaterial()
		{
			const string OK = "UI_Layout_Confirmation/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child";
			string output = Run("press ModeButton/Card/Btn_CardBlend", "frames 100", "press Viewport/Content/2", "frames 200",
				"press Material/List01/UI_Parts_Card_Child", "frames 100", "press Viewport/Content/1", "press Viewport/Content/2",
				"press Viewport/Content/3", "press Viewport/Content/4", "press Viewport/Content/5",
				"press CombineMaterialCardDlg/UI_Layout_Card_Select_PopUP/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child", "frames 100",
				"tree Stone/Point_Stone/Text_Necessary_Num", "press Right_Window/Synthesis/UI_Btn_OK", "wait " + OK, "frames 60", "press " + OK,
				"wait UI_Canvas_CardResult/UI_Layout_Result", "frames 60", "tree UI_Canvas_CardResult/UI_Layout_Result/Text_Name");
			Assert.Contains("Text_Necessary_Num [Text: 105]", output);
			Assert.Contains("Text_Name [Text: Slash]", output);
		}

		// The character's board from GetSphereboardInfo and the board layout; growing its open sphere with
		// materials calls GrowthSphereboard and leaves the sphere grown (no longer pressable).
		[Fact]
		public void KaikabanGrowsSphereOfServersBoard()
		{
			const string Sphere = "ScrollView/Viewport/Content/KaikaObj_0_4";
			string output = Run("press Btn_Kaikaban", "wait Btn_Free/UI_Parts_Btn_OK_Child", "frames 30", "press Btn_Free/UI_Parts_Btn_OK_Child",
				"wait " + Sphere, "frames 30", "tree " + Sphere, "press " + Sphere, "frames 30",
				"press UI_Canvas_Kaikaban_Free_PopUP_Child/UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child", "frames 90", "tree " + Sphere);
			Assert.Contains("KaikaObj_0_4 [Button: ]", output);
			Assert.Contains("Text [Text: Sphere 1]", output);
			Assert.Contains("KaikaObj_0_4 [Button: not interactable]", output);
		}

		// The shortcut menu's info pages open and close: Other's list (no text left as its key) and terms web view
		// (blank, with its title), HowTo's list from the help_list data, OfficialLink's list.
		[Fact]
		public void InfoPagesOpenAndClose()
		{
			const string Close = "UI_Canvas_Menu_List/UI_Layout_Menu_List/Content/Btn_Set/Btn_One/UI_Parts_Btn_NO_Child";
			string output = HostRun.Run(HostRun.NewRunFolder(), HostRun.FirstStartToHome.Concat(new string[] {
				"press Button_Menu", "frames 30", "press Button_Other", "wait " + Close, "frames 60", "tree UI_Canvas_Menu_List", "press Viewport/Content/0", "frames 120",
				"tree UI_Canvas_Webview_PopUP_Child(Clone)/UI_Layout_Window/Content/Title", "press UI_Canvas_Webview_PopUP_Child(Clone)/UI_Layout_Window/Content/UI_Parts_Btn_Close_Child", "frames 60", "press " + Close, "frames 90",
				"press Button_HowTo", "wait " + Close, "frames 60", "tree Viewport/Content/0", "press " + Close, "frames 90",
				"press Button_OfficialLink", "wait " + Close, "frames 60", "tree Title/Text_Title", "press " + Close, "frames 90", "tree UI_Canvas_Menu_List",
			}).ToArray());
			Assert.Contains("Text [Text: Terms of Service]", output);
			Assert.DoesNotMatch(@"\[Text: [0-9]{4}\.", output);
			Assert.Contains("[Text: Battle]", output);
			Assert.Contains("Text_Title [Text: Official Links]", output);
			Assert.Contains("not found: UI_Canvas_Menu_List" + Environment.NewLine, output);
		}

		// Home's menu, its row of the given name, then the given commands.
		static string[] Menu(string row, params string[] commands)
		{
			return new[] { "press Button_Menu", "frames 30", "press Button_" + row, "frames 200" }.Concat(commands).ToArray();
		}

		// The items list shows the server's material; the profile's name change sends the new name, which the
		// profile and Home's header then show.
		[Fact]
		public void ItemsListAndNameChange()
		{
			const string Window = "UI_Canvas_Window_PopUP(Clone)/UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child";
			string output = HostRun.Run(HostRun.NewRunFolder(), HostRun.FirstStartToHome.Concat(Menu("Item", "tree Display/Content/Name",
				"press UI_Layout_Card_Select_PopUP/Content/Btn_Set/Btn_One/UI_Parts_Btn_NO_Child", "frames 100")).Concat(Menu("MyRoom",
				"press Name/UI_Parts_Btn_Normal_Child", "wait UI_Canvas_Name_PopUP(Clone)/InputField", "set UI_Canvas_Name_PopUP(Clone)/InputField Ren",
				"press UI_Canvas_Name_PopUP(Clone)/UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child", "wait " + Window, "press " + Window,
				"frames 300", "tree Point/Name/Text_Name", "tree Header/Base/NameBase")).ToArray());
			Assert.Contains("Text [Text: Crystal]", output);
			Assert.Contains("Num [Text: 5]", output);
			Assert.Equal(2, Regex.Matches(output, @"Text_Name \[Text: Ren\]").Count);
		}

		// The settings changed (BGM volume, push and cut-in off) are saved when they close and found again on a
		// second start; the takeover code set twice is sent and the server's code shown.
		[Fact]
		public void SettingsKeptAndTakeoverCodeSet()
		{
			const string Close = "UI_Layout_Quest_Category/Content/Btn_Set/Btn_One/UI_Parts_Btn_NO_Child";
			string run = HostRun.NewRunFolder();
			string first = HostRun.Run(run, HostRun.FirstStartToHome.Concat(Menu("Option", "set BGM/Slider 0.3", "toggle Push/Btn_Choice/Tab_OFF",
				"toggle CutIn/Btn_Choice/Tab_OFF", "frames 30", "press " + Close, "frames 200")).Concat(Menu("Inheritance",
				"set ID/ID/InputField pass1234", "set ID/Pass/InputField pass1234",
				"press UI_Canvas_Menu_Inheritance/UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child", "frames 200",
				"tree UI_Canvas_Window_PopUP(Clone)/UI_Layout_Window/Content/Text")).ToArray());
			Assert.Contains("Text [Text: Your takeover code is stubcode.]", first);
			string second = HostRun.Run(run, new[] { "wait UI_Canvas_Title/Start", "press UI_Canvas_Title/Start", "wait HomeCardRoot/HomeCardImg" }
				.Concat(Menu("Option", "tree UI_Canvas_Menu_Setting")).ToArray());
			Assert.Contains("Slider [Slider: 0.3]", second);
			Assert.Equal(2, Regex.Matches(second, @"Tab_OFF \[Toggle: on\]").Count);
		}

		// A button placed or moved on a copy of the settings is an update against the settings it was copied from.
		[Fact]
		public void ButtonMovedOnACopyIsAnUpdate()
		{
			App.ConfigSave saved = new App.ConfigSave();
			App.ConfigSave edited = (App.ConfigSave)saved.Clone();
			edited.atc_button_custom_info[0] = new App.ConfigSave.actBtnCustomInfo { offsetX = 10 };
			Assert.True(edited.CheckUpdate(saved));
			saved = (App.ConfigSave)edited.Clone();
			edited.atc_button_custom_info[0].offsetX = 20;
			Assert.True(edited.CheckUpdate(saved));
		}
	}
}
