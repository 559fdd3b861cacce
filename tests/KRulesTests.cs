/*
 * Covers the Headliner config's text parsing and saving, the CSV parser and loader, a brightness
 * controller driving every child light, and the Unity helpers that search an object's children.
 */
using System.IO;
using K;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class KRulesTests
	{
		[Fact]
		public void ConfigRoundTripKeepsSectionsCaseUnnamedKeysAndSkipsComments()
		{
			// The config file sits at the executable path plus name plus ".cfg"; deleting it first
			// means no earlier run's keys are read back.
			File.Delete(K.Unity.GetExecutablePath() + "roundtrip.cfg");
			Headliner.CConfig cfg = new Headliner.CConfig("roundtrip");
			// Keys before any section land in "unnamed", // lines are comments too, and a line
			// with no "=" is dropped.
			Assert.True(cfg.ParseTextData("# comment\n// another\nloose = 1\n[Game]\nSpeed = 2.5\nTitle = \"two words\"\nbroken line\n"));
			cfg.SetInt("engine.Level", 3);
			Assert.True(cfg.Save());

			Headliner.CConfig back = new Headliner.CConfig("roundtrip");
			Assert.Equal(2.5f, back.GetFloat("GAME.Speed", 0f));
			Assert.Equal("two words", back.GetStr("game.title", ""));
			Assert.Equal(3, back.GetInt("ENGINE.LEVEL", 0));
			Assert.Equal("1", back.GetStr("unnamed.loose", ""));
			// Unlike K.CConfig, a bare key without its "unnamed." section isn't found.
			Assert.False(back.HasKey("loose"));
			Assert.False(back.HasKey("game.broken line"));
		}

		[Fact]
		public void CsvParserKeepsCommasQuotesAndNewlinesInsideQuotedCells()
		{
			// Doubled quotes become one quote, the newline inside quotes stays in the cell, and
			// the blank line is skipped, leaving header, a and b as three rows.
			string[][] rows = K.CsvParser2.Parse("ID,Text\r\na,\"one, \"\"two\"\"\nthree\"\r\n\r\nb,plain\n");
			Assert.Equal(3, rows.Length);
			Assert.Equal(new[] { "a", "one, \"two\"\nthree" }, rows[1]);
			Assert.Equal(new[] { "b", "plain" }, rows[2]);
		}

		[Fact]
		public void ACsvLoaderLoadsAgainWithTheNewHeaders()
		{
			K.CCsvLoader csv = new K.CCsvLoader();
			csv.LoadFromText("ID,Text\na,one\n");
			// The second load replaces both the headers and the rows, so row 0 is now b.
			csv.LoadFromText("ID,Text\nb,two\n");
			Assert.Equal(new[] { "ID", "Text" }, csv._Headers);
			Assert.Equal("two", csv._Data[0]["Text"]);
		}

		[Theory]
		[InlineData(1)]
		[InlineData(7)]
		public void TheBrightnessControllerSetsEveryChildLight(int inCount)
		{
			GameObject rig = new GameObject("Rig");
			Light[] lights = new Light[inCount];
			for (int i = 0; i < inCount; ++i)
			{
				GameObject lamp = new GameObject("Lamp" + i);
				lamp.transform.SetParent(rig.transform);
				lights[i] = lamp.AddComponent<Light>();
			}
			KBrightnessController brightness = rig.AddComponent<KBrightnessController>();
			brightness._SyncToConfigVar = false;
			Engine.Step(1f / 30f);
			brightness.SetBrightness(0.7f);
			// Disabling deactivates each lamp's GameObject itself, as the activeSelf check shows.
			brightness.SetEnabled(false);
			Assert.All(lights, l => { Assert.Equal(0.7f, l.intensity); Assert.False(l.gameObject.activeSelf); });
			Object.Destroy(rig);
		}

		[Fact]
		public void ChildLookUpsSearchBelowTheObjectByNameIncludingInactive()
		{
			GameObject root = new GameObject("Root");
			GameObject a = new GameObject("A");
			a.transform.SetParent(root.transform);
			GameObject fader = new GameObject("Fader");
			fader.transform.SetParent(a.transform);
			UnityEngine.UI.Graphic g = fader.AddComponent<UnityEngine.UI.Graphic>();
			root.AddComponent<UnityEngine.UI.Graphic>();
			fader.SetActive(false);

			// The named search reaches the inactive Fader two levels down; without a name the
			// first Graphic found among the children is returned and the root's own Graphic is
			// skipped, while GetThisOrChildComponentRecursive returns the root's own.
			Assert.Same(g, root.GetChildComponentRecursive<UnityEngine.UI.Graphic>("Fader"));
			Assert.Same(g, root.GetChildComponentRecursive<UnityEngine.UI.Graphic>());
			Assert.NotSame(g, K.Unity.GetThisOrChildComponentRecursive<UnityEngine.UI.Graphic>(root));
			Assert.Null(root.GetChildComponentRecursive<UnityEngine.UI.Graphic>("Missing"));
			Assert.Same(fader, K.Unity.GetGameObjectChildRecursive(root, "Fader"));
			Assert.Equal("Root/A/Fader", fader.GetHierarchicalName());
			Assert.Single(K.Unity.GetChildComponentRecursiveAll<UnityEngine.UI.Graphic>(root));
		}
	}
}
