// The server stand-in (stubs/Server) as a child process on a free port of 127.0.0.1, as a run that
// needs it starts it; Stop ends it and returns what it printed (every request it got).
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Game.Tests
{
	public sealed class StandInServer : IDisposable
	{
		readonly Process _Process;
		readonly StringBuilder _Log = new StringBuilder();
		readonly Task _Reader;

		public string Url { get; }

		/// <summary>config.cfg lines that point the news box at this server.</summary>
		public string NewsConfig { get { return "[NEWSBOX]\nUrlCheckAvailability = " + Url + "newsbox/isavailable\nUrlFetchText = " + Url + "newsbox/\n"; } }

		public StandInServer(string inNewsFile = null)
		{
			ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Server.dll"));
			info.ArgumentList.Add("0");
			if (inNewsFile != null) info.ArgumentList.Add(inNewsFile);
			_Process = Process.Start(info);
			Url = Regex.Match(_Process.StandardOutput.ReadLine() ?? "", @"http://127\.0\.0\.1:\d+/").Value;
			_Reader = Task.Run(() => { string line; while ((line = _Process.StandardOutput.ReadLine()) != null) _Log.AppendLine(line); });
		}

		public string Stop()
		{
			if (!_Process.HasExited) _Process.Kill();
			_Process.WaitForExit();
			_Reader.Wait();
			return _Log.ToString();
		}

		public void Dispose() { Stop(); _Process.Dispose(); }
	}
}
