using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>The parts a designer drops on the scenes' objects (host/SceneProps.cs), seen from the start.</summary>
	public class ScenePropsTests
	{
		/// <summary>What each look at the object showed, in order.</summary>
		static string[] Looks(string inLog, string inPath)
		{
			return Regex.Matches(inLog, "^look " + Regex.Escape(inPath) + ": (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
		}

		static float[] Numbers(string inLook, string inWhat)
		{
			Match m = Regex.Match(inLook, inWhat + @" \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)");
			return Enumerable.Range(1, 3).Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
		}

		static float Number(string inLook, string inWhat) { return float.Parse(Regex.Match(inLook, inWhat + @" ([-\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture); }

		[Fact]
		public void TheMenuAndTheStreetPartsMoveTurnFadeSpawnDestroyAndEnableAsSet()
		{
			string[] street = { "StreetLamp/Light", "Car_instance", "Car_instance/Exhaust", "DogBark", "NightGrade", "Main Camera", "SkyCamera", "StreetBackground/FrontPlane",
				"Dog", "SecurityCamera", "ShopSign", "AirCon", "Cloud", "StreetLamp/Flare" };
			string looks = string.Join("", street.Select(p => "look " + p + "\\n"));
			HostRun host = new HostRun("[SCENARIO]\n_LoadScriptEditorOnly = 0\n[SOCIAL]\nTwitterURL = https://social.example/twitter\nWebsiteURL = https://social.example/\n");
			string log = host.Run("seconds 10.5\\nlook uiMainMenu/Fader\\nseconds 5.5\\nlook uiMainMenu/Fader\\nlook FPSCounter\\nlook uiMainMenu/PirateNotice\\nscreen\\n"
				+ "click uiMainMenu/Social/btnTwitter\\nclick uiMainMenu/Social/btnWebsite\\nclick uiMainMenu/Panels/Main/btnLoadOrStart\\nseconds 0.5\\n"
				+ looks + "sounds\\nlook FPSCounter\\nlook SpawnMarker\\nlook LevelNotes\\nlook StreetBackground/StarsPlane\\nlook Poster\\nlook Dog/Wag\\nlook Dog/Idle\\nlook CatSpot/Cat\\n"
				+ "seconds 1.5\\n" + looks + "sounds\\nhold RightArrow 3\\nscreen\\n" + looks + "seconds 10\\nlook Car_instance\\n");

			// The menu fades in from black, keeps the boot scene's counter, fades the pirate notice in, keeps its
			// PC-only quit button, and its social buttons open their addresses.
			string[] fader = Looks(log, "uiMainMenu/Fader");
			Assert.InRange(Number(fader[0], "alpha"), 0.2f, 0.8f);
			Assert.Equal(0f, Number(fader[1], "alpha"));
			Assert.All(Looks(log, "FPSCounter"), l => Assert.StartsWith("at", l));
			Assert.EndsWith("alpha 1", Looks(log, "uiMainMenu/PirateNotice")[0]);
			Assert.Contains("uiMainMenu/Panels/Main/btnQuit/Text: Quit", log);
			Assert.Contains("Social Button [Twitter] Clicked, opening https://social.example/twitter\nApplication.OpenURL: https://social.example/twitter", log);
			Assert.Contains("Social Button [Website] Clicked, opening https://social.example/\nApplication.OpenURL: https://social.example/", log);
			// The scenario's load scripts ran, since the config lets them out of the editor.
			Assert.Contains("Scenario Ep2 load scripts ran\n K [Msg  ]: CMScenarioInfo_OnLoadedRunScripts:\n> LOG Scenario Ep2 load scripts ran\n", log);

			// On arrival: the lamp's light still off, the spawned car with its exhaust, the dog's bark, the night
			// grade fading in; a moment later the light on, the exhaust and the bark gone, the grade at its most.
			Assert.Equal("not there", Looks(log, "StreetLamp/Light")[0]);
			Assert.StartsWith("at", Looks(log, "StreetLamp/Light")[1]);
			Assert.Matches("shows Paint(Red|Blue|Silver) queue -1 mesh (Hatchback|Van)", Looks(log, "Car_instance")[0]);
			Assert.StartsWith("at", Looks(log, "Car_instance/Exhaust")[0]);
			Assert.Equal("not there", Looks(log, "Car_instance/Exhaust")[1]);
			Assert.Contains("sound: sfxBark\n", log);
			Assert.Equal(new[] { false, true, true }, Looks(log, "DogBark").Select(l => l == "not there"));
			Assert.InRange(Number(Looks(log, "NightGrade")[0], "weight"), 0.01f, 0.79f);
			Assert.Equal(0.8f, Number(Looks(log, "NightGrade")[1], "weight"));
			// The editor's marker hidden, its notes gone; the stars drawn first; the poster turned as the camera.
			Assert.StartsWith("at (0, 0, 0) turned (0, 0, 0) size (1, 1, 1) hidden", Looks(log, "SpawnMarker")[0]);
			Assert.Equal("not there", Looks(log, "LevelNotes")[0]);
			Assert.Contains("queue 1000", Looks(log, "StreetBackground/StarsPlane")[0]);
			Assert.Contains("turned (0, 0, 0)", Looks(log, "Poster")[0]);
			// The dog wags (its start state), and turns from the player on its left to the player passing by.
			Assert.Equal("not there", Looks(log, "Dog/Idle")[0]);
			Assert.StartsWith("at", Looks(log, "Dog/Wag")[0]);
			float[] dogTurns = Looks(log, "Dog").Select(l => Numbers(l, "turned")[1]).ToArray();
			Assert.InRange(dogTurns[0], 250f, 260f);
			Assert.InRange(dogTurns[2], 180f, 240f);

			// The car drives 6 a second, then goes; the cloud drifts; the background follows the camera at its
			// rate; the sky camera takes the main camera's view; the security camera keeps turning to the player.
			Assert.Equal(9f, Numbers(Looks(log, "Car_instance")[1], "at")[0] - Numbers(Looks(log, "Car_instance")[0], "at")[0], 1);
			Assert.Equal("not there", Looks(log, "Car_instance")[3]);
			Assert.Equal(0.75f, Numbers(Looks(log, "Cloud")[1], "at")[0] - Numbers(Looks(log, "Cloud")[0], "at")[0], 1);
			float cameraX = Numbers(Looks(log, "Main Camera")[2], "at")[0];
			Assert.InRange(cameraX, 3f, 12f);
			Assert.Equal(cameraX * 0.4f, Numbers(Looks(log, "StreetBackground/FrontPlane")[2], "at")[0], 1);
			Assert.All(Looks(log, "SkyCamera"), l => Assert.EndsWith("fov 60", l));
			Assert.NotEqual(Numbers(Looks(log, "SecurityCamera")[0], "turned")[0], Numbers(Looks(log, "SecurityCamera")[2], "turned")[0]);
			// The sign flips, the air conditioner rattles about its place, the lamp's flare spins.
			Assert.All(Looks(log, "ShopSign"), l => Assert.Matches(@"size \(-?1, -?1, 1\)", l));
			Assert.True(Looks(log, "ShopSign").Distinct().Count() > 1);
			Assert.All(Looks(log, "AirCon"), l => { float[] at = Numbers(l, "at"); Assert.InRange(at[0], 21.95f, 22.05f); Assert.InRange(at[1], 3.45f, 3.55f); });
			Assert.Equal(3, Looks(log, "StreetLamp/Flare").Select(l => Numbers(l, "turned")[1]).Distinct().Count());
			// The entrance sign typed its line as the player passed it.
			Assert.Contains("EntranceSign/txtSign: Old Town. Mind your step.", log);

			// The stray cat shows when its roll makes the chance.
			float roll = float.Parse(Regex.Match(log, @"Rolled Chance: ([\d.E-]+) vs\. 0\.5").Groups[1].Value, CultureInfo.InvariantCulture);
			Assert.Equal(roll <= 0.5f, Looks(log, "CatSpot/Cat")[0] != "not there");
		}

		[Fact]
		public void TheBossOfficeTakesItsPlainShaderAndTheLoadScriptsStayInTheEditorByDefault()
		{
			HostRun host = new HostRun();
			MainMenuTests.Save(Path.Combine(host.Dir, "persistent"), "Bob", 3, 10);
			string log = host.Run("seconds 16\\nclick uiMainMenu/Panels/Main/btnContinue\\nseconds 2\\nlook Room\\nlook Room/Desk\\n");
			Assert.Contains("> Replacing Material for Room\n> Replacing Material for Desk\n", log);
			Assert.Contains("shows Unlit(Clone)", Looks(log, "Room")[0]);
			Assert.Contains("shows Unlit(Clone)", Looks(log, "Room/Desk")[0]);
			Assert.DoesNotContain("load scripts ran", log);
		}
	}
}
