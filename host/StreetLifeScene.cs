// What fills the street each day: the encounter manager (templates, special locations, spawn markers,
// blockers), the chatter manager (random NPCs, pukers, chatter templates by type, locations), the
// graffiti, the police and the var-mapped spawns, the ambience (music, rain, birds, cars, neon, flares,
// the post-process, music and canvas volumes) and the on-activate triggers, as a designer sets them.
// The street runs from x -10 to 60; the interact zones stand at x 10, 20 and 30, the end at x 45.
using Headliner;
using Headliner.AI;
using Headliner.Audio;
using HeadlinerEp2;
using K;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Builds one speech-bubble prefab and hands it to every builder that makes talking NPCs,
		/// so passers-by, chatters, police and the corner crowd all share it; only StreetTriggers
		/// also gets the player, whom the corner scene's idle and destroy steps must leave out.
		/// </summary>
		static void StreetLife(GameObject inPlayer)
		{
			// The bubble has to exist first, since the builders below store it in each dialoguer
			// and chatter dialogue they make.
			GameObject bubble = SpeechBubblePrefab();
			StreetEncounters(bubble);
			StreetChatters(bubble);
			StreetGraffiti();
			StreetPolice(bubble);
			StreetAmbience();
			StreetTriggers(inPlayer, bubble);
		}

		/// <summary>A walking, talking passer-by: idles, panics, and speaks through speech bubbles.</summary>
		static GameObject StreetNPC(GameObject go, GameObject inBubble)
		{
			// Adds components to the object it is given and returns that same object, so callers
			// can wrap Obj or Engine.NewPrefab and keep using the result.
			Add<NavMeshAgent>(go);
			Add<Animator>(go);
			Add<CMStreetNPC>(go);
			Add<CMStreetCompDialoguer>(go)._SpeechBubblePrefab = inBubble;
			CMStreetAI_Idle idle = Add<CMStreetAI_Idle>(go);
			Add<CMStreetAI_Panic>(go, p => p._PanicAnimNames = new[] { "PanicRun", "PanicScream" });
			// The idle state is the fixed default here; callers such as the passers-by, the puker
			// and the drunk replace _DefaultState or turn random picking on afterwards.
			Add<CMStreetCompAIBrain>(go, b => { b._DefaultState = idle; b._PickRandomDefaultState = false; });
			return go;
		}

		/// <summary>Lines said in bubbles over the speakers when the player walks into the box around them.</summary>
		static CMStreetChatterDialogue ChatterDialogue(GameObject inParent, GameObject inBubble, string[] inLines, params GameObject[] inSpeakers)
		{
			GameObject go = Obj("Dialogue", inParent);
			// A trigger box 4 along x, 2 high and 10 deep, its centre raised 1 so its bottom sits
			// at the object's height.
			Add<BoxCollider>(go, c => { c.isTrigger = true; c.center = new Vector3(0f, 1f, 0f); c.size = new Vector3(4f, 2f, 10f); });
			return Add<CMStreetChatterDialogue>(go, d =>
			{
				// Each speaker is mapped to its CMStreetCompDialoguer; a speaker not built by
				// StreetNPC has none, and GetComponent then yields null in that slot.
				d._Speakers = System.Array.ConvertAll(inSpeakers, s => s.GetComponent<CMStreetCompDialoguer>());
				d._Dialogue = inLines;
				d._SpeechBubblePrefab = inBubble;
			});
		}

		/// <summary>
		/// A trigger box of the given width, 4 high and 10 deep, carrying the spawn-blocker
		/// component; its centre is left at zero, so the box spreads evenly about the object.
		/// </summary>
		static GameObject Blocker(string inName, GameObject inParent, float inX, float inWidth)
		{
			GameObject go = At(Obj(inName, inParent), inX);
			Add<BoxCollider>(go, c => { c.isTrigger = true; c.size = new Vector3(inWidth, 4f, 10f); });
			Add<CMStreetEncounterSpawnBlocker>(go);
			return go;
		}

		static void StreetEncounters(GameObject inBubble)
		{
			GameObject go = Obj("StreetEncounterManager");
			CMStreetEncounterManager manager = Add<CMStreetEncounterManager>(go, m =>
			{
				// At most five encounters a day, spawn spots at least 4 apart, between the left
				// marker at x 3 and the right one at x 43.
				m._MaxDailySpawns = 5;
				m._SpawnLocSpacing = 4f;
				m._SpawnLeft = At(Obj("SpawnLeft", go), 3f, 0f, 2f);
				m._SpawnRight = At(Obj("SpawnRight", go), 43f, 0f, 2f);
				m._TemplatesGO = Obj("Templates", go);
			});
			// Each row holds a template name and its lines joined by a newline, so enc_protesters
			// gets two lines, "What do we want?" and "Change!", and the other seven rows one line
			// each.
			string[,] templates =
			{
				{ "enc_shopkeeper", "Welcome, welcome." }, { "enc_stray_dog", "Woof?" }, { "enc_dronno", "Beep. Bzzt." },
				{ "enc_newsie", "Paper! Get your paper!" }, { "enc_busker", "Hm hm hmm..." }, { "enc_preacher", "Repent!" },
				{ "enc_protesters", "What do we want?\nChange!" }, { "enc_mugger", "Nice shoes. Hand them over." },
			};
			for (int i = 0; i < templates.GetLength(0); ++i)
			{
				GameObject npc = StreetNPC(Obj(templates[i, 0], manager._TemplatesGO), inBubble);
				// The NPC is both the dialogue's parent and its only speaker, so the trigger box
				// rides along with the template.
				ChatterDialogue(npc, inBubble, templates[i, 1].Split('\n'), npc);
			}
			GameObject locations = Obj("SpecialLocations", go);
			// Each tuple is a location name and its x; all three get 0 and 2 for the other two
			// arguments.
			foreach (var loc in new[] { ("loc_shop", 25f), ("loc_alley", 38f), ("chatter_spot_bakery", 14f) })
				manager._SpecialLocations.Add(At(Obj(loc.Item1, locations), loc.Item2, 0f, 2f));

			// Nothing spawns on the interact zones.
			GameObject blockers = Obj("EncounterBlockers");
			// Blocker boxes 4 wide, one at each interact zone's x, 10, 20 and 30.
			Blocker("blkNeighbour", blockers, 10f, 4f);
			Blocker("blkNoticeBoard", blockers, 20f, 4f);
			Blocker("blkDoorbell", blockers, 30f, 4f);
		}

		static void StreetChatters(GameObject inBubble)
		{
			GameObject go = Obj("StreetChatterManager");
			// Made as a prefab rather than a scene object; it is a blocker like Blocker makes, but
			// 3 wide and with no position given.
			GameObject blocker = Engine.NewPrefab("ChatterEncounterBlocker");
			Add<BoxCollider>(blocker, c => { c.isTrigger = true; c.size = new Vector3(3f, 4f, 10f); });
			Add<CMStreetEncounterSpawnBlocker>(blocker);
			Add<CMHeadlinerEp2StreetChatterManager>(go, m =>
			{
				m._EncounterBlockerPrefab = blocker;
				// Up to three chatters; the templates below are a duo and a solo speaker.
				m._MaxChatters = 3;
				m._ChatterPrefabsGO = Obj("ChatterTemplates", go);
				GameObject duo = Obj("chatter_duo", m._ChatterPrefabsGO);
				// The two speakers sit 1.2 apart, at x -0.6 and 0.6, both under the duo object.
				GameObject a = StreetNPC(At(Obj("SpeakerA", duo), -0.6f), inBubble);
				GameObject b = StreetNPC(At(Obj("SpeakerB", duo), 0.6f), inBubble);
				// The dialogue box stays on the duo rather than riding on its first speaker, as it
				// also does for the solo template.
				ChatterDialogue(duo, inBubble, new[] { "..." }, a, b)._AttachToFirstSpeaker = false;
				GameObject solo = Obj("chatter_solo", m._ChatterPrefabsGO);
				ChatterDialogue(solo, inBubble, new[] { "..." }, StreetNPC(Obj("Speaker", solo), inBubble))._AttachToFirstSpeaker = false;
				GameObject spots = Obj("ChatterLocations", go);
				// Five chatter spots from x 6 to 41, each passed 0 and 3 for the other arguments.
				foreach (float x in new[] { 6f, 17f, 26f, 34f, 41f })
					m._ChatterLocations.Add(At(Obj("chatter_spot", spots), x, 0f, 3f));

				// Random NPCs come between x -5 and 38, eight of them.
				m._NPCSpawnBoundLeft = At(Obj("NPCSpawnLeft", go), -5f, 0f, 4f);
				m._NPCSpawnBoundRight = At(Obj("NPCSpawnRight", go), 38f, 0f, 4f);
				m._NPCSpawnCount = 8;
				// Two passer-by prefabs, npcPasserBy0 and npcPasserBy1; each adds a wander state
				// of distance 8 to its brain's random states and turns random picking on, unlike
				// StreetNPC's fixed idle.
				for (int i = 0; i < 2; ++i)
				{
					GameObject npc = StreetNPC(Engine.NewPrefab("npcPasserBy" + i), inBubble);
					npc.GetComponent<CMStreetCompAIBrain>()._RandomDefaultStates.Add(Add<CMStreetAI_Wander>(npc, w => w._WanderDistance = 8f));
					npc.GetComponent<CMStreetCompAIBrain>()._PickRandomDefaultState = true;
					m._NPCPrefabs.Add(npc);
				}
				m._NPCOverloadMaterial = new Material(null) { name = "CrowdGrey" };
				GameObject puker = StreetNPC(Engine.NewPrefab("npcPuker"), inBubble);
				// The puker gets a Head child 1.7 up.
				Obj("Head", puker).transform.localPosition = new Vector3(0f, 1.7f, 0f);
				GameObject puke = Engine.NewPrefab("vfxPuke");
				Add<ParticleSystem>(puke);
				// The puke state replaces the idle default and holds the vfxPuke particle prefab.
				puker.GetComponent<CMStreetCompAIBrain>()._DefaultState = Add<CMStreetAI_Puke>(puker, p => p._vfxPukePrefab = puke);
				m._PukerTemplates = new[] { puker };
			});
		}

		static void StreetGraffiti()
		{
			GameObject go = Obj("StreetGraffitiManager");
			Add<CMHeadlinerEp2StreetGraffitiManager>(go, m =>
			{
				m._MaxLineLength = 16;
				m._LocationsGO = Obj("GraffitiLocations", go);
				// Five graffiti spots, each passed y 2 and z 6; the last name keeps its leading
				// slashes as written, as does the "//_CurrentDay==5" event below.
				foreach (var loc in new[] { ("graf_loc_0", 4f), ("graf_loc_1", 13f), ("graf_loc_2", 24f), ("graf_loc_3", 36f), ("//graf_loc_boarded", 40f) })
					At(Obj(loc.Item1, m._LocationsGO), loc.Item2, 2f, 6f);
				m._TemplatesGO = Obj("GraffitiTemplates", go);
				// Each graffiti template carries a mesh renderer with a text mesh, and a canvas
				// child holding an empty localized text.
				foreach (string name in new[] { "graffiti_wall", "graffiti_small" })
				{
					GameObject tpl = Obj(name, m._TemplatesGO);
					Add<MeshRenderer>(tpl);
					Add<TextMesh>(tpl);
					GameObject canvas = Obj("Canvas", tpl);
					Add<Canvas>(canvas);
					Txt(canvas, "txtGraffitiLocalized", "");
				}
			});
		}

		static void StreetPolice(GameObject inBubble)
		{
			// Cop and mega cop get an investigate state with their own animation names; the drone
			// has only StreetNPC's states.
			GameObject cop = StreetNPC(Engine.NewPrefab("npcCop"), inBubble);
			Add<CMStreetAI_CS_Investigate>(cop, i => i._AnimNames = new[] { "LookAround", "Radio" });
			GameObject drone = StreetNPC(Engine.NewPrefab("npcDrone"), inBubble);
			GameObject megaCop = StreetNPC(Engine.NewPrefab("npcMegaCop"), inBubble);
			Add<CMStreetAI_CS_Investigate>(megaCop, i => i._AnimNames = new[] { "LookAround" });

			GameObject go = Obj("StreetPoliceManager");
			Add<CMHeadlinerEp2StreetPoliceManager>(go, p =>
			{
				p._CopPrefabs = new System.Collections.Generic.List<GameObject> { cop };
				// Each kind has a count range and a variable range; cops 1 to 6 over 0 to 4,
				// drones 1 to 4 over 1 to 4, mega cops 1 to 2 over 3 to 5.
				p._PoliceCountMin = 1; p._PoliceCountMax = 6; p._PoliceVarMin = 0; p._PoliceVarMax = 4;
				p._DronePrefabs = new System.Collections.Generic.List<GameObject> { drone };
				p._DroneCountMin = 1; p._DroneCountMax = 4; p._DroneVarMin = 1; p._DroneVarMax = 4;
				p._MegaCopPrefabs = new System.Collections.Generic.List<GameObject> { megaCop };
				p._MegaCopCountMin = 1; p._MegaCopCountMax = 2; p._MegaCopVarMin = 3; p._MegaCopVarMax = 5;
				p._BoundaryLeft = At(Obj("PoliceLeft", go), -5f, 0f, 2f);
				p._BoundaryRight = At(Obj("PoliceRight", go), 38f, 0f, 2f);
				p._DebugLog = true;
			});

			GameObject drunk = StreetNPC(Engine.NewPrefab("npcDrunk"), inBubble);
			// The drunk's default is a drunken wander of distance 8 in place of the idle state.
			drunk.GetComponent<CMStreetCompAIBrain>()._DefaultState = Add<CMStreetAI_Wander>(drunk, w => { w._IsDrunk = true; w._WanderDistance = 8f; });
			GameObject patriot = StreetNPC(Engine.NewPrefab("npcFlagWaver"), inBubble);
			Add<CMStreetScenarioVarMappedSpawnManager>(Obj("StreetVarMappedSpawns"), s =>
			{
				// Drunks map _Alcohol from -2 to 4 onto 0 to 6 spawns; patriots map _Nationalism
				// from 0 to 4 onto 0 to 4 and also carry a day requirement script.
				s._DelayInFrames = 2;
				s._SpawnGroups = new System.Collections.Generic.List<CMStreetScenarioVarMappedSpawnManager.CSpawnGroup>
				{
					new CMStreetScenarioVarMappedSpawnManager.CSpawnGroup { _Name = "Drunks", _ScenarioVar = "_Alcohol", _MinValue = -2, _MaxValue = 4, _MinMappedCount = 0, _MaxMappedCount = 6, _Prefabs = new System.Collections.Generic.List<GameObject> { drunk } },
					new CMStreetScenarioVarMappedSpawnManager.CSpawnGroup { _Name = "Patriots", _ScenarioVar = "_Nationalism", _DayReqScript = "[1:-1]", _MinValue = 0, _MaxValue = 4, _MinMappedCount = 0, _MaxMappedCount = 4, _Prefabs = new System.Collections.Generic.List<GameObject> { patriot } },
				};
			});
		}


		static void StreetAmbience()
		{
			GameObject rain = Engine.NewPrefab("vfxRain");
			Add<ParticleSystem>(rain);
			Add<CMStreetRainManager>(Obj("StreetRain"), r => { r._vfxRainPrefab = rain; r._sfxRain = Clip("RainLoop", 30f); });

			GameObject birds = Obj("StreetBirds");
			Add<CMHeadlinerEp2StreetBirdVFXManager>(birds, b =>
			{
				b._SourceGO = Obj("Flock", birds);
				// Five bird systems under the flock, at x 0, 11, 22, 33 and 44, each passed 6 and
				// 8.
				for (int i = 0; i < 5; ++i) Add<ParticleSystem>(At(Obj("Bird" + i, b._SourceGO), i * 11f, 6f, 8f));
			});

			GameObject cars = Obj("StreetCars");
			Add<CMStreetCarsManager>(cars, c =>
			{
				foreach (string name in new[] { "carSedan", "carVan" })
				{
					// Each car prefab has a Body renderer and a looping engine source; they spawn
					// at x -30 and 80, outside the street's -10 to 60, at most six at once, in one
					// of three materials.
					GameObject car = Engine.NewPrefab(name);
					Add<MeshRenderer>(Obj("Body", car));
					Add<AudioSource>(car, a => { a.clip = Clip("CarEngine", 5f); a.loop = true; });
					c._CarPrefabs.Add(car);
				}
				foreach (string name in new[] { "CarRed", "CarBlue", "CarGrey" }) c._Materials.Add(new Material(null) { name = name });
				c._SpawnLeft = At(Obj("CarsLeft", cars), -30f, 0f, 12f);
				c._SpawnRight = At(Obj("CarsRight", cars), 80f, 0f, 12f);
				c._MaxCars = 6;
			});

			foreach (float x in new[] { 8f, 28f })
			{
				// Obj("Signs") runs on each pass, so each of the two neon signs, at x 8 and 28,
				// gets its own Signs parent.
				GameObject neon = At(Obj("NeonSign", Obj("Signs")), x, 4f, 5f);
				Add<SpriteRenderer>(neon);
				Add<CMStreetNeonSignController>(neon, n =>
				{
					n._BaseFrames = new[] { new Sprite { name = "NeonOn" } };
					n._BrokenFrames = new[] { new Sprite { name = "NeonOff" }, new Sprite { name = "NeonHalf" } };
					n._BrokenFlickerSpeed = 2f;
				});
			}
			// The lamp at x 15 is the scene props' (host/SceneProps.cs).
			GameObject lamps = Obj("StreetLamps");
			foreach (float x in new[] { 0f, 35f })
			{
				GameObject lamp = At(Obj("StreetLamp", lamps), x, 0f, 4f);
				GameObject flare = At(Obj("Flare", lamp), x, 5f, 4f);
				Add<CMAutoRotate>(flare);
				Add<MeshRenderer>(flare, r => r.material = new Material(null) { name = "Flare" });
				// The flare's alpha goes to 0.3 at speed 5 when out, 0.7 at speed 15 when in, and
				// 1 at speed 30 when under.
				Add<CMStreetLightFlareController>(lamp, f => f._Flares = new[] { new CMStreetLightFlareController.CFlareInfo { _FlareGO = flare, _OutSpeed = 5f, _OutAlpha = 0.3f, _InSpeed = 15f, _InAlpha = 0.7f, _UnderSpeed = 30f, _UnderAlpha = 1f } });
				Add<CMLightLensFlareController>(At(Obj("LensFlare", lamp), x, 5f, 4f), l => l._OffsetTowardsCamera = 1f);
			}

			// The alley's grim look, the bar's jukebox, the bakery's sign.
			GameObject alley = StreetVolume("ppvAlley", 38f, 6f);
			// The alley's volume is 6 wide at x 38 and holds both post-process components.
			Add<PostProcessVolume>(alley);
			Add<CMStreetPostProcessVolume>(alley);
			// The jukebox at x 24 silences the ambiance and can start again each time the player
			// walks in.
			Add<CMStreetMusicatorVolume>(StreetVolume("mvBar", 24f, 4f), v => { v._Music = Clip("BarJukebox", 90f); v._SilenceAmbiance = true; v._ActivateOnlyOnce = false; });
			GameObject sign = StreetVolume("cvBakerySign", 15f, 4f);
			GameObject canvas = Obj("BakerySign", sign);
			Add<Canvas>(canvas);
			Txt(canvas, "txtSign", "Fresh bread every morning");
			// The bakery sign's canvas group is faded at speed 2 and can show again on each visit.
			Add<CMStreetUICanvasVolume>(sign, v => { v._Canvas = Add<CanvasGroup>(canvas); v._ActivateOnlyOnce = false; v._FadeSpeed = 2f; });
		}

		/// <summary>A box across the street at x for the player to walk into and out of.</summary>
		static GameObject StreetVolume(string inName, float inX, float inWidth)
		{
			// Unlike Blocker it carries no component of its own beyond the box; each caller adds
			// what the volume does.
			GameObject go = At(Obj(inName), inX);
			Add<BoxCollider>(go, c => { c.isTrigger = true; c.center = new Vector3(0f, 1f, 0f); c.size = new Vector3(inWidth, 2f, 10f); });
			return go;
		}

		static void StreetTriggers(GameObject inPlayer, GameObject inBubble)
		{
			// The day's scripted happenings: each child shows only when the script it is named after is true.
			GameObject events = Obj("StreetEvents");
			// The picker runs with a two-frame delay and logs what it does.
			Add<CMHeadlinerEp2StreetEncounterPicker>(events, p => { p._DelayInFrames = 2; p._DebugLog = true; });
			// The brawl needs _Police at most 1 and the raid at least 2, so on any day at most one
			// of them can be shown.
			GameObject brawl = At(Obj("_CurrentDay==1&&_Police<=1", events), 33f);
			Add<CMOnActivateCausePanic>(brawl, c => c._AlsoSummonPolice = true);
			GameObject raid = At(Obj("_Police>=2", events), 22f);
			Add<CMOnActivateSummonPolice>(raid, s => s._Delay = 1f);
			Add<CMOnActivateMusicator>(raid, m => { m._Music = Clip("PoliceSirens", 20f); m._RestoreNormalAfterDeactivate = true; });
			GameObject tape = Obj("PoliceTape", raid);
			Add<Canvas>(tape);
			Txt(tape, "txtTape", "POLICE LINE - DO NOT CROSS");
			// The police tape appears 3 seconds after the raid's own object turns on.
			Add<CMActivateGameObjectAfterDelay>(raid, a => { a._Delay = 3f; a._ObjectsToActivate.Add(tape); });
			Obj("//_CurrentDay==5", events);

			// Walking up to the corner at x 40 plays a little scene: the camera pulls back, a sting plays,
			// passers-by stop and look at the corner, and after a while the crowd there is gone.
			GameObject crowd = At(Obj("CornerCrowd"), 41f, 0f, 2f);
			GameObject gossipA = StreetNPC(At(Obj("GossipA", crowd), 40.5f, 0f, 2f), inBubble);
			GameObject gossipB = StreetNPC(At(Obj("GossipB", crowd), 41.5f, 0f, 2f), inBubble);
			ChatterDialogue(crowd, inBubble, new[] { "Did you hear what happened here?", "Everyone did. Nobody saw it." }, gossipA, gossipB)._AttachToFirstSpeaker = false;
			GameObject scene = At(Obj("CornerScene"), 40f);
			// CornerScene starts off and turns on only through the corner zone's
			// _EnableGameObject; StreetCompanions looks it up by this name, so renaming it breaks
			// that lookup.
			Add<CDeactivateSelfOnAwake>(scene);
			Add<CMOnActivateMusicator>(scene, m => m._Music = Clip("CornerSting", 20f));
			Add<BoxCollider>(scene, c => { c.isTrigger = true; c.size = new Vector3(7f, 4f, 10f); });
			Add<CMOnActiveCameraHijack>(scene, h => h._CamOffset = new Vector3(0f, 2f, -16f));
			// NPCs stop and face the scene object itself, except the player.
			Add<CMOnActivateIdleAllNPCs>(scene, i => { i._ShouldFaceObject = true; i._FaceObject = scene; i._ExcludeList.Add(inPlayer); });
			GameObject clear = Panel(scene, "CornerCleared", false);
			Add<BoxCollider>(clear, c => { c.isTrigger = true; c.size = new Vector3(7f, 4f, 10f); });
			Add<CMOnActivateDestroyAllNPCs>(clear, d => d._ExcludeList.Add(inPlayer));
			// Two seconds after the corner scene turns on, the cleared object turns on and
			// destroys the NPCs in its box, again sparing the player.
			Add<CMActivateGameObjectAfterDelay>(scene, a => { a._Delay = 2f; a._ObjectsToActivate.Add(clear); });
			CMStreetInteractZone corner = InteractZone("izCorner", 40f);
			// The corner zone at x 40 fires on its own as the player enters and shows no indicator
			// icon.
			corner._AutoActivate = true;
			corner._ShowIndicatorIcon = false;
			corner._EnableGameObject = scene;
		}
	}
}
