using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	// The story playback of the tutorial, taking over an account at the title, and Home's back-to-title, news and
	// support-history jobs, run as a player runs them.
	public class StoryAndAccountTests
	{
		const string Two = "UI_Canvas_Window_PopUP(Clone)/UI_Layout_Window/Content/Btn_Set/Btn_Two/";
		const string News = "UI_Canvas_Webview_PopUP_Child(Clone)/UI_Layout_Window/Content/UI_Parts_Btn_Close_Child";

		// Home, with the tutorial question of Initialize left out (the last three commands of the first start).
		static string[] UpToTutorial()
		{
			return HostRun.FirstStartToHome.Take(HostRun.FirstStartToHome.Length - 3).ToArray();
		}

		// O1: "No" to skipping the tutorial plays the tutorial story; its end leads to the tutorial battle.
		[Fact]
		public void TutorialStoryPlaysToItsEndAndEntersBattle()
		{
			string output = HostRun.Run(HostRun.NewRunFolder(), UpToTutorial().Concat(new[] {
				"wait Root/Initialize", "wait " + Two + "UI_Parts_Btn_NO_Child", "press " + Two + "UI_Parts_Btn_NO_Child",
				"wait Root/Adventure", "wait Root/Battle", "tree Root" }).ToArray());
			Assert.DoesNotContain("not found", output);
			Assert.Contains("Root\n  Battle", output.Replace("\r", ""));
		}

		// S11: the title's Transfer button with a uid and code creates an account, takes the other one over and shows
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

		// M5: Home's back button asks, and Yes reboots the app to the title.
		[Fact]
		public void BackFromHomeRebootsToTitle()
		{
			string output = HostRun.Run(HostRun.NewRunFolder(), HostRun.FirstStartToHome.Concat(new[] {
				"press UI_Canvas_Footer/Button_Back", "wait " + Two + "UI_Parts_Btn_OK_Child", "press " + Two + "UI_Parts_Btn_OK_Child",
				"wait UI_Canvas_Title/Start", "tree UI_Canvas_Title" }).ToArray());
			Assert.DoesNotContain("not found", output);
			Assert.Contains("Takeover [Button: ]", output);
		}

		// M4: the news button opens the news web view, and its close button closes it.
		[Fact]
		public void NewsButtonOpensAndClosesNewsView()
		{
			string output = HostRun.Run(HostRun.NewRunFolder(), HostRun.FirstStartToHome.Concat(new[] {
				"press UI_Canvas_Home/UI_Layout_Home/Header/UI_Parts_Btn_News_Child", "wait " + News, "frames 60", "press " + News,
				"frames 60", "tree UI_Canvas_Webview_PopUP_Child(Clone)" }).ToArray());
			string[] notFound = output.Replace("\r", "").Split('\n').Where(l => l.StartsWith("not found")).ToArray();
			Assert.Equal(new[] { "not found: UI_Canvas_Webview_PopUP_Child(Clone)" }, notFound);
		}

		// M4: a tap on Home's banner spans a frame: the banner's swipe reads the touch going down (Input) on the banner (a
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
