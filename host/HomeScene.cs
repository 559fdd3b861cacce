// Home, where the street's end leads: a small street logic (next scene DayAdvance, through the bed), the
// player (start x 0), the camera, the HUD, the music; and along the room, each with its interact zone:
// the dog bowl (x -8) and the dog (x -4, its conversation at the zone; both only with an adopted dog that
// did not run away), the jukebox (4), the mirror (8), the radio (12), the couch (16), the wall painter (20)
// and the bed (24). An adopted dog not yet named gets the dog namer on arrival.
using Fungus;
using Headliner;
using Headliner.AI;
using Headliner.Audio;
using Headliner.FungusOp;
using HeadlinerEp2;
using HeadlinerEp2.AI;
using K;
using K.GUI;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.ColorPicker;

namespace Host
{
	public static partial class Scenes
	{

		static void Home()
		{
			Add<EventSystem>(Obj("EventSystem"));
			GameObject logicGO = Obj("HomeLogic");
			CMStreetLogic logic = Add<CMStreetLogic>(logicGO, l =>
			{
				WorldBounds(l, -11f, 27f);
				l._AllowPauseMenu = true;
				l._PauseMenuPrefab = PauseMenuPrefab();
				l._ScreenFaderPrefab = ScreenFaderPrefab();
				l._NextScene = "DayAdvance";
			});

			GameObject player = StreetPlayer();
			Add<CMStreetCompDialoguer>(player)._SpeechBubblePrefab = SpeechBubblePrefab();
			GameObject cam = At(Obj("Main Camera"), 0f, 1.5f, -10f);
			cam.tag = "MainCamera";
			Add<Camera>(cam);
			Add<CMStreetCameraFollow>(cam, f => { f._Target = player; f._MaxSpeed = 8f; f._Acceleration = 16f; });
			GameObject hud = Obj("uiGameHUD");
			Add<Canvas>(hud);
			Add<CanvasGroup>(hud);
			Btn(hud, "btnPause", "Pause", Add<CMHeadlinerEp2GameHUDLogic>(hud), "OnPauseClick");
			Add<CMSceneMusicController>(Obj("SceneMusic"), m =>
			{
				m._MusicClips.Add(Clip("musHome", 60f));
				m._MusicShuffle = false;
				m._PlayAmbiance = false;
			});

			GameObject adopted = Obj("HomeScripts");
			Add<CMChildrenScriptEvaluator>(adopted);
			HomeDog(Obj("_DogAdopted==1 && _DogRanAway==0", adopted));
			GameObject namer = Obj("_DogAdopted==1 && _DogWasNamed==0", adopted);
			Add<KObjSpawner>(namer)._PrefabList = new[] { DogNamerPrefab() };
			Add<KActivateCallbacks>(namer)._OnStart.AddPersistentListener(namer.GetComponent<KObjSpawner>(), "SpawnObject");

			CMHeadlinerEp2HomeJukeboxController jukebox = Add<CMHeadlinerEp2HomeJukeboxController>(At(Obj("Jukebox"), 4f, 0f, 2f), j =>
			{
				j._Songs = new System.Collections.Generic.List<AudioClip> { Clip("songSwing", 120f), Clip("songBallad", 120f), Clip("songPolka", 120f) };
				j._SfxChangeSong = Clip("sfxJukeboxClick", 0.5f);
			});
			HomeZone("izJukebox", 4f, jukebox, "PlayNextSong");

			GameObject mirror = At(Obj("Mirror"), 8f, 1.5f, 2f);
			CMStreetInteractZone mirrorZone = InteractZone("izMirror", 8f);
			GameObject look = Obj("MirrorLook", mirrorZone.gameObject);
			Add<CMHeadlinerEp2HomeMirrorController>(look, m =>
			{
				m._MirrorGO = mirror;
				m._OpenersTextID = "D_HOME_MIRROR_OPENERS";
				m._LinesTextID = "D_HOME_MIRROR_LINES";
			});
			look.SetActive(false);
			mirrorZone._EnableGameObject = look;

			At(Obj("Radio"), 12f, 1f, 2f);
			CMStreetInteractZone radio = InteractZone("izRadio", 12f);
			radio._SpawnPrefab = RadioShowPrefab();
			radio._SpawnPrefabInCenter = true;

			GameObject couch = At(Obj("Couch"), 16f, 0f, 2f);
			GameObject seat = At(Obj("SitDownTarget", couch), 16f, 0f, 2f);
			GameObject before = At(Obj("PreSitWaypoint", couch), 16f, 0f, 1.4f);
			CMHeadlinerEp2HomePlayerSitdownController sit = Add<CMHeadlinerEp2HomePlayerSitdownController>(couch, s =>
			{
				s._SitDownTarget = seat;
				s._PreSitWaypoint = before;
				s._SittingSayTextID = "D_HOME_COUCH_SIT";
				s._SitDownAnims.Add("SitDownCouch");
			});
			HomeZone("izCouch", 16f, sit, "StartSittingDown");

			GameObject wall = At(Obj("Wall"), 20f, 2f, 3f);
			Material paint = new Material((Shader)null) { name = "matHomeWall" };
			Add<MeshRenderer>(wall).sharedMaterial = paint;
			Add<CMHeadlinerEp2HomeWallPainterController>(wall, w => { w._MaterialToChange = paint; w._RequiredItemPurchase = "wall_paint0"; });
			CMStreetInteractZone painter = InteractZone("izWallPainter", 20f);
			painter._SpawnPrefab = WallPainterPrefab();
			painter._DestroyOnActivate = false;

			At(Obj("Bed"), 24f, 0f, 2f);
			HomeZone("izBed", 24f, logic, "OnPlayerReachEnd");
		}


		/// <summary>A zone that stays, its use wired to a method of the target.</summary>
		static void HomeZone(string name, float x, Object target, string method)
		{
			CMStreetInteractZone zone = InteractZone(name, x);
			zone._DestroyOnActivate = false;
			zone._ActivatedCallback = new UnityEvent();
			zone._ActivatedCallback.AddPersistentListener(target, method);
		}

		/// <summary>The adopted dog with its home moods (good: run in circles, run to the player; bad: skulk, bark at
		/// something), its conversation zone (one talk a visit) and its bowl.</summary>
		static void HomeDog(GameObject parent)
		{
			GameObject dog = At(Obj("Dog", parent), -4f, 0f, 1.5f);
			Add<CapsuleCollider>(dog, c => { c.center = new Vector3(0f, 0.3f, 0f); c.radius = 0.3f; });
			Add<NavMeshAgent>(dog, a => a.stoppingDistance = 1f);
			Add<Animator>(Obj("Model", dog));
			Add<CMStreetNPC>(dog, n => n._CanPanic = false);
			CMHeadlinerEp2StreetAI_DogHome home = Add<CMHeadlinerEp2StreetAI_DogHome>(dog);
			home._AiStatesGood.Add(Add<CMHeadlinerEp2StreetAI_DogHome_RunInCircles>(dog));
			home._AiStatesGood.Add(Add<CMHeadlinerEp2StreetAI_DogHome_RunToPlayer>(dog));
			home._AiStatesBad.Add(Add<CMHeadlinerEp2StreetAI_DogHome_Skulk>(dog));
			home._AiStatesBad.Add(Add<CMHeadlinerEp2StreetAI_DogHome_BarkAtSomething>(dog));
			Add<CMStreetCompAIBrain>(dog, b => { b._DefaultState = home; b._PickRandomDefaultState = false; });
			DoggoSounds(Add<CMHeadlinerEp2CompDoggo>(dog));

			CMStreetInteractZone talk = InteractZone("izDog", -4f);
			talk.transform.SetParent(parent.transform, true);
			talk._SourceGO = dog;
			talk._SpawnPrefab = DogHomeConvoPrefab();

			GameObject bowl = At(Obj("DogBowl", parent), -8f, 0f, 1.5f);
			GameObject food = Obj("Food", bowl);
			CMHeadlinerEp2HomeDogBowlController bowlLogic = Add<CMHeadlinerEp2HomeDogBowlController>(bowl, b =>
			{
				b._BowlGO = bowl;
				b._FoodGO = food;
				b._SpeechBubblePrefab = SpeechBubblePrefab();
				b._sfxBowlFull = Clip("sfxBowlFull", 0.5f);
				b._sfxBowlRefilled = Clip("sfxBowlRefilled", 1f);
				b._sfxBowlEmptyNoFood = Clip("sfxBowlEmpty", 0.5f);
			});
			CMStreetInteractZone use = InteractZone("izDogBowl", -8f);
			use.transform.SetParent(parent.transform, true);
			use._ActivatedCallback = new UnityEvent();
			use._ActivatedCallback.AddPersistentListener(bowlLogic, "DogBowlUsed");
		}

		/// <summary>Playing with the dog at home: it greets the player, who pets it by name (its mood goes up).</summary>
		static GameObject DogHomeConvoPrefab()
		{
			GameObject go = Engine.NewPrefab("convoDogHome");
			Add<Flowchart>(go);
			Add<CMHeadlinerEp2StreetFungusController>(go);
			Block start = FungusBlock(go, "Start");
			start.CommandList.AddRange(new Command[]
			{
				Add<FungusSetDefaultSayDialogue>(go),
				FungusSay(go, FungusCharacter("Dog"), "Woof!"),
				FungusSay(go, FungusCharacter("Player"), "Who's a good dog, [DoggoName]? Yes, you are."),
				Inspector(Add<FungusScenarioVarScript>(go), "_Script", "_DogMood+=1"),
				FungusCall(go, go, "OnFungusFinished"),
			});
			Add<GameStarted>(go).ParentBlock = start;
			return go;
		}

		/// <summary>A street speech bubble: its canvas (shown while it speaks), the bubble image and the line.</summary>

		/// <summary>The radio's show: the controller picks the entries and its chatter dialogue says them from the radio.</summary>
		static GameObject RadioShowPrefab()
		{
			GameObject show = Engine.NewPrefab("RadioShow");
			Add<CMStreetChatterDialogue>(show, d => { d._SpeechBubblePrefab = SpeechBubblePrefab(); d._LoadFromTextTable = false; });
			Add<CMHeadlinerEp2HomeRadioController>(show);
			return show;
		}

		/// <summary>The dog namer: a name, male or not, an age from 0 to 15, and Done.</summary>
		static GameObject DogNamerPrefab()
		{
			GameObject namer = Engine.NewPrefab("uiDogNamer");
			Add<Canvas>(namer);
			CMHeadlinerEp2DogNamerLogic logic = Add<CMHeadlinerEp2DogNamerLogic>(namer);
			Txt(namer, "txtTitle", "Your new dog");
			Txt(namer, "lblName", "Name");
			logic._txtName = Field(namer, "txtName", "");
			logic._chkGenderMale = Check(namer, "chkMale", "Male", true);
			Txt(namer, "lblAge", "Age");
			logic._sldAge = Add<Slider>(Obj("sldAge", namer), s => { s.minValue = 0f; s.maxValue = 15f; s.wholeNumbers = true; s.value = 3f; });
			logic._lblAgeDisplay = Txt(namer, "txtAge", "");
			Btn(namer, "btnDone", "Done", logic, "OnFinishedButtonClick");
			return namer;
		}

		/// <summary>
		/// The wall painter: the free colour picker (pointer mode) or the preset buttons in a grid of four across, each
		/// with its "Color" image (keys and pad), with the close button; it fades in and out.
		/// </summary>
		static GameObject WallPainterPrefab()
		{
			GameObject ui = Engine.NewPrefab("uiWallPainter");
			Add<Canvas>(ui);
			Add<CanvasGroup>(ui);
			Add<KCanvasUIFadeInAndOut>(ui, f => f._FadeTime = 0.5f);
			CMHeadlinerEp2HomeWallPainterUILogic logic = Add<CMHeadlinerEp2HomeWallPainterUILogic>(ui, l => l._ForceControllerMode = false);
			Txt(ui, "txtTitle", "Paint the wall");
			logic._PointerModePanel = Obj("PointerMode", ui);
			logic._ColorPicker = Add<ColorPickerControl>(Obj("ColorPicker", logic._PointerModePanel));
			logic._ColorPicker.onValueChanged.AddPersistentListener(logic, "OnColorPickerColorChanged");
			logic._ControllerModePanel = Obj("ControllerMode", ui);
			logic._ButtonContainer = Obj("Presets", logic._ControllerModePanel);
			for (int i = 0; i < logic._ButtonColors.Length; ++i)
			{
				GameObject b = Obj("btnPreset" + i, logic._ButtonContainer);
				Add<RectTransform>(b, r => { r.sizeDelta = new Vector2(90f, 90f); r.anchoredPosition = new Vector2(i % 4 * 100f, i / 4 * -100f); });
				Add<Image>(b);
				Add<Button>(b);
				Add<Image>(Obj("Color", b));
			}
			logic._ControllerModeCloseButton = Btn(ui, "btnClose", "Close", logic, "OnCloseButton").gameObject;
			return ui;
		}
	}
}
