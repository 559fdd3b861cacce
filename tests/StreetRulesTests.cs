/*
 * Drives the Street scene inside this test process instead of through the host, stepping it frame
 * by frame. The constructor starts a new game in a fresh temp folder, installs the host's scene
 * builder, loads Street and steps ten frames before reading the street logic and the player.
 * Dispose loads Empty and removes the builder. xUnit makes a new instance for each test, so each
 * test gets its own freshly built street. Frames and Hold are the only clock: nothing moves
 * between the calls.
 */
using System;
using Headliner;
using Headliner.AI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>The host's street built in this process for a new game, driven frame by frame; an empty scene after.</summary>
	public class StreetRulesTests : IDisposable
	{
		/// <summary>
		/// Read once the ten setup frames are done, when CMStreetLogic.Get can find the logic.
		/// </summary>
		readonly CMStreetLogic _Logic;
		readonly GameObject _Player;

		public StreetRulesTests()
		{
			// Each instance saves into its own new folder under the runs folder.
			World.NewGame(World.TempDir());
			// Must be set before LoadScene so that Street is built by the host's scene code;
			// Dispose sets it back to null.
			Engine.SceneBuilder = Host.Scenes.Build;
			SceneManager.LoadScene("Street");
			Frames(10);
			_Logic = CMStreetLogic.Get();
			_Player = CMStreetLogic.PlayerGO;
		}

		public void Dispose()
		{
			SceneManager.LoadScene("Empty");
			Frames(2);
			Engine.SceneBuilder = null;
		}

		static void Frames(int inCount)
		{
			for (int i = 0; i < inCount; ++i)
			{
				// Each frame is a fixed 1/30 s, so frame counts convert to time: 15 frames is 0.5
				// s and 150 frames is 5 s.
				Engine.Step(1f / 30f);
				// Ends the input frame after every step, so input state rolls over once per
				// stepped frame.
				Input.EndFrame();
			}
		}

		static void Hold(string inName, int inFrames)
		{
			Input.Press(inName);
			Frames(inFrames);
			Input.Release(inName);
			// One more frame lets the release take effect before the caller checks anything.
			Frames(1);
		}

		float PlayerX { get { return _Player.transform.position.x; } }

		static CMStreetInteractZone Zone(string inName) { return GameObject.Find(inName).GetComponent<CMStreetInteractZone>(); }

		[Fact]
		public void AConversationAFrameBlockOrACutsceneBlockStopsThePlayer()
		{
			Assert.True(_Logic.CanPlayerControlAvatar());
			// Blocking is still on after two frames and gone after a third.
			_Logic.BlockPlayerInputThisFrame(2);
			Frames(2);
			Assert.False(_Logic.CanPlayerControlAvatar());
			Frames(1);
			Assert.True(_Logic.CanPlayerControlAvatar());

			_Logic.ToggleBlockPlayerInputCutscene(true);
			Hold("D", 15);
			// Holding D for 15 frames under the cutscene block leaves x at 0 to three decimals.
			Assert.Equal(0f, PlayerX, 3);
			_Logic.ToggleBlockPlayerInputCutscene(false);
			Assert.True(_Logic.CanPlayerControlAvatar());

			// x 10 is the neighbour's zone, where Submit starts a Fungus conversation that must
			// hold the player at 10.
			_Logic.TeleportPlayerTo(new Vector3(10f, 0f, 0f));
			Frames(2);
			Hold("Submit", 1);
			Frames(2);
			Assert.True(CMFungusFlowchartController.IsFungusPlaying());
			Assert.False(_Logic.CanPlayerControlAvatar());
			Hold("D", 15);
			Assert.Equal(10f, PlayerX, 3);
		}

		[Fact]
		public void FactionsAttackOnlyAsTheTableSaysOneWayAndWhenBothCanFight()
		{
			// Rows are whitespace-separated names, one row per line, and names match regardless of
			// case ("gang" against "Gang"). The asserts show that Gang attacks Civilian but not
			// the reverse, and that the Police and player rows still give false, so a row alone
			// does not grant an attack.
			_Logic._FactionAttackability = "Gang Civilian\nPolice  Gang\nPolice Gang Civilian\nplayer police";
			Assert.True(_Logic.CanFactionAttackFaction("gang", "CIVILIAN"));
			Assert.False(_Logic.CanFactionAttackFaction("Civilian", "Gang"));
			Assert.False(_Logic.CanFactionAttackFaction("Police", "Gang"));
			Assert.False(_Logic.CanFactionAttackFaction("Player", "Police"));
			Assert.False(_Logic.CanFactionAttackFaction("Gang", "Aliens"));
		}

		[Fact]
		public void OfTheZonesThePlayerStandsInTheNearestLiveOneIsUsedAndEnteringOneRumblesAndHighlightsIt()
		{
			CMStreetAI_Player walk = _Player.GetComponent<CMStreetAI_Player>();
			CMStreetInteractZone neighbour = Zone("izNeighbour"), notice = Zone("izNoticeBoard");
			// Moving the notice board to x 13 makes its zone overlap the neighbour's at x 10.
			notice.transform.position = new Vector3(13f, 0f, 0f);
			Assert.Null(walk.GetCurrentInteractZone());

			int rumbles = Handheld.sVibrateCount;
			_Logic.TeleportPlayerTo(new Vector3(11.2f, 0f, 0f));
			Frames(2);
			// Standing at 11.2 inside both zones rumbles twice, one per zone entered.
			Assert.Equal(rumbles + 2, Handheld.sVibrateCount);
			Assert.Equal(LayerMask.NameToLayer("Headliner_Highlighted"), notice.gameObject.layer);
			// At 11.2 the neighbour (1.2 away) is nearer than the notice board (1.8 away). At 11.8
			// the distances swap, so the notice board wins.
			Assert.Same(neighbour, walk.GetCurrentInteractZone());
			_Logic.TeleportPlayerTo(new Vector3(11.8f, 0f, 0f));
			Assert.Same(notice, walk.GetCurrentInteractZone());

			neighbour.enabled = false;
			_Logic.TeleportPlayerTo(new Vector3(11.2f, 0f, 0f));
			// A disabled zone is skipped even when it is nearer.
			Assert.Same(notice, walk.GetCurrentInteractZone());
			neighbour.enabled = true;
			Hold("Submit", 1);
			Frames(1);
			// Submit at 11.2 activates the re-enabled neighbour zone, which is then destroyed;
			// Unity's == null reports destroyed objects as null.
			Assert.True(neighbour == null);
			Assert.True(notice != null);
		}

		[Fact]
		public void CameraKeepsItsOffsetWhileWalkingPullsBackWhenRunningAndTakesTheConvoOffset()
		{
			Transform cam = Camera.main.transform;
			Vector3 offset = cam.position - _Player.transform.position;
			Hold("D", 20);
			// After 20 frames of walking, the camera's x offset from the player is unchanged to 2
			// decimals.
			Assert.Equal(offset.x, cam.position.x - PlayerX, 2);
			Hold("D", 90);
			// Holding for 90 frames makes the player run, and the camera pulls back more than 5
			// units in z.
			Assert.True(cam.position.z - _Player.transform.position.z < offset.z - 5f);

			_Logic.TeleportPlayerTo(new Vector3(10f, 0f, 0f));
			Frames(2);
			Hold("Submit", 1);
			Frames(150);
			Vector3 convo = cam.position - _Player.transform.position - offset;
			// After 150 frames (5 s) of conversation, the camera sits 3 units further in x and 10
			// further in z than its walking offset.
			Assert.Equal(3f, convo.x, 1);
			Assert.Equal(10f, convo.z, 1);
		}

		[Fact]
		public void WithoutANavMeshAgentAPlayerWalksAlongXAndItsAnimatorShowsIt()
		{
			GameObject controlled = new GameObject("ControlledPlayer");
			Animator controlledAnimator = controlled.AddComponent<Animator>();
			controlled.AddComponent<CMStreetPlayerController>();
			GameObject walker = new GameObject("WalkingPlayer");
			Animator walkerAnimator = walker.AddComponent<Animator>();
			walker.AddComponent<CMStreetNPC>();
			// With no NavMeshAgent, both the plain player controller and a brain running the
			// player state should move along x.
			walker.AddComponent<CMStreetCompAIBrain>()._DefaultState = walker.AddComponent<CMStreetAI_Player>();
			Frames(2);
			Hold("D", 15);
			Assert.True(controlled.transform.position.x > 1f);
			Assert.True(controlledAnimator.GetFloat("Forward") > 0f);
			Assert.True(walker.transform.position.x > 1f);
			Assert.True(walkerAnimator.GetFloat("Forward") > 0f);
		}

		[Fact]
		public void TheDogTurnsToThePlayerAtItsAngularSpeed()
		{
			Transform dog = GameObject.Find("Dog").transform;
			dog.rotation = Quaternion.LookRotation(Vector3.forward);
			Frames(1);
			// One frame of 1/30 s turns the dog 12 degrees from forward, so its turning speed
			// works out to 12 × 30 = 360 degrees a second.
			Assert.Equal(12f, Vector3.Angle(Vector3.forward, dog.forward), 0);
		}

		[Fact]
		public void AZoneThatAutoActivatesAndStaysFiresOnceWhileThePlayerStaysInsideOuterIconOrNot()
		{
			int fired = 0, oldFired = 0;
			GameObject go = new GameObject("izAuto");
			go.transform.position = _Player.transform.position;
			go.AddComponent<BoxCollider>().isTrigger = true;
			CMStreetInteractZone zone = go.AddComponent<CMStreetInteractZone>();
			// An auto-activating zone that is not destroyed could fire on every frame. Over 5
			// frames each variant must fire just once.
			zone._AutoActivate = true;
			zone._DestroyOnActivate = false;
			// The new variant is given an inner icon; the old popup variant has none, so the check
			// covers a zone with an icon and one without.
			zone._InnerIcon = new GameObject("InnerIcon").AddComponent<SpriteRenderer>();
			zone._ActivatedCallback = new UnityEngine.Events.UnityEvent();
			zone._ActivatedCallback.AddListener(() => ++fired);
			CMStreetInteractZone_old_v1_popup_icon old = go.AddComponent<CMStreetInteractZone_old_v1_popup_icon>();
			old._AutoActivate = true;
			old._DestroyOnActivate = false;
			old._ActivatedCallback = new UnityEngine.Events.UnityEvent();
			old._ActivatedCallback.AddListener(() => ++oldFired);
			Frames(5);
			Assert.Equal(1, fired);
			Assert.Equal(1, oldFired);
		}
	}
}
