/*
 * Checks, inside the test process, the street encounter manager's rules: which entries a group
 * pick keeps by day script, requirement, cool-down and must-show flag, and the order that weights
 * give. It also checks random spot finding around encounter blockers. Subclasses expose the
 * protected pick and the chatter spot draw. Each test gets a fresh new game from the constructor,
 * and Dispose removes the blockers and the manager so that none of them carries into the next
 * test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Headliner;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The encounter manager's rules in this process: the pick by day, script, cool-down and weight,
	/// and the free spots outside the blockers.</summary>
	public class StreetEncounterRulesTests : IDisposable
	{
		/// <summary>The manager, with its group pick reachable.</summary>
		class Manager : CMStreetEncounterManager
		{
			/// <summary>
			/// Returns the ids of the pickable entries in the order the pick produced, and appends
			/// the ids of must-show entries to oRequired. The group name is arbitrary.
			/// </summary>
			public List<string> Pick(List<CStreetEncounterEntry> inEntries, List<string> oRequired)
			{
				// The manager is added to a bare object, so these two fields are set by hand to
				// the current game's vars and encounter state before the pick reads them.
				_ScenarioVars = World.Vars;
				_EncounterState = CMScenarioProgress.Get().GetComponent<CMStreetEncounterDataState>();
				List<CStreetEncounterEntry> required = new List<CStreetEncounterEntry>(), possible = new List<CStreetEncounterEntry>();
				GetEntriesForGroup("g", inEntries, required, possible);
				oRequired.AddRange(required.Select(e => e._ID));
				return possible.Select(e => e._ID).ToList();
			}
		}

		/// <summary>The chatter manager, with its spot draw reachable.</summary>
		class Chatters : HeadlinerEp2.CMHeadlinerEp2StreetChatterManager
		{
			public GameObject Pop() { return PopChatterLocation(null); }
		}

		readonly Manager _Manager;

		public StreetEncounterRulesTests()
		{
			// Each test gets a new game in its own temporary directory, so spawn days set by one
			// test are not seen by the next.
			World.NewGame(World.TempDir());
			_Manager = new GameObject("Encounters").AddComponent<Manager>();
		}

		public void Dispose()
		{
			// Blockers are found scene-wide by the checks, so any left behind would block spots in
			// later tests.
			foreach (CMStreetEncounterSpawnBlocker b in UnityEngine.Object.FindObjectsOfType<CMStreetEncounterSpawnBlocker>()) UnityEngine.Object.DestroyImmediate(b.gameObject);
			UnityEngine.Object.DestroyImmediate(_Manager.gameObject);
		}

		static CStreetEncounterEntry Entry(string inID, int inWeight = 1, string inDay = "", string inReq = "", int inCoolDown = 0, bool inMustShow = false)
		{
			return new CStreetEncounterEntry { _ID = inID, _Weight = inWeight, _DayScript = inDay, _ReqScript = inReq, _CoolDown = inCoolDown, _MustShow = inMustShow };
		}

		[Fact]
		public void EqualWeightsComeFirstInTurnAHeavierOneMostlyAndAWeightlessOneLast()
		{
			int firstA = 0, heavyFirst = 0;
			for (int i = 0; i < 40; ++i)
			{
				// With equal weights, "a" should lead about half the time: about 20 of 40 runs,
				// checked within 10 to 30.
				if (_Manager.Pick(new List<CStreetEncounterEntry> { Entry("a"), Entry("b") }, new List<string>())[0] == "a") ++firstA;
				List<string> order = _Manager.Pick(new List<CStreetEncounterEntry> { Entry("none", 0), Entry("light", 1), Entry("heavy", 3) }, new List<string>());
				// A weight of 0 always sorts last, in every one of the 40 runs.
				Assert.Equal("none", order[2]);
				if (order[0] == "heavy") ++heavyFirst;
			}
			Assert.InRange(firstA, 10, 30);
			// Weight 3 out of a total of 4 should lead about 30 of 40 runs, checked within 21 to
			// 39.
			Assert.InRange(heavyFirst, 21, 39);
		}

		[Fact]
		public void DayScriptsRequirementsAndCoolDownsLeaveOutEntriesAndMustShowsGoApart()
		{
			// On day 5, "today" (5) and "from3" ([3:-1], open at the top) pass, while "yesterday"
			// (4) and "until4" ([-1:4]) fail.
			World.Vars._CurrentDay = 5;
			// rested: 5 - 3 = 2 days, which meets its cool-down of 2. tired: 5 - 4 = 1 day, which
			// is short of 2. nocool: a cool-down of 0 lets it repeat on the same day.
			CMScenarioProgress.Get().GetComponent<CMStreetEncounterDataState>()._EntrySpawnDay["rested"] = 3;
			CMScenarioProgress.Get().GetComponent<CMStreetEncounterDataState>()._EntrySpawnDay["tired"] = 4;
			CMScenarioProgress.Get().GetComponent<CMStreetEncounterDataState>()._EntrySpawnDay["nocool"] = 5;
			List<string> required = new List<string>();
			List<string> picked = _Manager.Pick(new List<CStreetEncounterEntry>
			{
				Entry("today", inDay: "5"), Entry("yesterday", inDay: "4"), Entry("from3", inDay: "[3:-1]"), Entry("until4", inDay: "[-1:4]"),
				Entry("rich", inReq: "_Money>=1000"), Entry("poor", inReq: "_Money<1000"),
				Entry("rested", inCoolDown: 2), Entry("tired", inCoolDown: 2), Entry("nocool", inCoolDown: 0),
				Entry("must", inDay: "[0:5]", inMustShow: true), Entry("mustnot", inDay: "6", inMustShow: true),
			}, required);
			// The pick's order is random, so the ids are sorted before comparing. A new game's
			// money passes "_Money<1000" and fails the other requirement.
			Assert.Equal(new[] { "from3", "nocool", "poor", "rested", "today" }, picked.OrderBy(s => s));
			// A must-show entry goes only to the required list. One whose day script fails, like
			// "mustnot" on day 6, is in neither list.
			Assert.Equal(new[] { "must" }, required);
		}

		/// <summary>An encounter blocker over x 0 to 10.</summary>
		static void Blocker()
		{
			GameObject blocker = new GameObject("Blocker");
			blocker.transform.position = new Vector3(5f, 0f, 0f);
			// Centred at x 5 with a width of 10, the box spans x 0 to 10, y -2 to 2 and z -5 to 5.
			blocker.AddComponent<BoxCollider>().size = new Vector3(10f, 4f, 10f);
			blocker.AddComponent<CMStreetEncounterSpawnBlocker>();
		}

		[Fact]
		public void RandomSpotsFallOutsideEveryBlockerAndNoneIsFoundWhenAllIsBlocked()
		{
			Blocker();
			for (int i = 0; i < 50; ++i)
			{
				Assert.True(CMStreetEncounterManager.GetRandomPosNotInBlocker(new Vector3(0f, 0f, 2f), new Vector3(20f, 0f, 2f), out Vector3 pos));
				// Only the part of the segment past x 10 is free, and the point keeps the
				// segment's z of 2.
				Assert.InRange(pos.x, 10.0001f, 20f);
				Assert.Equal(2f, pos.z);
			}
			// This point lies on the box's x, y and z faces at once, and it still counts as
			// inside.
			Assert.True(CMStreetEncounterManager.IsInsideEncounterBlocker(new Vector3(10f, 2f, -5f)));
			Assert.False(CMStreetEncounterManager.IsInsideEncounterBlocker(new Vector3(10.01f, 0f, 0f)));
			// The whole segment from x 1 to 9 lies inside the box, so the call fails and gives
			// back a zero vector.
			Assert.False(CMStreetEncounterManager.GetRandomPosNotInBlocker(new Vector3(1f, 0f, 0f), new Vector3(9f, 0f, 0f), out Vector3 none));
			Assert.Equal(Vector3.zero, none);
		}

		[Fact]
		public void NoChatterSpotIsDrawnWhenEveryOneLiesInABlocker()
		{
			Blocker();
			Chatters chatters = new GameObject("Chatters").AddComponent<Chatters>();
			foreach (float x in new[] { 2f, 8f })
			{
				GameObject spot = new GameObject("chatter_spot");
				spot.transform.position = new Vector3(x, 0f, 0f);
				spot.transform.parent = chatters.transform;
				chatters._ChatterLocations.Add(spot);
			}
			// Both spots, at x 2 and 8, lie inside the blocker, so no spot is drawn. The blocked
			// spots are also removed from the list.
			Assert.Null(chatters.Pop());
			Assert.Empty(chatters._ChatterLocations);
			UnityEngine.Object.DestroyImmediate(chatters.gameObject);
		}
	}
}
