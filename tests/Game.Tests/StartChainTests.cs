using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Game.Tests
{
	// Issue 11, the start chain: the program from App.Bootstrap to the title and on to Home, as a player runs it.
	public class StartChainTests
	{
		const string Window = "UI_Canvas_Window_PopUP(Clone)/UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child";
		const string NameOK = "UI_Canvas_Name_PopUP(Clone)/UI_Layout_Window/Content/Btn_Set/Btn_One/UI_Parts_Btn_OK_Child";

		// The server stand-in's player has no name and no tutorial step, so each start names it and skips the tutorial.
		static readonly string[] s_toHome = {
			"wait " + NameOK, "set UI_Canvas_Name_PopUP(Clone)/InputField Aki", "press " + NameOK,
			"wait " + Window, "press " + Window,
			"wait Root/Initialize", "wait " + Window, "press " + Window,
			"wait HomeCardRoot/HomeCardImg", "tree NameBase",
		};

		// A first start accepts the terms and push notifications, creates the account and reaches Home; a second
		// start in the same run folder logs in with the saved account (its file is not written again).
		[Fact]
		public void FirstStartReachesHomeAndSecondLogsInWithSavedAccount()
		{
			string run = HostRun.NewRunFolder();
			string first = HostRun.Run(run, new[] {
				"wait UI_Canvas_Title(Clone)/Start", "press UI_Canvas_Title(Clone)/Start",
				"wait UI_Canvas_Contract_PopUP(Clone)/UI_Parts_Btn_OK_Child", "press UI_Canvas_Contract_PopUP(Clone)/UI_Parts_Btn_OK_Child",
				"wait " + Window, "press " + Window,
			}.Concat(s_toHome).ToArray());
			Assert.Contains("Text_Name [Text: Aki]", first);
			string account = Path.Combine(run, "SandBox", "Documents", Convert.ToHexString(MD5.HashData(Encoding.Unicode.GetBytes("account"))).ToLower());
			Assert.True(File.Exists(account));
			DateTime written = File.GetLastWriteTimeUtc(account);

			string second = HostRun.Run(run, new[] { "wait UI_Canvas_Title(Clone)/Start", "press UI_Canvas_Title(Clone)/Start" }.Concat(s_toHome).ToArray());
			Assert.Contains("Text_Name [Text: Aki]", second);
			Assert.Equal(written, File.GetLastWriteTimeUtc(account));
		}
	}
}
