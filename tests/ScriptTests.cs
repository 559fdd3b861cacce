/*
 * Checks the evaluator that game data uses for conditions and effects: logic, comparisons, ranges,
 * config lookups, shop and newspaper effects, decimals under a comma locale, and day scripts.
 * Checks read the same world vars that effects write, so an effect's change shows in the next
 * check.
 */
using System.Collections.Generic;
using System.Globalization;
using Headliner;
using Headliner.Newspapers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ScriptTests
	{
		/// <summary>
		/// A fresh game in a temp directory, with money pinned to 50 so each comparison below has a
		/// known left side.
		/// </summary>
		static CScriptEvaluator NewGame()
		{
			World.NewGame(World.TempDir());
			World.Vars._Money = 50;
			return CScriptEvaluator.Get();
		}

		[Fact]
		public void ConditionsCombineCompareAndRange()
		{
			CScriptEvaluator s = NewGame();
			// A new game's day is -1, so here the money side decides: 50>=50 passes, 50>50 fails.
			Assert.True(s.Check("_Money>=50 && _CurrentDay==-1"));
			Assert.False(s.Check("_Money>50 && _CurrentDay==-1"));
			Assert.True(s.Check("_Money<10 || _CurrentDay<=-1"));
			Assert.False(s.Check("_Money<10 || _CurrentDay!=-1"));
			// With money at 50, the ! turns the true comparison false, with or without a space
			// before it.
			Assert.False(s.Check("!_Money==50"));
			Assert.False(s.Check(" !_Money==50"));
			// 50 lies within [40:60] but below [51:60].
			Assert.True(s.Check("_Money[40:60]"));
			Assert.False(s.Check("_Money[51:60]"));
			Assert.True(s.Check("_PlayerFirstName==John"));
			Assert.True(s.Check("IS_PIRATED"));
			// For a key the config lacks, the last word decides: 0 fails, true passes.
			Assert.False(s.Check("CFG_IS_TRUE GAME.NotSet 0"));
			Assert.True(s.Check("CFG_IS_TRUE GAME.NotSet true"));
		}

		[Fact]
		public void AnUnknownVariableOrABadValueFailsTheCondition()
		{
			CScriptEvaluator s = NewGame();
			// An unknown name, a non-numeric value or a bare name with no comparison makes the
			// check, or the effect, report false.
			Assert.False(s.Check("_NoSuchVar==1"));
			Assert.False(s.Check("_Money==lots"));
			Assert.False(s.Check("_Money"));
			Assert.False(s.Effect("_NoSuchVar+=1"));
		}

		[Fact]
		public void EffectsChangeVarsShopAndNewsThatConditionsThenSee()
		{
			CScriptEvaluator s = NewGame();
			// Effects joined by ; apply in order: 50 + 5 - 15 leaves 40.
			Assert.True(s.Effect("_Money+=5;_CurrentDay=3"));
			Assert.True(s.Effect("_Money-=15"));
			Assert.Equal(40, World.Vars._Money);
			Assert.Equal(3, World.Vars._CurrentDay);

			Assert.False(s.Check("BOUGHT dog_food0"));
			s.Effect("SHOP_BUY dog_food0 2");
			Assert.True(s.Check("BOUGHT dog_food0"));
			s.Effect("SHOP_UNBUY dog_food0 2");
			Assert.False(s.Check("BOUGHT dog_food0"));

			s.Effect("NEWS_APPROVE d0_health_clinics");
			s.Effect("NEWS_BAN d0_alcohol_tax");
			Assert.True(s.Check("NEWS_APPROVED d0_health_clinics && NEWS_BANNED d0_alcohol_tax"));
			Assert.Equal(ENewspaperStatus.Banned, CMNewspaperDataState.Get().GetPaperStatus("d0_alcohol_tax"));
			Assert.True(s.Effect("LOG a note"));
		}

		class CDecimalEntry { public float _Chance; }
		class CDecimalData : CMScenarioDataBase
		{
			/// <summary>
			/// Feeds rows straight into CreateEntriesFromCSV; the _Chance column fills the field of
			/// that name.
			/// </summary>
			public List<CDecimalEntry> Load(Dictionary<string, string>[] inData) { var entries = new List<CDecimalEntry>(); CreateEntriesFromCSV(inData, entries); return entries; }
		}

		[Fact]
		public void ScriptsAndDataReadDecimalsWithAPointUnderACommaLocale()
		{
			CScriptEvaluator s = NewGame();
			CultureInfo culture = CultureInfo.CurrentCulture;
			// French formatting writes decimals with a comma, so parsing by the current culture
			// would misread "2.5"; the finally restores the thread's culture for later tests.
			CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
			try
			{
				Assert.True(s.Effect("_PlayTime=2.5"));
				Assert.Equal(2.5f, World.Vars._PlayTime);
				Assert.True(s.Check("_PlayTime>2.4 && _PlayTime[2.4:2.6]"));
				Assert.True(K.KScriptEvaluator.CompareGameVars("2.5", ">2.49", false));
				CDecimalData data = new GameObject("DecimalData").AddComponent<CDecimalData>();
				Assert.Equal(0.25f, data.Load(new[] { new Dictionary<string, string> { { "_Chance", "0.25" } } })[0]._Chance);
				Object.Destroy(data.gameObject);
			}
			finally { CultureInfo.CurrentCulture = culture; }
		}

		[Fact]
		public void DayScriptsTakeADayOrAnOpenEndedRange()
		{
			NewGame();
			// An empty script passes any day and a number passes only that day; 3 passes [1:3] and
			// 4 doesn't; -1 leaves an end open, so [2:-1] takes day 40 and [-1:4] takes day 0.
			Assert.True(World.Vars.CheckDayScript("", 5));
			Assert.True(World.Vars.CheckDayScript("2", 2));
			Assert.False(World.Vars.CheckDayScript("2", 3));
			Assert.True(World.Vars.CheckDayScript("[1:3]", 3));
			Assert.False(World.Vars.CheckDayScript("[1:3]", 4));
			Assert.True(World.Vars.CheckDayScript("[2:-1]", 40));
			Assert.True(World.Vars.CheckDayScript("[-1:4]", 0));
		}
	}
}
