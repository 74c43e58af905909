using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	// Issue 8, the download part: the Download scene fetches the packs from the server stand-in.
	public class DownloadTests
	{
		// A first start downloads the localize pack into the cache, and Home shows a text that only the pack holds;
		// a second start finds the cached file intact and doesn't download it again.
		[Fact]
		public void FirstStartDownloadsLocalizePackAndSecondKeepsIt()
		{
			string run = HostRun.NewRunFolder();
			string first = HostRun.Run(run, HostRun.FirstStartToHome.Append("tree Notice").ToArray());
			Assert.Contains("Pos [Text: Missions]", first);
			string cached = Path.Combine(run, "SandBox", "Library", "Caches", "Localize", "ja", "Localize.txt");
			Assert.True(File.Exists(cached));
			DateTime written = File.GetLastWriteTimeUtc(cached);

			string second = HostRun.Run(run, "wait UI_Canvas_Title/Start", "press UI_Canvas_Title/Start", "wait HomeCardRoot/HomeCardImg", "tree Notice");
			Assert.Contains("Pos [Text: Missions]", second);
			Assert.Equal(written, File.GetLastWriteTimeUtc(cached));
		}
	}
}
