using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Game.Tests
{
	// Runs the program as a player runs it: the host, with the server stand-in in it, in a process of its
	// own, fed the typed commands of the player loop; gives back what it printed.
	public static class HostRun
	{
		static int s_port = 18000 + new Random().Next(1000) * 10;

		const string Window = "UI_Canvas_Window_PopUP(Clone)/UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child";
		const string NameOK = "UI_Canvas_Name_PopUP(Clone)/UI_Layout_Window/Content/Btn_Set/Btn_One/UI_Parts_Btn_OK_Child";

		// The typed commands of a first start, from the title to Home: terms and push notifications accepted,
		// the player named Aki, the tutorial skipped.
		public static readonly string[] FirstStartToHome = {
			"wait UI_Canvas_Title/Start", "press UI_Canvas_Title/Start",
			"wait UI_Canvas_Contract_PopUP(Clone)/UI_Parts_Btn_OK_Child", "press UI_Canvas_Contract_PopUP(Clone)/UI_Parts_Btn_OK_Child",
			"wait " + Window, "press " + Window,
			"wait " + NameOK, "set UI_Canvas_Name_PopUP(Clone)/InputField Aki", "press " + NameOK,
			"wait " + Window, "press " + Window,
			"wait Root/Initialize", "wait " + Window, "press " + Window,
			"wait HomeCardRoot/HomeCardImg",
		};

		// From Home, the sortie of the story chapter's first stage: Home's Quest button, the chapter, the stage and the
		// decision buttons of the helper and party screens, three commands a screen; then the Grunts walk up.
		public static readonly string[] Sortie = {
			"press UI_Canvas_Footer/UI_Layout_Footer/Button_All/Button_Quest", "wait Viewport/Content/0/Story", "frames 100",
			"press Viewport/Content/0/Story", "wait UI_Layout_Quest_Story/Btn_Decision", "frames 100",
			"press UI_Layout_Quest_Story/Btn_Decision", "wait UI_Canvas_Quest_Friend/UI_Layout_Quest_PartySelect/Btn_Decision", "frames 100",
			"press UI_Canvas_Quest_Friend/UI_Layout_Quest_PartySelect/Btn_Decision", "wait UI_Canvas_Quest_PartySelect/UI_Layout_Quest_PartySelect/Btn_Decision", "frames 100",
			"press UI_Canvas_Quest_PartySelect/UI_Layout_Quest_PartySelect/Btn_Decision", "wait UI_Layout_Battle/Null_Btn_Action/Button_AT", "frames 300",
		};

		public static string NewRunFolder()
		{
			return Directory.CreateTempSubdirectory("game-run-").FullName;
		}

		public static string Run(string runFolder, params string[] commands)
		{
			ProcessStartInfo psi = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
			psi.ArgumentList.Add("--port");
			psi.ArgumentList.Add(Interlocked.Increment(ref s_port).ToString());
			psi.ArgumentList.Add("--run");
			psi.ArgumentList.Add(runFolder);
			using (Process p = Process.Start(psi))
			{
				var error = p.StandardError.ReadToEndAsync();
				var output = p.StandardOutput.ReadToEndAsync();
				foreach (string c in commands)
					p.StandardInput.WriteLine(c);
				p.StandardInput.WriteLine("quit");
				if (!p.WaitForExit(300000))
					p.Kill(true);
				return output.Result + error.Result;
			}
		}
	}
}
