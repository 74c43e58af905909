using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Game.Tests
{
	// The start chain, with the Download scene: the program from App.Bootstrap to the title and
	// on to Home, as a player runs it.
	public class StartChainTests
	{
		// A first start accepts the terms and push notifications, creates the account, names the player, downloads the
		// localize pack into the cache and reaches Home, which shows the name and a text that only the pack holds; a
		// second start in the same run folder logs in with the saved account and goes straight to Home, neither file
		// written again.
		[Fact]
		public void FirstStartReachesHomeAndSecondLogsInWithSavedAccountAndPack()
		{
			string run = HostRun.NewRunFolder();
			string first = HostRun.Run(run, HostRun.FirstStartToHome.Concat(new[] { "tree NameBase", "tree Notice" }).ToArray());
			string account = Path.Combine(run, "SandBox", "Documents", Convert.ToHexString(MD5.HashData(Encoding.Unicode.GetBytes("account"))).ToLower());
			string pack = Path.Combine(run, "SandBox", "Library", "Caches", "Localize", "ja", "Localize.txt");
			DateTime[] written = { File.GetLastWriteTimeUtc(account), File.GetLastWriteTimeUtc(pack) };

			// The terms, push notifications, name and tutorial are not asked again: Start leads to Home.
			string second = HostRun.Run(run, "wait UI_Canvas_Title/Start", "press UI_Canvas_Title/Start", "wait HomeCardRoot/HomeCardImg", "tree NameBase", "tree Notice");
			foreach (string output in new[] { first, second })
			{
				Assert.Contains("Text_Name [Text: Aki]", output);
				Assert.Contains("Pos [Text: Missions]", output);
			}
			Assert.True(File.Exists(account) && File.Exists(pack));
			Assert.Equal(written, new[] { File.GetLastWriteTimeUtc(account), File.GetLastWriteTimeUtc(pack) });
		}
	}
}
