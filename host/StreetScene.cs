// The street: its logic (bounds, factions, next scene), the player, the following camera, the HUD, three
// interact zones (a conversation, an object to enable, an event), the end trigger, the street tutorial,
// and the prefabs the street hands out (the pause menu, the screen fader, the zone's conversation); the
// camera's post-processing by config, the notice board's tune, the doorbell's chime, the conversation's music.
using Fungus;
using Headliner;
using Headliner.AI;
using HeadlinerEp2;
using K;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Builds the whole street scene in a fixed order. The logic comes before the end zone,
		/// which wires a callback to it. The player comes before the camera and StreetLife, which
		/// both take it. The other street builders run last.
		/// </summary>
		static void Street()
		{
			Add<EventSystem>(Obj("EventSystem"));

			GameObject logicGO = Obj("StreetLogic");
			CMStreetLogic logic = Add<CMStreetLogic>(logicGO, l =>
			{
				// With -10 and 60 the bound objects sit at those x positions and the walkable box
				// is centred at x 25 with width 70.
				WorldBounds(l, -10f, 60f);
				l._Factions.Add(new CFaction { _ID = "Player", _CanFight = false });
				l._Factions.Add(new CFaction { _ID = "Civilian", _CanFight = true });
				l._Factions.Add(new CFaction { _ID = "Police", _CanFight = true });
				l._Factions.Add(new CFaction { _ID = "Gang", _CanFight = true });
				// One pair per line, separated by newlines; the Player faction appears in no pair.
				l._FactionAttackability = "Gang Civilian\nGang Police\nPolice Gang";
				l._AllowPauseMenu = true;
				l._PauseMenuPrefab = PauseMenuPrefab();
				l._ScreenFaderPrefab = ScreenFaderPrefab();
				l._NextScene = "DayAdvance";
			});

			GameObject player = StreetPlayer();
			GameObject cam = At(Obj("Main Camera"), 0f, 1.5f, -10f);
			cam.tag = "MainCamera";
			Add<Camera>(cam);
			Add<PostProcessLayer>(cam);
			Add<CCameraPostprocessingEnableBasedOnConfig>(cam);
			// The camera starts at z -10, and the follower is given the player object built just
			// above.
			Add<CMStreetCameraFollow>(cam, f => { f._Target = player; f._MaxSpeed = 8f; f._Acceleration = 16f; });
			StreetAtmosphere();
			StreetLife(player);

			GameObject hud = Obj("uiGameHUD");
			Add<Canvas>(hud);
			Add<CanvasGroup>(hud);
			// Add returns the HUD logic component, so the pause button's click is wired straight
			// to its OnPauseClick.
			Btn(hud, "btnPause", "Pause", Add<CMHeadlinerEp2GameHUDLogic>(hud), "OnPauseClick");

			GameObject neighbour = At(Obj("Neighbour"), 10f, 0f, 2f);
			// The zone's x of 10 matches the neighbour's x, so talking happens in front of them.
			CMStreetInteractZone talk = InteractZone("izNeighbour", 10f);
			talk._SpawnPrefab = ConversationPrefab();
			talk._SourceGO = neighbour;
			CMStreetInteractZone notice = InteractZone("izNoticeBoard", 20f);
			GameObject board = Obj("NoticeBoard", notice.gameObject);
			Add<Canvas>(board);
			Txt(board, "txtNotice", "Lost: a brown dog. Answers to nothing.");
			// Inactive until the zone enables it, so the notice only appears on activation.
			board.SetActive(false);
			notice._EnableGameObject = board;
			// 20 * 44100 samples at 44100 Hz makes a 20-second stereo clip.
			Add<CMOnActivateMusicator>(board)._Music = AudioClip.Create("LostDogTune", 20 * 44100, 2, 44100, false);
			GameObject door = At(Obj("Door"), 30f, 0f, 2f);
			Add<Canvas>(door);
			Text ring = Txt(door, "txtDoor", "");
			CMStreetInteractZone bell = InteractZone("izDoorbell", 30f);
			// Both listeners below go on this one event, so a ring sets the door text and plays
			// the chime in the order they are added.
			bell._ActivatedCallback = new UnityEngine.Events.UnityEvent();
			// "set_text" is the setter of Text.text, called with the fixed string as its argument.
			bell._ActivatedCallback.AddPersistentListener(ring, "set_text", "Ding dong. Nobody answers.");
			// Two seconds, mono, played in 3D from the door at 0.8 volume.
			CMSfxPlayer chime = Add<CMSfxPlayer>(door, p => { p._PlayOnGameStart = false; p._Is3D = true; p._Volume = 0.8f; p._Clips = new[] { AudioClip.Create("sfxDoorbell", 2 * 44100, 1, 44100, false) }; });
			bell._ActivatedCallback.AddPersistentListener(chime, "PlaySfx");

			// The end: a zone that goes off by itself as the player (no one else) walks in.
			CMStreetInteractZone endZone = InteractZone("EndTrigger", 45f);
			GameObject end = endZone.gameObject;
			// InteractZone added this BoxCollider with centre (0, 1, 0) and size (4, 2, 10). Here
			// it is narrowed to x 44..46 and spans y -2..2.
			BoxCollider endBox = end.GetComponent<BoxCollider>();
			endBox.center = Vector3.zero;
			endBox.size = new Vector3(2f, 4f, 10f);
			endZone._AutoActivate = true;
			endZone._ShowIndicatorIcon = false;
			endZone._ActivatedCallback = new UnityEngine.Events.UnityEvent();
			endZone._ActivatedCallback.AddPersistentListener(logic, "OnPlayerReachEnd");

			StreetTutorial();
			StreetShop();
			StreetOutro();
			StreetSounds(logic);
			StreetPeople();
			StreetScenes();
			// GameObject.Find returns only objects that are active and already built at this
			// point, so this call depends on running after the builders above.
			StreetGameIntro(end, GameObject.Find("izCorner"), GameObject.Find("CornerCrowd"));
			StreetProps(player, cam);
			StreetCompanions(logic);
		}

		/// <summary>
		/// Sets the world position and returns the same object, so creation and placement chain in
		/// one expression; y and z default to 0.
		/// </summary>
		static GameObject At(GameObject go, float x, float y = 0f, float z = 0f)
		{
			go.transform.position = new Vector3(x, y, z);
			return go;
		}

		/// <summary>A street logic's world bounds at x inLeft and inRight, and the scene's walkable area (its baked navmesh) between them.</summary>
		static void WorldBounds(CMStreetLogic inLogic, float inLeft, float inRight)
		{
			inLogic._WorldBoundLeft = At(Obj("WorldBoundLeft", inLogic.gameObject), inLeft);
			inLogic._WorldBoundRight = At(Obj("WorldBoundRight", inLogic.gameObject), inRight);
			// The box is 100 tall and 100 deep, and its x extent is exactly the span between the
			// two bounds.
			NavMesh.SetWalkableArea(new Bounds(new Vector3((inLeft + inRight) / 2f, 0f, 0f), new Vector3(inRight - inLeft, 100f, 100f)));
		}

		static GameObject StreetPlayer()
		{
			GameObject player = Obj("Player");
			player.tag = "Player";
			// The capsule is raised by 1 so it stands on the ground at the object's origin.
			Add<CapsuleCollider>(player, c => c.center = new Vector3(0f, 1f, 0f));
			Add<NavMeshAgent>(player);
			Add<Animator>(player);
			Add<CMStreetNPC>(player, n => n._CanPanic = false);
			CMStreetAI_Player walk = Add<CMStreetAI_Player>(player);
			// The brain always starts in the player walk state instead of a random one.
			Add<CMStreetCompAIBrain>(player, b => { b._DefaultState = walk; b._PickRandomDefaultState = false; });
			PlayerModel(player);
			return player;
		}

		/// <summary>A zone across the street at x, with its icon (outer and inner sprites, the outer one clickable) above it.</summary>
		static CMStreetInteractZone InteractZone(string name, float x)
		{
			GameObject zone = At(Obj(name), x);
			// The trigger covers x-2..x+2 and y 0..2 across the street's depth of 10.
			Add<BoxCollider>(zone, c => { c.isTrigger = true; c.center = new Vector3(0f, 1f, 0f); c.size = new Vector3(4f, 2f, 10f); });
			GameObject outer = Obj("OuterIcon", zone);
			// The icon floats 3.5 above the zone's origin.
			outer.transform.localPosition = new Vector3(0f, 3.5f, 0f);
			Add<BoxCollider>(outer);
			GameObject inner = Obj("InnerIcon", outer);
			return Add<CMStreetInteractZone>(zone, z =>
			{
				z._OuterIcon = Add<SpriteRenderer>(outer, s => s.sprite = new Sprite());
				z._InnerIcon = Add<SpriteRenderer>(inner, s => s.sprite = new Sprite());
			});
		}

		static void StreetTutorial()
		{
			GameObject canvas = Obj("uiStreetTutorial");
			Add<Canvas>(canvas);
			// Sized to a 1920 by 1080 reference screen.
			Add<RectTransform>(canvas).sizeDelta = new Vector2(1920f, 1080f);
			// The array order must match names and the assignments at 191-195: left, right, up,
			// plain text, text on object.
			GameObject[] templates = new GameObject[5];
			string[] names = { "tplLeftArrowText", "tplRightArrowText", "tplUpArrowText", "tplText", "tplTextOnObject" };
			for (int i = 0; i < templates.Length; ++i)
			{
				templates[i] = Obj(names[i], canvas);
				Add<RectTransform>(templates[i]);
				Add<CanvasGroup>(templates[i]);
				Txt(templates[i], "Text", "");
			}
			Add<CMHeadlinerEp2SreetTutorial>(canvas, t =>
			{
				t._TemplateLeftArrowText = templates[0];
				t._TemplateRightArrowText = templates[1];
				t._TemplateUpArrowText = templates[2];
				t._TemplateText = templates[3];
				t._TemplateTextOnObject = templates[4];
				t._ShowOnDay = -1;
			});
		}

		static GameObject PauseMenuPrefab()
		{
			GameObject menu = Engine.NewPrefab("uiPauseMenu");
			Add<Canvas>(menu);
			// The menu starts invisible and ignores input until its logic shows it.
			Add<CanvasGroup>(menu, g => { g.alpha = 0f; g.interactable = false; });
			CMHeadlinerEp2PauseMenuLogic logic = Add<CMHeadlinerEp2PauseMenuLogic>(menu);
			GameObject main = Obj("Main", menu);
			logic._MainPanel = Add<CanvasGroup>(main);
			Txt(main, "txtTitle", "Paused");
			// The resume button's object is also the one the menu selects.
			logic._SelectButton = Btn(main, "btnResume", "Resume", logic, "OnResumeClick").gameObject;
			logic._sldGlobalVolume = PauseSlider(main, "sldGlobalVolume", "Volume", logic, "UpdateVolumeFromControls");
			logic._sldMusicVolume = PauseSlider(main, "sldMusicVolume", "Music", logic, "UpdateVolumeFromControls");
			logic._sldSfxVolume = PauseSlider(main, "sldSfxVolume", "Sounds", logic, "UpdateVolumeFromControls");
			// The speech bubble speed ranges 0.25..3, while the three volume sliders keep the
			// default 0..1.
			logic._sldSpeechBubbleSpeed = PauseSlider(main, "sldSpeechBubbleSpeed", "Speech bubble speed", logic, "OnChangeSpeechBubbleSpeed", 0.25f, 3f);
			Btn(main, "btnQuit", "Quit", logic, "OnQuitClick");
			Btn(main, "btnOpenDebugScreen", "Debug", logic, "OpenDebugScreen");
			PauseSettings(menu, main);
			GameObject confirm = Obj("QuitConfirm", menu);
			logic._QuitConfirmPanel = Add<Image>(confirm);
			Txt(confirm, "Text", "Quit to the main menu?");
			Btn(confirm, "btnYes", "Yes", logic, "OnQuitConfirmYesClick");
			Btn(confirm, "btnNo", "No", logic, "OnQuitConfirmNoClick");
			// The confirm panel stays hidden until a quit is asked for.
			confirm.SetActive(false);
			return menu;
		}

		/// <summary>A slider with its range (set before its handler is wired, as saved data raises no change).</summary>
		static Slider PauseSlider(GameObject parent, string name, string label, Object target, string method, float min = 0f, float max = 1f)
		{
			GameObject go = Obj(name, parent);
			Slider s = Add<Slider>(go, x => { x.minValue = min; x.maxValue = max; });
			Txt(go, "Label", label);
			// Wired only after the range is set, so the handler sees changes made after
			// construction.
			s.onValueChanged.AddPersistentListener(target, method);
			return s;
		}

		/// <summary>The neighbour's few lines: a flowchart that says them in its own dialog box, then tells its controller it is done.</summary>
		static GameObject ConversationPrefab()
		{
			GameObject convo = Engine.NewPrefab("convoNeighbour");
			Add<CMHeadlinerEp2StreetFungusController>(convo, c =>
			{
				// A 30-second stereo music clip, plus a 10-second stereo ambiance clip.
				c._MusicClip = AudioClip.Create("NeighbourTheme", 30 * 44100, 2, 44100, false);
				c._AmbianceClip = AudioClip.Create("BackyardAmbiance", 10 * 44100, 2, 44100, false);
			});
			GameObject box = Obj("SayDialog", convo);
			Add<Canvas>(box);
			// The name and story texts are children of the dialog box, so they show and hide with
			// it.
			SayDialog dialog = Add<SayDialog>(box, d => { d.nameText = Txt(box, "txtName", ""); d.storyText = Txt(box, "txtStory", ""); });
			Character neighbour = Add<Character>(Obj("Neighbour", convo), c => c.nameText = "Neighbour");
			Add<Flowchart>(convo);
			Block block = Add<Block>(convo, b => b.BlockName = "Start");
			foreach (string line in new[] { "Morning. Off to work?", "Mind the police on the corner." })
				block.CommandList.Add(Add<Say>(convo, s => { s.character = neighbour; s.storyText = line; s.setSayDialog = dialog; }));
			// Added after the Say commands, so OnFungusFinished is called only once both lines are
			// done.
			block.CommandList.Add(Add<CallMethod>(convo, c => { c.targetObject = convo; c.methodName = "OnFungusFinished"; }));
			// Fungus's GameStarted handler runs its parent block when the game starts, so the
			// conversation begins as soon as the prefab is spawned.
			Add<GameStarted>(convo).ParentBlock = block;
			return convo;
		}
	}
}
