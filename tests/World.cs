// The game's persistent objects, in this test process: the build info, the script evaluator and a
// fresh ScenarioInfo and ScenarioProgress made from the host's prefabs, as the game loader makes them.
using System;
using System.IO;
using Headliner;
using HeadlinerEp2;
using UnityEngine;

namespace Game.Tests
{
	public static class World
	{
		static bool sBuilt;

		/// <summary>Each test run starts from no config.cfg beside the tests (in-process tests save settings there)
		/// and without the last run's host folders.</summary>
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void FreshStart()
		{
			File.Delete(Path.Combine(AppContext.BaseDirectory, "config.cfg"));
			if (Directory.Exists(HostRun.sRuns)) Directory.Delete(HostRun.sRuns, true);
		}

		public static CMHeadlinerEp2ScenarioVars Vars { get { return CMHeadlinerEp2ScenarioProgress.Get().Vars; } }

		/// <summary>A new game's scenario objects; saves go under inPersistentPath.</summary>
		public static void NewGame(string inPersistentPath)
		{
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", inPersistentPath);
			if (!sBuilt)
			{
				sBuilt = true;
				Host.Scenes.Build("Boot");
			}
			CMScenarioInfo.DestroyScenarioInfoAndProgress();
			Engine.Step(1f / 30f);
			UnityEngine.Object.Instantiate(CGameBuildInfo.Get()._ScenarioInfoPrefab.gameObject);
			UnityEngine.Object.Instantiate(CGameBuildInfo.Get()._ScenarioInfoProgressPrefab.gameObject);
			for (int i = 0; i < 5 && !CMScenarioInfo.Get().IsReady; ++i) Engine.Step(1f / 30f);
			Vars.OnStartNewGame();
			CMShopDataState.Get().OnStartNewGame();
		}

		public static CSaveGameMan SaveGameMan()
		{
			CSaveGameMan saves = new GameObject("SaveGameMan").AddComponent<CSaveGameMan>();
			saves.LoadSlotInfo(true);
			return saves;
		}

		public static string TempDir()
		{
			string dir = Path.Combine(HostRun.sRuns, "world-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}
	}
}
