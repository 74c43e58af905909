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
		// A first start accepts the terms and push notifications, creates the account, names the player and reaches
		// Home; a second start in the same run folder logs in with the saved account (its file is not written again)
		// and goes straight to Home.
		[Fact]
		public void FirstStartReachesHomeAndSecondLogsInWithSavedAccount()
		{
			string run = HostRun.NewRunFolder();
			string first = HostRun.Run(run, HostRun.FirstStartToHome.Append("tree NameBase").ToArray());
			Assert.Contains("Text_Name [Text: Aki]", first);
			string account = Path.Combine(run, "SandBox", "Documents", Convert.ToHexString(MD5.HashData(Encoding.Unicode.GetBytes("account"))).ToLower());
			Assert.True(File.Exists(account));
			DateTime written = File.GetLastWriteTimeUtc(account);

			// The terms, push notifications, name and tutorial are not asked again: Start leads to Home.
			string second = HostRun.Run(run, "wait UI_Canvas_Title/Start", "press UI_Canvas_Title/Start", "wait HomeCardRoot/HomeCardImg", "tree NameBase");
			Assert.Contains("Text_Name [Text: Aki]", second);
			Assert.Equal(written, File.GetLastWriteTimeUtc(account));
		}
	}
}
