// The street's people and scripted scenes, called from Street(): the scene's music and sound controller;
// people every day (idle, custom idle, wander, walk, follow, puke, one far off asleep); the day's scenes
// under a picker, each child named by the script that shows it (a fight on day 4, the mugging on 5, a
// molotov thrower with police and a drone on 6, Roomp's speech on 7, Evie attacked on 9, the drone
// attack on 11, the brother's ending on 12, with his roof); the street's ground; and the first day's intro.
using System.Collections.Generic;
using Headliner;
using Headliner.AI;
using Headliner.Audio;
using HeadlinerEp2;
using HeadlinerEp2.Cutscene;
using K;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static AudioClip Clip(string inName, float inSeconds = 0.5f) { return AudioClip.Create(inName, (int)(44100 * inSeconds), 1, 44100, false); }

		/// <summary>The scene's music (changed by a crime) and the sound effects; it logs each sound it plays.</summary>
		static void StreetSounds(CMStreetLogic inLogic)
		{
			inLogic._CrimeMusic = new[] { Clip("musCrime", 60f) };
		}

		/// <summary>A speech bubble: its canvas (hidden until it says something), the bubble and the line. The bubble keeps
		/// 0.8 below the speaker's feet (its position offset), so the canvas stands 3.3 above that: over the speaker's head.</summary>
		public static GameObject SpeechBubblePrefab()
		{
			GameObject bubble = Engine.NewPrefab("SpeechBubble");
			GameObject canvas = Obj("Canvas", bubble);
			canvas.transform.localPosition = new Vector3(0f, 3.3f, 0f);
			Add<CMStreetSpeechBubble>(bubble, b =>
			{
				b._Canvas = Add<Canvas>(canvas);
				b._Bubble = Add<Image>(Obj("Bubble", canvas));
				b._Text = Txt(canvas, "Text", "");
			});
			return bubble;
		}

		// People ---------------------------------------------------------------
		static CMStreetCompNPCSpeaker.CBarkGroup[] sBarks;
		static GameObject sBubble;

		/// <summary>A person on the street at x (z toward the back): agent, animator, the NPC and a right hand to hold things.</summary>
		public static GameObject Npc(GameObject inParent, string inName, float inX, float inZ = 3f)
		{
			GameObject npc = At(Obj(inName, inParent), inX, 0f, inZ);
			Add<NavMeshAgent>(npc, a => a.stoppingDistance = 0.5f);
			Add<Animator>(npc);
			Add<CMStreetNPC>(npc);
			At(Obj("Hand_R", npc), inX + 0.3f, 1.3f, inZ);
			return npc;
		}

		/// <summary>The brain: its default state, the state it starts in (none: the default), logging its changes.</summary>
		public static CMStreetCompAIBrain Brain(GameObject inNpc, CMStreetAI_Base inDefault, CMStreetAI_Base inStart = null, bool inLog = true)
		{
			return Add<CMStreetCompAIBrain>(inNpc, b => { b._DefaultState = inDefault; b._StartState = inStart; b._PickRandomDefaultState = false; b._DebugLog = inLog; });
		}

		/// <summary>Its voice: sound barks, speech bubbles with text barks, and the panic it screams in.</summary>
		public static void Voice(GameObject inNpc, bool inCanPanic = true)
		{
			if (sBarks == null)
			{
				List<CMStreetCompNPCSpeaker.CBarkGroup> barks = new List<CMStreetCompNPCSpeaker.CBarkGroup>();
				foreach (string id in new[] { "pain", "die", "punch", "scream", "shoot" })
					barks.Add(new CMStreetCompNPCSpeaker.CBarkGroup { _ID = id, _Clips = new[] { Clip("sfx_" + id) } });
				sBarks = barks.ToArray();
				sBubble = SpeechBubblePrefab();
			}
			Add<CMStreetCompNPCSpeaker>(inNpc, s => { s._Barks = sBarks; s._DefaultLoop = new AudioClip[0]; });
			Add<CMStreetCompDialoguer>(inNpc)._SpeechBubblePrefab = sBubble;
			Add<CMStreetCompBubbleSpeaker>(inNpc)._Barks = new[] { new CMStreetCompBubbleSpeaker.CBarkGroup { _ID = "attack_start", _TextTableID = "D_BARK_ATTACK_START" } };
			if (inCanPanic)
				Add<CMStreetAI_Panic>(inNpc, p => p._PanicAnimNames = new[] { "PanicRun" });
			else
				inNpc.GetComponent<CMStreetNPC>()._CanPanic = false;
		}

		/// <summary>Its part in fights: faction, whether it starts them and may be hit, HP and the damage of a punch.</summary>
		public static CMStreetCompAttacker Fighter(GameObject inNpc, string inFaction, bool inCanAttack, bool inCanBeAttacked, float inHP = 1f, float inDamage = 0.25f)
		{
			return Add<CMStreetCompAttacker>(inNpc, a =>
			{
				a._Faction = inFaction;
				a._CanAttack = inCanAttack;
				a._CanBeAttacked = inCanBeAttacked;
				a._BaseHP = inHP;
				a._MeleeDamage = inDamage;
				a._OnlyFightWhenPlayerDistance = 10f;
			});
		}

		/// <summary>A police officer: fights gangs, investigates crimes near, never panics.</summary>
		public static GameObject Cop(GameObject inParent, string inName, float inX, float inZ = 2f, bool inCanAttack = true)
		{
			GameObject cop = Npc(inParent, inName, inX, inZ);
			Voice(cop, false);
			Fighter(cop, "Police", inCanAttack, true, 2f, 1f);
			Add<CMStreetCompBrain_Police>(cop);
			Add<CMStreetAI_CS_Investigate>(cop, i => i._AnimNames = new[] { "LookAround" });
			Brain(cop, Add<CMStreetAI_Idle>(cop));
			return cop;
		}

		/// <summary>The people of every day: each in its own state, and one far off, asleep until the player comes within the actionable distance.</summary>
		static void StreetPeople()
		{
			GameObject people = Obj("StreetPeople");
			GameObject idler = Npc(people, "NPC_Idler", 6f);
			Voice(idler);
			Brain(idler, Add<CMStreetAI_Idle>(idler, i => i._SetWatchPlayerChance = 1f));

			GameObject smoker = Npc(people, "NPC_Smoker", 12f, 5f);
			Voice(smoker);
			Brain(smoker, Add<CMStreetAI_IdleCustomAnim>(smoker, i => i._CustomAnimationStates = new[] { "LeanWall", "Smoke0" }));

			GameObject wanderer = Npc(people, "NPC_Wanderer", 16f, 4f);
			Voice(wanderer);
			Brain(wanderer, Add<CMStreetAI_Wander>(wanderer, w => w._WanderDistance = 6f));

			GameObject walker = Npc(people, "NPC_Walker", 26f);
			Voice(walker);
			Add<CMStreetAI_Wander>(walker, w => w._WanderDistance = 4f);
			Brain(walker, Add<CMStreetAI_WalkInDirection>(walker, w => { w._PlayerDistanceToActivate = 12f; w._ChangeToWanderAfterX = true; w._StopMovementAtPositionIsX = 8f; }));

			GameObject follower = Npc(people, "NPC_Follower", 36f, 2f);
			Voice(follower);
			Brain(follower, Add<CMStreetAI_FollowPlayer>(follower, f => { f._DistanceTresholdToFollow = 8f; f._StoppingDistance = 1.5f; }));

			GameObject drunk = Npc(people, "NPC_Drunk", 24f, 1f);
			Voice(drunk);
			Brain(drunk, Add<CMStreetAI_Idle>(drunk, i => i._CustomAnimation = "DrunkIdle"), Add<CMStreetAI_Puke>(drunk));

			GameObject sleeper = Npc(people, "NPC_FarWanderer", 58f, 4f);
			Voice(sleeper);
			Brain(sleeper, Add<CMStreetAI_Wander>(sleeper, w => w._WanderDistance = 4f));
		}

		// The day's scenes ----------------------------------------------------
		/// <summary>A cutscene's timeline: its director (off until the player walks into the trigger at the cutscene's place).</summary>
		static StreetTimeline Timeline(GameObject inCutscene)
		{
			Add<BoxCollider>(inCutscene, c => { c.isTrigger = true; c.center = new Vector3(0f, 1f, 0f); c.size = new Vector3(2f, 4f, 10f); });
			PlayableDirector director = Add<PlayableDirector>(inCutscene);
			director.enabled = false;
			return Add<StreetTimeline>(inCutscene, t => t._Director = director);
		}

		/// <summary>A solid box whose top is at the object's place, inWidth along the street and inDepth across it.</summary>
		static void Solid(GameObject inGO, float inWidth, float inDepth)
		{
			Add<BoxCollider>(inGO, c => { c.center = new Vector3(0f, -0.5f, 0f); c.size = new Vector3(inWidth, 1f, inDepth); });
		}

		static void StreetScenes()
		{
			Solid(At(Obj("StreetGround"), 25f, 0f, 3f), 80f, 10f);
			GameObject scenes = Obj("StreetScenes");
			Add<CMHeadlinerEp2StreetEncounterPicker>(scenes);
			StreetFight(Obj("_CurrentDay==4", scenes));
			StreetMugging(Obj("_CurrentDay==5", scenes));
			StreetMolotov(Obj("_CurrentDay==6", scenes));
			StreetRoompSpeech(Obj("_CurrentDay==7", scenes));
			StreetEvieAttacked(Obj("_CurrentDay==9", scenes));
			StreetDroneAttack(Obj("_CurrentDay==11", scenes));
			StreetBrother(Obj("_CurrentDay==12", scenes));
		}

		/// <summary>A gang member who picks a fight with a passer-by when the player comes near.</summary>
		static void StreetFight(GameObject inDay)
		{
			GameObject thug = Npc(inDay, "NPC_Thug", 14f);
			Voice(thug, false);
			Fighter(thug, "Gang", true, true, 2f);
			Brain(thug, Add<CMStreetAI_Idle>(thug));
			GameObject victim = Npc(inDay, "NPC_Victim", 17f);
			Voice(victim);
			Fighter(victim, "Civilian", false, true);
			Brain(victim, Add<CMStreetAI_Wander>(victim, w => w._WanderDistance = 2f));
		}

		/// <summary>Muggers who close in at the player's approach; the police save the player only if the police var is high enough.</summary>
		static void StreetMugging(GameObject inDay)
		{
			GameObject cs = At(Obj("CS_PlayerMugging", inDay), 12f);
			GameObject[] muggers = new GameObject[2];
			GameObject[] cops = new GameObject[2];
			for (int i = 0; i < 2; ++i)
			{
				muggers[i] = Npc(cs, "Mugger" + i, 15f + i);
				Voice(muggers[i], false);
				Fighter(muggers[i], "Gang", false, false, 1f, 0.1f);
				Brain(muggers[i], Add<CMStreetAI_Idle>(muggers[i], s => s._SetWatchPlayerChance = 1f));
				cops[i] = Cop(cs, "Cop" + i, 19f + i, 2f, false);
			}
			CMStreetChatterDialogue copsSay = MuggingLines(cs, "PoliceDialogue", cops[0], "Police! Let them go!", "You're coming with us.");
			CMStreetChatterDialogue muggersSay = MuggingLines(cs, "MuggersDialogue", muggers[0], "Cops! Run!");
			HeadlinerEp2_CS_PlayerMugging mugging = Add<HeadlinerEp2_CS_PlayerMugging>(cs, m =>
			{
				m._Muggers = muggers;
				m._Police = cops;
				m._PoliceDialogue = copsSay;
				m._MuggersDialogue = muggersSay;
				m._MuggingSfx = Clip("sfxMugging");
			});
			Timeline(cs).Signal(1f).AddPersistentListener(mugging, "OnStarMugging");
		}

		static CMStreetChatterDialogue MuggingLines(GameObject inParent, string inName, GameObject inSpeaker, params string[] inLines)
		{
			GameObject go = Obj(inName, inParent);
			go.SetActive(false);
			return Add<CMStreetChatterDialogue>(go, d =>
			{
				d._Speakers = new[] { inSpeaker.GetComponent<CMStreetCompDialoguer>() };
				d._Dialogue = inLines;
				d._LoadFromTextTable = false;
				d._SpeechBubblePrefab = sBubble;
			});
		}

		/// <summary>A thrower who, with the player near, throws a molotov at a window: a crime that a policeman investigates and a drone punishes.</summary>
		static void StreetMolotov(GameObject inDay)
		{
			GameObject thrower = Npc(inDay, "NPC_Thrower", 30f);
			Voice(thrower);
			Fighter(thrower, "Gang", false, false);
			Add<CMStreetAI_Throw>(thrower, t => { t._PrefabToThrow = MolotovPrefab(); t._ThrowCausesPanic = true; });
			Brain(thrower, Add<CMStreetAI_Idle>(thrower), Add<CMStreetAI_CS_ThrowMolotovAtSomething>(thrower));
			GameObject window = At(Obj("MolotovTarget", inDay), 33f, 3f, 6f);
			Add<SpriteRenderer>(window, s => s.sprite = new Sprite());
			Add<CStreetMolotovTarget>(window)._FireType = CMStreetMolotov.EFireType.Building;

			Cop(inDay, "StreetNPC_Cop", 22f);
			GameObject drone = Npc(inDay, "StreetNPC_Drone", 40f, 2f);
			drone.GetComponent<CMStreetNPC>()._WalkSpeed = 4f;
			Voice(drone, false);
			Fighter(drone, "Police", true, true, 3f)._IsMelee = false;
			drone.GetComponent<CMStreetCompAttacker>()._ScanForTargets = false;
			Add<CMStreetCompBrain_Drone>(drone);
			Add<CMStreetAI_AttackRanged_Drone>(drone, a => { a._ShootDistance = 4f; a._AttackCooldown = 1.5f; });
			Brain(drone, Add<CMStreetAI_Idle>(drone));
		}

		/// <summary>The bottle (held until thrown), and the fires it starts: a fire grows, burns with its particles and its sound, and dies down.</summary>
		static GameObject MolotovPrefab()
		{
			GameObject bottle = Engine.NewPrefab("Molotov");
			Add<Rigidbody>(bottle);
			Add<CMStreetMolotov>(bottle, m =>
			{
				m._IsHeld = true;
				m._sfxExplode = SfxPrefab("sfxMolotovExplode", Clip("sfxMolotovExplode", 1f));
				m._FirePrefabFloor = FirePrefab("FireFloor");
				m._FirePrefabObject = FirePrefab("FireObject");
				m._FirePrefabBuilding = FirePrefab("FireBuilding");
			});
			return bottle;
		}

		static GameObject SfxPrefab(string inName, AudioClip inClip)
		{
			GameObject sfx = Engine.NewPrefab(inName);
			Add<CMSfxPlayer>(sfx, s => { s._Clips = new[] { inClip }; s._Is3D = true; });
			return sfx;
		}

		static GameObject FirePrefab(string inName)
		{
			GameObject fire = Engine.NewPrefab(inName);
			Add<CMStreetFire>(fire, f => f._SpreadWidth = 3f);
			Add<ParticleSystem>(Obj("Flames", fire));
			GameObject crackle = Obj("Crackle", fire);
			Add<AudioSource>(crackle, a => { a.clip = Clip("sfxFireLoop", 30f); a.loop = true; a.playOnAwake = true; });
			Add<CMAudioSourceController>(crackle);
			return fire;
		}

		/// <summary>Roomp speaks to a crowd, the street's cars stopped; he is shot: panic, and the police come.</summary>
		static void StreetRoompSpeech(GameObject inDay)
		{
			GameObject cs = At(Obj("CS_RoompSpeech", inDay), 12f);
			GameObject roomp = Npc(cs, "Roomp", 20f, 5f);
			Voice(roomp, false);
			CMStreetAI_Dead shot = Add<CMStreetAI_Dead>(roomp);
			CMStreetCompAIBrain roompBrain = Brain(roomp, Add<CMStreetAI_Idle>(roomp));
			for (int i = 0; i < 4; ++i)
			{
				GameObject listener = Npc(cs, "Listener" + i, 17f + 2f * i, 2f);
				Voice(listener);
				Brain(listener, Add<CMStreetAI_Idle>(listener, s => { s._ShouldFaceObject = true; s._ObjectToFace = roomp; }));
			}
			Cop(cs, "StreetNPC_Cop", 28f);
			GameObject speechGO = Obj("RoompSpeechLines", cs);
			speechGO.SetActive(false);
			CMStreetChatterDialogue speech = Add<CMStreetChatterDialogue>(speechGO, d =>
			{
				d._Speakers = new[] { roomp.GetComponent<CMStreetCompDialoguer>() };
				d._Dialogue = new[] { "My fellow citizens!", "This city will be great again!" };
				d._LoadFromTextTable = false;
				d._SpeechBubblePrefab = sBubble;
			});
			HeadlinerEp2_CS_RoompSpeech roompSpeech = Add<HeadlinerEp2_CS_RoompSpeech>(cs, r => { r._RoompGO = roomp; r._CarsManager = GameObject.Find("StreetCars").GetComponent<CMStreetCarsManager>(); });
			StreetTimeline timeline = Timeline(cs);
			UnityEvent speak = timeline.Signal(0.5f);
			speak.AddPersistentListener(speechGO, "SetActive", true);
			speak.AddPersistentListener(speech, "StartDialogue");
			UnityEvent killed = timeline.Signal(6f);
			killed.AddPersistentListener(roompBrain, "ChangeState", shot);
			killed.AddPersistentListener(roompSpeech, "OnRoompKilled");
		}

		/// <summary>Evie set upon by an attacker; a policeman (there only when the police var is high enough) steps in.</summary>
		static void StreetEvieAttacked(GameObject inDay)
		{
			GameObject cs = At(Obj("CS_EvieAttacked", inDay), 12f);
			GameObject evie = Npc(cs, "Evie", 17f);
			Voice(evie);
			Brain(evie, Add<CMStreetAI_CutSceneControlled>(evie, s => s._AnimStateOnEnter = "Cower"));
			GameObject attacker = Npc(cs, "EvieAttacker", 16f);
			Voice(attacker, false);
			Fighter(attacker, "Gang", false, false);
			Brain(attacker, Add<CMStreetAI_CutSceneControlled>(attacker, s => s._AnimStateOnEnter = "MeleeAttack0"));
			GameObject copIf = Obj("CopIfPolice", cs);
			Add<CMHeadlinerEp2StreetEncounterPicker>(copIf);
			GameObject cop = Cop(Obj("_Police>=1", copIf), "EvieCop", 21f, 2f, false);
			HeadlinerEp2_CS_EvieAttacked_Controller controller = Add<HeadlinerEp2_CS_EvieAttacked_Controller>(cs, c => { c._TheAttacker = attacker; c._TheCop = cop; });
			Timeline(cs).Signal(1f).AddPersistentListener(controller, "MarkAttackerAsCriminal");
		}

		/// <summary>A drone that dives at the player's approach and blows up on the street.</summary>
		static void StreetDroneAttack(GameObject inDay)
		{
			GameObject cs = At(Obj("CS_DroneAttack", inDay), 12f);
			GameObject drone = At(Obj("AttackDrone", cs), 26f, 12f, 0f);
			drone.transform.rotation = Quaternion.LookRotation(new Vector3(-1f, -1f, 0f));
			GameObject boom = SfxPrefab("DroneExplosion", Clip("sfxDroneExplosion", 1f));
			GameObject panic = Obj("Panic", boom);
			panic.SetActive(false);
			Add<CMOnActivateCausePanic>(panic);
			Add<CMActivateGameObjectAfterDelay>(boom)._ObjectsToActivate.Add(panic);
			Add<HeadlinerEp2_CS_DroneAttack_DroneController>(drone, d => { d._Speed = 8f; d._ExplosionPrefab = boom; });
			drone.SetActive(false);
			Timeline(cs).Signal(0f).AddPersistentListener(drone, "SetActive", true);
		}

		/// <summary>The brother on a roof edge: when the player comes near he pauses, then falls forward (to the street) or back (onto the roof) by his ending.</summary>
		static void StreetBrother(GameObject inDay)
		{
			Solid(At(Obj("Roof", inDay), 24f, 8f, 4f), 8f, 2f);
			GameObject brother = Npc(inDay, "Brother", 20f, 4f);
			brother.transform.position = new Vector3(20f, 8f, 4f);
			Add<Rigidbody>(brother, r => r.isKinematic = true);
			Add<CapsuleCollider>(brother, c => c.center = new Vector3(0f, 1f, 0f));
			Voice(brother, false);
			Brain(brother, Add<CMHeadlinerEp2StreetAI_BrotherSuicide>(brother));
		}

		// The first day ------------------------------------------------------
		/// <summary>A new game's street (day -1): an arrow shows the way, the street's end (and what else is the later days'
		/// only) goes, the intro's end is where a crowd gathers round the player, static fills the screen, and it cuts to black
		/// before player creation.</summary>
		static void StreetGameIntro(params GameObject[] inLaterDaysOnly)
		{
			GameObject intro = Obj("StreetGameIntro");
			GameObject spawn = At(Obj("IntroPlayerSpawn", intro), 0f);
			GameObject arrow = Obj("IntroMoveArrow", spawn);
			arrow.transform.localPosition = new Vector3(0f, 2.5f, 0f);
			GameObject end = At(Obj("IntroEndTrigger", intro), 40f);
			Add<BoxCollider>(end, c => { c.isTrigger = true; c.size = new Vector3(2f, 4f, 10f); });
			KColliderCallbacks endCallbacks = Add<KColliderCallbacks>(end);
			end.SetActive(false);
			GameObject overlay = Obj("uiIntroStatic", intro);
			Add<Canvas>(overlay);
			Add<Image>(Obj("Static", overlay));
			GameObject person = Engine.NewPrefab("IntroCrowdPerson");
			Add<NavMeshAgent>(person, a => a.stoppingDistance = 1.5f);
			Add<Animator>(person);
			Add<CMStreetNPC>(person);
			Voice(person);
			Brain(person, Add<CMStreetAI_RunAtPlayer>(person, r => { r._MaxPlayerOffsetX = 3f; r._ShouldRun = true; }), null, false);
			CMHeadlinerEp2StreetGameIntro logic = Add<CMHeadlinerEp2StreetGameIntro>(intro, i =>
			{
				i._PlayerSpawn = spawn;
				i._MoveArrow = Add<SpriteRenderer>(arrow, s => s.sprite = new Sprite());
				i._Music = Clip("musIntro", 120f);
				i._ObjectToEnable = end;
				i._ObjectsToDestroy = inLaterDaysOnly;
				i._NextScene = "PlayerCreate";
				i._sfxEndingDunDun = Clip("sfxDunDun", 2f);
				i._EndingCrowdPersonTemplate = person;
				i._EndingDialogueLines = new[] { "Is that the new one?", "Look, it's them!", "Who do they think they are?", "Don't let them get away." };
				i._EndingCrowdStaticSfx = Clip("sfxStatic", 10f);
				i._EndingCrowdSpawnDistance = 15f;
				i._EndingCrowdOverlayCanvas = Add<CanvasGroup>(overlay);
			});
			endCallbacks._OnTriggerEnter.AddPersistentListener(logic, "OnEndTriggerEntered");
		}
	}
}
