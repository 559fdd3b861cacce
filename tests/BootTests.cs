/*
 * Runs the game through HostRun with a script of commands and checks its boot log: the Boot
 * scene's splash screens, the switch to MainMenu, and a computer ID. That ID is written to
 * config.cfg and reused by a later run, or taken from the ENGINE section when one is given.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	public class BootTests
	{
		[Fact]
		public void BootShowsSplashScreensThenMainMenuAndKeepsTheComputerID()
		{
			HostRun host = new HostRun();
			string log = host.Run("seconds 1\\nscreen\\nseconds 15\\nscreen\\n");
			Assert.Contains("Steamworks [Required] not initialzied!", log);
			Match id = Regex.Match(log, @"GAME Started! Engine v0\.5b, Ep2, .*CID\[([0-9a-f-]{36})\]");
			Assert.True(id.Success, log);
			Assert.Matches(@"scene: Boot\nSplashCanvas/ScreensList/StudioLogo: ", log);
			Assert.Contains("Host: scene MainMenu is active", log);
			Assert.Contains("scene: MainMenu", log);
			Assert.Contains("CID = " + id.Groups[1].Value, File.ReadAllText(Path.Combine(host.Dir, "config.cfg")));
			// A second run of the same HostRun, and so the same folder, must report the ID it
			// saved.
			Assert.Contains("CID[" + id.Groups[1].Value + "]", host.Run("frames 2\\n"));
		}

		[Fact]
		public void ConfiguredComputerIDIsUsed()
		{
			string log = new HostRun("[ENGINE]\nComputerID = tester1\n").Run("frames 2\\n");
			Assert.Contains("CID[tester1]", log);
		}
	}
}
