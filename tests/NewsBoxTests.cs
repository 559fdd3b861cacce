/*
 * Checks the main menu's news box against a local StandInServer. A served news file shows as text,
 * and an unavailable answer shows nothing. A failed fetch shows the offline message unless
 * ShowOfflineMessage is 0, and Enabled = 0 keeps the box out of the log.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
	public class NewsBoxTests
	{
		const string ToMenu = "seconds 17\\nscreen\\n";
		const string Offline = "uiMainMenu/NewsBox/txtNews: The news box is offline. Check back later!";

		static string NewsFile()
		{
			// Writes the news text into a fresh temp directory for the server to serve.
			string file = Path.Combine(World.TempDir(), "news.txt");
			File.WriteAllText(file, "Extra! The second edition is out.\n");
			return file;
		}

		[Fact]
		public void TheNewsBoxAsksTheServerThenShowsItsText()
		{
			using StandInServer server = new StandInServer(NewsFile());
			string log = new HostRun(server.NewsConfig + "[ENGINE]\nComputerID = tester 1\n").Run(ToMenu);
			Assert.Contains("uiMainMenu/NewsBox/txtNews: Extra! The second edition is out.", log);
			// The request carries isLegit=0, the ComputerID with its space encoded as +, and
			// sv=1.0.
			Assert.Contains("Server: GET /newsbox/isavailable?isLegit=0&cid=tester+1&sv=1.0", server.Stop());
		}

		[Fact]
		public void UnavailableNewsShowNothingAndAFailedFetchTheOfflineMessageWhenSet()
		{
			using StandInServer server = new StandInServer();
			// Without a news file the server answers "not available", so no news text is printed.
			string log = new HostRun(server.NewsConfig).Run(ToMenu);
			Assert.Contains("NewsBox Fetched as Not Available.", log);
			Assert.DoesNotContain("txtNews", log);
			server.Stop();

			// After Stop the server no longer answers, so this fetch fails.
			log = new HostRun(server.NewsConfig).Run(ToMenu);
			Assert.Contains("NewsBox failed to fetch, error: ", log);
			Assert.Contains(Offline, log);
			log = new HostRun(server.NewsConfig + "ShowOfflineMessage = 0\n").Run(ToMenu);
			Assert.Contains("NewsBox failed to fetch, error: ", log);
			Assert.DoesNotContain("txtNews", log);

			// With the box disabled, no NewsBox line is logged at all.
			log = new HostRun("[NEWSBOX]\nEnabled = 0\n").Run(ToMenu);
			Assert.DoesNotContain("NewsBox", log);
		}
	}
}
