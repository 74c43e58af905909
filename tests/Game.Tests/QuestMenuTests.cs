using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	// The quest menus from Home, as a player runs them: choosing a quest, a helper and a party, the sortie, and the
	// party, support deck, card and library menus.
	public class QuestMenuTests
	{
		const string Story = "Viewport/Content/0/Story";
		const string StoryOK = "UI_Layout_Quest_Story/Btn_Decision";
		const string FriendOK = "UI_Canvas_Quest_Friend/UI_Layout_Quest_PartySelect/Btn_Decision";
		const string PartyOK = "UI_Canvas_Quest_PartySelect/UI_Layout_Quest_PartySelect/Btn_Decision";

		// The sortie's first screens (Home's Quest button, the story chapter, its first stage, the helper), followed by the
		// given commands.
		static string Run(int screens, params string[] commands)
		{
			return HostRun.Run(HostRun.NewRunFolder(), HostRun.FirstStartToHome.Concat(HostRun.Sortie.Take(screens * 3)).Concat(commands).ToArray());
		}

		// The quest categories list the server's map progress, the story tab its chapters and the other tab its
		// events; an event opens with its stages from the quest play list.
		[Fact]
		public void QuestCategoryListsMapsAndEventListsStages()
		{
			string output = Run(1, "tree " + Story, "toggle Tab_All/1", "frames 30", "tree Viewport/Content/0/Quest",
				"press Viewport/Content/0/Quest", "wait UI_Layout_Quest_Event/Label", "frames 100", "tree UI_Layout_Quest_Event/Fade/Stage");
			Assert.Contains("Text [Text: Chapter 1]", output);
			Assert.Contains("Text [Text: Event 1]", output);
			Assert.Contains("Text_Quest_Name [Text: Event Quest]", output);
		}

		// The helper list shows the server's helper with its support card, and the empty row last.
		[Fact]
		public void QuestFriendListsHelpers()
		{
			string output = Run(3, "tree Window/Friend");
			Assert.Contains("Text [Text: Friend]", output);
			Assert.Contains("Text_Point [Text: ＋10]", output);
			Assert.Contains("Text [Text: No helper]", output);
		}

		// The party screen shows the main deck; its decision button starts the quest and enters the battle scene,
		// which loads the player's character of the server's answer.
		[Fact]
		public void PartySelectSortieEntersBattle()
		{
			string output = Run(4, "tree PartyName", "press " + PartyOK, "wait ChrResObject/character/ch10001.assetbundle", "tree ChrResObject");
			Assert.Contains("Text [Text: Party 1]", output);
			Assert.Contains("character/ch10001.assetbundle", output);
		}

		// The second stage admits only a character kind that the party lacks: the sortie is refused with a
		// dialog and no battle starts.
		[Fact]
		public void PartySelectRefusesPartyOutsideQuestRule()
		{
			string output = Run(2, "press Viewport/Content/1", "frames 30", "press " + StoryOK, "wait " + FriendOK, "frames 100",
				"press " + FriendOK, "wait " + PartyOK, "frames 100", "press " + PartyOK, "frames 100", "tree UI_Layout_Window/Content/Text", "tree ChrResObject");
			Assert.Contains("Text [Text: Only  can go on this quest.]", output);
			Assert.Contains("not found: ChrResObject", output);
		}

		// The fight of a battle as typed: the Grunts walk up, the attack button is tapped until one falls (the clear
		// count), then the result window's reward dialog is closed and its next button taken
		static readonly string[] Win = new string[] { "wait UI_Layout_Battle/Null_Btn_Action/Button_AT", "frames 300" }
			.Concat(Enumerable.Repeat(new string[] { "press UI_Layout_Battle/Null_Btn_Action/Button_AT", "frames 25" }, 30).SelectMany(c => c))
			.Concat(new string[] { "wait RepeatRewardDialog(Clone)/UI_Layout_Window/Content/Btn_Set/Btn_One",
				"tree UI_Layout_BattleResult/Base_StageName", "tree UI_Layout_BattleResult/Category",
				"press RepeatRewardDialog(Clone)/UI_Layout_Window/Content/Btn_Set/Btn_One", "press UI_Layout_BattleResult/Category/Button_Next" }).ToArray();

		// The sortie's battle is won by the attack button; EndQuest's rank and money show in the result window,
		// whose next stage button starts the quest after it, and that one's quest choice button goes back to the quest
		// screen through Home, which loads its character without an error.
		[Fact]
		public void BattleWonShowsResultAndGoesToNextStageAndQuestChoice()
		{
			const string Buttons = "UI_Layout_BattleResult/Category_2/Button/";
			string output = Run(4, new string[] { "press " + PartyOK }.Concat(Win)
				.Concat(new string[] { "wait " + Buttons + "Btn_NextStage", "press " + Buttons + "Btn_NextStage", "frames 300" }).Concat(Win)
				.Concat(new string[] { "frames 300", "press " + Buttons + "Btn_QuestChoice", "wait " + StoryOK }).ToArray());
			Assert.Contains("Text_StageName [Text: Quest 1]", output);
			Assert.Contains("ImaTex_Master_00 [Image: UI_BattleResult_Text_Rank_Master_00]", output);
			Assert.Contains("Text_Score_Num [Text: 100]", output);
			Assert.Contains("Text_StageName [Text: Quest 2]", output);
			Assert.DoesNotContain("not found: " + StoryOK, output);
			Assert.DoesNotContain("LoadCharacter", output);
		}

		// A long press on the party's card opens its details; the lock turned on is sent when they close, and
		// the card shows the lock of the server's answer. A long press on the party's character opens its details.
		[Fact]
		public void CardDetailsLockIsSentAndShown()
		{
			string output = Run(4, "hold Select/Card/UI_Parts_Card_Child_1", "wait Right_Window/Btn_Lock", "frames 50",
				"toggle Right_Window/Btn_Lock", "press UI_Layout_CardDetails/Content/UI_Parts_Btn_NO_Child", "frames 200", "tree UI_Parts_Card_Child_1",
				"hold Chara/Chara_1/UI_Parts_Cha_Child", "wait UI_Canvas_CharDetails", "frames 100", "tree UI_Canvas_CharDetails");
			Assert.Contains("Icon_LocK\n", output.Replace("\r", ""));
			Assert.Contains("Text_Total [Text: Total]", output);
		}

		// Home's Dojo button, then the given commands.
		static string Dojo(params string[] commands)
		{
			string[] dojo = { "press UI_Canvas_Footer/UI_Layout_Footer/Button_All/Button_Dojo", "wait ModeButton/Edit/Btn_EditParty", "frames 100" };
			return HostRun.Run(HostRun.NewRunFolder(), HostRun.FirstStartToHome.Concat(dojo).Concat(commands).ToArray());
		}

		// The party editor shows the main deck and its tabs, the first on; another tab turns it off; a new name
		// passes the server's name check, and going back saves the deck (SetDeckData) before the editor closes.
		[Fact]
		public void EditPartyRenamesAndSavesOnBack()
		{
			string output = Dojo("press ModeButton/Edit/Btn_EditParty", "wait UI_Layout_Party/Title/Btn_Edit", "frames 100", "tree Title/Text_Name",
				"tree UI_Layout_Party/Tab_All", "toggle UI_Layout_Party/Tab_All/2", "frames 30", "tree UI_Layout_Party/Tab_All",
				"press UI_Layout_Party/Title/Btn_Edit", "set Title/Form_Name/InputField Team", "frames 50", "tree Title/Text_Name",
				"press UI_Canvas_Footer/Button_Back", "frames 300", "tree UI_Canvas_Party");
			Assert.Contains("Text_Name [Text: Party 1]", output);
			Assert.Contains("Tab_All\n  0 [Toggle: on]\n  1 [Toggle: off]\n  2 [Toggle: off]", output.Replace("\r", ""));
			Assert.Contains("Tab_All\n  0 [Toggle: off]\n  1 [Toggle: off]\n  2 [Toggle: on]", output.Replace("\r", ""));
			Assert.Contains("Text_Name [Text: Team]", output);
			Assert.Contains("not found: UI_Canvas_Party", output);
		}

		// The skill dialog of the main character's first card: Best fills the two empty slots with the cards that
		// follow the character's attack, Reset empties all four.
		[Fact]
		public void EditPartySkillDialogBestAndReset()
		{
			const string Dialog = "UI_Canvas_Party_Select_PopUP_New(Clone)/UI_Layout_PartySelect/Content/Point/";
			string output = Dojo("press ModeButton/Edit/Btn_EditParty", "wait UI_Layout_Party/Title/Btn_Edit", "frames 100",
				"press Cha1/UI_Btn_Card/Pos/Point/UI_Parts_Card_Child1", "wait " + Dialog + "Title/Btn_Best", "frames 60", "tree " + Dialog + "Config",
				"press " + Dialog + "Title/Btn_Best", "frames 30", "tree " + Dialog + "Config", "press " + Dialog + "Title/Btn_Reset", "frames 30",
				"tree " + Dialog + "Config");
			IEnumerable<int> empty = output.Replace("\r", "").Split("\nConfig\n").Skip(1).Select(t => Regex.Matches(t.Split("\nok\n")[0], "\n      Pos \\(inactive\\)").Count);
			Assert.Equal(new[] { 2, 0, 4 }, empty);
		}

		// The support deck shows the server's card in the free slot; emptying the slot and going back sends the
		// changed deck (SetSupportCardData) before the editor closes. The menu's footer Quest then ends the Dojo for the quest screen.
		[Fact]
		public void EditSupportEmptiesSlotAndSavesOnBack()
		{
			const string Slot = "Support1/UI_Btn_Cha/Pos/PointBill/UI_Parts_Bill_Child";
			string output = Dojo("press ModeButton/Edit/Btn_EditSupport", "wait " + Slot, "frames 100", "tree Support1/UI_Btn_Cha/Pos/Point/Text_Lv_Num",
				"press " + Slot, "frames 100", "press Viewport/Content/0", "frames 100", "tree Support1/UI_Btn_Cha/Pos/Point/Text_Lv_Num",
				"press UI_Canvas_Footer/Button_Back", "frames 300", "tree UI_Canvas_Support",
				"press UI_Canvas_Footer/Button_Menu", "frames 60", "press Button_All/Button_Quest", "wait " + Story + " 20", "tree Root");
			Assert.Contains("Text_Lv_Num [Text: Lv.1]", output);
			Assert.Contains("Text_Lv_Num [Text: Lv.--]", output);
			Assert.Contains("not found: UI_Canvas_Support", output);
			Assert.Contains("Root\n  Home\n    QuestCategory\n", output.Replace("\r", ""));
		}

		// The menu's library opens the card dictionary, which lists the cards of the server's library data.
		[Fact]
		public void ArchiveListsLibraryCards()
		{
			string output = HostRun.Run(HostRun.NewRunFolder(), HostRun.FirstStartToHome.Concat(new string[] {
				"press UI_Canvas_Footer/Button_Menu", "frames 100", "press Content/Button_Archive",
				"wait BtnDictionaryKenkiC/UI_Parts_Btn_OK_Child", "frames 100", "press BtnDictionaryKenkiC/UI_Parts_Btn_OK_Child", "frames 300",
				"tree UI_Layout_Menu_Card_List" }).ToArray());
			Assert.Contains("Text_Num [Text: 02/02]", output);
			Assert.Contains("item_1 [Button: ]", output);
		}
	}
}
