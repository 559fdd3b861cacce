/*
 * Runs the main menu's new game, slot list, delete, load and continue paths in the host, plus
 * in-process save round trips. Save writes a slot in this process into a persistent folder; a host
 * started afterwards reads that same folder, because HostRun points PERSISTENT_DATA_PATH at
 * Dir/persistent. Slot files match slot_*.sav, and a file without its data marker isn't counted as
 * a slot.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Headliner;
using Headliner.Newspapers;
using HeadlinerEp2;
using Xunit;

namespace Game.Tests
{
	public class MainMenuTests
	{
		const string ToMenu = "seconds 16\\n";
		const string Slots = "uiMainMenu/Panels/LoadGame/Slots/";

		internal static void Save(string inPersistent, string inFirst, int inDay, int inMoney)
		{
			World.NewGame(inPersistent);
			World.Vars._PlayerFirstName = inFirst;
			World.Vars._CurrentDay = inDay;
			World.Vars._Money = inMoney;
			World.SaveGameMan().SaveGame();
		}

		[Fact]
		public void StartOnAnEmptyMenuStartsANewGameInTheStreetOrPlayerCreate()
		{
			string log = new HostRun().Run(ToMenu + "click uiMainMenu/Panels/Main/btnLoadOrStart\\nseconds 3\\nscreen\\n");
			Assert.Contains("Headliner Game Loader: Starting Fresh!", log);
			Assert.Contains("scene: Street", log);

			log = new HostRun("[GAME]\nSkipGameIntro = 1\n").Run(ToMenu + "click uiMainMenu/Panels/Main/btnLoadOrStart\\nseconds 3\\nscreen\\n");
			Assert.Contains("Starting Fresh, skipping game intro!", log);
			Assert.Contains("scene: PlayerCreate", log);
		}

		[Fact]
		public void SlotsAreListedNewestFirstAndLoadDeleteAndContinueWork()
		{
			HostRun host = new HostRun();
			string persistent = Path.Combine(host.Dir, "persistent");
			Save(persistent, "Ann", 2, 70);
			// Over a second between the two saves makes Bob's slot clearly newer, so the
			// newest-first order can be checked.
			Thread.Sleep(1100);
			Save(persistent, "Bob", 4, 120);
			Assert.Equal(2, Directory.GetFiles(Path.Combine(persistent, "saves"), "slot_*.sav").Length);

			// Slot [2] is the second in the list, Ann's older save: No keeps it, Yes deletes it,
			// and the one slot left, Bob's, is then loaded.
			string log = host.Run(ToMenu + "click uiMainMenu/Panels/Main/btnLoadOrStart\\nscreen\\n"
				+ "click " + Slots + "tplSaveGameSlot(Clone)[2]/btnDelete\\nclick uiMainMenu/Panels/LoadGame_DeleteConfirm/btnNo\\nscreen\\n"
				+ "click " + Slots + "tplSaveGameSlot(Clone)[2]/btnDelete\\nclick uiMainMenu/Panels/LoadGame_DeleteConfirm/btnYes\\nscreen\\n"
				+ "click " + Slots + "tplSaveGameSlot(Clone)/btnLoadMe\\nseconds 2\\nscreen\\n");
			string[] screens = log.Split("scene: MainMenu").Skip(1).ToArray();
			// The day shown is one past the saved day: Bob's 4 shows as Day 5 and Ann's 2 as Day
			// 3.
			Assert.Matches(@"(?s)<b>Bob Doe</b>\nDay 5.*<b>Ann Doe</b>\nDay 3", screens[0]);
			Assert.Contains("<b>Ann Doe</b>", screens[1]);
			Assert.DoesNotContain("<b>Ann Doe</b>", screens[2]);
			Assert.Single(Directory.GetFiles(Path.Combine(persistent, "saves"), "slot_*.sav"));
			Assert.Contains("Headliner Game Loader: Restoring Save Slot!", log);
			Assert.Matches(@"ScenarioProgress State \[Day 4\]", log);
			Assert.Contains("scene: BossOffice", log);

			// Continue picks the newest slot, Bob's, restoring day 4 again.
			log = host.Run(ToMenu + "click uiMainMenu/Panels/Main/btnContinue\\nseconds 2\\n");
			Assert.Matches(@"Continuing Newest Game Slot \S+", log);
			Assert.Contains("ScenarioProgress State [Day 4]", log);
		}

		[Fact]
		public void ASaveRoundTripsEveryStateSection()
		{
			string persistent = World.TempDir();
			World.NewGame(persistent);
			World.Vars._PlayerPronoun = EPronoun.They;
			World.Vars._Money = 33;
			CMShopDataState.Get().Purchase("dog_food0", 2);
			CMNewspaperDataState.Get().ApproveOrBan("d0_health_clinics", true);
			// The slot id is the playthrough id lowercased.
			string id = World.Vars._PlaythruID.ToLower();
			World.SaveGameMan().SaveGame();

			// A new game in the same folder resets purchases to 0, so the 2 seen after loading can
			// only come from the save.
			World.NewGame(persistent);
			Assert.Equal(0, CMShopDataState.Get().GetPurchasedCount("dog_food0"));
			CSaveGameMan saves = World.SaveGameMan();
			saves.LoadSlotInfo(true);
			saves.LoadGameFromSlot(id);
			Assert.Equal(EPronoun.They, World.Vars._PlayerPronoun);
			Assert.Equal(33, World.Vars._Money);
			Assert.Equal(2, CMShopDataState.Get().GetPurchasedCount("dog_food0"));
			Assert.Equal(ENewspaperStatus.Approved, CMNewspaperDataState.Get().GetPaperStatus("d0_health_clinics"));
		}

		[Fact]
		public void AFileWithoutItsDataMarkerIsNotASlot()
		{
			string persistent = World.TempDir();
			Directory.CreateDirectory(Path.Combine(persistent, "saves"));
			// The file matches the slot name pattern but holds only a slot id line.
			File.WriteAllText(Path.Combine(persistent, "saves", "slot_broken.sav"), "_SlotID: broken\n");
			World.NewGame(persistent);
			CSaveGameMan saves = World.SaveGameMan();
			saves.LoadSlotInfo(true);
			Assert.False(saves.HasAnySlots());
			Assert.Null(saves.GetNewestSlot());
		}
	}
}
