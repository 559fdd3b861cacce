/*
 * Checks Fungus conversations in two ways. Through HostRun, a save for Bob is continued into the
 * boss's office, where scripted clicks and keys advance lines and pick an option whose money and
 * next scene the log shows. In this process, small flowcharts built by Convo check H: var
 * conditions and scripts, copying vars between game and flowchart, and the stage's money text.
 * Each in-process test starts a new game in a temp folder and ends with EndScene, so the next test
 * starts without the objects it made.
 */
using System.IO;
using Fungus;
using Headliner;
using Headliner.FungusOp;
using HeadlinerEp2;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ConversationTests
	{
		/// <summary>
		/// The host gets its commands joined by backslash-n escapes, not real line breaks; 16 s
		/// clear the splash screens before Continue is clicked.
		/// </summary>
		const string ToBossOffice = "seconds 16\\nclick uiMainMenu/Panels/Main/btnContinue\\nseconds 2\\n";
		const string Options = "FungusStage(Clone)/MenuDialog/ButtonPanel/";

		static HostRun SavedGame(string inConfig, int inMoney)
		{
			HostRun host = new HostRun(inConfig);
			MainMenuTests.Save(Path.Combine(host.Dir, "persistent"), "Bob", 3, inMoney);
			return host;
		}

		[Fact]
		public void TheBossTalksLineByLineAndTheChoiceLeadsToTheOfficeOrTheStreet()
		{
			// Submit and Mouse0 each advance one line. Taking Option1 with 120 pays a 50 advance,
			// so the money reads 170, and the Office scene loads.
			string log = SavedGame(null, 120).Run(ToBossOffice + "screen\\npress Submit\\npress Mouse0\\npress Submit\\npress Submit\\nscreen\\n"
				+ "click " + Options + "Option1\\nframes 2\\nscreen\\npress Submit\\nseconds 3\\nscreen\\n");
			Assert.Matches(@"scene: BossOffice\nFungusStage\(Clone\)/SayDialog/NameText: Boss\nFungusStage\(Clone\)/SayDialog/StoryText: Morning, Bob\. Sit down\.", log);
			Assert.Contains("Say: Boss: I hear you have been saving. Good.\n> press Mouse0\nSay: Bob: You wanted to see me?\n> press Submit\nSay: Boss: The night desk", log);
			Assert.Contains(Options + "Option2/Text: No, thanks.", log);
			Assert.Matches(@"txtMoneyAdded: \+50ʯ\n.*\n.*StoryText: Good\. Here is an advance\.\n.*txtMoney: 170ʯ", log);
			Assert.Contains("CSceneLoader: Loading Scene: Office", log);

			// By keys alone: the first option is selected, the down arrow moves to the second, Submit takes it.
			log = SavedGame("[GAME]\nLanguage = french\n", 10).Run(ToBossOffice + "press Submit\\npress Submit\\npress Submit\\npress Submit\\n"
				+ "press DownArrow\\npress Submit\\npress Submit\\nseconds 3\\nscreen\\n");
			Assert.Contains("Say: Patron: Bonjour, Bob. Assieds-toi.\n> press Submit\nSay: Patron: Toujours fauch", log);
			Assert.Contains("Menu: Non, merci.", log);
			Assert.Contains("> press DownArrow\n> press Submit\nSay: Patron: Alors retourne à la rue.", log);
			Assert.Contains("CSceneLoader: Loading Scene: Street", log);
			Assert.DoesNotContain("Loading Scene: Office", log);
		}

		[Fact]
		public void WithNothingSelectedTheVerticalAxisSelectsTheFirstOption()
		{
			string log = SavedGame(null, 120).Run(ToBossOffice + "press Mouse0\\npress Mouse0\\npress Mouse0\\npress Mouse0\\nframes 2\\n"
				+ "press DownArrow\\npress Submit\\n");
			// Four clicks bring up the menu with nothing selected, so the first DownArrow only
			// selects the first option rather than moving to the second. Submit then takes
			// Option1.
			Assert.Matches(@"Menu: No, thanks\.\n> frames 2\n> press DownArrow\n K \[Msg  \]: selecting first\.\.\.", log);
			Assert.Contains("> press Submit\nSay: Boss: Good. Here is an advance.", log);
		}

		[Fact]
		public void APrecachedStageIsTheOneTheConversationShowsOn()
		{
			string log = SavedGame("[STREET]\nFungusEnvironmentPrecache = 1\n", 120).Run(ToBossOffice + "screen\\npress Submit\\n");
			Assert.Contains("SayDialog/StoryText: Morning, Bob. Sit down.", log);
			Assert.Contains("> press Submit\nSay: Boss: I hear you have been saving. Good.", log);
		}

		// In this process: a conversation of H: commands (one a line: "if", "elseif", "else", "end", or
		// "do" for an H: Var Script) ending with OnFungusFinished, under a ready scene.
		static Flowchart Convo(bool inSync, params string[] inSteps)
		{
			new GameObject("SceneLogic").AddComponent<CMSceneLogic>()._SetAsReady = true;
			GameObject go = new GameObject("TestConvo");
			Flowchart flowchart = go.AddComponent<Flowchart>();
			go.AddComponent<CMHeadlinerEp2StreetFungusController>()._SyncFungusVars = inSync;
			Block block = Host.Scenes.FungusBlock(go, "Start");
			foreach (string step in inSteps)
			{
				// A step splits at its first space only, so "do _Money+=5;_MoneyTotal+=5" keeps
				// its whole script. Any first word other than if, elseif, else or end is dropped,
				// and the rest is taken as a script.
				string[] words = step.Split(' ', 2);
				Command c = words[0] == "if" ? Host.Scenes.Inspector(go.AddComponent<FungusScenarioVarCondition>(), "_Condition", words[1])
					: words[0] == "elseif" ? Host.Scenes.Inspector(go.AddComponent<FungusScenarioVarConditionElseIf>(), "_Condition", words[1])
					: words[0] == "else" ? go.AddComponent<Else>()
					: words[0] == "end" ? go.AddComponent<End>()
					: Host.Scenes.Inspector(go.AddComponent<FungusScenarioVarScript>(), "_Script", words[1]);
				block.CommandList.Add(c);
			}
			block.CommandList.Add(Host.Scenes.FungusCall(go, go, "OnFungusFinished"));
			Engine.Step(1f / 30f);
			return flowchart;
		}

		static void Frames(int inCount) { for (int i = 0; i < inCount; ++i) Engine.Step(1f / 30f); }

		/// <summary>The scene goes, with what is left of the conversation and its stage.</summary>
		static void EndScene(Flowchart inFlowchart)
		{
			// A flowchart already destroyed at the conversation's end compares equal to null and
			// is skipped; the one frame lets the destructions take effect.
			if (inFlowchart != null) Object.Destroy(inFlowchart.gameObject);
			if (CMFungusEnvironmentController.Exists()) Object.Destroy(CMFungusEnvironmentController.Get().gameObject);
			Object.Destroy(CMSceneLogic.Get().gameObject);
			Frames(1);
		}

		[Theory]
		[InlineData(120, 1)]
		[InlineData(50, 2)]
		[InlineData(49, 3)]
		public void VarCheckElseIfAndElseTakeTheBranchTheVarsSayAndVarScriptsChangeTheVars(int inMoney, int inBranch)
		{
			// 120 meets the first check. 50 fails it but meets >=50, so the boundary takes branch
			// 2, and 49 falls to else. The last step runs in every case, so money ends 5 higher,
			// e.g. 125.
			World.NewGame(World.TempDir());
			World.Vars._Money = inMoney;
			Flowchart flowchart = Convo(false, "if _Money>=100", "do _dbgVar0=1", "elseif _Money>=50", "do _dbgVar0=2",
				"else", "do _dbgVar0=3", "end", "do _Money+=5;_MoneyTotal+=5");
			flowchart.ExecuteBlock("Start");
			Assert.Equal(inBranch, World.Vars._dbgVar0);
			Assert.Equal(inMoney + 5, World.Vars._Money);
			EndScene(flowchart);
		}

		[Fact]
		public void TheEndOfAConversationCopiesItsVarsBackAndClearsIsFungusPlayingAfterTheFade()
		{
			World.NewGame(World.TempDir());
			World.Vars._Money = 40;
			// With sync on, the flowchart's _Money starts as the game's 40, and the 77 set in it
			// is copied back when the block ends.
			Flowchart flowchart = Convo(true);
			Assert.Equal(40, ((IntegerVariable)flowchart.GetVariable("_Money")).Value);
			flowchart.SetIntegerVariable("_Money", 77);
			Assert.True(CMFungusFlowchartController.IsFungusPlaying());

			flowchart.ExecuteBlock("Start");
			Assert.Equal(77, World.Vars._Money);
			// 15 frames (0.5 s) after the end the fade still runs. By 35 frames (about 1.17 s) it
			// is over and the flowchart is gone, and 35 frames later the stage is gone too.
			Frames(15);
			Assert.True(CMFungusFlowchartController.IsFungusPlaying());
			Frames(20);
			Assert.False(CMFungusFlowchartController.IsFungusPlaying());
			Assert.True(flowchart == null);
			Frames(35);
			Assert.False(CMFungusEnvironmentController.Exists());
			EndScene(flowchart);
		}

		[Fact]
		public void WithMoneyEffectsOffTheStageStillShowsTheNewMoney()
		{
			World.NewGame(World.TempDir());
			World.Vars._Money = 40;
			Flowchart flowchart = Convo(false);
			CMHeadlinerEp2FungusEnvironmentController stage = (CMHeadlinerEp2FungusEnvironmentController)CMFungusEnvironmentController.Get();
			// With effects off the money text follows the vars directly: 55 shows two frames after
			// the change, with the scenario's currency symbol.
			stage._PlayMoneyChangeEffects = false;
			World.Vars._Money = 55;
			Frames(2);
			Assert.Equal("55" + CMHeadlinerEp2ScenarioInfo.Get().CurrencySymbol, stage._txtMoney.text);
			EndScene(flowchart);
		}
	}
}
