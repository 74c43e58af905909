using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	// The story playback of the tutorial, taking over an account at the title, and Home's back-to-title, news and
	// banner taps, run as a player runs them.
	public class StoryAndAccountTests
	{
		const string Two = "UI_Canvas_Window_PopUP(Clone)/UI_Layout_Window/Content/Btn_Set/Btn_Two/";
		const string News = "UI_Canvas_Webview_PopUP_Child(Clone)/UI_Layout_Window/Content/UI_Parts_Btn_Close_Child";

		// Home, with the tutorial question of Initialize left out (the last three commands of the first start).
		static string[] UpToTutorial()
		{
			return HostRun.FirstStartToHome.Take(HostRun.FirstStartToHome.Length - 3).ToArray();
		}

		// "No" to skipping the tutorial plays its first story under the scene's UI root: each line types out and waits for a tap, a tap while
		// typing shows the whole line, the log lists the lines shown; Skip asks first, its No goes on with the story and
		// its Skip ends it for the battle.
		[Fact]
		public void TutorialStoryShowsItsLinesOnTaps()
		{
			const string Adv = "UI_Layout_ADV/";
			string output = HostRun.Run(HostRun.NewRunFolder(), UpToTutorial().Concat(new[] {
				"wait Root/Initialize", "wait " + Two + "UI_Parts_Btn_NO_Child", "press " + Two + "UI_Parts_Btn_NO_Child",
				"wait AdvUIRootMain/UI_Canvas_ADV/" + Adv + "Window/Btn_Send", "frames 100", "tree " + Adv + "Window/Window_Message",
				"press " + Adv + "Raycast_Target", "frames 20", "tree " + Adv + "Window/Window_Message",
				"press " + Adv + "Raycast_Target", "frames 2", "tree " + Adv + "Window/Window_Message",
				"press " + Adv + "Window/Btn_Log", "tree Viewport/Content/Log", "press " + Adv + "Window_Log/Position/Btn_Close",
				"press " + Adv + "Window/Btn_Skip", "wait " + Two + "UI_Parts_Btn_NO_Child", "tree UI_Canvas_Window_PopUP(Clone)/UI_Layout_Window/Content/Text",
				"press " + Two + "UI_Parts_Btn_NO_Child", "frames 30", "tree Root", "press " + Adv + "Window/Btn_Skip", "wait " + Two + "UI_Parts_Btn_OK_Child",
				"press " + Two + "UI_Parts_Btn_OK_Child", "wait Root/Battle", "tree Root" }).ToArray()).Replace("\r", "");
			string[] shown = output.Split('\n').Where(l => l.Contains("Text_Message")).Select(l => l.Trim()).ToArray();
			const string Line2 = "Text_Message [Text: I am ready. I will drive them back.]";
			Assert.DoesNotContain("not found: AdvUIRootMain", output);	// the story's canvas stands under the scene's UI root
			Assert.Equal(3, shown.Length);
			Assert.Equal("Text_Message [Text: Wake up! Grunts are at the village gate.]", shown[0]);
			Assert.True(shown[1].Length < Line2.Length - 1 && Line2.StartsWith(shown[1].TrimEnd(']')), shown[1]);
			Assert.Equal(Line2, shown[2]);
			Assert.Contains("Text [Text: Mentor：\\nWake up! Grunts are at the village gate.\\n\\nHero：\\nI am ready. I will drive them back.\\n\\n]", output);
			Assert.Contains("Text [Text: Skip the rest of this story?", output);
			Assert.Contains("ok\nRoot\n  Adventure\n", output);
			Assert.Contains("ok\nRoot\n  Battle\n", output);
		}

		// The tutorial's stories and steps, and the tips: "No" to skipping plays the tutorial story, the tutorial battle won on its tips, the next story,
		// the boss battle (its tips hold the clock until closed), the last story, then from Home the story battle with its
		// result and the gacha tutorial's draw, back to Home; the server keeps each step, and no loading screen's tips fail.
		[Fact]
		public void TutorialPathPlaysStoriesAndBattlesToHome()
		{
			const string Adv = "UI_Layout_ADV/Window/";
			const string Tip = "UI/Common//UI_Layout_Window/Content/";	// the battle's tips window, named after its folder
			const string Attack = "UI_Layout_Battle/Null_Btn_Action/Button_AT";
			Func<int, IEnumerable<string>> fight = n => Enumerable.Repeat(new[] { "press " + Attack, "tree " + Tip + "Text", "press " + Tip + "UI_Parts_Btn_Normal_Child", "frames 10" }, n).SelectMany(c => c);
			string[] story = { "wait " + Adv + "Btn_Auto", "frames 100", "tree " + Adv + "Window_Message", "toggle " + Adv + "Btn_Auto" };
			string run = HostRun.NewRunFolder();
			string output = HostRun.Run(run, UpToTutorial().Concat(new[] {
				"wait Root/Initialize", "wait " + Two + "UI_Parts_Btn_NO_Child", "press " + Two + "UI_Parts_Btn_NO_Child" }).Concat(story)
				.Concat(new[] { "wait Root/Battle", "wait " + Tip + "UI_Parts_Btn_Normal_Child", "tree " + Tip + "Text" }).Concat(fight(30)).Concat(story)
				.Concat(new[] { "wait Root/Battle", "wait " + Tip + "UI_Parts_Btn_Normal_Child", "tree " + Tip + "Text", "tree UI_Layout_Battle/Time", "frames 300",
					"tree UI_Layout_Battle/Time" }).Concat(fight(40)).Concat(story)
				.Concat(new[] { "wait HomeCardRoot/HomeCardImg" }).Concat(HostRun.Sortie)
				.Concat(Enumerable.Repeat(new[] { "press " + Attack, "frames 25" }, 30).SelectMany(c => c))
				.Concat(new[] { "wait RepeatRewardDialog(Clone)/UI_Layout_Window/Content/Btn_Set/Btn_One", "press RepeatRewardDialog(Clone)/UI_Layout_Window/Content/Btn_Set/Btn_One",
					"press UI_Layout_BattleResult/Category/Button_Next", "frames 300", "press UI_Layout_BattleResult/Category_2/Button/Btn_QuestChoice",
					"wait HomeCardRoot/HomeCardImg", "press Button_All/Button_Gasya", "wait Btn_Two/UI_Parts_Btn_OK_Child_R", "frames 60",
					"press Btn_Two/UI_Parts_Btn_OK_Child_R", "wait hit", "frames 60", "back", "wait Content_Result/Label", "tree Content_Result/Label", "press UI_Canvas_Footer/Button_Back",
					"frames 60", "press UI_Canvas_Footer/Button_Back", "frames 60", "tree Root" }).ToArray()).Replace("\r", "");
			Assert.Contains("Text_Message [Text: Wake up! Grunts are at the village gate.]", output);
			Assert.Contains("Text [Text: Enemies are coming! Move with the pad and tap attack to fight.]", output);
			Assert.Contains("Text [Text: More enemies! The skill button is open now: try it.]", output);	// stays until closed
			Assert.Contains("Text [Text: Defeat all the enemies to win.]", output);
			Assert.Contains("Text_Message [Text: Well fought. But the ground is shaking...]", output);
			Assert.Contains("Text [Text: A boss! Watch its life gauge at the top.]", output);
			string[] clock = Regex.Matches(output, @"Time\n  Text_Num \[Text: (\d+)\]").Select(m => m.Groups[1].Value).ToArray();
			Assert.Equal(clock[0], clock[1]);
			Assert.Contains("Text_Message [Text: You beat their leader. The village is safe.]", output);
			Assert.Contains("Label\n  Text [Text: Results]", output);
			string home = output.Substring(output.LastIndexOf("\nRoot\n") + 1);
			Assert.StartsWith("Root\n  Home\n", home);
			Assert.False(home.StartsWith("Root\n  Home\n    "), home);
			Assert.DoesNotContain("TutorialDialogCtrl", output);
			Assert.DoesNotContain("Exception", output);	// nor a fallen Grunt left in the battle's push list
			Assert.Contains("\"tutorialStep\":\"GASHA_CLEAR\"", File.ReadAllText(Path.Combine(run, "server-player.json")));
		}

		// The title's Transfer button with a uid and code creates an account, takes the other one over and shows
		// its uid on the title.
		[Fact]
		public void TakeoverAtTitleShowsTheTakenUid()
		{
			const string Popup = "UI_Canvas_ID_PopUP/";
			const string Close = "UI_Canvas_Window_PopUP(Clone)/UI_Layout_Window/Content/Btn_Set/Btn_One/UI_Parts_Btn_OK_Child";
			string output = HostRun.Run(HostRun.NewRunFolder(), "wait UI_Canvas_Title/Start", "press UI_Canvas_Title/Takeover",
				"wait " + Popup + "Input_UID", "set " + Popup + "Input_UID 123456789", "set " + Popup + "Input_Code pass1234",
				"press " + Popup + "UI_Parts_Btn_OK_Child", "wait " + Close, "press " + Close, "frames 30", "tree UI_Canvas_Title");
			Assert.Contains("Text_UserID [Text: ID: 123456789]", output);
		}

		// Home's back button asks, and Yes reboots the app to the title.
		[Fact]
		public void BackFromHomeRebootsToTitle()
		{
			string output = HostRun.Run(HostRun.NewRunFolder(), HostRun.FirstStartToHome.Concat(new[] {
				"press UI_Canvas_Footer/Button_Back", "wait " + Two + "UI_Parts_Btn_OK_Child", "press " + Two + "UI_Parts_Btn_OK_Child",
				"wait UI_Canvas_Title/Start", "tree UI_Canvas_Title" }).ToArray());
			Assert.DoesNotContain("not found", output);
			Assert.Contains("Takeover [Button: ]", output);
		}

		// The news button opens the news web view, and its close button closes it.
		[Fact]
		public void NewsButtonOpensAndClosesNewsView()
		{
			string output = HostRun.Run(HostRun.NewRunFolder(), HostRun.FirstStartToHome.Concat(new[] {
				"press UI_Canvas_Home/UI_Layout_Home/Header/UI_Parts_Btn_News_Child", "wait " + News, "frames 60", "press " + News,
				"frames 60", "tree UI_Canvas_Webview_PopUP_Child(Clone)" }).ToArray());
			string[] notFound = output.Replace("\r", "").Split('\n').Where(l => l.StartsWith("not found")).ToArray();
			Assert.Equal(new[] { "not found: UI_Canvas_Webview_PopUP_Child(Clone)" }, notFound);
		}

		// A tap on Home's banner spans a frame: the banner's swipe reads the touch going down (Input) on the banner (a
		// raycast) and its going up, and opens the banner's news web view.
		[Fact]
		public void BannerTapOpensNewsView()
		{
			string output = HostRun.Run(HostRun.NewRunFolder(), HostRun.FirstStartToHome.Concat(new[] {
				"wait UI_Layout_Home/Banner/Alpha/0", "tree UI_Canvas_Webview_PopUP_Child(Clone)", "press UI_Layout_Home/Banner/Alpha/0",
				"wait " + News + " 10" }).ToArray());
			string[] notFound = output.Replace("\r", "").Split('\n').Where(l => l.StartsWith("not found")).ToArray();
			Assert.Equal(new[] { "not found: UI_Canvas_Webview_PopUP_Child(Clone)" }, notFound);
		}
	}
}
