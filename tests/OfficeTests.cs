/*
 * Drives the office scene in this process. Office starts a new game, sets the day and runs an
 * optional setup, then Enter loads the scene under a fixed random seed. Play feeds host script
 * lines, and Printed captures console output. Small helpers reach into CMOfficeLogic and
 * CMNewspaperDataState to find papers, read statuses, and call stamping and quota checks directly.
 * Choice runs the private paper-choice method by reflection under a timeout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Headliner;
using Headliner.Newspapers;
using HeadlinerEp2;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The office, entered in this process after a new game (its way in, the boss office, is another
	/// scene's), then played through the host's input script. The seed fixes which papers come and
	/// where they lie: day 0 with seed 8 spreads clinics, CityParade, alcohol_tax, NightPatrols and
	/// the memo apart; day 1 with seed 17 leaves health_cuts and bridge:0 clear.
	/// </summary>
	public class OfficeTests
	{
		/// <summary>
		/// The four papers day 0 with seed 8 lets the player stamp, in list order. The editor memo
		/// is not one of them.
		/// </summary>
		const string Day0Stampable = "d0_health_clinics d0_alcohol_tax d0_CityParade d0_NightPatrols";

		/// <summary>
		/// The setup runs after the day is set and before the scene loads, so it can change
		/// variables or paper state that the office reads on entry.
		/// </summary>
		static void Office(int inDay, int inSeed, Action inSetup = null)
		{
			World.NewGame(World.TempDir());
			World.Vars._CurrentDay = inDay;
			inSetup?.Invoke();
			Enter(inSeed);
		}

		static void Enter(int inSeed)
		{
			// The host's builder creates the scene's objects when LoadScene is called.
			Engine.SceneBuilder = Host.Scenes.Build;
			SceneManager.LoadScene("Office");
			// One frame lets the load happen. Seeding right after it, then running 2.5 s, makes
			// the paper choice and layout repeat for a given seed.
			Play("frames 1");
			UnityEngine.Random.InitState(inSeed);
			Play("seconds 2.5");
		}

		/// <summary>Runs the input script's lines; returns what was printed.</summary>
		static string Play(string inScript)
		{
			Host.Script script = new Host.Script();
			// A single Script runs every line in order. Lines are split on real newline
			// characters.
			return Printed(() => { foreach (string line in inScript.Split('\n')) script.Run(line); });
		}

		static string Printed(Action inAction)
		{
			// Console output goes into a buffer and is restored in finally, even if the action
			// throws.
			TextWriter stdout = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try { inAction(); }
			finally { Console.SetOut(stdout); }
			return log.ToString();
		}

		/// <summary>
		/// Drags the named stamp onto the paper's object, then waits a second for the stamp to
		/// land.
		/// </summary>
		static string Stamp(string inStamp, string inID) { return "drag Stamp" + inStamp + " Newspapers/Newspaper_" + inID + "\nseconds 1"; }
		static CMOfficeNewspaper Paper(string inID) { return CMOfficeLogic.Get().NewspaperGOs.Find(p => p._Data._ID == inID); }
		static ENewspaperStatus Status(string inID) { return CMNewspaperDataState.Get().GetPaperStatus(inID); }
		/// <summary>
		/// Calls the paper's stamp handler directly at the origin, with no drag through the scene.
		/// </summary>
		static void Stamped(string inID, CMOfficeStamp.EType inType) { Paper(inID).OnStamped(Vector3.zero, inType); }
		/// <summary>
		/// Asks the office whether the named stamp may land on the paper, without stamping it.
		/// </summary>
		static bool Allowed(string inID, string inStamp) { return CMOfficeLogic.Get().QuotasStampCheck(Paper(inID), GameObject.Find("Stamp" + inStamp).GetComponent<CMOfficeStamp>()); }
		static string[] Ids() { return CMOfficeLogic.Get().NewspaperGOs.Select(p => p._Data._ID).ToArray(); }
		/// <summary>
		/// Tells whether the named Image child somewhere under the paper is active, such as a topic
		/// influence arrow.
		/// </summary>
		static bool Shows(CMOfficeNewspaper inPaper, string inChild) { return K.Unity.GetChildComponentRecursive<UnityEngine.UI.Image>(inPaper.gameObject, inChild).gameObject.activeSelf; }

		[Fact]
		public void TheDaysPapersFollowTheQuotasLinksAndMustShows()
		{
			Office(0, 8);
			string screen = Play("screen");
			Assert.Contains("Newspaper_d0_health_clinics/Canvas/Title: Free Clinics for Every District", screen);
			Assert.Contains("Newspaper_d0_editor_memo/Canvas/Body: Welcome aboard, John.", screen);
			// Stampable papers come in list order. The memo is shown but is not stampable.
			Assert.Equal(Day0Stampable.Split(' '), CMOfficeLogic.Get().NewspaperGOs.Where(p => p._Data.IsStampable()).Select(p => p._Data._ID));
			// Day 0 has no city mood panel and no topic influence marks.
			Assert.DoesNotContain("City mood", screen);
			Assert.DoesNotContain(CMOfficeLogic.Get().NewspaperGOs, p => Shows(p, "TopicInfluencePro") || Shows(p, "TopicInfluenceNeg"));

			Office(1, 17);
			screen = Play("screen");
			Assert.Contains("uiCityBias/Title: City mood", screen);
			Assert.Contains("Newspaper_d1_reader_letter/Canvas/Title: A Letter from a Reader", screen);
			Assert.Contains("Newspaper_d1_health_cuts", screen);
			// Seed 17 on a fresh save picks health_cuts and not hospital_fees.
			Assert.DoesNotContain("d1_hospital_fees", screen);
			CMOfficeNewspaper close = Paper("d1_bridge:0"), open = Paper("d1_bridge:1");
			// The two bridge papers point at each other. One is marked against its topic and the
			// other for it.
			Assert.Same(open, close._LinkedTo);
			Assert.Same(close, open._LinkedTo);
			Assert.True(Shows(close, "TopicInfluenceNeg"));
			Assert.True(Shows(open, "TopicInfluencePro"));
			Assert.True(Shows(Paper("d1_bar_hours"), "TopicInfluencePro"));
			// Every paper on the desk is recorded as shown once the office has laid them out.
			Assert.All(CMOfficeLogic.Get().NewspaperGOs, p => Assert.True(p._Data.HasBeenShown()));
		}

		[Fact]
		public void TheMouseStampsApproveAndBanAndAStampTheQuotaRefusesBouncesBack()
		{
			Office(0, 8);
			// The stamps' starting spots, used later to check that each stamp returns home after
			// use.
			CMOfficeStamp ok = GameObject.Find("StampOK").GetComponent<CMOfficeStamp>(), bad = GameObject.Find("StampBad").GetComponent<CMOfficeStamp>();
			Vector3 okHome = ok.transform.position, badHome = bad.transform.position;

			Play(Stamp("OK", "d0_health_clinics"));
			Assert.Equal(ENewspaperStatus.Approved, Status("d0_health_clinics"));
			// Approving the clinics paper also raises _BroEncouraged to 1.
			Assert.Equal(1, World.Vars._BroEncouraged);
			Assert.Same(CMOfficeLogic.Get()._StampMarkOK, Paper("d0_health_clinics").transform.Find("StampMark").GetComponent<SpriteRenderer>().sprite);
			// The OK stamp is back at its starting x and y.
			Assert.Equal((Vector2)okHome, (Vector2)ok.transform.position);

			Play(Stamp("Bad", "d0_alcohol_tax") + "\n" + Stamp("Bad", "d0_CityParade"));
			Assert.Equal(ENewspaperStatus.Banned, Status("d0_alcohol_tax"));
			Assert.Equal(ENewspaperStatus.Banned, Status("d0_CityParade"));
			Assert.Same(CMOfficeLogic.Get()._StampMarkBad, Paper("d0_CityParade").transform.Find("StampMark").GetComponent<SpriteRenderer>().sprite);

			// A third ban would leave one approval where the day wants two.
			string log = Play(Stamp("Bad", "d0_NightPatrols"));
			// The refusal is logged with the quota range, the paper stays unstamped, and the Bad
			// stamp goes back home.
			Assert.Contains("Office: stamp Bad on paper [d0_NightPatrols] refused by the approval quota 2..3", log);
			Assert.False(Paper("d0_NightPatrols")._WasStamped);
			Assert.Equal((Vector2)badHome, (Vector2)bad.transform.position);
			// An OK on the same paper fits the quota and goes through.
			Play(Stamp("OK", "d0_NightPatrols"));
			Assert.Equal(ENewspaperStatus.Approved, Status("d0_NightPatrols"));
		}

		[Fact]
		public void AStampOverTwoPapersTakesTheOneOnTop()
		{
			Office(0, 8);
			// Dragging alcohol_tax onto NightPatrols leaves it lying on top, so the stamp over
			// both lands only on alcohol_tax.
			Play("drag Newspapers/Newspaper_d0_alcohol_tax Newspapers/Newspaper_d0_NightPatrols\nseconds 0.5\n" + Stamp("Bad", "d0_alcohol_tax"));
			Assert.Equal(ENewspaperStatus.Banned, Status("d0_alcohol_tax"));
			Assert.False(Paper("d0_NightPatrols")._WasStamped);
		}

		[Fact]
		public void KeysBrowseThePapersAndSubmitOrCancelStampsTheSelectedOne()
		{
			Office(0, 8);
			// Read first, so the test can check that approving NightPatrols raises it by one.
			int cops = World.Vars._CopAttitude;
			// Right starts on the last paper (the memo) and goes toward the first.
			Play("press RightArrow\nseconds 0.5\npress RightArrow\nseconds 0.5\npress Submit\nseconds 2\npress RightArrow\nseconds 0.5\npress Cancel\nseconds 2");
			// Two Right presses pass the memo and reach NightPatrols, which Submit approves. One
			// more press reaches CityParade, which Cancel bans. Alcohol_tax and the memo are never
			// stamped.
			Assert.Equal(ENewspaperStatus.Approved, Status("d0_NightPatrols"));
			Assert.Equal(ENewspaperStatus.Banned, Status("d0_CityParade"));
			Assert.Equal(ENewspaperStatus.Unstamped, Status("d0_alcohol_tax"));
			Assert.Equal(ENewspaperStatus.Unstamped, Status("d0_editor_memo"));
			Assert.Equal(cops + 1, World.Vars._CopAttitude);

			// Day 1: the stapled pair is listed once (its left paper, the last one) and comes to the middle as one.
			Office(1, 17);
			Play("press RightArrow\nseconds 1.5");
			// After one Right press, the controller's selection is index 4.
			Assert.Equal(4, UnityEngine.Object.FindObjectOfType<CMHeadlinerEp2Office_ControllerMode>().CurrentPaperIndex);
			// The pair sits side by side about the middle, one unit left and one unit right, at
			// the same height.
			Assert.Equal("(-1.0, -1.2)", ((Vector2)Paper("d1_bridge:0").transform.position).ToString());
			Assert.Equal("(1.0, -1.2)", ((Vector2)Paper("d1_bridge:1").transform.position).ToString());
			// Then the reader's letter (not a paper to stamp) and the bar hours.
			Play("press Submit\nseconds 2\npress RightArrow\nseconds 0.5\npress RightArrow\nseconds 0.5\npress Cancel\nseconds 2");
			// Submit on the pair approves its left paper and bans its partner. Cancel then bans
			// bar_hours.
			Assert.Equal(ENewspaperStatus.Approved, Status("d1_bridge:0"));
			Assert.Equal(ENewspaperStatus.Banned, Status("d1_bridge:1"));
			Assert.Equal(ENewspaperStatus.Banned, Status("d1_bar_hours"));
		}

		[Fact]
		public void TheDoorLetsThePlayerLeaveOnlyOnceEveryPaperIsStamped()
		{
			Office(0, 8);
			// With papers still unstamped, neither clicking the door nor the ExitOffice key leaves
			// the office.
			string log = Play("click Door\npress ExitOffice\nseconds 1\nscreen");
			Assert.Contains("scene: Office", log);
			Assert.DoesNotContain("exiting", log);

			// Stamps the four papers by even and odd index: OK, Bad, OK, Bad. That keeps approvals
			// at two, inside 2..3, so the door then opens to the street.
			log = Play(string.Join("\n", Day0Stampable.Split(' ').Select((id, i) => Stamp(i % 2 == 0 ? "OK" : "Bad", id))) + "\nclick Door\nseconds 1\nscreen");
			Assert.Contains("Office: exiting to Street", log);
			Assert.Contains("Loading Next Scene: Street", log);
			Assert.Contains("scene: Street", log);
		}

		[Fact]
		public void TheTutorialsFollowWhatThePlayerDoesOnTheirDay()
		{
			Office(0, 8);
			string screen = Play("screen");
			// Both mouse and key tutorials show at the start of day 0.
			Assert.Contains("uiTutorialMouse/tplLeftArrow(Clone)/Text: Click and hold a paper to pick it up.", screen);
			Assert.Contains("uiTutorialKeys/tplText(Clone)/Text: Press LEFT and RIGHT to select a paper.", screen);

			// Dragging a paper toward the door moves the mouse tutorial on. The memo also brings
			// up the notes tutorial.
			screen = Play("drag Newspapers/Newspaper_d0_editor_memo Door\nseconds 1\nscreen");
			Assert.Contains("uiTutorialMouse/tplUpArrow(Clone)/Text: Drag it up to read it closer.", screen);
			Assert.Contains("uiTutorialNotes/tplText(Clone)/Text: Notes and letters need no stamp.", screen);
			screen = Play("drag Newspapers/Newspaper_d0_alcohol_tax Door\nseconds 1.5\nscreen");
			Assert.Contains("uiTutorialMouse/tplLeftArrow(Clone)/Text: Now pick up a stamp.", screen);
			screen = Play(Stamp("OK", "d0_health_clinics") + "\nseconds 1\nscreen");
			// The quota text carries day 0's range of 2 to 3.
			Assert.Contains("uiTutorialMouse/tplText(Clone)/Text: OK approves, BAD bans. Approve between 2 and 3 papers today.", screen);
			Assert.DoesNotContain("uiTutorialStapled", screen);
			// Day 0 has no stapled pair, and the switch tutorial object does not exist.
			Assert.Null(GameObject.Find("uiTutorialSwitch"));

			Office(0, 8);
			// In a fresh office driven only by keys, selecting two papers and waiting brings up
			// the Submit and Cancel tip.
			screen = Play("press RightArrow\nseconds 0.5\npress RightArrow\nseconds 5\nscreen");
			Assert.Contains("uiTutorialKeys/tplText(Clone)/Text: Press SUBMIT to approve,\nCANCEL to ban.", screen);
			screen = Play("press Submit\nseconds 2.5\nscreen");
			Assert.Contains("uiTutorialKeys/tplText(Clone)/Text: Approve between 2 and 3 papers today.", screen);

			Office(1, 17);
			screen = Play("screen");
			// Day 1 opens with the stapled tutorial and no mouse tutorial.
			Assert.Contains("uiTutorialStapled/tplText(Clone)/Text: These two articles are stapled together: approving one bans the other.", screen);
			Assert.DoesNotContain("uiTutorialMouse", screen);

			// With _EnableTutorial cleared before entry, no tutorial shows.
			Office(1, 17, () => World.Vars._EnableTutorial = false);
			Assert.DoesNotContain("uiTutorial", Play("screen"));
		}

		[Fact]
		public void EviesDeportPlaysOnceEnoughPapersAreStamped()
		{
			Office(1, 17);
			// Without _Evie_Deported set, there is no deport cutscene and Evie stays in her typing
			// state.
			Assert.Null(UnityEngine.Object.FindObjectOfType<HeadlinerEp2_CS_EvieOfficeDeport>());
			Assert.True(GameObject.Find("Evie").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Typing"));

			Office(1, 17, () => World.Vars._Evie_Deported = true);
			PlayableDirector director = UnityEngine.Object.FindObjectOfType<HeadlinerEp2_CS_EvieOfficeDeport>().GetComponent<PlayableDirector>();
			// Once deported, the bridge:1 paper's author text carries the name in bold.
			Assert.Contains("<b>evie_standin</b>", Paper("d1_bridge:1").transform.Find("Canvas/Author").GetComponent<UnityEngine.UI.Text>().text);
			Play(Stamp("Bad", "d1_health_cuts"));
			// After a single ban the director stays off. Approving bridge:0, which also stamps its
			// partner, switches it on.
			Assert.False(director.enabled);
			Play(Stamp("OK", "d1_bridge:0"));
			Assert.True(director.enabled);
		}

		[Fact]
		public void TheVerdictsLastIntoTheNextDay()
		{
			Office(0, 8);
			// Day 0 ends with clinics and the parade approved and alcohol tax and night patrols
			// banned, then leaves by key.
			string log = Play(Stamp("OK", "d0_health_clinics") + "\n" + Stamp("Bad", "d0_alcohol_tax") + "\n" + Stamp("OK", "d0_CityParade") + "\n" + Stamp("Bad", "d0_NightPatrols") + "\npress ExitOffice\nseconds 1\nscreen");
			Assert.Contains("scene: Street", log);
			// Folds the verdicts into the topic variables: health and nationalism end at 1, police
			// at 0.
			World.Vars.UpdateNewsBiases();
			Assert.Equal(1, World.Vars._Health);
			Assert.Equal(1, World.Vars._Nationalism);
			Assert.Equal(0, World.Vars._Police);

			World.Vars._CurrentDay = 1;
			// Re-enters for day 1 with seed 17 on the same save. No day 0 paper returns, and
			// hospital_fees appears where a fresh save had health_cuts.
			Enter(17);
			string screen = Play("screen");
			Assert.DoesNotContain("Newspaper_d0_", screen);
			Assert.Contains("Newspaper_d1_hospital_fees", screen);
			Assert.DoesNotContain("Newspaper_d1_health_cuts", screen);
			// Day 0's verdicts stay recorded in the paper state.
			Assert.Equal(ENewspaperStatus.Banned, Status("d0_NightPatrols"));
		}
	
		[Fact]
		public void TheQuotaCheckKeepsApprovalsInTheDaysRangeCountingTheLinkedPartner()
		{
			Office(0, 8);
			// Three approvals reach the day's maximum of 3. After that another OK is refused, but
			// a ban is still allowed.
			Stamped("d0_health_clinics", CMOfficeStamp.EType.Ok);
			Stamped("d0_alcohol_tax", CMOfficeStamp.EType.Ok);
			Assert.True(Allowed("d0_CityParade", "OK"));
			Stamped("d0_CityParade", CMOfficeStamp.EType.Ok);
			Assert.False(Allowed("d0_NightPatrols", "OK"));
			Assert.True(Allowed("d0_NightPatrols", "Bad"));

			Office(1, 17);
			// So far only bar_hours is approved, so the pair decides the second approval.
			Stamped("d0_NightPatrols", CMOfficeStamp.EType.Bad);
			Stamped("d1_health_cuts", CMOfficeStamp.EType.Bad);
			Stamped("d1_bar_hours", CMOfficeStamp.EType.Ok);
			// Banning one of the pair approves the other, which makes the second approval.
			Assert.True(Allowed("d1_bridge:0", "Bad"));
			Assert.True(Allowed("d1_bridge:0", "OK"));

			Office(1, 17);
			foreach (string id in new[] { "d0_NightPatrols", "d1_health_cuts", "d1_bar_hours" }) Stamped(id, CMOfficeStamp.EType.Bad);
			// Neither verdict reaches two approvals now: the stamp goes through so the day can end.
			bool allowed = false;
			// Printed captures the logged notice, and the lambda keeps the check's result for the
			// next assert.
			Assert.Contains("no verdict on paper [d1_bridge:0] fits the approval quota 2..4", Printed(() => allowed = Allowed("d1_bridge:0", "Bad")));
			Assert.True(allowed);

			Office(2, 1);
			// On day 2 with seed 1, before anything is stamped, the first listed paper accepts
			// either stamp.
			Assert.True(Allowed(Ids()[0], "OK"));
			Assert.True(Allowed(Ids()[0], "Bad"));
		}

		[Fact]
		public void StampingOneOfAPairGivesTheOtherTheOppositeVerdict()
		{
			Office(1, 17);
			// Read first, so the test can check the rise of 10 that follows the linked verdict.
			int money = World.Vars._Money;
			Stamped("d1_bridge:1", CMOfficeStamp.EType.Bad);
			Assert.Equal(ENewspaperStatus.Banned, Status("d1_bridge:1"));
			Assert.Equal(ENewspaperStatus.Approved, Status("d1_bridge:0"));
			Assert.Equal(money + 10, World.Vars._Money);
			Assert.Same(CMOfficeLogic.Get()._StampMarkOK, Paper("d1_bridge:0").transform.Find("StampMark").GetComponent<SpriteRenderer>().sprite);
			// Two of the five stampable papers (the pair) are now stamped, giving 0.4, compared to
			// three decimals.
			Assert.Equal(0.4f, CMOfficeLogic.Get().GetStampedPapersCountAsPercent(), 3);

			// A letter takes a stamp but no verdict, and needs none to leave.
			Stamped("d1_reader_letter", CMOfficeStamp.EType.Ok);
			Assert.Equal(ENewspaperStatus.Unstamped, Status("d1_reader_letter"));
			// The letter stays unstamped, and the three other papers still wait, so the office is
			// not done.
			Assert.False(CMOfficeLogic.Get().HasProcessedAllPapers());
			foreach (string id in new[] { "d0_NightPatrols", "d1_health_cuts", "d1_bar_hours" }) Stamped(id, CMOfficeStamp.EType.Ok);
			Assert.True(CMOfficeLogic.Get().HasProcessedAllPapers());
		}

		[Fact]
		public void ThePaperChoiceTakesMustShowsAndPartnersAndSkipsShownPapers()
		{
			// Before entry, clinics is approved and NightPatrols is marked shown.
			Office(1, 17, () =>
			{
				CMNewspaperDataState.Get().ApproveOrBan("d0_health_clinics", true);
				CMNewspaperDataState.Get().MarkPaperAsShown(CMNewspaperDataBase.Get().GetPaper("d0_NightPatrols"));
			});
			string[] ids = Ids();
			// The pair comes last, left paper first.
			Assert.Equal(new[] { "d1_bridge:0", "d1_bridge:1" }, ids.Skip(ids.Length - 2));
			Assert.Contains("d1_hospital_fees", ids);
			Assert.Contains("d1_reader_letter", ids);
			// Here hospital_fees comes rather than health_cuts, and a NightPatrols paper that was
			// already shown is not offered again.
			Assert.DoesNotContain("d1_health_cuts", ids);
			Assert.DoesNotContain("d0_NightPatrols", ids);
			// Three stampable singles are chosen besides the pair.
			Assert.Equal(3, ids.Count(id => CMNewspaperDataBase.Get().GetPaper(id)._IsStampable && !id.StartsWith("d1_bridge")));

			// Day 2 wants three; the curfew paper needs the police on side.
			Office(2, 1, () => World.Vars._CopAttitude = 0);
			// Sorted descending so the check does not depend on layout order. With the cop
			// attitude at 0, late_curfew is left out.
			Assert.Equal(new[] { "late_parade_ban", "late_clinic_queue" }, Ids().OrderByDescending(id => id));
			Office(2, 1, () => World.Vars._CopAttitude = 1);
			Assert.Contains("late_curfew", Ids());
		}

		[Fact]
		public void APapersStateIsFoundWhateverTheCaseOfItsID()
		{
			// No scene is loaded: the data state is used straight after a new game.
			World.NewGame(World.TempDir());
			World.Vars._CurrentDay = 0;
			CMNewspaperDataState state = CMNewspaperDataState.Get();
			CNewspaper parade = CMNewspaperDataBase.Get().GetPaper("d0_CityParade");
			state.MarkPaperAsShown(parade);
			Assert.True(parade.HasBeenShown());
			Assert.True(state.HasBeenShown("D0_CITYPARADE"));
			Assert.True(state.PaperStateExists("d0_cityparade"));
			state.ApproveOrBan("D0_CITYPARADE", false);
			Assert.Equal(ENewspaperStatus.Banned, parade.GetStatus());
			state.ApproveOrBan("d0_NightPatrols", true);
			Assert.True(state.IsApproved("d0_nightpatrols"));
			Assert.True(state.HasBeenShown("d0_NIGHTPATROLS"));
			// Mixed-case lookups reach the same two entries, so no second state is made for a
			// paper.
			Assert.Equal(2, state._NewspaperStates.Count);
		}

		/// <summary>Day 1's paper choice by an office logic of type T on its own object, after a new game with
		/// the given papers shown; singles then linked, or null when it does not end within 10 s.</summary>
		static List<CNewspaper>[] Choice<T>(string inShown, Action inSetup = null) where T : CMOfficeLogic
		{
			World.NewGame(World.TempDir());
			World.Vars._CurrentDay = 1;
			foreach (string id in inShown.Split(' ')) CMNewspaperDataState.Get().MarkPaperAsShown(CMNewspaperDataBase.Get().GetPaper(id));
			inSetup?.Invoke();
			// The logic sits on its own new object rather than in the office scene, and it is
			// destroyed afterwards.
			T logic = new GameObject("ChoiceLogic").AddComponent<T>();
			// The method's two out parameters fill this array: singles at 0, linked papers at 1.
			object[] args = new object[2];
			// Runs on a worker thread, so an endless loop in the choice fails after 10 s instead
			// of hanging the test.
			bool done = Task.Run(() => typeof(T).GetMethod("GetNewspapersForToday", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(logic, args)).Wait(10000);
			UnityEngine.Object.DestroyImmediate(logic.gameObject);
			return done ? new[] { (List<CNewspaper>)args[0], (List<CNewspaper>)args[1] } : null;
		}

		[Fact]
		public void ALinkablePaperWhosePartnerIsMissingIsLeftOutOfThePairs()
		{
			List<CNewspaper>[] papers = null;
			// Every other day 1 paper is marked shown. bridge:0 is no longer a must-show and
			// points at a partner ID that matches no paper.
			string log = Printed(() => papers = Choice<CMHeadlinerEp2OfficeLogic>("d0_NightPatrols d1_bridge:1 d1_health_cuts d1_bar_hours d1_cop_budget", () =>
			{
				CNewspaper bridge = CMNewspaperDataBase.Get().GetPaper("d1_bridge:0");
				bridge._MustShow = false;
				bridge._MustLinkToID = "d1_bridge:9";
			}));
			Assert.NotNull(papers);
			// bridge:0 lands among the singles beside the letter, and no pair is formed.
			Assert.Equal(new[] { "d1_bridge:0", "d1_reader_letter" }, papers[0].Select(p => p._ID));
			Assert.Empty(papers[1]);
			// The choice must not log a caught exception.
			Assert.DoesNotContain("threw an exception", log);
		}

		[Fact]
		public void TheFirstPaperChoiceMakesOnlyWholePairsAndCopesWithNoTopicsLeft()
		{
			// Only must-shows left: no topic to pair.
			List<CNewspaper>[] papers = Choice<CMHeadlinerEp2OfficeLogic_v1_pre_newspaper_revamp>("d0_NightPatrols d1_bridge:1 d1_health_cuts d1_bar_hours d1_cop_budget");
			Assert.Equal(new[] { "d1_bridge:0", "d1_reader_letter" }, papers[0].Select(p => p._ID).OrderBy(id => id));
			Assert.Empty(papers[1]);
			// One paper in the one topic left: both picks take that topic, which can't make a pair.
			papers = Choice<CMHeadlinerEp2OfficeLogic_v1_pre_newspaper_revamp>("d0_NightPatrols d1_bridge:1 d1_health_cuts d1_cop_budget");
			Assert.Empty(papers[1]);
			// bar_hours is still offered, as a single.
			Assert.Contains("d1_bar_hours", papers[0].Select(p => p._ID));
		}
	}
}
