// Runs the host as a player would: its own copy of the program (so config.cfg is its own), its own
// persistent data, an input script on stdin; returns what it printed.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class HostRun
	{
		/// <summary>Runs of this test process, each in its own folder (the log is kept there as log.txt).</summary>
		public static readonly string sRuns = Path.Combine(Path.GetTempPath(), "hostruns");
		public string Dir { get; } = Path.Combine(sRuns, Guid.NewGuid().ToString("N"));

		/// <summary>The build's flags (the host's HOST_BUILD), e.g. "_IsTesterBuild _IsDemo".</summary>
		public string Build { get; set; }

		public HostRun(string config = null)
		{
			Directory.CreateDirectory(Dir);
			foreach (string f in new[] { "Host.dll", "Host.runtimeconfig.json", "Game.dll", "Stubs.dll" })
				File.Copy(Path.Combine(AppContext.BaseDirectory, f), Path.Combine(Dir, f));
			string data = Path.Combine(AppContext.BaseDirectory, "data");
			foreach (string f in Directory.GetFiles(data, "*", SearchOption.AllDirectories))
			{
				string to = Path.Combine(Dir, "data", Path.GetRelativePath(data, f));
				Directory.CreateDirectory(Path.GetDirectoryName(to));
				File.Copy(f, to);
			}
			if (config != null) File.WriteAllText(Path.Combine(Dir, "config.cfg"), config);
		}

		public string Run(string script)
		{
			ProcessStartInfo info = new ProcessStartInfo("dotnet", "Host.dll") { WorkingDirectory = Dir, RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
			info.Environment["PERSISTENT_DATA_PATH"] = Path.Combine(Dir, "persistent");
			info.Environment["HOST_BUILD"] = Build ?? "";
			using Process p = Process.Start(info);
			var output = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(script.Replace("\\n", "\n"));
			p.StandardInput.Close();
			Assert.True(p.WaitForExit(120000), "host timed out");
			File.WriteAllText(Path.Combine(Dir, "log.txt"), output.Result);
			return output.Result;
		}
	}
}
