/*
 * Drives a new game into the street's shop zone through the host's scripted input, then checks the
 * shop screen's contents, what buying does, how the shop closes, and what reaches the save file.
 * Each test builds a script from the shared prefixes, with ToShop then Open or a zone click, and
 * appends its own commands. It then splits the returned log into the screen dumps that each
 * "screen" command adds. Assertions match the dumped object paths with their texts, together with
 * the log lines the shop writes. The script steps are joined by the two characters backslash and
 * n, not by a newline.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The shop from a new game (day -1, 50 in the pocket): its zone at x 38 in the street, the screen it spawns.</summary>
	public class ShopTests
	{
		// Stop by stop (the neighbour, the notice board, the door) into the shop's zone, the player walking each time.
		const string ToShop = "seconds 16\\nclick uiMainMenu/Panels/Main/btnLoadOrStart\\nseconds 3\\n"
			+ "hold RightArrow 2.8\\nhold RightArrow 2.8\\nhold RightArrow 2.7\\nhold RightArrow 2.2\\nseconds 1\\n";
		/// <summary>
		/// Submit opens the shop from inside its zone, and the two seconds let the screen spawn
		/// before the next step.
		/// </summary>
		const string Open = "press Submit\\nseconds 2\\n";
		const string Shop = "HeadlinerEp2ShopScreen(Clone)/";
		const string Item = Shop + "Items/Content/Item(Clone)";
		/// <summary>
		/// The close button's text is present only while the shop screen is up, so its absence
		/// means the shop has closed.
		/// </summary>
		const string Shown = Shop + "btnClose/Text: Close";
		const string Hud = "uiGameHUD/btnPause/Text: Pause";

		/// <summary>
		/// Each "screen" command starts its dump with "scene: ", so Skip(1) drops the log before
		/// the first dump. Each element still runs on to the next dump and carries the log lines in
		/// between.
		/// </summary>
		static string[] Screens(string log) { return log.Split("scene: ").Skip(1).ToArray(); }
		/// <summary>
		/// The trailing newline keeps Title("Dog Food") from matching the line for "Dog Food
		/// Bundle".
		/// </summary>
		static string Title(string inTitle) { return "/txtItemTitle: " + inTitle + "\n"; }

		[Fact]
		public void TheZoneOpensTheShopWithTheItemsWhoseScriptsPassAndNoHud()
		{
			// The shop is opened with the pointer on the zone's icon instead of Submit.
			string log = new HostRun().Run(ToShop + "click izShop/OuterIcon\\nseconds 2\\nscreen\\n");
			string shop = Screens(log)[0];
			Assert.Contains(Shop + "StoreLogoNormal/Text: Corner Shop", shop);
			Assert.Contains(Shop + "txtMoneys: 50", shop);
			Assert.Contains(Item + "/txtItemDescription: A bag of crunchy kibble. Fills the bowl at home once.", shop);
			Assert.Contains(Item + "/txtItemPrice: 8ʯ", shop);
			foreach (string title in new[] { "Dog Food", "Dog Food Bundle", "Wall Paint", "Bunch of Flowers", "Deluxe Radio" })
				Assert.Contains(Title(title), shop);
			// Sold from day 1 on; only for an adopted drone.
			Assert.DoesNotContain(Title("Lottery Ticket"), shop);
			// A drone battery needs an adopted drone, and a new game has none.
			Assert.DoesNotContain(Title("Drone Battery"), shop);
			// The HUD's pause button is hidden while the shop is open.
			Assert.DoesNotContain(Hud, shop);
		}

		[Fact]
		public void BuyingTakesThePriceRunsTheOnBuyScriptAndDropsAnItemAtItsCapButNotWithoutMoney()
		{
			// One run covers both buys and a refused buy, so the balance carries over from one
			// screen to the next.
			HostRun host = new HostRun();
			// The second item by keys (the list's viewport following it), the first by the pointer.
			string log = host.Run(ToShop + Open + "press DownArrow\\nseconds 0.5\\ninspect " + Shop + "Items\\npress Submit\\nclick " + Item + "[1]/btnBuy\\nscreen\\n"
				+ "click " + Item + "[4]/btnBuy\\nsounds\\nscreen\\n");
			string[] screens = Screens(log);
			// Moving down one item scrolls the list off its top: in a ScrollRect, 1 is the top and
			// 0.75 is a quarter of the way down.
			Assert.Contains("ScrollRect: enabled=True verticalNormalizedPosition=0.75", log);
			// In .NET, "." does not cross a newline, so the dog_food0 line must directly follow
			// the bundle's line.
			Assert.Matches(@"Shop Bought: dog_bundle0 \[x1\]\n.*Shop Bought: dog_food0 \[x2\]\n", log);
			Assert.Matches(@"Shop Bought: dog_food0 \[x1\]\n.*Shop: a bag of dog food was bought", log);
			// The two buys take 13 together, so the balance goes from 50 to 37.
			Assert.Contains(Shop + "txtMoneys: 37", screens[0]);
			// The bundle is gone after one buy because it has reached its cap.
			Assert.DoesNotContain(Title("Dog Food Bundle"), screens[0]);
			Assert.Contains(Title("Deluxe Radio"), screens[0]);
			// Item 4 costs more than the 37 left, so nothing is logged as bought and only the
			// refusal sound plays.
			Assert.DoesNotContain("radio_deluxe0", log);
			Assert.Contains("sound: sfxShopNotEnoughMoney", log);
			Assert.Contains(Shop + "txtMoneys: 37", screens[1]);
		}

		[Fact]
		public void CancelPauseOrTheCloseButtonFadeTheShopOutAndTheStreetMovesAgain()
		{
			// Four screens are dumped: mid-fade after Cancel, after the fade, after Pause, and
			// after the close button. The walk at the end checks that the player can move again.
			string log = new HostRun().Run(ToShop + Open + "press Cancel\\nseconds 0.5\\nscreen\\nseconds 1\\nscreen\\n"
				+ Open + "press Pause\\nseconds 1.5\\nscreen\\n"
				+ "click izShop/OuterIcon\\nseconds 2\\nclick " + Shop + "btnClose\\nseconds 1.5\\nscreen\\nhold RightArrow 3\\nseconds 20\\n");
			string[] screens = Screens(log);
			Assert.Contains(Title("Dog Food"), screens[0]);
			Assert.DoesNotContain(Shown, screens[1]);
			Assert.DoesNotContain(Shown, screens[2]);
			// Pause closes the shop and does not open the pause menu.
			Assert.DoesNotContain("uiPauseMenu", screens[2]);
			Assert.DoesNotContain(Shown, screens[3]);
			Assert.Contains(Hud, screens[3]);
			// Reaching the next scene proves that the walk after closing went through.
			Assert.Contains("Host: scene PlayerCreate is active", log);
		}

		[Fact]
		public void PurchasesGoIntoTheSaveAndAPersistentOneComesIntoTheNextPlaythrough()
		{
			HostRun host = new HostRun();
			// The persistent directory is made before the run so that the seeded player prefs are
			// there when the game starts.
			string persistent = Path.Combine(host.Dir, "persistent");
			Directory.CreateDirectory(persistent);
			// This prefs entry marks wall_paint0 as bought in an earlier playthrough.
			File.WriteAllText(Path.Combine(persistent, "playerprefs.txt"), "HEADLINER_PERSISTENT__ShopData=wall_paint0\n");
			string log = host.Run(ToShop + Open + "screen\\nclick " + Item + "[1]/btnBuy\\npress Cancel\\nseconds 1.5\\nhold RightArrow 3\\nseconds 20\\nclick uiPlayerCreate/Form/btnStart\\nseconds 2\\n");
			Assert.Contains("Shop Bought: wall_paint0 [x1]", log);
			// The screen is taken before the click, so Wall Paint is missing only because of the
			// persistent entry.
			Assert.DoesNotContain(Title("Wall Paint"), Screens(log)[0]);
			// Single throws unless exactly one slot file exists.
			string save = File.ReadAllText(Directory.GetFiles(Path.Combine(persistent, "saves"), "slot_*.sav").Single());
			Assert.Contains("\"_ID\":\"wall_paint0\",\"_Count\":1", save);
			Assert.Contains("\"_ID\":\"dog_food0\",\"_Count\":1", save);
		}
	}
}
