/*
 * Tests the player creation screen. One test runs a whole host run from the menu to the first day.
 * The others run in this process through InPlayerCreate, which loads only the PlayerCreate scene
 * and hands its logic to the test. Start stays put until both names are present, then writes the
 * form's choices to World.Vars and moves to DayAdvance. Reloading the scene later shows the saved
 * model and material.
 */
using System;
using System.Linq;
using HeadlinerEp2;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class PlayerCreateTests
	{
		// A new game's intro street walked with the keys to its end.
		const string ToPlayerCreate = "seconds 16\\nclick uiMainMenu/Panels/Main/btnLoadOrStart\\nseconds 3\\nhold RightArrow 14\\nseconds 20\\n";
		const string Form = "uiPlayerCreate/Form/";
		const string Avatar = "uiPlayerCreate/Avatar/";

		[Fact]
		public void TypedNamePronounAndAvatarStartTheFirstDay()
		{
			string log = new HostRun().Run(ToPlayerCreate + "screen\\n"
				+ "type uiPlayerCreate/txtFirstName\\nclick " + Form + "btnStart\\nseconds 1\\nscreen\\n"
				+ "type uiPlayerCreate/txtFirstName ann\\ntype uiPlayerCreate/txtLastName Lee\\nset " + Form + "Pronouns/chkPronounMale true\\n"
				+ "click " + Avatar + "btnModelLeft\\nclick " + Avatar + "btnTextureRight\\nscreen\\nclick " + Form + "btnStart\\nseconds 1\\nscreen\\n");
			// Splitting on the screen header gives one part per printed screen, in order: the
			// default form, after Start with an empty name, after the choices, and after the
			// second Start.
			string[] screens = log.Split("scene: ").Skip(1).ToArray();
			Assert.DoesNotContain("nothing took", log);
			// The first name field starts as John.
			Assert.Contains("uiPlayerCreate/txtFirstName/Text: John", screens[0]);
			// With the first name emptied, Start leaves the player in PlayerCreate.
			Assert.StartsWith("PlayerCreate", screens[1]);
			// Model left and texture right move the shown numbers to 3 and 1.
			Assert.Contains("uiPlayerCreate/Avatar/txtAvatarModelNum: 3\nuiPlayerCreate/Avatar/txtAvatarMaterialNum: 1", screens[2]);
			// Only the second Start begins a game.
			Assert.Single(log.Split("Starting new game for ").Skip(1));
			// The first name is kept in lower case, exactly as typed.
			Assert.Contains("Starting new game for ann Lee, , He. Avatar Model: 3, Material: 1", log);
			Assert.Contains("CSceneLoader: Loading Scene: DayAdvance", log);
			Assert.StartsWith("DayStart", screens[3]);
		}

		// In this process: the PlayerCreate scene as the host builds it, and only that scene.
		static void InPlayerCreate(Action<CMHeadlinerEp2PlayerCreateLogic> inTest)
		{
			World.NewGame(World.TempDir());
			// The current builder is kept and restored in finally. In between, only PlayerCreate
			// is built, and any other scene loads empty.
			Action<string> builder = Engine.SceneBuilder;
			Engine.SceneBuilder = name => { if (name == "PlayerCreate") Host.Scenes.Build(name); };
			try
			{
				Load("PlayerCreate");
				// The mouse moves: fields take typing in pointer mode only, which keys pressed in earlier tests here may have left off.
				Input.mousePosition += Vector3.right;
				Frames(1);
				inTest(UnityEngine.Object.FindObjectOfType<CMHeadlinerEp2PlayerCreateLogic>());
			}
			finally
			{
				// Loads an empty scene so the next test starts without this one's objects.
				Load("Empty");
				Engine.SceneBuilder = builder;
			}
		}

		static void Load(string inScene)
		{
			SceneManager.LoadScene(inScene);
			// Three frames let the load finish and the scene's objects start.
			Frames(3);
		}

		static void Frames(int inCount) { for (int i = 0; i < inCount; ++i) Engine.Step(1f / 30f); }

		static void Click(CMHeadlinerEp2PlayerCreateLogic inLogic, string inPath)
		{
			// Clicks through the UI. The path is the failure message if the click did not land.
			Assert.True(UIInput.Click(inLogic.transform.Find(inPath).gameObject), inPath);
			Frames(1);
		}

		[Fact]
		public void StartWritesEveryChoiceAndALaterSceneDressesTheChosenModel()
		{
			InPlayerCreate(logic =>
			{
				UIInput.Type(logic._txtFirstName.gameObject, "Zoe");
				UIInput.Type(logic._txtLastName.gameObject, "");
				UIInput.Set(logic._chkPronounThey.gameObject, "true");
				UIInput.Set(logic._chkEnableTutorial.gameObject, "false");
				UIInput.Type(logic._txtDoNotFill.gameObject, "I did");
				Click(logic, "Avatar/btnModelRight");
				Click(logic, "Avatar/btnModelRight");
				Click(logic, "Avatar/btnTextureLeft");
				Click(logic, "Form/btnStart");
				// With the last name empty, Start writes nothing: the first name stays at the
				// default John, and the button stays usable.
				Assert.Equal("John", World.Vars._PlayerFirstName);
				Assert.True(logic._btnStart.interactable);

				UIInput.Type(logic._txtLastName.gameObject, "Lee");
				Click(logic, "Form/btnStart");
				// Two more frames let the switch to DayAdvance complete.
				Frames(2);
				Assert.Equal("DayAdvance", SceneManager.GetActiveScene().name);
				Assert.Equal(("Zoe", "Lee", EPronoun.They), (World.Vars._PlayerFirstName, World.Vars._PlayerLastName, World.Vars._PlayerPronoun));
				// Two model rights and one texture left end at model 2 and material 2.
				Assert.Equal((2, 2), (World.Vars._PlayerAvatarModel, World.Vars._PlayerAvatarMaterial));
				Assert.False(World.Vars._EnableTutorial);
				// Text in the do-not-fill field sets the flag and is stored as typed.
				Assert.True(World.Vars._PlayerDoNotFilled);
				Assert.Equal("I did", World.Vars._PlayerDoNotFilledText);
			});

			InPlayerCreate(logic =>
			{
				// Sets a saved model 1 and material 2, then reloads the scene so the avatar is
				// dressed from them.
				World.Vars._PlayerAvatarModel = 1;
				World.Vars._PlayerAvatarMaterial = 2;
				Load("PlayerCreate");
				SkinnedMeshRenderer[] models = GameObject.Find("PlayerAvatar").GetComponentsInChildren<SkinnedMeshRenderer>(true);
				// Only Model1 is active, every model wears Outfit2, and the second renderer's
				// material has a _RimPower of 4.85.
				Assert.Equal(new[] { "Model1" }, models.Where(m => m.gameObject.activeSelf).Select(m => m.name));
				Assert.All(models, m => Assert.Equal("Outfit2", m.sharedMaterial.name));
				Assert.Equal(4.85f, models[1].sharedMaterial.GetFloat("_RimPower"));
			});
		}
	}
}
