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
