// The rules the street's people rest on, in this process: the host's street for a new game, with people
// made for each test (as the host's scene makes them) far left of the player, where no one else stands.
using System;
using Headliner;
using Headliner.AI;
using Host;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test makes its own people under an inactive group, then activates the group so that
	/// they all start together before the checks run.
	/// </summary>
	public class StreetNpcRulesTests : IDisposable
	{
		readonly CMStreetLogic _Logic;
		readonly GameObject _Group;

		public StreetNpcRulesTests()
		{
			World.NewGame(World.TempDir());
			Engine.SceneBuilder = Scenes.Build;
			// The host's scene builder must be set before loading, and ten frames let the street's
			// logic start.
			SceneManager.LoadScene("Street");
			Frames(10);
			_Logic = CMStreetLogic.Get();
			// The people stand far left of the player, so this raises the distance within which
			// they act.
			_Logic._EntityActionablePlayerDistance = 1000f;
			_Group = new GameObject("TestPeople");
			// The group stays inactive so that people added to it do not wake until Start.
			_Group.SetActive(false);
		}

		public void Dispose()
		{
			// Loading an empty scene and clearing the builder keeps this street and its people out
			// of later tests.
			SceneManager.LoadScene("Empty");
			Frames(2);
			Engine.SceneBuilder = null;
		}

		static void Frames(int inCount)
		{
			for (int i = 0; i < inCount; ++i)
				Engine.Step(1f / 30f);
		}

		GameObject Person(string inName, float inX)
		{
			// The person gets a voice and an idle brain. Tests that need anything less build with
			// Scenes.Npc directly.
			GameObject npc = Scenes.Npc(_Group, inName, inX);
			Scenes.Voice(npc);
			Scenes.Brain(npc, npc.AddComponent<CMStreetAI_Idle>(), null, false);
			return npc;
		}

		/// <summary>The people made so far wake, start and enter their first state.</summary>
		void Start()
		{
			_Group.SetActive(true);
			// Three frames of 1/30 s each let the new people wake, start and enter their first
			// state.
			Frames(3);
		}

		static CMStreetCompAIBrain BrainOf(GameObject inNpc) { return inNpc.GetComponent<CMStreetCompAIBrain>(); }

		[Fact]
		public void NoDialogueIsSpawnedOrStartedForSomeoneWithoutADialoguer()
		{
			GameObject mute = Scenes.Npc(_Group, "Mute", -200f);
			Start();
			// Someone without a voice has no dialoguer, so neither overload spawns a dialogue.
			Assert.Null(CMStreetChatterDialogue.SpawnAndStartDialogue("Hello.", mute));
			Assert.Null(CMStreetChatterDialogue.SpawnAndStartDialogue(new[] { "Hello." }, mute));
		}

		[Fact]
		public void MeleeFightersPairOnlyWithMeleeAndAttackableTargetsOfATableFactionHitsTakeHPAndTheLastKills()
		{
			CMStreetCompAttacker thug = Scenes.Fighter(Person("Thug", -200f), "Gang", true, true, 1f);
			CMStreetCompAttacker victim = Scenes.Fighter(Person("Victim", -199f), "Civilian", false, true);
			CMStreetCompAttacker drone = Scenes.Fighter(Person("Drone", -198f), "Police", true, true);
			drone._IsMelee = false;
			Start();
			Assert.True(thug.CanAttackTarget(victim));
			Assert.False(victim.CanAttackTarget(thug));
			// A melee fighter does not pair with a ranged one, while the ranged drone may still
			// target the thug.
			Assert.False(thug.CanAttackTarget(drone));
			Assert.True(drone.CanAttackTarget(thug));
			victim._CanBeAttacked = false;
			// Once the victim cannot be attacked, even the thug that could attack it before
			// cannot.
			Assert.False(thug.CanAttackTarget(victim));

			thug.ForceAttackReciprocal(victim);
			Frames(1);
			// A reciprocal attack also puts the target into a melee attack.
			Assert.True(BrainOf(victim.gameObject).IsState<CMStreetAI_AttackMelee>());
			thug._IsInvloulnerable = true;
			thug.ReceiveDamage(0.5f, "melee", victim);
			// The invulnerable thug keeps its 1 HP after a 0.5 hit.
			Assert.Equal(1f, thug._HP);
			victim.ReceiveDamage(0.5f, "melee", thug);
			// The victim starts at 1 HP, so one 0.5 hit leaves 0.5 and it is now fighting.
			Assert.Equal(0.5f, victim._HP);
			Assert.True(victim.IsFighting());
			victim.ReceiveDamage(0.5f, "melee", thug);
			victim.ReceiveDamage(0.5f, "melee", thug);
			Frames(1);
			// The second hit brings it to 0, and the third leaves it at 0 rather than -0.5. The
			// death also ends the fight for both sides.
			Assert.Equal(0f, victim._HP);
			Assert.True(BrainOf(victim.gameObject).IsState<CMStreetAI_Dead>());
			Assert.False(thug.IsFighting());
			Assert.False(victim.IsFighting());
		}

		[Fact]
		public void ACrimeSendsPoliceInItsReachToInvestigateAndADroneAtTheCriminalOnceTheCriminalMayBeHit()
		{
			GameObject near = Scenes.Cop(_Group, "NearCop", -180f);
			GameObject far = Scenes.Cop(_Group, "FarCop", -160f);
			GameObject off = Scenes.Cop(_Group, "OffDutyCop", -190f);
			off.GetComponent<CMStreetCompBrain_Police>()._InvestigateCrime = false;
			GameObject drone = Person("Drone", -195f);
			Scenes.Fighter(drone, "Police", true, true)._IsMelee = false;
			drone.AddComponent<CMStreetCompBrain_Drone>();
			GameObject criminal = Person("Criminal", -200f);
			Scenes.Fighter(criminal, "Gang", false, false);
			Start();

			_Logic.OnCrimeCommited(criminal.transform.position, criminal);
			Frames(1);
			// The crime is at x -200: the cop 20 away investigates, while the one 40 away is out
			// of reach and stays idle.
			Assert.True(BrainOf(near).IsState<CMStreetAI_CS_Investigate>());
			Assert.True(BrainOf(far).IsState<CMStreetAI_Idle>());
			// A cop with _InvestigateCrime off ignores the crime even though it is in reach.
			Assert.True(BrainOf(off).IsState<CMStreetAI_Idle>());
			Assert.False(BrainOf(drone).IsState<CMStreetAI_AttackRanged_Drone>());
			// On the first crime the drone takes no target.
			Assert.Null(drone.GetComponent<CMStreetCompAttacker>()._AttackTarget);

			criminal.SendMessage("MsgICommitedACime");
			_Logic.OnCrimeCommited(criminal.transform.position, criminal);
			Frames(1);
			// After the criminal gets this message, a second crime sets the drone on it.
			Assert.True(BrainOf(drone).IsState<CMStreetAI_AttackRanged_Drone>());
			Assert.Same(criminal.GetComponent<CMStreetCompAttacker>(), drone.GetComponent<CMStreetCompAttacker>()._AttackTarget);
		}

		[Fact]
		public void PanicTakesThoseInRangeWhoCanPanicStopsTheirChatterRunsItsDurationAndIsNotRestartedWithinHalfASecond()
		{
			GameObject near = Person("Near", -190f);
			GameObject far = Person("Far", -170f);
			GameObject calm = Person("Calm", -195f);
			calm.GetComponent<CMStreetNPC>()._CanPanic = false;
			Start();

			// This panic takes Near, 10 away at x -190, but not Calm at x -195, which cannot
			// panic. The second call comes in the same frame, so it starts nothing around Far.
			_Logic.PanicStart(new Vector3(-200f, 0f, 3f), 1f);
			_Logic.PanicStart(far.transform.position, 1f);
			Frames(1);
			Assert.True(BrainOf(near).IsState<CMStreetAI_Panic>());
			// A panicking person cannot chatter.
			Assert.False(near.GetComponent<CMStreetCompDialoguer>().CanChatter());
			Assert.True(BrainOf(far).IsState<CMStreetAI_Idle>());
			Assert.True(BrainOf(calm).IsState<CMStreetAI_Idle>());
			// Forty frames are about 1.33 s, longer than the panic's 1 s, so Near has fled right
			// and gone back to idle.
			Frames(40);
			Assert.True(near.transform.position.x > -190f);
			Assert.True(BrainOf(near).IsState<CMStreetAI_Idle>());
		}

		[Fact]
		public void AWalkerWalksAgainEachTimeItsWalkIsEnteredAndAWandererWalksThoughItsPathsTakeTimeToCompute()
		{
			GameObject walker = Scenes.Npc(_Group, "Walker", -200f);
			CMStreetAI_WalkInDirection walk = walker.AddComponent<CMStreetAI_WalkInDirection>();
			walk._WaitForPlayer = false;
			Scenes.Brain(walker, walk, null, false);
			GameObject wanderer = Scenes.Npc(_Group, "Wanderer", -200f, 5f);
			wanderer.GetComponent<NavMeshAgent>().pathTime = 0.1f;
			Scenes.Brain(wanderer, wanderer.AddComponent<CMStreetAI_Wander>(), null, false);
			Start();
			// Idle and then the same walk instance again checks that re-entering the walk starts
			// it moving once more.
			BrainOf(walker).ChangeState<CMStreetAI_Idle>();
			Frames(2);
			float x = walker.transform.position.x;
			BrainOf(walker).ChangeState(walk);
			Frames(30);
			// Thirty frames are one second, in which the walker must move more than 1 unit to the
			// right.
			Assert.True(walker.transform.position.x > x + 1f);
			// The wanderer gets a path delay of 0.1 s, and it must still move.
			Assert.True(wanderer.transform.position.x > -199f);
		}

		[Fact]
		public void AFlinchFadingInFromALoopPlayedThroughLastsItsOwnAnimation()
		{
			GameObject npc = Person("Flincher", -200f);
			// The animator is set to keep fades. The person first plays its idle loop for 40
			// frames before the flinch.
			npc.GetComponent<Animator>().keepsFades = true;
			Start();
			Frames(40);
			BrainOf(npc).ChangeState<CMStreetAI_AttackedFlinch>();
			Frames(10);
			// Ten frames on, the flinch still runs, and 30 frames after that it has ended and the
			// person is back to idle.
			Assert.True(BrainOf(npc).IsState<CMStreetAI_AttackedFlinch>());
			Frames(30);
			Assert.True(BrainOf(npc).IsState<CMStreetAI_Idle>());
		}

		[Fact]
		public void ADroneWithoutAVoiceShootsAThrowableWithoutABodyIsHeldAndThrownAndOneWithoutAnAgentIsAnimated()
		{
			GameObject drone = Scenes.Npc(_Group, "Drone", -199f);
			Scenes.Brain(drone, drone.AddComponent<CMStreetAI_Idle>(), null, false);
			CMStreetCompAttacker shooter = Scenes.Fighter(drone, "Police", true, true);
			shooter._IsMelee = false;
			shooter._ScanForTargets = false;
			shooter._AttackCausesPanic = false;
			// The drone is given no voice. Scanning and panic are off and the cooldown is short,
			// so only the forced target is shot.
			drone.AddComponent<CMStreetAI_AttackRanged_Drone>()._AttackCooldown = 0.1f;
			CMStreetCompAttacker target = Scenes.Fighter(Person("Target", -200f), "Gang", false, true, 5f);
			GameObject thrower = Person("Thrower", -190f);
			GameObject bottle = Engine.NewPrefab("Bottle");
			CMStreetMolotov molotov = bottle.AddComponent<CMStreetMolotov>();
			molotov._IsHeld = true;
			molotov._SpawnFire = false;
			CMStreetAI_Throw toss = thrower.AddComponent<CMStreetAI_Throw>();
			toss._PrefabToThrow = bottle;
			GameObject still = Scenes.Npc(_Group, "Still", -180f);
			// The target is set while Still has its agent, and the agent is removed only
			// afterwards.
			toss.SetThrowTarget(still);
			UnityEngine.Object.DestroyImmediate(still.GetComponent<NavMeshAgent>());
			Start();

			shooter._AttackTarget = target;
			BrainOf(drone).ChangeState<CMStreetAI_AttackRanged_Drone>();
			BrainOf(thrower).ChangeState(toss);
			Frames(3);
			// Three frames after the throw starts, the held bottle sits at the thrower's right
			// hand.
			Assert.Equal(thrower.transform.Find("Hand_R").position, UnityEngine.Object.FindObjectOfType<CMStreetMolotov>().transform.position);
			// Still has no agent, so being hit is shown on its animator's OnGround flag.
			Assert.True(still.GetComponent<Animator>().GetBool("OnGround"));
			Frames(30);
			// Thirty more frames let the drone's shots take some of the target's 5 HP.
			Assert.True(target._HP < 5f);
			Frames(60);
			// After 60 more frames, the thrown bottle has removed itself.
			Assert.Null(UnityEngine.Object.FindObjectOfType<CMStreetMolotov>());
		}
	}
}
